/*
 * Exports content from the shared source database fixture through the SharePoint process manager
 * and checks the files written and the report shown. Export runs each process under a
 * DialogDriver, which answers the windows the process opens and hands back the progress report's
 * text. A test fails if any window was still waiting when the driver's deadline passed. The export
 * tests open the source, find sites and lists by display name, and export into a unique temporary
 * folder that Dispose deletes after closing the open stores. The last test calls the destination
 * page's private path check by reflection and counts the message boxes it shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.PowerControls.SharePoint;
using Valnenix.PowerControls.SharePoint.ExportWizard;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.PowerControls.Types.SharePoint.Enumerations;
using Xunit;
using PCSPBrandConfig = Valnenix.Branding.PCSPBrandConfig;

namespace Valnenix.Tests.SharePoint
{
    /// <summary>
    /// Sharing this collection with the other tests that call StringExpander.Init keeps xUnit from
    /// running them in parallel with these.
    /// </summary>
    [Collection("StringExpander")]
    public class ExportTests : IClassFixture<SourceDatabase>, IDisposable
    {
        private readonly SourceDatabase source;
        /// <summary>
        /// The manager is one shared instance, so the stores these tests open are closed in
        /// Dispose.
        /// </summary>
        private readonly SharePointProcessManager manager = SharePointProcessManager.GetInstance();
        /// <summary>
        /// The GUID keeps each test's export folder apart; the folder is made by the export itself,
        /// or by the last test.
        /// </summary>
        private readonly string exportRoot = Path.Combine(Path.GetTempPath(), "pcsp-export-" + Guid.NewGuid().ToString("N"));

        public ExportTests(SourceDatabase source)
        {
            this.source = source;
            StringExpander.Init(PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TokenProvider);
        }

        public void Dispose()
        {
            // Stores are closed before the folder is deleted, and an IOException from the delete
            // is ignored.
            manager.CloseAllStores();
            try { Directory.Delete(exportRoot, true); } catch (IOException) { }
        }

        internal static string Export(object what, string folder, ExportFlags flags)
        {
            // The driver has to exist before ProcessObject starts, because the process shows modal
            // windows; disposing it stops the driver's timer.
            using (var driver = new DialogDriver())
            {
                // ExportTypes.All together with the caller's flags decides between the current
                // version and all versions, and whether subfolders are kept.
                var options = SharePointProcessManager.CreateProcessDataOptionsForExport(ExportTypes.All, flags, PowerControlsStaticFunctions.GetDisplayNameMapping());
                // The object to export may be a single object or a list of objects; the tests pass
                // both.
                SharePointProcessManager.GetInstance().ProcessObject(what, new SharePointExportFolder(folder), options, ProcessType.Export, null);
                Assert.False(driver.TimedOut, "a window of the export waited for an answer");
                // The report stays null if the driver never saw a completed progress report.
                return driver.Report;
            }
        }

        private static string Read(string root, params string[] parts)
        {
            // The root comes first and then each part, so Read(root, "sites", "hr", "x") reads
            // root/sites/hr/x.
            return File.ReadAllText(Path.Combine(new[] { root }.Concat(parts).ToArray()));
        }

        [Fact]
        public void DocumentsAndItemsAreExportedInTheirFoldersWithTheVersionsAsked()
        {
            IPowerControlsDataStore store = Wait.ForOpen(() => manager.OpenSourceAsync(source.ConnectionString())).DataStore;
            // HR and its two lists are found by display name in the opened store.
            var hr = store.GetChildren(PowerControlsObjectTypes.Sites).Single(s => s.DisplayName == "HR");
            var library = hr.GetChildren(PowerControlsObjectTypes.Lists).Single(l => l.DisplayName == "Shared Documents");
            var announcements = hr.GetChildren(PowerControlsObjectTypes.Lists).Single(l => l.DisplayName == "Announcements");

            // The current version of a library's documents, in the folders of the site and list.
            string current = Path.Combine(exportRoot, "current");
            string report = Export(library, current, ExportFlags.ExportSubFolders | ExportFlags.ExportCurrentVersion);
            Assert.Contains("All items were exported.", report);
            Assert.Contains("All lists were exported.", report);
            // The source: the database (the store the library's key leads to), then where the library is.
            Assert.Contains("WSS_Content (" + source.DataFile + ") /sites/hr/Shared Documents", report);
            Assert.Contains("Destination: " + current, report);
            Assert.Equal("policy two", Read(current, "sites", "hr", "Shared Documents", "Policy.docx"));
            Assert.Equal("first quarter", Read(current, "sites", "hr", "Shared Documents", "2024", "Reports", "Q1.txt"));
            // Only the current document sits at the library level; Q1.txt lies in the 2024/Reports
            // subfolder.
            Assert.Single(Directory.GetFiles(Path.Combine(current, "sites", "hr", "Shared Documents")));

            // All versions: the earlier one beside the current one.
            string all = Path.Combine(exportRoot, "all");
            Export(library, all, ExportFlags.ExportSubFolders | ExportFlags.ExportAllVersions);
            Assert.Equal("policy two", Read(all, "sites", "hr", "Shared Documents", "Policy.docx"));
            // With all versions, the earlier version gets a (v1.0) suffix before the extension.
            Assert.Equal("policy one", Read(all, "sites", "hr", "Shared Documents", "Policy (v1.0).docx"));

            // A list item: its fields as text, its attachments beside it.
            string items = Path.Combine(exportRoot, "items");
            var welcome = new List<IPowerControlsObject>();
            IPowerControlsObject item;
            // Only the first item is fetched, and the item enumeration is closed before the export
            // runs.
            announcements.GetFirstItem(out item, false);
            welcome.Add(item);
            announcements.CloseItemGet();
            Export(welcome, items, ExportFlags.ExportCurrentVersion);
            // The item is written as a text file under Lists/Announcements, named 1_.000.txt for
            // the first item, with each field on its own line as name: value.
            string[] fields = File.ReadAllLines(Path.Combine(items, "sites", "hr", "Lists", "Announcements", "1_.000.txt"));
            Assert.Contains("Body: Welcome to HR", fields);
            // Attachments go into a folder named after the item file plus _attachments.
            Assert.Equal("9:00 coffee", Read(items, "sites", "hr", "Lists", "Announcements", "1_.000_attachments", "agenda.txt"));
        }

        [Fact]
        public void AWholeDatabaseExportReportEndsWithItsResults()
        {
            IPowerControlsDataStore store = Wait.ForOpen(() => manager.OpenSourceAsync(source.ConnectionString())).DataStore;
            // As the export wizard hands over the database when its root node stays ticked.
            string report = Export(new List<IPowerControlsObject> { store }, exportRoot, ExportFlags.ExportSubFolders | ExportFlags.ExportCurrentVersion);
            Assert.Contains("All sites were exported.", report);
            Assert.Contains("All items were exported.", report);
            // After trailing whitespace is trimmed, the report must end with the finish line and
            // its full stop.
            Assert.Matches(@"Export finished on [^\n]+\.$", report.TrimEnd());
            Assert.Equal("policy two", Read(exportRoot, "sites", "hr", "Shared Documents", "Policy.docx"));
        }

        [Fact]
        public void TheDestinationPageRefusesAPathThatIsNotValid()
        {
            var page = new DestinationPage(null);
            // The combo box and the validation method are private, so both are reached by
            // reflection.
            var combo = (HistoryComboBox)typeof(DestinationPage).GetField("exportHistoryCombo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
            MethodInfo validate = typeof(DestinationPage).GetMethod("ValidateExportPath", BindingFlags.NonPublic | BindingFlags.Instance);
            using (var driver = new DialogDriver())
            {
                // The ? and * characters make the path invalid. Validation fails and shows one
                // message box, which the driver clicks away.
                combo.Text = Path.Combine(Path.GetTempPath(), "export?*");
                Assert.False((bool)validate.Invoke(page, null));
                Assert.Equal(1, driver.MessageBoxesShown);

                Directory.CreateDirectory(exportRoot);
                combo.Text = exportRoot;
                Assert.True((bool)validate.Invoke(page, null));
                // An existing folder passes without another message box, so the count stays at 1.
                Assert.Equal(1, driver.MessageBoxesShown);
            }
        }
    }
}
