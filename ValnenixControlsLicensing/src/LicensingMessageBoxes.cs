/*
 * Builds small licensing dialogs with an icon, a bold heading and a message above a row of buttons
 * that each subclass supplies. The base constructor lays the buttons out right to left from the
 * bottom-right corner. It makes the first button the Accept button and the last the Cancel button,
 * so Enter and Escape map to the two ends of the row. Each button carries its own DialogResult,
 * which closes the dialog when it is clicked.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Valnenix.Controls.Licensing
{
    /// <summary>
    /// Licensing message with a heading. QuotaMessageBox asks Yes or No; LicensingMessageBox
    /// offers OK (stop) or Retry.
    /// </summary>
    public abstract class LicensingMessageBoxBase : Form
    {
        /// <summary>
        /// Needs at least one button: an empty array makes the AcceptButton line throw.
        /// </summary>
        protected LicensingMessageBoxBase(string caption, string heading, string message, MessageBoxIcon icon, params Button[] buttons)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 170);

            var iconBox = new PictureBox { Location = new Point(12, 12), Size = new Size(32, 32), Image = IconFor(icon) };
            var headingLabel = new Label { Text = heading, Location = new Point(56, 12), Size = new Size(352, 20), Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
            var messageLabel = new Label { Text = message, Location = new Point(56, 38), Size = new Size(352, 90) };
            Controls.AddRange(new Control[] { iconBox, headingLabel, messageLabel });

            // Starting 12 pixels in from the right, each 75-wide button is placed left of the one
            // after it with a 6-pixel gap; for two buttons x goes 408, 333 (second button), 327,
            // 252 (first button).
            int x = ClientSize.Width - 12;
            for (int i = buttons.Length - 1; i >= 0; i--)
            {
                buttons[i].Size = new Size(75, 23);
                x -= buttons[i].Width;
                buttons[i].Location = new Point(x, 136);
                x -= 6;
                Controls.Add(buttons[i]);
            }
            // With two buttons Enter picks the first and Escape the second; with one, both pick
            // it.
            AcceptButton = buttons[0];
            CancelButton = buttons[buttons.Length - 1];
        }

        /// <summary>
        /// Error, Warning and Question get their system icons, and their aliases share those
        /// values; None shows no image, and any other value gets the information icon.
        /// </summary>
        private static Image IconFor(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error: return SystemIcons.Error.ToBitmap();
                case MessageBoxIcon.Warning: return SystemIcons.Warning.ToBitmap();
                case MessageBoxIcon.Question: return SystemIcons.Question.ToBitmap();
                case MessageBoxIcon.None: return null;
                default: return SystemIcons.Information.ToBitmap();
            }
        }
    }

    /// <summary>
    /// Enter answers Yes and Escape answers No.
    /// </summary>
    public class QuotaMessageBox : LicensingMessageBoxBase
    {
        public QuotaMessageBox(string caption, string heading, string message, MessageBoxIcon icon)
            : base(caption, heading, message, icon,
                new Button { Text = "&Yes", DialogResult = DialogResult.Yes },
                new Button { Text = "&No", DialogResult = DialogResult.No })
        {
        }
    }

    /// <summary>
    /// Retry comes first, so Enter retries; OK is the Cancel button, so Escape returns OK.
    /// </summary>
    public class LicensingMessageBox : LicensingMessageBoxBase
    {
        public LicensingMessageBox(string caption, string heading, string message, MessageBoxIcon icon)
            : base(caption, heading, message, icon,
                new Button { Text = "&Retry", DialogResult = DialogResult.Retry },
                new Button { Text = "OK", DialogResult = DialogResult.OK })
        {
        }
    }
}
