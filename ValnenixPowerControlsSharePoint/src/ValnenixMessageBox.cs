/*
 * Shows a license-related error message in a form with a caption, a header, a read-only message
 * box and a system icon. Optional buttons let the user buy a license, open the license dialog, or
 * save server information to a file. The constructor copies the texts in, sets which buttons are
 * visible, and maps the MessageBoxIcon value to an image. The license button opens
 * SharePointClmSecurity's license dialog. It records in licenseFileHasChanged whether the license
 * file changed, and, if DismissOnLicenseInfoOk is set, closes with Retry or Cancel. The save
 * button sets up saveFileDialog1, and the file is written only in its FileOk handler.
 */
using System;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;
using Valnenix.Branding.PCSPBrandConfig;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.IO;

namespace Valnenix.PowerControls.SharePoint {

    /// <summary>
    /// Displays all the information associated with a clm.SecurityException. The user has an options to check license information
    /// and to purchase a license. 
    /// </summary>
    public class ValnenixMessageBox : System.Windows.Forms.Form {

        #region Private attributes
        /// <summary>
        /// Defaults to true; when false, the license button leaves this form open whatever the
        /// license dialog returns.
        /// </summary>
        private bool dismissOnLicenseInfoOk = true;
        /// <summary>
        /// May be null; it is read again by the save-button handlers.
        /// </summary>
        private System.Data.Common.DbConnectionStringBuilder connectionString;
        /// <summary>
        /// Written through the out parameter of ShowLicenseDialog each time the license button is
        /// used.
        /// </summary>
        private bool licenseFileHasChanged = false;
        #endregion

        #region Designer fields
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button buyNowButton;
        private System.Windows.Forms.Button licenseInfoButton;
        private System.Windows.Forms.PictureBox iconBox;
        private System.Windows.Forms.Label headerText;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox messageText;
        private System.Windows.Forms.Button buttonSaveGuid;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        #endregion

        #region Construction, initialisation and finalisation.

        /// <summary>
        /// Constructs an ValnenixMessageBox using passed root parameters. 
        ///
        /// </summary>
        /// <param name="connectionString">Database connection string</param>
        /// 

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Reviewed")]
        public ValnenixMessageBox(string caption, string header, string message, bool showBuyNowButton, bool showLicenseInfoButton, System.Data.Common.DbConnectionStringBuilder connectionString, System.Windows.Forms.MessageBoxIcon icon)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            this.Text = caption;
            headerText.Text = header;
            messageText.Text = message;
            buyNowButton.Visible = showBuyNowButton;
            licenseInfoButton.Visible = showLicenseInfoButton;

            this.connectionString = connectionString;;
            // Only with a connection string does the brand feature flag decide whether the save
            // button shows; otherwise its visibility comes from the designer resources.
            if (connectionString != null) {
                buttonSaveGuid.Visible = BrandResourceWrapper.BrandSpecific.FeatureProvider.Features.SaveGuid;
            }

