/*
 * Helper methods for the SharePoint comparison form that act on the source and target tree views
 * and data grids. They paste copied objects into a target node, open the properties, search,
 * previous-versions and open-item windows, close stores, open a node in the browser, write
 * database identifiers to a text file, export, save attachments, select all and reload a grid.
 * Most methods map the calling control to a FocusedControl value and pass it to an Allow… check
 * before doing anything. The previousVersionsForm field and the openItemForms collection hold
 * windows that are already open, so a repeated request reuses a window. A paste finishes by
 * refreshing the target node and reloading the target grid through RefreshDataGridView.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Valnenix.Controls;
using Valnenix.Diagnostics;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.Data.SqlLib;
using System.Runtime.InteropServices;
using System.IO;
using Valnenix.Diagnostics.Aop;
using Valnenix.PowerControls.Controls;
using Valnenix.CLM.SharedTypes;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Data.SharePoint;
using Valnenix.Help.HelpProvider;
using TraceLevel = System.Diagnostics.TraceLevel;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;
using Valnenix.IO;

namespace Valnenix.PowerControls.SharePoint
{
    /// <summary>
    /// Main form to view and compare SharePoint Items
    /// </summary>
    public partial class SharePointMainForm : Form
    {
        #region Local Methods

        /// <summary>
        /// Copies source, which may be a tree node or a plain object, into the object behind
        /// targetNode. It then refreshes that node and reloads the target grid. Failures during the
        /// copy are reported in message boxes instead of being rethrown to the caller.
        /// </summary>
        private void PasteToNode(ValnenixTreeView tv, object source, ValnenixTreeNode targetNode)
        {
            const string METHOD_NAME = "SharePointMainForm.PasteToNode";
            Logger.MethodStart(METHOD_NAME, tv, source, targetNode);

            // If the agent licensing check fails, the method returns before the try block, so
            // nothing is copied or refreshed.
            if (!SharePointClmSecurity.ValidateLicensingAgentOnly(this,
                                                          StringExpander.ExpandTokenisedString(Resources.STR_AGENT_UMBRELLA_SHAREPOINT),
                                                          PowerControlsAgent.UmbrellaSharePoint))
            {
                return;
            }

            // Any non-null tree other than sourceTreeView counts as the target tree. A null tv
            // leaves None, and AllowPaste receives that value unchanged.
            var focusedControl = PowerControlsStaticFunctions.FocusedControl.None;
            if (tv != null)
            {
                if (tv.Equals(sourceTreeView))
                    focusedControl = PowerControlsStaticFunctions.FocusedControl.SourceTree;
                else
                    focusedControl = PowerControlsStaticFunctions.FocusedControl.TargetTree;
            }

            try
            {
                // The copy needs both AllowPaste and the copy licensing check to pass. If either
                // fails, the copy is skipped but the refresh region below still runs.
                if (AllowPaste(focusedControl, source) && SharePointClmSecurity.ValidateLicensing(this,
                                                          StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_COPY),
                                                          null, false, false))
                {

                    // targetNode is expected to be a PowerControlsTreeNode. With any other node,
                    // pcTargetNode is null, the next line throws, and the general catch shows the
                    // message.
                    var pcTargetNode = targetNode as PowerControlsTreeNode;

                    var targetObj = pcTargetNode.PcObject;

                    // We are assuming that *any* IPowerControlsObject can be downcast to the same Interface...
                    ISharePointWSDataProvider targetDataProvider;

                    // SharePoint List
                    if (targetObj is SharePointWSList)
                    {
                        // Each of the four accepted target kinds (list, folder, site, data store)
                        // exposes its own TargetDataProvider. The chain only decides which
                        // property to read, and the chosen provider is passed to the copy together
                        // with the node.
                        var corePropertiesList = (SharePointWSList)targetObj;
                        targetDataProvider = corePropertiesList.TargetDataProvider;
                    }

                    // SharePointFolder
                    else if (targetObj is SharePointWSFolder)
                    {
                        var corePropertiesFolder = (SharePointWSFolder)targetObj;
                        targetDataProvider = corePropertiesFolder.TargetDataProvider;
                    }

                    // Entire List 
                    else if (targetObj is SharePointWSSite)
                    {
                        var corePropertiesEntireList = (SharePointWSSite)targetObj;
                        targetDataProvider = corePropertiesEntireList.TargetDataProvider;
                    }

                    // SharePointDataStore
                    else if (targetObj is SharePointWSDataStore)
                    {
                        var corePropertiesDataStore = (SharePointWSDataStore)targetObj;
                        targetDataProvider = corePropertiesDataStore.TargetDataProvider;
                    }
                    else
                    {
                        // Any other kind of target object ends here. The outer catch shows this
                        // text in a message box, and neither the copy nor the refresh happens.
                        throw new Exception("Unexpected target.");
                    }

                    // A pasted tree node is unwrapped to its PcObject, and other sources pass
                    // through unchanged. The copy receives both the original source and the
                    // unwrapped object.
                    var obj_from_source = source;
                    if (source is PowerControlsTreeNode)
                    {
                        obj_from_source = ((PowerControlsTreeNode)source).PcObject;
                    }

                    CopySharePointObjectToTarget(source,
                                                    obj_from_source, targetObj,
                                                    targetDataProvider, pcTargetNode);
                }


                #region Refresh

                try
                {
                    // Errors from refreshing or expanding go to HandleTreeViewException with the
                    // Paste operation. They do not reach the outer catch, so the grid reload below
                    // still runs.
                    targetNode.Refresh();

                    // The node is expanded only if it is collapsed, source itself implements
                    // IPowerControlsObject, and the refresh left it with at least one child.
                    if (targetNode.IsExpanded == false && source is IPowerControlsObject && targetNode.GetChildCount() > 0)
                    {
                        targetNode.Expand();
                    }
                }
                catch (Exception ex)
                {
                    PowerControlsStaticFunctions.HandleTreeViewException(this, targetNode, TreeViewOperation.Paste, ex);
                }

                // The target grid is reloaded whichever tree the paste came from, using the node
                // currently selected in the target tree.
                RefreshDataGridView(targetDataGridView);

                #endregion Refresh
            }
            catch (UnlicensedSharePointDatabaseException licenseEx)
            {
                // A database licensing failure raised during the copy gets a stop-icon box that
                // uses the expanded access-denied resource and the exception message.
                MessageBox.Show(
                    StringExpander.ExpandTokenisedString(Resources.STR_LIC_CAPTION_ACCESSDENIED),
                    licenseEx.Message,
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            catch (Exception e)
            {
                // Any other failure, including the unexpected-target exception above, is shown
                // with only its message text.
                MessageBox.Show(e.Message);
            }
            finally
            {
                Logger.MethodEnd(METHOD_NAME);
            }
        }

        /// <summary>
        /// Show the Properties Dialog Box
        /// </summary>
        /// <param name="node"></param>
        private void ShowPropertiesForm(ValnenixTreeNode node)
        {
            const string METHOD_NAME = "SharePointMainForm.ShowPropertiesForm";
            Logger.MethodStart(METHOD_NAME, node);

            // The mapping tells the progress dialog to display the localized counting-contents
            // text whenever the count operation reports this progress key.
            var progressLabelMappings = new Dictionary<string, string>();
            progressLabelMappings.Add("Valnenix.PowerControls.Types.SharePoint.SharePointDataStore.CountingContents", StringExpander.ExpandTokenisedString(Resources.STR_COUNTING_CONTENTS));

            // The node's object is read as a data store. If it is not one, datastore is null and
            // is passed to CountContentsAsync as null.
            var datastore = ((PowerControlsTreeNode)node).PcObject as IPowerControlsDataStore;
            var manager = SharePointProcessManager.GetInstance();
            var dialog = new ProgressDialog();
            // The count results are delivered through manager_CountContentsCompleted, which is
            // attached before the asynchronous operation starts.
            manager.CountContentsCompleted +=
                new SharePointProcessManager.CountContentsCompletedEvent(manager_CountContentsCompleted);
            // Starts an asynchronous count of list contents. The three true flags and the two
            // nulls go straight to the manager, which defines what they mean.
            var countContentsOperation = manager.CountContentsAsync(datastore,
                                                 PowerControlsObjectTypes.Lists,
                                                 true,
                                                 true,
                                                 true,
                                                 null,
                                                 null);
            countContentsOperation.ProgressLabelMappings = progressLabelMappings;
            dialog.ShowTipOfTheDay = false;
            // ShowDialog runs the operation under a modal progress dialog. WaitOne then blocks
            // until the dialog sets ClosedEvent, so the method returns only after the dialog has
            // fully closed.
            dialog.ShowDialog(this, countContentsOperation);
            dialog.ClosedEvent.WaitOne();

            Logger.MethodEnd(METHOD_NAME);
        }

        private void ShowSearchForm(ValnenixTreeView tv, ValnenixTreeNode node)
        {
            const string METHOD_NAME = "SharePointMainForm.ShowSearchForm";
            Logger.MethodStart(METHOD_NAME, node);

            // The tree is mapped to a side in the same way as in PasteToNode: a non-null tv that
            // is not sourceTreeView counts as the target.
            var focusedControl = PowerControlsStaticFunctions.FocusedControl.None;
            if (tv != null)
            {
                if (tv.Equals(sourceTreeView))
                    focusedControl = PowerControlsStaticFunctions.FocusedControl.SourceTree;
                else
                    focusedControl = PowerControlsStaticFunctions.FocusedControl.TargetTree;
            }

            // The search opens only when AllowFind approves the focused tree and a node is given.
            // The search form receives this form's handlers so its results can open item and
            // previous-versions windows, and it receives searchForm_Disposed for when it closes.
            if (AllowFind(focusedControl) && node != null)
            {
                SharePointSearchForm.DoSearching(
                    this, node, this.ShowPreviousVersionsForm,
                    this.ShowOpenItemForm,
                    this.searchForm_Disposed,
                    this.treeViewImageList,
                    helpProvider);
            }

            Logger.MethodEnd(METHOD_NAME);
        }

        private void ShowPreviousVersionsForSource()
        {
            // Acts only when the source grid is backed by a SharePointListProvider and the
            // selected item taken from that grid is a SharePointItem. Otherwise nothing happens.
            var listProvider = sourceDataGridView.ListProvider as SharePointListProvider;

            if (listProvider != null)
            {
                var pcObject = PowerControlsStaticFunctions.GetSingleSelectedItemFromDataGrid(sourceDataGridView);
                if (pcObject is SharePointItem)
                {
                    var item = pcObject as SharePointItem;
                    // The store index comes from the grid's list provider, but the columns come
                    // from the list provider of the node selected in the source tree. A source
                    // tree selection is therefore also required.
                    ShowPreviousVersionsForm(item, listProvider.StoreIndex,
                            ((PowerControlsTreeNode)sourceTreeView.SelectedNode).ListProvider.GetCurrentColumns(),
                            dataGridViewImageList);
                }
            }
        }

        private void ShowPreviousVersionsForm(SharePointItem item, int storeIndex,
            ListProviderColumns columns, ImageList dataGridViewImageList)
        {
            const string METHOD_NAME = "SharePointMainForm.ShowPreviousVersionsForm";
            Logger.MethodStart(METHOD_NAME, item, storeIndex, columns, dataGridViewImageList);
            // Had to add the following statement as the Form was being displayed completely grey.
            this.Refresh();

            // Only one previous-versions window is kept, in previousVersionsForm. A later request
            // restores and focuses that window instead of building a second one.
            if (previousVersionsForm == null)
            {
                Point location;
                Size size;
                FormWindowState state;

                // The saved location, size and window state for this kind of form are read first
                // and passed to the helper that creates the window.
                this.GetWindowInformation(FormPreference.PreviousVersionsForm, out location, out size, out state);

                if (item != null)
                {
                    // previousVersionsForm is passed by ref so the helper can create and assign
                    // the window. It may still be null afterwards, which the next check covers.
                    PowerControlsStaticFunctions.ItemsPreviousVersions(item, storeIndex, columns,
                        dataGridViewImageList, treeViewImageList, location, size, state,
                        this, ref previousVersionsForm, helpProvider);

                    if (previousVersionsForm != null)
                    {
                        // Rows in the previous-versions window open items through
                        // ShowOpenItemForm. The size and location handlers let this form react
                        // when the window is moved or resized.
                        previousVersionsForm.showOpenItemFormDelegate = this.ShowOpenItemForm;
                        previousVersionsForm.Disposed += new EventHandler(previousVersionsForm_Disposed);

                        previousVersionsForm.SizeChanged += new EventHandler(previousVersionsForm_SizeChanged);
                        previousVersionsForm.LocationChanged += new EventHandler(previousVersionsForm_LocationChanged);
                    }
                }
            }
            else
            {
                // If it's minimised, then show it.
                if (previousVersionsForm.WindowState == FormWindowState.Minimized)
                    previousVersionsForm.WindowState = FormWindowState.Normal;
                // give it the focus
                previousVersionsForm.Focus();
            }

            Logger.MethodEnd(METHOD_NAME);
        }

        private void ShowOpenItemForm(IWin32Window owner, ValnenixDataGridView dataGridView, int storeIndex, bool isTarget)
        {
            const string METHOD_NAME = "SharePointMainForm.ShowOpenItemForm";
            Logger.MethodStart(METHOD_NAME, owner, dataGridView);

            // Declare Window Variables
            Point location;
            // The saved placement for open-item windows is read before the selection is checked
            // and is applied only when a new window is created.
            Size size;
            FormWindowState state;

            // Get Window Information
            GetWindowInformation(FormPreference.OpenItemForm, out location, out size, out state);

            // Check Selected Row Count
            var selectedRowCount = dataGridView.SelectedRowCount;

            // AllowOpenItem checks the grid and its selected row count. After that, the method
            // continues only when exactly one selected object is returned.
            if (PowerControlsStaticFunctions.AllowOpenItem(dataGridView, selectedRowCount))
            {
                var selectedObjects = PowerControlsStaticFunctions.GetSelectedDataGridObjects(dataGridView);
                if (selectedObjects != null && selectedObjects.Count == 1)
                {
                    var selectedItem = selectedObjects[0] as ISharePointItem;
                    try
                    {
                        // CleanUpOpenItemFormCollection runs before the open windows are searched
                        // for one that shows the same item.
                        CleanUpOpenItemFormCollection();
                        SharePointOpenItemForm openItemForm = null;
                        // An existing window is reused only when its item matches the selection on
                        // Key, ItemId and UIVersion. For example, versions 1 and 2 of the same
                        // item with the same key and ID open in two separate windows.
                        foreach(var formInfo in openItemForms)
                        {
                            var item = formInfo.OpenItemForm.Item as SharePointItem;
                            if (item != null && item.Key == selectedItem.Key
                                && item.ItemId == selectedItem.ItemId
                                && item.UIVersion == selectedItem.UIVersion)
                            {
                                openItemForm = formInfo.OpenItemForm;
                                break;
                            }
                        }

                        // If there is nothing to switch to, the open a new Item Form
                        if (openItemForm == null)
                        {
                            // The window label uses the source format by default and the target
                            // format when isTarget is set. The constructor flag below is the
                            // opposite of isTarget, so it is true for source grids.
                            var labelFormat = StringExpander.ExpandTokenisedString(Resources.STR_OPEN_ITEM_LABEL_FORMAT_SOURCE);
                            if (isTarget)
                                labelFormat = StringExpander.ExpandTokenisedString(Resources.STR_OPEN_ITEM_LABEL_FORMAT_TARGET); 
                            openItemForm = new SharePointOpenItemForm(
                                selectedItem, storeIndex, dataGridViewImageList,
                                !isTarget, labelFormat, helpProvider);

                            openItemForm.ShowPreviousVersionsForm = this.ShowPreviousVersionsForm;

                            // Manual start position is required for the saved Location to take
                            // effect. Size and WindowState are then applied before the window is
                            // shown.
                            openItemForm.StartPosition = FormStartPosition.Manual;
                            openItemForm.Size = size;
                            openItemForm.Location = location;
                            openItemForm.WindowState = state;
                            // Show(this) opens the window without blocking and makes this form its
                            // owner. The event handlers are attached after it is shown.
                            openItemForm.Show(this);

                            openItemForm.Disposed += new EventHandler(openItemForm_Disposed);

                            openItemForm.SizeChanged += new EventHandler(openItemForm_SizeChanged);
                            openItemForm.LocationChanged += new EventHandler(openItemForm_LocationChanged);

                            // The new window is recorded with its store index and side, so later
                            // requests can find it in openItemForms and activate it.
                            var info = new OpenItemInfo(storeIndex, isTarget, openItemForm);
                            openItemForms.Add(info);
                        }

                        // If the forms exists switch over to it
                        else
                        {
                            // An existing window that shows the same item version is brought to
                            // the front instead of being opened again.
                            openItemForm.Activate();
                        }
                    }
                    catch (System.Data.SqlClient.SqlException sqlEx)
                    {
                        // SQL errors are logged, and the user is told which item failed. The path
                        // is built from the item's DisplayPath joined with its title or leaf name.
                        Logger.Write(string.Format("{0}: Error: {1}", METHOD_NAME, sqlEx.Message), TraceLevel.Error);
      
                        var title = PowerControlsStaticFunctions.GetItemTitleOrLeafName(selectedItem);
                        var itemPath = PowerControlsStaticFunctions.CombineSharePointPath(selectedItem.DisplayPath, title);
                        MessageBox.Show(null,
                            string.Format(StringExpander.ExpandTokenisedString(Resources.STR_SQL_CONNECTION_FAILED_FMT), 
                                            itemPath),
                            StringExpander.ExpandTokenisedString(Resources.STR_SQL_ERROR_CAPTION),
                                            MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                    catch (Exception ex)
                    {
                        // A SqlLibException also logs its ReturnCode. The user sees the same
                        // generic item-access error whatever the exception type was.
                        if (ex is SqlLibException)
                        {
                            var sqlLibEx = ex as SqlLibException;
                            Logger.Write(string.Format("{0}: SqlLibException: {1} {2}", METHOD_NAME, sqlLibEx.ReturnCode, sqlLibEx.Message), TraceLevel.Error);
                        }
                        else
                        {
                            Logger.Write(string.Format("{0}: Error: {1}", METHOD_NAME, ex.Message), TraceLevel.Error);
                        }
                        MessageBox.Show(null,
                                        StringExpander.ExpandTokenisedString(Resources.STR_DATAGRID_ACCESS_ITEM_ERROR_FMT),
                                        StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_GENERICERROR),
                                        MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                }
                else
                {
                    // Zero selected objects or more than one selected object are only logged. No
                    // window opens and no message is shown.
                    Logger.Write(METHOD_NAME + " attempted to open more then one item at a time or their are no selected objects.", TraceLevel.Error);
                }
            }

            Logger.MethodEnd(METHOD_NAME);
        }

        private void PromptAndCloseStore(ValnenixTreeView tv, PowerControlsTreeNode node)
        {
            const string METHOD_NAME = "SharePointMainForm.CloseStore";
            Logger.MethodStart(METHOD_NAME, tv, node);

            var focusedControl = PowerControlsStaticFunctions.FocusedControl.None;
            if (tv != null)
            {
                if (tv.Equals(sourceTreeView))
                    focusedControl = PowerControlsStaticFunctions.FocusedControl.SourceTree;
                else
                    focusedControl = PowerControlsStaticFunctions.FocusedControl.TargetTree;
            }

            // After AllowCloseStore approves, the user confirms with a prompt that shows the store
            // node's text. Only a Yes answer closes the store.
            if (AllowCloseStore(focusedControl))
            {
                if (MessageBox.Show(this, 
                                    string.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_CLOSE_STORE_FORMAT), node.Text),
                                    StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_CLOSE_STORE_TITLE),
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) ==
                    DialogResult.Yes)
                {
                    CloseStore(tv, node);
                }
            }

            Logger.MethodEnd(METHOD_NAME);
        }

        private void PromptAndCloseAllStores(ValnenixTreeView tv)
        {
            const string METHOD_NAME = "SharePointMainForm.CloseAllStores";

            Logger.MethodStart(METHOD_NAME, tv);

            var focusedControl = PowerControlsStaticFunctions.FocusedControl.None;
            if (tv != null)
            {
                if (tv.Equals(sourceTreeView))
                    focusedControl = PowerControlsStaticFunctions.FocusedControl.SourceTree;
                else
                    focusedControl = PowerControlsStaticFunctions.FocusedControl.TargetTree;
            }

            if (AllowCloseAllStores(focusedControl))
            {
                // Selects the prompt wording: the close-all-sources text for the source tree, and
                // the close-all-targets text for any other tree.
                var isSource = tv.Equals(sourceTreeView);
                if (MessageBox.Show(this,
                                    isSource
                                        ? StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_CLOSE_ALL_SOURCES)
                                        : StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_CLOSE_ALL_TARGETS),
                                    StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_CLOSE_ALL_STORES_TITLE),
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) ==
                    DialogResult.Yes)
                {
                    // The store nodes under the first root node are copied into a separate list
                    // first, so the loop does not walk a collection that CloseStore may change.
                    // Every child must be a PowerControlsTreeNode for the cast in the foreach.
                    var nodesToClose = new List<PowerControlsTreeNode>(tv.Nodes[0].Nodes.Count);
                    foreach (PowerControlsTreeNode node in tv.Nodes[0].Nodes)
                    {
                        nodesToClose.Add(node);
                    }

                    // Stores are closed one at a time in their original tree order by the same
                    // CloseStore used for a single store, this time without a separate prompt for
                    // each one.
                    foreach (var node in nodesToClose)
                    {
                        CloseStore(tv, node);
                    }
                }
            }

            Logger.MethodEnd(METHOD_NAME);
        }

        private void LaunchInBrowser(PowerControlsTreeNode node)
        {
            try
            {
                // A null node does nothing. Errors from any later step are caught below and logged
                // only.
                if (node == null)
                    return;

                string url;
                // SharePoint List
                if (node.PcObject is SharePointWSList)
                {
                    // Lists, folders and sites open their Url. A data store node opens its
                    // DisplayName as the address instead.
                    url = ((SharePointWSList)node.PcObject).Url.ToString();
                }
                    // SharePointFolder
                else if (node.PcObject is SharePointWSFolder)
                {
                    url = ((SharePointWSFolder)node.PcObject).Url.ToString();
                }
                    // Entire List 
                else if (node.PcObject is SharePointWSSite)
                {
                    url = ((SharePointWSSite)node.PcObject).Url.ToString();
                }
                    // SharePointDataStore
                else if (node.PcObject is SharePointWSDataStore)
                {
                    url = node.PcObject.DisplayName;
                }
                else
                {
                    throw new Exception("Unexpected node.PcObject target.");
                }

                // On .NET Framework, Process.Start with an address string hands it to the shell,
                // which opens it in the default handler for that address, usually the browser.
                System.Diagnostics.Process.Start(url);
            }
            catch (Exception ex)
            {
                // Failures such as an unexpected object type or a missing Url are logged through
                // Logger.Fail and are not shown to the user.
                Logger.Fail("SharePointMainForm.targetTreeView_ContextItemClicked - Error getting and launching url: " + ex.Message, false);
            }
        }

        private void SaveLicensingInformationForSources(ValnenixTreeView tv)
        {
            const string METHOD_NAME = "SharePointMainForm.SaveLicensingInformationForSources";
            Logger.MethodStart(METHOD_NAME, tv);

            // The dialog starts in the last directory used for this file, resolved through
            // GetDefaultSavePath, with a default file name. CheckFileExists is off so a new file
            // can be chosen.
            saveFileDialog1.InitialDirectory = PowerControlsStaticFunctions.GetDefaultSavePath(Settings.Default.LastSavedDatabaseGuidFileDirectory);
            saveFileDialog1.FileName = "ServerProperties.txt";
            saveFileDialog1.CheckFileExists = false;
            // savePath is declared outside the try so the catch block can delete a partially
            // written file at that path.
            string savePath = null;
            if (System.Windows.Forms.DialogResult.OK == saveFileDialog1.ShowDialog())
            {

                try
                {
                    savePath = saveFileDialog1.FileName;
                    // The directory is remembered for next time: for C:\out\ServerProperties.txt
                    // the saved value is C:\out.
                    Settings.Default.LastSavedDatabaseGuidFileDirectory =
                        System.IO.Path.GetDirectoryName(savePath);

                    // Get the active storeData object
                    var rootNode = tv.SelectedNode as PowerControlsRootNode ?? tv.ContextNode as PowerControlsRootNode;

                    // The store list comes from the selected node, or from the context node if the
                    // selected one is not a root node. If neither is a root node, nothing is
                    // written, but the directory setting has already been updated.
                    if (rootNode != null)
                    {
                        // Create a list of the db names and guids
                        var dictionary = new Dictionary<Guid, string>();
                        // Each store adds its DatabaseGuid and Database name. A GUID that is
                        // already present keeps its first name, so two stores on the same database
                        // produce one entry.
                        foreach (PowerControlsTreeNode storeNode in rootNode.Nodes)
                        {
                            var props = ((IPowerControlsDataStore)storeNode.PcObject).GetProperties();
                            if (!dictionary.ContainsKey((Guid)props.GetValue("DatabaseGuid")))
                                dictionary.Add((Guid)props.GetValue("DatabaseGuid"),
                                    (String)props.GetValue("Database"));
                        }

                        // Save the information
                        var firstValue = true;
                        // The last argument is false for the first entry and true for every later
                        // one. For three databases it is false, true, true, so the helper can tell
                        // the first write apart from the following ones.
                        foreach (var kvp in dictionary)
                        {
                            SharePointLicenseInformation.SaveGuidInformationToFile(
                                savePath, kvp.Value,
                                kvp.Key.ToString(), !firstValue);
                            firstValue = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On any failure the error is logged and shown, and a file left at savePath is
                    // deleted so a partial list is not kept.
                    Logger.Write(String.Format("{0}: {1}", METHOD_NAME, ex.Message), TraceLevel.Error);
                    MessageBox.Show(this,
                        StringExpander.ExpandTokenisedString(Resources.STR_GUID_SAVE_HEADER),
                        StringExpander.ExpandTokenisedString(Resources.STR_GUID_SAVE_CAPTION),
                        MessageBoxButtons.OK, MessageBoxIcon.Stop);

                    // Check for Partial File
                    if (FileUtilities.FileExists(savePath))
                        FileUtilities.DeleteFile(savePath);
                }
            }

            Logger.MethodEnd(METHOD_NAME);
        }

        private void ExportDataGridItems(ValnenixDataGridView dgv)
        {
            const string METHOD_NAME = "SharePointMainForm::ExportDataGridItems";

            Logger.MethodStart(METHOD_NAME);

            // A non-null grid other than sourceDataGridView counts as the target grid. A null grid
            // leaves None for AllowExport to judge.
            var focusedControl = PowerControlsStaticFunctions.FocusedControl.None;
            if (dgv != null)
            {
                if (dgv.Equals(sourceDataGridView))
                    focusedControl = PowerControlsStaticFunctions.FocusedControl.SourceDataGrid;
                else
                    focusedControl = PowerControlsStaticFunctions.FocusedControl.TargetDataGrid;
            }

            if (AllowExport(focusedControl))
            {
                // Export runs only when at least one object is selected. The whole selection goes
                // to ExportObject in one call, with this form as owner.
                var selectedObjects = PowerControlsStaticFunctions.GetSelectedDataGridObjects(dgv);
                if (selectedObjects != null && selectedObjects.Count > 0)
                {
                    ProcessManager.SharePointProcessManager.ExportObject(
                        selectedObjects,
                        this,
                        treeViewImageList, helpProvider);
                }
                else
                {
                    Logger.Write(METHOD_NAME + " attempted to Export an item but there are no selected objects.", TraceLevel.Error);
                }
            }

            Logger.MethodEnd(METHOD_NAME);
        }

        private void ItemsSaveAttachments()
        {
            const string METHOD_NAME = "SharePointMainForm::ItemsSaveAttachments";

            Logger.MethodStart(METHOD_NAME);

            // The grid is chosen by keyboard focus, not passed in, with the source grid checked
            // first. If neither grid has focus, nothing happens.
            ValnenixDataGridView dgv = null;
            if (sourceDataGridView.Focused)
                dgv = sourceDataGridView;
            else if(targetDataGridView.Focused)
                dgv = targetDataGridView;

            if (dgv != null && PowerControlsStaticFunctions.AllowSaveAttachments(dgv, dgv.SelectedRowCount))
            {
                var selectedObjects = PowerControlsStaticFunctions.GetSelectedDataGridObjects(dgv);
                // Attachments are saved for exactly one selected object. The dialog supplies which
                // attachments to save and the folder, and the save only runs if the user confirms
                // with OK.
                if (selectedObjects != null && selectedObjects.Count == 1)
                {
                    // Launch the Save As dialog box
                    var form = new SharePointSaveAttachmentsDialog(selectedObjects[0], helpProvider);
                    if (DialogResult.OK == form.ShowDialog(this))
                    {
                        // Save the attachments
                        PowerControlsStaticFunctions.SaveAttachments(selectedObjects[0], form.SelectedAttachments, form.SaveAttachmentsPath, new LicenseProvider());
                    }
                }
                else if (selectedObjects == null)
                {
                    Logger.Write(METHOD_NAME + " attempted to Save an item's Attachments but there are no selected objects.", TraceLevel.Error);
                }
                else
                {
                    Logger.Write(METHOD_NAME + " attempted to Save an item's Attachments but more then one item was selected.", TraceLevel.Error);
                }
            }

            Logger.MethodEnd(METHOD_NAME);
        }

        private void SelectAllDataGridItems(ValnenixDataGridView dgv)
        {
            // NOTE:  get here from context menu and not from a menu item on the menu bar
            const string METHOD_NAME = "SharePointMainForm::SelectAllDataGridItems";
            Logger.MethodStart(METHOD_NAME);

            // The grid is mapped to a side in the same way as in ExportDataGridItems, and
            // AllowSelectAll decides whether the selection happens.
            var focusedControl = PowerControlsStaticFunctions.FocusedControl.None;
            if (dgv != null)
            {
                if (dgv.Equals(sourceDataGridView))
                    focusedControl = PowerControlsStaticFunctions.FocusedControl.SourceDataGrid;
                else
                    focusedControl = PowerControlsStaticFunctions.FocusedControl.TargetDataGrid;
            }

            if (AllowSelectAll(focusedControl))
                dgv.SelectAll();

            Logger.MethodEnd(METHOD_NAME);
        }

        private void RefreshDataGridView(ValnenixDataGridView dgv)
        {
            const string METHOD_NAME = "SharePointMainForm::RefreshDataGridView";
            Logger.MethodStart(METHOD_NAME);

            var focusedControl = PowerControlsStaticFunctions.FocusedControl.None;
            ValnenixTreeView ctxtreeView = null;
            // A null grid and any grid other than sourceDataGridView are treated as the target
            // side, paired with targetTreeView.
            if (dgv != null && dgv.Equals(sourceDataGridView))
            {
                focusedControl = PowerControlsStaticFunctions.FocusedControl.SourceDataGrid;
                ctxtreeView = sourceTreeView;
            }
            else
            {
                focusedControl = PowerControlsStaticFunctions.FocusedControl.TargetDataGrid;
                ctxtreeView = targetTreeView;
            }

            if (AllowRefresh(focusedControl))
            {
                // The grid is rebuilt from the list provider of the node selected in the matching
                // tree. If no PowerControlsTreeNode is selected, the grid is left as it is.
                var selectedNode = ctxtreeView.SelectedNode as PowerControlsTreeNode;
                if (selectedNode != null)
                {
                    var listProvider = selectedNode.ListProvider;
                    // The first argument is true only for the source grid, which tells
                    // LoadItemsIntoDataGrid which grid to fill from the provider.
                    this.LoadItemsIntoDataGrid(focusedControl == PowerControlsStaticFunctions.FocusedControl.SourceDataGrid, listProvider);
                }
            }

            Logger.MethodEnd(METHOD_NAME);
        }
        #endregion Local Methods
    }
}
