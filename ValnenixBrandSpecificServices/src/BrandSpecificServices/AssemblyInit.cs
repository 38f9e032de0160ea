/*
 * Registers the module's symbol resolvers and services in the shared Unity container, all with a
 * container-controlled lifetime, so each resolve returns one shared instance. Expander is
 * initialized before any registration. Symbol resolvers are registered under names taken from the
 * Symbol enum, and the registry service is registered as an instance built immediately, rooted
 * under the current user hive. Any failure is logged and then rethrown to the caller.
 */
using System;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Microsoft.Win32;
using Valnenix.BrandSpecificServices.Preferences;
using Valnenix.BrandSpecificServices.Preferences.Asup;
using Valnenix.BrandSpecificServices.Services;
using Valnenix.BrandSpecificServices.SymbolResolving;
using Valnenix.CLM.Tokeniser;
using Valnenix.Diagnostics;
using Unity.Lifetime;

namespace BrandSpecificServices
{
    public static class AssemblyInit
    {
        public static void InitializeModule()
        {
            try
            {
                Expander.Init();

                // Symbol Resolvers
                Container.Instance.RegisterType<ISymbolResolver, SystemVersionSymbolResolver>(Symbol.SYSTEM_VERSION.ToString(), new ContainerControlledLifetimeManager());
                Container.Instance.RegisterType<ISymbolResolver, IpSymbolResolver>(Symbol.LOCAL_IP.ToString(), new ContainerControlledLifetimeManager());
                Container.Instance.RegisterType<ISymbolResolver, FilerIpSymbolResolver>(Symbol.FILER_IP.ToString(), new ContainerControlledLifetimeManager());
                Container.Instance.RegisterType<ISymbolResolver, FilerHostNameSymbolResolver>(Symbol.FILER_HOSTNAME.ToString(), new ContainerControlledLifetimeManager());

                // Services
                Container.Instance.RegisterType<ISystemVersionGetter, WindowsVersionGetter>(new ContainerControlledLifetimeManager());
                Container.Instance.RegisterType<IIpGetter, LocalIpGetter>(new ContainerControlledLifetimeManager());
                Container.Instance.RegisterType<IMachineIdentityService, FilerIdentityService>(new ContainerControlledLifetimeManager());
                Container.Instance.RegisterType<IPreferencesService<PreferencesInfo>, PreferencesService>(new ContainerControlledLifetimeManager());
                Container.Instance.RegisterType<IProtectDataService, ProtectDataService>(new ContainerControlledLifetimeManager());
                Container.Instance.RegisterType<IRegistryServiceFactory, RegistryServiceFactory>(new ContainerControlledLifetimeManager());
                // The instance is built right here, so GetRegistryRootPath runs during
                // initialization and needs Expander ready.
                Container.Instance.RegisterInstance<RegistryService>(new RegistryService(GetRegistryRootPath(), Registry.CurrentUser), new ContainerControlledLifetimeManager());
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("AssemblyInit::InitializeModule: {0}", ex.Message), System.Diagnostics.TraceLevel.Error);
                // Only the exception message is logged; rethrowing keeps the failure visible to
                // whoever started the module.
                throw ex;   
            }
        }

        private static string GetRegistryRootPath()
        {
            // Initializes Expander itself, so expanding the path does not rely on InitializeModule
            // having done it first.
            Expander.Init();
            return Expander.ExpandTokenisedString(TokenisedStrings.STR_REGISTRY_BRAND_ROOT_PATH);
        }
    }
}
