using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Valnenix.PowerControls.Sql.Properties;
using Valnenix.PowerControls.Sql.ProcessManager;
using Valnenix.PowerControls.Types.SQL;
using Valnenix.Controls;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.PowerControls.Controls;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.Types;
using Valnenix.Data.Sql;
using Valnenix.Logging;
using FormPreference = Valnenix.PowerControls.Sql.Enumerations.FormPreference;
using Valnenix.PowerControls.IocTools;
using DependencyInjection = Valnenix.PowerControls.IocTools.DependencyInjection;


using Unity;

namespace Valnenix.PowerControls.Sql
{
    public partial class SqlMainForm : Form
    {
        #region Member Variables

        private SqlProcessManager ProcessManager
        {
            get
            {
                // Every access goes to the shared process manager singleton; this form holds no
                // instance of its own.
                return SqlProcessManager.GetInstance();
            }
        }
        
        private PowerControlsRootNode rootSources = null;
        private PowerControlsRootNode rootTargets = null;
        private List<string> sourceFiles = null;
        private string sourceFolder = string.Empty;
        private string tempPath = string.Empty;
        private bool autoOpenSource = false;
        private ITreeControlsFactory treeControlsFactory;
        private IHelpProvider helpProvider = null;
        private ICellFormatProvider _cellFormatProvider = null;
        private ILicensingService _licensingService = null;
        private readonly IConnectionKeyGenerator _connectionKeyGenerator;
        private readonly IInstanceKeyGenerator _instanceKeyGenerator;
        private ILog _logger = null;
        private StatusStripGridComponents _sourceStatusStripGridComponents = null;
        private StatusStripGridComponents _targetStatusStripGridComponents = null;
        #endregion Member Variables

        #region Designer Fields
        private System.ComponentModel.IContainer components;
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
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem findToolStripMenuItem;
        private ToolStripMenuItem contentsToolStripMenuItem;
        private ToolStripMenuItem ValnenixOnTheWebToolStripMenuItem;
        private ToolStripMenuItem ValnenixHomePageToolStripMenuItem;
        private ToolStripMenuItem valnenixPowerControlsToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripButton companyWebPageToolStripButton;
        private ImageList treeViewImageList;
        private ValnenixDataGridView sourceDataGridView;
        private ValnenixDataGridView targetDataGridView;
        private StatusStrip sourceDataGridStatusStrip;
        private ToolStripStatusLabel itemsSourceStatusLabel;
        private ToolStripProgressBar loadingSourceProgressBar;
        private ImageList dataGridViewImageList;
        private ContextMenuStrip sourceDataGridContextMenuStrip;
        private ToolStripMenuItem sourceDataGridCopyMenuItem;
        private ToolStripMenuItem sourceDataGridSelectAllMenuItem;
        private ToolStripMenuItem sourceDataGridExportMenuItem;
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
        private ToolStripContainer toolStripContainer2;
        private StatusStrip targetDataGridStatusStrip;
        private ToolStripStatusLabel itemsTargetStatusLabel;
        private ToolStripProgressBar loadingTargetProgressBar;
        private ToolStripStatusLabel mainFormToolStripStatusLabel;
        private ToolStripMenuItem selectAllToolStripMenuItem;
        private ToolStripMenuItem closeAllStoresToolStripMenuItem;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        private ToolStripMenuItem sourceSiteNodeCopyMenuItem;
        private ToolStripMenuItem sourcesNodeSaveLicensingInformationMenuItem;
        private SaveFileDialog saveFileDialog1;
        private ToolStripMenuItem sourceNodeExportMenuItem;
        private ToolStripMenuItem sourceSiteNodeExportMenuItem;
        private ToolStripMenuItem sourceListFolderNodeExportMenuItem;
        private ContextMenuStrip targetSqlObjectContextMenuStrip;
        private ToolStripMenuItem targetSqlObjectPasteMenuItem;
        private ContextMenuStrip targetSqlStoreContextMenuStrip;
        private ToolStripMenuItem targetSqlStorePasteMenuItem;
        private ToolStripMenuItem targetSqlStoreCloseStoreMenuItem;
        private ToolStripSeparator toolStripSeparator7;
        private ContextMenuStrip targetDataGridContextMenuStrip;
        private ContextMenuStrip targetSqlDatabaseInstanceContextMenuStrip;
        private ToolStripMenuItem targetCloseAllServerStores;
        private ToolStripMenuItem targetsNodeRefreshMenuItem;
        private ToolStripMenuItem targetSqlObjectRefreshMenuItem;
        private ToolStripMenuItem targetSqlStoreRefreshMenuItem;
        private ToolStripMenuItem targetSqlDatabaseInstanceRefreshMenuStrip;
        private ToolStripStatusLabel sourceLimitStatusImage;
        private ToolStripStatusLabel sourceLimitStatusLabel;
        private ToolStripStatusLabel targetLimitStatusImage;
        private ToolStripStatusLabel targetLimitStatusLabel;
        #endregion Designer Fields

