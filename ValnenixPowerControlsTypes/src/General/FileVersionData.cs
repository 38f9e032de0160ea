using System.Diagnostics;
using System.Reflection;

namespace Valnenix.PowerControls.Types.General
{
    /// <summary>
    /// The short version of an assembly's file version, as the about boxes show it (the same rule
    /// as the SQL program's own FileVersionData, for the assembly the caller names).
    /// </summary>
    public static class FileVersionData
    {
        /// <summary>
        /// "major.minor", with ".build" added when the build number is not 0.
        /// </summary>
        public static string GetShortVersionInfo(Assembly assembly)
        {
            var longVersion = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion.Split('.');

            var shortVersion = longVersion[0] + "." + longVersion[1];

            if (longVersion[2] != "0")
            {
                shortVersion += "." + longVersion[2];
            }

            return shortVersion;
        }
    }
}
