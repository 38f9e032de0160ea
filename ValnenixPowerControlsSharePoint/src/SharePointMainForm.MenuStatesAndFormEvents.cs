/*
 * Handles menu-enablement checks, error reporting and form-level events for the main form's source
 * and target tree views and data grids. Each Allow* predicate takes a FocusedControl value,
 * usually from GetFocusedControl, and inspects the matching tree's context or selected node to
 * decide whether one menu operation is available. The load handler restores saved layout and
 * subscribes to clipboard events, then arms StartTimer, whose tick checks licensing and starts a
 * wizard. The closing handler releases stores, persists settings and closes child forms.
 * Child-form Disposed handlers unhook their events, clear their references and recompute menu
 * state, because several predicates depend on which dialogs are open.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Web.Services.Protocols;
using System.Windows.Forms;

using Valnenix.PowerControls.SharePoint.Properties;

using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Data.SqlLib;
using Valnenix.Diagnostics;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.Types;
using Enums = Valnenix.PowerControls.Types.Enumerations;

namespace Valnenix.PowerControls.SharePoint
{
	public partial class SharePointMainForm : Form
	{
		#region Private Methods

		// This is the top level method for dealing with error reporting from the tree view
		// and data grid view. Errors have two possible forms:
		// 1. Those we know about
		// 2. Those we don't know about
		// In either case we compute a nice error message and give it to the user.
      private void HandleDataGridViewException(ValnenixDataGridView dgv, ValnenixTreeNode tn, Exception ex)
		{
			// Used as the tag for the Logger.MethodStart and Logger.MethodEnd calls that bracket
			// the method, and as the prefix of each log line it writes.
			string id = "SharePointMainForm.HandleDataGridViewException";

			Logger.MethodStart(id);

			// Check to see if this is an exception from a tree node...
			if (tn != null)
			{
				// Stays null when a SqlLibException or SqlException comes from a node that is not
				// a PowerControlsTreeNode; in that case no dialog is shown and the error is only
				// logged.
				string msg = null;
				string dlgTitle = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_GENERICERROR);

				// Check for the invalid database file exception first
				if (ex is SqlLibException)
				{
					// Try to convert the node into a Power Controls tree node...
					PowerControlsTreeNode ptn = tn as PowerControlsTreeNode;
					if (ptn != null)
					{
						// The format string gets the data store's display name, from
						// GetDataStoreDisplayName(false), so the message can point to the specific
						// database file.
						msg = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_INVALIDDATABASEFILE), ptn.GetDataStoreDisplayName(false));
					
						dlgTitle = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_INVALIDDATABASEFILE);
					}
				}
				else if (ex is SoapException)
				{
					// This reads the SOAP fault's Detail element, which is empty when the exception
					// carries none. The user is then shown the same generic loading message as for
					// unknown errors.
					Logger.Fail(string.Format("{0} - SoapException caught with the following details: '{1}'", id, ((SoapException)ex).Detail?.InnerText), false);

					// Uses the same loading-error text as the final else branch. The SOAP detail
					// goes only to the log and is not shown to the user.
					msg = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_LOADING_DATAGRID_ERROR), tn.Text);
				}
				else if (ex is SqlException)
				{
					PowerControlsTreeNode ptn = tn as PowerControlsTreeNode;
					if (ptn != null)
					{
						// Joins the object's display path and name into one SharePoint-style path,
						// which is shown in the SQL connection failure message.
						string connectionString = PowerControlsStaticFunctions.CombineSharePointPath(ptn.PcObject.DisplayPath, ptn.PcObject.DisplayName);

						msg = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_SQL_CONNECTION_FAILED_FMT), connectionString);
						dlgTitle = StringExpander.ExpandTokenisedString(Resources.STR_SQL_ERROR_CAPTION);
					}
				}
				else
				{
					msg = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_LOADING_DATAGRID_ERROR), tn.Text);
				}

				if (msg != null)
				{
					MessageBox.Show(this, msg, dlgTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}

				// The tree-node branch logs every exception, whether or not a dialog was shown.
				Logger.Write(string.Format("{0} - Tree node '{1}' exception: {2}", id, tn.Text, ex.Message), System.Diagnostics.TraceLevel.Error);
			}
			else
			{
				// When there is no tree node the user sees nothing; the exception is only logged.
				Logger.Write(string.Format("{0} - Exception: {1}", id, ex.Message), System.Diagnostics.TraceLevel.Error);
			}

			Logger.MethodEnd(id);
		}

		private void RefreshTreeView(ValnenixTreeView tv)
		{
			// Uses "::" in the log tag, where HandleDataGridViewException uses ".".
			const string id = "SharePointMainForm::RefreshTreeView";

			Logger.MethodStart(id);

			// Anything other than the source tree, null included, is treated as the target tree.
			PowerControlsStaticFunctions.FocusedControl focusedControl = PowerControlsStaticFunctions.FocusedControl.None;
			if (tv != null && tv.Equals(this.sourceTreeView))
			{
				focusedControl = PowerControlsStaticFunctions.FocusedControl.SourceTree;
			}
			else
			{
				focusedControl = PowerControlsStaticFunctions.FocusedControl.TargetTree;
			}

			// AllowRefresh returns true only for the target tree or target grid, so passing the
			// source tree never refreshes anything. When a refresh is allowed, it applies to tv's
			// own selected node.
			if (this.AllowRefresh(focusedControl))
			{
				ValnenixTreeNode tn = tv.SelectedNode as ValnenixTreeNode;
				if (tn != null)
				{
					try
					{
						// A refresh failure is passed to the shared tree-view handler, which
						// receives this form, the node and the Refresh operation, so the
						// user-facing report is made there.
						tn.Refresh();
					}
					catch (Exception exception)
					{
						PowerControlsStaticFunctions.HandleTreeViewException(this, tn, Valnenix.Controls.TreeViewOperation.Refresh, exception);
					}
				}
			}

			Logger.MethodEnd(id);
		}

		private PowerControlsStaticFunctions.FocusedControl GetFocusedControl()
		{
			// None is returned when the main form is active but none of the four tracked controls
			// has focus, for example when a title bar or toolbar has it.
			PowerControlsStaticFunctions.FocusedControl retVal = PowerControlsStaticFunctions.FocusedControl.None;

			// First, see if the main form has focus. If it does not, then some other form does and we return Unknown...
			if (Form.ActiveForm != this)
			{
				// Unknown makes every Allow* predicate return false, because each one compares
				// against a specific control.
				retVal = PowerControlsStaticFunctions.FocusedControl.Unknown;
			}
			else if (sourceTreeView.Focused == true)
			{
				retVal = PowerControlsStaticFunctions.FocusedControl.SourceTree;
			}
			else if (targetTreeView.Focused == true)
			{
				retVal = PowerControlsStaticFunctions.FocusedControl.TargetTree;
			}
			else if (sourceDataGridView.Focused == true)
			{
				retVal = PowerControlsStaticFunctions.FocusedControl.SourceDataGrid;
			}
			else if (targetDataGridView.Focused == true)
			{
                retVal = PowerControlsStaticFunctions.FocusedControl.TargetDataGrid;
            }

			return retVal;
		}

		/// <summary>
		/// Works with openItemForm_Disposed, which sets an entry's OpenItemForm to null but leaves
		/// the entry in the list. This pass removes all such entries at once.
		/// </summary>
		private void CleanUpOpenItemFormCollection()
		{
			// After the form has closed, we need to clean up the form collection, removing any items that have a null item form...
			openItemForms.RemoveAll(IsNullForm);
		}

		/// <summary>
		/// Predicate for List.RemoveAll: an entry counts as stale once its form reference has been
		/// cleared.
		/// </summary>
		private static Boolean IsNullForm(OpenItemInfo item)
		{
			return item.OpenItemForm == null;
		}

		#region Menu Operation Checking

		/// <summary>
		/// For the source tree, the context node is checked first and the selected node is the
		/// fallback. The node's object must report the Export flag among its allowed operations.
		/// For the source grid, the decision goes to AllowExportItem, with the selected row count.
		/// Every other focus value gives false.
		/// </summary>
		private bool AllowExport(PowerControlsStaticFunctions.FocusedControl focusedControl)
		{
			bool retVal = false;

			if (PowerControlsStaticFunctions.FocusedControl.SourceTree == focusedControl)
			{
				PowerControlsTreeNode ptn = sourceTreeView.ContextNode as PowerControlsTreeNode;
				if (ptn == null)
				{
					ptn = sourceTreeView.SelectedNode as PowerControlsTreeNode;
				}

				if (ptn != null)
				{
					Enums.Operations allowedOps = ptn.PcObject.GetOperationsAllowed(Enums.Operations.Export);
					// GetOperationsAllowed returns a flag set, so the Export bit is masked out and
					// compared rather than tested for equality with the whole value.
					if ((allowedOps & Enums.Operations.Export) == Enums.Operations.Export)
					{
						retVal = true;
					}
				}
			}

			if (PowerControlsStaticFunctions.FocusedControl.SourceDataGrid == focusedControl)
			{
				retVal = PowerControlsStaticFunctions.AllowExportItem(sourceDataGridView, sourceDataGridView.SelectedRowCount);
			}

			return retVal;
		}

		/// <summary>
		/// Find is offered only from the source tree. The context node takes priority over the
		/// selected node, and when neither is set the result is false.
		/// </summary>
		private bool AllowFind(PowerControlsStaticFunctions.FocusedControl focusedControl)
		{
			bool retVal = false;

			if (PowerControlsStaticFunctions.FocusedControl.SourceTree == focusedControl)
			{
				if (this.sourceTreeView.ContextNode != null)
				{
					retVal = AllowFindForNode(this.sourceTreeView.ContextNode);
				}
				else if (this.sourceTreeView.SelectedNode != null)
				{
					retVal = AllowFindForNode(this.sourceTreeView.SelectedNode);
				}
			}

			return retVal;
		}

		/// <summary>
		/// A root node qualifies only when it has at least one child. The loop sets the flag on its
		/// first iteration and stops, so an empty Nodes collection leaves the result false. Any
		/// other node qualifies only if it is a PowerControlsTreeNode.
		/// </summary>
		private bool AllowFindForNode(TreeNode treeNode)
		{
			bool retVal = false;

			if (treeNode is PowerControlsRootNode)
			{
				foreach (TreeNode node in treeNode.Nodes)
				{
					retVal = true;
					// Once a node has been found, we don't need to check more...
					break;
				}
			}
			else
			{
				retVal = (treeNode is PowerControlsTreeNode);
			}

			return retVal;
		}

		/// <summary>
		/// Paste is decided only for the target tree and needs a non-null source object. The
		/// destination is the target tree's context node, or its selected node when there is none.
		/// </summary>
		private bool AllowPaste(PowerControlsStaticFunctions.FocusedControl focusedControl, Object sourceObj)
		{
			bool retVal = false;

			if (sourceObj != null && PowerControlsStaticFunctions.FocusedControl.TargetTree == focusedControl)
			{
				PowerControlsTreeNode ptn = targetTreeView.ContextNode as PowerControlsTreeNode;
				if (ptn == null)
				{
					ptn = targetTreeView.SelectedNode as PowerControlsTreeNode;
				}

				if (ptn != null)
				{
					// sourceObj may be a tree node, whose PcObject is used, a single
					// IPowerControlsObject, or a List of them, each sent to the matching
					// GetOperationsAllowed overload. Any other type leaves this at None, so paste
					// is refused.
					Enums.Operations allowedOps = Enums.Operations.None;

					if (sourceObj is PowerControlsTreeNode)
					{
						PowerControlsTreeNode spcPhysTreeNode = sourceObj as PowerControlsTreeNode;
						allowedOps = ptn.PcObject.GetOperationsAllowed(Enums.Operations.Paste, spcPhysTreeNode.PcObject);
					}
					else if (sourceObj is IPowerControlsObject)
					{
						allowedOps = ptn.PcObject.GetOperationsAllowed(Enums.Operations.Paste, (sourceObj as IPowerControlsObject));
					}
					else if (sourceObj is List<IPowerControlsObject>)
					{
						allowedOps = ptn.PcObject.GetOperationsAllowed(Enums.Operations.Paste, (sourceObj as List<IPowerControlsObject>));
					}

					if ((allowedOps & Enums.Operations.Paste) == Enums.Operations.Paste)
					{
						retVal = true;
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Both target focus values are judged by the target tree's selected node, so the target
		/// grid can refresh whenever that tree has a non-root node selected.
		/// </summary>
		private bool AllowRefresh(PowerControlsStaticFunctions.FocusedControl focusedControl)
		{
			bool retVal = false;

			if (PowerControlsStaticFunctions.FocusedControl.TargetDataGrid == focusedControl ||
				PowerControlsStaticFunctions.FocusedControl.TargetTree == focusedControl)
			{
				// We can only refresh a node if it is not the root node...
				if (this.targetTreeView.SelectedNode != null && !(this.targetTreeView.SelectedNode is PowerControlsRootNode))
				{
					retVal = true;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Select All is available only for a focused grid that has at least one row. A focused but
		/// empty grid gives false.
		/// </summary>
		private bool AllowSelectAll(PowerControlsStaticFunctions.FocusedControl focusedControl)
		{
			bool retVal = false;

			if ((PowerControlsStaticFunctions.FocusedControl.SourceDataGrid == focusedControl &&
					sourceDataGridView.Rows.Count > 0) ||
				(PowerControlsStaticFunctions.FocusedControl.TargetDataGrid == focusedControl &&
					targetDataGridView.Rows.Count > 0))
			{
				retVal = true;
			}

			return retVal;
		}

		/// <summary>
		/// Follows the same pattern as AllowExport: the source tree uses the context node or the
		/// selected node, the source grid goes to AllowCopyItem, and all other focus values give
		/// false.
		/// </summary>
		private bool AllowCopy(PowerControlsStaticFunctions.FocusedControl focusedControl)
		{
			bool retVal = false;

			if (PowerControlsStaticFunctions.FocusedControl.SourceTree == focusedControl)
			{
				PowerControlsTreeNode ptn = sourceTreeView.ContextNode as PowerControlsTreeNode;
				if (ptn == null)
				{
					ptn = sourceTreeView.SelectedNode as PowerControlsTreeNode;
				}

				if (ptn != null)
				{
					// Always allow for the copying of ranges...
					if (ptn.PcObject.ObjectType == Enums.PowerControlsObjectType.Range)
					{
						retVal = true;
					}
					else
					{
						Enums.Operations ops = ptn.PcObject.GetOperationsAllowed(Enums.Operations.Copy);
						if ((ops & Enums.Operations.Copy) == Enums.Operations.Copy)
						{
							retVal = true;
						}
					}
				}

			}

			if (PowerControlsStaticFunctions.FocusedControl.SourceDataGrid == focusedControl)
			{
				retVal = PowerControlsStaticFunctions.AllowCopyItem(sourceDataGridView, sourceDataGridView.SelectedRowCount);
			}

			return retVal;
		}

		// If a store is open in the selected tree, then this operation is permitted...
		private bool AllowCloseStore(PowerControlsStaticFunctions.FocusedControl focusedControl)
		{
			// Example: focus on the target tree with a DataStore node selected, and no search or
			// previous-versions form open, gives true. The same node with the previous-versions
			// form open gives false.
			bool retVal = false;
			ValnenixTreeView tv = null;

			// Early exit, if the search form or a previous versions form is opened do not allow the
			// user to close the stores in the tree...
			if (SharePointSearchForm.IsSearchFormOpen() == true || this.previousVersionsForm != null)
			{
				return false;
			}

			if (PowerControlsStaticFunctions.FocusedControl.SourceTree == focusedControl)
			{
				tv = this.sourceTreeView;
			}
			else if (PowerControlsStaticFunctions.FocusedControl.TargetTree == focusedControl)
			{
				tv = this.targetTreeView;
			}

			if (tv != null)
			{
				PowerControlsTreeNode node = tv.ContextNode as PowerControlsTreeNode;
				if (node == null)
				{
					node = tv.SelectedNode as PowerControlsTreeNode;
				}

				if (node != null && node.PcObject.ObjectType == Enums.PowerControlsObjectType.DataStore)
				{
					retVal = true;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Mirrors AllowCloseStore, but needs the context or selected node to be a
		/// PowerControlsRootNode instead of a DataStore node. Whether the root has children is not
		/// checked.
		/// </summary>
		private bool AllowCloseAllStores(PowerControlsStaticFunctions.FocusedControl focusedControl)
		{
			bool retVal = false;
			ValnenixTreeView tv = null;

			// Early exit, if the search form or a previous versions form is opened do not allow the
			// user to close the stores in the tree...
			if (SharePointSearchForm.IsSearchFormOpen() == true || this.previousVersionsForm != null)
			{
				return false;
			}

			if (PowerControlsStaticFunctions.FocusedControl.SourceTree == focusedControl)
			{
				tv = this.sourceTreeView;
			}
			else if (PowerControlsStaticFunctions.FocusedControl.TargetTree == focusedControl)
			{
				tv = this.targetTreeView;
			}

			if (tv != null)
			{
				PowerControlsRootNode rootNode = tv.ContextNode as PowerControlsRootNode;
				if (rootNode == null)
				{
					rootNode = tv.SelectedNode as PowerControlsRootNode;
				}

				if (rootNode != null)
				{
					retVal = true;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Only the source tree can enable Properties. Target or grid focus leaves tv null and
		/// gives false.
		/// </summary>
		private bool AllowProperties(PowerControlsStaticFunctions.FocusedControl focusedControl)
		{
			bool retVal = false;
			ValnenixTreeView tv = null;

			if (PowerControlsStaticFunctions.FocusedControl.SourceTree == focusedControl)
			{
				tv = this.sourceTreeView;
			}

			if (tv != null)
			{
				PowerControlsTreeNode node = tv.ContextNode as PowerControlsTreeNode;
				if (node == null)
				{
					node = tv.SelectedNode as PowerControlsTreeNode;
				}

				if (node != null && node.PcObject.ObjectType == Enums.PowerControlsObjectType.DataStore)
				{
					retVal = true;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Needs the source tree's context or selected node to be its root. The result is true only
		/// when at least one child of that root is a DataStore. A root with no children gives
		/// false.
		/// </summary>
		private bool AllowSaveLicensingInformation(PowerControlsStaticFunctions.FocusedControl focusedControl)
		{
			bool retVal = false;
			ValnenixTreeView tv = null;

			if (PowerControlsStaticFunctions.FocusedControl.SourceTree == focusedControl)
			{
				tv = this.sourceTreeView;
			}

			if (tv != null)
			{
				PowerControlsRootNode rootNode = tv.ContextNode as PowerControlsRootNode;
				if (rootNode == null)
				{
					rootNode = tv.SelectedNode as PowerControlsRootNode;
				}

				if (rootNode != null)
				{
					// We require that source store to be opened before saving the licensing info...
					foreach (PowerControlsTreeNode node in rootNode.Nodes)
					{
						if (node.PcObject.ObjectType == Enums.PowerControlsObjectType.DataStore)
						{
							retVal = true;
							break;
						}
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Looks only at the target tree's selected node, not its context node, and needs it to be
		/// a PowerControlsTreeNode.
		/// </summary>
		private bool AllowLaunchInBrowser(PowerControlsStaticFunctions.FocusedControl focusedControl)
		{
			bool retVal = false;

			if (PowerControlsStaticFunctions.FocusedControl.TargetTree == focusedControl)
			{
				if (this.targetTreeView.SelectedNode != null && this.targetTreeView.SelectedNode is PowerControlsTreeNode)
				{
					retVal = true;
				}
			}

			return retVal;
		}

		#endregion

		#region Menu State Operation

		private void viewToolbarToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
		{
			// Also runs when SharePointMainForm_Load restores the Checked value from settings and
			// the check state changes, so the saved toolbar visibility is applied there.
			mainFormToolStrip.Visible = viewToolbarToolStripMenuItem.Checked;
		}

		private void statusToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
		{
			// Also runs when SharePointMainForm_Load restores the Checked value from settings and
			// the check state changes, so the saved status bar visibility is applied there.
			mainFormStatusStrip.Visible = statusToolStripMenuItem.Checked;
		}

		#endregion

		#region On Enter/Leave Split Containers

		/// <summary>
		/// Highlights the target pane's title bar while focus is anywhere inside that split
		/// container. The matching Leave handler removes the highlight.
		/// </summary>
		private void TargetSplitContainer_Enter(object sender, EventArgs e)
		{
			targetTitleBar.SetSelection(true);
		}

		private void TargetSplitContainer_Leave(object sender, EventArgs e)
		{
			targetTitleBar.SetSelection(false);
		}

		/// <summary>
		/// Highlights the source pane's title bar while focus is anywhere inside that split
		/// container. The matching Leave handler removes the highlight.
		/// </summary>
		private void SourceSplitContainer_Enter(object sender, EventArgs e)
		{
			sourceTitleBar.SetSelection(true);
		}

		private void SourceSplitContainer_Leave(object sender, EventArgs e)
		{
			sourceTitleBar.SetSelection(false);
		}

		#endregion

		#region SharePointMainForm Events

		private void SharePointMainForm_Load(object sender, EventArgs e)
		{
			// Start the Timer to trigger the start of Power Controls
			StartTimer.Enabled = true;

			// The clipboard is a shared instance, so these subscriptions keep its status messages
			// reflected in this form's status label.
			SharePointClipboard clipboard = SharePointClipboard.GetInstance();
			clipboard.DataAdded += new EventHandler<DataAddedEventArgs>(this.clipBoard_DataAdded);
			clipboard.DataCleared += new EventHandler<EventArgs>(this.clipBoard_DataCleared);

			// Reset the window to no data current state
			this.sourceDataGridView.LoadItems(new SharePointListProvider(null, 0), this.listFormatProvider);
			// Both grids get a provider built from (null, 0), which leaves them empty, before any
			// store is opened.
			this.targetDataGridView.LoadItems(new SharePointListProvider(null, 0), this.listFormatProvider);

			// Sizing and Positioning
			Point preferredLocation;
			Size preferredSize;
			FormWindowState preferredWindowState;
			// Size and location are assigned before WindowState, so the restored normal bounds are
			// in place before the form is maximized or minimized.
			GetWindowInformation(FormPreference.MainForm, out preferredLocation, out preferredSize, out preferredWindowState);
			Size = preferredSize;
			Location = preferredLocation;
			WindowState = preferredWindowState;

			// Visibility
			sourceTargetSplitContainer.SplitterDistance = Settings.Default.SourceTargetSplitContainerHeight;
			TargetSplitContainer.SplitterDistance = Settings.Default.TargetSplitContainerWidth;
			SourceSplitContainer.SplitterDistance = Settings.Default.SourceSplitContainerWidth;

			viewToolbarToolStripMenuItem.Checked = Settings.Default.ShowToolBar;
			statusToolStripMenuItem.Checked = Settings.Default.ShowStatusBar;

			// Set the focus to the source tree.
			this.sourceTreeView.Focus();
			// Menus are computed for the source tree directly instead of through
			// GetFocusedControl, which returns Unknown unless this form is already the active
			// form.
			UpdateMenusAndToolbars(PowerControlsStaticFunctions.FocusedControl.SourceTree);

			// Update data grid status information...
			PowerControlsStaticFunctions.UpdateDataGridStatusText(sourceDataGridView, itemsSourceStatusLabel);
			PowerControlsStaticFunctions.UpdateDataGridStatusText(targetDataGridView, itemsTargetStatusLabel);
		}

		private void StartTimer_Tick(object sender, EventArgs e)
		{
			// The timer is disabled first, so the startup work runs once, even if licensing
			// validation shows a dialog or takes time.
			StartTimer.Enabled = false;

			bool ret = SharePointClmSecurity.ValidateLicensing(this, StringExpander.ExpandTokenisedString(Resources.STR_AGENT_UMBRELLA_SHAREPOINT), null, true, true);
			if (ret == false)
			{
				// If validation fails, the form closes and no wizard is started.
				this.Close();
				return;
			}

			if (this.wasInitializedProperly == true)
			{
				// The data wizard runs only when sources were not auto-opened and the setting asks
				// for it. Otherwise any queued source files go to the source wizard. Nothing runs
				// if initialization did not succeed.
				if (this.autoOpenSource == false && Settings.Default.RunWizardOnStartUp == true)
				{
					RunDataWizard(sourceFiles, tempPath);
				}
				else if (sourceFiles != null && sourceFiles.Count > 0)
				{
					RunSourceWizard(sourceFiles, tempPath);
				}
			}

            // The startup file list is released whichever branch ran, including the
            // licensing-failure path's early return, which skips this; it is used only for this
            // one startup pass.
            if (sourceFiles != null)
            {
                sourceFiles.Clear();
                sourceFiles = null;
            }
		}

		private void clipBoard_DataAdded(Object sender, DataAddedEventArgs e)
		{
			// A single object gets a message naming it. A list gets a singular message when it has
			// one item and a count message otherwise, so an empty list shows a count of zero. Any
			// other payload leaves the label unchanged.
			if (e.ClipboardData is IPowerControlsObject)
			{
				this.mainFormToolStripStatusLabel.Text = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_STATUS_FOLDER_ADDED_TO_CLIPBOARD_FMT), (e.ClipboardData as IPowerControlsObject).DisplayName);
			}
			else if (e.ClipboardData is List<IPowerControlsObject>)
			{
				List<IPowerControlsObject> itemList = (List < IPowerControlsObject>) e.ClipboardData;
				if (itemList.Count == 1)
				{
					this.mainFormToolStripStatusLabel.Text = StringExpander.ExpandTokenisedString(Resources.STR_STATUS_1_ITEM_ADDED_TO_CLIPBOARD);
				}
				else
				{
					this.mainFormToolStripStatusLabel.Text = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_STATUS_X_ITEMS_ADDED_TO_CLIPBOARD_FMT), itemList.Count);
				}
			}

		}

		private void clipBoard_DataCleared(Object sender, EventArgs e)
		{
			this.mainFormToolStripStatusLabel.Text = StringExpander.ExpandTokenisedString(Resources.STR_STATUS_CLIPBOARD_CLEARED);
		}

		/// <summary>
		/// The grids are cleared and the stores are closed before anything else, so no grid still
		/// shows items from a store after it has been closed.
		/// </summary>
		private void SharePointMainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Clear the data grids...
			sourceDataGridView.ClearGrid();
			targetDataGridView.ClearGrid();

			// Close all opened stores...
			SharePointProcessManager.GetInstance().CloseAllStores();

			// Store Window Details
			SetWindowInformation(FormPreference.MainForm, this.Location, this.Size, this.WindowState);
			// Splitter distances are saved only when the form is not minimized, so the minimized
			// layout does not overwrite the saved values. Window information is still saved in
			// every state.
			if (this.WindowState != FormWindowState.Minimized)
			{
				Settings.Default.SourceTargetSplitContainerHeight = sourceTargetSplitContainer.SplitterDistance;
				Settings.Default.TargetSplitContainerWidth = TargetSplitContainer.SplitterDistance;
				Settings.Default.SourceSplitContainerWidth = SourceSplitContainer.SplitterDistance;
			}

			// Store Visibility
			Settings.Default.ShowToolBar = viewToolbarToolStripMenuItem.Checked;
			Settings.Default.ShowStatusBar = statusToolStripMenuItem.Checked;

			// Store settings...
			Settings.Default.Save();

			// Closing this form leads, through previousVersionsForm_Disposed if it fires, to its
			// handlers being unhooked and the field being cleared.
			if (this.previousVersionsForm != null)
			{
				this.previousVersionsForm.Close();
			}

			// Close open items dialogs...
			foreach (OpenItemInfo info in openItemForms)
			{
				if (info.OpenItemForm != null)
				{
					info.OpenItemForm.Close();
				}
			}

			// Clean up the open item form collection...
			CleanUpOpenItemFormCollection();

			// Clean up any temp files.
			PowerControlsStaticFunctions.CleanUpTempFiles();
			
			// Close licensing information...
			SharePointClmSecurity.Close();
		}

		/// <summary>
		/// Keeps a Normal-state window from being placed completely off the working area of the
		/// screen at its location.
		/// </summary>
		private void SharePointMainForm_Resize(object sender, EventArgs e)
		{
			if (this.WindowState == FormWindowState.Normal)
			{
				try
				{
					// if something's wrong with the location or size, this will
					// throw an exception which gets caught and we make a good window
					if (this.Left > Screen.GetWorkingArea(this.Location).Right ||
						this.Top > Screen.GetWorkingArea(this.Location).Bottom ||
						this.Left + this.Width - 1 < Screen.GetWorkingArea(this.Location).Left ||
						this.Top + this.Height - 1 < Screen.GetWorkingArea(this.Location).Top)
					{
						// The handler is detached while Left, Top, Width and Height are set,
						// because those changes raise Resize again and would re-enter this method.
						// It is attached again afterwards.
						this.Resize -= new System.EventHandler(this.SharePointMainForm_Resize);
						this.Left = Screen.PrimaryScreen.WorkingArea.Left;
						this.Top = Screen.PrimaryScreen.WorkingArea.Top;
						if (this.Width > Screen.PrimaryScreen.WorkingArea.Width)
						{
							this.Width = Screen.PrimaryScreen.WorkingArea.Width;
						}
						if (this.Height > Screen.PrimaryScreen.WorkingArea.Height)
						{
							this.Height = Screen.PrimaryScreen.WorkingArea.Height;
						}
						this.Resize += new System.EventHandler(this.SharePointMainForm_Resize);
					}
				}
				catch
				{
					// On any exception the window is only moved to the primary working area's
					// origin. Its size is left unchanged.
					this.Resize -= new System.EventHandler(this.SharePointMainForm_Resize);
					this.Left = Screen.PrimaryScreen.WorkingArea.Left;
					this.Top = Screen.PrimaryScreen.WorkingArea.Top;
					this.Resize += new System.EventHandler(this.SharePointMainForm_Resize);
				}
			}
		}

		private void SharePointMainForm_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+F opens the search form only when the source tree has focus and a
			// ValnenixTreeNode is selected. The key is marked handled in every case, so it goes no
			// further.
			if (e.Control == true && e.KeyCode == Keys.F)
			{
				if (sourceTreeView.Focused == true)
				{
					ValnenixTreeNode otn = sourceTreeView.SelectedNode as ValnenixTreeNode;
					if (otn != null)
					{
						ShowSearchForm(sourceTreeView, otn);
					}
				}

				e.Handled = true;
			}
		}

		/// <summary>
		/// AllowCloseStore and AllowCloseAllStores check whether the search form is open, so menu
		/// state is recomputed once it is gone.
		/// </summary>
		private void searchForm_Disposed(object sender, EventArgs e)
		{
			// Focus the form when the search dialog is closed...
			this.Focus();

			UpdateMenusAndToolbars(GetFocusedControl());
		}

		private void previousVersionsForm_Disposed(object sender, EventArgs e)
		{
			// Focus the form when the previous versions dialog is closed...
			this.Focus();

			// Get rid of the event handlers...
			this.previousVersionsForm.Disposed -= new EventHandler(this.previousVersionsForm_Disposed);
			this.previousVersionsForm.SizeChanged -= new EventHandler(this.previousVersionsForm_SizeChanged);
			this.previousVersionsForm.LocationChanged -= new EventHandler(this.previousVersionsForm_LocationChanged);

			// Clearing the field enables the close-store operations again. It also stops the
			// SizeChanged and LocationChanged handlers, which read this field, from being reached
			// for this form.
			this.previousVersionsForm = null;

			UpdateMenusAndToolbars(GetFocusedControl());
		}

		private void previousVersionsForm_SizeChanged(object sender, EventArgs e)
		{
			// Geometry is saved on every size change, so the last bounds are kept without waiting
			// for the dialog to close.
			SetWindowInformation(FormPreference.PreviousVersionsForm, this.previousVersionsForm.Location, this.previousVersionsForm.Size, this.previousVersionsForm.WindowState);
		}

		private void previousVersionsForm_LocationChanged(object sender, EventArgs e)
		{
			// Geometry is saved on every move, so the last bounds are kept without waiting for the
			// dialog to close.
			SetWindowInformation(FormPreference.PreviousVersionsForm, this.previousVersionsForm.Location, this.previousVersionsForm.Size, this.previousVersionsForm.WindowState);
		}

    private void SharePointMainForm_DragOver(object sender, DragEventArgs e)
    {
      // First, check to see if we are over the source tree control...
      Control childAtPoint = sourceTreeView.Parent.GetChildAtPoint(sourceTreeView.Parent.PointToClient(new Point(e.X, e.Y)));

      bool dragging = false;

      if (e.Data.GetDataPresent(DataFormats.FileDrop, false) == true && childAtPoint != null && sourceTreeView.Equals(childAtPoint))
      {
        // Check to see if each of the specified files is a file and not a directory.
        string[] formats = (string[])e.Data.GetData(DataFormats.FileDrop);
        // File.Exists returns false for directories and missing paths, so one real file is enough
        // to allow a Copy drop. A drop made up only of folders shows None.
        foreach (string fullPath in formats)
        {
          if (File.Exists(fullPath) == true)
          {
            dragging = true;
            break;
          }
        }
      }

      // Control whether drag-and-drop is allowed...
      if (dragging == true)
      {
        e.Effect = DragDropEffects.Copy;
      }
      else
      {
        e.Effect = DragDropEffects.None;
      }
    }

		private void SharePointMainForm_DragDrop(object sender, DragEventArgs e)
		{
			// First, check to see if we are over the source tree control...
			Control childAtPoint = sourceTreeView.Parent.GetChildAtPoint(sourceTreeView.Parent.PointToClient(new Point(e.X, e.Y)));

			// Checks the same position and FileDrop format as DragOver, because the drop event
			// receives its own arguments.
			if (e.Data.GetDataPresent(DataFormats.FileDrop, false) == true && childAtPoint != null && sourceTreeView.Equals(childAtPoint))
			{
				// Take the string array of filenames and collect the existing files...
				string[] formats = (string[])e.Data.GetData(DataFormats.FileDrop);
				// Only existing files are kept, so directories are left out of the list that is
				// passed to the wizard.
				List<String> fileNameList = new List<string>(formats.Length);

				foreach (string fullPath in formats)
				{
					if (File.Exists(fullPath) == true)
					{
						fileNameList.Add(fullPath);
					}
				}

				// Run the source wizard in the main thread context...
				this.BeginInvoke((MethodInvoker)delegate { RunSourceWizard(fileNameList, tempPath); });

			}
			else
			{
				// We didn't find a valid control. So just leave everything be.
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// The three handlers are detached from the matching entry and its form reference is
		/// cleared, while the entry itself stays in the list until CleanUpOpenItemFormCollection
		/// runs. The loop stops at the first match.
		/// </summary>
		private void openItemForm_Disposed(object sender, EventArgs e)
		{
			// Focus the form when the open item dialog is closed...
			this.Focus();

			SharePointOpenItemForm openItemForm = sender as SharePointOpenItemForm;
			if (openItemForm != null)
			{
				foreach (OpenItemInfo info in openItemForms)
				{
					if (info.OpenItemForm != null && info.OpenItemForm.Equals(openItemForm))
					{
						// Get rid of the event handlers...
						info.OpenItemForm.Disposed -= new EventHandler(this.openItemForm_Disposed);
						info.OpenItemForm.SizeChanged -= new EventHandler(this.openItemForm_SizeChanged);
						info.OpenItemForm.LocationChanged -= new EventHandler(this.openItemForm_LocationChanged);

						info.OpenItemForm = null;
						break;
					}
				}
			}

			// Menu state is recomputed after every open-item form is disposed, even when the
			// sender was not found in the list.
			UpdateMenusAndToolbars(GetFocusedControl());
		}

		/// <summary>
		/// All open-item forms write to the same OpenItemForm preference, so whichever form last
		/// changed size sets the saved geometry.
		/// </summary>
		private void openItemForm_SizeChanged(object sender, EventArgs e)
		{
			SharePointOpenItemForm openItemForm = sender as SharePointOpenItemForm;
			if (openItemForm != null)
			{
				SetWindowInformation(FormPreference.OpenItemForm, openItemForm.Location, openItemForm.Size, openItemForm.WindowState);
			}
		}

		#endregion
		#endregion
	}
}
