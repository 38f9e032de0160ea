using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Valnenix.Controls;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.Types;
namespace Valnenix.PowerControls.SharePoint {
    public partial class SharePointMainForm : Form {

        #region Event Handlers
        private void sourceDataGridCopyMenuItem_Click(object sender, EventArgs e) {
            // The context menu path checks AllowCopy for the source grid without checking focus.
            // The copied objects go into the single shared SharePointClipboard that paste reads
            // from.
            if (AllowCopy(PowerControlsStaticFunctions.FocusedControl.SourceDataGrid)) {
                List<IPowerControlsObject> selectedDataGridObjects = PowerControlsStaticFunctions.GetSelectedDataGridObjects(sourceDataGridView);
                SharePointClipboard.GetInstance().AddClipboardData(selectedDataGridObjects);
            }
        }

        private void sourceDataGridSelectAllMenuItem_Click(object sender, EventArgs e) {
            SelectAllDataGridItems(sourceDataGridView);
        }

        private void sourceDataGridExportMenuItem_Click(object sender, EventArgs e) {
            ExportDataGridItems(sourceDataGridView);
        }

        private void sourceDataGridSaveAttachmentsMenuItem_Click(object sender, EventArgs e) {
            // Both grids' context menus call the same parameterless routine, so which grid's
            // selection is used is not decided here.
            ItemsSaveAttachments();
        }

        private void targetDataGridSaveAttachmentsMenuItem_Click(object sender, EventArgs e) {
            ItemsSaveAttachments();
        }

        private void sourceDataGridPreviousVersionsMenuItem_Click(object sender, EventArgs e) {
            ShowPreviousVersionsForSource();
        }

        private void targetDataGridOpenMenuItem_Click(object sender, EventArgs e) {
            // Nothing happens unless the grid's ListProvider is a SharePointListProvider. Target
            // grids pass true as the last argument and source grids pass false.
            if (targetDataGridView.ListProvider is SharePointListProvider listProvider) {
                ShowOpenItemForm(this, targetDataGridView, listProvider.StoreIndex, true);
            }
        }

        /// <summary>
        /// Source grid open is reached through the grid's OpenSelectedItems event. It uses the same
        /// provider check as the menu paths.
        /// </summary>
        private void sourceDataGridView_OpenSelectedItems(object sender, EventArgs e) {
            if (sourceDataGridView.ListProvider is SharePointListProvider listProvider) {
                ShowOpenItemForm(this, sourceDataGridView, listProvider.StoreIndex, false);
            }
        }

        private void targetDataGridView_OpenSelectedItems(object sender, EventArgs e) {
            if (targetDataGridView.ListProvider is SharePointListProvider listProvider) {
                ShowOpenItemForm(this, targetDataGridView, listProvider.StoreIndex, true);
            }
        }

        /// <summary>
        /// The menus are rebuilt from the control that actually has focus, not assumed to be this
        /// grid. The status label is still always this grid's.
        /// </summary>
        private void sourceDataGridView_SelectionChanged(object sender, EventArgs e) {
            UpdateMenusAndToolbars(GetFocusedControl());
            PowerControlsStaticFunctions.UpdateDataGridStatusText(sourceDataGridView, itemsSourceStatusLabel);
        }

        private void targetDataGridView_SelectionChanged(object sender, EventArgs e) {
            UpdateMenusAndToolbars(GetFocusedControl());
            PowerControlsStaticFunctions.UpdateDataGridStatusText(targetDataGridView, itemsTargetStatusLabel);
        }


        /// <summary>
        /// Handles the beginning of a dragdrop operation from the DataGridView
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="args">Param not used</param>
        private void sourceDataGridView_BeginDrag(object sender, EventArgs args) {
            List<IPowerControlsObject> selectedObjects = PowerControlsStaticFunctions.GetSelectedDataGridObjects(sourceDataGridView);

            // The payload is the list of selected objects taken when the drag begins. Selection
            // changes made during the drag do not alter what is dropped.
            DataObject dragData = new DataObject();
            //because we are gathering up Valnenix IPowerControlsObjects, we need to set this type so that CLMDropDestinationHelper
            //does not dig down looking for an Xml row to interpret it as a Business Object...
            dragData.SetData("System.Object", false, selectedObjects);
            // DoDragDrop does not return until the drag ends, so the focus call after it runs only
            // once the drop or cancel is done.
            DoDragDrop(dragData, DragDropEffects.Copy);
            // Without this, focus can stay wherever the drag left it. Menus and toolbars would
            // then be set for the wrong pane.
            sourceDataGridView.Focus(); //give it back to the datagrid after dragging has ended...
        }