        #region Constructors
        public SqlMainForm(List<string> sourceFiles, string sourceFolder, string tempPath, bool autoOpenSource, ITreeControlsFactory treeControlsFactory, ICellFormatProvider cellFormatProvider, ILicensingService licensingService, IHelpProvider helpProvider, ILog logger)
        {
            this.InitializeComponent();    

            this.sourceFiles = sourceFiles;
            this.sourceFolder = sourceFolder;
            this.autoOpenSource = autoOpenSource;
            this.tempPath = tempPath;
            this.treeControlsFactory = treeControlsFactory;
            this.helpProvider = helpProvider;
            _cellFormatProvider = cellFormatProvider;
            _licensingService = licensingService;

            this.Text = StringExpander.ExpandTokenisedString(Valnenix.PowerControls.Sql.Properties.Resources.STR_APP_TITLE) + " " + StringExpander.ExpandTokenisedString(Valnenix.PowerControls.Sql.Properties.Resources.STR_APP_DISTINGUISHER);            
            this.Icon = Valnenix.PowerControls.Types.General.ApplicationInformer.GetApplicationIcon();

            // Hide the web menu item and the company web page button.
            ValnenixOnTheWebToolStripMenuItem.Visible = false;
            companyWebPageToolStripButton.Visible = false;

            // The security setup gets the directory of the executable with a trailing backslash
            // appended.
            SqlClmSecurity.Initialize(new SqlClientIdProvider(Valnenix.Logging.LogManager.GetLogger(typeof(SqlClientIdProvider))), this, Path.GetDirectoryName(Application.ExecutablePath) + "\\", DependencyInjection.Container.Instance.Resolve<IMessageBoxProvider>());

            _connectionKeyGenerator = DependencyInjection.Container.Instance.Resolve<IConnectionKeyGenerator>();
            _instanceKeyGenerator = DependencyInjection.Container.Instance.Resolve<IInstanceKeyGenerator>();
            _logger = logger;

            // Setup components of status strip, each source or or target
            _sourceStatusStripGridComponents = new StatusStripGridComponents(sourceDataGridView, itemsSourceStatusLabel, sourceLimitStatusImage, sourceLimitStatusLabel);
            // One component set per grid, so limit indicators can be hidden separately for the
            // source and target sides.
            _targetStatusStripGridComponents = new StatusStripGridComponents(targetDataGridView, itemsTargetStatusLabel, targetLimitStatusImage, targetLimitStatusLabel);
        }
        #endregion Constructors

        #region Helpers

