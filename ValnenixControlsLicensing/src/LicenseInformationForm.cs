/*
 * Implements the license information view as a fixed-size dialog built entirely in code, with each
 * control at fixed coordinates. The constructor wires the user's actions to the model: edits,
 * Browse, Buy Now and OK call into it. The model receives the view itself only when the form
 * loads, through Initialise. The model's answer to ViewClosing decides whether OK closes the
 * dialog, and FormClosed reports every close to the model. After an accepted OK, LicenseString
 * returns the chosen text.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Valnenix.General;

namespace Valnenix.Controls.Licensing
{
    /// <summary>
    /// The license information window: product and license details as the model reports them, the
    /// license key or file (with its history), the OEM page and Buy Now. OK is accepted only when
    /// the model lets the view close; LicenseString then holds the license chosen.
    /// </summary>
    public class LicenseInformationForm : Form, ILicenseInformationView
    {
        /// <summary>
        /// Fixed at construction and used by every handler; a null model fails in the constructor,
        /// where UseLicenseKeyCode is read.
        /// </summary>
        private readonly ILicenseInformationModel model;
        private readonly AcceleratorOrganiser acceleratorOrganiser = new AcceleratorOrganiser();
        private readonly Label productNameLabel = new Label { AutoSize = true, Location = new Point(12, 12), Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        private readonly Label editionLabel = new Label { AutoSize = true, Location = new Point(12, 48) };
        private readonly Label clsActiveLabel = new Label { AutoSize = true, Location = new Point(12, 68) };
        private readonly GroupBox detailsGroup = new GroupBox { Location = new Point(12, 90), Size = new Size(456, 220), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
        /// <summary>
        /// TabStop is false, so tabbing skips the read-only details and goes to the editable
        /// controls.
        /// </summary>
        private readonly TextBox detailsTextBox = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Location = new Point(8, 18), Size = new Size(440, 194), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, TabStop = false };
        private readonly Label licenseLabel = new Label { AutoSize = true, Location = new Point(12, 322) };
        /// <summary>
        /// Its Text is what the model sees on each edit and on OK, and what LicenseString returns.
        /// </summary>
        private readonly HistoryComboBox licenseComboBox = new HistoryComboBox { Location = new Point(12, 340), Size = new Size(370, 21), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
        private readonly Button browseButton = new Button { Text = "&Browse...", Location = new Point(392, 339), Size = new Size(76, 23), Anchor = AnchorStyles.Top | AnchorStyles.Right };
        private readonly Panel oemPanel = new Panel { Location = new Point(12, 370), Size = new Size(456, 40), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
        private readonly Button buyNowButton = new Button { Text = "B&uy Now", Location = new Point(12, 420), Size = new Size(90, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
        private readonly Button okButton = new Button { Text = "OK", Location = new Point(312, 420), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
        /// <summary>
        /// Only Cancel carries a DialogResult, so it closes the dialog without asking the model; OK
        /// has none and closes only through OkButton_Click.
        /// </summary>
        private readonly Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(393, 420), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
        private bool useLicenseKeyCode;

        public LicenseInformationForm(ILicenseInformationModel model)
        {
            this.model = model;
            Text = "License Information";
            ClientSize = new Size(480, 455);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            // Enter goes through OkButton_Click, so it is subject to the same model check as a
            // click.
            AcceptButton = okButton;
            CancelButton = cancelButton;

            detailsGroup.Controls.Add(detailsTextBox);
            Controls.AddRange(new Control[] { productNameLabel, editionLabel, clsActiveLabel, detailsGroup, licenseLabel, licenseComboBox, browseButton, oemPanel, buyNowButton, okButton, cancelButton });

            // When the model also implements IHistoryComboBoxProvider it backs the history;
            // otherwise the property is set to null.
            licenseComboBox.HistoryProvider = model as IHistoryComboBoxProvider;
            // Also fires when SetLicenseString or BrowseButton_Click change the text, so the model
            // hears of those changes too.
            licenseComboBox.TextChanged += (sender, e) => model.LicenseFilePath_TextChanged(licenseComboBox.Text);
            browseButton.Click += BrowseButton_Click;
            buyNowButton.Click += (sender, e) => model.BuyNowClicked();
            okButton.Click += OkButton_Click;
            // Load runs before the form is first shown; the history loads first, so the model's
            // Set calls in Initialise come after it.
            Load += (sender, e) =>
            {
                licenseComboBox.LoadStrings();
                model.Initialise(this);
            };
            // Runs however the window closes (OK, Cancel or the close box), so ViewClosed is
            // called on every close.
            FormClosed += (sender, e) => model.ViewClosed();
            // Set before Load, so the label and the Browse button are right before the window
            // appears; true gives "License key:" and hides Browse.
            UseLicenseKeyCode = model.UseLicenseKeyCode;
        }

        /// <summary>
        /// The license key or license file path in the window.
        /// </summary>
        public string LicenseString
        {
            get { return licenseComboBox.Text; }
        }

        public IWin32Window WindowHandle
        {
            // The form itself is the owner window for any dialog the model opens.
            get { return this; }
        }

        public AcceleratorOrganiser AccleratorOrganisers
        {
            get { return acceleratorOrganiser; }
        }

        public bool ShowBuyNowButton
        {
            set { buyNowButton.Visible = value; }
        }

        public bool UseLicenseKeyCode
        {
            set
            {
                useLicenseKeyCode = value;
                // The ampersand makes k or f the label's access key.
                licenseLabel.Text = value ? "License &key:" : "License &file:";
                browseButton.Visible = !value;
            }
        }

        /// <summary>
        /// The window has no location choice of its own; the location is chosen when a license is
        /// requested.
        /// </summary>
        public bool ShowLocationDropDown
        {
            set { }
        }

        public void SetProductName(string productName)
        {
            productNameLabel.Text = productName;
        }

        public void SetEdition(string edition)
        {
            editionLabel.Text = edition;
        }

        public void SetClsActiveMessage(string message)
        {
            clsActiveLabel.Text = message;
        }

        public void SetLicenseDetailsTitle(string title)
        {
            detailsGroup.Text = title;
        }

        public void SetLicenseDetails(ReadOnlyCollection<string> details)
        {
            // Each string becomes one line, and an empty collection clears the box; a null
            // collection makes the List constructor throw.
            detailsTextBox.Lines = new System.Collections.Generic.List<string>(details).ToArray();
        }

        public void SetLicenseString(string licenseString)
        {
            licenseComboBox.Text = licenseString;
        }

        public void InsertOEMUI(UserControl oemUi)
        {
            // Clearing first means each call replaces the previous OEM control, and null simply
            // leaves the panel empty.
            oemPanel.Controls.Clear();
            if (oemUi != null)
            {
                // Filling the panel gives the OEM control the panel's 456 by 40 area.
                oemUi.Dock = DockStyle.Fill;
                oemPanel.Controls.Add(oemUi);
            }
        }

        public DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Passing the form as owner keeps the message box modal to this window.
            return MessageBox.Show(this, text, caption, buttons, icon);
        }

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            string title, filter, initialDirectory, fileName;
            // The model chooses the title, filter, folder and file name from whatever is currently
            // typed.
            model.GetBrowseDialogSettings(licenseComboBox.Text, out title, out filter, out initialDirectory, out fileName);
            using (var dialog = new OpenFileDialog { Title = title, Filter = filter, InitialDirectory = initialDirectory, FileName = fileName })
            {
                // BrowsedToFile is asked only after the user confirms a file; when it returns
                // false the combo box text stays as it was.
                if (dialog.ShowDialog(this) == DialogResult.OK && model.BrowsedToFile(dialog.FileName))
                {
                    licenseComboBox.Text = dialog.FileName;
                }
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // On false the form simply stays open with the text unchanged.
            if (model.ViewClosing(licenseComboBox.Text))
            {
                // History is updated only for an accepted license, never on Cancel.
                licenseComboBox.UpdateHistoryStrings(true);
                // Setting the result before closing makes ShowDialog return OK to the caller.
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
