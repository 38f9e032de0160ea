/*
 * Shows a dialog that collects a target web application, managed path, URL leaf and primary site
 * collection owner credentials, then creates a new site collection through the data store's target
 * provider and opens a data store on it. On load, controls are filled from the target information
 * and the source site. Each selection or text change re-runs the checks that enable the OK button.
 * OK validates the entered URL and splits the owner login into fields, and CreateSiteCollection
 * reads those fields. The dialog result is OK only when the site collection was created (or
 * already existed) and opened unlocked, and no error-provider error is set. Callers read the
 * collected values through the read-only properties afterwards.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Data.SharePoint;
using Valnenix.Diagnostics;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.SharePoint.Service.Types;
using TargetInformation = Valnenix.PowerControls.SharePoint.Service.Types.TargetInformation;

namespace Valnenix.PowerControls.SharePoint
{
	// wss-52 - Add new form to get url segment, web application and managed path for new site collection
	public class SharePointContentDatabaseSelector : Form
	{
		#region fields
		#region private

		private IContainer							components;

		private Button								okButton;
		private Button								cancelButton;
		private HistoryComboBox						webApplicationComboBox;
		private Label								selectWebApplicaytionLabel;
		private TextBox								urlTextBox;
		private ComboBox							managedPathsComboBox;
		private Label								managedPathLabel;
		private Label								leafNameLabel;
		private Label								urlValue;
		private Label								urlLabel;
		private GroupBox							groupBox1;
		private Label								label1;
		private ComboBox							cbAuthenticationMode;
		private TextBox								passwordTextBox;
		private TextBox								usernameTextBox;
		private Label								lblSiteCollectionAdmin;
		private Label								label5;
		private ErrorProvider						errorProvider;

		/// <summary>
		/// Fixed by the constructor. When false, SetError and ClearErrors do nothing and IsValid
		/// always returns true.
		/// </summary>
		private readonly bool						useErrorProvider;
		/// <summary>
		/// Starts true, so IsValid fails until ClearErrors has run. okButton_Click clears errors
		/// before any other check.
		/// </summary>
		private bool								errorProviderHasErrors = true;
		#endregion
		#region protected
		#endregion
		#region internal
		#endregion
		#region public
		#endregion
		#region private

		/// <summary>
		/// Source connection whose target provider creates the site collection. Its connection
		/// string is the template for the new target data store.
		/// </summary>
		private SharePointWSDataStore				dataStore;
		private SharePointSite						sourceSite;
		private TargetInformation					targetInformation;
		/// <summary>
		/// Path passed to the create call, e.g. "sites/teamA" for a wildcard path "sites" and leaf
		/// "teamA". okButton_Click sets it, and it must stay under 128 characters.
		/// </summary>
		private string 								enteredPath;
		private string 								dirName;
		private string 								leafName;
		private string 								webApplicationUrl;
		private string 								targetSiteCollectionUrl;
		private string 								ownerLogin;
		private string 								ownerName;
		private string 								ownerDomain;
		private string 								ownerPassword;
		private SharePointWSDataStore					newTargetDataStore;
		private TargetInformation						newTargetInformation;
		/// <summary>
		/// Set when the server reported that the target site already exists. The existing site is
		/// still opened, and callers can see this through TargetAlreadyExists.
		/// </summary>
		private bool								targetAlreadyExists;
		private IHelpProvider						helpProvider;

		#endregion
		#region protected
		#endregion
		#region internal
		#endregion
		#region public

		/// <summary>
		/// The form does nothing beyond storing its inputs until Load fires. InitializeControls
		/// then reads targetInformation and sourceSite, so both must be non-null by then.
		/// </summary>
		public SharePointContentDatabaseSelector(SharePointWSDataStore dataStore, SharePointSite sourceSite, TargetInformation targetInformation, IHelpProvider helpProvider, bool useErrorProvider = true)
		{	
			InitializeComponent();

			this.dataStore = dataStore;
			this.sourceSite = sourceSite;
			this.targetInformation = targetInformation;
			this.helpProvider = helpProvider;
			this.useErrorProvider = useErrorProvider;
		}

		/// <summary>
		/// okButton_Click fills these values before it tries to create the site, so they can be set
		/// even when the dialog was not closed with OK. Read them only after ShowDialog returns OK.
		/// </summary>
		public string EnteredPath
		{
			get { return enteredPath; }
		}

		public string DirName
		{
			get { return dirName; }
		}

		public string LeafName
		{
			get { return leafName; }
		}

		public string WebApplicationUrl
		{
			get { return webApplicationUrl; }
		}

		/// <summary>
		/// Comes from the server's create response rather than from the entered path, so it is the
		/// URL the new data store was opened on.
		/// </summary>
		public string TargetSiteCollectionUrl
		{
			get { return targetSiteCollectionUrl; }
		}

		public string OwnerLogin
		{
			get { return ownerLogin;  }
		}

		public string OwnerName
		{
			get { return ownerName;  }
		}

		public string OwnerDomain
		{
			get { return ownerDomain;  }
		}

		public string OwnerPassword
		{
			get { return ownerPassword;  }
		}

		/// <summary>
		/// Null unless CreateSiteCollection got as far as opening the created or existing site
		/// collection.
		/// </summary>
		public SharePointWSDataStore NewTargetDataStore
		{
			get { return newTargetDataStore; }
		}

		public TargetInformation NewTargetInformation
		{
			get { return newTargetInformation; }
		}

		public bool TargetAlreadyExists
		{
			get { return targetAlreadyExists; }
		}

		#endregion

		#endregion
		#region private
		/// <summary>
		/// Initialziation of form controls
		/// </summary>
		private void InitializeControls()
		{
			const string methodName = "SharepointContentDatabaseSelector::InitializeControls";
            Logger.MethodStart(methodName);

			try
			{
				// Padding is only added when the error provider is in use.
				if (useErrorProvider)
				{
					Padding = new Padding(10, 0, 10, 0);
				}

				// Binding the list and then selecting the source site's own web application
				// changes the selection, and webApplicationComboBox_SelectedIndexChanged then
				// fills the managed path list for that web application.
				webApplicationComboBox.DataSource = targetInformation.WebApplications;
				// The source site's leaf name is the suggested leaf for the new site collection.
				urlTextBox.Text = sourceSite.LeafName;
				SelectSiteWebApplication();

				// Must run before the owner lookup below, which picks an item by index and needs
				// both items to exist.
				InitAuthenticationModeCombo();

				SharePointUserInformation siteCollectionOwnerInformation = sourceSite.GetSiteCollectionOwnerInformation();

				if (siteCollectionOwnerInformation != null)
				{
					usernameTextBox.Text = siteCollectionOwnerInformation.GetUserName();
					string claimsAuthenticationType = siteCollectionOwnerInformation.GetClaimsAuthenticationType();

					// Index 0 is the Claims (forms) item and index 1 the classic (Windows) item,
					// in the order InitAuthenticationModeCombo adds them. A claims type of "f",
					// compared case-insensitively, picks Claims; anything else, including empty,
					// picks classic. With no owner information, the default index 0 from
					// InitAuthenticationModeCombo stays.
					if (!string.IsNullOrEmpty(claimsAuthenticationType) && claimsAuthenticationType.Equals("f", StringComparison.CurrentCultureIgnoreCase))
					{
						cbAuthenticationMode.SelectedIndex = 0;
					}
					else
					{
						cbAuthenticationMode.SelectedIndex = 1;
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure while filling the controls is reported as a connection failure
				// naming the data store, and the dialog stays open.
				Logger.Write(String.Format("{0}: Error: {1}", methodName, ex.Message), TraceLevel.Error);
				MessageBox.Show(null, String.Format(StringExpander.ExpandTokenisedString(Resources.STR_SQL_CONNECTION_FAILED_FMT), dataStore.DisplayName), StringExpander.ExpandTokenisedString(Resources.STR_SQL_ERROR_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			Logger.MethodEnd(methodName);
		}

		/// <summary>
		/// Select the url in the Web Application ComboBox
		/// </summary>
		private void SelectSiteWebApplication()
		{
			// Without this check, setting SelectedItem on an empty list would not give a usable
			// selection.
			if (webApplicationComboBox.Items.Count > 0)
			{
				webApplicationComboBox.SelectedItem = targetInformation.SiteWebApplication;
			}			
		}

		/// <summary>
		/// Populate the authentication type combo
		/// </summary>
	    private void InitAuthenticationModeCombo()
	    {
	        cbAuthenticationMode.Items.Clear();
	        cbAuthenticationMode.Items.Add(new AuthenticationModeItem
	        {
	            Name = StringExpander.ExpandTokenisedString(Resources.STR_FORMS_AUTHENTICATION),
	            AuthenticationType = CreateSiteAuthenticationType.Claims
	        });
	        cbAuthenticationMode.Items.Add(new AuthenticationModeItem
	        {
	            Name = StringExpander.ExpandTokenisedString(Resources.STR_WINDOWS_AUTHENTICATION),
	            AuthenticationType = CreateSiteAuthenticationType.classic
	        });
	        // Claims is preselected. InitializeControls may switch this to classic from the
	        // owner's claims type.
	        cbAuthenticationMode.SelectedIndex = 0;
	    }

        /// <summary>
        /// Configuration of buttons init availability
        /// </summary>
        private void UpdateButtons()
		{
			const string methodName = "SharepointContentDatabaseSelector::UpdateButtons";
            Logger.MethodStart(methodName);
			// Called after every relevant change, so the OK button state always matches
			// DialogSelectionsOk.
			okButton.Enabled = DialogSelectionsOk();
			Logger.MethodEnd(methodName);
		}

		/// <summary>
		/// Verifying selected elements
		/// </summary>
		/// <returns>True if a managed path is selected and the URL, user name and password are filled in, otherwise false.</returns>
		private bool DialogSelectionsOk()
		{
			const string methodName = "SharepointContentDatabaseSelector::DialogSelectionsOk";
            Logger.MethodStart(methodName);
			bool result = false;
			// A negative index means no managed path is selected, and the result stays false.
			if (managedPathsComboBox.SelectedIndex >= 0)
			{
				bool isUrlOk = true;

				// The URL leaf is only required while the box is enabled, which means a
				// non-explicit managed path. Whitespace-only text counts as empty.
				if (urlTextBox.Enabled && string.IsNullOrEmpty(urlTextBox.Text.Trim()))
				{
					isUrlOk = false;
				}

				// User name and password are required for both authentication modes.
				// Whitespace-only values are rejected.
				if (isUrlOk && (!string.IsNullOrEmpty(passwordTextBox.Text.Trim()) && !string.IsNullOrEmpty(usernameTextBox.Text.Trim())))
				{
					result = true;
				}
			}
			Logger.MethodEnd(methodName);
			return result;
		}

		private void ShowHelp()
		{
			// Shared by the F1 request and the caption help button.
			helpProvider.ShowHelpTopic(1085);
		}

		/// <summary>
		/// Create a new site collection in the specified web application
		/// </summary>
		/// <returns>True if success, otherwise false</returns>
		private bool CreateSiteCollection()
		{
			const string methodName = "SharePointContentDatabaseDataSelector.CreateSiteCollection";
			Logger.MethodStart(methodName);

			// Reset on every attempt so a previous run's value does not stick.
			targetAlreadyExists = false;
			bool bResult = false;
			string title = "Default Title";
			string description = "Default Description";
			// The new site collection uses the source site's language.
			uint language = (uint)sourceSite.LanguageId;

			// create compatibility level based on version (e.g. 2007)
			int compatibilityLevel = 0;

			// Derived level, traced through the branches below: a platform version starting "15"
			// or "16" gives 15, and any other non-empty version, e.g. "14.0", gives 14. An empty
			// version gives 14 when the target build's major version is 15, and otherwise stays 0.
			string localPlatformVersion = sourceSite.PlatformVersion;

			if (!string.IsNullOrEmpty(localPlatformVersion))
			{
				if (localPlatformVersion.StartsWith("15"))
				{
					// 15 is the default for SharePoint 2013 created Contentdbs.
					compatibilityLevel = 15;
				}
				else if (localPlatformVersion.StartsWith("16"))
				{
					compatibilityLevel = 15;
				}
				else
				{
					// Means this content DB was created by SharePoint 2007/2010
					compatibilityLevel = 14;
				}
			}
			else if (targetInformation.SharePointBuildVersion.Major == 15)
			{
                if (targetInformation.CompatibilityLevel == 14)
                {
                    compatibilityLevel = 14;
                }
                else
			    {
			        Logger.Write(String.Format("{0} - Setting compatibilityLevel to SharePoint 2010/2013 experience level.", methodName), TraceLevel.Error);
			        compatibilityLevel = 14;
			    }
			}

			// Passed as null to both create calls.
			string sourceCompatibilityLevelToken = null;

			// These direct casts assume both combo boxes have a selection. okButton_Click only
			// gets here after DialogSelectionsOk, and the authentication combo always has a
			// preselected item.
			AuthenticationModeItem cbiAuthenticationType = (AuthenticationModeItem)cbAuthenticationMode.SelectedItem;
			WebApplicationInformation webApplicationDetails = (WebApplicationInformation)webApplicationComboBox.SelectedItem;

			CreateSiteCollectionResponse createSiteResponse;

			// Because ^ binds tighter than &&, this reads: target version below 15 AND (web
			// application uses claims XOR source supports claims). For example, on a version 14
			// target, a claims web application with a non-claims source shows the message and
			// returns false before anything is created.
			if (targetInformation.SharePointVersion.Major < 15 && webApplicationDetails.UsesClaimsAuthentication == CBAState.Yes ^ PowerControlsStaticFunctions.SourceHasClaimsBasedAuthenticationSupport(sourceSite))
			{
				string copyType = StringExpander.ExpandTokenisedString(Resources.STR_MIXED_AUTHENTICATION_MODES_ON_COPY_TEXT) + "\r\n\r\n" + StringExpander.ExpandTokenisedString(Resources.STR_SELECT_ANOTHER_WEB_APPLICATION);

				MessageBox.Show(this, copyType, StringExpander.ExpandTokenisedString(Resources.STR_MIXED_AUTHENTICATION_MODES_ON_COPY_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Information);

				return false;
			}

			// Level 0 means no version could be derived, so the plain create call is used.
			// Otherwise the version-aware call receives the derived level.
			if (compatibilityLevel == 0)
			{
				createSiteResponse = dataStore.TargetDataProvider.CreateSiteCollection(webApplicationUrl, enteredPath, title, description, language, sourceCompatibilityLevelToken, ownerLogin, ownerPassword, cbiAuthenticationType.AuthenticationType);
			}
			else
			{
				createSiteResponse = dataStore.TargetDataProvider.CreateSiteCollectionWithVersion(webApplicationUrl, enteredPath, title, description, language, compatibilityLevel, sourceCompatibilityLevelToken, ownerLogin, ownerPassword, cbiAuthenticationType.AuthenticationType);
			}

			// An existing target is handled like a success: the site is still opened so the copy
			// can target it.
			if(createSiteResponse.Result == CreateSiteCollectionError.Success || createSiteResponse.Result == CreateSiteCollectionError.TargetSiteExists)
			{
				if (createSiteResponse.Result == CreateSiteCollectionError.TargetSiteExists)
				{
					// Marks the URL box, which sets errorProviderHasErrors. With the error
					// provider on, IsValid then fails and the dialog stays open even if the open
					// below succeeds. With it off, SetError does nothing and the dialog closes
					// with TargetAlreadyExists set.
					SetError(urlTextBox, String.Format(StringExpander.ExpandTokenisedString(Resources.STR_ERROR_COPY_SITE_COLLECTION_TO_SITE_COPY_NOT_SUPPORTED_OVERWRITE), " to " + webApplicationUrl + "/" + enteredPath), ErrorIconAlignment.MiddleRight, 3);
					targetAlreadyExists = true;
				}

				//
				// Open target SiteCollection
				//
				DataStoreFactory factory = new DataStoreFactory();

				// Starts from the source connection's settings and then replaces the URL and
				// credentials for the new site collection.
				SharePointWSConnectionStringBuilder builder = new SharePointWSConnectionStringBuilder(dataStore.ConnectionString);

				builder.Url = createSiteResponse.SiteCollectionUrl;

				if (cbiAuthenticationType.AuthenticationType == CreateSiteAuthenticationType.classic)
				{
					builder.Password = ownerPassword;
					builder.UserName = ownerName;
					builder.Domain = ownerDomain;
					// Set to null, since up to 2013, no more FBA connection supported.
					builder.FormsUserName = null;
					builder.FormsPassword = null;
					builder.CookieContainer = null;
				}
				else if (cbiAuthenticationType.AuthenticationType == CreateSiteAuthenticationType.Claims)
				{
					builder.Password = null;
					builder.UserName = null;
					builder.Domain = null;
					builder.FormsUserName = ownerLogin;
					builder.FormsPassword = ownerPassword;
					builder.CookieContainer = null;
				}

				try
				{
					// Set before opening, so it holds the created URL even if the open fails
					// below.
					targetSiteCollectionUrl = createSiteResponse.SiteCollectionUrl;

					newTargetDataStore = factory.Open(builder) as SharePointWSDataStore;
					// The key has the form "Url=<site collection url>;Port=<port>", built from the
					// builder's values.
					newTargetDataStore.Key = String.Format("{0}{1}{2}{3}", "Url=", builder.Url, ";Port=", builder.Port);
					newTargetInformation = newTargetDataStore.TargetDataProvider.TargetInformation();

					// Any lock makes the result false. Only one reason is logged, checked in this
					// order: write-locked, read-only, then read-locked. The same read-only-lock
					// message box is shown for all three.
					if (newTargetInformation.siteLockReadLocked || newTargetInformation.siteLockWriteLocked || newTargetInformation.siteLockReadOnly)
					{
						if (newTargetInformation.siteLockWriteLocked)
						{
							Logger.Fail(String.Format("{0} - target Site '{1}' has the AddingContentPrevented flag set.  Copy operation will fail.", methodName, newTargetDataStore.TargetDataProvider.SiteCollectionUrl), false);
						}

						else if (newTargetInformation.siteLockReadOnly)
						{
							Logger.Fail(String.Format("{0} - target Site '{1}' has the ReadOnly flag set.  Copy operation will fail.", methodName, newTargetDataStore.TargetDataProvider.SiteCollectionUrl), false);
						}

						else if (newTargetInformation.siteLockReadLocked)
						{
							Logger.Fail(String.Format("{0} - target Site '{1}' has the NoAccess flag set.  Copy operation will fail.", methodName, newTargetDataStore.TargetDataProvider.SiteCollectionUrl), false);
						}

						MessageBox.Show(String.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_ERR_TARGET_SITE_COLLECTION_READ_ONLY_LOCK), newTargetDataStore.TargetDataProvider.SiteCollectionUrl), StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_ACCESSDENIED), MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else
					{
						bResult = true;
					}
				}
				catch (WebException e)
				{
					// A protocol error with a 401 response means the owner credentials were
					// rejected when opening the site. Every other web failure gets the generic
					// connection message.
					if (e.Status == WebExceptionStatus.ProtocolError && ((HttpWebResponse)e.Response).StatusCode == HttpStatusCode.Unauthorized)
					{
						MessageBox.Show(this, String.Format(StringExpander.ExpandTokenisedString(Resources.STR_SITE_COLLECTION_ADMIN_LOGIN_FAILED_MESSAGE), ownerLogin), StringExpander.ExpandTokenisedString(Resources.STR_INVALID_PRIMARY_SITE_COLLECTION_ADMIN_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_UNEXPECTED_ERROR_CONNECTING_TO_SITE_COLLECTION_MESSAGE), StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_GENERICERROR), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				catch (System.Web.Services.Protocols.SoapException e)
				{
					// The last child of the SOAP fault detail is compared with this constant to
					// choose the access-denied prompt over the generic one.
					const string vsAccessDenied = "0x81020071";
					if (e.Detail != null && !String.IsNullOrEmpty(e.Detail.InnerText))
					{
						// The detail text is logged when present, and the exception message
						// otherwise.
						Logger.Write(String.Format("{0} - SoapException trying to connect to server '{1}'.", methodName, e.Detail.InnerText));
					}
					else
					{
						Logger.Write(String.Format("{0} - SoapException trying to connect to server '{1}'.", methodName, e.Message));
					}

					if (e.Detail != null && e.Detail.LastChild != null && e.Detail.LastChild.InnerText == vsAccessDenied)
					{
						MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_NO_ACCESS_LOCK), StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_ACCESSDENIED), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_UNEXPECTED_ERROR_CONNECTING_TO_SITE_COLLECTION_MESSAGE), StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_GENERICERROR), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				catch (Exception ex)
				{
					// Any other failure while opening leaves bResult false and keeps the dialog
					// open.
					Logger.Write(String.Format("{0} - Exception was caught: {1}", methodName, ex.Message), TraceLevel.Error);
					MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_UNEXPECTED_ERROR_CONNECTING_TO_SITE_COLLECTION_MESSAGE), StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_GENERICERROR), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			else
			{
				// Translate error type to human readbale text
				string messageText = null, messageCaption = null;
				MessageBoxIcon messageIcon = MessageBoxIcon.Error;

				// Maps each create failure to a message. Some cases move focus to the field the
				// user should correct before the box appears. Unlisted results fall through to the
				// generic creation error.
				switch (createSiteResponse.Result)
				{
					case CreateSiteCollectionError.MaxSitesExceeded:
						messageText = StringExpander.ExpandTokenisedString(Resources.STR_ERROR_MAX_SITES_EXCEEDED);
						messageCaption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_MAX_SITES_EXCEEDED);
						// Only this case uses a warning icon. Every other case keeps the error
						// icon set above.
						messageIcon = MessageBoxIcon.Warning;
						break;

					case CreateSiteCollectionError.BadURL:
						messageText = StringExpander.ExpandTokenisedString(Resources.STR_INVALID_SITE_COLLECTION_URL_MESSAGE);
						messageCaption = StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_URL_CAPTION);
						break;

					case CreateSiteCollectionError.UserNotFound:
						messageText = StringExpander.ExpandTokenisedString(Resources.STR_SITE_COLLECTION_ADMIN_USER_NOT_FOUND_MESSAGE);
						messageCaption = StringExpander.ExpandTokenisedString(Resources.STR_SITE_COLLECTION_ADMIN_USER_NOT_FOUND_CAPTION);

						usernameTextBox.Focus();
						usernameTextBox.SelectAll();
						break;

					case CreateSiteCollectionError.AuthenticationFailed:
						messageText = String.Format(StringExpander.ExpandTokenisedString(Resources.STR_SITE_COLLECTION_ADMIN_LOGIN_FAILED_MESSAGE), ownerLogin);
						messageCaption = StringExpander.ExpandTokenisedString(Resources.STR_INVALID_PRIMARY_SITE_COLLECTION_ADMIN_CAPTION);

						passwordTextBox.Focus();
						passwordTextBox.SelectAll();
						break;

					case CreateSiteCollectionError.UnsupportedAuthenticationMode:
						messageText = StringExpander.ExpandTokenisedString(Resources.STR_UNSUPPORTED_AUTH_MODE_MESSAGE);
						messageCaption = StringExpander.ExpandTokenisedString(Resources.STR_UNSUPPORTED_AUTH_MODE_CAPTION);

						cbAuthenticationMode.Focus();
						break;

					case CreateSiteCollectionError.UnexpectedError:
						messageText = StringExpander.ExpandTokenisedString(Resources.STR_CANNOT_CREATE_SITE_COLLECTION_MESSAGE);
						messageCaption = StringExpander.ExpandTokenisedString(Resources.STR_CANNOT_CREATE_SITE_COLLECTION_CAPTION);
						break;

					case CreateSiteCollectionError.LanguageNotSupported:
						messageText = StringExpander.ExpandTokenisedString(Resources.STR_LANGUAGE_NOT_SUPPORTED);
						messageCaption = StringExpander.ExpandTokenisedString(Resources.STR_LANGUAGE_NOT_SUPPORTED_CAPTION);

						usernameTextBox.Focus();
						usernameTextBox.SelectAll();
						break;

					default:
						messageText = StringExpander.ExpandTokenisedString(Resources.STR_UNEXPECTED_ERROR_CREATING_SITE_COLLECTION_MESSAGE);
						messageCaption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_GENERICERROR);
						break;
				}

				// Every non-success result reaches this single message box and returns false.
				MessageBox.Show(this, messageText, messageCaption, MessageBoxButtons.OK, messageIcon);
			}

			return bResult;
		}
		#endregion

		#region Error Provider

		/// <summary>
		/// Set an error to a control
		/// </summary>
		/// <param name="control">The control</param>
		/// <param name="errorText">The text of the error</param>
		/// <param name="errorIconAlignment">Alignment of the error icon</param>
		/// <param name="padding">Padding of the error icon</param>
		private void SetError(Control control, String errorText, ErrorIconAlignment errorIconAlignment = ErrorIconAlignment.MiddleRight, int padding = 3)
		{
			if (!useErrorProvider)
			{
				return;
			}

			// The alignment and padding given here replace the designer values for this control.
			errorProvider.SetIconAlignment(control, errorIconAlignment);
			errorProvider.SetIconPadding(control, padding);
			errorProvider.SetError(control, errorText);
			errorProviderHasErrors = true;
		}

		/// <summary>
		/// Clear all errors from the error provider
		/// </summary>
		private void ClearErrors()
		{
			if (!useErrorProvider)
			{
				return;
			}

			errorProvider.Clear();
			errorProviderHasErrors = false;
		}

		/// <summary>
		/// Check if the dialog does not contain errors
		/// </summary>
		/// <returns>True if the dialog does not contain errors</returns>
		private bool IsValid()
		{
			// True when the error provider is off, or when no error has been set since the last
			// ClearErrors.
			return !useErrorProvider || !errorProviderHasErrors;
		}
		#endregion

		#region Event Handlers
		private void SharePointContentDatabaseSelector_Load(object sender, EventArgs e)
		{
			// The controls must be filled before the OK state is computed from them.
			InitializeControls();
			UpdateButtons();
		}

		private void SharePointContentDatabaseSelector_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			ShowHelp();
		}


		private void SharePointContentDatabaseSelector_HelpButtonClicked(object sender, CancelEventArgs e)
		{
			ShowHelp();
			// Cancelling stops the form's default help-cursor mode after the help topic is shown.
			e.Cancel = true;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// Clears errors from an earlier attempt so they do not fail IsValid for this one.
			ClearErrors();

			// Checked again here because pressing Enter triggers the accept button.
			if (DialogSelectionsOk())
			{
				string INVALID_URL_CHARS_FILTERS = Settings.Default.InvalidParentSiteCopyChars;
				// The pattern comes from settings, and any match anywhere in the raw text rejects
				// it.
				if (Regex.IsMatch(urlTextBox.Text, INVALID_URL_CHARS_FILTERS))
				{
					MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_INVALID_URL_CHARS_ERROR), StringExpander.ExpandTokenisedString(Resources.STR_INVALID_URL_CHARS_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				// A leaf starting with an underscore is rejected with its own message.
				if (urlTextBox.Text.StartsWith("_"))
				{
					MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_INVALID_URL_CHARS_CAN_NOT_START_WITH_UNDERSCORE), StringExpander.ExpandTokenisedString(Resources.STR_INVALID_URL_CHARS_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				
				WebApplicationInformation webApplicationInformation = webApplicationComboBox.SelectedItem as WebApplicationInformation;

				// webApplicationUrl is only updated when a web application is selected.
				if (webApplicationInformation != null)
				{
					webApplicationUrl = webApplicationInformation.Url;
				}

				ManagedPathInformation managedPathInformation = managedPathsComboBox.SelectedItem as ManagedPathInformation;

				if (managedPathInformation != null)
				{
					dirName = managedPathInformation.GetPathDirName();

					// For an explicit inclusion, the managed path itself is the site address, so
					// the leaf comes from the path and the disabled URL box is ignored. For other
					// paths the trimmed box text is appended, e.g. "sites" + "/" + "teamA".
					if (managedPathInformation.PathType == ManagedPathType.ExplicitInclusion)
					{
						leafName = managedPathInformation.GetPathLeafName();
						enteredPath = PowerControlsStaticFunctions.CombineSharePointPath(managedPathInformation.GetPathDirName(), managedPathInformation.GetPathLeafName());
					}
					else
					{
						leafName = urlTextBox.Text.Trim();
						enteredPath = dirName + "/" + leafName;
					}
				}

				// Paths of 128 characters or more are refused before any server call. For example,
				// "sites/" plus a 122-character leaf gives 128 and is rejected.
				if (enteredPath.Length >= 128)
				{
					MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_PARENT_SITE_NAME_TOO_LONG), StringExpander.ExpandTokenisedString(Resources.STR_CANNOT_COPY), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				AuthenticationModeItem cbiAuthenticationType = cbAuthenticationMode.SelectedItem as AuthenticationModeItem;

				if (cbiAuthenticationType != null)
				{
					if (cbiAuthenticationType.AuthenticationType == CreateSiteAuthenticationType.classic)
					{
						ownerLogin = usernameTextBox.Text;
						string[] loginSplit = ownerLogin.Split(new Char[] {'\\'}, StringSplitOptions.RemoveEmptyEntries);
			
						if (loginSplit.Length == 2)
						{
							ownerDomain = loginSplit[0];
							ownerName = loginSplit[1];
						}
						else
						{
							MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_INVALID_PRIMARY_SITE_COLLECTION_ADMIN_USERNAME), StringExpander.ExpandTokenisedString(Resources.STR_INVALID_PRIMARY_SITE_COLLECTION_ADMIN_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Error);
							usernameTextBox.Focus();
							usernameTextBox.SelectAll();
							return;
						}
		
						ownerPassword = passwordTextBox.Text;
					}
					else if (cbiAuthenticationType.AuthenticationType == CreateSiteAuthenticationType.Claims)
					{
						// Claims keeps the login as typed, with no domain split.
						ownerLogin = usernameTextBox.Text;
						ownerPassword = passwordTextBox.Text;
					}
				}

				// CreateSiteCollection runs first. IsValid is then checked to catch the error mark
				// set for an existing target.
				if (CreateSiteCollection() && IsValid())
				{
					DialogResult = DialogResult.OK;
				}
			}
		}

		// wss-66 - The currently selected "Select the Web application" combox value is ignored in favor of the first enumerated value.
		//			This can cause a new content database when attempting to copy to a new destination when switching connections.
		private void webApplicationComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// The safe cast leaves the managed path list unchanged when nothing is selected.
				WebApplicationInformation webApplication = webApplicationComboBox.SelectedItem as WebApplicationInformation;

				if (webApplication != null)
				{
					urlValue.Text = webApplication.Url;
					// Rebinding to this web application's prefixes replaces the previous list.
					// Selecting the first entry below fires
					// managedPathsComboBox_SelectedIndexChanged, which enables or disables the URL
					// box.
					managedPathsComboBox.DataSource = webApplication.Prefixes;
				}
				if (managedPathsComboBox.Items.Count > 0)
				{
					managedPathsComboBox.SelectedIndex = 0;
				}

				UpdateButtons();
			}
			catch (Exception ex)
			{
				// Failures here are reported the same way as failures in InitializeControls.
				Logger.Write(String.Format("webApplicationComboBox_SelectedIndexChanged: Error: {0}", ex.Message), TraceLevel.Error);
				MessageBox.Show(null, String.Format(StringExpander.ExpandTokenisedString(Resources.STR_SQL_CONNECTION_FAILED_FMT), dataStore.DisplayName), StringExpander.ExpandTokenisedString(Resources.STR_SQL_ERROR_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void managedPathsComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			ManagedPathInformation managedPath = managedPathsComboBox.SelectedItem as ManagedPathInformation;

			if (managedPath != null)
			{
				if (managedPath.PathType == ManagedPathType.ExplicitInclusion)
				{
					// Disabling the URL box also drops the leaf requirement in DialogSelectionsOk,
					// and okButton_Click then takes the leaf from the path.
					urlTextBox.Enabled = false;
				}
				else
				{
					urlTextBox.Enabled = true;
				}
			}

			UpdateButtons();
		}

		/// <summary>
		/// Shared by the URL, user name and password boxes, so any edit re-evaluates the OK button.
		/// </summary>
		private void TextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		#region Autentication

		private void cbAuthenticationMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			AuthenticationModeItem authenticationModeItem = cbAuthenticationMode.SelectedItem as AuthenticationModeItem;

			if (authenticationModeItem != null)
			{
				// Only the owner label text changes here. The entered login is interpreted by mode
				// later, in okButton_Click.
				if (authenticationModeItem.AuthenticationType == CreateSiteAuthenticationType.Claims)
				{
					lblSiteCollectionAdmin.Text = StringExpander.ExpandTokenisedString(Resources.STR_PRIMARY_SITE_COLLECTION_ADMIN_LABEL_FORMS);
				}
				else
				{
					lblSiteCollectionAdmin.Text = StringExpander.ExpandTokenisedString(Resources.STR_PRIMARY_SITE_COLLECTION_ADMIN_LABEL_WINDOWS);
				}
			}
		}
		#endregion
		#endregion

		#region Other Functions		
		protected override void Dispose(bool disposing)
		{
			// Releases the designer components, including the error provider, when disposing from
			// code.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Web Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SharePointContentDatabaseSelector));
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.webApplicationComboBox = new Valnenix.Controls.HistoryComboBox();
            this.selectWebApplicaytionLabel = new System.Windows.Forms.Label();
            this.urlTextBox = new System.Windows.Forms.TextBox();
            this.managedPathsComboBox = new System.Windows.Forms.ComboBox();
            this.managedPathLabel = new System.Windows.Forms.Label();
            this.leafNameLabel = new System.Windows.Forms.Label();
            this.urlValue = new System.Windows.Forms.Label();
            this.urlLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbAuthenticationMode = new System.Windows.Forms.ComboBox();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.usernameTextBox = new System.Windows.Forms.TextBox();
            this.lblSiteCollectionAdmin = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // webApplicationComboBox
            // 
            resources.ApplyResources(this.webApplicationComboBox, "webApplicationComboBox");
            this.webApplicationComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.webApplicationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.webApplicationComboBox.FormattingEnabled = true;
            this.webApplicationComboBox.HistoryProvider = null;
            this.webApplicationComboBox.IgnoreCase = false;
            this.webApplicationComboBox.MaxHistoryCount = 100;
            this.webApplicationComboBox.Name = "webApplicationComboBox";
            this.webApplicationComboBox.SelectedIndexChanged += new System.EventHandler(this.webApplicationComboBox_SelectedIndexChanged);
            // 
            // selectWebApplicaytionLabel
            // 
            resources.ApplyResources(this.selectWebApplicaytionLabel, "selectWebApplicaytionLabel");
            this.selectWebApplicaytionLabel.Name = "selectWebApplicaytionLabel";
            // 
            // urlTextBox
            // 
            resources.ApplyResources(this.urlTextBox, "urlTextBox");
            this.errorProvider.SetIconAlignment(this.urlTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("urlTextBox.IconAlignment"))));
            this.errorProvider.SetIconPadding(this.urlTextBox, ((int)(resources.GetObject("urlTextBox.IconPadding"))));
            this.urlTextBox.Name = "urlTextBox";
            this.urlTextBox.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            // 
            // managedPathsComboBox
            // 
            resources.ApplyResources(this.managedPathsComboBox, "managedPathsComboBox");
            this.managedPathsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.managedPathsComboBox.FormattingEnabled = true;
            this.managedPathsComboBox.Name = "managedPathsComboBox";
            this.managedPathsComboBox.SelectedIndexChanged += new System.EventHandler(this.managedPathsComboBox_SelectedIndexChanged);
            // 
            // managedPathLabel
            // 
            resources.ApplyResources(this.managedPathLabel, "managedPathLabel");
            this.managedPathLabel.Name = "managedPathLabel";
            // 
            // leafNameLabel
            // 
            resources.ApplyResources(this.leafNameLabel, "leafNameLabel");
            this.leafNameLabel.Name = "leafNameLabel";
            // 
            // urlValue
            // 
            resources.ApplyResources(this.urlValue, "urlValue");
            this.urlValue.AutoEllipsis = true;
            this.urlValue.Name = "urlValue";
            // 
            // urlLabel
            // 
            resources.ApplyResources(this.urlLabel, "urlLabel");
            this.urlLabel.Name = "urlLabel";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.cbAuthenticationMode);
            this.groupBox1.Controls.Add(this.passwordTextBox);
            this.groupBox1.Controls.Add(this.usernameTextBox);
            this.groupBox1.Controls.Add(this.lblSiteCollectionAdmin);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbAuthenticationMode
            // 
            this.cbAuthenticationMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAuthenticationMode.FormattingEnabled = true;
            resources.ApplyResources(this.cbAuthenticationMode, "cbAuthenticationMode");
            this.cbAuthenticationMode.Name = "cbAuthenticationMode";
            this.cbAuthenticationMode.SelectedIndexChanged += new System.EventHandler(this.cbAuthenticationMode_SelectedIndexChanged);
            // 
            // passwordTextBox
            // 
            resources.ApplyResources(this.passwordTextBox, "passwordTextBox");
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            // 
            // usernameTextBox
            // 
            resources.ApplyResources(this.usernameTextBox, "usernameTextBox");
            this.usernameTextBox.Name = "usernameTextBox";
            this.usernameTextBox.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            // 
            // lblSiteCollectionAdmin
            // 
            resources.ApplyResources(this.lblSiteCollectionAdmin, "lblSiteCollectionAdmin");
            this.lblSiteCollectionAdmin.Name = "lblSiteCollectionAdmin";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // SharePointContentDatabaseSelector
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.urlLabel);
            this.Controls.Add(this.urlValue);
            this.Controls.Add(this.leafNameLabel);
            this.Controls.Add(this.managedPathsComboBox);
            this.Controls.Add(this.urlTextBox);
            this.Controls.Add(this.managedPathLabel);
            this.Controls.Add(this.webApplicationComboBox);
            this.Controls.Add(this.selectWebApplicaytionLabel);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SharePointContentDatabaseSelector";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.SharePointContentDatabaseSelector_HelpButtonClicked);
            this.Load += new System.EventHandler(this.SharePointContentDatabaseSelector_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.SharePointContentDatabaseSelector_HelpRequested);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		#endregion
	}
}
