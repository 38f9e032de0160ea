/*
 * Collects a list of source file paths in a multi-select list box, filled from an open-file dialog
 * or by dropping files onto the list. Additions skip paths already listed and remember the first
 * added file's folder, so the dialog reopens there next time. Every addition, confirmed removal
 * and selection change ends in SetControlStates, which enables Remove only while something is
 * selected and raises the items-changed notification. Before the view is accepted, PreValidate
 * requires at least one listed file and that each listed path still exists on disk; if validation
 * fails, focus returns to the Add button.
 */
#region using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Windows.Forms;

using Valnenix.Config.ConfigLoader.Types;

using Valnenix.Logging;
using Valnenix.PowerControls.Sql.Properties;
using Valnenix.PowerControls.Sql.Help;

#endregion

namespace Valnenix.PowerControls.Sql.DataWizard
{
    public class OpenSourceFilesView : OpenSourceBaseView
    {
        private readonly ILog logger;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Button buttonAdd;
        /// <summary>
        /// Protected so derived views can reach the list; items are only added as strings, through
        /// AddItems.
        /// </summary>
        protected System.Windows.Forms.ListBox listBoxSourceFiles;
        private System.Windows.Forms.GroupBox sourceFilesGroupBox;
        /// <summary>
        /// Created with Multiselect and RestoreDirectory turned on, so one dialog pass can return
        /// several files.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog ofd;
        private System.Windows.Forms.ToolTip toolTip;


        #region properties

        /// <summary>
        /// Cast&lt;string&gt; is deferred, so the sequence reflects the list's contents when it is
        /// enumerated, not when the property is read.
        /// </summary>
        protected override IEnumerable<string> SourceFiles
        {
            get { return listBoxSourceFiles.Items.Cast<string>(); }
        }

        // the number of files in the source list box
        public override int ItemsCount
        {
            get { return listBoxSourceFiles.Items.Count; }
        }

        public override string ViewDescription
        {
            get { return StringExpander.ExpandTokenisedString(Resources.STR_OPENSQLSOURCE_FILES); }
        }

        #endregion properties

        #region constructor

        public OpenSourceFilesView()
        {
            InitializeComponent();

            logger = LogManager.GetLogger(typeof(OpenSourceFilesView));
            // The filter is set after InitializeComponent because the dialog is created there.
            ofd.Filter = StringExpander.ExpandTokenisedString(Resources.STR_SOURCE_FILE_FILTER_WITH_BAK);
        }

        #endregion constructor

        /// <summary>
        /// Set the enabled states and any visual indicators.
        /// </summary>
        protected void SetControlStates()
        {
            buttonRemove.Enabled = listBoxSourceFiles.SelectedItems.Count > 0;

            // allow anyone interested to know that the number of items (files) might have been changed
            RaiseItemsChanged();
        }

        #region listBoxSourceFiles_*

        private void listBoxSourceFiles_DragDrop(object sender, DragEventArgs e)
        {
            // Uses the same check as DragOver, so a drop the cursor showed as rejected adds
            // nothing.
            if (!DragDropHelper.AreOnlyExistingFilesDragged(e.Data))
            {
                return;
            }

            DragDropHelper.DragDropFilesOrFolder itemsBeingDragged = DragDropHelper.GetDraggedFilesAndFolder(e.Data);
            // Only the files in the dragged data are added; AddItems still filters duplicates and
            // saves the folder.
            AddItems(itemsBeingDragged.Files);

            this.listBoxSourceFiles.Focus();
            SetControlStates();
        }

        private void listBoxSourceFiles_DragOver(object sender, DragEventArgs e)
        {
            bool areOnlyExistingFilesDragged = DragDropHelper.AreOnlyExistingFilesDragged(e.Data);
            // Copy is the only effect offered, so the source files are never moved.
            e.Effect = areOnlyExistingFilesDragged ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void listBoxSourceFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetControlStates();
        }

        private void listBoxSourceFiles_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete goes through RemoveSelectedFiles, so it asks for the same confirmation as the
            // Remove button.
            if (e.KeyCode == Keys.Delete)
            {
                RemoveSelectedFiles();
            }
        }