        /// <summary>
        /// Handles the notification that the StoreDataGridView has finished loading items
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void sourceDataGridView_LoadItemsCompleted(object sender, DataGridViewLoadItemsCompletedEventArgs e) {
            // The marquee is stopped and hidden whether the load succeeded or failed. Refresh
            // repaints the strip at once instead of waiting for the next paint.
            loadingSourceProgressBar.MarqueeAnimationSpeed = 0;
            loadingSourceProgressBar.Visible = false;
            sourceDataGridStatusStrip.Refresh();
            PowerControlsStaticFunctions.UpdateDataGridStatusText(sourceDataGridView, itemsSourceStatusLabel);

            // The status text was refreshed above, before this check. On error the failure is
            // reported first, and then the grid is reloaded with an empty provider so rows from
            // the failed load do not stay visible.
            if (e.Error != null) {
                // SelectedNode may not be a PowerControlsTreeNode, in which case selNode is null
                // when passed on.
                PowerControlsTreeNode selNode = sourceTreeView.SelectedNode as PowerControlsTreeNode;
                HandleDataGridViewException(sourceDataGridView, selNode, e.Error);

                //clear out the DataGrid...
                sourceDataGridView.LoadItems(new SharePointListProvider(null, 0), listFormatProvider);
            }
        }

        /// <summary>
        /// Handles the notification that the TargetDataGridView has finished loading items
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void targetDataGridView_LoadItemsCompleted(object sender, DataGridViewLoadItemsCompletedEventArgs e) {
            // Stopped and hidden on both the success and the error path, like the source progress
            // bar.
            loadingTargetProgressBar.MarqueeAnimationSpeed = 0;
            loadingTargetProgressBar.Visible = false;
            targetDataGridStatusStrip.Refresh();
            PowerControlsStaticFunctions.UpdateDataGridStatusText(targetDataGridView, itemsTargetStatusLabel);

            // Same order as the source grid: report the error, then reload with an empty provider
            // to clear what the failed load left.
            if (e.Error != null) {
                PowerControlsTreeNode selNode = targetTreeView.SelectedNode as PowerControlsTreeNode;
                HandleDataGridViewException(targetDataGridView, selNode, e.Error);

                //clear out the DataGrid...
                targetDataGridView.LoadItems(new SharePointListProvider(null, 0), listFormatProvider);
            }
        }

        /// <summary>
        /// Handles the notification that the DataGridView needs its context menu
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="args">DataGridMenuNeeded args</param>
        private void sourceDataGridView_ContextMenuNeeded(object sender, DataGridContextMenuNeededEventArgs args) {
            // The row count is read once and shared by every Allow check below, so all menu items
            // judge the same selection.
            int numberSelectedRows = sourceDataGridView.SelectedRowCount;

            //control whether Open enabled or not
            sourceDataGridOpenMenuItem.Enabled = PowerControlsStaticFunctions.AllowOpenItem(sourceDataGridView, numberSelectedRows);

            //control whether Export is enabled or not
            sourceDataGridExportMenuItem.Enabled = AllowExport(PowerControlsStaticFunctions.FocusedControl.SourceDataGrid);

            sourceDataGridSaveAttachmentsMenuItem.Enabled = PowerControlsStaticFunctions.AllowSaveAttachments(sourceDataGridView, numberSelectedRows);
            sourceDataGridPreviousVersionsMenuItem.Enabled = PowerControlsStaticFunctions.AllowPreviousVersions(sourceDataGridView, numberSelectedRows);
            sourceDataGridOpenFileStreamMenuItem.Enabled = PowerControlsStaticFunctions.AllowOpenFileStream(sourceDataGridView, numberSelectedRows);

            //set the context menu strip to the source datagrid we are showing...
            args.MenuStrip = sourceDataGridContextMenuStrip;
        }

        /// <summary>
        /// Handles the notification that the DataGridView needs its context menu
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="args">DataGridMenuNeeded args</param>
        private void targetDataGridView_ContextMenuNeeded(object sender, DataGridContextMenuNeededEventArgs args) {
            // The target menu only sets Open, Save Attachments and Open File Stream. Export and
            // previous versions are enabled only on the source menu.
            int numberSelectedRows = targetDataGridView.SelectedRowCount;

            //control whether Open enabled or not
            targetDataGridOpenMenuItem.Enabled = PowerControlsStaticFunctions.AllowOpenItem(targetDataGridView, numberSelectedRows);
            targetDataGridSaveAttachmentsMenuItem.Enabled = PowerControlsStaticFunctions.AllowSaveAttachments(targetDataGridView, numberSelectedRows);
            targetDataGridOpenFileStreamMenuItem.Enabled = PowerControlsStaticFunctions.AllowOpenFileStream(targetDataGridView, numberSelectedRows);

            //set the context menu strip to the target datagrid we are showing...
            args.MenuStrip = targetDataGridContextMenuStrip;
        }

