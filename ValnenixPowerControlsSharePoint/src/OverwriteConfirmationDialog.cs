/*
 * Shows a modal prompt asking what to do with an item that already exists at the destination, then
 * exposes the chosen ConfirmationResult through Result. The constructor checks the name, builds
 * the controls, and only then fills in the caption and the message that matches the copy status.
 * The Overwrite, Overwrite All, Rename and Rename All buttons each ask a second yes/no question
 * before storing a result. Skip and Skip All store a result without asking. Each of these sets
 * DialogResult to OK, which closes the modal form. The Cancel button, the Esc key and the
 * title-bar close box all reach FormClosing with DialogResult Cancel, and that handler asks for
 * confirmation before letting the dialog close.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.Types.SharePoint.Enumerations;

namespace Valnenix.PowerControls.SharePoint {
    public class OverwriteConfirmationDialog : System.Windows.Forms.Form 
    {
        /// <summary>
        /// Set from the constructor argument and used only by ShowHelp.
        /// </summary>
        private IHelpProvider _helpProvider = null;
        /// <summary>
        /// Starts as Skip, so Result reads Skip until a handler records another choice.
        /// </summary>
        private ConfirmationResult _result = ConfirmationResult.Skip;

        #region Designer fields
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button overwriteButton;
        private System.Windows.Forms.Button overwriteAllButton;
        private System.Windows.Forms.Button skipButton;
        private System.Windows.Forms.Button skipAllButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.Button renameAllButton;
        private System.Windows.Forms.Button renameButton;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public OverwriteConfirmationDialog(string itemName, SharePointProcessStatus copyStatus, IHelpProvider helpProvider)
        {
            // This check runs before any control is created, so a null or empty name fails fast.
            if (string.IsNullOrEmpty(itemName)) {
                throw new ArgumentException("Argument 'itemName' cannot be null or empty.");
            }
         
            // Must run before LoadOverwriteMessage, because messageLabel is null until
            // InitializeComponent creates it.
            InitializeComponent();

            _helpProvider = helpProvider;

            this.Text = StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_DUPLICATE_ITEM_CAPTION);
            
            LoadOverwriteMessage(itemName, copyStatus);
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

        #region Help
        /// <summary>
        /// Both the title-bar help button and F1 come here, so both open the same topic.
        /// </summary>
        protected void ShowHelp()
        {
            _helpProvider.ShowHelpTopic(1079);
        }
        #endregion

        /// <summary>
        /// Load the different overwrite message.
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="copyStatus"></param>
        private void LoadOverwriteMessage(string itemName, SharePointProcessStatus copyStatus)
        {
            // Only the two duplicate statuses replace the label text; any other status leaves the
            // text that InitializeComponent applied from resources.
            switch (copyStatus)
            {
                case SharePointProcessStatus.Duplicate:
                    // itemName fills the format placeholders of the expanded resource string.
                    messageLabel.Text = string.Format(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_DUPLICATE_ITEM_MESSAGE), itemName);
                    break;
                case SharePointProcessStatus.DuplicateRecycleBin:
                    messageLabel.Text = string.Format(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_DUPLICATE_ITEM_IN_RECYCLE_BIN_MESSAGE), itemName);
                    break;
            }
        }

        #region Events

        /// <summary>
        /// The property fetches the overwrite result .
        /// </summary>
        public ConfirmationResult Result
        {
            // Meaningful once the modal dialog has closed; a Cancel confirmed in FormClosing reads
            // as ConfirmationResult.Cancel.
            get { return _result; }
        }

        private void OverwriteConfirmationDialog_Load(object sender, System.EventArgs e)
        {
            pictureBox1.Image = SystemIcons.Question.ToBitmap();
        }

        /// <summary>
        /// Overwrite Button Click form closes with overwrite result code.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void overwriteButton_Click(object sender, System.EventArgs e)
        {
            // Answering No leaves DialogResult unchanged, so the dialog stays open and _result
            // keeps its earlier value.
            if (DialogResult.Yes == MessageBox.Show(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CONFIRM),
                                                                        string.Empty, MessageBoxButtons.YesNo,MessageBoxIcon.Question))
            {
                _result = ConfirmationResult.Overwrite;
                // OK is not Cancel, so FormClosing lets this close through without asking again.
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Overwrite All Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void overwriteAllButton_Click(object sender, System.EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CONFIRM),
                                                                        string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                // Same confirm-then-close pattern as overwriteButton_Click, recording
                // OverwriteAll.
                _result = ConfirmationResult.OverwriteAll;
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Rename Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void renameButton_Click(object sender, System.EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CONFIRM),
                                                                        string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                // Same confirm-then-close pattern, recording Rename.
                _result = ConfirmationResult.Rename;
                this.DialogResult = DialogResult.OK;
            }
        }


        /// <summary>
        /// Rename All Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void renameAllButton_Click(object sender, System.EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CONFIRM),
                                                                        string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                // Same confirm-then-close pattern, recording RenameAll.
                _result = ConfirmationResult.RenameAll;
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Skip Button Click form closes with Skip result code.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void skipButton_Click(object sender, System.EventArgs e)
        {
            // Skipping needs no confirmation and is also the AcceptButton, so Enter chooses it
            // directly.
            _result = ConfirmationResult.Skip;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        ///  Skip All Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void skipAllButton_Click(object sender, System.EventArgs e)
        {
            // Same as skipButton_Click but records SkipAll, with no confirmation.
            _result = ConfirmationResult.SkipAll;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Cancel Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters")]
        private void cancelButton_Click(object sender, System.EventArgs e)
        {
        }        

        private void OverwriteConfirmationDialog_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ShowHelp();
            // Cancelling the event keeps WinForms from entering its what's-this help cursor mode,
            // so one click opens the topic straight away.
            e.Cancel = true;
        }

        private void OverwriteConfirmationDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp();
        }

        /// <summary>
        /// cancelButton carries DialogResult.Cancel and is the form's CancelButton, so it and Esc
        /// arrive here with Cancel; OK closes from the other buttons skip the block below.
        /// </summary>
        private void OverwriteConfirmationDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // this event will handle close `x` button from top right corner of the dialog .

            // if the user cancels set the cancel result and close.
            if (this.DialogResult == DialogResult.Cancel)
            {
                // Resetting to None and cancelling the close keeps the modal dialog open if the
                // user answers No. In that case the result is not changed.
                this.DialogResult = DialogResult.None;
               // Yes records Cancel and restores DialogResult Cancel, so the close goes ahead and
               // the caller sees Cancel.
               if (DialogResult.Yes == MessageBox.Show(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CONFIRM),
                                                                         string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
               {
                   _result = ConfirmationResult.Cancel;
                   this.DialogResult = DialogResult.Cancel;
               }
               else
               {
                   // No keeps the form open, leaving DialogResult at None and _result unchanged.
                   e.Cancel = true;
               }
            }
            
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Besides the layout, this wires every Click, Load, help and FormClosing handler. Without
        /// these subscriptions the buttons would do nothing.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OverwriteConfirmationDialog));
            this.overwriteButton = new System.Windows.Forms.Button();
            this.overwriteAllButton = new System.Windows.Forms.Button();
            this.skipButton = new System.Windows.Forms.Button();
            this.skipAllButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.messageLabel = new System.Windows.Forms.Label();
            this.renameAllButton = new System.Windows.Forms.Button();
            this.renameButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // overwriteButton
            // 
            resources.ApplyResources(this.overwriteButton, "overwriteButton");
            this.overwriteButton.Name = "overwriteButton";
            this.overwriteButton.UseVisualStyleBackColor = true;
            this.overwriteButton.Click += new System.EventHandler(this.overwriteButton_Click);
            // 
            // overwriteAllButton
            // 
            resources.ApplyResources(this.overwriteAllButton, "overwriteAllButton");
            this.overwriteAllButton.Name = "overwriteAllButton";
            this.overwriteAllButton.UseVisualStyleBackColor = true;
            this.overwriteAllButton.Click += new System.EventHandler(this.overwriteAllButton_Click);
            // 
            // skipButton
            // 
            resources.ApplyResources(this.skipButton, "skipButton");
            this.skipButton.Name = "skipButton";
            this.skipButton.UseVisualStyleBackColor = true;
            this.skipButton.Click += new System.EventHandler(this.skipButton_Click);
            // 
            // skipAllButton
            // 
            resources.ApplyResources(this.skipAllButton, "skipAllButton");
            this.skipAllButton.Name = "skipAllButton";
            this.skipAllButton.UseVisualStyleBackColor = true;
            this.skipAllButton.Click += new System.EventHandler(this.skipAllButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // messageLabel
            // 
            resources.ApplyResources(this.messageLabel, "messageLabel");
            this.messageLabel.Name = "messageLabel";
            // 
            // renameAllButton
            // 
            resources.ApplyResources(this.renameAllButton, "renameAllButton");
            this.renameAllButton.Name = "renameAllButton";
            this.renameAllButton.UseVisualStyleBackColor = true;
            this.renameAllButton.Click += new System.EventHandler(this.renameAllButton_Click);
            // 
            // renameButton
            // 
            resources.ApplyResources(this.renameButton, "renameButton");
            this.renameButton.Name = "renameButton";
            this.renameButton.UseVisualStyleBackColor = true;
            this.renameButton.Click += new System.EventHandler(this.renameButton_Click);
            // 
            // OverwriteConfirmationDialog
            // 
            this.AcceptButton = this.skipButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.renameAllButton);
            this.Controls.Add(this.renameButton);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.skipAllButton);
            this.Controls.Add(this.skipButton);
            this.Controls.Add(this.overwriteAllButton);
            this.Controls.Add(this.overwriteButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OverwriteConfirmationDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.OverwriteConfirmationDialog_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.OverwriteConfirmationDialog_HelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OverwriteConfirmationDialog_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OverwriteConfirmationDialog_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
