using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Valnenix.General
{
    /// <summary>
    /// The processes of a program by its process name. Under Mono another copy of a program is
    /// named after the runtime ("mono-sgen"), so copies are also found by the program file that
    /// the runtime was started with (/proc/&lt;id&gt;/cmdline).
    /// </summary>
    public static class RunningCopies
    {
        public static Process[] GetProcessesByName(string processName)
        {
            var found = Process.GetProcessesByName(processName).ToList();
            if (Type.GetType("Mono.Runtime") == null)
                return found.ToArray();

            foreach (var process in Process.GetProcesses())
            {
                if (found.Any(p => p.Id == process.Id))
                    continue;
                string commandLine;
                try
                {
                    commandLine = File.ReadAllText("/proc/" + process.Id + "/cmdline");
                }
                catch (Exception)
                {
                    continue;
                }
                var arguments = commandLine.Split('\0');
                // Only a Mono runtime started on the program counts, not a shell or launcher
                // (xvfb-run, timeout) whose own command line names it.
                if (!Path.GetFileName(arguments[0]).StartsWith("mono", StringComparison.Ordinal))
                    continue;
                var program = arguments.Skip(1).FirstOrDefault(a => a.EndsWith(".exe", StringComparison.OrdinalIgnoreCase));
                if (program != null && string.Equals(Path.GetFileNameWithoutExtension(program), processName, StringComparison.OrdinalIgnoreCase))
                    found.Add(process);
            }
            return found.ToArray();
        }
    }
}
