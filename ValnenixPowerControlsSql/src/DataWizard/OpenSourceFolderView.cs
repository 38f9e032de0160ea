/*
 * Lets the user pick one source folder, by typing into a history-backed combo box or by browsing,
 * and offers the files directly inside that folder as the source files. Init loads the combo box
 * history under the key "SourceFolderHistory", and Dispose calls UpdateHistoryStrings(false) on
 * it. Every text or selection change raises the items-changed notification, so listeners can
 * re-read ItemsCount. Validation runs three checks in order, stopping at the first failure after
 * showing its warning box, and a failure moves focus to the browse button.
 */
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.PowerControls.Sql.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Valnenix.PowerControls.Sql.DataWizard
{
    using IO = System.IO;

    public class OpenSourceFolderView : OpenSourceBaseView
    {
        #region Private Data Members
        private IContainer components;
        private GroupBox sourceFilesGroupBox;
        protected FolderAwareHistoryComboBox folderComboBox;
        private Button browseButton;
        #endregion

        #region Properties
        /// <summary>
        /// At most one item: 1 when the combo text has any non-whitespace character, otherwise 0;
        /// whether the folder exists is not checked here.
        /// </summary>
        public override int ItemsCount
        {
            get
            {
                if (string.IsNullOrWhiteSpace(folderComboBox.Text))
                    return 0;
                return 1;
            }
        }

        /// <summary>
        /// With no search pattern, GetFiles returns only the files in the folder itself, not in
        /// subfolders; the text is trimmed but not made absolute, and GetFiles throws if the folder
        /// does not exist.
        /// </summary>
        protected override IEnumerable<string> SourceFiles => IO.Directory.GetFiles(folderComboBox.Text.Trim());

        public override string ViewDescription
        {
            get { return Resources.STR_OPENSQLSOURCE_FOLDERS.ExpandTokenisedString(); }
        }
        #endregion

        #region Constructor
        public OpenSourceFolderView()
        {
            this.InitializeComponent();

            // Must follow InitializeComponent, which creates folderComboBox.
            Init();
        }
        #endregion

        #region Protected Funtions
        protected override void Dispose(bool disposing)
        {
            // Runs on both the disposing and non-disposing paths, before base.Dispose releases the
            // child controls.
            folderComboBox.UpdateHistoryStrings(false);
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region Private Functions
        private void Init()
        {
            // The designer sets HistoryProvider to null, so it must be assigned before LoadStrings
            // fills the list.
            folderComboBox.HistoryProvider = new HistoryComboProvider("SourceFolderHistory");
            folderComboBox.LoadStrings();
        }

        /// <summary>
        /// Only the first item is used because the view holds one folder; an empty sequence or a
        /// blank first item leaves the view unchanged.
        /// </summary>
        public override void AddItems(IEnumerable<string> items)
        {
            string myItem = items.FirstOrDefault();
            if (!string.IsNullOrWhiteSpace(myItem))
                AddFolder(myItem);
        }


        /// <summary>
        /// Each check runs only if the previous one passed, so at most one warning appears;
        /// DoesSelectedFolderExist calls GetFullPath without a try block and relies on IsPathValid
        /// having already accepted the text.
        /// </summary>
        protected override bool PreValidate()
        {
            bool result = false;

            result = IsFolderSelected();
            if (result)
                result = IsPathValid();
            if (result)
                result = DoesSelectedFolderExist();

            return result;
        }

        protected override void SetStateAfterValidation(bool isValid)
        {
            if (!isValid)
                browseButton.Focus();
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            SelectSourceFolder();
        }

        private void folderComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            SetControlStates();
        }

        private void folderComboBox_TextChanged(object sender, EventArgs e)
        {
            SetControlStates();
        }

        #endregion

        #region Protected Functions
        protected void SetControlStates()
        {
            RaiseItemsChanged();
        }

        protected void SelectSourceFolder()
        {
            // The dialog starts at the last saved source directory, or at the desktop if none is
            // saved; Cancel changes nothing, while OK goes through AddFolder, which saves the path
            // and selects it.
            using (ValnenixFolderBrowserDialog folderDialog = new ValnenixFolderBrowserDialog())
            {
                folderDialog.SelectedPath = GetLastSourceDirectory();
                if (string.IsNullOrWhiteSpace(folderDialog.SelectedPath))
                    folderDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                folderDialog.ShowNewFolderButton = false;
                folderDialog.Description = Resources.STR_SOURCEPATH_DESCRIPTION.ExpandTokenisedString();
                if (folderDialog.ShowDialog(this) == DialogResult.OK)
                    AddFolder(folderDialog.SelectedPath);
            }
        }

        protected void AddFolder(string folderPath)
        {
            string trimmedFolderPath = folderPath.Trim();
            SaveLastSourceDirectory(trimmedFolderPath);
            // Example: with " C:\Data" already listed, adding "c:\data " matches after trimming
            // and ignoring case, so nothing is added and the existing entry gets selected.
            if (folderComboBox.Items.Cast<string>().All(t => !string.Equals(t.Trim(), trimmedFolderPath, StringComparison.InvariantCultureIgnoreCase)))
                folderComboBox.Items.Add(trimmedFolderPath);
            // The lookup uses the same case-insensitive match on trimmed text, so an existing
            // case-variant entry is selected.
            folderComboBox.SelectedIndex = folderComboBox.Items.Cast<string>().ToList().FindIndex(t => string.Equals(t.Trim(), trimmedFolderPath, StringComparison.InvariantCultureIgnoreCase));
            // If the matching entry was already selected, the index does not change and the change
            // handlers may not fire, so the notification is raised here explicitly.
            SetControlStates();
        }

        #endregion

        #region Private Functions
        private bool IsFolderSelected()
        {
            if (!string.IsNullOrWhiteSpace(folderComboBox.Text))
                return true;

            string caption = Resources.STR_CAPTION_SOURCEFOLDER.ExpandTokenisedString();
            string promptCaption = Resources.STR_ERROR_MISSINGSOURCEFOLDER.ExpandTokenisedString();
            MessageBox.Show(this, promptCaption, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>
        /// Any exception from GetFullPath, such as invalid characters or an over-long path, counts
        /// as invalid; existence is checked separately.
        /// </summary>
        private bool IsPathValid()
        {
            string fullPath = folderComboBox.Text;
            bool isValidPath = true;

            try
            {
                IO.Path.GetFullPath(fullPath);
            }
            catch
            {
                isValidPath = false;
            }
            if (!isValidPath)
            {
                string caption = Resources.STR_CAPTION_INVALIDDIRECTORY.ExpandTokenisedString();
                string prompt = Resources.STR_PROMPT_INVALIDDIRECTORY.ExpandTokenisedString();
                MessageBox.Show(this, prompt, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return isValidPath;
        }

        private bool DoesSelectedFolderExist()
        {
            bool result = true;

            // Relative text resolves against the process's current directory, and that resolved
            // path is passed as the first format argument of the message.
            string fullPath = IO.Path.GetFullPath(folderComboBox.Text);
            if (!IO.Directory.Exists(fullPath))
            {
                string caption = Resources.STR_CAPTION_INVALIDDIRECTORY.ExpandTokenisedString();
                string prompt = string.Format(Resources.STR_PROMPT_SOURCEFOLDERNOTFOUND.ExpandTokenisedString(), fullPath);
                MessageBox.Show(this, prompt, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                result = false;
            }

            return result;
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.sourceFilesGroupBox = new System.Windows.Forms.GroupBox();
            this.folderComboBox = new Valnenix.PowerControls.Sql.DataWizard.FolderAwareHistoryComboBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.sourceFilesGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // sourceFilesGroupBox
            // 
            this.sourceFilesGroupBox.Controls.Add(this.folderComboBox);
            this.sourceFilesGroupBox.Controls.Add(this.browseButton);
            this.sourceFilesGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sourceFilesGroupBox.Location = new System.Drawing.Point(0, 0);
            this.sourceFilesGroupBox.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.sourceFilesGroupBox.Name = "sourceFilesGroupBox";
            this.sourceFilesGroupBox.Size = new System.Drawing.Size(290, 251);
            this.sourceFilesGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular);
            this.sourceFilesGroupBox.TabIndex = 0;
            this.sourceFilesGroupBox.TabStop = false;
            this.sourceFilesGroupBox.Text = "Source Folder";
            // 
            // folderComboBox
            // 
            this.folderComboBox.AllowDrop = true;
            this.folderComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.folderComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.folderComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.folderComboBox.FormattingEnabled = true;
            this.folderComboBox.HistoryProvider = null;
            this.folderComboBox.IgnoreCase = true;
            this.folderComboBox.Location = new System.Drawing.Point(8, 19);
            this.folderComboBox.MaxDropDownItems = 5;
            this.folderComboBox.MaxHistoryCount = 5;
            this.folderComboBox.MaxLength = 259;
            this.folderComboBox.Name = "folderComboBox";
            this.folderComboBox.Size = new System.Drawing.Size(244, 21);
            this.folderComboBox.TabIndex = 0;
            this.folderComboBox.SelectedValueChanged += new System.EventHandler(this.folderComboBox_SelectedValueChanged);
            this.folderComboBox.TextChanged += new System.EventHandler(this.folderComboBox_TextChanged);
            // 
            // browseButton
            // 
            this.browseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.browseButton.AutoSize = true;
            this.browseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.browseButton.Location = new System.Drawing.Point(258, 18);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(26, 23);
            this.browseButton.TabIndex = 1;
            this.browseButton.Text = "...";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // OpenSourceFolderView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sourceFilesGroupBox);
            this.Name = "OpenSourceFolderView";
            this.Size = new System.Drawing.Size(290, 251);
            this.sourceFilesGroupBox.ResumeLayout(false);
            this.sourceFilesGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
