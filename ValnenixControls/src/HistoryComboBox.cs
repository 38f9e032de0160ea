using System;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace Valnenix.Controls
{
    /// <summary>
    /// Where a HistoryComboBox keeps its entries, newest first.
    /// </summary>
    public interface IHistoryComboBoxProvider
    {
        StringCollection Strings { get; }
        void Save();
    }

    /// <summary>
    /// A combo box that remembers the texts entered in it, newest first, through its
    /// IHistoryComboBoxProvider. A dropped text or file name becomes its text.
    /// </summary>
    public class HistoryComboBox : ComboBox
    {
        public HistoryComboBox()
        {
            MaxHistoryCount = 10;
        }

        public IHistoryComboBoxProvider HistoryProvider { get; set; }

        /// <summary>
        /// When true, entries that differ only in case are the same entry.
        /// </summary>
        public bool IgnoreCase { get; set; }

        /// <summary>
        /// The most entries kept.
        /// </summary>
        public int MaxHistoryCount { get; set; }

        /// <summary>
        /// Fills the drop-down from the provider.
        /// </summary>
        public void LoadStrings()
        {
            string text = Text;
            BeginUpdate();
            try
            {
                Items.Clear();
                StringCollection strings = HistoryProvider == null ? null : HistoryProvider.Strings;
                if (strings != null)
                {
                    for (int i = 0; i < strings.Count && i < MaxHistoryCount; i++)
                    {
                        Items.Add(strings[i]);
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
            Text = text;
        }

        /// <summary>
        /// Puts the current text at the top of the history (once), trims the history to
        /// MaxHistoryCount, optionally saves it, and refreshes the drop-down.
        /// </summary>
        public void UpdateHistoryStrings(bool save)
        {
            StringCollection strings = HistoryProvider == null ? null : HistoryProvider.Strings;
            string text = Text;
            if (strings == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(text))
            {
                StringComparison comparison = IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
                for (int i = strings.Count - 1; i >= 0; i--)
                {
                    if (string.Equals(strings[i], text, comparison))
                    {
                        strings.RemoveAt(i);
                    }
                }
                strings.Insert(0, text);
            }
            while (strings.Count > Math.Max(0, MaxHistoryCount))
            {
                strings.RemoveAt(strings.Count - 1);
            }
            if (save)
            {
                HistoryProvider.Save();
            }
            LoadStrings();
            Text = text;
        }


        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            drgevent.Effect = GetDroppedText(drgevent.Data) != null ? DragDropEffects.Copy : DragDropEffects.None;
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            string dropped = GetDroppedText(drgevent.Data);
            if (dropped != null)
            {
                Text = dropped;
            }
        }

        private static string GetDroppedText(IDataObject data)
        {
            if (data == null)
            {
                return null;
            }
            string[] files = data.GetData(DataFormats.FileDrop) as string[];
            if (files != null && files.Length > 0)
            {
                return files[0];
            }
            return data.GetData(DataFormats.UnicodeText) as string ?? data.GetData(DataFormats.Text) as string;
        }
    }
}
