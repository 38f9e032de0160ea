using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Logging;
using Valnenix.Data;
using Valnenix.Data.SqlLib;
using Valnenix.PowerControls.Sql.Enumerations;
using Valnenix.PowerControls.Sql.Properties;
using Valnenix.PowerControls.Types.Exceptions;
using Valnenix.PowerControls.PCSQLBrandConfig;
using Valnenix.Controls;
using Valnenix.PowerControls.Controls;
using Valnenix.IO;
using Valnenix.Utilities.Logging;

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    /// Misc static functions class
    /// </summary>
    public class SqlStaticFunctions
    {
        #region Class Members

        /// <summary>
        /// Logger instance for this class
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SqlStaticFunctions));

        #endregion

        #region Window Locations

        /// <summary>
        /// Sets the Main form or image comparison form location and size preferences.
        /// </summary>
        /// <param name="location">The location to store.</param>
        /// <param name="windowSize">The window size to store.</param>
        /// <param name="state">The window state to store.</param>
        /// <param name="formPreference">The form preference to use when setting the window information.</param>
        [LogAspect(LogAspectParameters.AddLogDebugOnExit)]
        internal static void SetWindowInformation(FormPreference formPreference, Point location, Size windowSize, FormWindowState state)
        {
            // Do not allow minimised windows
            if (state == FormWindowState.Normal && formPreference == FormPreference.MainForm)
            {
                // Position and size are stored only for a Normal window, so a maximised or
                // minimised window's bounds never replace the restored bounds.
                Settings.Default.MainFormWindowLocationX = location.X;
                Settings.Default.MainFormWindowLocationY = location.Y;
                Settings.Default.MainFormWindowWidth = windowSize.Width;
                Settings.Default.MainFormWindowHeight = windowSize.Height;
                Settings.Default.MainFormWindowState = (int) state;
            }

            // Write the location to the appropriate config file values
            if (formPreference == FormPreference.MainForm)
            {
                // The state is stored for every state, including Maximized, so a maximised window
                // reopens maximised at its last normal bounds.
                Settings.Default.MainFormWindowState = (int)state;
            }
        }

        /// <summary>
        /// Get the default project path for PowerControls
        /// </summary>
        /// <returns>The path as a string</returns>
        public static string GetDefaultPCTempPath()
        {
            // A trailing backslash is appended, so callers get a folder path that ends in a
            // separator.
            return Path.Combine(Path.GetTempPath(), StringExpander.ExpandTokenisedString(BrandResourceWrapper.BrandSpecific.TextProvider.Texts.TemporaryFilesDir) + "\\");
        }

        /// <summary>
        /// Checks the validity of a directory and provides a user interface component to notify and potentially create it if it doesnt exist
        /// </summary>
        /// <param name="tempPath">The directory to be checked</param>
        /// <param name="windowInvokingMessage">Calling windows intance</param>
        /// <returns>True if the directory is valid and accessible</returns>
        [LogAspect(LogAspectParameters.AddLogDebugOnEntryAndExit)]
        public static bool IsTempPathValid(string tempPath, IWin32Window windowInvokingMessage)
        {
            var result = true;
            switch (DirectoryUtilities.IsValidPath(tempPath, FileAccess.ReadWrite))
            {
                case ValidPathResult.InvalidPathFormat:
                    {
                        var caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_INVALIDTEMPPATH);
                        var message = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_INVALIDPATH);
                        MessageBox.Show(windowInvokingMessage, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        result = false;
                        break;
                    }
                case ValidPathResult.PathDoesNotExist:
                    {
                        try
                        {
                            // CreateTempPath asks the user first. A false result means the user
                            // declined, not that creation failed.
                            if (!CreateTempPath(tempPath, windowInvokingMessage))
                            {
                                var caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_MISSINGTEMPPATH);
                                var message = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_MISSINGTEMPPATH);
                                MessageBox.Show(windowInvokingMessage, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                result = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.ErrorFormat("Failed to create temp path {0}.  Reason: {1}", tempPath, ex.Message);

                            var caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_MISSINGTEMPPATH);
                            var message = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_CREATETEMPPATHERROR);
                            MessageBox.Show(windowInvokingMessage, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            result = false;
                        }
                    }
                    break;
                case ValidPathResult.UnauthorizedAccess:
                    {
                        var caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_ACCESSDENIED);
                        var message = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_PATHACCESSDENIED);
                        MessageBox.Show(windowInvokingMessage, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        result = false;
                    }
                    break;
            }
            // Any ValidPathResult not handled above leaves the result true.
            return result;
        }

        /// <summary>
        /// Create the temp path
        /// </summary>
        /// <param name="tempPath">The new path</param>
        /// <param name="windowInvokingMessage">Calling windows intance</param>
        /// <returns>true if created</returns>
        [LogAspect(LogAspectParameters.AddLogDebugOnEntryAndExit)]
        public static bool CreateTempPath(string tempPath, IWin32Window windowInvokingMessage)
        {
            var result = false;
            var caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_MISSINGTEMPPATH);
            var message = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_CREATETEMPPATH);
            // The directory is created only when the user answers Yes. Errors from CreateDirectory
            // are not caught here and propagate to the caller.
            if (MessageBox.Show(windowInvokingMessage, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                tempPath = DirectoryUtilities.CreateDirectory(tempPath).FullName;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Get the default directory to use when selecting powercontrols files
        /// to import, export, open or save.
        /// </summary>
        /// <returns>The string of the directory to use.</returns>
        [LogAspect(LogAspectParameters.AddLogDebugOnEntryAndExit)]
        public static string GetDefaultTempPath()
        {
            string result;
            
            // If a directory has not been set prior to this call 
            // then we should default to the PC directory under 
            // the temp folder
            try
            {
                // Get the path stored in the settings
                result = Settings.Default.TempPath;

                // If null or empty...
                if (string.IsNullOrWhiteSpace(result))
                {
                    result = GetDefaultPCTempPath();
                }

                // Make sure the directory exists.
                Directory.CreateDirectory(result);
            }
            catch
            {
                // If the stored path is unusable or cannot be created, the default is returned.
                // The default is not created on this path.
                result = GetDefaultPCTempPath();
            }

            return result;
        }

        #endregion

        #region Operations with paths

        /// <summary>
        /// combines two sql paths
        /// </summary>
        /// <param name="path1">first path element</param>
        /// <param name="path2">second path element</param>
        /// <returns>combined path with one separator</returns>
        public static string CombineSqlPath(string path1, string path2)
        {
            if (path1 == null)
            {
                throw new ArgumentNullException("path1");
            }

            if (path2 == null)
            {
                throw new ArgumentNullException("path2");
            }

            // Empty parts are returned unchanged, so no leading or trailing separator is added.
            if (path1.Length == 0)
            {
                return path2;
            }

            if (path2.Length == 0)
            {
                return path1;
            }

            // Only a trailing backslash is treated as a separator. Example: "a" and "b" give
            // "a\b", and "a\" and "b" give "a\b".
            return path1[path1.Length - 1] != '\\' ? string.Format(@"{0}{1}{2}", path1, Path.DirectorySeparatorChar, path2) : path1 + path2;
        }
        #endregion

        /// <summary>
        /// Gets the Main form or image comparison form location and size preferences.
        /// </summary>
        /// <param name="theForm">Form.</param>
        /// <param name="location">The stored location.</param>
        /// <param name="windowSize">The stored window size.</param>
        /// <param name="state">The stored window state.</param>
        /// <param name="formPreference">The form preference to use when getting the window information.</param>
        [LogAspect(LogAspectParameters.AddLogDebugOnEntryAndExit)]
        internal static void GetWindowInformation(Form theForm, FormPreference formPreference, out Point location, out Size windowSize, out FormWindowState state)
        {
            location = new Point();
            windowSize = new Size();
            state = FormWindowState.Normal;

            #region Suppressions

            //FxCop objects to catching the generic exception type, but in this case
            //if accessing the Settings object fails then we want to just put in defaults
            #endregion

            bool constrainLocation = false;
            #region Main Form Location
            try
            {
                int xPos = Settings.Default.MainFormWindowLocationX;
                int yPos = Settings.Default.MainFormWindowLocationY;

                if (formPreference == FormPreference.MainForm)
                {
                    // Normal formatting for control box here means that the windows location properties have 
                    // been loaded from the config.  If the location has never been set, then default to current screen
                    // rather than letting the form be automatically placed.
                    location.X = xPos != -1 ? Convert.ToInt32(xPos) : Screen.PrimaryScreen.WorkingArea.Left;
                    location.Y = yPos != -1 ? Convert.ToInt32(yPos) : Screen.PrimaryScreen.WorkingArea.Top;
                }
            }
            catch
            {
                // Any failure reading the settings falls back to the primary screen's top-left
                // corner.
                location = new Point(Screen.PrimaryScreen.WorkingArea.Left, Screen.PrimaryScreen.WorkingArea.Top);
            }

            // if location coordinates are not on screen, move to 0,0.
            try
            {
                // Screen.GetWorkingArea returns the screen nearest the point, so a point that lies
                // off every connected monitor falls outside that area and is moved to the primary
                // screen.
                if (location.X <= Screen.GetWorkingArea(location).Right && location.Y <= Screen.GetWorkingArea(location).Bottom 
                    && location.X >= Screen.GetWorkingArea(location).Left && location.Y >= Screen.GetWorkingArea(location).Top)
                {
                    //ok
                }
                else
                {
                    location.X = Screen.PrimaryScreen.WorkingArea.Left;
                    location.Y = Screen.PrimaryScreen.WorkingArea.Top;
                    // Only a moved window has its size clamped below. A window that stays where it
                    // was keeps its stored size, even if that is larger than the screen.
                    constrainLocation = true;
                }
            }
            catch
            {
                location.X = Screen.PrimaryScreen.WorkingArea.Left;
                location.Y = Screen.PrimaryScreen.WorkingArea.Top;
            }
            #endregion

            #region Window size
            try
            {
                if (formPreference == FormPreference.MainForm)
                {
                    windowSize.Width = Settings.Default.MainFormWindowWidth;
                    windowSize.Height = Settings.Default.MainFormWindowHeight;
                }
            }
            catch
            {
                // If the stored size cannot be read, the window fills the working area of the
                // screen at its location.
                windowSize = new Size(Screen.GetWorkingArea(location).Width, Screen.GetWorkingArea(location).Height);
            }

            try
            {
                // The clamp uses the working area of the new location, which is now the primary
                // screen's top-left corner.
                if (constrainLocation && windowSize.Width > Screen.GetWorkingArea(location).Width)
                {
                    windowSize.Width = Screen.GetWorkingArea(location).Width;
                }

                if (constrainLocation && windowSize.Height > Screen.GetWorkingArea(location).Height)
                {
                    windowSize.Height = Screen.GetWorkingArea(location).Height;
                }
            }
            catch
            {
                windowSize = new Size(Screen.GetWorkingArea(location).Width, Screen.GetWorkingArea(location).Height);
            }
            #endregion

            #region Window State
            try
            {
                if (formPreference == FormPreference.MainForm)
                {
                    // The stored int is cast straight back to FormWindowState.
                    // SetWindowInformation writes it as (int)state.
                    state = (FormWindowState)Settings.Default.MainFormWindowState;
                }
            }
            catch
            {
                state = FormWindowState.Normal;
            }

            // A minimised window is restored as Normal, so the form never opens hidden in the
            // taskbar.
            if (state == FormWindowState.Minimized)
            {
                state = FormWindowState.Normal;
            }
            #endregion
        }

        /// <summary>
        /// Treeview node exception handler for ValnenixTreeNodes.
        /// </summary>
        /// <param name="owner">Owning window if any</param>
        /// <param name="tn">The node that caused the error.</param>
        /// <param name="op">The operation that failed.</param>
        /// <param name="ex">The exception thrown.</param>
        [LogAspect(LogAspectParameters.AddLogDebugOnEntryAndExit)]
        public static void HandleTreeViewException(IWin32Window owner, ValnenixTreeNode tn, TreeViewOperation op, Exception ex)
        {
            _logger.ErrorFormat("HandleTreeViewException - Tree node '{0}' exception: {1}", tn.Text, ex.Message);

            var errorMessage = (string)null;
            var errorCaption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_GENERICERROR);
            // The exception type is checked before the operation, so a SqlLibException or
            // SqlException never gets a loading-children message, even during LoadingChildren.
            if (ex is SqlLibException)
            {
                // For a SqlLibException on any other kind of node, errorMessage stays null and no
                // message box is shown. The error is still logged above.
                if (tn is PowerControlsTreeNode)
                {
                    errorMessage = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_INVALIDDATABASEFILE_PCSQL), (tn as PowerControlsTreeNode).GetDataStoreDisplayName(false));
                    errorCaption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_INVALIDDATABASEFILE);
                }
            }
            else if (ex is SqlException)
            {
                //Simple unable to connect message
                if (tn is PowerControlsTreeNode pcTreeNode)
                {
                    var pathInError = CombineSqlPath(pcTreeNode.PcObject.DisplayPath,pcTreeNode.PcObject.DisplayName);
                    errorMessage = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_SQL_CONNECTION_FAILED_FMT), pathInError );
                    errorCaption = StringExpander.ExpandTokenisedString(Resources.STR_SQL_ERROR_CAPTION);
                }
            }
            else if (op == TreeViewOperation.LoadingChildren)
            {
                if (ex is OmmittedChildNodeException)
                {
                    //Unable to display one or more nodes since they failed to get created. A sql connection may be lost or the user is lacking permissions
                    if (ex.InnerException is SqlException sqlEx && sqlEx.Class == 14)
                    {
                        errorMessage = StringExpander.ExpandTokenisedString(Resources.STR_LOADING_CHILDREN_ERROR_ACCESS_DENIED);
                    }
                    else
                    {
                        var ommittedNodes = (ex as OmmittedChildNodeException).OmmittedChildNodesOnMultipleLines;
                        errorMessage = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_LOADING_CHILDREN_ERROR_WITH_INFO), tn.Text, Environment.NewLine, ommittedNodes);
                    }
                }
                else
                {
                    errorMessage = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_LOADING_CHILDREN_ERROR), tn.Text);
                }
            }
            else
            {
                //Unknown operation
                errorMessage = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_ERROR_ACCESSING_TREE_NODE), tn.Text);
            }
            
            // A null message means this exception was deliberately left silent.
            if(errorMessage != null)
            {
                MessageBox.Show(owner, errorMessage, errorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region DataGrid counters functions

        /// <summary>
        /// Uses the status strip to inform the user about how many rows are in the grid.
        /// This function also informs the user if the limitation bar is visible and therefore all rows are not displayed
        /// </summary>
        /// <param name="gridComponents"></param>
        public static void UpdateDataGridStatusText(StatusStripGridComponents gridComponents)
        {
            // The selected count is shown first and the total second, in that order, in the format
            // string.
            SetStatusText(gridComponents.StatusLabel, gridComponents.TotalRows, gridComponents.SelectedRowCount);
            SetLimitStatus(gridComponents.NotAllDataLoaded, gridComponents.LimitImage, gridComponents.LimitLabel);
        }

        private static void SetStatusText(ToolStripStatusLabel statusLabel, int totalRows, int selectedRowCount)
        {
            // The label is hidden when the total is zero or less, so an empty grid shows no count.
            var statusText = totalRows > 0
                ? string.Format(StringExpander.ExpandTokenisedString(Resources.STR_DATAGRID_NUMBER_OF_ITEMS), selectedRowCount, totalRows)
                : string.Empty; //Don't show text when no rows.;

            statusLabel.Visible = !string.IsNullOrWhiteSpace(statusText);
            statusLabel.Text = statusText;
        }

        private static void SetLimitStatus(bool notAllDataLoaded, ToolStripStatusLabel limitImage, ToolStripStatusLabel limitLabel)
        {
            // The image and the label are always shown or hidden together.
            limitImage.Visible = limitLabel.Visible = notAllDataLoaded;
            limitLabel.Text = notAllDataLoaded
                    ? StringExpander.ExpandTokenisedString(Resources.STR_DATAGRID_LIMITATION_INFO)
                    : string.Empty;
        }

        /// <summary>
        /// Format the string containing the unsupported columns. 
        /// The display will limit the number specified. 
        /// An indication that there are more ignored columns will be displayed.
        /// </summary>
        /// <param name="unsupportedCols">Unsupported columns found</param>
        /// <param name="truncateLength">The number of columns to display before truncation 
        /// (-1 will show all the columns, 0 will show no columns)</param>
        /// <returns>Formatted string</returns>
        public static string FormatUnsupportedColumnList(IEnumerable<string> unsupportedCols, int truncateLength)
        {
            return FormatListWithSuffix(unsupportedCols, truncateLength, StringExpander.ExpandTokenisedString(Resources.STR_AND_OTHER_COLUMNS_SUFFIX));
        }

        /// <summary>
        /// Format the string containing the unsupported table tokens. 
        /// The display will limit the number specified. 
        /// An indication that there are more ignored tables will be displayed.
        /// </summary>
        /// <param name="unsupportedCols">Unsupported tables found</param>
        /// <param name="truncateLength">The number of tables to display before truncation 
        /// (-1 will show all the tables, 0 will show no tables)</param>
        /// <returns>Formatted string</returns>
        public static string FormatTablesList(IEnumerable<string> unsupportedCols, int truncateLength)
        {
            return FormatListWithSuffix(unsupportedCols, truncateLength, StringExpander.ExpandTokenisedString(Resources.STR_AND_OTHER_TABLES_SUFFIX));
        }

        private static string FormatListWithSuffix(IEnumerable<string> unsupportedCols, int truncateLength, string suffix)
        {
            string result;
            // A truncateLength of -1 shows every item. Example: 5 items with a truncateLength of 3
            // gives "a, b, c" plus the suffix. A truncateLength of 0 gives an empty string with no
            // suffix. A list no longer than the limit is joined in full, with no suffix.
            if (unsupportedCols.Count() > truncateLength && truncateLength != -1) // other tables
            {
                result = string.Join(@", ", unsupportedCols.Take(truncateLength));
                // No suffix is added when nothing is listed, so a truncateLength of 0 never
                // produces a bare suffix.
                if (truncateLength > 0)
                {
                    result += suffix;
                }
            }
            else
            {
                result = string.Join(@", ", unsupportedCols);
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Opens the browser to open the developers home page.
        /// </summary>
        /// <param name="parent">The parent form</param>
        [LogAspect(LogAspectParameters.AddLogDebugOnEntryAndExit)]
        public static void LaunchBuyOnline(IWin32Window parent)
        {
            try
            {
                // This opens the BuyOnline.url file that sits next to this assembly, through the
                // shell's default handler for .url files.
                Process.Start(string.Format("{0}{1}{2}", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Path.DirectorySeparatorChar, "BuyOnline.url"));
            }
            catch
            {
                MessageBox.Show(parent, StringExpander.ExpandTokenisedString(Resources.STR_ERROR_BUYONLINEWEBSITE), StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_GENERICERROR), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shows an error message window indicating that the database is unsupported.
        /// </summary>
        /// <param name="version">Database version.</param>
        [LogAspect(LogAspectParameters.AddLogDebugOnEntryAndExit)]
        public static void ShowUnsupportedDatabase(DatabaseVersion version)
        {
            var caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_UNSUPPORTEDDATABASEVERSION);
            var message = string.Empty;

            // Unknown gets the generic prompt. Every other value gets its display name, which is
            // "unknown" for versions the switch does not list.
            if (version == DatabaseVersion.Unknown)
            {
                message = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_UNSUPPORTEDDATABASEVERSION);
            }
            else
            {
                message = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_UNSUPPORTED_SQL_SOURCE_VERSION), GetSqlDisplayVersionFromDatabaseVersionEnum(version));                
            }
            // This message box has no owner window, so it is not tied to any form.
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Converts the database version enumeration to a string.
        /// </summary>
        /// <param name="version">Database version.</param>
        /// <returns>The database version as a string.</returns>
        public static string GetSqlDisplayVersionFromDatabaseVersionEnum(DatabaseVersion version)
        {
            string databaseVersionType;
            switch (version)
            {
                case DatabaseVersion.SqlServer2005:
                    databaseVersionType = "2005";
                    break;
                case DatabaseVersion.SqlServer2008:
                    databaseVersionType = "2008";
                    break;
                case DatabaseVersion.SqlServer2008R2:
                    databaseVersionType = "2008R2";
                    break;
                case DatabaseVersion.SqlServer2012:
                    databaseVersionType = "2012";
                    break;
                case DatabaseVersion.SqlServer2014:
                    databaseVersionType = "2014";
                    break;
                case DatabaseVersion.SqlServer2016:
                    databaseVersionType = "2016";
                    break;
                case DatabaseVersion.SqlServer2017:
                    databaseVersionType = "2017";
                    break;
                case DatabaseVersion.SqlServer2019:
                    databaseVersionType = "2019";
                    break;
                case DatabaseVersion.SqlServer2022:
                    databaseVersionType = "2022";
                    break;
                default:
                    databaseVersionType = "unknown";
                    break;
            }

            return databaseVersionType;
        }

        #region Feedback link

        /// <summary>
        /// Gets the feedback link as a string. Returns null if there is no feedback link in place.
        /// </summary>
        /// <returns>The generated feedback URI.</returns>
        public static Uri GetFeedbackLink(UserFeedbackUrlGenerator.OperationId operationId)
        {
            var brandUrl = BrandResourceWrapper.BrandSpecific.TextProvider.Texts.FeedbackUrlRoot;
            string productDescription = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
            // The file version of the executing assembly is used as the product tag. The assembly
            // file name without its extension is used as the product description.
            string productTag = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;

            Uri feedbackLink = null;
            // A brand with no feedback root gets a null link, so callers must handle null.
            if (!string.IsNullOrEmpty(brandUrl))
            {
                feedbackLink = UserFeedbackUrlGenerator.GenerateUrl(brandUrl, productDescription, productTag, operationId);
            }

            return feedbackLink;
        }

        /// <summary>
        /// Gets the feedback link text to display with the link.
        /// </summary>
        /// <returns>The feedback link text.</returns>
        public static string GetFeedbackLinkText()
        {
            return BrandResourceWrapper.BrandSpecific.TextProvider.Texts.FeedbackLinkText;
        }

        #endregion
    }
}
