using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;

namespace Valnenix.PowerControls.Types.General
{
    /// <summary>
    /// Facts about the running program.
    /// </summary>
    public static class ApplicationInformer
    {
        /// <summary>
        /// The icon of the program's executable; the default application icon when it has none.
        /// </summary>
        public static Icon GetApplicationIcon()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            try
            {
                if (entry != null && !string.IsNullOrEmpty(entry.Location))
                {
                    Icon icon = Icon.ExtractAssociatedIcon(entry.Location);
                    if (icon != null)
                    {
                        return icon;
                    }
                }
            }
            catch (ArgumentException)
            {
            }
            return (Icon)SystemIcons.Application.Clone();
        }
    }

    /// <summary>
    /// The help file of the programs.
    /// </summary>
    public static class HelpFile
    {
        /// <summary>
        /// Topic numbers of the help file.
        /// </summary>
        public enum Contents
        {
            Introduction = 1,
            PreferencesDialog = 1000
        }
    }
}

namespace Valnenix.PowerControls.Types
{
    /// <summary>
    /// Formats values the way the progress reports show them.
    /// </summary>
    public static class CommonStringFormater
    {
        /// <summary>
        /// A duration as hours, minutes and seconds ("01h:02m:03s"); hours do not wrap at a day,
        /// parts of a second are dropped.
        /// </summary>
        public static string FormatTime(TimeSpan time)
        {
            long totalSeconds = (long)time.TotalSeconds;
            long hours = totalSeconds / 3600;
            long minutes = totalSeconds % 3600 / 60;
            long seconds = totalSeconds % 60;
            return string.Format(CultureInfo.InvariantCulture, "{0:D2}h:{1:D2}m:{2:D2}s", hours, minutes, seconds);
        }
    }
}
