using System;
using System.Drawing;
using System.Windows.Forms;

namespace Valnenix.General.TaskProgress
{
    /// <summary>
    /// Modal window shown while a task runs. It asks the task through ITaskProgress on a timer
    /// whether it is still running, passing UpdateStatus so the task can report its status text,
    /// and closes with DialogResult.OK once the task says it has finished.
    /// </summary>
    public class TaskProgressDialog : Form
    {
        /// <summary>
        /// Called by the task to show its current status.
        /// </summary>
        public delegate void UpdateTaskStatus(string status);

        private readonly ITaskProgress myTask;
        private readonly Label myStatusLabel;
        private readonly ProgressBar myProgressBar;
        private readonly Timer myTimer;

        public TaskProgressDialog(string title, ITaskProgress task)
        {
            myTask = task;

            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 80);

            myStatusLabel = new Label { Location = new Point(12, 12), Size = new Size(336, 20), AutoEllipsis = true };
            myProgressBar = new ProgressBar { Location = new Point(12, 40), Size = new Size(336, 20), Style = ProgressBarStyle.Marquee };
            Controls.Add(myStatusLabel);
            Controls.Add(myProgressBar);

            myTimer = new Timer { Interval = 250 };
            myTimer.Tick += delegate { Poll(); };
        }

        /// <summary>
        /// The status text last reported by the task.
        /// </summary>
        public string Status
        {
            get { return myStatusLabel.Text; }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            myTimer.Start();
        }

        /// <summary>
        /// Asks the task once; closes the window when it has finished.
        /// </summary>
        public void Poll()
        {
            if (!myTask.TaskIsStillRunning(UpdateStatus))
            {
                myTimer.Stop();
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void UpdateStatus(string status)
        {
            myStatusLabel.Text = status;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                myTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
