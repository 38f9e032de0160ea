/*
 * Drives the tree view, the tree nodes and the data wizard on real, shown forms inside Ui.Run.
 * Folder implements the object interface with an in-memory child list. It counts GetChildren
 * calls, records the type filter it was given and can throw a set exception, so the tests can see
 * when and how nodes load their children. The tree tests cover store numbering under a root,
 * loading on first expansion, refresh, skipping a child that is already present, placeholder nodes
 * when counts are not checked, and error reporting. The wizard test walks two pages with Cancel,
 * Next and Finish and checks the dialog result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Valnenix.Controls;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.Controls.DataWizard;
using Valnenix.PowerControls.SharePoint;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Xunit;

namespace Valnenix.Tests.Controls
{
    public class PowerControlsTreeNodeTests
    {
        /// <summary>
        /// GetChildren counts each call, remembers the requested types and throws Failure when it
        /// is set. GetChildCount neither counts nor throws, so only real loads show in
        /// ChildRequests.
        /// </summary>
        private class Folder : IPowerControlsObject
        {
            public readonly List<IPowerControlsObject> Children = new List<IPowerControlsObject>();
            public int ChildRequests;
            public PowerControlsObjectTypes AskedFor;
            public Exception Failure;

            public Folder(string key)
            {
                Key = key;
                DisplayName = key;
            }

            public string Key { get; private set; }
            public string DisplayName { get; private set; }
            public string DisplayPath { get { return string.Empty; } }
            public PowerControlsObjectType ObjectType { get { return default(PowerControlsObjectType); } }
            public IPowerControlsList List { get { return null; } }
            public Operations GetOperationsAllowed(Operations operations) { return default(Operations); }
            public Operations GetOperationsAllowed(Operations operations, IPowerControlsObject sourceObject) { return default(Operations); }
            public Operations GetOperationsAllowed(Operations operations, List<IPowerControlsObject> sourceObjects) { return default(Operations); }

            public ICollection<IPowerControlsObject> GetChildren(PowerControlsObjectTypes types)
            {
                ChildRequests++;
                AskedFor = types;
                if (Failure != null)
                    throw Failure;
                return Children;
            }

            public int GetChildCount(PowerControlsObjectTypes types)
            {
                return Children.Count;
            }

            public bool GetFirstItem(out IPowerControlsObject item, bool includeDiscussionFolderAsItem) { item = null; return false; }
            public bool GetNextItem(out IPowerControlsObject item) { item = null; return false; }
            public void CloseItemGet() { }
            public IEntryId<IPowerControlsObject> GetEntryId() { return null; }
        }

        /// <summary>
        /// Returns the key's length as the image index, so a test can tell which object an index
        /// came from; second.bak gives 10.
        /// </summary>
        private class Images : IImageListIndexProvider
        {
            public int GetListImageIndex(IPowerControlsObject pcObject)
            {
                return pcObject.Key.Length;
            }
        }

        /// <summary>
        /// Hosts the tree on a form that is shown, so window handles exist for expanding and
        /// collapsing nodes. The caller disposes the form.
        /// </summary>
        private static Form Show(ValnenixTreeView tree)
        {
            var form = new Form();
            form.Controls.Add(tree);
            form.Show();
            return form;
        }

        [Fact]
        public void StoreNodes_AreNumberedByTheirRoot_AndTheirChildrenLoadOnExpansionWithTheStoreNumber()
        {
            Ui.Run(ui =>
            {
                ValnenixTreeView tree = new ValnenixTreeView();
                using (Form form = Show(tree))
                {
                    SharePointListProviderFactory factory = SharePointListProviderFactory.Instance;
                    // The root takes the provider that the factory makes for index 0, plus a
                    // prefix that display names can include.
                    PowerControlsRootNode root = new PowerControlsRootNode("Sources", factory.Create(0)) { NodePrefix = "Source: " };
                    tree.Nodes.Add(root);

                    Folder first = new Folder("first.bak");
                    Folder second = new Folder("second.bak");
                    Folder site = new Folder("site");
                    site.Children.Add(new Folder("list"));
                    second.Children.Add(site);
                    second.Children.Add(new Folder("docs"));

                    // Stores are numbered by their root in the order they are added, and the
                    // assert below expects the second store to get index 2.
                    root.AddNode(new PowerControlsTreeNode(first, factory, new Images(), string.Empty));
                    PowerControlsTreeNode store = new PowerControlsTreeNode(second, factory, new Images(), string.Empty);
                    root.AddNode(store);
                    root.Expand();

                    Assert.Equal(2, ((TreeNodeInfo)store.Tag).StoreIndex);
                    Assert.Equal("second.bak", store.Name);
                    Assert.Equal("second.bak".Length, store.ImageIndex);
                    // Adding the store and expanding the root must not load the store's own
                    // children.
                    Assert.Equal(0, second.ChildRequests);

                    store.Expand();
                    store.Collapse();
                    store.Expand();
                    // Expand, collapse and expand again: the children load once and the later
                    // expansion reuses them.
                    Assert.Equal(1, second.ChildRequests);
                    // The node asks its object for the fixed TreeChildTypes filter.
                    Assert.Equal(PowerControlsTreeNode.TreeChildTypes, second.AskedFor);
                    PowerControlsTreeNode siteNode = store.Nodes.OfType<PowerControlsTreeNode>().Single(n => n.PcObject == site);
                    // Child nodes share the store's Tag object, so the store index carries down to
                    // nodes below the store.
                    Assert.Same(store.Tag, siteNode.Tag);
                    Assert.Single(siteNode.Nodes.Cast<TreeNode>());

                    // The site node's list provider wraps the node's own object and the store
                    // index. Reading it again returns the same instance.
                    SharePointListProvider provider = (SharePointListProvider)siteNode.ListProvider;
                    Assert.Same(site, provider.PowerControlsObject);
                    Assert.Equal(2, provider.StoreIndex);
                    Assert.Same(provider, siteNode.ListProvider);

                    siteNode.Expand();
                    PowerControlsTreeNode listNode = (PowerControlsTreeNode)siteNode.Nodes[0];
                    // The full name joins the store and folder keys with backslashes, while the
                    // root returns its own text. The display name gives only the store, with the
                    // root's prefix when true is passed.
                    Assert.Equal("second.bak\\site\\list", listNode.GetFullDataStoreName());
                    Assert.Equal("Sources", root.GetFullDataStoreName());
                    Assert.Equal("second.bak", listNode.GetDataStoreDisplayName(false));
                    Assert.Equal("Source: second.bak", listNode.GetDataStoreDisplayName(true));

                    second.Children.Add(new Folder("new list"));
                    // Refresh reloads from the object. The existing children keep their order and
                    // the new one is appended after them.
                    store.Refresh();
                    Assert.Equal(new[] { "site", "docs", "new list" }, store.Nodes.Cast<TreeNode>().Select(n => n.Text));
                }
            });
        }

        [Fact]
        public void ChildAddedBeforeExpansion_IsNotAddedTwice_AndUncountedNodesShowAsExpandable()
        {
            Ui.Run(ui =>
            {
                ValnenixTreeView tree = new ValnenixTreeView();
                using (Form form = Show(tree))
                {
                    SharePointListProviderFactory factory = SharePointListProviderFactory.Instance;
                    Folder server = new Folder("server");
                    Folder database = new Folder("master");
                    server.Children.Add(database);
                    PowerControlsTreeNode serverNode = new PowerControlsTreeNode(server, factory, null, "server");
                    tree.AddNode(serverNode, null);

                    // The child is added by hand before the first expansion. The later load must
                    // skip an object that is already present, which leaves one node.
                    serverNode.AddNode(new PowerControlsTreeNode(database, factory, null, string.Empty));
                    serverNode.Expand();
                    Assert.Single(serverNode.Nodes.Cast<TreeNode>());

                    Folder empty = new Folder("remote");
                    // With counting turned off, the node reports one child and holds a single node
                    // before loading, even though its object has none, so it shows as expandable.
                    // Expanding performs the real load and leaves the node empty.
                    PowerControlsTreeNode uncounted = new PowerControlsTreeNode(empty, factory, null, string.Empty) { CheckChildCountsWhenLoading = false };
                    tree.AddNode(uncounted, null);
                    Assert.Equal(1, uncounted.GetChildCount());
                    Assert.Single(uncounted.Nodes.Cast<TreeNode>());
                    uncounted.Expand();
                    Assert.Equal(1, empty.ChildRequests);
                    Assert.Empty(uncounted.Nodes);
                }
            });
        }

        [Fact]
        public void AFailedChildLoadIsReportedToTheTree_AndTheNodeStaysClosedUntilALoadSucceeds()
        {
            Ui.Run(ui =>
            {
                ValnenixTreeView tree = new ValnenixTreeView();
                using (Form form = Show(tree))
                {
                    // GetChildren throws on every call until Failure is cleared.
                    Folder damaged = new Folder("damaged.bak") { Failure = new InvalidOperationException("unreadable") };
                    damaged.Children.Add(new Folder("site"));
                    PowerControlsTreeNode store = new PowerControlsTreeNode(damaged, SharePointListProviderFactory.Instance, null, string.Empty);
                    tree.AddNode(store, null);
                    List<ExceptionOccurredEventArgs> raised = new List<ExceptionOccurredEventArgs>();
                    tree.ExceptionOccurred += (s, e) => raised.Add(e);

                    store.Expand();
                    // One event is raised. It names the node and carries the exact exception
                    // thrown; the node then stays collapsed with no children loaded.
                    Assert.Same(store, raised.Single().Node);
                    // What the SQL and the SharePoint program look for.
                    Assert.Equal(TreeViewOperation.LoadingChildren, raised[0].Operation);
                    Assert.Equal(TreeViewOperation.LoadNodes, raised[0].Operation);
                    Assert.Same(damaged.Failure, raised[0].Ex);
                    Assert.False(store.IsExpanded);
                    Assert.False(store.ChildrenLoaded);

                    // Once the failure is cleared, the next expansion loads normally.
                    damaged.Failure = null;
                    store.Expand();
                    Assert.True(store.ChildrenLoaded);
                    Assert.Equal("site", store.Nodes[0].Text);
                }
            });
        }
    }

    public class DataWizardTests
    {
        /// <summary>
        /// Wizard page whose OnWizardNext returns the value set in Next and which counts its
        /// OnSetActive calls.
        /// </summary>
        private class Page : WizardPageBase
        {
            public int Next;
            public int Activations;

            public Page() : base(null)
            {
            }

            public override void OnSetActive()
            {
                Activations++;
            }

            public override int OnWizardNext()
            {
                return Next;
            }
        }

        [Fact]
        public void Wizard_WalksItsPagesByIntIndex_FinishesWithOk_AndLetsAHandlerTakeCancel()
        {
            Ui.Run(ui =>
            {
                using (DataWizardForm wizard = new DataWizardForm(WizardPath.Guided))
                {
                    Page source = new Page();
                    Page target = new Page();
                    // AddPage returns the index the page was stored at.
                    Assert.Equal(0, wizard.AddPage(0, source));
                    Assert.Equal(1, wizard.AddPage(1, target));
                    wizard.StartupPage = 0;
                    wizard.FinishPage = 1;
                    // Cleared before showing, so the last assert shows that the dialog keeps the
                    // value it was given.
                    wizard.ShowOnStartupChecked = false;
                    Assert.Equal(WizardPath.AllPages, wizard.Path);
                    Assert.Equal(WizardPath.ImportDatabase, wizard.Path);

                    int cancels = 0;
                    wizard.OnCancelClicked += (s, e) => cancels++;
                    DialogResult result = DialogResult.None;
                    // The whole walk runs in the Shown handler because ShowDialog blocks until the
                    // dialog closes. Each PerformClick acts at once on the open wizard.
                    wizard.Shown += (s, e) =>
                    {
                        Assert.Equal(0, wizard.CurPage);
                        Assert.True(wizard.OnStartupCheckbox.Visible);
                        Assert.False(wizard.BackButton.Enabled);
                        ((Button)wizard.CancelButton).PerformClick();
                        // A Cancel click with a handler attached raises the event and leaves the
                        // wizard open.
                        Assert.Equal(1, cancels);
                        Assert.True(wizard.Visible);

                        wizard.NextButton.PerformClick();
                        // Next moves to page 1 and activates it once. Off the first page the
                        // startup checkbox is hidden, and on the finish page Next is relabelled
                        // Finish.
                        Assert.Equal(1, wizard.CurPage);
                        Assert.Equal(1, target.Activations);
                        Assert.False(wizard.OnStartupCheckbox.Visible);
                        Assert.Equal("&Finish", wizard.NextButton.Text);
                        // Finish closes the dialog, and ShowDialog returns OK.
                        wizard.NextButton.PerformClick();
                    };
                    result = wizard.ShowDialog();

                    Assert.Equal(DialogResult.OK, result);
                    Assert.False(wizard.ShowOnStartupChecked);
                }
            });
        }
    }
}
