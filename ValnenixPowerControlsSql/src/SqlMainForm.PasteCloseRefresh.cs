/*
 * Handles paste, close, refresh and select-all commands for the SQL form's source and target trees
 * and grids. Most handlers first map the tree or grid they were given to a FocusedControlType, and
 * act only when the matching Allow check passes. Pasting runs a license check and copies the
 * source object to the target node when the source's database files are available. It then
 * refreshes the target node and the target grid. Closing walks a tree branch, gathers every
 * data-store node, closes each one, and then removes instance nodes left without databases.
 * Refreshing a SQL instance node closes its target databases and reopens them from connection
 * string builders read beforehand.
 */
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;
using Valnenix.Controls;
using Valnenix.General.RAII;
using Valnenix.Data.MsDbFile;
using Valnenix.Data.Sql;
using Valnenix.Data.SqlLib;
using Valnenix.Diagnostics.Aop.ExceptionHandler;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.IocTools;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Sql.ProcessManager;
using Valnenix.PowerControls.Sql.Properties;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.Exceptions;
using Valnenix.PowerControls.Types.SQL;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using IPcContainer = Valnenix.PowerControls.IocTools.DependencyInjection.IPcContainer;

namespace Valnenix.PowerControls.Sql
{
    public partial class SqlMainForm : Form
    {
        /// <summary>
        /// Returns false only when the table has columns matching the predicate and the user
        /// answers No to the prompt. A null table, or a table with no matching columns, returns
        /// true without any prompt.
        /// </summary>
        private bool CheckAndPromptForUnsupportedBinaryColumns(DatabaseTable sourceTable, Func<ColumnInformation, bool> predicate, ProcessType processType)
        {
            var result = true;
            if (sourceTable != null)
            {
                // The column provider comes from the child container registered under the table's
                // key, so each store answers for its own columns. The predicate decides which
                // columns count as unsupported.
                var unsupportedColumns = IocTools.DependencyInjection.Container.Instance.Resolve<IPcContainer>(sourceTable.Key).Resolve<IDbTableColumnProvider>().GetColumns(sourceTable.TableName).Where
                    (predicate);
                if (unsupportedColumns.Any())
                {
                    // The matching column names are formatted into one list, with 10 passed as the
                    // formatter's second argument.
                    var columnList = SqlStaticFunctions.FormatUnsupportedColumnList(unsupportedColumns.Select(x => x.Name), 10);
                    // A Copy process uses the binary wording and any other process type uses the
                    // placeholder wording. The formatted column list fills the format's first
                    // slot.
                    var message = string.Format
                        (StringExpander.ExpandTokenisedString(
                            (processType == ProcessType.Copy) ? Resources.STR_UNSUPPORTED_COLUMNS_AS_BINARY_MESSAGE_FMT : Resources.STR_UNSUPPORTED_COLUMNS_AS_PLACEHOLDER_FMT),
                            columnList);
                    var caption = StringExpander.ExpandTokenisedString(Resources.STR_UNSUPPORTED_COLUMNS_CAPTION);
                    if (MessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Pastes a source object onto a target tree node, but only when the license check for the
        /// UmbrellaSql agent passes. After the paste attempt, whether or not AllowPaste permitted
        /// it, the target node is refreshed and the target grid reloaded.
        /// </summary>
        [Inject]
        private void PasteToNode(ValnenixTreeView tv, object source, ValnenixTreeNode targetNode)
        {
            List<PowerControlsAgent> requiredAgents = new List<PowerControlsAgent>
            {
                PowerControlsAgent.UmbrellaSql
            };

            if (IocTools.DependencyInjection.Container.Instance.Resolve<ILicensingService>().FullLicenseCheck(this,
                StringExpander.ExpandTokenisedString(Resources.STR_AGENT_UMBRELLA_SQL), requiredAgents, false, false))
            {
                // A null tree view leaves the type as NotYetDefined. Any non-null view other than
                // the source tree counts as the target tree, and the close handlers below use the
                // same mapping.
                var fcType = FocusedControlType.NotYetDefined;
                if (tv != null)
                {
                    if (tv.Equals(sourceTreeView))
                    {
                        fcType = FocusedControlType.SourceTree;
                    }
                    else
                    {
                        fcType = FocusedControlType.TargetTree;
                    }
                }
                try
                {
                    if (AllowPaste(fcType, source))
                    {
                        // The target, and the source when it arrives as a tree node, are unwrapped
                        // to their PcObject. A source that is already an object is used as it is.
                        var target = (targetNode as PowerControlsTreeNode).PcObject;
                        object tsrc = source;
                        if (source is PowerControlsTreeNode)
                            tsrc = ((PowerControlsTreeNode) source).PcObject;
                        var copySource = tsrc as IPowerControlsObject;

                        // The copy starts only when the source store's container reports its
                        // database files available. Otherwise the lost source connection is
                        // reported and nothing is copied.
                        if (IocTools.DependencyInjection.Container.Instance.Resolve<IPcContainer>(copySource.Key).Resolve<IMsDbFilesAvailableValidator>().FilesAreAvailable())
                        {
                            CopySqlObjectToTarget(copySource, target);
                        }
                        else
                        {
                            HandleDataStoreOpenException(
                                StringExpander.ExpandTokenisedString(Resources.STR_ERROR_SOURCE_CONNECTION_LOSS), true);
                        }
                    }
                    // Refresh errors are handled here so they cannot skip the grid reload that
                    // follows.
                    try
                    {
                        targetNode.Refresh();

                        // Expand the target node after the data copy has been performed as long
                        // as the node contains nodes. Don't leave it collapsed just because
                        // cancel was selected for the copy operation.
                        if (!targetNode.IsExpanded && source is IPowerControlsObject && targetNode.GetChildCount() > 0)
                        {
                            targetNode.Expand();
                        }
                    }
                    catch (Exception ex)
                    {
                        SqlStaticFunctions.HandleTreeViewException(this, targetNode, TreeViewOperation.Refresh, ex);
                    }

                    // Passing the target grid makes RefreshDataGridView load the items of the
                    // target tree's selected node.
                    RefreshDataGridView(targetDataGridView);
                }
                catch (SqlException ex)
                {
                    // SQL errors are shown with the SQL caption, and any other exception is shown
                    // below with its message only.
                    MessageBox.Show(ex.Message, StringExpander.ExpandTokenisedString(Resources.STR_SQL_ERROR_CAPTION));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        [Inject]
        [ExceptionHandler(typeof(DateTimeExceptionHandler))]
        private void ShowPropertiesForm(ValnenixTreeNode node)
        {
        }

        [Inject]
        [ExceptionHandler(typeof(DateTimeExceptionHandler))]
        private void ShowSearchForm(ValnenixTreeView tv, ValnenixTreeNode node)
        {
            var fcType = FocusedControlType.NotYetDefined;
            if (tv != null)
            {
                if (tv.Equals(sourceTreeView))
                {
                    fcType = FocusedControlType.SourceTree;
                }
                else
                {
                    fcType = FocusedControlType.TargetTree;
                }
            }

            if (AllowFind(fcType))
            {
            }
        }

        [Inject]
        [ExceptionHandler(typeof(DateTimeExceptionHandler))]
        private void PromptAndCloseStore(ValnenixTreeView tv, PowerControlsTreeNode node)
        {
            var fcType = FocusedControlType.NotYetDefined;
            if (tv != null)
            {
                if (tv.Equals(sourceTreeView))
                {
                    fcType = FocusedControlType.SourceTree;
                }
                else
                {
                    fcType = FocusedControlType.TargetTree;
                }
            }

            if (AllowCloseStore(fcType))
            {
                // Display confirmation prompt
                var message = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_CLOSE_STORE_FORMAT), node.Text);
                var caption = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_CLOSE_STORE_TITLE);
                // The store closes only on Yes, and removeRootNode is passed as true.
                if (MessageBox.Show(this, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Close the specified store
                    CloseStore(tv, node, true);
                }
            }
        }

        [Inject]
        [ExceptionHandler(typeof(DateTimeExceptionHandler))]
        private void PromptAndCloseAllStores(ValnenixTreeView tv)
        {
            var fcType = FocusedControlType.NotYetDefined;
            if (tv != null)
            {
                if (tv.Equals(sourceTreeView))
                {
                    fcType = FocusedControlType.SourceTree;
                }
                else
                {
                    fcType = FocusedControlType.TargetTree;
                }
            }

            if (AllowCloseAllStores(fcType))
            {
                // Display confirmation prompt
                var message = (tv != null && tv.Equals(sourceTreeView)) ? StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_CLOSE_ALL_SOURCES) : StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_CLOSE_ALL_TARGETS);
                var caption = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_CLOSE_ALL_STORES_TITLE);
                // On Yes, a non-null tree is closed starting from its first top-level node,
                // Nodes[0]. A null tree closes nothing.
                if (MessageBox.Show(this, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Close all stores
                    if (tv != null)
                        CloseAllStoresFromTreeCollection(tv, tv.Nodes[0], true);
                }
            }
        }

        /// <summary>
        /// Works on the target tree: after the user confirms, every data store under the given
        /// instance node is closed and empty instances are removed.
        /// </summary>
        private void CloseAllServerDataStores(TreeNode instanceTreeNode)
        {
            var message = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_CLOSE_ALL_SERVER_TARGETS);
            var caption = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_CLOSE_ALL_SERVER_TITLE);

            if (MessageBox.Show(this, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Close all stores
                CloseAllStoresFromTreeCollection(targetTreeView, instanceTreeNode, true);
            }
        }

        /// <summary>
        /// Databases are closed first, so the instance check that follows can see which instance
        /// nodes have no children left.
        /// </summary>
        private void CloseAllStoresFromTreeCollection(ValnenixTreeView tv, TreeNode instanceTreeNode, bool removeRootNode)
        {
            // Close all data stores for this sql instance
            CloseAllDatabasesOfInstance(tv, instanceTreeNode, removeRootNode);

            // Now close all instances which allowed empty or not successfully connected
            CloseAllInstancesWithoutDatabases(instanceTreeNode);
        }

        private void CloseAllInstancesWithoutDatabases(TreeNode instanceTreeNode)
        {
            bool isRootNode = instanceTreeNode.Parent == null;
            TreeNodeCollection childTreeNodes = instanceTreeNode.Nodes;

            // A root node (one with no parent) has each of its children closed as an instance,
            // whatever they hold. A non-root node is closed only when closing its databases left
            // it with zero child nodes, so an instance still holding two child nodes stays open.
            bool closeInstance = !isRootNode && childTreeNodes.Count == 0;
            if (isRootNode)
            {
                // The children are copied to a list first, so the loop does not enumerate the live
                // collection while instance nodes are being closed.
                foreach (TreeNode tempNode in childTreeNodes.Cast<TreeNode>().ToList())
                {
                    CloseInstanceConnection(tempNode);
                }
            }
            else if (closeInstance)
            {
                CloseInstanceConnection(instanceTreeNode);
            }
        }

        private void CloseInstanceConnection(TreeNode instanceTreeNode)
        {
            // A node that is not a PowerControlsTreeNode is passed on as null.
            RemoveRootNode(instanceTreeNode as PowerControlsTreeNode);
        }

        private void CloseAllDatabasesOfInstance(ValnenixTreeView tv, TreeNode treeNode, bool removeRootNode)
        {
            // Close all data stores for this sql instance
            List<PowerControlsTreeNode> databaseTreeNodes = new List<PowerControlsTreeNode>();
            // All data-store nodes are gathered before any is closed, so closing does not alter
            // the collections still being searched.
            FillAllDatabaseNodes(treeNode.Nodes, databaseTreeNodes);
            databaseTreeNodes.ForEach(x => CloseStore(tv, x, removeRootNode));
        }

        /// <summary>
        /// Searches depth-first. A node whose PcObject is a data store is added and its children
        /// are not searched. Any other PowerControlsTreeNode is searched recursively.
        /// </summary>
        private void FillAllDatabaseNodes(TreeNodeCollection tnCollection, List<PowerControlsTreeNode> listToFill)
        {
            foreach (object tn in tnCollection)
            {
                // The first child that is not a PowerControlsTreeNode ends the scan of this
                // collection, so its later siblings are not visited.
                if (!(tn is PowerControlsTreeNode pctn)) return;

                if (pctn.PcObject is IPowerControlsDataStore)
                {
                    listToFill.Add(pctn);
                }
                else
                {
                    FillAllDatabaseNodes(pctn.Nodes, listToFill);
                }
            }
        }

        [Inject]
        [ExceptionHandler(typeof(DateTimeExceptionHandler))]
        private void SaveLicensingInformationForSources(ValnenixTreeView tv)
        {
        }

        [Inject]
        [ExceptionHandler(typeof(DateTimeExceptionHandler))]
        private void ExportDataGridItems(ValnenixDataGridView dgv)
        {
            FocusedControlType fcType = GetFocusedControl();

            if (AllowExport(fcType))
            {
            }
        }

        [Inject]
        [ExceptionHandler(typeof(DateTimeExceptionHandler))]
        private void SelectAllDataGridItems(ValnenixDataGridView dgv)
        {
            if (dgv == null) return;
            // A null grid does nothing. Any grid other than the source grid is treated as the
            // target grid.
            var fcType = (dgv.Equals(sourceDataGridView)) ? FocusedControlType.SourceGrid : FocusedControlType.TargetGrid;
            if (AllowSelectAll(fcType))
            {
                dgv.SelectAll();
            }
        }

        [Inject]
        [InjectHandler(typeof(AopWaitHandler))]
        [ExceptionHandler(typeof(DateTimeExceptionHandler))]
        private void RefreshDataGridView(ValnenixDataGridView dgv)
        {

            var fcType = FocusedControlType.NotYetDefined;
            ValnenixTreeView tv = null;
            // A null grid falls into the target branch, so the target grid and target tree are
            // used.
            if (dgv != null && dgv.Equals(sourceDataGridView))
            {
                fcType = FocusedControlType.SourceGrid;
                tv = sourceTreeView;
            }
            else
            {
                fcType = FocusedControlType.TargetGrid;
                tv = targetTreeView;
            }

            if (AllowRefresh(fcType))
            {
                // The grid shows the items of the node chosen by GetSelectedNode. The first
                // argument tells LoadItemsIntoDataGrid whether this is the source side.
                var tn = GetSelectedNode(tv);
                if (tn != null)
                {
                    var listProvider = tn.ListProvider;
                    LoadItemsIntoDataGrid(fcType == FocusedControlType.SourceGrid, listProvider);
                }
            }
        }

        /// <summary>
        /// Logs the exception and, for a known tree node, shows an error box. A null node is only
        /// logged.
        /// </summary>
        [Inject]
        private void HandleDataGridViewException(ValnenixDataGridView dgv, ValnenixTreeNode tn, Exception ex)
        {
            string functionName = "SqlMainForm.HandleDataGridViewException";
            if (tn != null)
            {
                _logger.ErrorFormat(
                    "{0} - Tree node '{1}' exception: {2}",
                    functionName, tn.Text, ex.Message);

                string message = null;
                string caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_GENERICERROR);

                // SqlLibException is tested before SqlException. For either one, a node that is
                // not a PowerControlsTreeNode leaves the message null, so nothing is shown beyond
                // the log.
                if (ex is SqlLibException)
                {
                    if (tn is PowerControlsTreeNode pctn)
                    {
                        message = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_INVALIDDATABASEFILE_PCSQL), pctn.GetDataStoreDisplayName(false));
                        caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_INVALIDDATABASEFILE);
                    }
                }
                else if (ex is SqlException)
                {
                    if (tn is PowerControlsTreeNode pctn)
                    {
                        // The failed connection is named by joining the object's display path and
                        // display name.
                        string displayPath = SqlStaticFunctions.CombineSqlPath(pctn.PcObject.DisplayPath, pctn.PcObject.DisplayName);
                        message = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_SQL_CONNECTION_FAILED_FMT), displayPath);
                        caption = StringExpander.ExpandTokenisedString(Resources.STR_SQL_ERROR_CAPTION);
                    }
                }
                else
                {
                    // Any other exception keeps the generic error caption set above.
                    message = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_LOADING_DATAGRID_ERROR), tn.Text);
                }

                if (message != null)
                {
                    MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                _logger.ErrorFormat("{0} - Exception: {1}", functionName, ex.Message);
            }
        }

        [Inject]
        [InjectHandler(typeof(AopWaitHandler))]
        [ExceptionHandler(typeof(DateTimeExceptionHandler))]
        private void RefreshTreeView(ValnenixTreeView tv)
        {
            var fcType = FocusedControlType.NotYetDefined;
            // As in the grid refresh, a null view is treated as the target tree.
            if (tv != null && tv.Equals(sourceTreeView))
            {
                fcType = FocusedControlType.SourceTree;
            }
            else
            {
                fcType = FocusedControlType.TargetTree;
            }

            if (AllowRefresh(fcType))
            {
                var tn = GetSelectedNode(tv);
                if (tn != null)
                {
                    try
                    {
                        using (WaitCursor wc = new WaitCursor())
                        {
                            // The instance rebuild runs before the node's own Refresh. The rebuild
                            // acts only on SQL instance nodes, so any other node is just
                            // refreshed.
                            RebuildSqlServerInstanceNode(tn);
                            tn.Refresh();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures from either step are passed to the shared tree-view handler as
                        // a Refresh operation.
                        SqlStaticFunctions.HandleTreeViewException(this, tn, TreeViewOperation.Refresh, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Prefers the tree's ContextNode and falls back to SelectedNode. Returns null when neither
        /// is a PowerControlsTreeNode.
        /// </summary>
        private PowerControlsTreeNode GetSelectedNode(ValnenixTreeView treeView)
        {
            PowerControlsTreeNode pctn = treeView.ContextNode as PowerControlsTreeNode;
            if (pctn == null)
            {
                pctn = treeView.SelectedNode as PowerControlsTreeNode;
            }
            return pctn;
        }

        //WARNING!! This method will CLOSE ALL TARGET DBs of the chosen instance
        private void RebuildSqlServerInstanceNode(ValnenixTreeNode tn)
        {
            var pctn = tn as PowerControlsTreeNode;
            // Only nodes holding a SqlDatabaseInstance are rebuilt. Any other node is left
            // unchanged.
            if (pctn != null && pctn.PcObject is SqlDatabaseInstance)
            {
                //get selected instance key
                var instanceKey = (pctn.PcObject as SqlDatabaseInstance)?.Key;

                //list out all available databases on the chosen instance
                var connectionStringBuilders = ProcessManager.GetConnectionStringBuilders(instanceKey);

                //Close all target dbs from the chosen instance
                CloseAllStoresFromTreeCollection(targetTreeView, tn, true);

                //Open all previously closed databases
                foreach (var connectionStringBuilder in connectionStringBuilders)
                {
                    // The connection string builders were read before the close step, so each
                    // database the instance listed at that moment is reopened here. Each reopen
                    // receives the instance node's index.
                    OpenTarget(connectionStringBuilder, tn.Index);
                }

                // The same index then selects the node at that position among the root targets, if
                // that position exists.
                TrySelectTargetNodeByIndex(tn.Index);
            }
        }

        private void TrySelectTargetNodeByIndex(int index)
        {
            // Selection is skipped when the index is past the end. With 3 root target nodes, index
            // 3 changes nothing and index 2 selects the last one.
            if (index < rootTargets.Nodes.Count)
            {
                targetTreeView.SelectedNode = rootTargets.Nodes[index];
            }
        }
    }
}
