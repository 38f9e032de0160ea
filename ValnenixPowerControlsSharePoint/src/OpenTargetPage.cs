/*
 * A wizard page that takes a SharePoint site URL and one of three sign-in choices (current Windows
 * login, an explicit Windows user, password and domain, or a forms user and password), tests them
 * by connecting, and gives a connection builder to the owning DataWizardForm. Each edit or
 * selection calls SetControlStates, which enables Next only when the inputs are complete. On Next,
 * ValidateForm trims the URL, opens a connection through SharePointWSDataStoreDataProvider and
 * checks the server version against a configured list; history lists and settings are saved only
 * after that passes. GenerateConnectionBuilder builds the connection from the controls and also
 * stores it in Settings.Default.SetTargetPageConnectionString, which OnWizardClosing reads and
 * which Skip and auto-connect Next clear. With auto-connect on, Next also checks the Copy Service
 * heartbeat and closes the wizard itself.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration;
using System.Net;
using System.Data.Common;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Security.Authentication;

using Valnenix.Controls;
using Valnenix.Diagnostics;

using Valnenix.Data.SharePoint;
using Valnenix.Config.ConfigLoader.Types;

using Valnenix.CLM.SharedTypes.PowerControlsAgents;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.Controls.DataWizard;
using WaitCursor = Valnenix.General.RAII.WaitCursor;

namespace Valnenix.PowerControls.SharePoint
{
    /// <summary>
    /// Summary description for OpenTargetPage.
    /// </summary>
    public class OpenTargetPage : WizardPageBase
    {
        #region Fields

        #region Component definition
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label descriptionLabel;
        private System.Windows.Forms.Label headerLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label3;
        private Valnenix.Controls.HistoryComboBox cbUserName;
        private System.Windows.Forms.Label label4;
        private Valnenix.Controls.HistoryComboBox cbDomain;
        private Valnenix.Controls.HistoryComboBox cbURL;
        private Valnenix.Controls.HistoryComboBox cbFormUsername;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtFormPassword;
        private System.Windows.Forms.RadioButton rbWindowsAuthentication;
        private System.Windows.Forms.RadioButton rbFormAuthentication;
        private System.Windows.Forms.RadioButton rbNewWindowsAuthentication;
        #endregion

        /// <summary>
        /// Set only by ValidateWSServerConnection, which replaces it on every connection attempt,
        /// and then read by ValidateSPVersion and by the heartbeat check. It is null until the
        /// first attempt, so both readers depend on ValidateForm having connected first.
        /// </summary>
        SharePointWSDataStoreDataProvider sharePointWSDataStoreDataProvider = null;

        #endregion

        #region Constructors
        public OpenTargetPage(Help.HelpProvider.IHelpProvider helpProvider)
            : base(helpProvider)
        {
            InitializeComponent();

            helpTopicId = 1038;
            // Each history combo is bound to its own provider key, loaded, and pre-selected to its
            // first entry when the list is not empty. The forms user name uses the same pattern
            // with the key "FormsUserName".
            cbUserName.HistoryProvider = new HistoryComboProvider("AuthenticationUserName");

            // Load the combobox
            cbUserName.LoadStrings();

            // Select the first value
            if (cbUserName.Items.Count > 0)
            {
                cbUserName.SelectedIndex = 0;
            }

            // Setup the domain history provider
            cbDomain.HistoryProvider = new HistoryComboProvider("SharePointDomain");

            // Load the combobox
            cbDomain.LoadStrings();

            // Select the first value
            if (cbDomain.Items.Count > 0)
            {
                cbDomain.SelectedIndex = 0;
            }

            // Setup the SharePoint URL history provider
            cbURL.HistoryProvider = new HistoryComboProvider("SharePointUrl");

            // Load the combobox
            cbURL.LoadStrings();

            // Select the first value
            if (cbURL.Items.Count > 0)
            {
                cbURL.SelectedIndex = 0;
            }

            cbFormUsername.HistoryProvider = new HistoryComboProvider("FormsUserName");
            cbFormUsername.LoadStrings();

            if (cbFormUsername.Items.Count > 0)
            {
                cbFormUsername.SelectedIndex = 0;
            }

            // The three radio buttons share groupBox1, so setting one to true unchecks its
            // siblings and the last true setting wins. If all three settings are false, every
            // option ends up unchecked and Next stays disabled until the user picks one. Each
            // change of state fires radioButton_CheckedChanged, which enables the matching
            // credential fields.
            rbWindowsAuthentication.Checked = Settings.Default.SelectWindowsAuthentication;
            rbFormAuthentication.Checked = Settings.Default.SelectFormsAuthentication;
            rbNewWindowsAuthentication.Checked = Settings.Default.CheckUseNewTargetCredentials;

            // Only the explicit Windows password is capped here; the forms password keeps its
            // designer length.
            txtPassword.MaxLength = 128;

            // set description label text
            descriptionLabel.Text = StringExpander.ExpandTokenisedString(Resources.STR_OPENTARGET);
        }
        #endregion

        #region event handlers
        #region OnSetActive
        /// <summary>
        /// This event is called when the wizard page becomes active.
        /// </summary>
        public override void OnSetActive()
        {
            const string methodName = "OpenTargetPage.OnSetActive";
            Logger.MethodStart(methodName);

            // The base class runs first so the page is active before the title, Next state and
            // Skip state are set on WizardMain.
            base.OnSetActive();

            WizardMain.Text = StringExpander.ExpandTokenisedString(Resources.STR_DATA_WIZARD_TITLE);

            // Recomputes Next from the values already in the controls, which may have been
            // pre-filled from history when the page was built.
            SetControlStates();

            DataWizardForm dataWizardForm = WizardMain as DataWizardForm;

            // Skip is turned off only when the owner is a DataWizardForm on the TargetOnly path.
            // Any other owner, including one that is not a DataWizardForm, leaves Skip enabled.
            if (dataWizardForm != null && dataWizardForm.Path == WizardPath.TargetOnly)
            {
                WizardMain.SkipButton.Enabled = false;
            }
            else
            {
                WizardMain.SkipButton.Enabled = true;
            }

            // Makes Enter in any field act as Next, which starts the connection test.
            WizardMain.AcceptButton = WizardMain.NextButton;

            Logger.MethodEnd(methodName);
        }
        #endregion

        #region OnWizardNext
        /// <summary>
        /// This event is called when the user clicks the next button.
        /// </summary>
        public override int OnWizardNext()
        {
            const string methodName = "OpenTargetPage::OnWizardNext";
            Logger.MethodStart(methodName);

            // ValidateForm shows its own message box on failure, so the false branch only logs and
            // returns -1 to stay on this page.
            if (ValidateForm())
            {
                // Save the changes to the user name and URL in the registry
                cbUserName.UpdateHistoryStrings(false);
                cbURL.UpdateHistoryStrings(false);
                cbDomain.UpdateHistoryStrings(false);

                // The radio states are saved as three separate flags, which the constructor reads
                // back on the next visit.
                Settings.Default.SelectWindowsAuthentication = rbWindowsAuthentication.Checked;
                Settings.Default.CheckUseNewTargetCredentials = rbNewWindowsAuthentication.Checked;
                Settings.Default.SelectFormsAuthentication = rbFormAuthentication.Checked;

                cbFormUsername.UpdateHistoryStrings(false);

                // Settings and histories are saved before the auto-connect check, so they persist
                // even if the Copy Service check later fails.
                Settings.Default.Save();

                Logger.MethodEnd(methodName);

                // if auto connect is enabled
                if (Settings.Default.AutoConnectToActs)
                {
                    // ... then validate copy service
                    bool versionMismatch = false;

                    // A failure can mean an invalid token, an exception, or a version outside the
                    // supported range; only the last one sets versionMismatch.
                    bool agentValid = ValidateAgentForContentTransferService(out versionMismatch);

                    if (!agentValid)
                    {
                        // Test to see if the validation failure was caused by a version mismatch
                        // Version mismatches are treated as warnings; the user may choose to connect anyway.
                        if (versionMismatch)
                        {
                            // Shows a Yes/No warning and returns true only on Yes, so the user can
                            // go on with an unsupported Copy Service version.
                            agentValid = ValidateAgentForContentTransferService(StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_COPY_SERVICE_NOT_SUPPORTED),
                                                                      StringExpander.ExpandTokenisedString(Resources.STR_ERROR_COPY_SERVICE_NOT_SUPPORTED_CONNECT_ANYWAY), null);
                        }
                        else
                        {
                            // Failures that are not version mismatches fall through to the normal
                            // next-page navigation instead of closing the wizard.
                            return base.OnWizardNext();
                        }
                    }

                    if (agentValid)
                    {
                        // Get a reference to the target wizard form
                        DataWizardForm dataWizardForm = (DataWizardForm)WizardMain;

                        // Create the target connection builder
                        dataWizardForm.TargetConnection = GenerateConnectionBuilder();

                        // Clear out our set target page connection string
                        Settings.Default.SetTargetPageConnectionString = null;

                        // Now exit the wizard as we have validated the target
                        WizardMain.DialogResult = DialogResult.OK;
                        // The builder was just created, which stored it in
                        // SetTargetPageConnectionString; clearing that setting before Close means
                        // OnWizardClosing does not rebuild the connection a second time.
                        WizardMain.Close();

                        // Return -1 as this means don't go to next page
                        return -1;
                    }

                    // Reached when the user answers No to the version warning: the wizard stays on
                    // this page.
                    return -1;
                }
                // Without auto-connect, SetTargetPageConnectionString keeps the builder stored
                // during validation, and OnWizardClosing uses it if the wizard later closes with
                // OK.
                return base.OnWizardNext();
            }

            Logger.MethodEnd(methodName, "form invalid");
            return -1;
        } // OnWizardNext
        #endregion

        #region OnWizardBack
        /// <summary>
        /// This event is called when the user clicks the back button.
        /// </summary>
        public override int OnWizardBack()
        {
            const string methodName = "OpenTargetPage::OnWizardBack";
            Logger.MethodStart(methodName);

            Logger.MethodEnd(methodName);
            // Logging only; navigation is left to the base class.
            return base.OnWizardBack();
        }
        #endregion

        #region OnWizardSkip
        public override int OnWizardSkip()
        {
            const string methodName = "OpenTargetPage::OnWizardSkip";
            Logger.MethodStart(methodName);

            // Skip closes the wizard with OK but without a target: TargetConnection and the stored
            // builder are both cleared, so OnWizardClosing finds nothing to rebuild.
            base.OnWizardSkip();

            DataWizardForm dataWizardForm = WizardMain as DataWizardForm;
            WizardMain.DialogResult = DialogResult.OK;

            if (dataWizardForm != null)
            {
                dataWizardForm.TargetConnection = null;
            }

            // Clear out our *set* target page connection string
            Settings.Default.SetTargetPageConnectionString = null;

            WizardMain.Close();

            Logger.MethodEnd(methodName);
            // Returns 0 after closing the window itself, unlike Next, which returns -1 to stay on
            // the page.
            return 0;
        } // OnWizardSkip
        #endregion

        #region OnWizardClosing
        public override void OnWizardClosing(DialogResult res)
        {
            // If Copy Service is transferring, then skip re-connecting here
            if (!SharePointClmSecurity.CheckAgentStatus(this, PowerControlsAgent.CopyServiceAgent))
            {
                const string methodName = "OpenTargetPage::OnWizardClosing";
                Logger.MethodStart(methodName);

                // Rebuilds the target connection from the current controls only when the wizard
                // closed with OK and a builder is still stored. Skip and auto-connect Next leave
                // the stored builder null, so they never reach this branch.
                if (res == DialogResult.OK && Settings.Default.SetTargetPageConnectionString != null)
                {
                    DataWizardForm dataWizardForm = (DataWizardForm)WizardMain;
                    dataWizardForm.TargetConnection = GenerateConnectionBuilder();
                }
                Logger.MethodEnd(methodName);
            }
        } // OnWizardClosing
        #endregion

        #region ValidateForm
        private bool ValidateForm()
        {
            const string methodName = "OpenTargetPage.ValidateForm";
            Logger.MethodStart(methodName);

            // Runs first so the trimmed URL without a trailing slash is what the connection and
            // the later saved history use.
            ValidateUrl();

            // Order matters: the connection test creates the provider that ValidateSPVersion
            // queries. Each failing check shows its own message, so the first failure stops the
            // chain.
            if (!ValidateWSServerConnection())
            {
                Logger.MethodEnd(methodName);
                return false;
            }

            if (!ValidateSPVersion())
            {
                Logger.MethodEnd(methodName);
                return false;
            }
            Logger.MethodEnd(methodName);
            return true;
        }
        #endregion

        #region ValidateSPVersion
        private bool ValidateSPVersion()
        {
            const string methodName = "OpenTargetPage::ValidateSPVersion";
            Logger.MethodStart(methodName);
            string errorCaption = string.Empty;
            string errorText = string.Empty;
            bool spVersionSupported = false;

            try
            {
                // A comma-separated list of version numbers, each converted with Convert.ToInt16
                // and compared to the server's value. For example, "14,15" with a server reporting
                // 15 fails on the first entry and matches on the second. A value that is not
                // numeric throws, and the try block has no catch, so the exception reaches the
                // caller.
                string supportedSPVersion = ConfigurationManager.AppSettings["SupportedSPVersion"];
              
                foreach (string  supportedVersion in supportedSPVersion.Split(','))
                {
                    if (sharePointWSDataStoreDataProvider.GetSharePointVersion() == Convert.ToInt16(supportedVersion))
                    {
                        spVersionSupported = true;
                        break;
                    }                    
                }

                if (!spVersionSupported)
                {
                    Logger.MethodEnd(methodName, "SharePoint version not supported");
                    //------------ERROR-------------------------------
                    errorCaption = StringExpander.ExpandTokenisedString(Resources.STR_TW_UNSUPPORTED_VERSION_CAPTION);
                    errorText = StringExpander.ExpandTokenisedString(Resources.STR_TW_UNSUPPORTED_VERSION_TEXT);
                    // Focus goes to the URL box, because a different site is the only fix the page
                    // offers.
                    ValidationError(errorCaption, errorText, cbURL);
                }
                return spVersionSupported;
            }
            finally
            {
                Logger.MethodEnd(methodName);
            }
        }
        #endregion

        #region ValidateAgentForContentTransferService
        /// <summary>
        /// Checks the Copy Service heartbeat and version when the Copy Service agent is active
        /// </summary>
        private bool ValidateAgentForContentTransferService(out bool versionMismatch)
        {
            const string methodName = "OpenACTSPage::ValidateAgentForContentTransferService";
            Logger.MethodStart(methodName);

            // Must be set before any return because it is an out parameter; it becomes true only
            // on the unsupported-version path.
            versionMismatch = false;

            try
            {
                // When CheckAgentStatus reports false for the Copy Service agent, there is nothing
                // to check and the agent counts as valid without a heartbeat.
                if (!SharePointClmSecurity.CheckAgentStatus(this, PowerControlsAgent.CopyServiceAgent))
                {
                    return true;
                }

                // Uses the provider opened by ValidateWSServerConnection, so this must run after
                // ValidateForm has succeeded.
                Service.Types.HeartbeatResponse heartbeatResponse = sharePointWSDataStoreDataProvider.Heartbeat();

                if (heartbeatResponse.TokenStatus == Service.Types.TokenStatus.Valid)
                {
                    if (!PowerControlsStaticFunctions.IsActsVersionSupported(heartbeatResponse))
                    {
                        Logger.MethodEnd(methodName, $"Copy Service version not supported: {heartbeatResponse.ServiceVersion} to {heartbeatResponse.ServiceMaxVersion}.");
                        versionMismatch = true;
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    Logger.MethodEnd(methodName, "Invalid token");
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the status check or the heartbeat is logged and turned into a
                // plain failure with versionMismatch left false.
                Logger.Write(string.Format("{0} - Exception {1}", methodName, ex.Message), TraceLevel.Error);
                // No response or error in response so ACTS not running.
                Logger.MethodEnd(methodName, ("Not available"));
                return false;
            }
            finally
            {
                Logger.MethodEnd(methodName, "Valid");
            }
        }
        #endregion

        #region ValidateUrl
        private void ValidateUrl()
        {
            const string methodName = "OpenTargetPage::ValidateUrl";
            Logger.MethodStart(methodName);

            try
            {
                // Check for a trailing "/" on the URL
                if (!string.IsNullOrEmpty(cbURL.Text.Trim()))
                {
                    if (cbURL.Text.Trim().Substring(cbURL.Text.Trim().Length - 1, 1) == "/")
                    {
                        // Strip off the ending "/"
                        cbURL.Text = cbURL.Text.Trim().Substring(0, cbURL.Text.Trim().Length - 1);

                        // Revalidate the URL
                        ValidateUrl();
                    }
                }
            }
            finally
            {
                Logger.MethodEnd(methodName);
            }
        }
        #endregion

        #region ValidateWSServerConnection
        private bool ValidateWSServerConnection()
        {
            const string methodName = "OpenTargetPage.ValidateWSServerConnection";
            Logger.MethodStart(methodName);

            // Unresolved resource tokens are kept in these variables and expanded only once, just
            // before the message is shown. An exception type not handled by a specific catch keeps
            // this generic text with focus on the URL box.
            string errorCaption = Resources.STR_CAPTION_GENERICERROR;
            // default to standard instance connection error text
            string errorText = Resources.STR_PROMPT_GENERICOPENTARGETERR;
            Control controlToFocus = cbURL;

            try
            {
                // Building the connection also stores it in SetTargetPageConnectionString, even
                // when the connection then fails.
                SharePointWSConnectionStringBuilder sharePointConnectionStringBuilder = GenerateConnectionBuilder();

                // The wait cursor is restored when the using block ends, whether the connection
                // succeeds or throws.
                using (new WaitCursor())
                {
                    // Open the connection
                    Logger.Write(string.Format("{0} - Connecting to URL '{1}'", methodName, cbURL.Text));

                    sharePointWSDataStoreDataProvider = new SharePointWSDataStoreDataProvider();

                    // Create the first connection to SharePoint web service which will initate authentication at the IIS level
                    sharePointWSDataStoreDataProvider.OpenConnection(sharePointConnectionStringBuilder);
                    Logger.Write(string.Format("{0} - Opening connection.", methodName));
                    // Opening alone is not treated as proof; fetching the root site is the call
                    // that must succeed before the page accepts the URL and credentials.
                    sharePointWSDataStoreDataProvider.GetRootLevelSite();

                    return true;
                }
            }
            catch (UriFormatException uriFormatException)
            {
                Logger.Write(string.Format("{0} - UriFormatException trying to connect to server '{1}'.",
                    methodName, uriFormatException.Message));

                errorCaption = Resources.STR_TW_INVALID_URL_CAPTION;
                errorText = Resources.STR_TW_INVALID_URL_TEXT;
            }
            catch (WebException webException)
            {
                Logger.Write(string.Format("{0} - WebException trying to connect to server '{1}'.",
                   methodName, webException.Message));

                // Only a ProtocolError carries an HTTP response, which the status code and header
                // checks below read.
                if (webException.Status == WebExceptionStatus.ProtocolError)
                {
                    if (((HttpWebResponse)webException.Response).StatusCode == HttpStatusCode.Unauthorized ||
                        ((HttpWebResponse)webException.Response).StatusCode == HttpStatusCode.Forbidden)
                    {
                        string authenticateType = ((HttpWebResponse)webException.Response).GetResponseHeader("WWW-Authenticate");

                        // A server asking for Basic authentication while current Windows login is
                        // chosen needs explicit credentials. The message therefore points the user
                        // to the explicit Windows option and clears the domain.
                        if (!string.IsNullOrEmpty(authenticateType) && authenticateType.StartsWith("Basic", StringComparison.OrdinalIgnoreCase)
                            && rbWindowsAuthentication.Checked == true)
                        {
                            errorCaption = Resources.STR_TW_INVALID_USER_CAPTION;
                            errorText = Resources.STR_TW_BASIC_AUTHENTICATION_CREDENTIALS_REQUIRED;
                            controlToFocus = rbNewWindowsAuthentication;

                            cbDomain.ResetText();
                        }
                        else
                        {
                            errorCaption = Resources.STR_TW_INVALID_USER_CAPTION;
                            errorText = Resources.STR_TW_INVALID_USER_TEXT;
                            controlToFocus = cbUserName;
                        }
                    }
                    else
                    {
                        errorCaption = Resources.STR_TW_INVALID_URL_CAPTION;
                        errorText = Resources.STR_TW_INVALID_URL_TEXT;
                        controlToFocus = cbUserName;
                    }
                }
                else if (webException.Status == WebExceptionStatus.Timeout)
                {
                    errorCaption = Resources.STR_TW_TIMEOUT_CAPTION;
                    errorText = Resources.STR_TW_TIMEOUT_TEXT;
                }
                else
                {
                    errorCaption = Resources.STR_TW_INVALID_URL_CAPTION;
                    errorText = Resources.STR_TW_INVALID_URL_TEXT;
                }
            }
            catch (SoapException soapException)
            {
                if (soapException.Detail != null && !string.IsNullOrEmpty(soapException.Detail.InnerText))
                {
                    Logger.Write(string.Format("{0} - SoapException trying to connect to server '{1}'.",
                       methodName, soapException.Detail.InnerText));
                }
                else
                {
                    Logger.Write(string.Format("{0} - SoapException trying to connect to server '{1}'.",
                       methodName, soapException.Message));
                }

                // Only this exact code in the last child of the SOAP detail element is shown as
                // access denied; every other SOAP fault is reported as a bad URL.
                if (soapException.Detail != null && soapException.Detail.LastChild != null
                    && soapException.Detail.LastChild.InnerText == "0x81020071")
                {
                    errorCaption = Resources.STR_CAPTION_ACCESSDENIED;
                    errorText = Resources.STR_PROMPT_NO_ACCESS_LOCK;
                }
                else
                {
                    errorCaption = Resources.STR_TW_INVALID_URL_CAPTION;
                    errorText = Resources.STR_TW_INVALID_URL_TEXT;
                }
            }
            catch (AuthenticationException authenticationException)
            {
                Logger.Write(string.Format("{0} - Exception trying to connect to server. {1}",
                   methodName, authenticationException.Message));

                errorCaption = Resources.STR_TW_INVALID_USER_CAPTION;
                errorText = Resources.STR_TW_INVALID_USER_TEXT;
                controlToFocus = cbUserName;
            }
            catch (NotSupportedException notSupportedException)
            {
                Logger.Write(string.Format("{0} - Exception trying to connect to server '{1}'.",
                   methodName, notSupportedException.Message));

                errorCaption = Resources.STR_TW_INVALID_URL_CAPTION;
                errorText = Resources.STR_TW_INVALID_URL_TEXT;
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception trying to connect to server '{1}'.",
                   methodName, ex.Message));
            }

            // Expands the tokens of whichever caption and text the matching branch chose; success
            // has already returned inside the try block.
            errorCaption = StringExpander.ExpandTokenisedString(errorCaption);
            errorText = StringExpander.ExpandTokenisedString(errorText);

            ValidationError(errorCaption, errorText, controlToFocus);
            Logger.MethodEnd(methodName);
            return false;
        }
        #endregion

        #region GenerateConnectionBuilder
        private SharePointWSConnectionStringBuilder GenerateConnectionBuilder()
        {
            const string methodName = "OpenTargetPage::GenerateConnectionBuilder";
            Logger.MethodStart(methodName);

            // The builder takes the trimmed URL. With current Windows login chosen, no user,
            // password or domain is set on it.
            SharePointWSConnectionStringBuilder sharePointWSConnectionStringBuilder = new SharePointWSConnectionStringBuilder(cbURL.Text.Trim());

            sharePointWSConnectionStringBuilder.LookupThreshold = Settings.Default.LookupThreshold;

            if (rbNewWindowsAuthentication.Checked)
            {
                sharePointWSConnectionStringBuilder.UserName = cbUserName.Text.Trim();
                sharePointWSConnectionStringBuilder.Password = txtPassword.Text.Trim();
                sharePointWSConnectionStringBuilder.Domain = cbDomain.Text.Trim();

                // When CheckAgentStatus reports true, the explicit Windows credentials are copied
                // into the ACTS fields as well.
                if (SharePointClmSecurity.CheckAgentStatus(this, PowerControlsAgent.CopyServiceAgent))
                {
                    sharePointWSConnectionStringBuilder.ACTSUserName = cbUserName.Text.Trim();
                    sharePointWSConnectionStringBuilder.ACTSPassword = txtPassword.Text.Trim();
                    sharePointWSConnectionStringBuilder.ACTSDomain = cbDomain.Text.Trim();
                }
            }
            else if (rbFormAuthentication.Checked)
            {
                sharePointWSConnectionStringBuilder.FormsUserName = cbFormUsername.Text.Trim();
                sharePointWSConnectionStringBuilder.FormsPassword = txtFormPassword.Text.Trim();
            }

            // A port is set only under the same agent condition. A blank or whitespace-only
            // PortNumber setting falls back to the DefaultPortNumber app setting.
            if (SharePointClmSecurity.CheckAgentStatus(this, PowerControlsAgent.CopyServiceAgent))
            {
                // Check for user supplied port number
                if (string.IsNullOrWhiteSpace(Settings.Default.PortNumber))
                {
                    // If user has not supplied a port number, then load the default port number from a configuration setting.
                    sharePointWSConnectionStringBuilder.Port = ConfigurationManager.AppSettings["DefaultPortNumber"];
                }
                else
                {
                    // Or load the user supplied port number
                    sharePointWSConnectionStringBuilder.Port = Settings.Default.PortNumber;
                }
            }

            if (Settings.Default.CheckPrincipals)
            {
                IHistoryComboBoxProvider principalsProvider = new HistoryComboProvider("SharePointPrincipals");

                // Only the first principal in the saved history is used; an empty history leaves
                // UserPrincipalName unset.
                if (principalsProvider.Strings.Count > 0)
                {
                    // Only load the first entry in the list
                    sharePointWSConnectionStringBuilder.UserPrincipalName = principalsProvider.Strings[0];
                }
            }

            // Store the temporary connection string builder
            Settings.Default.SetTargetPageConnectionString = sharePointWSConnectionStringBuilder;

            Logger.MethodEnd(methodName);
            return sharePointWSConnectionStringBuilder;
        }
        #endregion

        #region ValidationError
        /// <summary>
        /// Focus is moved before the modal message box so that the named control is active after
        /// the user dismisses it.
        /// </summary>
        private void ValidationError(string errorCaption, string errorText, Control controlToFocus)
        {
            if (controlToFocus != null)
            {
                controlToFocus.Focus();
            }

            MessageBox.Show(errorText, errorCaption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }

        /// <summary>
        /// Same shape as ValidationError but with a Yes/No warning: returns true only when the user
        /// answers Yes.
        /// </summary>
        private bool ValidateAgentForContentTransferService(string errorCaption, string errorText, Control controlToFocus)
        {
            if (controlToFocus != null)
            {
                controlToFocus.Focus();
            }

            if (MessageBox.Show(errorText, errorCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region SetControlStates
        private void SetControlStates()
        {
            bool validStates = false;

            if (cbURL.Text.Length > 0)
            {
                // Because && binds tighter than ||, this reads as: current Windows login, or
                // explicit Windows with user name and password filled in, or forms with user name
                // and password filled in. The domain is never required. For example, an explicit
                // Windows choice with user "a" and an empty password leaves Next disabled.
                if (rbWindowsAuthentication.Checked ||
                    (rbNewWindowsAuthentication.Checked && cbUserName.Text.Length > 0 && txtPassword.Text.Length > 0 ||
                     rbFormAuthentication.Checked && cbFormUsername.Text.Length > 0 && txtFormPassword.Text.Length > 0)
                    )
                {
                    validStates = true;
                }
            }

            // WizardMain can be null while the page is not yet attached to a wizard, for instance
            // when a control event fires during construction.
            if (WizardMain != null)
            {
                WizardMain.NextButton.Enabled = validStates;
            }
        }
        #endregion
        #endregion
        #region Event handlers
        /// <summary>
        /// Wired to the TextChanged events of both txtPassword and cbUserName, so typing
        /// credentials re-evaluates Next.
        /// </summary>
        private void cbSqlServerName_TextChanged(object sender, EventArgs e)
        {
            SetControlStates();
        }

        private void cbAuthentication_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetControlStates();
        }

        private void cbSqlServerName_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetControlStates();
        }

        /// <summary>
        /// Setting Handled to true drops the keystroke for any character that
        /// SQLServerNameValidator rejects.
        /// </summary>
        private void cbSqlServerName_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = SQLServerNameValidator.IsInvalidSQLChar(e.KeyChar);
        }

        private void cbSharePointConfigDatabase_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetControlStates();
        }

        private void cbUserName_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetControlStates();
        }

        private void cbURL_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetControlStates();
        }

        private void cbURL_TextChanged(object sender, EventArgs e)
        {
            SetControlStates();
        }

        private void cbDomain_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetControlStates();
        }

        private void cbDomain_TextChanged(object sender, EventArgs e)
        {
            SetControlStates();
        }

        /// <summary>
        /// DragEnter accepts only text, so the data read here is text. Setting Text fires
        /// cbURL_TextChanged, which updates Next.
        /// </summary>
        private void cbURL_DragDrop(object sender, DragEventArgs e)
        {
            ((ComboBox)sender).Text = (String)(e.Data.GetData(DataFormats.Text));
        }

        private void cbURL_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        #endregion

        /// <summary>
        /// Runs for every radio button change, including the unchecking of the previous choice, so
        /// each field group is enabled only while its own option is checked.
        /// </summary>
        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Form authentication
            cbFormUsername.Enabled = rbFormAuthentication.Checked;
            txtFormPassword.Enabled = rbFormAuthentication.Checked;

            // New Windows authentication
            cbUserName.Enabled = rbNewWindowsAuthentication.Checked;
            txtPassword.Enabled = rbNewWindowsAuthentication.Checked;
            cbDomain.Enabled = rbNewWindowsAuthentication.Checked;

            SetControlStates();
        }

        private void cbFormUsername_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetControlStates();
        }

        private void cbFormUsername_TextChanged(object sender, EventArgs e)
        {
            SetControlStates();
        }

        private void txtFormPassword_TextChanged(object sender, EventArgs e)
        {
            SetControlStates();
        }

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when called from Dispose, not from
            // finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenTargetPage));
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.headerLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbNewWindowsAuthentication = new System.Windows.Forms.RadioButton();
            this.rbFormAuthentication = new System.Windows.Forms.RadioButton();
            this.rbWindowsAuthentication = new System.Windows.Forms.RadioButton();
            this.cbFormUsername = new Valnenix.Controls.HistoryComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.txtFormPassword = new System.Windows.Forms.TextBox();
            this.cbDomain = new Valnenix.Controls.HistoryComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cbUserName = new Valnenix.Controls.HistoryComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbURL = new Valnenix.Controls.HistoryComboBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // descriptionLabel
            // 
            resources.ApplyResources(this.descriptionLabel, "descriptionLabel");
            this.descriptionLabel.Name = "descriptionLabel";
            // 
            // headerLabel
            // 
            resources.ApplyResources(this.headerLabel, "headerLabel");
            this.headerLabel.Name = "headerLabel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.TextChanged += new System.EventHandler(this.cbSqlServerName_TextChanged);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.rbNewWindowsAuthentication);
            this.groupBox1.Controls.Add(this.rbFormAuthentication);
            this.groupBox1.Controls.Add(this.rbWindowsAuthentication);
            this.groupBox1.Controls.Add(this.cbFormUsername);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.txtFormPassword);
            this.groupBox1.Controls.Add(this.cbDomain);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.cbUserName);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.txtPassword);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // rbNewWindowsAuthentication
            // 
            resources.ApplyResources(this.rbNewWindowsAuthentication, "rbNewWindowsAuthentication");
            this.rbNewWindowsAuthentication.Name = "rbNewWindowsAuthentication";
            this.rbNewWindowsAuthentication.TabStop = true;
            this.rbNewWindowsAuthentication.UseVisualStyleBackColor = true;
            this.rbNewWindowsAuthentication.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // rbFormAuthentication
            // 
            resources.ApplyResources(this.rbFormAuthentication, "rbFormAuthentication");
            this.rbFormAuthentication.Name = "rbFormAuthentication";
            this.rbFormAuthentication.TabStop = true;
            this.rbFormAuthentication.UseVisualStyleBackColor = true;
            this.rbFormAuthentication.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // rbWindowsAuthentication
            // 
            resources.ApplyResources(this.rbWindowsAuthentication, "rbWindowsAuthentication");
            this.rbWindowsAuthentication.Checked = true;
            this.rbWindowsAuthentication.Name = "rbWindowsAuthentication";
            this.rbWindowsAuthentication.TabStop = true;
            this.rbWindowsAuthentication.UseVisualStyleBackColor = true;
            this.rbWindowsAuthentication.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // cbFormUsername
            // 
            resources.ApplyResources(this.cbFormUsername, "cbFormUsername");
            this.cbFormUsername.FormattingEnabled = true;
            this.cbFormUsername.HistoryProvider = null;
            this.cbFormUsername.IgnoreCase = true;
            this.cbFormUsername.MaxHistoryCount = 5;
            this.cbFormUsername.Name = "cbFormUsername";
            this.cbFormUsername.SelectedIndexChanged += new System.EventHandler(this.cbFormUsername_SelectedIndexChanged);
            this.cbFormUsername.TextChanged += new System.EventHandler(this.cbFormUsername_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // txtFormPassword
            // 
            resources.ApplyResources(this.txtFormPassword, "txtFormPassword");
            this.txtFormPassword.Name = "txtFormPassword";
            this.txtFormPassword.UseSystemPasswordChar = true;
            this.txtFormPassword.TextChanged += new System.EventHandler(this.txtFormPassword_TextChanged);
            // 
            // cbDomain
            // 
            resources.ApplyResources(this.cbDomain, "cbDomain");
            this.cbDomain.FormattingEnabled = true;
            this.cbDomain.HistoryProvider = null;
            this.cbDomain.IgnoreCase = true;
            this.cbDomain.MaxHistoryCount = 5;
            this.cbDomain.Name = "cbDomain";
            this.cbDomain.SelectedIndexChanged += new System.EventHandler(this.cbDomain_SelectedIndexChanged);
            this.cbDomain.TextChanged += new System.EventHandler(this.cbDomain_TextChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // cbUserName
            // 
            resources.ApplyResources(this.cbUserName, "cbUserName");
            this.cbUserName.FormattingEnabled = true;
            this.cbUserName.HistoryProvider = null;
            this.cbUserName.IgnoreCase = true;
            this.cbUserName.MaxHistoryCount = 5;
            this.cbUserName.Name = "cbUserName";
            this.cbUserName.SelectedIndexChanged += new System.EventHandler(this.cbUserName_SelectedIndexChanged);
            this.cbUserName.TextChanged += new System.EventHandler(this.cbSqlServerName_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cbURL
            // 
            this.cbURL.AllowDrop = true;
            resources.ApplyResources(this.cbURL, "cbURL");
            this.cbURL.FormattingEnabled = true;
            this.cbURL.HistoryProvider = null;
            this.cbURL.IgnoreCase = true;
            this.cbURL.MaxHistoryCount = 5;
            this.cbURL.Name = "cbURL";
            this.cbURL.SelectedIndexChanged += new System.EventHandler(this.cbURL_SelectedIndexChanged);
            this.cbURL.TextChanged += new System.EventHandler(this.cbURL_TextChanged);
            this.cbURL.DragDrop += new System.Windows.Forms.DragEventHandler(this.cbURL_DragDrop);
            this.cbURL.DragEnter += new System.Windows.Forms.DragEventHandler(this.cbURL_DragEnter);
            // 
            // OpenTargetPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cbURL);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.headerLabel);
            this.Name = "OpenTargetPage";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
