/*
 * Carries one log entry's id, text, application name and version. The static helper reads the file
 * version resource of the file that an assembly was loaded from.
 */
using System.Diagnostics;
using System.Reflection;

namespace Valnenix.BrandSpecificServices.Logging
{
    public class LogInfo
    {
        public static string GetAppVersionFromAssembly(Assembly assembly)
        {
            string appVersion = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
            return appVersion;
        }

        public int Id { get; set; }
        public string Text { get; set; }
        public string ApplicationName { get; set; }
        public string AppVersion { get; set; }
    }
}
