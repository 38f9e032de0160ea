using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Valnenix.Config.ConfigLoader.Types;
using PowerControls = Valnenix.PowerControls;
using PowerControlsTypes = Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.General;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.Controls;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.Branding.PCSPBrandConfig;
using PCSPBrandConfig = Valnenix.Branding.PCSPBrandConfig;

namespace Valnenix.PowerControls.SharePoint
{
    /// <summary>
    ///  Class to manage application's About Dialog.
    /// </summary>
    public class SharePointAbout : Form
    {
        /// <summary>
        /// This is read once, at construction, from the executing assembly's file version.
        /// </summary>
        private string _appVersion;

        private IContainer components;
        private Button btnOk;
        private Button btnLicenseInfo;
        private GroupBox groupBox1;
        private LinkLabel llblWebLink;
        private PictureBox pbApplicationIcon;
        private Label lblAbout1;
        private Label lblAbout2;
        private Label lblCopyright;
        private Label lblCaCopyright;
        private Label lblProductInfo;
        private Button buyNowButton;
        private LinkLabel feedbackLinkLabel;

        /// <summary>
        ///  Constructor to create new about dialog.
        /// </summary>
        /// <remarks>
        ///  Hides private constructur from outside classes.
        /// </remarks>
        // constructor that created the UI components.
        private SharePointAbout()
        {
            // get the version information
            _appVersion = FileVersionData.GetShortVersionInfo(Assembly.GetExecutingAssembly());

            //create the ui components.
            InitializeComponent();

            //common dialogue setup
            ValnenixDefaultDlg.Setup(this, btnOk, btnOk, false, false, FormStartPosition.CenterParent);

            //need to do this once all the app title, title and version has been set 
            UpdateAboutDialog();
        }

        /// <summary>
        ///  Shows about dialog.
        /// </summary>
        internal static void ShowAboutBox()
        {
            // The constructor is private, so this is the only way to create the dialog.
            SharePointAbout about = new SharePointAbout();
            about.ShowDialog();
        }

        /// <summary>
        ///  Updates the about dialog to reflect any possible branding.
        /// </summary>
        private void UpdateAboutDialog()
        {
            // URL link string
            llblWebLink.Text = StringExpander.ExpandTokenisedString(PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TextProvider.Texts.IDS_BRAND_HYPER);

            // the length of the link
            llblWebLink.Links.Add(0, llblWebLink.Text.Length);

            // This is only filled in when GetHaspKeyId returns true.
            string keyId;
            string productName = StringExpander.ExpandTokenisedString(Resources.STR_PRODUCT_NAME_NO_VER);

            // if an id can be found, display it
            if (SharePointClmSecurity.GetHaspKeyId(true, out keyId))
            {
                // The format takes the product name as {0}, the version as {1} and the key id as
                // {2}.
                lblProductInfo.Text = String.Format(StringExpander.ExpandTokenisedString(Resources.STR_ABOUT_VERSION_WITH_KEY), productName, _appVersion, keyId);
            }
            else
            {
                // When no key id is found, the format only takes the product name and version.
                lblProductInfo.Text = String.Format(StringExpander.ExpandTokenisedString(Resources.STR_ABOUT_VERSION), productName, _appVersion);
            }

            lblAbout1.Text = StringExpander.ExpandTokenisedString(Resources.STR_ABOUT2);
            lblAbout2.Text = StringExpander.ExpandTokenisedString(PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TextProvider.Texts.IDS_BRAND_ABOUT);
            lblCopyright.Text = StringExpander.ExpandTokenisedString(Resources.STR_COPYRIGHT);
            lblCaCopyright.Text = StringExpander.ExpandTokenisedString(PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TextProvider.Texts.IDS_BRAND_CA_COPYRIGHT);

            // This text is used as it is, without token expansion, unlike the other branded
            // strings.
            string feedbackLinkText = PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TextProvider.Texts.FeedbackLinkText;
            // Blank or whitespace-only brand text means there is no feedback link, so the label is
            // both hidden and disabled and cannot be clicked. Otherwise the designer's text is
            // replaced.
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

        /// <summary>
        /// Event handler to show the license dialog when the license info button is clicked.
        /// </summary>
        /// <remarks>
        /// The license details for the Desktop application license (if present) will be displayed.
        /// </remarks>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void btnLicenseInfo_Click(object sender, System.EventArgs e)
        {
            // The cancel flag is not used here; the validation below decides what happens next.
            SharePointClmSecurity.ShowLicenseDialog(this, out bool bCancelled);

            // we want to check for a valid licence
            if (!SharePointClmSecurity.ValidateLicensing(this, StringExpander.ExpandTokenisedString(Resources.STR_AGENT_UMBRELLA_SHAREPOINT), null, true, true))
            {
                // Exiting ends the whole application, not just this dialog. Licensing is checked
                // again after the licence dialog closes, whether or not it was cancelled, so an
                // invalid licence always closes the program.
                Application.Exit();
            }
        }

        /// <summary>
        /// Load handler for the SharePoint about form.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void SharePointAbout_Load(object sender, System.EventArgs e)
        {
            Icon icon = ApplicationInformer.GetApplicationIcon();
            // If no application icon is available, the picture box is left empty rather than
            // failing.
            pbApplicationIcon.Image = icon == null ? null : icon.ToBitmap();

            // The title is set on load, after the designer resources have applied their own
            // caption.
            this.Text = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_ABOUT_TITLE_FORMAT), StringExpander.ExpandTokenisedString(Resources.STR_PRODUCT_NAME_NO_VER));
            // This is checked each time the dialog loads, so the button follows the current
            // licence state.
            buyNowButton.Visible = SharePointClmSecurity.CheckIfShowBuyNowButton();
        }

