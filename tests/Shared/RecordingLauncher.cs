using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Valnenix.Help.HelpProvider;
using Xunit;

namespace Valnenix.Tests
{
    /// <summary>
    /// Records what the programs open instead of opening it: given to a help provider as its
    /// launcher, it keeps the pages; made with a log, it is the desktop's default launcher as the
    /// programs call it, an "xdg-open" put first on the PATH that writes each path it is given,
    /// and the file's text, to the log.
    /// </summary>
    internal sealed class RecordingLauncher : ILauncherProvider, IDisposable
    {
        private readonly string oldPath;
        private readonly string log;

        public RecordingLauncher()
        {
        }

        public RecordingLauncher(string binFolder, string log)
        {
            this.log = log;
            string script = Path.Combine(binFolder, "xdg-open");
            // One write per launch, so launches that overlap do not mix their lines.
            File.WriteAllText(script, "#!/bin/sh\nprintf '%s\\n%s\\n' \"$1\" \"$(cat \"$1\")\" >> \"" + log + "\"\n");
            using (var chmod = System.Diagnostics.Process.Start("chmod", "+x \"" + script + "\""))
            {
                chmod.WaitForExit();
            }
            oldPath = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", binFolder + ":" + oldPath);
        }

        public readonly List<string> Pages = new List<string>();

        public void Launch(string path)
        {
            Pages.Add(path);
        }

        /// <summary>The log's lines, once it holds at least <paramref name="count"/>.</summary>
        public string[] WaitForLines(int count)
        {
            Assert.True(SpinWait.SpinUntil(() => File.Exists(log) && File.ReadAllLines(log).Length >= count, 10000));
            return File.ReadAllLines(log);
        }

        public void Dispose()
        {
            if (log != null)
                Environment.SetEnvironmentVariable("PATH", oldPath);
        }
    }
}
