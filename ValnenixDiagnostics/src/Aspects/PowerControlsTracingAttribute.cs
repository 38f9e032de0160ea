using System;

namespace Valnenix.Diagnostics
{
    /// <summary>
    /// Marks a method whose calls the aspect weaver traces. No weaver is part of this build, so
    /// the mark has no effect at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Class)]
    public sealed class PowerControlsTracingAttribute : Attribute
    {
    }
}
