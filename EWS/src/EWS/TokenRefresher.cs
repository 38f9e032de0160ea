/*
 * Runs ResetServiceToken on its own thread, passing the shared TokenData as the thread argument.
 * Dispose stops it by clearing running under lockObj and then aborting the thread. StartRunning
 * must be called before Dispose, because cleanup calls Abort on the thread field.
 */
using System.Threading;

namespace EWS
{
    partial class TokenRefresher : System.IDisposable
    {
        private Thread m_refresherThread = null;
        private TokenData m_tokenData;

        private void _cleanup() 
        {
            using (msclr.@lock locker = new msclr.@lock(m_tokenData.lockObj))
            {
                m_tokenData.running = false;
                // If the thread is in a wait() state, then we can just terminate it.
                m_refresherThread.Abort();
            }
        }
        public void StartRunning() 
        {
            m_refresherThread = new Thread(ResetServiceToken);
            m_refresherThread.Start(m_tokenData);
        }

        #region IDisposable member
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // When disposing is false nothing happens, so a finalizer-driven call never touches
            // the thread or the lock.
            if (disposing)
            {
                _cleanup();
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        #endregion
    }
}
