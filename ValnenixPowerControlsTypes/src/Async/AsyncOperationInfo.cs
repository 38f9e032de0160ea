using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace Valnenix.Controls
{
    /// <summary>
    /// The kind of a progress detail line.
    /// </summary>
    public enum ProgressType
    {
        Status,
        Detail,
        Report
    }

    /// <summary>
    /// How a progress report reaches the listeners.
    /// </summary>
    public enum ReportProgressMethod
    {
        Post,
        UpdateByOwnerId
    }

    /// <summary>
    /// The kind of a progress entry.
    /// </summary>
    public enum ProgressStageType
    {
        Stage,
        Item
    }

    /// <summary>
    /// A line of text a process adds to its progress report.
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
    /// One progress entry of an operation (its caption is a label key or a text).
    /// </summary>
    public class ProgressInfo
    {
        internal ProgressInfo(int id, string caption, int weight, int percentComplete, bool showDetails, ProgressStageType stageType)
        {
            Id = id;
            Caption = caption;
            Weight = weight;
            PercentComplete = percentComplete;
            ShowDetails = showDetails;
            StageType = stageType;
        }

        public int Id { get; private set; }
        public string Caption { get; private set; }
        public int Weight { get; private set; }
        public bool ShowDetails { get; private set; }
        public ProgressStageType StageType { get; private set; }
        public string Status { get; internal set; }
        public int PercentComplete { get; internal set; }
    }

    /// <summary>
    /// Raised when a progress entry of an operation changes.
    /// </summary>
    public class ProgressUpdatedEventArgs : EventArgs
    {
        public ProgressUpdatedEventArgs(ProgressInfo info, ProgressInfoDetail detail)
        {
            Info = info;
            Detail = detail;
        }

        public ProgressInfo Info { get; private set; }
        public int Id { get { return Info.Id; } }
        public string Status { get { return Info.Status; } }
        public int PercentComplete { get { return Info.PercentComplete; } }
        public ProgressInfoDetail Detail { get; private set; }
    }

    /// <summary>
    /// Something that can cancel a running operation.
    /// </summary>
    public interface IAsyncOperationProvider
    {
        void Cancel();
    }

    /// <summary>
    /// A running background operation as the progress dialogs watch it.
    /// </summary>
    public interface IAsyncOperation : IAsyncOperationProvider
    {
        string Caption { get; }
        bool CanCancel { get; }
        bool Canceled { get; }
        bool IsCompleted { get; }
        object UserState { get; }
        Dictionary<string, string> ProgressLabelMappings { get; set; }
        IList<ProgressInfo> ProgressInfo { get; }
        event EventHandler<ProgressUpdatedEventArgs> ProgressUpdated;
        event EventHandler Completed;
        void Hold();
        void Release();
    }

    /// <summary>
    /// An object that reports its work into an operation it is given.
    /// </summary>
    public interface ISupportAsyncOperationInfo
    {
        AsyncOperationInfo AsyncOperationInfo { get; set; }
    }

    /// <summary>
    /// The state of one background operation: its progress entries, cancel and hold, and the
    /// thread (synchronization context) its events are raised on.
    /// </summary>
    public class AsyncOperationInfo : IAsyncOperation
    {
        private readonly AsyncOperation asyncOperation;
        private readonly ManualResetEvent released = new ManualResetEvent(true);
        private readonly List<ProgressInfo> progressInfo = new List<ProgressInfo>();
        private readonly object sync = new object();
        private int nextId = 1;
        private volatile bool canceled;
        private volatile bool completed;

        public AsyncOperationInfo(string caption, bool canCancel, object userState)
        {
            Caption = caption;
            CanCancel = canCancel;
            UserState = userState;
            ProgressLabelMappings = new Dictionary<string, string>();
            asyncOperation = AsyncOperationManager.CreateOperation(userState);
        }

        public event EventHandler<ProgressUpdatedEventArgs> ProgressUpdated;
        public event EventHandler Completed;

        public string Caption { get; private set; }
        public bool CanCancel { get; private set; }
        public object UserState { get; set; }
        public Dictionary<string, string> ProgressLabelMappings { get; set; }
        public bool Canceled { get { return canceled; } }
        public bool IsCompleted { get { return completed; } }

        public IList<ProgressInfo> ProgressInfo
        {
            get
            {
                lock (sync)
                {
                    return progressInfo.ToArray();
                }
            }
        }

        /// <summary>
        /// Adds a progress entry and returns it; its Id is what later reports name.
        /// </summary>
        public ProgressInfo AddProgress(string caption, int weight, int percentComplete, bool showDetails)
        {
            return AddProgress(caption, weight, percentComplete, showDetails, ProgressStageType.Stage);
        }

        public ProgressInfo AddProgress(string caption, int weight, int percentComplete, bool showDetails, ProgressStageType stageType)
        {
            ProgressInfo info;
            lock (sync)
            {
                info = new ProgressInfo(nextId++, caption, weight, percentComplete, showDetails, stageType);
                progressInfo.Add(info);
            }
            RaiseProgressUpdated(info, null);
            return info;
        }

        /// <summary>
        /// Updates the entry with the given id. A null status keeps the entry's status; a percentage
        /// of 0 or less keeps its percentage. The listeners are told on the operation's thread.
        /// </summary>
        public void ReportProgress(int id, string status, int percentComplete, ProgressInfoDetail detail)
        {
            ReportProgress(id, status, percentComplete, detail, ReportProgressMethod.Post);
        }

        public void ReportProgress(int id, string status, int percentComplete, ProgressInfoDetail detail, ReportProgressMethod method)
        {
            ProgressInfo info;
            lock (sync)
            {
                info = progressInfo.Find(p => p.Id == id);
                if (info == null)
                {
                    return;
                }
                if (status != null)
                {
                    info.Status = status;
                }
                if (percentComplete > 0)
                {
                    info.PercentComplete = Math.Min(percentComplete, 100);
                }
            }
            RaiseProgressUpdated(info, detail);
        }

        /// <summary>
        /// Marks every entry complete.
        /// </summary>
        public void ProgressComplete()
        {
            List<ProgressInfo> entries;
            lock (sync)
            {
                foreach (var info in progressInfo)
                {
                    info.PercentComplete = 100;
                }
                entries = new List<ProgressInfo>(progressInfo);
            }
            foreach (var info in entries)
            {
                RaiseProgressUpdated(info, null);
            }
        }

        /// <summary>
        /// Ends the operation: Completed is raised on the operation's thread.
        /// </summary>
        public void Complete()
        {
            if (completed)
            {
                return;
            }
            completed = true;
            released.Set();
            asyncOperation.PostOperationCompleted(state =>
            {
                var handler = Completed;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }, null);
        }

        public void Cancel()
        {
            if (CanCancel)
            {
                canceled = true;
                released.Set();
            }
        }

        /// <summary>
        /// Holds the operation: the worker stops at its next CheckHold until Release or Cancel.
        /// </summary>
        public void Hold()
        {
            if (!completed)
            {
                released.Reset();
            }
        }

        public void Release()
        {
            released.Set();
        }

        /// <summary>
        /// Called by the worker; blocks while the operation is held.
        /// </summary>
        public void CheckHold()
        {
            released.WaitOne();
        }

        public void Post(SendOrPostCallback callback, object state)
        {
            asyncOperation.Post(callback, state);
        }

        public void Send(SendOrPostCallback callback, object state)
        {
            asyncOperation.SynchronizationContext.Send(callback, state);
        }

        private void RaiseProgressUpdated(ProgressInfo info, ProgressInfoDetail detail)
        {
            if (completed)
            {
                return;
            }
            var args = new ProgressUpdatedEventArgs(info, detail);
            asyncOperation.Post(state =>
            {
                var handler = ProgressUpdated;
                if (handler != null)
                {
                    handler(this, args);
                }
            }, null);
        }
    }
}
