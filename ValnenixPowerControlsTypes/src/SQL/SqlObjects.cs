using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Types.Enumerations;

namespace Valnenix.PowerControls.Types.SQL
{
    /// <summary>
    /// The schema-qualified name of a table. Names compare without regard to case, as SQL Server's
    /// default collation does.
    /// </summary>
    public class TableName : IEquatable<TableName>
    {
        public const string DefaultSchema = "dbo";

        public TableName(string name)
            : this(DefaultSchema, name)
        {
        }

        public TableName(string schema, string name)
        {
            Schema = string.IsNullOrEmpty(schema) ? DefaultSchema : schema;
            Name = name ?? string.Empty;
        }

        public string Schema { get; private set; }
        public string Name { get; private set; }

        public bool Equals(TableName other)
        {
            return !ReferenceEquals(other, null) &&
                   string.Equals(Schema, other.Schema, StringComparison.OrdinalIgnoreCase) &&
                   string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TableName);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Schema) ^ StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }

        /// <summary>
        /// The name as the reports show it: schema.name.
        /// </summary>
        public override string ToString()
        {
            return Schema + "." + Name;
        }
    }

    /// <summary>
    /// A table (or view) of a source or target database. Which operations it allows is decided by
    /// its store when it creates it; a paste is only allowed from tables.
    /// </summary>
    public class DatabaseTable : IPowerControlsObject
    {
        private readonly Operations allowedOperations;

        public DatabaseTable(string key, TableName tableName, string displayPath, IPowerControlsList list,
                             Operations allowedOperations)
            : this(key, tableName, displayPath, list, allowedOperations, PowerControlsObjectType.Table)
        {
        }

        public DatabaseTable(string key, TableName tableName, string displayPath, IPowerControlsList list,
                             Operations allowedOperations, PowerControlsObjectType objectType)
        {
            Key = key;
            TableName = tableName;
            DisplayPath = displayPath;
            List = list;
            ObjectType = objectType;
            this.allowedOperations = allowedOperations;
        }

        public string Key { get; private set; }
        public TableName TableName { get; private set; }
        public string DisplayName { get { return TableName.ToString(); } }
        public string DisplayPath { get; private set; }
        public PowerControlsObjectType ObjectType { get; private set; }
        public IPowerControlsList List { get; private set; }

        public Operations GetOperationsAllowed(Operations operations)
        {
            return operations & allowedOperations & ~Operations.Paste;
        }

        public Operations GetOperationsAllowed(Operations operations, IPowerControlsObject sourceObject)
        {
            return sourceObject is DatabaseTable ? operations & allowedOperations : Operations.None;
        }

        public Operations GetOperationsAllowed(Operations operations, List<IPowerControlsObject> sourceObjects)
        {
            return sourceObjects != null && sourceObjects.Count > 0 && sourceObjects.All(o => o is DatabaseTable)
                       ? operations & allowedOperations
                       : Operations.None;
        }

        public ICollection<IPowerControlsObject> GetChildren(PowerControlsObjectTypes types)
        {
            return new List<IPowerControlsObject>();
        }

        public int GetChildCount(PowerControlsObjectTypes types)
        {
            return (types & PowerControlsObjectTypes.SqlRows) == PowerControlsObjectTypes.SqlRows && List != null
                       ? List.GetRowCount()
                       : 0;
        }

        public bool GetFirstItem(out IPowerControlsObject item, bool includeDiscussionFolderAsItem)
        {
            item = null;
            return false;
        }

        public bool GetNextItem(out IPowerControlsObject item)
        {
            item = null;
            return false;
        }

        public void CloseItemGet()
        {
        }

        public IEntryId<IPowerControlsObject> GetEntryId()
        {
            return null;
        }
    }

    /// <summary>
    /// A SQL Server instance in the target tree; its databases are the stores opened on it.
    /// </summary>
    public class SqlDatabaseInstance : IPowerControlsObject
    {
        public SqlDatabaseInstance(string text, IPowerControlsObjectProvider parent, string key, string displayPath)
        {
            DisplayName = text;
            Parent = parent;
            Key = key;
            DisplayPath = displayPath;
        }

        public IPowerControlsObjectProvider Parent { get; private set; }
        public string Key { get; private set; }
        public string DisplayName { get; private set; }
        public string DisplayPath { get; private set; }
        public PowerControlsObjectType ObjectType { get { return PowerControlsObjectType.SqlDatabaseInstance; } }
        public IPowerControlsList List { get { return null; } }

        public Operations GetOperationsAllowed(Operations operations)
        {
            return Operations.None;
        }

        public Operations GetOperationsAllowed(Operations operations, IPowerControlsObject sourceObject)
        {
            return Operations.None;
        }

        public Operations GetOperationsAllowed(Operations operations, List<IPowerControlsObject> sourceObjects)
        {
            return Operations.None;
        }

        /// <summary>
        /// The databases open on the instance (none when the instance itself is not open, only
        /// some of its databases).
        /// </summary>
        public ICollection<IPowerControlsObject> GetChildren(PowerControlsObjectTypes types)
        {
            return Parent == null ? new List<IPowerControlsObject>() : Parent.GetNodes();
        }

        public int GetChildCount(PowerControlsObjectTypes types)
        {
            return GetChildren(types).Count;
        }

        public bool GetFirstItem(out IPowerControlsObject item, bool includeDiscussionFolderAsItem)
        {
            item = null;
            return false;
        }

        public bool GetNextItem(out IPowerControlsObject item)
        {
            item = null;
            return false;
        }

        public void CloseItemGet()
        {
        }

        public IEntryId<IPowerControlsObject> GetEntryId()
        {
            return null;
        }
    }

    /// <summary>
    /// A file a process writes to (the target of a CSV export); its key is its path.
    /// </summary>
    public class PowerControlsFile : IPowerControlsObject
    {
        public PowerControlsFile(string path)
        {
            Key = path;
        }

        public string Key { get; private set; }
        public string DisplayName { get { return Path.GetFileName(Key); } }
        public string DisplayPath { get { return Key; } }
        public PowerControlsObjectType ObjectType { get { return PowerControlsObjectType.Unknown; } }
        public IPowerControlsList List { get { return null; } }

        public Operations GetOperationsAllowed(Operations operations)
        {
            return Operations.None;
        }

        public Operations GetOperationsAllowed(Operations operations, IPowerControlsObject sourceObject)
        {
            return operations & Operations.Export;
        }

        public Operations GetOperationsAllowed(Operations operations, List<IPowerControlsObject> sourceObjects)
        {
            return operations & Operations.Export;
        }

        public ICollection<IPowerControlsObject> GetChildren(PowerControlsObjectTypes types)
        {
            return new List<IPowerControlsObject>();
        }

        public int GetChildCount(PowerControlsObjectTypes types)
        {
            return 0;
        }

        public bool GetFirstItem(out IPowerControlsObject item, bool includeDiscussionFolderAsItem)
        {
            item = null;
            return false;
        }

        public bool GetNextItem(out IPowerControlsObject item)
        {
            item = null;
            return false;
        }

        public void CloseItemGet()
        {
        }

        public IEntryId<IPowerControlsObject> GetEntryId()
        {
            return null;
        }
    }

    /// <summary>
    /// The options of a table copy or export.
    /// </summary>
    public class SQLCopyDataOptions : ProcessDataOptions
    {
        /// <summary>
        /// The name the table gets on the target; null keeps the source name.
        /// </summary>
        public TableName NewTableName { get; set; }
    }

    /// <summary>
    /// Fills a connection's child container with the object model and providers of its store.
    /// Implemented by the program's data layer.
    /// </summary>
    public interface IDependencyRegistrator
    {
        void RegisterSqlServerDependecies(IPcContainer container, string connectionString, string connectionKey);
        void RegisterMsDbFileDependecies(IPcContainer container, string connectionKey);
    }
}

