using Valnenix.PowerControls.Sql.DataWizard;

namespace Valnenix.PowerControls.Sql
{
    partial class SqlPreferences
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        System.Windows.Forms.Button btnOk;
        System.Windows.Forms.Button btnApply;
        /// <summary>
        /// The designer gives btnCancel DialogResult.Cancel, so it closes without the OK branch of
        /// FormClosing. Only changes already applied remain in Settings.
        /// </summary>
        System.Windows.Forms.Button btnCancel;
        System.Windows.Forms.CheckBox cbRunWizardOnStart;
        System.Windows.Forms.CheckBox cbNoLogSpecified;
        private System.Windows.Forms.CheckBox cbCheckForDuplicates;
        private System.Windows.Forms.CheckBox cbReferentialIntegrity;
        private System.Windows.Forms.GroupBox tempFilePathGroupBox;
        /// <summary>
        /// HistoryProvider is null after InitializeComponent and is assigned only on Load. History
        /// updates made in the constructor therefore run with no provider.
        /// </summary>
        protected FolderAwareHistoryComboBox tempFileComboBox;
        private System.Windows.Forms.Button tempFileBrowse;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( SqlPreferences ) );
            this.btnOk = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cbRunWizardOnStart = new System.Windows.Forms.CheckBox();
            this.cbNoLogSpecified = new System.Windows.Forms.CheckBox();
            this.cbCheckForDuplicates = new System.Windows.Forms.CheckBox();
            this.cbReferentialIntegrity = new System.Windows.Forms.CheckBox();
            this.tempFilePathGroupBox = new System.Windows.Forms.GroupBox();
            this.tempFileComboBox = new FolderAwareHistoryComboBox();
            this.tempFileBrowse = new System.Windows.Forms.Button();
            this.tempFilePathGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources( this.btnOk, "btnOk" );
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnApply
            // 
            resources.ApplyResources( this.btnApply, "btnApply" );
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler( this.btnApply_Click );
            // 
            // btnCancel
            // 
            resources.ApplyResources( this.btnCancel, "btnCancel" );
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // cbRunWizardOnStart
            // 
            resources.ApplyResources( this.cbRunWizardOnStart, "cbRunWizardOnStart" );
            this.cbRunWizardOnStart.Name = "cbRunWizardOnStart";
            this.cbRunWizardOnStart.UseVisualStyleBackColor = true;
            this.cbRunWizardOnStart.CheckStateChanged += new System.EventHandler( this.CheckBox_CheckStateChanged );
            // 
            // cbNoLogSpecified
            // 
            resources.ApplyResources( this.cbNoLogSpecified, "cbNoLogSpecified" );
            this.cbNoLogSpecified.Name = "cbNoLogSpecified";
            this.cbNoLogSpecified.UseVisualStyleBackColor = true;
            this.cbNoLogSpecified.CheckStateChanged += new System.EventHandler( this.CheckBox_CheckStateChanged );
            // 
            // cbCheckForDuplicates
            // 
            resources.ApplyResources( this.cbCheckForDuplicates, "cbCheckForDuplicates" );
            this.cbCheckForDuplicates.Name = "cbCheckForDuplicates";
            this.cbCheckForDuplicates.UseVisualStyleBackColor = true;
            this.cbCheckForDuplicates.CheckStateChanged += new System.EventHandler( this.CheckBox_CheckStateChanged );
            // 
            // cbReferentialIntegrity
            // 
            resources.ApplyResources( this.cbReferentialIntegrity, "cbReferentialIntegrity" );
            this.cbReferentialIntegrity.Name = "cbReferentialIntegrity";
            this.cbReferentialIntegrity.UseVisualStyleBackColor = true;
            this.cbReferentialIntegrity.CheckStateChanged += new System.EventHandler( this.CheckBox_CheckStateChanged );
            // 
            // tempFilePathGroupBox
            // 
            this.tempFilePathGroupBox.Controls.Add( this.tempFileComboBox );
            this.tempFilePathGroupBox.Controls.Add( this.tempFileBrowse );
            resources.ApplyResources( this.tempFilePathGroupBox, "tempFilePathGroupBox" );
            this.tempFilePathGroupBox.Name = "tempFilePathGroupBox";
            this.tempFilePathGroupBox.TabStop = false;
            // 
            // tempFileComboBox
            // 
            this.tempFileComboBox.AllowDrop = true;
            resources.ApplyResources( this.tempFileComboBox, "tempFileComboBox" );
            this.tempFileComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.tempFileComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.tempFileComboBox.FormattingEnabled = true;
            this.tempFileComboBox.HistoryProvider = null;
            this.tempFileComboBox.IgnoreCase = true;
            this.tempFileComboBox.MaxHistoryCount = 5;
            this.tempFileComboBox.Name = "tempFileComboBox";
            this.tempFileComboBox.TextChanged += new System.EventHandler( this.tempFileComboBox_TextChanged );
            this.tempFileComboBox.SelectedIndexChanged += new System.EventHandler( this.tempFileComboBox_SelectedIndexChanged );
            // 
            // tempFileBrowse
            // 
            resources.ApplyResources( this.tempFileBrowse, "tempFileBrowse" );
            this.tempFileBrowse.Name = "tempFileBrowse";
            this.tempFileBrowse.UseVisualStyleBackColor = true;
            this.tempFileBrowse.Click += new System.EventHandler( this.tempFileBrowse_Click );
            // 
            // SqlPreferences
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add( this.tempFilePathGroupBox );
            this.Controls.Add( this.cbNoLogSpecified );
            this.Controls.Add( this.cbRunWizardOnStart );
            this.Controls.Add( this.btnCancel );
            this.Controls.Add( this.btnApply );
            this.Controls.Add( this.btnOk );
            this.Controls.Add( this.cbReferentialIntegrity );
            this.Controls.Add( this.cbCheckForDuplicates );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SqlPreferences";
            this.ShowIcon = false;
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler( this.SqlPreferences_HelpButtonClicked );
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.SqlPreferences_FormClosing );
            this.Load += new System.EventHandler( this.SqlPreferences_Load );
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler( this.SqlPreferences_HelpRequested );
            this.tempFilePathGroupBox.ResumeLayout( false );
            this.tempFilePathGroupBox.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion

    }
}
#pragma warning restore 1591
