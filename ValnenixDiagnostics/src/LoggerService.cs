/*
 * Adapts the static Logger to ILogger by forwarding each call unchanged, so every instance shares
 * the same trace switch and Trace listeners. Close forwards to Trace.Close, so calling it on any
 * instance closes the listeners used by every other caller too.
 */
using System.Diagnostics;

namespace Valnenix.Diagnostics
{
    public class LoggerService : ILogger
    {
        public void MethodStart(string methodName, params object[] arguments)
        {
            Logger.MethodStart(methodName, arguments);
        }

        public void MethodEnd(string methodName, object returnArgument)
        {
            Logger.MethodEnd(methodName, returnArgument);
        }

        public void MethodEnd(string methodName)
        {
            Logger.MethodEnd(methodName);
        }

        public void Write(string message)
        {
            Logger.Write(message);
        }

        public void Write(string message, TraceLevel traceLevel)
        {
            Logger.Write(message, traceLevel);
        }

        public void Fail(string message, bool includeStackTrace)
        {
            Logger.Fail(message, includeStackTrace);
        }

        public void Close()
        {
            Logger.Close();
        }
    }
}
