using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Valnenix.PowerControls.Controls.DataWizard
{
	/// <summary>
	/// Base user control for wizard pages.
	/// </summary>
	public class WizardPageBase : System.Windows.Forms.UserControl
	{
		private Valnenix.Help.HelpProvider.IHelpProvider _helpProvider = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Properties

		/// <summary>
		/// Wizard page is not a part of wizard anymore.
		/// Needed to skip this page when user left wizard steps using back and next buttons. 
		/// </summary>
		private bool pageSkipped = false;

		/// <summary>
		/// Data in page has been changed. Shouldn't be changed anymore after changeDta setting.
		/// </summary>
		protected bool myDataHasChanged = false;

		/// <summary>
		/// Frame which sets current page and keeps a link on this page. 
		/// There is other page frame - WizardTabBase.
		/// </summary>
		private WizardBaseForm wizardMain = null;

		/// <summary>
		/// Wizard page is not a part of wizard anymore.
		/// Needed to skip this page when user left wizard steps using back and next buttons.
		/// </summary>
		public bool PageSkipped
		{
			get { return pageSkipped; }
			set { pageSkipped = value; }
		}

		/// <summary>
		/// Indicates whether page data was have been changed.
		/// </summary>
		public bool DataHasChanged
		{
			// Read-only from outside; only subclasses can set the flag, through myDataHasChanged.
			get { return myDataHasChanged; }
		}

		/// <summary>
		/// Main wizard frame which sets page to show.
		/// </summary>
		public WizardBaseForm WizardMain
		{
			get { return wizardMain; }
			set { wizardMain = value; }
		}

		#endregion

		/// <summary>
		/// Default topic for pages that do not choose their own; subclasses set it before OnHelp
		/// runs.
		/// </summary>
		protected int helpTopicId = 1000;

		public WizardPageBase(Valnenix.Help.HelpProvider.IHelpProvider helpProvider)
		{
			this.InitializeComponent();
			_helpProvider = helpProvider;
		}

		/// <summary>
		/// Constructor for Wizard base page
		/// </summary>
		public WizardPageBase()
		{
			//Required initialisation
			this.InitializeComponent();
		}

		/// <summary>
		/// Some certain actions when page receives focus.
		/// </summary>
		public virtual void OnSetActive()
		{			
		}

		/// <summary>
		/// Some actions when user clicks back button.
		/// </summary>
		/// <returns>0 - jump back in wizard procedure is allowed. Other - jump is disallowed.</returns>
		public virtual int OnWizardBack()
		{
			// Returning 0 lets the wizard move back; any other value keeps this page shown. The
			// base page never blocks.
			return 0;
		}

		/// <summary>
		/// Some actions when user clicks next button.
		/// </summary>
		/// <returns>0 - jump to next wizard procedure step is allowed. Other - jup is disallowed.</returns>
		public virtual int OnWizardNext()
		{
			// Same rule as OnWizardBack: 0 allows moving on, anything else keeps the user here.
			return 0;
		}

		/// <summary>
		/// Some actions when page is skipped by user.
		/// </summary>
		public virtual int OnWizardSkip()
		{
			return 0;
		}

		/// <summary>
		/// Some actions when dialog is closing.
		/// </summary>
		public virtual void OnWizardClosing(DialogResult res)
		{
		}

		public virtual void OnHelp()
		{
			// Only a page built with the constructor that takes a help provider can show help,
			// because the parameterless constructor leaves _helpProvider null.
			_helpProvider.ShowHelpTopic(helpTopicId);
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// Runs whether or not disposing is true, so the control's own cleanup still happens
			// during finalization.
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardPageBase));
			this.SuspendLayout();
			// 
			// WizardPageBase
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "WizardPageBase";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
