using Valnenix.Help.HelpProvider;
using Valnenix.Config.ConfigLoader.Types;

namespace Valnenix.PowerControls.SharePoint
{
    internal class HelpProviderFactory
    {
        /// <summary>
        /// This create method instantiates the specific help provider 
        /// </summary>
        public IHelpProvider Create()
        {
            // The help subfolder resource may contain tokens, so it is expanded before being
            // handed to the provider, which opens help through the default launcher.
            return new HtmlHelpProvider(new DefaultLauncherProvider(),StringExpander.ExpandTokenisedString(Properties.Resources.STR_PCSP_HELP_SUBFOLDER));
        }
    }
}
