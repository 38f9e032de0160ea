using Valnenix.CLM.SharedTypes.PowerControlsAgents;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.Controls.DataWizard;

namespace Valnenix.PowerControls.SharePoint
{
    public class SharePointDataWizardForm : DataWizardForm
    {
        #region Members

        private OpenSharePointSourcePage openSourcePage;
        private OpenTargetPage openTargetPage;
        private OpenACTSPage openACTSPage;
        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructors

        public SharePointDataWizardForm(WizardPath path, IHelpProvider helpProvider)
            : base(path)
        {
            InitializeComponent();
            // The start-up box is kept in this program's settings (the base wizard is shared).
            ShowOnStartupChecked = Properties.Settings.Default.RunWizardOnStartUp;
            FormClosing += (sender, e) =>
            {
                Properties.Settings.Default.RunWizardOnStartUp = ShowOnStartupChecked;
                Properties.Settings.Default.Save();
            };
            InitilizePages(helpProvider);
            AddPage(0, openSourcePage);
            AddPage(1, openTargetPage);

            bool agentStatus = SharePointClmSecurity.CheckAgentStatus(this, PowerControlsAgent.PowerDash);

            if (agentStatus)
            {
                AddPage(2, openACTSPage);
            }

            switch (path)
            {
                case WizardPath.AllPages:
                    this.StartupPage = 0;

                    if (agentStatus)
                    {
                        this.FinishPage = 2;
                    }
                    else
                    {
                        this.FinishPage = 1;
                    }
                    break;
                case WizardPath.SourceOnly:
                case WizardPath.SourceOnlyAutoClose:
                    this.StartupPage = 0;
                    this.FinishPage = 0;
                    break;
                case WizardPath.TargetOnly:
                    this.StartupPage = 1;
                    if (agentStatus)
                    {
                        this.FinishPage = 2;
                    }
                    else
                    {
                        this.FinishPage = 1;
                    }
                    break;
            }
        }

        #endregion

        #region Methods

        private void InitilizePages(IHelpProvider helpProvider)
        {
            this.openSourcePage = new OpenSharePointSourcePage(helpProvider);
            this.openTargetPage = new OpenTargetPage(helpProvider);
            this.openACTSPage = new OpenACTSPage(helpProvider);
        }

        #endregion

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
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "SharePointDataWizard";
        }

        #endregion
    }
}
