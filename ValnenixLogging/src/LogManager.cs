using System;

namespace Valnenix.Logging
{
    /// <summary>
    /// Hands out the log of a type.
    /// </summary>
    public static class LogManager
    {
        public static ILog GetLogger(Type type)
        {
            return new Logger(type);
        }
    }
}
