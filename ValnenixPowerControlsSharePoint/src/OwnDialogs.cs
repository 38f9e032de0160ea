/*
 * Builds small Windows Forms dialogs in code on one shared base: SimpleDialogBase docks a button
 * row at the bottom, adds full-width labels and opens its help topic when help is requested, and
 * each subclass adds its inputs and buttons in its constructor. Every button closes its dialog
 * through its DialogResult, and its click handler runs before ShowDialog returns, so the answer is
 * already stored in Result, SiteName or keyFilePath and keyPassword when the caller reads it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.Types;

namespace Valnenix.PowerControls.SharePoint
{
    /// <summary>A small dialog laid out in code: a message, an input area and a row of buttons.</summary>
    public class SimpleDialogBase : Form
    {
        protected readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
        protected readonly IHelpProvider helpProvider;
        private readonly int helpTopic;

        protected SimpleDialogBase(string caption, IHelpProvider helpProvider, int helpTopic)
        {
            this.helpProvider = helpProvider;
            this.helpTopic = helpTopic;
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            // AddLabel sizes labels from ClientSize when it is called, so a subclass that changes
            // the size must do it before adding labels; at 420 wide a label is 396 wide, leaving
            // 12 on each side.
            ClientSize = new Size(420, 160);
            buttonPanel.Dock = DockStyle.Bottom;
            // With right-to-left flow the first button added sits rightmost, so subclasses add
            // Cancel first and the default answer last.
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonPanel.Height = 36;
            buttonPanel.Padding = new Padding(6);
            Controls.Add(buttonPanel);
            if (helpProvider != null)
            {
                // Handled is set so the request does not travel on to the parent window; with no
                // provider, no handler is attached.
                HelpRequested += (s, e) => { helpProvider.ShowHelpTopic(this.helpTopic); e.Handled = true; };
            }
        }

        protected Button AddButton(string text, DialogResult result, EventHandler click = null)
        {
            Button button = new Button { Text = text, DialogResult = result, Width = 90 };
            if (click != null)
            {
                button.Click += click;
            }
            buttonPanel.Controls.Add(button);
            return button;
        }

        protected Label AddLabel(string text, int top, int height)
        {
            Label label = new Label { Text = text, Left = 12, Top = top, Width = ClientSize.Width - 24, Height = height };
            Controls.Add(label);
            return label;
        }
    }

    /// <summary>Asks for the name of the site that a site collection becomes when it is pasted into a site.</summary>
    public class SharePointEnterSiteNameForm : SimpleDialogBase
    {
        private readonly TextBox siteNameTextBox = new TextBox();
        private readonly Button okButton;

        public SharePointEnterSiteNameForm(IHelpProvider helpProvider)
            : base(StringExpander.ExpandTokenisedString(Resources.STR_PRODUCT_NAME_NO_VER), helpProvider, 1000)
        {
            AddLabel("Name of the new site:", 16, 20);
            siteNameTextBox.SetBounds(12, 40, ClientSize.Width - 24, 21);
            Controls.Add(siteNameTextBox);
            AddButton("Cancel", DialogResult.Cancel);
            okButton = AddButton("OK", DialogResult.OK);
            // The box starts empty, so OK starts disabled; the TextChanged handler turns it on
            // once the text is valid, and setting SiteName goes through the same handler.
            okButton.Enabled = false;
            AcceptButton = okButton;
            siteNameTextBox.TextChanged += (s, e) => okButton.Enabled = IsValidSiteName(siteNameTextBox.Text);
        }

        /// <summary>The name the user entered.</summary>
        public string SiteName
        {
            get { return siteNameTextBox.Text.Trim(); }
            set { siteNameTextBox.Text = value; }
        }

        /// <summary>A site name is the last part of a URL: not empty, without characters a URL part can't hold.</summary>
        public static bool IsValidSiteName(string name)
        {
            string trimmed = (name ?? string.Empty).Trim();
            // The check runs on the trimmed text: "  team.site " passes as "team.site", while
            // "docs." fails on its trailing dot, "a/b" fails on the slash, and null becomes empty
            // and fails.
            return trimmed.Length > 0 && trimmed.IndexOfAny("~\"#%&*:<>?/\\{|}".ToCharArray()) < 0 && !trimmed.StartsWith(".") && !trimmed.EndsWith(".");
        }
    }

    /// <summary>Asks what to do with an object that needs a site feature the target does not have.</summary>
    public class FeatureNotFoundDialog : SimpleDialogBase
    {
        public FeatureNotFoundDialog(string featureId, string scopeUrl, string leafName, IHelpProvider helpProvider)
            : base(StringExpander.ExpandTokenisedString(Resources.STR_FEATURE_NOT_FOUND_CAPTION), helpProvider, 1000)
        {
            // Closing the window without pressing a button leaves this starting value.
            Result = FeatureNotFoundConfirmation.Cancel;
            AddLabel(string.Format(StringExpander.ExpandTokenisedString(Resources.STR_FEATURE_NOT_FOUND_MESSAGE), featureId, scopeUrl, leafName), 12, 80);
            AddButton("Cancel", DialogResult.Cancel, (s, e) => Result = FeatureNotFoundConfirmation.Cancel);
            // The four answers other than Cancel share DialogResult.OK, so only Result tells them
            // apart; left to right the row reads Yes, Yes to All, No, No to All, Cancel.
            AddButton("No to All", DialogResult.OK, (s, e) => Result = FeatureNotFoundConfirmation.NoToAll);
            AddButton("No", DialogResult.OK, (s, e) => Result = FeatureNotFoundConfirmation.No);
            AddButton("Yes to All", DialogResult.OK, (s, e) => Result = FeatureNotFoundConfirmation.YesToAll);
            AcceptButton = AddButton("Yes", DialogResult.OK, (s, e) => Result = FeatureNotFoundConfirmation.Yes);
        }

        public FeatureNotFoundConfirmation Result { get; private set; }
    }

    /// <summary>Asks for the key file and password of an encrypted backup.</summary>
    public class SPPrivateKeyForm : SimpleDialogBase
    {
        private readonly TextBox keyFileTextBox = new TextBox();
        private readonly TextBox passwordTextBox = new TextBox { UseSystemPasswordChar = true };

        // Read by the source page after OK.
        public string keyFilePath;
        public string keyPassword;

        public SPPrivateKeyForm()
            : base("Backup key", null, 0)
        {
            ClientSize = new Size(420, 150);
            AddLabel("Key file:", 12, 18);
            // The box is 300 wide so that the Browse button fits at 318.
            keyFileTextBox.SetBounds(12, 32, 300, 21);
            Controls.Add(keyFileTextBox);
            Button browse = new Button { Text = "Browse...", Left = 318, Top = 31, Width = 90 };
            browse.Click += (s, e) =>
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    // If the file dialog is cancelled, the text box keeps its old text.
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        keyFileTextBox.Text = dialog.FileName;
                    }
                }
            };
            Controls.Add(browse);
            AddLabel("Password:", 60, 18);
            passwordTextBox.SetBounds(12, 80, 300, 21);
            Controls.Add(passwordTextBox);
            AddButton("Cancel", DialogResult.Cancel);
            // The fields are written only here, so after Cancel they keep their earlier values,
            // null at first.
            AcceptButton = AddButton("OK", DialogResult.OK, (s, e) =>
            {
                // Only the path is trimmed; the password is kept exactly as typed.
                keyFilePath = keyFileTextBox.Text.Trim();
                keyPassword = passwordTextBox.Text;
            });
        }

        /// <summary>Fills the form with the key used before.</summary>
        public void SetKeyData(string filePath, string password)
        {
            // Only the text boxes are filled; the public fields change only when OK is clicked.
            keyFileTextBox.Text = filePath;
            passwordTextBox.Text = password;
        }
    }
}

namespace Valnenix.PowerControls.SharePoint.PropertiesDialogs
{
    /// <summary>Shows a store's properties and the counts of its contents.</summary>
    public class DataStoreProperties : SimpleDialogBase
    {
        /// <summary>
        /// Rows appear in this order, and a name whose value is null gets no row.
        /// </summary>
        private static readonly string[] PropertyNames = { "Database", "DatabaseGuid", "DatabaseVersion", "SharePointVersion", "TotalDatabaseFileSize", "TotalFileStreamContentFileSize" };

        public DataStoreProperties(IPowerControlsDataStoreProperties properties, PowerControlsObjectCounts counts, IHelpProvider helpProvider)
            : base(StringExpander.ExpandTokenisedString(Resources.STR_PRODUCT_NAME_NO_VER), helpProvider, 1000)
        {
            ClientSize = new Size(440, 320);
            ListView list = new ListView { View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable, Dock = DockStyle.Fill };
            list.Columns.Add(StringExpander.ExpandTokenisedString(Resources.STR_REPORT_PROPERTY_NAME), 200);
            list.Columns.Add(string.Empty, 220);
            foreach (string name in PropertyNames)
            {
                // If there are no properties, the list shows no property rows, only the counts.
                object value = properties == null ? null : properties.GetValue(name);
                if (value != null)
                {
                    list.Items.Add(new ListViewItem(new[] { name, Convert.ToString(value) }));
                }
            }
            // The five count rows always come after the property rows, in this fixed order.
            if (counts != null)
            {
                list.Items.Add(new ListViewItem(new[] { "Sites", counts.NumberOfSites.ToString() }));
                list.Items.Add(new ListViewItem(new[] { "Lists", counts.NumberOfLists.ToString() }));
                list.Items.Add(new ListViewItem(new[] { "Hidden lists", counts.NumberOfHiddenLists.ToString() }));
                list.Items.Add(new ListViewItem(new[] { "Folders", counts.NumberOfFolders.ToString() }));
                list.Items.Add(new ListViewItem(new[] { "Items", counts.NumberOfItems.ToString() }));
            }
            Controls.Add(list);
            // Moving the list to the front makes it docked last, so Fill takes only the space
            // above the bottom button row instead of running under it.
            list.BringToFront();
            // OK is the only button, and Enter presses it.
            AcceptButton = AddButton("OK", DialogResult.OK);
        }
    }
}
