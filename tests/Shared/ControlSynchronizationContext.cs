using System;
using System.Threading;
using System.Windows.Forms;

namespace Valnenix.Tests
{
    /// <summary>
    /// Posts to the thread that made it, through a control, as the programs' UI thread does.
    /// (Mono's WinForms context posts to the thread that made the first control of the process,
    /// and the tests run their windows on other threads.) While it is installed, forms made on the
    /// thread keep it instead of putting Mono's own in its place; disposing it puts back the one
    /// the thread had.
    /// </summary>
    public sealed class ControlSynchronizationContext : SynchronizationContext, IDisposable
    {
        private readonly Control control = new Control();
        private readonly SynchronizationContext previousContext = Current;

        private ControlSynchronizationContext()
        {
            control.CreateControl();
            IntPtr handle = control.Handle;
        }

        /// <summary>Makes what operations started on this thread post (their progress and completion) run on it.</summary>
        public static ControlSynchronizationContext Install()
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
            var context = new ControlSynchronizationContext();
            SetSynchronizationContext(context);
            return context;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            control.BeginInvoke(d, state);
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            control.Invoke(d, state);
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        /// <summary>
        /// The control stays: a worker the test started (a grid's load) may still post its
        /// completion after the test's windows have closed.
        /// </summary>
        public void Dispose()
        {
            WindowsFormsSynchronizationContext.AutoInstall = true;
            SetSynchronizationContext(previousContext);
        }
    }
}
