using System;
using Valnenix.Controls;
using Valnenix.PowerControls.Types.Enumerations;

namespace Valnenix.PowerControls.Types
{
    /// <summary>
    /// Raised once when a process starts, with the counts it expects to process.
    /// </summary>
    public class ProcessBeginArgs : EventArgs
    {
        public ProcessBeginArgs(AsyncOperationInfo asyncInfo, PowerControlsObjectCounts counts)
        {
            AsyncInfo = asyncInfo;
            Counts = counts;
        }

        public AsyncOperationInfo AsyncInfo { get; private set; }
        public PowerControlsObjectCounts Counts { get; private set; }
    }

    /// <summary>
    /// The rows a copy step has copied.
    /// </summary>
    public class RowCounts
    {
        public int? RowsCopied { get; set; }
    }

    /// <summary>
    /// Raised for each object a process handles.
    /// </summary>
    public class ProcessUpdateArgs : EventArgs
    {
        public ProcessUpdateArgs(AsyncOperationInfo asyncInfo)
        {
            AsyncInfo = asyncInfo;
        }

        public AsyncOperationInfo AsyncInfo { get; private set; }
        public RowCounts RowCounts { get; set; }
    }

    /// <summary>
    /// Raised once when a process ends.
    /// </summary>
    public class ProcessCompletedArgs : EventArgs
    {
        public ProcessCompletedArgs(AsyncOperationInfo asyncInfo, bool cancelled, Exception error)
        {
            AsyncInfo = asyncInfo;
            Cancelled = cancelled;
            Error = error;
        }

        public AsyncOperationInfo AsyncInfo { get; private set; }
        public bool Cancelled { get; private set; }
        public Exception Error { get; private set; }
    }

    /// <summary>
    /// A process (a table copy, a CSV export) that reports begin, each object and completion.
    /// </summary>
    public interface IProcess
    {
        event EventHandler<ProcessBeginArgs> BeginEvent;
        event EventHandler<ProcessUpdateArgs> UpdateEvent;
        event EventHandler<ProcessCompletedArgs> CompletedEvent;
        void ProcessData();
    }

    /// <summary>
    /// The options a process is run with.
    /// </summary>
    public class ProcessDataOptions
    {
        public PowerControlsObjectCounts Counts { get; set; }
    }

    /// <summary>
    /// A process that works on a source object and a target object (SharePoint copy, export, delete).
    /// </summary>
    public interface IProcessProvider
    {
        event EventHandler<ProcessBeginArgs> BeginEvent;
        event EventHandler<ProcessUpdateArgs> UpdateEvent;
        event EventHandler<ProcessCompletedArgs> CompletedEvent;
        void ProcessData(object source, IPowerControlsObject target, ProcessDataOptions options);
    }
}
