// Stand-in for the storage-controller vendor's management SDK (not served): its error types.
using System;

namespace NetApp.Manage
{
    /// <summary>
    /// A call could not be made or answered (no such controller, transport failure).
    /// </summary>
    public class NaException : Exception
    {
        public NaException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The controller refused the login.
    /// </summary>
    public class NaAuthException : NaException
    {
        public NaAuthException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The controller answered the call with status "failed".
    /// </summary>
    public class NaApiFailedException : NaException
    {
        public NaApiFailedException(string reason, int errno) : base(reason)
        {
            Errno = errno;
        }

        public int Errno { get; private set; }
    }
}
