using Unity;
using Valnenix.Diagnostics.Extensions;
using Valnenix.Logging;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Xunit;

namespace Valnenix.Tests.Infrastructure
{
    public class LoggingTests
    {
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
            // Mono 6.8 frees, with an unloaded domain, the generic code Unity first ran there, and
            // the next container of this domain crashes the runtime: it runs here first.
            InjectingContainer().Resolve<Consumer>();
            string[] lines = Diagnostics.LogFileTests.WriteInConfiguredDomain("LoggingTest", WriteEntries);
            Assert.Contains(lines, l => l.EndsWith("\tLoggingTests: error entry"));
            Assert.Contains(lines, l => l.EndsWith("\tLoggingTests: 1 of 2"));
            Assert.Contains(lines, l => l.EndsWith("\tLoggingTests: {0} format without its argument"));
            Assert.Contains(lines, l => l.EndsWith("\tConsumer: injected entry"));
            Assert.DoesNotContain(lines, l => l.Contains("info entry"));
        }
    }
}
