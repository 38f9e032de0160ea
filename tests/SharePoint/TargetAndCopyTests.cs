/*
 * Tests the SharePoint program opening a target farm and copying sites, lists and items into it.
 * Each test gets a new class instance, so the constructor's farm folder is set up and disposed for
 * every test. The source database fixture is shared by all tests of the class. Opens go through
 * the process manager's single instance via Wait.ForOpen. Pastes run inside a DialogDriver that
 * answers the modal windows the copy shows. Dispose closes every store the manager still holds
 * before the farm folder goes. ProgramConfiguration runs the program's version check in a separate
 * application domain that reads the program's own configuration file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Authentication;
using System.Threading;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Data.SharePoint;
using Valnenix.PowerControls.SharePoint;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.SharePoint.Service.Types;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.EventArguments;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.PowerControls.Types.SharePoint.CopyManager;
using Valnenix.PowerControls.Types.SharePoint.Enumerations;
using Xunit;
using PCSPBrandConfig = Valnenix.Branding.PCSPBrandConfig;

namespace Valnenix.Tests.SharePoint
{
    /// <summary>Checks the copy service's versions as the program does, with the program's own configuration file.</summary>
    public class ProgramConfiguration : MarshalByRefObject
    {
        /// <summary>
        /// Builds a heartbeat with a valid token and the given versions and asks the program's
        /// static check. The configuration read is that of the domain this instance lives in, which
        /// is the program's when the instance comes from InProgramDomain.
        /// </summary>
        public bool IsActsVersionSupported(short serviceVersion, short serviceMaxVersion)
        {
            return PowerControlsStaticFunctions.IsActsVersionSupported(new HeartbeatResponse { TokenStatus = TokenStatus.Valid, ServiceVersion = serviceVersion, ServiceMaxVersion = serviceMaxVersion });
        }

        /// <summary>
        /// The domain's base folder and configuration file are the program's own. This type is
        /// loaded there and returned as a proxy, which is possible because it derives from
        /// MarshalByRefObject. The caller owns the domain and must unload it.
        /// </summary>
        public static ProgramConfiguration InProgramDomain(out AppDomain domain)
        {
            string exe = typeof(SharePointClmSecurity).Assembly.Location;
            domain = AppDomain.CreateDomain("pcsp-config", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(exe), ConfigurationFile = exe + ".config" });
            return (ProgramConfiguration)domain.CreateInstanceFromAndUnwrap(typeof(ProgramConfiguration).Assembly.Location, typeof(ProgramConfiguration).FullName);
        }
    }

    /// <summary>
    /// The constructor calls StringExpander.Init on the process-wide provider, so these tests join
    /// the collection that keeps such tests from running in parallel.
    /// </summary>
    [Collection("StringExpander")]
    public class TargetAndCopyTests : IClassFixture<SourceDatabase>, IDisposable
    {
        private readonly SourceDatabase source;
        /// <summary>
        /// New for each test, because xUnit builds a class instance per test; Dispose removes it
        /// again.
        /// </summary>
        private readonly TargetFarmFolder farms = new TargetFarmFolder();
        /// <summary>
        /// A shared instance: stores opened in one test stay open until Dispose calls
        /// CloseAllStores.
        /// </summary>
        private readonly SharePointProcessManager manager = SharePointProcessManager.GetInstance();

        public TargetAndCopyTests(SourceDatabase source)
        {
            this.source = source;
            StringExpander.Init(PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TokenProvider);
            using (farms.AddFarm("farm1", "contoso\\admin", "secret", 1, 2, "/sites/target", "Target")) { }
        }

        public void Dispose()
        {
            // Stores are closed before the farm folder is disposed, and the next test gets a
            // manager holding none.
            manager.CloseAllStores();
            farms.Dispose();
        }

        /// <summary>
        /// The default password matches the one given to AddFarm, so any other value is refused, as
        /// the wrong-password open below expects.
        /// </summary>
        private static SharePointWSConnectionStringBuilder Farm(string url, string password = "secret")
        {
            return new SharePointWSConnectionStringBuilder(url) { UserName = "contoso\\admin", Password = password };
        }

        [Fact]
        public void AFarmOpensAndRefusesUnknownHostsWrongPasswordsAndOldCopyServices()
        {
            OpenStoreCompletedEventArgs opened = Wait.ForOpen(() => manager.OpenTargetAsync(Farm("http://farm1/sites/target")), true);
            Assert.Null(opened.Error);
            var store = (SharePointWSDataStore)opened.DataStore;
            Assert.Equal("http://farm1/sites/target", store.TargetDataProvider.SiteCollectionUrl);
            // The site collection shows as exactly one root site, whose name is the title given to
            // AddFarm.
            var root = (SharePointWSSite)store.GetChildren(PowerControlsObjectTypes.Sites).Single();
            Assert.Equal("Target", root.DisplayName);
            Assert.Equal(new Uri("http://farm1/sites/target"), root.Url);
            TargetInformation information = store.TargetDataProvider.TargetInformation();
            Assert.Equal(16, information.SharePointVersion.Major);
            Assert.Equal("http://farm1", information.SiteWebApplication.Url);

            // An unknown host doesn't answer (an invalid URL to the wizard's page), a wrong password
            // is refused (an invalid user).
            Assert.Equal(WebExceptionStatus.NameResolutionFailure, Assert.IsType<WebException>(Wait.ForOpen(() => manager.OpenTargetAsync(Farm("http://nofarm/sites/target")), true).Error).Status);
            Assert.IsType<AuthenticationException>(Wait.ForOpen(() => manager.OpenTargetAsync(Farm("http://farm1/sites/other", "wrong")), true).Error);

            // The copy-service heartbeat: versions 1-2 are what the program's configuration takes.
            HeartbeatResponse heartbeat = store.TargetDataProvider.Heartbeat();
            Assert.Equal(TokenStatus.Valid, heartbeat.TokenStatus);
            AppDomain domain;
            // The version check must read the program's configuration file, not the test runner's,
            // so it runs in a domain set up for the program.
            ProgramConfiguration configuration = ProgramConfiguration.InProgramDomain(out domain);
            try
            {
                Assert.True(configuration.IsActsVersionSupported(heartbeat.ServiceVersion, heartbeat.ServiceMaxVersion));
                // A service reporting versions 3 to 4 lies outside the supported range and is
                // refused.
                Assert.False(configuration.IsActsVersionSupported(3, 4));
            }
            finally
            {
                // Unloaded in finally, so the domain is freed even when an assertion fails.
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void SavedSettingsReadBackWithTheirTextValues()
        {
            // As the data wizard does on every close: its start-up box written back, the settings
            // saved. A text setting the program only reads then reads back as it was (the
            // site-collection name check needs this one).
            var settings = Valnenix.PowerControls.SharePoint.Properties.Settings.Default;
            // Writing the value back and saving follows the wizard's close. Reading a fresh
            // Settings instance then shows what the saved settings give for the text setting.
            settings.RunWizardOnStartUp = settings.RunWizardOnStartUp;
            settings.Save();
            Assert.Equal(settings.Properties["InvalidParentSiteCopyChars"].DefaultValue,
                         new Valnenix.PowerControls.SharePoint.Properties.Settings().InvalidParentSiteCopyChars);
        }

        /// <summary>
        /// Keeps the thread that starts an open from going on (once the open has started) until
        /// the open has completed, as when the open ends before that thread runs again. The
        /// program's logger writes where its methods end when it logs at Info.
        /// </summary>
        private sealed class OpenEndsFirst : TraceListener
        {
            private readonly ManualResetEvent completed = new ManualResetEvent(false);
            /// <summary>
            /// The logger keeps its switch in a private static field, reached by reflection so the
            /// test can raise its level.
            /// </summary>
            private readonly TraceSwitch loggerSwitch = (TraceSwitch)typeof(Valnenix.Diagnostics.Logger).GetField("traceSwitch", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            /// <summary>
            /// The switch's level before the test, restored on Dispose.
            /// </summary>
            private readonly TraceLevel level;

            public OpenEndsFirst()
            {
                level = loggerSwitch.Level;
                // At Info the logger writes the "End method" lines this listener waits on; below
                // it they never come.
                loggerSwitch.Level = TraceLevel.Info;
                // With the global lock on, the thread blocked in WriteLine would hold the lock the
                // completing thread needs for its own line. The wait could then only end by
                // timeout. IsThreadSafe being true also keeps trace from locking this listener.
                Trace.UseGlobalLock = false;
                Trace.Listeners.Add(this);
            }

            public override bool IsThreadSafe { get { return true; } }

            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
                // The completion has finished, which releases the starting thread if it is already
                // waiting.
                if (message == "End method: 'SharePointProcessManager::OpenStoreComplete'")
                {
                    completed.Set();
                }
                else if (message == "End method: 'SharePointProcessManager::OpenTargetAsync'")
                {
                    // The starting thread waits at the end of OpenTargetAsync until the completion
                    // has run, at most ten seconds, so a missing line cannot hang the test.
                    completed.WaitOne(10000);
                }
            }

            /// <summary>
            /// Restores the trace settings in reverse order of the constructor, so later tests log
            /// as before.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                Trace.Listeners.Remove(this);
                Trace.UseGlobalLock = true;
                loggerSwitch.Level = level;
                base.Dispose(disposing);
            }
        }

        [Fact]
        public void ATargetOpenedFromTheMainFormReachesItsTreeEvenWhenTheOpenEndsAtOnce()
        {
            // The driver is created before the form and answers any window opened during the open.
            using (new DialogDriver())
            using (var form = new SharePointMainForm(null, string.Empty, false, true))
            {
                using (new OpenEndsFirst())
                {
                    // What OpenTarget runs once the licence check has passed.
                    typeof(SharePointMainForm).GetMethod("OpenLicensedTarget", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { Farm("http://farm1/sites/target") });
                }
                // The tree's first node holds the targets; after the open it must have exactly one
                // child, shown by the target's URL.
                var targets = ((Valnenix.Controls.ValnenixTreeView)typeof(SharePointMainForm).GetField("targetTreeView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Nodes[0];
                Assert.Equal("http://farm1/sites/target", ((Valnenix.PowerControls.Controls.PowerControlsTreeNode)targets.Nodes.Cast<TreeNode>().Single()).PcObject.DisplayName);
            }
        }

        private IPowerControlsDataStore OpenSource()
        {
            return Wait.ForOpen(() => manager.OpenSourceAsync(source.ConnectionString())).DataStore;
        }

        private SharePointWSDataStore OpenTarget()
        {
            return (SharePointWSDataStore)Wait.ForOpen(() => manager.OpenTargetAsync(Farm("http://farm1/sites/target")), true).DataStore;
        }

        private static IPowerControlsObject Child(IPowerControlsObject parent, PowerControlsObjectTypes types, string name)
        {
            return parent.GetChildren(types).Single(c => c.DisplayName == name);
        }

        /// <summary>
        /// The driver exists before the paste starts, so its timer ticks while the paste's modal
        /// windows are shown. The report is null when no progress report was closed.
        /// </summary>
        private static string Paste(object what, IPowerControlsObject onto, string answer = "skipButton")
        {
            using (var driver = new DialogDriver(answer))
            {
                var options = SharePointProcessManager.CreateProcessDataOptionsForCopy(new CopyOptions(), null, null, null, true);
                SharePointProcessManager.PasteObject(ProcessType.Copy, what, onto, options, null);
                // A timed-out driver closed a waiting window, so the report would not show the
                // real outcome.
                Assert.False(driver.TimedOut, "a window of the copy waited for an answer");
                return driver.Report;
            }
        }

        [Fact]
        public void ListsFoldersAndItemsAreCopiedAndDuplicatesAnsweredAsChosen()
        {
            // The duplicate question is asked only with this preference on (its default); another
            // run may have left it off in the saved settings.
            Valnenix.PowerControls.SharePoint.Properties.Settings.Default.CheckForDuplicates = true;
            IPowerControlsDataStore sourceStore = OpenSource();
            SharePointWSDataStore target = OpenTarget();
            var sourceSite = Child(sourceStore, PowerControlsObjectTypes.Sites, "HR");
            var library = Child(sourceSite, PowerControlsObjectTypes.Lists, "Shared Documents");
            var announcements = Child(sourceSite, PowerControlsObjectTypes.Lists, "Announcements");
            var targetSite = target.GetChildren(PowerControlsObjectTypes.Sites).Single();

            // Only sites and stores take lists.
            Assert.Equal(Operations.Paste, targetSite.GetOperationsAllowed(Operations.Paste, library));
            // A content item cannot be pasted onto a site.
            Assert.Equal(Operations.None, targetSite.GetOperationsAllowed(Operations.Paste, ContentItems(library).First()));
            // A list cannot be pasted onto another list.
            Assert.Equal(Operations.None, library.GetOperationsAllowed(Operations.Paste, announcements));

            // Both lists go in one paste, as a list of objects.
            string report = Paste(new System.Collections.Generic.List<IPowerControlsObject> { library, announcements }, targetSite);
            Assert.Contains("All items were copied.", report);

            // Read back from the farm: the folders, the documents with their versions and fields.
            var copiedLibrary = Child(targetSite, PowerControlsObjectTypes.Lists, "Shared Documents");
            var reports = Child(Child(copiedLibrary, PowerControlsObjectTypes.Folders, "2024"), PowerControlsObjectTypes.Folders, "Reports");
            Assert.Equal("Q1.txt", ((ContentItem)ContentItems(reports).Single()).LeafName);
            var policy = (ContentItem)ContentItems(copiedLibrary).Single();
            // Both versions of the document are kept, with the content of the latest.
            Assert.Equal(new[] { 512, 1024 }, policy.GetVersions().Select(v => v.UIVersion));
            Assert.Equal("policy two", System.Text.Encoding.UTF8.GetString(policy.Content));
            var welcome = (ContentItem)ContentItems(Child(targetSite, PowerControlsObjectTypes.Lists, "Announcements")).First();
            Assert.Equal("Welcome to HR", welcome.Fields["Body"]);
            Assert.Equal(new[] { "agenda.txt", "map.txt" }, welcome.GetAttachmentNames());

            // The same document again: the question is asked, and each answer gives its result.
            // Items are pasted as the clipboard holds them: as a list.
            var sourcePolicy = ContentItems(library).Where(i => ((ContentItem)i).LeafName == "Policy.docx").ToList();
            using (var farm = TargetFarm.CreateFarm("farm1"))
            {
                // The copied document's content is changed straight in the farm's database. After
                // this a skip leaves "changed", while an overwrite brings back "policy two".
                ContentDatabaseSchema.Execute(farm, "UPDATE ItemVersions SET Content = @p0 WHERE ListId = @p1", System.Text.Encoding.UTF8.GetBytes("changed"), ((ContentList)copiedLibrary).Id.ToString());
            }
            string skipped = Paste(sourcePolicy, copiedLibrary, "skipButton");
            Assert.Equal("changed", Text(ContentItems(copiedLibrary).Single()));
            Assert.True(skipped.Contains("One item already existed and was not copied."), skipped);

            Paste(sourcePolicy, copiedLibrary, "overwriteButton");
            Assert.Equal("policy two", Text(ContentItems(copiedLibrary).Single()));

            Paste(sourcePolicy, copiedLibrary, "renameButton");
            // Rename keeps the existing document and adds a second one with " (1)" before the
            // extension; sorting fixes the order compared.
            Assert.Equal(new[] { "Policy (1).docx", "Policy.docx" }, ContentItems(copiedLibrary).Select(i => ((ContentItem)i).LeafName).OrderBy(n => n));
        }

        [Fact]
        public void AnItemRefusedForTheQuotaIsReportedWithItsFolderAndExtraMessages()
        {
            // The progress arguments are built directly, with no copy run, to test only how the
            // report text is formatted.
            var args = new CopyUpdateProgressArgs(null, Guid.Empty, PowerControlsObjectType.Item, SharePointProcessStatus.StoredProcedureError, "Policy.docx", "sites/hr/Shared Documents")
            {
                StoredProcedureError = 1816,
                Messages = new[] { "The site collection is full." }
            };
            string format = StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_ITEM_QUOTA_EXCEEDED_FMT);
            // Expected is the quota message formatted with the item and its folder, followed by
            // each extra message and a line break.
            Assert.Equal(string.Format(format, "Policy.docx", "sites/hr/Shared Documents") + "The site collection is full." + Environment.NewLine,
                         ReportStringFormatter.FormatReportErrorString(args, ProcessType.Copy));
        }

        [Fact]
        public void CancellingTheDuplicateQuestionAsksAgainUntilTheCancelIsConfirmed()
        {
            DialogResult closedWith = DialogResult.None;
            // Start values differ from the expected ones, so the assertions prove the dialog set
            // them.
            ConfirmationResult result = ConfirmationResult.Skip;
            // The first cancel is met by a message box that is not confirmed, so the question
            // stays open. The second cancel's box is answered Yes, which ends the dialog.
            Ui.Run(ui =>
            {
                ui.When<OverwriteConfirmationDialog>(form => Ui.Field<Button>(form, "cancelButton").PerformClick());
                // Not confirmed: the question stays open.
                ui.WhenMessageBox(text => { });
                ui.When<OverwriteConfirmationDialog>(form => Ui.Field<Button>(form, "cancelButton").PerformClick());
                ui.When<Form>(box => box.GetType().FullName.Contains("MessageBox"),
                              box => Ui.Descendants(box).OfType<Button>().First(b => b.Text.Replace("&", "") == "Yes").PerformClick());
                using (var dialog = new OverwriteConfirmationDialog("Policy.docx", SharePointProcessStatus.Duplicate, null))
                {
                    closedWith = dialog.ShowDialog();
                    result = dialog.Result;
                }
            });
            Assert.Equal(DialogResult.Cancel, closedWith);
            Assert.Equal(ConfirmationResult.Cancel, result);
        }

        [Fact]
        public void ASiteIsCopiedIntoATargetSiteCollectionWithItsListsAndSubsites()
        {
            IPowerControlsDataStore sourceStore = OpenSource();
            SharePointWSDataStore target = OpenTarget();
            var hr = Child(sourceStore, PowerControlsObjectTypes.Sites, "HR");

            // A whole site goes into the root site of the site collection chosen for it.
            string report = Paste(hr, target);
            Assert.Contains("All sites were copied.", report);
            var root = target.GetChildren(PowerControlsObjectTypes.Sites).Single();
            Assert.Equal(new[] { "Announcements", "Shared Documents" }, root.GetChildren(PowerControlsObjectTypes.Lists).Select(l => l.DisplayName));
            var team = (ContentSite)root.GetChildren(PowerControlsObjectTypes.Sites).Single();
            // The sub-site now lies under the target site collection's URL.
            Assert.Equal("/sites/target/team", team.ServerRelativeUrl);
            Assert.Equal("Projects", team.GetChildren(PowerControlsObjectTypes.Sites).Single().DisplayName);
        }

        [Fact]
        public void ASubSiteIsCopiedIntoATargetSiteWithItsOwnSubSite()
        {
            IPowerControlsDataStore sourceStore = OpenSource();
            SharePointWSDataStore target = OpenTarget();
            var team = Child(Child(sourceStore, PowerControlsObjectTypes.Sites, "HR"), PowerControlsObjectTypes.Sites, "HR Team");
            var root = target.GetChildren(PowerControlsObjectTypes.Sites).Single();

            // The sub-site and its own sub-site are counted and reported as sites.
            string report = Paste(team, root);
            // The header counts two sites: HR Team and its own sub-site, Projects.
            Assert.Contains(string.Format(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_HEADER_SITES_TO_PROCESS_FMT), 2), report);
            Assert.Contains("All sites were copied.", report);
            Assert.Contains("Copy finished", report);
            Assert.Equal("Projects", Child(root, PowerControlsObjectTypes.Sites, "HR Team").GetChildren(PowerControlsObjectTypes.Sites).Single().DisplayName);
        }

        /// <summary>
        /// Walks the items with GetFirstItem and GetNextItem, returning an empty list when there
        /// are none. CloseItemGet is called in both cases.
        /// </summary>
        private static System.Collections.Generic.List<IPowerControlsObject> ContentItems(IPowerControlsObject container)
        {
            var items = new System.Collections.Generic.List<IPowerControlsObject>();
            IPowerControlsObject item;
            if (container.GetFirstItem(out item, false))
            {
                do { items.Add(item); } while (container.GetNextItem(out item));
            }
            container.CloseItemGet();
            return items;
        }

        /// <summary>
        /// Reads the item's content as UTF-8 text, the encoding the test's document contents are
        /// compared in.
        /// </summary>
        private static string Text(IPowerControlsObject item)
        {
            return System.Text.Encoding.UTF8.GetString(((ContentItem)item).Content);
        }
    }
}
