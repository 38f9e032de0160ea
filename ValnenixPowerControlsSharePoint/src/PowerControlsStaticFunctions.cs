/*
 * Static helpers for a Windows Forms SharePoint browser: they store and restore window placement
 * for each form in Settings.Default, decide menu enablement from the grid selection, and export an
 * item's stream or attachments to disk before opening them. Most selection-driven methods resolve
 * rows through GetSelectedDataGridObjects, which maps grid row indexes through the grid's list
 * provider. Column defaults and title lookup share one display-name map, built lazily under a
 * lock. The shared temp-path provider ties GetFullPathForOpenItem to the export folder that
 * CleanUpTempExportFiles later empties. Errors are mostly logged and shown in message boxes rather
 * than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;

using Valnenix.CLM.SharedTypes.PowerControlsAgents;
using Valnenix.Branding.PCSPBrandConfig;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Data.SqlLib;
using Valnenix.Diagnostics;
using Valnenix.Help.HelpProvider;
using Valnenix.IO;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.SharePoint.RBS.Framework.RBSPluginSystem;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.Exceptions;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.PowerControls.SharePoint.Service.Types;
using WaitCursor = Valnenix.General.RAII.WaitCursor;

namespace Valnenix.PowerControls.SharePoint
{
    /// <summary>
    /// Holds no instance state: every member is static, and the only shared data are the three
    /// fields below, so callers use it as a function library from any form.
    /// </summary>
    public class PowerControlsStaticFunctions
    {
        #region Fields

        /// <summary>
        /// Stays null until the first GetDisplayNameMapping call fills it, after which the same
        /// dictionary instance is handed to every caller, so a caller that edits the returned map
        /// changes it for all later users.
        /// </summary>
        private static Dictionary<string, string> displayNameMapping = null;
        /// <summary>
        /// Guards only the one-time creation of displayNameMapping; reads of the finished
        /// dictionary by callers happen outside this lock.
        /// </summary>
        private static object displayNameMappingLock = new object();
        /// <summary>
        /// Supplies the temp export and temp copy folders; GetFullPathForOpenItem writes into the
        /// export folder, OpenItemFileStream names it in its error message, and the two cleanup
        /// methods empty these folders again.
        /// </summary>
        private static IAppTempPathProvider appTempPathProvider = new AppTempPathProvider();

        #endregion // Fields

        #region Form management

        /// <summary>
        /// Records placement for one of four known forms into Settings.Default. Location and size
        /// are written only when the form is Normal, while the state is written for every state, so
        /// maximizing a form keeps its last restored bounds. A FormPreference outside the four
        /// known values stores nothing. Only the in-memory settings are assigned; nothing here
        /// calls Save.
        /// </summary>
        internal static void SetWindowInformation(
            FormPreference formPreference, 
            Point location, 
            Size windowSize, 
            FormWindowState state)
        {
            const string methodName = "PowerControlsStaticFunctions.SetWindowInformation";

            Logger.MethodStart(methodName);

            // Example: a form closing while Maximized skips this block, so its earlier Normal
            // location and size stay in the settings and only the Maximized state is recorded
            // below.
            if (state == FormWindowState.Normal)
            {
                if (formPreference == FormPreference.MainForm)
                {
                    Settings.Default.MainFormWindowLocationX = location.X;
                    Settings.Default.MainFormWindowLocationY = location.Y;
                    Settings.Default.MainFormWindowWidth = windowSize.Width;
                    Settings.Default.MainFormWindowHeight = windowSize.Height;
                    Settings.Default.MainFormWindowState = (int)state;
                }
                else if (formPreference == FormPreference.PreviousVersionsForm)
                {
                    Settings.Default.PreviousVersionsFormWindowLocationX = location.X;
                    Settings.Default.PreviousVersionsFormWindowLocationY = location.Y;
                    Settings.Default.PreviousVersionsFormWindowWidth = windowSize.Width;
                    Settings.Default.PreviousVersionsFormWindowHeight = windowSize.Height;
                    Settings.Default.PreviousVersionsFormWindowState = (int)state;
                }
                else if (formPreference == FormPreference.OpenItemForm)
                {
                    Settings.Default.OpenItemFormWindowLocationX = location.X;
                    Settings.Default.OpenItemFormWindowLocationY = location.Y;
                    Settings.Default.OpenItemFormWindowWidth = windowSize.Width;
                    Settings.Default.OpenItemFormWindowHeight = windowSize.Height;
                    Settings.Default.OpenItemFormWindowState = (int)state;
                }
                else if (formPreference == FormPreference.SearchForm)
                {
                    Settings.Default.SearchFormWindowLocationX = location.X;
                    Settings.Default.SearchFormWindowLocationY = location.Y;
                    Settings.Default.SearchFormWindowWidth = windowSize.Width;
                    Settings.Default.SearchFormWindowHeight = windowSize.Height;
                    Settings.Default.SearchFormWindowState = (int)state;
                }
            }

            // Save window state
            if (formPreference == FormPreference.MainForm)
            {
                // Runs for every state, including Minimized; GetWindowInformation later turns a
                // stored Minimized back into Normal when reading it.
                Settings.Default.MainFormWindowState = (int)state;
            }
            else if (formPreference == FormPreference.PreviousVersionsForm)
            {
                Settings.Default.PreviousVersionsFormWindowState = (int)state;
            }
            else if (formPreference == FormPreference.OpenItemForm)
            {
                Settings.Default.OpenItemFormWindowState = (int)state;
            }
            else if (formPreference == FormPreference.SearchForm)
            {
                Settings.Default.SearchFormWindowState = (int)state;
            }

            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// Reads back the location, size and state saved by SetWindowInformation, with -1 in a
        /// stored coordinate meaning no value saved. Each stage has its own try/catch and a
        /// fallback based on the screen's working area, so bad or unreadable settings give a usable
        /// placement instead of an exception. If the location ends up outside its screen, the form
        /// is moved to the primary screen's top-left corner and its size is then clamped to fit.
        /// </summary>
        internal static void GetWindowInformation(
            Form theForm, 
            FormPreference formPreference, 
            out Point location, 
            out Size windowSize, 
            out FormWindowState state)
        {
            const string methodName = "PowerControlsStaticFunctions.GetWindowInformation";

            Logger.MethodStart(methodName);

            location = new Point();
            windowSize = new Size();
            state = FormWindowState.Normal;

            bool moved = false;

            try
            {
                // The main form's coordinates are read first as a starting value; the branches
                // below replace them for the other forms. A FormPreference that matches none of
                // the branches keeps these main-form values.
                int x = Settings.Default.MainFormWindowLocationX;
                int y = Settings.Default.MainFormWindowLocationY;

                if (formPreference == FormPreference.MainForm)
                {
                    // For the main form a missing coordinate falls back to the primary screen's
                    // working-area corner. Example: X stored as -1 with a working area starting at
                    // 0 gives X = 0; a stored 250 stays 250.
                    location.X = (-1 == x) ? Screen.PrimaryScreen.WorkingArea.Left : System.Convert.ToInt32(x);
                    location.Y = (-1 == y) ? Screen.PrimaryScreen.WorkingArea.Top : System.Convert.ToInt32(y);
                }
                else
                {
                    if (formPreference == FormPreference.PreviousVersionsForm)
                    {
                        x = Settings.Default.PreviousVersionsFormWindowLocationX;
                        y = Settings.Default.PreviousVersionsFormWindowLocationY;
                    }
                    else if (formPreference == FormPreference.OpenItemForm)
                    {
                        x = Settings.Default.OpenItemFormWindowLocationX;
                        y = Settings.Default.OpenItemFormWindowLocationY;
                    }
                    else if (formPreference == FormPreference.SearchForm)
                    {
                        x = Settings.Default.SearchFormWindowLocationX;
                        y = Settings.Default.SearchFormWindowLocationY;
                    }

                    // For the other forms a missing coordinate takes theForm's current position.
                    // theForm is used only here, and if it is null the exception falls to the
                    // catch below, which uses the primary corner.
                    if (-1 == x)
                    {
                        x = theForm.Location.X;
                    }

                    if (-1 == y)
                    {
                        y = theForm.Location.Y;
                    }

                    location.X = x;
                    location.Y = y;
                }
            }
            catch
            {
                // Any failure reading the settings puts the form at the primary screen's
                // working-area corner.
                location = new Point(Screen.PrimaryScreen.WorkingArea.Left, Screen.PrimaryScreen.WorkingArea.Top);
            }

            try
            {
                // Screen.GetWorkingArea(point) returns the working area of the display that
                // contains the point, or the nearest one, so a point that lies on no current
                // display falls outside it. Example: X = 3000 saved while a second monitor spanned
                // 1920 to 3840, with only a 0 to 1920 screen now, exceeds Right and is reset to
                // the primary corner.
                if (location.X > Screen.GetWorkingArea(location).Right
                    || location.Y > Screen.GetWorkingArea(location).Bottom
                    || location.X < Screen.GetWorkingArea(location).Left
                    || location.Y < Screen.GetWorkingArea(location).Top)
                {
                    location.X = Screen.PrimaryScreen.WorkingArea.Left;
                    location.Y = Screen.PrimaryScreen.WorkingArea.Top;
                    // Only this path sets moved; the catch below resets the location without
                    // setting it, so size clamping happens only after a normal relocation.
                    moved = true;
                }
            }
            catch
            {
                location.X = Screen.PrimaryScreen.WorkingArea.Left;
                location.Y = Screen.PrimaryScreen.WorkingArea.Top;
            }

            try
            {
                // A FormPreference matching none of these branches leaves windowSize at 0 by 0.
                if (formPreference == FormPreference.MainForm)
                {
                    windowSize.Width = Settings.Default.MainFormWindowWidth;
                    windowSize.Height = Settings.Default.MainFormWindowHeight;
                }
                else if (formPreference == FormPreference.PreviousVersionsForm)
                {
                    windowSize.Width = Settings.Default.PreviousVersionsFormWindowWidth;
                    windowSize.Height = Settings.Default.PreviousVersionsFormWindowHeight;
                }
                else if (formPreference == FormPreference.OpenItemForm)
                {
                    windowSize.Width = Settings.Default.OpenItemFormWindowWidth;
                    windowSize.Height = Settings.Default.OpenItemFormWindowHeight;
                }
                else if (formPreference == FormPreference.SearchForm)
                {
                    windowSize.Width = Settings.Default.SearchFormWindowWidth;
                    windowSize.Height = Settings.Default.SearchFormWindowHeight;
                }
            }
            catch
            {
                // If the size settings cannot be read, the form fills the whole working area of
                // its screen.
                windowSize = new Size(Screen.GetWorkingArea(location).Width, Screen.GetWorkingArea(location).Height);
            }

            try
            {
                // A relocated window may be larger than the primary screen, so its size is clamped
                // only when it was moved. Example: a stored width of 2500 on a 1920-wide working
                // area becomes 1920. A window that was not moved keeps its stored size even when
                // that is larger than the screen.
                if (moved == true)
                {
                    if (windowSize.Width > Screen.GetWorkingArea(location).Width)
                    {
                        windowSize.Width = Screen.GetWorkingArea(location).Width;
                    }
                }

                if (moved == true)
                {
                    if (windowSize.Height > Screen.GetWorkingArea(location).Height)
                    {
                        windowSize.Height = Screen.GetWorkingArea(location).Height;
                    }
                }
            }
            catch
            {
                windowSize = new Size(Screen.GetWorkingArea(location).Width, Screen.GetWorkingArea(location).Height);
            }

            try
            {
                if (formPreference == FormPreference.MainForm)
                {
                    // The cast from the stored int is not range-checked, so this catch only covers
                    // failures reading the setting itself, not unexpected numbers.
                    state = (FormWindowState)Settings.Default.MainFormWindowState;
                }
                else if (formPreference == FormPreference.PreviousVersionsForm)
                {
                    state = (FormWindowState)Settings.Default.PreviousVersionsFormWindowState;
                }
                else if (formPreference == FormPreference.OpenItemForm)
                {
                    state = (FormWindowState)Settings.Default.OpenItemFormWindowState;
                }
                else if (formPreference == FormPreference.SearchForm)
                {
                    state = (FormWindowState)Settings.Default.SearchFormWindowState;
                }
            }
            catch
            {
                state = FormWindowState.Normal;
            }

            // Handle boundary issue
            if (state == FormWindowState.Minimized)
            {
                // A minimized state is never restored, so the form does not open hidden in the
                // taskbar.
                state = FormWindowState.Normal;
            }

            Logger.MethodEnd(methodName);
        }

        #endregion // Form management

        /// <summary>
        /// Returns the given folder only when it is non-empty and exists on disk; null, empty or
        /// deleted folders fall back to the user's Personal (Documents) folder.
        /// </summary>
        public static string GetDefaultSavePath(string defaultSettingPath)
        {
            if (string.IsNullOrEmpty(defaultSettingPath) ||
                !Directory.Exists(defaultSettingPath))
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            return defaultSettingPath;
        }

        /// <summary>
        /// Combines two paths together
        /// </summary>
        /// <param name="path1">Path to combine</param>
        /// <param name="path2">Path to combine</param>
        /// <returns>Combined path</returns>
        public static string CombineSharePointPath(string path1, string path2)
        {
            if (path1 == null)
            {
                throw new ArgumentNullException("path1");
            }

            if (path2 == null)
            {
                throw new ArgumentNullException("path2");
            }

            // An empty part returns the other part unchanged, with no separator added, so "" and
            // "List" give "List".
            if (path1.Length == 0)
            {
                return path2;
            }

            if (path2.Length == 0)
            {
                return path1;
            }

            // Only a trailing backslash on path1 counts as an existing separator, and path2 is not
            // trimmed. The inserted separator is Path.DirectorySeparatorChar, so on Windows "Site"
            // and "List" give "Site\List", while "Site\" and "List" are joined directly into the
            // same result.
            if (path1[path1.Length - 1] != '\\')
            {
                return String.Format("{0}{1}{2}", path1, Path.DirectorySeparatorChar, path2);
            }

            return path1 + path2;
        }

        /// <summary>
        /// Builds the full path for fileName inside the temp export folder, creating the folder
        /// when it is missing. An existing file with that name is deleted so the new export can
        /// reuse the name. If the delete fails with an IOException, such as when the old copy is
        /// still open in another program, the name is built again with the third argument set to
        /// true, and that result is used instead. Any other failure is logged and returns an empty
        /// string.
        /// </summary>
        public static string GetFullPathForOpenItem(string fileName)
        {
            const string methodName = "PowerControlsStaticFunctions.GetFullPathForOpenItem";

            Logger.MethodStart(methodName, new object[] { fileName });

            string fileNameWithPath = "";

            try
            {
                string pcPath = appTempPathProvider.GetPcTempExportPath();

                if (!Directory.Exists(pcPath))
                {
                    Directory.CreateDirectory(pcPath);
                }

                // No rotate index is passed, and the overflow index returned through the out
                // argument is not used by this method.
                int? rotateIndex = null;
                int? fileNameOverflowIndex;

                fileNameWithPath = FileUtilities.CreateCompleteFileName(pcPath, fileName, false, rotateIndex, out fileNameOverflowIndex);

                if (File.Exists(fileNameWithPath))
                {
                    try
                    {
                        File.Delete(fileNameWithPath);
                    }
                    catch (IOException)
                    {
                        fileNameWithPath = FileUtilities.CreateCompleteFileName(pcPath, fileName, true, rotateIndex, out fileNameOverflowIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Callers receive an empty string rather than an exception when the folder or name
                // cannot be prepared.
                Logger.Write(string.Format("{0}: An error was encountered - {1}", methodName, ex.Message), TraceLevel.Error);

                fileNameWithPath = "";
            }
            finally
            {
                Logger.MethodEnd(methodName);
            }

            return fileNameWithPath;
        }

        /// <summary>
        /// Opens the file with whatever the system associates with it. On Windows, ErrorDialog lets
        /// the shell show its own dialog when no application is associated. Any exception is logged
        /// and rethrown to the caller.
        /// </summary>
        public static void ShellExecuteFile(string file)
        {
            const string methodName = "PowerControlsStaticFunctions.ShellExecuteFile";

            Logger.MethodStart(methodName, new object[] { file });

            try
            {
                // Disposing the Process only releases this handle; the launched program keeps
                // running and is not waited for.
                using (Process p = new Process())
                {
                    p.StartInfo.UseShellExecute = true;
                    p.StartInfo.FileName = file;
                    p.StartInfo.ErrorDialog = true;
                    // Mono's shell execute runs the file itself; outside Windows the desktop's
                    // default launcher opens it (it takes the path with forward slashes).
                    if (Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX)
                    {
                        p.StartInfo.UseShellExecute = false;
                        p.StartInfo.FileName = "xdg-open";
                        // Quoting keeps a path containing spaces as one argument. Example:
                        // C:\Temp\a b.docx is passed as "C:/Temp/a b.docx".
                        p.StartInfo.Arguments = "\"" + file.Replace('\\', '/') + "\"";
                    }
                    p.Start();
                }
            }
            catch (Exception exception)
            {
                Logger.Write(string.Format("{0}: Error: {1}", methodName, exception.Message), TraceLevel.Error);
                throw;
            }
            finally
            {
                Logger.MethodEnd(methodName);
            }
        }

        /// <summary>
        /// Returns the one selected object, or null when none or several are found or the lookup
        /// failed. The count is taken after GetSelectedDataGridObjects drops rows whose item is not
        /// an IPowerControlsObject, so two selected rows, only one of which resolves, still return
        /// that one object.
        /// </summary>
        public static IPowerControlsObject GetSingleSelectedItemFromDataGrid(ValnenixDataGridView dataGridView)
        {
            List<IPowerControlsObject> selectedItems = GetSelectedDataGridObjects(dataGridView);

            if (selectedItems != null && 1 == selectedItems.Count)
            {
                return selectedItems[0];
            }

            return null;
        }

        #region Menu support

        /// <summary>
        /// Shows the previous-versions window for item, modeless and owned by parentForm, or brings
        /// the existing window forward. The ref parameter holds the single instance for the caller:
        /// any non-null reference is treated as an open window and is only restored and focused,
        /// and a new window is stored there only after its items have loaded.
        /// </summary>
        public static void ItemsPreviousVersions(
            SharePointItem item,
            int storeIndex,
            ListProviderColumns columns,
            ImageList dataGridViewImageList,
            ImageList treeViewImageList,
            Point location,
            Size size,
            FormWindowState state,
            Form parentForm,
            ref PreviousVersionsForm previousVersionsForm,
            IHelpProvider helpProvider)
        {
            const string methodName = "PowerControlsStaticFunctions::ItemsPreviousVersions";

            Logger.MethodStart(methodName);

            if (item != null)
            {
                if (previousVersionsForm == null)
                {
                    // The wait cursor covers provider creation and the possibly slow LoadItems
                    // call, and is released before the form is shown.
                    using (new WaitCursor())
                    {
                        PreviousVersionsListProvider provider = new PreviousVersionsListProvider(item, columns, storeIndex);
                        ICellFormatProvider pFormat = new SharePointListFormatProvider();

                        PreviousVersionsForm newForm = new PreviousVersionsForm(provider, pFormat, dataGridViewImageList, treeViewImageList, helpProvider);
                        // If loading fails, the new form is disposed and the exception rethrown,
                        // so the caller's reference stays null and no half-built window is left
                        // behind.
                        try
                        {
                            newForm.LoadItems();
                        }
                        catch
                        {
                            newForm.Dispose();
                            throw;
                        }

                        previousVersionsForm = newForm;

                        // Manual start position makes Windows Forms use the Location given here
                        // instead of choosing its own position.
                        previousVersionsForm.StartPosition = FormStartPosition.Manual;
                        previousVersionsForm.Size = size;
                        previousVersionsForm.Location = location;
                        previousVersionsForm.WindowState = state;
                    }

                    previousVersionsForm.Show(parentForm);
                }
                else
                {
                    // A minimized existing window is restored first, because focusing it while
                    // minimized would leave it in the taskbar.
                    if (previousVersionsForm.WindowState == FormWindowState.Minimized)
                    {
                        previousVersionsForm.WindowState = FormWindowState.Normal;
                    }

                    previousVersionsForm.Focus();
                }
            }
            else
            {
                // A null item is logged and nothing is shown to the user.
                Logger.Write(methodName + " attempted to view a source item's Previous Versions but there are no selected objects or more than one item selected.", TraceLevel.Error);
            }

            Logger.MethodEnd(methodName);
        }
      
        /// <summary>
        /// Fills the status label from a resource format string that receives the selected row
        /// count as its first argument and the total row count as its second; for example, 3
        /// selected out of 120 rows passes 3 and 120.
        /// </summary>
        public static void UpdateDataGridStatusText(ValnenixDataGridView grid, ToolStripStatusLabel statusLabel)
        {
            int iSelectedCount = grid.SelectedRowCount;

            statusLabel.Text = string.Format(
                StringExpander.ExpandTokenisedString(Resources.STR_DATAGRID_NUMBER_OF_ITEMS),
                iSelectedCount,
                grid.Rows.Count);
        }
        
        /// <summary>
        /// Decides only from the count the caller supplies; the grid argument is not read. Exactly
        /// one selected row allows opening, while 0 or 2 do not.
        /// </summary>
        public static bool AllowOpenItem(ValnenixDataGridView dataGridView, int selectedRowCount)
        {
            const string methodName = "PowerControlsStaticFunctions::AllowOpenItem";

            Logger.MethodStart(methodName);

            bool bResult = false;

            if (selectedRowCount == 1)
            {
                bResult = true;
            }

            Logger.MethodEnd(methodName);

            return bResult;
        }

        /// <summary>
        /// Any positive selection count allows copying; the grid argument is not read.
        /// </summary>
        public static bool AllowCopyItem(ValnenixDataGridView dataGridView, int selectedRowCount)
        {
            const string methodName = "PowerControlsStaticFunctions::AllowCopyItem";

            Logger.MethodStart(methodName);

            bool bResult = false;

            if (selectedRowCount > 0)
            {
                bResult = true;
            }

            Logger.MethodEnd(methodName);

            return bResult;
        }

        /// <summary>
        /// Any positive selection count allows export; the grid argument is not read.
        /// </summary>
        public static bool AllowExportItem(ValnenixDataGridView dataGridView, int selectedRowCount)
        {
            const string methodName = "PowerControlsStaticFunctions::AllowExportItem";

            Logger.MethodStart(methodName);

            bool bResult = false;

            if (selectedRowCount > 0)
            {
                bResult = true;
            }

            Logger.MethodEnd(methodName);

            return bResult;
        }
        
        /// <summary>
        /// Allowed only when the caller reports exactly one selected row and the object for that
        /// row is an ISharePointItem with a stream. If the row's item did not resolve to an
        /// IPowerControlsObject, the list is empty and indexing it throws, which the catch logs and
        /// turns into false.
        /// </summary>
        public static bool AllowOpenFileStream(ValnenixDataGridView dataGridView, int selectedRowCount)
        {
            const string methodName = "PowerControlsStaticFunctions::AllowOpenFileStream";

            Logger.MethodStart(methodName);

            bool bResult = false;

            try
            {
                if (selectedRowCount == 1)
                {
                    List<IPowerControlsObject> selectedItems = GetSelectedDataGridObjects(dataGridView);

                    if (selectedItems != null)
                    {
                        bResult = AllowOpenFileStream(selectedItems[0] as ISharePointItem);
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Write(string.Format("{0}: Error: {1}", methodName, exception.Message), TraceLevel.Error);
            }

            Logger.MethodEnd(methodName);

            return bResult;
        }

        /// <summary>
        /// A null item, including one that was not an ISharePointItem, gives false; otherwise the
        /// item's HasStream flag decides.
        /// </summary>
        public static bool AllowOpenFileStream(ISharePointItem item)
        {
            bool result = false;

            if ((item != null) &&
                // Has File Stream data
                item.HasStream)
            {
                result = true;
            }

            return result;
        }
        
        /// <summary>
        /// Follows the same one-row pattern as AllowOpenFileStream, but tests HasAttachment. Errors
        /// during the lookup are logged and leave the result false.
        /// </summary>
        public static bool AllowSaveAttachments(ValnenixDataGridView dataGridView, int selectedRowCount)
        {
            const string methodName = "PowerControlsStaticFunctions::EnableSaveAttachmentsMenuItem";

            Logger.MethodStart(methodName);

            bool bResult = false;

            try
            {
                if (selectedRowCount == 1)
                {
                    List<IPowerControlsObject> selectedItems = GetSelectedDataGridObjects(dataGridView);

                    if (selectedItems != null)
                    {
                        ISharePointItem item = selectedItems[0] as ISharePointItem;

                        if (item != null &&
                            // Has attachments
                            item.HasAttachment)
                        {
                            bResult = true;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Write(string.Format("{0}: Error: {1}", methodName, exception.Message), TraceLevel.Error);
            }

            Logger.MethodEnd(methodName);

            return bResult;
        }

        /// <summary>
        /// The selected object is cast to the concrete SharePointItem, so an ISharePointItem of any
        /// other class reaches the overload as null and gives false.
        /// </summary>
        public static bool AllowPreviousVersions(ValnenixDataGridView dataGridView, int selectedRowCount)
        {
            const string methodName = "PowerControlsStaticFunctions::EnablePreviousVersionsMenuItem";

            Logger.MethodStart(methodName);

            bool bResult = false;

            try
            {
                if (selectedRowCount == 1)
                {
                    List<IPowerControlsObject> selectedItems = GetSelectedDataGridObjects(dataGridView);

                    if (selectedItems != null)
                    {
                        bResult = AllowPreviousVersions(selectedItems[0] as SharePointItem);
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Write(string.Format("{0}: Error: {1}", methodName, exception.Message), TraceLevel.Error);
            }

            Logger.MethodEnd(methodName);

            return bResult;
        }

        /// <summary>
        /// More than one revision is required. Example: a count of 1 means only the current version
        /// exists, so false; a count of 2 gives true.
        /// </summary>
        public static bool AllowPreviousVersions(ISharePointItem item)
        {
            bool result = false;

            if ((item != null) &&
                // Has 2+ versions (i.e. previous versions available)
                item.GetRevisionCount() > 1)
            {
                result = true;
            }

            return result;
        }
        
        #endregion // Menu support

        /// <summary>
        /// Maps each selected grid row to its object through the grid's ListProvider, keeping only
        /// IPowerControlsObject results, in the order of SelectedRows rather than sorted by row
        /// index. Returns null when no rows are selected. If the provider throws partway, the user
        /// sees an error box and the objects gathered so far are returned.
        /// </summary>
        public static List<IPowerControlsObject> GetSelectedDataGridObjects(ValnenixDataGridView dataGridView)
        {
            const string methodName = "PowerControlsStaticFunctions::OpenItems";

            Logger.MethodStart(methodName);

            List<IPowerControlsObject> selectedPowerControlsObjects = null;

            DataGridViewSelectedRowCollection gridRows = dataGridView.SelectedRows;
            IListProvider listProvider = dataGridView.ListProvider;

            try
            {
                if ((gridRows != null) &&
                    (gridRows.Count > 0))
                {
                    selectedPowerControlsObjects = new List<IPowerControlsObject>();
                    foreach (DataGridViewRow row in gridRows)
                    {
                        // The grid row index is used directly as the provider index, so the
                        // provider's item order must match the grid's row order.
                        object o = listProvider.GetItem(row.Index);

                        if ((o != null) &&
                            (o is IPowerControlsObject))
                        {
                            selectedPowerControlsObjects.Add((IPowerControlsObject)o);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // For a SQL failure the message names the data source from the provider's object
                // path and name; with a provider that is not a SharePointListProvider, no box is
                // shown and the error is only logged below.
                if (ex is SqlException)
                {
                    SharePointListProvider provider = listProvider as SharePointListProvider;
                    if (provider != null)
                    {
                        string dataSource = PowerControlsStaticFunctions.CombineSharePointPath(provider.PowerControlsObject.DisplayPath, provider.PowerControlsObject.DisplayName);
                        MessageBox.Show(null, string.Format(StringExpander.ExpandTokenisedString(Resources.STR_SQL_CONNECTION_FAILED_FMT), dataSource), StringExpander.ExpandTokenisedString(Resources.STR_SQL_ERROR_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    MessageBox.Show(null, StringExpander.ExpandTokenisedString(Resources.STR_DATAGRID_ACCESS_ITEM_ERROR_FMT), StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_GENERICERROR), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                Logger.Write(string.Format("{0}: Exception - {1}", methodName, ex.Message), TraceLevel.Error);
            }
            finally
            {
                Logger.MethodEnd(methodName);
            }

            return selectedPowerControlsObjects;
        }

        #region Column header display

        /// <summary>
        /// Returns the map from SharePoint internal column names to the labels shown in the grid,
        /// with both sides being token-expanded resource strings; the title column maps to itself.
        /// It is built once under the lock and then shared. Keys must stay distinct after
        /// expansion, since Dictionary.Add throws on a duplicate key.
        /// </summary>
        public static Dictionary<string, string> GetDisplayNameMapping()
        {
            const string methodName = "PowerControlsStaticFunctions::GetDisplayNameMapping";

            Logger.MethodStart(methodName);

            lock (displayNameMappingLock)
            {
                if (displayNameMapping == null)
                {
                    displayNameMapping = new Dictionary<string, string>();

                    displayNameMapping.Add(StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_HAS_ATTACHMENTS), StringExpander.ExpandTokenisedString(Resources.STR_ATTACHMENTS));
                    displayNameMapping.Add(StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_LEAF_NAME), StringExpander.ExpandTokenisedString(Resources.STR_LEAF_NAME));
                    displayNameMapping.Add(StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_DIRNAME), StringExpander.ExpandTokenisedString(Resources.STR_DIRNAME_URL));
                    displayNameMapping.Add(StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_TITLE), StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_TITLE));
                    displayNameMapping.Add(StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_CONTENT_TYPE), StringExpander.ExpandTokenisedString(Resources.STR_CONTENT_TYPE));               
                    displayNameMapping.Add(StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_UIVERSION_STRING), StringExpander.ExpandTokenisedString(Resources.STR_UIVERSION));         
                    displayNameMapping.Add(StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_MODIFIED), StringExpander.ExpandTokenisedString(Resources.STR_MODIFIED_ON));                  
                    displayNameMapping.Add(StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_CREATED), StringExpander.ExpandTokenisedString(Resources.STR_CREATED_ON));               
                    displayNameMapping.Add(StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_AUTHOR), StringExpander.ExpandTokenisedString(Resources.STR_CREATED_BY));               
                    displayNameMapping.Add(StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_EDITOR), StringExpander.ExpandTokenisedString(Resources.STR_MODIFIED_BY));                      
                    displayNameMapping.Add(StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_INSTANCE_ID), StringExpander.ExpandTokenisedString(Resources.STR_INSTANCE_ID));   
                }
            }

            Logger.MethodEnd(methodName);

            return displayNameMapping;
        }
        /// <summary>
        /// Keeps a display name that differs from the internal column name, treating it as
        /// customised, and otherwise uses the default label. Example: display name "Due" for a
        /// column named "X" stays "Due", while a display name equal to the column name is replaced
        /// by defaultDisplayName. The resulting column is always visible.
        /// </summary>
        public static DefaultColumnDisplayData CreateColumnWithDefaultDisplayName(string displayName, string columnName, string defaultDisplayName, int displayIndex)
        {
            string preferredDisplayName = defaultDisplayName;

            if (displayName != columnName)
            {
                preferredDisplayName = displayName;
            }

            return new DefaultColumnDisplayData(displayIndex, true, preferredDisplayName);
        }

        /// <summary>
        /// Gives the default grid placement for a column. Known columns get fixed slots 0 to 10,
        /// where slots 9 and 10 are hidden. Metadata columns go after them at int.MaxValue and are
        /// visible unless their type, flags or name exclude them. Any other column returns null,
        /// meaning no default. The dictionary lookups by columnName succeed because the map is
        /// built from the same resource strings that these branches compare against.
        /// </summary>
        public static DefaultColumnDisplayData GetDefaultColumnDisplayInformation(ColumnInfo columnInfo)
        {
            const string methodName = "PowerControlsStaticFunctions::GetDefaultColumnDisplayInformation";

            Logger.MethodStart(methodName);

            DefaultColumnDisplayData result = null;
            string columnName = columnInfo.name;
            string displayName = columnInfo.displayName;
            Type dataType = columnInfo.dataType;
            ColumnInfoFlags flags = columnInfo.flags;

            Dictionary<string, string> displayedColumnNames = GetDisplayNameMapping();

            if (columnName == StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_HAS_ATTACHMENTS))
            {
                result = CreateColumnWithDefaultDisplayName(displayName, StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_HAS_ATTACHMENTS), displayedColumnNames[columnName], 0);
            }
            else if (columnName == StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_LEAF_NAME))
            {
                 result = CreateColumnWithDefaultDisplayName(displayName, StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_LEAF_NAME), displayedColumnNames[columnName], 1);
            }
            else if (displayName == StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_TITLE))
            {
                // Title is matched on its display name rather than its internal name, and it
                // always keeps that display name, so any column shown with the title label takes
                // slot 2.
                result = new DefaultColumnDisplayData(2, true, displayName);
            }

            else if (columnName == StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_CONTENT_TYPE))
            {
                result = CreateColumnWithDefaultDisplayName(displayName, StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_CONTENT_TYPE), displayedColumnNames[columnName], 3);
            }
            else if (columnName == StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_UIVERSION_STRING))
            {
                result = CreateColumnWithDefaultDisplayName(displayName, StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_UIVERSION_STRING), displayedColumnNames[columnName], 4);
            }
            else if (columnName == StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_MODIFIED))
            {
                result = CreateColumnWithDefaultDisplayName(displayName, StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_MODIFIED), displayedColumnNames[columnName], 5);
            }
            else if (columnName == StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_CREATED))
            {
                result = CreateColumnWithDefaultDisplayName(displayName, StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_CREATED), displayedColumnNames[columnName], 6);
            }
            else if (columnName == StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_AUTHOR))
            {
                result = CreateColumnWithDefaultDisplayName(displayName, StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_AUTHOR), displayedColumnNames[columnName], 7);
            }
            else if (columnName == StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_EDITOR))
            {
                result = CreateColumnWithDefaultDisplayName(displayName, StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_EDITOR), displayedColumnNames[columnName], 8);
            }
            else if (columnName == StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_DIRNAME))
            {
                result = new DefaultColumnDisplayData(9, false, displayedColumnNames[columnName]);
            }
            else if (columnName == StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_INSTANCE_ID))
            {
                result = new DefaultColumnDisplayData(10, false, displayedColumnNames[columnName]);
            }
            else if ((flags & ColumnInfoFlags.Metadata) == ColumnInfoFlags.Metadata)
            {
                // A metadata column is hidden if its type is Guid, numeric, byte, bool or object,
                // if it carries any of the Boolean, Integer, Double, DateTime, File or Text flags,
                // or if its display name contains an underscore. Example: a string-typed column
                // flagged only Metadata and named "Region" stays visible, while "_Region" is
                // hidden. A null display name would throw at the Contains call.
                bool isDataGridColumnVisible = true;
                if ((dataType == typeof(Guid)) ||
                    ((flags & ColumnInfoFlags.Boolean) == ColumnInfoFlags.Boolean) ||
                    (dataType == typeof(short)) ||
                    (dataType == typeof(int)) ||
                    (dataType == typeof(long)) ||
                    ((flags & ColumnInfoFlags.Integer) == ColumnInfoFlags.Integer) ||
                    (dataType == typeof(float)) ||
                    (dataType == typeof(double)) ||
                    ((flags & ColumnInfoFlags.Double) == ColumnInfoFlags.Double) ||
                    (dataType == typeof(byte)) ||
                    (dataType == typeof(bool)) ||
                    ((flags & ColumnInfoFlags.DateTime) == ColumnInfoFlags.DateTime) ||
                    (dataType == typeof(object)) ||
                    ((flags & ColumnInfoFlags.File) == ColumnInfoFlags.File) ||
                    ((flags & ColumnInfoFlags.Text) == ColumnInfoFlags.Text) ||
                    (displayName.Contains("_")))
                {
                    isDataGridColumnVisible = false;
                }

                // int.MaxValue sorts every metadata column after the fixed slots 0 to 10.
                result = new DefaultColumnDisplayData(int.MaxValue, isDataGridColumnVisible, displayName);
            }
            else
            {
                // Non-metadata columns that are not in the known list get no default display data.
                result = null;
            }

            Logger.MethodEnd(methodName);

            return result;
        }
        #endregion // Column header display

        /// <summary>
        /// Returns the item's title from its metadata table, falling back to LeafName when no row's
        /// displayName is "title" or the value is empty. Example: a DBNull title value turns into
        /// an empty string, so LeafName is used. Any exception also falls back to LeafName, and a
        /// null item returns an empty string.
        /// </summary>
        public static string GetItemTitleOrLeafName(ISharePointItem item)
        {
            const string methodName = "PowerControlsStaticFunctions::GetItemTitleOrLeafName";

            Logger.MethodStart(methodName);

            string result = string.Empty;

            try
            {
                if (item != null)
                {
                    // The metadata table is expected to have "displayName" and "value" columns,
                    // and it is disposed once the scan ends.
                    using (DataTable itemMetadata = item.GetMetadataForItem(GetDisplayNameMapping()))
                    {
                        foreach (DataRow itemMetadataRow in itemMetadata.Rows)
                        {
                            string displayName = itemMetadataRow["displayName"] as string;
                            if (displayName != null &&
                                String.Compare(displayName, "title", true) == 0)
                            {
                                result = itemMetadataRow["value"].ToString();
                                break;
                            }
                        }
                        if (result.Length == 0)
                        {
                            result = item.LeafName;
                        }
                    }
                }
            }
            catch
            {
                result = item.LeafName;
            }

            Logger.MethodEnd(methodName);

            return result;
        }

        #region Links operations

        public static void LaunchProductWebsite(IWin32Window parent)
        {
            Logger.MethodStart("PowerControlsStaticFunctions.LaunchProductWebsite");

            try
            {
                // The link is a .url shortcut file installed beside the assembly. The default
                // launcher opens it in the browser, so the address lives in that file.
                new DefaultLauncherProvider().Launch(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar + "Product.url");
            }
            catch (Exception exception)
            {
                // Failures are logged with Logger.Fail and reported to the user in a message box;
                // nothing is rethrown to the menu handler.
                Logger.Fail(string.Format("Error opening product website. Exception: {0}.", exception.Message), false);

                MessageBox.Show(parent, StringExpander.ExpandTokenisedString(Resources.STR_ERROR_PRODUCTWEBSITE), StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_GENERICERROR), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Logger.MethodEnd("PowerControlsStaticFunctions.LaunchProductWebsite");
            }
        }

        /// <summary>
        /// Uses the same pattern as LaunchProductWebsite, but with a different .url shortcut beside
        /// the assembly and its own error text.
        /// </summary>
        public static void LaunchCompanyWebsite(IWin32Window parent)
        {
            Logger.MethodStart("PowerControlsStaticFunctions.LaunchCompanyWebsite");

            try
            {
                new DefaultLauncherProvider().Launch(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar + "Valnenix.url");
            }
            catch (Exception exception)
            {
                Logger.Fail(string.Format("Error opening company website. Exception: {0}.", exception.Message), false);

                MessageBox.Show(parent, StringExpander.ExpandTokenisedString(Resources.STR_ERROR_COMPANYWEBSITE), StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_GENERICERROR), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Logger.MethodEnd("PowerControlsStaticFunctions.LaunchCompanyWebsite");
            }
        }

        /// <summary>
        /// Uses the same pattern again, with a third .url shortcut beside the assembly and its own
        /// error text.
        /// </summary>
        public static void LaunchBuyOnline(IWin32Window parent)
        {
            Logger.MethodStart("PowerControlsStaticFunctions.LaunchBuyOnline");

            try
            {
                new DefaultLauncherProvider().Launch(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar + "BuyOnline.url");
            }
            catch (Exception exception)
            {
                Logger.Fail(string.Format("Error opening buy online website. Exception: {0}.", exception.Message), false);

                MessageBox.Show(parent, StringExpander.ExpandTokenisedString(Resources.STR_ERROR_BUYONLINEWEBSITE), StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_GENERICERROR), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Logger.MethodEnd("PowerControlsStaticFunctions.LaunchBuyOnline");
            }
        }

        #endregion // Links operations

        /// <summary>
        /// Writes the named attachments of an item into path. The licence check runs first, and a
        /// failure returns quietly after logging, before the null checks, so an unlicensed call
        /// with null arguments does not throw. Only Item objects are accepted; other types throw
        /// ArgumentException. An Item that is not an ISharePointItem saves nothing.
        /// </summary>
        public static void SaveAttachments(
            IPowerControlsObject item, 
            IEnumerable<string> attachments, 
            string path, 
            ILicenseProvider licenseProvider)
        {
            const string methodName = "PowerControlsStaticFunctions.SaveAttachments";

            Logger.MethodStart(methodName, new object[] { item, attachments, path });

            // No agents are passed to the licence check; the list stays null.
            List<PowerControlsAgent> associatedAgents = null;
            if (!licenseProvider.ValidateLicensing(null, 
                StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_SAVEATTACHMENT), associatedAgents, false))
            {
                Logger.MethodEnd(methodName, StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_SAVEATTACHMENT));
                return;
            }

            if (item == null)
            {
                Logger.MethodEnd(methodName);
                throw new ArgumentNullException("item");
            }

            if (attachments == null)
            {
                Logger.MethodEnd(methodName);
                throw new ArgumentNullException("attachments");
            }

            if (path == null)
            {
                Logger.MethodEnd(methodName);
                throw new ArgumentNullException("path");
            }

            if (PowerControlsObjectType.Item == item.ObjectType)
            {
                string fileNameWithPath = "";

                ISharePointItem spi = item as ISharePointItem;

                if (spi != null)
                {
                    try
                    {
                        using (new WaitCursor())
                        {
                            foreach (string fileName in attachments)
                            {
                                int? rotateIndex = null;
                                int? fileNameOverflowIndex;
                                // No rotate index is passed, so each attachment keeps its own name
                                // inside the target folder unless the file utility changes it.
                                fileNameWithPath = FileUtilities.CreateCompleteFileName(path, fileName, false, rotateIndex, out fileNameOverflowIndex);

                                bool bOverwrite = true;
                                if (File.Exists(fileNameWithPath))
                                {
                                    // Button2 makes No the default, so pressing Enter skips that
                                    // file. Yes deletes the old file before saving, No skips only
                                    // this attachment, and Cancel ends the loop while keeping
                                    // attachments already saved.
                                    DialogResult dialogResult = MessageBox.Show(string.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_OVERWRITE_FILE), fileName), StringExpander.ExpandTokenisedString(Resources.STR_FILE_EXISTS_CAPTION), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

                                    if (DialogResult.Cancel == dialogResult)
                                    {
                                        break;
                                    }
                                    else if (DialogResult.No == dialogResult)
                                    {
                                        bOverwrite = false;
                                    }
                                    else if (DialogResult.Yes == dialogResult)
                                    {
                                        File.Delete(fileNameWithPath);
                                    }
                                } // File exists

                                if (bOverwrite)
                                {
                                    // fileNameWithPath holds the current target path, so the catch
                                    // below can remove a file left partly written by this call.
                                    spi.SaveAttachment(fileName, fileNameWithPath);
                                }
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // The message is chosen by the exception's type: a missing FileStream file
                        // or an RBS I/O error both show the missing-file text, an RBS
                        // initialisation error shows its own text, and anything else shows the
                        // generic save error. One failure stops the remaining attachments.
                        if (exception is SqlLibMissingFileStreamFileException)
                        {
                            MessageBox.Show(string.Format(StringExpander.ExpandTokenisedString(Resources.STR_MISSING_FILESTREAM_FILE)),
                                StringExpander.ExpandTokenisedString(Resources.STR_CANT_SAVE_ATTACHMENT_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (exception is ERBSIOError)
                        {
                            ERBSIOError rbsioError = exception as ERBSIOError;
                            MessageBox.Show(string.Format(StringExpander.ExpandTokenisedString(Resources.STR_MISSING_FILESTREAM_FILE)), StringExpander.ExpandTokenisedString(Resources.STR_CANT_SAVE_ATTACHMENT_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Logger.Write(string.Format("An error occurred opening the file: '{0}', '{1}'", rbsioError.BlobStreamIdentifier, rbsioError.Error), TraceLevel.Error);
                        }
                        else if (exception is ERBSException)
                        {
                            ERBSException rbsException = exception as ERBSException;
                            Logger.Write(string.Format("RBS initialisation error. {0}", rbsException.RBSDiagnosticsMessage));
                            MessageBox.Show(StringExpander.ExpandTokenisedString(Resources.STR_RBS_INITIALISATIONFAILURE), StringExpander.ExpandTokenisedString(Resources.STR_CANT_SAVE_ATTACHMENT_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            MessageBox.Show(StringExpander.ExpandTokenisedString(Resources.STR_CANT_SAVE_ATTACHMENT_ERROR), StringExpander.ExpandTokenisedString(Resources.STR_CANT_SAVE_ATTACHMENT_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        Logger.Write(string.Format("Error saving attachments: {0}", exception.Message), TraceLevel.Error);

                        // Delete the file if it exists as we don't know how far through the buffer we got when the execption occurred.
                        if (FileUtilities.FileExists(fileNameWithPath))
                        {
                            FileUtilities.DeleteFile(fileNameWithPath);
                        }
                    }
                }
            }
            else
            {
                string exceptionString = string.Format("Saving attachments for an item of type '{0}' is not supported.", item.ObjectType.ToString());

                Logger.Write(exceptionString, TraceLevel.Error);

                throw new ArgumentException(exceptionString);
            }
            
            // Resets the cursor after the wait cursor above; this line is not reached when an
            // argument or type check throws.
            Cursor.Current = Cursors.Default;

            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// Copies the new report folder from the event into the LastSavedProgressReportDirectory
        /// setting in memory, without saving the settings.
        /// </summary>
        private static void prd_SaveReportPathChanged(object sender, SaveReportPathChangedEventArgs e)
        {
            Settings.Default.LastSavedProgressReportDirectory = e.SaveReportPath;
        }

        /// <summary>
        /// The copy cleanup runs first, then the export cleanup, and each catches its own errors,
        /// so a failure in one does not stop the other.
        /// </summary>
        public static void CleanUpTempFiles()
        {
            CleanUpTempCopyFiles();
            CleanUpTempExportFiles();
        }

        /// <summary>
        /// Deletes only the files directly inside the temp export folder and leaves subfolders
        /// alone. Each file that cannot be deleted, for example because it is still open in a
        /// viewer, is logged and skipped.
        /// </summary>
        private static void CleanUpTempExportFiles()
        {
            const string methodName = "PowerControlsStaticFunctions.CleanUpTempExportFiles";

            Logger.MethodStart(methodName);

            try
            {
                string sPath = appTempPathProvider.GetPcTempExportPath();
                if (Directory.Exists(sPath))
                {
                    string[] files = Directory.GetFiles(sPath);
                    foreach (string file in files)
                    {
                        try
                        {
                            File.Delete(file);
                        }
                        catch (Exception exception)
                        {
                            Logger.Write(string.Format("{0} - Couldn't delete '{1}' - {2}", methodName, file, exception.Message), TraceLevel.Error);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Write(string.Format("{0} - {1}", methodName, exception.Message), TraceLevel.Error);
            }
            finally
            {
                Logger.MethodEnd(methodName);
            }
        }

        /// <summary>
        /// Deletes every subfolder of the temp copy folder with its contents, but only when the
        /// DeleteTemporaryCopyData setting is on; files lying directly in that folder stay. A
        /// folder that cannot be deleted is logged and the loop moves on.
        /// </summary>
        private static void CleanUpTempCopyFiles()
        {
            const string methodName = "PowerControlsStaticFunctions.CleanUpTempCopyFiles";

            Logger.MethodStart(methodName);

            try
            {
                string sPath = appTempPathProvider.GetPcTempCopyPath();

                if (Settings.Default.DeleteTemporaryCopyData &&
                    Directory.Exists(sPath))
                {
                    DirectoryInfo di = new DirectoryInfo(sPath);
                    DirectoryInfo[] dirs = di.GetDirectories();

                    foreach (DirectoryInfo dir in dirs)
                    {
                        try
                        {
                            // Delete the directory and its contents
                            dir.Delete(true);
                        }
                        catch (Exception exception)
                        {
                            Logger.Write(string.Format("{0} - Failed to delete folder '{1}': {2}", methodName, dir.FullName, exception.Message), TraceLevel.Error);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Write(string.Format("{0} - {1}", methodName, exception.Message), TraceLevel.Error);
            }
            finally
            {
                Logger.MethodEnd(methodName);
            }
        }

        /// <summary>
        /// Reads the chunk size from the ChunkSizeInBytes setting, converted through its string
        /// form; for example, a setting of 50000000 yields 50,000,000 bytes.
        /// </summary>
        public static int GetChunkSizeInBytes()
        {
            const string methodName = "PowerControlsStaticFunctions.GetChunkSizeInBytes";

            Logger.MethodStart(methodName);

            int chunkBlobByteSize = 300000000;

            try
            {
                Int32.TryParse(Settings.Default.ChunkSizeInBytes.ToString(), out chunkBlobByteSize);
            }
            catch (Exception exception)
            {
                Logger.Write(string.Format("{0} - {1}", methodName, exception.Message), TraceLevel.Error);
            }
            finally
            {
                Logger.MethodEnd(methodName);
            }

            return chunkBlobByteSize;
        }

        /// <summary>
        /// Exports the item's native content to a temp export file and opens it with the shell, but
        /// only when the item has a stream. Each error type is shown in its own message box and
        /// logged, and none is rethrown. A null item throws inside the try and so ends in the
        /// general I/O message.
        /// </summary>
        public static void OpenItemFileStream(ISharePointItem spi)
        {
            const string methodName = "PowerControlsStaticFunctions.OpenItemFileStream";

            Logger.MethodStart(methodName);

            try
            {
                if (spi.HasStream)
                {
                    // Need a full path in order to launch the file
                    string sTempCopyFile = GetFullPathForOpenItem(spi.LeafName);
                    spi.ExportNativeFile(sTempCopyFile);
                    ShellExecuteFile(sTempCopyFile);
                }
            }
            catch (ERBSIOError RBSIOException)
            {
                MessageBox.Show(
                        string.Format(StringExpander.ExpandTokenisedString(Resources.STR_MISSING_FILESTREAM_FILE)),
                        StringExpander.ExpandTokenisedString(Resources.STR_OPEN_FILE_ERROR_CAPTION),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                Logger.Write(string.Format("An error occurred opening the file: '{0}', '{1}'", RBSIOException.BlobStreamIdentifier, RBSIOException.Error), TraceLevel.Error);
            }
            catch (ERBSException RBSException)
            {
                Logger.Write(string.Format("RBS initialisation error. {0}", RBSException.RBSDiagnosticsMessage));

                MessageBox.Show(
                    StringExpander.ExpandTokenisedString(Resources.STR_RBS_INITIALISATIONFAILURE),
                    StringExpander.ExpandTokenisedString(Resources.STR_OPEN_FILE_ERROR_CAPTION),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (SqlLibMissingFileStreamFileException sqlLibMissingFileStreamFileException)
            {
                MessageBox.Show(
                    string.Format(StringExpander.ExpandTokenisedString(Resources.STR_MISSING_FILESTREAM_FILE)),
                    StringExpander.ExpandTokenisedString(Resources.STR_OPEN_FILE_ERROR_CAPTION),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                Logger.Write(string.Format("An error occurred opening the file: {0}", sqlLibMissingFileStreamFileException.FileName), TraceLevel.Error);
            }
            catch (WebException exception)
            {
                string message = StringExpander.ExpandTokenisedString(Resources.STR_WEB_ERROR_UNKNOWN);
                // ProtocolError means the server answered with an HTTP error status. 401 and 403
                // get the access-denied text, and every other case keeps the unknown web error
                // text.
                if (exception.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpStatusCode statusCode = ((HttpWebResponse)exception.Response).StatusCode;
                    if (statusCode == HttpStatusCode.Forbidden || statusCode == HttpStatusCode.Unauthorized)
                    {
                        message = StringExpander.ExpandTokenisedString(Resources.STR_WEB_ERROR_ACCESS_DENIED);
                    }
                }
                MessageBox.Show(
                    message,
                    StringExpander.ExpandTokenisedString(Resources.STR_OPEN_FILE_ERROR_CAPTION),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                Logger.Write(string.Format("Web error occurred opening the file: {0}", message), TraceLevel.Error);
            }
            catch (Exception exception)
            {
                // Every other failure is reported as a local file problem and names the temp
                // export folder, so the user knows where the copy was being written.
                string pcTempExportPath = appTempPathProvider.GetPcTempExportPath();

                MessageBox.Show(
                    string.Format(StringExpander.ExpandTokenisedString(Resources.STR_OPEN_FILE_IO_ERROR), pcTempExportPath),
                    StringExpander.ExpandTokenisedString(Resources.STR_OPEN_FILE_ERROR_CAPTION),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                Logger.Write(string.Format("An error occurred opening the file: {0}", exception.Message), TraceLevel.Error);
            }

            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// Opens the single selected item's stream when AllowOpenFileStream permits it. The
        /// selection is resolved twice, once inside the check and once here, and both lookups must
        /// find exactly one object before the item is opened.
        /// </summary>
        public static void OpenFileStream(ValnenixDataGridView dataGridView)
        {
            const string methodName = "PowerControlsStaticFunctions.OpenFileStream";

            Logger.MethodStart(methodName);

            int selectedItemsCount = dataGridView.SelectedRowCount;

            if (AllowOpenFileStream(dataGridView, selectedItemsCount))
            {
                List<IPowerControlsObject> selectedItems = GetSelectedDataGridObjects(dataGridView);

                if (selectedItems != null && 1 == selectedItems.Count)
                {
                    OpenItemFileStream(selectedItems[0] as ISharePointItem);
                }
                else
                {
                    Logger.Write(methodName + " attempted to open more then one item at a time or their are no selected objects.", TraceLevel.Error);
                }
            }

            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// Chooses the error text first by exception type, then by operation: a SqlLibException
        /// reports an invalid database file for the node's data store, a SqlException a failed
        /// connection to the node's data source, LoadNodes a child-loading error (listing omitted
        /// children when they are known), and anything else a node access error. For the two SQL
        /// cases, a node that is not a PowerControlsTreeNode leaves the message null, so only the
        /// log entry is written. tn must not be null, because its text is used in every log entry.
        /// </summary>
        public static void HandleTreeViewException(
            IWin32Window owner,
            ValnenixTreeNode tn,
            TreeViewOperation op,
            Exception ex)
        {
            const string methodName = "SharePointStaticFunctions.HandleTreeViewException";
            Logger.MethodStart(methodName);

            string message = null;
            string title = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_GENERICERROR);
            if (ex is SqlLibException)
            {
                PowerControlsTreeNode ptn = tn as PowerControlsTreeNode;
                if (ptn != null)
                {
                    message = string.Format(
                        StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_INVALIDDATABASEFILE),
                        ptn.GetDataStoreDisplayName(false));
                    title = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_INVALIDDATABASEFILE);
                }
            }
            else if (ex is SqlException)
            {
                PowerControlsTreeNode ptn = tn as PowerControlsTreeNode;
                if (ptn != null)
                {
                    string sDataSource = PowerControlsStaticFunctions.CombineSharePointPath(ptn.PcObject.DisplayPath, ptn.PcObject.DisplayName);
                    message = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_SQL_CONNECTION_FAILED_FMT), sDataSource);
                    title = StringExpander.ExpandTokenisedString(Resources.STR_SQL_ERROR_CAPTION);
                }
            }
            else if (op == TreeViewOperation.LoadNodes)
            {
                if (ex is OmmittedChildNodeException)
                {
                    string sOmmittedNodesMultile = ((OmmittedChildNodeException)ex).OmmittedChildNodesOnMultipleLines;
                    message = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_LOADING_CHILDREN_ERROR_WITH_INFO),
                        tn.Text,
                        Environment.NewLine,
                        sOmmittedNodesMultile);
                }
                else
                {
                    message = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_LOADING_CHILDREN_ERROR), tn.Text);
                }
            }
            else
            {
                message = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_ERROR_ACCESSING_TREE_NODE), tn.Text);
            }

            if (message != null)
            {
                MessageBox.Show(owner, message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            Logger.Write(String.Format("{0} - Tree node '{1}' exception: {2}", methodName, tn.Text, ex.Message), TraceLevel.Error);
            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// For a single site, list or folder, the result is true when it reports any claims-based
        /// authentication user names. For a list of objects, it is true as soon as any
        /// SharePointItem in it reports names. Other object types, and an empty list, give false.
        /// </summary>
        public static bool SourceHasClaimsBasedAuthenticationSupport(object source)
        {
            if (source is IPowerControlsObject)
            {
                if (source is SharePointSite)
                {
                    return (source as SharePointSite).GetUserCBANames(null).Count > 0;
                }
                if (source is SharePointList)
                {
                    return (source as SharePointList).GetUserCBANames(null).Count > 0;
                }
                if (source is SharePointFolder)
                {
                    return (source as SharePointFolder).GetUserCBANames(null).Count > 0;
                }
            }
            else if (source is List<IPowerControlsObject>)
            {
                foreach (IPowerControlsObject item in (source as List<IPowerControlsObject>))
                {
                    SharePointItem spi = item as SharePointItem;
                    if (spi != null &&
                        spi.GetUserCBANames(null).Count > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True only for a list that holds at least one SharePointItem with claims-based user names
        /// and at least one with none. Example: items with 1 and 0 names give true, while two items
        /// that both have names give false. Single objects always give false, and entries that are
        /// not SharePointItem are ignored.
        /// </summary>
        public static bool SourceHasMixedAuthenticationSupport(object source)
        {
            if (source is IPowerControlsObject)
            {
                return false;
            }
            else if (source is List<IPowerControlsObject>)
            {
                List<IPowerControlsObject> powerControlsObjectList = source as List<IPowerControlsObject>;
                bool claimsBasedItemsFound = false;
                bool kerberosBasedItemsFound = false;
                foreach (IPowerControlsObject powerControlsObject in powerControlsObjectList)
                {
                    SharePointItem spi = powerControlsObject as SharePointItem;
                    if (spi != null)
                    {
                        if (spi.GetUserCBANames(null).Count > 0)
                        {
                            claimsBasedItemsFound = true;
                        }
                        else if (spi.GetUserCBANames(null).Count == 0)
                        {
                            kerberosBasedItemsFound = true;
                        }
                    }
                }

                return (claimsBasedItemsFound && kerberosBasedItemsFound);
            }

            return false;
        }

        /// <summary>
        /// Reads a comma-separated list of version numbers from the SupportedACTSVersion app
        /// setting and returns true at the first one the heartbeat reports as supported; "2,3"
        /// checks 2 and then 3. Convert.ToInt16 accepts surrounding spaces, so "2, 3" also works. A
        /// missing key or a non-numeric entry throws to the caller.
        /// </summary>
        public static bool IsActsVersionSupported(HeartbeatResponse heartbeatResponse)
        {
            bool supported = false;

            string[] supportedVersions = System.Configuration.ConfigurationManager.AppSettings["SupportedACTSVersion"].Split(new char[] { ',' });

            foreach (string supportedVersion in supportedVersions)
            {
                if (heartbeatResponse.SupportedVersion(Convert.ToInt16(supportedVersion)))
                {
                    supported = true;
                    break;
                }
            }
            
            return supported;
        }

        public static Version GetMinVersionMixedModeAuthenticationCopy()
        {
            // This built-in version is returned only when the
            // MinVersionMixedModeAuthenticationCopy setting cannot be parsed as a Version, in
            // which case the bad setting is logged.
            Version minVersion = new Version("14.0.5138.5001");

            try
            {
                minVersion = new Version(Settings.Default.MinVersionMixedModeAuthenticationCopy);
            }
            catch (Exception exception)
            {
                Logger.Write(string.Format("{0}() - Invalid {1} '{2}' .config property. Error: {3}.", "GetMinVersionMixedModeAuthenticationCopy",
                                                                            "MinVersionMixedModeAuthenticationCopy",
                                                                            Settings.Default.MinVersionMixedModeAuthenticationCopy,
                                                                            exception.Message),
                              TraceLevel.Error);
            }

            return minVersion;
        }

        #region Feedback support

        /// <summary>
        /// The explicit values keep each member's integer fixed even if members are reordered.
        /// </summary>
        internal enum FocusedControl
        {
            None = 0,
            SourceTree = 1,
            TargetTree = 2,
            SourceDataGrid = 3,
            TargetDataGrid = 4,
            Unknown = 5  // Keep this last
        }

        /// <summary>
        /// Builds a feedback URL from the brand's root URL, the executing assembly's file name
        /// without extension and its file version. It returns null when the brand gives no root
        /// URL, so callers must check for null before showing the link.
        /// </summary>
        public static Uri GetFeedbackLink(UserFeedbackUrlGenerator.OperationId operationId)
        {
            // Get the root URL for the link and the product name
            string urlRoot = BrandResourceWrapper.BrandSpecific.TextProvider.Texts.FeedbackUrlRoot;
            string productName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);

            // Get the file version number for the product
            string fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;

            // Create the URL
            Uri feedbackLink = null;
            if (!String.IsNullOrEmpty(urlRoot))
            {
                feedbackLink = UserFeedbackUrlGenerator.GenerateUrl(urlRoot, productName, fileVersion, operationId);
            }

            return feedbackLink;
        }

        /// <summary>
        /// Returns the brand-specific caption to show beside the link from GetFeedbackLink.
        /// </summary>
        public static string GetFeedbackLinkText()
        {
            return BrandResourceWrapper.BrandSpecific.TextProvider.Texts.FeedbackLinkText;
        }
        #endregion
    }
}
