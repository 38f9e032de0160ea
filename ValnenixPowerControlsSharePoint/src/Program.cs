/*
 * Starts the Windows Forms application as a single instance, shows errors in message boxes and
 * cleans up on exit. Main first sets up token expansion for strings. It then asks
 * getNumberOfAlreadyRunningInstances, which uses GetProcessKey, for matching copies of the
 * program. If there are any, it brings the other copy's window forward and quits. Otherwise it
 * parses any command-line arguments and passes the results to SharePointMainForm, which runs the
 * message loop. Every exit path then disposes the process manager and closes the Logger.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.SharePoint.RBS.Framework.RBSCommon;
using Valnenix.PowerControls.SharePoint.RBS.Framework.RBSPluginSystem;
using Valnenix.PowerControls.SharePoint.Properties;
using System.Diagnostics;
using Valnenix.Data.SharePoint;
using Valnenix.Config.ConfigLoader.Types;
using System.Runtime.InteropServices;
using Valnenix.Branding.PCSPBrandConfig;
using PCSPBrandConfig = Valnenix.Branding.PCSPBrandConfig;
using Valnenix.Diagnostics;

namespace Valnenix.PowerControls.SharePoint
{
    static class Program
    {
        /// <summary>
        /// Win32 show command that restores a minimised or maximised window to its normal size and
        /// position; it is passed to ShowWindowAsync below.
        /// </summary>
        private const int SW_RESTORE = 9;

        [DllImport("User32.dll")]
        public static extern int ShowWindowAsync(IntPtr hWnd, int swCommand);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // Runs first so that every message box below can expand its tokenised resource
                // strings, including the ones shown after a failure.
                StringExpander.Init(PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TokenProvider);

                IntPtr previousInstanceMainWindowHandle;

                int numberOfAlreadyRunningInstances = getNumberOfAlreadyRunningInstances(out previousInstanceMainWindowHandle);
                // Any matching copy makes this one exit. The other window is raised only when
                // there is exactly one copy; with two or more, none is raised.
                if (numberOfAlreadyRunningInstances > 0)
                {
                    if (1 == numberOfAlreadyRunningInstances)
                    {
                        try
                        {
                            ShowWindowAsync(previousInstanceMainWindowHandle, SW_RESTORE);
                            SetForegroundWindow(previousInstanceMainWindowHandle);
                        }
                        catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
                        {
                            // No user32 under Mono: the other copy's window can't be raised.
                        }
                    }
                    // The finally block still runs on this early return, so the process manager is
                    // disposed and the Logger is closed here too.
                    return;
                }

                // Sets the working directory to the executable's folder, so relative paths resolve
                // there and not in the folder the program was launched from.
                Environment.CurrentDirectory = Path.GetDirectoryName(Application.ExecutablePath);
                // Both calls must come before any window is created, since
                // SetCompatibleTextRenderingDefault throws once a window exists.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // Strip any existing command line args
                RBSCommonSupport.ClearCommandLineOptions();

                // These defaults are what the form receives with no arguments, and also when
                // parsing throws before the parser's results are read.
                List<string> sourceFiles = null;
                string tmp = String.Empty;
                bool autoOpenSource = false;
                bool showGui = true;
                if (args != null && args.Length > 0)
                {
                    try
                    {
                        // Check for valid command line arguments 
                        CommandLineParser parser = new CommandLineParser();
                        parser.ProcessCommandLineArguments(args);
                        sourceFiles = parser.SourceFiles;
                        tmp = parser.TempPath;
                        autoOpenSource = parser.AutoOpenSource;


                    }
                    catch (InvalidCommandArgumentException e)
                    {
                        // Invalid arguments give a warning and do not stop the program: startup
                        // goes on with the defaults, and showGui then becomes false.
                        Logger.Fail(e.Message, true);
                        MessageBox.Show(e.Message, StringExpander.ExpandTokenisedString(global::Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CMD_LINE_HELP_INVALID_ARGUMENT_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    catch (Exception ex)
                    {
                        Logger.Fail(ex.Message, true);
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(StringExpander.ExpandTokenisedString(global::Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CRITICAL_ERROR), ex.ToString());
                        MessageBox.Show(sb.ToString(), StringExpander.ExpandTokenisedString(PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TextProvider.Texts.IDS_BRAND_APPLICATION_NAME), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                }

                // Despite its name, this flag is true when the program was started without any
                // arguments.
                bool processingCommandLineArguments = (null == args || 0 == args.Length);
                bool processedAnyValidSourceFiles = (null != sourceFiles && sourceFiles.Count > 0);
                // Example: with no arguments, showGui is true; with arguments that give two source
                // files, it is true; with arguments that give no source files or fail to parse, it
                // is false. The form is created in every case.
                showGui = processingCommandLineArguments || processedAnyValidSourceFiles;

                try
                {
                    // Blocks until the main form closes.
                    Application.Run(new SharePointMainForm(sourceFiles, tmp, autoOpenSource, showGui));
                }
                catch (Exception ex)
                {
                    Logger.Fail(ex.Message, true);
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(StringExpander.ExpandTokenisedString(global::Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CRITICAL_ERROR), ex.ToString());
                    MessageBox.Show(sb.ToString(), StringExpander.ExpandTokenisedString(PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TextProvider.Texts.IDS_BRAND_APPLICATION_NAME), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
            finally
            {
                SharePointProcessManager.DisposeTheInstance();
                Logger.Close();
            }
        }

        /// <summary>
        /// Returns how many other processes have the same name and the same key as this one. The
        /// out handle comes from the first match only, and stays IntPtr.Zero when there is no
        /// match.
        /// </summary>
        private static int getNumberOfAlreadyRunningInstances(out IntPtr previousInstanceMainWindowHandle)
        {
            int numberOfAlreadyRunningInstances = 0;
            Process previousInstanceProcess = null;
            previousInstanceMainWindowHandle = IntPtr.Zero;

            Process currentProcess = Process.GetCurrentProcess();
            string currentProcessKey = GetProcessKey(currentProcess);

            foreach (Process p in Valnenix.General.RunningCopies.GetProcessesByName(currentProcess.ProcessName))
            {
                string pKey = GetProcessKey(p);

                // The current process is left out by comparing Ids. A null key never matches, so
                // processes that can't be inspected are not counted, and neither is any process
                // when this process's own key is null.
                if (currentProcess.Id != p.Id &&
                    pKey != null && pKey == currentProcessKey)
                {
                    if (null == previousInstanceProcess)
                    {
                        previousInstanceProcess = p;
                        previousInstanceMainWindowHandle = previousInstanceProcess.MainWindowHandle;
                    }
                    // Counts every match, not just the first. For example, two other copies return
                    // 2, and Main then exits without raising a window.
                    ++numberOfAlreadyRunningInstances;
                }
            }

            return numberOfAlreadyRunningInstances;
        }

        /// <summary>
        /// Company and product name of a process's main module, or null for a process that can't
        /// be inspected (another user's, or one that has ended), which is then not counted. Under
        /// Mono the main module is the runtime, so copies match by process name, which Mono takes
        /// from the program's assembly.
        /// </summary>
        private static string GetProcessKey(Process process)
        {
            try
            {
                FileVersionInfo versionInfo = process.MainModule.FileVersionInfo;
                // The key joins the two strings with no separator, so two processes match only
                // when the concatenated text is the same.
                return versionInfo.CompanyName + versionInfo.ProductName;
            }
            catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is InvalidOperationException || ex is NotSupportedException)
            {
                return null;
            }
        }
    }
}
