using Unity.Injection;
using Unity.Resolution;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Valnenix.PowerControls.IocTools.DependencyInjection
{
    /// <summary>
    /// Supplies constructor arguments by position: each dependency Unity asks for takes the next
    /// queued value, in the order given to the constructor.
    /// </summary>
    public class OrderedParametersResolver : ResolverOverride, IEquatable<ParameterInfo>
    {
        private readonly Queue<ParameterValue> _parameterValues;

        /// <summary>
        /// Values are wrapped up front so each one can later produce a resolver for whatever
        /// dependency type it is handed (a Type is resolved from the container, as in ToParameter).
        /// </summary>
        public OrderedParametersResolver(params object[] parameterValues) : base((string)null)
        {
            _parameterValues = new Queue<ParameterValue>();
            foreach (var parameterValue in parameterValues)
            {
                _parameterValues.Enqueue(parameterValue as ParameterValue ?? (parameterValue is Type type
                    ? new ResolvedParameter(type) : (ParameterValue)new InjectionParameter(parameterValue)));
            }
        }

        /// <summary>
        /// Unity 5 offers each constructor parameter to the overrides that equal it; this one takes
        /// every parameter while values remain.
        /// </summary>
        public bool Equals(ParameterInfo other)
        {
            return _parameterValues.Count > 0;
        }

        public override ResolveDelegate<TContext> GetResolver<TContext>(Type dependencyType)
        {
            // Once every value has been used, returning null leaves further dependencies to normal
            // container resolution.
            if (_parameterValues.Count < 1) return null;
            // Dequeue consumes the value, so an instance serves one build only; reusing it for a
            // second resolve finds the queue already drained or part-drained.
            var value = _parameterValues.Dequeue();
            if (value is IResolverFactory<Type> factory) return factory.GetResolver<TContext>(dependencyType);
            return (ref TContext context) => ((IResolve)value).Resolve(ref context);
        }
    }
}
