/*
 * Runs the SQL program's preferences, about box, help, command-line start and window-state code
 * through its real forms inside Ui.Run. Within each run the test first queues handlers with When
 * or WhenMessageBox, in the order the dialogs are expected to appear. It then makes the blocking
 * call that raises them, and the handlers read or set private controls found by Field and click
 * buttons to close the dialogs. Values captured in the handlers are asserted only after Ui.Run
 * returns. Tests that change Settings.Default put back the old values in a finally block and save
 * them, because saved settings outlast the test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Help.HelpProvider;
using Valnenix.Logging;
using Valnenix.PowerControls;
using Valnenix.PowerControls.Controls.DataWizard;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.PCSQLBrandConfig;
using Valnenix.PowerControls.Sql;
using Valnenix.PowerControls.Sql.DataWizard;
using Valnenix.PowerControls.Sql.Properties;
using Valnenix.Tests.SqlProgram;
using Xunit;
using static Valnenix.Tests.Ui;

namespace Valnenix.Tests.SqlJobs
{
    /// <summary>
    /// The SQL program's preferences, about box, help, command-line start and window
    /// state, each through the program's own forms.
    /// </summary>
    [Collection("Sql")]
    public class SmallJobsTests
    {
        /// <summary>
        /// Shared fixture: its Folder holds the scratch files and folders the tests create, and it
        /// can build sample databases.
        /// </summary>
        private readonly SqlFixture fixture;

        /// <summary>
        /// xUnit passes in the fixture of the "Sql" collection, so every test class in that
        /// collection works in the same Folder.
        /// </summary>
        public SmallJobsTests(SqlFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void PreferencesSaveAndReloadAChangedValueAndRefuseAnInvalidTempPath()
        {
            // The two settings this test changes, kept so the finally block can restore them.
            bool originalDuplicates = Settings.Default.CheckForDuplicates;
            string originalTempPath = Settings.Default.TempPath;
            // A real folder under the fixture's Folder; the last OK click is expected to accept
            // and save this path.
            string validTempPath = Path.Combine(fixture.Folder, "prefs temp");
            Directory.CreateDirectory(validTempPath);
            try
            {
                // Filled in by the handlers. savedOnRefusal starts true, so the check that it is
                // false fails if its handler never runs.
                string appliedRefusal = null;
                string tempPathAfterApply = null;
                string refusal = null;
                bool openAfterRefusal = false;
                bool savedOnRefusal = true;
                bool result = false;
                Ui.Run(ui =>
                {
                    ui.When<SqlPreferences>(form =>
                    {
                        // Inverting the stored value gives a change to detect, whatever value the
                        // machine had.
                        Field<CheckBox>(form, "cbCheckForDuplicates").Checked = !originalDuplicates;
                        var tempPath = Field<ComboBox>(form, "tempFileComboBox");
                        // '?' is not allowed in a Windows path, so this temp path must be refused.
                        tempPath.Text = Path.Combine(fixture.Folder, "bad?path");
                        // Apply with the bad path should raise the invalid-path prompt that the
                        // next handler catches.
                        Field<Button>(form, "btnApply").PerformClick();
                    });
                    ui.WhenMessageBox(text => appliedRefusal = text);
                    ui.When<SqlPreferences>(form =>
                    {
                        // The refused Apply must leave the stored temp path as it was; this is
                        // compared with originalTempPath below.
                        tempPathAfterApply = Settings.Default.TempPath;
                        // OK with the same bad path is refused too, and the form must stay open
                        // for the third handler.
                        Field<Button>(form, "btnOk").PerformClick();
                    });
                    ui.WhenMessageBox(text => refusal = text);
                    ui.When<SqlPreferences>(form =>
                    {
                        openAfterRefusal = true;
                        // True only if the refused OK still wrote the checkbox value to the
                        // settings; the test expects false.
                        savedOnRefusal = Settings.Default.CheckForDuplicates != originalDuplicates;
                        // With a valid path, the second OK is expected to close the dialog and
                        // store both values.
                        Field<ComboBox>(form, "tempFileComboBox").Text = validTempPath;
                        Field<Button>(form, "btnOk").PerformClick();
                    });
                    // ShowPreferences blocks until the dialog closes and is expected to return
                    // true after the accepted OK.
                    result = SqlPreferences.ShowPreferences(Container.Instance.Resolve<IHelpProvider>());
                });

                // The prompt is compared with the resource after token expansion, which is the
                // form the user sees.
                Assert.Equal(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_INVALIDPATH), appliedRefusal);
                Assert.Equal(originalTempPath, tempPathAfterApply);
                Assert.Equal(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_INVALIDPATH), refusal);
                Assert.True(openAfterRefusal);
                Assert.False(savedOnRefusal);
                Assert.True(result);

                // Saved as the main window saves the settings when it closes, then read back.
                Settings.Default.Save();
                // Reload drops the in-memory values and reads the saved ones, so the checks below
                // prove the values were persisted.
                Settings.Default.Reload();
                Assert.Equal(!originalDuplicates, Settings.Default.CheckForDuplicates);
                Assert.Equal(validTempPath, Settings.Default.TempPath);
                // Once TempPath is set, GetDefaultTempPath is expected to return it.
                Assert.Equal(validTempPath, SqlStaticFunctions.GetDefaultTempPath());

                // Starts at the old value, so the check that follows fails if the handler never
                // runs.
                bool shownAgain = originalDuplicates;
                string tempShownAgain = null;
                Ui.Run(ui =>
                {
                    ui.When<SqlPreferences>(form =>
                    {
                        shownAgain = Field<CheckBox>(form, "cbCheckForDuplicates").Checked;
                        tempShownAgain = Field<ComboBox>(form, "tempFileComboBox").Text;
                        // Cancel closes the dialog without storing anything more.
                        Field<Button>(form, "btnCancel").PerformClick();
                    });
                    SqlPreferences.ShowPreferences(Container.Instance.Resolve<IHelpProvider>());
                });
                Assert.Equal(!originalDuplicates, shownAgain);
                Assert.Equal(validTempPath, tempShownAgain);
            }
            finally
            {
                // Puts back the original values and saves them, since saved settings outlive the
                // test.
                Settings.Default.CheckForDuplicates = originalDuplicates;
                Settings.Default.TempPath = originalTempPath;
                Settings.Default.Save();
            }
        }

        [Fact]
        public void AboutBoxShowsTheBrandsProductNameAndTheVersion()
        {
            string productInfo = null;
            string title = null;
            Ui.Run(ui =>
            {
                ui.When<SqlAbout>(form =>
                {
                    productInfo = Field<Label>(form, "lblProductInfo").Text;
                    title = form.Text;
                    Field<Button>(form, "btnOk").PerformClick();
                });
                SqlAbout.ShowAboutBox(Container.Instance.Resolve<ILicensingService>(), Container.Instance.Resolve<ILicenseInfoProvider>(),
                                      Container.Instance.Resolve<IHelpProvider>());
            });

            // The name must not be empty, because Assert.StartsWith with an empty prefix passes
            // for any text.
            string productName = BrandResourceWrapper.BrandSpecific.TextProvider.Texts.ProductName;
            var version = FileVersionInfo.GetVersionInfo(typeof(SqlAbout).Assembly.Location);
            Assert.False(string.IsNullOrEmpty(productName));
            Assert.StartsWith(productName, productInfo);
            Assert.Contains(version.FileMajorPart + "." + version.FileMinorPart, productInfo);
            Assert.Contains(productName, title);
        }

        [Fact]
        public void HelpRequestsOpenTheirTopicPages()
        {
            // Records each page the help provider asks it to open, instead of opening it.
            var launcher = new RecordingLauncher();
            // A real HtmlHelpProvider over the expanded help subfolder, so page paths follow the
            // program's own rules.
            var help = new HtmlHelpProvider(launcher, StringExpander.ExpandTokenisedString(Resources.STR_HELP_SUBFOLDER));
            Ui.Run(ui =>
            {
                // The main form is built and disposed without being shown; clicking Contents is
                // expected to ask for page 1.
                using (var mainForm = CreateMainForm(null, string.Empty, string.Empty, false, help))
                {
                    Field<ToolStripMenuItem>(mainForm, "contentsToolStripMenuItem").PerformClick();
                }
                ui.When<SqlPreferences>(form =>
                {
                    // Raises help on the preferences dialog as F1 would; this is expected to give
                    // page 1000.
                    RequestHelp(form);
                    Field<Button>(form, "btnCancel").PerformClick();
                });
                SqlPreferences.ShowPreferences(help);
                ui.When<SqlAbout>(form =>
                {
                    // The about box is expected to open the same page as Contents.
                    RequestHelp(form);
                    Field<Button>(form, "btnOk").PerformClick();
                });
                SqlAbout.ShowAboutBox(Container.Instance.Resolve<ILicensingService>(), Container.Instance.Resolve<ILicenseInfoProvider>(), help);
            });

            // File names are compared in request order: Contents, preferences, then about. The
            // next line checks the full paths.
            Assert.Equal(new[] { "1.htm", "1000.htm", "1.htm" }, launcher.Pages.Select(Path.GetFileName));
            // Each requested page must exist on disk; the page path serves as the failure message.
            Assert.All(launcher.Pages, page => Assert.True(File.Exists(page), page));
        }

        [Fact]
        public void CommandLineValuesReachTheSourceWizard()
        {
            // An empty file is enough here, because the wizard is cancelled before the source is
            // opened.
            string sourceFile = Path.Combine(fixture.Folder, "Command Line.mdf");
            File.WriteAllText(sourceFile, string.Empty);
            string tempPath = Path.Combine(fixture.Folder, "command line temp");
            // -sourcefile names one file and -t the temp path. The three results are the wizard's
            // initial sources, the page's temp path and what the page shows.
            var fromFiles = OpenWizardFromCommandLine("-sourcefile", sourceFile, "-t", tempPath);
            Assert.Equal(new[] { sourceFile }, fromFiles.Item1);
            Assert.Equal(tempPath, fromFiles.Item2);
            Assert.Equal(new[] { sourceFile }, fromFiles.Item3);

            // With -sourcefolder, both the initial sources and the one shown item are the folder
            // itself.
            var fromFolder = OpenWizardFromCommandLine("-sourcefolder", fixture.Folder);
            Assert.Equal(new[] { fixture.Folder }, fromFolder.Item1);
            Assert.Equal(new[] { fixture.Folder }, fromFolder.Item3);

            // -o: the wizard takes the file (past the no-logs warning) and closes by itself; the
            // open then stops at the licence check.
            var parser = new SqlCmdLineArgumentParser();
            // -o sets AutoOpenSource; the sample database from the fixture gives the wizard a file
            // it can take.
            parser.ParseArgumentsToValues(new[] { "-sourcefile", fixture.CreateSalesDatabase("Auto Open.mdf"), "-o" });
            string refusal = null;
            // Turns the no-logs warning on, so the first handler has that dialog to dismiss.
            Settings.Default.ShowWarningNoLogsSpecified = true;
            Ui.Run(ui =>
            {
                // The warning is matched by caption rather than type, and dismissed with whichever
                // button returns OK.
                ui.When<Form>(warning => warning.Text == StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_MISSINGLOGFILES),
                              warning => Descendants(warning).OfType<Button>().Single(b => b.DialogResult == DialogResult.OK).PerformClick());
                // The licence refusal arrives in the program's own message box; its text is in the
                // private messageText box.
                ui.When<ValnenixMessageBox>(box =>
                {
                    refusal = Field<TextBox>(box, "messageText").Text;
                    box.Close();
                });
                using (var mainForm = CreateMainForm(parser.SourceFiles, parser.SourceFolder, parser.TempFilePath, parser.AutoOpenSource, Container.Instance.Resolve<IHelpProvider>()))
                {
                    // Runs the private start-up step directly, instead of showing the form and
                    // waiting for its Load.
                    Invoke(mainForm, "RunDataWizardOnLoad");
                }
            });
            Assert.Equal(StringExpander.ExpandTokenisedString(Resources.STR_GENERIC_LICENSE_ERROR_MESSAGE), refusal);
        }

        [Fact]
        public void WindowPositionAndSizeAreKeptBetweenRuns()
        {
            // Snapshot of the five window settings, restored in finally.
            var saved = new { Settings.Default.MainFormWindowLocationX, Settings.Default.MainFormWindowLocationY,
                              Settings.Default.MainFormWindowWidth, Settings.Default.MainFormWindowHeight, Settings.Default.MainFormWindowState };
            try
            {
                Size restoredSize = Size.Empty;
                Point restoredLocation = Point.Empty;
                Ui.Run(ui =>
                {
                    using (var first = CreateMainForm(null, string.Empty, string.Empty, false, Container.Instance.Resolve<IHelpProvider>()))
                    {
                        // Manual placement makes the form keep the Location set below.
                        first.StartPosition = FormStartPosition.Manual;
                        // Uneven, distinct values, so falling back to any default bounds would
                        // fail the checks.
                        first.Location = new Point(37, 41);
                        first.Size = new Size(811, 613);
                        // Calls the private closing handler directly, as a user closing the window
                        // would trigger it; this handler is where the bounds get stored.
                        Invoke(first, "SqlMainForm_FormClosing", first, new FormClosingEventArgs(CloseReason.UserClosing, false));
                    }
                    // Reload keeps only what was saved, so the second form sees the bounds only if
                    // the closing handler saved them.
                    Settings.Default.Reload();
                    using (var second = CreateMainForm(null, string.Empty, string.Empty, false, Container.Instance.Resolve<IHelpProvider>()))
                    {
                        // Applies the stored bounds to the second form; its Size and Location are
                        // read back right after.
                        Invoke(second, "RestoreMainFormSettings");
                        restoredSize = second.Size;
                        restoredLocation = second.Location;
                    }
                });
                Assert.Equal(new Size(811, 613), restoredSize);
                Assert.Equal(new Point(37, 41), restoredLocation);
            }
            finally
            {
                Settings.Default.MainFormWindowLocationX = saved.MainFormWindowLocationX;
                Settings.Default.MainFormWindowLocationY = saved.MainFormWindowLocationY;
                Settings.Default.MainFormWindowWidth = saved.MainFormWindowWidth;
                Settings.Default.MainFormWindowHeight = saved.MainFormWindowHeight;
                Settings.Default.MainFormWindowState = saved.MainFormWindowState;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Starts the program's main window with the parsed command line and runs its start-up
        /// wizard step (the one that follows a passed licence check); returns what the wizard
        /// holds: its initial sources, the source page's temp path and the items the page shows.
        /// </summary>
        private static Tuple<string[], string, string[]> OpenWizardFromCommandLine(params string[] args)
        {
            var parser = new SqlCmdLineArgumentParser();
            parser.ParseArgumentsToValues(args);
            Tuple<string[], string, string[]> seen = null;
            Ui.Run(ui =>
            {
                // Reads the source page's state, then cancels the wizard so the main form opens
                // nothing.
                ui.When<SqlDataWizardForm>(wizard =>
                {
                    var page = Field<OpenSourcePage>(wizard, "openSqlSourcePage");
                    // CurrentView is non-public, so reflection fetches the view the page is
                    // showing.
                    var view = (OpenSourceBaseView)typeof(OpenSourcePage).GetMethod("CurrentView", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, null);
                    var items = (IEnumerable<string>)typeof(OpenSourceBaseView).GetProperty("SourceFiles", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
                    // The folder view shows its folder in folderComboBox, so that text is the one
                    // shown item. Any other view gives its SourceFiles.
                    var shown = view is OpenSourceFolderView ? new[] { view.Controls.Find("folderComboBox", true).Single().Text } : items.ToArray();
                    seen = Tuple.Create(wizard.InitialSourceFiles.ToArray(), page.tempPath, shown);
                    // Setting DialogResult on the modal wizard closes it.
                    wizard.DialogResult = DialogResult.Cancel;
                });
                using (var mainForm = CreateMainForm(parser.SourceFiles, parser.SourceFolder, parser.TempFilePath, parser.AutoOpenSource, Container.Instance.Resolve<IHelpProvider>()))
                {
                    Invoke(mainForm, "RunDataWizardOnLoad");
                }
            });
            // Null means the wizard never appeared.
            Assert.NotNull(seen);
            return seen;
        }

        /// <summary>
        /// Builds the main form from the container's services and a logger for its type; only the
        /// command-line values and the help provider vary between calls.
        /// </summary>
        internal static SqlMainForm CreateMainForm(List<string> sourceFiles, string sourceFolder, string tempPath, bool autoOpenSource, IHelpProvider help)
        {
            return new SqlMainForm(sourceFiles, sourceFolder, tempPath, autoOpenSource, Container.Instance.Resolve<ITreeControlsFactory>(),
                                   Container.Instance.Resolve<Valnenix.Controls.ICellFormatProvider>(), Container.Instance.Resolve<ILicensingService>(),
                                   help, LogManager.GetLogger(typeof(SqlMainForm)));
        }

        private static void RequestHelp(Form form)
        {
            // OnHelpRequested is protected on Control, so reflection raises the form's
            // HelpRequested as F1 would. Point.Empty is the mouse position carried by the event.
            typeof(Control).GetMethod("OnHelpRequested", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { new HelpEventArgs(Point.Empty) });
        }
    }
}
