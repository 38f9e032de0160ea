/*
 * Checks that the HTML help provider passes the launcher an existing page for each known topic id,
 * named after the id. For an id with no page it throws HelpTopicNotFoundException carrying that
 * id.
 */
using System.IO;
using Valnenix.Help.HelpProvider;
using Valnenix.Help.HelpProvider.Exceptions;
using Xunit;

namespace Valnenix.Tests.Infrastructure
{
    public class HelpProviderTests
    {
        [Fact]
        public void TopicOpensItsPageAndMissingPageGivesTheProvidersError()
        {
            var launcher = new RecordingLauncher();
            // The programs name the help subfolder "Help" (STR_HELP_SUBFOLDER, STR_PCSP_HELP_SUBFOLDER).
            IHelpProvider help = new HtmlHelpProvider(launcher, "Help");

            help.ShowHelpTopic(1);
            help.ShowHelpTopic(1029);
            Assert.Equal(2, launcher.Pages.Count);
            Assert.Equal("1.htm", Path.GetFileName(launcher.Pages[0]));
            Assert.True(File.Exists(launcher.Pages[0]));
            Assert.True(File.Exists(launcher.Pages[1]));

            var error = Assert.Throws<HelpTopicNotFoundException>(() => help.ShowHelpTopic(4242));
            Assert.Equal(4242, error.TopicId);
            // The count stays at two: nothing was launched for the missing page.
            Assert.Equal(2, launcher.Pages.Count);
        }
    }
}
