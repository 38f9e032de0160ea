
/*
 * Collects the port and Windows credentials for the Agent for Content Transfer Service in a data
 * wizard, checks them against the live service, and keeps the choices in user settings. The
 * constructor fills the controls from settings and history lists, and every control event funnels
 * into SetControlStates, which enables Next only when the required fields are filled. On Next,
 * ValidateForm runs port range, connection, SharePoint version and heartbeat checks in that order,
 * because the connection check creates the provider the later two query. The connection builder
 * held in Settings.Default.SetTargetPageConnectionString is shared state:
 * GenerateConnectionBuilder writes the form values into it, Skip sets it to null, and closing with
 * OK turns it into the wizard's TargetConnection.
 */
using WaitCursor = Valnenix.General.RAII.WaitCursor;

namespace Valnenix.PowerControls.SharePoint
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Net;
    using System.ServiceModel.Security;
    using System.Web.Services.Protocols;
    using System.Windows.Forms;
    using Valnenix.Config.ConfigLoader.Types;
    using Valnenix.CLM.SharedTypes.PowerControlsAgents;
    using Valnenix.Controls;
    using Valnenix.Data.SharePoint;

    using Valnenix.Diagnostics;

    using Valnenix.Help.HelpProvider;

    using Valnenix.PowerControls.SharePoint.Properties;

    using Resources = Valnenix.PowerControls.SharePoint.Properties.Resources;
    using System.Diagnostics;
    using Valnenix.PowerControls.Controls.DataWizard;

    /// <summary>
    /// The Connect to ACTS page extends the wizard page base
    /// </summary>
    public class OpenACTSPage : WizardPageBase
    {
        /// <summary>
        /// Object variable to store SPDS Data Store
        /// </summary>
        private SharePointWSDataStoreDataProvider sharePointWSDataStoreDataProvider;
        /// <summary>
        /// Designer-created controls. The three credential boxes and the UPN box start disabled and
        /// are enabled only by the radio button and checkbox handlers below.
        /// </summary>
        private Label headerLabel;
        private TextBox txtPort;
        private GroupBox groupBox1;
        private CheckBox chkPrincipals;
        private Valnenix.Controls.HistoryComboBox cbPrincipals;
        private Label label6;
        private Valnenix.Controls.HistoryComboBox cbDomain;
        private Label label4;
        private Valnenix.Controls.HistoryComboBox cbUserName;
        private Label label3;
        private Label label5;
        private TextBox txtPassword;
        private Label label2;
        private Label descriptionLabel;
        private RadioButton rbNewCredentials;
        private RadioButton rbSystemCredentials;
        #region Construction & Initialisation

        /// <summary>
        /// Constructor for the Open ACTS wizard page
        /// </summary>
        public OpenACTSPage(IHelpProvider helpProvider ) : base(helpProvider)
        {
            // InitializeComponent must run first because every following line touches controls it
            // creates. Its handlers are already wired, so the assignments below raise TextChanged
            // and CheckedChanged events.
            this.InitializeComponent();
            this.helpTopicId = 1094;

            // The saved port wins over the app setting, and either replaces the designer's default
            // text. For example, an empty saved port with DefaultPortNumber set to 4573 shows
            // 4573.
            this.txtPort.Text = Settings.Default.PortNumber != string.Empty 
                                    ? Settings.Default.PortNumber 
                                    : ConfigurationManager.AppSettings["DefaultPortNumber"];

            // Each history combo loads its saved entries and preselects the first, so a returning
            // user sees the last values they used.
            this.cbUserName.HistoryProvider = new HistoryComboProvider( "AuthenticationUserName" );
            this.cbUserName.LoadStrings();
            if( this.cbUserName.Items.Count > 0 )
            {
                this.cbUserName.SelectedIndex = 0;
            }

            // Domain history is kept under its own key, separate from the user name history.
            this.cbDomain.HistoryProvider = new HistoryComboProvider( "SharePointDomain" );
            this.cbDomain.LoadStrings();
            if (this.cbDomain.Items.Count > 0)
            {
                this.cbDomain.SelectedIndex = 0;
            }

            // UPN history is loaded even while the UPN box is disabled, so its text is ready when
            // the checkbox is ticked.
            this.cbPrincipals.HistoryProvider = new HistoryComboProvider("SharePointPrincipals");
            this.cbPrincipals.LoadStrings();
            if (this.cbPrincipals.Items.Count > 0)
            {
                this.cbPrincipals.SelectedIndex = 0;
            }

            // A saved value that matches neither case leaves both radio buttons unchecked, and
            // SetControlStates then keeps Next disabled until the user picks one.
            switch ((ACTSAuthType)Settings.Default.ActsAuthentication)
            {
                case ACTSAuthType.UseSystem:
                    // Checking a radio button raises radioButton_CheckChanged, which enables or
                    // disables the credential boxes to match.
                    this.rbSystemCredentials.Checked = true;
                    break;

                case ACTSAuthType.UseNew:
                    this.rbNewCredentials.Checked = true;
                    break;
            }

            // Restoring the checkbox raises chkPrincipals_CheckedChanged, which enables the UPN
            // box when it is ticked.
            this.chkPrincipals.Checked = Settings.Default.CheckPrincipals;

            // This replaces the password length limit set in InitializeComponent.
            this.txtPassword.MaxLength = 128;

            // The description text is expanded from a tokenised resource rather than set in the
            // designer.
            this.descriptionLabel.Text = StringExpander.ExpandTokenisedString(Resources.STR_OPEN_ACTS);
        }
        #endregion Construction & Initialisation

        #region Event Handlers

        /// <summary>
        /// Control generated event handler
        /// </summary>
        public override void OnSetActive()
        {
            // Runs each time the wizard shows this page, so the Next, Skip and Accept button
            // states are set again on every visit.
            const string method = "OpenACTSPage.OnSetActive";
            Logger.MethodStart(method);         

            base.OnSetActive();

            // The Next button belongs to the wizard, so its state has to be recomputed here. Until
            // the page is active it may reflect a different page.
            this.SetControlStates();            

            // in target only open path we don't need the skip button
            DataWizardForm dataWizard = WizardMain as DataWizardForm;
            // The as-cast yields null when the host is not a DataWizardForm, and that case falls
            // through to enabling Skip.
            if (dataWizard != null && dataWizard.Path == WizardPath.TargetOnly)
            {
                WizardMain.SkipButton.Enabled = false;
            }
            else
            {
                WizardMain.SkipButton.Enabled = true;
            }

            // get the properties set previously if we are in the windows authentication path
            if (Settings.Default.SelectWindowsAuthentication && Settings.Default.CheckUseNewTargetCredentials)
            {                
                // Checking this button enables the credential boxes. The Text assignments below
                // then raise TextChanged, which re-runs SetControlStates with the copied values.
                this.rbNewCredentials.Checked = true;
               
                // Each credential is copied only if the builder holds that key, so a missing key
                // leaves whatever the history combo preselected.
                SharePointWSConnectionStringBuilder targetConnection = Settings.Default.SetTargetPageConnectionString;
                if (targetConnection != null)
                {
                    if (targetConnection.ContainsKey(SharePointWSConnectionStringBuilder.USERNAME))
                    {
                        this.cbUserName.Text = targetConnection.UserName;
                    }

                    if (targetConnection.ContainsKey(SharePointWSConnectionStringBuilder.PASSWORD))
                    {
                        this.txtPassword.Text = targetConnection.Password;
                    }

                    if (targetConnection.ContainsKey(SharePointWSConnectionStringBuilder.DOMAIN))
                    {
                        this.cbDomain.Text = targetConnection.Domain;
                    }
                }
            }
            // Makes Enter act as Next while this page is shown.
            this.WizardMain.AcceptButton = this.WizardMain.NextButton;

            Logger.MethodEnd(method);
        }

        /// <summary>
        /// Event handler, fired when the Next button is pressed.
        /// </summary>
        public override int OnWizardNext()
        {
            // The history lists and settings are updated only after every check in ValidateForm
            // passes, so a rejected attempt leaves the saved values unchanged.
            const string method = "OpenACTSPage::OnWizardNext";
            Logger.MethodStart(method);

             // action depending on which control was selected
            if (this.ValidateForm())
            {
                // Passing false to each history update records the typed values before the
                // settings are saved.
                this.cbUserName.UpdateHistoryStrings(false);
                this.cbDomain.UpdateHistoryStrings(false);
                this.cbPrincipals.UpdateHistoryStrings(false);

                // save the Settings.Default
                Settings.Default.ActsAuthentication = (int)this.GetActsAuthenticationFromForm();
                Settings.Default.CheckPrincipals = this.chkPrincipals.Checked;
                Settings.Default.PortNumber = this.txtPort.Text;
                // Saves the user settings so the constructor can restore these choices next time.
                Settings.Default.Save();

                Logger.MethodEnd(method);
                return base.OnWizardNext();
            }

            Logger.MethodEnd(method, "form invalid");
            // Returning -1 instead of the base result keeps the wizard on this page after a failed
            // check.
            return -1;
        }

        /// <summary>
        /// Event handler, fired when the Back button is pressed.
        /// </summary>
        public override int OnWizardBack()
        {
            // Only adds logging around the base Back behaviour. No settings are saved when going
            // back.
            const string method = "OpenACTSPage::OnWizardBack";
            Logger.MethodStart(method);
           
            Logger.MethodEnd(method);
            return base.OnWizardBack();
        }        

        /// <summary>
        /// Event handler, fired when the Skip button is pressed.
        /// </summary>
        public override int OnWizardSkip()
        {
            const string method = "OpenACTSPage::OnWizardSkip";
            Logger.MethodStart(method);
      
            // After the base handling, the wizard's result is forced to OK so it closes as
            // finished rather than moving to another page.
            base.OnWizardSkip();                                    
            // need to halt the normal wizard processing by setting OK as the response                        
            (WizardMain as DataWizardForm).DialogResult = DialogResult.OK;
            ((DataWizardForm)WizardMain).TargetConnection = null;
            
            // Clearing the shared builder matters for the close path: OnWizardClosing builds a
            // TargetConnection only when this setting is non-null, so a skipped page yields no
            // connection.
            Settings.Default.SetTargetPageConnectionString = null;

            // Returns 0 after closing the wizard directly.
            this.WizardMain.Close();
            Logger.MethodEnd(method);
            return 0;
        }

        /// <summary>
        /// Method is called by the parent window when the wizard wants to close
        /// </summary>
        public override void OnWizardClosing(DialogResult res)
        {
            // Nothing is done, not even logging, unless the agent status check for the open target
            // wizard passes.
            if (SharePointClmSecurity.CheckAgentStatus(this, PowerControlsAgent.OpenTargetWizard))
            {
                const string method = "OpenACTSPage::OnWizardClosing";
                Logger.MethodStart(method);

                // Only an OK close with a builder still present produces a connection. A Skip has
                // already cleared the builder, and a cancel is ignored.
                if (res == DialogResult.OK && Settings.Default.SetTargetPageConnectionString != null)
                {
                    ((DataWizardForm)WizardMain).TargetConnection = this.GenerateConnectionBuilder();
                }

                Logger.MethodEnd(method);
            }
        }

        #endregion

        #region private Functions
        /// <summary>
        /// Validates form and display appropriate errors
        /// </summary>
        /// <returns>True if data is valid</returns>
        private bool ValidateForm()
        {
            // Checks run in a fixed order and stop at the first failure. The connection check must
            // come before the version and heartbeat checks, since it creates
            // sharePointWSDataStoreDataProvider, which both of them call.
            const string method = "OpenACTSPage.ValidateForm";
            Logger.MethodStart(method);
            
            // validate all controls on the form and display error appropriately
            if (!ValidatePort())
            {
                Logger.MethodEnd(method);
                return false;
            }

            if (!ValidateWSServerConnection())
            {
                Logger.MethodEnd(method);
                return false;
            }

            if( !this.ValidateSPVersion() )
            {
                Logger.MethodEnd(method);
                return false;
            }
            
            Logger.MethodEnd(method);
            // The heartbeat check can still return true after a warning if the user chooses to
            // connect anyway.
            return this.ValidateAgentForContentTransferService();
        }

        /// <summary>
        /// Validate port
        /// </summary>
        /// <returns>Valid</returns>
        private bool ValidatePort()
        {
            // Unlike ValidPort, this checks the numeric range: "4573" passes, while "0", "65536"
            // and an empty string fail.
            const string method = "OpenACTSPage::ValidatePort";
            Logger.MethodStart(method);

            string caption = string.Empty;
            string tmp = string.Empty;

            try
            {       
                // If port is outside range then error 
                int port;
                // TryParse fails on empty or non-numeric text, and the short-circuit means the
                // range tests only see a parsed value.
                if(!int.TryParse(this.txtPort.Text, out port) || port < 1 || port > 65535) 
                {
                    caption = StringExpander.ExpandTokenisedString( Resources.STR_TW_PORT_OUTSIDE_RANGE_CAPTION );
                    tmp = StringExpander.ExpandTokenisedString( Resources.STR_TW_PORT_OUTSIDE_RANGE_PROMPT );

                    // Focuses the port box so the user can correct it right after dismissing the
                    // message.
                    this.ValidationError( caption, tmp, this.txtPort );

                    // The finally block logs the method end on both return paths.
                    return false;
                }

                return true;
            }
            finally
            {
                Logger.MethodEnd(method);
            }
        }

        /// <summary>
        /// Validate SharePoint version
        /// </summary>
        /// <returns>Valid</returns>
        private bool ValidateSPVersion()
        {
            // Accepts the server only if its version equals one of the comma-separated entries in
            // the SupportedSPVersion app setting.
            const string method = "OpenACTSPage::ValidateSPVersion";
            Logger.MethodStart(method);

            string caption  = string.Empty;
            string tmp      = string.Empty;

            bool valid      = false;

            try
            {
                // Check for SharePoint supported version, if not supported give an error and return false.
                string[] supportedVersionArray = ConfigurationManager.AppSettings["SupportedSPVersion"].Split(',');

                // For example, with SupportedSPVersion "12,14" and a server reporting 14, the
                // first entry fails and the second sets valid. GetSharePointVersion is called
                // again for each entry.
                foreach (string supportedVersion in supportedVersionArray)
                {
                    // Each entry is converted with Convert.ToInt16, so an entry with surrounding
                    // spaces such as " 14" still parses.
                    if (this.sharePointWSDataStoreDataProvider.GetSharePointVersion() == Convert.ToInt16(supportedVersion))
                    {
                        valid = true;
                        break;
                    }
                }

                if (!valid)
                {
                    Logger.MethodEnd(method, "SharePoint version not supported");
                    caption = StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_TW_UNSUPPORTED_VERSION_CAPTION);
                    tmp = StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_TW_UNSUPPORTED_VERSION_TEXT);
                    // No control is focused because the version depends on the server and cannot
                    // be fixed in a field.
                    this.ValidationError(caption, tmp, null);
                }

                return valid;
            }
            finally
            {
                Logger.MethodEnd(method);
            }
        }

        /// <summary>
        /// Validate connection
        /// </summary>
        /// <returns>Valid</returns>
        private bool ValidateAgentForContentTransferService()
        {
            // Returns true when the heartbeat reports a valid token and a supported service
            // version. Otherwise it asks the user and returns true if they answer Yes, except on a
            // security negotiation failure, which always returns false.
            const string method = "OpenACTSPage::ValidateAgentForContentTransferService";
            Logger.MethodStart(method);

            try
            {                
                // The heartbeat is sent through the provider opened by ValidateWSServerConnection.
                var heartbeat = this.sharePointWSDataStoreDataProvider.Heartbeat();                
                if (heartbeat.TokenStatus == Service.Types.TokenStatus.Valid)
                {                    
                    // The version range check only runs for a valid token. Its log line records
                    // ServiceVersion and ServiceMaxVersion.
                    if (!PowerControlsStaticFunctions.IsActsVersionSupported(heartbeat))
                    {
                        Logger.MethodEnd(method, string.Format("Copy Service version not supported: {0} to {1}.", heartbeat.ServiceVersion, heartbeat.ServiceMaxVersion));
                        // ValidationCheck shows a Yes/No warning, so an unsupported version can be
                        // accepted by the user.
                        return this.ValidationCheck(
                            StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_COPY_SERVICE_NOT_SUPPORTED),
                            StringExpander.ExpandTokenisedString(Resources.STR_ERROR_COPY_SERVICE_NOT_SUPPORTED_CONNECT_ANYWAY),
                            this.txtPort);
                    }
                }
                else
                {                    
                    // Any token status other than Valid is treated as the service being
                    // unavailable, and the user may still continue.
                    Logger.MethodEnd(method, "Not valid");
                    return this.ValidationCheck(
                        StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_COPY_SERVICE_NOT_AVAILABLE),
                        StringExpander.ExpandTokenisedString(Resources.STR_ERROR_COPY_SERVICE_NOT_AVAILABLE_CONNECT_ANYWAY),
                        this.txtPort);
                }
            }
            catch (SecurityNegotiationException se)
            {
                // if user is not allowed to access service API                
                Logger.Write(string.Format("{0} - Security exception {1}", method, se.Message), TraceLevel.Error);

                // invalid user
                this.ValidationError(
                       StringExpander.ExpandTokenisedString(Resources.STR_TW_INVALID_USER_CAPTION),
                       StringExpander.ExpandTokenisedString(Resources.STR_TW_INVALID_USER_TEXT),
                       null);

                // A user refused by the service cannot continue, so this is a plain error with no
                // option to connect anyway.
                Logger.MethodEnd(method, "Not available");
                return false;
            }
            catch (Exception e)
            {                
                // This catch comes after SecurityNegotiationException, so it only handles other
                // failures, and these offer the connect-anyway prompt.
                Logger.Write(string.Format("{0} - Exception {1}", method, e.Message), TraceLevel.Error);
                Logger.MethodEnd(method, "Not available");
                return this.ValidationCheck(
                        StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_COPY_SERVICE_NOT_AVAILABLE),
                        StringExpander.ExpandTokenisedString(Resources.STR_ERROR_COPY_SERVICE_NOT_AVAILABLE_CONNECT_ANYWAY),
                        this.txtPort);
            }

            Logger.MethodEnd(method, "Valid");
            return true;
        }

        /// <summary>
        /// Test the connection to the WSDataStore
        /// </summary>
        /// <returns>True: connection valid, False: not valid</returns>
        private bool ValidateWSServerConnection()
        {
            // Replaces sharePointWSDataStoreDataProvider with a new provider, opens it with the
            // form's builder, and proves access by requesting the root level site. Any exception
            // is mapped to a caption and text and shown, and the method returns false.
            const string method = "OpenACTSPage.ValidateWSServerConnection";

            Logger.MethodStart(method);

            // These defaults are shown for any exception that no specific catch below overrides.
            string errorCaption = Resources.STR_CAPTION_GENERICERROR;
            string errorText    = Resources.STR_PROMPT_GENERICOPENTARGETERR;
            Control controlToFocus = this.cbUserName;
                        
            try
            {                                                
                // The builder comes from the shared settings object with the form values written
                // in, so the settings already hold the entered credentials before the connection
                // is tried.
                SharePointWSConnectionStringBuilder connectionString = this.GenerateConnectionBuilder();

                // The wait cursor is disposed when the using block exits, so it is gone before any
                // error box appears in the catch handlers.
                using (new WaitCursor())
                {
                    this.sharePointWSDataStoreDataProvider = new SharePointWSDataStoreDataProvider();
                    this.sharePointWSDataStoreDataProvider.OpenConnection(connectionString);
                    Logger.Write(string.Format("{0} - Opening connection.", method));                    
                                                            
                    // Opening the connection alone is not treated as proof of access. Only a
                    // successful root site request returns true.
                    this.sharePointWSDataStoreDataProvider.GetRootLevelSite();
                    return true;
                }
            }
            catch (UriFormatException ufe)
            {                
                // A malformed address points to configuration, so the invalid URL message is used.
                Logger.Write(string.Format("{0} - UriFormatException trying to connect to server '{1}'.", method, ufe.Message));

                // config needs changing
                errorCaption = Resources.STR_TW_INVALID_URL_CAPTION;
                errorText = Resources.STR_TW_INVALID_URL_TEXT;
            }
            catch (WebException we)
            {             
                // The status decides the message: a protocol error with HTTP 401 means bad
                // credentials, another protocol error means bad configuration, a timeout gets its
                // own message, and anything else is treated as a bad URL.
                Logger.Write(string.Format("{0} - WebException trying to connect to server '{1}'.", method, we.Message));

                if (we.Status == WebExceptionStatus.ProtocolError)
                {
                    // Assumes the response on a protocol error is an HttpWebResponse in order to
                    // read its status code.
                    if (((HttpWebResponse)we.Response).StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // invalid user
                        errorCaption = Resources.STR_TW_INVALID_USER_CAPTION;
                        errorText = Resources.STR_TW_INVALID_USER_TEXT;
                        controlToFocus = this.cbUserName;
                    }
                    else
                    {                        
                        // config needs changing
                        errorCaption = Resources.STR_TW_INVALID_URL_CAPTION;
                        errorText = Resources.STR_TW_INVALID_URL_TEXT;
                        controlToFocus = this.cbUserName;
                    }
                }
                else if (we.Status == WebExceptionStatus.Timeout)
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
            catch (SoapException soap)
            {
                // Logs the SOAP detail text when present, otherwise the exception message.
                if (soap.Detail != null)
                {
                    Logger.Write(string.Format("{0} - SoapException trying to connect to server '{1}'.", method, soap.Detail.InnerText));
                }
                else
                {
                    Logger.Write(string.Format("{0} - SoapException trying to connect to server '{1}'.", method, soap.Message));
                }

                // Only this exact detail code in the last child node selects the access-denied
                // message. Any other SOAP fault falls back to the invalid URL message.
                if (soap.Detail != null && soap.Detail.LastChild != null && soap.Detail.LastChild.InnerText == "0x81020071")
                {
                    errorCaption = Resources.STR_CAPTION_ACCESSDENIED;
                    errorText = Resources.STR_PROMPT_NO_ACCESS_LOCK;
                }
                else
                {
                    // config needs changing
                    errorCaption = Resources.STR_TW_INVALID_URL_CAPTION;
                    errorText = Resources.STR_TW_INVALID_URL_TEXT;
                }
            }
            catch (NotSupportedException nse)
            {                
                // Treated like a bad URL.
                Logger.Write(string.Format("{0} - Exception trying to connect to server '{1}'.", method, nse.Message));

                errorCaption = Resources.STR_TW_INVALID_URL_CAPTION;
                errorText = Resources.STR_TW_INVALID_URL_TEXT;
            }
            catch (Exception e)
            {            
                // Unknown failures keep the generic caption and text set at the top of the method.
                Logger.Write(string.Format("{0} - Exception trying to connect to server '{1}'.", method, e.Message));
            }

            // Expand the error tokens before passing to validation error
            errorCaption = StringExpander.ExpandTokenisedString(errorCaption);
            // Both strings are expanded here, once for every error path, so the catch blocks only
            // need to pick resource keys.
            errorText = StringExpander.ExpandTokenisedString(errorText);
            this.ValidationError(errorCaption, errorText, controlToFocus);

            Logger.MethodEnd(method);
            // Every path that reaches this point has shown an error, so the result is always false
            // here.
            return false;
        }

        /// <summary>
        /// Generate a connection builder from the control settings
        /// </summary>
        /// <returns>The connection</returns>
        private SharePointWSConnectionStringBuilder GenerateConnectionBuilder()
        {
            // Writes the form values into the builder stored in
            // Settings.Default.SetTargetPageConnectionString and returns that same object, so the
            // settings and the caller share it.
            const string method = "OpenACTSPage::GenerateConnectionBuilder";

            Logger.MethodStart(method);
            
            // The builder comes from settings, so this method expects the setting to be non-null.
            SharePointWSConnectionStringBuilder connectionBuilder = Settings.Default.SetTargetPageConnectionString;

            // set the port number
            connectionBuilder.Port = this.txtPort.Text.Trim();
            
            // new authentication
            if (this.rbNewCredentials.Checked)
            {                
                // set up the authentication
                connectionBuilder.ACTSUserName = this.cbUserName.Text.Trim();
                connectionBuilder.ACTSPassword = this.txtPassword.Text.Trim();                
                connectionBuilder.ACTSDomain = this.cbDomain.Text.Trim();
            }

            // principal name
            if (this.chkPrincipals.Checked)
            {
                connectionBuilder.UserPrincipalName = this.cbPrincipals.Text.Trim();
            }

            Logger.MethodEnd(method);

            return connectionBuilder;
        }

        /// <summary>
        /// Validation error with option to set focus to specified control
        /// </summary>
        /// <param name="errorCaption">Error caption</param>
        /// <param name="errorText">Error text</param>
        /// <param name="ctrlToFocus">Control to focus</param>
        private void ValidationError(string errorCaption, string errorText, Control ctrlToFocus)
        {
            // Focus is set before the modal box, so the chosen control has focus once the box is
            // dismissed.
            if (ctrlToFocus != null)
            {
                ctrlToFocus.Focus();
            }

            MessageBox.Show(errorText, errorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// A Yes/No warning that lets the user override a failed check: Yes returns true and No
        /// returns false.
        /// </summary>
        private bool ValidationCheck(string errorCaption, string errorText, Control ctrlToFocus)
        {
            if (ctrlToFocus != null)
            {
                ctrlToFocus.Focus();
            }

            if (MessageBox.Show(errorText, errorCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                return true;
            }

            return false;            
        }

        /// <summary>
        /// Only checks that the port box is not empty. The numeric range is checked later by
        /// ValidatePort.
        /// </summary>
        private bool ValidPort()
        {
            return this.txtPort.Text.Length > 0;
        }
        #endregion

        #region Set Control States
        /// <summary>
        /// Computes whether Next is enabled. It needs a non-empty port, then either system
        /// credentials or all three new credentials, then either an unticked UPN box or a ticked
        /// one with text. For example, new credentials with a blank domain leave Next disabled.
        /// </summary>
        private void SetControlStates()
        {
            bool enableNextButton = false;
            if (this.ValidPort())
            {
                if ((this.rbNewCredentials.Checked &&
                   this.cbUserName.Text.Length > 0 &&
                   this.cbDomain.Text.Length > 0 &&
                   this.txtPassword.Text.Length > 0) ||
                   this.rbSystemCredentials.Checked)
                {
                    // An indeterminate checkbox state matches neither condition and keeps Next
                    // disabled.
                    if ((this.chkPrincipals.CheckState == CheckState.Checked && this.cbPrincipals.Text.Length > 0) || 
                        this.chkPrincipals.CheckState == CheckState.Unchecked)
                    {
                        enableNextButton = true;
                    }                   
                }
            }

            // set next button to enabled 
            if (this.WizardMain != null)
            {
                this.WizardMain.NextButton.Enabled = enableNextButton;
            }
        }        

        /// <summary>
        /// Gets a authentication mode that corresponds 
        /// to the value of the authentication control.
        /// </summary>
        /// <returns>The authentication mode</returns>
        private ACTSAuthType GetActsAuthenticationFromForm()
        {                       
            // If neither radio button is checked, system authentication is reported.
            if (this.rbNewCredentials.Checked)
            {
                return ACTSAuthType.UseNew;
            }
            
            // Default to system authentication
            return ACTSAuthType.UseSystem;
        }

        #endregion

        #region Control Event Handlers

        /// <summary>
        /// Call set control states
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void cbSqlServerName_TextChanged(object sender, EventArgs e)
        {
            // Wired to the user name and password TextChanged events, so Next updates as the user
            // types.
            SetControlStates();
        }

        /// <summary>
        /// Authentication changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void cbAuthentication_SelectedIndexChanged(object sender, EventArgs e)
        {
            // set authentication controls to enabled/disabled                      
            this.SetControlStates();
        }

        /// <summary>
        /// SQL Server Name changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void cbSqlServerName_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SetControlStates();
        }

        /// <summary>
        /// On Key Press
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void cbSqlServerName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Setting Handled to true drops the keystroke, so characters the validator rejects
            // never reach the box.
            e.Handled = SQLServerNameValidator.IsInvalidSQLChar(e.KeyChar);
        }

        /// <summary>
        /// SharePoint Configuration Database changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void cbSharePointConfigDatabase_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SetControlStates();
        }

        /// <summary>
        /// User name changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void cbUserName_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SetControlStates();
        }

        /// <summary>
        /// Validate numeric input
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void txtPort_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Allowed keys fall into the empty branch and leave Handled false, so they are typed
            // normally. All other keys are swallowed.
            var keyInput = e.KeyChar.ToString();

            // Backspace passes. Other control keys, such as delete via KeyPress or ctrl-c,
            // are blocked along with letters.
            if (Char.IsDigit(e.KeyChar) || e.KeyChar == (char)Keys.Back || keyInput == "\u0016")
            {
                // Numeric or backspace or ctrl-v
            }
            else
            {
                e.Handled = true;
            }
        }            

        /// <summary>
        /// Domain changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void cbDomain_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SetControlStates();
        }

        /// <summary>
        /// Domain text changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void cbDomain_TextChanged(object sender, EventArgs e)
        {
            this.SetControlStates();
        }

        /// <summary>
        /// Port text changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void txtPort_TextChanged(object sender, EventArgs e)
        {
            this.SetControlStates();
        }

        /// <summary>
        /// Event handler for authentication checkbox
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void chkAuthentication_CheckedChanged(object sender, EventArgs e)
        {
            // Enables the user name, password and domain boxes together so they always share one
            // state, then recomputes Next.
            if (((CheckBox)sender).Checked == true)
            {
                // set state of authentication dependent controls            
                this.cbUserName.Enabled = true;
                this.txtPassword.Enabled = true;
                this.cbDomain.Enabled = true;
            }
            else
            {
                // accompanying user name and password controls are disabled
                this.cbUserName.Enabled = false;
                this.txtPassword.Enabled = false;
                this.cbDomain.Enabled = false;
            }

            this.SetControlStates();
        }

        /// <summary>
        /// Radio button checkchanged Event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void radioButton_CheckChanged(object sender, EventArgs e)
        {
            // Both radio buttons share this handler and it fires for the button being unchecked as
            // well as the one being checked. The boxes are enabled only when the sender is
            // rbNewCredentials and is now checked.
            bool enableStates = false;

            if (sender.Equals(this.rbNewCredentials) && this.rbNewCredentials.Checked)
            {
                enableStates = true;                
            }

            this.cbUserName.Enabled = enableStates;
            this.txtPassword.Enabled = enableStates;
            this.cbDomain.Enabled = enableStates;

            // Next has to be recomputed because the rule for Next depends on which radio button is
            // checked.
            this.SetControlStates();
        }

        /// <summary>
        /// Mouse down event to allow ctrl-v valid text in numeric only textbox.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void txtPort_MouseDown(object sender, MouseEventArgs e)
        {            
            // Check for integer in clipboard
            var cb = Clipboard.GetDataObject();

            // Enables the box's shortcut keys only when the clipboard text parses as an integer,
            // so only numbers can be pasted. If the clipboard holds no text, the current setting
            // is left as it is.
            if (cb.GetDataPresent(DataFormats.Text))
            {
                int port;
                if (int.TryParse((string)cb.GetData(DataFormats.Text), out port))
                {
                    this.txtPort.ShortcutsEnabled = true;
                }
                else
                {
                    this.txtPort.ShortcutsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Checkbox for User Principal Name
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void chkPrincipals_CheckedChanged(object sender, EventArgs e)
        {
            // Enables the UPN box only while the checkbox is ticked. The Next rule also requires
            // UPN text only in that state.
            if (((CheckBox)sender).Checked == true)
            {
                // enable the principal name control
                this.cbPrincipals.Enabled = true;                
            }
            else
            {
                // disable the principal name control
                this.cbPrincipals.Enabled = false;                
            }

            this.SetControlStates();
        }

        /// <summary>
        /// User Principal Name Selected Index Changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void cbPrincipals_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking a UPN from history changes the text, so Next is recomputed.
            this.SetControlStates();
        }

        /// <summary>
        /// User Principal Name Text Changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void cbPrincipals_TextChanged(object sender, EventArgs e)
        {
            // Typing in the UPN box recomputes Next, because a ticked checkbox with an empty UPN
            // keeps Next disabled.
            this.SetControlStates();
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor!
        /// </summary>
        private void InitializeComponent()
        {
            this.headerLabel = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbNewCredentials = new System.Windows.Forms.RadioButton();
            this.rbSystemCredentials = new System.Windows.Forms.RadioButton();
            this.chkPrincipals = new System.Windows.Forms.CheckBox();
            this.cbPrincipals = new Valnenix.Controls.HistoryComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cbDomain = new Valnenix.Controls.HistoryComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cbUserName = new Valnenix.Controls.HistoryComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // headerLabel
            // 
            this.headerLabel.AutoSize = true;
            this.headerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.headerLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.headerLabel.Location = new System.Drawing.Point(15, 13);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Size = new System.Drawing.Size(368, 16);
            this.headerLabel.TabIndex = 7;
            this.headerLabel.Text = "Agent for Content Transfer Service (ACTS) Selection";
            // 
            // txtPort
            // 
            this.txtPort.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPort.Location = new System.Drawing.Point(260, 109);
            this.txtPort.MaxLength = 5;
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(134, 20);
            this.txtPort.TabIndex = 0;
            this.txtPort.Text = "4573";
            this.txtPort.TextChanged += new System.EventHandler(this.txtPort_TextChanged);
            this.txtPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPort_KeyPress);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.rbNewCredentials);
            this.groupBox1.Controls.Add(this.rbSystemCredentials);
            this.groupBox1.Controls.Add(this.chkPrincipals);
            this.groupBox1.Controls.Add(this.cbPrincipals);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.cbDomain);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.cbUserName);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.txtPassword);
            this.groupBox1.Location = new System.Drawing.Point(15, 131);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(389, 213);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Authentication Information";
            // 
            // rbNewCredentials
            // 
            this.rbNewCredentials.AutoSize = true;
            this.rbNewCredentials.Location = new System.Drawing.Point(15, 42);
            this.rbNewCredentials.Name = "rbNewCredentials";
            this.rbNewCredentials.Size = new System.Drawing.Size(199, 17);
            this.rbNewCredentials.TabIndex = 1;
            this.rbNewCredentials.TabStop = true;
            this.rbNewCredentials.Text = "Connect as a different Windows user";
            this.rbNewCredentials.UseVisualStyleBackColor = true;
            this.rbNewCredentials.CheckedChanged += new System.EventHandler(this.radioButton_CheckChanged);
            // 
            // rbSystemCredentials
            // 
            this.rbSystemCredentials.AutoSize = true;
            this.rbSystemCredentials.Location = new System.Drawing.Point(15, 20);
            this.rbSystemCredentials.Name = "rbSystemCredentials";
            this.rbSystemCredentials.Size = new System.Drawing.Size(248, 17);
            this.rbSystemCredentials.TabIndex = 0;
            this.rbSystemCredentials.TabStop = true;
            this.rbSystemCredentials.Text = "Connect using the current Windows credentials";
            this.rbSystemCredentials.UseVisualStyleBackColor = true;
            this.rbSystemCredentials.CheckedChanged += new System.EventHandler(this.radioButton_CheckChanged);
            // 
            // chkPrincipals
            // 
            this.chkPrincipals.AutoSize = true;
            this.chkPrincipals.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkPrincipals.Location = new System.Drawing.Point(15, 158);
            this.chkPrincipals.Name = "chkPrincipals";
            this.chkPrincipals.Size = new System.Drawing.Size(325, 17);
            this.chkPrincipals.TabIndex = 5;
            this.chkPrincipals.Text = "User Principal Name (UPN) required for Kerberos authentication";
            this.chkPrincipals.UseVisualStyleBackColor = true;
            this.chkPrincipals.CheckedChanged += new System.EventHandler(this.chkPrincipals_CheckedChanged);
            // 
            // cbPrincipals
            // 
            this.cbPrincipals.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbPrincipals.Enabled = false;
            this.cbPrincipals.FormattingEnabled = true;
            this.cbPrincipals.HistoryProvider = null;
            this.cbPrincipals.IgnoreCase = true;
            this.cbPrincipals.Location = new System.Drawing.Point(95, 179);
            this.cbPrincipals.MaxHistoryCount = 5;
            this.cbPrincipals.MaxLength = 256;
            this.cbPrincipals.Name = "cbPrincipals";
            this.cbPrincipals.Size = new System.Drawing.Size(277, 21);
            this.cbPrincipals.TabIndex = 6;
            this.cbPrincipals.SelectedIndexChanged += new System.EventHandler(this.cbPrincipals_SelectedIndexChanged);
            this.cbPrincipals.TextChanged += new System.EventHandler(this.cbPrincipals_TextChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label6.Location = new System.Drawing.Point(35, 181);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(33, 13);
            this.label6.TabIndex = 8;
            this.label6.Text = "UPN:";
            // 
            // cbDomain
            // 
            this.cbDomain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDomain.Enabled = false;
            this.cbDomain.FormattingEnabled = true;
            this.cbDomain.HistoryProvider = null;
            this.cbDomain.IgnoreCase = true;
            this.cbDomain.Location = new System.Drawing.Point(95, 113);
            this.cbDomain.MaxHistoryCount = 5;
            this.cbDomain.MaxLength = 260;
            this.cbDomain.Name = "cbDomain";
            this.cbDomain.Size = new System.Drawing.Size(277, 21);
            this.cbDomain.TabIndex = 4;
            this.cbDomain.SelectedIndexChanged += new System.EventHandler(this.cbDomain_SelectedIndexChanged);
            this.cbDomain.TextChanged += new System.EventHandler(this.cbDomain_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label4.Location = new System.Drawing.Point(35, 115);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(46, 13);
            this.label4.TabIndex = 5;
            this.label4.Text = "Domain:";
            // 
            // cbUserName
            // 
            this.cbUserName.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbUserName.Enabled = false;
            this.cbUserName.FormattingEnabled = true;
            this.cbUserName.HistoryProvider = null;
            this.cbUserName.IgnoreCase = true;
            this.cbUserName.Location = new System.Drawing.Point(95, 64);
            this.cbUserName.MaxHistoryCount = 5;
            this.cbUserName.MaxLength = 256;
            this.cbUserName.Name = "cbUserName";
            this.cbUserName.Size = new System.Drawing.Size(277, 21);
            this.cbUserName.TabIndex = 2;
            this.cbUserName.SelectedIndexChanged += new System.EventHandler(this.cbUserName_SelectedIndexChanged);
            this.cbUserName.TextChanged += new System.EventHandler(this.cbSqlServerName_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(35, 66);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(58, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Username:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label5.Location = new System.Drawing.Point(35, 91);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(56, 13);
            this.label5.TabIndex = 3;
            this.label5.Text = "Password:";
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPassword.Enabled = false;
            this.txtPassword.Location = new System.Drawing.Point(95, 89);
            this.txtPassword.MaxLength = 127;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(277, 20);
            this.txtPassword.TabIndex = 3;
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.TextChanged += new System.EventHandler(this.cbSqlServerName_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(18, 112);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(236, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Agent for Content Transfer Service Port Number:";
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.descriptionLabel.Location = new System.Drawing.Point(18, 35);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size(390, 58);
            this.descriptionLabel.TabIndex = 8;
            // 
            // OpenACTSPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtPort);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.headerLabel);
            this.Name = "OpenACTSPage";
            this.Size = new System.Drawing.Size(425, 375);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
