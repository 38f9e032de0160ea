/*
 * Brand-selected logging back end. OemLoggerFactory creates the class named in the brand
 * configuration and calls Initialize, which fills the logger, identity and preferences fields that
 * the public methods read. AsupOemLogger wires ASUP sending to preferences stored in the registry.
 * NullOemLogger discards entries and reports an empty identity. Log and GetFilerIdentity throw
 * until Initialize has run.
 */
using Valnenix.Diagnostics;
using System;
using Valnenix.BrandConfig;
using Valnenix.BrandSpecificServices.Logging;
using Valnenix.BrandSpecificServices.Logging.Asup;
using Valnenix.BrandSpecificServices.Preferences.Asup;
using Valnenix.BrandSpecificServices.Preferences;
using Valnenix.BrandSpecificServices.Services;
using Valnenix.NaWrapper;
using Valnenix.NaWrapper.Asup;
using Valnenix.PowerControls.IocTools;
using DependencyInjection = Valnenix.PowerControls.IocTools.DependencyInjection;
using BrandResourceWrapper = Valnenix.BrandConfig.BrandResourceWrapper;
using ILogger = Valnenix.BrandSpecificServices.Logging.ILogger;
using System.Reflection;

namespace Valnenix.BrandSpecificServices
{
    public abstract class OemLogger
    {
        protected ILogger _oemLogger;
        protected IMachineIdentityService _machineIdentityService;
        protected IPreferencesService<PreferencesInfo> _preferencesService;

        public abstract bool AreAsupCredentialsValid(PreferencesInfo asupInfo);
        public abstract bool BrandHasAsup();
        public abstract ILogger CreateOemLogger();
        public abstract IMachineIdentityService CreateMachineIdentityService();
        public abstract IPreferencesService<PreferencesInfo> CreatePreferencesService();
        
        /// <summary>
        /// Fills the three fields from the subclass factory methods, in this order. A subclass that
        /// overrides this and calls base first can then replace any of them.
        /// </summary>
        public virtual void Initialize()
        {
            const string method = "OemLogger.Initialize";
            Logger.MethodStart(method);
            _oemLogger = CreateOemLogger();
            _machineIdentityService = CreateMachineIdentityService();
            _preferencesService = CreatePreferencesService();
            Logger.MethodEnd(method);
        }

        public virtual bool Log(LogInfo logInfo)
        {
            if (_oemLogger == null)
            {
                throw new Exception("_oemLogger is not initialized.");
            }
            return _oemLogger.Log(logInfo);
        }

        public virtual MachineIdentity GetFilerIdentity()
        {
            if (_machineIdentityService == null)
            {
                throw new Exception("_machineIdentifier is not initialized.");
            }
            return _machineIdentityService.GetMachineIdentity();
        }

        /// <summary>
        /// May return null, as NullOemLogger's CreatePreferencesService does.
        /// </summary>
        public IPreferencesService<PreferencesInfo> GetPreferencesService()
        {
            return _preferencesService;
        }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class AsupOemLogger : OemLogger
    {
        public override void Initialize()
        {
            const string method = "AsupOemLogger.Initialize";
            Logger.MethodStart(method);
            // Base must run first. It stores the null logger and null identity service returned by
            // this class's Create overrides, and the assignments below then replace them. The
            // reverse order would leave both null and make Log throw.
            base.Initialize();
            Logger.Write($"Starting logger for brand {BrandResourceWrapper.BrandSpecific.Texts.IDS_BRAND_CURRENTBRAND}", System.Diagnostics.TraceLevel.Info);

            // The ASUP logger and the identity service read preferences through PreferencesService
            // instances built here on the container's RegistryService. They do not use the
            // instance that CreatePreferencesService resolved.
            var registryService = DependencyInjection.Container.Instance.Resolve<RegistryService>();
            var preferencesService = new PreferencesService(registryService, new ProtectDataService());
            _oemLogger = new AsupLogger(preferencesService, new AsupSenderFactory(preferencesService,  new NaServerInfo()),new MessageFormatter(new SymbolResolving.SymbolExtractor()));
            _machineIdentityService = new FilerIdentityService(new PreferencesService(registryService, new ProtectDataService()));
            Logger.MethodEnd(method);
        }

        public override ILogger CreateOemLogger() => null;
        public override IMachineIdentityService CreateMachineIdentityService() => null;
        public override IPreferencesService<PreferencesInfo> CreatePreferencesService() => DependencyInjection.Container.Instance.Resolve<IPreferencesService<PreferencesInfo>>();

        public override bool AreAsupCredentialsValid(PreferencesInfo asupInfo)
        {
            var owmServerAvailabilityChecker = new NaServerAvailabilityChecker();
            // Credentials count as valid when a server built from them passes the availability
            // check. asupInfo must not be null.
            return owmServerAvailabilityChecker.CheckAvailability(asupInfo.Server, asupInfo.Username, asupInfo.Password);
        }

        public override bool BrandHasAsup() => true;
    }

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NullOemLogger : OemLogger
    {
        public override ILogger CreateOemLogger() => new NullLogger();
        public override IMachineIdentityService CreateMachineIdentityService() => new NullIdentityService();

        public override IPreferencesService<PreferencesInfo> CreatePreferencesService() => null;

        public override bool AreAsupCredentialsValid(PreferencesInfo asupInfo) => false;

        public override bool BrandHasAsup() => false;
    }

    public static class OemLoggerFactory
    {
        public static OemLogger CreateOemLogger()
        {
            // Type.GetType with true throws when the configured type name cannot be found. A type
            // that is not an OemLogger becomes null through as, and Initialize then throws
            // NullReferenceException. The type needs a public parameterless constructor for
            // Activator. Each call returns a new, initialized instance.
            var oemLogger = Activator.CreateInstance(Type.GetType(BrandResourceWrapper.BrandSpecific.OEMLoggerType, true)) as OemLogger;
            oemLogger.Initialize();
            return oemLogger;
        }
    }
}