        private void listBoxSourceFiles_MouseMove(object sender, MouseEventArgs e)
        {
            // IndexFromPoint returns -1 below the last item, and the range check sends that case
            // to the else branch.
            int index = listBoxSourceFiles.IndexFromPoint(e.Location);
            if (index >= 0 && index < listBoxSourceFiles.Items.Count)
            {
                string currentText = listBoxSourceFiles.Items[index].ToString();
                // The tooltip is reset only when the hovered path changes. Turning Active off and
                // back on makes the new text show for the new item.
                if (toolTip.GetToolTip(listBoxSourceFiles) != currentText)
                {
                    toolTip.Active = false;
                    toolTip.Active = true;
                    toolTip.SetToolTip(listBoxSourceFiles, currentText);
                }
            }
            else
            {
                // Over empty list space, the tooltip is hidden and its text cleared.
                toolTip.Active = false;
                toolTip.RemoveAll();
            }
        }

        private void listBoxSourceFiles_MouseLeave(object sender, EventArgs e)
        {
            toolTip.Active = false;
            toolTip.RemoveAll();
        }

        #endregion listBoxSourceFiles_*

        #region button click events

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            SelectSourceFiles();
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            RemoveSelectedFiles();
        }

        #endregion button click events

        #region source file methods

        protected void SelectSourceFiles()
        {
            // Opens in the folder saved by the last AddItems call.
            ofd.InitialDirectory = GetLastSourceDirectory();
            if (ofd.ShowDialog(this) == DialogResult.OK)
            {
                AddItems(ofd.FileNames);
            }
        }

        // Add the new items but also won't add duplicates
        public override void AddItems(IEnumerable<string> items)
        {
            // Empty input returns at once, leaving the saved folder and the control states
            // untouched.
            if (!items.Any())
            {
                return;
            }
            // Only the first path's folder is saved. For example, adding C:\data\a.mdf and then
            // D:\b.ldf stores C:\data.
            string lastSourceDirectory = Path.GetDirectoryName(items.First());
            SaveLastSourceDirectory(lastSourceDirectory);

            foreach (string item in items)
            {
                // FindStringExact ignores case, so C:\A.MDF and c:\a.mdf count as one file. Items
                // are added as the loop goes, so repeats within the same batch are also skipped.
                if (listBoxSourceFiles.FindStringExact(item) == -1)
                {
                    listBoxSourceFiles.Items.Add(item);
                }
            }

            SetControlStates();
        }

        protected void RemoveSelectedFiles()
        {
            try
            {
                string caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_SOURCE_REMOVAL);
                string message = StringExpander.ExpandTokenisedString(Resources.STR_FILE_REMOVAL_CONFIRMATION);
                // Button2 makes No the default, so pressing Enter does not remove anything.
                if (DialogResult.Yes == MessageBox.Show(this, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                {
                    // BeginUpdate batches the removals so the list redraws once; EndUpdate in
                    // finally restores drawing.
                    listBoxSourceFiles.BeginUpdate();

                    // doing a CopyTo on the selected items before looping allows us to delete items
                    // otherwise you encounter an error, having modified a collection within foreach
                    object[] itemsToBeRemoved = new object[listBoxSourceFiles.SelectedItems.Count];
                    listBoxSourceFiles.SelectedItems.CopyTo(itemsToBeRemoved, 0);
                    foreach (object itemToBeRemoved in itemsToBeRemoved)
                    {
                        listBoxSourceFiles.Items.Remove(itemToBeRemoved);
                    }

                    // This runs only after a confirmed removal; it disables Remove, since nothing
                    // remains selected, and reports the new count.
                    SetControlStates();
                }
            }
            finally
            {
                listBoxSourceFiles.EndUpdate();
            }
        }

        #endregion source file methods

        #region validation

        protected override bool PreValidate()
        {
            bool prereqSatisfied = false;
            // Existence is checked only when the list is non-empty, so an empty list gives a
            // single warning.
            prereqSatisfied = AreFilesAdded();
            if (prereqSatisfied)
            {
                prereqSatisfied = DoAllFilesExist();
            }
            return prereqSatisfied;
        }

        private bool AreFilesAdded()
        {
            if (listBoxSourceFiles.Items.Count == 0)
            {
                string caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_SOURCEFILES);
                string message = StringExpander.ExpandTokenisedString(Resources.STR_ERROR_MISSINGSOURCEFILES);
                MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        private bool DoAllFilesExist()
        {
            bool allFilesExist = true;
            // Stops at the first missing path, so only one file-not-found warning is shown even if
            // several files are gone.
            foreach (string file in listBoxSourceFiles.Items)
            {
                if (!File.Exists(file))
                {
                    string caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_FILENOTFOUND);
                    string message = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_SOURCEFILENOTFOUND), file);
                    MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    allFilesExist = false;
                    break;
                }
            }
            return allFilesExist;
        }

        protected override void SetStateAfterValidation(bool isValid)
        {
            if (!isValid)
            {
                // On failure, focus moves to Add so the user can correct the list right away.
                buttonAdd.Focus();
            }
        }

        #endregion validation

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip, so disposing it releases the tooltip too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.listBoxSourceFiles = new System.Windows.Forms.ListBox();
            this.sourceFilesGroupBox = new System.Windows.Forms.GroupBox();
            this.ofd = new System.Windows.Forms.OpenFileDialog();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.sourceFilesGroupBox.SuspendLayout();
            this.SuspendLayout();
            //
            // buttonRemove
            //
            this.buttonRemove.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonRemove.AutoSize = true;
            this.buttonRemove.Enabled = false;
            this.buttonRemove.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonRemove.Location = new System.Drawing.Point(89, 258);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(75, 23);
            this.buttonRemove.TabIndex = 2;
            this.buttonRemove.Text = "&Remove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            //
            // buttonAdd
            //
            this.buttonAdd.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAdd.AutoSize = true;
            this.buttonAdd.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonAdd.Location = new System.Drawing.Point(8, 258);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(75, 23);
            this.buttonAdd.TabIndex = 1;
            this.buttonAdd.Text = "&Add...";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            //
            // listBoxSourceFiles
            //
            this.listBoxSourceFiles.AllowDrop = true;
            this.listBoxSourceFiles.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxSourceFiles.FormattingEnabled = true;
            this.listBoxSourceFiles.HorizontalScrollbar = true;
            this.listBoxSourceFiles.Location = new System.Drawing.Point(8, 18);
            this.listBoxSourceFiles.Name = "listBoxSourceFiles";
            this.listBoxSourceFiles.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxSourceFiles.Size = new System.Drawing.Size(337, 225);
            this.listBoxSourceFiles.TabIndex = 0;
            this.listBoxSourceFiles.SelectedIndexChanged += new System.EventHandler(this.listBoxSourceFiles_SelectedIndexChanged);
            this.listBoxSourceFiles.DragDrop += new System.Windows.Forms.DragEventHandler(this.listBoxSourceFiles_DragDrop);
            this.listBoxSourceFiles.DragOver += new System.Windows.Forms.DragEventHandler(this.listBoxSourceFiles_DragOver);
            this.listBoxSourceFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxSourceFiles_KeyDown);
            this.listBoxSourceFiles.MouseLeave += new System.EventHandler(this.listBoxSourceFiles_MouseLeave);
            this.listBoxSourceFiles.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listBoxSourceFiles_MouseMove);
            //
            // sourceFilesGroupBox
            //
            this.sourceFilesGroupBox.Controls.Add(this.buttonRemove);
            this.sourceFilesGroupBox.Controls.Add(this.buttonAdd);
            this.sourceFilesGroupBox.Controls.Add(this.listBoxSourceFiles);
            this.sourceFilesGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sourceFilesGroupBox.Location = new System.Drawing.Point(0, 0);
            this.sourceFilesGroupBox.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.sourceFilesGroupBox.Name = "sourceFilesGroupBox";
            this.sourceFilesGroupBox.Size = new System.Drawing.Size(351, 287);
            this.sourceFilesGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular);
            this.sourceFilesGroupBox.TabIndex = 0;
            this.sourceFilesGroupBox.TabStop = false;
            this.sourceFilesGroupBox.Text = "Source Files (*.mdf, *.ndf, *.ldf, *.bak, *.stream*)";
            //
            // ofd
            //
            this.ofd.Multiselect = true;
            this.ofd.RestoreDirectory = true;
            //
            // toolTip
            //
            this.toolTip.Active = false;
            //
            // OpenSourceFilesView
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sourceFilesGroupBox);
            this.Name = "OpenSourceFilesView";
            this.Size = new System.Drawing.Size(351, 287);
            this.sourceFilesGroupBox.ResumeLayout(false);
            this.sourceFilesGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
