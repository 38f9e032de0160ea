using System;

namespace Valnenix.PowerControls.Types.Enumerations
{
    /// <summary>
    /// The kind of an object of the model. Both programs' trees, reports and counts switch on it.
    /// </summary>
    public enum PowerControlsObjectType
    {
        Unknown = 0,
        DataStore,
        DataStoreProperties,
        DATA_ROOT,
        SiteCollection,
        Site,
        Web,
        List,
        HiddenList,
        Folder,
        HiddenFolder,
        Item,
        HiddenItem,
        Range,
        SqlDatabaseInstance,
        SqlTableCollection,
        Table,
        SqlView,
        TableRow,
        TreeViewBrokenDatabase,
        PointDataType,
        PointDataTypeSetting,
        PointId
    }

    /// <summary>
    /// The operations an object allows; GetOperationsAllowed answers with a set of them.
    /// </summary>
    [Flags]
    public enum Operations
    {
        None = 0,
        Copy = 1,
        Paste = 2,
        Export = 4
    }

    /// <summary>
    /// The kind of a process the process managers run.
    /// </summary>
    public enum ProcessType
    {
        Copy,
        Export,
        Delete
    }

    /// <summary>
    /// Which properties of a data store are read.
    /// </summary>
    public enum DataStoreProperties
    {
        All
    }

    /// <summary>
    /// Whether a store is opened as a source or as a target.
    /// </summary>
    public enum OpenDataStoreUsage
    {
        Source,
        Target
    }

    /// <summary>
    /// Sort direction of a model list.
    /// </summary>
    public enum SortDirection
    {
        Ascending,
        Descending
    }

    /// <summary>
    /// The value kinds of a list column.
    /// </summary>
    [Flags]
    public enum ColumnInfoFlags
    {
        None = 0,
        Text = 1,
        Integer = 2,
        Double = 4,
        Boolean = 8,
        DateTime = 16,
        File = 32,
        Metadata = 64
    }

    /// <summary>
    /// What a process does when it meets a critical issue (such as a missing site feature).
    /// </summary>
    public enum CopyCriticalIssueState
    {
        Prompt,
        IgnoreAll,
        SkipAll
    }

    /// <summary>
    /// Why the preprocessing of a backup set failed.
    /// </summary>
    public enum PreProcessExceptionType
    {
        NonBakFilesFailure,
        NoSqlBackupFoundFailure,
        MissingFullBackup,
        InconsistentBackupSet,
        LogGapsDetected,
        MissingFullStripeFailure,
        MissingDiffStripeFailure,
        MissingLogStripeFailure
    }
}
