using System;
using System.Runtime.CompilerServices;
using Unity;
using Unity.Builder;
using Unity.Extension;
using Unity.Strategies;
using Valnenix.Logging;

namespace Valnenix.Diagnostics.Extensions
{
    /// <summary>
    /// Container extension: an ILog that the container injects into a constructor is the log of
    /// the type being built, as LogManager.GetLogger(thatType) would give. An ILog resolved on its
    /// own has no type name.
    /// </summary>
    public class LoggingExtension : UnityContainerExtension
    {
        protected override void Initialize()
        {
            Context.Strategies.Add(new LoggerForParentStrategy(), UnityBuildStage.PreCreation);
            // A registration takes the container's strategies as they are when it is made, so ILog
            // is registered again here to go through the strategy above.
            Container.RegisterType<ILog, Valnenix.Logging.Logger>();
        }

        private class LoggerForParentStrategy : BuilderStrategy
        {
            public override void PreBuildUp(ref BuilderContext context)
            {
                if (context.Existing != null || context.Parent == IntPtr.Zero
                    || (context.RegistrationType != typeof(ILog) && context.Type != typeof(ILog)))
                {
                    return;
                }

                Type parentType;
                unsafe
                {
                    parentType = Unsafe.AsRef<BuilderContext>(context.Parent.ToPointer()).Type;
                }
                context.Existing = LogManager.GetLogger(parentType);
                context.BuildComplete = true;
            }
        }
    }
}
