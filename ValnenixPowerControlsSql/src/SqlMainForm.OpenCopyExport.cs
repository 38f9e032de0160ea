/*
 * Drives the form's open, copy, paste-to-target and CSV export workflows, plus the enabling of
 * menus and toolbar buttons from the focused control. Opening goes either through a modal data
 * wizard or straight from a connection string builder. A source is opened through the process
 * manager with a progress dialog. A target is opened the same way when the connection names a
 * catalog, or otherwise as a server instance node added to the target tree. Copy and export first
 * run a chain of column and constraint checks that can stop the operation, then hand the table to
 * static SqlProcessManager methods. Licensing is checked before any store is opened.
 */
#region using
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Data;
using Valnenix.Data.MsDbBakFile;
using Valnenix.Data.MsDbFile;
using Valnenix.Data.Sql;
using Valnenix.Data.SqlLib;
using Valnenix.Help.HelpProvider;
using Valnenix.Help.HelpProvider.Exceptions;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.Controls.DataWizard;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using DependencyInjection = Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Sql.DataWizard;
using Valnenix.PowerControls.Sql.Enumerations;
using Valnenix.PowerControls.Sql.ProcessManager;
using Valnenix.PowerControls.Sql.Properties;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.SQL;
using Valnenix.PowerControls.Types.SQL.Export.CSV;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Windows.Forms;
#endregion

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    /// A windows form class used to display sql data
    /// </summary>
    public  partial class SqlMainForm : Form
    {
		#region Local Functions

		/// <summary>
		/// Recomputes the Enabled state of each File and Edit command for the given focus, using
		/// the AllowXxx predicates. A menu item and its matching toolbar button get the same
		/// predicate result, so the two never disagree.
		/// </summary>
		private void UpdateMenusAndToolbars(FocusedControlType focusedControl)
        {
            // While an open-file dialog has focus, the method returns at once and every command
            // keeps the state it had before.
            if (focusedControl == FocusedControlType.OpenFileDialog)
                return;

            var sourceSelectedRowCount = this.sourceDataGridView.SelectedRowCount;
            var targetSelectedRowCount = this.targetDataGridView.SelectedRowCount;

            // File -> Close
            this.closeStoreToolStripMenuItem.Enabled = this.AllowCloseStore(focusedControl);
            this.closeAllStoresToolStripMenuItem.Enabled = this.AllowCloseAllStores(focusedControl);

            //File->Properties
            this.propertiesToolStripMenuItem.Enabled = AllowProperties(focusedControl);

            // File -> Use Wizard
            this.useWizardToolStripMenuItem.Visible = true;

            // Edit -> Copy
            this.copyToolStripMenuItem.Enabled = AllowCopy(focusedControl);
            this.copyToolStripButton.Enabled = AllowCopy(focusedControl);

            // Edit -> Paste
            var sqlClipboard = SqlClipboard.GetInstance();
            // Paste depends on what is currently in the shared SqlClipboard singleton as well as
            // on focus, so it can change without the focus changing.
            this.pasteToolStripMenuItem.Enabled = AllowPaste(focusedControl, sqlClipboard.ClipboardData);
            this.pasteToolStripButton.Enabled = AllowPaste(focusedControl, sqlClipboard.ClipboardData);

            // Edit -> Select All
            this.selectAllToolStripMenuItem.Enabled = AllowSelectAll(focusedControl);

            // File -> Export
            this.exportToolStripMenuItem.Enabled = AllowExport(focusedControl);
            this.exportToolStripButton.Enabled = AllowExport(focusedControl);

            // Edit -> Find
            this.findToolStripMenuItem.Enabled = AllowFind(focusedControl);
            this.findToolStripButton.Enabled = AllowFind(focusedControl);
            
			// Edit -> Refresh
            this.refreshToolStripMenuItem.Enabled = AllowRefresh (focusedControl);
        }

        /// <summary>
        /// Shows the SQL data wizard modally on the given path, optionally seeded with source files
        /// or a folder and a temp path. On OK, it opens whichever of the chosen source and target
        /// connections the path allows.
        /// </summary>
        private void RunDataWizard (IEnumerable<string> sourceFiles,
                                    string sourceFolder,
                                    string tempPath,
                                    WizardPath wizardPath)
        {
            try
            {
                this.AllowDrop = false;  // Disable mainform's drop function while the wizard screens are active

                // Should a source chosen in the wizard be opened
                var isTarget = (wizardPath == WizardPath.ConnectTargetFromStartPage) ||
                                (wizardPath == WizardPath.ConnectSourceFromMainForm) ||
                                (wizardPath == WizardPath.ConnectGeneric);
                
                // Should a target chosen in the wizard be opened
                var isStartup = (wizardPath == WizardPath.ConnectTargetFromStartPage) ||
                                (wizardPath == WizardPath.ConnectTargetFromMainForm);

                // Is there a source file argument?
                var hasSource = sourceFiles?.Any() == true;

                // Is there a source folder
                var hasSourceFolder = !String.IsNullOrWhiteSpace(sourceFolder);

                // Is there a temp folder
                var hasTemp = !String.IsNullOrWhiteSpace(tempPath);

                // Pre-calculate the sourceType
                var sourceType = Enumerations.SourceType.Files;
                // Stays null when no source argument was given; in that case neither the source
                // type nor the source list is passed to the wizard.
                IEnumerable<string> argSources = null;

                // Files win over a folder: if both sourceFiles and sourceFolder are supplied, the
                // type is Files and the folder is ignored.
                if (hasSource)
                {
                    sourceType = Enumerations.SourceType.Files;
                    argSources = sourceFiles;
                }
                else if (hasSourceFolder)
                {
                    sourceType = Enumerations.SourceType.Folder;
                    argSources = new[] { sourceFolder };
                }

                // The constructor receives the form's own tempPath field. A non-blank tempPath
                // argument is then applied on top with SetTempPath.
                using (var wizardDlg = new SqlDataWizardForm(wizardPath, this.helpProvider, this.tempPath))
                {
                    // Set the startup file argument
                    if (hasSource || hasSourceFolder)
                    {
                        wizardDlg.SetSourceType(sourceType);
                        wizardDlg.SetInitialSourceFiles(argSources);
                    }

                    // Set the temp folder
                    if (hasTemp)
                        wizardDlg.SetTempPath(tempPath);

                    // Restore the "show on startup" checkbox state
                    if (wizardPath == WizardPath.ConnectTargetFromStartPage)
                        wizardDlg.ShowOnStartupChecked = Settings.Default.RunWizardOnStartUp;

                    // Nothing is opened unless the dialog returns OK. A null connection from the
                    // wizard is skipped for either side.
                    if (wizardDlg.ShowDialog(this) == DialogResult.OK)
                    {
                        // For example, ConnectGeneric sets isTarget but not isStartup, so only the
                        // source connection is opened. ConnectTargetFromStartPage sets both, so a
                        // source and a target can be opened in one pass.
                        if ((isTarget) && (wizardDlg.SourceConnection != null))
                            this.OpenSource(wizardDlg.SourceConnection);

                        if ((isStartup) && (wizardDlg.TargetConnection != null))
                            this.OpenTarget(wizardDlg.TargetConnection as SqlConnectionStringBuilder);
                    }

                    // The checkbox state is written back and saved whether the wizard ended with
                    // OK or Cancel, but only on the start-page path.
                    if (wizardPath == WizardPath.ConnectTargetFromStartPage)
                    {
                        Settings.Default.RunWizardOnStartUp = wizardDlg.ShowOnStartupChecked;
                        Settings.Default.Save();
                    }
                }                    
            }
            finally
            {
                // Runs even if the wizard or an open throws, so the form always accepts drops
                // again afterwards.
                this.AllowDrop = true;
            }
        }

        /// <summary>
        /// Opens a database source asynchronously behind a modal progress dialog. It returns early,
        /// without any progress UI, when the licence check fails or the connection is rejected as
        /// unlicensed.
        /// </summary>
        private void OpenSource (System.Data.Common.DbConnectionStringBuilder dbConnectionString)
        {
            // An empty string is passed as the second argument to the full licence check; a false
            // result aborts the open silently here.
            if(!DependencyInjection.Container.Instance.Resolve<ILicensingService>().FullLicenseCheck(this, String.Empty))
                return;

            try
            {
                // OEM checks run against the connection itself. Only UnlicensedDatabaseException
                // is caught, and any other exception propagates to the caller.
                SqlClmSecurity.OEMChecks(this, dbConnectionString);
            }
            catch (UnlicensedDatabaseException e)
            {
                this.HandleUnlicensedDatabaseException(e);
                return;
            }  

            Dictionary<string, string> labels = this.GetLabels();

            ProgressDialog pd = new ProgressDialog();
            // The completion handler is attached before OpenSourceAsync starts, so completion
            // cannot fire before anyone listens.
            this.ProcessManager.OpenSourceCompleted += new SqlProcessManager.OpenStoreCompletedEvent(this.processManager_OpenSourceCompleted);

            var opState = this.ProcessManager.OpenSourceAsync(dbConnectionString, null);

            // Set the labels in order to display the appropriate messages while calling OpenSource
            opState.ProgressLabelMappings = labels;

            // Show the Progress Dialog
            pd.ShowTipOfTheDay = false;
            // The operation state is handed to the progress dialog, which shows the mapped labels
            // as the operation reports progress. WaitOne then blocks until the dialog's closed
            // event is signalled.
            pd.ShowDialog (this, opState);

            // Wait for the dialog to close
            pd.ClosedEvent.WaitOne();
        }

        /// <summary>
        /// Reports an unlicensed database in a ValnenixMessageBox, with the exception message as
        /// detail. A Buy Now button is shown only when SqlClmSecurity allows it, and the box is not
        /// dismissed by a licence-info OK.
        /// </summary>
        private void HandleUnlicensedDatabaseException(UnlicensedDatabaseException e)
        {
            var messageBox = new ValnenixMessageBox(
                StringExpander.ExpandTokenisedString(Resources.STR_LIC_CAPTION_ACCESSDENIED),
                StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_SOFTWARE_NOT_LICENSED),
                e.Message,
                SqlClmSecurity.ShouldShowBuyNowButton(), 
                true, 
                MessageBoxIcon.Information)
            {
                DismissOnLicenseInfoOk = false
            };
            messageBox.ShowDialog(this);
        }

        /// <summary>
        /// Builds a fresh map from progress identifier strings to expanded resource text. Scanning
        /// and hashing steps from the data layers then display readable prompts in the progress
        /// dialog.
        /// </summary>
        private Dictionary<string, string> GetLabels()
        {
            // Set the labels in order to display the appropriate messages while calling OpenSource
            return new Dictionary<string, string>
            {
                {"Valnenix.Data.MsDbFile.ScanningLogsProgress", StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_SCANNINGLOGS_SQL)},
                {"Valnenix.Data.MsDbFile.PrescanningLogsProgress", StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_PRESCANNINGLOGS_SQL)},
                {"Valnenix.Data.MsDbFile.HashingProgress", StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_HASHINGLOGS_SQL)},
                {"Valnenix.Data.MsDbFile.GetTables", StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_GETCONTENTDATABASES_SQL)},
                {"Valnenix.Data.MsDbBakFile.ScanningBackup", StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_SCANNING_BACKUP_SQL)},
                {"Valnenix.Data.MsDbBakFile.ScanningMtf", StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_SCANNING_MTF_SQL)}
            };
        }

        /// <summary>
        /// Runs the wizard on the ConnectTargetFromMainForm path and opens the chosen target.
        /// Unlike RunDataWizard, it passes a null temp path and never opens a source.
        /// </summary>
        private void RunTargetWizard()
        {
            try
            {
                this.AllowDrop = false;  // Disable mainform's drop function while the wizard screens are active
                // The base DataWizardForm type is enough here, because only TargetConnection is
                // read back.
                DataWizardForm dataWizard = new SqlDataWizardForm(WizardPath.ConnectTargetFromMainForm, this.helpProvider, null)
                {
                    StartPosition = FormStartPosition.CenterParent
                };

                // Any result other than OK, or a null TargetConnection, leaves the target tree
                // unchanged.
                DialogResult dr = dataWizard.ShowDialog (this);

                if ((DialogResult.OK == dr) &&
                    (dataWizard.TargetConnection != null))
                {
                    this.OpenTarget(dataWizard.TargetConnection as SqlConnectionStringBuilder);
                }
            }
            finally
            {
                this.AllowDrop = true;
            }
        }

        /// <summary>
        /// Opens a target with a null index, which is passed unchanged down to the process manager
        /// or the tree insert.
        /// </summary>
        private void OpenTarget (SqlConnectionStringBuilder csb)
        {
            OpenTarget(csb, null);
        }

        /// <summary>
        /// Licence-checks, then chooses how to open. A connection with a catalog opens that single
        /// database with progress UI, and one without opens the whole server instance as a tree
        /// node.
        /// </summary>
        private void OpenTarget (SqlConnectionStringBuilder csb, int? index)
        {
            if (!DependencyInjection.Container.Instance.Resolve<ILicensingService>().FullLicenseCheck(this, String.Empty))
                return;

            // For example, a builder with DataSource set and Initial Catalog empty goes to
            // OpenTargetInstance, while one naming a catalog goes to OpenTargetDb.
            if (HasInitialCatalog(csb))
            {
                this.OpenTargetDb (csb, index);
            }
            else
            {
                this.OpenTargetInstance (csb, index);
            }
        }

        private void OpenTargetInstance (SqlConnectionStringBuilder csb)
        {
            OpenTargetInstance (csb, null);
        }

        /// <summary>
        /// Connects synchronously to a server with no database selected. It adds the server as a
        /// node at the given tree position and populates its children at once.
        /// </summary>
        private void OpenTargetInstance (SqlConnectionStringBuilder csb, int? index)
        {
            this.ProcessManager.OpenTargetCompleted += new SqlProcessManager.OpenStoreCompletedEvent(this.processManager_OpenTargetCompleted);

            // When TryOpenServer returns false, no node is added and no message is shown here.
            if (ProcessManager.TryOpenServer(csb))
            {
                // The node key comes from the instance key generator for this connection, and
                // index chooses where AddInstanceNodeToTree places it.
                ValnenixTreeNode TargetServerNode = AddInstanceNodeToTree(targetTreeView, csb.DataSource, this._instanceKeyGenerator.GetInstanceKey(csb), index);
                TargetServerNode.LoadChildren();
                TargetServerNode.Expand();
            }
        }

        /// <summary>
        /// True only when the Initial Catalog entry's text is non-empty.
        /// </summary>
        private bool HasInitialCatalog(System.Data.Common.DbConnectionStringBuilder connectionString)
        {
            return !String.IsNullOrEmpty(connectionString["Initial Catalog"].ToString());
        }

        /// <summary>
        /// Opens a single target database asynchronously, with a modal progress dialog mapped to
        /// one content-databases prompt. It uses the same subscribe, start, show and wait order as
        /// OpenSource.
        /// </summary>
        private void OpenTargetDb(System.Data.Common.DbConnectionStringBuilder csb, int? index)
        {
            Dictionary<string, string> lblDictionary = new Dictionary<string, string>();
            lblDictionary.Add("Valnenix.Data.Sql.GetContentDatabases", StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_GETCONTENTDATABASES));

            ProgressDialog pd = new ProgressDialog();
            // As in OpenSource, the completion handler is attached before the async open starts,
            // so a fast completion is not missed.
            this.ProcessManager.OpenTargetCompleted += new SqlProcessManager.OpenStoreCompletedEvent(this.processManager_OpenTargetCompleted);

            var op = ProcessManager.OpenTargetAsync(csb, index);

            // Set the labels in order to display the appropriate messages while calling OpenTarget
            op.ProgressLabelMappings = lblDictionary;

            // Show the Progress Dialog
            pd.ShowTipOfTheDay = false;
            pd.ShowDialog (this, op);

            // Wait for the dialog to close
            pd.ClosedEvent.WaitOne();
        }

        /// <summary>
        /// Exports the given tree node's table to a user-chosen CSV file, but only when focus
        /// permits export and the node's object allows it. Other node types are ignored silently.
        /// </summary>
        private void ExportNode(ValnenixTreeView tv, ValnenixTreeNode node)
        {
            FocusedControlType focusedControl = this.GetFocusedControl();

            if (AllowExport(focusedControl))
            {
                PowerControlsTreeNode nodeToExport = node as PowerControlsTreeNode;
                // This is a flag test: the Export bit must survive the AND with the allowed
                // operations. For example, allowed Copy|Export passes, while allowed Copy alone
                // yields a result other than Export and fails.
                if ((nodeToExport != null) &&
                    (nodeToExport.PcObject.GetOperationsAllowed(Valnenix.PowerControls.Types.Enumerations.Operations.Export) &
                     Valnenix.PowerControls.Types.Enumerations.Operations.Export) ==
                    Valnenix.PowerControls.Types.Enumerations.Operations.Export)
                {
                    // The node text is suggested as the file name and the dialog starts in the
                    // Desktop folder. AddExtension appends .csv when the user types a name without
                    // one.
                    SaveFileDialog saveDialog = new SaveFileDialog()
                    {
                        AddExtension = true,
                        DefaultExt = "csv",
                        FileName = node?.Text,
                        Filter = "CSV Files (*.csv)|*.csv",
                        InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop)
                    };

                    // A cancelled save dialog ends the export with no further prompts.
                    if (saveDialog.ShowDialog() == DialogResult.OK)
                    {
                        this.ExportSqlObjectToCsv(nodeToExport.PcObject, saveDialog.FileName);
                    }
                }
            }
        }
        
        /// <summary>
        /// Copies the PowerControlsTreeNode to the Clipboard
        /// </summary>
        private void CopyNodeToClipboard(ValnenixTreeView tv, ValnenixTreeNode node)
        {
            // Copying requires focus permission first and then the node's own Copy flag, tested
            // the same way as Export in ExportNode.
            FocusedControlType focusedControl = this.GetFocusedControl();

            if (AllowCopy(focusedControl))
            {
                var copyNode = node as PowerControlsTreeNode;
                // Nodes that are not PowerControlsTreeNode are ignored without any message.
                if (copyNode != null)
                {
                    if ((copyNode.PcObject.GetOperationsAllowed(Valnenix.PowerControls.Types.Enumerations.Operations.Copy) &
                        Valnenix.PowerControls.Types.Enumerations.Operations.Copy) ==
                        Valnenix.PowerControls.Types.Enumerations.Operations.Copy)
                    {
                        SqlClipboard.GetInstance().AddClipboardData(copyNode.PcObject);
                    }
                    else
                    {
                        // A node that refuses Copy gets an error box naming it, and nothing is
                        // added to the clipboard.
                        String message = String.Format(
                            StringExpander.ExpandTokenisedString(Resources.STR_COPY_UNSUPPORTED_STATUS),
                            copyNode.Text);
                        String caption = StringExpander.ExpandTokenisedString(Resources.STR_CANNOT_COPY);
                        MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Executes a drag / drop or clipboard paste of a sqlTable onto the targetTreeView
        /// </summary>
        /// <param name="sourceObject">the sql object to copy</param>
        /// <param name="targetObject">the target object to copy to</param>
        private void CopySqlObjectToTarget(IPowerControlsObject sourceObject, IPowerControlsObject targetObject)
        {
            // Stays null unless a same-named table already exists on the target and the user picks
            // a new name.
            TableName newTableName = null;
            DatabaseTable sourceTable = sourceObject as DatabaseTable;

            var proceed = this.CheckAndPromptForUnsupportedColumns(sourceTable);
            if (proceed)
            {
                // Each check runs only if all earlier ones passed, and any check can stop the
                // copy. For copy, only columns typed as UnsupportedBinarySqlType count here, a
                // narrower test than the one used for export.
                proceed = this.CheckAndPromptForUnsupportedBinaryColumns(sourceTable, ci => ci.Type.Equals(typeof(UnsupportedBinarySqlType)), Valnenix.PowerControls.Types.Enumerations.ProcessType.Copy);
            }
            if (proceed)
                proceed = this.CheckAndPromptForReferentialIntegrityConstraints(sourceTable);
            if (proceed)
            {
                // The table creator comes from the container registered under the target object's
                // key, so existence checks and creation happen on that target store.
                IDbTableCreator tableCreator = DependencyInjection.Container.Instance.Resolve<IPcContainer>(targetObject.Key).Resolve<IDbTableCreator>();

                if (tableCreator.TableExists(sourceTable.TableName))
                {
                    CopyTableDialog copyTableDialog = new CopyTableDialog(sourceTable.TableName, tableCreator);
                    // Every dialog result other than Cancel counts as acceptance and takes the
                    // name the dialog chose.
                    if (copyTableDialog.ShowDialog(this) != DialogResult.Cancel)
                    {
                        newTableName = copyTableDialog.TargetTableName;
                        proceed = true;
                    }
                    else
                    {
                        proceed = false;
                    }
                }
            }

            if (proceed)
            {
                // The options carry only the optional new table name. The paste itself runs
                // through the static SqlProcessManager with this form as owner.
                SQLCopyDataOptions options = new SQLCopyDataOptions();
                options.NewTableName = newTableName;

                SqlProcessManager.PasteObject(Valnenix.PowerControls.Types.Enumerations.ProcessType.Copy, sourceTable, targetObject, options,
                    this);
            }
        }

        /// <summary>
        /// Runs the unsupported-column checks and then exports the table to the given file through
        /// SqlProcessManager. There is no referential-integrity prompt here, unlike
        /// CopySqlObjectToTarget.
        /// </summary>
        private void ExportSqlObjectToCsv(IPowerControlsObject sourceObject, string path)
        {
            var sourceTable = sourceObject as DatabaseTable;

            var proceed = this.CheckAndPromptForUnsupportedColumns(sourceTable);
            if (proceed)
            {
                // For export, any column whose IsSupported returns false counts, not only the
                // unsupported binary type that the copy check tests.
                proceed = this.CheckAndPromptForUnsupportedBinaryColumns(sourceTable, ci => !ci.IsSupported(), Valnenix.PowerControls.Types.Enumerations.ProcessType.Export);
            }

            if (proceed)
            {
                SQLCopyDataOptions options = new SQLCopyDataOptions();
                // The destination path is wrapped as a PowerControlsFile, which serves as the
                // export target object. The options are left at their defaults.
                PowerControlsFile targetObject = new PowerControlsFile(path);

                SqlProcessManager.ExportObject(sourceTable, targetObject, options, this);
            }
        }

        /// <summary>
        /// Warns about the tables this one depends on and returns false if the user cancels. It
        /// returns true at once when the warning is turned off or sourceTable is null.
        /// </summary>
        private bool CheckAndPromptForReferentialIntegrityConstraints(DatabaseTable sourceTable)
        {
            var proceed = true;
            // The ShowWarningReferentialIntegrity setting lets the user suppress this prompt for
            // all later copies.
            if (Settings.Default.ShowWarningReferentialIntegrity && sourceTable != null)
            {
                var tableDependencyProvider = DependencyInjection.Container.Instance.Resolve<IPcContainer>(sourceTable.Key).Resolve<IDbTableDependencyProvider>();

                // Duplicate dependencies are collapsed with TableDependencyComparer before the
                // list is formatted into the message.
                var tableDependencies = tableDependencyProvider.GetTableDependencies(sourceTable.TableName).Distinct(new TableDependencyComparer());
                if (tableDependencies.Any())
                {
                    var caption = StringExpander.ExpandTokenisedString(Resources.STR_RI_CONSTRAINTS_CAPTION);
                    var message = String.Format(StringExpander.ExpandTokenisedString(Resources.STR_RI_CONSTRAINTS_MESSAGE_FMT), tableDependencies.Select(x => x.ToString()).FormatTablesList());

                    var msgBox = new DoNotShowAgainMessageBox();
                    // Button2 is the default button, and only Cancel stops the copy.
                    if (msgBox.Show(this, message, caption, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
                    {
                        proceed = false;
                    }

                    // Ticking "do not show again" sets the setting to false. It is saved after the
                    // prompt whichever way the user answered.
                    Settings.Default.ShowWarningReferentialIntegrity = !msgBox.CheckedState;
                    Settings.Default.Save();
                }
            }

            return proceed;
        }

        /// <summary>
        /// Blocks the operation when the table has any column typed as UnsupportedSqlType. A null
        /// sourceTable passes.
        /// </summary>
        private bool CheckAndPromptForUnsupportedColumns(DatabaseTable sourceTable)
        {
            var proceed = true;
            if (sourceTable != null)
            {
                var columnProvider = DependencyInjection.Container.Instance.Resolve<IPcContainer>(sourceTable.Key).Resolve<IDbTableColumnProvider>();
                // Columns are read through the container registered under the source table's key.
                var unsupportedColumns = columnProvider.GetColumns(sourceTable.TableName).Where(x => x.Type.Equals(typeof(UnsupportedSqlType)));
                
                if (unsupportedColumns.Any())
                {
                    var columnNames = unsupportedColumns.Select(x => x.Name).FormatUnsupportedColumnList();
                    var message = String.Format(StringExpander.ExpandTokenisedString(Resources.STR_UNSUPPORTED_COLUMNS_MESSAGE_FMT), columnNames);
                    var caption = StringExpander.ExpandTokenisedString(Resources.STR_UNSUPPORTED_COLUMNS_CAPTION);

                    // The box is informational only, with just an OK button: once any such column
                    // is found, the result is always false and the user cannot choose to continue.
                    MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    proceed = false;
                }
            }

            return proceed;
        }
        #endregion
        
          
    }
}
