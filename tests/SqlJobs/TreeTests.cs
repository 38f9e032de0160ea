/*
 * Tests that drive the SQL program's main window through its private methods: opening whole
 * servers and single databases as targets, adding sources, closing everything from a root's
 * context menu, and drag and drop onto a target database. Each body runs in Ui.Run on a UI thread
 * of its own. Values are captured into locals there and asserted after Run returns, on the test's
 * thread. Servers and databases come from the collection fixture. Stores that are opened outside
 * the window are closed through the process-manager singleton in finally blocks, so a failed
 * assertion leaves nothing open for the next test.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Data.MsSql;
using Valnenix.Data.Sql;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Sql;
using Valnenix.PowerControls.Sql.ProcessManager;
using Valnenix.PowerControls.Sql.Properties;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SQL;
using Valnenix.Tests.SqlProgram;
using Xunit;
using static Valnenix.Tests.SqlJobs.SmallJobsTests;
using static Valnenix.Tests.Ui;

namespace Valnenix.Tests.SqlJobs
{
    /// <summary>
    /// The SQL program's trees: a whole server with its databases, target opens, closing
    /// and the menus after a context menu; each through the main window's code that runs once the
    /// licence check has passed.
    /// </summary>
    [Collection("Sql")]
    public class TreeTests
    {
        /// <summary>
        /// The "Sql" collection's fixture, shared by every test in the collection.
        /// </summary>
        private readonly SqlFixture fixture;

        public TreeTests(SqlFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void WholeServerShowsItsDatabasesWithTheirTablesAndATablePastesIntoOne()
        {
            // Returns the folder holding the server's database files; the Warehouse file in it is
            // queried after the paste.
            var serverFolder = fixture.CreateServer("wholeserver", "Shop", "Warehouse");
            var source = SqlFixture.Open(SqlFixture.SourceBuilder(fixture.CreateSalesDatabase("WholeServerSource.mdf"))).DataStore;
            // With no InitialCatalog the builder names the whole server. The same builder gives
            // the key that closes it in finally.
            var server = new SqlConnectionStringBuilder { DataSource = "wholeserver", IntegratedSecurity = true };
            // Filled on the UI thread and read only after Run has joined that thread.
            string[][] shown = null;
            IPowerControlsObject warehouse = null;
            try
            {
                Ui.Run(ui =>
                {
                    using (var form = NewMainForm())
                    {
                        // Opens every database of the server as one target.
                        Invoke(form, "OpenTargetInstance", server);
                        // The server's completion is posted to the window; its message loop runs it.
                        Application.DoEvents();
                        // Single requires exactly one server node under the targets root.
                        var serverNode = Field<ValnenixTreeView>(form, "targetTreeView").Nodes[0].Nodes.Cast<TreeNode>().Single();
                        shown = serverNode.Nodes.Cast<TreeNode>().Select(n =>
                        {
                            // Each database node is expanded so that its tables are listed. Each
                            // entry is the database name followed by its table texts, for example
                            // {"Shop", "dbo.Existing"}.
                            n.Expand();
                            return new[] { n.Text }.Concat(n.Nodes.Cast<TreeNode>().Select(t => t.Text)).ToArray();
                        }).ToArray();
                        // Last is Warehouse, the second name given to CreateServer, matching the
                        // order in the expected array.
                        warehouse = serverNode.Nodes.Cast<PowerControlsTreeNode>().Last().PcObject;
                    }
                });
                Assert.Equal(new[] { new[] { "Shop", "dbo.Existing" }, new[] { "Warehouse", "dbo.Existing" } }, shown);

                // PowerControlsObjectTypes.None is asked for, then cast, so Cast would throw if
                // any child were not a DatabaseTable.
                var customers = source.GetChildren(PowerControlsObjectTypes.None).Cast<DatabaseTable>().First(t => t.TableName.Name == "Customers");
                // The allowed operations come back equal to Paste only when pasting that table
                // onto the database is allowed.
                Assert.Equal(Operations.Paste, warehouse.GetOperationsAllowed(Operations.Paste, customers));
                SqlFixture.RunWithReport(() => SqlProcessManager.PasteObject(ProcessType.Copy, customers, warehouse, new SQLCopyDataOptions(), null));
                // Two rows, the same count as the Customers rows (Ann and Bob) that the drag test
                // shows in its grid, both from CreateSalesDatabase.
                Assert.Equal(2, SqlFixture.Query(Path.Combine(serverFolder, "Warehouse" + SqlServerStandIn.DatabaseFileExtension), "SELECT * FROM Customers").Count);
            }
            finally
            {
                // Both stores are closed even when an assertion failed. The server's key comes
                // from the key generator applied to the builder the window opened.
                SqlProcessManager.GetInstance().CloseStore(source.Key);
                SqlProcessManager.GetInstance().CloseStore(Container.Instance.Resolve<IConnectionKeyGenerator>().CreateKeyFromConnectionStrBuilder(server));
            }
        }

        [Fact]
        public void TheWindowListensForEachTargetOpenBeforeItStartsAndSeesEachInTheTree()
        {
            // Five databases on one server, each opened on its own as a target database.
            var names = new[] { "One", "Two", "Three", "Four", "Five" };
            fixture.CreateServer("fiveserver", names);
            var listening = new List<bool>();
            string[] shown = null;
            // The generated Resources class caches its ResourceManager in this private static
            // field; replacing it sends every resource string read through the probe.
            var resources = typeof(Resources).GetField("resourceMan", BindingFlags.Static | BindingFlags.NonPublic);
            // Kept so that it can be put back both inside the window body and in finally.
            var original = resources.GetValue(null);
            try
            {
                Ui.Run(ui =>
                {
                    using (var form = NewMainForm())
                    {
                        // The open reads its caption just before its worker starts: the window
                        // must be listening for the completion by then, however fast it comes.
                        resources.SetValue(null, new ResourceProbe(name =>
                        {
                            // On each read of the caption, records whether the form is at that
                            // moment among OpenTargetCompleted's handlers; one entry per open is
                            // expected.
                            if (name == nameof(Resources.STR_OPEN_TARGETSTORE_PROGRESSDLG_CAPTION))
                                listening.Add(OpenTargetHandlers().Any(h => h.Target == form));
                        }));
                        // Opened in this order, which is also the order the tree must show.
                        foreach (var name in names)
                            Invoke(form, "OpenTargetDb", new SqlConnectionStringBuilder { DataSource = "fiveserver", InitialCatalog = name, IntegratedSecurity = true }, null);
                        // Restored before the tree is read, so only the five opens are recorded.
                        resources.SetValue(null, original);
                        var targets = Field<ValnenixTreeView>(form, "targetTreeView");
                        shown = targets.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                        // Closes the targets while the form is alive, so that once it is disposed
                        // no handler of it should remain on the event.
                        Invoke(form, "CloseAllStoresFromTreeCollection", targets, targets.Nodes[0], true);
                    }
                });
            }
            finally
            {
                // Covers the case where the body threw before its own restore.
                resources.SetValue(null, original);
            }
            // names.Select(n => true) is five trues: one caption read per open, each one seeing
            // the form already listening.
            Assert.Equal(names.Select(n => true), listening);
            Assert.Equal(names, shown);
            // After the form is disposed, no SqlMainForm is left as a handler target on the
            // singleton's event.
            Assert.DoesNotContain(OpenTargetHandlers(), h => h.Target is SqlMainForm);
        }

        [Fact]
        public void CloseAllLeavesNoServerOrFileNode()
        {
            // closeserver is opened whole, with two databases; closeother is opened for its single
            // database only.
            fixture.CreateServer("closeserver", "Shop", "Warehouse");
            fixture.CreateServer("closeother", "Single");
            var source = SqlFixture.Open(SqlFixture.SourceBuilder(fixture.CreateSalesDatabase("CloseAll.mdf"))).DataStore;
            int sourceNodes = -1, targetNodes = -1;
            Ui.Run(ui =>
            {
                using (var form = NewMainForm())
                {
                    var sources = Field<ValnenixTreeView>(form, "sourceTreeView");
                    var targets = Field<ValnenixTreeView>(form, "targetTreeView");
                    Invoke(form, "AddStoreToTreeFromOpenSource", source);
                    Invoke(form, "OpenTargetInstance", new SqlConnectionStringBuilder { DataSource = "closeserver", IntegratedSecurity = true });
                    Application.DoEvents();
                    Invoke(form, "OpenTargetDb", new SqlConnectionStringBuilder { DataSource = "closeother", InitialCatalog = "Single", IntegratedSecurity = true }, null);
                    // 3 is Shop and Warehouse under closeserver's node plus Single under
                    // closeother's, summed over the server nodes.
                    Assert.Equal(3, targets.Nodes[0].Nodes.Cast<TreeNode>().Sum(n => n.Nodes.Count));

                    // Each through its root's context menu.
                    foreach (var tree in new[] { sources, targets })
                    {
                        // Registered before the click, so the step answers the close's message
                        // box; "&" is stripped because a mnemonic marker may sit in the button
                        // text.
                        ui.When<Form>(box => box.GetType().FullName.Contains("MessageBox"),
                                      box => Descendants(box).OfType<Button>().Single(b => b.Text.Replace("&", "") == "Yes").PerformClick());
                        // The root is both selected and the context menu's node, so the menu item
                        // acts on the root.
                        tree.SelectedNode = tree.Nodes[0];
                        tree.ShowContextMenu(tree.Nodes[0], Point.Empty);
                        Field<ToolStripMenuItem>(form, tree == sources ? "sourcesNodeCloseAllStoresMenuItem" : "targetsNodeCloseAllStoresMenuItem").PerformClick();
                        // Waits until the root itself has gone; PumpUntil fails the test after 20
                        // seconds.
                        Ui.PumpUntil(() => tree.Nodes.Count == 0);
                        // The tree must not keep a context node that points at a removed node.
                        Assert.Null(tree.ContextNode);
                    }
                    // Captured here and asserted after Run returns.
                    sourceNodes = sources.Nodes.Count;
                    targetNodes = targets.Nodes.Count;
                }
            });
            Assert.Equal(0, sourceNodes);
            Assert.Equal(0, targetNodes);
        }

        [Fact]
        public void CloseAllOnceClosesEveryEmptyServerBetweenOthers()
        {
            // Servers without databases placed around one that has a database, so the close must
            // handle empty nodes before and after a full one.
            var servers = new[] { "empty1", "empty2", "srv01", "empty3" };
            foreach (var server in servers)
                fixture.CreateServer(server, server == "srv01" ? new[] { "Shop" } : new string[0]);
            // srv02 is not opened as a whole server; only its Reports database is opened.
            fixture.CreateServer("srv02", "Reports");
            int targetNodes = -1;
            Ui.Run(ui =>
            {
                using (var form = NewMainForm())
                {
                    var targets = Field<ValnenixTreeView>(form, "targetTreeView");
                    foreach (var server in servers)
                    {
                        Invoke(form, "OpenTargetInstance", new SqlConnectionStringBuilder { DataSource = server, IntegratedSecurity = true });
                        // Lets each server's completion run before the next open starts.
                        Application.DoEvents();
                    }
                    Invoke(form, "OpenTargetDb", new SqlConnectionStringBuilder { DataSource = "srv02", InitialCatalog = "Reports", IntegratedSecurity = true }, null);
                    // 5 is the four opened servers plus srv02's node for its single database.
                    Assert.Equal(5, targets.Nodes[0].Nodes.Count);
                    // A single call must close every server node, the empty ones included.
                    Invoke(form, "CloseAllStoresFromTreeCollection", targets, targets.Nodes[0], true);
                    // When the root itself has been removed, the count is taken as zero.
                    targetNodes = targets.Nodes.Count == 0 ? 0 : targets.Nodes[0].Nodes.Count;
                }
            });
            Assert.Equal(0, targetNodes);
            // The process manager must find no connection builder by any of the four server names
            // as a partial key.
            Assert.All(servers, server => Assert.Empty(SqlProcessManager.GetInstance().GetConnectionStringBiuldersByPartialKey(server)));
        }

        [Fact]
        public void CloseIsOfferedForTheSelectedStoreAfterAContextMenuClosed()
        {
            var source = SqlFixture.Open(SqlFixture.SourceBuilder(fixture.CreateSalesDatabase("ContextMenu.mdf"))).DataStore;
            bool offered = false;
            try
            {
                Ui.Run(ui =>
                {
                    using (var form = NewMainForm())
                    {
                        var sources = Field<ValnenixTreeView>(form, "sourceTreeView");
                        Invoke(form, "AddStoreToTreeFromOpenSource", source);
                        var store = sources.Nodes[0].Nodes[0].Nodes[0];
                        // The context menu is shown for the store's first child, then closed
                        // without a choice being made.
                        sources.ShowContextMenu(store.Nodes[0], Point.Empty);
                        Field<ContextMenuStrip>(form, "sourceListFolderNodeContextMenuStrip").Close();
                        // The store is selected afterwards: close must be offered for the
                        // selection, not for the node last right-clicked.
                        sources.SelectedNode = store;
                        // Recomputes the menus for source-tree focus; Enabled is read right after.
                        Invoke(form, "UpdateMenusAndToolbars", FocusedControlType.SourceTree);
                        offered = Field<ToolStripMenuItem>(form, "closeStoreToolStripMenuItem").Enabled;
                    }
                });
            }
            finally
            {
                SqlProcessManager.GetInstance().CloseStore(source.Key);
            }
            Assert.True(offered);
        }

        [Fact]
        public void ASelectedTableShowsItsRowsAndDraggedOntoATargetDatabaseGoesToThePaste()
        {
            // Shop is opened as a single target database.
            fixture.CreateServer("dropserver", "Shop");
            var shopDatabase = new SqlConnectionStringBuilder { DataSource = "dropserver", InitialCatalog = "Shop", IntegratedSecurity = true };
            var source = SqlFixture.Open(SqlFixture.SourceBuilder(fixture.CreateSalesDatabase("DragSource.mdf"))).DataStore;
            string[] columns = null, names = null;
            string refusal = null, dragStatus = null, dropStatus = null;
            bool? completedOnTheWindowsThread = null, rootPasted = null;
            try
            {
                Ui.Run(ui =>
                {
                    using (var form = NewMainForm())
                    {
                        // Laid out, not shown: showing it would start the licence check.
                        IntPtr handle = form.Handle;
                        var sources = Field<ValnenixTreeView>(form, "sourceTreeView");
                        var targets = Field<ValnenixTreeView>(form, "targetTreeView");
                        var grid = Field<ValnenixDataGridView>(form, "sourceDataGridView");
                        Invoke(form, "AddStoreToTreeFromOpenSource", source);
                        Invoke(form, "OpenTargetDb", shopDatabase, null);

                        // Selecting the table loads its rows into the grid off the window's thread.
                        var customers = sources.Nodes[0].Nodes[0].Nodes[0].Nodes[0];
                        var windowThread = Thread.CurrentThread;
                        // Null until the load completes; true only when it completed on the
                        // window's thread without error.
                        grid.LoadItemsCompleted += (s, e) => completedOnTheWindowsThread = Thread.CurrentThread == windowThread && e.Error == null;
                        sources.SelectedNode = customers;
                        Ui.PumpUntil(() => completedOnTheWindowsThread != null);
                        // Visible columns in display order, by header text.
                        columns = grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).Select(c => c.HeaderText).ToArray();
                        // The Name column's formatted value for each row.
                        names = Enumerable.Range(0, grid.RowCount).Select(r => Convert.ToString(grid["Name", r].FormattedValue)).ToArray();

                        // Dragged over the target database, then dropped on it.
                        var shop = targets.Nodes[0].Nodes[0].Nodes[0];
                        var data = new DataObject();
                        // The tree's own drag format carries the source node itself, with
                        // autoConvert false.
                        data.SetData(ValnenixTreeView.DragDataFormat, false, customers);
                        // A point inside the shop node, 2 pixels in from its left edge and at half
                        // its height, converted to screen coordinates because DragEventArgs
                        // carries screen points; for example, bounds with Top 40 and Height 16
                        // give client Y 48.
                        var point = targets.PointToScreen(new Point(shop.Bounds.Left + 2, shop.Bounds.Top + shop.Bounds.Height / 2));
                        var status = Field<ToolStripStatusLabel>(form, "mainFormToolStripStatusLabel");
                        // OnDragOver is invoked directly in place of a real drag: Copy is allowed,
                        // and no effect has been chosen yet.
                        typeof(Control).GetMethod("OnDragOver", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(targets, new object[] { new DragEventArgs(data, 0, point.X, point.Y, DragDropEffects.Copy, DragDropEffects.None) });
                        // The status text that drag-over leaves is compared with the formatted OK
                        // status for table and database.
                        dragStatus = status.Text;
                        // Registered before the drop, because the drop opens a message box whose
                        // text is kept and which is then closed.
                        ui.When<ValnenixMessageBox>(box =>
                        {
                            refusal = Field<TextBox>(box, "messageText").Text;
                            box.Close();
                        });
                        typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(targets, new object[] { new DragEventArgs(data, 0, point.X, point.Y, DragDropEffects.Copy, DragDropEffects.Copy) });
                        // Read after the drop; it is expected to be empty.
                        dropStatus = status.Text;

                        // A dropped tree root holds no object to paste.
                        targets.SelectedNode = shop;
                        // AllowPaste is asked about the source tree's root, not about the selected
                        // shop node.
                        rootPasted = (bool)typeof(SqlMainForm).GetMethod("AllowPaste", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(form, new object[] { FocusedControlType.TargetTree, sources.Nodes[0] });
                    }
                });
            }
            finally
            {
                SqlProcessManager.GetInstance().CloseStore(source.Key);
                SqlProcessManager.GetInstance().CloseStore(Container.Instance.Resolve<IConnectionKeyGenerator>().CreateKeyFromConnectionStrBuilder(shopDatabase));
            }
            Assert.True(completedOnTheWindowsThread.Value);
            Assert.Equal(new[] { "Id", "Name", "Balance", "Born", "Photo" }, columns);
            Assert.Equal(new[] { "Ann", "Bob" }, names);
            Assert.Equal(string.Format(Resources.STR_DRAG_DROP_OK_STATUS, "dbo.Customers", "Shop"), dragStatus);
            // The paste begins with the licence check, which refuses here.
            Assert.Equal(StringExpander.ExpandTokenisedString(Resources.STR_GENERIC_LICENSE_ERROR_MESSAGE), refusal);
            Assert.Equal(string.Empty, dropStatus);
            Assert.False(rootPasted);
        }

        private static Delegate[] OpenTargetHandlers()
        {
            // The private field behind the OpenTargetCompleted event; it is null when no handler
            // is attached, hence the empty array.
            var handlers = (Delegate)typeof(SqlProcessManager).GetField("OpenTargetCompleted", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SqlProcessManager.GetInstance());
            return handlers == null ? new Delegate[0] : handlers.GetInvocationList();
        }

        private static SqlMainForm NewMainForm()
        {
            return CreateMainForm(null, string.Empty, string.Empty, false, Container.Instance.Resolve<Valnenix.Help.HelpProvider.IHelpProvider>());
        }

        /// <summary>The program's resources, telling which are read.</summary>
        private class ResourceProbe : ResourceManager
        {
            private readonly Action<string> read;

            public ResourceProbe(Action<string> read)
                : base(typeof(Resources))
            {
                this.read = read;
            }

            /// <summary>
            /// The generated resource properties call this overload with the class's culture, so
            /// each property read reports its name before the string is looked up.
            /// </summary>
            public override string GetString(string name, CultureInfo culture)
            {
                read(name);
                return base.GetString(name, culture);
            }
        }
    }
}
