/*
 * A modal dialog that asks for a private key file and its password. OK is enabled only while the
 * key file box names an existing file. Clicking OK copies both texts into the public fields and
 * closes with DialogResult.OK; Cancel closes without touching them. SetKeyData fills the boxes
 * with an earlier attempt before the form is shown.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Valnenix.PowerControls.Sql.DataWizard
{
    /// <summary>
    /// Asks for the private key file and its password that an encrypted database or backup needs.
    /// </summary>
    public class SqlPrivateKeyForm : Form
    {
        /// <summary>
        /// Set only by OK; after a cancel they keep their earlier values, null on a new form.
        /// </summary>
        public string keyFilePath;
        public string keyPassword;

        private readonly TextBox keyFileTextBox;
        private readonly TextBox passwordTextBox;
        private readonly Button okButton;

        public SqlPrivateKeyForm()
        {
            Text = "Private Key";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(440, 150);

            var intro = new Label { Text = "The source is encrypted. Choose its private key file and enter the password.", Location = new Point(12, 10), Size = new Size(416, 30) };
            var keyLabel = new Label { Text = "&Key file:", Location = new Point(12, 48), Size = new Size(70, 20) };
            keyFileTextBox = new TextBox { Name = "keyFileTextBox", Location = new Point(84, 45), Size = new Size(256, 20) };
            var browseButton = new Button { Text = "&Browse...", Location = new Point(348, 43), Size = new Size(80, 25) };
            var passwordLabel = new Label { Text = "&Password:", Location = new Point(12, 80), Size = new Size(70, 20) };
            passwordTextBox = new TextBox { Name = "passwordTextBox", Location = new Point(84, 77), Size = new Size(256, 20), UseSystemPasswordChar = true };
            // OK has no DialogResult of its own; its click handler sets it after copying the
            // values, so the fields are filled before the form closes.
            okButton = new Button { Text = "OK", Location = new Point(262, 114), Size = new Size(80, 25) };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(348, 114), Size = new Size(80, 25) };

            browseButton.Click += BrowseButtonClick;
            okButton.Click += OkButtonClick;
            // Checked on every change, so a typed path counts as much as a browsed one.
            keyFileTextBox.TextChanged += (s, e) => okButton.Enabled = File.Exists(keyFileTextBox.Text);
            okButton.Enabled = false;

            Controls.AddRange(new Control[] { intro, keyLabel, keyFileTextBox, browseButton, passwordLabel, passwordTextBox, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>Puts the key tried before back into the fields.</summary>
        public void SetKeyData(string path, string password)
        {
            // Null becomes empty; setting the text raises TextChanged, which rechecks whether OK
            // is enabled.
            keyFileTextBox.Text = path ?? string.Empty;
            passwordTextBox.Text = password ?? string.Empty;
        }

        private void BrowseButtonClick(object sender, EventArgs e)
        {
            // The file dialog opens at the current text, and CheckFileExists makes it refuse names
            // of missing files.
            using (var dialog = new OpenFileDialog { CheckFileExists = true, FileName = keyFileTextBox.Text })
            {
                // The text changes only on OK, which also rechecks the OK button.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    keyFileTextBox.Text = dialog.FileName;
            }
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            keyFilePath = keyFileTextBox.Text;
            keyPassword = passwordTextBox.Text;
            // Setting DialogResult closes the modal form.
            DialogResult = DialogResult.OK;
        }
    }
}
