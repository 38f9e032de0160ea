/*
 * Wizard page where the user picks which objects to export from a checkbox tree and whether
 * subfolders are included. On its first activation it fills the tree from the owning
 * ExportWizardForm's root node, checks the root and its direct children, and sets the subfolders
 * checkbox from the form's export options; later activations only refresh the title and buttons.
 * User check changes and the Choose All and Clear All buttons re-evaluate whether Next is enabled,
 * and Next is refused while nothing is checked. On close, checked nodes are handed to the form as
 * selected objects and the checkbox state is written back to the options.
 */
using System.Windows.Forms;
using Valnenix.Diagnostics;
using System;
using System.ComponentModel;
using Valnenix.Controls;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.PowerControls;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SharePoint.Enumerations;
using Valnenix.Help.HelpProvider;
using System.Linq;
using Valnenix.PowerControls.Controls.DataWizard;

namespace Valnenix.PowerControls.SharePoint.ExportWizard
{
    public class SelectionPage : 
        WizardPageBase  
    {
        #region Fields

        /// <summary>
        /// Prefix for every METHOD_NAME passed to Logger, so log entries carry this class name.
        /// </summary>
        private const string ME = "SelectionPage.";

        /// <summary>
        /// Set once the tree has been filled in OnSetActive and never cleared, so returning to this
        /// page keeps the user's checks instead of rebuilding the tree.
        /// </summary>
        private bool initialized;

        private IContainer components;
        private Label headerLabel;
        private ValnenixTreeView exportSelectionTree;
        private CheckBox exportSubfoldersCheckBox;
        private Button btnChooseAll;
        private Button btnClearAll;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public SelectionPage(IHelpProvider helpProvider) :
            base(helpProvider)
        {
            // Controls must exist before Init and before any activation touches them.
            InitializeComponent();

            Init();
        }

        #endregion

        #region Methods

        public override void OnSetActive()
        {
            const string METHOD_NAME = ME + "OnSetActive";
            Logger.MethodStart(METHOD_NAME);

            base.OnSetActive();

            if (!initialized)
            {
                // The checkbox stays hidden and unchecked unless an ExportSubFolders option
                // exists. If several such options exist, the last one wins.
                exportSubfoldersCheckBox.Visible = false;
                exportSubfoldersCheckBox.Checked = false;

                foreach (ExportOption option in ((ExportWizardForm)WizardMain).ExportOptions.Options)
                {
                    if (option.Flag == ExportFlags.ExportSubFolders)
                    {
                        exportSubfoldersCheckBox.Visible = true;
                        exportSubfoldersCheckBox.Checked = option.Check;
                    }
                }

                WizardMain.SkipButton.Visible = false;

                exportSelectionTree.ImageList = ((ExportWizardForm)WizardMain).ImageList;
                // The form's root node becomes the tree's single top-level node; the rest of the
                // page reads Nodes[0] as this root.
                exportSelectionTree.AddNode(((ExportWizardForm)WizardMain).RootTreeNode, null);
                
                ((ExportWizardForm)WizardMain).RootTreeNode.Tag = new Valnenix.PowerControls.Controls.TreeNodeInfo(0);
                ((ExportWizardForm)WizardMain).RootTreeNode.Expand();
                ((ExportWizardForm)WizardMain).RootTreeNode.Checked = true;

                // Only direct children are checked; deeper nodes keep whatever state they already
                // had.
                foreach (TreeNode node in ((ExportWizardForm)WizardMain).RootTreeNode.Nodes)
                {
                    node.Checked = true;
                }

                initialized = true;
            }

            WizardMain.Text = StringExpander.ExpandTokenisedString(Properties.Resources.STR_EXPORT_WIZARD_TITLE);

            // Next is enabled here and then SetControlStates disables it again when no node is
            // checked.
            WizardMain.NextButton.Enabled = true;
            WizardMain.AcceptButton = WizardMain.NextButton;
            WizardMain.SkipButton.Enabled = false;

            SetControlStates();

            Logger.MethodEnd(METHOD_NAME);
        }

        public override int OnWizardNext()
        {
            const string METHOD_NAME = ME + "OnWizardNext";
            Logger.MethodStart(METHOD_NAME);

            if (ValidateForm())
            {
                Logger.MethodEnd(METHOD_NAME);
                return base.OnWizardNext(); 
            }
            else
            {
                Logger.MethodEnd(METHOD_NAME, "form invalid");
                // Returned instead of the base result when no node is checked, so
                // base.OnWizardNext is not called.
                return -1;
            }
        }

        public override int OnWizardBack()
        {
            const string METHOD_NAME = ME + "OnWizardBack";
            Logger.MethodStart(METHOD_NAME);

            Logger.MethodEnd(METHOD_NAME);
            return base.OnWizardBack();
        }

        public override int OnWizardSkip()
        {
            const string METHOD_NAME = ME + "OnWizardSkip";
            Logger.MethodStart(METHOD_NAME);

            Logger.MethodEnd(METHOD_NAME);
            return base.OnWizardSkip();
        }

        public override void OnWizardClosing(DialogResult res)
        {
            const string METHOD_NAME = ME + "OnWizardClosing";
            Logger.MethodStart(METHOD_NAME);

            ExportWizardForm exportWizardForm = (ExportWizardForm)WizardMain;

            ((ExportWizardForm)WizardMain).RootNodeExportFlags = ExportFlags.None;

            // Selections are collected only on OK with the page not skipped and a non-empty tree;
            // otherwise only the flag reset above and the option write-back below take effect.
            if (res == DialogResult.OK &&  
                !PageSkipped && 
                exportSelectionTree.Nodes.Count > 0)
            {
                if (exportSelectionTree.Nodes[0].Checked)
                {
                    exportWizardForm.AddSelectedObject(((ExportTreeNode)exportSelectionTree.Nodes[0]).PcObject);
                    ((ExportWizardForm)WizardMain).RootNodeExportFlags |= ExportFlags.ExportRootNode;
                }

                // Children are added one by one unless the root is checked with subfolders on.
                // With root and subfolders both checked, just the root is added; with root checked
                // and subfolders unchecked, the root plus each checked child; with root unchecked,
                // only the checked children.
                if (!exportSelectionTree.Nodes[0].Checked ||
                    !exportSubfoldersCheckBox.Checked)
                { 
                    // Only direct children are visited, and each must be an ExportTreeNode for the
                    // foreach cast to succeed.
                    foreach(ExportTreeNode node in exportSelectionTree.Nodes[0].Nodes)
                    {
                        if (node.Checked)
                        {
                            exportWizardForm.AddSelectedObject(node.PcObject);
                        }
                    }
                }
            }

            // Runs whatever the dialog result, so the checkbox state is saved to each
            // ExportSubFolders option even on cancel.
            foreach (ExportOption option in ((ExportWizardForm)WizardMain).ExportOptions.Options)
            {
                if (option.Flag == ExportFlags.ExportSubFolders)
                {
                    option.Check = exportSubfoldersCheckBox.Checked;
                }
            }

            Logger.MethodEnd(METHOD_NAME);
        }

        #region Helper Methods
        private void Init()
        {
            const string METHOD_NAME = ME + "Init";
            Logger.MethodStart(METHOD_NAME);

            helpTopicId = 1070;

            Logger.MethodEnd(METHOD_NAME);
        }

        private bool ValidateForm()
        {
            const string METHOD_NAME = ME + "ValidateForm";
            Logger.MethodStart(METHOD_NAME);

            bool isFormValid = AnyTreeNodesChecked();

            Logger.MethodEnd(METHOD_NAME, isFormValid);
            return isFormValid;
        }

        /// <summary>
        /// True when the root is checked or, failing that, when any direct child is; grandchildren
        /// are not inspected. It reads Nodes[0], so it relies on the root having been added in
        /// OnSetActive.
        /// </summary>
        private bool AnyTreeNodesChecked()
        {
            bool nodesAnyChecked = false;

            if (exportSelectionTree.Nodes[0].Checked)
            {
                nodesAnyChecked = true;
            }
            else
            {
                nodesAnyChecked = exportSelectionTree.Nodes[0].Nodes.OfType<TreeNode>().Any(node => node.Checked);
            }

            return nodesAnyChecked;
        }
        #endregion

        #region Event Handling

        #region Form Control Event Handling
        private void SetControlStates()
        {
            const string METHOD_NAME = ME + "SetControlStates";
            Logger.MethodStart(METHOD_NAME);

            if (WizardMain != null)
            {
                WizardMain.NextButton.Enabled = AnyTreeNodesChecked();
            }

            Logger.MethodEnd(METHOD_NAME);
        }

        /// <summary>
        /// Depth-first: sets every descendant of treeNode, recursing into each node that has
        /// children.
        /// </summary>
        private void CheckAllChildNodes(TreeNode treeNode, bool nodeChecked)
        {
            foreach (TreeNode node in treeNode.Nodes)
            {
                node.Checked = nodeChecked;
                if (node.Nodes.Count > 0)
                {
                    CheckAllChildNodes(node, nodeChecked);
                }
            }
        }

        /// <summary>
        /// Applies the state to each top-level node and then to all of its descendants.
        /// </summary>
        private void CheckAllNodesInTree(ValnenixTreeView treeView, bool nodeChecked)
        {
            foreach (TreeNode node in treeView.Nodes)
            {
                node.Checked = nodeChecked;
                CheckAllChildNodes(node, nodeChecked);
            }
        }

        private void ExportSelectionTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Only nodes without a parent may expand; expanding any deeper node is cancelled.
            if (e.Node.Parent == null)
            {
                e.Cancel = false;
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void ExportSelectionTree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Setting Checked from code raises AfterCheck with TreeViewAction.Unknown, and such
            // events are ignored here, which is why the Choose All and Clear All handlers call
            // SetControlStates themselves.
            if (e.Action != TreeViewAction.Unknown)
            {
                SetControlStates();
            }
        }

        private void btnChooseAll_Click(object sender, EventArgs e)
        {
            CheckAllNodesInTree(exportSelectionTree, true);
            SetControlStates();
        }

        private void btnClearAll_Click(object sender, EventArgs e)
        {
            CheckAllNodesInTree(exportSelectionTree, false);
            SetControlStates();
        }
        #endregion Form Control Event Handling
        #endregion Event Handling

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies their layout and text from the page's resources, enables
        /// tree checkboxes and wires the tree's AfterCheck and BeforeExpand handlers and both
        /// buttons' Click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectionPage));
            this.btnClearAll = new Button();
            this.btnChooseAll = new Button();
            this.exportSubfoldersCheckBox = new CheckBox();
            this.exportSelectionTree = new ValnenixTreeView();
            this.headerLabel = new Label();
            this.SuspendLayout();

            resources.ApplyResources(this.btnClearAll, "btnClearAll");
            this.btnClearAll.Name = "btnClearAll";
            this.btnClearAll.UseVisualStyleBackColor = true;
            this.btnClearAll.Click += new EventHandler(this.btnClearAll_Click);

            resources.ApplyResources(this.btnChooseAll, "btnChooseAll");
            this.btnChooseAll.Name = "btnChooseAll";
            this.btnChooseAll.UseVisualStyleBackColor = true;
            this.btnChooseAll.Click += new EventHandler(this.btnChooseAll_Click);

            resources.ApplyResources(this.exportSubfoldersCheckBox, "exportSubfoldersCheckBox");
            this.exportSubfoldersCheckBox.Name = "exportSubfoldersCheckBox";
            this.exportSubfoldersCheckBox.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.exportSelectionTree, "exportSelectionTree");
            this.exportSelectionTree.CheckBoxes = true;
            this.exportSelectionTree.DragSource = false;
            this.exportSelectionTree.Name = "exportSelectionTree";
            this.exportSelectionTree.AfterCheck += new TreeViewEventHandler(this.ExportSelectionTree_AfterCheck);
            this.exportSelectionTree.BeforeExpand += new TreeViewCancelEventHandler(this.ExportSelectionTree_BeforeExpand);

            resources.ApplyResources(this.headerLabel, "headerLabel");
            this.headerLabel.Name = "headerLabel";

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnClearAll);
            this.Controls.Add(this.btnChooseAll);
            this.Controls.Add(this.exportSubfoldersCheckBox);
            this.Controls.Add(this.exportSelectionTree);
            this.Controls.Add(this.headerLabel);
            this.Name = "SelectionPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        #endregion Methods
    }
}
