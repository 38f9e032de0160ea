using System;

namespace Valnenix.Utilities.Logging
{
    /// <summary>
    /// Where the log aspect adds its debug lines.
    /// </summary>
    public enum LogAspectParameters
    {
        AddLogDebugOnEntry = 0,
        AddLogDebugOnExit = 1,
        AddLogDebugOnEntryAndExit = 2
    }

    /// <summary>
    /// Marks a method that the aspect weaver logs on entry and/or exit. No weaver is part of this
    /// build, so the mark has no effect at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class LogAspectAttribute : Attribute
    {
        public LogAspectAttribute(LogAspectParameters parameters)
        {
            Parameters = parameters;
        }

        public LogAspectParameters Parameters { get; private set; }
    }
}
