using System.Collections.Generic;
using System.IO;
using Valnenix.Help.HelpProvider;
using Valnenix.Help.HelpProvider.Exceptions;
using Xunit;

namespace Valnenix.Tests.Infrastructure
{
    public class HelpProviderTests
    {
        private class RecordingLauncher : ILauncherProvider
        {
            public readonly List<string> Launched = new List<string>();

            public void Launch(string path)
            {
                Launched.Add(path);
            }
        }

        [Fact]
        public void TopicOpensItsPageAndMissingPageGivesTheProvidersError()
        {
            var launcher = new RecordingLauncher();
            // The programs name the help subfolder "Help" (STR_HELP_SUBFOLDER, STR_PCSP_HELP_SUBFOLDER).
            IHelpProvider help = new HtmlHelpProvider(launcher, "Help");

            help.ShowHelpTopic(1);
            help.ShowHelpTopic(1029);
            Assert.Equal(2, launcher.Launched.Count);
            Assert.Equal("1.htm", Path.GetFileName(launcher.Launched[0]));
            Assert.True(File.Exists(launcher.Launched[0]));
            Assert.True(File.Exists(launcher.Launched[1]));

            var error = Assert.Throws<HelpTopicNotFoundException>(() => help.ShowHelpTopic(4242));
            Assert.Equal(4242, error.TopicId);
            Assert.Equal(2, launcher.Launched.Count);
        }
    }
}