        /// <summary>
        /// Any non-null tree that is not the source tree counts as a target. A null tree gives
        /// None.
        /// </summary>
        private FocusedControlType GetFocusedControlType(ValnenixTreeView tv)
        {
            FocusedControlType retVal = FocusedControlType.None;
            if (tv != null)
            {
                if (tv.Equals(this.sourceTreeView))
                {
                    retVal = FocusedControlType.SourceTree;
                }
                else
                {
                    retVal = FocusedControlType.TargetTree;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Loads items into a data grid.
        /// </summary>
        /// <param name="source">
        /// True if the items should be loaded into the source GridView.
        /// False if the items are to be loaded into the target GridView.
        /// </param>
        /// <param name="listProvider">
        /// The list provider that supplies the items to load.
        /// </param>
        private void LoadItemsIntoDataGrid(bool source, IListProvider listProvider)
        {
            ValnenixDataGridView dataGridView = this.sourceDataGridView;
            ToolStripProgressBar progressBar = this.loadingSourceProgressBar;
            ToolStripStatusLabel statusLabel = this.itemsSourceStatusLabel;
            if (!source)
            {
                dataGridView = this.targetDataGridView;
                progressBar = this.loadingTargetProgressBar;
                statusLabel = this.itemsTargetStatusLabel;
            }

            // Limit indicators are hidden on every call, even when listProvider is null and
            // nothing is loaded.
            HideAllLimitationControls(source);

            if (listProvider != null)
            {
                progressBar.MarqueeAnimationSpeed = 50;
                progressBar.Visible = true;
                // Loading is asynchronous, so the label shows the loading text right after the
                // call starts, not after it finishes. The progress bar is shown here and is not
                // hidden in this method.
                dataGridView.LoadItemsAsync(listProvider, _cellFormatProvider);
                statusLabel.Text = StringExpander.ExpandTokenisedString(Valnenix.PowerControls.Sql.Properties.Resources.STR_DATAGRID_ITEMS_LOADING);                
            }
        }

        private void HideAllLimitationControls(bool source)
        {
            var components = source ? _sourceStatusStripGridComponents : _targetStatusStripGridComponents;            
            // Label and image are hidden together by one chained assignment.
            components.LimitLabel.Visible = components.LimitImage.Visible = false;        
        }

        /// <summary>
        /// The tree argument must not be null. Any tree other than the source tree is treated as
        /// the target tree. Index is used only for target instance nodes.
        /// </summary>
        private ValnenixTreeNode AddInstanceNodeToTree(ValnenixTreeView tv, string instanceName, string instanceKey, int? index)
        {
            ValnenixTreeNode rootNode = null;
            // If the source tree transfer the properties to the source tree
            if (tv.Equals(this.sourceTreeView))
            {
                InitilizeRootSources();

                // Now create the node for the source tree.
                rootNode = CreateNodeForSourceDatabase(instanceName, instanceKey);
            }
            // If the target tree transfer the properties to the target tree
            else
            {
                InitilizeRootTargets();

                // Create the node for the target tree.
                rootNode = GetSqlInstanceNode(instanceName, instanceKey, index);
            }
            return rootNode;
        }

        private void AddStoreToTree(ValnenixTreeNode node, IPowerControlsObject dataStore, bool expandNewNode)
        {
            var newNode = this.treeControlsFactory.CreateTreeNode(dataStore, "");            
            try
            {
                // The node is added before either expand, so it sits in the tree when expansion
                // runs. If either expand throws, the catch removes the node again and rethrows, so
                // a failed store never stays in the tree.
                node.AddNode(newNode);
                
                // This comes first, so that "master" is expanded below
                node.Expand();
                if (expandNewNode)
                {
                    // Now expand the new node.
                    newNode.Expand();
                }
            }
            catch
            {
                // There was an error expanding the tree node
                if (node.Nodes.Contains(newNode))
                {
                    // If it was unable to expand it, just remove that node from the tree.
                    node.RemoveNode(newNode);
                }
                // The original exception is rethrown unchanged to the caller after the cleanup.
                throw;
            }
            
        }

        private PowerControlsTreeNode GetSqlInstanceNode(string serverName, string instanceKey, int? index)
        {
            // Instance nodes in the target tree are unique by server name. A second request for
            // the same name returns the existing node and ignores instanceKey and index.
            if (!rootTargets.Nodes.ContainsKey(serverName))
            {
                return CreateNodeForSqlInstance(serverName, instanceKey, index);
            }
            // The result is null if the node stored under that name is not a
            // PowerControlsTreeNode.
            return rootTargets.Nodes[serverName] as PowerControlsTreeNode;
        }

        private PowerControlsTreeNode CreateNodeForSqlInstance(string serverName, string instanceKey, int? index)
        {
            PowerControlsTreeNode retVal = this.treeControlsFactory.CreateInstanceTreeNode(serverName, instanceKey, serverName);

            // An index equal to or past the current count appends instead of inserting, so an
            // out-of-range index never throws. A null index always appends.
            if (index != null && index.Value < this.rootTargets.Nodes.Count)
            {
                this.rootTargets.InsertNode(index.Value, retVal);
            }
            else
            {
                this.rootTargets.AddNode(retVal);
            }

            this.rootTargets.Expand();
            return retVal;
        }

        /// <summary>
        /// Initializes the root targets tree nodes.
        /// 
        /// </summary>
        private void InitilizeRootTargets()
        {
            // Don't bother doing anything if the root node is not null
            if (this.targetTreeView.Nodes.Count > 0)
            {
                return;
            }

            // Creates a node at the root level in the tree to cotain all of the
            // targets. The text on this node is read from the resource file. Zero
            // specifies that this node will be placed in the TreeView as the top items.
            this.rootTargets = this.treeControlsFactory.CreateRootNode(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.Sql.Properties.Resources.STR_TARGETS_ROOT_NODE), 0);

            // Add the new node to the treeView targetTreeView
            this.targetTreeView.Nodes.Add(this.rootTargets);
        }

        /// <summary>
        /// Initializes the root sources tree nodes.
        /// </summary>
        private void InitilizeRootSources()
        {
            // Don't bother doing anything if the root node is not null
            if (this.sourceTreeView.Nodes.Count > 0)
            {
                return;
            }

            // Creates a node at the root level in the tree to cotain all of the
            // sources. The text on this node is read from the resource file. Zero
            // specifies that this node will be placed in the TreeView as the top items.

            this.rootSources = this.treeControlsFactory.CreateRootNode(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.Sql.Properties.Resources.STR_SOURCES_ROOT_NODE), 0);

            // The prefix is set only on the sources root; the targets root gets none.
            this.rootSources.NodePrefix = StringExpander.ExpandTokenisedString(Valnenix.PowerControls.Sql.Properties.Resources.STR_SOURCE_NODE_PREFIX);

            // Add the node to the sourceTreeView.
            this.sourceTreeView.Nodes.Add(this.rootSources);
        }

        /// <summary>
        /// Creates a node in the source tree for a Sql server.
        /// </summary>
        /// <param name="instanceName">The path of the source database.</param>
        /// <param name="key">Key for the SOL DB Server</param>
        /// <returns>Returns the TreeNode that was created.</returns>
        private PowerControlsTreeNode CreateNodeForSourceDatabase(string instanceName, string key)
        {
            // The source node's text is only the file name part of the path. The full path is kept
            // as the third argument to CreateInstanceTreeNode. For example, a path ending in
            // "\db.bak" shows as "db.bak".
            string serverName = GetNameFileFromPath(instanceName);

            // Create a treeview node with the specified title in the function parameter
            PowerControlsTreeNode newNode = this.treeControlsFactory.CreateInstanceTreeNode(serverName, key, instanceName);

            // Add the new node to the object rootSources
            this.rootSources.AddNode(newNode);

            // Expand the root node
            this.rootSources.Expand();

            return newNode;
        }

        /// <summary>
        /// Given a path to a disk file, will return the name of the file
        /// </summary>
        /// <param name="path">The path to get file name from.</param>
        /// <returns>the file name.</returns>
        private string GetNameFileFromPath(string path)
        {
            var fileName = Path.GetFileName(path);
            return fileName;
        }

        /// <summary>
        /// Will make the treecontrol expand and show a child site with a specific URL.
        /// </summary>
        /// <param name="url">The url to be used for the expansion of the child site.</param>
        private void ExpandChildSite(string url)
        {
            // Only direct children of the first root node in the target tree are examined. The
            // method throws if the target tree has no nodes.
            foreach (PowerControlsTreeNode node in this.targetTreeView.Nodes[0].Nodes)
            {
                // Node text is expected to hold " - " followed by the site address; the part after
                // the separator is compared with url. If the separator is missing, IndexOf gives
                // -1, so the substring starts at 2 and compares from the third character onward.
                // Text shorter than two characters makes Substring throw.
                if ( url.Contains(node.Text.Substring(node.Text.IndexOf(" - ") + 3, node.Text.Length - (node.Text.IndexOf(" - ") + 3))) )
                {
                    // An exact match selects and focuses the node. A url that only contains the
                    // node's address is a deeper child site, so only the node's first child is
                    // expanded and the walk goes on with the next sibling.
                    if( String.Compare(url,node.Text.Substring(node.Text.IndexOf(" - ") + 3, node.Text.Length - (node.Text.IndexOf(" - ") + 3))) == 0 )
                    {
                        this.targetTreeView.SelectedNode = node;
                        this.targetTreeView.Focus();
                    }                        
                    else if(node.Nodes.Count > 0)
                    {
                        node.Nodes[0].Expand();
                    }
                }
            }
        }

        /// <summary>
        /// Closes the store associated with a specific node in a tree view control.
        /// </summary>
        /// <param name="tv">Tree view tree node belogns to.</param>
        /// <param name="node">The service node.</param>
        /// <param name="removeRootNode">True to remove the root node if the removal of this
        /// node causes the root node to have no child nodes.</param>
        private void CloseStore(ValnenixTreeView tv, PowerControlsTreeNode node, bool removeRootNode)
        {
            if (tv != null && node != null)
            {
                IPowerControlsDataStore store = node.PcObject as IPowerControlsDataStore;
                if (store != null)
                {
                    // The clipboard is cleared first so that a paste never points at a store that
                    // is about to close. Only clipboard data whose key equals the store key is
                    // cleared; other clipboard contents stay.
                    ClearClipboard(store);

                    PowerControlsTreeNode parentNode = null;
                    bool isSource = (tv == this.sourceTreeView);

                    // Get the parent node.
                    if (isSource)
                    {
                        parentNode = node.Parent as PowerControlsTreeNode;
                    }
                    else
                    {
                        // A target store's parent is found again by its full display name, not
                        // through node.Parent. If no instance node has that name yet, this call
                        // creates and adds a new one at the end and returns it.
                        parentNode = GetSqlInstanceNode(store.FullDisplayName, null, null);
                    }

                    // Close the SQL store.
                    this.ProcessManager.CloseStore(store.Key);

                    // Objects held by child nodes are disposed before the node leaves the tree,
                    // while its Nodes collection can still be walked. The closed store's own
                    // object is not disposed here.
                    DisposeChildTreeNodes(node);

                    // Remove the node from the parent node. 
                    parentNode.RemoveNode(node);

                    // The only time this would be true is if it was being called from the
                    // CloseAllStores menu item.
                    if (removeRootNode)
                    {
                        // If there are no nodes left in the store, then remove the node
                        RemoveRootNode(tv, parentNode, isSource);
                    }
                }

                // Update the menu items.
                UpdateMenusAndToolbars(GetFocusedControl());
            }
        }

        private void RemoveRootNode(ValnenixTreeNode rootNode)
        {
            if (rootNode == null)
            {
                return;
            }

            // The cast assumes the node is attached to a ValnenixTreeView. For a detached node
            // TreeView is null, and the later Equals call throws.
            ValnenixTreeView tv = (ValnenixTreeView)rootNode.TreeView;
            bool isSource = (tv.Equals(this.sourceTreeView));
            RemoveRootNode(tv, rootNode, isSource);
        }

        /// <summary>
        /// This walks upward. An empty node is removed; an empty instance also has its
        /// process-manager instance closed. Then the parent is checked the same way, until a
        /// PowerControlsRootNode is reached. At that point the columns are reset instead of
        /// recursing further. A node that still has children stops the walk.
        /// </summary>
        private void RemoveRootNode(ValnenixTreeView tv, ValnenixTreeNode rootNode, bool isSource)
        {
            if (rootNode.Nodes.Count == 0)
            {
                // The parent is read before the node is removed from the tree, because removal
                // detaches it and Parent would return null after that.
                ValnenixTreeNode parentNode = rootNode.Parent as ValnenixTreeNode;
                // The tree view is told about the removal before the node leaves its Nodes
                // collection.
                tv.NodeRemoved(rootNode);

                // Remove the rootNode from its parent node, or from the tv at the top level
                rootNode.Remove();

                // If this was an Instance node close down the instance.
                PowerControlsTreeNode instanceNode = rootNode as PowerControlsTreeNode;
                if ((instanceNode != null) && (instanceNode.PcObject is SqlDatabaseInstance))
                {
                    this.ProcessManager.CloseInstance((instanceNode.PcObject as SqlDatabaseInstance).Key);
                }

                PowerControlsRootNode pcRootNode = rootNode as PowerControlsRootNode;

                // If this is a root node, then get the listprovider and set its columns back
                // to the default.
                if (pcRootNode != null)
                {
                    SetDefaultColumns(pcRootNode, isSource);
                }
                // If the parent node is not null it is an instance
                // Call the method again to check for it's parent
                else if (parentNode != null)
                {
                    RemoveRootNode(tv, parentNode, isSource);
                }
            }
        }

        /// <summary>
        /// Sets the default columns and reloads the items into the data grid.
        /// </summary>
        /// <param name="rootNode">The root node whose columns are reset.</param>
        private void SetDefaultColumns(PowerControlsRootNode rootNode, bool isSource)
        {
            // Set the list provider for the root node back to default properties
            rootNode.ListProvider.SetCurrentColumns(rootNode.ListProvider.GetDefaultColumns());

            // Call the function now so that the columns don't reset, when the
            // user closes the instance and root node.
            LoadItemsIntoDataGrid(isSource, rootNode.ListProvider);
        }

        /// <summary>
        /// Clears the clipboard based on the type of data stored.
        /// </summary>
        /// <param name="store">The store being closed.</param>
        private void ClearClipboard(IPowerControlsDataStore store)
        {
            SqlClipboard clipboard = SqlClipboard.GetInstance();
            if (clipboard.HasData)
            {
                object data = clipboard.ClipboardData;
                bool clearClipboard = false;
                // The clipboard may hold a list of objects or a single object. Any other type is
                // never cleared here.
                if (data is List<IPowerControlsObject>)
                {
                    foreach (IPowerControlsObject pcObject in (List<IPowerControlsObject>)data)
                    {    
                        // One matching key is enough to clear the whole clipboard, even if other
                        // items in the list come from stores that stay open.
                        if (pcObject.Key == store.Key)
                        {
                            clearClipboard = true;
                            break;
                        }
                    }
                }
                else if (data is IPowerControlsObject)
                {
                    clearClipboard = (((IPowerControlsObject)data).Key == store.Key);
                }

                if (clearClipboard)
                {
                    clipboard.Clear();
                }
            }
        }

        /// <summary>
        /// Processes the children of the passed in node and disposes of any IDisposables it finds
        /// </summary>
        /// <param name="node">The node whose children are processed.</param>
        private void DisposeChildTreeNodes(TreeNode node)
        {
            foreach (TreeNode childNode in node.Nodes)
            {
                // Only PowerControlsTreeNode children are descended into. Other node types, and
                // everything below them, are skipped.
                if (childNode is PowerControlsTreeNode)
                {
                    //recursively call all the child nodes of this tree
                    DisposeChildTreeNodes(childNode);

                    //This tree node has child PowerControlsTreeNodes to process. Now get any IDisposable objects off the object and dispose of it.
                    PowerControlsTreeNode pcObjectNode = childNode as PowerControlsTreeNode;
                    if (pcObjectNode.PcObject is IDisposable)
                    {
                        ((IDisposable)pcObjectNode.PcObject).Dispose();
                    }
                }
            }
        }

        private void SetWindowInformation(FormPreference formPreference, Point location, Size windowSize, FormWindowState state)
        {
            SqlStaticFunctions.SetWindowInformation(formPreference, location, windowSize, state);
        }

        private void GetWindowInformation(FormPreference formPreference, out Point location, out Size windowSize, out FormWindowState state)
        {
            SqlStaticFunctions.GetWindowInformation(this, formPreference, out location, out windowSize, out state);
        }
        #endregion Helpers
    }
}
