/*
 * Shows a long-running IAsyncOperation in a modal window and keeps it open until the operation
 * reports completion. ProgressDialog.ShowDialog hooks the operation's ProgressUpdated and
 * Completed events for as long as the window is shown. Progress refreshes the status line and bar,
 * and completion goes to FinishDialog, which closes the window with OK, or with Cancel when the
 * operation reports it was cancelled. A close by the user before completion is turned into a
 * cancel request instead. ProgressReportDialog follows the same event path but also appends report
 * lines to a text box and stays open at completion, so the report can be saved or printed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Valnenix.Controls
{
    /// <summary>
    /// Modal window that follows one operation: its caption, the status of its progress
    /// entries (with keys put through ProgressLabelMappings) and a bar, with Cancel. It closes
    /// by itself once the operation's completion has been raised, after the completion handlers
    /// posted before it have run.
    /// </summary>
    public class ProgressDialog : Form
    {
        /// <summary>
        /// Starts signalled because no window is shown yet; ShowDialog resets it, and both
        /// OnFormClosed and ShowDialog's finally block set it again, so waiters are released
        /// however the window ends.
        /// </summary>
        private readonly ManualResetEvent myClosedEvent = new ManualResetEvent(true);
        protected readonly Label StatusLabel;
        protected readonly ProgressBar ProgressBar;
        protected readonly Button CancelOperationButton;
        protected readonly Label TipLabel;
        private IAsyncOperation myOperation;
        /// <summary>
        /// Set when completion arrives while the window is not yet visible; OnShown then finishes
        /// the dialog at once.
        /// </summary>
        private bool myCloseWhenShown;

        public ProgressDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 130);

            StatusLabel = new Label { AutoEllipsis = true };
            StatusLabel.SetBounds(12, 12, 396, 34);
            ProgressBar = new ProgressBar { Minimum = 0, Maximum = 100 };
            ProgressBar.SetBounds(12, 50, 396, 20);
            TipLabel = new Label { AutoEllipsis = true, Visible = false };
            TipLabel.SetBounds(12, 76, 300, 40);
            CancelOperationButton = new Button { Text = "Cancel" };
            CancelOperationButton.SetBounds(333, 95, 75, 25);
            CancelOperationButton.Click += CancelOperationButton_Click;
            Controls.AddRange(new Control[] { StatusLabel, ProgressBar, TipLabel, CancelOperationButton });
            // Esc reaches CancelOperationButton_Click through this button, so it cancels rather
            // than closes while the operation runs.
            CancelButton = CancelOperationButton;
        }

        /// <summary>
        /// Set when the dialog has closed (and reset while it is shown).
        /// </summary>
        public WaitHandle ClosedEvent
        {
            get { return myClosedEvent; }
        }

        /// <summary>
        /// Shows a tip line under the bar while the operation runs.
        /// </summary>
        public bool ShowTipOfTheDay
        {
            get { return TipLabel.Visible; }
            set { TipLabel.Visible = value; }
        }

        public IAsyncOperation Operation
        {
            get { return myOperation; }
        }

        /// <summary>
        /// Shows the dialog until the operation completes (or is cancelled and completes).
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, IAsyncOperation operation)
        {
            myOperation = operation;
            Text = operation.Caption;
            CancelOperationButton.Enabled = operation.Cancellable;
            myClosedEvent.Reset();
            // Handlers are attached before the window is shown, and OnShown checks
            // CompletionRaised again, so a completion that comes before or during showing is not
            // lost.
            operation.ProgressUpdated += Operation_ProgressUpdated;
            operation.Completed += Operation_Completed;
            try
            {
                // Fills the status line before the window appears, from whatever progress the
                // operation already holds.
                UpdateStatus();
                return ShowDialog(owner);
            }
            finally
            {
                // Detached in finally, so events of an operation that outlives the window no
                // longer reach this form.
                operation.ProgressUpdated -= Operation_ProgressUpdated;
                operation.Completed -= Operation_Completed;
                myClosedEvent.Set();
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Completion that arrived while the window was hidden, or before the handlers were
            // attached, is finished here once the window is on screen.
            if (myCloseWhenShown || (myOperation != null && myOperation.CompletionRaised))
            {
                FinishDialog();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The user closing the window cancels the operation; the window goes once the
            // operation has completed.
            if (e.CloseReason == CloseReason.UserClosing && myOperation != null && !myOperation.CompletionRaised)
            {
                // For a non-cancellable operation the close is simply refused, and the window
                // stays until completion.
                e.Cancel = true;
                if (myOperation.Cancellable)
                {
                    myOperation.Cancel();
                    CancelOperationButton.Enabled = false;
                }
            }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Sets the event as soon as the window closes, before ShowDialog's finally block runs.
            myClosedEvent.Set();
        }

        /// <summary>
        /// Called on the UI thread once the operation has completed.
        /// </summary>
        protected virtual void FinishDialog()
        {
            // Cancel only when the operation implements ICancelable and reports Canceled; any
            // other operation ends with OK.
            DialogResult = myOperation != null && IsCanceled(myOperation) ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        protected virtual void OnProgress(ProgressUpdatedEventArgs e)
        {
            // Overrides add their own work per update; calling this base keeps the status line and
            // bar current.
            UpdateStatus();
        }

        protected static bool IsCanceled(IAsyncOperation operation)
        {
            ICancelable cancelable = operation as ICancelable;
            return cancelable != null && cancelable.Canceled;
        }

        /// <summary>
        /// Shows the newest visible progress entry's status (its label when the status is a key)
        /// and its percentage.
        /// </summary>
        private void UpdateStatus()
        {
            if (myOperation == null)
            {
                return;
            }
            ProgressItem current = null;
            // The last visible entry in ProgressInfo wins; hidden entries are skipped.
            foreach (ProgressItem item in myOperation.ProgressInfo)
            {
                if (item.Visible)
                {
                    current = item;
                }
            }
            // With no visible entry the caption is shown and the bar keeps its previous value.
            if (current == null)
            {
                StatusLabel.Text = myOperation.Caption;
                return;
            }
            // Status takes precedence over Key, and whichever is used goes through the operation's
            // GetLabel.
            StatusLabel.Text = myOperation.GetLabel(current.Status ?? current.Key);
            // Percent is clamped to the bar's 0 to 100 range, so 130 shows as 100 and -5 as 0; a
            // Value outside that range would throw.
            ProgressBar.Value = Math.Max(ProgressBar.Minimum, Math.Min(ProgressBar.Maximum, current.Percent));
        }

        private void Operation_ProgressUpdated(object sender, ProgressUpdatedEventArgs e)
        {
            // Events can still arrive after the form is disposed; they are dropped then.
            if (!IsDisposed)
            {
                OnProgress(e);
            }
        }

        private void Operation_Completed(object sender, EventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            // Not visible yet: remember the completion and let OnShown finish the dialog.
            if (!Visible)
            {
                myCloseWhenShown = true;
                return;
            }
            FinishDialog();
        }

        private void CancelOperationButton_Click(object sender, EventArgs e)
        {
            // After completion the button acts as Close; ProgressReportDialog relabels it to
            // match.
            if (myOperation != null && myOperation.CompletionRaised)
            {
                Close();
            }
            else if (myOperation != null && myOperation.Cancellable)
            {
                myOperation.Cancel();
                // Disabled so repeated clicks or Esc do not ask again; the window stays until the
                // operation completes.
                CancelOperationButton.Enabled = false;
            }
        }
    }

    public class SaveReportPathChangedEventArgs : EventArgs
    {
        public SaveReportPathChangedEventArgs(string saveReportPath)
        {
            SaveReportPath = saveReportPath;
        }

        /// <summary>
        /// The folder the report was saved in.
        /// </summary>
        public string SaveReportPath { get; private set; }
    }

    /// <summary>
    /// Progress window of a long process that also collects the report lines the process
    /// sends (ProgressType.Report and Detail). It stays open when the process ends, so the
    /// report can be read, saved to a file or printed.
    /// </summary>
    public class ProgressReportDialog : ProgressDialog
    {
        private readonly TextBox myReport;
        private readonly Button mySaveButton;
        private readonly Button myPrintButton;
        private readonly string myDefaultFileName;
        private readonly string mySaveTitle;
        /// <summary>
        /// Starts as the caller's folder and follows each folder a report is saved to.
        /// </summary>
        private string myLastDirectory;
        private bool myModal = true;
        /// <summary>
        /// Set by FinishDialog; from then on OnFormClosing supplies the DialogResult, since this
        /// dialog does not close itself.
        /// </summary>
        private bool myCompleted;

        public ProgressReportDialog(string lastDirectory, string defaultFileName, string saveDialogTitle)
        {
            myLastDirectory = lastDirectory;
            myDefaultFileName = defaultFileName;
            mySaveTitle = saveDialogTitle;
            FormBorderStyle = FormBorderStyle.Sizable;
            MinimumSize = new Size(420, 300);
            ClientSize = new Size(520, 360);
            HelpButton = true;

            StatusLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            StatusLabel.Width = ClientSize.Width - 24;
            ProgressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ProgressBar.Width = ClientSize.Width - 24;
            // Hidden because the report box at y 78 takes the place of the tip line.
            TipLabel.Visible = false;

            myReport = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };
            // Fills the space between the bar and the button row; with the 520 by 360 client area
            // it is 496 wide and 360 - 78 - 45 = 237 high, and its four anchors let it grow with
            // the window.
            myReport.SetBounds(12, 78, ClientSize.Width - 24, ClientSize.Height - 78 - 45);
            myReport.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            // Buttons sit 37 pixels above the bottom (y 323), Close at the right (x 433) and Save
            // and Print at the left; their anchors keep them in these corners on resize.
            int buttonTop = ClientSize.Height - 37;
            CancelOperationButton.SetBounds(ClientSize.Width - 87, buttonTop, 75, 25);
            CancelOperationButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // Save and Print stay disabled until FinishDialog, so only a finished report is
            // written or printed.
            mySaveButton = new Button { Text = "Save...", Enabled = false, Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            mySaveButton.SetBounds(12, buttonTop, 75, 25);
            mySaveButton.Click += SaveButton_Click;
            myPrintButton = new Button { Text = "Print...", Enabled = false, Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            myPrintButton.SetBounds(93, buttonTop, 75, 25);
            myPrintButton.Click += PrintButton_Click;
            Controls.AddRange(new Control[] { myReport, mySaveButton, myPrintButton });
        }

        public event EventHandler<SaveReportPathChangedEventArgs> SaveReportPathChanged;

        /// <summary>
        /// The header printed above the report.
        /// </summary>
        public string PrintPageHeader { get; set; }

        /// <summary>
        /// Set by the callers before ShowDialog, which always shows the window modally.
        /// </summary>
        public new bool Modal
        {
            get { return myModal; }
            set { myModal = value; }
        }

        protected override void OnProgress(ProgressUpdatedEventArgs e)
        {
            base.OnProgress(e);
            // The base call refreshes the status line first; any progress type except Status that
            // carries a non-null detail text becomes one report line.
            if (e.Detail != null && e.Detail.ProgressType != ProgressType.Status && e.Detail.Detail != null)
            {
                myReport.AppendText(e.Detail.Detail + Environment.NewLine);
            }
        }

        /// <summary>
        /// Unlike the base, this does not close the window: it leaves a full bar, relabels Cancel
        /// to Close and enables Save and Print. The next click of that button closes the window
        /// once the operation reports CompletionRaised.
        /// </summary>
        protected override void FinishDialog()
        {
            myCompleted = true;
            ProgressBar.Value = ProgressBar.Maximum;
            CancelOperationButton.Text = "Close";
            CancelOperationButton.Enabled = true;
            mySaveButton.Enabled = true;
            myPrintButton.Enabled = true;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (myCompleted)
            {
                // Gives the same Cancel or OK result that the base FinishDialog would have set,
                // since this override sets none.
                DialogResult = Operation != null && IsCanceled(Operation) ? DialogResult.Cancel : DialogResult.OK;
            }
            base.OnFormClosing(e);
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = mySaveTitle;
                dialog.FileName = myDefaultFileName;
                dialog.InitialDirectory = myLastDirectory;
                dialog.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
                dialog.AddExtension = true;
                // With AddExtension and DefaultExt, a name typed without an extension gets .txt,
                // so report becomes report.txt.
                dialog.DefaultExt = "txt";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                SaveReport(dialog.FileName);
            }
        }

        /// <summary>
        /// Writes the header and the report to the file and remembers its folder.
        /// </summary>
        public void SaveReport(string fileName)
        {
            // A header, when set, is followed by a blank line; WriteAllText replaces any existing
            // file.
            string header = string.IsNullOrEmpty(PrintPageHeader) ? string.Empty : PrintPageHeader + Environment.NewLine + Environment.NewLine;
            System.IO.File.WriteAllText(fileName, header + myReport.Text);
            string directory = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(fileName));
            // Folders are compared ignoring case, so the event fires only when a report goes to a
            // different folder; a write that throws leaves the folder unchanged and raises
            // nothing.
            if (!string.Equals(directory, myLastDirectory, StringComparison.OrdinalIgnoreCase))
            {
                myLastDirectory = directory;
                EventHandler<SaveReportPathChangedEventArgs> handler = SaveReportPathChanged;
                if (handler != null)
                {
                    handler(this, new SaveReportPathChangedEventArgs(directory));
                }
            }
        }

        private void PrintButton_Click(object sender, EventArgs e)
        {
            // The header and its blank line come before the report lines, as in SaveReport.
            List<string> lines = new List<string>();
            if (!string.IsNullOrEmpty(PrintPageHeader))
            {
                lines.Add(PrintPageHeader);
                lines.Add(string.Empty);
            }
            lines.AddRange(myReport.Lines);
            // Captured by the PrintPage handler, so each page resumes where the previous one
            // stopped.
            int next = 0;
            using (System.Drawing.Printing.PrintDocument document = new System.Drawing.Printing.PrintDocument())
            using (PrintDialog dialog = new PrintDialog { Document = document, UseEXDialog = true })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                // Attached only after the user confirms the print dialog; Print then raises
                // PrintPage once for each page.
                document.PrintPage += (s, args) =>
                {
                    float y = args.MarginBounds.Top;
                    // The dialog's own font is used both to measure and to draw the lines.
                    float lineHeight = Font.GetHeight(args.Graphics);
                    // Lines fill the page from the top margin while a whole line still fits; a
                    // 900-unit margin area with 15-unit lines holds 60, so 130 lines print as 60,
                    // 60 and 10.
                    while (next < lines.Count && y + lineHeight <= args.MarginBounds.Bottom)
                    {
                        args.Graphics.DrawString(lines[next++], Font, Brushes.Black, args.MarginBounds.Left, y);
                        y += lineHeight;
                    }
                    // Another page is requested while lines remain.
                    args.HasMorePages = next < lines.Count;
                };
                document.Print();
            }
        }
    }
}
