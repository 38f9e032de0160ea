using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Valnenix.Tests
{
    /// <summary>
    /// Runs a test body on a UI thread of its own; steps registered with When run, in order, as
    /// soon as a window they wait for is open (also while a modal dialog runs its loop).
    /// </summary>
    internal class Ui
    {
        private Exception failure;
        private readonly Queue<Tuple<Func<Form, bool>, Action<Form>>> steps = new Queue<Tuple<Func<Form, bool>, Action<Form>>>();

        public static void Run(Action<Ui> body)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    using (ControlSynchronizationContext.Install())
                    using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
                    {
                        var ui = new Ui();
                        timer.Tick += (s, e) => ui.Step();
                        timer.Start();
                        body(ui);
                        if (ui.failure != null)
                            throw ui.failure;
                        Assert.Empty(ui.steps);
                    }
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "the window did not close");
            if (failure != null)
                throw new Exception("The UI step failed", failure);
        }

        /// <summary>A field of a window (or any object) that its class keeps to itself.</summary>
        public static T Field<T>(object owner, string name)
        {
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>Calls a method the object's class keeps to itself, as its own code does.</summary>
        public static void Invoke(object target, string method, params object[] args)
        {
            target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Single(m => m.Name == method && m.GetParameters().Length == args.Length)
                  .Invoke(target, args.Length == 0 ? null : args);
        }

        public static IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        /// <summary>Runs the message loop until the condition holds.</summary>
        public static void PumpUntil(Func<bool> condition)
        {
            var deadline = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.Now < deadline, "the condition was not met");
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        public void When<T>(Action<T> step) where T : Form
        {
            When(form => form is T, step);
        }

        public void When<T>(Func<T, bool> match, Action<T> step) where T : Form
        {
            steps.Enqueue(Tuple.Create<Func<Form, bool>, Action<Form>>(form => form is T && match((T)form), form => step((T)form)));
        }

        /// <summary>Takes the text of the next message box and closes it.</summary>
        public void WhenMessageBox(Action<string> step)
        {
            steps.Enqueue(Tuple.Create<Func<Form, bool>, Action<Form>>(form => form.GetType().FullName.Contains("MessageBox"), form =>
            {
                var text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                step(text != null ? (string)text.GetValue(form) : form.Controls.OfType<Label>().Select(l => l.Text).FirstOrDefault());
                form.Close();
            }));
        }

        /// <summary>The next step runs (once) when its window is open and shown.</summary>
        private void Step()
        {
            if (steps.Count == 0)
                return;
            var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && steps.Peek().Item1(f));
            if (form != null)
            {
                // Run from the message loop, not inside this tick, so that the timer keeps
                // ticking in a modal loop the step opens.
                var step = steps.Dequeue().Item2;
                form.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        step(form);
                    }
                    catch (Exception ex)
                    {
                        // Recorded for the test, and every window closed so that the test ends.
                        failure = ex;
                        steps.Clear();
                        foreach (var open in Application.OpenForms.Cast<Form>().Reverse().ToList())
                            open.Close();
                    }
                }));
            }
        }
    }
}
