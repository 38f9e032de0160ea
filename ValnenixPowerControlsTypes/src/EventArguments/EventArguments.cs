/*
 * Carry the results of opening a store, reading its properties, running a copy or export, counting
 * contents and reading content types to their event handlers. The five completion classes are
 * filled once through their constructors and are read-only afterwards; each pairs its result with
 * an Error and a Cancelled flag, so a handler can tell success from failure.
 * StartObjectCountEventArgs differs: it is raised before counting, and its object types, subfolder
 * flag and user state can be set, so a handler can change what is counted.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Valnenix.PowerControls.Types.EventArguments
{
    /// <summary>
    /// Raised when opening a store has ended.
    /// </summary>
    public class OpenStoreCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// The connection string is stored as passed, so a handler can still see which source the
        /// open was for when DataStore is null.
        /// </summary>
        public OpenStoreCompletedEventArgs(IPowerControlsDataStore dataStore, DbConnectionStringBuilder connectionString,
                                           Exception error, bool cancelled, object userState)
        {
            DataStore = dataStore;
            ConnectionString = connectionString;
            Error = error;
            Cancelled = cancelled;
            UserState = userState;
        }

        public IPowerControlsDataStore DataStore { get; private set; }
        public DbConnectionStringBuilder ConnectionString { get; private set; }
        public Exception Error { get; private set; }
        public bool Cancelled { get; private set; }
        /// <summary>
        /// An opaque value handed back from the caller that started the open; nothing here reads
        /// it.
        /// </summary>
        public object UserState { get; private set; }

        /// <summary>
        /// True when the store is open: there is one, and the open neither failed nor was cancelled.
        /// </summary>
        public bool DataStoreWasOpened
        {
            // A store that comes with an error or a cancel counts as not opened; for example,
            // DataStore set and Cancelled true gives false, so a handler should test this before
            // using DataStore.
            get { return DataStore != null && Error == null && !Cancelled; }
        }
    }

    /// <summary>
    /// Raised when reading a store's properties has ended.
    /// </summary>
    public class GetDatabasePropertiesCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// The licence limit and the online-enforcement flag travel with the properties, so a
        /// single event gives the handler both.
        /// </summary>
        public GetDatabasePropertiesCompletedEventArgs(IPowerControlsDataStore dataStore, DbConnectionStringBuilder sqlCSB,
                                                       IPowerControlsDataStoreProperties properties, decimal licenseTerabyteLimit,
                                                       bool isOnlineTBEnforcementActive, Exception error, bool cancelled)
        {
            DataStore = dataStore;
            SqlCSB = sqlCSB;
            Properties = properties;
            LicenseTerabyteLimit = licenseTerabyteLimit;
            IsOnlineTBEnforcementActive = isOnlineTBEnforcementActive;
            Error = error;
            Cancelled = cancelled;
        }

        public IPowerControlsDataStore DataStore { get; private set; }
        public DbConnectionStringBuilder SqlCSB { get; private set; }
        public IPowerControlsDataStoreProperties Properties { get; private set; }
        /// <summary>
        /// Stored exactly as given; nothing in this class compares it with the store's size.
        /// </summary>
        public decimal LicenseTerabyteLimit { get; private set; }
        public bool IsOnlineTBEnforcementActive { get; private set; }
        public Exception Error { get; private set; }
        public bool Cancelled { get; private set; }
    }

    /// <summary>
    /// Raised when a copy or export process has ended.
    /// </summary>
    public class ProcessItemsCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Carries only the outcome of the process, not what was copied or exported.
        /// </summary>
        public ProcessItemsCompletedEventArgs(Exception error, bool cancelled)
        {
            Error = error;
            Cancelled = cancelled;
        }

        public Exception Error { get; private set; }
        public bool Cancelled { get; private set; }
    }

    /// <summary>
    /// Raised when counting the contents of an object has ended.
    /// </summary>
    public class CountContentsCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Source is typed as object, so a handler has to cast it back to whatever was counted.
        /// </summary>
        public CountContentsCompletedEventArgs(object source, PowerControlsObjectCounts counts,
                                               IPowerControlsDataStoreProperties dataStoreProps, Exception error, bool cancelled)
        {
            Source = source;
            Counts = counts;
            DataStoreProps = dataStoreProps;
            Error = error;
            Cancelled = cancelled;
        }

        public object Source { get; private set; }
        public PowerControlsObjectCounts Counts { get; private set; }
        public IPowerControlsDataStoreProperties DataStoreProps { get; private set; }
        public Exception Error { get; private set; }
        public bool Cancelled { get; private set; }
    }

    /// <summary>
    /// Raised before an object is counted; the handler may change what is counted.
    /// </summary>
    public class StartObjectCountEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike the completion classes, this one is raised before the work starts, so its
        /// settable members act as input to the count.
        /// </summary>
        public StartObjectCountEventArgs(IPowerControlsObject powerControlsObject, PowerControlsObjectTypes types,
                                         bool countSubfolders, object userState)
        {
            PowerControlsObject = powerControlsObject;
            PowerControlsObjectTypes = types;
            CountSubfolders = countSubfolders;
            UserState = userState;
        }

        public IPowerControlsObject PowerControlsObject { get; private set; }
        /// <summary>
        /// Settable, unlike PowerControlsObject, so a handler can narrow the requested kinds; for
        /// example, from Lists, ListItems and HiddenListItems it can clear HiddenListItems.
        /// </summary>
        public PowerControlsObjectTypes PowerControlsObjectTypes { get; set; }
        /// <summary>
        /// A handler may turn this off to limit the count to the object's own level.
        /// </summary>
        public bool CountSubfolders { get; set; }
        public object UserState { get; set; }
    }

    /// <summary>
    /// Raised when reading the content types to search has ended.
    /// </summary>
    public class GetContentTypesCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// The sequence is stored as given, so a handler enumerating it sees whatever the sequence
        /// yields at that time.
        /// </summary>
        public GetContentTypesCompletedEventArgs(IEnumerable<string> contentTypes, Exception error, bool cancelled)
        {
            ContentTypes = contentTypes;
            Error = error;
            Cancelled = cancelled;
        }

        public IEnumerable<string> ContentTypes { get; private set; }
        public Exception Error { get; private set; }
        public bool Cancelled { get; private set; }
    }
}
