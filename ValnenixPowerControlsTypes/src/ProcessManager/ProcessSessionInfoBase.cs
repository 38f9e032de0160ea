using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;

namespace Valnenix.PowerControls.Controls.ProcessManager
{
    /// <summary>
    /// What a copy does with an object that already exists on the target.
    /// </summary>
    public enum CopyOverwriteState
    {
        Unset,
        Always,
        Overwrite,
        OverwriteDupes,
        RenameAll,
        AlwaysSkip
    }

    /// <summary>
    /// The state of one run of a process: the counts it expects and reaches, the time it takes
    /// (time spent paused, for instance waiting for the user, is not counted) and the estimate of
    /// what is left.
    /// </summary>
    public abstract class ProcessSessionInfoBase
    {
        protected IWin32Window _progressWindow;
        protected ObjectCounts initialCounts = new ObjectCounts();
        protected ObjectCounts successfulCounts = new ObjectCounts();
        protected ObjectCounts duplicateCounts = new ObjectCounts();
        protected ObjectCounts erroredCounts = new ObjectCounts();

        private readonly Stopwatch runTime = new Stopwatch();
        private int pauseDepth;

        protected ProcessSessionInfoBase()
        {
            OverwriteState = CopyOverwriteState.Unset;
            runTime.Start();
            LastUpdate = DateTime.Now;
        }

        public ProcessType ProcessType { get; set; }

        public IWin32Window ProgressWindow
        {
            get { return _progressWindow; }
            set { _progressWindow = value; }
        }

        public CopyOverwriteState OverwriteState { get; set; }

        /// <summary>
        /// The id of the progress entry the process reports to.
        /// </summary>
        public int ProgID { get; set; }

        /// <summary>
        /// The percentage last shown.
        /// </summary>
        public int LastPercent { get; set; }

        /// <summary>
        /// When the status line was last updated.
        /// </summary>
        public DateTime? LastUpdate { get; set; }

        public abstract ObjectCounts InitialCounts { get; }
        public abstract ObjectCounts SuccessfulCounts { get; }
        public abstract ObjectCounts DuplicateCounts { get; }
        public abstract ObjectCounts ErroredCounts { get; }

        public abstract void SetInitialCounts(ObjectCounts counts);

        /// <summary>
        /// The number of objects handled so far.
        /// </summary>
        protected abstract int CalculateCountsProcessedSoFar();

        /// <summary>
        /// Seconds of running time below which no estimate of the time left is given.
        /// </summary>
        protected virtual double MaxEstimateTime
        {
            get { return 0; }
        }

        /// <summary>
        /// Forgets the results of the run so far (the expected counts stay).
        /// </summary>
        public virtual void ClearResults()
        {
            LastPercent = 0;
        }

        /// <summary>
        /// Starts the session again: the clock restarts and nothing is paused.
        /// </summary>
        public virtual void ResetCounters()
        {
            pauseDepth = 0;
            runTime.Reset();
            runTime.Start();
            LastPercent = 0;
            LastUpdate = DateTime.Now;
            OverwriteState = CopyOverwriteState.Unset;
        }

        /// <summary>
        /// Stops the clock (calls nest: each Pause needs a Resume).
        /// </summary>
        public void Pause()
        {
            if (pauseDepth++ == 0)
            {
                runTime.Stop();
            }
        }

        public void Resume()
        {
            if (pauseDepth > 0 && --pauseDepth == 0)
            {
                runTime.Start();
            }
        }

        /// <summary>
        /// The running time of the session, without the time spent paused.
        /// </summary>
        public TimeSpan GetTimeElapsed()
        {
            return runTime.Elapsed;
        }

        /// <summary>
        /// The share of the expected objects handled so far, 0 to 100.
        /// </summary>
        public int GetPercentProcessed()
        {
            int total = GetInitialTotal();
            if (total <= 0)
            {
                return 0;
            }
            int percent = (int)(100L * CalculateCountsProcessedSoFar() / total);
            return Math.Max(0, Math.Min(100, percent));
        }

        /// <summary>
        /// The estimated time left in milliseconds, from the average time per object so far; -1
        /// while there is no estimate yet (nothing handled, or less running time than MaxEstimateTime).
        /// </summary>
        public int GetTimeRemaining()
        {
            int processed = CalculateCountsProcessedSoFar();
            int total = GetInitialTotal();
            double elapsedMs = GetTimeElapsed().TotalMilliseconds;
            if (processed <= 0 || total <= 0 || elapsedMs < MaxEstimateTime * 1000)
            {
                return -1;
            }
            int left = Math.Max(0, total - processed);
            double remaining = elapsedMs / processed * left;
            return remaining >= int.MaxValue ? int.MaxValue : (int)remaining;
        }

        private int GetInitialTotal()
        {
            return ObjectCounts.ObjectTypes.Sum(type => InitialCounts[type]);
        }
    }
}
