using System.Diagnostics;

namespace Valnenix.Help.HelpProvider
{
    /// <summary>
    /// Opens a file through the system's default launcher: the shell on Windows; under Mono on
    /// Linux the shell-execute start goes through xdg-open.
    /// </summary>
    public class DefaultLauncherProvider : ILauncherProvider
    {
        public void Launch(string path)
        {
            using (Process.Start(new ProcessStartInfo(path) { UseShellExecute = true }))
            {
            }
        }
    }
}
