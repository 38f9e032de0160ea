using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Valnenix.Controls;
using Valnenix.PowerControls.SharePoint;
using static Valnenix.Tests.Ui;

namespace Valnenix.Tests.SharePoint
{
    /// <summary>
    /// Plays the user during a process the manager runs behind modal windows: answers the
    /// duplicate question with the given button (and confirms it), and closes the progress report
    /// once its process is over, keeping the report's text.
    /// </summary>
    public sealed class DialogDriver : IDisposable
    {
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        private readonly ControlSynchronizationContext context = ControlSynchronizationContext.Install();
        private readonly string answerButton;
        private readonly HashSet<Form> handled = new HashSet<Form>();
        private readonly DateTime deadline = DateTime.Now.AddSeconds(60);

        public DialogDriver(string answerButton = "skipButton")
        {
            this.answerButton = answerButton;
            timer.Tick += Tick;
            timer.Start();
        }

        public int QuestionsAsked { get; private set; }

        public string Report { get; private set; }

        public bool TimedOut { get; private set; }

        public int MessageBoxesShown { get; private set; }

        private void Tick(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (DateTime.Now > deadline && form.Visible)
                {
                    // Something waits for an answer nobody gives: close it so the run ends (and fails).
                    TimedOut = true;
                    form.Close();
                    continue;
                }
                if (form is OverwriteConfirmationDialog && form.Visible && handled.Add(form))
                {
                    QuestionsAsked++;
                    var button = Field<Button>(form, answerButton);
                    // Clicked after this tick returns: the click may open a nested modal box, and
                    // the timer only ticks again once its handler has returned.
                    form.BeginInvoke((Action)(() => button.PerformClick()));
                    return;
                }
                if (form.GetType().Name.Contains("MessageBox") && form.Visible && handled.Add(form))
                {
                    MessageBoxesShown++;
                    Button yes = Descendants(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Yes")
                                 ?? Descendants(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "OK");
                    if (yes != null)
                    {
                        form.BeginInvoke((Action)(() => yes.PerformClick()));
                        return;
                    }
                }
                var report = form as ProgressReportDialog;
                var operation = report == null ? null : report.Operation as AsyncOperationInfo;
                if (operation != null && operation.CompletionRaised && report.Visible)
                {
                    Report = string.Join(Environment.NewLine, Descendants(report).OfType<TextBox>().Select(t => t.Text));
                    report.Close();
                    return;
                }
            }
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
            context.Dispose();
        }
    }
}
