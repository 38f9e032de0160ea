using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using Unity;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.PowerControls.IocTools;
using DependencyInjection = Valnenix.PowerControls.IocTools.DependencyInjection;

namespace Valnenix.PowerControls.Sql
{
	public class ValnenixMessageBox : Form
	{
		private bool dismissOnLicenseInfoOk = true;
		private bool licenseFileHasChanged;

		public ValnenixMessageBox(string caption, string header, string message, bool showBuyNowButton, bool showLicenseInfoButton, MessageBoxIcon icon)
		{
			InitializeComponent();

			Text = caption;
			headerText.Text = header;
			messageText.Text = message;

			buyNowButton.Visible = showBuyNowButton;
			licenseInfoButton.Visible = showLicenseInfoButton;

			switch (icon)
			{
				case MessageBoxIcon.Hand: iconBox.Image = SystemIcons.Error.ToBitmap(); break;  // Same as Message.Error and Message.Stop
				case MessageBoxIcon.Exclamation: iconBox.Image = SystemIcons.Exclamation.ToBitmap(); break; // Same as Message.Warning
				case MessageBoxIcon.Asterisk: iconBox.Image = SystemIcons.Information.ToBitmap(); break;    // Same as Message.Information
				case MessageBoxIcon.None: iconBox.Visible = false; break;
				case MessageBoxIcon.Question: iconBox.Image = SystemIcons.Question.ToBitmap(); break;
				default: throw new ArgumentException();
			}
		}

		internal bool LicenseFileHasChanged
		{
			get { return licenseFileHasChanged; }
		}

		public bool DismissOnLicenseInfoOk
		{
			get { return dismissOnLicenseInfoOk; }
			set { dismissOnLicenseInfoOk = value; }
		}

		private void licenseInfoButton_Click(object sender, EventArgs e)
		{
			DialogResult licenseDialogResult = DependencyInjection.Container.Instance.Resolve<ILicensingService>().ShowLicenseInfoDialog(this, out licenseFileHasChanged);

			if (dismissOnLicenseInfoOk)
			{
				if (licenseDialogResult == DialogResult.OK) DialogResult = DialogResult.Retry;
				else DialogResult = DialogResult.Cancel;
			}
		}

		private void buyNowButton_Click(object sender, EventArgs e)
		{
			LaunchBuyOnline(this);
		}

		private void LaunchBuyOnline(IWin32Window parent)
		{
			try
			{
				Process.Start(string.Format("{0}{1}{2}", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Path.DirectorySeparatorChar, "BuyOnline.url"));
			}
			catch (Exception)
			{
				MessageBox.Show(parent, StringExpander.ExpandTokenisedString(Properties.Resources.STR_ERROR_BUYONLINEWEBSITE), 
					StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_GENERICERROR), 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Error);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) components.Dispose();			
			base.Dispose(disposing);
		}

		#region InitializeComponent & Local Data

		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button buyNowButton;
		private System.Windows.Forms.Button licenseInfoButton;
		private System.Windows.Forms.PictureBox iconBox;
		private System.Windows.Forms.Label headerText;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox messageText;
		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof (ValnenixMessageBox));
			okButton = new Button();
			buyNowButton = new Button();
			licenseInfoButton = new Button();
			iconBox = new PictureBox();
			headerText = new Label();
			groupBox1 = new GroupBox();
			messageText = new TextBox();
			((ISupportInitialize) (iconBox)).BeginInit();
			groupBox1.SuspendLayout();
			SuspendLayout();
			resources.ApplyResources(okButton, "okButton");
			okButton.DialogResult = DialogResult.OK;
			okButton.Name = "okButton";
			okButton.UseVisualStyleBackColor = true;
			resources.ApplyResources(buyNowButton, "buyNowButton");
			buyNowButton.Name = "buyNowButton";
			buyNowButton.UseVisualStyleBackColor = true;
			buyNowButton.Click += buyNowButton_Click;
			resources.ApplyResources(licenseInfoButton, "licenseInfoButton");
			licenseInfoButton.Name = "licenseInfoButton";
			licenseInfoButton.UseVisualStyleBackColor = true;
			licenseInfoButton.Click += licenseInfoButton_Click;
			resources.ApplyResources(iconBox, "iconBox");
			iconBox.Name = "iconBox";
			iconBox.TabStop = false;
			resources.ApplyResources(headerText, "headerText");
			headerText.Name = "headerText";
			resources.ApplyResources(groupBox1, "groupBox1");
			groupBox1.Controls.Add(messageText);
			groupBox1.Name = "groupBox1";
			groupBox1.TabStop = false;
			messageText.BackColor = SystemColors.Window;
			resources.ApplyResources(messageText, "messageText");
			messageText.Name = "messageText";
			messageText.ReadOnly = true;
			AcceptButton = okButton;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(groupBox1);
			Controls.Add(headerText);
			Controls.Add(iconBox);
			Controls.Add(licenseInfoButton);
			Controls.Add(buyNowButton);
			Controls.Add(okButton);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ValnenixMessageBox";
			ShowIcon = false;
			((ISupportInitialize) (iconBox)).EndInit();
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			ResumeLayout(false);
		}

		#endregion
	}
}
