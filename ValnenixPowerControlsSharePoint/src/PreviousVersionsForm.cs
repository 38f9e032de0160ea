/*
 * Shows the items of an injected list provider in a read-only, single-select grid and runs
 * commands on the selected row: open, open file stream, copy, export, save attachments, or drag it
 * out. The constructor stores the providers and image lists, and the grid is filled only when
 * LoadItems is called. Main-menu, context-menu and grid events all feed a few private functions,
 * which ask PowerControlsStaticFunctions whether each action is allowed. Main-menu enabled states
 * are recomputed on Load and on every selection change. Opening is handed to the public
 * showOpenItemFormDelegate and works only when the provider is a PreviousVersionsListProvider.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Valnenix.Controls;

using Valnenix.Help.HelpProvider;
using SharePointTypes=Valnenix.PowerControls.Types;

using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.SharePoint;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.Diagnostics;

namespace Valnenix.PowerControls.SharePoint
{
	public class PreviousVersionsForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Signature for the open callback; OpenItem calls it with this form as owner, the grid,
		/// the provider's StoreIndex and false for isTarget.
		/// </summary>
		public delegate void ShowOpenItemFormDelegate(System.Windows.Forms.IWin32Window owner,ValnenixDataGridView dataGridView,int storeIndex,bool isTarget);

		/// <summary>
		/// Source of the grid rows; BeginDrag also reads items from it by row index, and OpenItem
		/// type-checks it.
		/// </summary>
		IListProvider listProvider;
		ICellFormatProvider listFormatProvider;
		ImageList columnImageList;
		/// <summary>
		/// Used only when exporting, where it is passed on to SharePointProcessManager.
		/// </summary>
		ImageList treeViewImageList;
		/// <summary>
		/// Left null by the constructor; while it is null, every open command does nothing.
		/// </summary>
		public ShowOpenItemFormDelegate showOpenItemFormDelegate=null;
		/// <summary>
		/// Used for the form's help, the grid's arrange-columns help, and passed on to the export
		/// and save-attachments dialogs.
		/// </summary>
		IHelpProvider helpProvider;

		#region Windows Form Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		#endregion

		public PreviousVersionsForm(IListProvider listProvider, ICellFormatProvider listFormatProvider,
			ImageList columnImageList, ImageList treeViewImageList, IHelpProvider helpProvider)
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// Store the list provider object that provides the items and events to the source data view.
			// Store the ICellFormatProvider that controls the formatting of the values displayed in the
			// source data grid.
			// Store the column image list to display images for the column headers.
			// Store the treeview image list to display images for the treeview on the export selection form.
			// Store the help provider to launch help from this form.
			this.listProvider = listProvider;
			this.listFormatProvider = listFormatProvider;
			this.columnImageList = columnImageList;
			// Needs dataGridView, so it must follow InitializeComponent; it replaces the null
			// ColumnImageList that the designer code sets.
			dataGridView.ColumnImageList=this.columnImageList;
			this.treeViewImageList = treeViewImageList;
			this.helpProvider = helpProvider;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The context menu strip is created with this components container, so disposing the
			// container also frees it.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	
		/// <summary>
		/// Nothing in this class calls this. The provider goes to the grid even when null, but the
		/// status label is refreshed only for a non-null provider.
		/// </summary>
		public void LoadItems()
		{
			dataGridView.LoadItems(this.listProvider, this.listFormatProvider); 
            if (listProvider != null)
            {
                PowerControlsStaticFunctions.UpdateDataGridStatusText(dataGridView, itemsStatusLabel);
            }
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// KeyPreview is set in InitializeComponent, so the form gets Escape even when the grid
			// has focus; the base handler still runs after Close.
			if (e.KeyCode == Keys.Escape)
			{
				this.Close();
			}

			base.OnKeyDown (e);
		}

        #region Click Events
        void dataGridOpenMenuItem_Click(object sender, EventArgs e)
        {
            OpenItem();
        }

        void dataGridCopyMenuItem_Click(object sender, EventArgs e)
        {
            CopyItem();
        }

        void dataGridExportMenuItem_Click(object sender, EventArgs e)
        {
            ExportItem();
        }

        void dataGridSaveAttachmentsMenuItem_Click(object sender, EventArgs e)
        {
            SaveAttachments();
        }

        void dataGridView_ContextMenuNeeded(object sender, Valnenix.Controls.DataGridContextMenuNeededEventArgs args)
        {
            // Recomputed each time the menu is requested, so it matches the selection at
            // right-click time; the copy and export items are never disabled here and rely on the
            // guards in CopyItem and ExportItem.
            int selectedRowCount = dataGridView.SelectedRowCount;
            dataGridSaveAttachmentsMenuItem.Enabled = PowerControlsStaticFunctions.AllowSaveAttachments(dataGridView, selectedRowCount);
            dataGridOpenFileStreamMenuItem.Enabled = PowerControlsStaticFunctions.AllowOpenFileStream(dataGridView, selectedRowCount);
            dataGridOpenMenuItem.Enabled = PowerControlsStaticFunctions.AllowOpenItem(dataGridView, selectedRowCount);

            // Handing the strip back through the event args is how the grid learns which menu to
            // show.
            args.MenuStrip = dataGridContextMenuStrip;
        }

        void saveAttachmentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveAttachments();
        }

        void openFileStreamToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileStream();
        }

        void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CopyItem();
        }

        void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExportItem();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Starts dragging the selected item when exactly one row is selected.
        /// </summary>       
        void dataGridView_BeginDrag(object sender, EventArgs e)
        {
            // MultiSelect is false, so this is the normal case; the grid's row index is passed
            // straight to GetItem as the provider index.
            if (dataGridView.SelectedRowCount == 1)
            {
                object item = listProvider.GetItem(dataGridView.SelectedRows[0].Index);
                // Items that are not IPowerControlsObject start no drag.
                if (item != null && item is IPowerControlsObject)
                {
                    List<IPowerControlsObject> powerControlsObjects = new List<IPowerControlsObject>();
                    powerControlsObjects.Add((IPowerControlsObject)item);

                    DataObject dataObj = new DataObject();
                    // The payload is a one-element list stored under the format name of
                    // System.Object with autoConvert off, so a drop target must ask for that exact
                    // format.
                    dataObj.SetData(typeof(object).FullName, false, powerControlsObjects);
                    DoDragDrop(dataObj, DragDropEffects.Copy);
                }
            }
        }       

        /// <summary>
        /// Event handler for when the user is opening SelectedItems on the DataGridView
        /// </summary>
        /// <param name="sender">Object that raised the event, expected to be the _dataGridView</param>
        /// <param name="e">Event Args for the OpenSelectedItems</param>
        void dataGridView_OpenSelectedItems(object sender, EventArgs e)
        {
            OpenItem();
        }
       
        void openItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenItem();
        }

        void dataGridOpenFileStreamMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileStream();
        }
        
        void dataGridView_SelectionChanged(object sender, EventArgs e)
        {
            PowerControlsStaticFunctions.UpdateDataGridStatusText(dataGridView, itemsStatusLabel);
            UpdateMenus();
        }

        void PreviousVersionsForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp();
        }
        
        void dataGridView_ArrangeColumnsHelpRequested(object sender, EventArgs e)
        {
            helpProvider.ShowHelpTopic(1029);
        }

        /// <summary>
        /// Event handler for when the PreviousVersionsForm is loading.
        /// </summary>
        /// <param name="sender">Object that raised the event, expected to be the PreviousVersionsForm</param>
        /// <param name="e">Event Args for the Load</param>       
        void PreviousVersionsForm_Load(object sender, EventArgs e)
        {
            // Sets the main-menu state before any SelectionChanged event arrives.
            UpdateMenus();
        }
        #endregion

        #region Functions
        protected void ShowHelp()
        {
            helpProvider.ShowHelpTopic(1049);
        }

        private void OpenItem()
        {
            // No error is shown: a null delegate, or a provider of another type, makes the open
            // command a silent no-op.
            if (showOpenItemFormDelegate != null)
            {
                PreviousVersionsListProvider previousVersionsListProvider = listProvider as PreviousVersionsListProvider;
                if (previousVersionsListProvider != null)
                {
                    showOpenItemFormDelegate(this, dataGridView, previousVersionsListProvider.StoreIndex, false);
                }
            }
        }

        private void OpenFileStream()
        {
            PowerControlsStaticFunctions.OpenFileStream(dataGridView);
        }
        
        private void CopyItem()
        {
            // An empty selection copies nothing; the objects go to the shared SharePointClipboard
            // instance returned by GetInstance.
            if (dataGridView.SelectedRowCount > 0)
            {
                List<IPowerControlsObject> powerControlsObjets =
                    PowerControlsStaticFunctions.GetSelectedDataGridObjects(dataGridView);
                SharePointClipboard.GetInstance().AddClipboardData(powerControlsObjets);
            }
        }       

        /// <summary>
        /// Export the items that are selected in the grid.
        /// </summary>
        private void ExportItem()
        {
            String sMethodName = "PreviousVersionsForm::ExportItem";
            Logger.MethodStart(sMethodName);
            List<IPowerControlsObject> powerControlsObjects =
                PowerControlsStaticFunctions.GetSelectedDataGridObjects(dataGridView);
            // A null or empty selection only writes an error to the log and skips the export.
            if (powerControlsObjects != null && powerControlsObjects.Count > 0)
            {
                // This form is passed as owner, together with the tree image list and help
                // provider.
                SharePointProcessManager.ExportObjectWithOneVersionOnly(powerControlsObjects, this, treeViewImageList,
                    helpProvider);
            }
            else
            {
                Logger.Write(sMethodName + " attempted to Export an item but there are no selected objects.",
                    TraceLevel.Error);
            }
            Logger.MethodEnd(sMethodName);
        }

        private void SaveAttachments()
        {
            String sMethodName = "PreviousVersionsForm.SaveAttachments";
            Logger.MethodStart(sMethodName);
            int count = dataGridView.SelectedRowCount;
            // Same check that enables the save-attachments menu items, repeated here because the
            // action can also be reached through the other menu.
            if (PowerControlsStaticFunctions.AllowSaveAttachments(dataGridView, count))
            {
                List<IPowerControlsObject> powerControlsObjects = PowerControlsStaticFunctions.GetSelectedDataGridObjects((dataGridView));
                // Only a selection of exactly one object opens the dialog.
                if (powerControlsObjects != null && powerControlsObjects.Count == 1)
                {
                    SharePointSaveAttachmentsDialog saveAttachmentsForm = new SharePointSaveAttachmentsDialog(powerControlsObjects[0], helpProvider);
                    // The dialog is modal over this form; anything but OK saves nothing.
                    if (DialogResult.OK == saveAttachmentsForm.ShowDialog(this))
                    {
                        // Saves just the attachments chosen in the dialog, to its chosen path,
                        // with a new LicenseProvider each time.
                        PowerControlsStaticFunctions.SaveAttachments(powerControlsObjects[0], saveAttachmentsForm.SelectedAttachments, saveAttachmentsForm.SaveAttachmentsPath, new LicenseProvider());
                    }
                }
                else if (powerControlsObjects == null)
                {
                    Logger.Write(sMethodName + " attempted to Save an item's Attachments but their are no selected objects.",
                        TraceLevel.Error);
                }
                else
                {
                    Logger.Write(sMethodName + " attempted to Save an item's Attachments but more then one item was selected.",
                        TraceLevel.Error);
                }
            }
            Logger.MethodEnd(sMethodName);
        }

        /// <summary>
        /// Updates Menu Items.
        /// </summary>
        private void UpdateMenus()
        {
            // The count is read once and given to every Allow check, so all items are judged on
            // the same selection.
            int selectedRowCount = dataGridView.SelectedRowCount;

            //enable Attachments and FileStream menu items if one and only one item is selected on one of the grids
            saveAttachmentsToolStripMenuItem.Enabled = PowerControlsStaticFunctions.AllowSaveAttachments(dataGridView, selectedRowCount);
            openFileStreamToolStripMenuItem.Enabled = PowerControlsStaticFunctions.AllowOpenFileStream(dataGridView, selectedRowCount);

            // enable  ToolsStripMenuItems to open or export if the object is selected and is a Power Controls object
            openItemToolStripMenuItem.Enabled = PowerControlsStaticFunctions.AllowOpenItem(dataGridView, selectedRowCount);
            // Copy and export are gated here only; the context menu leaves its copy and export
            // items enabled.
            copyToolStripMenuItem.Enabled = PowerControlsStaticFunctions.AllowCopyItem(dataGridView, selectedRowCount);
            exportToolStripMenuItem.Enabled = PowerControlsStaticFunctions.AllowExportItem(dataGridView, selectedRowCount);
        }
        #endregion
		/// <summary>
		/// Designer layout: a read-only, full-row, single-select virtual-mode grid that can start
		/// drags, plus the main and context menus. The event handlers are attached here, so none of
		/// them fires before this runs.
		/// </summary>
		void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreviousVersionsForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridToolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.dataGridStatusStrip = new System.Windows.Forms.StatusStrip();
            this.itemsStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.loadingSourceProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.dataGridView = new Valnenix.Controls.ValnenixDataGridView();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileStreamToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAttachmentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataGridContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.dataGridOpenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataGridOpenFileStreamMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataGridCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataGridExportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.dataGridSaveAttachmentsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataGridToolStripContainer.BottomToolStripPanel.SuspendLayout();
            this.dataGridToolStripContainer.ContentPanel.SuspendLayout();
            this.dataGridToolStripContainer.SuspendLayout();
            this.dataGridStatusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.menuStrip.SuspendLayout();
            this.dataGridContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridToolStripContainer
            // 
            // 
            // dataGridToolStripContainer.BottomToolStripPanel
            // 
            this.dataGridToolStripContainer.BottomToolStripPanel.Controls.Add(this.dataGridStatusStrip);
            // 
            // dataGridToolStripContainer.ContentPanel
            // 
            this.dataGridToolStripContainer.ContentPanel.Controls.Add(this.dataGridView);
            resources.ApplyResources(this.dataGridToolStripContainer.ContentPanel, "dataGridToolStripContainer.ContentPanel");
            resources.ApplyResources(this.dataGridToolStripContainer, "dataGridToolStripContainer");
            this.dataGridToolStripContainer.Name = "dataGridToolStripContainer";
            // 
            // dataGridStatusStrip
            // 
            resources.ApplyResources(this.dataGridStatusStrip, "dataGridStatusStrip");
            this.dataGridStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itemsStatusLabel,
            this.loadingSourceProgressBar});
            this.dataGridStatusStrip.Name = "dataGridStatusStrip";
            // 
            // itemsStatusLabel
            // 
            this.itemsStatusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.itemsStatusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.itemsStatusLabel.Name = "itemsStatusLabel";
            resources.ApplyResources(this.itemsStatusLabel, "itemsStatusLabel");
            // 
            // loadingSourceProgressBar
            // 
            this.loadingSourceProgressBar.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.loadingSourceProgressBar.MarqueeAnimationSpeed = 0;
            this.loadingSourceProgressBar.Name = "loadingSourceProgressBar";
            resources.ApplyResources(this.loadingSourceProgressBar, "loadingSourceProgressBar");
            this.loadingSourceProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToOrderColumns = true;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.ColumnImageList = null;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle6;
            resources.ApplyResources(this.dataGridView, "dataGridView");
            this.dataGridView.DragSource = true;
            this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridView.EnableHeadersVisualStyles = false;
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.VirtualMode = true;
            this.dataGridView.ArrangeColumnsHelpRequested += new System.EventHandler<System.EventArgs>(this.dataGridView_ArrangeColumnsHelpRequested);
            this.dataGridView.ContextMenuNeeded += new System.EventHandler<Valnenix.Controls.DataGridContextMenuNeededEventArgs>(this.dataGridView_ContextMenuNeeded);
            this.dataGridView.BeginDrag += new System.EventHandler<System.EventArgs>(this.dataGridView_BeginDrag);
            this.dataGridView.OpenSelectedItems += new System.EventHandler<System.EventArgs>(this.dataGridView_OpenSelectedItems);
            this.dataGridView.SelectionChanged += new System.EventHandler(this.dataGridView_SelectionChanged);
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.toolsToolStripMenuItem});
            resources.ApplyResources(this.menuStrip, "menuStrip");
            this.menuStrip.Name = "menuStrip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openItemToolStripMenuItem,
            this.openFileStreamToolStripMenuItem,
            this.saveAttachmentsToolStripMenuItem,
            this.toolStripSeparator1,
            this.closeToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // openItemToolStripMenuItem
            // 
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
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            resources.ApplyResources(this.closeToolStripMenuItem, "closeToolStripMenuItem");
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem});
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
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportToolStripMenuItem});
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
            // dataGridContextMenuStrip
            // 
            this.dataGridContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dataGridOpenMenuItem,
            this.dataGridOpenFileStreamMenuItem,
            this.dataGridCopyMenuItem,
            this.dataGridExportMenuItem,
            this.toolStripSeparator6,
            this.dataGridSaveAttachmentsMenuItem});
            this.dataGridContextMenuStrip.Name = "sourceDataGridContextMenuStrip";
            resources.ApplyResources(this.dataGridContextMenuStrip, "dataGridContextMenuStrip");
            // 
            // dataGridOpenMenuItem
            // 
            this.dataGridOpenMenuItem.Name = "dataGridOpenMenuItem";
            resources.ApplyResources(this.dataGridOpenMenuItem, "dataGridOpenMenuItem");
            this.dataGridOpenMenuItem.Click += new System.EventHandler(this.dataGridOpenMenuItem_Click);
            // 
            // dataGridOpenFileStreamMenuItem
            // 
            this.dataGridOpenFileStreamMenuItem.Name = "dataGridOpenFileStreamMenuItem";
            resources.ApplyResources(this.dataGridOpenFileStreamMenuItem, "dataGridOpenFileStreamMenuItem");
            this.dataGridOpenFileStreamMenuItem.Click += new System.EventHandler(this.dataGridOpenFileStreamMenuItem_Click);
            // 
            // dataGridCopyMenuItem
            // 
            this.dataGridCopyMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_copy;
            this.dataGridCopyMenuItem.Name = "dataGridCopyMenuItem";
            resources.ApplyResources(this.dataGridCopyMenuItem, "dataGridCopyMenuItem");
            this.dataGridCopyMenuItem.Click += new System.EventHandler(this.dataGridCopyMenuItem_Click);
            // 
            // dataGridExportMenuItem
            // 
            this.dataGridExportMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_export;
            this.dataGridExportMenuItem.Name = "dataGridExportMenuItem";
            resources.ApplyResources(this.dataGridExportMenuItem, "dataGridExportMenuItem");
            this.dataGridExportMenuItem.Click += new System.EventHandler(this.dataGridExportMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // dataGridSaveAttachmentsMenuItem
            // 
            this.dataGridSaveAttachmentsMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.IMG_PAPERCLIP;
            this.dataGridSaveAttachmentsMenuItem.Name = "dataGridSaveAttachmentsMenuItem";
            resources.ApplyResources(this.dataGridSaveAttachmentsMenuItem, "dataGridSaveAttachmentsMenuItem");
            this.dataGridSaveAttachmentsMenuItem.Click += new System.EventHandler(this.dataGridSaveAttachmentsMenuItem_Click);
            // 
            // PreviousVersionsForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridToolStripContainer);
            this.Controls.Add(this.menuStrip);
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip;
            this.Name = "PreviousVersionsForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.PreviousVersionsForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.PreviousVersionsForm_HelpRequested);
            this.dataGridToolStripContainer.BottomToolStripPanel.ResumeLayout(false);
            this.dataGridToolStripContainer.BottomToolStripPanel.PerformLayout();
            this.dataGridToolStripContainer.ContentPanel.ResumeLayout(false);
            this.dataGridToolStripContainer.ResumeLayout(false);
            this.dataGridToolStripContainer.PerformLayout();
            this.dataGridStatusStrip.ResumeLayout(false);
            this.dataGridStatusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.dataGridContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        /// <summary>
        /// Created and laid out in InitializeComponent; each is null until it runs.
        /// </summary>
        private ToolStripContainer dataGridToolStripContainer;
        private StatusStrip dataGridStatusStrip;
        private ToolStripStatusLabel itemsStatusLabel;
        private ToolStripProgressBar loadingSourceProgressBar;
        private ValnenixDataGridView dataGridView;
        private MenuStrip menuStrip;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem saveAttachmentsToolStripMenuItem;
        private ToolStripMenuItem closeToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem exportToolStripMenuItem;
        private ContextMenuStrip dataGridContextMenuStrip;
        private ToolStripMenuItem dataGridOpenMenuItem;
        private ToolStripMenuItem dataGridCopyMenuItem;
        private ToolStripMenuItem dataGridExportMenuItem;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem dataGridSaveAttachmentsMenuItem;
        private ToolStripMenuItem openItemToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem openFileStreamToolStripMenuItem;
        private ToolStripMenuItem dataGridOpenFileStreamMenuItem;
	}
}
