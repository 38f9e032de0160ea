/*
 * A wizard page that lets the user pick a source type and fill in the matching view, then turns
 * that view into the wizard's source connection. The constructor builds one view per source type
 * and keeps them all alive, while the combo box swaps which one sits in the panel. Any view's item
 * changes refresh the Next button. OnSetActive loads the form's initial source files into the view
 * for the initial type and selects that type. On the compare-server-backups path with items
 * present, it then runs Next itself and closes the form with OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Valnenix.PowerControls.Controls.DataWizard;
using Valnenix.PowerControls.Sql.Enumerations;
using System.Collections.Generic;
using Valnenix.Help.HelpProvider;
using Valnenix.Logging;

namespace Valnenix.PowerControls.Sql.DataWizard {
    public class OpenSourcePage : WizardPageBase {
        public string tempPath { get; private set; }
        readonly ILog logger;
        readonly Dictionary<SourceType, OpenSourceBaseView> sourceTypeToViewDictionary;
        SourceType initialSourceType;

        IContainer components;
        OpenFileDialog ofd;
        ToolTip toolTip;
        Label headerLabel;
        protected Label descriptionLabel;
        TableLayoutPanel tableLayoutPanel1;
        Panel currentViewPanel;
        Label sourceTypeLabel;
        SourceTypeComboBox sourceTypeComboBox;

        /// <summary>
        /// Returns null while the panel is empty; SetCurrentView keeps at most one control in it,
        /// so index 0 is the shown view.
        /// </summary>
        protected OpenSourceBaseView CurrentView() {
            if (currentViewPanel.Controls.Count > 0)
                return currentViewPanel.Controls[0] as OpenSourceBaseView;

            return null;
        }

        public OpenSourcePage() {
            InitializeComponent();
        }

        /// <summary>
        /// Use this constructor.
        /// </summary>
        public OpenSourcePage(IHelpProvider helpProvider, string cmdLineTempPathParameter)
            : base(helpProvider) {
            InitializeComponent();
            // A null or empty command-line value falls back to the default temp path.
            if (string.IsNullOrEmpty(cmdLineTempPathParameter)) {
                this.tempPath = SqlStaticFunctions.GetDefaultTempPath();
            }
            else {
                this.tempPath = cmdLineTempPathParameter;
            }
            this.logger = LogManager.GetLogger(typeof (OpenSourcePage));
            sourceTypeToViewDictionary = new Dictionary<SourceType, OpenSourceBaseView> {
                {SourceType.Files, new OpenSourceFilesView()},
                {SourceType.Folder, new OpenSourceFolderView()}
            };

            // Every view is subscribed, not just the shown one, so switching views never leaves a
            // stale handler state.
            foreach (var view in sourceTypeToViewDictionary.Values) {
                view.ItemsChanged += (s, e) => SetControlStates();
            }

            // SetControlStates returns early here while WizardMain is still null, so only the
            // panel and description change.
            SetCurrentView(SourceType.Files);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                // The views are disposed here, including those not currently in the panel, because
                // they are not added to components.
                foreach (var view in sourceTypeToViewDictionary.Values) {
                    view.Dispose();
                }
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public override int OnWizardNext() {
            // A -1 result stops the step; FinalizeAndAutoCloseWizardIfRequested relies on this
            // value to avoid closing the form.
            if (!ValidateForm())
                return -1;

            var view = CurrentView();
            ((DataWizardForm)WizardMain).SourceConnection = view.PrepareConnectionStringBuilder(tempPath);

            return base.OnWizardNext();
        }

        public override int OnWizardBack() {
            return base.OnWizardBack();
        }

        /// <summary>
        /// Clears any connection stored by an earlier Next so a skipped source leaves nothing
        /// behind.
        /// </summary>
        public override int OnWizardSkip() {
            ((DataWizardForm)WizardMain).SourceConnection = null;
            return base.OnWizardSkip();
        }

        public override void OnSetActive() {
            base.OnSetActive();
            WizardMain.NextButton.Enabled = true;
            WizardMain.AcceptButton = WizardMain.NextButton;
            var dwForm = WizardMain as DataWizardForm;
            // Skip is disabled only on the BackupToServerBackups and CompareServerBackups paths,
            // and stays enabled when the wizard is not a DataWizardForm.
            WizardMain.SkipButton.Enabled = dwForm == null || (dwForm != null && dwForm.Path != WizardPath.BackupToServerBackups) && (dwForm != null && dwForm.Path != WizardPath.CompareServerBackups);

            if (dwForm != null) {
                sourceTypeToViewDictionary[initialSourceType].AddItems(dwForm.InitialSourceFiles);
            }

            sourceTypeComboBox.SelectedSourceType = initialSourceType;
            // Overrides the unconditional enable above: Next stays on only when the view has
            // items.
            SetControlStates();
            // Must run after AddItems so ItemsCount includes the initial files.
            FinalizeAndAutoCloseWizardIfRequested();
        }

        public void SetInitialSourceType(SourceType type) {
            initialSourceType = type;
        }

        void SetViewDescription(string descriptionText) {
            descriptionLabel.Text = descriptionText;
        }

        /// <summary>
        /// Each view is reused from the dictionary, so items entered in one view survive switching
        /// to another and back.
        /// </summary>
        void SetCurrentView(SourceType sourceType) {
            var currentView = sourceTypeToViewDictionary[sourceType];
            currentViewPanel.Controls.Clear();
            currentViewPanel.Controls.Add(currentView);
            currentView.Dock = DockStyle.Fill;
            SetViewDescription(currentView.ViewDescription);
            SetControlStates();
        }

        protected bool ValidateForm() {
            var valid = true;
            var currentView = CurrentView();

            if (currentView != null) {
                valid = currentView.ValidateView();
            }

            // The temp path is checked only when the view itself passed.
            if (valid && !SqlStaticFunctions.IsTempPathValid(tempPath, this)) {
                valid = false;
            }

            return valid;
        }

        void FinalizeAndAutoCloseWizardIfRequested() {
            var dwForm = WizardMain as DataWizardForm;
            var currentView = CurrentView();

            // For example, on the CompareServerBackups path with two initial files, validation
            // runs and the form closes with OK without user input.
            if (currentView != null && currentView.ItemsCount > 0 && dwForm.Path == WizardPath.CompareServerBackups) {
                // The form closes with OK only when validation passes and the source connection
                // is set.
                if (OnWizardNext() == -1)
                    return;
                dwForm.DialogResult = DialogResult.OK;
                dwForm.Close();
            }
        }

        void SetControlStates() {
            if (WizardMain == null) {
                return;
            }

            var currentView = CurrentView();
            // With no view Next stays enabled; a view with 0 items disables it.
            var nextButtonEnabled = currentView == null || currentView.ItemsCount > 0;
            WizardMain.NextButton.Enabled = nextButtonEnabled;
        }

        void SelectSourceTypeView() {
            var sourceType = sourceTypeComboBox.SelectedSourceType;
            SetCurrentView(sourceType);
        }

        void sourceTypeComboBox_SourceTypeChanged(object sender, EventArgs e) {
            SelectSourceTypeView();
        }

        /// <summary>
        /// Four rows: header, description, the source type label with its combo box, then the view
        /// panel; description and panel span both columns.
        /// </summary>
        protected void InitializeComponent() {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof (OpenSourcePage));
            this.ofd = new OpenFileDialog();
            this.toolTip = new ToolTip(this.components);
            this.headerLabel = new Label();
            this.descriptionLabel = new Label();
            this.sourceTypeLabel = new Label();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.currentViewPanel = new Panel();
            this.sourceTypeComboBox = new SourceTypeComboBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolTip
            // 
            this.toolTip.Active = false;
            // 
            // headerLabel
            // 
            resources.ApplyResources(this.headerLabel, "headerLabel");
            this.headerLabel.Name = "headerLabel";
            // 
            // descriptionLabel
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.descriptionLabel, 2);
            resources.ApplyResources(this.descriptionLabel, "descriptionLabel");
            this.descriptionLabel.Name = "descriptionLabel";
            // 
            // sourceTypeLabel
            // 
            resources.ApplyResources(this.sourceTypeLabel, "sourceTypeLabel");
            this.sourceTypeLabel.Name = "sourceTypeLabel";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.headerLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.descriptionLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.sourceTypeLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.sourceTypeComboBox, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.currentViewPanel, 0, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // currentViewPanel
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.currentViewPanel, 2);
            resources.ApplyResources(this.currentViewPanel, "currentViewPanel");
            this.currentViewPanel.Name = "currentViewPanel";
            // 
            // sourceTypeComboBox
            // 
            resources.ApplyResources(this.sourceTypeComboBox, "sourceTypeComboBox");
            this.sourceTypeComboBox.DisplayMember = "Caption";
            this.sourceTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.sourceTypeComboBox.FormattingEnabled = true;
            this.sourceTypeComboBox.Name = "sourceTypeComboBox";
            this.sourceTypeComboBox.SelectedSourceType = SourceType.Files;
            this.sourceTypeComboBox.ValueMember = "Value";
            this.sourceTypeComboBox.SourceTypeChanged += new EventHandler(this.sourceTypeComboBox_SourceTypeChanged);
            // 
            // OpenSourcePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "OpenSourcePage";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
