using System;

namespace Valnenix.Diagnostics.Aspects
{
    /// <summary>
    /// What the log aspect writes about a method.
    /// </summary>
    public enum LogAspectOptions
    {
        None = 0,
        Trace = 1
    }

    /// <summary>
    /// Marks a method whose entry and exit the aspect weaver logs. No weaver is part of this
    /// build, so the mark has no effect at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Class)]
    public sealed class LogAttribute : Attribute
    {
    }

    /// <summary>
    /// Narrows what the log aspect of the method writes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Class)]
    public sealed class AspectLogFilterAttribute : Attribute
    {
        public AspectLogFilterAttribute(LogAspectOptions options)
        {
            Options = options;
        }

        public LogAspectOptions Options { get; private set; }
    }
}
