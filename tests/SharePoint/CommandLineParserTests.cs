using System.Linq;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.PowerControls.SharePoint;
using Valnenix.PowerControls.SharePoint.RBS.Framework.RBSCommon;
using Xunit;
using PCSPBrandConfig = Valnenix.Branding.PCSPBrandConfig;

namespace Valnenix.Tests.SharePoint
{
    [Collection("StringExpander")]
    public class CommandLineParserTests
    {
        public CommandLineParserTests()
        {
            // As Program.Main starts the SharePoint program.
            StringExpander.Init(PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TokenProvider);
        }

        [Fact]
        public void SourceFilesTempPathAndAutoOpenAreTaken()
        {
            var parser = new CommandLineParser();
            parser.ProcessCommandLineArguments(new[] { "-sourcefile", "WSS_Content.mdf", "-sourcefile", "WSS_Content_log.ldf", "-t", "/tmp/pcsp", "-rbs", "StoragePoint.Root=/blobs", "-a" });

            Assert.Equal(new[] { "WSS_Content.mdf", "WSS_Content_log.ldf" }, parser.SourceFiles);
            Assert.Equal("/tmp/pcsp", parser.TempPath);
            Assert.True(parser.AutoOpenSource);
            // The blob storage option is taken out for the providers before the parser sees it.
            Assert.Equal("/blobs", RBSCommonSupport.CommandLineOptions["StoragePoint.Root"]);

            // The same parser reused starts again from the defaults.
            parser.ProcessCommandLineArguments(new[] { "-t", "/tmp/other" });
            Assert.Empty(parser.SourceFiles);
            Assert.False(parser.AutoOpenSource);
            Assert.Equal(0, RBSCommonSupport.CommandLineOptions.Count);
        }

        [Fact]
        public void InvalidArgumentsAreRefusedWithTheUsageText()
        {
            var parser = new CommandLineParser();
            var error = Assert.Throws<InvalidCommandArgumentException>(() =>
                parser.ProcessCommandLineArguments(new[] { "-sourcefile", "a.mdf", "-x", "y", "-t" }));

            string[] lines = error.Message.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            // Each bad argument is named with its position among the argument groups.
            Assert.Contains("Argument 2 is not valid: \"-x\" y", lines);
            Assert.Contains("Argument 3 is not valid: \"y\" -t", lines);
            Assert.Contains("Argument 4 is not valid: \"-t\" ", lines);
            // Then the syntax, including the brand's blob storage option.
            Assert.Contains("Syntax:", lines);
            Assert.Contains(lines, l => l.Contains("-rbs <configId>=<value>"));
        }
    }
}
