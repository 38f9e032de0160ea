using System;
using System.Diagnostics;
using System.Globalization;

namespace Valnenix.Logging
{
    /// <summary>
    /// Writes through Valnenix.Diagnostics.Logger, so the lines land in the log file of the
    /// program's trace listener. Each line starts with the name of the type the log was made for.
    /// </summary>
    public class Logger : ILog
    {
        private readonly string sourceName;

        /// <summary>
        /// A log with no type name in its lines (used when the container builds one directly).
        /// </summary>
        public Logger()
        {
        }

        internal Logger(Type sourceType)
        {
            sourceName = sourceType.Name;
        }

        public void Error(string message)
        {
            Write(message, TraceLevel.Error);
        }

        public void Error(string message, Exception exception)
        {
            Write(exception == null ? message : message + " Exception: " + exception, TraceLevel.Error);
        }

        public void ErrorFormat(string format, params object[] args)
        {
            Write(Format(format, args), TraceLevel.Error);
        }

        public void Info(string message)
        {
            Write(message, TraceLevel.Info);
        }

        public void InfoFormat(string format, params object[] args)
        {
            Write(Format(format, args), TraceLevel.Info);
        }

        public void Verbose(string message)
        {
            Write(message, TraceLevel.Verbose);
        }

        public void Verbose(string format, params object[] args)
        {
            Write(Format(format, args), TraceLevel.Verbose);
        }

        public void VerboseFormat(string format, params object[] args)
        {
            Write(Format(format, args), TraceLevel.Verbose);
        }

        public void LogException(Exception exception)
        {
            Write(exception == null ? null : exception.ToString(), TraceLevel.Error);
        }

        private void Write(string message, TraceLevel level)
        {
            Valnenix.Diagnostics.Logger.Write(sourceName == null ? message : sourceName + ": " + message, level);
        }

        /// <summary>
        /// A format string that does not fit its arguments is written as it stands, followed by
        /// the arguments, so the line is not lost.
        /// </summary>
        private static string Format(string format, object[] args)
        {
            if (format == null || args == null || args.Length == 0)
            {
                return format;
            }
            try
            {
                return string.Format(CultureInfo.InvariantCulture, format, args);
            }
            catch (FormatException)
            {
                return format + " [" + string.Join(", ", args) + "]";
            }
        }
    }
}
