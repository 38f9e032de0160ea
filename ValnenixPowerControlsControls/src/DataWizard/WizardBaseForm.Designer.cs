namespace Valnenix.PowerControls.Controls.DataWizard
{
    partial class WizardBaseForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardBaseForm));
            this.buttonsPanel = new System.Windows.Forms.Panel();
            this.showOnStartupCheckBox = new System.Windows.Forms.CheckBox();
            this.skipButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.backButton = new System.Windows.Forms.Button();
            this.nextButton = new System.Windows.Forms.Button();
            this.borderLabel = new System.Windows.Forms.Label();
            this.verticalTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.innerTopTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.dialogsPanel = new System.Windows.Forms.Panel();
            this.buttonsPanel.SuspendLayout();
            this.verticalTableLayoutPanel.SuspendLayout();
            this.innerTopTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonsPanel
            // 
            resources.ApplyResources(this.buttonsPanel, "buttonsPanel");
            this.buttonsPanel.Controls.Add(this.showOnStartupCheckBox);
            this.buttonsPanel.Controls.Add(this.skipButton);
            this.buttonsPanel.Controls.Add(this.cancelButton);
            this.buttonsPanel.Controls.Add(this.backButton);
            this.buttonsPanel.Controls.Add(this.nextButton);
            this.buttonsPanel.Name = "buttonsPanel";
            // 
            // showOnStartupCheckBox
            // 
            resources.ApplyResources(this.showOnStartupCheckBox, "showOnStartupCheckBox");
            this.showOnStartupCheckBox.Checked = true;
            this.showOnStartupCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showOnStartupCheckBox.Name = "showOnStartupCheckBox";
            this.showOnStartupCheckBox.UseVisualStyleBackColor = true;
            // 
            // skipButton
            // 
            resources.ApplyResources(this.skipButton, "skipButton");
            this.skipButton.Name = "skipButton";
            this.skipButton.UseVisualStyleBackColor = true;
            this.skipButton.Click += new System.EventHandler(this.skipButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // backButton
            // 
            resources.ApplyResources(this.backButton, "backButton");
            this.backButton.Name = "backButton";
            this.backButton.UseVisualStyleBackColor = true;
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // nextButton
            // 
            resources.ApplyResources(this.nextButton, "nextButton");
            this.nextButton.Name = "nextButton";
            this.nextButton.UseVisualStyleBackColor = true;
            this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
            // 
            // borderLabel
            // 
            resources.ApplyResources(this.borderLabel, "borderLabel");
            this.borderLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.borderLabel.Name = "borderLabel";
            // 
            // verticalTableLayoutPanel
            // 
            resources.ApplyResources(this.verticalTableLayoutPanel, "verticalTableLayoutPanel");
            this.verticalTableLayoutPanel.Controls.Add(this.innerTopTableLayoutPanel, 0, 0);
            this.verticalTableLayoutPanel.Controls.Add(this.borderLabel, 0, 1);
            this.verticalTableLayoutPanel.Controls.Add(this.buttonsPanel, 0, 2);
            this.verticalTableLayoutPanel.Name = "verticalTableLayoutPanel";
            // 
            // innerTopTableLayoutPanel
            // 
            resources.ApplyResources(this.innerTopTableLayoutPanel, "innerTopTableLayoutPanel");
            this.innerTopTableLayoutPanel.Controls.Add(this.dialogsPanel, 1, 0);
            this.innerTopTableLayoutPanel.Name = "innerTopTableLayoutPanel";
            // 
            // dialogsPanel
            // 
            resources.ApplyResources(this.dialogsPanel, "dialogsPanel");
            this.dialogsPanel.Name = "dialogsPanel";
            // 
            // WizardBaseForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.verticalTableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WizardBaseForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.WizardBaseForm_HelpButtonClicked);
            this.Activated += new System.EventHandler(this.WizardBaseForm_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WizardBaseForm_FormClosing);
            this.Load += new System.EventHandler(this.WizardBaseForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.WizardBaseForm_HelpRequested);
            this.buttonsPanel.ResumeLayout(false);
            this.buttonsPanel.PerformLayout();
            this.verticalTableLayoutPanel.ResumeLayout(false);
            this.verticalTableLayoutPanel.PerformLayout();
            this.innerTopTableLayoutPanel.ResumeLayout(false);
            this.innerTopTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel buttonsPanel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button backButton;
        private System.Windows.Forms.Button nextButton;
        private System.Windows.Forms.Label borderLabel;
        private System.Windows.Forms.Button skipButton;
        private System.Windows.Forms.TableLayoutPanel verticalTableLayoutPanel;
        private System.Windows.Forms.Panel dialogsPanel;
        private System.Windows.Forms.TableLayoutPanel innerTopTableLayoutPanel;
        private System.Windows.Forms.CheckBox showOnStartupCheckBox;
    }
}
