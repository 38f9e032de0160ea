/*
 * Produces copy options for the SharePoint service types from the application's saved settings,
 * optionally letting the operator change them in a modal dialog first. The private constructor
 * builds the controls and then loads the saved settings into them. GetOptions then reads the check
 * boxes and radio buttons back into a new options object. Those control states are the only values
 * passed between loading and reading, and they are used the same way whether or not the form was
 * shown.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using sp = Valnenix.PowerControls.SharePoint.Service.Types;

namespace Valnenix.PowerControls.SharePoint
{
	/// <summary>
	/// Summary description for CopyOptionsDialog.
	/// </summary>
	public class CopyOptionsDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Holds the three author/timestamp radio buttons; sharing one container makes them
		/// mutually exclusive, so checking one clears the others.
		/// </summary>
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rbAuthorSystem;
		private System.Windows.Forms.RadioButton rbAuthorOperator;
		private System.Windows.Forms.RadioButton rbAuthorOriginal;
		/// <summary>
		/// Holds the three version radio buttons, which exclude each other in the same way.
		/// </summary>
		private System.Windows.Forms.GroupBox groupVersionHandling;
		private System.Windows.Forms.RadioButton rbVersionAppend;
		private System.Windows.Forms.RadioButton rbVersionOverwriteAllWithOne;
		private System.Windows.Forms.RadioButton rbVersionOverwriteAllWithAll;
		private System.Windows.Forms.CheckBox cbIncludeSecurity;
		private System.Windows.Forms.CheckBox cbIncludeWebParts;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;

		/// <summary>
		/// Loaded from settings by GetPreferenceValues; when false, GetOptions skips ShowDialog and
		/// uses the loaded control states unchanged.
		/// </summary>
		private bool showCopyOptions;

		/// <summary>
		/// The constructor is private, so the dialog is only created through GetOptions.
		/// </summary>
		private CopyOptionsDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// This must run after InitializeComponent, because it writes into the controls that
			// method creates.
			GetPreferenceValues();
		}

		/// <summary>
		/// Each call builds a new dialog, so the result reflects the settings as saved at that
		/// moment. Example: web parts unchecked and security checked give IgnoreWebParts true and
		/// IncludeSecurity Internal.
		/// </summary>
		internal static sp.CopyOptions GetOptions()
		{
			CopyOptionsDialog dlg = new CopyOptionsDialog();

			// When the saved setting hides the dialog, it is never shown and the options below
			// come straight from the saved defaults. A null return means the operator cancelled,
			// and callers must treat it that way.
			if (dlg.showCopyOptions && dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				return null;
			}

			sp.CopyOptions options = new sp.CopyOptions();

			// The check box is inverted here: checking "Include web parts" sets IgnoreWebParts to
			// false.
			options.IgnoreWebParts = !dlg.cbIncludeWebParts.Checked;
			// The check box maps to Internal when checked and None when unchecked.
			options.IncludeSecurity = dlg.cbIncludeSecurity.Checked ? sp.SPXIncludeSecurity.Internal : sp.SPXIncludeSecurity.None;

			// GetPreferenceValues always checks one button in each group, so one branch of each
			// chain runs.
			if (dlg.rbVersionAppend.Checked)
				options.UpdateVersions = sp.SPXUpdateVersions.Append;
			else if (dlg.rbVersionOverwriteAllWithAll.Checked)
				options.UpdateVersions = sp.SPXUpdateVersions.OverwriteAllWithAll;
			else if (dlg.rbVersionOverwriteAllWithOne.Checked)
				options.UpdateVersions = sp.SPXUpdateVersions.OverwriteAllWithOne;

			// Radio buttons map to enum values by position in the chain: Original, then operator
			// as CurrentUserCurrentDateTime, then system as SystemAccountCurrentDateTime.
			if (dlg.rbAuthorOriginal.Checked)
				options.UserInfoDateTime = sp.SPXImportUserInfoDateTimeOption.Original;
			else if (dlg.rbAuthorOperator.Checked)
				options.UserInfoDateTime = sp.SPXImportUserInfoDateTimeOption.CurrentUserCurrentDateTime;
			else if (dlg.rbAuthorSystem.Checked)
				options.UserInfoDateTime = sp.SPXImportUserInfoDateTimeOption.SystemAccountCurrentDateTime;

			return options;
		}

		/// <summary>
		/// Reads five settings: one flag, two booleans and two enum names stored as strings.
		/// </summary>
		private void GetPreferenceValues()
		{
			this.showCopyOptions = Properties.Settings.Default.ShowCopyOptionsDialog;
			this.cbIncludeWebParts.Checked = Properties.Settings.Default.CopyOptionsIncludeWebParts;
			this.cbIncludeSecurity.Checked = Properties.Settings.Default.CopyOptionsIncludeSecurity;

			// Set the default first. Enum.Parse throws on a null, empty or unknown setting, and
			// that exception is swallowed, so this selection is what remains. A parsed value the
			// switch does not list also keeps it.
			rbVersionOverwriteAllWithAll.Checked = true;

			try
			{
				// Enum.Parse here is case-sensitive, so "append" throws and leaves the default. A
				// setting of "Append" checks rbVersionAppend, and because the buttons share a
				// group box, that clears the default set just above.
				sp.SPXUpdateVersions uVersions = (sp.SPXUpdateVersions)Enum.Parse(typeof(sp.SPXUpdateVersions), Properties.Settings.Default.CopyOptionsVersionHandling);

				switch (uVersions)
				{
					case sp.SPXUpdateVersions.Append:
						this.rbVersionAppend.Checked = true;
						break;

					case sp.SPXUpdateVersions.OverwriteAllWithAll:
						this.rbVersionOverwriteAllWithAll.Checked = true;
						break;

					case sp.SPXUpdateVersions.OverwriteAllWithOne:
						this.rbVersionOverwriteAllWithOne.Checked = true;
						break;
				}
			}
			catch (Exception)
			{
			}

			// The same rule applies here: Original stays selected when the saved author setting is
			// missing or not recognised.
			rbAuthorOriginal.Checked = true;

			try
			{
				// For example, a stored "SystemAccountCurrentDateTime" selects rbAuthorSystem and
				// clears rbAuthorOriginal.
				sp.SPXImportUserInfoDateTimeOption optAuthorHandling = (sp.SPXImportUserInfoDateTimeOption)Enum.Parse(typeof(sp.SPXImportUserInfoDateTimeOption), Properties.Settings.Default.CopyOptionsAuthorHandling);

				switch (optAuthorHandling)
				{
					case sp.SPXImportUserInfoDateTimeOption.Original:
						this.rbAuthorOriginal.Checked = true;
						break;

					case sp.SPXImportUserInfoDateTimeOption.SystemAccountCurrentDateTime:
						this.rbAuthorSystem.Checked = true;
						break;

					case sp.SPXImportUserInfoDateTimeOption.CurrentUserCurrentDateTime:
						this.rbAuthorOperator.Checked = true;
						break;
				}
			}
			catch (Exception)
			{
			}
		}

		protected void ShowHelp()
		{
		}

		/// <summary>
		/// Wired to the form's HelpButtonClicked event, which HelpButton = true enables in the
		/// title bar.
		/// </summary>
		private void SharePointPreferences_HelpButtonClicked(object sender, CancelEventArgs e)
		{
			this.ShowHelp();
			// Cancelling keeps the form from switching into its context-help cursor mode after the
			// title-bar help button is clicked.
			e.Cancel = true;
		}

		/// <summary>
		/// Raised for help requests such as F1 and routed to the same ShowHelp call as the
		/// title-bar button.
		/// </summary>
		private void SharePointPreferences_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			this.ShowHelp();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container is disposed only on an explicit Dispose, not from a
			// finalizer; base.Dispose still runs in both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rbAuthorSystem = new System.Windows.Forms.RadioButton();
			this.rbAuthorOperator = new System.Windows.Forms.RadioButton();
			this.rbAuthorOriginal = new System.Windows.Forms.RadioButton();
			this.groupVersionHandling = new System.Windows.Forms.GroupBox();
			this.rbVersionAppend = new System.Windows.Forms.RadioButton();
			this.rbVersionOverwriteAllWithOne = new System.Windows.Forms.RadioButton();
			this.rbVersionOverwriteAllWithAll = new System.Windows.Forms.RadioButton();
			this.cbIncludeSecurity = new System.Windows.Forms.CheckBox();
			this.cbIncludeWebParts = new System.Windows.Forms.CheckBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupVersionHandling.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.rbAuthorSystem);
			this.groupBox1.Controls.Add(this.rbAuthorOperator);
			this.groupBox1.Controls.Add(this.rbAuthorOriginal);
			this.groupBox1.Location = new System.Drawing.Point(12, 154);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(420, 88);
			this.groupBox1.TabIndex = 7;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "&Author/timestamp handling";
			// 
			// rbAuthorSystem
			// 
			this.rbAuthorSystem.AutoSize = true;
			this.rbAuthorSystem.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.rbAuthorSystem.Location = new System.Drawing.Point(12, 64);
			this.rbAuthorSystem.Name = "rbAuthorSystem";
			this.rbAuthorSystem.Size = new System.Drawing.Size(300, 17);
			this.rbAuthorSystem.TabIndex = 10;
			this.rbAuthorSystem.TabStop = true;
			this.rbAuthorSystem.Text = "Replace author with system account and retain timestamp.";
			this.rbAuthorSystem.UseVisualStyleBackColor = true;
			// 
			// rbAuthorOperator
			// 
			this.rbAuthorOperator.AutoSize = true;
			this.rbAuthorOperator.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.rbAuthorOperator.Location = new System.Drawing.Point(12, 42);
			this.rbAuthorOperator.Name = "rbAuthorOperator";
			this.rbAuthorOperator.Size = new System.Drawing.Size(334, 17);
			this.rbAuthorOperator.TabIndex = 9;
			this.rbAuthorOperator.TabStop = true;
			this.rbAuthorOperator.Text = "Replace author with operator account and create new timestamp.";
			this.rbAuthorOperator.UseVisualStyleBackColor = true;
			// 
			// rbAuthorOriginal
			// 
			this.rbAuthorOriginal.AutoSize = true;
			this.rbAuthorOriginal.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.rbAuthorOriginal.Location = new System.Drawing.Point(12, 20);
			this.rbAuthorOriginal.Name = "rbAuthorOriginal";
			this.rbAuthorOriginal.Size = new System.Drawing.Size(199, 17);
			this.rbAuthorOriginal.TabIndex = 8;
			this.rbAuthorOriginal.TabStop = true;
			this.rbAuthorOriginal.Text = "Retain original author and timestamp.";
			this.rbAuthorOriginal.UseVisualStyleBackColor = true;
			// 
			// groupVersionHandling
			// 
			this.groupVersionHandling.Controls.Add(this.rbVersionAppend);
			this.groupVersionHandling.Controls.Add(this.rbVersionOverwriteAllWithOne);
			this.groupVersionHandling.Controls.Add(this.rbVersionOverwriteAllWithAll);
			this.groupVersionHandling.Location = new System.Drawing.Point(12, 60);
			this.groupVersionHandling.Name = "groupVersionHandling";
			this.groupVersionHandling.Size = new System.Drawing.Size(420, 88);
			this.groupVersionHandling.TabIndex = 3;
			this.groupVersionHandling.TabStop = false;
			this.groupVersionHandling.Text = "&Version handling";
			// 
			// rbVersionAppend
			// 
			this.rbVersionAppend.AutoSize = true;
			this.rbVersionAppend.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.rbVersionAppend.Location = new System.Drawing.Point(12, 64);
			this.rbVersionAppend.Name = "rbVersionAppend";
			this.rbVersionAppend.Size = new System.Drawing.Size(312, 17);
			this.rbVersionAppend.TabIndex = 6;
			this.rbVersionAppend.TabStop = true;
			this.rbVersionAppend.Text = "Append all versions on target with single version from source.";
			this.rbVersionAppend.UseVisualStyleBackColor = true;
			// 
			// rbVersionOverwriteAllWithOne
			// 
			this.rbVersionOverwriteAllWithOne.AutoSize = true;
			this.rbVersionOverwriteAllWithOne.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.rbVersionOverwriteAllWithOne.Location = new System.Drawing.Point(12, 42);
			this.rbVersionOverwriteAllWithOne.Name = "rbVersionOverwriteAllWithOne";
			this.rbVersionOverwriteAllWithOne.Size = new System.Drawing.Size(320, 17);
			this.rbVersionOverwriteAllWithOne.TabIndex = 5;
			this.rbVersionOverwriteAllWithOne.TabStop = true;
			this.rbVersionOverwriteAllWithOne.Text = "Overwrite all versions on target with single version from source.";
			this.rbVersionOverwriteAllWithOne.UseVisualStyleBackColor = true;
			// 
			// rbVersionOverwriteAllWithAll
			// 
			this.rbVersionOverwriteAllWithAll.AutoSize = true;
			this.rbVersionOverwriteAllWithAll.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.rbVersionOverwriteAllWithAll.Location = new System.Drawing.Point(12, 20);
			this.rbVersionOverwriteAllWithAll.Name = "rbVersionOverwriteAllWithAll";
			this.rbVersionOverwriteAllWithAll.Size = new System.Drawing.Size(308, 17);
			this.rbVersionOverwriteAllWithAll.TabIndex = 4;
			this.rbVersionOverwriteAllWithAll.TabStop = true;
			this.rbVersionOverwriteAllWithAll.Text = "Overwrite all versions on target with all versions from source.";
			this.rbVersionOverwriteAllWithAll.UseVisualStyleBackColor = true;
			// 
			// cbIncludeSecurity
			// 
			this.cbIncludeSecurity.AutoSize = true;
			this.cbIncludeSecurity.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cbIncludeSecurity.Location = new System.Drawing.Point(12, 36);
			this.cbIncludeSecurity.Name = "cbIncludeSecurity";
			this.cbIncludeSecurity.Size = new System.Drawing.Size(100, 17);
			this.cbIncludeSecurity.TabIndex = 2;
			this.cbIncludeSecurity.Text = "Include &security";
			this.cbIncludeSecurity.UseVisualStyleBackColor = true;
			// 
			// cbIncludeWebParts
			// 
			this.cbIncludeWebParts.AutoSize = true;
			this.cbIncludeWebParts.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cbIncludeWebParts.Location = new System.Drawing.Point(12, 14);
			this.cbIncludeWebParts.Name = "cbIncludeWebParts";
			this.cbIncludeWebParts.Size = new System.Drawing.Size(110, 17);
			this.cbIncludeWebParts.TabIndex = 1;
			this.cbIncludeWebParts.Text = "Include &web parts";
			this.cbIncludeWebParts.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnCancel.Location = new System.Drawing.Point(357, 255);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 14;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnOk.Location = new System.Drawing.Point(276, 255);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 13;
			this.btnOk.Text = "OK";
			this.btnOk.UseVisualStyleBackColor = true;
			// 
			// CopyOptionsDialog
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(444, 290);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupVersionHandling);
			this.Controls.Add(this.cbIncludeSecurity);
			this.Controls.Add(this.cbIncludeWebParts);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CopyOptionsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Copy Options";
			this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.SharePointPreferences_HelpButtonClicked);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.SharePointPreferences_HelpRequested);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupVersionHandling.ResumeLayout(false);
			this.groupVersionHandling.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
