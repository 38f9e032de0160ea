using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Globalization;

using Valnenix.Controls;
using Valnenix.Diagnostics;
using Valnenix.Help.HelpProvider;
using Valnenix.IO;
using Valnenix.CLM.SharedTypes;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.Types.SharePoint.Enumerations;
using Valnenix.PowerControls.Controls.DataWizard;

namespace Valnenix.PowerControls.SharePoint.ExportWizard
{
	/// <summary>
	/// Destination page of the SharePoint export wizard.  Lets the user choose the
	/// export folder, the versions to export and further export options.
	/// </summary>
	public class DestinationPage : WizardPageBase
	{
		#region Ctor

		/// <summary>
		/// Initialise the destination page
		/// </summary>
		/// <param name="helpProvider">Help provider</param>
		public DestinationPage(IHelpProvider helpProvider) : base(helpProvider)
		{
			// Initialise form
			InitializeComponent();
			Init();
		}

		#endregion

		#region WizardPageBase Overrides

		/// <summary>
		/// OnSetActive prepares the page to be shown.
		/// </summary>
		public override void OnSetActive()
		{
			string methodName = "DestinationPage.OnSetActive";
			Logger.MethodStart(methodName);
			base.OnSetActive();

			// Set dialog title
			WizardMain.Text = StringExpander.ExpandTokenisedString(Resources.STR_EXPORT_WIZARD_TITLE);

			// The options list and version radios are built once per page instance; re-entering
			// the page after Back keeps the user's edits instead of reloading defaults.
			if (!initialized)
			{
				// Initialise the options
				//
				// Don't show skip button on this page
				WizardMain.SkipButton.Visible = false;

				// History must be loaded before the item count is checked below, or the combo
				// would always fall back to the documents folder.
				InitializeHistoryCombo();

				// Build a list of export options
				foreach (ExportOption option in ((ExportWizardForm)WizardMain).ExportOptions.Options)
				{
					// Add all options to the listbox except ExportCurrentVersion and
					// ExportPreviousVersions.  Also skip ReplaceInvalidCharacters since
					// the default behaviour is no longer to replace invalid characters as to
					// consume minimal performance.  This option is exposed in SharePoint Admin.

					if ((option.Flag != ExportFlags.ExportCurrentVersion) &&
						(option.Flag != ExportFlags.ExportPreviousVersions) &&
						(option.Flag != ExportFlags.ReplaceInvalidCharacters))
					{
						// The option object itself is the list item, so ItemCheck can write
						// straight back to it and ExportOptions.Flags sees the change; its
						// ToString supplies the display text.
						optionsCheckedBox.Items.Add(option, option.Check);
					}

					// Find current and previous version options
					if (option.Flag == ExportFlags.ExportCurrentVersion)
					{
						ExportCurrentVersion = option;
					}
					if (option.Flag == ExportFlags.ExportPreviousVersions)
					{
						ExportPreviousVersions = option;
					}
				}

				// Configure the version options
				if (ExportPreviousVersions != null)
				{
					// These radio assignments raise CheckedChanged, which writes the flags back;
					// the result matches the loaded flags except when neither version flag is set,
					// where current version ends up set (and previous version cleared) by the
					// final assignment.
					radioButtonAllVersions.Checked = (ExportPreviousVersions.Check && ExportCurrentVersion.Check);
					radioButtonCurrentVersion.Checked = (!ExportPreviousVersions.Check && ExportCurrentVersion.Check);
					radioButtonPreviousVersions.Checked = (ExportPreviousVersions.Check && !ExportCurrentVersion.Check);
				}
				else
				{
					// ExportPreviousVersions is not available in this context so hide the version options
					groupBoxVersionOptions.Visible = false;
					// With previous versions unavailable the page always exports the current
					// version only; this also assumes ExportCurrentVersion was found in the
					// options, as versionOptionChanged dereferences it unguarded.
					radioButtonAllVersions.Enabled = false;
					radioButtonCurrentVersion.Enabled = false;
					radioButtonPreviousVersions.Enabled = false;
					radioButtonAllVersions.Checked = false;
					radioButtonCurrentVersion.Checked = true;
					radioButtonPreviousVersions.Checked = false;
				}

				// If there are no visible options, hide the listbox too.  Otherwise
				// it will be left there showing just a border.
				if (optionsCheckedBox.Items.Count == 0)
				{
					// Items.Count is zero only when every option was one of the three filtered
					// flags.
					optionsCheckedBox.Visible = false;
				}

				// An empty history means a first export, so the user's documents folder is offered
				// instead of a blank entry.
				if (exportHistoryCombo.Items.Count == 0)
				{
					// Set default to user's documents folder if history empty
					exportHistoryCombo.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				}
				else
				{
					// Select the first, most likely option
					exportHistoryCombo.SelectedIndex = 0;
				}

				// Set only after the one-time setup has finished.
				initialized = true;
			}

			// Buttons

			// Always enable the next button
			WizardMain.NextButton.Enabled = true;

			// Default button is next button given no other way to continue
			WizardMain.AcceptButton = WizardMain.NextButton;

			// Don't allow a page change by skipping if the index for the next page is invalid
			WizardMain.SkipButton.Enabled = false;

			// Set the remaining control states
			SetControlStates();

			// SetControlStates runs after the Next button was forced on, so an empty path disables
			// it again.
			Logger.MethodEnd(methodName);
		}