        /// <summary>
        /// Handles the notification that a ArrangeColumns is request from the DataGridView
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void sourceDataGridView_ArrangeColumnsHelpRequested(object sender, EventArgs e) {
            // Both grids share the same help topic id for column arrangement, so a change here
            // must be made in both handlers.
            helpProvider.ShowHelpTopic(1029);
        }

        /// <summary>
        /// Handles the notification that a ArrangeColumns is request from the DataGridView
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void targetDataGridView_ArrangeColumnsHelpRequested(object sender, EventArgs e) {
            helpProvider.ShowHelpTopic(1029);
        }

        /// <summary>
        /// Handles the click event of the setDataToolStripMenuItem menuitem
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void useWizardToolStripMenuItem_Click(object sender, EventArgs e) {
            // A null node and an empty string are passed, the same arguments the source wizard
            // receives from the menu.
            RunDataWizard(null, string.Empty);
        }

        /// <summary>
        /// Handles the click event of the setSourceToolStripMenuItem menuitem
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void openSourceToolStripMenuItem_Click(object sender, EventArgs e) {
            // wasInitializedProperly is also set before the wizard runs, so both flags are in
            // place while RunSourceWizard executes.
            autoOpenSource = false; // Setting this property to false prevents the application from closing even though the user clicked Cancel in the Select Source Wizard.
            wasInitializedProperly = true;
            RunSourceWizard(null, string.Empty);
        }

        /// <summary>
        /// Handles the click event of the setTargetToolStripMenuItem menuitem
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void openTargetToolStripMenuItem_Click(object sender, EventArgs e) {
            RunTargetWizard();
        }

        /// <summary>
        /// Handles the click event of the findToolStripMenuItem menuitem
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void findToolStripMenuItem_Click(object sender, EventArgs e) {
            // Find works only from the focused source tree and only when its selected node is a
            // ValnenixTreeNode. Otherwise the click does nothing.
            if (sourceTreeView.Focused) {
                if (sourceTreeView.SelectedNode is ValnenixTreeNode selectedNode) {
                    ShowSearchForm(sourceTreeView, selectedNode);
                }
            }
        }

        /// <summary>
        /// Handles the click event of the exitToolStripMenuItem menuitem
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Handles the click event of the copyToolStripMenuItem menu item
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e) {
            if (sourceTreeView.Focused) {
                CopyNodeToClipboard(sourceTreeView, sourceTreeView.SelectedNode as ValnenixTreeNode);
            }
            else if (sourceDataGridView.Focused && AllowCopy(PowerControlsStaticFunctions.FocusedControl.SourceDataGrid)) {
                List<IPowerControlsObject> selectedItems = PowerControlsStaticFunctions.GetSelectedDataGridObjects(sourceDataGridView);
                SharePointClipboard.GetInstance().AddClipboardData(selectedItems);
            }
        }

        /// <summary>
        /// Handles the click event of the exportToolStripMenuItem menu item
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void exportToolStripMenuItem_Click(object sender, EventArgs e) {
            // These are two separate ifs, not else-if. Only one control holds focus at a time, so
            // at most one of them runs.
            if (sourceDataGridView.Focused) {
                ExportDataGridItems(sourceDataGridView);
            }
            if (sourceTreeView.Focused) {
                ExportNode(sourceTreeView, sourceTreeView.SelectedNode as ValnenixTreeNode);
            }
        }

        /// <summary>
        /// Handles the click event of the refreshToolStripMenuItem menu item
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void refreshToolStripMenuItem_Click(object sender, EventArgs e) {
            // Only the target side can be refreshed. Refreshing the target tree also reloads the
            // target grid, because the grid's contents follow the tree selection.
            if (targetTreeView.Focused) {
                RefreshTreeView(targetTreeView);
                RefreshDataGridView(targetDataGridView);
            }
            else if (targetDataGridView.Focused) {
                RefreshDataGridView(targetDataGridView);
            }
        }

        /// <summary>
        /// Handles the click event for the company home page menu and menu toolbar item
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void companyHomePageToolStripMenuItem_Click(object sender, EventArgs e) {
            PowerControlsStaticFunctions.LaunchCompanyWebsite(this);
        }

