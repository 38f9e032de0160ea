using System;
using System.Diagnostics;

namespace Valnenix.Help.HelpProvider
{
    /// <summary>
    /// Opens a file through the system's default launcher: the shell on Windows, xdg-open
    /// elsewhere.
    /// </summary>
    public class DefaultLauncherProvider : ILauncherProvider
    {
        public void Launch(string path)
        {
            ProcessStartInfo startInfo;
            if (Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX)
            {
                startInfo = new ProcessStartInfo("xdg-open", "\"" + path + "\"") { UseShellExecute = false };
            }
            else
            {
                startInfo = new ProcessStartInfo(path) { UseShellExecute = true };
            }
            using (Process.Start(startInfo))
            {
            }
        }
    }
}
