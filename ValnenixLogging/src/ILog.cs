using System;

namespace Valnenix.Logging
{
    /// <summary>
    /// A log for one part of the program. Each level is written only when the trace switch of
    /// Valnenix.Diagnostics is at that level or above.
    /// </summary>
    public interface ILog
    {
        void Error(string message);

        void Error(string message, Exception exception);

        void ErrorFormat(string format, params object[] args);

        void Info(string message);

        void InfoFormat(string format, params object[] args);

        void Verbose(string message);

        void Verbose(string format, params object[] args);

        void VerboseFormat(string format, params object[] args);

        /// <summary>
        /// Writes the exception, with its inner exceptions and stack, at error level.
        /// </summary>
        void LogException(Exception exception);
    }
}
