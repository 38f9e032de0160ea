/*
 * Builds a fixed-size dialog with no maximize or minimize box. Its read-only text box lists each
 * rejected command-line argument and then the accepted syntax, all taken from resource strings
 * expanded by StringExpander; the OK button closes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.PowerControls.Sql.Properties;

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    /// Shown when the command line holds arguments that can't be used: lists them, then the
    /// syntax the program accepts.
    /// </summary>
    public class CommandLineSyntaxForm : Form
    {
        private readonly TextBox syntaxTextBox;
        private readonly Button okButton;

        /// <summary>
        /// invalidArguments is enumerated once while the text box is built; the form keeps no
        /// reference to it.
        /// </summary>
        public CommandLineSyntaxForm(List<SqlCmdArgumentExceptionInfo> invalidArguments)
        {
            Text = StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_INVALID_ARGUMENT_CAPTION);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(560, 320);

            syntaxTextBox = new TextBox
            {
                Name = "syntaxTextBox",
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Location = new Point(12, 12),
                Size = new Size(536, 262),
                Text = BuildText(invalidArguments)
            };
            okButton = new Button
            {
                Name = "okButton",
                Text = "OK",
                DialogResult = DialogResult.OK,
                Location = new Point(468, 284),
                Size = new Size(80, 25)
            };
            Controls.Add(syntaxTextBox);
            Controls.Add(okButton);
            // Enter presses OK, and the button's DialogResult closes a modal showing with OK.
            AcceptButton = okButton;
        }

        private static string BuildText(IEnumerable<SqlCmdArgumentExceptionInfo> invalidArguments)
        {
            var text = new StringBuilder();
            text.AppendLine(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_INVALID_ARGUMENT_TEXT));
            // Each entry is indented two spaces and numbered by its ArgumentIndex, not by its
            // place in the list. Index 2 with name -S and value srv shows as "  2: -S srv"; with
            // no value it shows as "  2: -S".
            foreach (var argument in invalidArguments)
            {
                // An option-less parameter has no name; only its text is shown then.
                var shown = string.IsNullOrEmpty(argument.ArgumentName)
                    ? argument.ArgumentValue
                    : string.IsNullOrEmpty(argument.ArgumentValue) ? argument.ArgumentName : argument.ArgumentName + " " + argument.ArgumentValue;
                text.AppendLine(string.Format("  {0}: {1}", argument.ArgumentIndex, shown));
            }
            // A blank line separates the rejected arguments from the syntax block, whose lines
            // follow in a fixed order.
            text.AppendLine();
            text.AppendLine(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_SYNTAX_HEADING));
            text.AppendLine(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_LINE0));
            text.AppendLine(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_SOURCE_FILE));
            text.AppendLine(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_SOURCE_FOLDER));
            text.AppendLine(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_TEMP_PATH));
            text.AppendLine(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_AUTO_OPEN_SOURCE));
            text.AppendLine(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_LINE1));
            text.AppendLine(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_ARGUMENT_EXAMPLE_TEXT));
            // Tabs in the expanded resource text become four spaces, so the syntax lines are
            // indented the same way whatever the text box's tab stops are.
            return text.ToString().Replace("\t", "    ");
        }
    }
}
