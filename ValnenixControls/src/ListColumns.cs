using System;
using System.Collections;
using System.Collections.Generic;

namespace Valnenix.Controls
{
    /// <summary>
    /// How a list column shows its values in the grid.
    /// </summary>
    public enum ListColumnType
    {
        String,
        BitMapDisplay,
        Image
    }

    /// <summary>
    /// A column that a list provider offers to the grid.
    /// </summary>
    public interface IListColumn
    {
        string Name { get; }
        string DisplayName { get; }
        bool Visible { get; set; }
        int DisplayIndex { get; set; }
        ListColumnType ColumnType { get; }
        int ImageIndex { get; }
    }

    /// <summary>
    /// One column of a list provider. Two columns are the same column when their names match.
    /// </summary>
    public class ListColumn : IListColumn
    {
        public ListColumn(string name)
            : this(name, name, true, int.MaxValue)
        {
        }

        public ListColumn(string name, string displayName, bool visible, int displayIndex)
            : this(name, displayName, visible, displayIndex, ListColumnType.String, -1)
        {
        }

        public ListColumn(string name, string displayName, bool visible, int displayIndex, ListColumnType columnType, int imageIndex)
        {
            Name = name;
            DisplayName = displayName;
            Visible = visible;
            DisplayIndex = displayIndex;
            ColumnType = columnType;
            ImageIndex = imageIndex;
        }

        public string Name { get; private set; }
        public string DisplayName { get; set; }
        public bool Visible { get; set; }
        public int DisplayIndex { get; set; }
        public ListColumnType ColumnType { get; private set; }
        public int ImageIndex { get; private set; }

        public ListColumn Clone()
        {
            return new ListColumn(Name, DisplayName, Visible, DisplayIndex, ColumnType, ImageIndex);
        }

        public override bool Equals(object obj)
        {
            ListColumn other = obj as ListColumn;
            return other != null && string.Equals(Name, other.Name, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return Name == null ? 0 : Name.GetHashCode();
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    /// <summary>
    /// The ordered set of columns a list provider shows.
    /// </summary>
    public class ListProviderColumns : IEnumerable<ListColumn>
    {
        private readonly List<ListColumn> myColumns = new List<ListColumn>();

        public int Count
        {
            get { return myColumns.Count; }
        }

        public ListColumn this[int index]
        {
            get { return myColumns[index]; }
        }

        public ListColumn this[string name]
        {
            get
            {
                int index = IndexOf(name);
                return index < 0 ? null : myColumns[index];
            }
        }

        public void Add(ListColumn column)
        {
            myColumns.Add(column);
        }

        public bool Contains(ListColumn column)
        {
            return myColumns.Contains(column);
        }

        public bool Remove(ListColumn column)
        {
            return myColumns.Remove(column);
        }

        public int IndexOf(string name)
        {
            return myColumns.FindIndex(c => string.Equals(c.Name, name, StringComparison.Ordinal));
        }

        /// <summary>
        /// Orders the columns by display index; equal indexes keep their order.
        /// </summary>
        public void Sort()
        {
            List<ListColumn> sorted = new List<ListColumn>(myColumns);
            int position = 0;
            var keyed = sorted.ConvertAll(c => new KeyValuePair<int, ListColumn>(position++, c));
            keyed.Sort((a, b) =>
            {
                int result = a.Value.DisplayIndex.CompareTo(b.Value.DisplayIndex);
                return result != 0 ? result : a.Key.CompareTo(b.Key);
            });
            myColumns.Clear();
            myColumns.AddRange(keyed.ConvertAll(k => k.Value));
        }

        /// <summary>
        /// A deep copy, so a second view can change its columns without touching these.
        /// </summary>
        public ListProviderColumns Copy()
        {
            ListProviderColumns copy = new ListProviderColumns();
            foreach (ListColumn column in myColumns)
            {
                copy.Add(column.Clone());
            }
            return copy;
        }

        /// <summary>
        /// Moves the named column to the given display position and renumbers the others after
        /// it, so the order shown in the grid is kept with the columns.
        /// </summary>
        public void ColumnOrderChanged(string name, int newDisplayIndex)
        {
            int index = IndexOf(name);
            if (index < 0)
            {
                return;
            }

            Sort();
            ListColumn column = this[name];
            myColumns.Remove(column);
            int insertAt = Math.Max(0, Math.Min(newDisplayIndex, myColumns.Count));
            myColumns.Insert(insertAt, column);
            for (int i = 0; i < myColumns.Count; i++)
            {
                myColumns[i].DisplayIndex = i;
            }
        }

        public IEnumerator<ListColumn> GetEnumerator()
        {
            return myColumns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
