/*
 * Builds and shows a modal About dialog. The static entry point creates the form from injected
 * licensing, license-info and help services and shows it. The constructor fills the labels through
 * UpdateAboutDialog from expanded resource and brand strings, the app version and an optional key
 * id, and the Load handler sets the title and icon. Button, link and help events hand off to the
 * services or to SqlStaticFunctions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using Valnenix.PowerControls.Sql.Properties;
using Valnenix.PowerControls.Types.General;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.PCSQLBrandConfig;
using Valnenix.Controls;

namespace Valnenix.PowerControls.Sql
{
    public partial class SqlAbout : System.Windows.Forms.Form
    {
        /// <summary>
        /// Kept only for the license-check loop in ShowLicenseInfo.
        /// </summary>
        private ILicensingService _licensingService;
        /// <summary>
        /// Used by the License Info button.
        /// </summary>
        private ILicenseInfoProvider _licenseInfoProvider;
        private IHelpProvider _helpProvider;
        /// <summary>
        /// Short version string, read before UpdateAboutDialog formats it into the product-info
        /// label.
        /// </summary>
        private string _appVersion;

        private SqlAbout(ILicensingService licensingService, ILicenseInfoProvider licenseInfoProvider, IHelpProvider helpProvider)
        {
            _licensingService = licensingService;
            _licenseInfoProvider = licenseInfoProvider;
            _helpProvider = helpProvider;
            _appVersion = FileVersionData.GetShortVersionInfo();

            // Must run after the fields are set and before UpdateAboutDialog, because
            // UpdateAboutDialog writes to controls that InitializeComponent creates.
            InitializeComponent();
            ValnenixDefaultDlg.Setup(this, btnOk, btnOk, false, false, FormStartPosition.CenterParent);
            UpdateAboutDialog();
        }

        /// <summary>
        /// Blocks until the user closes the dialog; nothing is returned to the caller.
        /// </summary>
        internal static void ShowAboutBox(ILicensingService licensingService, ILicenseInfoProvider licenseInfoProvider, IHelpProvider helpProvider)
        {
            SqlAbout aboutDlg = new SqlAbout(licensingService, licenseInfoProvider, helpProvider);
            aboutDlg.ShowDialog();
        }

        private void UpdateAboutDialog()
        {
            string productName = StringExpander.ExpandTokenisedString(Resources.STR_SQL_PRODUCT_NAME);
            // SqlClmSecurity decides whether the buy-now button is shown.
            buyNowButton.Visible = SqlClmSecurity.ShouldShowBuyNowButton();

            llblWebLink.Text = StringExpander.ExpandTokenisedString(BrandResourceWrapper.BrandSpecific.TextProvider.Texts.AboutBoxHyperlink);
            // Registers the whole label text as a single link, from character 0 to its length, so
            // a click anywhere on the text raises LinkClicked.
            llblWebLink.Links.Add(0, llblWebLink.Text.Length);

            string haspKeyId;

            // The key id is shown only when GetHaspKeyId returns true. It is then passed as the
            // third format argument, after product name and version; otherwise a format string
            // without the key is used.
            if (SqlClmSecurity.GetHaspKeyId(true, out haspKeyId))
                lblProductInfo.Text = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_ABOUT_VERSION_WITH_KEY), productName, _appVersion, haspKeyId);
            else
                lblProductInfo.Text = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_ABOUT_VERSION), productName, _appVersion);

            lblAbout1.Text = StringExpander.ExpandTokenisedString(Resources.STR_ABOUT2);
            lblAbout2.Text = StringExpander.ExpandTokenisedString(BrandResourceWrapper.BrandSpecific.TextProvider.Texts.AboutBoxCopyright);
            lblCopyright.Text = StringExpander.ExpandTokenisedString(Resources.STR_COPYRIGHT);

            string feedbackLinkText = SqlStaticFunctions.GetFeedbackLinkText();

            // An empty or whitespace-only feedback text hides and disables the link, so it can
            // neither be seen nor activated.
            if (string.IsNullOrWhiteSpace(feedbackLinkText))
            {
                feedbackLinkLabel.Visible = false;
                feedbackLinkLabel.Enabled = false;
            }
            else
            {
                feedbackLinkLabel.Text = feedbackLinkText;
            }
        }

        private void btnLicenseInfo_Click(object sender, EventArgs e)
        {
            // License display and any retry loop are left to the provider.
            _licenseInfoProvider.ShowLicenseInfoLoop();
        }

        private void ShowLicenseInfo()
        {
            bool showDemoPage;

            // Repeats the license-info dialog until FullLicenseCheck returns true. There is no
            // other way out of this loop.
            while (true)
            {
                _licensingService.ShowLicenseInfoDialog(this, out showDemoPage);

                // Exit loop only when license is OK
                if (_licensingService.FullLicenseCheck
                (
                    this,
                    string.Empty,
                    null,
                    true,
                    true
                ))
                    break;
            }
        }

        private void SqlAbout_Load(object sender, EventArgs e)
        {
            this.Text = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_ABOUT_TITLE_FORMAT), StringExpander.ExpandTokenisedString(Resources.STR_PRODUCT_NAME_NO_VER));

            Icon icn = ApplicationInformer.GetApplicationIcon();
            // A null icon leaves the picture box empty instead of calling ToBitmap on null.
            pbApplicationIcon.Image = icn == null ? null : icn.ToBitmap();
        }

        private void llblWebLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the same expanded brand string that UpdateAboutDialog shows as the link text.
            Process.Start(StringExpander.ExpandTokenisedString(BrandResourceWrapper.BrandSpecific.TextProvider.Texts.AboutBoxHyperlink));
        }

        private void buyNowButton_Click(object sender, EventArgs e)
        {
            SqlStaticFunctions.LaunchBuyOnline(this);
        }

        private void SqlAbout_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // F1 opens the Introduction help topic.
            _helpProvider.ShowHelpTopic((int)HelpFile.Contents.Introduction);
        }

        private void feedbackLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The operation id tags the feedback URL with this About screen before it is opened.
            Process.Start(SqlStaticFunctions.GetFeedbackLink(UserFeedbackUrlGenerator.OperationId.AboutScreenEnvRecoverSqlDatabase).ToString());
        }
    }
}
