using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Valnenix.Diagnostics;
using Xunit;

namespace Valnenix.Tests.Diagnostics
{
    public class LogFileTests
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
        <add name=""logfile"" type=""Valnenix.Diagnostics.ValnenixLogTraceListener, Valnenix.Diagnostics"" initializeData=""LogTest"" />
      </listeners>
    </trace>
  </system.diagnostics>
</configuration>";

        private static void WriteEntries()
        {
            Logger.Write("warning entry", TraceLevel.Warning);
            Logger.Write("verbose entry below the switch");
            Logger.Fail("failure entry", false);
            Logger.Close();
        }

        [Fact]
        public void LoggerWritesDailyLogFileAndRecordsFailures()
        {
            string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "logs");
            string configFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".config");
            File.WriteAllText(configFile, string.Format(AppConfig, directory));
            var domain = AppDomain.CreateDomain("LogFileTests", null, new AppDomainSetup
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

            string logFile = Path.Combine(directory, "LogTest_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            string[] lines = File.ReadAllLines(logFile);
            Directory.Delete(Path.GetDirectoryName(directory), true);
            Assert.Contains(lines, l => l.EndsWith("\twarning entry"));
            Assert.Contains(lines, l => l.EndsWith("\tFAILURE::failure entry"));
            Assert.DoesNotContain(lines, l => l.Contains("verbose entry"));
        }
    }
}