            // MessageBoxIcon aliases share values (Error and Stop equal Hand, Warning equals
            // Exclamation, Information equals Asterisk), so all named values match a case and only
            // undefined numbers reach the default.
            switch(icon) {
                case MessageBoxIcon.Hand:
                    iconBox.Image = SystemIcons.Error.ToBitmap();
                    break;
                case MessageBoxIcon.Exclamation:
                    iconBox.Image = SystemIcons.Exclamation.ToBitmap();
                    break;
                case MessageBoxIcon.Asterisk: 
                    iconBox.Image = SystemIcons.Information.ToBitmap();
                    break;
                case MessageBoxIcon.None:
                    // With no icon the picture box is hidden rather than left empty.
                    iconBox.Visible = false;
                    break;
                case MessageBoxIcon.Question:
                    iconBox.Image = SystemIcons.Question.ToBitmap();
                    break;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Indicates whether the license file was changed through the license dialog.
        /// </summary>
        internal bool LicenseFileHasChanged
        {
            get { return licenseFileHasChanged; }
        }

        /// <summary>
        /// Indicates whether the message box closes once the license dialog has been shown.
        /// </summary>
        public bool DismissOnLicenseInfoOk
        {
            get { return dismissOnLicenseInfoOk; }
            set { dismissOnLicenseInfoOk = value; }
        }
        #endregion

        #region UI Event Handlers
        /// <summary>
        ///  Handles the event where the user wishes to see license information and,
        ///  if thet view that information be allowed to view/change the current license.
        /// </summary>
        private void licenseInfoButton_Click(object sender, System.EventArgs e) {
            // Display the license dialog and determine if the user has accepted.
            DialogResult result = SharePointClmSecurity.ShowLicenseDialog(this, out licenseFileHasChanged);

            // When the flag is false, DialogResult is left alone and only licenseFileHasChanged
            // keeps any trace of the license dialog.
            if (dismissOnLicenseInfoOk) {
                if (result == DialogResult.OK) {
                    // Returning retry causes the usage / function ( _FileOpen() etc ) to attempt to reaquire a Clm Session.
                    this.DialogResult = DialogResult.Retry;
                } else {
                    // Any non-OK result from the license dialog, such as Cancel, closes this form
                    // with Cancel.
                    this.DialogResult = DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// Handles the event where the user wishes to buy a license. Launches the default browser and loads a page which allows the user
        /// to purchase a new license.
        /// </summary>
        private void buyNowButton_Click(object sender, System.EventArgs e) {
            // Does not change DialogResult, so the message box stays open after the purchase page
            // is launched.
            PowerControlsStaticFunctions.LaunchBuyOnline(this);
        }

        private void buttonSaveGuid_Click(object sender, System.EventArgs e)
        {
            // Starts from the last directory a GUID file was saved to, as resolved by
            // GetDefaultSavePath.
            saveFileDialog1.InitialDirectory = PowerControlsStaticFunctions.GetDefaultSavePath( Settings.Default.LastSavedDatabaseGuidFileDirectory );
            // A missing "Primary File" key, a null value or a null builder throws inside this
            // block and falls back to the fixed name in the catch.
            try
            {
                // Attempt to predict the default dir and filename.
                String s = (string)connectionString["Primary File"];
                // Example: "C:\Data\Site.mdf" gives "Site.mdf" and then "Site". With no dot, the
                // extension step is skipped.
                String filename = System.IO.Path.GetFileName(s);
                // LastIndexOf removes only the final extension: "Site.backup.mdf" becomes
                // "Site.backup".
                int dotIdx = filename.LastIndexOf(".");
                if (dotIdx >= 0)
                    filename = filename.Substring(0, dotIdx);

                saveFileDialog1.FileName = SharePointLicenseInformation.GetDefaultFileName(filename);
                
            }
            catch
            {
                saveFileDialog1.FileName = "ServerProperties.txt";
            }

            // Allows a file name that does not exist yet, since a new file is being created.
            saveFileDialog1.CheckFileExists = false;
            // The return value is ignored; the file is written only in saveFileDialog1_FileOk,
            // which runs when the user confirms a name.
            saveFileDialog1.ShowDialog();
        }

        /// <summary>
        /// Runs when the save dialog accepts a name; the CancelEventArgs is never cancelled, so the
        /// dialog always closes.
        /// </summary>
        private void saveFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string filepath = null;
            try
            {
                filepath = saveFileDialog1.FileName;
                // The directory is remembered before the write, so it is kept even if saving
                // fails.
                Settings.Default.LastSavedDatabaseGuidFileDirectory = System.IO.Path.GetDirectoryName(filepath);
                SharePointLicenseInformation.SaveGuidInformationToFile(filepath, connectionString, true);
            }
            catch
            {
                // Any failure while saving is reported in a single error box; the exception itself
                // is not shown.
                MessageBox.Show(
                    this,
                    StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_GUID_SAVE_HEADER),
                    StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_GUID_SAVE_CAPTION),
                    MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);

                // A file left behind by a failed write is deleted, so a partial GUID file does not
                // remain.
                if (FileUtilities.FileExists(filepath))
                    FileUtilities.DeleteFile(filepath);
            }
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// okButton carries DialogResult.OK and is the AcceptButton, so Enter or a click closes the
        /// form with OK. No CancelButton is assigned, so Esc does not close it. This method also
        /// wires saveFileDialog1's FileOk handler, which the save flow depends on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValnenixMessageBox));
            this.okButton = new System.Windows.Forms.Button();
            this.buyNowButton = new System.Windows.Forms.Button();
            this.licenseInfoButton = new System.Windows.Forms.Button();
            this.iconBox = new System.Windows.Forms.PictureBox();
            this.headerText = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.messageText = new System.Windows.Forms.TextBox();
            this.buttonSaveGuid = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.iconBox)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // buyNowButton
            // 
            resources.ApplyResources(this.buyNowButton, "buyNowButton");
            this.buyNowButton.Name = "buyNowButton";
            this.buyNowButton.UseVisualStyleBackColor = true;
            this.buyNowButton.Click += new System.EventHandler(this.buyNowButton_Click);
            // 
            // licenseInfoButton
            // 
            resources.ApplyResources(this.licenseInfoButton, "licenseInfoButton");
            this.licenseInfoButton.Name = "licenseInfoButton";
            this.licenseInfoButton.UseVisualStyleBackColor = true;
            this.licenseInfoButton.Click += new System.EventHandler(this.licenseInfoButton_Click);
            // 
            // iconBox
            // 
            resources.ApplyResources(this.iconBox, "iconBox");
            this.iconBox.Name = "iconBox";
            this.iconBox.TabStop = false;
            // 
            // headerText
            // 
            resources.ApplyResources(this.headerText, "headerText");
            this.headerText.Name = "headerText";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.messageText);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // messageText
            // 
            this.messageText.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.messageText, "messageText");
            this.messageText.Name = "messageText";
            this.messageText.ReadOnly = true;
            // 
            // buttonSaveGuid
            // 
            resources.ApplyResources(this.buttonSaveGuid, "buttonSaveGuid");
            this.buttonSaveGuid.Name = "buttonSaveGuid";
            this.buttonSaveGuid.UseVisualStyleBackColor = true;
            this.buttonSaveGuid.Click += new System.EventHandler(this.buttonSaveGuid_Click);
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "TXT";
            resources.ApplyResources(this.saveFileDialog1, "saveFileDialog1");
            this.saveFileDialog1.RestoreDirectory = true;
            this.saveFileDialog1.SupportMultiDottedExtensions = true;
            this.saveFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog1_FileOk);
            // 
            // ValnenixMessageBox
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonSaveGuid);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.headerText);
            this.Controls.Add(this.iconBox);
            this.Controls.Add(this.licenseInfoButton);
            this.Controls.Add(this.buyNowButton);
            this.Controls.Add(this.okButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ValnenixMessageBox";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this.iconBox)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
