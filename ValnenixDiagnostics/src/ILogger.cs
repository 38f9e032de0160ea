/*
 * Instance contract matching the static Logger's methods, so callers can depend on an interface;
 * the single-argument Fail is not part of it.
 */
using System.Diagnostics;

namespace Valnenix.Diagnostics
{
    public interface ILogger
    {
        void MethodStart(string methodName, params object[] arguments);

        void MethodEnd(string methodName, object returnArgument);

        void MethodEnd(string methodName);

        void Write(string message);

        void Write(string message, TraceLevel traceLevel);

        void Fail(string message, bool includeStackTrace);

        void Close();
    }
}
