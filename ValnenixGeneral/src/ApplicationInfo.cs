using System;
using System.Diagnostics;
using System.Reflection;

namespace Valnenix.General
{
    /// <summary>
    /// Title and version of the running application, read from the entry assembly (or the
    /// process when there is none, as under a test host).
    /// </summary>
    public class ApplicationInfo
    {
        public ApplicationInfo()
        {
            Assembly assembly = Assembly.GetEntryAssembly();
            if (assembly != null)
            {
                AssemblyTitleAttribute title = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute));
                Title = (title != null && !string.IsNullOrEmpty(title.Title)) ? title.Title : assembly.GetName().Name;
                Version = assembly.GetName().Version;
            }
            else
            {
                Title = Process.GetCurrentProcess().ProcessName;
                Version = new Version(0, 0);
            }
        }

        public string Title { get; private set; }

        public Version Version { get; private set; }

        /// <summary>
        /// "Title version", e.g. "Admin Server 1.2.3.4".
        /// </summary>
        public string TitleAndVersion
        {
            get { return Title + " " + Version; }
        }
    }
}
