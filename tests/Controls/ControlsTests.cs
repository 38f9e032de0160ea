using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Valnenix.Controls;
using Xunit;

namespace Valnenix.Tests.Controls
{
    /// <summary>
    /// Runs a test body with a synchronization context that posts to the test's own thread
    /// through a control (as the programs' UI thread does), and pumps its messages while
    /// waiting. (Mono's WindowsFormsSynchronizationContext posts to the thread that made the
    /// first one, and xunit may run tests on other threads; creating a form installs it.)
    /// </summary>
    internal static class Ui
    {
        private sealed class ThreadContext : SynchronizationContext
        {
            private readonly Control myControl;

            public ThreadContext(Control control)
            {
                myControl = control;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                myControl.BeginInvoke(d, state);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                myControl.Invoke(d, state);
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }

        [ThreadStatic]
        private static ThreadContext ourContext;

        public static void Run(Action body)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            using (Control marshal = new Control())
            {
                marshal.CreateControl();
                IntPtr handle = marshal.Handle;
                ourContext = new ThreadContext(marshal);
                Install();
                try
                {
                    body();
                }
                finally
                {
                    ourContext = null;
                    SynchronizationContext.SetSynchronizationContext(previous);
                }
            }
        }

        /// <summary>
        /// Puts the test thread's context back (creating a form replaces it).
        /// </summary>
        public static void Install()
        {
            SynchronizationContext.SetSynchronizationContext(ourContext);
        }

        public static void PumpUntil(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Application.DoEvents();
                if (watch.ElapsedMilliseconds > 20000)
                {
                    throw new TimeoutException("condition not met");
                }
                Thread.Sleep(5);
            }
        }

