/*
 * Runs the main window of a SharePoint source/target browser: a source tree and a target tree,
 * each with a data grid of list items below it. The constructor stores the startup arguments,
 * builds the list format provider and the help provider, labels the two root nodes and the window,
 * initialises SharePoint security and applies brand-specific help menu items. Stores enter a tree
 * through AddStoreToTree, which creates that tree's root node on first use. CloseStore undoes that
 * work: it closes the store's item forms, drops clipboard data that refers to it, resets the grid
 * and removes the root once it is empty. UpdateMenusAndToolbars recomputes which commands are
 * enabled from the focused control and the selected row counts, and RunDataWizard opens whatever
 * connections the wizard returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Web;

using Valnenix.Branding.PCSPBrandConfig;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Config.ConfigLoader;
using Valnenix.Controls;
using Valnenix.Data;
using Valnenix.Data.SharePoint;
using Valnenix.Diagnostics;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.SharePoint.Service;
using Valnenix.PowerControls.SharePoint.Service.Types;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.General;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.PowerControls.Controls.DataWizard;

namespace Valnenix.PowerControls.SharePoint
{
    /// <summary>
    /// Summary description for SharePointMainForm.
    /// </summary>
    public partial class SharePointMainForm : Form
    {
        /// <summary>
        /// The previousVersionsForm.
        /// </summary>
        private PreviousVersionsForm previousVersionsForm = null;

        /// <summary>
        /// The list of sources.
        /// </summary>
        private List<string> sourceFiles;

        /// <summary>
        /// The list of open items.
        /// </summary>
        private List<OpenItemInfo> openItemForms = new List<OpenItemInfo>();

        /// <summary>
        /// Root node of the sources tree.
        /// </summary>
        private PowerControlsRootNode rootSources = ControlsFactory.CreateRootNode(StringExpander.ExpandTokenisedString(Resources.STR_SOURCES_ROOT_NODE));

        /// <summary>
        /// Root node of the targets tree.
        /// </summary>
        private PowerControlsRootNode rootTargets = ControlsFactory.CreateRootNode(StringExpander.ExpandTokenisedString(Resources.STR_TARGETS_ROOT_NODE));

        /// <summary>
        /// Flag indicates whether source file should be auto loaded or not.
        /// </summary>
        private bool autoOpenSource = false;

        /// <summary>
        /// The temporary path used to download the WSP file.
        /// </summary>
        private string tempPath = string.Empty;

        /// <summary>
        /// Cell format provider for list items datagrid.
        /// </summary>
        private ICellFormatProvider listFormatProvider = null;

        /// <summary>
        /// Help provider.
        /// </summary>
        private IHelpProvider helpProvider = null;

        /// <summary>
        /// Flag indicates whether the form was all init okay or not.
        /// </summary>
        private bool wasInitializedProperly = true;

        /// <summary>
        /// The fields from here down are the form's controls and are assigned by
        /// InitializeComponent, so each is null until the constructor has called it.
        /// </summary>
        private IContainer components;
        private ToolStripContainer toolStripContainer1;
        private MenuStrip mainFormMenuStrip;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStrip mainFormToolStrip;
        private ToolStripButton openSourceToolStripButton;
        private ToolStripButton openTargetToolStripButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton copyToolStripButton;
        private ToolStripButton pasteToolStripButton;
        private ToolStripButton exportToolStripButton;
        private StatusStrip mainFormStatusStrip;
        private ToolStripButton findToolStripButton;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton helpToolStripButton;
        private SplitContainer sourceTargetSplitContainer;
        private SplitContainer SourceSplitContainer;
        private SplitContainer TargetSplitContainer;
        private ValnenixTreeView sourceTreeView;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem viewToolbarToolStripMenuItem;
        private ToolStripMenuItem statusToolStripMenuItem;
        private ToolStripMenuItem refreshToolStripMenuItem;
        private SplitContainer splitContainer1;
        private TitleBar sourceTitleBar;
        private TitleBar targetTitleBar;
        private SplitContainer splitContainer2;
        private Timer StartTimer;
        private ToolStripMenuItem useWizardToolStripMenuItem;
        private ToolStripMenuItem openSourceToolStripMenuItem;
        private ToolStripMenuItem openTargetToolStripMenuItem;
        private ToolStripMenuItem closeStoreToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem pasteToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem preferencesToolStripMenuItem;
        private ToolStripMenuItem exportToolStripMenuItem;
        private ToolStripMenuItem previousVersionsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem findToolStripMenuItem;
        private ToolStripMenuItem contentsToolStripMenuItem;
        private ToolStripMenuItem companyOnTheWebToolStripMenuItem;
        private ToolStripMenuItem companyHomePageToolStripMenuItem;
        private ToolStripMenuItem productToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripButton companyToolStripButton;
        private ImageList treeViewImageList;
        private ValnenixDataGridView sourceDataGridView;
        private ValnenixDataGridView targetDataGridView;
        private StatusStrip sourceDataGridStatusStrip;
        private ToolStripStatusLabel itemsSourceStatusLabel;
        private ToolStripProgressBar loadingSourceProgressBar;
        private ImageList dataGridViewImageList;
        private ContextMenuStrip sourceDataGridContextMenuStrip;
        private ToolStripMenuItem sourceDataGridOpenMenuItem;
        private ToolStripMenuItem sourceDataGridCopyMenuItem;
        private ToolStripMenuItem sourceDataGridSelectAllMenuItem;
        private ToolStripMenuItem sourceDataGridExportMenuItem;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem sourceDataGridSaveAttachmentsMenuItem;
        private ToolStripMenuItem sourceDataGridPreviousVersionsMenuItem;
        private ContextMenuStrip targetDataGridContextMenuStrip;
        private ToolStripMenuItem targetDataGridOpenMenuItem;
        private ToolStripContainer sourceDataGridToolStripContainer;
        private ContextMenuStrip sourcesNodeContextMenuStrip;
        private ToolStripMenuItem sourcesNodeFindMenuItem;
        private ToolStripMenuItem sourcesNodeCloseAllStoresMenuItem;
        private ContextMenuStrip targetsNodeContextMenuStrip;
        private ToolStripMenuItem targetsNodeCloseAllStoresMenuItem;
        private ValnenixTreeView targetTreeView;
        private ContextMenuStrip sourceNodeContextMenuStrip;
        private ToolStripMenuItem sourceNodeFindMenuItem;
        private ToolStripMenuItem sourceNodePropertiesMenuItem;
        private ToolStripMenuItem sourceNodeCloseStoreMenuItem;
        private ContextMenuStrip sourceSiteNodeContextMenuStrip;
        private ToolStripMenuItem sourceSiteNodeFindMenuItem;
        private ContextMenuStrip sourceListFolderNodeContextMenuStrip;
        private ToolStripMenuItem sourceListFolderNodeCopyMenuItem;
        private ToolStripMenuItem sourceListFolderNodeFindMenuItem;
        private ContextMenuStrip targetNodeContextMenuStrip;
        private ToolStripMenuItem targetNodeCloseStoreMenuItem;
        private ContextMenuStrip targetSiteListFolderNodeContextMenuStrip;
        private ToolStripMenuItem targetSiteListFolderNodePasteMenuItem;
        private ToolStripContainer toolStripContainer2;
        private StatusStrip targetDataGridStatusStrip;
        private ToolStripStatusLabel itemsTargetStatusLabel;
        private ToolStripProgressBar loadingTargetProgressBar;
        private ToolStripStatusLabel mainFormToolStripStatusLabel;
        private ToolStripMenuItem openItemToolStripMenuItem;
        private ToolStripMenuItem saveAttachmentsToolStripMenuItem;
        private ToolStripMenuItem selectAllToolStripMenuItem;
        private ToolStripMenuItem closeAllStoresToolStripMenuItem;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem targetDataGridSaveAttachmentsMenuItem;
        private ToolStripMenuItem openFileStreamToolStripMenuItem;
        private ToolStripMenuItem sourceDataGridOpenFileStreamMenuItem;
        private ToolStripMenuItem targetDataGridOpenFileStreamMenuItem;
        private ToolStripMenuItem sourceSiteNodeCopyMenuItem;
        private ToolStripMenuItem saveLicensingInformationToolStripMenuItem;
        private ToolStripMenuItem sourcesNodeSaveLicensingInformationMenuItem;
        private SaveFileDialog saveFileDialog1;
        private ToolStripMenuItem sourceNodeExportMenuItem;
        private ToolStripMenuItem sourceSiteNodeExportMenuItem;
        private ToolStripMenuItem sourceListFolderNodeExportMenuItem;
        private ToolStripMenuItem targetNodeLaunchInBrowserMenuItem;
        private ToolStripMenuItem targetSiteListFolderNodeLaunchInBrowserMenuItem;
        private ToolStripMenuItem launchInBrowserToolStripMenuItem;
        private ToolStripMenuItem targetNodePasteMenuItem;
        private ContextMenuStrip targetSqlObjectContextMenuStrip;
        private ToolStripMenuItem targetSqlObjectPasteMenuItem;
        private ContextMenuStrip targetSqlStoreContextMenuStrip;
        private ToolStripMenuItem targetSqlStorePasteMenuItem;
        private ToolStripMenuItem targetSqlStoreCloseStoreMenuItem;

        /// <summary>
        ///  Initializes a new instance of the SharePointMainForm class.
        /// </summary>
        /// <param name="sourceFiles">List of initial source files.</param>
        /// <param name="tempPath">Temporary path that can be used (empty string if the directory
        /// should be created).</param>
        /// <param name="autoOpenSource">True if the source provided by the first argument
        /// should be automatically opened.</param>
        /// <param name="wasInitializedProperly">True if the prerequisites were correct. False 
        /// if there was a problem.</param>
        public SharePointMainForm(List<string> sourceFiles, string tempPath, bool autoOpenSource, bool wasInitializedProperly)
        {
            // Required for Windows Forms Designer support.
            InitializeComponent();
            // These assignments follow InitializeComponent; the startup values are kept in fields
            // so that later handlers can read them.
            this.sourceFiles = sourceFiles;
            this.tempPath = tempPath;
            this.autoOpenSource = autoOpenSource;
            this.wasInitializedProperly = wasInitializedProperly;
            // Every LoadItemsIntoDataGrid call formats its grid with this provider, including the
            // empty-list load, so it must be set before any grid is filled.
            listFormatProvider = new SharePointListFormatProvider();
            // This help provider is handed to the data wizard in RunDataWizard, so every wizard
            // shares the form's instance.
            helpProvider = new HelpProviderFactory().Create();

            // The two root nodes are created in field initializers, which run before this
            // constructor body; only their prefixes are set here.
            this.rootSources.NodePrefix = StringExpander.ExpandTokenisedString(Resources.STR_SOURCE_NODE_PREFIX);
            this.rootTargets.NodePrefix = StringExpander.ExpandTokenisedString(Resources.STR_TARGET_NODE_PREFIX);
            // The window title is two expanded resource strings joined by a single space.
            this.Text = StringExpander.ExpandTokenisedString(Resources.STR_APP_TITLE) + " " + StringExpander.ExpandTokenisedString(Resources.STR_APP_DISTINGUISHER);
            this.Icon = ApplicationInformer.GetApplicationIcon();
            
            // Initialize the SharePoint Security
            SharePointClmSecurity.Initialise(this, new MessageBoxProvider(),"");

            // This must run after InitializeComponent because it writes to menu items and a
            // toolbar button that InitializeComponent creates.
            SetVendorWebMenuItems();
        }

        /// <summary>
        /// Sets the vendor specific menu items.
        /// </summary>
        private void SetVendorWebMenuItems()
        {
            // Texts come from the brand configuration. The toolbar button reuses the web-content
            // text rather than having its own.
            this.companyOnTheWebToolStripMenuItem.Text = BrandResourceWrapper.BrandSpecific.TextProvider.Texts.IDS_TOKEN_WEB_CONTENT_HELP_MENU_ITEM;
            this.companyHomePageToolStripMenuItem.Text = BrandResourceWrapper.BrandSpecific.TextProvider.Texts.IDS_TOKEN_VENDOR_PAGE_HELP_MENU_ITEM;
            this.productToolStripMenuItem.Text = BrandResourceWrapper.BrandSpecific.TextProvider.Texts.IDS_TOKEN_PRODUCT_PAGE_HELP_MENU_ITEM;
            this.companyToolStripButton.Text = BrandResourceWrapper.BrandSpecific.TextProvider.Texts.IDS_TOKEN_WEB_CONTENT_HELP_MENU_ITEM;
            // The web-content item shows if either page is enabled. For example, product enabled
            // and vendor disabled shows the web-content and product items but hides the home page
            // item and the toolbar button, which follow the vendor flag.
            this.companyOnTheWebToolStripMenuItem.Visible = BrandResourceWrapper.BrandSpecific.FeatureProvider.Features.EnableHelpProductPage || BrandResourceWrapper.BrandSpecific.FeatureProvider.Features.EnableHelpVendorPage;
            this.companyHomePageToolStripMenuItem.Visible = BrandResourceWrapper.BrandSpecific.FeatureProvider.Features.EnableHelpVendorPage;
            this.productToolStripMenuItem.Visible = BrandResourceWrapper.BrandSpecific.FeatureProvider.Features.EnableHelpProductPage;
            this.companyToolStripButton.Visible = BrandResourceWrapper.BrandSpecific.FeatureProvider.Features.EnableHelpVendorPage;
        }

        /// <summary>
        /// Starts loading items in the source or target datagrid.
        /// </summary>
        /// <param name="source">True = source datagrid, false = target datagrid.</param>
        /// <param name="listProvider">List provider.</param>
        private void LoadItemsIntoDataGrid(bool source, IListProvider listProvider)
        {
            // METHOD_TITLE only labels the Logger start and end entries.
            const string METHOD_TITLE = "SharePointMainForm.LoadItemsIntoDataGrid";
            // Logger.MethodEnd is reached only when the method returns normally.
            Logger.MethodStart(METHOD_TITLE, source, listProvider);

            // use source datagrid
            ValnenixDataGridView dataGrid = this.sourceDataGridView;
            // The source grid, progress bar and status label are the defaults; all three are
            // swapped together for the target side, so the grid and its status bar never get out
            // of step.
            ToolStripProgressBar loadingProgressBar = this.loadingSourceProgressBar;
            ToolStripStatusLabel itemsStatusLabel = this.itemsSourceStatusLabel;

            // unless it's target
            if (false == source)
            {
                dataGrid = this.targetDataGridView;
                loadingProgressBar = this.loadingTargetProgressBar;
                itemsStatusLabel = this.itemsTargetStatusLabel;
            }

            // A real provider starts an asynchronous load and shows a marquee progress bar with a
            // "loading" status label; nothing in this method hides the bar again. A null provider
            // instead loads synchronously from a SharePointListProvider built with null and 0,
            // which clears the grid.
            if (null != listProvider)
            {
                // The marquee speed is in milliseconds per animation update.
                loadingProgressBar.MarqueeAnimationSpeed = 50;
                loadingProgressBar.Visible = true;
                dataGrid.LoadItemsAsync(listProvider, listFormatProvider);
                itemsStatusLabel.Text = StringExpander.ExpandTokenisedString(Resources.STR_DATAGRID_ITEMS_LOADING);
            }
            else
            {
                // load empty list
                dataGrid.LoadItems(new SharePointListProvider(null, 0), this.listFormatProvider);
            }

            Logger.MethodEnd(METHOD_TITLE);
        }

        /// <summary>
        /// Adds a store to the source or target tree.
        /// </summary>
        /// <param name="tv">The tree view to add the sore into.</param>
        /// <param name="ds">The store.</param>
        /// <param name="isTarget">True if the store is a target, false if the store is a source.</param>
        private void AddStoreToTree(ValnenixTreeView tv, IPowerControlsObject ds, bool isTarget)
        {
            const string METHOD_TITLE = "SharePointMainForm.AddStoreToTree";
            // isTarget is not part of the logged arguments; only the tree view and store are
            // logged.
            Logger.MethodStart(METHOD_TITLE, tv, ds);

            // Records whether this call put the root into the tree view, so the rollback removes
            // only a root it added itself and never one that already holds other stores.
            bool rootRequiresAddingToTreeView = false;
            PowerControlsRootNode root = null;
            // Child counts are checked while loading for source nodes only; nodes added to the
            // target tree have this turned off.
            bool checkChildCounts = true;

            // The comparison is against the source tree view alone, so any other tree view passed
            // in is handled as the targets tree.
            if (tv.Equals(this.sourceTreeView))
            {
                root = this.rootSources;
            }
            else
            {
                root = this.rootTargets;
                checkChildCounts = false;
            }

            // An empty tree means no store is open, so the shared root node is added first.
            // Because the root is always the only top-level node, tv.Nodes[0] below is that root.
            if (tv.Nodes.Count == 0)
            {
                // add root first (add it to the appropriate list)
                tv.Nodes.Add(root);
                rootRequiresAddingToTreeView = true;
            }

            // Create the tree node
            PowerControlsTreeNode newTN = ControlsFactory.CreateTreeNode(ds);
            // The flag must be set before the node goes into the tree.
            newTN.CheckChildCountsWhenLoading = checkChildCounts;
            // If adding or expanding throws, the tree is restored to its earlier shape before the
            // exception propagates.
            try
            {
                // add node to tree
                root.AddNode(newTN);
                newTN.Expand();
                tv.Nodes[0].Expand();
            }
            catch 
            {
                // Contains is checked first because AddNode may have failed before the node was
                // attached.
                if (root.Nodes.Contains(newTN))
                {
                    root.RemoveNode(newTN);
                }

                if (rootRequiresAddingToTreeView && tv.Nodes.Contains(root))
                {
                    root.Remove();
                }

                // A bare throw rethrows the original exception with its stack trace, so callers
                // see the real failure; MethodEnd is not logged on this path.
                throw;
            }

            Logger.MethodEnd(METHOD_TITLE);
        }

        /// <summary>
        /// Expand our hierarchy of nodes to find the target url
        /// recursively.
        /// </summary>
        /// <param name="url">Url to find in target tree view</param>
        private void ExpandChildSite(string url)
        {
            // The search runs only over the target tree; its first node is taken to be the targets
            // root, so an empty target tree throws here.
            const string METHOD_TITLE = "SharePointMainForm::ExpandChildSite";
            Logger.MethodStart(METHOD_TITLE, url);

            try
            {
                // Each direct child of the targets root is one open target store.
                foreach (PowerControlsTreeNode pcNode in this.targetTreeView.Nodes[0].Nodes) 
                {
                    // The store's URL is read from its node text as everything after the first " -
                    // ". For example, "Prefix - abc/def" gives IndexOf 6, start 9 and the
                    // substring "abc/def". If " - " is absent, IndexOf returns -1, so the
                    // substring starts at index 2.
                    if (url.Contains(pcNode.Text.Substring(pcNode.Text.IndexOf(" - ") + 3, pcNode.Text.Length - (pcNode.Text.IndexOf(" - ") + 3)) ) ) 
                    {
                        // String.CompareTo is a case-sensitive, culture-aware comparison. An exact
                        // match selects the store node and focuses the tree; a longer URL that
                        // only contains the store URL leads into the store's subtree instead.
                        if (url.CompareTo(pcNode.Text.Substring(pcNode.Text.IndexOf(" - ") + 3, pcNode.Text.Length - (pcNode.Text.IndexOf(" - ") + 3))) == 0)
                        {
                            this.targetTreeView.SelectedNode = pcNode;
                            this.targetTreeView.Focus();
                        }
                        else if (pcNode.Nodes.Count > 0)
                        {
                            // Only the store's first child is expanded, and its children are the
                            // starting points for the recursive subsite search.
                            pcNode.Nodes[0].Expand();
                            foreach (PowerControlsTreeNode siteNode in pcNode.Nodes[0].Nodes)
                            {
                                ExpandChildSubSite(siteNode, url);
                            }
                        }
                    }
                }
            }
            catch 
            {
                // The rethrow only passes the exception on; as with the other catches here,
                // MethodEnd is skipped when something throws.
                throw;
            }

            Logger.MethodEnd(METHOD_TITLE);
        }

        /// <summary>
        /// Expand our hierarchy of nodes to find the target url
        /// recursively.
        /// </summary>
        /// <param name="node">Current node to operate on.</param>
        /// <param name="url">Url to expand to.</param>
        private void ExpandChildSubSite(PowerControlsTreeNode node, string url)
        {
            const string METHOD_TITLE = "SharePointMainForm::ExpandChildSubSite";
            Logger.MethodStart(METHOD_TITLE, node, url);

            try
            {
                // Both sides are compared in lower case, and the node path is URL-decoded after
                // lowering. For example, DisplayPath "Sites/My%20Site" becomes "sites/my site",
                // which matches a URL such as "x/Sites/My Site/Sub". A branch whose path is not
                // contained in the URL is not entered, which limits the recursion.
                if (url.ToLower().Contains(HttpUtility.UrlDecode(node.PcObject.DisplayPath.ToLower())))
                {
                    // String.Compare with ignoreCase true tests full equality. A match selects and
                    // focuses the node; a partial match expands the node and recurses into each
                    // child.
                    if (String.Compare(url, HttpUtility.UrlDecode(node.PcObject.DisplayPath), true) == 0)
                    {
                        this.targetTreeView.SelectedNode = node;
                        this.targetTreeView.Focus();
                    }
                    else
                    {
                        // The node is expanded before its children are enumerated, so the matching
                        // path stays visible in the tree.
                        node.Expand();
                        foreach (PowerControlsTreeNode subChild in node.Nodes)
                        {
                            ExpandChildSubSite(subChild, url);
                        }
                    }
                }
            }
            catch 
            {
                throw;
            }

            Logger.MethodEnd(METHOD_TITLE);
        }

        /// <summary>
        /// Closes a source or target.
        /// </summary>
        /// <param name="tv">The treeview.</param>
        /// <param name="node">The node to be closed.</param>
        private void CloseStore(ValnenixTreeView tv, PowerControlsTreeNode node)
        {
            const string METHOD_TITLE = "SharePointMainForm.CloseStore";
            Logger.MethodStart(METHOD_TITLE, tv, node);

            // A null tree view or node makes the call do nothing apart from logging.
            if (null != tv && null != node)
            {
                // Only nodes that hold a data store are closed; any other node skips all the steps
                // below.
                IPowerControlsDataStore pcObj = node.PcObject as IPowerControlsDataStore;

                if (null != pcObj)
                {
                    // A store belongs to the target side only when it comes from the target tree
                    // view, compared by reference.
                    bool isTarget = tv.Equals(this.targetTreeView);

                    // The node's Tag must be a TreeNodeInfo, or this cast throws. Its StoreIndex
                    // plus the target flag identifies which open item forms belong to this store,
                    // since source and target stores can share an index.
                    TreeNodeInfo tno = (TreeNodeInfo)node.Tag;
                    // close open forms for given store index
                    foreach (OpenItemInfo oinf in this.openItemForms)
                    {
                        // Entries whose form is null are skipped, so only live forms get Close.
                        if (oinf.StoreIndex == tno.StoreIndex && oinf.TargetStore == isTarget
                            && null != oinf.OpenItemForm)
                        {
                            oinf.OpenItemForm.Close();
                        }
                    }

                    // clear clipboard if it targets the store being closed
                    SharePointClipboard clipboard = SharePointClipboard.GetInstance();
                    // Clipboard data is cleared if it is a list containing an object with the
                    // store's key, or a single object with that key. Any other clipboard content
                    // is left as it is.
                    if (clipboard.HasData)
                    {
                        object data = clipboard.ClipboardData;
                        bool clearClip = false;
                        if (data is List<IPowerControlsObject>)
                        {
                            foreach (IPowerControlsObject pco in (List<IPowerControlsObject>)data)
                            {
                                if (pco.Key == pcObj.Key)
                                {
                                    clearClip = true;
                                    break;
                                }
                            }
                        }
                        else if (data is IPowerControlsObject)
                        {
                            clearClip = ((IPowerControlsObject)data).Key == pcObj.Key;
                        }
                        if (clearClip)
                        {
                            clipboard.Clear();
                        }
                    }


                    // CleanUpOpenItemFormCollection runs after the store's forms have been closed.
                    CleanUpOpenItemFormCollection();

                    // The tree's first node is its root; comparing by reference to rootSources
                    // tells the source tree from the target tree.
                    PowerControlsRootNode pcRoot = tv.Nodes[0] as PowerControlsRootNode;

                    bool isSource = (pcRoot == this.rootSources);
                    SharePointListProvider lstProvider = null;
                    if (isSource)
                    {
                        // The grid's provider is cast directly to SharePointListProvider, so a
                        // provider of any other type throws here.
                        lstProvider = (SharePointListProvider)sourceDataGridView.ListProvider;
                    }
                    else
                    {
                        lstProvider = (SharePointListProvider)targetDataGridView.ListProvider;
                    }
                    // if dg is open on the store being closed then revert to default
                    // property columns
                    if (lstProvider != null && lstProvider.StoreIndex == tno.StoreIndex)
                    {
                        pcRoot.ListProvider.SetCurrentColumns(pcRoot.ListProvider.GetDefaultColumns());
                        LoadItemsIntoDataGrid(isSource, pcRoot.ListProvider);
                    }


                    // The process manager closes the store before the tree node is disposed and
                    // removed.
                    ProcessManager.SharePointProcessManager.GetInstance().CloseStore(pcObj);

                    // Dispose any children (document sets, folders etc)
                    DisposeChildTreeNodes(node);

                    // now close store
                    pcRoot.RemoveNode(node);

                    // When the last store has been removed, the root is detached and the tree
                    // notified. The next AddStoreToTree then finds an empty tree and adds the root
                    // again, and both grid columns and content are reset to the root's defaults.
                    if (pcRoot.Nodes.Count == 0)
                    {
                        // delegate
                        tv.NodeRemoved(pcRoot);
                        pcRoot.Remove();

                        // reset the datagrids to the default property columns
                        pcRoot.ListProvider.SetCurrentColumns(pcRoot.ListProvider.GetDefaultColumns());
                        LoadItemsIntoDataGrid(isSource, pcRoot.ListProvider);
                    }
                }

                // Runs whenever a tree and node were given, even if the node held no store, so
                // command states match the tree after a close.
                this.UpdateMenusAndToolbars(this.GetFocusedControl());
            }

            Logger.MethodEnd(METHOD_TITLE);
        }

        /// <summary>
        /// Recursively disposes the data object from each child treenode.
        /// </summary>
        /// <param name="node">What node to dispose object for</param>
        private void DisposeChildTreeNodes(TreeNode node)
        {
            // Disposal is depth first: a child's descendants are disposed before the child's own
            // object. The node passed in is not itself disposed, only its descendants.
            foreach(TreeNode child in node.Nodes)
            {
                // Children that are not PowerControlsTreeNode are skipped together with their
                // subtrees.
                if (child is PowerControlsTreeNode)
                {
                    DisposeChildTreeNodes(child);

                    PowerControlsTreeNode pcChild = child as PowerControlsTreeNode;
                    if (pcChild.PcObject is IDisposable)
                    {
                        (pcChild.PcObject as IDisposable).Dispose();
                    }
                }
            }
        }


        /// <summary>
        /// Sets the window height and width information to the specifed values.
        /// </summary>
        /// <param name="formPreference">The form preference.</param>
        /// <param name="location">The location.</param>
        /// <param name="windowSize">Size of the window.</param>
        /// <param name="state">The state.</param>
        private void SetWindowInformation(FormPreference formPreference, Point location, Size windowSize, FormWindowState state)
        {
            // A pass-through to the shared helper, which saves the window position, size and state
            // into the given preference.
            PowerControlsStaticFunctions.SetWindowInformation(formPreference, location, windowSize, state);
        }

        /// <summary>
        /// Gets the window height and width information held in preferences.
        /// </summary>
        /// <param name="formPreference">The form preference.</param>
        /// <param name="location">The location.</param>
        /// <param name="windowSize">Size of the window.</param>
        /// <param name="state">The state.</param>
        private void GetWindowInformation(FormPreference formPreference, out Point location, out Size windowSize, out FormWindowState state)
        {
            // This form is passed as well, so the shared helper can use the form when filling the
            // three out values.
            PowerControlsStaticFunctions.GetWindowInformation(this, formPreference, out location, out windowSize, out state);
        }


        /// <summary>
        /// Update menus and toolbars.
        /// </summary>
        /// <param name="focusedControl">The control that currently has focus.</param>
        private void UpdateMenusAndToolbars(PowerControlsStaticFunctions.FocusedControl focusedControl)
        {
            // With an Unknown focus, every menu and toolbar state keeps its current value.
            if (PowerControlsStaticFunctions.FocusedControl.Unknown == focusedControl)
            {
                return;
            }

            // The selected row counts are read once and reused by each rule below that depends on
            // the current selection.
            int nSourceSelected = this.sourceDataGridView.SelectedRowCount;
            int nTargetSelected = this.targetDataGridView.SelectedRowCount;

            // open item
            if (PowerControlsStaticFunctions.FocusedControl.SourceDataGrid == focusedControl)
            {
                // Open item is offered only while a grid has focus, and each grid is judged by its
                // own selection.
                this.openItemToolStripMenuItem.Enabled = PowerControlsStaticFunctions.AllowOpenItem(this.sourceDataGridView, nSourceSelected);
            }
            else if (PowerControlsStaticFunctions.FocusedControl.TargetDataGrid == focusedControl)
            {
                this.openItemToolStripMenuItem.Enabled = PowerControlsStaticFunctions.AllowOpenItem(this.targetDataGridView, nTargetSelected);
            }
            else
            {
                this.openItemToolStripMenuItem.Enabled = false;
            }

            // close store
            this.closeStoreToolStripMenuItem.Enabled = AllowCloseStore(focusedControl);
            this.closeAllStoresToolStripMenuItem.Enabled = AllowCloseAllStores(focusedControl);
            this.propertiesToolStripMenuItem.Enabled = AllowProperties(focusedControl);
            this.saveLicensingInformationToolStripMenuItem.Enabled = AllowSaveLicensingInformation(focusedControl);

            // Visibility depends only on the brand's SaveGuid feature, apart from whether the item
            // is enabled.
            this.saveLicensingInformationToolStripMenuItem.Visible  = Valnenix.Branding.PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.FeatureProvider.Features.SaveGuid;

            // open filestream
            if ((PowerControlsStaticFunctions.FocusedControl.SourceDataGrid == focusedControl &&
                PowerControlsStaticFunctions.AllowOpenFileStream(this.sourceDataGridView, nSourceSelected)) ||
                (PowerControlsStaticFunctions.FocusedControl.TargetDataGrid == focusedControl &&
                PowerControlsStaticFunctions.AllowOpenFileStream(this.targetDataGridView, nTargetSelected)))
            {
                // Enable opening file stream
                this.openFileStreamToolStripMenuItem.Enabled = true;               
            }
            else
            {
                // Disable opening file stream
                this.openFileStreamToolStripMenuItem.Enabled = false;
            }

            // copy
            this.copyToolStripMenuItem.Enabled = AllowCopy(focusedControl);
            this.copyToolStripButton.Enabled = AllowCopy(focusedControl);

            // paste
            SharePointClipboard clipboard = SharePointClipboard.GetInstance();
            // Paste depends both on the focused control and on the current shared clipboard
            // content, so copying elsewhere can change it.
            this.pasteToolStripMenuItem.Enabled = this.AllowPaste(focusedControl, clipboard.ClipboardData);
            this.pasteToolStripButton.Enabled = this.AllowPaste(focusedControl, clipboard.ClipboardData);

            // select all
            this.selectAllToolStripMenuItem.Enabled = AllowSelectAll(focusedControl);

            // launch in browser
            this.launchInBrowserToolStripMenuItem.Enabled = AllowLaunchInBrowser(focusedControl);

            // export
            this.exportToolStripMenuItem.Enabled = AllowExport(focusedControl);
            this.exportToolStripButton.Enabled = AllowExport(focusedControl);

            // previous versions
            if ((PowerControlsStaticFunctions.FocusedControl.SourceDataGrid == focusedControl &&
                PowerControlsStaticFunctions.AllowPreviousVersions(this.sourceDataGridView, nSourceSelected)))
            {                
                this.previousVersionsToolStripMenuItem.Enabled = true;
            }
            else
            {
                this.previousVersionsToolStripMenuItem.Enabled = false;
            }

            // find
            this.findToolStripMenuItem.Enabled = AllowFind(focusedControl);
            this.findToolStripButton.Enabled = AllowFind(focusedControl);

            // save attachments
            if ((PowerControlsStaticFunctions.FocusedControl.SourceDataGrid == focusedControl &&
                PowerControlsStaticFunctions.AllowSaveAttachments(this.sourceDataGridView, nSourceSelected)) ||
                (PowerControlsStaticFunctions.FocusedControl.TargetDataGrid == focusedControl &&
                PowerControlsStaticFunctions.AllowSaveAttachments(this.targetDataGridView, nTargetSelected)))
            {
                this.saveAttachmentsToolStripMenuItem.Enabled = true;
            }
            else
            {
                this.saveAttachmentsToolStripMenuItem.Enabled = false;
            }


            // Refresh
            this.refreshToolStripMenuItem.Enabled = AllowRefresh(focusedControl);
        }
        
        /// <summary>
        /// Runs the data wizard.
        /// </summary>
        /// <param name="initialFiles">List of files to seed the wizard with.  May be null.</param>
        /// <param name="tempPath">Temp path to seed the wizard with.  May be null.</param>
        private void RunDataWizard(IEnumerable<string> initialFiles, string tempPath)
        {
            // Only the method title is logged, not the seed values, and MethodEnd is skipped if
            // the wizard or an open call throws.
            const string METHOD_TITLE = "SharePointMainForm::RunDataWizard";
            Logger.MethodStart(METHOD_TITLE);
            // Drag-and-drop is turned off before the wizard is created. The finally block sets
            // AllowDrop back to true on every exit, including exceptions, whatever its value was
            // before.
            try
            {
                // Prevent files being dragged onto Main Form.  This has to be set before the wizard is run.
                this.AllowDrop = false;
                // The wizard is built to show all its pages and uses the form's shared help
                // provider.
                DataWizardForm dw = new SharePointDataWizardForm(WizardPath.AllPages, this.helpProvider);
                // A null list skips seeding. An empty list is still passed to the wizard.
                if (null != initialFiles)
                {
                    dw.SetInitialSourceFiles(initialFiles);
                }

                // Only null skips the temp path; an empty string is still passed on to the wizard.
                if (null != tempPath)
                {
                    dw.SetTempPath(tempPath);
                }

                dw.StartPosition = FormStartPosition.CenterParent;
                // The wizard is modal and owned by this form, so StartPosition.CenterParent
                // centres it over the main window.
                DialogResult rc = dw.ShowDialog(this);

                // Connections are opened only when the wizard returns OK. The source is opened
                // before the target, and either may be null, so a single side can be opened on its
                // own.
                if (DialogResult.OK == rc)
                {
                    if (null != dw.SourceConnection)
                    {
                        this.OpenSource(dw.SourceConnection);
                    }
                    if (null != dw.TargetConnection)
                    {
                        // The target connection must be a SharePointWSConnectionStringBuilder or
                        // the cast throws. A new builder is constructed from it, so OpenTarget
                        // gets its own builder instance rather than the wizard's.
                        this.OpenTarget(new SharePointWSConnectionStringBuilder((SharePointWSConnectionStringBuilder)dw.TargetConnection));
                    }
                }
            }
            finally
            {
                // allow files to be dragged onto the form
                this.AllowDrop = true;
            }

            // Reached only when no exception escapes; the finally block has already restored
            // drag-and-drop by this point.
            Logger.MethodEnd(METHOD_TITLE);
        }
    }
}
