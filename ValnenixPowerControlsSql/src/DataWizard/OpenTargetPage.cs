/*
 * Collects SQL Server connection details on a data-wizard page (server name, authentication mode,
 * credentials, and either a whole server or a single database), checks them locally, and then
 * proves them by connecting on a background task before the wizard may advance. Text and selection
 * events call SetControlStates to keep the Next button and dependent fields in step. OnWizardNext
 * runs in two passes: the first validates the form and starts the background check, and the
 * check's success clicks Next again so the second pass saves settings and advances. Opening the
 * database dropdown uses the same check to fill the list of database names. The field
 * serverValidationSucceeded, the token source that marks a running check, and the
 * canHandleSqlServerSelectionChange guard are shared by the UI thread and worker tasks. On an OK
 * close the page stores a SqlConnectionStringBuilder on the hosting DataWizardForm.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Unity;
using Valnenix.Controls;
using Valnenix.General.RAII;
using Valnenix.Logging;
using Valnenix.PowerControls.Controls.DataWizard;
using Valnenix.Data.Sql;
using Valnenix.Help.HelpProvider;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.IocTools;
using DependencyInjection = Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Sql.Properties;
using Valnenix.PowerControls.Types.SQL;

namespace Valnenix.PowerControls.Sql.DataWizard
{
    public class OpenTargetPage : WizardPageBase
    {

        /// <summary>
        /// Builds the controls only; the description text and _logger are left unset, so _logger
        /// stays null with this constructor.
        /// </summary>
        public OpenTargetPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the description label from an expanded resource string and creates the logger that
        /// the validation and connection code writes to.
        /// </summary>
        public OpenTargetPage(IHelpProvider helpProvider)
            : base(helpProvider)
        {
            InitializeComponent();

            descriptionLabel.Text = StringExpander.ExpandTokenisedString(Resources.STR_OPENSQLTARGET);

            _logger = LogManager.GetLogger(typeof(OpenTargetPage));
        }

        /// <summary>
        /// Assigned only in the constructor that takes a help provider.
        /// </summary>
        private ILog _logger;
        /// <summary>
        /// Last server text accepted by cbSqlServerName_TextChanged; RestoreLastSqlServerSelection
        /// puts it back when the browse dialog is cancelled.
        /// </summary>
        private string lastSetServerName = string.Empty;
        private string lastSetServerPort = string.Empty;


        #region Private function members.

        /// <summary>
        /// Loads the server and user-name histories, the saved database name and the
        /// single-database choice from Settings. Each assignment raises the control's change event,
        /// which recomputes the control states. The server list also gets the "&lt;Browse for
        /// more...&gt;" entry, which opens the browse dialog when it is picked.
        /// </summary>
        private void RestoreUserSettings()
        {
            // 128 becomes the combo's MaxLength, and the extra item is appended after the history
            // entries.
            RestoreHistoryComboBox(cbSqlServerName, "SqlServerName", 128, "<Browse for more...>");

            RestoreHistoryComboBox(
                    cbUserName,
                    "SqlAuthenticationUserName",
                    115
                    );

            cbSqlDatabase.MaxLength = 128;
            cbSqlDatabase.Text = Settings.Default.SqlDatabaseName;

            // Resets to the first authentication item; RestoreSettings runs after this in
            // OnSetActive and applies the saved type, if it is valid.
            cbAuthentication.SelectedIndex = 0;
            txtPassword.MaxLength = 128;

            if (Settings.Default.SqlConnectToSingleDatabase)
            {
                radioConnectToSingleDb.Checked = true;
            }
            else
            {
                radioConnectToServer.Checked = true;
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Calls SetControlStates before the settings are restored; the restores then change
        /// control values, and the change events call SetControlStates again with the restored
        /// data.
        /// </summary>
        public override void OnSetActive()
        {
            base.OnSetActive();

            SetControlStates();

            var dataWizard = WizardMain as DataWizardForm;
            // Skip is disabled only when the host is a DataWizardForm on WizardPath_new; any other
            // host keeps Skip enabled.
            WizardMain.SkipButton.Enabled =
                (dataWizard == null) || (dataWizard.Path != Valnenix.PowerControls.Controls.DataWizard.WizardPath.WizardPath_new);

            // Set to "Next" button to be default
            WizardMain.AcceptButton = WizardMain.NextButton;

            RestoreUserSettings();
            
            RestoreSettings();
        }

        /// <summary>
        /// Works in two passes. With no successful check yet, it validates the form, starts a
        /// background connection check flagged as Next-driven, and returns -1 so the page stays.
        /// When that check succeeds it calls NextButton.PerformClick, which re-enters here with
        /// serverValidationSucceeded true; this second pass saves the entries and lets the base
        /// move on.
        /// </summary>
        public override int OnWizardNext()
        {
            if (!serverValidationSucceeded)
            {
                if (ValidateEntireForm())
                {
                    StartServerConnectionValidationIfNeeded(true);
                }

                // -1 keeps the wizard on this page whether validation failed or a check is now
                // running.
                return -1;
            }
            else
            {
                // Cleared straight away so any later Next or dropdown needs a fresh connection
                // check.
                serverValidationSucceeded = false;
                // Histories are updated only on this pass, after a connection with these values
                // succeeded.
                cbSqlServerName.UpdateHistoryStrings(false);
                cbUserName.UpdateHistoryStrings(false);

                // Only authentication type, database name and radio choice are saved here; the
                // server and user names are kept in the combo histories instead.
                Settings.Default.SqlAuthenticationType = cbAuthentication.SelectedIndex;
                Settings.Default.SqlDatabaseName = cbSqlDatabase.Text;
                Settings.Default.SqlConnectToSingleDatabase = radioConnectToSingleDb.Checked;
                Settings.Default.Save();

                return base.OnWizardNext();
            }
        }

        public override int OnWizardBack()
        {
            return base.OnWizardBack();
        }

        /// <summary>
        /// Closes the wizard with OK but with a null TargetConnection. OnWizardClosing builds a
        /// connection only when PageSkipped is false.
        /// </summary>
        public override int OnWizardSkip()
        {
            base.OnWizardSkip();

            var wizard = WizardMain as Valnenix.PowerControls.Controls.DataWizard.DataWizardForm;
            if (wizard != null)
            {
                wizard.DialogResult = DialogResult.OK;
                wizard.TargetConnection = null;
            }
            WizardMain.Close();

            return 0;
        }

        /// <summary>
        /// On an OK close that did not skip this page, calling GenerateConnectionBuilder with no
        /// argument lets the radio buttons decide the catalog. InitialCatalog is set only when
        /// single-database mode is checked.
        /// </summary>
        public override void OnWizardClosing(System.Windows.Forms.DialogResult res)
        {
            if (res == DialogResult.OK && !PageSkipped)
            {
                var wizard = WizardMain as Valnenix.PowerControls.Controls.DataWizard.DataWizardForm;

                if (wizard != null)
                {
                    wizard.TargetConnection = GenerateConnectionBuilder();
                }
            }
        }

        /// <summary>
        /// Does nothing while any of the page's combo dropdowns is open. If a check is running, it
        /// cancels the check, re-enables the controls and sets DialogResult to None so the wizard
        /// stays open. Otherwise it sets Cancel.
        /// </summary>
        public void CancelServerConnectionValidation()
        {
            if (ShouldInterceptCancelation)
            {
                if (IsServerValidationInProgressAndNotCancelling)
                {
                    RequestServerValidationTaskCancellation();
                    SetControlsAccessibilityForServerValidation(validationInProgress: false);

                    WizardMain.DialogResult = DialogResult.None;
                }
                else
                {
                    WizardMain.DialogResult = DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// A non-null token source means a check is running. The source is cleared on success, on a
        /// reported failure, and when cancellation is requested.
        /// </summary>
        public bool IsServerValidationInProgressAndNotCancelling
        {
            get { return serverValidationCancellationTokenSource != null; }
        }

        bool ShouldInterceptCancelation
        {
            get { return !IsAnyDropDownExpanded; }
        }

        bool IsAnyDropDownExpanded
        {
            get
            {
                return cbSqlServerName.DroppedDown ||
                    cbSqlDatabase.DroppedDown ||
                    cbAuthentication.DroppedDown ||
                    cbUserName.DroppedDown;
            }
        }

        /// <summary>
        /// Attaches a history provider named by providerName and loads its strings. The count is
        /// taken before the extra item is added, so an empty history selects nothing. For the
        /// server combo, selecting the extra item would set its text to the browse entry and open
        /// the dialog through TextChanged. A null maxLength gives 0, which a ComboBox treats as no
        /// limit.
        /// </summary>
        private void RestoreHistoryComboBox(
            HistoryComboBox combo,
            string providerName,
            int? maxLength,
            [Optional] string additionalItem)
        {
            combo.HistoryProvider = new HistoryComboProvider(providerName);
            combo.LoadStrings();

            int count = combo.Items.Count;
            if (!string.IsNullOrWhiteSpace(additionalItem))
            {
                combo.Items.Add(additionalItem);
            }

            if (count > 0)
            {
                combo.SelectedIndex = 0;
            }

            combo.MaxLength = maxLength ?? 0;
        }

        /// <summary>
        /// Applies the saved index only in the range 1 to Count-1. Index 0 is already selected by
        /// RestoreUserSettings, and an out-of-range value such as 5 with two items leaves 0.
        /// </summary>
        private void RestoreSettings()
        {
            if (Settings.Default.SqlAuthenticationType > 0
                && Settings.Default.SqlAuthenticationType < cbAuthentication.Items.Count)
            {
                cbAuthentication.SelectedIndex = Settings.Default.SqlAuthenticationType;
            }
        }

        /// <summary>
        /// Trims first, then stops at the first failing check. Each check shows its own message
        /// box, so at most one error is shown per call.
        /// </summary>
        private bool ValidateEntireForm()
        {
            TrimFormValues();
            
            return ValidateSqlServerName() && ValidateDatabaseName() && ValidateCredentials();
        }

        /// <summary>
        /// Used before a database is chosen (when the dropdown opens), so the database name is not
        /// checked.
        /// </summary>
        private bool ValidateFormWithoutDatabase()
        {
            TrimFormValues();
            
            return ValidateSqlServerName() && ValidateCredentials();
        }

        /// <summary>
        /// Index 1 is the SQL Server authentication item in the designer list; user name and
        /// password are checked only for it.
        /// </summary>
        private bool ValidateCredentials()
        {
            return cbAuthentication.SelectedIndex != 1 || (ValidateUserName() && ValidatePassword());
        }

        /// <summary>
        /// Clears the guard so that the trims' text changes do not run the browse or remember logic
        /// in cbSqlServerName_TextChanged; the guard is set again afterwards.
        /// </summary>
        private void TrimFormValues()
        {
            canHandleSqlServerSelectionChange = false;

            if (!BrowsingForMoreSqlServersRequested)
            {
                TrimComboTextValue(cbSqlServerName);
            }
            TrimComboTextValue(cbSqlDatabase);
            TrimComboTextValue(cbUserName);

            canHandleSqlServerSelectionChange = true;
        }

        /// <summary>
        /// Removes only trailing whitespace; for example "  db1  " becomes "  db1".
        /// </summary>
        private void TrimComboTextValue(ComboBox combo)
        {
            if (!string.IsNullOrEmpty(combo.Text))
            {
                combo.Text = combo.Text.TrimEnd();
            }
        }

        private bool serverValidationSucceeded = false;

        private CancellationTokenSource serverValidationCancellationTokenSource;

        /// <summary>
        /// See if a connection can be established.
        /// </summary>
        private void ValidateServerConnection(CancellationToken cancelationToken, bool nextButtonClicked)
        {
            string FUNCTION_NAME = "ValidateServerConnection";
            serverValidationSucceeded = false;
            var IS_VALIDATED = false;
            var serverVersion = "";
            ServerValidationResult validationResult = null;

            try
            {
                bool? shouldIgnoreInitialCatalog = null;
                // A dropdown-driven check passes true so InitialCatalog is left out and the server
                // is tested without a database that may not be chosen yet. A Next-driven check
                // passes null, so the radio buttons decide.
                if (!nextButtonClicked) { shouldIgnoreInitialCatalog = true; }
                var connString = GenerateConnectionBuilder(shouldIgnoreInitialCatalog);
                // Copy with a blank password, used only for the log line.
                var connStringCopy = new SqlConnectionStringBuilder(connString.ConnectionString) { Password = string.Empty };
                _logger.VerboseFormat("{0} Connecting to server {1}.", FUNCTION_NAME, connStringCopy.ConnectionString);

                // Resolved from the container on the worker thread; the provider gets the full
                // connection string, including the password.
                var versionInformationProvider =
                    DependencyInjection.Container.Instance
                                       .Resolve<IProvidersFactory>()
                                       .CreateVersionInformationProvider(connString.ConnectionString);

                serverVersion = versionInformationProvider.GetServerVersion();
                // An unsupported version stores the version in the result, which makes
                // ShowServerConnectionError pick the bad-version message.
                if (versionInformationProvider.IsSupported())
                {
                    _logger.VerboseFormat("{0} server version is supported '{1}'.", FUNCTION_NAME, serverVersion);
                    IS_VALIDATED = true;
                }
                else
                {
                    _logger.VerboseFormat("{0} server version not supported '" + serverVersion + "'.");
                    validationResult = new ServerValidationResult { ServerVersion = serverVersion };
                }
            }
            catch (SqlException)
            {
                // Errors that occur after cancellation is requested produce no result, so no
                // message is shown for a check the user abandoned.
                if (!cancelationToken.IsCancellationRequested)
                {
                    validationResult = new ServerValidationResult { IsSqlException = true };
                }
            }
            catch (Exception exception)
            {
                // Ignore messages if cancellation has been requested because those errors are most probably unexpected
                if (!cancelationToken.IsCancellationRequested)
                {
                    validationResult = new ServerValidationResult { NonSqlExceptionMessage = exception.Message };
                }
            }
            finally
            {
                // Ignore messages if cancellation has been requested because those errors are most probably unexpected
                if (!cancelationToken.IsCancellationRequested)
                {
                    if (IS_VALIDATED)
                    {
                        serverValidationSucceeded = true;
                        // Clearing the source marks the check finished, so
                        // IsServerValidationInProgressAndNotCancelling becomes false and a new
                        // check may start.
                        serverValidationCancellationTokenSource = null;

                        if (!nextButtonClicked)
                        {
                            // For a dropdown-driven check this reopens the database list.
                            // cbSqlDatabase_DropDown then sees serverValidationSucceeded true and
                            // loads the database names.
                            ShowOrHideDbComboboxDroppedDownPortion(true);
                        }

                        // Re-enables the controls and, for a Next-driven check, clicks Next again.
                        // That second OnWizardNext pass advances the wizard.
                        CompleteServerConnectionValidation(nextButtonClicked);

                        // Runs on the UI thread so the focus check and change happen on the
                        // control's own thread.
                        Invoke(new MethodInvoker(() =>
                        {
                            if (cbSqlDatabase.DroppedDown && !cbSqlDatabase.ContainsFocus)
                            {
                                cbSqlDatabase.Focus();
                            }
                        }));
                    }
                    else
                    {
                        ShowServerConnectionErrorAndActivateControls(validationResult);
                    }
                }
            }
        }

        /// <summary>
        /// Called from the worker thread, so it re-invokes itself on the UI thread. With a null
        /// result it changes nothing.
        /// </summary>
        private void ShowServerConnectionErrorAndActivateControls(ServerValidationResult validationResult)
        {
            if (cbSqlServerName.InvokeRequired)
            {
                Invoke(new Action<ServerValidationResult>(p => ShowServerConnectionErrorAndActivateControls(p)), validationResult);
                return;
            }

            if (validationResult != null)
            {
                ShowServerConnectionError(validationResult);
                SetControlsAccessibilityForServerValidation(validationInProgress: false);
                serverValidationCancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Picks the message in priority order: a reported server version first, then a
        /// SqlException, then a generic text followed by the exception message. Focus goes to the
        /// server name combo in every case.
        /// </summary>
        private void ShowServerConnectionError(ServerValidationResult validationResult)
        {
            string errorCaption;
            string errorText;

            if (!string.IsNullOrWhiteSpace(validationResult.ServerVersion))
            {
                errorCaption = StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_SERVER_VERSION_CAPTION);
                errorText = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_SERVER_VERSION_TEXT), validationResult.ServerVersion);
            }
            else if (validationResult.IsSqlException)
            {
                errorCaption = StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_CONNECT_CAPTION);
                errorText = StringExpander.ExpandTokenisedString(Resources.STR_SQL_TW_BAD_CONNECT_TEXT);
            }
            else
            {
                errorCaption = StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_SERVER_CONNECTION_CAPTION);
                errorText = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_GENERICOPENTARGETERR) + " " + validationResult.NonSqlExceptionMessage;
            }
            ValidationError(errorCaption, errorText, cbSqlServerName);
        }

        /// <summary>
        /// Can be called from the worker thread, so it marshals to the UI thread and returns the
        /// builder made there. Index 0 means integrated security; any other index uses the user
        /// name and password fields. For example, server "srv\inst", single database "Sales" and
        /// Windows authentication give Data Source=srv\inst, Initial Catalog=Sales, Integrated
        /// Security=True.
        /// </summary>
        private SqlConnectionStringBuilder GenerateConnectionBuilder(bool? ignoreInitialCatalog = null)
        {
            if (radioConnectToServer.InvokeRequired)
            {
                return (SqlConnectionStringBuilder)Invoke(new Func<bool?, SqlConnectionStringBuilder>(p => GenerateConnectionBuilder(p)), ignoreInitialCatalog);
            }

            // A null argument follows the radio buttons: server mode leaves out the catalog,
            // single-database mode includes it.
            if (!ignoreInitialCatalog.HasValue) { ignoreInitialCatalog = radioConnectToServer.Checked; }

            SqlConnectionStringBuilder returnConnectionStringBuilder = new SqlConnectionStringBuilder();
            returnConnectionStringBuilder.DataSource = cbSqlServerName.Text;
            if (!ignoreInitialCatalog.Value) { returnConnectionStringBuilder.InitialCatalog = cbSqlDatabase.Text; }
           
            if (cbAuthentication.SelectedIndex == 0)
            {
                returnConnectionStringBuilder.IntegratedSecurity = true;
            }
            else
            {
                returnConnectionStringBuilder.IntegratedSecurity = false;
                returnConnectionStringBuilder.UserID = cbUserName.Text;
                returnConnectionStringBuilder.Password = txtPassword.Text;
            }

            return returnConnectionStringBuilder;
        }

        /// <summary>
        /// Reached only under SQL Server authentication, after the user name passed. It reuses the
        /// user error texts and focuses the password box.
        /// </summary>
        private bool ValidatePassword()
        {
            const string FUNCTION_NAME = "OpenSqlTargetPage::" + nameof(ValidatePassword);

            if (!SqlServerNameValidator.ValidatePassword(txtPassword.Text))
            {
                _logger.VerboseFormat(FUNCTION_NAME, "Not valid");
                ValidationError(
                        StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_USER_CAPTION),
                        StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_USER_TEXT),
                        txtPassword);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Make sure a username is entered.
        /// </summary>
        private bool ValidateUserName()
        {
            if (!SqlServerNameValidator.ValidateUserName(cbUserName.Text))
            {
                ValidationError(
                        StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_USER_CAPTION),
                        StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_USER_TEXT),
                        cbUserName);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validate a database name.
        /// </summary>
        private bool ValidateDatabaseName()
        {
            const string FUNCTION_NAME = "OpenSqlTargetPage::" + nameof(ValidateDatabaseName);

            if (radioConnectToSingleDb.Checked && !SqlServerNameValidator.ValidateDatabaseName(cbSqlDatabase.Text))
            {
                _logger.InfoFormat("{0} Not valid", FUNCTION_NAME);
                ValidationError(
                        StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_DATABASENAME_CAPTION),
                        StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_DATABASENAME_TEXT),
                        cbSqlDatabase);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validate a SQL Server name.
        /// </summary>
        private bool ValidateSqlServerName()
        {
            var isServerNameValidated = false;
            var isPortNumberValidated = false;
            var isServerInstanceNameValidated = false;
            var serverName = string.Empty;
            var serverInstanceName = string.Empty;
            var portAsString = string.Empty;
            var sqlServerNameToValidate = cbSqlServerName.Text;

            isServerNameValidated = ValidateServerNameForNumberOfSlashes(sqlServerNameToValidate);
            if (isServerNameValidated)
            {
                SqlServerNameValidator.GetNamePartsAndPort(sqlServerNameToValidate, out serverName, out serverInstanceName, out portAsString);
            }

            isPortNumberValidated = isServerNameValidated && ValidatePortNumber(portAsString);
            isServerInstanceNameValidated = isPortNumberValidated && ValidateServerInstanceName(serverInstanceName);
            isServerNameValidated = isServerInstanceNameValidated && ValidateServerName(serverName);

            return isPortNumberValidated && isServerInstanceNameValidated && isServerNameValidated;
        }

        private bool ValidatePortNumber(string portAsString)
        {
            const string FUNCTION_NAME = nameof(ValidatePortNumber);

            var isPortNumberValidated = false;

            if (SqlServerNameValidator.ValidatePortNumberValue(portAsString))
            {
                isPortNumberValidated = true;
            }
            else
            {
                _logger.InfoFormat("Port number is not valid.", FUNCTION_NAME);
                ValidationError(
                    StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_SERVERNAME_CAPTION),
                    StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_PORTNUMBER_TEXT),
                    cbSqlServerName);
            }

            return isPortNumberValidated;
        }

        private bool ValidateServerNameForNumberOfSlashes(string serverName)
        {
            const string FUNCTION_NAME = nameof(ValidateServerNameForNumberOfSlashes);

            var noOfSlashesIsValidated = false;

            // True for zero backslashes (both -1) or exactly one (same index). For "a\b\c",
            // IndexOf is 1 and LastIndexOf is 3, so the name is rejected.
            if (serverName.IndexOf('\\') == serverName.LastIndexOf('\\'))
            {
                noOfSlashesIsValidated = true;
            }
            else
            {
                _logger.InfoFormat("Too many '\\' in server name", FUNCTION_NAME);
                ValidationError(
                    StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_SERVERNAME_CAPTION),
                    StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_SERVERINSTANCENAMESEP_TEXT),
                    cbSqlServerName);
            }

            return noOfSlashesIsValidated;
        }

        private bool ValidateServerInstanceName(string instanceName)
        {
            const string FUNCTION_NAME = nameof(ValidateServerInstanceName);

            var isInstanceValidated = false;
            string errorMessage;

            // The validator supplies the error text, which is shown in the message box as it is.
            if (SqlServerNameValidator.ValidSQLNamedInstanceName(instanceName, out errorMessage))
            {
                isInstanceValidated = true;
            }
            else
            {
                _logger.InfoFormat("Server instance name is not valid : " + errorMessage, FUNCTION_NAME);
                ValidationError(
                    StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_SERVERNAME_CAPTION),
                    errorMessage,
                    cbSqlServerName);
            }

            return isInstanceValidated;
        }

        private bool ValidateServerName(string serverName)
        {
            const string FUNCTION_NAME = nameof(ValidateServerName);

            var isServerNameValidated = false;

            if (SqlServerNameValidator.ValidateSqlServerName(serverName))
            {
                isServerNameValidated = true;
            }
            else
            {
                _logger.InfoFormat("{0} Server name is not valid", serverName, FUNCTION_NAME);
                ValidationError(
                    StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_SERVERNAME_CAPTION),
                    StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_SERVERNAME_TEXT),
                    cbSqlServerName);
            }

            return isServerNameValidated;
        }

        /// <summary>
        /// Focuses the control before the modal box is shown, so the field to fix is active once
        /// the box is closed.
        /// </summary>
        private void ValidationError(string errorCaption, string errorText, Control controlToFocus = null)
        {
            if (controlToFocus != null)
            {
                controlToFocus.Focus();
            }

            MessageBox.Show(errorText, errorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Returns false only when the user answers No to the Yes/No warning.
        /// </summary>
        private bool ValidationWarning(string errorCaption, string errorText)
        {
            bool continueToDisplay = true;

            if (DialogResult.No == MessageBox.Show(
                this,
                errorText,
                errorCaption,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning))
            {
                continueToDisplay = false;
            }

            return continueToDisplay;
        }

        /// <summary>
        /// Enables the user name and password only for SQL Server authentication. Next needs
        /// non-empty server text, both credentials when SQL Server authentication is used, and a
        /// database name in single-database mode. For example, server "srv", SQL Server
        /// authentication, user "sa" and an empty password leave Next disabled. The database combo
        /// is enabled only when the credentials are enough and single-database mode is checked.
        /// </summary>
        private void SetControlStates()
        {
            // Enable/disable database credentials fields.
            switch (cbAuthentication.SelectedIndex)
            {
                case (int)SqlDataWizardForm.AUTHENTICATION_TYPE.AUTHTYPE_SYSTEM:
                    cbUserName.Enabled = false;
                    txtPassword.Enabled = false;
                    break;
                case (int)SqlDataWizardForm.AUTHENTICATION_TYPE.AUTHTYPE_SQL:
                    cbUserName.Enabled = true;
                    txtPassword.Enabled = true;
                    break;
            }

            bool allowNext = false;
            bool allowValidOptions = false;
            if (cbSqlServerName.Text.Length > 0)
            {
                if (cbAuthentication.SelectedIndex == (int)SqlDataWizardForm.AUTHENTICATION_TYPE.AUTHTYPE_SYSTEM)
                {
                    allowValidOptions = true;
                    allowNext = true;
                }
                else if (cbUserName.Text.Length > 0 && txtPassword.Text.Length > 0)
                {
                    allowValidOptions = true;
                    allowNext = true;
                }
            }

            allowNext &= HasValidServerAndDbParams();

            cbSqlDatabase.Enabled = allowValidOptions && radioConnectToSingleDb.Checked;
            // Skipped when the page is not hosted by a wizard yet.
            if (WizardMain != null)
            {
                WizardMain.NextButton.Enabled = allowNext;
            }
        }

        /// <summary>
        /// Return true if connection to single Database is selected and Database name is not empty or not connection to single Database 
        /// </summary>
        private bool HasValidServerAndDbParams()
        {
            return radioConnectToServer.Checked ||
                (radioConnectToSingleDb.Checked && !string.IsNullOrWhiteSpace(cbSqlDatabase.Text));
        }

        /// <summary>
        /// On a SqlException it logs, shows an error focused on the database combo, and returns an
        /// empty array, so AddRange adds nothing. Other exceptions are not caught here.
        /// </summary>
        private string[] GetListOfDatabases(SqlConnectionStringBuilder connString)
        {
            try
            {
                return DependencyInjection.Container.Instance
                                .Resolve<IProvidersFactory>()
                                .CreateDatabasesProvider(connString.ConnectionString)
                                .GetDatabaseNames()
                                .ToArray();
            }
            catch (SqlException sqlEx)
            {
                _logger.ErrorFormat("GetListOfDatabases SqlException trying to get list of databases from server: '{0}'", sqlEx.Message);
                ValidationError(StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_CONNECT_CAPTION),
                    StringExpander.ExpandTokenisedString(
                        "Unable to list databases. This version of the application does not support the version of " +
                        "Microsoft SQL Server you are attempting to connect to."),
                    cbSqlDatabase);
                return new string[0];
            }
        }

        /// <summary>
        /// Try connecting to see if the connection string is validated.
        /// </summary>
        private bool IsConnectionStringValidated(SqlConnectionStringBuilder connString)
        {
            bool host = !string.IsNullOrEmpty(connString.DataSource);
            // && binds tighter than ||, so this reads: integrated security, or both user ID and
            // password present.
            bool auth = connString.IntegratedSecurity || !string.IsNullOrEmpty(connString.UserID) && !string.IsNullOrEmpty(connString.Password);

            if (!host || !auth)
            {
                return false;
            }

            // Only after the host and authentication pass does it call the container's
            // IDbConnectionChecker for a real connection attempt.
            return DependencyInjection.Container.Instance
                .Resolve<IDbConnectionChecker>()
                .TryConnect(connString.ConnectionString);
        }

        /// <summary>
        /// False while this code itself sets the server text, so cbSqlServerName_TextChanged
        /// ignores those changes.
        /// </summary>
        private bool canHandleSqlServerSelectionChange = true;

        private void SetDefaultPortNumberValue()
        {
            canHandleSqlServerSelectionChange = false;

            canHandleSqlServerSelectionChange = true;
        }

        /// <summary>
        /// Acts only when the server text is the browse entry, and returns true so the caller does
        /// not remember that entry as the last server. Both outcomes set the text through
        /// BeginInvoke, so it changes after the current TextChanged handling ends. That later
        /// change raises TextChanged again, and a real server name then goes through the normal
        /// path.
        /// </summary>
        private bool BrowseForMoreSqlServersIfRequestedAndReturnIfBrowsingHappened()
        {
            bool browsingHappenedAndHandled = false;

            if (BrowsingForMoreSqlServersRequested)
            {
                SetDefaultPortNumberValue();

                browsingHappenedAndHandled = true;

                var formBrowseForMore = new BrowseForMoreSqlServersForm(_logger);
                formBrowseForMore.StartPosition = FormStartPosition.CenterParent;

                if (formBrowseForMore.ShowDialog(this) == DialogResult.OK)
                {
                    BeginInvoke(new MethodInvoker(() => 
                    {
                        cbSqlServerName.Text = formBrowseForMore.SelectedSqlServer;
                    }));
                    // Runs before the queued text is applied; the later TextChanged calls
                    // SetControlStates again with the chosen server.
                    SetControlStates();
                }
                else
                {
                    BeginInvoke(new MethodInvoker(() => 
                    {
                        RestoreLastSqlServerSelection();
                    }));
                }
            }

            return browsingHappenedAndHandled;
        }

        /// <summary>
        /// Trims both ends, then compares with the placeholder exactly and with case.
        /// </summary>
        private bool BrowsingForMoreSqlServersRequested
        {
            get
            {
                return cbSqlServerName.Text.Trim().Equals("<Browse for more...>");
            }
        }

        private void RememberCurrentSqlServerSelection()
        {
            lastSetServerName = cbSqlServerName.Text;
        }

        private void RestoreLastSqlServerSelection()
        {
            canHandleSqlServerSelectionChange = false;

            cbSqlServerName.Text = lastSetServerName;

            canHandleSqlServerSelectionChange = true;
        }

        private void ClearDatabasesCombo()
        {
            cbSqlDatabase.Items.Clear();
        }

        /// <summary>
        /// Does nothing while a check is running. The token source is created before the task
        /// starts, so the delayed disable that runs 100 ms later can see it. A check that finishes
        /// within 100 ms clears the source first, so the controls are never disabled for it.
        /// </summary>
        private void StartServerConnectionValidationIfNeeded(bool nextButtonClicked)
        {
            if (!IsServerValidationInProgressAndNotCancelling)
            {
                WaitAndDisableControlsForServerValidationIfNeeded(100);

                serverValidationCancellationTokenSource = new CancellationTokenSource();

                Task.Run(() => ValidateServerConnection(serverValidationCancellationTokenSource.Token, nextButtonClicked),
                         serverValidationCancellationTokenSource.Token);
            }
        }

        /// <summary>
        /// Marshals to the UI thread, re-enables the controls, and for a Next-driven check clicks
        /// Next so OnWizardNext runs its second pass.
        /// </summary>
        private void CompleteServerConnectionValidation(bool nextButtonClicked)
        {
            if (WizardMain.NextButton.InvokeRequired)
            {
                Invoke(new MethodInvoker(() => 
                {
                    CompleteServerConnectionValidation(nextButtonClicked);
                }));
                return;
            }

            SetControlsAccessibilityForServerValidation(validationInProgress: false);

            if (nextButtonClicked)
            {
                WizardMain.NextButton.PerformClick();
            }
        }

        /// <summary>
        /// Cancels the token, so the worker skips its UI follow-up, and clears the source so a new
        /// check can start at once.
        /// </summary>
        private void RequestServerValidationTaskCancellation()
        {
            serverValidationCancellationTokenSource.Cancel();
            serverValidationCancellationTokenSource = null;
        }

        /// <summary>
        /// Sleeps on a pool thread, then disables the controls only if the check is still running.
        /// </summary>
        private void WaitAndDisableControlsForServerValidationIfNeeded(int millisecondsToWaitBeforeDisabling)
        {
            Task.Run(new Action(() =>
            {
                Thread.Sleep(millisecondsToWaitBeforeDisabling);

                if (IsServerValidationInProgressAndNotCancelling)
                {
                    SetControlsAccessibilityForServerValidation(validationInProgress: true);
                }
            }));
        }

        /// <summary>
        /// Marshals to the UI thread. It disables the server panel and the authentication and
        /// database groups and shows a wait cursor while a check runs. Back and Skip are also
        /// toggled on WizardPath_existing. The host is cast directly to SqlDataWizardForm.
        /// </summary>
        private void SetControlsAccessibilityForServerValidation(bool validationInProgress)
        {
            if (panelServerName.InvokeRequired)
            {
                Invoke(new Action<bool>(p => SetControlsAccessibilityForServerValidation(p)), validationInProgress);
                return;
            }

            panelServerName.Enabled = !validationInProgress;
            groupBoxAuthentication.Enabled = !validationInProgress;
            groupBoxDatabase.Enabled = !validationInProgress;

            SetNextButtonAccessibilityForServerValidation(validationInProgress);

            WizardMain.Cursor = validationInProgress ? Cursors.WaitCursor : Cursors.Arrow;

            var sqlDataWizardForm = (SqlDataWizardForm)WizardMain;
            if ( sqlDataWizardForm.Path == Valnenix.PowerControls.Controls.DataWizard.WizardPath.WizardPath_existing)
            {
                WizardMain.SkipButton.Enabled = !validationInProgress;
                WizardMain.BackButton.Enabled = !validationInProgress;
            }
        }

        /// <summary>
        /// Next is disabled during a check. Afterwards it is enabled unless single-database mode
        /// has a blank name; unlike SetControlStates, the server text and credentials are not
        /// checked here.
        /// </summary>
        private void SetNextButtonAccessibilityForServerValidation(bool validationInProgress)
        {
            bool accessibilityForNextButtonFromValidationResult = false;

            if (validationInProgress)
            {
                accessibilityForNextButtonFromValidationResult = false;
            }
            else
            {
                accessibilityForNextButtonFromValidationResult =
                    !(radioConnectToSingleDb.Checked && string.IsNullOrWhiteSpace(cbSqlDatabase.Text));
            }

            WizardMain.NextButton.Enabled = accessibilityForNextButtonFromValidationResult;
        }

        #endregion

        #region UI event handlers

        /// <summary>
        /// Shared handler for the authentication, user name, password, database and radio-button
        /// change events.
        /// </summary>
        private void setControlStatesFromEvent(object sender, EventArgs e)
        {
            SetControlStates();
        }

        /// <summary>
        /// When the guard allows it and the text is not the browse entry, it remembers the text for
        /// a later cancelled browse and recomputes the control states.
        /// </summary>
        private void cbSqlServerName_TextChanged(object sender, EventArgs e)
        {
            if (canHandleSqlServerSelectionChange)
            {
                if (!BrowseForMoreSqlServersIfRequestedAndReturnIfBrowsingHappened())
                {
                    RememberCurrentSqlServerSelection();
                    SetDefaultPortNumberValue();
                    SetControlStates();
                }
            }
        }

        /// <summary>
        /// Only allow certain characters in the remote Server name textbox.
        /// </summary>
        private void cbSqlServerName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Setting Handled to true discards the keystroke, so characters the validator reports
            // as invalid never reach the box.
            e.Handled = SqlServerNameValidator.IsInvalidSQLChar(e.KeyChar);
        }

        /// <summary>
        /// Only allow certain characters in the remote Server Port number textbox.
        /// </summary>
        private void cbSqlServerPortNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = SqlServerNameValidator.IsInvalidSqlPortNumberChar(e.KeyChar);
        }

        /// <summary>
        /// On the first open with no successful check, it leaves a single blank item, checks the
        /// server and credentials, starts a dropdown-driven check and closes the list. When that
        /// check succeeds it reopens the list, and this handler runs again on the else branch. It
        /// clears the flag and then loads the database names synchronously under a wait cursor.
        /// </summary>
        private void cbSqlDatabase_DropDown(object sender, EventArgs e)
        {
            cbSqlDatabase.Items.Clear();
            
            if(!serverValidationSucceeded)
            {
                cbSqlDatabase.Items.Add(string.Empty);

                if (ValidateFormWithoutDatabase())
                {
                    StartServerConnectionValidationIfNeeded(false);

                    ShowOrHideDbComboboxDroppedDownPortion(false);
                }
            }
            else
            {
                // Cleared so that Next and any later dropdown need a fresh connection check.
                serverValidationSucceeded = false;
                using (new WaitCursor())
                {
                    var connString = GenerateConnectionBuilder(true);
                    var databases = GetListOfDatabases(connString);
                    cbSqlDatabase.Items.AddRange(databases);
                }
            }
        }

        /// <summary>
        /// Queues the change on a pool thread, which then invokes back to the UI thread, so it
        /// takes effect after the current event handler has returned. This lets the DropDown
        /// handler close the list it is handling.
        /// </summary>
        private void ShowOrHideDbComboboxDroppedDownPortion(bool showDroppedDownPortion)
        {
            Task.Run(() =>
            {
                Invoke(new Action(() =>
                {
                    var handle = Handle;
                    cbSqlDatabase.DroppedDown = showDroppedDownPortion;
                }));
            });
        }

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Authentication, user name, password, database and radio-button
        /// changes call setControlStatesFromEvent; server name text and keys have their own
        /// handlers, and opening the database list calls cbSqlDatabase_DropDown. Single-database
        /// mode starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.headerLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbAuthentication = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.groupBoxAuthentication = new System.Windows.Forms.GroupBox();
            this.cbUserName = new Valnenix.Controls.HistoryComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbSqlServerName = new Valnenix.Controls.HistoryComboBox();
            this.cbSqlDatabase = new System.Windows.Forms.ComboBox();
            this.groupBoxDatabase = new System.Windows.Forms.GroupBox();
            this.radioConnectToServer = new System.Windows.Forms.RadioButton();
            this.radioConnectToSingleDb = new System.Windows.Forms.RadioButton();
            this.panelServerName = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxAuthentication.SuspendLayout();
            this.groupBoxDatabase.SuspendLayout();
            this.panelServerName.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.descriptionLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.descriptionLabel.Location = new System.Drawing.Point(18, 37);
            this.descriptionLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.descriptionLabel.MinimumSize = new System.Drawing.Size(0, 27);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size(389, 32);
            this.descriptionLabel.TabIndex = 1;
            // 
            // headerLabel
            // 
            this.headerLabel.AutoSize = true;
            this.headerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headerLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.headerLabel.Location = new System.Drawing.Point(18, 15);
            this.headerLabel.Margin = new System.Windows.Forms.Padding(3, 15, 3, 0);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.headerLabel.Size = new System.Drawing.Size(152, 19);
            this.headerLabel.TabIndex = 0;
            this.headerLabel.Text = "Select Target Server";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 2);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "SQL Server Name:";
            // 
            // cbAuthentication
            // 
            this.cbAuthentication.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAuthentication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAuthentication.FormattingEnabled = true;
            this.cbAuthentication.Items.AddRange(new object[] {
            "Use Windows Authentication",
            "Use SQL Server Authentication"});
            this.cbAuthentication.Location = new System.Drawing.Point(6, 19);
            this.cbAuthentication.Name = "cbAuthentication";
            this.cbAuthentication.Size = new System.Drawing.Size(374, 21);
            this.cbAuthentication.TabIndex = 0;
            this.cbAuthentication.SelectedIndexChanged += new System.EventHandler(this.setControlStatesFromEvent);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(16, 87);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(56, 13);
            this.label5.TabIndex = 3;
            this.label5.Text = "Password:";
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPassword.Location = new System.Drawing.Point(19, 103);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(361, 20);
            this.txtPassword.TabIndex = 4;
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.TextChanged += new System.EventHandler(this.setControlStatesFromEvent);
            // 
            // groupBoxAuthentication
            // 
            this.groupBoxAuthentication.Controls.Add(this.cbUserName);
            this.groupBoxAuthentication.Controls.Add(this.label3);
            this.groupBoxAuthentication.Controls.Add(this.cbAuthentication);
            this.groupBoxAuthentication.Controls.Add(this.label5);
            this.groupBoxAuthentication.Controls.Add(this.txtPassword);
            this.groupBoxAuthentication.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxAuthentication.Location = new System.Drawing.Point(18, 117);
            this.groupBoxAuthentication.Name = "groupBoxAuthentication";
            this.groupBoxAuthentication.Size = new System.Drawing.Size(389, 132);
            this.groupBoxAuthentication.TabIndex = 3;
            this.groupBoxAuthentication.TabStop = false;
            this.groupBoxAuthentication.Text = "Authentication:";
            // 
            // cbUserName
            // 
            this.cbUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbUserName.FormattingEnabled = true;
            this.cbUserName.HistoryProvider = null;
            this.cbUserName.IgnoreCase = true;
            this.cbUserName.Location = new System.Drawing.Point(19, 64);
            this.cbUserName.MaxHistoryCount = 5;
            this.cbUserName.Name = "cbUserName";
            this.cbUserName.Size = new System.Drawing.Size(361, 21);
            this.cbUserName.TabIndex = 2;
            this.cbUserName.SelectedIndexChanged += new System.EventHandler(this.setControlStatesFromEvent);
            this.cbUserName.TextChanged += new System.EventHandler(this.setControlStatesFromEvent);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(16, 48);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(58, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Username:";
            // 
            // cbSqlServerName
            // 
            this.cbSqlServerName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbSqlServerName.FormattingEnabled = true;
            this.cbSqlServerName.HistoryProvider = null;
            this.cbSqlServerName.IgnoreCase = true;
            this.cbSqlServerName.Location = new System.Drawing.Point(9, 18);
            this.cbSqlServerName.MaxHistoryCount = 5;
            this.cbSqlServerName.Name = "cbSqlServerName";
            this.cbSqlServerName.Size = new System.Drawing.Size(374, 21);
            this.cbSqlServerName.TabIndex = 2;
            this.cbSqlServerName.TextChanged += new System.EventHandler(this.cbSqlServerName_TextChanged);
            this.cbSqlServerName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbSqlServerName_KeyPress);
            // 
            // cbSqlDatabase
            // 
            this.cbSqlDatabase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbSqlDatabase.FormattingEnabled = true;
            this.cbSqlDatabase.Location = new System.Drawing.Point(25, 40);
            this.cbSqlDatabase.Name = "cbSqlDatabase";
            this.cbSqlDatabase.Size = new System.Drawing.Size(355, 21);
            this.cbSqlDatabase.TabIndex = 2;
            this.cbSqlDatabase.DropDown += new System.EventHandler(this.cbSqlDatabase_DropDown);
            this.cbSqlDatabase.TextChanged += new System.EventHandler(this.setControlStatesFromEvent);
            // 
            // groupBoxDatabase
            // 
            this.groupBoxDatabase.Controls.Add(this.radioConnectToServer);
            this.groupBoxDatabase.Controls.Add(this.radioConnectToSingleDb);
            this.groupBoxDatabase.Controls.Add(this.cbSqlDatabase);
            this.groupBoxDatabase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxDatabase.Location = new System.Drawing.Point(18, 255);
            this.groupBoxDatabase.Name = "groupBoxDatabase";
            this.groupBoxDatabase.Size = new System.Drawing.Size(389, 96);
            this.groupBoxDatabase.TabIndex = 4;
            this.groupBoxDatabase.TabStop = false;
            this.groupBoxDatabase.Text = "Database";
            // 
            // radioConnectToServer
            // 
            this.radioConnectToServer.AutoSize = true;
            this.radioConnectToServer.Location = new System.Drawing.Point(6, 67);
            this.radioConnectToServer.Name = "radioConnectToServer";
            this.radioConnectToServer.Size = new System.Drawing.Size(111, 17);
            this.radioConnectToServer.TabIndex = 1;
            this.radioConnectToServer.Text = "Connect to Server";
            this.radioConnectToServer.UseVisualStyleBackColor = true;
            this.radioConnectToServer.CheckedChanged += new System.EventHandler(this.setControlStatesFromEvent);
            // 
            // radioConnectToSingleDb
            // 
            this.radioConnectToSingleDb.AutoSize = true;
            this.radioConnectToSingleDb.Checked = true;
            this.radioConnectToSingleDb.Location = new System.Drawing.Point(6, 17);
            this.radioConnectToSingleDb.Name = "radioConnectToSingleDb";
            this.radioConnectToSingleDb.Size = new System.Drawing.Size(158, 17);
            this.radioConnectToSingleDb.TabIndex = 0;
            this.radioConnectToSingleDb.TabStop = true;
            this.radioConnectToSingleDb.Text = "Connect to Single Database";
            this.radioConnectToSingleDb.UseVisualStyleBackColor = true;
            this.radioConnectToSingleDb.CheckedChanged += new System.EventHandler(this.setControlStatesFromEvent);
            // 
            // panelServerName
            // 
            this.panelServerName.Controls.Add(this.label1);
            this.panelServerName.Controls.Add(this.cbSqlServerName);
            this.panelServerName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelServerName.Location = new System.Drawing.Point(15, 69);
            this.panelServerName.Margin = new System.Windows.Forms.Padding(0);
            this.panelServerName.Name = "panelServerName";
            this.panelServerName.Size = new System.Drawing.Size(395, 45);
            this.panelServerName.TabIndex = 2;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.headerLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBoxDatabase, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.panelServerName, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.groupBoxAuthentication, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.descriptionLabel, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(15, 0, 15, 0);
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 138F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(425, 348);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // OpenTargetPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "OpenTargetPage";
            this.Size = new System.Drawing.Size(425, 348);
            this.groupBoxAuthentication.ResumeLayout(false);
            this.groupBoxAuthentication.PerformLayout();
            this.groupBoxDatabase.ResumeLayout(false);
            this.groupBoxDatabase.PerformLayout();
            this.panelServerName.ResumeLayout(false);
            this.panelServerName.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label descriptionLabel;
        private System.Windows.Forms.Label headerLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbAuthentication;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.GroupBox groupBoxAuthentication;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Its history and max length are set in RestoreUserSettings, and its text drives the
        /// browse dialog and the connection checks.
        /// </summary>
        private Valnenix.Controls.HistoryComboBox cbSqlServerName;
        private Valnenix.Controls.HistoryComboBox cbUserName;
        private System.Windows.Forms.ComboBox cbSqlDatabase;
        private System.Windows.Forms.GroupBox groupBoxDatabase;
        private System.Windows.Forms.RadioButton radioConnectToServer;
        private System.Windows.Forms.RadioButton radioConnectToSingleDb;
        private System.Windows.Forms.Panel panelServerName;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        #endregion
    }
}
