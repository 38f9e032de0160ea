/*
 * Adapts a Unity IUnityContainer to IPcContainer by forwarding each call to the wrapped container
 * and returning this wrapper from registration calls so they chain. Beyond forwarding, it keeps
 * its own state: the parent wrapper for containers made by CreateChildContainer, the list of
 * extensions added through it so RemoveAllExtensions can undo them, and a flag that makes Dispose
 * run once. Teardown and RemoveAllExtensions are implemented here rather than forwarded.
 */
using Unity;
using Unity.Extension;
using Unity.Injection;
using Unity.Lifetime;
using Unity.Resolution;
using System;
using System.Collections.Generic;

namespace Valnenix.PowerControls.IocTools.DependencyInjection
{
    public class PcContainer : IPcContainer
    {
        /// <summary>
        /// The wrapped Unity container; every forwarding member reads it, and Dispose disposes it.
        /// </summary>
        private IUnityContainer _container;
        /// <summary>
        /// Set only by the private constructor, so it is null for a wrapper built with the public
        /// constructor and holds the creating wrapper for one made by CreateChildContainer.
        /// </summary>
        private IPcContainer _parentContainer;
        /// <summary>
        /// Guarded by the lock in Dispose so the wrapped container is disposed at most once.
        /// </summary>
        private bool _isDisposing = false;
        /// <summary>
        /// Only extensions added through this wrapper's AddExtension; a child wrapper starts with
        /// its own empty list.
        /// </summary>
        private readonly List<UnityContainerExtension> _extensions = new List<UnityContainerExtension>();

