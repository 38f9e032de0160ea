/*
 * Builds the library's message windows on one form class, MessageForm. It lays out an optional
 * system icon, the wrapped message text, optional extra rows and a right-aligned row of buttons.
 * LinkMessageBox, DoNotShowAgainMessageBox and MessageBoxIndirect each create a MessageForm, add
 * their extra control through AddRow before the buttons, add the buttons, show the form modally
 * and dispose it when the call returns. Results come back as DialogResult values; anything extra,
 * such as the check box state or a help press, is read from or raised by the wrapper object.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Valnenix.Controls
{
    /// <summary>
    /// Common layout of the library's message windows: icon, text, an optional extra row and
    /// buttons.
    /// </summary>
    internal class MessageForm : Form
    {
        private readonly FlowLayoutPanel myButtons;
        private readonly Label myText;
        /// <summary>
        /// Y position of the row under the text: 12 pixels below the label, but never less than 50,
        /// so the row also clears the icon at the top left.
        /// </summary>
        private readonly int myTop;

        internal MessageForm(string text, string caption, MessageBoxIcon icon)
        {
            Text = caption ?? string.Empty;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            int left = 12;
            Icon systemIcon = GetIcon(icon);
            // With no icon the text starts at x 12; with one it moves to x 56 to leave room for
            // the picture.
            if (systemIcon != null)
            {
                PictureBox picture = new PictureBox { Image = systemIcon.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize, Location = new Point(12, 12) };
                Controls.Add(picture);
                left = 56;
            }
            // A MaximumSize of 420 wide and 0 high makes the auto-sized label wrap at 420 pixels
            // and grow downward as needed.
            myText = new Label { Text = text ?? string.Empty, AutoSize = true, MaximumSize = new Size(420, 0), Location = new Point(left, 14) };
            Controls.Add(myText);
            myTop = Math.Max(50, myText.Bottom + 12);
            // Buttons flow right to left, so the first one added sits at the right edge; the
            // minimum width of at least 300 keeps the row as wide as the icon and text together.
            myButtons = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.RightToLeft,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Location = new Point(12, myTop),
                MinimumSize = new Size(Math.Max(300, left + myText.Width), 0)
            };
            Controls.Add(myButtons);
        }

        /// <summary>
        /// Puts a control on its own row between the text and the buttons.
        /// </summary>
        internal void AddRow(Control control)
        {
            // The row lines up with the text at myTop, and the button panel is pushed 8 pixels
            // below the row's bottom.
            control.Location = new Point(myText.Left, myTop);
            Controls.Add(control);
            myButtons.Top = control.Bottom + 8;
        }

        internal Button AddButton(string text, DialogResult result)
        {
            Button button = new Button { Text = text, DialogResult = result };
            myButtons.Controls.Add(button);
            // A Cancel or No button becomes the form's CancelButton so Esc answers with it; a
            // later such button replaces an earlier one.
            if (result == DialogResult.Cancel || result == DialogResult.No)
            {
                CancelButton = button;
            }
            return button;
        }

        /// <summary>
        /// Adds the buttons of a MessageBoxButtons choice, in reading order.
        /// </summary>
        internal Button[] AddButtons(MessageBoxButtons buttons)
        {
            DialogResult[] results;
            string[] texts;
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    results = new[] { DialogResult.OK, DialogResult.Cancel };
                    texts = new[] { "OK", "Cancel" };
                    break;
                case MessageBoxButtons.YesNo:
                    results = new[] { DialogResult.Yes, DialogResult.No };
                    texts = new[] { "&Yes", "&No" };
                    break;
                case MessageBoxButtons.YesNoCancel:
                    results = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                    texts = new[] { "&Yes", "&No", "Cancel" };
                    break;
                case MessageBoxButtons.RetryCancel:
                    results = new[] { DialogResult.Retry, DialogResult.Cancel };
                    texts = new[] { "&Retry", "Cancel" };
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    results = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                    texts = new[] { "&Abort", "&Retry", "&Ignore" };
                    break;
                default:
                    results = new[] { DialogResult.OK };
                    texts = new[] { "OK" };
                    break;
            }
            Button[] created = new Button[results.Length];
            // Added from last to first so the right-to-left panel shows them in reading order and
            // created[i] stays paired with results[i]; the Cancel or No nearest the front is added
            // last and keeps CancelButton, so for YesNoCancel Esc answers No.
            for (int i = results.Length - 1; i >= 0; i--)
            {
                created[i] = AddButton(texts[i], results[i]);
            }
            // A lone OK button also answers Esc, so the box can always be dismissed from the
            // keyboard.
            if (results.Length == 1)
            {
                CancelButton = created[0];
            }
            AcceptButton = created[0];
            return created;
        }

        internal void SetDefault(Button[] buttons, MessageBoxDefaultButton defaultButton)
        {
            // Button2 maps to 1, Button3 to 2, anything else to 0; an index past the buttons
            // present, such as Button3 on OK/Cancel, is ignored and the first button stays the
            // default.
            int index = defaultButton == MessageBoxDefaultButton.Button2 ? 1 : defaultButton == MessageBoxDefaultButton.Button3 ? 2 : 0;
            if (index < buttons.Length)
            {
                AcceptButton = buttons[index];
                // Focus moves to the default button too, not only the Enter key.
                ActiveControl = buttons[index];
            }
        }

        private static Icon GetIcon(MessageBoxIcon icon)
        {
            // Error and Stop share Hand's value, Warning shares Exclamation's and Information
            // shares Asterisk's, so these cases cover them; None and other values show no icon.
            switch (icon)
            {
                case MessageBoxIcon.Hand:
                    return SystemIcons.Error;
                case MessageBoxIcon.Question:
                    return SystemIcons.Question;
                case MessageBoxIcon.Exclamation:
                    return SystemIcons.Warning;
                case MessageBoxIcon.Asterisk:
                    return SystemIcons.Information;
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// A message box with a link under the text (for example to the feedback page).
    /// </summary>
    public static class LinkMessageBox
    {
        public static DialogResult Show(string text, string caption, string linkText, Uri link, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (MessageForm form = new MessageForm(text, caption, icon))
            {
                // The link row is added before the buttons so AddRow can push the button panel
                // below it.
                if (link != null)
                {
                    // A null or empty linkText shows the address itself.
                    LinkLabel label = new LinkLabel { Text = string.IsNullOrEmpty(linkText) ? link.ToString() : linkText, AutoSize = true };
                    label.LinkClicked += (s, e) => OpenLink(link);
                    form.AddRow(label);
                }
                form.AddButtons(buttons);
                return form.ShowDialog();
            }
        }

        internal static void OpenLink(Uri link)
        {
            try
            {
                // Any exception from starting the address is swallowed, so the box stays open.
                Process.Start(link.ToString());
            }
            catch (Exception)
            {
                // No browser here: the link stays on the screen to be copied.
            }
        }
    }

    /// <summary>
    /// An OK/Cancel question with a "Do not show this again" box; CheckedState tells whether
    /// the box was ticked.
    /// </summary>
    public class DoNotShowAgainMessageBox
    {
        /// <summary>
        /// Read after Show returns; it holds the box's state whichever button closed the window,
        /// Cancel included, until the next Show.
        /// </summary>
        public bool CheckedState { get; private set; }

        public DialogResult Show(IWin32Window owner, string message, string caption, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            using (MessageForm form = new MessageForm(message, caption, icon))
            {
                CheckBox checkBox = new CheckBox { Text = "Do not show this message again", AutoSize = true };
                form.AddRow(checkBox);
                Button[] buttons = form.AddButtons(MessageBoxButtons.OKCancel);
                // With Button2 the Cancel button gets Enter and the focus.
                form.SetDefault(buttons, defaultButton);
                DialogResult result = form.ShowDialog(owner);
                // Read before the using block disposes the form and its check box.
                CheckedState = checkBox.Checked;
                return result;
            }
        }
    }

    /// <summary>
    /// A message box that can show a Help button; pressing it calls Callback.
    /// </summary>
    public class MessageBoxIndirect
    {
        public delegate void MsgBoxCallback();

        private readonly IWin32Window myOwner;
        private readonly string myText;
        private readonly string myCaption;
        private readonly MessageBoxButtons myButtons;
        private readonly MessageBoxIcon myIcon;

        public MessageBoxIndirect(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            myOwner = owner;
            myText = text;
            myCaption = caption;
            myButtons = buttons;
            myIcon = icon;
        }

        public bool ShowHelp { get; set; }

        public MsgBoxCallback Callback { get; set; }

        public DialogResult Show()
        {
            using (MessageForm form = new MessageForm(myText, myCaption, myIcon))
            {
                form.AddButtons(myButtons);
                if (ShowHelp)
                {
                    // DialogResult.None keeps Help from closing the modal form; added after the
                    // other buttons, it ends up leftmost in the right-to-left panel.
                    Button help = form.AddButton("Help", DialogResult.None);
                    help.Click += (s, e) => RaiseHelp();
                    // F1 raises HelpRequested; marking it handled stops it going further, so the
                    // button and F1 run the same callback.
                    form.HelpRequested += (s, e) =>
                    {
                        RaiseHelp();
                        e.Handled = true;
                    };
                }
                return form.ShowDialog(myOwner);
            }
        }

        private void RaiseHelp()
        {
            // Copied to a local so the null check and the call use the same delegate.
            MsgBoxCallback callback = Callback;
            if (callback != null)
            {
                callback();
            }
        }
    }
}
