/*
 * A single test builds one source store from the shared database fixture and one target store on
 * the farm that the constructor registers. It adds both to a main form's two trees through the
 * form's private methods. It then copies a list node into the process-wide clipboard, checks that
 * the paste menu item follows what the clipboard holds, and pastes the copied object onto a target
 * site through the process manager's copy path. The clipboard and the process manager are
 * singletons, so Dispose empties the one and closes every store of the other before the farm
 * folder goes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Data.SharePoint;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.SharePoint;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.SharePoint.Service.Types;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.Tests.SharePoint;
using Xunit;
using static Valnenix.Tests.Ui;
using PCSPBrandConfig = Valnenix.Branding.PCSPBrandConfig;

namespace Valnenix.Tests.SharePointSmallJobs
{
    /// <summary>
    /// The program's clipboard. A source node copied from the main form's tree offers a
    /// paste on the target, and what the clipboard holds is what the copy process takes.
    /// </summary>
    [Collection("StringExpander")]
    public class ClipboardTests : IClassFixture<SourceDatabase>, IDisposable
    {
        /// <summary>
        /// Reflection flags for the private instance members the test reaches: the tree's
        /// context-node field and the form's AllowPaste.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        private readonly SourceDatabase source;
        private readonly TargetFarmFolder farms = new TargetFarmFolder();
        /// <summary>
        /// A process-wide instance, so stores opened here stay open until Dispose closes them all.
        /// </summary>
        private readonly SharePointProcessManager manager = SharePointProcessManager.GetInstance();

        public ClipboardTests(SourceDatabase source)
        {
            this.source = source;
            // The expander is static state; the "StringExpander" collection keeps xUnit from
            // running this class in parallel with others in that collection.
            StringExpander.Init(PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TokenProvider);
            // The farm's user name and password are the ones the target connection in the test
            // gives. The disposable that AddFarm returns is released at once, while the folder
            // lasts until Dispose.
            using (farms.AddFarm("clipfarm", "contoso\\admin", "secret", 1, 2, "/sites/target", "Target")) { }
        }

        public void Dispose()
        {
            // The order matters: the clipboard is emptied for the next test, and the stores are
            // closed before the farm folder they were opened on is disposed.
            SharePointClipboard.GetInstance().Clear();
            manager.CloseAllStores();
            farms.Dispose();
        }

        private static PowerControlsTreeNode Child(TreeNode parent, string text)
        {
            // Only PowerControlsTreeNode children are searched; Single throws when no child, or
            // more than one, has that display name.
            return parent.Nodes.Cast<TreeNode>().OfType<PowerControlsTreeNode>().Single(n => n.PcObject.DisplayName == text);
        }

        /// <summary>The node a right-click leaves as the tree's context node (what copy and paste act on first).</summary>
        private static void RightClicked(ValnenixTreeView tree, ValnenixTreeNode node)
        {
            typeof(ValnenixTreeView).GetField("myContextNode", Private).SetValue(tree, node);
        }

        [Fact]
        public void ACopiedSourceNodeOffersPasteAndPastesThroughTheCopyProcess()
        {
            IPowerControlsDataStore sourceStore = Wait.ForOpen(() => manager.OpenSourceAsync(source.ConnectionString())).DataStore;
            var target = (SharePointWSDataStore)Wait.ForOpen(() => manager.OpenTargetAsync(new SharePointWSConnectionStringBuilder("http://clipfarm/sites/target") { UserName = "contoso\\admin", Password = "secret" }), true).DataStore;
            var clipboard = SharePointClipboard.GetInstance();
            // Emptied so that the DataAdded handler sees only this test's copy; the Single further
            // down needs exactly one event.
            clipboard.Clear();

            using (var form = new SharePointMainForm(null, string.Empty, false, true))
            {
                var sourceTree = Field<ValnenixTreeView>(form, "sourceTreeView");
                var targetTree = Field<ValnenixTreeView>(form, "targetTreeView");
                // What the open handlers do once the licence checks have passed.
                Invoke(form, "AddStoreToTree", sourceTree, sourceStore, false);
                Invoke(form, "AddStoreToTree", targetTree, target, true);
                var added = new List<object>();
                // Subscribed after both stores are added, so the list records only the copy.
                clipboard.DataAdded += (s, e) => added.Add(e.ClipboardData);

                // Copy: the list's node, selected in the source tree.
                var storeNode = (PowerControlsTreeNode)sourceTree.Nodes[0].Nodes[0];
                storeNode.Expand();
                var siteNode = Child(storeNode, "HR");
                siteNode.Expand();
                var listNode = Child(siteNode, "Announcements");
                RightClicked(sourceTree, listNode);
                Invoke(form, "CopyNodeToClipboard", sourceTree, listNode);
                // Assert.Same checks reference identity: the clipboard holds the tree node's own
                // object, not an equal one.
                Assert.Same(listNode.PcObject, clipboard.ClipboardData);
                Assert.Same(listNode.PcObject, added.Single());

                // Paste is offered on the target site, and not once the clipboard is empty.
                var targetSiteNode = (PowerControlsTreeNode)targetTree.Nodes[0].Nodes[0].Nodes[0];
                RightClicked(targetTree, targetSiteNode);
                var paste = Field<ToolStripMenuItem>(form, "pasteToolStripMenuItem");
                // The menu item's Enabled is recomputed here for target-tree focus and read just
                // after; it is not live.
                Invoke(form, "UpdateMenusAndToolbars", PowerControlsStaticFunctions.FocusedControl.TargetTree);
                Assert.True(paste.Enabled);
                // A dropped tree root holds no object to paste.
                Assert.False((bool)typeof(SharePointMainForm).GetMethod("AllowPaste", Private)
                    .Invoke(form, new object[] { PowerControlsStaticFunctions.FocusedControl.TargetTree, sourceTree.Nodes[0] }));
                // The object is kept before Clear, because the paste below is handed this object
                // directly rather than reading it from the now-empty clipboard.
                object copied = clipboard.ClipboardData;
                clipboard.Clear();
                Invoke(form, "UpdateMenusAndToolbars", PowerControlsStaticFunctions.FocusedControl.TargetTree);
                Assert.False(paste.Enabled);
                Assert.Null(clipboard.ClipboardData);

                // The paste hands the clipboard's object to the copy process.
                using (var driver = new DialogDriver())
                {
                    // The dialog driver is open while the paste runs; the report it collects must
                    // state that every item was copied.
                    var options = SharePointProcessManager.CreateProcessDataOptionsForCopy(new CopyOptions(), null, null, null, true);
                    SharePointProcessManager.PasteObject(ProcessType.Copy, copied, targetSiteNode.PcObject, options, null);
                    Assert.Contains("All items were copied.", driver.Report);
                }
                // The target site's children are read after the paste, and Single requires exactly
                // one list named Announcements there.
                var copiedList = targetSiteNode.PcObject.GetChildren(PowerControlsObjectTypes.Lists).Single(l => l.DisplayName == "Announcements");
                Assert.NotNull(copiedList);
            }
        }
    }
}
