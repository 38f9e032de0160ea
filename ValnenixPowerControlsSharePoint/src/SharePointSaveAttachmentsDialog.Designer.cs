namespace Valnenix.PowerControls.SharePoint
{
    partial class SharePointSaveAttachmentsDialog
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SharePointSaveAttachmentsDialog));
            this.attachmentsList = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.selectAllButton = new System.Windows.Forms.Button();
            this.clearAllButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.browseButton = new System.Windows.Forms.Button();
            this.saveAttachmentsHistoryCombo = new Valnenix.Controls.HistoryComboBox();
            this.SuspendLayout();
            // 
            // attachmentsList
            // 
            resources.ApplyResources(this.attachmentsList, "attachmentsList");
            this.attachmentsList.FormattingEnabled = true;
            this.attachmentsList.Name = "attachmentsList";
            this.attachmentsList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.attachmentsList.SelectedIndexChanged += new System.EventHandler(this.attachmentsList_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // selectAllButton
            // 
            resources.ApplyResources(this.selectAllButton, "selectAllButton");
            this.selectAllButton.Name = "selectAllButton";
            this.selectAllButton.UseVisualStyleBackColor = true;
            this.selectAllButton.Click += new System.EventHandler(this.selectAllButton_Click);
            // 
            // clearAllButton
            // 
            resources.ApplyResources(this.clearAllButton, "clearAllButton");
            this.clearAllButton.Name = "clearAllButton";
            this.clearAllButton.UseVisualStyleBackColor = true;
            this.clearAllButton.Click += new System.EventHandler(this.clearAllButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // browseButton
            // 
            resources.ApplyResources(this.browseButton, "browseButton");
            this.browseButton.Name = "browseButton";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // saveAttachmentsHistoryCombo
            // 
            resources.ApplyResources(this.saveAttachmentsHistoryCombo, "saveAttachmentsHistoryCombo");
            this.saveAttachmentsHistoryCombo.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.saveAttachmentsHistoryCombo.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.saveAttachmentsHistoryCombo.FormattingEnabled = true;
            this.saveAttachmentsHistoryCombo.HistoryProvider = null;
            this.saveAttachmentsHistoryCombo.IgnoreCase = false;
            this.saveAttachmentsHistoryCombo.MaxHistoryCount = 5;
            this.saveAttachmentsHistoryCombo.Name = "saveAttachmentsHistoryCombo";
            this.saveAttachmentsHistoryCombo.SelectedIndexChanged += new System.EventHandler(this.saveAttachmentsHistoryCombo_SelectedIndexChanged);
            this.saveAttachmentsHistoryCombo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.saveAttachmentsHistoryCombo_KeyPress);
            this.saveAttachmentsHistoryCombo.TextChanged += new System.EventHandler(this.saveAttachmentsHistoryCombo_TextChanged);
            // 
            // SharePointSaveAttachmentsDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.clearAllButton);
            this.Controls.Add(this.selectAllButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.saveAttachmentsHistoryCombo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.attachmentsList);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SharePointSaveAttachmentsDialog";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.SharePointSaveAttachmentsDialog_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.SharePointSaveAttachmentsDialog_HelpButtonClicked);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.SharePointSaveAttachmentsDialog_HelpRequested);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListBox attachmentsList;
        private System.Windows.Forms.Label label1;
        private Valnenix.Controls.HistoryComboBox saveAttachmentsHistoryCombo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button selectAllButton;
        private System.Windows.Forms.Button clearAllButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button browseButton;
    }
}
