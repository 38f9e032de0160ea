/*
 * Checks the Logger against a trace listener and a level switch taken from the application
 * configuration. WriteInConfiguredDomain writes that configuration, with a fresh log directory and
 * the given log name, to a temp config file. It runs the callback in a new AppDomain that uses
 * this file, unloads the domain, then returns the lines of today's log file and deletes the
 * folder. The test checks which entries passed the Warning switch and how failures are marked.
 */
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
        <add name=""logfile"" type=""Valnenix.Diagnostics.ValnenixLogTraceListener, Valnenix.Diagnostics"" initializeData=""{1}"" />
      </listeners>
    </trace>
  </system.diagnostics>
</configuration>";

        private static void WriteEntries()
        {
            Logger.Write("warning entry", TraceLevel.Warning);
            // This entry is written at the default level, and the test expects the Warning switch
            // to filter it out.
            Logger.Write("verbose entry below the switch");
            Logger.Fail("failure entry", false);
            Logger.Close();
        }

        /// <summary>
        /// Runs the entries in a domain of their own, configured as above with the log file named
        /// logName, and gives the lines of today's log file.
        /// </summary>
        internal static string[] WriteInConfiguredDomain(string logName, CrossAppDomainDelegate writeEntries)
        {
            // Creates a random folder under temp with a logs folder inside it; the random folder
            // is removed at the end.
            string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "logs");
            string configFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".config");
            // The format fills {0} with the log directory and {1}, the listener's initializeData,
            // with the log name. The assert element turns the failure dialog off, so Fail does not
            // block.
            File.WriteAllText(configFile, string.Format(AppConfig, directory, logName));
            var domain = AppDomain.CreateDomain(logName, null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = configFile
            });
            try
            {
                domain.DoCallBack(writeEntries);
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(configFile);
            }

            // The name is logName, an underscore, today's date as yyyyMMdd and .txt; for LogTest
            // that is LogTest_ plus eight digits. This relies on the date not changing between
            // writing and reading.
            string logFile = Path.Combine(directory, logName + "_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            string[] lines = File.ReadAllLines(logFile);
            // GetDirectoryName of the logs path gives the random folder, so the whole tree is
            // deleted.
            Directory.Delete(Path.GetDirectoryName(directory), true);
            return lines;
        }

        [Fact]
        public void LoggerWritesDailyLogFileAndRecordsFailures()
        {
            string[] lines = WriteInConfiguredDomain("LogTest", WriteEntries);
            // Each entry ends with a tab and the message, and failure entries carry the FAILURE::
            // prefix.
            Assert.Contains(lines, l => l.EndsWith("\twarning entry"));
            Assert.Contains(lines, l => l.EndsWith("\tFAILURE::failure entry"));
            Assert.DoesNotContain(lines, l => l.Contains("verbose entry"));
        }
    }
}
