/*
 * Shortens the executing assembly's file version to major.minor, adding the build part only when
 * it is not zero.
 */
using System.Diagnostics;
using System.Reflection;

namespace Valnenix.PowerControls.Sql
{
    public class FileVersionData
    {
        public static string GetShortVersionInfo()
        {
            var longVersion =
                FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.Split('.');

            var shortVersion = longVersion[0] + "." + longVersion[1];

            if (longVersion[2] != "0")
            {
                shortVersion += "." + longVersion[2];
            }

            return shortVersion;
        }
    }
}
