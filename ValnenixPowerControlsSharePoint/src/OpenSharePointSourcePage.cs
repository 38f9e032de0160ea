#region

using System;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Data.SharePoint;
using Valnenix.Diagnostics;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.Controls.DataWizard;

#endregion

namespace Valnenix.PowerControls.SharePoint
{
	/// <summary>
	/// Open sharepoint source page
	/// </summary>
	public class OpenSharePointSourcePage : OpenSourcePage
	{
		/// <summary>
		/// Initializes a new instance of the OpenSharePointSourcePage class
		/// </summary>
		/// <param name="helpProvider">Help provider</param>
		public OpenSharePointSourcePage(IHelpProvider helpProvider) : base(helpProvider)
		{
			Init(Resources.STR_OPENSOURCE.ExpandTokenisedString());
		}

		/// <summary>
		/// Called when [wizard next].
		/// </summary>
		/// <returns></returns>
		public override int OnWizardNext()
		{
			const string METHOD_NAME = "OpenSharePointSourcePage::OnWizardNext";
			Logger.MethodStart(METHOD_NAME);

			// Validate mandatory input fields
			if (ValidateForm() == false)
			{
				Logger.MethodEnd(METHOD_NAME, "form invalid");
				return
					-1;
			}

			// A fresh builder on each Next, so nothing from an earlier pass carries over.
			var sourceConnection = new SPSqlLibConnectionStringBuilder();
			PrepareConnectionStringBuilder(sourceConnection);

			((DataWizardForm)WizardMain).SourceConnection = sourceConnection;

			Logger.MethodEnd(METHOD_NAME);

			return base.OnWizardNext();
		}

		/// <summary>
		/// Wizards the set active.
		/// </summary>
		public override void OnSetActive()
		{
			const string METHOD_NAME = "OpenSharePointSourcePage.OnSetActive";

			Logger.MethodStart(METHOD_NAME);

			base.OnSetActive();

			WizardMain.Text = Resources.STR_DATA_WIZARD_TITLE.ExpandTokenisedString();
			WizardMain.NextButton.Enabled = true;
			WizardMain.AcceptButton = WizardMain.NextButton;
			DataWizardForm dataWizardForm = WizardMain as DataWizardForm;
			// Skip stays enabled unless the wizard is a DataWizardForm on the UpdateAll path.
			WizardMain.SkipButton.Enabled = dataWizardForm == null || dataWizardForm.Path != WizardPath.UpdateAll;
			// Add initial source fieles
			foreach (string file in ((DataWizardForm)WizardMain).InitialSourceFiles)
			{
				// Initial files are merged in on every activation, so the check keeps a return
				// visit from adding them twice.
				if (listBoxSourceFiles.Items.Contains(file) == false)
				{
					listBoxSourceFiles.Items.Add(file);
				}
			}

			SetTempFileDirectoryControl();
			SetControlStates();

			// This runs last so the title, buttons, file list and control states are all set
			// before any automatic finish.
			FinalizeAndAutoCloseWizardIfRequested();

			Logger.MethodEnd(METHOD_NAME);
		}

		/// <summary>
		/// Finalizes and auto close wizard if requested.
		/// </summary>
		private void FinalizeAndAutoCloseWizardIfRequested()
		{
			var dataWizardForm = WizardMain as DataWizardForm;
			// The auto-close path calls OnWizardNext, so the connection settings are built and
			// stored on the wizard before the dialog result is set and the form closes; an invalid
			// form returns -1 there, and the dialog stays open.
			if (dataWizardForm.Path == WizardPath.SourceOnlyAutoClose)
			{
				dataWizardForm.OnStartupCheckbox.Checked = Settings.Default.RunWizardOnStartUp;
				if (OnWizardNext() == -1)
				{
					return;
				}
				dataWizardForm.DialogResult = DialogResult.OK;
				dataWizardForm.Close();
			}
		}
	}
}
