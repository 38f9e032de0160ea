/*
 * Reacts to the results of background work run by the SharePointProcessManager singleton (opening
 * a target store, reading database properties, counting contents) and to user actions on the
 * source and target trees and grids. Each completion handler first detaches itself from the
 * manager, so the caller must subscribe again before every new operation. A failed open shows a
 * message picked by exception type, a cancelled open closes the store it opened, and a successful
 * open adds the store to the target tree. A properties result goes through a terabyte-limit check
 * that either adds the store to the tree or closes it. Tree selection fills the matching grid;
 * context menus enable items through the Allow* checks and route clicks by comparing menu item
 * references.
 */
using Valnenix.Branding.PCSPBrandConfig;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Data.SharePoint;
using Valnenix.Diagnostics;
using Valnenix.Diagnostics.AOP;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.SharePoint.PropertiesDialogs;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Exceptions;
using Valnenix.PowerControls.Types.EventArguments;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Windows.Forms;

namespace Valnenix.PowerControls.SharePoint
{
    public partial class SharePointMainForm : Form
    { 
        #region Event Handlers
        /// <summary>
        /// Method handling the OpenTargetCompleted event.
        /// </summary>
        /// <param name="eventArgs"></param>
        private void processManager_OpenTargetCompleted(OpenStoreCompletedEventArgs eventArgs)
        {
            // LOCATION prefixes every log line this handler writes, and the MethodStart and
            // MethodEnd calls bracket it, so entries can be traced back to this handler.
            const string LOCATION = "SharePointMainForm::processManager_OpenTargetCompleted";
            Logger.MethodStart(LOCATION);
            SharePointProcessManager manager = SharePointProcessManager.GetInstance();
            // The handler detaches itself on every call, so each open must subscribe again before
            // it starts. If this line were removed, each earlier subscription would stay attached
            // and a later completion would run the handler several times, showing messages or
            // adding the store more than once.
            manager.OpenTargetCompleted -= processManager_OpenTargetCompleted;

            // Error takes priority: when it is set, Cancelled and DataStoreWasOpened are never
            // read, and no store is closed on this path.
            if (eventArgs.Error != null)
            {
                // Both the outer message and one level of inner exception message are logged;
                // deeper inner exceptions are not written.
                Logger.Write(LOCATION + " " + eventArgs.Error.Message, TraceLevel.Error);
                if (eventArgs.Error.InnerException != null)
                {
                    Logger.Write(LOCATION + " " + eventArgs.Error.InnerException.Message, TraceLevel.Error);
                }

                // Was the error an already opened datastore exception?
                if (eventArgs.Error is DataStoreOpenException)
                {
                    string errorMessage = string.Empty;

                    // The type test on the connection builder picks the prompt: a
                    // SqlConnectionStringBuilder gets the SQL wording, and any other builder gets
                    // the general already-open wording.
                    if (eventArgs.ConnectionString is SqlConnectionStringBuilder)
                    {
                        // The database might be alread opened from another process (CLS or CLM), get the user to check and retry...
                        errorMessage = Properties.Resources.STR_PROMPT_TARGETALREADYOPEN_SQL;
                    }
                    else
                    {
                        errorMessage = Properties.Resources.STR_PROMPT_TARGETALREADYOPEN;
                    }

                    // show the message to the user...
                    MessageBox.Show(this, errorMessage, StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_TARGETALREADYOPEN), MessageBoxButtons.OK, MessageBoxIcon.Error);

                    // After the prompt closes, the connection string is searched for a "Url" key.
                    // TryGetValue leaves databaseServer null when the key is missing, and then
                    // ExpandChildSite is skipped.
                    object databaseServer = null;
                    eventArgs.ConnectionString.TryGetValue("Url", out databaseServer);
                    if (databaseServer != null)
                    {
                        ExpandChildSite(databaseServer.ToString());
                    }

                }
                else if (eventArgs.Error is InvalidConfigDatabaseExeception)
                {
                    string database = null;
                    // The as cast gives null for any builder that is not a SQL one, so database
                    // stays null and the generic message follows.
                    SqlConnectionStringBuilder sqlOb = eventArgs.ConnectionString as SqlConnectionStringBuilder;
                    if (sqlOb != null)
                    {
                        database = sqlOb.InitialCatalog;
                    }

                    // For example, an InitialCatalog of "ContentDb1" is put into the
                    // invalid-config prompt. An empty catalog, or a builder that is not a SQL one,
                    // falls back to the generic open-target error.
                    if (string.IsNullOrEmpty(database))
                    {
                        MessageBox.Show(this, StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_GENERICOPENTARGETERR), StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_GENERICERROR), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        MessageBox.Show(this, string.Format(StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_INVALIDCONFIGDB), database),
                            StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_INVALIDCONFIGDB), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else if (eventArgs.Error is InvalidSharePointContentDatabase)
                {
                    // For an invalid content database, the exception's own message is shown as the
                    // body, with only the caption coming from resources.
                    MessageBox.Show(this, eventArgs.Error.Message, StringExpander.ExpandTokenisedString(Properties.Resources.STR_INVALIDCONTENTDB_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (eventArgs.Error is System.Data.SqlClient.SqlException)
                {
                    // Only these two SqlException numbers get the bad-connection text. Any other
                    // number, for example 53, falls through to the generic open error.
                    const int TwoWhirlpoolsFromConnectionErrorNumber = 10054;
                    const int TwoWhirlpoolsFromAuthorizationErrorNumber = 18456;
                    // The as cast cannot yield null here because the is test above already matched
                    // SqlException.
                    int errorNumber = (eventArgs.Error as System.Data.SqlClient.SqlException).Number;

                    if (errorNumber == TwoWhirlpoolsFromConnectionErrorNumber || errorNumber == TwoWhirlpoolsFromAuthorizationErrorNumber)
                    {
                        MessageBox.Show(this,
                            StringExpander.ExpandTokenisedString(Properties.Resources.STR_TW_BAD_CONNECT_TEXT),
                            StringExpander.ExpandTokenisedString(Properties.Resources.STR_TW_BAD_CONNECT_CAPTION),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        MessageBox.Show(this,
                            StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_GENERICOPENTARGETERR),
                            StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_GENERICERROR),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    // Any exception type not matched above gets the generic open-target message;
                    // the details go only to the log written at the top of this branch.
                    MessageBox.Show(this, StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_GENERICOPENTARGETERR),
                        StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_GENERICERROR),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else if (eventArgs.Cancelled && eventArgs.Error == null)
            {
                // On cancellation, the store is closed only when this operation reported that it
                // opened it. If DataStoreWasOpened is false, nothing is closed.
                if (eventArgs.DataStoreWasOpened)
                {
                    var dbToClose = eventArgs.DataStore;
                    manager.CloseStore(dbToClose);
                }
            }
            else // There was no error or user cancellation, we're all done.
            {
                // A successful result with DataStoreWasOpened false leaves the tree as it is and
                // shows nothing.
                if (eventArgs.DataStoreWasOpened) // If it was a new database that wasn't already opened
                {
                    try
                    {
                        // Attempt to add the new item to the view
                        var dataStoreAsNode = eventArgs.DataStore as IPowerControlsObject;
                        // An exception thrown while adding the node is caught so the store does
                        // not stay open without a node in the tree. If DataStore does not
                        // implement IPowerControlsObject, the as cast passes null.
                        AddStoreToTree(targetTreeView, dataStoreAsNode, true);
                    }
                    catch (Exception ex)
                    {
                        // If they fail - close the database, and show an error
                        Logger.Write(string.Format("{0} - Unable to add database to tree: {1}", LOCATION, ex.Message), TraceLevel.Error);
                        // The store is closed before the modal message, so it is already released
                        // while the user reads the error.
                        manager.CloseStore(eventArgs.DataStore);
                        MessageBox.Show(this, 
                              StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_GENERICOPENTARGETERR),
                              StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_GENERICERROR),
                              MessageBoxButtons.OK, MessageBoxIcon.Error);
                    } // catch              
                }
            }
            // The method has no early return, so MethodEnd is logged on every path that does not
            // throw.
            Logger.MethodEnd(LOCATION);
        }       

        /// <summary>
        /// Detaches itself from the manager in the same way as the open handler, then passes the
        /// cancellation flag, enforcement mode, store, connection builder, properties and licence
        /// limit unchanged to the terabyte check.
        /// </summary>
        private void manager_GetDatabasePropertiesCompleted(GetDatabasePropertiesCompletedEventArgs eventArgs)
        {
            SharePointProcessManager manager = SharePointProcessManager.GetInstance();
            manager.GetDatabasePropertiesCompleted -= manager_GetDatabasePropertiesCompleted;

            HandleOpeningDataStoreWithTbEnforcement(eventArgs.Cancelled, eventArgs.IsOnlineTBEnforcementActive, eventArgs.DataStore,
                                                    (eventArgs.SqlCSB), 
                                                    eventArgs.Properties, eventArgs.LicenseTerabyteLimit);
        }

        /// <summary>
        /// New Terabyte license functionality may cause this function to be executed within a callback at any time.
        /// </summary>
        /// <remarks>
        /// This is by design so that User Access Log is updated with a correct tenancy guid and not a guid from a database that is almost fully 
        /// provisioned and incurring significant provisioning penalties.
        /// 
        ///                                           Dataset Guid Open Event
        ///   Problem                                 Actual Provisioned Data
        ///   ==========================================================================
        ///   Licensee 1 has Production (guid A)      Datastore A opened and Guid A set.
        ///   Licensee 2 has Dev (guid B)             Datastore B opened and Guid B set. 
        ///    
        ///   Provisioning begins on Production Data 
        /// 
        ///   Administrator tries to open Dev         Connection Failed Exception
        ///                                           Provisions are cancelled
        ///                                           Provisions are completed.
        /// </remarks>
        private void HandleOpeningDataStoreWithTbEnforcement(
            bool isOperationCancelled, bool isOnlineTbEnforcementActive,
            IPowerControlsDataStore dataStoreToOpen, System.Data.Common.DbConnectionStringBuilder dbConnectionString,
            IPowerControlsDataStoreProperties dbProperties, decimal? maxTerabyteCountForStaticEnforcement)
        {
            // The routine ends in exactly one of two outcomes: the store is added to the tree, or
            // the store is closed. Nothing is left open without a decision.
            var manager = SharePointProcessManager.GetInstance();

            // The cancelled case returns before dbProperties is read, so the properties are not
            // needed when the operation was cancelled.
            if (isOperationCancelled)
            {
                manager.CloseStore(dataStoreToOpen);
                return;
            }

            // The size checked against the limit is database file size plus FILESTREAM content
            // size, for example 600,000,000,000 + 500,000,000,000 = 1,100,000,000,000 bytes. Each
            // value must be a boxed ulong: unboxing a boxed long, or any other type, throws
            // InvalidCastException, and unboxing null throws NullReferenceException.
            ulong totalBytesContentForDatabase = (ulong)dbProperties.GetValue("TotalDatabaseFileSize")
                                               + (ulong)dbProperties.GetValue("TotalFileStreamContentFileSize");

            // DatabaseGuid must be a boxed Guid for the same unboxing reason. Only the online
            // check uses it.
            Guid dbGuid = (Guid)dbProperties.GetValue("DatabaseGuid");

            // The static check runs only when online enforcement is off and a limit value is
            // present. Short-circuiting means CheckTerabyteLimit is never called otherwise.
            bool canUseStaticEnforcement = !isOnlineTbEnforcementActive
                                        && maxTerabyteCountForStaticEnforcement.HasValue
                                        && SharePointClmSecurity.CheckTerabyteLimit(this, dbConnectionString, totalBytesContentForDatabase,
                                                                                    maxTerabyteCountForStaticEnforcement.Value);

            // The online check runs only when online enforcement is active and ignores the static
            // limit. Because the two conditions depend on opposite values of
            // isOnlineTbEnforcementActive, at most one check is called.
            bool canUseOnlineEnforcement = isOnlineTbEnforcementActive
                                        && SharePointClmSecurity.CanDatabaseBeOpenedUsingOnlineEnforcement(this, dbGuid, dbConnectionString, totalBytesContentForDatabase);

            // Example: online off and no limit makes both flags false, so the store is closed.
            // Online off, a limit of 2 and CheckTerabyteLimit returning true make the store get
            // added.
            if (canUseStaticEnforcement || canUseOnlineEnforcement)
            {
                // The manager singleton is passed along so the add step works against the same
                // manager instance that opened the store.
                AddStoreToTreeFromOpenSource(manager, dataStoreToOpen);
            }
            else
            {
                // A store that fails both checks is closed, so a rejected database stays neither
                // open nor shown.
                manager.CloseStore(dataStoreToOpen);
            }
        }

        private void manager_CountContentsCompleted(CountContentsCompletedEventArgs eventArgs)
        {
            const string LOCATION = "SharePointMainForm::manager_CountContentsCompleted";
            Logger.MethodStart(LOCATION);
            
            //  Unsubscribe from the event on the manager.
            SharePointProcessManager manager = SharePointProcessManager.GetInstance();
            // The handler detaches itself the same way as the other completion handlers, so each
            // count request must subscribe again.
            manager.CountContentsCompleted -= manager_CountContentsCompleted;

            // Check for exceptions.
            if (eventArgs.Error != null)
            {
                // Only the outer error message is logged here; the user sees the counting-error
                // text, not the exception details.
                Logger.Write(LOCATION + " " + eventArgs.Error.Message, TraceLevel.Error);
                MessageBox.Show(this, StringExpander.ExpandTokenisedString(SharePoint.Properties.Resources.STR_ERROR_COUNTING_CONTENTS),
                                StringExpander.ExpandTokenisedString(SharePoint.Properties.Resources.STR_CAPTION_GENERICERROR),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (eventArgs.Cancelled)
            {
                // Cancellation is logged at verbose level only, and no dialog is shown.
                Logger.Write(LOCATION + " User canceled", TraceLevel.Verbose);
                // Do nothing here.
            }
            else
            {
                // Obtain the data store properties.
                IPowerControlsDataStoreProperties properties = eventArgs.DataStoreProps;

                // Obtain the content counts.
                PowerControlsObjectCounts counts = eventArgs.Counts;
                // Show the most recent counts.
                DataStoreProperties dsProperties = new DataStoreProperties(properties, counts, helpProvider);

                if (dsProperties != null)
                {
                    // ShowDialog is modal and owned by this form, so MethodEnd is logged only
                    // after the user closes the properties dialog.
                    dsProperties.ShowDialog(this);
                }
            }
            Logger.MethodEnd(LOCATION);        
        }
        #endregion

        #region Manager event handlers

        #region Context Menu events
        /// <summary>
        /// Method handling the source treeview's AfterSelect event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments associated with the event.</param>
        private void sourceTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The title bar above the source tree shows the selected node's full data store name.
            sourceTitleBar.Text = e.Node.GetFullDataStoreName();
            // The provider stays null for a node that is neither a tree node nor a root node, and
            // that null is then passed to the grid loader.
            IListProvider provider = null;
            if (e.Node is PowerControlsTreeNode)
            {
                provider = ((PowerControlsTreeNode)e.Node).ListProvider;
            }
            else if (e.Node is PowerControlsRootNode)
            {
                provider = ((PowerControlsRootNode)e.Node).ListProvider;
            }

            // true sends the items to the source grid; the target handler passes false for the
            // same call.
            LoadItemsIntoDataGrid(true, provider);
            // Menus and toolbars are recalculated with the source tree as the focused control, so
            // the Allow* checks judge the source selection.
            UpdateMenusAndToolbars(PowerControlsStaticFunctions.FocusedControl.SourceTree);
        }

        /// <summary>
        /// Method handling the target treeview's AfterSelect event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments associated with the event.</param>
        private void targetTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // This handler mirrors the source handler, but works on the target title bar, the
            // target grid and the target focus.
            targetTitleBar.Text = e.Node.GetFullDataStoreName();

            IListProvider provider = null;
            if (e.Node is PowerControlsTreeNode)
            {
                provider = ((PowerControlsTreeNode)e.Node).ListProvider;
            }
            else if (e.Node is PowerControlsRootNode)
            {
                provider = ((PowerControlsRootNode)e.Node).ListProvider;
            }

            // false sends the items to the target grid instead of the source grid.
            LoadItemsIntoDataGrid(false, provider);
            UpdateMenusAndToolbars(PowerControlsStaticFunctions.FocusedControl.TargetTree);
        }
        #endregion

        #region TreeView

        /// <summary>
        /// Method handling the source treeview's ContextMenuNeeded event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments associated with the event.</param>
        private void sourceTreeView_ContextMenuNeeded(object sender, TreeViewContextMenuNeededEventArgs e)
        {
            // Is the root node being asked for a context menu?
            if (e.Node is PowerControlsRootNode)
            {
                // On the root node, Close All and Save Licensing Information are enabled from the
                // current source state before the strip is attached.
                sourcesNodeCloseAllStoresMenuItem.Enabled = AllowCloseAllStores(PowerControlsStaticFunctions.FocusedControl.SourceTree);
                sourcesNodeSaveLicensingInformationMenuItem.Enabled = AllowSaveLicensingInformation(PowerControlsStaticFunctions.FocusedControl.SourceTree);
                // Visibility of the licensing item follows the brand feature flag, separately from
                // whether it is enabled.
                sourcesNodeSaveLicensingInformationMenuItem.Visible = BrandResourceWrapper.BrandSpecific.FeatureProvider.Features.SaveGuid;
                
                sourcesNodeFindMenuItem.Enabled = AllowFind(PowerControlsStaticFunctions.FocusedControl.SourceTree);
                e.Node.ContextMenuStrip = sourcesNodeContextMenuStrip;
            }
            else
            {
                // The as cast gives null for other node types, and then no menu is attached or
                // changed.
                PowerControlsTreeNode node = e.Node as PowerControlsTreeNode;
                
                if (node != null)
                {
                    // The switch has no default case, so object types not listed here get no menu
                    // change.
                    switch (node.PcObject.ObjectType) 
                    {
                        case Types.Enumerations.PowerControlsObjectType.DataStoreProperties:
                        case Types.Enumerations.PowerControlsObjectType.DATA_ROOT:
                            // Do nothing for data nodes, they don't have menus.
                            break;
                        // A data store node gets Close, Export, Find and Properties, each enabled
                        // from its own Allow* check against the source tree.
                        case Types.Enumerations.PowerControlsObjectType.DataStore:
                            sourceNodeCloseStoreMenuItem.Enabled = AllowCloseStore(PowerControlsStaticFunctions.FocusedControl.SourceTree);
                            sourceNodeExportMenuItem.Enabled = AllowExport(PowerControlsStaticFunctions.FocusedControl.SourceTree);
                            sourceNodeFindMenuItem.Enabled = AllowFind(PowerControlsStaticFunctions.FocusedControl.SourceTree);
                            sourceNodePropertiesMenuItem.Enabled = AllowProperties(PowerControlsStaticFunctions.FocusedControl.SourceTree);
                            e.Node.ContextMenuStrip = sourceNodeContextMenuStrip;
                            break;
                        // A site node attaches its strip and updates only the Export item; the
                        // other items in that strip keep whatever Enabled state they already had.
                        case Types.Enumerations.PowerControlsObjectType.Site:
                            e.Node.ContextMenuStrip = sourceSiteNodeContextMenuStrip;
                            sourceSiteNodeExportMenuItem.Enabled = AllowExport(PowerControlsStaticFunctions.FocusedControl.SourceTree);
                            break;
                        // Site collections and lists share the list and folder strip, with Find,
                        // Copy and Export enabled separately.
                        case Types.Enumerations.PowerControlsObjectType.SiteCollection:
                        case Types.Enumerations.PowerControlsObjectType.List:
                            sourceListFolderNodeFindMenuItem.Enabled = AllowFind(PowerControlsStaticFunctions.FocusedControl.SourceTree);
                            sourceListFolderNodeCopyMenuItem.Enabled = AllowCopy(PowerControlsStaticFunctions.FocusedControl.SourceTree);
                            sourceListFolderNodeExportMenuItem.Enabled = AllowExport(PowerControlsStaticFunctions.FocusedControl.SourceTree);
                            e.Node.ContextMenuStrip = sourceListFolderNodeContextMenuStrip;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Method handling the source tree view's ContextMenuItemClicked event.Gets the tree item that was clicked on. This method checks the source node context menu (based on the object type).
        /// It then performs the operation associated with the menu item that was selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sourceTreeView_ContextItemClicked(object sender, TreeViewContextItemClickedEventArgs e)
        {
            // Clicks are routed by comparing the clicked item against the form's menu item fields,
            // so one action can serve items from several strips.
            if (e.Node is PowerControlsTreeNode)
            {
                PowerControlsTreeNode node = e.Node as PowerControlsTreeNode;
                if (e.MenuItem.Equals(sourceNodeCloseStoreMenuItem))
                {
                    // Closing a single store goes through PromptAndCloseStore with the source
                    // tree, so the user is asked before the store closes.
                    PromptAndCloseStore(sourceTreeView, node);
                }
                else if (e.MenuItem.Equals(sourceNodeFindMenuItem) 
                         || e.MenuItem.Equals(sourceSiteNodeFindMenuItem)
                         || e.MenuItem.Equals(sourceListFolderNodeFindMenuItem))
                {
                    // The Find items from the data store, site and list menus all open the same
                    // search form for the clicked node.
                    ShowSearchForm(sourceTreeView, node);
                }
                else if (e.MenuItem.Equals(sourceListFolderNodeCopyMenuItem) || e.MenuItem.Equals(sourceSiteNodeCopyMenuItem))
                {
                    // Copy puts the node on the clipboard, and the target tree's Paste items read
                    // it later through the SharePointClipboard singleton.
                    CopyNodeToClipboard(sourceTreeView, node);
                }
                else if (e.MenuItem.Equals(sourceNodePropertiesMenuItem))
                {
                    // Properties is offered only from the data store menu.
                    ShowPropertiesForm(node);
                }
                else if (e.MenuItem.Equals(sourceNodeExportMenuItem) || e.MenuItem.Equals(sourceSiteNodeExportMenuItem)
                         || e.MenuItem.Equals(sourceListFolderNodeExportMenuItem))
                {
                    // The three Export items all call the same export routine for the node.
                    ExportNode(sourceTreeView, node);
                }
            }
            else if (e.Node is PowerControlsRootNode)
            {
                // Root node clicks handle only Close All, Find and Save Licensing Information; any
                // other item does nothing.
                PowerControlsRootNode rootNode = e.Node as PowerControlsRootNode;
                if (e.MenuItem.Equals(sourcesNodeCloseAllStoresMenuItem))
                {
                    PromptAndCloseAllStores(sourceTreeView);
                }
                else if (e.MenuItem.Equals(sourcesNodeFindMenuItem))
                {
                    ShowSearchForm(sourceTreeView, rootNode);
                }
                else if (e.MenuItem.Equals(sourcesNodeSaveLicensingInformationMenuItem))
                {
                    SaveLicensingInformationForSources(sourceTreeView);
                }
            } 
        }

        private void TreeView_ExceptionOccurred(object sender, ExceptionOccurredEventArgs e)
        {
            // The shared handler is given this form, the node, the operation and the exception, so
            // tree failures are reported in one common way.
            PowerControlsStaticFunctions.HandleTreeViewException(this, e.Node, e.Operation, e.Ex);
        }

        /// <summary>
        /// Method handling the target treeview's ContextMenuNeeded event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments associated with the event.</param>
        private void targetTreeView_ContextMenuNeeded(object sender, TreeViewContextMenuNeededEventArgs e)
        {
            // Is the root node being asked for a context menu?
            if (e.Node is PowerControlsRootNode)
            {
                // On the target root node, only Close All is updated before the strip is attached.
                targetsNodeCloseAllStoresMenuItem.Enabled = AllowCloseAllStores(PowerControlsStaticFunctions.FocusedControl.TargetTree);
                e.Node.ContextMenuStrip = targetsNodeContextMenuStrip;
            }
            else
            {
                PowerControlsTreeNode node = e.Node as PowerControlsTreeNode;

                if (node != null)
                {
                    // The clipboard singleton is read once before the switch, so the Paste items
                    // are enabled against the data on the clipboard when the menu opens.
                    SharePointClipboard clipboardInstance = SharePointClipboard.GetInstance();
                    switch (node.PcObject.ObjectType) 
                    {
                        case Types.Enumerations.PowerControlsObjectType.DataStoreProperties:
                        case Types.Enumerations.PowerControlsObjectType.DATA_ROOT:                        
                            break;
                        // A target data store node gets Close and Paste; Paste depends on whether
                        // the current clipboard data can go onto the target tree.
                        case Types.Enumerations.PowerControlsObjectType.DataStore:
                            targetNodeCloseStoreMenuItem.Enabled = AllowCloseStore(PowerControlsStaticFunctions.FocusedControl.TargetTree);
                            targetNodePasteMenuItem.Enabled = AllowPaste(PowerControlsStaticFunctions.FocusedControl.TargetTree, clipboardInstance.ClipboardData);
                            e.Node.ContextMenuStrip = targetNodeContextMenuStrip;
                            break;
                        // Sites, site collections and lists share one strip, and only its Paste
                        // item is updated here.
                        case Types.Enumerations.PowerControlsObjectType.Site:
                        case Types.Enumerations.PowerControlsObjectType.SiteCollection:
                        case Types.Enumerations.PowerControlsObjectType.List:
                            targetSiteListFolderNodePasteMenuItem.Enabled = AllowPaste(PowerControlsStaticFunctions.FocusedControl.TargetTree, clipboardInstance.ClipboardData);
                            e.Node.ContextMenuStrip = targetSiteListFolderNodeContextMenuStrip;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Method handling the target tree view's ContextMenuItemClicked event. Gets the tree item that was clicked on. This method checks the target node context menu (based on the object type).
        /// It then performs the operation associated with the menu item that was selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void targetTreeView_ContextItemClicked(object sender, TreeViewContextItemClickedEventArgs e)
        {
            if (e.Node is PowerControlsTreeNode)
            {
                PowerControlsTreeNode node = e.Node as PowerControlsTreeNode;
                // Both close items, from the node strip and the SQL store strip, lead to the same
                // prompt-and-close routine.
                if (e.MenuItem.Equals(targetNodeCloseStoreMenuItem) || e.MenuItem.Equals(targetSqlStoreCloseStoreMenuItem))
                {
                    PromptAndCloseStore(targetTreeView, node);
                }
                else if (e.MenuItem.Equals(targetSiteListFolderNodePasteMenuItem) || e.MenuItem.Equals(targetNodePasteMenuItem)
                         || e.MenuItem.Equals(targetSqlStorePasteMenuItem) || e.MenuItem.Equals(targetSqlObjectPasteMenuItem))
                {
                    // Get the latest clipboard data, just in case it's changed.
                    SharePointClipboard clipboardInstance = SharePointClipboard.GetInstance();
                    // The clipboard is read again at click time, so the paste uses the data
                    // present now, even if it changed after the menu opened.
                    PasteToNode(targetTreeView, clipboardInstance.ClipboardData, node);
                }
                else if (e.MenuItem.Equals(targetNodeLaunchInBrowserMenuItem) || e.MenuItem.Equals(targetSiteListFolderNodeLaunchInBrowserMenuItem))
                {
                    // Launch in browser is reached from the data store strip or from the site,
                    // list and folder strip.
                    LaunchInBrowser(node);
                }
            }
            else if (e.Node is PowerControlsRootNode)
            {
                if (e.MenuItem.Equals(targetsNodeCloseAllStoresMenuItem))
                {
                    PromptAndCloseAllStores(targetTreeView);
                }
            }
        }

        /// <summary>
        /// Method handling the targetTreeView's ItemDragging event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments associated with the event.</param>
        private void targetTreeView_ItemDragging(object sender, ItemDraggingEventArgs e)
        {
            // Only the status text changes here: the drop itself is not blocked. A single dragged
            // node needs the Copy flag, and the destination needs the Paste flag for that object.
            if (e.SourceData is PowerControlsTreeNode)
            {
                PowerControlsTreeNode draggedNode = e.SourceData as PowerControlsTreeNode;
                // The mask test passes when Copy is among the allowed flags. For example, Copy
                // combined with Export, masked with Copy, gives Copy, so the drag counts as
                // copyable.
                if ((draggedNode.PcObject.GetOperationsAllowed(Types.Enumerations.Operations.Copy) & Types.Enumerations.Operations.Copy) == Types.Enumerations.Operations.Copy)
                {
                    if (e.DestinationNode is PowerControlsTreeNode)
                    {
                        PowerControlsTreeNode destinationNode = e.DestinationNode as PowerControlsTreeNode;
                        // Paste permission is asked of the destination object with the dragged
                        // object as argument, so the answer can depend on what is being dropped.
                        if ((destinationNode.PcObject.GetOperationsAllowed(Types.Enumerations.Operations.Paste, draggedNode.PcObject) & Types.Enumerations.Operations.Paste)
                            == Types.Enumerations.Operations.Paste)
                        {
                            mainFormToolStripStatusLabel.Text = string.Format(StringExpander.ExpandTokenisedString(Properties.Resources.STR_DRAG_DROP_OK_STATUS),
                                draggedNode.Text, destinationNode.Text);
                        }
                        else
                        {
                            mainFormToolStripStatusLabel.Text = string.Format(StringExpander.ExpandTokenisedString(Properties.Resources.STR_DRAG_DROP_UNSUPPORTED_STATUS),
                                draggedNode.Text, destinationNode.Text);
                        }
                    }
                    else if (e.DestinationNode is PowerControlsRootNode)
                    {
                        // Dropping onto a root node is always reported as unsupported.
                        PowerControlsRootNode destinationNode = e.DestinationNode as PowerControlsRootNode;
                        mainFormToolStripStatusLabel.Text = string.Format(StringExpander.ExpandTokenisedString(Properties.Resources.STR_DRAG_DROP_UNSUPPORTED_STATUS),
                            draggedNode.Text, destinationNode.Text);
                    }
                }
                else
                {
                    // When the dragged node cannot be copied, the message names only the dragged
                    // node.
                    mainFormToolStripStatusLabel.Text = string.Format(StringExpander.ExpandTokenisedString(Properties.Resources.STR_COPY_UNSUPPORTED_STATUS), draggedNode.Text);
                }
            }
            else if(e.SourceData is List<IPowerControlsObject>)
            {
                // A dragged list of objects is reported with the generic selected-items text in
                // place of a node name. Source data of any other type leaves the status label
                // unchanged.
                var sourceData = e.SourceData as List<IPowerControlsObject>;

                if (e.DestinationNode is PowerControlsTreeNode)
                {
                    var destinationNode = e.DestinationNode as PowerControlsTreeNode;
                    // Paste permission here is checked against the whole list at once.
                    if ((destinationNode.PcObject.GetOperationsAllowed(Types.Enumerations.Operations.Paste, sourceData) & Types.Enumerations.Operations.Paste) == Types.Enumerations.Operations.Paste)
                    {
                        mainFormToolStripStatusLabel.Text = string.Format(StringExpander.ExpandTokenisedString(Properties.Resources.STR_DRAG_DROP_OK_STATUS), 
                            StringExpander.ExpandTokenisedString(Properties.Resources.STR_SELECTED_ITEMS), 
                            destinationNode.Text);
                    }
                    else
                    {
                        mainFormToolStripStatusLabel.Text = string.Format(StringExpander.ExpandTokenisedString(Properties.Resources.STR_DRAG_DROP_UNSUPPORTED_STATUS), 
                            StringExpander.ExpandTokenisedString(Properties.Resources.STR_SELECTED_ITEMS), 
                            destinationNode.Text);
                    }
                }
                else if(e.DestinationNode is PowerControlsRootNode)
                {
                    var destinationNode = e.DestinationNode as PowerControlsRootNode;
                    mainFormToolStripStatusLabel.Text = string.Format(StringExpander.ExpandTokenisedString(Properties.Resources.STR_DRAG_DROP_UNSUPPORTED_STATUS), 
                                                                      StringExpander.ExpandTokenisedString(Properties.Resources.STR_SELECTED_ITEMS),
                                                                      destinationNode.Text);
                }
            }
        }

        /// <summary>
        /// Method handling the target tree view's DragLeave event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments associated with the event.</param>
        private void targetTreeView_DragLeave(object sender, EventArgs e)
        {
            // Leaving the target tree clears the drag status text.
            mainFormToolStripStatusLabel.Text = "";
        }

        /// <summary>
        /// Method handling the targetTreeView's ItemDropped event. Pastes the dropped data onto the target node.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments associated with the event.</param>
        private void targetTreeView_ItemDropped(object sender, ItemDroppedEventArgs e)
        {
            // This handler does no Copy or Paste permission check of its own. The dropped data
            // goes straight to PasteToNode, then the status text is cleared.
            PasteToNode(targetTreeView, e.SourceData, e.TargetNode);
            mainFormToolStripStatusLabel.Text = "";
        }
        #endregion

        #endregion DataGrid

        #region Context Menu
        private void sourceDataGridOpenMenuItem_Click(object sender, EventArgs e)
        {
            // Open works only when the source grid's provider is a SharePointListProvider; with
            // any other provider the click does nothing.
            SharePointListProvider provider = sourceDataGridView.ListProvider as SharePointListProvider;
            if (provider != null)
            {
                // The provider's StoreIndex is passed so the open form works on the store the grid
                // items came from.
                ShowOpenItemForm(this, sourceDataGridView, provider.StoreIndex, false);
            }
        }

        private void sourceDataGridOpenFileStreamMenuItem_Click(object sender, EventArgs e)
        {
            // The source and target file-stream items both use the same shared helper, each with
            // its own grid.
            PowerControlsStaticFunctions.OpenFileStream(sourceDataGridView);
        }

        private void targetDataGridOpenFileStreamMenuItem_Click(object sender, EventArgs e)
        {
            PowerControlsStaticFunctions.OpenFileStream(targetDataGridView);
        }
        #endregion
    }
}
