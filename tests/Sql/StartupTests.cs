/*
 * Checks the program's start-up pieces: command-line parsing and the syntax form that shows
 * invalid arguments, the services the registered container resolves, and a failing licence check
 * whose error goes to a recording message box provider. Container.Instance is the container the
 * shared fixture's constructor registered services in.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Data.MsDbFile;
using Valnenix.Data.Sql;
using Valnenix.Help.HelpProvider;
using Valnenix.Logging;
using Valnenix.PowerControls;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Sql;
using Valnenix.PowerControls.Sql.ProcessManager;
using Valnenix.PowerControls.Sql.Properties;
using Xunit;

namespace Valnenix.Tests.SqlProgram
{
    /// <summary>The start (command line, services, licence gate).</summary>
    [Collection("Sql")]
    public class StartupTests
    {
        private readonly SqlFixture fixture;

        public StartupTests(SqlFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void CommandLineTakesItsArgumentsAndRejectsOthersWithTheDetailsShown()
        {
            var parser = new SqlCmdLineArgumentParser();
            // A repeated -sourcefile adds each value in order, and -o takes no value and only sets
            // AutoOpenSource.
            parser.ParseArgumentsToValues(new[] { "-sourcefile", "a.mdf", "-sourcefile", "a_log.ldf", "-sourcefolder", "dir", "-t", "tmp", "-o" });
            Assert.Equal(new[] { "a.mdf", "a_log.ldf" }, parser.SourceFiles);
            Assert.Equal("dir", parser.SourceFolder);
            Assert.Equal("tmp", parser.TempFilePath);
            Assert.True(parser.AutoOpenSource);

            // Parsing gathers every bad argument before throwing: the unknown -x with its value,
            // and -t, whose value is missing, in the order given.
            var error = Assert.Throws<SqlCmdLineArgumentException>(() => new SqlCmdLineArgumentParser().ParseArgumentsToValues(new[] { "-x", "value", "-t" }));
            Assert.Equal(new[] { "-x", "-t" }, error.InvalidArgumentsDetails.Select(d => d.ArgumentName));
            Assert.Equal("value", error.InvalidArgumentsDetails[0].ArgumentValue);

            using (var form = new CommandLineSyntaxForm(error.InvalidArgumentsDetails))
            {
                // The form's syntaxTextBox numbers the bad arguments from 1 and adds the help
                // text, with tabs replaced by four spaces.
                var text = form.Controls.Find("syntaxTextBox", false).Single().Text;
                Assert.Contains("1: -x value", text);
                Assert.Contains("2: -t", text);
                Assert.Contains(Resources.STR_CMD_LINE_HELP_SOURCE_FILE.Replace("\t", "    "), text);
            }
        }

        [Fact]
        public void RegisteredContainerResolvesTheServicesTheProgramAsksFor()
        {
            var container = Container.Instance;
            Assert.IsType<TreeControlsFactory>(container.Resolve<ITreeControlsFactory>());
            Assert.IsType<SqlListFormatProvider>(container.Resolve<ICellFormatProvider>());
            Assert.IsType<SqlLicensingService>(container.Resolve<ILicensingService>());
            Assert.IsType<HtmlHelpProvider>(container.Resolve<IHelpProvider>());
            Assert.IsType<MessageBoxProvider>(container.Resolve<IMessageBoxProvider>());
            Assert.IsType<LicenseInfoProvider>(container.Resolve<ILicenseInfoProvider>());
            Assert.NotNull(container.Resolve<IInstanceKeyGenerator>());
            // Two resolves return the same object, so the connections manager is registered as one
            // shared instance.
            Assert.Same(container.Resolve<IConnectionsManager>(), container.Resolve<IConnectionsManager>());
            Assert.IsType<ConnectionContainerProvider>(container.Resolve<IConnectionContainerProvider>());
            Assert.IsType<DbConnectionFactory>(container.Resolve<IDbConnectionFactory>());
            Assert.IsType<MsDbFileInfoProvider>(container.Resolve<Valnenix.PowerControls.Types.SQL.DbFile.IMsDbFileInfoProvider>());
            Assert.NotNull(container.Resolve<ILog>());
        }

        [Fact]
        public void LicenceCheckRefusesWithTheProductMessage()
        {
            var boxes = new RecordingMessageBoxProvider();
            // The security layer gets the recording provider, so the licence error is captured
            // rather than shown. The folder path passed ends in a backslash.
            SqlClmSecurity.Initialize(new SqlClientIdProvider(LogManager.GetLogger(typeof(StartupTests))), null,
                                      Path.GetDirectoryName(typeof(SqlClmSecurity).Assembly.Location) + "\\", boxes);
            try
            {
                // With these arguments the full check fails, and exactly one message box is
                // raised, with the expanded licence error caption and a non-empty message.
                Assert.False(new SqlLicensingService().FullLicenseCheck(null, string.Empty, null, true, true));
                Assert.Equal(StringExpander.ExpandTokenisedString(Resources.STR_LIC_CAPTION_LICENSE_ERROR), boxes.Captions.Single());
                Assert.False(string.IsNullOrEmpty(boxes.Messages.Single()));
            }
            finally
            {
                // Close runs even if an assertion fails.
                SqlClmSecurity.Close();
            }
        }

        /// <summary>
        /// Records every caption and message it is asked to show, reports that the licence file has
        /// not changed, and answers OK without displaying anything.
        /// </summary>
        private class RecordingMessageBoxProvider : IMessageBoxProvider
        {
            public readonly List<string> Captions = new List<string>();
            public readonly List<string> Messages = new List<string>();

            public DialogResult ShowValnenixMessageBox(IWin32Window parentWindow, string caption, string header, string message, bool showBuyNowButton,
                                                       bool showLicenseInfoButton, MessageBoxIcon icon, bool dismissFromLicenseInfo, out bool licenseFileHasChanged)
            {
                Captions.Add(caption);
                Messages.Add(message);
                licenseFileHasChanged = false;
                return DialogResult.OK;
            }
        }
    }
}
