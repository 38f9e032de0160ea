using System;
using System.IO;
using Unity;
using Valnenix.Diagnostics.Extensions;
using Valnenix.Logging;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Xunit;

namespace Valnenix.Tests.Infrastructure
{
    public class LoggingTests
    {
        // The listener and the switch come from the application configuration, as a program wires
        // them; the test gives a domain of its own that configuration.
        private const string AppConfig = @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <appSettings>
    <add key=""LogfileOverrideDirectory"" value=""{0}"" />
  </appSettings>
  <system.diagnostics>
    <assert assertuienabled=""false"" />
    <switches>
      <add name=""Valnenix.Diagnostics.TraceLevel"" value=""Warning"" />
    </switches>
    <trace autoflush=""true"">
      <listeners>
        <clear />
        <add name=""logfile"" type=""Valnenix.Diagnostics.ValnenixLogTraceListener, Valnenix.Diagnostics"" initializeData=""LoggingTest"" />
      </listeners>
    </trace>
  </system.diagnostics>
</configuration>";

        public class Consumer
        {
            public Consumer(ILog log)
            {
                Log = log;
            }

            public ILog Log { get; private set; }
        }

        // As the SQL program registers it: an injected log is the log of the type built.
        private static IPcContainer InjectingContainer()
        {
            IPcContainer container = new PcContainer(new UnityContainer());
            container.RegisterType<ILog, Logger>();
            container.AddExtension(new LoggingExtension());
            return container;
        }

        private static void WriteEntries()
        {
            ILog log = LogManager.GetLogger(typeof(LoggingTests));
            log.Error("error entry");
            log.ErrorFormat("{0} of {1}", 1, 2);
            log.ErrorFormat("{0} format without its argument");
            log.Info("info entry below the switch");

            InjectingContainer().Resolve<Consumer>().Log.Error("injected entry");

            Valnenix.Diagnostics.Logger.Close();
        }

        [Fact]
        public void LogLinesReachTheLogFileAtTheirLevel()
        {
            string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "logs");
            string configFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".config");
            File.WriteAllText(configFile, string.Format(AppConfig, directory));
            // Mono 6.8 frees, with an unloaded domain, the generic code Unity first ran there, and
            // the next container of this domain crashes the runtime: it runs here first.
            InjectingContainer().Resolve<Consumer>();
            var domain = AppDomain.CreateDomain("LoggingTests", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = configFile
            });
            try
            {
                domain.DoCallBack(WriteEntries);
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(configFile);
            }

            string logFile = Path.Combine(directory, "LoggingTest_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            string[] lines = File.ReadAllLines(logFile);
            Directory.Delete(Path.GetDirectoryName(directory), true);
            Assert.Contains(lines, l => l.EndsWith("\tLoggingTests: error entry"));
            Assert.Contains(lines, l => l.EndsWith("\tLoggingTests: 1 of 2"));
            Assert.Contains(lines, l => l.EndsWith("\tLoggingTests: {0} format without its argument"));
            Assert.Contains(lines, l => l.EndsWith("\tConsumer: injected entry"));
            Assert.DoesNotContain(lines, l => l.Contains("info entry"));
        }
    }
}
