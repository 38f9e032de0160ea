using System;

namespace Valnenix.Diagnostics.Aop.ExceptionHandler
{
    /// <summary>
    /// Marks a method into which the aspect weaver injects the handlers named by the
    /// ExceptionHandler and InjectHandler attributes. No weaver is part of this build, so the
    /// marks have no effect at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class InjectAttribute : Attribute
    {
    }

    /// <summary>
    /// Names the handler the weaver wraps the method's exceptions in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ExceptionHandlerAttribute : Attribute
    {
        public ExceptionHandlerAttribute(Type handlerType)
        {
            HandlerType = handlerType;
        }

        public Type HandlerType { get; private set; }
    }

    /// <summary>
    /// Names a handler the weaver runs around the method's body.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class InjectHandlerAttribute : Attribute
    {
        public InjectHandlerAttribute(Type handlerType)
        {
            HandlerType = handlerType;
        }

        public Type HandlerType { get; private set; }
    }

    /// <summary>
    /// The exception handler named on the main form's methods: with a weaver it logs the
    /// exception with its date and time. Without one it is only named.
    /// </summary>
    public sealed class DateTimeExceptionHandler
    {
    }

    /// <summary>
    /// The handler named on the main form's long methods: with a weaver it shows the wait cursor
    /// while the method runs. Without one it is only named.
    /// </summary>
    public sealed class AopWaitHandler
    {
    }
}
