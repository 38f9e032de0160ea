using System;
using System.Windows.Forms;

namespace Valnenix.Controls
{
    public class DataGridContextMenuNeededEventArgs : EventArgs
    {
        /// <summary>
        /// The menu to show; null shows none.
        /// </summary>
        public ContextMenuStrip MenuStrip { get; set; }
    }

    public class DataGridViewLoadItemsCompletedEventArgs : EventArgs
    {
        public DataGridViewLoadItemsCompletedEventArgs(Exception error)
        {
            Error = error;
        }

        /// <summary>
        /// What went wrong while the list provider loaded, or null.
        /// </summary>
        public Exception Error { get; private set; }
    }
}
