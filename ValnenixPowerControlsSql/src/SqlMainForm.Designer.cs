using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using Valnenix.Controls;
using Valnenix.Data;
using Valnenix.Utilities;
using Valnenix.Utilities.Logging;

using Resources  = Valnenix.PowerControls.Sql.Properties.Resources;
using Settings = Valnenix.PowerControls.Sql.Properties.Settings;

namespace Valnenix.PowerControls.Sql
{
    public partial class SqlMainForm : Form
    {
        /// <summary>
        /// Builds the control tree with layout suspended, so resource values from ApplyResources
        /// and the per-panel settings take effect in one pass. Handlers are wired here, and both
        /// grids run in virtual mode, so their rows must be supplied on demand.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SqlMainForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.mainFormStatusStrip = new System.Windows.Forms.StatusStrip();
            this.mainFormToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.sourceTargetSplitContainer = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.sourceTitleBar = new TitleBar();
            this.SourceSplitContainer = new System.Windows.Forms.SplitContainer();
            this.sourceTreeView = new ValnenixTreeView();
            this.treeViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.sourceDataGridToolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.sourceDataGridStatusStrip = new System.Windows.Forms.StatusStrip();
            this.itemsSourceStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.loadingSourceProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.sourceLimitStatusImage = new System.Windows.Forms.ToolStripStatusLabel();
            this.sourceLimitStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.sourceDataGridView = new ValnenixDataGridView();
            this.dataGridViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.targetTitleBar = new TitleBar();
            this.TargetSplitContainer = new System.Windows.Forms.SplitContainer();
            this.targetTreeView = new ValnenixTreeView();
            this.toolStripContainer2 = new System.Windows.Forms.ToolStripContainer();
            this.targetDataGridStatusStrip = new System.Windows.Forms.StatusStrip();
            this.itemsTargetStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.loadingTargetProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.targetLimitStatusImage = new System.Windows.Forms.ToolStripStatusLabel();
            this.targetLimitStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.targetDataGridView = new ValnenixDataGridView();
            this.mainFormMenuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openSourceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openTargetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeStoreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeAllStoresToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.useWizardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.preferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolbarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ValnenixOnTheWebToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ValnenixHomePageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.valnenixPowerControlsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.findToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mainFormToolStrip = new System.Windows.Forms.ToolStrip();
            this.openSourceToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.openTargetToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.copyToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.pasteToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.exportToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.findToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.helpToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.companyWebPageToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.sourceDataGridContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sourceDataGridCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceDataGridSelectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceDataGridExportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourcesNodeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sourcesNodeFindMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourcesNodeSaveLicensingInformationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourcesNodeCloseAllStoresMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.targetsNodeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.targetsNodeRefreshMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.targetsNodeCloseAllStoresMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceNodeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sourceNodeFindMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceNodeExportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceNodePropertiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceNodeCloseStoreMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceSiteNodeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sourceSiteNodeCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceSiteNodeFindMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceSiteNodeExportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceListFolderNodeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sourceListFolderNodeCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceListFolderNodeFindMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceListFolderNodeExportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.targetSqlObjectContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.targetSqlObjectPasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.targetSqlObjectRefreshMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.targetSqlStoreContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.targetSqlStorePasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.targetSqlStoreRefreshMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.targetSqlStoreCloseStoreMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.targetDataGridContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.targetSqlDatabaseInstanceContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.targetSqlDatabaseInstanceRefreshMenuStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.targetCloseAllServerStores = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripContainer1.BottomToolStripPanel.SuspendLayout();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.mainFormStatusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sourceTargetSplitContainer)).BeginInit();
            this.sourceTargetSplitContainer.Panel1.SuspendLayout();
            this.sourceTargetSplitContainer.Panel2.SuspendLayout();
            this.sourceTargetSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SourceSplitContainer)).BeginInit();
            this.SourceSplitContainer.Panel1.SuspendLayout();
            this.SourceSplitContainer.Panel2.SuspendLayout();
            this.SourceSplitContainer.SuspendLayout();
            this.sourceDataGridToolStripContainer.BottomToolStripPanel.SuspendLayout();
            this.sourceDataGridToolStripContainer.ContentPanel.SuspendLayout();
            this.sourceDataGridToolStripContainer.SuspendLayout();
            this.sourceDataGridStatusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sourceDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TargetSplitContainer)).BeginInit();
            this.TargetSplitContainer.Panel1.SuspendLayout();
            this.TargetSplitContainer.Panel2.SuspendLayout();
            this.TargetSplitContainer.SuspendLayout();
            this.toolStripContainer2.BottomToolStripPanel.SuspendLayout();
            this.toolStripContainer2.ContentPanel.SuspendLayout();
            this.toolStripContainer2.SuspendLayout();
            this.targetDataGridStatusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.targetDataGridView)).BeginInit();
            this.mainFormMenuStrip.SuspendLayout();
            this.mainFormToolStrip.SuspendLayout();
            this.sourceDataGridContextMenuStrip.SuspendLayout();
            this.sourcesNodeContextMenuStrip.SuspendLayout();
            this.targetsNodeContextMenuStrip.SuspendLayout();
            this.sourceNodeContextMenuStrip.SuspendLayout();
            this.sourceSiteNodeContextMenuStrip.SuspendLayout();
            this.sourceListFolderNodeContextMenuStrip.SuspendLayout();
            this.targetSqlObjectContextMenuStrip.SuspendLayout();
            this.targetSqlStoreContextMenuStrip.SuspendLayout();
            this.targetDataGridContextMenuStrip.SuspendLayout();
            this.targetSqlDatabaseInstanceContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.BottomToolStripPanel
            // 
            this.toolStripContainer1.BottomToolStripPanel.Controls.Add(this.mainFormStatusStrip);
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.sourceTargetSplitContainer);
            resources.ApplyResources(this.toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
            resources.ApplyResources(this.toolStripContainer1, "toolStripContainer1");
            this.toolStripContainer1.Name = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.mainFormMenuStrip);
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.mainFormToolStrip);
            // 
            // mainFormStatusStrip
            // 
            resources.ApplyResources(this.mainFormStatusStrip, "mainFormStatusStrip");
            this.mainFormStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mainFormToolStripStatusLabel});
            this.mainFormStatusStrip.Name = "mainFormStatusStrip";
            this.mainFormStatusStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            // 
            // mainFormToolStripStatusLabel
            // 
            this.mainFormToolStripStatusLabel.Name = "mainFormToolStripStatusLabel";
            resources.ApplyResources(this.mainFormToolStripStatusLabel, "mainFormToolStripStatusLabel");
            // 
            // sourceTargetSplitContainer
            // 
            resources.ApplyResources(this.sourceTargetSplitContainer, "sourceTargetSplitContainer");
            this.sourceTargetSplitContainer.Name = "sourceTargetSplitContainer";
            // 
            // sourceTargetSplitContainer.Panel1
            // 
            this.sourceTargetSplitContainer.Panel1.Controls.Add(this.splitContainer1);
            // 
            // sourceTargetSplitContainer.Panel2
            // 
            this.sourceTargetSplitContainer.Panel2.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.sourceTitleBar);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.SourceSplitContainer);
            // 
            // sourceTitleBar
            // 
            this.sourceTitleBar.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.sourceTitleBar, "sourceTitleBar");
            this.sourceTitleBar.Name = "sourceTitleBar";
            this.sourceTitleBar.Prefix = "Source: ";
            // 
            // SourceSplitContainer
            // 
            resources.ApplyResources(this.SourceSplitContainer, "SourceSplitContainer");
            this.SourceSplitContainer.Name = "SourceSplitContainer";
            // 
            // SourceSplitContainer.Panel1
            // 
            this.SourceSplitContainer.Panel1.Controls.Add(this.sourceTreeView);
            // 
            // SourceSplitContainer.Panel2
            // 
            this.SourceSplitContainer.Panel2.Controls.Add(this.sourceDataGridToolStripContainer);
            this.SourceSplitContainer.Enter += new System.EventHandler(this.SourceSplitContainer_Enter);
            this.SourceSplitContainer.Leave += new System.EventHandler(this.SourceSplitContainer_Leave);
            // 
            // sourceTreeView
            // 
            this.sourceTreeView.AllowDoubleClickEvent = true;
            this.sourceTreeView.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.sourceTreeView, "sourceTreeView");
            this.sourceTreeView.DragSource = true;
            this.sourceTreeView.HideSelection = false;
            this.sourceTreeView.ImageList = this.treeViewImageList;
            this.sourceTreeView.Name = "sourceTreeView";
            this.sourceTreeView.ContextMenuNeeded += new System.EventHandler<TreeViewContextMenuNeededEventArgs>(this.sourceTreeView_ContextMenuNeeded);
            this.sourceTreeView.ContextItemClicked += new System.EventHandler<TreeViewContextItemClickedEventArgs>(this.sourceTreeView_ContextItemClicked);
            this.sourceTreeView.ExceptionOccurred += new System.EventHandler<ExceptionOccurredEventArgs>(this.TreeView_ExceptionOccurred);
            this.sourceTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.sourceTreeView_AfterSelect);
            this.sourceTreeView.Enter += new System.EventHandler(this.sourceTreeView_Enter);
            this.sourceTreeView.Leave += new System.EventHandler(this.ActiveControl_Leave);
            // 
            // treeViewImageList
            // 
            this.treeViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeViewImageList.ImageStream")));
            this.treeViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.treeViewImageList.Images.SetKeyName(0, "ico_sourcesroottreenode.png");
            this.treeViewImageList.Images.SetKeyName(1, "dbName.ico");
            this.treeViewImageList.Images.SetKeyName(2, "Table_748.ico");
            this.treeViewImageList.Images.SetKeyName(3, "Folder.ico");
            this.treeViewImageList.Images.SetKeyName(4, "DbServer.png");
            // 
            // sourceDataGridToolStripContainer
            // 
            // 
            // sourceDataGridToolStripContainer.BottomToolStripPanel
            // 
            this.sourceDataGridToolStripContainer.BottomToolStripPanel.Controls.Add(this.sourceDataGridStatusStrip);
            // 
            // sourceDataGridToolStripContainer.ContentPanel
            // 
            this.sourceDataGridToolStripContainer.ContentPanel.Controls.Add(this.sourceDataGridView);
            resources.ApplyResources(this.sourceDataGridToolStripContainer.ContentPanel, "sourceDataGridToolStripContainer.ContentPanel");
            resources.ApplyResources(this.sourceDataGridToolStripContainer, "sourceDataGridToolStripContainer");
            this.sourceDataGridToolStripContainer.Name = "sourceDataGridToolStripContainer";
            // 
            // sourceDataGridStatusStrip
            // 
            resources.ApplyResources(this.sourceDataGridStatusStrip, "sourceDataGridStatusStrip");
            this.sourceDataGridStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itemsSourceStatusLabel,
            this.loadingSourceProgressBar,
            this.sourceLimitStatusImage,
            this.sourceLimitStatusLabel});
            this.sourceDataGridStatusStrip.Name = "sourceDataGridStatusStrip";
            this.sourceDataGridStatusStrip.SizingGrip = false;
            // 
            // itemsSourceStatusLabel
            // 
            this.itemsSourceStatusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.itemsSourceStatusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.itemsSourceStatusLabel.Name = "itemsSourceStatusLabel";
            this.itemsSourceStatusLabel.Padding = new System.Windows.Forms.Padding(0, 0, 7, 0);
            resources.ApplyResources(this.itemsSourceStatusLabel, "itemsSourceStatusLabel");
            // 
            // loadingSourceProgressBar
            // 
            this.loadingSourceProgressBar.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.loadingSourceProgressBar.MarqueeAnimationSpeed = 0;
            this.loadingSourceProgressBar.Name = "loadingSourceProgressBar";
            resources.ApplyResources(this.loadingSourceProgressBar, "loadingSourceProgressBar");
            this.loadingSourceProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // sourceLimitStatusImage
            // 
            this.sourceLimitStatusImage.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.document_info;
            this.sourceLimitStatusImage.Margin = new System.Windows.Forms.Padding(7, 3, 0, 2);
            this.sourceLimitStatusImage.Name = "sourceLimitStatusImage";
            resources.ApplyResources(this.sourceLimitStatusImage, "sourceLimitStatusImage");
            // 
            // sourceLimitStatusLabel
            // 
            this.sourceLimitStatusLabel.Name = "sourceLimitStatusLabel";
            resources.ApplyResources(this.sourceLimitStatusLabel, "sourceLimitStatusLabel");
            // 
            // sourceDataGridView
            // 
            this.sourceDataGridView.AllowSorting = false;
            this.sourceDataGridView.AllowUserToAddRows = false;
            this.sourceDataGridView.AllowUserToDeleteRows = false;
            this.sourceDataGridView.AllowUserToResizeRows = false;
            this.sourceDataGridView.ArrangeColumnsEnabled = false;
            this.sourceDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.sourceDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.sourceDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.sourceDataGridView.ColumnImageList = this.dataGridViewImageList;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.sourceDataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.sourceDataGridView, "sourceDataGridView");
            this.sourceDataGridView.DragSource = true;
            this.sourceDataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.sourceDataGridView.EnableHeadersVisualStyles = false;
            this.sourceDataGridView.Name = "sourceDataGridView";
            this.sourceDataGridView.ReadOnly = true;
            this.sourceDataGridView.RowHeadersVisible = false;
            this.sourceDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.sourceDataGridView.StandardTab = true;
            this.sourceDataGridView.VirtualMode = true;
            this.sourceDataGridView.ContextMenuNeeded += new System.EventHandler<DataGridContextMenuNeededEventArgs>(this.sourceDataGridView_ContextMenuNeeded);
            this.sourceDataGridView.BeginDrag += new System.EventHandler<System.EventArgs>(this.sourceDataGridView_BeginDrag);
            this.sourceDataGridView.LoadItemsCompleted += new System.EventHandler<DataGridViewLoadItemsCompletedEventArgs>(this.sourceDataGridView_LoadItemsCompleted);
            this.sourceDataGridView.ArrangeColumnsHelpRequested += new System.EventHandler<System.EventArgs>(this.sourceDataGridView_ArrangeColumnsHelpRequested);
            this.sourceDataGridView.SelectionChanged += new System.EventHandler(this.sourceDataGridView_SelectionChanged);
            this.sourceDataGridView.Enter += new System.EventHandler(this.sourceDataGridView_Enter);
            this.sourceDataGridView.Leave += new System.EventHandler(this.ActiveControl_Leave);
            // 
            // dataGridViewImageList
            // 
            this.dataGridViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("dataGridViewImageList.ImageStream")));
            this.dataGridViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.dataGridViewImageList.Images.SetKeyName(0, "IMG_PAPERCLIP.png");
            // 
            // splitContainer2
            // 
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.targetTitleBar);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.TargetSplitContainer);
            // 
            // targetTitleBar
            // 
            this.targetTitleBar.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.targetTitleBar, "targetTitleBar");
            this.targetTitleBar.Name = "targetTitleBar";
            this.targetTitleBar.Prefix = "Target: ";
            // 
            // TargetSplitContainer
            // 
            resources.ApplyResources(this.TargetSplitContainer, "TargetSplitContainer");
            this.TargetSplitContainer.Name = "TargetSplitContainer";
            // 
            // TargetSplitContainer.Panel1
            // 
            this.TargetSplitContainer.Panel1.Controls.Add(this.targetTreeView);
            // 
            // TargetSplitContainer.Panel2
            // 
            this.TargetSplitContainer.Panel2.Controls.Add(this.toolStripContainer2);
            this.TargetSplitContainer.Enter += new System.EventHandler(this.TargetSplitContainer_Enter);
            this.TargetSplitContainer.Leave += new System.EventHandler(this.TargetSplitContainer_Leave);
            // 
            // targetTreeView
            // 
            this.targetTreeView.AllowDoubleClickEvent = true;
            this.targetTreeView.AllowDrop = true;
            resources.ApplyResources(this.targetTreeView, "targetTreeView");
            this.targetTreeView.DragSource = false;
            this.targetTreeView.HideSelection = false;
            this.targetTreeView.ImageList = this.treeViewImageList;
            this.targetTreeView.Name = "targetTreeView";
            this.targetTreeView.ContextMenuNeeded += new System.EventHandler<TreeViewContextMenuNeededEventArgs>(this.targetTreeView_ContextMenuNeeded);
            this.targetTreeView.ContextItemClicked += new System.EventHandler<TreeViewContextItemClickedEventArgs>(this.targetTreeView_ContextItemClicked);
            this.targetTreeView.ItemDragging += new System.EventHandler<ItemDraggingEventArgs>(this.targetTreeView_ItemDragging);
            this.targetTreeView.ItemDropped += new System.EventHandler<ItemDroppedEventArgs>(this.targetTreeView_ItemDropped);
            this.targetTreeView.ExceptionOccurred += new System.EventHandler<ExceptionOccurredEventArgs>(this.TreeView_ExceptionOccurred);
            this.targetTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.targetTreeView_AfterSelect);
            this.targetTreeView.DragLeave += new System.EventHandler(this.targetTreeView_DragLeave);
            this.targetTreeView.Enter += new System.EventHandler(this.targetTreeView_Enter);
            this.targetTreeView.Leave += new System.EventHandler(this.ActiveControl_Leave);
            // 
            // toolStripContainer2
            // 
            // 
            // toolStripContainer2.BottomToolStripPanel
            // 
            this.toolStripContainer2.BottomToolStripPanel.Controls.Add(this.targetDataGridStatusStrip);
            // 
            // toolStripContainer2.ContentPanel
            // 
            this.toolStripContainer2.ContentPanel.Controls.Add(this.targetDataGridView);
            resources.ApplyResources(this.toolStripContainer2.ContentPanel, "toolStripContainer2.ContentPanel");
            resources.ApplyResources(this.toolStripContainer2, "toolStripContainer2");
            this.toolStripContainer2.Name = "toolStripContainer2";
            // 
            // targetDataGridStatusStrip
            // 
            resources.ApplyResources(this.targetDataGridStatusStrip, "targetDataGridStatusStrip");
            this.targetDataGridStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itemsTargetStatusLabel,
            this.loadingTargetProgressBar,
            this.targetLimitStatusImage,
            this.targetLimitStatusLabel});
            this.targetDataGridStatusStrip.Name = "targetDataGridStatusStrip";
            this.targetDataGridStatusStrip.SizingGrip = false;
            // 
            // itemsTargetStatusLabel
            // 
            this.itemsTargetStatusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.itemsTargetStatusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.itemsTargetStatusLabel.Name = "itemsTargetStatusLabel";
            this.itemsTargetStatusLabel.Padding = new System.Windows.Forms.Padding(0, 0, 7, 0);
            resources.ApplyResources(this.itemsTargetStatusLabel, "itemsTargetStatusLabel");
            // 
            // loadingTargetProgressBar
            // 
            this.loadingTargetProgressBar.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.loadingTargetProgressBar.MarqueeAnimationSpeed = 0;
            this.loadingTargetProgressBar.Name = "loadingTargetProgressBar";
            resources.ApplyResources(this.loadingTargetProgressBar, "loadingTargetProgressBar");
            this.loadingTargetProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // targetLimitStatusImage
            // 
            this.targetLimitStatusImage.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.document_info;
            this.targetLimitStatusImage.Margin = new System.Windows.Forms.Padding(7, 3, 0, 2);
            this.targetLimitStatusImage.Name = "targetLimitStatusImage";
            resources.ApplyResources(this.targetLimitStatusImage, "targetLimitStatusImage");
            // 
            // targetLimitStatusLabel
            // 
            this.targetLimitStatusLabel.Name = "targetLimitStatusLabel";
            resources.ApplyResources(this.targetLimitStatusLabel, "targetLimitStatusLabel");
            // 
            // targetDataGridView
            // 
            this.targetDataGridView.AllowSorting = false;
            this.targetDataGridView.AllowUserToAddRows = false;
            this.targetDataGridView.AllowUserToDeleteRows = false;
            this.targetDataGridView.AllowUserToResizeRows = false;
            this.targetDataGridView.ArrangeColumnsEnabled = false;
            this.targetDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.targetDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.targetDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.targetDataGridView.ColumnImageList = this.dataGridViewImageList;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.targetDataGridView.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.targetDataGridView, "targetDataGridView");
            this.targetDataGridView.DragSource = false;
            this.targetDataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.targetDataGridView.EnableHeadersVisualStyles = false;
            this.targetDataGridView.Name = "targetDataGridView";
            this.targetDataGridView.ReadOnly = true;
            this.targetDataGridView.RowHeadersVisible = false;
            this.targetDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.targetDataGridView.StandardTab = true;
            this.targetDataGridView.VirtualMode = true;
            this.targetDataGridView.ContextMenuNeeded += new System.EventHandler<DataGridContextMenuNeededEventArgs>(this.targetDataGridView_ContextMenuNeeded);
            this.targetDataGridView.LoadItemsCompleted += new System.EventHandler<DataGridViewLoadItemsCompletedEventArgs>(this.targetDataGridView_LoadItemsCompleted);
            this.targetDataGridView.ArrangeColumnsHelpRequested += new System.EventHandler<System.EventArgs>(this.targetDataGridView_ArrangeColumnsHelpRequested);
            this.targetDataGridView.SelectionChanged += new System.EventHandler(this.targetDataGridView_SelectionChanged);
            this.targetDataGridView.Enter += new System.EventHandler(this.targetDataGridView_Enter);
            this.targetDataGridView.Leave += new System.EventHandler(this.ActiveControl_Leave);
            // 
            // mainFormMenuStrip
            // 
            resources.ApplyResources(this.mainFormMenuStrip, "mainFormMenuStrip");
            this.mainFormMenuStrip.GripMargin = new System.Windows.Forms.Padding(0);
            this.mainFormMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.helpToolStripMenuItem,
            this.toolsToolStripMenuItem});
            this.mainFormMenuStrip.Name = "mainFormMenuStrip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openSourceToolStripMenuItem,
            this.openTargetToolStripMenuItem,
            this.closeStoreToolStripMenuItem,
            this.closeAllStoresToolStripMenuItem,
            this.useWizardToolStripMenuItem,
            this.propertiesToolStripMenuItem,
            this.toolStripSeparator3,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // openSourceToolStripMenuItem
            // 
            this.openSourceToolStripMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_opensource;
            this.openSourceToolStripMenuItem.Name = "openSourceToolStripMenuItem";
            resources.ApplyResources(this.openSourceToolStripMenuItem, "openSourceToolStripMenuItem");
            this.openSourceToolStripMenuItem.Click += new System.EventHandler(this.openSourceToolStripMenuItem_Click);
            // 
            // openTargetToolStripMenuItem
            // 
            this.openTargetToolStripMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_opentarget;
            this.openTargetToolStripMenuItem.Name = "openTargetToolStripMenuItem";
            resources.ApplyResources(this.openTargetToolStripMenuItem, "openTargetToolStripMenuItem");
            this.openTargetToolStripMenuItem.Click += new System.EventHandler(this.openTargetToolStripMenuItem_Click);
            // 
            // closeStoreToolStripMenuItem
            // 
            this.closeStoreToolStripMenuItem.Name = "closeStoreToolStripMenuItem";
            resources.ApplyResources(this.closeStoreToolStripMenuItem, "closeStoreToolStripMenuItem");
            this.closeStoreToolStripMenuItem.Click += new System.EventHandler(this.closeStoreToolStripMenuItem_Click);
            // 
            // closeAllStoresToolStripMenuItem
            // 
            this.closeAllStoresToolStripMenuItem.Name = "closeAllStoresToolStripMenuItem";
            resources.ApplyResources(this.closeAllStoresToolStripMenuItem, "closeAllStoresToolStripMenuItem");
            this.closeAllStoresToolStripMenuItem.Click += new System.EventHandler(this.closeAllStoresToolStripMenuItem_Click);
            // 
            // useWizardToolStripMenuItem
            // 
            this.useWizardToolStripMenuItem.Name = "useWizardToolStripMenuItem";
            resources.ApplyResources(this.useWizardToolStripMenuItem, "useWizardToolStripMenuItem");
            this.useWizardToolStripMenuItem.Click += new System.EventHandler(this.useWizardToolStripMenuItem_Click);
            // 
            // propertiesToolStripMenuItem
            // 
            resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.exportToolStripMenuItem,
            this.selectAllToolStripMenuItem,
            this.toolStripSeparator4,
            this.preferencesToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_copy;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_paste;
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            resources.ApplyResources(this.pasteToolStripMenuItem, "pasteToolStripMenuItem");
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_export;
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            resources.ApplyResources(this.exportToolStripMenuItem, "exportToolStripMenuItem");
            this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            resources.ApplyResources(this.selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // preferencesToolStripMenuItem
            // 
            this.preferencesToolStripMenuItem.Name = "preferencesToolStripMenuItem";
            resources.ApplyResources(this.preferencesToolStripMenuItem, "preferencesToolStripMenuItem");
            this.preferencesToolStripMenuItem.Click += new System.EventHandler(this.preferencesToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewToolbarToolStripMenuItem,
            this.statusToolStripMenuItem,
            this.refreshToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            resources.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
            // 
            // viewToolbarToolStripMenuItem
            // 
            this.viewToolbarToolStripMenuItem.Checked = true;
            this.viewToolbarToolStripMenuItem.CheckOnClick = true;
            this.viewToolbarToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.viewToolbarToolStripMenuItem.Name = "viewToolbarToolStripMenuItem";
            resources.ApplyResources(this.viewToolbarToolStripMenuItem, "viewToolbarToolStripMenuItem");
            this.viewToolbarToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.viewToolbarToolStripMenuItem_CheckStateChanged);
            // 
            // statusToolStripMenuItem
            // 
            this.statusToolStripMenuItem.Checked = true;
            this.statusToolStripMenuItem.CheckOnClick = true;
            this.statusToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.statusToolStripMenuItem.Name = "statusToolStripMenuItem";
            resources.ApplyResources(this.statusToolStripMenuItem, "statusToolStripMenuItem");
            this.statusToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.statusToolStripMenuItem_CheckStateChanged);
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contentsToolStripMenuItem,
            this.ValnenixOnTheWebToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // contentsToolStripMenuItem
            // 
            this.contentsToolStripMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_help;
            this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
            resources.ApplyResources(this.contentsToolStripMenuItem, "contentsToolStripMenuItem");
            this.contentsToolStripMenuItem.Click += new System.EventHandler(this.contentsToolStripMenuItem_Click);
            // 
            // ValnenixOnTheWebToolStripMenuItem
            // 
            this.ValnenixOnTheWebToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ValnenixHomePageToolStripMenuItem,
            this.valnenixPowerControlsToolStripMenuItem});
            this.ValnenixOnTheWebToolStripMenuItem.Name = "ValnenixOnTheWebToolStripMenuItem";
            resources.ApplyResources(this.ValnenixOnTheWebToolStripMenuItem, "ValnenixOnTheWebToolStripMenuItem");
            // 
            // ValnenixHomePageToolStripMenuItem
            // 
            this.ValnenixHomePageToolStripMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_web;
            this.ValnenixHomePageToolStripMenuItem.Name = "ValnenixHomePageToolStripMenuItem";
            resources.ApplyResources(this.ValnenixHomePageToolStripMenuItem, "ValnenixHomePageToolStripMenuItem");
            this.ValnenixHomePageToolStripMenuItem.Click += new System.EventHandler(this.ValnenixHomePageToolStripMenuItem_Click);
            // 
            // valnenixPowerControlsToolStripMenuItem
            // 
            this.valnenixPowerControlsToolStripMenuItem.Name = "valnenixPowerControlsToolStripMenuItem";
            resources.ApplyResources(this.valnenixPowerControlsToolStripMenuItem, "valnenixPowerControlsToolStripMenuItem");
            this.valnenixPowerControlsToolStripMenuItem.Click += new System.EventHandler(this.valnenixPowerControlsToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator5,
            this.findToolStripMenuItem});
            resources.ApplyResources(this.toolsToolStripMenuItem, "toolsToolStripMenuItem");
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // findToolStripMenuItem
            // 
            this.findToolStripMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_find;
            this.findToolStripMenuItem.Name = "findToolStripMenuItem";
            resources.ApplyResources(this.findToolStripMenuItem, "findToolStripMenuItem");
            this.findToolStripMenuItem.Click += new System.EventHandler(this.findToolStripMenuItem_Click);
            // 
            // mainFormToolStrip
            // 
            resources.ApplyResources(this.mainFormToolStrip, "mainFormToolStrip");
            this.mainFormToolStrip.GripMargin = new System.Windows.Forms.Padding(0);
            this.mainFormToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.mainFormToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openSourceToolStripButton,
            this.openTargetToolStripButton,
            this.toolStripSeparator1,
            this.copyToolStripButton,
            this.pasteToolStripButton,
            this.exportToolStripButton,
            this.findToolStripButton,
            this.toolStripSeparator2,
            this.helpToolStripButton,
            this.companyWebPageToolStripButton});
            this.mainFormToolStrip.Name = "mainFormToolStrip";
            this.mainFormToolStrip.Stretch = true;
            // 
            // openSourceToolStripButton
            // 
            this.openSourceToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.openSourceToolStripButton.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_opensource;
            this.openSourceToolStripButton.Name = "openSourceToolStripButton";
            resources.ApplyResources(this.openSourceToolStripButton, "openSourceToolStripButton");
            this.openSourceToolStripButton.Click += new System.EventHandler(this.openSourceToolStripMenuItem_Click);
            // 
            // openTargetToolStripButton
            // 
            this.openTargetToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.openTargetToolStripButton.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_opentarget;
            this.openTargetToolStripButton.Name = "openTargetToolStripButton";
            resources.ApplyResources(this.openTargetToolStripButton, "openTargetToolStripButton");
            this.openTargetToolStripButton.Click += new System.EventHandler(this.openTargetToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // copyToolStripButton
            // 
            this.copyToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.copyToolStripButton.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_copy;
            this.copyToolStripButton.Name = "copyToolStripButton";
            resources.ApplyResources(this.copyToolStripButton, "copyToolStripButton");
            this.copyToolStripButton.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripButton
            // 
            this.pasteToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.pasteToolStripButton.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_paste;
            this.pasteToolStripButton.Name = "pasteToolStripButton";
            resources.ApplyResources(this.pasteToolStripButton, "pasteToolStripButton");
            this.pasteToolStripButton.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // exportToolStripButton
            // 
            this.exportToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.exportToolStripButton, "exportToolStripButton");
            this.exportToolStripButton.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_export;
            this.exportToolStripButton.Name = "exportToolStripButton";
            this.exportToolStripButton.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // findToolStripButton
            // 
            this.findToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.findToolStripButton, "findToolStripButton");
            this.findToolStripButton.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_find;
            this.findToolStripButton.Name = "findToolStripButton";
            this.findToolStripButton.Click += new System.EventHandler(this.findToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // helpToolStripButton
            // 
            this.helpToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.helpToolStripButton.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_help;
            this.helpToolStripButton.Name = "helpToolStripButton";
            resources.ApplyResources(this.helpToolStripButton, "helpToolStripButton");
            this.helpToolStripButton.Click += new System.EventHandler(this.helpToolStripButton_Click);
            // 
            // companyWebPageToolStripButton
            // 
            this.companyWebPageToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.companyWebPageToolStripButton.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_web;
            this.companyWebPageToolStripButton.Name = "companyWebPageToolStripButton";
            resources.ApplyResources(this.companyWebPageToolStripButton, "companyWebPageToolStripButton");
            this.companyWebPageToolStripButton.Click += new System.EventHandler(this.companyWebPageToolStripButton_Click);
            // 
            // sourceDataGridContextMenuStrip
            // 
            this.sourceDataGridContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sourceDataGridCopyMenuItem,
            this.sourceDataGridSelectAllMenuItem,
            this.sourceDataGridExportMenuItem});
            this.sourceDataGridContextMenuStrip.Name = "sourceDataGridContextMenuStrip";
            resources.ApplyResources(this.sourceDataGridContextMenuStrip, "sourceDataGridContextMenuStrip");
            // 
            // sourceDataGridCopyMenuItem
            // 
            resources.ApplyResources(this.sourceDataGridCopyMenuItem, "sourceDataGridCopyMenuItem");
            this.sourceDataGridCopyMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_copy;
            this.sourceDataGridCopyMenuItem.Name = "sourceDataGridCopyMenuItem";
            this.sourceDataGridCopyMenuItem.Click += new System.EventHandler(this.sourceDataGridCopyMenuItem_Click);
            // 
            // sourceDataGridSelectAllMenuItem
            // 
            this.sourceDataGridSelectAllMenuItem.Name = "sourceDataGridSelectAllMenuItem";
            resources.ApplyResources(this.sourceDataGridSelectAllMenuItem, "sourceDataGridSelectAllMenuItem");
            this.sourceDataGridSelectAllMenuItem.Click += new System.EventHandler(this.sourceDataGridSelectAllMenuItem_Click);
            // 
            // sourceDataGridExportMenuItem
            // 
            resources.ApplyResources(this.sourceDataGridExportMenuItem, "sourceDataGridExportMenuItem");
            this.sourceDataGridExportMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_export;
            this.sourceDataGridExportMenuItem.Name = "sourceDataGridExportMenuItem";
            this.sourceDataGridExportMenuItem.Click += new System.EventHandler(this.sourceDataGridExportMenuItem_Click);
            // 
            // sourcesNodeContextMenuStrip
            // 
            this.sourcesNodeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sourcesNodeFindMenuItem,
            this.sourcesNodeSaveLicensingInformationMenuItem,
            this.sourcesNodeCloseAllStoresMenuItem});
            this.sourcesNodeContextMenuStrip.Name = "cmSourceRootNode";
            resources.ApplyResources(this.sourcesNodeContextMenuStrip, "sourcesNodeContextMenuStrip");
            // 
            // sourcesNodeFindMenuItem
            // 
            resources.ApplyResources(this.sourcesNodeFindMenuItem, "sourcesNodeFindMenuItem");
            this.sourcesNodeFindMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_find;
            this.sourcesNodeFindMenuItem.Name = "sourcesNodeFindMenuItem";
            // 
            // sourcesNodeSaveLicensingInformationMenuItem
            // 
            resources.ApplyResources(this.sourcesNodeSaveLicensingInformationMenuItem, "sourcesNodeSaveLicensingInformationMenuItem");
            this.sourcesNodeSaveLicensingInformationMenuItem.Name = "sourcesNodeSaveLicensingInformationMenuItem";
            // 
            // sourcesNodeCloseAllStoresMenuItem
            // 
            this.sourcesNodeCloseAllStoresMenuItem.Name = "sourcesNodeCloseAllStoresMenuItem";
            resources.ApplyResources(this.sourcesNodeCloseAllStoresMenuItem, "sourcesNodeCloseAllStoresMenuItem");
            // 
            // targetsNodeContextMenuStrip
            // 
            this.targetsNodeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.targetsNodeRefreshMenuItem,
            this.targetsNodeCloseAllStoresMenuItem});
            this.targetsNodeContextMenuStrip.Name = "contextMenuStrip1";
            resources.ApplyResources(this.targetsNodeContextMenuStrip, "targetsNodeContextMenuStrip");
            // 
            // targetsNodeRefreshMenuItem
            // 
            this.targetsNodeRefreshMenuItem.Name = "targetsNodeRefreshMenuItem";
            resources.ApplyResources(this.targetsNodeRefreshMenuItem, "targetsNodeRefreshMenuItem");
            // 
            // targetsNodeCloseAllStoresMenuItem
            // 
            this.targetsNodeCloseAllStoresMenuItem.Name = "targetsNodeCloseAllStoresMenuItem";
            resources.ApplyResources(this.targetsNodeCloseAllStoresMenuItem, "targetsNodeCloseAllStoresMenuItem");
            // 
            // sourceNodeContextMenuStrip
            // 
            this.sourceNodeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sourceNodeFindMenuItem,
            this.sourceNodeExportMenuItem,
            this.sourceNodePropertiesMenuItem,
            this.sourceNodeCloseStoreMenuItem});
            this.sourceNodeContextMenuStrip.Name = "sourceNodeContextMenuStrip";
            resources.ApplyResources(this.sourceNodeContextMenuStrip, "sourceNodeContextMenuStrip");
            // 
            // sourceNodeFindMenuItem
            // 
            resources.ApplyResources(this.sourceNodeFindMenuItem, "sourceNodeFindMenuItem");
            this.sourceNodeFindMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_find;
            this.sourceNodeFindMenuItem.Name = "sourceNodeFindMenuItem";
            // 
            // sourceNodeExportMenuItem
            // 
            resources.ApplyResources(this.sourceNodeExportMenuItem, "sourceNodeExportMenuItem");
            this.sourceNodeExportMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_export;
            this.sourceNodeExportMenuItem.Name = "sourceNodeExportMenuItem";
            // 
            // sourceNodePropertiesMenuItem
            // 
            resources.ApplyResources(this.sourceNodePropertiesMenuItem, "sourceNodePropertiesMenuItem");
            this.sourceNodePropertiesMenuItem.Name = "sourceNodePropertiesMenuItem";
            // 
            // sourceNodeCloseStoreMenuItem
            // 
            this.sourceNodeCloseStoreMenuItem.Name = "sourceNodeCloseStoreMenuItem";
            resources.ApplyResources(this.sourceNodeCloseStoreMenuItem, "sourceNodeCloseStoreMenuItem");
            // 
            // sourceSiteNodeContextMenuStrip
            // 
            this.sourceSiteNodeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sourceSiteNodeCopyMenuItem,
            this.sourceSiteNodeFindMenuItem,
            this.sourceSiteNodeExportMenuItem});
            this.sourceSiteNodeContextMenuStrip.Name = "sourceSiteNodeContextMenuStrip1";
            resources.ApplyResources(this.sourceSiteNodeContextMenuStrip, "sourceSiteNodeContextMenuStrip");
            // 
            // sourceSiteNodeCopyMenuItem
            // 
            this.sourceSiteNodeCopyMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_copy;
            this.sourceSiteNodeCopyMenuItem.Name = "sourceSiteNodeCopyMenuItem";
            resources.ApplyResources(this.sourceSiteNodeCopyMenuItem, "sourceSiteNodeCopyMenuItem");
            // 
            // sourceSiteNodeFindMenuItem
            // 
            resources.ApplyResources(this.sourceSiteNodeFindMenuItem, "sourceSiteNodeFindMenuItem");
            this.sourceSiteNodeFindMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_find;
            this.sourceSiteNodeFindMenuItem.Name = "sourceSiteNodeFindMenuItem";
            // 
            // sourceSiteNodeExportMenuItem
            // 
            resources.ApplyResources(this.sourceSiteNodeExportMenuItem, "sourceSiteNodeExportMenuItem");
            this.sourceSiteNodeExportMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_export;
            this.sourceSiteNodeExportMenuItem.Name = "sourceSiteNodeExportMenuItem";
            // 
            // sourceListFolderNodeContextMenuStrip
            // 
            this.sourceListFolderNodeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sourceListFolderNodeCopyMenuItem,
            this.sourceListFolderNodeFindMenuItem,
            this.sourceListFolderNodeExportMenuItem});
            this.sourceListFolderNodeContextMenuStrip.Name = "sourceListFolderNodeContextMenuStrip";
            resources.ApplyResources(this.sourceListFolderNodeContextMenuStrip, "sourceListFolderNodeContextMenuStrip");
            // 
            // sourceListFolderNodeCopyMenuItem
            // 
            this.sourceListFolderNodeCopyMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_copy;
            this.sourceListFolderNodeCopyMenuItem.Name = "sourceListFolderNodeCopyMenuItem";
            resources.ApplyResources(this.sourceListFolderNodeCopyMenuItem, "sourceListFolderNodeCopyMenuItem");
            // 
            // sourceListFolderNodeFindMenuItem
            // 
            resources.ApplyResources(this.sourceListFolderNodeFindMenuItem, "sourceListFolderNodeFindMenuItem");
            this.sourceListFolderNodeFindMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_find;
            this.sourceListFolderNodeFindMenuItem.Name = "sourceListFolderNodeFindMenuItem";
            // 
            // sourceListFolderNodeExportMenuItem
            // 
            this.sourceListFolderNodeExportMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_export;
            this.sourceListFolderNodeExportMenuItem.Name = "sourceListFolderNodeExportMenuItem";
            resources.ApplyResources(this.sourceListFolderNodeExportMenuItem, "sourceListFolderNodeExportMenuItem");
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "TXT";
            resources.ApplyResources(this.saveFileDialog1, "saveFileDialog1");
            this.saveFileDialog1.RestoreDirectory = true;
            this.saveFileDialog1.SupportMultiDottedExtensions = true;
            // 
            // targetSqlObjectContextMenuStrip
            // 
            this.targetSqlObjectContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.targetSqlObjectPasteMenuItem,
            this.targetSqlObjectRefreshMenuItem});
            this.targetSqlObjectContextMenuStrip.Name = "targetSqlObjectContextMenuStrip";
            resources.ApplyResources(this.targetSqlObjectContextMenuStrip, "targetSqlObjectContextMenuStrip");
            // 
            // targetSqlObjectPasteMenuItem
            // 
            this.targetSqlObjectPasteMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_paste;
            this.targetSqlObjectPasteMenuItem.Name = "targetSqlObjectPasteMenuItem";
            resources.ApplyResources(this.targetSqlObjectPasteMenuItem, "targetSqlObjectPasteMenuItem");
            // 
            // targetSqlObjectRefreshMenuItem
            // 
            this.targetSqlObjectRefreshMenuItem.Name = "targetSqlObjectRefreshMenuItem";
            resources.ApplyResources(this.targetSqlObjectRefreshMenuItem, "targetSqlObjectRefreshMenuItem");
            // 
            // targetSqlStoreContextMenuStrip
            // 
            this.targetSqlStoreContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.targetSqlStorePasteMenuItem,
            this.targetSqlStoreRefreshMenuItem,
            this.targetSqlStoreCloseStoreMenuItem});
            this.targetSqlStoreContextMenuStrip.Name = "targetSqlStoreContextMenuStrip";
            resources.ApplyResources(this.targetSqlStoreContextMenuStrip, "targetSqlStoreContextMenuStrip");
            // 
            // targetSqlStorePasteMenuItem
            // 
            this.targetSqlStorePasteMenuItem.Image = global::Valnenix.PowerControls.Sql.Properties.Resources.but_paste;
            this.targetSqlStorePasteMenuItem.Name = "targetSqlStorePasteMenuItem";
            resources.ApplyResources(this.targetSqlStorePasteMenuItem, "targetSqlStorePasteMenuItem");
            // 
            // targetSqlStoreRefreshMenuItem
            // 
            this.targetSqlStoreRefreshMenuItem.Name = "targetSqlStoreRefreshMenuItem";
            resources.ApplyResources(this.targetSqlStoreRefreshMenuItem, "targetSqlStoreRefreshMenuItem");
            // 
            // targetSqlStoreCloseStoreMenuItem
            // 
            this.targetSqlStoreCloseStoreMenuItem.Name = "targetSqlStoreCloseStoreMenuItem";
            resources.ApplyResources(this.targetSqlStoreCloseStoreMenuItem, "targetSqlStoreCloseStoreMenuItem");
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // targetDataGridContextMenuStrip
            // 
            this.targetDataGridContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator7});
            this.targetDataGridContextMenuStrip.Name = "targetDataGridContextMenuStrip";
            resources.ApplyResources(this.targetDataGridContextMenuStrip, "targetDataGridContextMenuStrip");
            // 
            // targetSqlDatabaseInstanceContextMenuStrip
            // 
            this.targetSqlDatabaseInstanceContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.targetSqlDatabaseInstanceRefreshMenuStrip,
            this.targetCloseAllServerStores});
            this.targetSqlDatabaseInstanceContextMenuStrip.Name = "targetSqlDatabaseInstanceContextMenuStrip";
            resources.ApplyResources(this.targetSqlDatabaseInstanceContextMenuStrip, "targetSqlDatabaseInstanceContextMenuStrip");
            // 
            // targetSqlDatabaseInstanceRefreshMenuStrip
            // 
            this.targetSqlDatabaseInstanceRefreshMenuStrip.Name = "targetSqlDatabaseInstanceRefreshMenuStrip";
            resources.ApplyResources(this.targetSqlDatabaseInstanceRefreshMenuStrip, "targetSqlDatabaseInstanceRefreshMenuStrip");
            // 
            // targetCloseAllServerStores
            // 
            this.targetCloseAllServerStores.Name = "targetCloseAllServerStores";
            resources.ApplyResources(this.targetCloseAllServerStores, "targetCloseAllServerStores");
            // 
            // SqlMainForm
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStripContainer1);
            this.DoubleBuffered = true;
            this.KeyPreview = true;
            this.MainMenuStrip = this.mainFormMenuStrip;
            this.Name = "SqlMainForm";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.SqlMainForm_HelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SqlMainForm_FormClosing);
            this.Load += new System.EventHandler(this.SqlMainForm_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.SqlMainForm_DragDrop);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.SqlMainForm_DragOver);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.SqlMainForm_HelpRequested);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SqlMainForm_KeyDown);
            this.toolStripContainer1.BottomToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.BottomToolStripPanel.PerformLayout();
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.mainFormStatusStrip.ResumeLayout(false);
            this.mainFormStatusStrip.PerformLayout();
            this.sourceTargetSplitContainer.Panel1.ResumeLayout(false);
            this.sourceTargetSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sourceTargetSplitContainer)).EndInit();
            this.sourceTargetSplitContainer.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.SourceSplitContainer.Panel1.ResumeLayout(false);
            this.SourceSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SourceSplitContainer)).EndInit();
            this.SourceSplitContainer.ResumeLayout(false);
            this.sourceDataGridToolStripContainer.BottomToolStripPanel.ResumeLayout(false);
            this.sourceDataGridToolStripContainer.BottomToolStripPanel.PerformLayout();
            this.sourceDataGridToolStripContainer.ContentPanel.ResumeLayout(false);
            this.sourceDataGridToolStripContainer.ResumeLayout(false);
            this.sourceDataGridToolStripContainer.PerformLayout();
            this.sourceDataGridStatusStrip.ResumeLayout(false);
            this.sourceDataGridStatusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sourceDataGridView)).EndInit();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.TargetSplitContainer.Panel1.ResumeLayout(false);
            this.TargetSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TargetSplitContainer)).EndInit();
            this.TargetSplitContainer.ResumeLayout(false);
            this.toolStripContainer2.BottomToolStripPanel.ResumeLayout(false);
            this.toolStripContainer2.BottomToolStripPanel.PerformLayout();
            this.toolStripContainer2.ContentPanel.ResumeLayout(false);
            this.toolStripContainer2.ResumeLayout(false);
            this.toolStripContainer2.PerformLayout();
            this.targetDataGridStatusStrip.ResumeLayout(false);
            this.targetDataGridStatusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.targetDataGridView)).EndInit();
            this.mainFormMenuStrip.ResumeLayout(false);
            this.mainFormMenuStrip.PerformLayout();
            this.mainFormToolStrip.ResumeLayout(false);
            this.mainFormToolStrip.PerformLayout();
            this.sourceDataGridContextMenuStrip.ResumeLayout(false);
            this.sourcesNodeContextMenuStrip.ResumeLayout(false);
            this.targetsNodeContextMenuStrip.ResumeLayout(false);
            this.sourceNodeContextMenuStrip.ResumeLayout(false);
            this.sourceSiteNodeContextMenuStrip.ResumeLayout(false);
            this.sourceListFolderNodeContextMenuStrip.ResumeLayout(false);
            this.targetSqlObjectContextMenuStrip.ResumeLayout(false);
            this.targetSqlStoreContextMenuStrip.ResumeLayout(false);
            this.targetDataGridContextMenuStrip.ResumeLayout(false);
            this.targetSqlDatabaseInstanceContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
