/*
 * Exercises the SharePoint program's preferences dialog, about box, licence message box,
 * command-line start and licensing export through its real forms, reaching private fields and
 * handlers by reflection. A modal dialog blocks the calling thread, so each test first arms
 * WhenShown, whose WinForms timer keeps ticking inside the dialog's modal loop, then makes the
 * call that opens the dialog. When the awaited form appears, the step acts on it and the form is
 * closed. Settings.Default and the process manager singleton are shared by the whole process, so
 * values are captured first and restored or closed in finally blocks.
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
using Valnenix.Data.SharePoint;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.SharePoint;
using Valnenix.PowerControls.SharePoint.Properties;
using Xunit;
using static Valnenix.Tests.Ui;
using PCSPBrandConfig = Valnenix.Branding.PCSPBrandConfig;

namespace Valnenix.Tests.SharePointSmallJobs
{
    /// <summary>
    /// The SharePoint program's preferences, about box, help, licence message box and
    /// command-line start, each through the program's own forms as the main form opens them.
    /// </summary>
    [Collection("StringExpander")]
    public class SmallJobsTests
    {
        /// <summary>
        /// Instance members that are not public, used to reach protected and private handlers the
        /// forms keep to themselves.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// xUnit makes a new instance for each test, so the expander is pointed at this brand again
        /// before every test body runs.
        /// </summary>
        public SmallJobsTests()
        {
            // As Program.Main does; other areas' tests point the expander at their own brand.
            StringExpander.Init(PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TokenProvider);
        }

        /// <summary>Runs <paramref name="whileOpen"/> on the first open form of type T once the modal loop runs, then closes it.</summary>
        private static void WhenShown<T>(Action<T> whileOpen, Form besides = null) where T : Form
        {
            // A WinForms timer ticks on the message loop of the thread that started it, so its
            // ticks still arrive while a modal dialog pumps that loop.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The besides form is skipped, so with T as Form the tick waits for the dialog
                // that form opens rather than matching the form already open.
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f != besides);
                // Not open yet: the next tick, 200 ms later, looks again.
                if (form == null)
                    return;
                // Stopped before the step runs, so the step runs once and cannot run again if it
                // opens a nested modal loop.
                timer.Stop();
                timer.Dispose();
                whileOpen(form);
                // The step may already have closed the form, for example by clicking OK or Cancel,
                // so only a form still shown is closed.
                if (!form.IsDisposed && form.Visible)
                    form.Close();
            };
            timer.Start();
        }

        /// <summary>As a click does (Mono raises CheckStateChanged for a CheckState change only).</summary>
        private static void Toggle(CheckBox checkBox)
        {
            // Checked is true for Indeterminate as well, so an indeterminate box becomes
            // Unchecked.
            checkBox.CheckState = checkBox.Checked ? CheckState.Unchecked : CheckState.Checked;
        }

        private static HtmlHelpProvider HelpProviderAsTheFactoryMakesIt(RecordingLauncher launcher)
        {
            // Built the way the program builds it, but each page it would open is added to
            // launcher.Pages instead.
            return new HtmlHelpProvider(launcher, StringExpander.ExpandTokenisedString(Resources.STR_PCSP_HELP_SUBFOLDER));
        }

        [Fact]
        public void PreferencesOkSavesTheCheckBoxesCancelKeepsTheSettingsAndF1OpensTheirHelpPage()
        {
            // Settings.Default is shared by the process and saved to the user's configuration, so
            // the four values are kept here and written back in finally.
            var settings = Settings.Default;
            var original = new[] { settings.RunWizardOnStartUp, settings.ShowWarningNoLogsSpecified, settings.CheckForDuplicates, settings.AutoConnectToActs };
            var launcher = new RecordingLauncher();
            try
            {
                WhenShown<SharePointPreferences>(form =>
                {
                    // Each box is flipped, so after OK every setting is expected to be the inverse
                    // of its original value.
                    foreach (var name in new[] { "cbRunWizardOnStart", "cbNoLogSpecified", "cbCheckForDuplicates", "cbAutoConnectToACTS" })
                        Toggle(Field<CheckBox>(form, name));
                    // Any change enables Apply.
                    Assert.True(Field<Button>(form, "btnApply").Enabled);
                    // OnHelpRequested is protected on Control, so it is invoked by reflection with
                    // the same arguments F1 would raise.
                    typeof(Control).GetMethod("OnHelpRequested", Private).Invoke(form, new object[] { new HelpEventArgs(Point.Empty) });
                    Field<Button>(form, "btnOk").PerformClick();
                });
                // Blocks in the dialog's modal loop until the step clicks OK, and then returns
                // true.
                Assert.True(SharePointPreferences.ShowPreferences(HelpProviderAsTheFactoryMakesIt(launcher)));
                // Inverts each saved value; for example, originals {true, false, true, false} give
                // {false, true, false, true}.
                var expected = original.Select(v => !v).ToArray();
                Assert.Equal(expected, new[] { settings.RunWizardOnStartUp, settings.ShowWarningNoLogsSpecified, settings.CheckForDuplicates, settings.AutoConnectToActs });
                // Single also checks that help was launched exactly once.
                Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "1033.htm"), launcher.Pages.Single());
                Assert.True(File.Exists(launcher.Pages.Single()));

                // Save and then Reload reads the values back from the stored settings, not from
                // memory.
                settings.Save();
                settings.Reload();
                Assert.Equal(expected, new[] { settings.RunWizardOnStartUp, settings.ShowWarningNoLogsSpecified, settings.CheckForDuplicates, settings.AutoConnectToActs });

                // Cancel writes nothing back; Apply writes at once and disables itself.
                WhenShown<SharePointPreferences>(form =>
                {
                    Toggle(Field<CheckBox>(form, "cbRunWizardOnStart"));
                    Field<Button>(form, "btnCancel").PerformClick();
                });
                // Cancel returns false, and the toggled RunWizardOnStartUp keeps the value OK
                // saved.
                Assert.False(SharePointPreferences.ShowPreferences(HelpProviderAsTheFactoryMakesIt(launcher)));
                Assert.Equal(expected[0], settings.RunWizardOnStartUp);
                WhenShown<SharePointPreferences>(form =>
                {
                    // The box starts at expected[2] and is flipped back to original[2].
                    Toggle(Field<CheckBox>(form, "cbCheckForDuplicates"));
                    // Apply writes at once, so the Cancel that follows has nothing left to undo.
                    Field<Button>(form, "btnApply").PerformClick();
                    Assert.False(Field<Button>(form, "btnApply").Enabled);
                    Field<Button>(form, "btnCancel").PerformClick();
                });
                Assert.False(SharePointPreferences.ShowPreferences(HelpProviderAsTheFactoryMakesIt(launcher)));
                // The value Apply wrote survives the Cancel.
                Assert.Equal(original[2], settings.CheckForDuplicates);
            }
            finally
            {
                // Runs even when an assertion fails, so later runs start from the same settings.
                settings.RunWizardOnStartUp = original[0];
                settings.ShowWarningNoLogsSpecified = original[1];
                settings.CheckForDuplicates = original[2];
                settings.AutoConnectToActs = original[3];
                settings.Save();
            }
        }

        [Fact]
        public void AboutBoxShowsTheBrandsProductNameAndTheProgramsVersion()
        {
            var texts = PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TextProvider.Texts;
            // The file version of the program's assembly, whose major.minor must appear in the
            // product text.
            var version = FileVersionInfo.GetVersionInfo(typeof(SharePointAbout).Assembly.Location);
            // CreateInstance with true also accepts a constructor that is not public.
            using (var about = (SharePointAbout)Activator.CreateInstance(typeof(SharePointAbout), true))
            {
                // A modeless Show runs the form's load, which fills the labels, without needing a
                // modal loop.
                about.Show();
                string productInfo = Field<Label>(about, "lblProductInfo").Text;
                Assert.StartsWith(texts.IDS_BRAND_APPLICATION_NAME, productInfo);
                Assert.Contains(version.FileMajorPart + "." + version.FileMinorPart, productInfo);
                // Keeps the Contains check above from passing on a version of 0.0.
                Assert.NotEqual("0.0", version.FileMajorPart + "." + version.FileMinorPart);
                Assert.Equal("About " + texts.IDS_BRAND_APPLICATION_NAME, about.Text);
                Assert.Equal(texts.IDS_BRAND_ABOUT, Field<Label>(about, "lblAbout2").Text);
                Assert.Equal(texts.IDS_BRAND_HYPER, Field<LinkLabel>(about, "llblWebLink").Text);
                // No licence here: the hardware key gives no id and Buy Now is offered.
                Assert.DoesNotContain("key", productInfo, StringComparison.OrdinalIgnoreCase);
                Assert.True(Field<Button>(about, "buyNowButton").Visible);
            }
            // Each shortcut beside the assembly holds a URL= line; http also matches https.
            foreach (var link in new[] { "Product.url", "Valnenix.url", "BuyOnline.url" })
                Assert.Contains("URL=http", File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(SharePointAbout).Assembly.Location), link)));
        }

        [Fact]
        public void LicenceMessageBoxOffersItsActionsAndSavesTheDatabaseGuid()
        {
            // A unique folder for each run, so runs do not collide; the finally block deletes it.
            string folder = Path.Combine(Path.GetTempPath(), "ValnenixSpGuid_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The primary file name drives the proposed file name: WSS_Content.mdf gives
            // WSS_Content.txt.
            var connection = new SPSqlLibConnectionStringBuilder { PrimaryFile = Path.Combine(folder, "WSS_Content.mdf"), DatabaseGuid = Guid.NewGuid().ToString() };
            // Saving a GUID changes this setting, so its value is kept and restored.
            string savedDirectory = Settings.Default.LastSavedDatabaseGuidFileDirectory;
            try
            {
                // As the main form sets up licensing and shows the box when a database is refused.
                SharePointClmSecurity.Initialise(null, new MessageBoxProvider(), string.Empty);
                // The buy-now argument is the licensing check's own answer.
                using (var box = new ValnenixMessageBox("Access denied", "header", "message", SharePointClmSecurity.CheckIfShowBuyNowButton(), true, connection, MessageBoxIcon.Asterisk))
                {
                    box.Show();
                    Assert.True(Field<Button>(box, "buyNowButton").Visible);
                    Assert.True(Field<Button>(box, "licenseInfoButton").Visible);
                    Assert.True(Field<Button>(box, "buttonSaveGuid").Visible);

                    var dialog = Field<SaveFileDialog>(box, "saveFileDialog1");
                    // The Save GUID click opens the save dialog modally; this closes that dialog,
                    // leaving the file name the box proposed in dialog.FileName.
                    WhenShown<Form>(form => form.Close(), box);
                    Field<Button>(box, "buttonSaveGuid").PerformClick();
                    Assert.Equal("WSS_Content.txt", Path.GetFileName(dialog.FileName));

                    string file = Path.Combine(folder, "ServerProperties.txt");
                    dialog.FileName = file;
                    // The FileOk handler is called directly with the chosen path, as if the user
                    // had confirmed it.
                    typeof(ValnenixMessageBox).GetMethod("saveFileDialog1_FileOk", Private).Invoke(box, new object[] { dialog, new System.ComponentModel.CancelEventArgs() });
                    // One line of name|{guid}; for example, WSS_Content with GUID g gives
                    // WSS_Content|{g}.
                    Assert.Equal("WSS_Content|{" + connection.DatabaseGuid + "}", File.ReadAllText(file).Trim());
                    // The folder of the saved file becomes the remembered directory.
                    Assert.Equal(folder, Settings.Default.LastSavedDatabaseGuidFileDirectory);

                    // Licence info: the licence dialog (no valid licence here); leaving it
                    // unchanged closes the box without asking for a retry.
                    string shown = null;
                    // Records the type of the next form and then closes it unchanged.
                    WhenShown<Form>(licenceDialog => shown = licenceDialog.GetType().Name, box);
                    Field<Button>(box, "licenseInfoButton").PerformClick();
                    Assert.Equal("LicenseInformationForm", shown);
                    // With the licence file unchanged, the box ends with Cancel.
                    Assert.Equal(DialogResult.Cancel, box.DialogResult);
                    Assert.False(box.LicenseFileHasChanged);
                }
                // Without a database there is no GUID to save.
                using (var box = new ValnenixMessageBox("Licence", "header", "message", true, true, null, MessageBoxIcon.Hand))
                {
                    box.Show();
                    Assert.False(Field<Button>(box, "buttonSaveGuid").Visible);
                }
            }
            finally
            {
                Settings.Default.LastSavedDatabaseGuidFileDirectory = savedDirectory;
                // The recursive delete also removes the saved text file.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CommandLineValuesReachTheSourceWizardsFields()
        {
            // Only the temp folder is created; the .mdf and .ldf paths are only passed through as
            // names.
            string folder = Path.Combine(Path.GetTempPath(), "ValnenixSpCmd_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string data = Path.Combine(folder, "WSS_Content.mdf"), log = Path.Combine(folder, "WSS_Content_log.ldf"), temp = Path.Combine(folder, "temp");
            Directory.CreateDirectory(temp);
            var parser = new CommandLineParser();
            // The two -sourcefile values are kept in order and -t gives the temp path; without -a,
            // AutoOpenSource stays false.
            parser.ProcessCommandLineArguments(new[] { "-sourcefile", data, "-sourcefile", log, "-t", temp });

            using (var mainForm = new SharePointMainForm(parser.SourceFiles, parser.TempPath, parser.AutoOpenSource, true))
            {
                string[] files = null;
                string tempPath = null;
                // Reads the fields while the wizard is open; WhenShown closes it afterwards.
                WhenShown<SharePointDataWizardForm>(wizard =>
                {
                    // The list and the combo may sit inside nested containers, so every descendant
                    // is searched.
                    var controls = All(wizard).ToList();
                    files = controls.OfType<ListBox>().Single(c => c.Name == "listBoxSourceFiles").Items.Cast<string>().ToArray();
                    tempPath = controls.OfType<ComboBox>().Single(c => c.Name == "tempFileComboBox").Text;
                });
                // What the start timer runs once the licence check has passed.
                typeof(SharePointMainForm).GetMethod("RunSourceWizard", Private).Invoke(mainForm, new object[] { parser.SourceFiles, parser.TempPath });
                // The files appear in command-line order.
                Assert.Equal(new[] { data, log }, files);
                Assert.Equal(temp, tempPath);
            }
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AutoOpenClosesTheSourceWizardByItselfAndTheOpenStopsAtTheLicenceCheck()
        {
            using (var source = new Valnenix.Tests.SharePoint.SourceDatabase())
            {
                string temp = Path.Combine(source.Folder, "temp");
                Directory.CreateDirectory(temp);
                var parser = new CommandLineParser();
                // -a sets auto-open, so the wizard is expected to finish and close without help.
                parser.ProcessCommandLineArguments(new[] { "-sourcefile", source.DataFile, "-sourcefile", source.LogFile, "-t", temp, "-a" });

                using (var mainForm = new SharePointMainForm(parser.SourceFiles, parser.TempPath, parser.AutoOpenSource, true))
                {
                    // Nothing but the licence refusal waits for the user: any other window still
                    // open after a while is a failure.
                    var leftOpen = new List<string>();
                    string refusal = null;
                    // Every 3 s, each visible modal form is closed; a message box's text is
                    // recorded as the refusal and any other form counts as left open.
                    var timer = new Timer { Interval = 3000 };
                    timer.Tick += (s, e) =>
                    {
                        // Copied to a list first, because each Close changes OpenForms.
                        foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                        {
                            if (form is ValnenixMessageBox)
                                refusal = Field<TextBox>(form, "messageText").Text;
                            else
                                leftOpen.Add(form.GetType().Name);
                            form.Close();
                        }
                    };
                    timer.Start();
                    try
                    {
                        // What the start timer runs once the licence check has passed.
                        typeof(SharePointMainForm).GetMethod("RunSourceWizard", Private).Invoke(mainForm, new object[] { parser.SourceFiles, parser.TempPath });
                    }
                    finally
                    {
                        timer.Dispose();
                        // The process manager is a process-wide singleton, so stores this open
                        // created are closed for later tests.
                        Valnenix.PowerControls.SharePoint.ProcessManager.SharePointProcessManager.GetInstance().CloseAllStores();
                    }
                    Assert.Empty(leftOpen);
                    // Null here means no refusal box appeared.
                    Assert.Equal(StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_SOFTWARE_NOT_LICENSED), refusal);
                    // After the refusal, no source was added under the Sources root.
                    Assert.Empty(Field<TreeNode>(mainForm, "rootSources").Nodes);
                }
            }
        }

        [Fact]
        public void SaveLicensingInformationWritesEachSourceDatabasesNameAndGuid()
        {
            string savedDirectory = Settings.Default.LastSavedDatabaseGuidFileDirectory;
            var manager = Valnenix.PowerControls.SharePoint.ProcessManager.SharePointProcessManager.GetInstance();
            using (var source = new Valnenix.Tests.SharePoint.SourceDatabase())
            {
                // Opened before any window exists: the open reports back on the window's thread.
                var store = Valnenix.Tests.SharePoint.Wait.ForOpen(() => manager.OpenSourceAsync(source.ConnectionString())).DataStore;
                // No source files, an empty temp path and no auto-open.
                var mainForm = new SharePointMainForm(null, string.Empty, false, true);
                try
                {
                    var tree = Field<Valnenix.Controls.ValnenixTreeView>(mainForm, "sourceTreeView");
                    // What the open handler does once the licence checks have passed.
                    typeof(SharePointMainForm).GetMethod("AddStoreToTree", Private).Invoke(mainForm, new object[] { tree, store, false });
                    // The Sources root, right-clicked.
                    typeof(Valnenix.Controls.ValnenixTreeView).GetField("myContextNode", Private).SetValue(tree, tree.Nodes[0]);

                    string file = Path.Combine(source.Folder, "licensing.txt");
                    // Finds the file-name box by its proposed default, types the target path and
                    // clicks Save, whose text may carry an & mnemonic.
                    WhenShown<Form>(dialog =>
                    {
                        All(dialog).OfType<ComboBox>().Single(c => c.Text == "ServerProperties.txt").Text = file;
                        All(dialog).OfType<Button>().Single(b => b.Text.Replace("&", "") == "Save").PerformClick();
                    }, mainForm);
                    // Writes one line for each source under the context node.
                    typeof(SharePointMainForm).GetMethod("SaveLicensingInformationForSources", Private).Invoke(mainForm, new object[] { tree });

                    // One source gives one name|{guid} line.
                    Assert.Equal("WSS_Content|{" + source.DatabaseGuid + "}", File.ReadAllText(file).Trim());
                    Assert.Equal(source.Folder, Settings.Default.LastSavedDatabaseGuidFileDirectory);
                }
                finally
                {
                    mainForm.Dispose();
                    manager.CloseAllStores();
                    // Restores the directory setting that the save changed.
                    Settings.Default.LastSavedDatabaseGuidFileDirectory = savedDirectory;
                }
            }
        }

        /// <summary>
        /// Yields depth-first: each child, then all of that child's descendants, but never the
        /// parent itself; a control with no children yields nothing.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (var grandChild in All(child))
                    yield return grandChild;
            }
        }
    }
}