        /// <summary>
        /// This function handles the Link Clicked event of the SharePoint web link
        /// Will launch the Support site within the users web browser.
        /// </summary>
        /// <param name="sender">object, Event source.</param>
        /// <param name="e">LinkLabelLinkClickedEventArgs, Event arguments.</param>
        private void llblWebLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // launch the link location
            new Valnenix.Help.HelpProvider.DefaultLauncherProvider().Launch(StringExpander.ExpandTokenisedString(PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TextProvider.Texts.IDS_BRAND_HYPER));
        }

        /// <summary>
        /// This function handles the Click event of the buy online button.
        /// </summary>
        /// <param name="sender">Object, Event source.</param>
        /// <param name="e">EventArgs, Event arguments.</param>
        private void buyNowButton_Click(object sender, System.EventArgs e)
        {
            PowerControlsStaticFunctions.LaunchBuyOnline(this);
        }

        private void feedbackLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The operation id tags the feedback with this dialog as its source.
            new Valnenix.Help.HelpProvider.DefaultLauncherProvider().Launch(PowerControlsStaticFunctions.GetFeedbackLink(UserFeedbackUrlGenerator.OperationId.SHAREPOINT_ABOUT).ToString());
        }

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///  Creates and lays out the dialog's controls.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SharePointAbout));
            this.btnOk = new Button();
            this.btnLicenseInfo = new Button();
            this.groupBox1 = new GroupBox();
            this.feedbackLinkLabel = new LinkLabel();
            this.llblWebLink = new LinkLabel();
            this.lblProductInfo = new Label();
            this.lblCopyright = new Label();
            this.lblCaCopyright = new Label();
            this.lblAbout2 = new Label();
            this.lblAbout1 = new Label();
            this.pbApplicationIcon = new PictureBox();
            this.buyNowButton = new Button();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)this.pbApplicationIcon).BeginInit();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnLicenseInfo
            // 
            resources.ApplyResources(this.btnLicenseInfo, "btnLicenseInfo");
            this.btnLicenseInfo.Name = "btnLicenseInfo";
            this.btnLicenseInfo.UseVisualStyleBackColor = true;
            this.btnLicenseInfo.Click += new EventHandler(this.btnLicenseInfo_Click);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.feedbackLinkLabel);
            this.groupBox1.Controls.Add(this.llblWebLink);
            this.groupBox1.Controls.Add(this.lblProductInfo);
            this.groupBox1.Controls.Add(this.lblCopyright);
            this.groupBox1.Controls.Add(this.lblCaCopyright);
            this.groupBox1.Controls.Add(this.lblAbout2);
            this.groupBox1.Controls.Add(this.lblAbout1);
            this.groupBox1.Controls.Add(this.pbApplicationIcon);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // feedbackLinkLabel
            // 
            resources.ApplyResources(this.feedbackLinkLabel, "feedbackLinkLabel");
            this.feedbackLinkLabel.Name = "feedbackLinkLabel";
            this.feedbackLinkLabel.TabStop = true;
            this.feedbackLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.feedbackLinkLabel_LinkClicked);
            // 
            // llblWebLink
            // 
            resources.ApplyResources(this.llblWebLink, "llblWebLink");
            this.llblWebLink.Name = "llblWebLink";
            this.llblWebLink.TabStop = true;
            this.llblWebLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llblWebLink_LinkClicked);
            // 
            // lblProductInfo
            // 
            resources.ApplyResources(this.lblProductInfo, "lblProductInfo");
            this.lblProductInfo.Name = "lblProductInfo";
            // 
            // lblCopyright
            // 
            resources.ApplyResources(this.lblCopyright, "lblCopyright");
            this.lblCopyright.Name = "lblCopyright";
            // 
            // lblCaCopyright
            // 
            resources.ApplyResources(this.lblCaCopyright, "lblCaCopyright");
            this.lblCaCopyright.Name = "lblCaCopyright";
            // 
            // lblAbout2
            // 
            resources.ApplyResources(this.lblAbout2, "lblAbout2");
            this.lblAbout2.Name = "lblAbout2";
            // 
            // lblAbout1
            // 
            resources.ApplyResources(this.lblAbout1, "lblAbout1");
            this.lblAbout1.Name = "lblAbout1";
            // 
            // pbApplicationIcon
            // 
            resources.ApplyResources(this.pbApplicationIcon, "pbApplicationIcon");
            this.pbApplicationIcon.Name = "pbApplicationIcon";
            this.pbApplicationIcon.TabStop = false;
            // 
            // buyNowButton
            // 
            resources.ApplyResources(this.buyNowButton, "buyNowButton");
            this.buyNowButton.Name = "buyNowButton";
            this.buyNowButton.UseVisualStyleBackColor = true;
            this.buyNowButton.Click += new EventHandler(this.buyNowButton_Click);
            // 
            // SharePointAbout
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnLicenseInfo);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.buyNowButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SharePointAbout";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.SharePointAbout_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((ISupportInitialize)this.pbApplicationIcon).EndInit();
            this.ResumeLayout(false);
        }
    }
}