        /// <summary>
        /// Handles the click event for the product web page menu and menu toolbar item
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void productToolStripMenuItem_Click(object sender, EventArgs e) {
            PowerControlsStaticFunctions.LaunchProductWebsite(this);
        }

        /// <summary>
        /// Handles the click event for the company web page menu and menu toolbar item
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void companyWebPageToolStripButton_Click(object sender, EventArgs e) {
            // The toolbar button and the company home page menu item both open the same site.
            PowerControlsStaticFunctions.LaunchCompanyWebsite(this);
        }

        /// <summary>
        /// Close the focussed store
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void closeStoreToolStripMenuItem_Click(object sender, EventArgs e) {
            // Closing follows the focused tree. The selected node may be null after the cast and
            // is passed as is.
            if (sourceTreeView.Focused) {
                PromptAndCloseStore(sourceTreeView, sourceTreeView.SelectedNode as PowerControlsTreeNode);
            }
            else if (targetTreeView.Focused) {
                PromptAndCloseStore(targetTreeView, targetTreeView.SelectedNode as PowerControlsTreeNode);
            }
        }

        /// <summary>
        /// Close the all stores
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void closeAllStoresToolStripMenuItem_Click(object sender, EventArgs e) {
            // If neither tree is focused, no stores are closed.
            if (sourceTreeView.Focused) {
                PromptAndCloseAllStores(sourceTreeView);
            }
            else if (targetTreeView.Focused) {
                PromptAndCloseAllStores(targetTreeView);
            }
        }

        /// <summary>
        /// Handle the click event for the paste menu and menu toolbar item
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        /// <remarks>This applies to the User Data Tree only</remarks>
        private void pasteToolStripMenuItem_Click(object sender, EventArgs e) {
            // Paste acts only on the focused target tree. It takes whatever the last copy put into
            // the shared clipboard instance.
            if (targetTreeView.Focused) {
                SharePointClipboard localClipboard = SharePointClipboard.GetInstance();
                PasteToNode(targetTreeView, localClipboard.ClipboardData, targetTreeView.SelectedNode as ValnenixTreeNode);
            }
        }

        private void previousVersionsToolStripMenuItem_Click(object sender, EventArgs e) {
            ShowPreviousVersionsForSource();
        }

        private void openItemToolStripMenuItem_Click(object sender, EventArgs e) {
            // The focused grid decides which side is opened. If neither grid has focus, nothing
            // happens.
            if (sourceDataGridView.Focused) {
                if (sourceDataGridView.ListProvider is SharePointListProvider listProvider) {
                    ShowOpenItemForm(this, sourceDataGridView, listProvider.StoreIndex, false);
                }
            }
            else if (targetDataGridView.Focused) {
                if (targetDataGridView.ListProvider is SharePointListProvider listProvider) {
                    ShowOpenItemForm(this, targetDataGridView, listProvider.StoreIndex, true);
                }
            }
        }

        /// <summary>
        /// Opens the file steam that is contained in the selected sourceDataGridView item
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void openFileStreamToolStripMenuItem_Click(object sender, EventArgs e) {
            // Each grid opens its own selected item's file stream. If neither grid is focused,
            // nothing happens.
            if (sourceDataGridView.Focused) {
                PowerControlsStaticFunctions.OpenFileStream(sourceDataGridView);
            }
            else if (targetDataGridView.Focused) {
                PowerControlsStaticFunctions.OpenFileStream(targetDataGridView);
            }
        }

        private void saveAttachmentsToolStripMenuItem_Click(object sender, EventArgs e) {
            ItemsSaveAttachments();
        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e) {
            if (sourceDataGridView.Focused) {
                SelectAllDataGridItems(sourceDataGridView);
            }
            else if (targetDataGridView.Focused) {
                SelectAllDataGridItems(targetDataGridView);
            }
        }

