namespace Valnenix.PowerControls.SharePoint
{
    public partial class SharePointMainForm : System.Windows.Forms.Form
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SharePointMainForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.mainFormStatusStrip = new System.Windows.Forms.StatusStrip();
            this.mainFormToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.sourceTargetSplitContainer = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.sourceTitleBar = new Valnenix.Controls.TitleBar();
            this.SourceSplitContainer = new System.Windows.Forms.SplitContainer();
            this.sourceTreeView = new Valnenix.Controls.ValnenixTreeView();
            this.treeViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.sourceDataGridToolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.sourceDataGridStatusStrip = new System.Windows.Forms.StatusStrip();
            this.itemsSourceStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.loadingSourceProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.sourceDataGridView = new Valnenix.Controls.ValnenixDataGridView();
            this.dataGridViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.targetTitleBar = new Valnenix.Controls.TitleBar();
            this.TargetSplitContainer = new System.Windows.Forms.SplitContainer();
            this.targetTreeView = new Valnenix.Controls.ValnenixTreeView();
            this.toolStripContainer2 = new System.Windows.Forms.ToolStripContainer();
            this.targetDataGridStatusStrip = new System.Windows.Forms.StatusStrip();
            this.itemsTargetStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.loadingTargetProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.targetDataGridView = new Valnenix.Controls.ValnenixDataGridView();
            this.mainFormMenuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openSourceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openTargetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileStreamToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAttachmentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeStoreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeAllStoresToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.useWizardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveLicensingInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.launchInBrowserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.preferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolbarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.previousVersionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.findToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.companyOnTheWebToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.companyHomePageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.productToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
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
            this.companyToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.StartTimer = new System.Windows.Forms.Timer(this.components);
            this.sourceDataGridContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sourceDataGridOpenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceDataGridOpenFileStreamMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceDataGridCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceDataGridSelectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceDataGridExportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.sourceDataGridSaveAttachmentsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceDataGridPreviousVersionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.targetDataGridContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.targetDataGridOpenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.targetDataGridOpenFileStreamMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.targetDataGridSaveAttachmentsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourcesNodeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sourcesNodeFindMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourcesNodeSaveLicensingInformationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourcesNodeCloseAllStoresMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.targetsNodeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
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
            this.targetNodeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.targetNodePasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.targetNodeLaunchInBrowserMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.targetNodeCloseStoreMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.targetSiteListFolderNodeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.targetSiteListFolderNodePasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.targetSiteListFolderNodeLaunchInBrowserMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.targetSqlObjectContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.targetSqlObjectPasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.targetSqlStoreContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.targetSqlStorePasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.targetSqlStoreCloseStoreMenuItem = new System.Windows.Forms.ToolStripMenuItem();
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
            this.targetDataGridContextMenuStrip.SuspendLayout();
            this.sourcesNodeContextMenuStrip.SuspendLayout();
            this.targetsNodeContextMenuStrip.SuspendLayout();
            this.sourceNodeContextMenuStrip.SuspendLayout();
            this.sourceSiteNodeContextMenuStrip.SuspendLayout();
            this.sourceListFolderNodeContextMenuStrip.SuspendLayout();
            this.targetNodeContextMenuStrip.SuspendLayout();
            this.targetSiteListFolderNodeContextMenuStrip.SuspendLayout();
            this.targetSqlObjectContextMenuStrip.SuspendLayout();
            this.targetSqlStoreContextMenuStrip.SuspendLayout();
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
            this.sourceTreeView.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.sourceTreeView, "sourceTreeView");
            this.sourceTreeView.DragSource = true;
            this.sourceTreeView.HideSelection = false;
            this.sourceTreeView.ImageList = this.treeViewImageList;
            this.sourceTreeView.Name = "sourceTreeView";
            this.sourceTreeView.ContextMenuNeeded += new System.EventHandler<Valnenix.Controls.TreeViewContextMenuNeededEventArgs>(this.sourceTreeView_ContextMenuNeeded);
            this.sourceTreeView.ContextItemClicked += new System.EventHandler<Valnenix.Controls.TreeViewContextItemClickedEventArgs>(this.sourceTreeView_ContextItemClicked);
            this.sourceTreeView.ExceptionOccurred += new System.EventHandler<Valnenix.Controls.ExceptionOccurredEventArgs>(this.TreeView_ExceptionOccurred);
            this.sourceTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.sourceTreeView_AfterSelect);
            this.sourceTreeView.Enter += new System.EventHandler(this.sourceTreeView_Enter);
            this.sourceTreeView.Leave += new System.EventHandler(this.ActiveControl_Leave);
            // 
            // treeViewImageList
            // 
            this.treeViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeViewImageList.ImageStream")));
            this.treeViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.treeViewImageList.Images.SetKeyName(0, "ico_sourcesroottreenode.png");
            this.treeViewImageList.Images.SetKeyName(1, "ico_sourceroottreenode.png");
            this.treeViewImageList.Images.SetKeyName(2, "ico_sitetreenode.png");
            this.treeViewImageList.Images.SetKeyName(3, "ico_formlibtreenode.png");
            this.treeViewImageList.Images.SetKeyName(4, "ico_picreporttreenode.png");
            this.treeViewImageList.Images.SetKeyName(5, "ico_dataconnection.png");
            this.treeViewImageList.Images.SetKeyName(6, "ico_slide.png");
            this.treeViewImageList.Images.SetKeyName(7, "ico_language.png");
            this.treeViewImageList.Images.SetKeyName(8, "ico_announcements.png");
            this.treeViewImageList.Images.SetKeyName(9, "ico_contacts.png");
            this.treeViewImageList.Images.SetKeyName(10, "ico_discussion.png");
            this.treeViewImageList.Images.SetKeyName(11, "ico_agenda.png");
            this.treeViewImageList.Images.SetKeyName(12, "ico_links.png");
            this.treeViewImageList.Images.SetKeyName(13, "ico_calendar.png");
            this.treeViewImageList.Images.SetKeyName(14, "ico_tasks.png");
            this.treeViewImageList.Images.SetKeyName(15, "ico_projecttasks.png");
            this.treeViewImageList.Images.SetKeyName(16, "ico_survey.png");
            this.treeViewImageList.Images.SetKeyName(17, "ico_decisions.png");
            this.treeViewImageList.Images.SetKeyName(18, "ico_textbox.png");
            this.treeViewImageList.Images.SetKeyName(19, "ico_suitcase.png");
            this.treeViewImageList.Images.SetKeyName(20, "ico_datasheet.png");
            this.treeViewImageList.Images.SetKeyName(21, "ico_KPIlist.png");
            this.treeViewImageList.Images.SetKeyName(22, "ico_list.png");
            this.treeViewImageList.Images.SetKeyName(23, "ico_folder.png");
            this.treeViewImageList.Images.SetKeyName(24, "ico_circulation.png");
            this.treeViewImageList.Images.SetKeyName(25, "ico_dictionary.png");
            this.treeViewImageList.Images.SetKeyName(26, "dbName.ico");
            this.treeViewImageList.Images.SetKeyName(27, "Table_748.ico");
            this.treeViewImageList.Images.SetKeyName(28, "Folder.ico");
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
            this.loadingSourceProgressBar});
            this.sourceDataGridStatusStrip.Name = "sourceDataGridStatusStrip";
            this.sourceDataGridStatusStrip.SizingGrip = false;
            // 
            // itemsSourceStatusLabel
            // 
            this.itemsSourceStatusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.itemsSourceStatusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.itemsSourceStatusLabel.Name = "itemsSourceStatusLabel";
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
            // sourceDataGridView
            // 
            this.sourceDataGridView.AllowUserToAddRows = false;
            this.sourceDataGridView.AllowUserToDeleteRows = false;
            this.sourceDataGridView.AllowUserToOrderColumns = true;
            this.sourceDataGridView.AllowUserToResizeRows = false;
            this.sourceDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.sourceDataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.sourceDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.sourceDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.sourceDataGridView.ColumnImageList = this.dataGridViewImageList;
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.sourceDataGridView.DefaultCellStyle = dataGridViewCellStyle8;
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
            this.sourceDataGridView.ContextMenuNeeded += new System.EventHandler<Valnenix.Controls.DataGridContextMenuNeededEventArgs>(this.sourceDataGridView_ContextMenuNeeded);
            this.sourceDataGridView.BeginDrag += new System.EventHandler<System.EventArgs>(this.sourceDataGridView_BeginDrag);
            this.sourceDataGridView.LoadItemsCompleted += new System.EventHandler<Valnenix.Controls.DataGridViewLoadItemsCompletedEventArgs>(this.sourceDataGridView_LoadItemsCompleted);
            this.sourceDataGridView.OpenSelectedItems += new System.EventHandler<System.EventArgs>(this.sourceDataGridView_OpenSelectedItems);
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
            this.targetTreeView.AllowDrop = true;
            resources.ApplyResources(this.targetTreeView, "targetTreeView");
            this.targetTreeView.DragSource = false;
            this.targetTreeView.HideSelection = false;
            this.targetTreeView.ImageList = this.treeViewImageList;
            this.targetTreeView.Name = "targetTreeView";
            this.targetTreeView.ContextMenuNeeded += new System.EventHandler<Valnenix.Controls.TreeViewContextMenuNeededEventArgs>(this.targetTreeView_ContextMenuNeeded);
            this.targetTreeView.ContextItemClicked += new System.EventHandler<Valnenix.Controls.TreeViewContextItemClickedEventArgs>(this.targetTreeView_ContextItemClicked);
            this.targetTreeView.ItemDragging += new System.EventHandler<Valnenix.Controls.ItemDraggingEventArgs>(this.targetTreeView_ItemDragging);
            this.targetTreeView.ItemDropped += new System.EventHandler<Valnenix.Controls.ItemDroppedEventArgs>(this.targetTreeView_ItemDropped);
            this.targetTreeView.ExceptionOccurred += new System.EventHandler<Valnenix.Controls.ExceptionOccurredEventArgs>(this.TreeView_ExceptionOccurred);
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
            this.loadingTargetProgressBar});
            this.targetDataGridStatusStrip.Name = "targetDataGridStatusStrip";
            this.targetDataGridStatusStrip.SizingGrip = false;
            // 
            // itemsTargetStatusLabel
            // 
            this.itemsTargetStatusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.itemsTargetStatusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.itemsTargetStatusLabel.Name = "itemsTargetStatusLabel";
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
            // targetDataGridView
            // 
            this.targetDataGridView.AllowUserToAddRows = false;
            this.targetDataGridView.AllowUserToDeleteRows = false;
            this.targetDataGridView.AllowUserToOrderColumns = true;
            this.targetDataGridView.AllowUserToResizeRows = false;
            this.targetDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.targetDataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle9.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle9.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle9.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle9.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.targetDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle9;
            this.targetDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.targetDataGridView.ColumnImageList = this.dataGridViewImageList;
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle10.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle10.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle10.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle10.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle10.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.targetDataGridView.DefaultCellStyle = dataGridViewCellStyle10;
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
            this.targetDataGridView.ContextMenuNeeded += new System.EventHandler<Valnenix.Controls.DataGridContextMenuNeededEventArgs>(this.targetDataGridView_ContextMenuNeeded);
            this.targetDataGridView.LoadItemsCompleted += new System.EventHandler<Valnenix.Controls.DataGridViewLoadItemsCompletedEventArgs>(this.targetDataGridView_LoadItemsCompleted);
            this.targetDataGridView.OpenSelectedItems += new System.EventHandler<System.EventArgs>(this.targetDataGridView_OpenSelectedItems);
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
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.mainFormMenuStrip.Name = "mainFormMenuStrip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openSourceToolStripMenuItem,
            this.openTargetToolStripMenuItem,
            this.openItemToolStripMenuItem,
            this.openFileStreamToolStripMenuItem,
            this.saveAttachmentsToolStripMenuItem,
            this.closeStoreToolStripMenuItem,
            this.closeAllStoresToolStripMenuItem,
            this.useWizardToolStripMenuItem,
            this.propertiesToolStripMenuItem,
            this.saveLicensingInformationToolStripMenuItem,
            this.toolStripSeparator3,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // openSourceToolStripMenuItem
            // 
            this.openSourceToolStripMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_opensource;
            this.openSourceToolStripMenuItem.Name = "openSourceToolStripMenuItem";
            resources.ApplyResources(this.openSourceToolStripMenuItem, "openSourceToolStripMenuItem");
            this.openSourceToolStripMenuItem.Click += new System.EventHandler(this.openSourceToolStripMenuItem_Click);
            // 
            // openTargetToolStripMenuItem
            // 
            this.openTargetToolStripMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_opentarget;
            this.openTargetToolStripMenuItem.Name = "openTargetToolStripMenuItem";
            resources.ApplyResources(this.openTargetToolStripMenuItem, "openTargetToolStripMenuItem");
            this.openTargetToolStripMenuItem.Click += new System.EventHandler(this.openTargetToolStripMenuItem_Click);
            // 
            // openItemToolStripMenuItem
            // 
            this.openItemToolStripMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_openitem;
            this.openItemToolStripMenuItem.Name = "openItemToolStripMenuItem";
            resources.ApplyResources(this.openItemToolStripMenuItem, "openItemToolStripMenuItem");
            this.openItemToolStripMenuItem.Click += new System.EventHandler(this.openItemToolStripMenuItem_Click);
            // 
            // openFileStreamToolStripMenuItem
            // 
            this.openFileStreamToolStripMenuItem.Name = "openFileStreamToolStripMenuItem";
            resources.ApplyResources(this.openFileStreamToolStripMenuItem, "openFileStreamToolStripMenuItem");
            this.openFileStreamToolStripMenuItem.Click += new System.EventHandler(this.openFileStreamToolStripMenuItem_Click);
            // 
            // saveAttachmentsToolStripMenuItem
            // 
            this.saveAttachmentsToolStripMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.IMG_PAPERCLIP;
            this.saveAttachmentsToolStripMenuItem.Name = "saveAttachmentsToolStripMenuItem";
            resources.ApplyResources(this.saveAttachmentsToolStripMenuItem, "saveAttachmentsToolStripMenuItem");
            this.saveAttachmentsToolStripMenuItem.Click += new System.EventHandler(this.saveAttachmentsToolStripMenuItem_Click);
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
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // saveLicensingInformationToolStripMenuItem
            // 
            this.saveLicensingInformationToolStripMenuItem.Name = "saveLicensingInformationToolStripMenuItem";
            resources.ApplyResources(this.saveLicensingInformationToolStripMenuItem, "saveLicensingInformationToolStripMenuItem");
            this.saveLicensingInformationToolStripMenuItem.Click += new System.EventHandler(this.saveLicensingInformationToolStripMenuItem_Click);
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
            this.launchInBrowserToolStripMenuItem,
            this.selectAllToolStripMenuItem,
            this.toolStripSeparator4,
            this.preferencesToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_copy;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_paste;
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            resources.ApplyResources(this.pasteToolStripMenuItem, "pasteToolStripMenuItem");
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // launchInBrowserToolStripMenuItem
            // 
            this.launchInBrowserToolStripMenuItem.Name = "launchInBrowserToolStripMenuItem";
            resources.ApplyResources(this.launchInBrowserToolStripMenuItem, "launchInBrowserToolStripMenuItem");
            this.launchInBrowserToolStripMenuItem.Click += new System.EventHandler(this.launchInBrowserToolStripMenuItem_Click);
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
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportToolStripMenuItem,
            this.previousVersionsToolStripMenuItem,
            this.toolStripSeparator5,
            this.findToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            resources.ApplyResources(this.toolsToolStripMenuItem, "toolsToolStripMenuItem");
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_export;
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            resources.ApplyResources(this.exportToolStripMenuItem, "exportToolStripMenuItem");
            this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // previousVersionsToolStripMenuItem
            // 
            this.previousVersionsToolStripMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_previous;
            this.previousVersionsToolStripMenuItem.Name = "previousVersionsToolStripMenuItem";
            resources.ApplyResources(this.previousVersionsToolStripMenuItem, "previousVersionsToolStripMenuItem");
            this.previousVersionsToolStripMenuItem.Click += new System.EventHandler(this.previousVersionsToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // findToolStripMenuItem
            // 
            this.findToolStripMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_find;
            this.findToolStripMenuItem.Name = "findToolStripMenuItem";
            resources.ApplyResources(this.findToolStripMenuItem, "findToolStripMenuItem");
            this.findToolStripMenuItem.Click += new System.EventHandler(this.findToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contentsToolStripMenuItem,
            this.companyOnTheWebToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // contentsToolStripMenuItem
            // 
            this.contentsToolStripMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_help;
            this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
            resources.ApplyResources(this.contentsToolStripMenuItem, "contentsToolStripMenuItem");
            this.contentsToolStripMenuItem.Click += new System.EventHandler(this.contentsToolStripMenuItem_Click);
            // 
            // companyOnTheWebToolStripMenuItem
            // 
            this.companyOnTheWebToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.companyHomePageToolStripMenuItem,
            this.productToolStripMenuItem});
            this.companyOnTheWebToolStripMenuItem.Name = "valnenixOnTheWebToolStripMenuItem";
            resources.ApplyResources(this.companyOnTheWebToolStripMenuItem, "valnenixOnTheWebToolStripMenuItem");
            // 
            // companyHomePageToolStripMenuItem
            // 
            this.companyHomePageToolStripMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_web;
            this.companyHomePageToolStripMenuItem.Name = "valnenixHomePageToolStripMenuItem";
            resources.ApplyResources(this.companyHomePageToolStripMenuItem, "valnenixHomePageToolStripMenuItem");
            this.companyHomePageToolStripMenuItem.Click += new System.EventHandler(this.companyHomePageToolStripMenuItem_Click);
            // 
            // productToolStripMenuItem
            // 
            this.productToolStripMenuItem.Name = "valnenixPowerControlsToolStripMenuItem";
            resources.ApplyResources(this.productToolStripMenuItem, "valnenixPowerControlsToolStripMenuItem");
            this.productToolStripMenuItem.Click += new System.EventHandler(this.productToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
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
            this.companyToolStripButton});
            this.mainFormToolStrip.Name = "mainFormToolStrip";
            this.mainFormToolStrip.Stretch = true;
            // 
            // openSourceToolStripButton
            // 
            this.openSourceToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.openSourceToolStripButton.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_opensource;
            this.openSourceToolStripButton.Name = "openSourceToolStripButton";
            resources.ApplyResources(this.openSourceToolStripButton, "openSourceToolStripButton");
            this.openSourceToolStripButton.Click += new System.EventHandler(this.openSourceToolStripMenuItem_Click);
            // 
            // openTargetToolStripButton
            // 
            this.openTargetToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.openTargetToolStripButton.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_opentarget;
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
            this.copyToolStripButton.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_copy;
            this.copyToolStripButton.Name = "copyToolStripButton";
            resources.ApplyResources(this.copyToolStripButton, "copyToolStripButton");
            this.copyToolStripButton.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripButton
            // 
            this.pasteToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.pasteToolStripButton.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_paste;
            this.pasteToolStripButton.Name = "pasteToolStripButton";
            resources.ApplyResources(this.pasteToolStripButton, "pasteToolStripButton");
            this.pasteToolStripButton.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // exportToolStripButton
            // 
            this.exportToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.exportToolStripButton.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_export;
            this.exportToolStripButton.Name = "exportToolStripButton";
            resources.ApplyResources(this.exportToolStripButton, "exportToolStripButton");
            this.exportToolStripButton.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // findToolStripButton
            // 
            this.findToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.findToolStripButton.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_find;
            this.findToolStripButton.Name = "findToolStripButton";
            resources.ApplyResources(this.findToolStripButton, "findToolStripButton");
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
            this.helpToolStripButton.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_help;
            this.helpToolStripButton.Name = "helpToolStripButton";
            resources.ApplyResources(this.helpToolStripButton, "helpToolStripButton");
            this.helpToolStripButton.Click += new System.EventHandler(this.helpToolStripButton_Click);
            // 
            // companyToolStripButton
            // 
            this.companyToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.companyToolStripButton.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_web;
            this.companyToolStripButton.Name = "companyWebPageToolStripButton";
            resources.ApplyResources(this.companyToolStripButton, "companyWebPageToolStripButton");
            this.companyToolStripButton.Click += new System.EventHandler(this.companyWebPageToolStripButton_Click);
            // 
            // StartTimer
            // 
            this.StartTimer.Tick += new System.EventHandler(this.StartTimer_Tick);
            // 
            // sourceDataGridContextMenuStrip
            // 
            this.sourceDataGridContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sourceDataGridOpenMenuItem,
            this.sourceDataGridOpenFileStreamMenuItem,
            this.sourceDataGridCopyMenuItem,
            this.sourceDataGridSelectAllMenuItem,
            this.sourceDataGridExportMenuItem,
            this.toolStripSeparator6,
            this.sourceDataGridSaveAttachmentsMenuItem,
            this.sourceDataGridPreviousVersionsMenuItem});
            this.sourceDataGridContextMenuStrip.Name = "sourceDataGridContextMenuStrip";
            resources.ApplyResources(this.sourceDataGridContextMenuStrip, "sourceDataGridContextMenuStrip");
            // 
            // sourceDataGridOpenMenuItem
            // 
            this.sourceDataGridOpenMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_openitem;
            this.sourceDataGridOpenMenuItem.Name = "sourceDataGridOpenMenuItem";
            resources.ApplyResources(this.sourceDataGridOpenMenuItem, "sourceDataGridOpenMenuItem");
            this.sourceDataGridOpenMenuItem.Click += new System.EventHandler(this.sourceDataGridOpenMenuItem_Click);
            // 
            // sourceDataGridOpenFileStreamMenuItem
            // 
            this.sourceDataGridOpenFileStreamMenuItem.Name = "sourceDataGridOpenFileStreamMenuItem";
            resources.ApplyResources(this.sourceDataGridOpenFileStreamMenuItem, "sourceDataGridOpenFileStreamMenuItem");
            this.sourceDataGridOpenFileStreamMenuItem.Click += new System.EventHandler(this.sourceDataGridOpenFileStreamMenuItem_Click);
            // 
            // sourceDataGridCopyMenuItem
            // 
            this.sourceDataGridCopyMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_copy;
            this.sourceDataGridCopyMenuItem.Name = "sourceDataGridCopyMenuItem";
            resources.ApplyResources(this.sourceDataGridCopyMenuItem, "sourceDataGridCopyMenuItem");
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
            this.sourceDataGridExportMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_export;
            this.sourceDataGridExportMenuItem.Name = "sourceDataGridExportMenuItem";
            resources.ApplyResources(this.sourceDataGridExportMenuItem, "sourceDataGridExportMenuItem");
            this.sourceDataGridExportMenuItem.Click += new System.EventHandler(this.sourceDataGridExportMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // sourceDataGridSaveAttachmentsMenuItem
            // 
            this.sourceDataGridSaveAttachmentsMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.IMG_PAPERCLIP;
            this.sourceDataGridSaveAttachmentsMenuItem.Name = "sourceDataGridSaveAttachmentsMenuItem";
            resources.ApplyResources(this.sourceDataGridSaveAttachmentsMenuItem, "sourceDataGridSaveAttachmentsMenuItem");
            this.sourceDataGridSaveAttachmentsMenuItem.Click += new System.EventHandler(this.sourceDataGridSaveAttachmentsMenuItem_Click);
            // 
            // sourceDataGridPreviousVersionsMenuItem
            // 
            this.sourceDataGridPreviousVersionsMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_previous;
            this.sourceDataGridPreviousVersionsMenuItem.Name = "sourceDataGridPreviousVersionsMenuItem";
            resources.ApplyResources(this.sourceDataGridPreviousVersionsMenuItem, "sourceDataGridPreviousVersionsMenuItem");
            this.sourceDataGridPreviousVersionsMenuItem.Click += new System.EventHandler(this.sourceDataGridPreviousVersionsMenuItem_Click);
            // 
            // targetDataGridContextMenuStrip
            // 
            this.targetDataGridContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.targetDataGridOpenMenuItem,
            this.targetDataGridOpenFileStreamMenuItem,
            this.toolStripSeparator7,
            this.targetDataGridSaveAttachmentsMenuItem});
            this.targetDataGridContextMenuStrip.Name = "targetDataGridContextMenuStrip";
            resources.ApplyResources(this.targetDataGridContextMenuStrip, "targetDataGridContextMenuStrip");
            // 
            // targetDataGridOpenMenuItem
            // 
            this.targetDataGridOpenMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_openitem;
            this.targetDataGridOpenMenuItem.Name = "targetDataGridOpenMenuItem";
            resources.ApplyResources(this.targetDataGridOpenMenuItem, "targetDataGridOpenMenuItem");
            this.targetDataGridOpenMenuItem.Click += new System.EventHandler(this.targetDataGridOpenMenuItem_Click);
            // 
            // targetDataGridOpenFileStreamMenuItem
            // 
            this.targetDataGridOpenFileStreamMenuItem.Name = "targetDataGridOpenFileStreamMenuItem";
            resources.ApplyResources(this.targetDataGridOpenFileStreamMenuItem, "targetDataGridOpenFileStreamMenuItem");
            this.targetDataGridOpenFileStreamMenuItem.Click += new System.EventHandler(this.targetDataGridOpenFileStreamMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // targetDataGridSaveAttachmentsMenuItem
            // 
            this.targetDataGridSaveAttachmentsMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.IMG_PAPERCLIP;
            this.targetDataGridSaveAttachmentsMenuItem.Name = "targetDataGridSaveAttachmentsMenuItem";
            resources.ApplyResources(this.targetDataGridSaveAttachmentsMenuItem, "targetDataGridSaveAttachmentsMenuItem");
            this.targetDataGridSaveAttachmentsMenuItem.Click += new System.EventHandler(this.targetDataGridSaveAttachmentsMenuItem_Click);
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
            this.sourcesNodeFindMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_find;
            this.sourcesNodeFindMenuItem.Name = "sourcesNodeFindMenuItem";
            resources.ApplyResources(this.sourcesNodeFindMenuItem, "sourcesNodeFindMenuItem");
            // 
            // sourcesNodeSaveLicensingInformationMenuItem
            // 
            this.sourcesNodeSaveLicensingInformationMenuItem.Name = "sourcesNodeSaveLicensingInformationMenuItem";
            resources.ApplyResources(this.sourcesNodeSaveLicensingInformationMenuItem, "sourcesNodeSaveLicensingInformationMenuItem");
            // 
            // sourcesNodeCloseAllStoresMenuItem
            // 
            this.sourcesNodeCloseAllStoresMenuItem.Name = "sourcesNodeCloseAllStoresMenuItem";
            resources.ApplyResources(this.sourcesNodeCloseAllStoresMenuItem, "sourcesNodeCloseAllStoresMenuItem");
            // 
            // targetsNodeContextMenuStrip
            // 
            this.targetsNodeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.targetsNodeCloseAllStoresMenuItem});
            this.targetsNodeContextMenuStrip.Name = "contextMenuStrip1";
            resources.ApplyResources(this.targetsNodeContextMenuStrip, "targetsNodeContextMenuStrip");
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
            this.sourceNodeFindMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_find;
            this.sourceNodeFindMenuItem.Name = "sourceNodeFindMenuItem";
            resources.ApplyResources(this.sourceNodeFindMenuItem, "sourceNodeFindMenuItem");
            // 
            // sourceNodeExportMenuItem
            // 
            this.sourceNodeExportMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_export;
            this.sourceNodeExportMenuItem.Name = "sourceNodeExportMenuItem";
            resources.ApplyResources(this.sourceNodeExportMenuItem, "sourceNodeExportMenuItem");
            // 
            // sourceNodePropertiesMenuItem
            // 
            this.sourceNodePropertiesMenuItem.Name = "sourceNodePropertiesMenuItem";
            resources.ApplyResources(this.sourceNodePropertiesMenuItem, "sourceNodePropertiesMenuItem");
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
            this.sourceSiteNodeCopyMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_copy;
            this.sourceSiteNodeCopyMenuItem.Name = "sourceSiteNodeCopyMenuItem";
            resources.ApplyResources(this.sourceSiteNodeCopyMenuItem, "sourceSiteNodeCopyMenuItem");
            // 
            // sourceSiteNodeFindMenuItem
            // 
            this.sourceSiteNodeFindMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_find;
            this.sourceSiteNodeFindMenuItem.Name = "sourceSiteNodeFindMenuItem";
            resources.ApplyResources(this.sourceSiteNodeFindMenuItem, "sourceSiteNodeFindMenuItem");
            // 
            // sourceSiteNodeExportMenuItem
            // 
            this.sourceSiteNodeExportMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_export;
            this.sourceSiteNodeExportMenuItem.Name = "sourceSiteNodeExportMenuItem";
            resources.ApplyResources(this.sourceSiteNodeExportMenuItem, "sourceSiteNodeExportMenuItem");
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
            this.sourceListFolderNodeCopyMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_copy;
            this.sourceListFolderNodeCopyMenuItem.Name = "sourceListFolderNodeCopyMenuItem";
            resources.ApplyResources(this.sourceListFolderNodeCopyMenuItem, "sourceListFolderNodeCopyMenuItem");
            // 
            // sourceListFolderNodeFindMenuItem
            // 
            this.sourceListFolderNodeFindMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_find;
            this.sourceListFolderNodeFindMenuItem.Name = "sourceListFolderNodeFindMenuItem";
            resources.ApplyResources(this.sourceListFolderNodeFindMenuItem, "sourceListFolderNodeFindMenuItem");
            // 
            // sourceListFolderNodeExportMenuItem
            // 
            this.sourceListFolderNodeExportMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_export;
            this.sourceListFolderNodeExportMenuItem.Name = "sourceListFolderNodeExportMenuItem";
            resources.ApplyResources(this.sourceListFolderNodeExportMenuItem, "sourceListFolderNodeExportMenuItem");
            // 
            // targetNodeContextMenuStrip
            // 
            this.targetNodeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.targetNodePasteMenuItem,
            this.targetNodeLaunchInBrowserMenuItem,
            this.targetNodeCloseStoreMenuItem});
            this.targetNodeContextMenuStrip.Name = "targetNodeContextMenuStrip";
            resources.ApplyResources(this.targetNodeContextMenuStrip, "targetNodeContextMenuStrip");
            // 
            // targetNodePasteMenuItem
            // 
            this.targetNodePasteMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_paste;
            this.targetNodePasteMenuItem.Name = "targetNodePasteMenuItem";
            resources.ApplyResources(this.targetNodePasteMenuItem, "targetNodePasteMenuItem");
            // 
            // targetNodeLaunchInBrowserMenuItem
            // 
            this.targetNodeLaunchInBrowserMenuItem.Name = "targetNodeLaunchInBrowserMenuItem";
            resources.ApplyResources(this.targetNodeLaunchInBrowserMenuItem, "targetNodeLaunchInBrowserMenuItem");
            // 
            // targetNodeCloseStoreMenuItem
            // 
            this.targetNodeCloseStoreMenuItem.Name = "targetNodeCloseStoreMenuItem";
            resources.ApplyResources(this.targetNodeCloseStoreMenuItem, "targetNodeCloseStoreMenuItem");
            // 
            // targetSiteListFolderNodeContextMenuStrip
            // 
            this.targetSiteListFolderNodeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.targetSiteListFolderNodePasteMenuItem,
            this.targetSiteListFolderNodeLaunchInBrowserMenuItem});
            this.targetSiteListFolderNodeContextMenuStrip.Name = "targetSiteListFolderNodeContextMenuStrip";
            resources.ApplyResources(this.targetSiteListFolderNodeContextMenuStrip, "targetSiteListFolderNodeContextMenuStrip");
            // 
            // targetSiteListFolderNodePasteMenuItem
            // 
            this.targetSiteListFolderNodePasteMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_paste;
            this.targetSiteListFolderNodePasteMenuItem.Name = "targetSiteListFolderNodePasteMenuItem";
            resources.ApplyResources(this.targetSiteListFolderNodePasteMenuItem, "targetSiteListFolderNodePasteMenuItem");
            // 
            // targetSiteListFolderNodeLaunchInBrowserMenuItem
            // 
            this.targetSiteListFolderNodeLaunchInBrowserMenuItem.Name = "targetSiteListFolderNodeLaunchInBrowserMenuItem";
            resources.ApplyResources(this.targetSiteListFolderNodeLaunchInBrowserMenuItem, "targetSiteListFolderNodeLaunchInBrowserMenuItem");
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
            this.targetSqlObjectPasteMenuItem});
            this.targetSqlObjectContextMenuStrip.Name = "targetSqlObjectContextMenuStrip";
            resources.ApplyResources(this.targetSqlObjectContextMenuStrip, "targetSqlObjectContextMenuStrip");
            // 
            // targetSqlObjectPasteMenuItem
            // 
            this.targetSqlObjectPasteMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_paste;
            this.targetSqlObjectPasteMenuItem.Name = "targetSqlObjectPasteMenuItem";
            resources.ApplyResources(this.targetSqlObjectPasteMenuItem, "targetSqlObjectPasteMenuItem");
            // 
            // targetSqlStoreContextMenuStrip
            // 
            this.targetSqlStoreContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.targetSqlStorePasteMenuItem,
            this.targetSqlStoreCloseStoreMenuItem});
            this.targetSqlStoreContextMenuStrip.Name = "targetSqlStoreContextMenuStrip";
            resources.ApplyResources(this.targetSqlStoreContextMenuStrip, "targetSqlStoreContextMenuStrip");
            // 
            // targetSqlStorePasteMenuItem
            // 
            this.targetSqlStorePasteMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_paste;
            this.targetSqlStorePasteMenuItem.Name = "targetSqlStorePasteMenuItem";
            resources.ApplyResources(this.targetSqlStorePasteMenuItem, "targetSqlStorePasteMenuItem");
            // 
            // targetSqlStoreCloseStoreMenuItem
            // 
            this.targetSqlStoreCloseStoreMenuItem.Name = "targetSqlStoreCloseStoreMenuItem";
            resources.ApplyResources(this.targetSqlStoreCloseStoreMenuItem, "targetSqlStoreCloseStoreMenuItem");
            // 
            // SharePointMainForm
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStripContainer1);
            this.DoubleBuffered = true;
            this.KeyPreview = true;
            this.MainMenuStrip = this.mainFormMenuStrip;
            this.Name = "SharePointMainForm";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.SharePointMainForm_HelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SharePointMainForm_FormClosing);
            this.Load += new System.EventHandler(this.SharePointMainForm_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.SharePointMainForm_DragDrop);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.SharePointMainForm_DragOver);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.SharePointMainForm_HelpRequested);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SharePointMainForm_KeyDown);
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
            this.targetDataGridContextMenuStrip.ResumeLayout(false);
            this.sourcesNodeContextMenuStrip.ResumeLayout(false);
            this.targetsNodeContextMenuStrip.ResumeLayout(false);
            this.sourceNodeContextMenuStrip.ResumeLayout(false);
            this.sourceSiteNodeContextMenuStrip.ResumeLayout(false);
            this.sourceListFolderNodeContextMenuStrip.ResumeLayout(false);
            this.targetNodeContextMenuStrip.ResumeLayout(false);
            this.targetSiteListFolderNodeContextMenuStrip.ResumeLayout(false);
            this.targetSqlObjectContextMenuStrip.ResumeLayout(false);
            this.targetSqlStoreContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
