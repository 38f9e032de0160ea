#pragma warning disable 1591

namespace Valnenix.PowerControls.Sql
{
    partial class SqlAbout
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is non-null only when the designer added container components. Disposing
            // it releases them before the form itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( SqlAbout ) );
            this.btnOk = new System.Windows.Forms.Button();
            this.btnLicenseInfo = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.feedbackLinkLabel = new System.Windows.Forms.LinkLabel();
            this.llblWebLink = new System.Windows.Forms.LinkLabel();
            this.lblProductInfo = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.lblCaCopyright = new System.Windows.Forms.Label();
            this.lblAbout2 = new System.Windows.Forms.Label();
            this.lblAbout1 = new System.Windows.Forms.Label();
            this.pbApplicationIcon = new System.Windows.Forms.PictureBox();
            this.buyNowButton = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbApplicationIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources( this.btnOk, "btnOk" );
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnLicenseInfo
            // 
            resources.ApplyResources( this.btnLicenseInfo, "btnLicenseInfo" );
            this.btnLicenseInfo.Name = "btnLicenseInfo";
            this.btnLicenseInfo.UseVisualStyleBackColor = true;
            this.btnLicenseInfo.Click += new System.EventHandler( this.btnLicenseInfo_Click );
            // 
            // groupBox1
            // 
            resources.ApplyResources( this.groupBox1, "groupBox1" );
            this.groupBox1.Controls.Add( this.feedbackLinkLabel );
            this.groupBox1.Controls.Add( this.llblWebLink );
            this.groupBox1.Controls.Add( this.lblProductInfo );
            this.groupBox1.Controls.Add( this.lblCopyright );
            this.groupBox1.Controls.Add( this.lblCaCopyright );
            this.groupBox1.Controls.Add( this.lblAbout2 );
            this.groupBox1.Controls.Add( this.lblAbout1 );
            this.groupBox1.Controls.Add( this.pbApplicationIcon );
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // feedbackLinkLabel
            // 
            resources.ApplyResources( this.feedbackLinkLabel, "feedbackLinkLabel" );
            this.feedbackLinkLabel.Name = "feedbackLinkLabel";
            this.feedbackLinkLabel.TabStop = true;
            this.feedbackLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.feedbackLinkLabel_LinkClicked );
            // 
            // llblWebLink
            // 
            resources.ApplyResources( this.llblWebLink, "llblWebLink" );
            this.llblWebLink.Name = "llblWebLink";
            this.llblWebLink.TabStop = true;
            this.llblWebLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.llblWebLink_LinkClicked );
            // 
            // lblProductInfo
            // 
            resources.ApplyResources( this.lblProductInfo, "lblProductInfo" );
            this.lblProductInfo.Name = "lblProductInfo";
            // 
            // lblCopyright
            // 
            resources.ApplyResources( this.lblCopyright, "lblCopyright" );
            this.lblCopyright.Name = "lblCopyright";
            // 
            // lblCaCopyright
            // 
            resources.ApplyResources( this.lblCaCopyright, "lblCaCopyright" );
            this.lblCaCopyright.Name = "lblCaCopyright";
            // 
            // lblAbout2
            // 
            resources.ApplyResources( this.lblAbout2, "lblAbout2" );
            this.lblAbout2.Name = "lblAbout2";
            // 
            // lblAbout1
            // 
            resources.ApplyResources( this.lblAbout1, "lblAbout1" );
            this.lblAbout1.Name = "lblAbout1";
            // 
            // pbApplicationIcon
            // 
            resources.ApplyResources( this.pbApplicationIcon, "pbApplicationIcon" );
            this.pbApplicationIcon.Name = "pbApplicationIcon";
            this.pbApplicationIcon.TabStop = false;
            // 
            // buyNowButton
            // 
            resources.ApplyResources( this.buyNowButton, "buyNowButton" );
            this.buyNowButton.Name = "buyNowButton";
            this.buyNowButton.UseVisualStyleBackColor = true;
            this.buyNowButton.Click += new System.EventHandler( this.buyNowButton_Click );
            // 
            // SqlAbout
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.groupBox1 );
            this.Controls.Add( this.btnLicenseInfo );
            this.Controls.Add( this.btnOk );
            this.Controls.Add( this.buyNowButton );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SqlAbout";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler( this.SqlAbout_Load );
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler( this.SqlAbout_HelpRequested );
            this.groupBox1.ResumeLayout( false );
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbApplicationIcon)).EndInit();
            this.ResumeLayout( false );

        }

        #endregion

        System.Windows.Forms.Button btnOk;
        System.Windows.Forms.Button btnLicenseInfo;
        System.Windows.Forms.GroupBox groupBox1;
        System.Windows.Forms.LinkLabel llblWebLink;
        System.Windows.Forms.PictureBox pbApplicationIcon;
        System.Windows.Forms.Label lblAbout1;
        System.Windows.Forms.Label lblAbout2;
        System.Windows.Forms.Label lblCopyright;
        /// <summary>
        /// lblCaCopyright gets its text only from resources, because UpdateAboutDialog never sets
        /// it.
        /// </summary>
        System.Windows.Forms.Label lblCaCopyright;
        System.Windows.Forms.Label lblProductInfo;
        private System.Windows.Forms.Button buyNowButton;
        private System.Windows.Forms.LinkLabel feedbackLinkLabel;
    }
}
#pragma warning restore 1591
