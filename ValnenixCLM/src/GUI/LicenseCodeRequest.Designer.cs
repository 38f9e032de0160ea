namespace Valnenix.CLM.GUI
{
    internal partial class LicenseCodeRequest
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.companyNameDataTextBox = new System.Windows.Forms.TextBox();
            this.companyAddrDataTextBox = new System.Windows.Forms.TextBox();
            this.firstNameDataTextBox = new System.Windows.Forms.TextBox();
            this.lastNameDataTextBox = new System.Windows.Forms.TextBox();
            this.emailDataTextBox = new System.Windows.Forms.TextBox();
            this.phoneNumDataTextBox = new System.Windows.Forms.TextBox();
            this.locationComboBox = new System.Windows.Forms.ComboBox();
            this.marketingNoteCheckBox = new System.Windows.Forms.CheckBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.submitButton = new System.Windows.Forms.Button();
            this.companyNameLabel = new System.Windows.Forms.Label();
            this.companyAddressLabel = new System.Windows.Forms.Label();
            this.firstNameLabel = new System.Windows.Forms.Label();
            this.lastNameLabel = new System.Windows.Forms.Label();
            this.emailLabel = new System.Windows.Forms.Label();
            this.phoneNumLabel = new System.Windows.Forms.Label();
            this.locationLabel = new System.Windows.Forms.Label();
            this.noteAllRequiredLabel = new System.Windows.Forms.Label();
            this.richTextBoxHeaderNote = new System.Windows.Forms.RichTextBox();
            this.richTextBoxHeaderNote2 = new System.Windows.Forms.RichTextBox();
            this.privacyNoteCheckBox = new System.Windows.Forms.CheckBox();
            this.richTextBoxPrivacyNote = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // companyNameDataTextBox
            // 
            this.companyNameDataTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.companyNameDataTextBox.Location = new System.Drawing.Point(6, 167);
            this.companyNameDataTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.companyNameDataTextBox.MaxLength = 0;
            this.companyNameDataTextBox.Name = "companyNameDataTextBox";
            this.companyNameDataTextBox.Size = new System.Drawing.Size(479, 20);
            this.companyNameDataTextBox.TabIndex = 1;
            this.companyNameDataTextBox.TextChanged += new System.EventHandler(this.companyNameDataTextBox_TextChanged);
            // 
            // companyAddrDataTextBox
            // 
            this.companyAddrDataTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.companyAddrDataTextBox.Location = new System.Drawing.Point(6, 216);
            this.companyAddrDataTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.companyAddrDataTextBox.MaxLength = 0;
            this.companyAddrDataTextBox.Name = "companyAddrDataTextBox";
            this.companyAddrDataTextBox.Size = new System.Drawing.Size(479, 20);
            this.companyAddrDataTextBox.TabIndex = 2;
            this.companyAddrDataTextBox.TextChanged += new System.EventHandler(this.companyAddrDataTextBox_TextChanged);
            // 
            // firstNameDataTextBox
            // 
            this.firstNameDataTextBox.Location = new System.Drawing.Point(6, 271);
            this.firstNameDataTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.firstNameDataTextBox.MaxLength = 0;
            this.firstNameDataTextBox.Name = "firstNameDataTextBox";
            this.firstNameDataTextBox.Size = new System.Drawing.Size(230, 20);
            this.firstNameDataTextBox.TabIndex = 3;
            this.firstNameDataTextBox.TextChanged += new System.EventHandler(this.firstNameDataTextBox_TextChanged);
            // 
            // lastNameDataTextBox
            // 
            this.lastNameDataTextBox.Location = new System.Drawing.Point(257, 271);
            this.lastNameDataTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.lastNameDataTextBox.MaxLength = 0;
            this.lastNameDataTextBox.Name = "lastNameDataTextBox";
            this.lastNameDataTextBox.Size = new System.Drawing.Size(230, 20);
            this.lastNameDataTextBox.TabIndex = 4;
            this.lastNameDataTextBox.TextChanged += new System.EventHandler(this.lastNameDataTextBox_TextChanged);
            // 
            // emailDataTextBox
            // 
            this.emailDataTextBox.Location = new System.Drawing.Point(6, 325);
            this.emailDataTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.emailDataTextBox.MaxLength = 0;
            this.emailDataTextBox.Name = "emailDataTextBox";
            this.emailDataTextBox.Size = new System.Drawing.Size(230, 20);
            this.emailDataTextBox.TabIndex = 5;
            this.emailDataTextBox.TextChanged += new System.EventHandler(this.emailDataTextBox_TextChanged);
            // 
            // phoneNumDataTextBox
            // 
            this.phoneNumDataTextBox.CausesValidation = false;
            this.phoneNumDataTextBox.Location = new System.Drawing.Point(257, 325);
            this.phoneNumDataTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.phoneNumDataTextBox.Name = "phoneNumDataTextBox";
            this.phoneNumDataTextBox.Size = new System.Drawing.Size(230, 20);
            this.phoneNumDataTextBox.TabIndex = 6;
            this.phoneNumDataTextBox.TextChanged += new System.EventHandler(this.phoneNumDataTextBox_TextChanged);
            // 
            // locationComboBox
            // 
            this.locationComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.locationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.locationComboBox.Location = new System.Drawing.Point(6, 380);
            this.locationComboBox.Margin = new System.Windows.Forms.Padding(2);
            this.locationComboBox.Name = "locationComboBox";
            this.locationComboBox.Size = new System.Drawing.Size(230, 21);
            this.locationComboBox.TabIndex = 7;
            this.locationComboBox.SelectedIndexChanged += new System.EventHandler(this.locationComboBox_SelectedIndexChanged);
            // 
            // marketingNoteCheckBox
            // 
            this.marketingNoteCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.marketingNoteCheckBox.BackColor = System.Drawing.SystemColors.Control;
            this.marketingNoteCheckBox.Checked = true;
            this.marketingNoteCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.marketingNoteCheckBox.Location = new System.Drawing.Point(8, 410);
            this.marketingNoteCheckBox.Margin = new System.Windows.Forms.Padding(2);
            this.marketingNoteCheckBox.Name = "marketingNoteCheckBox";
            this.marketingNoteCheckBox.Size = new System.Drawing.Size(489, 30);
            this.marketingNoteCheckBox.TabIndex = 8;
            this.marketingNoteCheckBox.Text = "We would like to send you email marketing communications regarding our products and services. Please uncheck if you do not wish to receive these communications.";
            this.marketingNoteCheckBox.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.marketingNoteCheckBox.UseVisualStyleBackColor = false;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.BackColor = System.Drawing.SystemColors.Control;
            this.cancelButton.CausesValidation = false;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatAppearance.BorderColor = System.Drawing.Color.Blue;
            this.cancelButton.Location = new System.Drawing.Point(327, 508);
            this.cancelButton.Margin = new System.Windows.Forms.Padding(2);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 22);
            this.cancelButton.TabIndex = 9;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            // 
            // submitButton
            // 
            this.submitButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.submitButton.BackColor = System.Drawing.SystemColors.Control;
            this.submitButton.CausesValidation = false;
            this.submitButton.Enabled = false;
            this.submitButton.FlatAppearance.BorderColor = System.Drawing.Color.Blue;
            this.submitButton.Location = new System.Drawing.Point(412, 508);
            this.submitButton.Margin = new System.Windows.Forms.Padding(2);
            this.submitButton.Name = "submitButton";
            this.submitButton.Size = new System.Drawing.Size(75, 22);
            this.submitButton.TabIndex = 10;
            this.submitButton.Text = "Submit";
            this.submitButton.UseVisualStyleBackColor = false;
            this.submitButton.Click += new System.EventHandler(this.Submit_Click);
            // 
            // companyNameLabel
            // 
            this.companyNameLabel.AutoSize = true;
            this.companyNameLabel.Location = new System.Drawing.Point(6, 143);
            this.companyNameLabel.Name = "companyNameLabel";
            this.companyNameLabel.Size = new System.Drawing.Size(82, 13);
            this.companyNameLabel.TabIndex = 12;
            this.companyNameLabel.Text = "Company Name";
            // 
            // companyAddressLabel
            // 
            this.companyAddressLabel.AutoSize = true;
            this.companyAddressLabel.Location = new System.Drawing.Point(6, 193);
            this.companyAddressLabel.Name = "companyAddressLabel";
            this.companyAddressLabel.Size = new System.Drawing.Size(191, 13);
            this.companyAddressLabel.TabIndex = 13;
            this.companyAddressLabel.Text = "Company Address (City, State, Country)";
            // 
            // firstNameLabel
            // 
            this.firstNameLabel.AutoSize = true;
            this.firstNameLabel.Location = new System.Drawing.Point(6, 247);
            this.firstNameLabel.Name = "firstNameLabel";
            this.firstNameLabel.Size = new System.Drawing.Size(57, 13);
            this.firstNameLabel.TabIndex = 14;
            this.firstNameLabel.Text = "First Name";
            // 
            // lastNameLabel
            // 
            this.lastNameLabel.AutoSize = true;
            this.lastNameLabel.Location = new System.Drawing.Point(254, 247);
            this.lastNameLabel.Name = "lastNameLabel";
            this.lastNameLabel.Size = new System.Drawing.Size(58, 13);
            this.lastNameLabel.TabIndex = 15;
            this.lastNameLabel.Text = "Last Name";
            // 
            // emailLabel
            // 
            this.emailLabel.AutoSize = true;
            this.emailLabel.Location = new System.Drawing.Point(6, 300);
            this.emailLabel.Name = "emailLabel";
            this.emailLabel.Size = new System.Drawing.Size(72, 13);
            this.emailLabel.TabIndex = 16;
            this.emailLabel.Text = "Email address";
            // 
            // phoneNumLabel
            // 
            this.phoneNumLabel.AutoSize = true;
            this.phoneNumLabel.Location = new System.Drawing.Point(254, 300);
            this.phoneNumLabel.Name = "phoneNumLabel";
            this.phoneNumLabel.Size = new System.Drawing.Size(78, 13);
            this.phoneNumLabel.TabIndex = 17;
            this.phoneNumLabel.Text = "Phone Number";
            // 
            // locationLabel
            // 
            this.locationLabel.AutoSize = true;
            this.locationLabel.Location = new System.Drawing.Point(6, 354);
            this.locationLabel.Name = "locationLabel";
            this.locationLabel.Size = new System.Drawing.Size(48, 13);
            this.locationLabel.TabIndex = 18;
            this.locationLabel.Text = "Location";
            // 
            // noteAllRequiredLabel
            // 
            this.noteAllRequiredLabel.AutoSize = true;
            this.noteAllRequiredLabel.Location = new System.Drawing.Point(6, 114);
            this.noteAllRequiredLabel.Name = "noteAllRequiredLabel";
            this.noteAllRequiredLabel.Size = new System.Drawing.Size(239, 13);
            this.noteAllRequiredLabel.TabIndex = 19;
            this.noteAllRequiredLabel.Text = "All fields are required to complete license request.";
            // 
            // richTextBoxHeaderNote
            // 
            this.richTextBoxHeaderNote.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBoxHeaderNote.BackColor = System.Drawing.SystemColors.Control;
            this.richTextBoxHeaderNote.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxHeaderNote.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.richTextBoxHeaderNote.Location = new System.Drawing.Point(6, 9);
            this.richTextBoxHeaderNote.Name = "richTextBoxHeaderNote";
            this.richTextBoxHeaderNote.ReadOnly = true;
            this.richTextBoxHeaderNote.Size = new System.Drawing.Size(481, 35);
            this.richTextBoxHeaderNote.TabIndex = 21;
            this.richTextBoxHeaderNote.TabStop = false;
            this.richTextBoxHeaderNote.Text = "";
            // 
            // richTextBoxHeaderNote2
            // 
            this.richTextBoxHeaderNote2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBoxHeaderNote2.BackColor = System.Drawing.SystemColors.Control;
            this.richTextBoxHeaderNote2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxHeaderNote2.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.richTextBoxHeaderNote2.Location = new System.Drawing.Point(6, 56);
            this.richTextBoxHeaderNote2.Name = "richTextBoxHeaderNote2";
            this.richTextBoxHeaderNote2.ReadOnly = true;
            this.richTextBoxHeaderNote2.Size = new System.Drawing.Size(481, 41);
            this.richTextBoxHeaderNote2.TabIndex = 22;
            this.richTextBoxHeaderNote2.TabStop = false;
            this.richTextBoxHeaderNote2.Text = "An Valnenix representative will contact you to verify the number of mailboxes license capacity you purchased and adjust your license to the proper amount.\n";
            // 
            // privacyNoteCheckBox
            // 
            this.privacyNoteCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.privacyNoteCheckBox.BackColor = System.Drawing.SystemColors.Control;
            this.privacyNoteCheckBox.Location = new System.Drawing.Point(8, 446);
            this.privacyNoteCheckBox.Margin = new System.Windows.Forms.Padding(2);
            this.privacyNoteCheckBox.Name = "privacyNoteCheckBox";
            this.privacyNoteCheckBox.Size = new System.Drawing.Size(21, 27);
            this.privacyNoteCheckBox.TabIndex = 23;
            this.privacyNoteCheckBox.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.privacyNoteCheckBox.UseVisualStyleBackColor = false;
            this.privacyNoteCheckBox.CheckedChanged += new System.EventHandler(this.checkBoxEnablePrivacyAgreed);
            // 
            // richTextBoxPrivacyNote
            // 
            this.richTextBoxPrivacyNote.BackColor = System.Drawing.SystemColors.Control;
            this.richTextBoxPrivacyNote.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxPrivacyNote.Location = new System.Drawing.Point(27, 445);
            this.richTextBoxPrivacyNote.Name = "richTextBoxPrivacyNote";
            this.richTextBoxPrivacyNote.Size = new System.Drawing.Size(454, 50);
            this.richTextBoxPrivacyNote.TabIndex = 24;
            this.richTextBoxPrivacyNote.Text = "";
            // 
            // LicenseCodeRequest
            // 
            this.AcceptButton = this.submitButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(496, 544);
            this.Controls.Add(this.richTextBoxPrivacyNote);
            this.Controls.Add(this.privacyNoteCheckBox);
            this.Controls.Add(this.richTextBoxHeaderNote2);
            this.Controls.Add(this.noteAllRequiredLabel);
            this.Controls.Add(this.locationLabel);
            this.Controls.Add(this.phoneNumLabel);
            this.Controls.Add(this.emailLabel);
            this.Controls.Add(this.lastNameLabel);
            this.Controls.Add(this.firstNameLabel);
            this.Controls.Add(this.companyAddressLabel);
            this.Controls.Add(this.companyNameLabel);
            this.Controls.Add(this.submitButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.marketingNoteCheckBox);
            this.Controls.Add(this.locationComboBox);
            this.Controls.Add(this.phoneNumDataTextBox);
            this.Controls.Add(this.emailDataTextBox);
            this.Controls.Add(this.lastNameDataTextBox);
            this.Controls.Add(this.firstNameDataTextBox);
            this.Controls.Add(this.companyAddrDataTextBox);
            this.Controls.Add(this.companyNameDataTextBox);
            this.Controls.Add(this.richTextBoxHeaderNote);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseCodeRequest";
            this.Load += new System.EventHandler(this.LicenseCodeRequest_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox companyNameDataTextBox;
        private System.Windows.Forms.TextBox companyAddrDataTextBox;
        private System.Windows.Forms.TextBox firstNameDataTextBox;
        private System.Windows.Forms.TextBox lastNameDataTextBox;
        private System.Windows.Forms.TextBox emailDataTextBox;
        private System.Windows.Forms.TextBox phoneNumDataTextBox;
        private System.Windows.Forms.ComboBox locationComboBox;
        private System.Windows.Forms.CheckBox marketingNoteCheckBox;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button submitButton;
        private System.Windows.Forms.Label companyNameLabel;
        private System.Windows.Forms.Label companyAddressLabel;
        private System.Windows.Forms.Label firstNameLabel;
        private System.Windows.Forms.Label lastNameLabel;
        private System.Windows.Forms.Label emailLabel;
        private System.Windows.Forms.Label phoneNumLabel;
        private System.Windows.Forms.Label locationLabel;
        private System.Windows.Forms.Label noteAllRequiredLabel;
        private System.Windows.Forms.RichTextBox richTextBoxHeaderNote;
        private System.Windows.Forms.RichTextBox richTextBoxHeaderNote2;
        private System.Windows.Forms.CheckBox privacyNoteCheckBox;
        private System.Windows.Forms.RichTextBox richTextBoxPrivacyNote;
    }
}
