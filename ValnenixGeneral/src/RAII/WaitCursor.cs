using System;
using System.Windows.Forms;

namespace Valnenix.General.RAII
{
    /// <summary>
    /// Shows the wait cursor for the life of a using block and puts the previous cursor back on
    /// Dispose.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private readonly Cursor myPreviousCursor;
        private bool myDisposed;

        public WaitCursor()
        {
            myPreviousCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            if (!myDisposed)
            {
                myDisposed = true;
                Cursor.Current = myPreviousCursor;
            }
        }
    }
}
