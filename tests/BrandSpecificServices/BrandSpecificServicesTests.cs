/*
 * Checks the brand-specific services module from end to end. The constructor runs the module
 * initializer, so the shared container holds the registry service and the symbol resolvers. Each
 * test then drives one part: message formatting with symbol substitution, encrypted preference
 * storage in the registry, registry services for the user and machine hives, and the OEM loggers.
 * Tests that write to the registry or the temp folder clean up in finally blocks, so a failing
 * assert leaves nothing behind. The ASUP test writes a controller model file and reads it back to
 * see which events the logger added to it.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;
using Valnenix.BrandSpecificServices;
using Valnenix.BrandSpecificServices.Enumerations;
using Valnenix.BrandSpecificServices.Logging;
using Valnenix.BrandSpecificServices.Preferences.Asup;
using Valnenix.BrandSpecificServices.Services;
using Valnenix.BrandSpecificServices.SymbolResolving;
using ApplicationId = Valnenix.CLM.SharedTypes.ApplicationIds.ApplicationId;
using Valnenix.CLM.Tokeniser;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Xunit;

namespace Valnenix.Tests.BrandSpecificServices
{
    /// <summary>
    /// The module registers into the shared container, so these run in one class, one at a time.
    /// </summary>
    public class BrandSpecificServicesTests
    {
        /// <summary>
        /// User-hive subkey used only by the preferences test. It is deleted before and after that
        /// test, so each run starts with no stored value.
        /// </summary>
        private const string TestKey = @"Software\ValnenixTests\BrandSpecificServices";

        public BrandSpecificServicesTests()
        {
            // xUnit creates a new instance of the class for each test, so this initializer runs
            // again before every test and must tolerate repeated calls.
            global::BrandSpecificServices.AssemblyInit.InitializeModule();
        }

        [Fact]
        public void InitializeModule_RegistersTheSymbolResolversTheFormatterUses()
        {
            Assert.NotNull(Container.Instance.Resolve<RegistryService>());
            // Both symbols must resolve through resolvers that the initializer registered. The
            // Windows version and the local IP differ from machine to machine, so the asserts only
            // check that no brace is left and that the literal prefix is kept.
            string message = new MessageFormatter(new SymbolExtractor()).FormatMessage("Windows: {SYSTEM_VERSION}, IP: {LOCAL_IP}");
            Assert.DoesNotContain("{", message);
            Assert.StartsWith("Windows: ", message);
        }

        [Fact]
        public void FormatMessage_ThrowsOnAnUnknownSymbol()
        {
            // A placeholder with no registered resolver is an error; it is not left in the text.
            Assert.Throws<ArgumentException>(() => new MessageFormatter(new SymbolExtractor()).FormatMessage("{NOT_A_SYMBOL}"));
        }

        [Fact]
        public void PreferencesService_StoresEncryptedAndReadsBack_DefaultsWhenTheValueIsMissing()
        {
            // The false argument makes the delete do nothing when the key is absent, so a machine
            // that never ran the test does not throw.
            Registry.CurrentUser.DeleteSubKeyTree(TestKey, false);
            var registry = new RegistryService(TestKey, Registry.CurrentUser);
            var service = new PreferencesService(registry, new ProtectDataService());
            try
            {
                // With nothing stored, Load returns defaults: ASUP off and an empty server name.
                PreferencesInfo missing = service.Load();
                Assert.False(missing.IsAsupEnabled);
                Assert.Equal(string.Empty, missing.Server);

                service.Save(new PreferencesInfo(true, "filer1", "admin", "secret-pw"));
                PreferencesInfo loaded = service.Load();
                Assert.True(loaded.IsAsupEnabled);
                Assert.Equal("filer1", loaded.Server);
                Assert.Equal("secret-pw", loaded.Password);

                // Reads the raw bytes the service stored under the name Preferences. The password
                // must appear neither as UTF-16 nor as UTF-8 text, which shows it went through the
                // protect-data service before it was written.
                byte[] stored = registry.ReadData<byte[]>("Preferences");
                Assert.DoesNotContain("secret-pw", System.Text.Encoding.Unicode.GetString(stored) + System.Text.Encoding.UTF8.GetString(stored));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(TestKey, false);
            }
        }

        [Fact]
        public void RegistryServiceFactory_GivesServicesUnderTheBrandRoot_ForUserAndMachineHives()
        {
            // The brand root comes from expanding a tokenised string. The test checks the
            // factory's key against the same expansion, not against a fixed path.
            string root = Expander.ExpandTokenisedString(TokenisedStrings.STR_REGISTRY_ROOT_PATH);
            var factory = new RegistryServiceFactory();
            const string value = "ValnenixTestValue";

            // For the current-user hive the service writes directly under the brand root. The test
            // confirms this by opening that key itself.
            IRegistryService user = factory.CreateRegistryConfigService(ApplicationId.Pcsql, Registry.CurrentUser);
            user.SaveData(value, new byte[] { 1, 2, 3 });
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(root))
                {
                    Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])key.GetValue(value));
                }
                // A value that does not exist reads back as null instead of throwing.
                Assert.Null(user.ReadData<byte[]>("NoSuchValue"));
            }
            finally
            {
                user.DeleteData(value);
            }

            // The machine hive goes through the native-method service, which needs the key to exist.
            Registry.LocalMachine.CreateSubKey(root).Dispose();
            IRegistryService machine = factory.CreateRegistryConfigService(ApplicationId.Pcsql, Registry.LocalMachine);
            try
            {
                // This is the same round trip and missing-value rule as for the user hive, but it
                // runs through the machine-hive service.
                machine.SaveData(value, new byte[] { 4, 5 });
                Assert.Equal(new byte[] { 4, 5 }, machine.ReadData<byte[]>(value));
                Assert.Null(machine.ReadData<byte[]>("NoSuchValue"));
            }
            finally
            {
                // Cleanup opens the brand root with write access and removes only the test value.
                // The key itself stays in place.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(root, true))
                {
                    key.DeleteValue(value, false);
                }
            }
        }

        [Fact]
        public void OemLoggerFactory_CreatesTheBrandsLogger()
        {
            // With this brand's configuration the factory returns the null logger. It reports no
            // ASUP and still returns true for a log call.
            OemLogger logger = OemLoggerFactory.CreateOemLogger();
            Assert.IsType<NullOemLogger>(logger);
            Assert.False(logger.BrandHasAsup());
            Assert.True(logger.Log(new LogInfo { Id = (int)Event.ApplicationStart }));
        }

        [Fact]
        public void AsupOemLogger_SendsTheEventToTheControllerInThePreferences()
        {
            // Creates a unique temp folder for each run and points the environment variable at it.
            // The model file is named after the server that the preferences will hold.
            string dir = Path.Combine(Path.GetTempPath(), "asup-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("STORAGE_CONTROLLER_MODEL_DIR", dir);
            string model = Path.Combine(dir, "filer-asup.xml");
            // The model holds the controller's credentials and version. The logger is expected to
            // check the stored credentials against it and to append ems-event elements to this
            // same file.
            File.WriteAllText(model, "<controller user='admin' password='pw' version='Release 9.1' clustered='false' />");

            // Uses the container's registry service, so the saved preferences are the ones the
            // logger reads. The finally block deletes them.
            var registry = Container.Instance.Resolve<RegistryService>();
            var preferences = new PreferencesService(registry, new ProtectDataService());
            try
            {
                preferences.Save(new PreferencesInfo(true, "filer-asup", "admin", "pw"));
                var logger = new AsupOemLogger();
                logger.Initialize();

                Assert.True(logger.AreAsupCredentialsValid(preferences.Load()));
                Assert.True(logger.Log(new LogInfo { Id = (int)Event.ApplicationStart, ApplicationName = "Tests", AppVersion = "1.0" }));

                // Exactly one event was written. Its description is the text for ApplicationStart
                // and its source comes from ApplicationName.
                XElement ev = XDocument.Load(model).Root.Elements("ems-event").Single();
                Assert.Equal("Application is starting up.", (string)ev.Attribute("event-description"));
                Assert.Equal("Tests", (string)ev.Attribute("event-source"));

                // Switched off in the preferences, nothing is sent.
                preferences.Save(new PreferencesInfo(false, "filer-asup", "admin", "pw"));
                // The change is seen without calling Initialize again, so Log reads the
                // preferences on each call. Log returns false, and the file still holds only the
                // earlier event.
                Assert.False(logger.Log(new LogInfo { Id = (int)Event.ApplicationStart, ApplicationName = "Tests", AppVersion = "1.0" }));
                Assert.Single(XDocument.Load(model).Root.Elements("ems-event"));
            }
            finally
            {
                registry.DeleteData("Preferences");
                Directory.Delete(dir, true);
            }
        }
    }
}