		/// <summary>
		/// OnWizardNext is called to cover the case when the current page is behind
		/// the final page in the set.  Allows the page to do whatever work is necessary
		/// at that point.  Returns the index of the next page in the set to activate.
		/// </summary>
		/// <returns>Index of the page to seek to next.</returns>
		public override int OnWizardNext()
		{
			const string methodName = "DestinationPage.OnWizardNext";
			Logger.MethodStart(methodName);

			// Make sure at least an agent is licensed.
			if (!SharePointClmSecurity.ValidateLicensingAgentOnly(this,
				StringExpander.ExpandTokenisedString(Resources.STR_AGENT_UMBRELLA_SHAREPOINT),
				Valnenix.CLM.SharedTypes.PowerControlsAgents.PowerControlsAgent.UmbrellaSharePoint))
			{
				// Licensing is checked before the path, so an unlicensed user is never asked to
				// create a folder.
				Logger.MethodEnd(methodName, StringExpander.ExpandTokenisedString(Resources.STR_AGENT_UMBRELLA_SHAREPOINT));
				// -1 keeps the wizard on this page.
				return -1;
			}

			// Validation may create the folder and normalise the combo text, so the remembered
			// path is taken from here.
			if (ValidateExportPath())
			{
				Logger.MethodEnd(methodName);
				return base.OnWizardNext();
			}

			// Validation failed, don't accept and let the open/next continue
			Logger.MethodEnd(methodName, "form invalid");
			return -1;
		}

		/// <summary>
		/// OnWizardBack is called to cover the case when the current page is in front
		/// of the startup page in the set.  Allows the page to do whatever work is necessary
		/// at that point.  Returns the index of the next page in the set to activate.
		/// </summary>
		/// <returns>Index of the page to seek to next.</returns>
		public override int OnWizardBack()
		{
			string methodName = "DestinationPage.OnWizardBack";
			Logger.MethodStart(methodName);

			Logger.MethodEnd(methodName);
			return base.OnWizardBack();
		}

		/// <summary>
		/// OnWizardSkip is called to cover the case when the current page can be skipped.
		/// Allows the page to do whatever work is necessary at that point.  Returns the
		/// index of the the page to seek to next.
		/// </summary>
		/// <returns>Index of the page to seek to next.</returns>
		public override int OnWizardSkip()
		{
			string methodName = "DestinationPage.OnWizardSkip";
			Logger.MethodStart(methodName);

			Logger.MethodEnd(methodName);
			return base.OnWizardSkip();
		}

