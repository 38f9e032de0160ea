using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Valnenix.PowerControls.Types.Enumerations;

namespace Valnenix.PowerControls.Types
{
    /// <summary>
    /// An object of the model (data store, site, list, table, item ...) as the trees, lists and processes see it.
    /// </summary>
    public interface IPowerControlsObject
    {
        string Key { get; }
        string DisplayName { get; }
        string DisplayPath { get; }
        PowerControlsObjectType ObjectType { get; }
        IPowerControlsList List { get; }

        Operations GetOperationsAllowed(Operations operations);
        Operations GetOperationsAllowed(Operations operations, IPowerControlsObject sourceObject);
        Operations GetOperationsAllowed(Operations operations, List<IPowerControlsObject> sourceObjects);

        ICollection<IPowerControlsObject> GetChildren(PowerControlsObjectTypes types);
        int GetChildCount(PowerControlsObjectTypes types);

        bool GetFirstItem(out IPowerControlsObject item, bool includeDiscussionFolderAsItem);
        bool GetNextItem(out IPowerControlsObject item);
        void CloseItemGet();

        IEntryId<IPowerControlsObject> GetEntryId();
    }

    /// <summary>
    /// An identifier that finds an object again (search results keep it).
    /// </summary>
    public interface IEntryId<T>
    {
    }

    /// <summary>
    /// An opened store (a source database or a target server or farm).
    /// </summary>
    public interface IPowerControlsDataStore : IPowerControlsObject, IDisposable
    {
        new string Key { get; set; }
        string FullDisplayName { get; }
        Valnenix.Data.DataStoreType DataStoreType { get; }
        bool HasRbsProviders { get; }
        IPowerControlsDataStoreProperties GetProperties();
        IPowerControlsDataStoreProperties GetProperties(DataStoreProperties properties);
        PowerControlsObjectCounts GetChildCounts();
    }

    /// <summary>
    /// The properties of a data store, read by name.
    /// </summary>
    public interface IPowerControlsDataStoreProperties
    {
        object GetValue(string name);
    }

    /// <summary>
    /// The rows an object shows in the list view.
    /// </summary>
    public interface IPowerControlsList
    {
        void Load();
        void Clear();
        void ClearColumns();
        int GetRowCount();
        void Sort(string columnName, SortDirection direction);
        bool IsDataLimited { get; }
        ReadOnlyCollection<ColumnInfo> GetColumnDefinitions();
        object GetValue(int rowIndex, string columnName);
        IPowerControlsObject GetItem(int rowIndex);
    }

    /// <summary>
    /// The owner of a set of child objects (a server instance that holds its databases).
    /// </summary>
    public interface IPowerControlsObjectProvider
    {
        void AddNode(IPowerControlsObject pcObject);
        void RemoveNode(string key);
        ICollection<IPowerControlsObject> GetNodes();
    }

    /// <summary>
    /// The description of a list column.
    /// </summary>
    public class ColumnInfo
    {
        public string name;
        public string displayName;
        public Type dataType;
        public ColumnInfoFlags flags;

        public ColumnInfo(string name, ColumnInfoFlags flags)
            : this(name, name, typeof(string), flags)
        {
        }

        public ColumnInfo(string name, string displayName, Type dataType, ColumnInfoFlags flags)
        {
            this.name = name;
            this.displayName = displayName;
            this.dataType = dataType;
            this.flags = flags;
        }
    }

    /// <summary>
    /// How a list column is shown by default.
    /// </summary>
    public class DefaultColumnDisplayData
    {
        public DefaultColumnDisplayData(int displayIndex, bool visible, string displayName)
        {
            DisplayIndex = displayIndex;
            Visible = visible;
            DisplayName = displayName;
        }

        public int DisplayIndex { get; set; }
        public bool Visible { get; set; }
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// Raised when data is put on a program's clipboard.
    /// </summary>
    public class DataAddedEventArgs : EventArgs
    {
        public DataAddedEventArgs(object clipboardData)
        {
            ClipboardData = clipboardData;
        }

        public object ClipboardData { get; private set; }
    }
}

namespace Valnenix.Data
{
    /// <summary>
    /// The kind of a data store.
    /// </summary>
    public enum DataStoreType
    {
        Unknown,
        SqlLib,
        SqlServer,
        WebServices
    }

    /// <summary>
    /// The SQL Server version a database file or backup was written by.
    /// </summary>
    public enum DatabaseVersion
    {
        Unknown,
        SqlServer2005,
        SqlServer2008,
        SqlServer2008R2,
        SqlServer2012,
        SqlServer2014,
        SqlServer2016,
        SqlServer2017,
        SqlServer2019,
        SqlServer2022
    }
}