        public static Form Show(Control control)
        {
            Form form = new Form { ClientSize = new Size(400, 300) };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            Install();
            return form;
        }
    }

    public class TreeViewTests
    {
        private class CountingNode : ValnenixTreeNode
        {
            public int Loads;
            public Exception Failure;

            public CountingNode(string text) : base(text)
            {
            }

            public override int GetChildCount()
            {
                return ChildrenLoaded ? base.GetChildCount() : 2;
            }

            public override void LoadChildren()
            {
                Loads++;
                if (Failure != null)
                {
                    throw Failure;
                }
                AddNode(new ValnenixTreeNode("a"));
                AddNode(new ValnenixTreeNode("b"));
            }
        }

        private class DropTree : ValnenixTreeView
        {
            public void DragOver(DragEventArgs e)
            {
                OnDragOver(e);
            }

            public void Drop(DragEventArgs e)
            {
                OnDragDrop(e);
            }
        }

        [Fact]
        public void NodeAddedExpandedAndSelected_LoadsChildrenOnceAndRaisesTheEventsTheFormsHandle()
        {
            Ui.Run(() =>
            {
                ValnenixTreeView tree = new ValnenixTreeView();
                using (Form form = Ui.Show(tree))
                {
                    CountingNode store = new CountingNode("store");
                    tree.AddNode(store, null);
                    Assert.Single(store.Nodes.Cast<TreeNode>());
                    Assert.Equal(0, store.Loads);

                    store.Expand();
                    Assert.Equal(1, store.Loads);
                    Assert.Equal(new[] { "a", "b" }, store.Nodes.Cast<TreeNode>().Select(n => n.Text));

                    store.Collapse();
                    store.Expand();
                    Assert.Equal(1, store.Loads);

                    store.Refresh();
                    Assert.Equal(2, store.Loads);
                    Assert.Equal(2, store.Nodes.Count);

                    List<TreeNode> selected = new List<TreeNode>();
                    tree.AfterSelect += (s, e) => selected.Add(e.Node);
                    tree.SelectedNode = store.Nodes[1];
                    Assert.Equal(new[] { store.Nodes[1] }, selected);
                }
            });
        }

        [Fact]
        public void FailingLoad_IsReportedThroughExceptionOccurred_AndTheNodeStaysClosed()
        {
            Ui.Run(() =>
            {
                ValnenixTreeView tree = new ValnenixTreeView();
                using (Form form = Ui.Show(tree))
                {
                    CountingNode store = new CountingNode("store") { Failure = new InvalidOperationException("unreadable") };
                    tree.AddNode(store, null);
                    List<ExceptionOccurredEventArgs> raised = new List<ExceptionOccurredEventArgs>();
                    tree.ExceptionOccurred += (s, e) => raised.Add(e);

                    store.Expand();

                    Assert.Single(raised);
                    Assert.Same(store, raised[0].Node);
                    Assert.Equal(TreeViewOperation.LoadingChildren, raised[0].Operation);
                    Assert.Equal(TreeViewOperation.LoadNodes, raised[0].Operation);
                    Assert.Same(store.Failure, raised[0].Ex);
                    Assert.False(store.IsExpanded);
                    Assert.False(store.ChildrenLoaded);

                    store.Failure = null;
                    store.Expand();
                    Assert.True(store.ChildrenLoaded);
                    Assert.Equal(2, store.Nodes.Count);
                }
            });
        }

        [Fact]
        public void ContextMenu_IsAskedForAndItsClickNamesTheNode_UntilTheNodeIsRemoved()
        {
            Ui.Run(() =>
            {
                ValnenixTreeView tree = new ValnenixTreeView();
                using (Form form = Ui.Show(tree))
                using (ContextMenuStrip menu = new ContextMenuStrip())
                {
                    ToolStripItem close = menu.Items.Add("Close");
                    ValnenixTreeNode root = new ValnenixTreeNode("root");
                    ValnenixTreeNode store = new ValnenixTreeNode("store");
                    tree.AddNode(root, null);
                    root.AddNode(store);
                    root.Expand();

                    tree.ContextMenuNeeded += (s, e) => e.Node.ContextMenuStrip = e.Node == store ? menu : null;
                    TreeViewContextItemClickedEventArgs clicked = null;
                    tree.ContextItemClicked += (s, e) => clicked = e;

                    tree.ShowContextMenu(store, new Point(5, 5));
                    Assert.Same(store, tree.ContextNode);
                    close.PerformClick();
                    Ui.PumpUntil(() => clicked != null);
                    Assert.Same(store, clicked.Node);
                    Assert.Same(close, clicked.MenuItem);

                    tree.NodeRemoved(root);
                    Assert.Null(tree.ContextNode);
                }
            });
        }

        [Fact]
        public void DraggedObjects_AreOfferedToTheNodeUnderThePointer_AndDroppedOnIt()
        {
            Ui.Run(() =>
            {
                DropTree tree = new DropTree { AllowDrop = true };
                using (Form form = Ui.Show(tree))
                {
                    ValnenixTreeNode target = new ValnenixTreeNode("target");
                    tree.AddNode(target, null);
                    Application.DoEvents();
                    Rectangle bounds = target.Bounds;
                    Point screen = tree.PointToScreen(new Point(bounds.Left + 2, bounds.Top + bounds.Height / 2));
                    List<string> dragged = new List<string> { "row" };
                    DataObject data = new DataObject();
                    data.SetData(ValnenixTreeView.DragDataFormat, false, dragged);

                    ItemDraggingEventArgs dragging = null;
                    ItemDroppedEventArgs dropped = null;
                    tree.ItemDragging += (s, e) => dragging = e;
                    tree.ItemDropped += (s, e) => dropped = e;

                    DragEventArgs over = new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.None);
                    tree.DragOver(over);
                    Assert.Equal(DragDropEffects.Copy, over.Effect);
                    Assert.Same(dragged, dragging.SourceData);
                    Assert.Same(target, dragging.DestinationNode);

                    tree.Drop(new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.Copy));
                    Assert.Same(dragged, dropped.SourceData);
                    Assert.Same(target, dropped.TargetNode);

                    DragEventArgs foreign = new DragEventArgs(new DataObject(DataFormats.Text, "x"), 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.Copy);
                    tree.DragOver(foreign);
                    Assert.Equal(DragDropEffects.None, foreign.Effect);
                }
            });
        }
    }

    public class DataGridViewTests
    {
        internal class RowsProvider : IListProvider, ISupportAsyncOperationInfo
        {
            private readonly List<string[]> myRows;
            private ListProviderColumns myColumns;
            public Exception InitFailure;
            public int InitThread;
            public List<string> Sorts = new List<string>();

            public RowsProvider(params string[][] rows)
            {
                myRows = rows.ToList();
            }

            public AsyncOperationInfo AsyncOperationInfo { get; set; }
            public bool IsDataLimited { get { return false; } }
            public string SortedColumnName { get; private set; }
            public SortOrder SortedOrder { get; private set; }

            public void Init()
            {
                InitThread = Thread.CurrentThread.ManagedThreadId;
                if (InitFailure != null)
                {
                    throw InitFailure;
                }
                if (myColumns == null)
                {
                    myColumns = GetDefaultColumns();
                }
            }

            public void Clear()
            {
            }

            public int GetCount()
            {
                return myRows.Count;
            }

            public void Sort(string columnName, SortOrder sortOrder)
            {
                int index = columnName == "name" ? 0 : 1;
                myRows.Sort((a, b) => string.CompareOrdinal(a[index], b[index]) * (sortOrder == SortOrder.Descending ? -1 : 1));
                SortedColumnName = columnName;
                SortedOrder = sortOrder;
                Sorts.Add(columnName + " " + sortOrder);
            }

            public ListProviderColumns GetCurrentColumns()
            {
                return myColumns;
            }

            public ListProviderColumns GetDefaultColumns()
            {
                ListProviderColumns columns = new ListProviderColumns();
                columns.Add(new ListColumn("size", "Size", true, 2));
                columns.Add(new ListColumn("name", "Name", true, 1));
                columns.Add(new ListColumn("hidden", "Hidden", false, 0));
                return columns;
            }

            public void SetCurrentColumns(ListProviderColumns columns)
            {
                myColumns = columns;
            }

            public object GetValue(int rowIndex, string columnName)
            {
                return columnName == "name" ? myRows[rowIndex][0] : myRows[rowIndex][1];
            }

            public object GetItem(int rowIndex)
            {
                return myRows[rowIndex];
            }
        }

        private class UpperCase : ICellFormatProvider
        {
            public object FormatValue(IListColumn column, object value)
            {
                return column.Name == "name" ? ((string)value).ToUpperInvariant() : value;
            }
        }

        private class ClickableGrid : ValnenixDataGridView
        {
            public void ClickHeader(int column)
            {
                OnColumnHeaderMouseClick(new DataGridViewCellMouseEventArgs(column, -1, 1, 1, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0)));
            }
        }

        private static string[] Column(DataGridView grid, string name)
        {
            return Enumerable.Range(0, grid.RowCount).Select(r => Convert.ToString(grid[name, r].Value)).ToArray();
        }

        [Fact]
        public void Grid_ShowsTheProvidersVisibleColumnsInOrder_AndSortsThemFromTheHeader()
        {
            Ui.Run(() =>
            {
                ClickableGrid grid = new ClickableGrid();
                using (Form form = Ui.Show(grid))
                {
                    RowsProvider provider = new RowsProvider(new[] { "beta", "2" }, new[] { "alpha", "3" }, new[] { "gamma", "1" });
                    DataGridViewLoadItemsCompletedEventArgs completed = null;
                    grid.LoadItemsCompleted += (s, e) => completed = e;

                    grid.LoadItems(provider, new UpperCase());

                    Assert.NotNull(completed);
                    Assert.Null(completed.Error);
                    Assert.Same(provider, grid.ListProvider);
                    Assert.Equal(new[] { "name", "size" }, grid.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).Select(c => c.Name));
                    Assert.Equal(3, grid.RowCount);
                    Assert.Equal(new[] { "BETA", "ALPHA", "GAMMA" }, Column(grid, "name"));

                    grid.ClickHeader(grid.Columns["name"].Index);
                    Assert.Equal(new[] { "ALPHA", "BETA", "GAMMA" }, Column(grid, "name"));
                    Assert.Equal(SortOrder.Ascending, grid.Columns["name"].HeaderCell.SortGlyphDirection);

                    grid.ClickHeader(grid.Columns["name"].Index);
                    Assert.Equal(new[] { "GAMMA", "BETA", "ALPHA" }, Column(grid, "name"));
                    Assert.Equal(new[] { "name Ascending", "name Descending" }, provider.Sorts);

                    grid.ClickHeader(grid.Columns["size"].Index);
                    Assert.Equal(new[] { "1", "2", "3" }, Column(grid, "size"));

                    grid.AllowSorting = false;
                    grid.ClickHeader(grid.Columns["name"].Index);
                    Assert.Equal(3, provider.Sorts.Count);
                }
            });
        }

        [Fact]
        public void LoadItemsAsync_InitsOffTheUiThread_AndReportsCompletionOrErrorOnIt()
        {
            Ui.Run(() =>
            {
                ValnenixDataGridView grid = new ValnenixDataGridView();
                using (Form form = Ui.Show(grid))
                {
                    int uiThread = Thread.CurrentThread.ManagedThreadId;
                    List<Tuple<DataGridViewLoadItemsCompletedEventArgs, int>> completions = new List<Tuple<DataGridViewLoadItemsCompletedEventArgs, int>>();
                    grid.LoadItemsCompleted += (s, e) => completions.Add(Tuple.Create(e, Thread.CurrentThread.ManagedThreadId));

                    RowsProvider provider = new RowsProvider(new[] { "a", "1" }, new[] { "b", "2" });
                    grid.LoadItemsAsync(provider, null);
                    Assert.Equal(0, grid.RowCount);
                    Ui.PumpUntil(() => completions.Count == 1);
                    Assert.Null(completions[0].Item1.Error);
                    Assert.Equal(uiThread, completions[0].Item2);
                    Assert.NotEqual(uiThread, provider.InitThread);
                    Assert.Equal(2, grid.RowCount);
                    Assert.Null(provider.AsyncOperationInfo);

                    RowsProvider failing = new RowsProvider { InitFailure = new InvalidOperationException("closed") };
                    grid.LoadItemsAsync(failing, null);
                    Ui.PumpUntil(() => completions.Count == 2);
                    Assert.Same(failing.InitFailure, completions[1].Item1.Error);
                    Assert.Equal(uiThread, completions[1].Item2);
                    Assert.Equal(0, grid.RowCount);
                }
            });
        }
    }

    public class ListProviderColumnsTests
    {
        [Fact]
        public void Columns_SortByDisplayIndex_CompareByName_CopyDeeply_AndFollowAMovedColumn()
        {
            ListProviderColumns columns = new ListProviderColumns();
            columns.Add(new ListColumn("c", "C", true, 5));
            columns.Add(new ListColumn("a", "A", true, 1));
            columns.Add(new ListColumn("b", "B", true, 5));
            columns.Sort();
            Assert.Equal(new[] { "a", "c", "b" }, columns.Select(c => c.Name));

            Assert.True(columns.Contains(new ListColumn("b", "other", false, 0)));
            Assert.Equal(2, columns.IndexOf("b"));
            Assert.True(columns.Remove(new ListColumn("c")));
            Assert.Equal(-1, columns.IndexOf("c"));

            ListProviderColumns copy = columns.Copy();
            copy[0].Visible = false;
            Assert.True(columns[0].Visible);

            columns.Add(new ListColumn("d", "D", true, 9));
            columns.ColumnOrderChanged("d", 0);
            Assert.Equal(new[] { "d", "a", "b" }, columns.Select(c => c.Name));
            Assert.Equal(new[] { 0, 1, 2 }, columns.Select(c => c.DisplayIndex));
        }
    }

    public class HistoryComboBoxTests
    {
        private class MemoryHistory : IHistoryComboBoxProvider
        {
            public readonly StringCollection Entries = new StringCollection();
            public int Saves;

            public StringCollection Strings { get { return Entries; } }

            public void Save()
            {
                Saves++;
            }
        }

        [Fact]
        public void History_PutsTheLatestTextFirstOnce_KeepsAtMostTheLimit_AndSavesWhenAsked()
        {
            MemoryHistory history = new MemoryHistory();
            history.Entries.AddRange(new[] { "c:\\one", "c:\\two", "c:\\three" });
            using (HistoryComboBox combo = new HistoryComboBox { HistoryProvider = history, MaxHistoryCount = 3, IgnoreCase = true })
            {
                combo.LoadStrings();
                Assert.Equal(new[] { "c:\\one", "c:\\two", "c:\\three" }, combo.Items.Cast<string>());

                combo.Text = "C:\\TWO";
                combo.UpdateHistoryStrings(false);
                Assert.Equal(3, history.Entries.Count);
                Assert.Equal("c:\\two", history.Entries[0], StringComparer.OrdinalIgnoreCase);
                Assert.Equal(new[] { "c:\\one", "c:\\three" }, history.Entries.Cast<string>().Skip(1));
                Assert.Equal(0, history.Saves);

                combo.Text = "c:\\four";
                combo.UpdateHistoryStrings(true);
                Assert.Equal(new[] { "c:\\four", "c:\\two", "c:\\one" }, history.Entries.Cast<string>(), StringComparer.OrdinalIgnoreCase);
                Assert.Equal(history.Entries.Cast<string>(), combo.Items.Cast<string>());
                Assert.Equal("c:\\four", combo.Text);
                Assert.Equal(1, history.Saves);
            }
        }
    }

    public class AsyncOperationTests
    {
        private class Manager : AsyncManager
        {
        }

        [Fact]
        public void Operation_ReportsProgressAndCompletionOnTheUiThread_InTheOrderPosted_AndPassesTheWorkersError()
        {
            Ui.Run(() =>
            {
                {
                    int uiThread = Thread.CurrentThread.ManagedThreadId;
                    Manager manager = new Manager();
                    AsyncOperationInfo op = manager.CreateOperation("Opening", true, "state");
                    List<string> seen = new List<string>();
                    op.ProgressUpdated += (s, e) => seen.Add("progress " + e.PercentageComplete + " " + (Thread.CurrentThread.ManagedThreadId == uiThread));
                    op.Completed += (s, e) => seen.Add("completed " + (Thread.CurrentThread.ManagedThreadId == uiThread));
                    Exception passed = null;
                    int workerThread = 0;

                    ThreadPool.QueueUserWorkItem(state =>
                    {
                        workerThread = Thread.CurrentThread.ManagedThreadId;
                        int id = op.AddProgress("key", 1, 0, true);
                        try
                        {
                            op.ReportProgress(id, "half", 50, new ProgressInfoDetail("detail", ProgressType.Detail));
                            throw new InvalidOperationException("bad file");
                        }
                        catch (Exception ex)
                        {
                            op.Post(o => passed = ex, null);
                        }
                        finally
                        {
                            manager.CompleteOperation(op);
                        }
                    });

                    Ui.PumpUntil(() => seen.Any(s => s.StartsWith("completed")));
                    Assert.NotEqual(uiThread, workerThread);
                    Assert.Equal(new[] { "progress 0 True", "progress 50 True", "completed True" }, seen);
                    Assert.IsType<InvalidOperationException>(passed);
                    Assert.True(op.IsCompleted);
                    Assert.Equal("half", op.ProgressInfo.Single().Status);
                    Assert.Equal("state", op.UserState);
                }
            });
        }

        [Fact]
        public void CancelInTheProgressDialog_StopsTheWorker_AndTheDialogClosesWhenTheOperationCompletes()
        {
            Ui.Run(() =>
            {
                Manager manager = new Manager();
                AsyncOperationInfo op = manager.CreateOperation("Copying", true, null);
                op.ProgressLabelMappings = new Dictionary<string, string> { { "copy.key", "Copying rows" } };
                int steps = 0;
                bool stoppedEarly = false;
                ThreadPool.QueueUserWorkItem(state =>
                {
                    int id = op.AddProgress("copy.key", 1, 0, true);
                    try
                    {
                        for (; steps < 2000; steps++)
                        {
                            op.CheckHold();
                            if (op.Canceled)
                            {
                                stoppedEarly = true;
                                return;
                            }
                            op.ReportProgress(id, null, steps / 20, null);
                            Thread.Sleep(5);
                        }
                    }
                    finally
                    {
                        manager.CompleteOperation(op);
                    }
                });

                using (ProgressDialog dialog = new ProgressDialog())
                {
                    string label = null;
                    op.ProgressUpdated += (s, e) =>
                    {
                        if (e.PercentageComplete >= 1 && label == null)
                        {
                            label = dialog.Controls.OfType<Label>().First().Text;
                            ((Button)dialog.CancelButton).PerformClick();
                        }
                    };
                    DialogResult result = dialog.ShowDialog(null, op);

                    Assert.Equal(DialogResult.Cancel, result);
                    Assert.True(dialog.ClosedEvent.WaitOne(0));
                    Assert.True(stoppedEarly);
                    Assert.True(steps < 2000);
                    Assert.True(op.Canceled);
                    Assert.Equal("Copying rows", label);
                }
            });
        }

        [Fact]
        public void ProgressDialog_OfAnOperationAlreadyFinished_ClosesAtOnce()
        {
            Ui.Run(() =>
            {
                Manager manager = new Manager();
                AsyncOperationInfo op = manager.CreateOperation("Opening", false, null);
                manager.CompleteOperation(op);
                using (ProgressDialog dialog = new ProgressDialog())
                {
                    Assert.Equal(DialogResult.OK, dialog.ShowDialog(null, op));
                    Assert.True(op.CompletionRaised);
                }
            });
        }

        [Fact]
        public void ReportDialog_CollectsReportLines_StaysOpenAfterCompletion_AndSavesTheReport()
        {
            Ui.Run(() =>
            {
                string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "valnenix-report-" + Guid.NewGuid().ToString("N"));
                System.IO.Directory.CreateDirectory(folder);
                try
                {
                    Manager manager = new Manager();
                    AsyncOperationInfo op = manager.CreateOperation("Export", true, null);
                    ThreadPool.QueueUserWorkItem(state =>
                    {
                        int id = op.AddProgress("export", 3, 0, true);
                        op.ReportProgress(id, null, 10, new ProgressInfoDetail("Exported list Tasks", ProgressType.Report));
                        op.ReportProgress(id, null, 20, new ProgressInfoDetail("status only", ProgressType.Status));
                        op.ReportProgress(id, null, 30, new ProgressInfoDetail("Skipped item 4", ProgressType.Detail), ReportProgressMethod.UpdateByOwnerId);
                        manager.CompleteOperation(op);
                    });

                    using (ProgressReportDialog dialog = new ProgressReportDialog(folder, "report.txt", "Save report") { PrintPageHeader = "Export report" })
                    {
                        string changedTo = null;
                        dialog.SaveReportPathChanged += (s, e) => changedTo = e.SaveReportPath;
                        bool openAfterCompletion = false;
                        op.Completed += (s, e) => dialog.BeginInvoke(new MethodInvoker(() =>
                        {
                            openAfterCompletion = dialog.Visible;
                            string file = System.IO.Path.Combine(folder, "sub", "out.txt");
                            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
                            dialog.SaveReport(file);
                            ((Button)dialog.CancelButton).PerformClick();
                        }));

                        DialogResult result = dialog.ShowDialog(null, op);

                        Assert.Equal(DialogResult.OK, result);
                        Assert.True(openAfterCompletion);
                        Assert.False(op.Canceled);
                        string saved = System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "sub", "out.txt"));
                        Assert.StartsWith("Export report", saved);
                        Assert.Contains("Exported list Tasks", saved);
                        Assert.Contains("Skipped item 4", saved);
                        Assert.DoesNotContain("status only", saved);
                        Assert.Equal(System.IO.Path.Combine(folder, "sub"), changedTo);
                    }
                }
                finally
                {
                    System.IO.Directory.Delete(folder, true);
                }
            });
        }
    }
}