		/// <summary>
		/// OnWizardClosing is called when Cancel or Finish button is pressed on the last page
		/// of the wizard allowing the active page to do whatever tidying up is usually required.
		/// </summary>
		/// <param name="res">DialogResult specifying reason wizard is closing</param>
		public override void OnWizardClosing(DialogResult res)
		{
			string methodName = "DestinationPage.OnWizardClosing";
			Logger.MethodStart(methodName);

			// When closing record the export path in the wizard object
			if (res == DialogResult.OK && !PageSkipped)
			{
				((ExportWizardForm)WizardMain).ExportPath = validPath;
			}

			Logger.MethodEnd(methodName);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Initialise the history combo
		/// </summary>
		private void InitializeHistoryCombo()
		{
			string methodName = "DestinationPage.InitializeHistoryCombo";
			Logger.MethodStart(methodName);

			exportHistoryCombo.HistoryProvider = ((ExportWizardForm)this.WizardMain).ExportHistoryProvider;
			exportHistoryCombo.LoadStrings();

			Logger.MethodEnd(methodName);
		}

		/// <summary>
		/// Browse for a path
		/// </summary>
		private void BrowseForExportPath()
		{
			string methodName = "DestinationPage.BrowseForExportPath";
			Logger.MethodStart(methodName);

			using (ValnenixFolderBrowserDialog dlg = new ValnenixFolderBrowserDialog())
			{
				string comboText = exportHistoryCombo.Text;
				try
				{
					// GetFullPath throws on malformed text; the catch falls back to the documents
					// folder rather than failing the browse.
					comboText = System.IO.Path.GetFullPath(comboText);
					if (Directory.Exists(comboText))
					{
						dlg.SelectedPath = comboText;
					}
					else
					{
						dlg.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
					}
				}
				catch (Exception e)
				{
					Logger.Write(methodName + " : Error setting path for export folder browse dialog '" + e.Message + "'.");
					dlg.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				}
				dlg.ShowNewFolderButton = true;
				// Set descriptive text
				dlg.Description = StringExpander.ExpandTokenisedString(Resources.STR_EXPORT_BROWSE_DESCRIPTION);				

				if (DialogResult.OK == dlg.ShowDialog(this))
				{
					exportHistoryCombo.Text = dlg.SelectedPath;
				}
			}

			Logger.MethodEnd(methodName);
		}

		/// <summary>
		/// Create the export path after prompting the user
		/// </summary>
		/// <returns>True if the path was created, false otherwise</returns>
		private bool CreateExportPath()
		{
			string methodName = "DestinationPage.CreateExportPath";
			Logger.MethodStart(methodName);

			bool create = false;

			// Prompt to create the path first
			if (MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_CREATETEMPPATH),
				StringExpander.ExpandTokenisedString(Resources.STR_MISSING_EXPORT_PATH_CAPTION), MessageBoxButtons.YesNo,
				MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
			{
				// Only reached after the user agrees; any exception from creating the folder is
				// caught and reported by ValidateExportPath.
				DirectoryInfo di = DirectoryUtilities.CreateDirectory(exportHistoryCombo.Text);
				// The combo is replaced with the full name so the history and the remembered path
				// hold the absolute folder.
				exportHistoryCombo.Text = di.FullName;
				create = true;
			}

			Logger.MethodEnd(methodName, create);
			return create;
		}

		/// <summary>
		/// Validate the export path
		/// </summary>
		/// <returns>True if export path is valid, false otherwise</returns>
		private bool ValidateExportPath()
		{
			string methodName = "DestinationPage.ValidateExportPath";
			Logger.MethodStart(methodName);

			// Results not handled by the switch, including a valid existing path, leave this true.
			bool validPath = true;

			// Get valid path result
			ValidPathResult result = DirectoryUtilities.IsValidPath(exportHistoryCombo.Text, FileAccess.ReadWrite);

			switch (result)
			{
				// Empty path
				case ValidPathResult.InvalidPathFormat:
					MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_INVALIDPATH),
						StringExpander.ExpandTokenisedString(Resources.STR_INVALID_EXPORT_PATH_CAPTION),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					validPath = false;
					break;

				// Missing path (but valid)
				case ValidPathResult.PathDoesNotExist:
					try
					{
						if (CreateExportPath())
						{
							// The folder now exists, so the path stays valid.
							break;
						}
						MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_CHOOSE_VALID_EXPORT_PATH_ERROR),
							StringExpander.ExpandTokenisedString(Resources.STR_MISSING_EXPORT_PATH_CAPTION),
							MessageBoxButtons.OK, MessageBoxIcon.Error);
						// The user declined to create the folder.
						validPath = false;
						break;
					}
					catch (Exception e)
					{
						Logger.Write(string.Format(CultureInfo.InvariantCulture, "{0} failed to create export path {1}.  Reason: {2}",
							methodName, exportHistoryCombo.Text, e.Message), System.Diagnostics.TraceLevel.Error);

						MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_CANNOT_CREATE_EXPORT_PATH_ERROR),
							StringExpander.ExpandTokenisedString(Resources.STR_MISSING_EXPORT_PATH_CAPTION),
							MessageBoxButtons.OK, MessageBoxIcon.Error);
						validPath = false;
					}
					break;

				// Access denied
				case ValidPathResult.UnauthorizedAccess:
					MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_INACCESSIBLE_EXPORT_PATH_ERROR),
						StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_ACCESSDENIED),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					validPath = false;
					break;
			}

			if (validPath == false)
			{
				// Focus on combo box
				exportHistoryCombo.Focus();
			}
			else
			{
				// Update history
				exportHistoryCombo.UpdateHistoryStrings(false);
				// Only a path that passed validation is stored; OnWizardClosing hands this value
				// to the form.
				this.validPath = exportHistoryCombo.Text;
			}

			Logger.MethodEnd(methodName);
			return validPath;
		}

		/// <summary>
		/// Initialise the page with some helpful defaults and hints for the user
		/// </summary>
		private void Init()
		{
			string methodName = "DestinationPage.Init";
			Logger.MethodStart(methodName);

			helpTopicId = 1070;

			Logger.MethodEnd(methodName);
		}

		/// <summary>
		/// Validate the entire form
		/// </summary>
		/// <returns>True if form is valid, false otherwise</returns>
		private bool ValidateForm()
		{
			string methodName = "DestinationPage.ValidateForm";
			Logger.MethodStart(methodName);

			// Form is valid for as long as exportHistoryCombo has text
			bool ret = (exportHistoryCombo.Text.Length > 0);

			Logger.MethodEnd(methodName, ret);
			return ret;
		}

		/// <summary>
		/// Set control states based on whether form is validated or not
		/// </summary>
		private void SetControlStates()
		{
			string methodName = "DestinationPage.SetControlStates";
			Logger.MethodStart(methodName);

			// Set state of wizard buttons
			if (WizardMain != null)
			{
				// Only allow progress if text has been entered
				WizardMain.NextButton.Enabled = (exportHistoryCombo.Text.Length > 0);
			}

			Logger.MethodEnd(methodName);
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Browse button click handler
		/// </summary>
		/// <param name="sender">Origin of this event</param>
		/// <param name="e">Empty event argument</param>
		private void BrowseButton_Click(object sender, EventArgs e)
		{
			BrowseForExportPath();
		}

		/// <summary>
		/// Export history combo text changed handler
		/// </summary>
		/// <param name="sender">Origin of this event</param>
		/// <param name="e">Empty event argument</param>
		private void ExportHistoryCombo_TextChanged(object sender, EventArgs e)
		{
			SetControlStates();
		}

		/// <summary>
		/// Selected index of export path combo changed event handler
		/// </summary>
		/// <param name="sender">Origin of this event</param>
		/// <param name="e">Empty event argument</param>
		private void ExportHistoryCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetControlStates();
		}

		/// <summary>
		/// Character input to the export history combo
		/// </summary>
		/// <param name="sender">Origin of this event</param>
		/// <param name="e">Event arguments</param>
		private void ExportHistoryCombo_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Rejecting characters here keeps typed input free of invalid path characters; pasted
			// text is not filtered by this handler.
			e.Handled = (!DirectoryUtilities.IsValidPathFileChar(e.KeyChar));
		}

		/// <summary>
		/// Export options change click handler
		/// </summary>
		/// <param name="sender">Origin of this event</param>
		/// <param name="e">Event arguments</param>
		private void OptionsCheckedBox_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			((ExportOption)optionsCheckedBox.Items[e.Index]).Check = (e.NewValue == CheckState.Checked);
		}

		/// <summary>
		/// Version options change click handler
		/// </summary>
		/// <param name="sender">Origin of this event</param>
		/// <param name="e">Empty event argument</param>
		private void versionOptionChanged(object sender, EventArgs e)
		{
			// The "Export previous versions" option is exclusive with versioning since it
			// only exports the actual document with no CLM metadata.  The "Export current
			// version" option can be combined with both metadata options to produce a
			// current version with or without versioning.

			if (ExportPreviousVersions != null)
			{
				// All versions sets both flags, previous versions only the previous flag, current
				// version only the current flag.
				ExportPreviousVersions.Check = (radioButtonPreviousVersions.Checked ||
					radioButtonAllVersions.Checked);
			}
			// Requires ExportCurrentVersion to be set; CheckedChanged fires during the radio setup
			// in OnSetActive, after the options loop has assigned it.
			ExportCurrentVersion.Check = (radioButtonCurrentVersion.Checked ||
				radioButtonAllVersions.Checked);			
		}

		#endregion
		
		#region Component Designer generated code

		/// <summary>
		/// True after OnSetActive has built the controls once.
		/// </summary>
		private bool initialized = false;
		private ExportOption ExportCurrentVersion = null;
		private ExportOption ExportPreviousVersions = null;
		/// <summary>
		/// Empty until ValidateExportPath succeeds; an empty value reaches the form if the page
		/// closes with OK without passing validation.
		/// </summary>
		private string validPath = String.Empty;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DestinationPage));
            this.headerLabel = new System.Windows.Forms.Label();
            this.exportHistoryCombo = new Valnenix.Controls.HistoryComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.browseButton = new System.Windows.Forms.Button();
            this.optionsCheckedBox = new System.Windows.Forms.CheckedListBox();
            this.groupBoxExportPath = new System.Windows.Forms.GroupBox();
            this.groupBoxVersionOptions = new System.Windows.Forms.GroupBox();
            this.radioButtonAllVersions = new System.Windows.Forms.RadioButton();
            this.radioButtonPreviousVersions = new System.Windows.Forms.RadioButton();
            this.radioButtonCurrentVersion = new System.Windows.Forms.RadioButton();
            this.groupBoxExportPath.SuspendLayout();
            this.groupBoxVersionOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // headerLabel
            // 
            resources.ApplyResources(this.headerLabel, "headerLabel");
            this.headerLabel.Name = "headerLabel";
            // 
            // exportHistoryCombo
            // 
            resources.ApplyResources(this.exportHistoryCombo, "exportHistoryCombo");
            this.exportHistoryCombo.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.exportHistoryCombo.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.exportHistoryCombo.FormattingEnabled = true;
            this.exportHistoryCombo.HistoryProvider = null;
            this.exportHistoryCombo.IgnoreCase = false;
            this.exportHistoryCombo.MaxHistoryCount = 5;
            this.exportHistoryCombo.Name = "exportHistoryCombo";
            this.exportHistoryCombo.SelectedIndexChanged += new System.EventHandler(this.ExportHistoryCombo_SelectedIndexChanged);
            this.exportHistoryCombo.TextChanged += new System.EventHandler(this.ExportHistoryCombo_TextChanged);
            this.exportHistoryCombo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ExportHistoryCombo_KeyPress);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // browseButton
            // 
            resources.ApplyResources(this.browseButton, "browseButton");
            this.browseButton.Name = "browseButton";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // optionsCheckedBox
            // 
            resources.ApplyResources(this.optionsCheckedBox, "optionsCheckedBox");
            this.optionsCheckedBox.BackColor = System.Drawing.SystemColors.Control;
            this.optionsCheckedBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.optionsCheckedBox.CheckOnClick = true;
            this.optionsCheckedBox.FormattingEnabled = true;
            this.optionsCheckedBox.Name = "optionsCheckedBox";
            this.optionsCheckedBox.Sorted = true;
            this.optionsCheckedBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OptionsCheckedBox_ItemCheck);
            // 
            // groupBoxExportPath
            // 
            resources.ApplyResources(this.groupBoxExportPath, "groupBoxExportPath");
            this.groupBoxExportPath.Controls.Add(this.optionsCheckedBox);
            this.groupBoxExportPath.Controls.Add(this.browseButton);
            this.groupBoxExportPath.Controls.Add(this.label1);
            this.groupBoxExportPath.Controls.Add(this.exportHistoryCombo);
            this.groupBoxExportPath.Name = "groupBoxExportPath";
            this.groupBoxExportPath.TabStop = false;
            // 
            // groupBoxVersionOptions
            // 
            resources.ApplyResources(this.groupBoxVersionOptions, "groupBoxVersionOptions");
            this.groupBoxVersionOptions.Controls.Add(this.radioButtonAllVersions);
            this.groupBoxVersionOptions.Controls.Add(this.radioButtonPreviousVersions);
            this.groupBoxVersionOptions.Controls.Add(this.radioButtonCurrentVersion);
            this.groupBoxVersionOptions.Name = "groupBoxVersionOptions";
            this.groupBoxVersionOptions.TabStop = false;
            // 
            // radioButtonAllVersions
            // 
            resources.ApplyResources(this.radioButtonAllVersions, "radioButtonAllVersions");
            this.radioButtonAllVersions.Name = "radioButtonAllVersions";
            this.radioButtonAllVersions.TabStop = true;
            this.radioButtonAllVersions.UseVisualStyleBackColor = true;
            this.radioButtonAllVersions.CheckedChanged += new System.EventHandler(this.versionOptionChanged);
            // 
            // radioButtonPreviousVersions
            // 
            resources.ApplyResources(this.radioButtonPreviousVersions, "radioButtonPreviousVersions");
            this.radioButtonPreviousVersions.Name = "radioButtonPreviousVersions";
            this.radioButtonPreviousVersions.TabStop = true;
            this.radioButtonPreviousVersions.UseVisualStyleBackColor = true;
            this.radioButtonPreviousVersions.CheckedChanged += new System.EventHandler(this.versionOptionChanged);
            // 
            // radioButtonCurrentVersion
            // 
            resources.ApplyResources(this.radioButtonCurrentVersion, "radioButtonCurrentVersion");
            this.radioButtonCurrentVersion.Name = "radioButtonCurrentVersion";
            this.radioButtonCurrentVersion.TabStop = true;
            this.radioButtonCurrentVersion.UseVisualStyleBackColor = true;
            this.radioButtonCurrentVersion.CheckedChanged += new System.EventHandler(this.versionOptionChanged);
            // 
            // DestinationPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxVersionOptions);
            this.Controls.Add(this.groupBoxExportPath);
            this.Controls.Add(this.headerLabel);
            this.Name = "DestinationPage";
            this.groupBoxExportPath.ResumeLayout(false);
            this.groupBoxExportPath.PerformLayout();
            this.groupBoxVersionOptions.ResumeLayout(false);
            this.groupBoxVersionOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		private System.Windows.Forms.Label headerLabel;
		private Valnenix.Controls.HistoryComboBox exportHistoryCombo;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.CheckedListBox optionsCheckedBox;
		private System.Windows.Forms.GroupBox groupBoxExportPath;
		private System.Windows.Forms.GroupBox groupBoxVersionOptions;
		private System.Windows.Forms.RadioButton radioButtonAllVersions;
		private System.Windows.Forms.RadioButton radioButtonPreviousVersions;
		private System.Windows.Forms.RadioButton radioButtonCurrentVersion;
		#endregion
    }
}
