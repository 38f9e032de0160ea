/*
 * Connects the main form's trees, data grids, menus and toolbar buttons to helper methods on the
 * same form. While an item is dragged over the target tree, the status label shows whether the
 * drop is allowed. Leaving or dropping clears the label, and the drop itself goes to PasteToNode,
 * the same method the Paste command uses. Most menu commands act only on whichever tree or grid
 * has focus. Focus and selection changes call UpdateMenusAndToolbars so the enabled commands
 * follow that control. When a grid finishes loading, its progress bar stops and its status text
 * refreshes before any load error is handled.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Unity;
using Valnenix.Controls;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.Controls.DataWizard;
using Sys = System;
using Drawing = System.Drawing;

namespace Valnenix.PowerControls.Sql
{
    public partial class SqlMainForm : Form
    {
        /// <summary>
        /// Picks the hover message from the types of the dragged data and the node under the
        /// pointer. A single node must allow Copy, and the destination must allow Paste of that
        /// node's object. A list of objects skips the Copy check and is offered whole to the
        /// destination, and the message names it with the STR_SELECTED_ITEMS text instead of a node
        /// title. A root destination always gets the unsupported message. If either side is some
        /// other type, the label keeps whatever it last showed.
        /// </summary>
        private void targetTreeView_ItemDragging(object sender, ItemDraggingEventArgs e)
        {
            if (e.SourceData is PowerControlsTreeNode)
            {
                var sourceNode = e.SourceData as PowerControlsTreeNode;
                // GetOperationsAllowed returns a flag set, so only the Copy bit is tested. For
                // example, a result of Copy combined with other flags still ANDs to Copy and
                // passes.
                if ((sourceNode.PcObject.GetOperationsAllowed (Types.Enumerations.Operations.Copy) & Types.Enumerations.Operations.Copy) == Types.Enumerations.Operations.Copy)
                {
                    if (e.DestinationNode is PowerControlsTreeNode)
                    {
                        var destinationNode = e.DestinationNode as PowerControlsTreeNode;

                        // The source object is passed in so the destination can allow or refuse
                        // Paste depending on what is being dropped, not only on its own type.
                        if ((destinationNode.PcObject.GetOperationsAllowed(Types.Enumerations.Operations.Paste, sourceNode.PcObject) & Types.Enumerations.Operations.Paste) == Types.Enumerations.Operations.Paste)
                            mainFormToolStripStatusLabel.Text = string.Format (Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString (Properties.Resources.STR_DRAG_DROP_OK_STATUS), sourceNode.Text, destinationNode.Text);
                        else
                            mainFormToolStripStatusLabel.Text = string.Format (Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString (Properties.Resources.STR_DRAG_DROP_UNSUPPORTED_STATUS), sourceNode.Text, destinationNode.Text);
                    }
                    else if (e.DestinationNode is PowerControlsRootNode)
                    {
                        // Root nodes are never asked about Paste; any hover over one reports the
                        // drop as unsupported.
                        var destinationNode = e.DestinationNode as PowerControlsRootNode;
                        mainFormToolStripStatusLabel.Text = string.Format (Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString (Properties.Resources.STR_DRAG_DROP_UNSUPPORTED_STATUS), sourceNode.Text, destinationNode.Text);
                    }
                }
                else
                {
                    // When the source forbids Copy, the message names only the source, whatever
                    // the destination is.
                    mainFormToolStripStatusLabel.Text = string.Format (Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString (Properties.Resources.STR_COPY_UNSUPPORTED_STATUS), sourceNode.Text);
                }
            }
            else if (e.SourceData is System.Collections.Generic.List<Types.IPowerControlsObject>)
            {
                // Unlike the single-node branch, there is no Copy check here; only the
                // destination's Paste permission decides the message.
                var sourceNode = e.SourceData as System.Collections.Generic.List<Types.IPowerControlsObject>;

                if (e.DestinationNode is PowerControlsTreeNode)
                {
                    var destinationNode = e.DestinationNode as PowerControlsTreeNode;
                    if ((destinationNode.PcObject.GetOperationsAllowed(Types.Enumerations.Operations.Paste, sourceNode) & Types.Enumerations.Operations.Paste) == Types.Enumerations.Operations.Paste)
                        mainFormToolStripStatusLabel.Text = string.Format (Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString (Properties.Resources.STR_DRAG_DROP_OK_STATUS), Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString (Properties.Resources.STR_SELECTED_ITEMS), destinationNode.Text);
                    else
                        mainFormToolStripStatusLabel.Text = string.Format (Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString (Properties.Resources.STR_DRAG_DROP_UNSUPPORTED_STATUS), Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString (Properties.Resources.STR_SELECTED_ITEMS), destinationNode.Text);
                }
                else if (e.DestinationNode is PowerControlsRootNode)
                {
                    var destinationNode = e.DestinationNode as PowerControlsRootNode;
                    mainFormToolStripStatusLabel.Text = string.Format (Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString (Properties.Resources.STR_DRAG_DROP_UNSUPPORTED_STATUS), Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString (Properties.Resources.STR_SELECTED_ITEMS), destinationNode.Text);
                }
            }
        }

        private void targetTreeView_DragLeave(object sender, Sys.EventArgs e)
        {
            // Clears the hover feedback so a message about the last node does not stay after the
            // pointer leaves the tree.
            mainFormToolStripStatusLabel.Text = "";
        }

        private void targetTreeView_ItemDropped(object sender, ItemDroppedEventArgs e)
        {
            // The paste runs first; the label is cleared afterwards so the last hover message does
            // not outlive the drop.
            PasteToNode (targetTreeView, e.SourceData, e.TargetNode);
            mainFormToolStripStatusLabel.Text = "";
        }

        private void sourceDataGridCopyMenuItem_Click(object sender, Sys.EventArgs e)
        {
            // Goes through AllowCopy for the source grid, the same call that decides this item's
            // enabled state in sourceDataGridView_ContextMenuNeeded.
            AllowCopy (Types.FocusedControlType.SourceGrid);
        }

        private void sourceDataGridSelectAllMenuItem_Click(object sender, Sys.EventArgs e)
        {
            SelectAllDataGridItems(sourceDataGridView);
        }

        private void sourceDataGridExportMenuItem_Click(object sender, Sys.EventArgs e)
        {
            ExportDataGridItems (sourceDataGridView);
        }

        private void sourceDataGridView_SelectionChanged(object sender, Sys.EventArgs e)
        {
            // Menu state comes from the control that really has focus, not from this grid, and is
            // followed by the item-count text for the source grid's status strip.
            UpdateMenusAndToolbars (GetFocusedControl ());
            SqlStaticFunctions.UpdateDataGridStatusText (_sourceStatusStripGridComponents);
        }

        private void targetDataGridView_SelectionChanged(object sender, Sys.EventArgs e)
        {
            // Same as the source grid handler, using the target grid's status strip components.
            UpdateMenusAndToolbars (GetFocusedControl ());
            SqlStaticFunctions.UpdateDataGridStatusText (_targetStatusStripGridComponents);
        }

        private void sourceDataGridView_BeginDrag(object sender, Sys.EventArgs args)
        {
            var dataObject = new DataObject();
            // DoDragDrop returns only when the drag ends, so focus is handed back to the grid
            // after the drop or cancel.
            DoDragDrop (dataObject, DragDropEffects.Copy);
            sourceDataGridView.Focus();
        }

        private void sourceDataGridView_LoadItemsCompleted(object sender, DataGridViewLoadItemsCompletedEventArgs e)
        {
            // A marquee speed of 0 stops the animation before the bar is hidden. The strip is
            // repainted and its text updated before any error is handled, so the bar is off even
            // when the load failed.
            loadingSourceProgressBar.MarqueeAnimationSpeed = 0;
            loadingSourceProgressBar.Visible = false;
            sourceDataGridStatusStrip.Refresh();
            SqlStaticFunctions.UpdateDataGridStatusText (_sourceStatusStripGridComponents);
            if (e.Error != null)
            {
                // The selection is cast with as, so pcNode is null when the selected node is not a
                // PowerControlsTreeNode; HandleDataGridViewException receives it as is.
                var pcNode = sourceTreeView.SelectedNode as PowerControlsTreeNode;
                HandleDataGridViewException(sourceDataGridView, pcNode, e.Error);
            }
        }

        private void targetDataGridView_LoadItemsCompleted(object sender, DataGridViewLoadItemsCompletedEventArgs e)
        {
            // Mirrors the source grid completion for the target side: stop and hide the bar,
            // refresh the status, then handle any error.
            loadingTargetProgressBar.MarqueeAnimationSpeed = 0;
            loadingTargetProgressBar.Visible = false;
            targetDataGridStatusStrip.Refresh();
            SqlStaticFunctions.UpdateDataGridStatusText (_targetStatusStripGridComponents);
            if (e.Error != null)
            {
                var pcNode = targetTreeView.SelectedNode as PowerControlsTreeNode;
                HandleDataGridViewException (targetDataGridView, pcNode, e.Error);
            }
        }

        private void sourceDataGridView_ContextMenuNeeded(object sender, DataGridContextMenuNeededEventArgs args)
        {
            var count = sourceDataGridView.SelectedRowCount;
            // Enabled states are recomputed each time the menu is requested, so they match the
            // current selection and focus.
            sourceDataGridCopyMenuItem.Enabled = AllowCopy (Types.FocusedControlType.SourceGrid);
            sourceDataGridExportMenuItem.Enabled = AllowExport (Types.FocusedControlType.SourceGrid);

            // Assigning the strip to the event args is what makes the grid show this menu.
            args.MenuStrip = sourceDataGridContextMenuStrip;
        }

        private void targetDataGridView_ContextMenuNeeded(object sender, DataGridContextMenuNeededEventArgs args)
        {
            var count = targetDataGridView.SelectedRowCount;

            // A null MenuStrip means the target grid shows no context menu.
            args.MenuStrip = null;
        }

        private void sourceDataGridView_ArrangeColumnsHelpRequested(object sender, Sys.EventArgs e)
        {
            DisplayDefaultHelpTopic();
        }

        private void targetDataGridView_ArrangeColumnsHelpRequested(object sender, Sys.EventArgs e)
        {
            DisplayDefaultHelpTopic();
        }

        private void useWizardToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
            // Starts the wizard on the guided path with no preset object and empty strings; Open
            // Source differs only in passing WizardPath.Source.
            RunDataWizard(null, string.Empty, string.Empty, WizardPath.Guided);
        }

        private void openSourceToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
            RunDataWizard (null, string.Empty, string.Empty, WizardPath.Source);
        }

        private void openTargetToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
            RunTargetWizard();
        }

        private void findToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
            // Search runs only from the focused source tree and only when its selection is a
            // ValnenixTreeNode; otherwise the command does nothing.
            if (sourceTreeView.Focused)
            {
                var sourceNode = sourceTreeView.SelectedNode as ValnenixTreeNode;
                if (sourceNode != null)
                    ShowSearchForm(sourceTreeView, sourceNode);
            }
        }

        private void exitToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
            Close();
        }

        private void copyToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
            // The source tree is checked before the source grid; when a target control has focus,
            // Copy does nothing.
            if (sourceTreeView.Focused)
                CopyNodeToClipboard(sourceTreeView, sourceTreeView.SelectedNode as ValnenixTreeNode);
            else if (sourceDataGridView.Focused)
                AllowCopy(Valnenix.PowerControls.Types.FocusedControlType.SourceGrid);
        }

        private void exportToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
            // These are two separate checks, not else-if, but only one control can hold input
            // focus, so at most one export runs.
            if (sourceDataGridView.Focused)
                ExportDataGridItems (sourceDataGridView);
            if (sourceTreeView.Focused)
                ExportNode (sourceTreeView, sourceTreeView.SelectedNode as ValnenixTreeNode);
        }

        private void refreshToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
            // Refreshing from the target tree reloads both the tree and its grid, tree first; from
            // the grid only the grid is reloaded.
            if (targetTreeView.Focused)
            {
                RefreshTreeView (targetTreeView);
                RefreshDataGridView (targetDataGridView);
            }
            else if (targetDataGridView.Focused)
                RefreshDataGridView (targetDataGridView);
        }

        private void ValnenixHomePageToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
        }

        private void valnenixPowerControlsToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
        }

        private void companyWebPageToolStripButton_Click(object sender, Sys.EventArgs e)
        {
        }

        private void closeStoreToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
            // Closes the store for the focused tree's selected node; the as cast passes null when
            // the selection is not a PowerControlsTreeNode.
            if (sourceTreeView.Focused)
                PromptAndCloseStore (sourceTreeView, sourceTreeView.SelectedNode as PowerControlsTreeNode);
            else if (targetTreeView.Focused)
                PromptAndCloseStore(targetTreeView, targetTreeView.SelectedNode as PowerControlsTreeNode);
        }

        private void closeAllStoresToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
            if (sourceTreeView.Focused)
                PromptAndCloseAllStores (sourceTreeView);
            else if (targetTreeView.Focused)
                PromptAndCloseAllStores(targetTreeView);
        }

        private void pasteToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
            if (targetTreeView.Focused)
            {
                // Pasting is limited to the target tree and reads from the shared clipboard
                // returned by SqlClipboard.GetInstance. It goes through the same PasteToNode call
                // as a drag drop.
                var clipbBoard = SqlClipboard.GetInstance();
                PasteToNode (targetTreeView, clipbBoard.ClipboardData, targetTreeView.SelectedNode as ValnenixTreeNode);
            }
        }

        private void selectAllToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
            if (sourceDataGridView.Focused)
                SelectAllDataGridItems(sourceDataGridView);
            else if (targetDataGridView.Focused)
                SelectAllDataGridItems(targetDataGridView);
        }

        private void aboutToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
            // Both licensing services are resolved from the container when the box is opened and
            // passed in with the form's help provider.
            SqlAbout.ShowAboutBox(IocTools.DependencyInjection.Container.Instance.Resolve<ILicensingService>(), IocTools.DependencyInjection.Container.Instance.Resolve<ILicenseInfoProvider>(), helpProvider);
        }

        private void propertiesToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
            if (sourceTreeView.Focused)
            {
                // Invalidate queues a repaint of the main form before the properties form opens
                // for the selected source node.
                Invalidate();
                ShowPropertiesForm(sourceTreeView.SelectedNode as PowerControlsTreeNode);
            }
        }

        private void sourceTreeView_Enter(object sender, Sys.EventArgs e)
        {
            // Each Enter handler passes a fixed control type, and ActiveControl_Leave passes None.
            // Menus therefore reflect the control being entered, not one found by querying focus.
            UpdateMenusAndToolbars (Types.FocusedControlType.SourceTree);
        }

        private void targetTreeView_Enter(object sender, Sys.EventArgs e)
        {
            UpdateMenusAndToolbars (Types.FocusedControlType.TargetTree);
        }

        private void sourceDataGridView_Enter(object sender, Sys.EventArgs e)
        {
            UpdateMenusAndToolbars (Types.FocusedControlType.SourceGrid);
        }

        private void targetDataGridView_Enter(object sender, Sys.EventArgs e)
        {
            UpdateMenusAndToolbars (Types.FocusedControlType.TargetGrid);
        }

        private void ActiveControl_Leave(object sender, Sys.EventArgs e)
        {
            // Resetting to None between controls means commands tied to a specific tree or grid
            // are updated again when the next control is entered.
            UpdateMenusAndToolbars (Types.FocusedControlType.None);
        }

        private void preferencesToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
            SqlPreferences.ShowPreferences (helpProvider);
        }

        private void tmrCloser_Tick(object sender, Sys.EventArgs e)
        {
            // Closes the form on the timer's tick; whatever starts the timer decides when that
            // happens.
            Close();
        }

        private void helpToolStripButton_Click(object sender, Sys.EventArgs e)
        {
            DisplayDefaultHelpTopic();
        }

        private void DisplayDefaultHelpTopic()
        {
            // Every general help entry point, including the toolbar button, Contents, F1 and the
            // title-bar button, routes here, so changing this topic id changes all of them.
            helpProvider.ShowHelpTopic (1);
        }

        private void contentsToolStripMenuItem_Click(object sender, Sys.EventArgs e)
        {
            DisplayDefaultHelpTopic();
        }

        private void SqlMainForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            DisplayDefaultHelpTopic();
        }

        private void SqlMainForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            DisplayDefaultHelpTopic();
            // Setting Cancel marks the click as handled, so the form does not go on to its
            // built-in context-help mode after the topic is shown.
            e.Cancel = true;
        }

        private void ErrorMessageBoxOnHelpRequested()
        {
            // Error message boxes use their own help topic instead of the default one.
            helpProvider.ShowHelpTopic (1002);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit dispose; base.Dispose runs in both cases
            // so the form's own handles are freed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
