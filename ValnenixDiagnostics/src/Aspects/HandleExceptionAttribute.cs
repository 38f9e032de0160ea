using System;

namespace Valnenix.Diagnostics.AOP.Aspects
{
    /// <summary>
    /// Marks an interface whose implementations have their exceptions handled by the aspect
    /// weaver. No weaver is part of this build, so the mark has no effect at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class | AttributeTargets.Method, Inherited = true)]
    public sealed class HandleExceptionAttribute : Attribute
    {
    }
}
