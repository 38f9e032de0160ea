/*
 * A modal preferences dialog for four boolean settings held on Settings.Default. The constructor
 * copies the settings into the checkboxes and then clears a dirty flag. Each checkbox toggle sets
 * that flag, and SetControlStates mirrors it onto the Apply button. Apply and an OK close both
 * copy the checkboxes back through PutPreferenceValues, which clears the flag again. Callers open
 * the dialog through ShowPreferences, and both the title-bar help button and F1 lead to ShowHelp.
 */
#region Includes

using System;
using System.Windows.Forms;
using Valnenix.Controls;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.SharePoint.Properties;


#endregion



namespace Valnenix.PowerControls.SharePoint
{
    /// <summary>
    /// Edits four values held on Settings.Default, one checkbox per setting. This class writes them
    /// back only through Apply or an OK close.
    /// </summary>
    public class SharePointPreferences : Form
    {
        #region Event Handlers

        #region Dialog Event Handlers

        private void SharePointPreferences_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only an OK close writes the checkboxes back. Cancel leaves the settings as they were
            // after the last Apply, so applied changes are not undone.
            if (DialogResult == DialogResult.OK)
            {
                PutPreferenceValues();
            }
        }

        #endregion

        #region Control Event Handlers

        /// <summary>
        /// Apply leaves the dialog open. For example, unchecking one box enables Apply, and
        /// pressing it writes all four values and disables Apply until the next toggle.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            PutPreferenceValues();
            // This must follow PutPreferenceValues, which clears the flag this call reads. In the
            // other order Apply would stay enabled after the values were written.
            SetControlStates();
        }

        private void CheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            // Any toggle marks the dialog dirty, even one that restores the loaded value, so Apply
            // stays enabled until it is pressed.
            _mySettingsChanged = true;
            SetControlStates();
        }

        #endregion

        #region Form Event Handlers

        private void SharePointPreferences_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ShowHelp();

            // Cancelling keeps the form out of the question-mark cursor mode, because help is
            // shown straight away.
            e.Cancel = true;
        }



        private void SharePointPreferences_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp();
        }

        #endregion

        #endregion


        #region Constructors

        private SharePointPreferences(IHelpProvider helpProvider)
        {
            // This creates the checkboxes and wires their CheckStateChanged handler, so it must
            // run before GetPreferenceValues touches them.
            InitializeComponent();

            _helpProvider = helpProvider;

            ValnenixDefaultDlg.Setup(this, btnOk, btnCancel, false, true, FormStartPosition.CenterParent);

            // Setting Checked here raises CheckStateChanged, which marks the dialog dirty.
            // GetPreferenceValues clears the flag last, and SetControlStates then disables Apply.
            GetPreferenceValues();
            SetControlStates();
        }

        #endregion


        #region Methods

        /// <summary>
        /// Shows the preferences dialog.
        /// </summary>
        /// <param name="helpProvider"><see cref="IHelpProvider"/> provides help for the dialog.</param>
        /// <returns><c>true</c> if the user accepted the dialog; otherwise <c>false</c>.</returns>
        internal static bool ShowPreferences(IHelpProvider helpProvider)
        {
            // The constructor is private, so this is the entry point from outside the class. By
            // the time ShowDialog returns OK, FormClosing has already written the values.
            return new SharePointPreferences(helpProvider).ShowDialog() == DialogResult.OK;
        }

        protected void ShowHelp()
        {
            // One fixed topic number serves both help routes.
            _helpProvider.ShowHelpTopic(1033);
        }

        private void GetPreferenceValues()
        {
            cbRunWizardOnStart.Checked = Settings.Default.RunWizardOnStartUp;
            cbNoLogSpecified.Checked = Settings.Default.ShowWarningNoLogsSpecified;
            cbCheckForDuplicates.Checked = Settings.Default.CheckForDuplicates;
            cbAutoConnectToACTS.Checked = Settings.Default.AutoConnectToActs;

            // Must follow the assignments above, since each one can set the flag through
            // CheckStateChanged.
            _mySettingsChanged = false;
        }

        private void PutPreferenceValues()
        {
            Settings.Default.RunWizardOnStartUp = cbRunWizardOnStart.Checked;
            Settings.Default.ShowWarningNoLogsSpecified = cbNoLogSpecified.Checked;
            Settings.Default.CheckForDuplicates = cbCheckForDuplicates.Checked;
            Settings.Default.AutoConnectToActs = cbAutoConnectToACTS.Checked;

            // Clearing the flag lets SetControlStates disable Apply once the values are written.
            _mySettingsChanged = false;
        }

        private void SetControlStates()
        {
            // OK and Cancel stay enabled whatever the flag holds.
            btnApply.Enabled = _mySettingsChanged;
        }

        #endregion


        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Enter and Esc reach OK and Cancel through AcceptButton and CancelButton, and the
        /// DialogResult values of those buttons are what FormClosing tests. All four checkboxes
        /// share one CheckStateChanged handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SharePointPreferences));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cbRunWizardOnStart = new System.Windows.Forms.CheckBox();
            this.cbNoLogSpecified = new System.Windows.Forms.CheckBox();
            this.cbCheckForDuplicates = new System.Windows.Forms.CheckBox();
            this.cbAutoConnectToACTS = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // cbRunWizardOnStart
            // 
            resources.ApplyResources(this.cbRunWizardOnStart, "cbRunWizardOnStart");
            this.cbRunWizardOnStart.Name = "cbRunWizardOnStart";
            this.cbRunWizardOnStart.UseVisualStyleBackColor = true;
            this.cbRunWizardOnStart.CheckStateChanged += new System.EventHandler(this.CheckBox_CheckStateChanged);
            // 
            // cbNoLogSpecified
            // 
            resources.ApplyResources(this.cbNoLogSpecified, "cbNoLogSpecified");
            this.cbNoLogSpecified.Name = "cbNoLogSpecified";
            this.cbNoLogSpecified.UseVisualStyleBackColor = true;
            this.cbNoLogSpecified.CheckStateChanged += new System.EventHandler(this.CheckBox_CheckStateChanged);
            // 
            // cbCheckForDuplicates
            // 
            resources.ApplyResources(this.cbCheckForDuplicates, "cbCheckForDuplicates");
            this.cbCheckForDuplicates.Name = "cbCheckForDuplicates";
            this.cbCheckForDuplicates.UseVisualStyleBackColor = true;
            this.cbCheckForDuplicates.CheckStateChanged += new System.EventHandler(this.CheckBox_CheckStateChanged);
            // 
            // cbAutoConnectToACTS
            // 
            resources.ApplyResources(this.cbAutoConnectToACTS, "cbAutoConnectToACTS");
            this.cbAutoConnectToACTS.Name = "cbAutoConnectToACTS";
            this.cbAutoConnectToACTS.UseVisualStyleBackColor = true;
            this.cbAutoConnectToACTS.CheckStateChanged += new System.EventHandler(this.CheckBox_CheckStateChanged);
            // 
            // SharePointPreferences
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.cbAutoConnectToACTS);
            this.Controls.Add(this.cbCheckForDuplicates);
            this.Controls.Add(this.cbNoLogSpecified);
            this.Controls.Add(this.cbRunWizardOnStart);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SharePointPreferences";
            this.ShowIcon = false;
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.SharePointPreferences_HelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SharePointPreferences_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.SharePointPreferences_HelpRequested);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion


        #region Fields

        /// <summary>
        /// Any checkbox toggle sets this flag, and GetPreferenceValues and PutPreferenceValues
        /// clear it. Only SetControlStates reads it.
        /// </summary>
        private bool _mySettingsChanged;

        /// <summary>
        /// Supplied through ShowPreferences and used only by ShowHelp.
        /// </summary>
        private IHelpProvider _helpProvider;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox cbRunWizardOnStart;
        private System.Windows.Forms.CheckBox cbNoLogSpecified;
        private System.Windows.Forms.CheckBox cbCheckForDuplicates;
        private System.Windows.Forms.CheckBox cbAutoConnectToACTS;

        #endregion
    }
}
