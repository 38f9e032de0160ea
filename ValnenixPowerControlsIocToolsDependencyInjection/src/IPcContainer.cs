/*
 * Declares the container contract the program codes against: Unity-style registration, resolution,
 * child-container, extension and teardown operations, using Unity's own parameter and return
 * types. Registration, extension and child-container methods return an IPcContainer, which the
 * PcContainer implementation sets to itself or to the new child so calls can chain. Inheriting
 * IDisposable makes whoever holds the container responsible for disposing it.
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
    public interface IPcContainer : IDisposable
    {
        IPcContainer
            RegisterInstance<TInterface>(TInterface instance);

        IPcContainer
            RegisterInstance<TInterface>(string name, TInterface instance);

        IPcContainer
            RegisterInstance<TInterface>(TInterface instance, IInstanceLifetimeManager lifetimeManager);

        IPcContainer RegisterType<TFrom, TTo>(params InjectionMember[] injectionMembers) where TTo : TFrom;

        bool IsRegistered<T>();

        bool IsRegistered<T>(string nameToCheck);

        IPcContainer RegisterType<TFrom, TTo>(ITypeLifetimeManager lifetimeManager, params InjectionMember[] injectionMembers) where TTo : TFrom;

        IPcContainer RegisterType<TFrom, TTo>(ITypeLifetimeManager lifetimeManager) where TTo : TFrom;

        IPcContainer RegisterType<TFrom, TTo>(string name, ITypeLifetimeManager lifetimeManager) where TTo : TFrom;

        IPcContainer RegisterType<TFrom, TTo>(string name, params InjectionMember[] injectionMembers) where TTo : TFrom;

        IPcContainer RegisterType<TFrom, TTo>(string name) where TTo : TFrom;

        IPcContainer RegisterType<TInterface>(ITypeLifetimeManager lifetimeManager);

        IPcContainer RegisterType(Type from, Type to, params InjectionMember[] injectionMembers);

        /// <summary>
        /// In PcContainer the overrides, such as an OrderedParametersResolver, are forwarded to
        /// Unity's Resolve unchanged.
        /// </summary>
        T Resolve<T>(params ResolverOverride[] overrides);

        T Resolve<T>(string name, params ResolverOverride[] overrides);

        /// <summary>
        /// Null for a root container in PcContainer; set to the creating container for one made by
        /// CreateChildContainer.
        /// </summary>
        IPcContainer Parent { get; }

        IEnumerable<IContainerRegistration> Registrations { get; }

        IPcContainer AddExtension(UnityContainerExtension extension);

        object BuildUp(Type t, object existing, string name, params ResolverOverride[] resolverOverrides);

        object Configure(Type configurationInterface);

        IPcContainer CreateChildContainer();

        IPcContainer RegisterInstance(Type t, string name, object instance, IInstanceLifetimeManager lifetime);

        IPcContainer RegisterType(Type from, Type to, string name, ITypeLifetimeManager lifetimeManager,
            params InjectionMember[] injectionMembers);

        /// <summary>
        /// In PcContainer this undoes only extensions added through AddExtension, by asking each
        /// one to remove its configuration.
        /// </summary>
        IPcContainer RemoveAllExtensions();

        object Resolve(Type t, string name, params ResolverOverride[] resolverOverrides);

        IEnumerable<object> ResolveAll(Type t, params ResolverOverride[] resolverOverrides);

        /// <summary>
        /// In PcContainer this disposes the object if it implements IDisposable and otherwise does
        /// nothing.
        /// </summary>
        void Teardown(object o);
    }
}
