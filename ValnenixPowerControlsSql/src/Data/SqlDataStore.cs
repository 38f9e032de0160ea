/*
 * Presents one open database as a node whose children are DatabaseTable objects, built anew from
 * the table list provider on each GetChildren call. Each table gets its own TableRowsList, which
 * reads column definitions and at most MaxRows rows only when Load is called and keeps them for
 * sorting and cell lookup. Whether a store is a paste target is fixed once from its DataStoreType
 * and decides which operations its tables and views offer. TableCollectionList is the grid of a
 * store's tables and views, filled from GetChildren on Load. DatabasesInInstanceObjectProvider
 * holds the database nodes of a server instance, added and removed by key.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Valnenix.Controls;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SQL;

namespace Valnenix.Data.Sql
{
    /// <summary>
    /// An open database, source or target: its children are its tables and views, its list is
    /// the list of them. Tables of a source can be copied and exported; tables can be pasted into
    /// a target database.
    /// </summary>
    public class SqlDataStore : IPowerControlsDataStore, ISupportAsyncOperationInfo
    {
        /// <summary>
        /// All three fields hold the same DbTableProvider passed to the constructor.
        /// </summary>
        private readonly IDbTableListProvider tableListProvider;
        private readonly IDbPerformActionOnTableProvider rowProvider;
        private readonly IDbTableColumnProvider columnProvider;
        /// <summary>
        /// True only for SqlServer stores; it decides both the operations given to children and
        /// whether Paste is allowed.
        /// </summary>
        private readonly bool isTarget;
        private TableCollectionList list;

        public SqlDataStore(string key, string displayName, string fullDisplayName, DataStoreType dataStoreType,
                            DbTableProvider tableProvider)
        {
            Key = key;
            DisplayName = displayName;
            FullDisplayName = fullDisplayName;
            DataStoreType = dataStoreType;
            isTarget = dataStoreType == DataStoreType.SqlServer;
            tableListProvider = tableProvider;
            rowProvider = tableProvider;
            columnProvider = tableProvider;
        }

        public string Key { get; set; }
        public string DisplayName { get; private set; }
        public string FullDisplayName { get; private set; }
        public string DisplayPath { get { return FullDisplayName; } }
        public DataStoreType DataStoreType { get; private set; }
        public bool HasRbsProviders { get { return false; } }
        public PowerControlsObjectType ObjectType { get { return PowerControlsObjectType.DataStore; } }
        public AsyncOperationInfo AsyncOperationInfo { get; set; }

        public IPowerControlsList List
        {
            // The list is created on first access and the same instance is returned after that.
            get { return list ?? (list = new TableCollectionList(this)); }
        }

        public Operations GetOperationsAllowed(Operations operations)
        {
            // Without a source object nothing is allowed on the store itself.
            return Operations.None;
        }

        public Operations GetOperationsAllowed(Operations operations, IPowerControlsObject sourceObject)
        {
            // The result masks what was asked for: asking Copy | Paste on a target with a table
            // gives Paste, asking only Copy gives None.
            return isTarget && sourceObject is DatabaseTable ? operations & Operations.Paste : Operations.None;
        }

        public Operations GetOperationsAllowed(Operations operations, List<IPowerControlsObject> sourceObjects)
        {
            // A null or empty selection gives None, and one item that is not a DatabaseTable rules
            // out the whole set.
            return isTarget && sourceObjects != null && sourceObjects.Count > 0 && sourceObjects.All(o => o is DatabaseTable)
                       ? operations & Operations.Paste
                       : Operations.None;
        }

        public ICollection<IPowerControlsObject> GetChildren(PowerControlsObjectTypes types)
        {
            // Target tables take pastes and target views take nothing; on a source both tables and
            // views can be copied and exported.
            var tableOperations = isTarget ? Operations.Paste : Operations.Copy | Operations.Export;
            var viewOperations = isTarget ? Operations.None : Operations.Copy | Operations.Export;
            var children = new List<IPowerControlsObject>();
            // Each call queries the provider again, so repeated calls return new DatabaseTable
            // instances.
            children.AddRange(tableListProvider.GetTables().Select(t => CreateTable(t, tableOperations, PowerControlsObjectType.Table)));
            children.AddRange(tableListProvider.GetViews().Select(t => CreateTable(t, viewOperations, PowerControlsObjectType.SqlView)));
            return children;
        }

        public int GetChildCount(PowerControlsObjectTypes types)
        {
            return tableListProvider.GetTables().Count() + tableListProvider.GetViews().Count();
        }

        /// <summary>
        /// Item-by-item enumeration yields nothing; tables are reached through GetChildren and List
        /// instead.
        /// </summary>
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

        public IPowerControlsDataStoreProperties GetProperties()
        {
            return GetProperties(DataStoreProperties.All);
        }

        public IPowerControlsDataStoreProperties GetProperties(DataStoreProperties properties)
        {
            // The names here are the only ones GetValue answers; each call counts tables and views
            // afresh.
            return new DataStorePropertyValues(new Dictionary<string, object>
            {
                { "Name", DisplayName },
                { "Location", FullDisplayName },
                { "Tables", tableListProvider.GetTables().Count() },
                { "Views", tableListProvider.GetViews().Count() }
            });
        }

        public PowerControlsObjectCounts GetChildCounts()
        {
            var counts = new PowerControlsObjectCounts();
            counts[PowerControlsObjectType.Table] = tableListProvider.GetTables().Count();
            counts[PowerControlsObjectType.SqlView] = tableListProvider.GetViews().Count();
            return counts;
        }

        public void Dispose()
        {
        }

        private DatabaseTable CreateTable(TableName tableName, Operations operations, PowerControlsObjectType type)
        {
            // The table carries the store's Key and name, and its row list shares the store's
            // providers.
            return new DatabaseTable(Key, tableName, DisplayName, new TableRowsList(tableName, columnProvider, rowProvider),
                                     operations, type);
        }

        private class DataStorePropertyValues : IPowerControlsDataStoreProperties
        {
            private readonly IDictionary<string, object> values;

            public DataStorePropertyValues(IDictionary<string, object> values)
            {
                this.values = values;
            }

            public object GetValue(string name)
            {
                object value;
                // An unknown property name gives null rather than throwing.
                return values.TryGetValue(name, out value) ? value : null;
            }
        }
    }

    /// <summary>The rows of a table or view for the grid; at most MaxRows are read.</summary>
    public class TableRowsList : IPowerControlsList, ISupportAsyncOperationInfo
    {
        public const int MaxRows = 10000;
        private readonly TableName tableName;
        private readonly IDbTableColumnProvider columnProvider;
        private readonly IDbPerformActionOnTableProvider rowProvider;
        /// <summary>
        /// Both lists start empty, so before Load the row count is 0 and every cell lookup gives
        /// null.
        /// </summary>
        private List<ColumnInformation> columns = new List<ColumnInformation>();
        private List<object[]> rows = new List<object[]>();

        public TableRowsList(TableName tableName, IDbTableColumnProvider columnProvider, IDbPerformActionOnTableProvider rowProvider)
        {
            this.tableName = tableName;
            this.columnProvider = columnProvider;
            this.rowProvider = rowProvider;
        }

        public AsyncOperationInfo AsyncOperationInfo { get; set; }
        public bool IsDataLimited { get; private set; }

        public void Load()
        {
            // Columns of unsupported types stay in the grid, but only supported ones are asked for
            // from the provider, so the values array follows the order of readable.
            columns = columnProvider.GetColumns(tableName).ToList();
            var readable = columns.Where(c => c.IsSupported()).ToList();
            var loaded = new List<object[]>();
            rowProvider.PerformActionOnRows(tableName, readable, values =>
            {
                // The check comes before the add: a 10001st row sets IsDataLimited and returns
                // false to stop reading, while a table of exactly 10000 rows is read whole and not
                // flagged.
                if (loaded.Count == MaxRows)
                {
                    IsDataLimited = true;
                    return false;
                }
                // Each value is put back at its full column position and unsupported columns get
                // null, e.g. columns A, B (unsupported), C with values [1, "x"] give [1, null,
                // "x"].
                loaded.Add(columns.Select(c => c.IsSupported() ? values[readable.IndexOf(c)] : null).ToArray());
                return true;
            });
            // The rows are replaced in one step once reading has finished.
            rows = loaded;
        }

        public void Clear()
        {
            rows = new List<object[]>();
        }

        public void ClearColumns()
        {
            columns = new List<ColumnInformation>();
        }

        public int GetRowCount()
        {
            return rows.Count;
        }

        public void Sort(string columnName, SortDirection direction)
        {
            int index = columns.FindIndex(c => c.Name == columnName);
            // An unknown column name leaves the row order as it is.
            if (index < 0)
                return;
            // OrderBy is stable and descending order reverses the ascending result, so rows with
            // equal values come out in reverse load order.
            var sorted = rows.OrderBy(r => r[index], Comparer<object>.Create(CompareValues)).ToList();
            if (direction == SortDirection.Descending)
                sorted.Reverse();
            rows = sorted;
        }

        public ReadOnlyCollection<ColumnInfo> GetColumnDefinitions()
        {
            return columns.Select(c => new ColumnInfo(c.Name, FlagsOf(c.Type))).ToList().AsReadOnly();
        }

        public object GetValue(int rowIndex, string columnName)
        {
            int index = columns.FindIndex(c => c.Name == columnName);
            // An unknown column or an out-of-range row gives null instead of throwing.
            return index < 0 || rowIndex < 0 || rowIndex >= rows.Count ? null : rows[rowIndex][index];
        }

        public IPowerControlsObject GetItem(int rowIndex)
        {
            return null;
        }

        private static int CompareValues(object x, object y)
        {
            if (x == null || y == null)
                return x == null ? (y == null ? 0 : -1) : 1;
            // Values of the same comparable type compare natively; mixed types or non-comparable
            // values compare by their text, so 10 against "9" compares "10" with "9" and sorts
            // first.
            if (x.GetType() == y.GetType() && x is IComparable)
                return ((IComparable)x).CompareTo(y);
            return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
        }

        private static ColumnInfoFlags FlagsOf(Type type)
        {
            // Any type not listed, string or Guid for example, is shown as Text.
            if (type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte))
                return ColumnInfoFlags.Integer;
            if (type == typeof(decimal) || type == typeof(double))
                return ColumnInfoFlags.Double;
            if (type == typeof(bool))
                return ColumnInfoFlags.Boolean;
            if (type == typeof(DateTime))
                return ColumnInfoFlags.DateTime;
            return ColumnInfoFlags.Text;
        }
    }

    /// <summary>The tables and views of a database, for the grid.</summary>
    public class TableCollectionList : IPowerControlsList, ISupportAsyncOperationInfo
    {
        /// <summary>
        /// These names serve both as the grid's column headers and as the keys GetValue matches.
        /// </summary>
        private const string NameColumn = "Name";
        private const string TypeColumn = "Type";
        private readonly SqlDataStore store;
        private List<IPowerControlsObject> tables = new List<IPowerControlsObject>();

        public TableCollectionList(SqlDataStore store)
        {
            this.store = store;
        }

        public AsyncOperationInfo AsyncOperationInfo { get; set; }
        public bool IsDataLimited { get { return false; } }

        public void Load()
        {
            // Loading asks the store again, which builds new table objects from the database's
            // current tables and views.
            tables = store.GetChildren(PowerControlsObjectTypes.None).ToList();
        }

        public void Clear()
        {
            tables = new List<IPowerControlsObject>();
        }

        public void ClearColumns()
        {
        }

        public int GetRowCount()
        {
            return tables.Count;
        }

        public void Sort(string columnName, SortDirection direction)
        {
            // Rows sort by the text of the column value, ignoring case; for an unknown column
            // every key is the empty string and the stable sort keeps the current order.
            var sorted = tables.OrderBy(t => Convert.ToString(GetValue(t, columnName)), StringComparer.CurrentCultureIgnoreCase).ToList();
            if (direction == SortDirection.Descending)
                sorted.Reverse();
            tables = sorted;
        }

        public ReadOnlyCollection<ColumnInfo> GetColumnDefinitions()
        {
            return new List<ColumnInfo> { new ColumnInfo(NameColumn, ColumnInfoFlags.Text), new ColumnInfo(TypeColumn, ColumnInfoFlags.Text) }.AsReadOnly();
        }

        public object GetValue(int rowIndex, string columnName)
        {
            // An out-of-range row gives null rather than throwing.
            return rowIndex < 0 || rowIndex >= tables.Count ? null : GetValue(tables[rowIndex], columnName);
        }

        public IPowerControlsObject GetItem(int rowIndex)
        {
            return rowIndex < 0 || rowIndex >= tables.Count ? null : tables[rowIndex];
        }

        private static object GetValue(IPowerControlsObject table, string columnName)
        {
            if (columnName == NameColumn)
                return table.DisplayName;
            // Anything that is not a view is shown as "Table".
            if (columnName == TypeColumn)
                return table.ObjectType == PowerControlsObjectType.SqlView ? "View" : "Table";
            return null;
        }
    }

    /// <summary>The databases open on a server instance.</summary>
    public class DatabasesInInstanceObjectProvider : IPowerControlsObjectProvider
    {
        /// <summary>
        /// Nodes stay in the order added; adding the same key twice keeps both, and RemoveNode
        /// drops every node with that key.
        /// </summary>
        private readonly List<IPowerControlsObject> databases = new List<IPowerControlsObject>();

        public void AddNode(IPowerControlsObject pcObject)
        {
            databases.Add(pcObject);
        }

        public void RemoveNode(string key)
        {
            databases.RemoveAll(d => d.Key == key);
        }

        public ICollection<IPowerControlsObject> GetNodes()
        {
            // Callers get a copy, so changing it does not touch the nodes held here.
            return databases.ToList();
        }
    }
}
