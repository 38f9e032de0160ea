/*
 * Decides which menu and toolbar commands are enabled, and runs the main window's lifecycle and
 * event handlers. Each Allow method takes the value from GetFocusedControl and, where it matters,
 * the selected or context node of the source or target tree, then tests the operation bit reported
 * by that node's PcObject. Load restores the saved layout and subscribes to the shared
 * SqlClipboard. It then awaits a license check queued on the UI thread before queueing the startup
 * wizard, which uses the sourceFiles, sourceFolder and autoOpenSource fields once. Closing closes
 * all stores and saves the layout, while drag and drop and the open-source completion handler feed
 * stores to the wizard and tree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Data;
using Valnenix.Data.MsDbFile;
using Valnenix.Data.SqlLib;
using Valnenix.Logging;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.Controls.DataWizard;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Sql.Help;
using Valnenix.PowerControls.Sql.ProcessManager;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.EventArguments;
using Valnenix.PowerControls.Types.Exceptions;
using Valnenix.PowerControls.Types.SQL;



namespace Valnenix.PowerControls.Sql
{
   public partial class SqlMainForm : Form
   {
      /// <summary>
      /// Maps the current focus to one FocusedControlType. The active-form test comes first, so
      /// while another window is active the result is InActive even if a tree here still has focus.
      /// If this form is active but none of the four views has focus, NotYetDefined is returned.
      /// </summary>
      private FocusedControlType GetFocusedControl()
      {
         FocusedControlType focusedControlType = FocusedControlType.NotYetDefined;

         if (Form.ActiveForm != this)
         {
            focusedControlType = FocusedControlType.InActive;
         }
         else if (sourceTreeView.Focused)
         {
            focusedControlType = FocusedControlType.SourceTree;
         }
         else if (targetTreeView.Focused)
         {
            focusedControlType = FocusedControlType.TargetTree;
         }
         else if (sourceDataGridView.Focused)
         {
            focusedControlType = FocusedControlType.SourceGrid;
         }
         else if (targetDataGridView.Focused)
         {
            focusedControlType = FocusedControlType.TargetGrid;
         }

         return focusedControlType;
      }

      /// <summary>
      /// Check if the user can export the source datastore.
      /// </summary>
      /// <returns>Returns true if the user can export the source datastore.</returns>
      private bool AllowExport(FocusedControlType focusedControl)
      {
         bool export = false;

         // Export is offered only from the source tree; with no selected node the result stays
         // false.
         if (FocusedControlType.SourceTree == focusedControl)
         {
            PowerControlsTreeNode selectedNode = GetSelectedNode(sourceTreeView);

            if (!(selectedNode == null))
            {
               // Operations is used as a bit set: the node is queried with Export and only the
               // Export bit of its reply decides, so any other flags it returns have no effect.
               if ((selectedNode.PcObject.GetOperationsAllowed(Operations.Export) & Operations.Export) == Operations.Export)
               {
                  export = true;
               }
            }
         }

         return export;
      }

      /// <summary>
      /// Check if the user can search for objects.
      /// </summary>
      /// <returns>Returns true if the user can search for objects.</returns>
      private bool AllowFind(FocusedControlType focusedControl)
      {
         // Search is never enabled through the menu state; Ctrl+F is handled separately in
         // SqlMainForm_KeyDown.
         return false;
      }

      /// <summary>
      /// Check if the user can do a paste operation.
      /// </summary>
      /// <param name="focusedControl">The control that has focus.</param>
      /// <param name="sourceObj">The object that will be extracted from the clipboard.</param>
      /// <returns>Returns true if the user can do a paste operation.</returns>
      private bool AllowPaste(FocusedControlType focusedControl, object sourceObj)
      {
         bool paste = false;

         // Paste needs both clipboard content and focus on the target tree; a null sourceObj or
         // any other focus returns false without reading the tree.
         if (!Equals(sourceObj, null) &&
            FocusedControlType.TargetTree == focusedControl)
         {
            PowerControlsTreeNode targetNode = GetSelectedNode(targetTreeView);

            if (targetNode != null)
            {
               Operations pasteOperation = Operations.None;

               // The clipboard object is matched by type in this order, and a tree node is
               // unwrapped to its PcObject; anything else leaves pasteOperation as None, so the
               // Paste bit test below fails and paste stays false.
               if (sourceObj is PowerControlsTreeNode)
               {
                  var sourceNode = sourceObj as PowerControlsTreeNode;
                  pasteOperation = targetNode.PcObject.GetOperationsAllowed(Operations.Paste, sourceNode.PcObject);
               }
               else if (sourceObj is IPowerControlsObject)
               {
                  pasteOperation = targetNode.PcObject.GetOperationsAllowed(Operations.Paste, sourceObj as IPowerControlsObject);
               }
               else if (sourceObj is List<IPowerControlsObject>)
               {
                  pasteOperation = targetNode.PcObject.GetOperationsAllowed(Operations.Paste, sourceObj as List<IPowerControlsObject>);
               }

               // "Allowed" status must be specific to the operation requested.
               if ((pasteOperation & Operations.Paste) == Operations.Paste)
               {
                  paste = true;
               }
            }
         }

         return paste;
      }

      /// <summary>
      /// Check if refresh operations are allowed.
      /// </summary>
      private bool AllowRefresh(FocusedControlType focusedControl)
      {
         ValnenixTreeNode contextNode = targetTreeView.ContextNode;
         TreeNode selectedNode = targetTreeView.SelectedNode;
         // The target grid counts as target focus here, so refresh follows the target tree's nodes
         // even when the grid has focus.
         bool isTargetNodeSelected = (FocusedControlType.TargetGrid == focusedControl) || (FocusedControlType.TargetTree == focusedControl);

         // Two cases pass: some node is selected and the context node is a non-root node, or there
         // is no context node and the selected node is not the root. For example, no context node
         // with the root selected gives false, and a non-root context node with nothing selected
         // also gives false, because the first case needs a selection and the second needs no
         // context node.
         return (isTargetNodeSelected) && ((selectedNode != null && IsValidNonRootNode(contextNode)) || (contextNode == null && IsValidNonRootNode(selectedNode)));
      }

      /// <summary>
      /// Null counts as invalid, as does a PowerControlsRootNode.
      /// </summary>
      private bool IsValidNonRootNode(TreeNode node)
      {
         return ((node != null) && !(node is PowerControlsRootNode));
      }

      /// <summary>
      /// Check if the user can select all objects in the grid.
      /// </summary>
      /// <returns>Returns true if the user can select all objects in the grid.</returns>
      private bool AllowSelectAll(FocusedControlType focusedControl)
      {
         bool all = false;

         // && binds tighter than ||, so this reads as (source grid focused with rows) or (target
         // grid focused with rows); an empty grid disables Select All.
         if (FocusedControlType.SourceGrid == focusedControl &&
             sourceDataGridView.Rows.Count > 0 ||
             FocusedControlType.TargetGrid == focusedControl &&
             targetDataGridView.Rows.Count > 0)
         {
            all = true;
         }

         return all;
      }

      /// <summary>
      /// Check if the user can do a copy operation.
      /// </summary>
      /// <returns>Returns true if the user can do a copy operation.</returns>
      private bool AllowCopy(FocusedControlType focusedControl)
      {
         bool copy = false;

         // Copy is offered only from the source tree, with the same bit test as export but on the
         // Copy flag.
         if (FocusedControlType.SourceTree == focusedControl)
         {
            PowerControlsTreeNode selectedNode = GetSelectedNode(sourceTreeView);

            if (!(selectedNode == null))
            {
               if (((selectedNode.PcObject.GetOperationsAllowed(Operations.Copy)) &
                  Operations.Copy) ==
                  Operations.Copy)
               {
                  copy = true;
               }
            }
         }

         return copy;
      }

      /// <summary>
      /// Check if the user can close the datastore in the given control.
      /// </summary>
      /// <returns>Returns true if the user can close the datastore.</returns>
      private bool AllowCloseStore(FocusedControlType focusedControl)
      {
         bool closeStore = false;
         ValnenixTreeView tree = null;

         // Close Store works in either tree but only when the selected node's object is a
         // DataStore; grid focus or any other focus leaves tree null and returns false.
         if (FocusedControlType.SourceTree == focusedControl)
         {
            tree = sourceTreeView;
         }
         else if (FocusedControlType.TargetTree == focusedControl)
         {
            tree = targetTreeView;
         }

         if (tree != null)
         {
            PowerControlsTreeNode selectedNode = GetSelectedNode(tree);

            if (selectedNode != null)
            {
               if (selectedNode.PcObject.ObjectType == PowerControlsObjectType.DataStore)
               {
                  closeStore = true;
               }
            }
         }

         return closeStore;
      }

      /// <summary>
      /// Check if the user can close all datastores in the given control.
      /// </summary>
      /// <returns>Returns true if the user can close all datastores in the given control.</returns>
      private bool AllowCloseAllStores(FocusedControlType focusedControl)
      {
         bool closeAll = false;
         ValnenixTreeView tree = null;

         if (FocusedControlType.SourceTree == focusedControl)
         {
            tree = sourceTreeView;
         }
         else if (FocusedControlType.TargetTree == focusedControl)
         {
            tree = targetTreeView;
         }

         if (tree != null)
         {
            // The context node is preferred, and the selected node is used only when the context
            // node is missing or is not a root node. Close All needs a PowerControlsRootNode in
            // one of the two trees.
            PowerControlsRootNode transferTreeNode = tree.ContextNode as PowerControlsRootNode;

            if (transferTreeNode == null)
            {
               transferTreeNode = tree.SelectedNode as PowerControlsRootNode;
            }

            if (transferTreeNode != null)
            {
               closeAll = true;
            }
         }

         return closeAll;
      }

      /// <summary>
      /// Check if the user can display the properties window.
      /// </summary>
      /// <returns>Returns true if the user can display properties.</returns>
      private bool AllowProperties(FocusedControlType focusedControl)
      {
         // The properties window is never enabled from here.
         return false;
      }

      /// <summary>
      /// Check if the user can save licensing information.
      /// </summary>
      private bool AllowSaveLicensingInformation(FocusedControlType focusedControl)
      {
         // Saving licensing information is likewise never enabled.
         return false;
      }

      #region Menu Item Actions

      private void viewToolbarToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
      {
         // The toolbar and status bar follow their menu check marks, so restoring the Checked
         // values at load also restores their visibility.
         mainFormToolStrip.Visible = viewToolbarToolStripMenuItem.Checked;
      }

      private void statusToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
      {
         mainFormStatusStrip.Visible = statusToolStripMenuItem.Checked;
      }
      #endregion

      private void TargetSplitContainer_Enter(object sender, EventArgs e)
      {
         // Enter and Leave highlight the title bar of whichever pane holds focus.
         targetTitleBar.SetSelection(true);
      }

      private void TargetSplitContainer_Leave(object sender, EventArgs e)
      {
         targetTitleBar.SetSelection(false);
      }

      private void SourceSplitContainer_Enter(object sender, EventArgs e)
      {
         sourceTitleBar.SetSelection(true);
      }

      private void SourceSplitContainer_Leave(object sender, EventArgs e)
      {
         sourceTitleBar.SetSelection(false);
      }

      private async void SqlMainForm_Load(object sender, EventArgs e)
      {
         // Captured first so that both startup tasks run on the UI thread's synchronization
         // context, which keeps code that touches this form on the form's own thread.
         TaskScheduler uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();

         // StartNew on the UI scheduler only queues the check. It runs after this handler yields
         // at the await below, so the clipboard hooks, layout restore and menu update happen
         // first.
         Task<bool> licenseCheckTask = Task.Factory.StartNew(() => { return VerifyLicenseOnLoad(); }, CancellationToken.None, TaskCreationOptions.None, uiScheduler);

         SqlClipboard clipBoard = SqlClipboard.GetInstance();

         clipBoard.DataAdded += new EventHandler<Types.DataAddedEventArgs>(clipBoard_DataAdded);

         clipBoard.DataCleared += new EventHandler<EventArgs>(clipBoard_DataCleared);

         RestoreMainFormSettings();

         sourceTreeView.Focus();

         UpdateMenusAndToolbars(FocusedControlType.SourceTree);

         // If the license check fails, the application exits and the wizard is never queued.
         bool licenseCheckResult = await licenseCheckTask;
         if (licenseCheckResult == false)
         {
            Application.Exit();
            return;
         }
         // The wizard task is queued the same way and is not awaited, so this handler returns
         // before the wizard runs.
         Task runDataWizardTask = Task.Factory.StartNew(() => { RunDataWizardOnLoad(); }, CancellationToken.None, TaskCreationOptions.None, uiScheduler);
      }

      private void RestoreMainFormSettings()
      {
         // Location is applied only when one was saved; otherwise the default placement is kept.
         // WindowState is set last, after Size and Location.
         MainWindowUserSettings mainWindowSettings = new MainWindowUserSettings();

         Size = mainWindowSettings.Size;

         if (mainWindowSettings.IsLocationDefined)
         {
            Location = mainWindowSettings.Location;
         }

         WindowState = mainWindowSettings.State;
         // Splitter distances and bar visibility come from the application settings written in
         // SqlMainForm_FormClosing.
         sourceTargetSplitContainer.SplitterDistance = Properties.Settings.Default.SourceTargetSplitContainerHeight;
         TargetSplitContainer.SplitterDistance = Properties.Settings.Default.TargetSplitContainerWidth;
         SourceSplitContainer.SplitterDistance = Properties.Settings.Default.SourceSplitContainerWidth;
         viewToolbarToolStripMenuItem.Checked = Properties.Settings.Default.ShowToolBar;
         statusToolStripMenuItem.Checked = Properties.Settings.Default.ShowStatusBar;
      }

      private bool VerifyLicenseOnLoad()
      {
         ILicensingService licenseService = IocTools.DependencyInjection.Container.Instance.Resolve<ILicensingService>();
         // Returns the license service's verdict unchanged; false makes SqlMainForm_Load exit the
         // application.
         bool checkLicenseResult = licenseService.FullLicenseCheck(this, string.Empty, null, true, true);
         if (checkLicenseResult == false)
         {
            return false;
         }
         return true;
      }

      private void RunDataWizardOnLoad()
      {
         // The startup-wizard setting is ignored when autoOpenSource is set.
         var startDataWizard = Properties.Settings.Default.RunWizardOnStartUp && !autoOpenSource;

         bool sourceFilesToOpen = false;
         bool sourceFolderToOpen = false;

         // if we are starting the wizard, we will supply the file to open.
         if (sourceFiles != null && sourceFiles.Any())
         {
            sourceFilesToOpen = true;
         }

         // if we are starting the wizard, we will supply the folder to open.
         if (!string.IsNullOrWhiteSpace(sourceFolder))
         {
            sourceFolderToOpen = true;
         }

         // Files or a folder passed in start the wizard even when the startup setting is off.
         var sourceToOpen = sourceFilesToOpen || sourceFolderToOpen;

         var runWizard = startDataWizard || sourceToOpen;

         // The path prefers the startup case, then auto-open, and otherwise uses NotYetDefined.
         // For example, RunWizardOnStartUp off, autoOpenSource off and one file in sourceFiles
         // gives runWizard true with NotYetDefined. With autoOpenSource on and no files or folder,
         // runWizard is false and the wizard is skipped.
         WizardPath path = startDataWizard ? 
            WizardPath.ExistingStoreOpenAtStartup : 
            autoOpenSource ?
               WizardPath.AutoOpenSource : 
               WizardPath.NotYetDefined;
         
         if (runWizard)
         {
            RunDataWizard(sourceFiles, sourceFolder, tempPath, path);
         }

         
         // The startup inputs are cleared after use, so a later call finds nothing left to open.
         if (sourceFiles != null)
         {
            sourceFiles.Clear();
            sourceFiles = null;
         }
         if (!string.IsNullOrWhiteSpace(sourceFolder))
         {
            sourceFolder = string.Empty;
         }
      }

      #region SqlClipboard Events

      /// <summary>
      /// Handle the event that data was added to the clipboard.
      /// </summary>
      private void clipBoard_DataAdded(object sender, Types.DataAddedEventArgs e)
      {
         // A single object names itself in the status text, while a list reports its count.
         // Exactly one item gets a separate singular message, and any other count, including zero,
         // uses the plural format. Any other clipboard data leaves the status bar unchanged.
         if (e.ClipboardData is IPowerControlsObject)
         {
            mainFormToolStripStatusLabel.Text =
               string.Format(StringExpander.ExpandTokenisedString(Properties.Resources.STR_STATUS_FOLDER_ADDED_TO_CLIPBOARD_FMT),
                  ((IPowerControlsObject)e.ClipboardData).DisplayName);
         }
         else if (e.ClipboardData is List<IPowerControlsObject>)
         {
            List<IPowerControlsObject> globalObjectList = (List<IPowerControlsObject>)e.ClipboardData;
            if (globalObjectList.Count == 1)
            {
               mainFormToolStripStatusLabel.Text =
                  StringExpander.ExpandTokenisedString(Properties.Resources.STR_STATUS_1_ITEM_ADDED_TO_CLIPBOARD);
            }
            else
            {
               mainFormToolStripStatusLabel.Text =
                  string.Format(StringExpander.ExpandTokenisedString(Properties.Resources.STR_STATUS_X_ITEMS_ADDED_TO_CLIPBOARD_FMT), globalObjectList.Count);
            }
         }
      }

      /// <summary>
      /// Handles the event that the clipboard was cleared.
      /// </summary>
      private void clipBoard_DataCleared(object sender, EventArgs e)
      {
         mainFormToolStripStatusLabel.Text =
            StringExpander.ExpandTokenisedString(Properties.Resources.STR_STATUS_CLIPBOARD_CLEARED);
      }
      #endregion

      private void SqlMainForm_FormClosing(object sender, FormClosingEventArgs e)
      {
         // All open stores are closed first, and only then are the window placement and layout
         // saved.
         ProcessManager.CloseAllStores();
         SetWindowInformation(Enumerations.FormPreference.MainForm, Location, Size, WindowState);
         // Splitter distances are kept only from a window that is not minimized, so the saved
         // layout is taken from a visible window.
         if (WindowState != FormWindowState.Minimized)
         {
            Properties.Settings.Default.SourceTargetSplitContainerHeight = sourceTargetSplitContainer.SplitterDistance;
            Properties.Settings.Default.TargetSplitContainerWidth = TargetSplitContainer.SplitterDistance;
            Properties.Settings.Default.SourceSplitContainerWidth = SourceSplitContainer.SplitterDistance;
         }
         Properties.Settings.Default.ShowToolBar = viewToolbarToolStripMenuItem.Checked;
         Properties.Settings.Default.ShowStatusBar = statusToolStripMenuItem.Checked;
         // Save writes the settings that RestoreMainFormSettings reads on the next start.
         Properties.Settings.Default.Save();
         SqlClmSecurity.Close();
      }

      private void SqlMainForm_Resize(object sender, EventArgs e)
      {
         // Only a normal window is checked; maximized and minimized states are left alone.
         if (WindowState == FormWindowState.Normal)
         {
            try
            {
               // True only when the window lies wholly outside the working area of the screen
               // found for its location; Left + Width - 1 is its right-most pixel. For example,
               // with a working area from 0 to 1920 and Left at 2000, the first clause is true and
               // the window is moved.
               if (Left > Screen.GetWorkingArea(Location).Right ||
                   Top > Screen.GetWorkingArea(Location).Bottom ||
                   Left + Width - 1 < Screen.GetWorkingArea(Location).Left ||
                   Top + Height - 1 < Screen.GetWorkingArea(Location).Top)
               {
                  // The handler is detached while moving and resizing, because setting Left, Top,
                  // Width or Height can raise Resize again and re-enter this method.
                  Resize -= SqlMainForm_Resize;
                  Left = Screen.PrimaryScreen.WorkingArea.Left;
                  Top = Screen.PrimaryScreen.WorkingArea.Top;
                  // Width and height are cut to the primary working area so the moved window fits
                  // on it.
                  if (Width > Screen.PrimaryScreen.WorkingArea.Width)
                  {
                     Width = Screen.PrimaryScreen.WorkingArea.Width;
                  }
                  if (Height > Screen.PrimaryScreen.WorkingArea.Height)
                  {
                     Height = Screen.PrimaryScreen.WorkingArea.Height;
                  }

                  Resize += SqlMainForm_Resize;
               }
            }
            catch
            {
               // If querying the screens throws, the window is only moved to the primary working
               // area's top-left corner, without any size limit.
               Resize -= SqlMainForm_Resize;
               Left = Screen.PrimaryScreen.WorkingArea.Left;
               Top = Screen.PrimaryScreen.WorkingArea.Top;
               Resize += SqlMainForm_Resize;
            }
         }
      }

      #region Help Menu

      /// <summary>
      /// Handles the event that a key was pressed on the main window.
      /// </summary>
      private void SqlMainForm_KeyDown(object sender, KeyEventArgs e)
      {
         // Ctrl+F opens the search form only when the source tree has focus and a node is
         // selected. The key is marked handled in every Ctrl+F case, so it is not passed on even
         // when no search is shown.
         if (e.Control && e.KeyCode == Keys.F)
         {
            if (sourceTreeView.Focused)
            {
               var transferNode = sourceTreeView.SelectedNode as ValnenixTreeNode;
               if (transferNode != null)
               {
                  ShowSearchForm(sourceTreeView, transferNode);
               }
            }
            e.Handled = true;
         }
      }
      #endregion

      #region Drag and Drop Functionality

      /// <summary>
      /// Event handler for when the window gets dragged over
      /// </summary>
      private void SqlMainForm_DragOver(object sender, DragEventArgs e)
      {
         // A drop is accepted only over the source tree. The screen point is converted to the tree
         // parent's client coordinates and hit-tested among that parent's direct children.
         Control destinationControl = sourceTreeView.Parent.GetChildAtPoint(sourceTreeView.Parent.PointToClient(new Point(e.X, e.Y)));

         if (destinationControl == null || destinationControl != sourceTreeView)
         {
            e.Effect = DragDropEffects.None;
            return;
         }

         // Valid data is either existing files only or exactly one existing folder, and Copy is
         // the only effect offered.
         bool isValidDropData = DragDropHelper.AreOnlyExistingFilesDragged(e.Data) ||
         DragDropHelper.IsOnlyOneExistingFolderDragged(e.Data);
         e.Effect = isValidDropData ? DragDropEffects.Copy : DragDropEffects.None;
      }

      /// <summary>
      /// Event handler for when the window gets dropped on
      /// </summary>
      private void SqlMainForm_DragDrop(object sender, DragEventArgs e)
      {
         // The hit test is repeated because this handler is raised for the whole form, not just
         // the tree.
         Control destinationControl = sourceTreeView.Parent.GetChildAtPoint(sourceTreeView.Parent.PointToClient(new Point(e.X, e.Y)));

         if (destinationControl == null || destinationControl != sourceTreeView)
         {
            return;
         }

         if (DragDropHelper.IsFileOrFolderDragged(e.Data))
         {
            var filesAndFolders = DragDropHelper.GetDraggedFilesAndFolder(e.Data);
            
            // BeginInvoke queues the wizard, so this handler returns and the drop completes before
            // the wizard runs.
            BeginInvoke(new MethodInvoker(delegate { RunDataWizard(filesAndFolders.Files, filesAndFolders.Folder, tempPath, WizardPath.NotYetDefined); }));
         }
         else
         {
            e.Effect = DragDropEffects.None;
         }
      }

      #endregion

      #region Process Manager Event Handlers

      private void processManager_OpenSourceCompleted(OpenStoreCompletedEventArgs eventArgs)
      {
         string FN = "SqlMainForm::processManager_OpenSourceCompleted";
         // The handler unsubscribes itself first, so it handles one completion per subscription
         // and must be attached again before the next open.
         this.ProcessManager.OpenSourceCompleted -= processManager_OpenSourceCompleted;

         string sPromptToShow = string.Empty;
         string sCaption = string.Empty;

         // Errors are matched by type in this order and the first match wins, so any type tested
         // here that derives from one tested later must stay above it. Every error is logged with
         // the FN prefix before anything is shown.
         if (!Equals(eventArgs.Error, null))
         {
            _logger.Error($"{FN} {eventArgs.Error.Message}");

            if (eventArgs.Error is DataStoreOpenException)
            {
               HandleDataStoreOpenException(eventArgs.Error.Message, false);
            }
            else if (eventArgs.Error is BakLibException)
            {
               // The backup branch expects the connection string to be a
               // BakSqlLibConnectionStringBuilder, and names its primary file in the message.
               var primaryFile = ((BakSqlLibConnectionStringBuilder)eventArgs.ConnectionString).PrimaryFile;
               sPromptToShow =
                    string.Format(StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_INVALIDDATABASEFILE_PCSQL), primaryFile);
               sCaption = StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_INVALIDDATABASEFILE);

               MessageBox.Show(this, sPromptToShow, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (eventArgs.Error is UnsupportedDatabaseVersionException)
            {
               var pcUnsupportedDatabaseVersionErr = eventArgs.Error as UnsupportedDatabaseVersionException;
               // A version the library does not support gets the unsupported-database message. A
               // supported version that still arrives in this exception is reported as an invalid
               // file instead.
               if (!SupportedSqlLibVersions.IsVersionSupported(pcUnsupportedDatabaseVersionErr.Version))
               {
                  SqlStaticFunctions.ShowUnsupportedDatabase(pcUnsupportedDatabaseVersionErr.Version);
               }
               else
               {
                  var fileName = ((SqlLibConnectionStringBuilder)eventArgs.ConnectionString).PrimaryFile;
                  sPromptToShow = string.Format(StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_INVALIDDATABASEFILE_PCSQL), fileName);
                  sCaption = StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_INVALIDDATABASEFILE);

                  MessageBox.Show(this, sPromptToShow, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
               }
            }
            else if (eventArgs.Error is UnsupportedMutliFileBackupException)
            {
               sPromptToShow = StringExpander.ExpandTokenisedString(Properties.Resources.STR_MULTI_FILE_BACKUPS_UNSUPPORTED);
               sCaption = StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_INVALIDDATABASEFILE);

               MessageBox.Show(this, sPromptToShow, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (eventArgs.Error is SqlLibException)
            {
               // SqlLibException and PreProcessException get their own handlers along with the
               // connection string, which arrives as null when it is not a
               // SqlLibConnectionStringBuilder.
               HandleSqlLibException(eventArgs.Error as SqlLibException, eventArgs.ConnectionString as SqlLibConnectionStringBuilder);
            }
            else if (eventArgs.Error is NoDatabasesFoundException)
            {
               sPromptToShow = StringExpander.ExpandTokenisedString(Properties.Resources.STR_NO_SQL_DATABASE_FOUND);
               sCaption = StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_INVALIDDATABASEFILE);

               MessageBox.Show(this, sPromptToShow, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (eventArgs.Error is InvalidDatabaseFileException)
            {
               var primaryFile = ((SqlLibConnectionStringBuilder)eventArgs.ConnectionString).PrimaryFile;
               sPromptToShow = StringExpander.ExpandTokenisedString(
                    string.Format(Properties.Resources.STR_PROMPT_INVALIDDATABASEFILE_PCSQL, primaryFile));
               sCaption = StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_INVALIDDATABASEFILE);

               MessageBox.Show(this, sPromptToShow, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (eventArgs.Error is PreProcessException)
            {
               HandlePreProcessException(eventArgs.Error as PreProcessException, eventArgs.ConnectionString as SqlLibConnectionStringBuilder);
            }
            else
            {
               // Any unmatched error gets the generic open-source message.
               sPromptToShow = StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_GENERICOPENSOURCEERR);
               sCaption = StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_GENERICERROR);

               MessageBox.Show(this, sPromptToShow, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
         }
         else if (eventArgs.Cancelled)
         {
            _logger.Verbose($"{FN} User canceled");
            //If the open was canceled and the datastore was opened we need to close it
            if (eventArgs.DataStoreWasOpened)
            {
               var dataStoreToClose = eventArgs.DataStore;
               ProcessManager.CloseStore(dataStoreToClose.Key);
            }
         }
         else
         {
            //get the newstore we opened
            if (eventArgs.DataStoreWasOpened)
            {
               // The store's version is read from the per-store container resolved with the
               // store's key, so that container must already be registered under the key when this
               // event fires.
               var newStoreVersion = IocTools.DependencyInjection.Container.Instance.Resolve<IPcContainer>(eventArgs.DataStore.Key).Resolve<IMsDbFileGetSqlLibVersionAdaptor>().GetSqlLibVersion();

               // Only a supported version is added to the tree; otherwise the message is shown and
               // the store is closed by its key, so it never reaches the tree.
               if (SupportedSqlLibVersions.IsVersionSupported(newStoreVersion))
               {
                  AddStoreToTreeFromOpenSource(eventArgs.DataStore);
               }
               else
               {
                  //Remove Store
                  SqlStaticFunctions.ShowUnsupportedDatabase(newStoreVersion);
                  var unsupportedVersionDataStore = eventArgs.DataStore;
                  ProcessManager.CloseStore(unsupportedVersionDataStore.Key);
               }
            }
         }
      }
      #endregion
   }
}