        public PcContainer(IUnityContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// Used only by CreateChildContainer to link a child wrapper to the wrapper that made it.
        /// </summary>
        private PcContainer(IUnityContainer container, IPcContainer parentContainer) : this(container)
        {
            _parentContainer = parentContainer;
        }

        public IPcContainer RegisterInstance<TInterface>(TInterface instance)
        {
            _container.RegisterInstance<TInterface>(instance);
            // Returning this wrapper, not Unity's return value, keeps chained calls on the
            // IPcContainer surface.
            return this;
        }

        public IPcContainer RegisterInstance<TInterface>(string name, TInterface instance)

        {
            _container.RegisterInstance<TInterface>(name, instance);
            return this;
        }

        public IPcContainer RegisterInstance<TInterface>(TInterface instance, IInstanceLifetimeManager lifetimeManager)
        {
            _container.RegisterInstance<TInterface>(instance, lifetimeManager);
            return this;
        }

        public T Resolve<T>(params ResolverOverride[] overrides)
        {
            return _container.Resolve<T>(overrides);
        }

        public T Resolve<T>(string name, params ResolverOverride[] overrides)
        {
            return _container.Resolve<T>(name, overrides);
        }

        public IPcContainer AddExtension(UnityContainerExtension extension)
        {
            _container.AddExtension(extension);
            // Recorded after Unity accepts it, so an extension whose add throws is never later
            // asked to Remove.
            _extensions.Add(extension);
            return this;
        }

        public object BuildUp(Type t, object existing, string name, params ResolverOverride[] resolverOverrides)
        {
            return _container.BuildUp(t, existing, name, resolverOverrides);
        }

        public object Configure(Type configurationInterface)
        {
            return _container.Configure(configurationInterface);
        }

        public IPcContainer CreateChildContainer()
        {
            // Each call wraps a new Unity child container in a new PcContainer whose Parent is
            // this wrapper.
            return new PcContainer(_container.CreateChildContainer(), this);
        }

        public IPcContainer Parent
        {
            get { return _parentContainer; }
        }

        public IPcContainer RegisterInstance(Type t, string name, object instance, IInstanceLifetimeManager lifetime)
        {
            _container.RegisterInstance(t, name, instance, lifetime);
            return this;
        }

        public IPcContainer RegisterType(Type from, Type to, string name, ITypeLifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
        {
            _container.RegisterType(from, to, name, lifetimeManager, injectionMembers);
            return this;
        }

        public IEnumerable<IContainerRegistration> Registrations
        {
            get { return _container.Registrations; }
        }

        public IPcContainer RemoveAllExtensions()
        {
            // Unity 5 cannot take an extension out of a container: each extension added here is
            // asked to remove its configuration instead.
            foreach (var extension in _extensions) extension.Remove();
            // Clearing means a second call does not call Remove on the same extensions again,
            // while extensions added afterwards are tracked from scratch.
            _extensions.Clear();
            return this;
        }

        public object Resolve(Type t, string name, params ResolverOverride[] resolverOverrides)
        {
            return _container.Resolve(t, name, resolverOverrides);
        }

        public IEnumerable<object> ResolveAll(Type t, params ResolverOverride[] resolverOverrides)
        {
            return _container.ResolveAll(t, resolverOverrides);
        }

        public void Teardown(object o)
        {
            // Unity 5 has no Teardown: the object is cleaned up by disposing it, if it can be.
            (o as IDisposable)?.Dispose();
        }

        public void Dispose()
        {
            // Locking the instance serialises concurrent Dispose calls so only one of them sees
            // the flag still false.
            lock(this)
            {
                if (_isDisposing == false)
                {
                    // The flag is set before the Unity container is disposed, so if that dispose
                    // throws, later calls will not retry it; extensions and the parent wrapper are
                    // not disposed here.
                    _isDisposing = true;
                    _container.Dispose();
                }
            }

        }

        public IPcContainer RegisterType<TFrom, TTo>(params InjectionMember[] injectionMembers) where TTo : TFrom
        {
            _container.RegisterType<TFrom, TTo>(injectionMembers);
            return this;
        }

        public bool IsRegistered<T>()
        {
            return _container.IsRegistered<T>();
        }

        public bool IsRegistered<T>(string nameToCheck)
        {
            return _container.IsRegistered<T>(nameToCheck);
        }

        public IPcContainer RegisterType<TFrom, TTo>(ITypeLifetimeManager lifetimeManager, params InjectionMember[] injectionMembers) where TTo : TFrom
        {
            _container.RegisterType<TFrom,TTo>(lifetimeManager, injectionMembers);
            return this;
        }

        public IPcContainer RegisterType<TFrom, TTo>(string name, params InjectionMember[] injectionMembers) where TTo : TFrom
        {
            _container.RegisterType<TFrom, TTo>(name, injectionMembers);
            return this;
        }

        public IPcContainer RegisterType<TFrom, TTo>(string name) where TTo : TFrom
        {
            // The empty InjectionMember array registers the named mapping with no injection
            // members configured, matching the params overloads called with no arguments.
            _container.RegisterType<TFrom, TTo>(name, new InjectionMember[] {  });
            return this;
        }

        public IPcContainer RegisterType<TFrom, TTo>(ITypeLifetimeManager lifetimeManager) where TTo : TFrom
        {
            _container.RegisterType<TFrom, TTo>(lifetimeManager, new InjectionMember[] { });
            return this;
        }

        public IPcContainer RegisterType<TInterface>(ITypeLifetimeManager lifetimeManager)
        {
            // Registers TInterface as its own implementation type under the given lifetime
            // manager, with no injection members.
            _container.RegisterType<TInterface>(lifetimeManager, new InjectionMember[] { });
            return this;
        }

        public IPcContainer RegisterType(Type from, Type to, params InjectionMember[] injectionMembers)
        {
            _container.RegisterType(from, to, injectionMembers);
            return this;
        }

        public IPcContainer RegisterType<TFrom, TTo>(string name, ITypeLifetimeManager lifetimeManager) where TTo : TFrom
        {
            _container.RegisterType<TFrom, TTo>(name, lifetimeManager, new InjectionMember[] { });
            return this;
        }
    }
}
