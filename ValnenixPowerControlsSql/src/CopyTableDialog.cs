/*
 * Opens with a message naming the existing table and a suggested free name. On OK it checks the
 * typed name against the target, and only then closes with OK and exposes the chosen name, kept in
 * the source table's schema. A name that is empty, invalid or already taken keeps the dialog open
 * and shows the message again in red under the box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Data.Sql;
using Valnenix.PowerControls.Sql.Properties;
using Valnenix.PowerControls.Types.SQL;

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    /// Shown when the table being pasted already exists on the target: asks for another name,
    /// and accepts only a name that doesn't exist there yet.
    /// </summary>
    public class CopyTableDialog : Form
    {
        private readonly TableName sourceTableName;
        private readonly IDbTableCreator tableCreator;
        private readonly TextBox nameTextBox;
        private readonly Label errorLabel;
        private readonly Button okButton;

        public CopyTableDialog(TableName sourceTableName, IDbTableCreator tableCreator)
        {
            // Both fields are set before the controls are built, because SuggestName, called while
            // the text box is built, reads them.
            this.sourceTableName = sourceTableName;
            this.tableCreator = tableCreator;

            Text = StringExpander.ExpandTokenisedString(Resources.STR_CANNOT_COPY);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 150);

            var message = new Label
            {
                Text = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_TABLE_EXISTS_MESSAGE_FMT), sourceTableName),
                Location = new Point(12, 12),
                Size = new Size(396, 34)
            };
            nameTextBox = new TextBox { Name = "nameTextBox", Location = new Point(12, 52), Size = new Size(396, 20), Text = SuggestName() };
            errorLabel = new Label { Name = "errorLabel", Location = new Point(12, 78), Size = new Size(396, 30), ForeColor = Color.DarkRed };
            // The OK button has no DialogResult of its own, so the dialog stays open until
            // OkButtonClick sets one after the name passes.
            okButton = new Button { Name = "okButton", Text = "OK", Location = new Point(242, 114), Size = new Size(80, 25) };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(328, 114), Size = new Size(80, 25) };

            okButton.Click += OkButtonClick;
            Controls.AddRange(new Control[] { message, nameTextBox, errorLabel, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>The name the table gets on the target.</summary>
        public TableName TargetTableName { get; private set; }

        /// <summary>
        /// Tries Name_1, Name_2 and so on in the source schema and returns the first name the
        /// target lacks: with Orders_1 taken, "Orders" gives "Orders_2". The loop has no upper
        /// bound and asks the target once per candidate.
        /// </summary>
        private string SuggestName()
        {
            for (int i = 1; ; i++)
            {
                var candidate = new TableName(sourceTableName.Schema, sourceTableName.Name + "_" + i);
                if (!tableCreator.TableExists(candidate))
                    return candidate.Name;
            }
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            var name = nameTextBox.Text.Trim();
            var candidate = new TableName(sourceTableName.Schema, name);
            // The name is rejected when it is empty after trimming, when SqlServerNameValidator
            // refuses it, or when a table or view of that name already exists.
            if (name.Length == 0 || !SqlServerNameValidator.ValidateDatabaseName(name) || tableCreator.TableExists(candidate))
            {
                errorLabel.Text = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_TABLE_EXISTS_MESSAGE_FMT), candidate);
                return;
            }
            // TargetTableName is set before DialogResult, so a caller that reads it after
            // ShowDialog returns OK sees the accepted name.
            TargetTableName = candidate;
            DialogResult = DialogResult.OK;
        }
    }
}
