/*
 * Abstract WinForms user control that checks the source files chosen by a derived view,
 * preprocesses them and builds a connection string builder from the result. ValidateView runs the
 * derived PreValidate, then PreprocessFileSet. PreprocessFileSet reruns the preprocessor while it
 * reports a private-key error and the user enters a key file and password in a dialog. The
 * preprocessor result and the key data stay in fields, and PrepareConnectionStringBuilder later
 * reads them. Derived classes supply the source files, item count, description and post-validation
 * state, and the last-used directory is kept in application settings.
 */
namespace Valnenix.PowerControls.Sql.DataWizard
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.IO;

    using Valnenix.Config.ConfigLoader.Types;
    using Valnenix.Controls;
    using Valnenix.Logging;
    using Valnenix.PowerControls.Sql.Enumerations;
    using Valnenix.PowerControls.Sql.ProcessManager;
    using Valnenix.PowerControls.Sql.Properties;

    
    /// <summary>
    /// Defines abstract/base implementation of source file selection.
    /// </summary>
    public abstract class OpenSourceBaseView : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Logger
        /// </summary>
        private readonly ILog logger;

        /// <summary>
        /// Result of the latest preprocess run. It is replaced on each pass of the loop in
        /// PreprocessFileSet and read by PrepareConnectionStringBuilder.
        /// </summary>
        private SourceFilesPreprocessorResult preprocessorResult;
        /// <summary>
        /// Key file path and password entered through SqlPrivateKeyForm. They persist across
        /// validations until the user cancels the dialog or a preprocess run ends invalid.
        /// </summary>
        string keyFilePath;
        string keyPassword;

        protected OpenSourceBaseView()
        {
            InitializeComponent();

            this.logger = LogManager.GetLogger(typeof(OpenSourceBaseView));
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            // OpenSourceBaseView
            this.Name = "OpenSourceBaseView";
            this.Size = new System.Drawing.Size(123, 121);
            this.ResumeLayout(false);
        }

        public event EventHandler ItemsChanged;

        protected void RaiseItemsChanged()
        {
            // Copying the delegate to a local before the null check means a handler removed
            // between the check and the call cannot leave a null to invoke.
            EventHandler itemsChanged = ItemsChanged;
            if (itemsChanged != null)
                itemsChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets the last file/folder directory.
        /// </summary>
        protected string GetLastSourceDirectory()
        {
            string lastSourceFileDirectory = Settings.Default.LastSourceFileDirectory;

            // Falls back to the user's Personal folder when no directory was stored or the stored
            // one no longer exists.
            if (string.IsNullOrEmpty(lastSourceFileDirectory) ||
                !Directory.Exists(lastSourceFileDirectory))
                lastSourceFileDirectory =
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            return lastSourceFileDirectory;
        }

        /// <summary>
        /// Saves the last file/folder directory.
        /// </summary>
        /// <param name="dir">The last file/folder directory.</param>
        protected void SaveLastSourceDirectory(string dir)
        {
            // Directories that don't exist are ignored, so the setting only ever holds a path that
            // existed when it was saved.
            if (Directory.Exists(dir))
            {
                Settings.Default.LastSourceFileDirectory = dir;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Performs validity checking of file/folder source data.
        /// </summary>
        /// <returns>[true] if source data valid; [false] otherwise</returns>
        public virtual bool ValidateView()
        {
            // Preprocessing runs only when the derived PreValidate passes. SetStateAfterValidation
            // gets the final outcome in either case.
            bool returnValue = PreValidate();
            if (returnValue)
                returnValue = PreprocessFileSet();

            SetStateAfterValidation(returnValue);
            return returnValue;
        }

        /// <summary>
        /// Determines whether the preprocessor needs to perform operations again
        /// </summary>
        /// <param name="resultCaption">Caption of the preprocessor results</param>
        /// <returns>[true] if repeat needed; [false] otherwise</returns>
        private bool IsPreprocessRepeatNeeded(string resultCaption)
        {
            // Only the "PrivKeyError" caption can cause a retry. Any other caption returns false,
            // which ends the loop in PreprocessFileSet.
            if (resultCaption == "PrivKeyError")
            {
                using (SqlPrivateKeyForm f = new SqlPrivateKeyForm())
                {
                    // A non-null path means a key was already tried and rejected, so the form is
                    // prefilled with it and an error box is shown first.
                    if (keyFilePath != null)
                    {
                        f.SetKeyData(keyFilePath, keyPassword);
                        System.Windows.Forms.MessageBox.Show(this, "Provided wrong file or password", "Key file error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }

                    f.ShowDialog();
                    // OK stores the new key data and returns true, so the preprocessor runs again.
                    // Cancel clears the key data. Any other result keeps the old values and stops
                    // the loop.
                    if (f.DialogResult == System.Windows.Forms.DialogResult.OK)
                    {
                        keyFilePath = f.keyFilePath;
                        keyPassword = f.keyPassword;
                        return true;
                    }
                    else if (f.DialogResult == System.Windows.Forms.DialogResult.Cancel)
                    {
                        keyFilePath = null;
                        keyPassword = null;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Preprocesses the fileset.
        /// </summary>
        /// <returns>[true] if there were not errors during preprocess;[false] otherwise</returns>
        private bool PreprocessFileSet()
        {
            const string logScope = "OpenSourceBaseView::PreprocessFileSet";
            bool returnValue = true;

            do
            {
                // The preprocessor gets a copy of the password, or null when none is set, rather
                // than the stored field itself.
                string copyOfKeyPassword = null;
                if (!String.IsNullOrEmpty(keyPassword))
                    copyOfKeyPassword = String.Copy(keyPassword);

                SourceFilesPreprocessor srcPreprocessor = new SourceFilesPreprocessor(SourceFiles, keyFilePath, copyOfKeyPassword);
                // Example: the first pass has no key and fails with PrivKeyError; the user picks a
                // key and presses OK, and the loop reruns with that key. Pressing Cancel instead
                // leaves that failure as the final result.
                preprocessorResult = srcPreprocessor.Preprocess();
            }
            while (IsPreprocessRepeatNeeded(preprocessorResult.Caption));

            // On an invalid result the key data is discarded. A PrivKeyError message is not shown
            // again, because the key dialog has already dealt with it.
            if (preprocessorResult.ValidationResult != PreprocessorValidationResult.Valid)
            {
                returnValue = false;
                keyFilePath = null;
                keyPassword = null;
                if (preprocessorResult.Caption != "PrivKeyError")
                    System.Windows.Forms.MessageBox.Show(this, preprocessorResult.Message, preprocessorResult.Caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
            else
            {
                bool isMdfNdfLdfSet =
                    preprocessorResult.FileSetType == FileSetType.MdfNdfLdf;
                bool hasLogs = preprocessorResult.HasLogsForMdfNdfLdf;

                // An MDF/NDF/LDF set with no log files is still accepted, but log playback is
                // turned off below.
                if (isMdfNdfLdfSet && !hasLogs)
                {
                    logger.Verbose(logScope + " failed to find any log files", null, null);

                    if (Settings.Default.ShowWarningNoLogsSpecified)
                    {
                        string captionExpanded = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_MISSINGLOGFILES);
                        string messgeExpanded = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_MISSINGLOGFILES);

                        DoNotShowAgainMessageBox dialog = new DoNotShowAgainMessageBox();
                        System.Windows.Forms.DialogResult result = dialog.Show(this,
                                                       messgeExpanded,
                                                       captionExpanded,
                                                       System.Windows.Forms.MessageBoxIcon.Warning,
                                                       System.Windows.Forms.MessageBoxDefaultButton.Button2);
                        // Any answer other than OK aborts validation with false, leaving PlayLogs
                        // unchanged and the setting unsaved.
                        if (result != System.Windows.Forms.DialogResult.OK)
                            return false;

                        // user dehecked the checkbox, i.e. he wants to see the notification; Settings checkbox is 'Do not show'
                        Settings.Default.ShowWarningNoLogsSpecified = !dialog.CheckedState;
                        Settings.Default.Save();
                    }

                    preprocessorResult.PlayLogs = false;
                    logger.Verbose(logScope + " continuing w/o log files.", null, null);
                }
            }

            return returnValue;
        }

        public virtual DbConnectionStringBuilder PrepareConnectionStringBuilder(string tempPath)
        {
            ConnectionStringBuilderFactory factory = new ConnectionStringBuilderFactory();
            // Combines the stored preprocessor result and key data from the last validation with
            // the current source files and the given temporary path.
            return factory.CreateConnectionStringBuilder(preprocessorResult, SourceFiles, tempPath, keyFilePath, keyPassword);
        }

        /// <summary>
        /// Files handed to the preprocessor; they are read again on every pass of the retry loop.
        /// </summary>
        protected abstract IEnumerable<string> SourceFiles { get; }

        public abstract int ItemsCount { get; }

        public abstract string ViewDescription { get; }

        public abstract void AddItems(IEnumerable<string> items);

        /// <summary>
        /// Runs before preprocessing; returning false skips the preprocessor entirely.
        /// </summary>
        protected abstract bool PreValidate();

        protected abstract void SetStateAfterValidation(bool isValid);
    }
}
