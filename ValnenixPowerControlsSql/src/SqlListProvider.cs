/*
 * Adapts a power-controls object's row list to the list control's provider interface. Each data
 * query reaches the list through PowerControlsList, which is null when no object is set. The
 * methods then fall back to an empty result: zero rows, null values or no columns. Init loads the
 * list and builds one column per column definition, and GetCurrentColumns returns that set until
 * SetCurrentColumns replaces it. Sort records the requested column name. The async-operation info
 * is passed through to the list when a list is present.
 */
#region

using System;
using System.Windows.Forms;
using Valnenix.Controls;
using Valnenix.PowerControls.Types;

#endregion

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    ///     This class is used by ListControl and acts as a bridge between ListControl and SQL power controls.
    /// </summary>
    internal class SqlListProvider : IListProvider, ISupportAsyncOperationInfo
    {
        #region Private Fields

        /// <summary>
        /// Null until Init runs; Init sets an empty set and, when a list exists, the default
        /// columns.
        /// </summary>
        protected ListProviderColumns currentColumns;
        private string sortedColumnName;
        private SortOrder sortedOrder = SortOrder.Ascending;
        /// <summary>
        /// Stays -1 unless the two-argument constructor supplies a value.
        /// </summary>
        private int storeIndex = -1;

        #endregion

        #region Public Methods

        public SqlListProvider(IPowerControlsObject obj)
        {
            PowerControlsObject = obj;
        }


        public SqlListProvider(IPowerControlsObject obj, int storeIndex)
        {
            this.PowerControlsObject = obj;
            this.storeIndex = storeIndex;
        }

        #endregion

        #region UPDATE

        public IPowerControlsObject PowerControlsObject { get; private set; }

        /// <summary>
        /// Null when no object is set; otherwise the object's List, which may itself be null, so
        /// the callers below check before use.
        /// </summary>
        private IPowerControlsList PowerControlsList
        {
            get
            {
                if (PowerControlsObject == null)
                {
                    return null;
                }

                return this.PowerControlsObject.List;
            }
        }

        public bool IsDataLimited
        {
            // Reports false when there is no list instead of failing.
            get { return this.PowerControlsList != null && this.PowerControlsList.IsDataLimited; }
        }

        public string SortedColumnName
        {
            get { return sortedColumnName; }
        }

        public SortOrder SortedOrder
        {
            get { return this.sortedOrder; }
        }

        #endregion UPDATE

        #region IListProvider Members

        public virtual void Init()
        {
            // Reset first, so a missing list leaves an empty column set rather than columns from
            // an earlier Init.
            this.currentColumns = new ListProviderColumns();

            IPowerControlsList list = this.PowerControlsList;

            if (list != null)
            {
                // The list is loaded before its column definitions are read for the default
                // columns.
                list.Load();
                this.currentColumns = GetDefaultColumns();
            }
        }

        public virtual void Clear()
        {
            // Any exception from clearing the list is swallowed, so Clear does not throw to the
            // list control.
            try
            {
                IPowerControlsList list = this.PowerControlsList;

                if (list != null)
                {
                    list.Clear();
                }
            }
            catch (Exception)
            {
                // this can occur if the tree is closed - it cancels itself out
            }
        }

        public virtual int GetCount()
        {
            int count = 0;

            IPowerControlsList list = this.PowerControlsList;
            if (list != null)
            {
                // The count comes straight from the list; with no list the control sees zero rows.
                count = list.GetRowCount();
            }

            return count;
        }

        public virtual void Sort(string columnName, SortOrder sortOrder)
        {
            // Only the name is recorded for SortedColumnName; the list itself is not reordered
            // here.
            sortedColumnName = columnName;
            this.sortedOrder = SortOrder.None;
        }

        public virtual ListProviderColumns GetCurrentColumns()
        {
            return currentColumns;
        }

        public virtual ListProviderColumns GetDefaultColumns()
        {
            var columns = new ListProviderColumns();

            IPowerControlsList list = this.PowerControlsList;

            if (list != null)
            {
                foreach (var column in list.GetColumnDefinitions())
                {
                    // The definition name fills both name arguments, so a table with columns Id
                    // and Name yields two ListColumns in the list's own order.
                    var listColumn = new ListColumn(column.name, column.name, true, int.MaxValue);

                    columns.Add(listColumn);
                }
            }

            return columns;
        }

        public virtual object GetValue(int rowIndex, string columnName)
        {
            object value = null;

            IPowerControlsList list = this.PowerControlsList;
            if (list != null)
            {
                // Null can mean either that there is no list or that the list returned null for
                // that cell; the caller cannot tell these apart.
                value = list.GetValue(rowIndex, columnName);
            }

            return value;
        }

        public virtual object GetItem(int rowIndex)
        {
            IPowerControlsObject item = null;

            IPowerControlsList list = this.PowerControlsList;
            if (list != null)
            {
                item = list.GetItem(rowIndex);
            }

            return item;
        }

        public virtual void SetCurrentColumns(ListProviderColumns columns)
        {
            // Stored as given; null is not rejected, and GetCurrentColumns then returns null.
            currentColumns = columns;
        }

        #endregion

        #region ISupportAsyncOperationInfo Members

        AsyncOperationInfo ISupportAsyncOperationInfo.AsyncOperationInfo
        {
            get
            {
                IPowerControlsList list = this.PowerControlsList;
                // A null list casts to null, so the getter returns null and the setter does
                // nothing.
                ISupportAsyncOperationInfo aoi = (ISupportAsyncOperationInfo)list;
                if (aoi != null)
                    return aoi.AsyncOperationInfo;
                return null;
            }
            set
            {
                IPowerControlsList list = this.PowerControlsList;
                ISupportAsyncOperationInfo aoi = (ISupportAsyncOperationInfo)list;
                if (aoi != null)
                    aoi.AsyncOperationInfo = value;
            }
        }

        #endregion
    }
}
