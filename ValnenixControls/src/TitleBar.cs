using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Valnenix.Controls
{
    /// <summary>
    /// The caption strip over a pane: shows Prefix followed by Text, highlighted while the
    /// pane is selected.
    /// </summary>
    public class TitleBar : UserControl
    {
        private readonly Label myLabel;
        private string myPrefix = string.Empty;
        private string myText = string.Empty;

        public TitleBar()
        {
            myLabel = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                AutoEllipsis = true,
                Font = new Font(Font, FontStyle.Bold)
            };
            Controls.Add(myLabel);
            Height = 20;
            SetSelection(false);
        }

        public string Prefix
        {
            get { return myPrefix; }
            set
            {
                myPrefix = value ?? string.Empty;
                UpdateCaption();
            }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return myText; }
            set
            {
                myText = value ?? string.Empty;
                UpdateCaption();
            }
        }

        /// <summary>
        /// Shows the bar in the active caption colours when selected, else in the inactive ones.
        /// </summary>
        public void SetSelection(bool selected)
        {
            myLabel.BackColor = selected ? SystemColors.ActiveCaption : SystemColors.InactiveCaption;
            myLabel.ForeColor = selected ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText;
        }

        private void UpdateCaption()
        {
            myLabel.Text = myPrefix + myText;
        }
    }
}
