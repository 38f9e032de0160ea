using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace Valnenix.Controls
{
    /// <summary>
    /// How a progress detail is shown: a status line, a detail line or a line of the report.
    /// </summary>
    public enum ProgressType
    {
        Status,
        Detail,
        Report
    }

    /// <summary>
    /// What one progress entry counts.
    /// </summary>
    public enum ProgressStageType
    {
        Stage,
        Item
    }

    /// <summary>
    /// How ReportProgress reaches the UI thread: Post returns at once, Send waits until the
    /// handlers have run, UpdateByOwnerId posts and accepts the id of the entry's owner as well.
    /// </summary>
    public enum ReportProgressMethod
    {
        Post,
        Send,
        UpdateByOwnerId
    }

    /// <summary>
    /// One line of progress text and how to show it.
    /// </summary>
    public class ProgressInfoDetail
    {
        public ProgressInfoDetail(string detail, ProgressType progressType)
        {
            Detail = detail;
            ProgressType = progressType;
        }

        public string Detail { get; private set; }
        public ProgressType ProgressType { get; private set; }
    }

    /// <summary>
    /// One progress entry of an operation (a bar and its status in the progress dialog).
    /// </summary>
    public class ProgressItem
    {
        internal ProgressItem(int id, string key, int stageCount, int ownerId, bool visible, ProgressStageType stageType)
        {
            Id = id;
            Key = key;
            StageCount = stageCount;
            OwnerId = ownerId;
            Visible = visible;
            StageType = stageType;
        }

        public int Id { get; private set; }
        public string Key { get; private set; }
        public int StageCount { get; private set; }
        public int OwnerId { get; private set; }
        public bool Visible { get; private set; }
        public ProgressStageType StageType { get; private set; }
        public string Status { get; internal set; }
        public int Percent { get; internal set; }
    }

    public class ProgressUpdatedEventArgs : EventArgs
    {
        public ProgressUpdatedEventArgs(int id, string status, int percentageComplete, ProgressInfoDetail detail)
        {
            Id = id;
            Status = status;
            PercentageComplete = percentageComplete;
            Detail = detail;
        }

        public int Id { get; private set; }
        public string Status { get; private set; }
        public int PercentageComplete { get; private set; }
        public ProgressInfoDetail Detail { get; private set; }
    }

    public interface ICancelable
    {
        bool Canceled { get; }
        void Cancel();
    }

    /// <summary>
    /// What a running operation offers to the code doing the work.
    /// </summary>
    public interface IAsyncOperationProvider : ICancelable
    {
        void CheckHold();
        int AddProgress(string key, int stageCount, int ownerId, bool visible, ProgressStageType stageType = ProgressStageType.Stage);
        void ReportProgress(int id, string status, int percent, ProgressInfoDetail detail, ReportProgressMethod method = ReportProgressMethod.Post);
        event EventHandler<ProgressUpdatedEventArgs> ProgressUpdated;
    }

    /// <summary>
    /// What a running operation offers to the UI that follows it.
    /// </summary>
    public interface IAsyncOperation
    {
        string Caption { get; }
        bool Cancellable { get; }
        object UserState { get; }
        bool IsCompleted { get; }
        bool CompletionRaised { get; }
        Dictionary<string, string> ProgressLabelMappings { get; set; }
        ReadOnlyCollection<ProgressItem> ProgressInfo { get; }
        void Cancel();
        string GetLabel(string key);
        /// <summary>Raised on the UI thread for each progress report.</summary>
        event EventHandler<ProgressUpdatedEventArgs> ProgressUpdated;
        /// <summary>Raised on the UI thread after everything the operation posted before it.</summary>
        event EventHandler Completed;
    }

    /// <summary>
    /// Implemented by objects that report into the operation they run under.
    /// </summary>
    public interface ISupportAsyncOperationInfo
    {
        AsyncOperationInfo AsyncOperationInfo { get; set; }
    }

    /// <summary>
    /// One operation run on a worker thread. It is created on the UI thread and keeps that
    /// thread's synchronization context, so Post, Send, progress and completion reach the UI
    /// thread.
    /// </summary>
    public class AsyncOperationInfo : IAsyncOperation, IAsyncOperationProvider
    {
        private readonly SynchronizationContext myContext;
        private readonly List<ProgressItem> myProgress = new List<ProgressItem>();
        private readonly object myLock = new object();
        private volatile bool myCanceled;
        private volatile bool myCompleted;
        private volatile bool myCompletionRaised;
        private int myNextId = 1;

        public AsyncOperationInfo(string caption, bool cancellable, object userState)
        {
            Caption = caption;
            Cancellable = cancellable;
            UserState = userState;
            myContext = SynchronizationContext.Current ?? new SynchronizationContext();
            ProgressLabelMappings = new Dictionary<string, string>();
        }

        public event EventHandler<ProgressUpdatedEventArgs> ProgressUpdated;
        public event EventHandler Completed;

        public string Caption { get; private set; }
        public bool Cancellable { get; private set; }
        public object UserState { get; set; }
        public Dictionary<string, string> ProgressLabelMappings { get; set; }

        public bool Canceled
        {
            get { return myCanceled; }
        }

        public bool IsCompleted
        {
            get { return myCompleted; }
        }

        public bool CompletionRaised
        {
            get { return myCompletionRaised; }
        }

        public ReadOnlyCollection<ProgressItem> ProgressInfo
        {
            get
            {
                lock (myLock)
                {
                    return new List<ProgressItem>(myProgress).AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Asks the worker to stop; the worker sees Canceled and ends the operation itself.
        /// </summary>
        public void Cancel()
        {
            myCanceled = true;
        }

        /// <summary>
        /// Called by the worker between steps, where it would wait while the operation is held;
        /// nothing holds an operation (the progress dialogs offer no pause), so it returns at once.
        /// </summary>
        public void CheckHold()
        {
        }

        public string GetLabel(string key)
        {
            string label;
            Dictionary<string, string> mappings = ProgressLabelMappings;
            if (key != null && mappings != null && mappings.TryGetValue(key, out label))
            {
                return label;
            }
            return key;
        }

        public int AddProgress(string key, int stageCount, int ownerId, bool visible, ProgressStageType stageType = ProgressStageType.Stage)
        {
            ProgressItem item;
            lock (myLock)
            {
                item = new ProgressItem(myNextId++, key, stageCount, ownerId, visible, stageType);
                myProgress.Add(item);
            }
            RaiseProgress(new ProgressUpdatedEventArgs(item.Id, key, 0, null), ReportProgressMethod.Post);
            return item.Id;
        }

        public void ReportProgress(int id, string status, int percent, ProgressInfoDetail detail, ReportProgressMethod method = ReportProgressMethod.Post)
        {
            lock (myLock)
            {
                ProgressItem item = myProgress.FirstOrDefault(p => p.Id == id);
                if (item == null && method == ReportProgressMethod.UpdateByOwnerId)
                {
                    item = myProgress.FirstOrDefault(p => p.OwnerId == id);
                }
                if (item != null)
                {
                    if (status != null)
                    {
                        item.Status = status;
                    }
                    item.Percent = Math.Max(0, Math.Min(100, percent));
                }
            }
            RaiseProgress(new ProgressUpdatedEventArgs(id, status, percent, detail), method);
        }

        /// <summary>
        /// Marks every progress entry as done.
        /// </summary>
        public void ProgressComplete()
        {
            List<ProgressItem> items;
            lock (myLock)
            {
                foreach (ProgressItem item in myProgress)
                {
                    item.Percent = 100;
                }
                items = new List<ProgressItem>(myProgress);
            }
            foreach (ProgressItem item in items)
            {
                RaiseProgress(new ProgressUpdatedEventArgs(item.Id, null, 100, null), ReportProgressMethod.Post);
            }
        }

        /// <summary>
        /// Runs the callback on the UI thread and returns at once.
        /// </summary>
        public void Post(SendOrPostCallback callback, object state)
        {
            myContext.Post(callback, state);
        }

        /// <summary>
        /// Runs the callback on the UI thread and waits for it.
        /// </summary>
        public void Send(SendOrPostCallback callback, object state)
        {
            myContext.Send(callback, state);
        }

        /// <summary>
        /// Ends the operation: Completed is posted after everything posted before.
        /// </summary>
        internal void Complete()
        {
            if (myCompleted)
            {
                return;
            }
            myCompleted = true;
            Post(state =>
            {
                myCompletionRaised = true;
                EventHandler handler = Completed;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }, null);
        }

        private void RaiseProgress(ProgressUpdatedEventArgs args, ReportProgressMethod method)
        {
            SendOrPostCallback raise = state =>
            {
                EventHandler<ProgressUpdatedEventArgs> handler = ProgressUpdated;
                if (handler != null)
                {
                    handler(this, args);
                }
            };
            if (method == ReportProgressMethod.Send)
            {
                Send(raise, null);
            }
            else
            {
                Post(raise, null);
            }
        }
    }

    /// <summary>
    /// Base of the process managers: creates the operations they run on worker threads and
    /// completes them.
    /// </summary>
    public class AsyncManager
    {
        public AsyncOperationInfo CreateOperation(string caption, bool cancellable, object userState)
        {
            return new AsyncOperationInfo(caption, cancellable, userState);
        }

        public void CompleteOperation(AsyncOperationInfo operation)
        {
            operation.Complete();
        }
    }

    /// <summary>
    /// Holds the operation an object reports into (for classes implementing
    /// ISupportAsyncOperationInfo).
    /// </summary>
    public class AsyncOperationProgressProvider : ISupportAsyncOperationInfo
    {
        public AsyncOperationInfo AsyncOperationInfo { get; set; }
    }
}
