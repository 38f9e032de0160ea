/*
 * Exception with no added state, built empty, from a message, or from a message and the inner
 * exception that caused it.
 */
using System;

namespace Valnenix.PowerControls.Types.Exceptions
{
    public class DataStoreOpenException : Exception
    {
        public DataStoreOpenException()
        {
        }

        public DataStoreOpenException(string message) : base(message)
        {
        }

        public DataStoreOpenException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