        /// <summary>
        /// Show the about box
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e) {
            SharePointAbout.ShowAboutBox();
        }

        /// <summary>
        /// Show the properties form for selected store/s/library/ies
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        /// <remarks>User data tree object types have associated property data</remarks>
        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e) {
            if (sourceTreeView.Focused) {
                // Paint anything in the background that is pending repaint.
                Invalidate();

                // Properties are shown only for the focused source tree's selection, which may be
                // null after the cast.
                ShowPropertiesForm(sourceTreeView.SelectedNode as PowerControlsTreeNode);
            }
        }

        /// <summary>
        /// Handle the click event for the saveLicensingInformation menu and menu toolbar item
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        /// <remarks>This applies to the User Data Tree only</remarks>
        private void saveLicensingInformationToolStripMenuItem_Click(object sender, EventArgs e) {
            // Licensing information is saved only from the source tree and only while it has
            // focus.
            if (sourceTreeView.Focused) {
                SaveLicensingInformationForSources(sourceTreeView);
            }
        }


        /// <summary>
        /// Routine to be called by the source tree view's Enter event handler.
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void sourceTreeView_Enter(object sender, EventArgs e) {
            // Enter passes its own pane explicitly rather than asking which control is focused.
            UpdateMenusAndToolbars(PowerControlsStaticFunctions.FocusedControl.SourceTree);
        }

        /// <summary>
        /// Routine to be called by the target tree view's Enter event handler.
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void targetTreeView_Enter(object sender, EventArgs e) {
            UpdateMenusAndToolbars(PowerControlsStaticFunctions.FocusedControl.TargetTree);
        }

        /// <summary>
        /// Routine to be called by the source datagrid's Enter event handler.
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void sourceDataGridView_Enter(object sender, EventArgs e) {
            UpdateMenusAndToolbars(PowerControlsStaticFunctions.FocusedControl.SourceDataGrid);
        }

        /// <summary>
        /// Routine to be called by the target datagrid's Enter event handler.
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void targetDataGridView_Enter(object sender, EventArgs e) {
            UpdateMenusAndToolbars(PowerControlsStaticFunctions.FocusedControl.TargetDataGrid);
        }

        /// <summary>
        /// Handles the click events of the child controls
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void ActiveControl_Leave(object sender, EventArgs e) {
            // WinForms raises Leave on the old control before Enter on the new one. So None is
            // replaced as soon as focus moves into another of the four panes, and stays only when
            // focus goes elsewhere.
            UpdateMenusAndToolbars(PowerControlsStaticFunctions.FocusedControl.None);
        }

        /// <summary>
        /// Preferences menu/menu toolbar clicked
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void preferencesToolStripMenuItem_Click(object sender, EventArgs e) {
            SharePointPreferences.ShowPreferences(helpProvider);
        }

        /// <summary>
        /// Handles the Tick event of the tmrCloser control.
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void tmrCloser_Tick(object sender, EventArgs e) {
            // Each tick calls Close. Closing can still be stopped by the form's own closing logic.
            Close();
        }

        /// <summary>
        /// Handles the contentsContextHelpToolStripButton Help button click
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void helpToolStripButton_Click(object sender, EventArgs e) {
            DisplayDefaultHelpTopic();
        }

        /// <summary>
        /// Handles the contentsToolStripMenuItem Help menu item click
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void contentsToolStripMenuItem_Click(object sender, EventArgs e) {
            DisplayDefaultHelpTopic();
        }

        /// <summary>
        /// Handles the HelpRequested event by displaying the application's
        /// default help topic in response to an F1 key being pressed.
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="hlpevent">Param not used</param>
        private void SharePointMainForm_HelpRequested(object sender, HelpEventArgs hlpevent) {
            DisplayDefaultHelpTopic();
        }

        /// <summary>
        /// Handles the HelpButtonClicked event by displaying the application's
        /// default help topic.
        /// </summary>
        /// <param name="sender">Param not used</param>
        /// <param name="e">Param not used</param>
        private void SharePointMainForm_HelpButtonClicked(object sender, CancelEventArgs e) {
            // Explicitly show help here because the user has asked for the
            // default topic to be shown.
            DisplayDefaultHelpTopic();

            // Cancel this event to prevent the help button icon from
            // being displayed at this time.
            e.Cancel = true;
        }

        /// <summary>
        /// Display the default help topic.
        /// </summary>
        private void DisplayDefaultHelpTopic() {
            // F1, the form's help button, the toolbar button and the Contents menu all come here,
            // so changing this id changes all four.
            helpProvider.ShowHelpTopic(1000);
        }

        /// <summary>
        /// Method for launching Target item in related browser
        /// </summary>
        private void launchInBrowserToolStripMenuItem_Click(object sender, EventArgs e) {
            // Launch in browser is offered only from the focused target tree's selected node.
            if (targetTreeView.Focused) {
                LaunchInBrowser(targetTreeView.SelectedNode as PowerControlsTreeNode);
            }
        }

        #endregion
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            // components is null when the designer created no components that need disposing, so
            // the null check is required.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            // The base Form dispose must still run in every case to release its window handle and
            // controls.
            base.Dispose(disposing);
        }

    }
}