namespace Valnenix.PowerControls.Types.SQL.Enumerations
{
    /// <summary>
    /// The status a SQL process reports for an object.
    /// </summary>
    public enum SqlProcessStatus
    {
        Success,
        SuccessfulCopy,
        Skipped,
        RowsCopied,
        Error,
        CriticalError,
        ProcessError,
        ErrorButSqlError,
        SuccessfulButSqlError,
        SuccessfulButDuplicate,
        PKForcedCreateFailed,
        ResultingTableExists,
        InformationSchemaCreated,
        ColumnsCopiedAsBinary,
        TableHasReferentialIntegrityConstraints
    }
}

namespace Valnenix.PowerControls.Types.SQL.DbFile
{
    /// <summary>
    /// What the file engine found in a set of database files.
    /// </summary>
    public class MsDbFileInfo
    {
        public enum InfoResult
        {
            Success,
            FileNotFound,
            InvalidDbFile,
            UnsupportedDbFile,
            NotSupported,
            MissingDbFiles,
            InconsistentSet,
            PrivateKeyNotFound
        }

        public InfoResult Result { get; set; }
        public Valnenix.Data.DatabaseVersion DbVersion { get; set; }
        public Guid DbGuid { get; set; }
        public string PathToPrimaryDbFile { get; set; }
        public int LogCount { get; set; }
        public Exception Exception { get; set; }
    }
}

namespace Valnenix.PowerControls.Types.SQL.Export.CSV
{
    /// <summary>
    /// How a CSV export writes its values.
    /// </summary>
    public class CsvOptions
    {
        public CsvOptions()
        {
            Separator = ',';
            Quote = '"';
            IncludeHeader = true;
        }

        public char Separator { get; set; }
        public char Quote { get; set; }
        public bool IncludeHeader { get; set; }

        /// <summary>
        /// A value as it is written: quoted (with its quotes doubled) when it holds the separator,
        /// a quote or a line break; null as an empty field.
        /// </summary>
        public string FormatValue(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value.IndexOf(Separator) >= 0 || value.IndexOf(Quote) >= 0 || value.IndexOf('\r') >= 0 || value.IndexOf('\n') >= 0)
            {
                string q = Quote.ToString();
                return q + value.Replace(q, q + q) + q;
            }
            return value;
        }

        /// <summary>
        /// One line of values, without the line break.
        /// </summary>
        public string FormatLine(IEnumerable<string> values)
        {
            return string.Join(Separator.ToString(), values.Select(FormatValue));
        }
    }
}
