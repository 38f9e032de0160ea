using System;
using System.Globalization;
using System.IO;
using Valnenix.Help.HelpProvider.Exceptions;

namespace Valnenix.Help.HelpProvider
{
    /// <summary>
    /// Help as HTML pages, one per topic id, named "&lt;id&gt;.htm" in a subfolder of the
    /// program's folder. A topic is shown by handing its page to the launcher.
    /// </summary>
    public class HtmlHelpProvider : IHelpProvider
    {
        private const string PageExtension = ".htm";

        private readonly ILauncherProvider launcherProvider;

        private readonly string helpFolder;

        public HtmlHelpProvider(ILauncherProvider launcherProvider, string helpSubfolder)
        {
            this.launcherProvider = launcherProvider;
            helpFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, helpSubfolder);
        }

        public void ShowHelpTopic(int topicId)
        {
            string page = Path.Combine(helpFolder, topicId.ToString(CultureInfo.InvariantCulture) + PageExtension);
            if (!File.Exists(page))
            {
                throw new HelpTopicNotFoundException(topicId, page);
            }
            launcherProvider.Launch(page);
        }
    }
}
