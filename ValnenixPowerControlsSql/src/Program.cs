/*
 * Starts the SQL tool as a Windows Forms app. It sets up token expansion, then stops if another
 * copy of the same product is already running, bringing that copy forward when exactly one is
 * found. Otherwise it registers dependencies, reads any command-line arguments and runs the main
 * form with services resolved from the container. An exception escaping the form is logged and
 * shown in a message box. The finally block disposes the process manager instance and closes the
 * logger on every exit, including the early return for a duplicate copy.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using Valnenix.PowerControls.Sql;
using Valnenix.PowerControls.Sql.ProcessManager;
using System.Collections.Generic;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.Logging;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.PowerControls.PCSQLBrandConfig;
using Valnenix.PowerControls.Sql.Properties;
using Valnenix.PowerControls.Types;
using Valnenix.Controls;
using Valnenix.Help.HelpProvider;

namespace Valnenix.PowerControls.Sql
{
    static class Program
    {
        /// <summary>
        /// Win32 show command that restores a minimized or maximized window to its normal size and
        /// position.
        /// </summary>
        private const int SW_RESTORE = 9;

        /// <summary>
        /// Posts the show command to the window's thread without waiting for that thread to process
        /// it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern int ShowWindowAsync(IntPtr hWnd, int swCommand);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                //this MUST be executed before any other class, or even Container registration (DependencyRegistration.RegisterInContainer)
                StringExpander.Init(BrandResourceWrapper.BrandSpecific.TokenProvider);

                //Prevent multiple instance in early phase of the program
                IntPtr previousInstanceMainWindowHandle;
                // The count leaves out this process, and the handle belongs to the first matching
                // other process, or is IntPtr.Zero when none matches.
                int numberOfRunningInstances = GetNumberOfAlreadyRunningInstances(out previousInstanceMainWindowHandle);
                if (numberOfRunningInstances > 0)
                {
                    // Only a single other copy is brought forward; with two or more, no window is
                    // touched and this copy simply exits.
                    if (numberOfRunningInstances == 1)
                    {
                        try
                        {
                            ShowWindowAsync(previousInstanceMainWindowHandle, SW_RESTORE);
                            SetForegroundWindow(previousInstanceMainWindowHandle);
                        }
                        catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
                        {
                            // No user32 (Mono on Linux): the other copy is left as it is.
                        }
                    }
                    // The return still passes through the finally block, so cleanup also runs for
                    // a copy that never opened a window.
                    return;
                }

                // The Resolve calls that build the main form depend on this registration.
                DependencyRegistration.RegisterInContainer(Container.Instance);

                // Relative paths then resolve against the executable's folder rather than the
                // folder the program was launched from.
                Environment.CurrentDirectory = Path.GetDirectoryName(Application.ExecutablePath);

                // Both rendering settings must be made before any window is created, including the
                // syntax warning form that argument parsing may show.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // These defaults reach the main form when there are no arguments or when parsing
                // fails.
                List<string> sourceFiles = null;
                string sourceFolder = string.Empty;
                string tempFilePath = string.Empty;
                bool autoOpenSource = false;

                if (args != null && args.Length > 0)
                {
                    SqlCmdLineArgumentParser parser = new SqlCmdLineArgumentParser();
                    try
                    {
                        // The values are copied only after parsing returns, so a parse exception
                        // leaves every default unchanged.
                        parser.ParseArgumentsToValues(args);
                        autoOpenSource = parser.AutoOpenSource;
                        sourceFiles = parser.SourceFiles;
                        sourceFolder = parser.SourceFolder;
                        tempFilePath = parser.TempFilePath;
                    }
                    catch (SqlCmdLineArgumentException argEx)
                    {
                        // The warning is modal and startup continues after it closes, with the
                        // main form opening on default values.
                        DisplaySyntaxWarningMessage(argEx.InvalidArgumentsDetails);
                    }
                }

                try
                {
                    // Application.Run blocks until the main form closes.
                    Application.Run(new SqlMainForm(sourceFiles, sourceFolder, tempFilePath, autoOpenSource, Container.Instance.Resolve<ITreeControlsFactory>(), 
                                                    Container.Instance.Resolve<ICellFormatProvider>(), Container.Instance.Resolve<ILicensingService>(), 
                                                    Container.Instance.Resolve<IHelpProvider>(), LogManager.GetLogger(typeof(SqlMainForm))));

                    return;
                }
                catch (Exception ex)
                {
                    // Only exceptions escaping the message loop are caught here; earlier failures
                    // go straight to the finally block.
                    LogManager.GetLogger(typeof(Program)).Error(ex.Message, ex);

                    System.Text.StringBuilder msg = new System.Text.StringBuilder();
                    // The expanded resource text is the format, with the full exception text as
                    // its first placeholder.
                    msg.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_CRITICAL_ERROR), ex.ToString());
                    MessageBox.Show(msg.ToString(), BrandResourceWrapper.BrandSpecific.TextProvider.Texts.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return;
                }

            }
            finally
            {
                //Clean subprocesses (if any)
                SqlProcessManager.DisposeTheInstance();
                Valnenix.Diagnostics.Logger.Close();
            }
        }

        /// <summary>
        /// Finds other processes with this process's name and counts those whose company name plus
        /// product name matches this one's. For example, with three processes of the same name
        /// (this one, one copy of this product, and one from a different product) the result is 1.
        /// </summary>
        private static int GetNumberOfAlreadyRunningInstances(out IntPtr previousInstanceMainWindowHandle)
        {
            int count = 0;

            Process currentProcess = Process.GetCurrentProcess();
            string currentProductName = currentProcess.MainModule.FileVersionInfo.CompanyName + currentProcess.MainModule.FileVersionInfo.ProductName;

            Process[] processes = Valnenix.General.RunningCopies.GetProcessesByName(currentProcess.ProcessName);
            Process aProcess = null;
            previousInstanceMainWindowHandle = IntPtr.Zero;

            foreach (Process process in processes)
            {
                string processProductName = process.MainModule.FileVersionInfo.CompanyName + process.MainModule.FileVersionInfo.ProductName;
                // Comparing Ids keeps this process out of its own count.
                if (currentProcess.Id != process.Id && processProductName == currentProductName)
                {
                    // Only the first match supplies the window handle, although every match is
                    // counted.
                    if (aProcess == null)
                    {
                        aProcess = process;
                        previousInstanceMainWindowHandle = process.MainWindowHandle;
                    }

                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Shows the syntax form only when the parser supplied details; otherwise the failure is
        /// only logged.
        /// </summary>
        private static void DisplaySyntaxWarningMessage(List<SqlCmdArgumentExceptionInfo> invalidArguments)
        {
            if (invalidArguments != null && invalidArguments.Count > 0)
            {
                using (var frm = new CommandLineSyntaxForm(invalidArguments))
                {
                    frm.ShowDialog();
                }
            }
            else
                LogManager.GetLogger(typeof(Program)).Error(Resources.STR_CMD_LINE_UNKNOWN_ARGUMENT_ERROR_LOG_MESSAGE, null);
        }
    }
}
