/*
 * Turns failures from opening sources and targets into messages for the user, and keeps the source
 * and target trees in step with the data stores that open. Pre-process, SqlLib and open-store
 * errors are each mapped to resource strings, expanded through StringExpander and shown in message
 * boxes; some boxes offer the DataWizard or a help callback. When the process manager reports that
 * a target open has finished, the handler first unsubscribes itself. It then reports the error, or
 * closes a store that a cancelled request had opened, or adds an instance node with the store
 * beneath it and reselects a node by index if the request carried one. The selection, context-menu
 * and menu-click handlers for both trees enable items through Allow* checks and pass the tree
 * involved to shared operations.
 */
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Data;
using Valnenix.Data.SqlLib;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.Controls.DataWizard;
using Valnenix.PowerControls.Sql.Help;
using Valnenix.PowerControls.Sql.ProcessManager;
using Valnenix.PowerControls.Sql.Properties;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.EventArguments;
using Valnenix.PowerControls.Types.Exceptions;
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Valnenix.PowerControls.Sql
{
    public partial class SqlMainForm : Form
    {
        /// <summary>
        /// Shows the issue detected through a message box and pops up DataWizard
        /// if the user wants to fix it
        /// </summary>
        private void HandlePreProcessException(PreProcessException ex, SqlLibConnectionStringBuilder bakConnectionStringBuilder)
        {
            // The message is built from two parts: the text chosen by the switch, followed by the
            // "click OK to fix" text appended after it, so every prompt ends with that suffix.
            StringBuilder str = new StringBuilder();
            // This caption is used for every error code except NonBakFilesFailure, which replaces
            // it with the invalid-database-file caption.
            string strCaption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_INVALIDBACKUPSET);

            switch (ex.ErrorCode)
            {
                case PreProcessExceptionType.NonBakFilesFailure:
                    strCaption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_INVALIDDATABASEFILE);

                    // Only the first non-backup file is named in the message, through the {0} slot
                    // of the format string. A null or empty list falls back to the generic
                    // pre-process text.
                    if (ex.NonBakFiles != null && ex.NonBakFiles.Count() > 0)
                    {
                        str.Append(StringExpander.ExpandTokenisedString(
                            string.Format(Resources.STR_NOT_A_SQL_BACKUP_FILE_ERROR_MSG, ex.NonBakFiles.ElementAt(0))));
                    }
                    else
                    {
                        str.Append(StringExpander.ExpandTokenisedString(Resources.STR_GENERIC_PRE_PROCESS_ERROR_MSG));
                    }
                    break;


                case PreProcessExceptionType.NoSqlBackupFoundFailure:

                    str.Append(StringExpander.ExpandTokenisedString(Resources.STR_NO_SQL_BACKUPS_FOUND));
                    break;

                case PreProcessExceptionType.InconsistentBackupSet:

                    str.Append(StringExpander.ExpandTokenisedString(Resources.STR_INCONSISTENT_BACKUP_SET));
                    break;

                case PreProcessExceptionType.LogGapsDetected:

                    str.Append(StringExpander.ExpandTokenisedString(Resources.STR_LOG_GAPS_DETECTED));
                    break;

                case PreProcessExceptionType.MissingDiffStripeFailure:

                    str.Append(StringExpander.ExpandTokenisedString(Resources.STR_MISSING_DIFF_STRIPE));
                    break;

                case PreProcessExceptionType.MissingFullStripeFailure:

                    str.Append(StringExpander.ExpandTokenisedString(Resources.STR_MISSING_FULL_STRIPE));
                    break;

                case PreProcessExceptionType.MissingLogStripeFailure:

                    str.Append(StringExpander.ExpandTokenisedString(Resources.STR_MISSING_LOG_STRIPE));
                    break;

                case PreProcessExceptionType.MissingFullBackup:

                    str.Append(StringExpander.ExpandTokenisedString(Resources.STR_MISSING_FULL_BACKUP));
                    break;

                // Error codes not listed above get the same generic text that an empty NonBakFiles
                // list produces.
                default:

                    str.Append(StringExpander.ExpandTokenisedString(Resources.STR_GENERIC_PRE_PROCESS_ERROR_MSG));
                    break;
            }

            str.Append(StringExpander.ExpandTokenisedString(Resources.STR_CLICK_OK_TO_FIX_SOURCE));

            // The DataWizard opens only when the user presses OK; Cancel just closes the box. The
            // wizard is seeded with the file list from the backup connection string, two empty
            // strings and WizardPath.NoPath.
            if (DialogResult.OK == MessageBox.Show(this, str.ToString(), strCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Hand))
            {
                RunDataWizard(bakConnectionStringBuilder.DatabaseFilesList,
                    string.Empty, string.Empty, WizardPath.NoPath);
            }

        }

        /// <summary>
        /// Adds the Data Store to the source tree from the open sources.
        /// </summary>
        /// <param name="ds"></param>
        private void AddStoreToTreeFromOpenSource(IPowerControlsDataStore ds)
        {
            // Used only as the prefix of the log line in the catch block below.
            string strMethod = "SqlMainForm::AddStoreToTreeFromOpenSource";

            // Source instance nodes are keyed by the store's own Key and get no node index to
            // reselect. The target path, by contrast, derives its key from the connection string
            // through the instance key generator.
            try
            {
                // This function will create the the instance node in the tree
                // and then add the database to the instance node.
                ValnenixTreeNode instanceNode = AddInstanceNodeToTree(sourceTreeView, ds.FullDisplayName, ds.Key, null);
                AddStoreToTree(instanceNode, ds as IPowerControlsObject, true);
            }
            catch (Exception ex)
            {
                // If adding to the tree fails, the error is logged and the store is closed, so it
                // is not left open without a node. The prompt then names the store by DisplayName
                // rather than FullDisplayName.
                _logger.ErrorFormat("{0} - Unable to add database to tree: {1}", strMethod, ex.Message);
                string strText = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_INVALIDDATABASEFILE_PCSQL), ds.DisplayName);
                string strCaption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_INVALIDDATABASEFILE);

                // Close the store since the It cannot be used
                this.ProcessManager.CloseStore(ds.Key);

                MessageBox.Show(this, strText, strCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Shows an open failure with a fixed caption and only an OK button. The help button is
        /// shown only when the caller asks for it; showHelpButton defaults to false.
        /// </summary>
        private void HandleDataStoreOpenException(string message, bool showHelpButton = false)
        {
            string strCaption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_PROBLEM_OPENING_SOURCE);

            MessageBoxIndirect messageBoxIndirect = new MessageBoxIndirect(
                this,
                message,
                strCaption,
                MessageBoxButtons.OK,
                MessageBoxIcon.Hand)
            { ShowHelp = showHelpButton };

            // The help callback is attached only when the help button is visible, so a box without
            // the button carries no handler.
            if (showHelpButton)
                messageBoxIndirect.Callback = new MessageBoxIndirect.MsgBoxCallback(ErrorMessageBoxOnHelpRequested);

            messageBoxIndirect.Show();
        }

        /// <summary>
        /// Handles the SqlLibException by showing meaningful messages to user
        /// </summary>
        /// <param name="sqlLibException"></param>
        /// <param name="connectionString"></param>
        private void HandleSqlLibException(SqlLibException sqlLibException, SqlLibConnectionStringBuilder connectionString)
        {
            // The return code picks the response. -1031 returns without showing anything. -1020
            // shows a link box whose feedback link is built for the ReadLogFiles operation. -1021
            // reports an unsupported database with DatabaseVersion.Unknown. Any other code falls
            // through to the invalid-file prompt.
            if (-1031 == sqlLibException.ReturnCode)
                return;
            else if (-1020 == sqlLibException.ReturnCode)
            {
                string strText = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_LOG_FILE_ERROR);
                string strCaption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_LOG_FILE_ERROR);

                LinkMessageBox.Show(strText, strCaption,
                    SqlStaticFunctions.GetFeedbackLinkText(),
                    SqlStaticFunctions.GetFeedbackLink(UserFeedbackUrlGenerator.OperationId.ReadLogFiles),
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else if (-1021 == sqlLibException.ReturnCode)
            {
                SqlStaticFunctions.ShowUnsupportedDatabase(DatabaseVersion.Unknown);
            }
            else
            {
                // The connection string's PrimaryFile is inserted into the {0} slot of the
                // invalid-database prompt; the argument is otherwise used only here.
                string strDataFileName = connectionString.PrimaryFile;

                string strText = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_INVALIDDATABASEFILE_PCSQL), strDataFileName);
                string strCaption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_INVALIDDATABASEFILE);

                MessageBox.Show(this, strText, strCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Process Manager OpenTargetCompleted callback
        /// </summary>
        /// <param name="eventArgs"></param>
        private void processManager_OpenTargetCompleted(OpenStoreCompletedEventArgs eventArgs)
        {
            // Used only as the prefix of the log lines in this handler.
            string strMethod = "SqlMainForm::processManager_OpenTargetCompleted";

            // The handler removes itself before reading the result, so one subscription handles
            // exactly one completion. Any later open has to subscribe again.
            this.ProcessManager.OpenTargetCompleted -= new SqlProcessManager.OpenStoreCompletedEvent(processManager_OpenTargetCompleted);

            // The branches are checked in this order: error, then cancellation, then success with
            // an opened store. A result with no error, no cancellation and no opened store matches
            // none of them, and the handler does nothing more.
            if (null != eventArgs.Error)
            {
                _logger.Error(strMethod + " " + eventArgs.Error.Message);
                // The inner exception's message is logged as a separate line with the same method
                // prefix, one level deep only.
                if (null != eventArgs.Error.InnerException)
                {
                    _logger.Error(strMethod + " " + eventArgs.Error.InnerException.Message);
                }

                // A DataStoreOpenException is reported as a target that is already open. After the
                // message box, the handler looks up the Url in the connection string and expands
                // that child site.
                if (eventArgs.Error is DataStoreOpenException)
                {
                    string strText = Resources.STR_PROMPT_TARGETDBORSERVER_ALREADYOPEN_SQL;
                    string strCaption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_TARGETALREADYOPEN);

                    MessageBox.Show(this, strText, strCaption,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);

                    // TryGetValue leaves url null when the key is missing, so this single check
                    // covers both a missing key and a stored null. In either case the handler
                    // returns without expanding anything.
                    object url = null;
                    eventArgs.ConnectionString.TryGetValue("Url", out url);
                    if (null == url)
                        return;

                    ExpandChildSite(url.ToString());
                }
                else if (eventArgs.Error is SqlException)
                {
                    SqlException sqlException = eventArgs.Error as SqlException;

                    string strText = string.Empty;
                    string strCaption = string.Empty;

                    // Only SqlException numbers 10054 and 18456 get the bad-connect text and
                    // caption. Every other number gets the same generic open-target message used
                    // for non-SQL exceptions.
                    int nNumber = sqlException.Number;
                    if (10054 == nNumber || 18456 == nNumber)
                    {
                        strText = StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_CONNECT_TEXT);
                        strCaption = StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_CONNECT_CAPTION);

                        MessageBox.Show(this, strText, strCaption,
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        strText = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_GENERICOPENTARGETERR);
                        strCaption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_GENERICERROR);

                        MessageBox.Show(this, strText, strCaption,
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                else
                {
                    string strText = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_GENERICOPENTARGETERR);
                    string strCaption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_GENERICERROR);

                    MessageBox.Show(this, strText, strCaption,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            else if (eventArgs.Cancelled && eventArgs.Error == null)
            {
                if (eventArgs.DataStoreWasOpened)
                {
                    this.ProcessManager.CloseStore(eventArgs.DataStore.Key);
                }
            }
            else if (eventArgs.DataStoreWasOpened)
            {
                // Success path. Any exception while building the tree nodes is caught below; the
                // store is closed and a generic error is shown.
                try
                {
                    // Determine Data Store Type...
                    IPowerControlsObject ds = eventArgs.DataStore as IPowerControlsObject;
                    // baseDs supplies FullDisplayName and ds is passed to AddStoreToTree. Both are
                    // casts of the same object, so a store that is not an IPowerControlsDataStore
                    // makes the next dereference throw into the catch block.
                    IPowerControlsDataStore baseDs = ds as IPowerControlsDataStore;


                    // This function will create the the instance node in the tree
                    // and then add the database to the instance node.
                    string instanceKey = _instanceKeyGenerator.GetInstanceKey(eventArgs.ConnectionString);

                    // Connect to database may be called from Refresh/Refresh list
                    // In Refresh node is required to reselect it after refresh
                    int? selectedNodeIndex = eventArgs.UserState as int?;

                    // The node index travels in UserState; it is set when a Refresh triggered this
                    // connect. For example, UserState = 3 gives selectedNodeIndex 3, and after the
                    // node is added TrySelectTargetNodeByIndex(3) runs. A UserState that is not an
                    // int gives null, and no reselection happens.
                    ValnenixTreeNode instanceNode = AddInstanceNodeToTree(targetTreeView, baseDs.FullDisplayName, instanceKey, selectedNodeIndex);
                    AddStoreToTree(instanceNode, ds, true);
                    
                    if (selectedNodeIndex.HasValue)
                    {
                        TrySelectTargetNodeByIndex(selectedNodeIndex.Value);
                    }
                }
                catch (Exception ex)
                {
                    // The store opened successfully but could not be shown, so it is closed before
                    // the generic error appears. This keeps the process manager from holding a
                    // store that has no tree node.
                    _logger.ErrorFormat("{0} - Unable to add database to tree: {1}", strMethod, ex.Message);

                    this.ProcessManager.CloseStore(eventArgs.DataStore.Key);
                    string strText = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_GENERICOPENTARGETERR);
                    string strCaption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_GENERICERROR);

                    MessageBox.Show(this, strText, strCaption,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Routes source-tree selection to the shared routine, passing the source control type and
        /// the source title bar.
        /// </summary>
        private void sourceTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeViewAfterSelectOperations(e, FocusedControlType.SourceTree, sourceTitleBar);
        }

        /// <summary>
        /// Same as the source handler, but for the target tree and its title bar.
        /// </summary>
        private void targetTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeViewAfterSelectOperations(e, FocusedControlType.TargetTree, targetTitleBar);
        }

        /// <summary>
        /// The title bar shows the selected node's full data store name. The list provider comes
        /// from a PowerControlsTreeNode or a PowerControlsRootNode; any other node type passes a
        /// null provider to LoadItemsIntoDataGrid. The boolean argument is true only for the source
        /// tree. Menus and toolbars are updated after the grid has been loaded.
        /// </summary>
        private void TreeViewAfterSelectOperations(TreeViewEventArgs e, FocusedControlType controlType, TitleBar titleBar)
        {
            titleBar.Text = e.Node.GetFullDataStoreName();

            IListProvider iListProvider = null;
            PowerControlsTreeNode powerControlsTreeNode = e.Node as PowerControlsTreeNode;
            if (powerControlsTreeNode != null)
            {
                iListProvider = powerControlsTreeNode.ListProvider;
            }
            else
            {
                PowerControlsRootNode powerControlsRootNode = e.Node as PowerControlsRootNode;

                if (powerControlsRootNode != null)
                {
                    iListProvider = powerControlsRootNode.ListProvider;
                }
            }

            LoadItemsIntoDataGrid(controlType == FocusedControlType.SourceTree, iListProvider);

            UpdateMenusAndToolbars(controlType);
        }

        /// <summary>
        /// Enabled states are recomputed each time a menu is requested, so they reflect the current
        /// state. The root node gets the sources menu. Store, table and view nodes get their own
        /// menus. For other object types no menu strip is assigned here.
        /// </summary>
        private void sourceTreeView_ContextMenuNeeded(object sender, TreeViewContextMenuNeededEventArgs e)
        {
            if (e.Node is PowerControlsRootNode)
            {
                sourcesNodeCloseAllStoresMenuItem.Enabled = AllowCloseAllStores(FocusedControlType.SourceTree);
                sourcesNodeSaveLicensingInformationMenuItem.Enabled = AllowSaveLicensingInformation(FocusedControlType.SourceTree);
                sourcesNodeFindMenuItem.Enabled = AllowFind(FocusedControlType.SourceTree);
                e.Node.ContextMenuStrip = sourcesNodeContextMenuStrip;
            }
            else
            {
                PowerControlsTreeNode pcTreeNode = e.Node as PowerControlsTreeNode;
                if (pcTreeNode != null)
                {
                    switch (pcTreeNode.PcObject.ObjectType)
                    {
                        case PowerControlsObjectType.DataStore:
                            sourceNodeCloseStoreMenuItem.Enabled = AllowCloseStore(FocusedControlType.SourceTree);
                            sourceNodeExportMenuItem.Enabled = AllowExport(FocusedControlType.SourceTree);
                            sourceNodeFindMenuItem.Enabled = AllowFind(FocusedControlType.SourceTree);
                            sourceNodePropertiesMenuItem.Enabled = AllowProperties(FocusedControlType.SourceTree);
                            e.Node.ContextMenuStrip = sourceNodeContextMenuStrip;
                            break;
                        // Table and SqlView nodes share the list-folder menu, with Find, Copy and
                        // Export.
                        case PowerControlsObjectType.Table:
                        case PowerControlsObjectType.SqlView:
                            sourceListFolderNodeFindMenuItem.Enabled = AllowFind(FocusedControlType.SourceTree);
                            sourceListFolderNodeCopyMenuItem.Enabled = AllowCopy(FocusedControlType.SourceTree);
                            sourceListFolderNodeExportMenuItem.Enabled = AllowExport(FocusedControlType.SourceTree);
                            e.Node.ContextMenuStrip = sourceListFolderNodeContextMenuStrip;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches by the identity of the clicked menu item. Find, Copy and Export items from
        /// several menus lead to the same operation on the clicked node. An item that matches no
        /// branch does nothing.
        /// </summary>
        private void sourceTreeView_ContextItemClicked(object sender, TreeViewContextItemClickedEventArgs e)
        {
            if (e.Node is PowerControlsTreeNode)
            {
                PowerControlsTreeNode pcTreeNode = e.Node as PowerControlsTreeNode;
                // Close Store node is selected...
                if (e.MenuItem.Equals(sourceNodeCloseStoreMenuItem))
                {
                    PromptAndCloseStore(sourceTreeView, pcTreeNode);
                }
                // Find node is selected...
                else if (e.MenuItem.Equals(sourceNodeFindMenuItem) ||
                    e.MenuItem.Equals(sourceSiteNodeFindMenuItem) ||
                    e.MenuItem.Equals(sourceListFolderNodeFindMenuItem))
                {
                    ShowSearchForm(sourceTreeView, pcTreeNode);
                }
                // Copy node is selected...
                else if (e.MenuItem.Equals(sourceListFolderNodeCopyMenuItem) ||
                    e.MenuItem.Equals(sourceSiteNodeCopyMenuItem))
                {
                    CopyNodeToClipboard(sourceTreeView, pcTreeNode);
                }
                // Show Properties node is selected
                else if (e.MenuItem.Equals(sourceNodePropertiesMenuItem))
                {
                    ShowPropertiesForm(pcTreeNode);
                }
                // Export node is selected
                else if (e.MenuItem.Equals(sourceNodeExportMenuItem) ||
                    e.MenuItem.Equals(sourceSiteNodeExportMenuItem) ||
                    e.MenuItem.Equals(sourceListFolderNodeExportMenuItem))
                {
                    ExportNode(sourceTreeView, pcTreeNode);
                }
            }
            else if (e.Node is PowerControlsRootNode)
            {
                // The root node supports Close All Stores, Find over the whole source tree, and
                // saving licensing information for the sources.
                PowerControlsRootNode pcRootNode = e.Node as PowerControlsRootNode;
                // Close All Stores node is selected...
                if (e.MenuItem.Equals(sourcesNodeCloseAllStoresMenuItem))
                {
                    PromptAndCloseAllStores(sourceTreeView);
                }
                // Find node is selected...
                else if (e.MenuItem.Equals(sourcesNodeFindMenuItem))
                {
                    ShowSearchForm(sourceTreeView, pcRootNode);
                }
                else if (e.MenuItem.Equals(sourcesNodeSaveLicensingInformationMenuItem))
                {
                    SaveLicensingInformationForSources(sourceTreeView);
                }
            }
        }

        /// <summary>
        /// If something is to be handled when exception is riase on one of the treeviews
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeView_ExceptionOccurred(object sender, ExceptionOccurredEventArgs e)
        {
            // Passes the node, the operation and the exception to the shared static handler with
            // this form as owner. Both trees can use this handler because it does not depend on
            // sender.
            SqlStaticFunctions.HandleTreeViewException(this, e.Node, e.Operation, e.Ex);
        }

        /// <summary>
        /// The target root menu offers only Close All Stores and Refresh. Paste enablement is
        /// computed from the singleton clipboard's contents at the moment the menu is requested.
        /// </summary>
        private void targetTreeView_ContextMenuNeeded(object sender, TreeViewContextMenuNeededEventArgs e)
        {
            if (e.Node is PowerControlsRootNode)
            {
                targetsNodeCloseAllStoresMenuItem.Enabled = AllowCloseAllStores(FocusedControlType.TargetTree);
                targetsNodeRefreshMenuItem.Enabled = AllowRefresh(FocusedControlType.TargetTree);
                e.Node.ContextMenuStrip = targetsNodeContextMenuStrip;
            }
            else
            {
                PowerControlsTreeNode pcTreeNode = e.Node as PowerControlsTreeNode;
                if (pcTreeNode != null)
                {
                    SqlClipboard sqlClipboard = SqlClipboard.GetInstance();

                    switch (pcTreeNode.PcObject.ObjectType)
                    {
                        case PowerControlsObjectType.DataStore:
                            targetSqlStorePasteMenuItem.Enabled = AllowPaste(FocusedControlType.TargetTree, sqlClipboard.ClipboardData);
                            targetSqlStoreCloseStoreMenuItem.Enabled = AllowCloseStore(FocusedControlType.TargetTree);
                            targetSqlStoreRefreshMenuItem.Enabled = AllowRefresh(FocusedControlType.TargetTree);
                            e.Node.ContextMenuStrip = targetSqlStoreContextMenuStrip;
                            break;
                        case PowerControlsObjectType.Table:
                        case PowerControlsObjectType.SqlView:
                            targetSqlObjectPasteMenuItem.Enabled = AllowPaste(FocusedControlType.TargetTree, sqlClipboard.ClipboardData);
                            targetSqlObjectRefreshMenuItem.Enabled = AllowRefresh(FocusedControlType.TargetTree);
                            e.Node.ContextMenuStrip = targetSqlObjectContextMenuStrip;
                            break;
                        // Instance nodes get a menu whose only item handled here is Refresh.
                        case PowerControlsObjectType.SqlDatabaseInstance:
                            targetSqlDatabaseInstanceRefreshMenuStrip.Enabled = AllowRefresh(FocusedControlType.TargetTree);
                            e.Node.ContextMenuStrip = targetSqlDatabaseInstanceContextMenuStrip;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Besides the store and root actions, handles closing all stores of a server node,
        /// pasting, and the three Refresh items.
        /// </summary>
        private void targetTreeView_ContextItemClicked(object sender, TreeViewContextItemClickedEventArgs e)
        {
            if (e.Node is PowerControlsTreeNode)
            {
                PowerControlsTreeNode pcTreeNode = e.Node as PowerControlsTreeNode;
                // Close SqlServer node is selected...
                if (e.MenuItem.Equals(targetSqlStoreCloseStoreMenuItem))
                {
                    PromptAndCloseStore(targetTreeView, pcTreeNode);
                }
                else if (e.MenuItem.Equals(targetCloseAllServerStores))
                {
                    CloseAllServerDataStores(pcTreeNode);
                }
                // Paste node is selected...
                else if (e.MenuItem.Equals(targetSqlStorePasteMenuItem) ||
                    e.MenuItem.Equals(targetSqlObjectPasteMenuItem))
                {
                    // Clipboard data is read again at click time, so the paste uses the current
                    // contents rather than the contents seen when the menu was enabled.
                    SqlClipboard sqlClipboard = SqlClipboard.GetInstance();
                    PasteToNode(targetTreeView, sqlClipboard.ClipboardData, pcTreeNode);
                }
                else if (
                    e.MenuItem.Equals(targetSqlStoreRefreshMenuItem)
                    || e.MenuItem.Equals(targetSqlObjectRefreshMenuItem)
                    || e.MenuItem.Equals(targetSqlDatabaseInstanceRefreshMenuStrip))
                {
                    // Whichever node's Refresh item was clicked, the whole target tree is
                    // refreshed first and then the target grid.
                    RefreshTreeView(targetTreeView);
                    RefreshDataGridView(targetDataGridView);
                }
            }
            else if (e.Node is PowerControlsRootNode)
            {
                PowerControlsRootNode pcRootNode = e.Node as PowerControlsRootNode;
                // Close Servers node is selected...
                if (e.MenuItem.Equals(targetsNodeCloseAllStoresMenuItem))
                {
                    // The root node's only handled item is Close All Stores, which prompts before
                    // closing every target store.
                    PromptAndCloseAllStores(targetTreeView);
                }
            }
        }

    }
}
