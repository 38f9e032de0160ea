using System;
using System.Diagnostics;
using Valnenix.Diagnostics;

namespace Valnenix.General
{
    /// <summary>
    /// A scoped block of diagnostic output: the title is written when the block opens, each Wl
    /// writes one line under it, and Dispose closes the block.
    /// </summary>
    public class Diag : IDisposable
    {
        private readonly string myTitle;
        private bool myDisposed;

        public Diag(string title)
        {
            myTitle = title ?? string.Empty;
            Logger.Write("Begin: " + myTitle, TraceLevel.Info);
        }

        /// <summary>
        /// Writes one line in the block.
        /// </summary>
        public void Wl(string line)
        {
            Logger.Write(myTitle + ": " + line, TraceLevel.Info);
        }

        public void Dispose()
        {
            if (!myDisposed)
            {
                myDisposed = true;
                Logger.Write("End: " + myTitle, TraceLevel.Info);
            }
        }
    }
}
