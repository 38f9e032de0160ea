/*
 * Tests the main form's help commands and its remote blob storage configuration step, and how blob
 * reads fail in search, export and the open-item window. The constructor builds a content database
 * with two documents. Each has a row in RbsBlobs that points to the "FilestreamStore" blob store,
 * but only one blob file is written to the container folder. The main form's help provider is
 * swapped by reflection for one that records pages. MessageBoxAnswers answers the dialogs these
 * calls show, and Dispose clears any command-line RBS options a test parsed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.ContentExtraction.FileContentExtractor;
using Valnenix.Data.SharePoint;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.SharePoint;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.SharePoint.RBS.Framework.RBSCommon;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.EventArguments;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.PowerControls.Types.SharePoint.CopyManager;
using Valnenix.PowerControls.Types.SharePoint.Enumerations;
using Valnenix.PowerControls.Types.SharePoint.Search_classes;
using Valnenix.Tests.SharePoint;
using ItemViewsTests = Valnenix.Tests.SharePointFeatures.ItemViewsTests;
using SearchTests = Valnenix.Tests.SharePointFeatures.SearchTests;
using Xunit;
using static Valnenix.Tests.Ui;
using PCSPBrandConfig = Valnenix.Branding.PCSPBrandConfig;

namespace Valnenix.Tests.SharePointSmallJobs
{
    /// <summary>
    /// The main form's help requests and its remote blob storage configuration
    /// step (RBSConfiguration with RBSConfiguratorUIHelper) on a content database whose documents
    /// are kept in a FILESTREAM blob store, and the blob read errors of the open-item window.
    /// Also a blob store of a provider not read beside it, and a missing blob in a content
    /// search and in an export.
    /// </summary>
    [Collection("StringExpander")]
    public class RbsAndHelpTests : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Unique per test instance, so the database, container and exports of separate tests never
        /// share a folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ValnenixSpRbs_" + Guid.NewGuid().ToString("N"));
        private readonly RecordingLauncher launcher = new RecordingLauncher();
        private readonly SharePointMainForm mainForm;
        /// <summary>
        /// Every store opened through Open is kept here so that it can be disposed before the
        /// folder is deleted.
        /// </summary>
        private readonly List<IPowerControlsDataStore> stores = new List<IPowerControlsDataStore>();
        private readonly string dataFile;
        private readonly string container;

        public RbsAndHelpTests()
        {
            StringExpander.Init(PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TokenProvider);
            Directory.CreateDirectory(folder);
            container = Path.Combine(folder, "container");
            Directory.CreateDirectory(container);
            dataFile = Path.Combine(folder, "WSS_Content.mdf");
            var day = new DateTime(2024, 3, 1, 9, 0, 0, DateTimeKind.Utc);
            using (var file = new ContentFile(dataFile, "WSS_Content", Guid.NewGuid()))
            {
                Guid library = file.AddList(file.AddSiteCollection("/sites/hr", "HR"), "Shared Documents", 101, "Shared Documents");
                // Registers a blob store named "FilestreamStore", whose configuration ID matches
                // the name of the settings property and of the key in the "-rbs" option used
                // below.
                ContentDatabaseSchema.Execute(file.Connection, "INSERT INTO RbsBlobStores (Name, Provider, ConfigurationIds) VALUES ('FilestreamStore', 'Filestream', 'FileStreamContainers')");
                foreach (string name in new[] { "Gone.docx", "Policy.docx" })
                {
                    int item = file.AddItem(library, 0, name, "Document", "anna", day, ContentFile.Version(1, day, "anna", null));
                    // Links the document's version to a blob ID made of its name plus ".blob".
                    ContentDatabaseSchema.Execute(file.Connection, "INSERT INTO RbsBlobs (ListId, ItemId, UIVersion, BlobStore, BlobId) VALUES (@p0, @p1, 512, 'FilestreamStore', @p2)",
                                                  library.ToString(), item, name + ".blob");
                }
            }
            // Only the blob for Policy.docx is written; the blob for Gone.docx stays missing from
            // the container.
            File.WriteAllText(Path.Combine(container, "Policy.docx.blob"), "policy text");
            mainForm = new SharePointMainForm(null, string.Empty, false, true);
            // The factory's provider, with a launcher that records the page instead of opening it.
            typeof(SharePointMainForm).GetField("helpProvider", Private).SetValue(mainForm,
                new HtmlHelpProvider(launcher, StringExpander.ExpandTokenisedString(Resources.STR_PCSP_HELP_SUBFOLDER)));
        }

        public void Dispose()
        {
            mainForm.Dispose();
            // The command-line options parsed in one test are static state, so they are cleared
            // before another test's configuration step reads them.
            RBSCommonSupport.ClearCommandLineOptions();
            foreach (var store in stores)
                store.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Answers the message boxes the program shows with the given buttons, in order, and keeps
        /// their texts; closes a licence message, keeping its caption.
        /// </summary>
        private sealed class MessageBoxAnswers : IDisposable
        {
            /// <summary>
            /// A Windows Forms timer ticks only while this thread dispatches messages, which
            /// happens inside the modal loop of a message box the program shows.
            /// </summary>
            private readonly Timer timer = new Timer { Interval = 100 };
            private readonly Queue<string> answers;

            public MessageBoxAnswers(params string[] answers)
            {
                this.answers = new Queue<string>(answers);
                timer.Tick += (s, e) =>
                {
                    // Takes the first visible, unmarked form that is either the program's own
                    // message box or a form whose type is named MessageBoxForm.
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Tag == null && (f.GetType().Name == "MessageBoxForm" || f is ValnenixMessageBox));
                    if (box == null)
                        return;
                    // The tag marks a box as handled, so a box still closing is not answered twice
                    // on a later tick.
                    box.Tag = "answered";
                    if (box is ValnenixMessageBox)
                    {
                        // Only the caption of a licence message is kept, and it uses up none of
                        // the queued answers.
                        Texts.Add(box.Text);
                        box.Close();
                        return;
                    }
                    // Records the caption and the private message text. Dequeue throws if more
                    // boxes appear than answers were given.
                    Texts.Add(box.Text + ": " + box.GetType().GetField("msgbox_text", Private).GetValue(box));
                    string answer = this.answers.Dequeue();
                    // Ampersands are removed because they mark mnemonics in button text. First
                    // throws if no button matches the answer.
                    Descendants(box).OfType<Button>().First(b => b.Text.Replace("&", "") == answer).PerformClick();
                };
                timer.Start();
            }

            public readonly List<string> Texts = new List<string>();

            public void Dispose()
            {
                timer.Stop();
                timer.Dispose();
            }
        }

        /// <summary>Opens the content database through the program's store factory.</summary>
        private OpenStoreCompletedEventArgs Open()
        {
            // Opens the store from the data file alone and wraps it in completion arguments shaped
            // as the program passes them to the configuration step.
            var csb = new SPSqlLibConnectionStringBuilder();
            csb.AddBackupFiles(new List<string> { dataFile });
            csb.PrimaryFile = dataFile;
            IPowerControlsDataStore store = new DataStoreFactory().Open(csb);
            stores.Add(store);
            return new OpenStoreCompletedEventArgs(store, csb, null, false, null);
        }

        private bool RBSConfiguration(OpenStoreCompletedEventArgs opened)
        {
            // Calls the main form's private configuration step with the process manager instance.
            // A true result means the database may be opened.
            return (bool)typeof(SharePointMainForm).GetMethod("RBSConfiguration", Private).Invoke(mainForm, new object[] { opened, SharePointProcessManager.GetInstance() });
        }

        private string Page(int topic)
        {
            // For example, topic 1000 resolves to Help\1000.htm under the application's base
            // folder.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", topic + ".htm");
        }

        [Fact]
        public void HelpMenuButtonAndF1OpenTheDefaultTopicPage()
        {
            // The menu item, the toolbar button and a help request such as F1 are each triggered
            // once, and each should record the same default page.
            typeof(SharePointMainForm).GetMethod("contentsToolStripMenuItem_Click", Private).Invoke(mainForm, new object[] { null, EventArgs.Empty });
            typeof(SharePointMainForm).GetMethod("helpToolStripButton_Click", Private).Invoke(mainForm, new object[] { null, EventArgs.Empty });
            typeof(Control).GetMethod("OnHelpRequested", Private).Invoke(mainForm, new object[] { new HelpEventArgs(System.Drawing.Point.Empty) });
            Assert.Equal(new[] { Page(1000), Page(1000), Page(1000) }, launcher.Pages);
            Assert.True(File.Exists(Page(1000)));
        }

        [Fact]
        public void TheFilestreamContainerComesFromTheCommandLineElseTheSettingsAndIsCheckedBeforeTheProvidersLicence()
        {
            OpenStoreCompletedEventArgs opened = Open();
            Assert.True(opened.DataStore.HasRbsProviders);
            // Settings.Default is shared across tests, so the saved containers are restored in the
            // finally block.
            var settings = Settings.Default;
            var saved = settings.FileStreamContainers;
            string missing = Path.Combine(folder, "missing");
            // The settings name a container that doesn't exist.
            settings.FileStreamContainers = new StringCollection { missing };
            try
            {
                // The licence message uses up no answer, so "OK" answers the missing-container
                // report and "Yes" agrees to open without it.
                using (var boxes = new MessageBoxAnswers("OK", "Yes"))
                {
                    // -rbs first: the container is there, so the provider's licence check runs, and refuses.
                    new CommandLineParser().ProcessCommandLineArguments(new[] { "-sourcefile", dataFile, "-rbs", "FileStreamContainers=" + container });
                    // The -rbs container exists, so the provider's licence check runs, and its
                    // refusal makes the step return false.
                    Assert.False(RBSConfiguration(opened));
                    Assert.Equal(new[] { StringExpander.ExpandTokenisedString(Resources.STR_LIC_CAPTION_LICENSE_ERROR) }, boxes.Texts);

                    // Else the settings: a missing container is reported, and the database may be opened without it.
                    RBSCommonSupport.ClearCommandLineOptions();
                    // With the command-line options cleared, the settings' missing container is
                    // reported and the prompt is accepted, so the step returns true.
                    Assert.True(RBSConfiguration(opened));
                    // The three texts are the licence caption, the missing-container report, and
                    // the prompt, which names the data file.
                    Assert.Equal(3, boxes.Texts.Count);
                    Assert.Contains(string.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_INVALIDRBSFILE), missing,
                                                  StringExpander.ExpandTokenisedString(Resources.STR_RBS_ERR_FILESTREAM_IOERROR)), boxes.Texts[1]);
                    Assert.Contains(dataFile, boxes.Texts[2]);
                }
            }
            finally
            {
                settings.FileStreamContainers = saved;
            }
        }

        [Fact]
        public void AStoreOfAProviderNotReadBesideTheFilestreamStoreIsAskedAboutByName()
        {
            // A second blob store with another provider is added directly to the file before it is
            // opened.
            using (var connection = ContentDatabaseSchema.Open(dataFile, false))
            {
                ContentDatabaseSchema.Execute(connection, "INSERT INTO RbsBlobStores (Name, Provider, ConfigurationIds) VALUES ('ArchiveStore', 'StoragePointRBS', 'StoragePointEndpoint')");
            }
            using (var boxes = new MessageBoxAnswers("No"))
            {
                // Answering "No" to the warning, which names the file and the provider, makes the
                // step return false.
                Assert.False(RBSConfiguration(Open()));
                Assert.Equal(StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_RBSWARNING) + ": " +
                             string.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_INVALIDRBSPROVIDER), dataFile, "StoragePointRBS"), boxes.Texts.Single());
            }
        }

        [Fact]
        public void AContentSearchFinishesWithItsOtherHitsPastAMissingBlob()
        {
            var store = (ContentDatabaseStore)Open().DataStore;
            // Points the blob store at the container, so Policy.docx's text can be read while
            // Gone.docx's blob is still missing.
            store.UseRbsBlobStore("FilestreamStore", new[] { container });
            var provider = (ISearchProvider)store;
            provider.Scope = new List<SearchItemInfo> { new SearchItemInfo(store, 1) };
            var criteria = new SharePointSearchCriteria("policy", "", true, "", "", "", FieldsToSearch.PropertiesAndContentMultiple, null, null, null, null, "",
                                                        null, false, new SearchTempPathProvider(new AppTempPathProvider()));
            SharePointSearchResults results;
            // The search still finishes within Search's wait and returns the one hit, although one
            // document's blob can't be read.
            Assert.Equal(new[] { "Policy.docx" }, SearchTests.Search(new List<ScopeInformation> { new ScopeInformation(provider, store.DisplayName) }, criteria, out results));
        }

        [Fact]
        public void AnExportReportsTheItemWhoseBlobIsMissingAsNotFoundAndExportsTheRest()
        {
            var store = (ContentDatabaseStore)Open().DataStore;
            store.UseRbsBlobStore("FilestreamStore", new[] { container });
            var library = store.GetRootSites().Single().GetChildren(PowerControlsObjectTypes.Lists).Single();
            string exported = Path.Combine(folder, "export");
            // Exports the library's current versions, including subfolders, and returns the report
            // text.
            string report = ExportTests.Export(library, exported, ExportFlags.ExportSubFolders | ExportFlags.ExportCurrentVersion);

            var gone = (ContentItem)ItemViewsTests.FindItem(store, "Gone.docx");
            // The expected error line is built with the same formatter and a file-not-found status
            // for the missing document's name and folder.
            Assert.Contains(ReportStringFormatter.FormatReportErrorString(new CopyUpdateProgressArgs(null, Guid.Empty, PowerControlsObjectType.Item,
                SharePointProcessStatus.FileNotFound, gone.LeafName, gone.DirName), ProcessType.Export), report);
            // The export's path mirrors the site's URL and then the library's folder.
            Assert.Equal("policy text", File.ReadAllText(Path.Combine(exported, "sites", "hr", "Shared Documents", "Policy.docx")));
        }

        [Fact]
        public void ADocumentIsReadFromItsContainerAndAMissingBlobIsReportedWhenOpened()
        {
            OpenStoreCompletedEventArgs opened = Open();
            var store = (ContentDatabaseStore)opened.DataStore;
            var policy = (ContentItem)ItemViewsTests.FindItem(store, "Policy.docx");
            var gone = ItemViewsTests.FindItem(store, "Gone.docx");
            string caption = StringExpander.ExpandTokenisedString(Resources.STR_OPEN_FILE_ERROR_CAPTION);
            // Two "OK" answers, one for each error box the menu item raises.
            using (var boxes = new MessageBoxAnswers("OK", "OK"))
            using (var form = new SharePointOpenItemForm(gone, 1, new ImageList(), true, "{0} {1}", new HelpProviderFactory().Create()))
            {
                form.Show();
                var openFileStream = (ToolStripMenuItem)typeof(SharePointOpenItemForm).GetField("openFileStreamToolStripMenuItem", Private).GetValue(form);
                // Before the blob store is set up its provider can't be started.
                openFileStream.PerformClick();
                // Only one box appears, its caption joined with the initialisation failure
                // message.
                Assert.Equal(caption + ": " + StringExpander.ExpandTokenisedString(Resources.STR_RBS_INITIALISATIONFAILURE), boxes.Texts.Single());

                // Set up as after the provider's licence check.
                store.UseRbsBlobStore("FilestreamStore", new[] { container });
                // Once set up, the document's content is read from its blob in the container.
                Assert.Equal("policy text", System.Text.Encoding.UTF8.GetString(policy.Content));
                openFileStream.PerformClick();
                // Gone.docx's blob file is missing, so the second click reports a missing
                // FILESTREAM file.
                Assert.Equal(caption + ": " + StringExpander.ExpandTokenisedString(Resources.STR_MISSING_FILESTREAM_FILE), boxes.Texts[1]);
            }
        }
    }
}
