using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.PowerControls.SharePoint;
using Valnenix.PowerControls.SharePoint.Html;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.PowerControls.Types.SharePoint.Enumerations;
using Xunit;
using PCSPBrandConfig = Valnenix.Branding.PCSPBrandConfig;
using SPResources = Valnenix.PowerControls.SharePoint.Properties.Resources;

namespace Valnenix.Tests.SharePointFeatures
{
    /// <summary>The item views: open item report, attachments, previous versions, opening a document.</summary>
    [Collection("StringExpander")]
    public class ItemViewsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own file and store.
        /// </summary>
        private readonly TeamSiteContentFile file = new TeamSiteContentFile();
        private readonly IPowerControlsDataStore store;

        public ItemViewsTests()
        {
            StringExpander.Init(PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TokenProvider);
            store = file.Open();
        }

        public void Dispose()
        {
            // The store is disposed before the file it was opened from.
            store.Dispose();
            file.Dispose();
        }

        /// <summary>
        /// Depth-first search: this container's items first, then sites, then lists, then folders,
        /// each searched recursively. Returns the first item with that leaf name, or null.
        /// </summary>
        internal static SharePointItem FindItem(IPowerControlsObject container, string leafName)
        {
            IPowerControlsObject item;
            try
            {
                if (container.GetFirstItem(out item, false))
                {
                    do
                    {
                        var spItem = item as SharePointItem;
                        if (spItem != null && spItem.LeafName == leafName)
                        {
                            return spItem;
                        }
                    } while (container.GetNextItem(out item));
                }
            }
            finally
            {
                // Runs even on the early return, so every item enumeration is closed before the
                // search moves on to children.
                container.CloseItemGet();
            }
            foreach (var types in new[] { PowerControlsObjectTypes.Sites, PowerControlsObjectTypes.Lists, PowerControlsObjectTypes.Folders })
            {
                foreach (IPowerControlsObject child in container.GetChildren(types))
                {
                    SharePointItem found = FindItem(child, leafName);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        private static string Expand(string resource)
        {
            return StringExpander.ExpandTokenisedString(resource);
        }

        [Fact]
        public void OpenItemReportHoldsTheItemsFieldsAndValuesInNameOrder()
        {
            SharePointItem task = FindItem(store, "1_.000");

            // As the open item window builds its property sheet.
            string html;
            // The rows are sorted by display name, as the open item window does before building
            // its report.
            using (DataTable itemData = task.GetMetadataForItem(PowerControlsStaticFunctions.GetDisplayNameMapping()))
            using (DataView view = new DataView(itemData) { Sort = "displayName ASC" })
            using (DataTable sorted = view.ToTable())
            {
                html = new OpenItemReport("PowerControls", "Write report (version 1.0)", sorted).ToHtml();
            }

            Assert.Matches(@"<title>\s*PowerControls - Write report \(version 1\.0\)\s*</title>", html);
            // Field names shown with their display names, each beside its value.
            Assert.Matches(@"<th[^>]*>\s*Status&nbsp;</th>\s*<td[^>]*>\s*Open&nbsp;</td>", html);
            Assert.Matches(@"<th[^>]*>\s*" + Expand(SPResources.STR_CREATED_BY) + @"&nbsp;</th>\s*<td[^>]*>\s*dave&nbsp;</td>", html);
            Assert.Contains("Write report&nbsp;", html);
            // The created-by row comes before Status, which proves the rows are in display-name
            // order rather than field order.
            Assert.True(html.IndexOf(">" + Expand(SPResources.STR_CREATED_BY) + "&nbsp;", StringComparison.Ordinal) <
                        html.IndexOf(">Status&nbsp;", StringComparison.Ordinal));
            // The last row closes the table with the last-row style.
            Assert.Contains("PowerControlsSharePointspec", html);
            // Only the final "<tr" carries the last-row style.
            Assert.Contains("last", html.Substring(html.LastIndexOf("<tr", StringComparison.Ordinal)));
        }

        [Fact]
        public void PreviousVersionsListEachVersionWithItsNumberAndDate()
        {
            SharePointItem budget = FindItem(store, "Budget.txt");
            var provider = new PreviousVersionsListProvider(budget, null, 1);
            provider.Init();

            string versionColumn = Expand(SPResources.STR_SHAREPOINT_COLUMN_UIVERSION_STRING);
            string modifiedColumn = Expand(SPResources.STR_SHAREPOINT_COLUMN_MODIFIED);
            // Two versions, oldest first.
            Assert.Equal(2, provider.GetCount());
            Assert.Equal("1.0", provider.GetValue(0, versionColumn));
            Assert.Equal("2.0", provider.GetValue(1, versionColumn));
            // Converting to UTC keeps the check independent of the machine's time zone.
            Assert.Equal(new DateTime(2024, 1, 10, 9, 0, 0, DateTimeKind.Utc), ((DateTime)provider.GetValue(0, modifiedColumn)).ToUniversalTime());
            Assert.Equal(new DateTime(2024, 3, 5, 9, 0, 0, DateTimeKind.Utc), ((DateTime)provider.GetValue(1, modifiedColumn)).ToUniversalTime());
            // The version column leads.
            Assert.Equal(versionColumn, provider.GetCurrentColumns()[0].Name);
        }

        [Fact]
        public void AListsItemsSortByTheColumnWhoseHeaderIsClickedAndTurnOnASecondClick()
        {
            IPowerControlsObject tasks = store.GetChildren(PowerControlsObjectTypes.Sites).Single().GetChildren(PowerControlsObjectTypes.Sites).Single()
                                              .GetChildren(PowerControlsObjectTypes.Lists).Single(l => l.DisplayName == "Tasks");
            using (var grid = new ValnenixDataGridView())
            {
                // As the main window shows a list selected in its tree.
                grid.LoadItems(SharePointListProviderFactory.Instance.Create(tasks), new SharePointListFormatProvider());
                string title = Expand(SPResources.STR_SHAREPOINT_COLUMN_TITLE);
                Func<string[]> titles = () => Enumerable.Range(0, grid.RowCount).Select(r => Convert.ToString(grid[title, r].FormattedValue)).ToArray();
                // Row index -1 makes the click land on the column header.
                Action clickTitle = () => typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid,
                    new object[] { new DataGridViewCellMouseEventArgs(grid.Columns[title].Index, -1, 1, 1, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0)) });
                // The first click sorts ascending and the second reverses the order.
                clickTitle();
                Assert.Equal(new[] { "Review budget", "Write report" }, titles());
                clickTitle();
                Assert.Equal(new[] { "Write report", "Review budget" }, titles());
            }
        }

        [Fact]
        public void ExportingOneVersionWritesThatVersionsContent()
        {
            SharePointItem budget = FindItem(store, "Budget.txt");
            var provider = new PreviousVersionsListProvider(budget, null, 1);
            provider.Init();
            var firstVersion = (SharePointItem)provider.GetItem(0);
            string folder = file.NewFolder("export");

            // As the previous versions window exports one version.
            var options = (ExportDataOptions)SharePointProcessManager.CreateProcessDataOptionsForExport(
                ExportTypes.All, ExportFlags.ExportCurrentVersion | ExportFlags.MaintainMessagePath, PowerControlsStaticFunctions.GetDisplayNameMapping());
            var completed = new ManualResetEvent(false);
            Exception error = null;
            // The handler is attached before the process starts, so an early completion is not
            // missed.
            SharePointProcessManager.ProcessItemsCompletedEvent onCompleted = e => { error = e.Error; completed.Set(); };
            SharePointProcessManager manager = SharePointProcessManager.GetInstance();
            manager.ProcessItemsCompleted += onCompleted;
            // The completion is posted to the caller's context: here a plain one, not a form's.
            SynchronizationContext previousContext = SynchronizationContext.Current;
            // A plain context posts to the thread pool. A form's context would need this thread to
            // pump messages, which WaitOne blocks, so the completion would never arrive.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            try
            {
                manager.ProcessItemsAsync(new List<IPowerControlsObject> { firstVersion }, "Export", store.DisplayName, "",
                                          new SharePointExportFolder(folder), folder, "", ProcessType.Export, options, null, null);
                Assert.True(completed.WaitOne(30000));
            }
            finally
            {
                // Both are undone in finally, so a failure leaves neither the context on this
                // thread nor a handler on the shared manager.
                SynchronizationContext.SetSynchronizationContext(previousContext);
                manager.ProcessItemsCompleted -= onCompleted;
            }
            Assert.Null(error);

            string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
            Assert.Single(files);
            Assert.Equal("Budget.txt", Path.GetFileName(files[0]));
            // "budget draft" is the first version's text; the current document reads "budget final
            // figures". Finding it proves the chosen version was written.
            Assert.Equal("budget draft", File.ReadAllText(files[0]));
        }

        [Fact]
        public void SaveAttachmentsListsTheItemsAttachmentsAndSavesNoneWithoutALicence()
        {
            SharePointItem task = FindItem(store, "1_.000");
            using (var dialog = new SharePointSaveAttachmentsDialog(task, new HelpProviderFactory().Create()))
            {
                // Showing the dialog creates its controls and fills the list.
                dialog.Show();
                var list = dialog.Controls.OfType<ListBox>().Single();
                Assert.Equal(new[] { "notes.txt", "plan.txt" }, list.Items.Cast<string>().ToArray());
            }

            // The licence check that saving begins with refuses here: nothing is written.
            string folder = file.NewFolder("attachments");
            // Any licence refusal box is closed by the timer, so the call returns instead of
            // waiting for a click.
            ModalBoxes.CloseWhile(() =>
                PowerControlsStaticFunctions.SaveAttachments(task, new[] { "notes.txt", "plan.txt" }, folder, new LicenseProvider()));
            Assert.Empty(Directory.GetFiles(folder));
        }

        [Fact]
        public void OpeningADocumentOrAnAttachmentWritesItBeforeTheDefaultLauncherOpensIt()
        {
            string[] lines;
            using (var launcher = new RecordingLauncher(file.NewFolder("bin"), Path.Combine(file.Folder, "launches.log")))
            {
                // The document, from the grid's "open file stream".
                SharePointItem budget = FindItem(store, "Budget.txt");
                PowerControlsStaticFunctions.OpenItemFileStream(budget);
                // Each open logs two lines: the written file's path, then its content.
                launcher.WaitForLines(2);

                // An attachment, from the open item window's attachments menu.
                SharePointItem task = FindItem(store, "1_.000");
                using (var form = new SharePointOpenItemForm(task, 1, new ImageList(), true, "{0} {1}", new HelpProviderFactory().Create()))
                {
                    form.Show();
                    var menu = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First();
                    var attachments = menu.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.DropDownItems.Count > 0);
                    Assert.True(attachments.Enabled);
                    // The second attachment, plan.txt.
                    attachments.DropDownItems[1].PerformClick();
                }
                // Lines accumulate: two from the document, then two from the attachment.
                lines = launcher.WaitForLines(4);
            }

            string exportFolder = new AppTempPathProvider().GetPcTempExportPath();
            // Doubled slashes are collapsed before the path is compared with the export folder.
            Assert.StartsWith(exportFolder, lines[0].Replace("//", "/"));
            Assert.EndsWith("Budget.txt", lines[0]);
            Assert.Equal("budget final figures", lines[1]);
            Assert.EndsWith("plan.txt", lines[2]);
            Assert.Equal("plan two", lines[3]);
        }
    }

    /// <summary>Closes the message boxes that a call shows (the licence refusal) while it runs.</summary>
    internal static class ModalBoxes
    {
        public static void CloseWhile(Action action)
        {
            // A Forms timer ticks only through this thread's message loop. It fires while a modal
            // box runs its own loop inside action, closing every modal form about every 200 ms.
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    // ToList takes a copy, because closing a form changes OpenForms.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        form.Close();
                    }
                };
                timer.Start();
                action();
            }
        }
    }
}
