using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;

namespace Valnenix.PowerControls.IocTools.DependencyInjection
{
    /// <summary>
    /// Supplies constructor arguments by position: each dependency Unity asks for takes the next
    /// queued value, in the order given to the constructor.
    /// </summary>
    public class OrderedParametersResolver : ResolverOverride
    {
        private readonly Queue<InjectionParameterValue> _parameterValues;

        /// <summary>
        /// Values are wrapped up front so each one can later produce a resolver policy for whatever
        /// dependency type it is handed.
        /// </summary>
        public OrderedParametersResolver(params object[] parameterValues)
        {
            _parameterValues = new Queue<InjectionParameterValue>();
            foreach (var parameterValue in parameterValues)
            {
                _parameterValues.Enqueue(InjectionParameterValue.ToParameter(parameterValue));
            }
        }

        public override Microsoft.Practices.ObjectBuilder2.IDependencyResolverPolicy GetResolver
            (Microsoft.Practices.ObjectBuilder2.IBuilderContext context, Type dependencyType)
        {
            // Once every value has been used, returning null leaves further dependencies to normal
            // container resolution.
            if (_parameterValues.Count < 1) return null;
            // Dequeue consumes the value, so an instance serves one build only; reusing it for a
            // second resolve finds the queue already drained or part-drained.
            return _parameterValues.Dequeue().GetResolverPolicy(dependencyType);
        }
    }
}
