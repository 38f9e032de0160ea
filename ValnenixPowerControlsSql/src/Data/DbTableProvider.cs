/*
 * Runs every schema read, row read and write through an IDbConnectionAccess. That access either
 * locks one connection that lives as long as a source, or hands each piece of work to a connection
 * manager with a server connection string. DbTableProvider lists tables and views from the ADO.NET
 * schema collections and turns each column row into a ColumnInformation. That object's SQL type
 * name and CLR type then decide how rows are read, how a target table is declared and which
 * columns count as unsupported. Table names are used without their schema, and every statement is
 * built from bracket-quoted names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Valnenix.PowerControls.Types.SQL;

namespace Valnenix.Data.Sql
{
    /// <summary>Gives the table providers the connection of their store.</summary>
    public interface IDbConnectionAccess
    {
        /// <summary>
        /// Runs work against the store's connection and returns its result; DbTableProvider
        /// materializes list results with ToList inside work, so nothing is read after Use returns.
        /// </summary>
        T Use<T>(Func<DbConnection, T> work);
    }

    /// <summary>A connection that stays open while its store is open (a source's).</summary>
    public class OpenConnectionAccess : IDbConnectionAccess
    {
        private readonly DbConnection connection;

        public OpenConnectionAccess(SqlLib.SqlLibDbConnection connection)
        {
            this.connection = connection;
        }

        public T Use<T>(Func<DbConnection, T> work)
        {
            // Locking the connection object stops work from several threads from running on the
            // single connection at the same time; a nested Use on the same thread re-enters the
            // lock.
            lock (connection)
            {
                return work(connection);
            }
        }
    }

    /// <summary>A server database, connected for each piece of work.</summary>
    public class ServerConnectionAccess : IDbConnectionAccess
    {
        private readonly IDbConnectionManager connectionManager;
        private readonly string connectionString;

        public ServerConnectionAccess(IDbConnectionManager connectionManager, string connectionString)
        {
            this.connectionManager = connectionManager;
            this.connectionString = connectionString;
        }

        public T Use<T>(Func<DbConnection, T> work)
        {
            // How the connection is opened, reused or closed around work is left to the connection
            // manager.
            return connectionManager.Execute(connectionString, work);
        }
    }

    /// <summary>
    /// Reads a database's tables, views, columns, foreign keys and rows through the ADO.NET
    /// schema collections, and creates tables and writes rows in a target database. Names are
    /// written as [name]; values go in as parameters.
    /// </summary>
    public class DbTableProvider : IDbTableListProvider, IDbTableColumnProvider, IDbTableDependencyProvider,
                                   IDbPerformActionOnTableProvider, IDbTableCreator, IDbTableRowWriter
    {
        /// <summary>
        /// Equals int.MaxValue. In ToColumnInformation a reported character length of this value
        /// gives a (max) type, as does a length of zero or less or one above 8000.
        /// </summary>
        private const int MaxLengthMarker = 2147483647;
        private readonly IDbConnectionAccess access;

        public DbTableProvider(IDbConnectionAccess access)
        {
            this.access = access;
        }

        public IEnumerable<TableName> GetTables()
        {
            // Keeps only rows whose TABLE_TYPE is "table" in any letter case, so views and other
            // types are left out, and sorts by name ignoring case; ToList runs the query while the
            // connection is still in hand.
            return access.Use(c => c.GetSchema("Tables").Rows.Cast<DataRow>()
                .Where(r => string.Equals(Convert.ToString(r["TABLE_TYPE"]), "table", StringComparison.OrdinalIgnoreCase))
                .Select(r => new TableName(Convert.ToString(r["TABLE_NAME"])))
                .OrderBy(t => t.Name, StringComparer.OrdinalIgnoreCase).ToList());
        }

        public IEnumerable<TableName> GetViews()
        {
            return access.Use(c => c.GetSchema("Views").Rows.Cast<DataRow>()
                .Select(r => new TableName(Convert.ToString(r["TABLE_NAME"])))
                .OrderBy(t => t.Name, StringComparer.OrdinalIgnoreCase).ToList());
        }

        public IEnumerable<ColumnInformation> GetColumns(TableName tableName)
        {
            // The restriction array limits the Columns collection by table name in its third
            // place. Rows are then checked against the name again, ignoring case, and sorted by
            // ORDINAL_POSITION so column indexes match the SELECT built in PerformActionOnRows.
            return access.Use(c => c.GetSchema("Columns", new[] { null, null, tableName.Name }).Rows.Cast<DataRow>()
                .Where(r => string.Equals(Convert.ToString(r["TABLE_NAME"]), tableName.Name, StringComparison.OrdinalIgnoreCase))
                .OrderBy(r => Convert.ToInt32(r["ORDINAL_POSITION"]))
                .Select(ToColumnInformation).ToList());
        }

        public IEnumerable<TableName> GetTableDependencies(TableName tableName)
        {
            // Each foreign key of this table yields the table it points to; a table referenced by
            // two keys appears twice, because duplicates are not removed.
            return access.Use(c => c.GetSchema("ForeignKeys").Rows.Cast<DataRow>()
                .Where(r => string.Equals(Convert.ToString(r["TABLE_NAME"]), tableName.Name, StringComparison.OrdinalIgnoreCase))
                .Select(r => new TableName(Convert.ToString(r["FKEY_TO_TABLE"])))
                .ToList());
        }

        public int GetRowCount(TableName tableName)
        {
            return access.Use(c =>
            {
                using (var command = c.CreateCommand())
                {
                    command.CommandText = "SELECT COUNT(*) FROM " + Quote(tableName.Name);
                    return Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                }
            });
        }

        /// <summary>
        /// Reads the rows in the order the table gives them; the action returns false to stop.
        /// Null values come as null.
        /// </summary>
        public int PerformActionOnRows(TableName tableName, IList<ColumnInformation> columns, Func<object[], bool> action)
        {
            return access.Use(c =>
            {
                using (var command = c.CreateCommand())
                {
                    // Columns are selected by name in the order given, so reader ordinal i always
                    // matches columns[i].
                    command.CommandText = "SELECT " + string.Join(", ", columns.Select(col => Quote(col.Name))) + " FROM " + Quote(tableName.Name);
                    using (var reader = command.ExecuteReader())
                    {
                        int count = 0;
                        while (reader.Read())
                        {
                            var values = new object[columns.Count];
                            for (int i = 0; i < values.Length; i++)
                            {
                                // DBNull becomes null before anything else; binary and row version
                                // columns are read as byte arrays, and every other column as the
                                // reader's own value.
                                values[i] = reader.IsDBNull(i) ? null : IsBinary(columns[i]) ? ReadBytes(reader, i) : reader.GetValue(i);
                            }
                            count++;
                            // The row on which the action returns false is still counted, so
                            // stopping on the third row returns 3.
                            if (!action(values))
                                break;
                        }
                        return count;
                    }
                }
            });
        }

        public bool TableExists(TableName tableName)
        {
            // Compares only the name, ignoring case and schema, against both tables and views, so
            // a view of the same name also counts; each call runs two schema queries.
            return GetTables().Concat(GetViews()).Any(t => string.Equals(t.Name, tableName.Name, StringComparison.OrdinalIgnoreCase));
        }

        public void CreateTable(TableName tableName, IEnumerable<ColumnInformation> columns)
        {
            var columnList = columns.ToList();
            // Each column becomes its name, target type and nullability: an Id int key and a
            // nullable Name nvarchar(50) give "[Id] int NOT NULL, [Name] nvarchar(50) NULL".
            var definitions = columnList.Select(col => Quote(col.Name) + " " + TargetTypeName(col) + (col.IsNullable ? " NULL" : " NOT NULL")).ToList();
            var keys = columnList.Where(col => col.IsPrimaryKey).Select(col => Quote(col.Name)).ToList();
            // Key columns form one composite PRIMARY KEY in column order; with no key columns the
            // table gets no key.
            if (keys.Count > 0)
                definitions.Add("PRIMARY KEY (" + string.Join(", ", keys) + ")");

            access.Use(c =>
            {
                using (var command = c.CreateCommand())
                {
                    command.CommandText = "CREATE TABLE " + Quote(tableName.Name) + " (" + string.Join(", ", definitions) + ")";
                    return command.ExecuteNonQuery();
                }
            });
        }

        /// <summary>Inserts the rows in one transaction; returns how many were written.</summary>
        public int WriteRows(TableName tableName, IList<ColumnInformation> columns, IEnumerable<object[]> rows)
        {
            // All rows share one command and one transaction, and nothing is committed until every
            // row has been inserted, so an exception part way through leaves the transaction
            // uncommitted.
            return access.Use(c =>
            {
                using (var transaction = c.BeginTransaction())
                using (var command = c.CreateCommand())
                {
                    command.Transaction = transaction;
                    command.CommandText = "INSERT INTO " + Quote(tableName.Name) + " (" + string.Join(", ", columns.Select(col => Quote(col.Name))) +
                                          ") VALUES (" + string.Join(", ", columns.Select((col, i) => "@p" + i)) + ")";
                    // There is one parameter per column, @p0, @p1 and so on, matching the VALUES
                    // list by index; no DbType is set, so the provider infers the type from each
                    // value.
                    var parameters = columns.Select((col, i) =>
                    {
                        var parameter = command.CreateParameter();
                        parameter.ParameterName = "@p" + i;
                        command.Parameters.Add(parameter);
                        return parameter;
                    }).ToList();

                    int written = 0;
                    foreach (var row in rows)
                    {
                        for (int i = 0; i < parameters.Count; i++)
                        {
                            // A null value is sent as DBNull.Value, which ADO.NET parameters need
                            // for SQL NULL; each row must hold at least as many values as there
                            // are columns.
                            parameters[i].Value = row[i] ?? DBNull.Value;
                        }
                        written += command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                    // written adds up the affected-row counts reported by each insert.
                    return written;
                }
            });
        }

        private static bool IsBinary(ColumnInformation column)
        {
            return column.Type == typeof(byte[]) || column.Type == typeof(UnsupportedBinarySqlType);
        }

        /// <summary>A binary value as its bytes, whatever type the column is read as otherwise.</summary>
        private static byte[] ReadBytes(DbDataReader reader, int ordinal)
        {
            // GetBytes with a null buffer returns the field's length, which sizes the array before
            // the second call copies the whole value.
            var bytes = new byte[reader.GetBytes(ordinal, 0, null, 0, 0)];
            reader.GetBytes(ordinal, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        public static string Quote(string name)
        {
            // Closing brackets inside the name are doubled so they cannot end the quoting early:
            // a]b becomes [a]]b].
            return "[" + name.Replace("]", "]]") + "]";
        }

        private static ColumnInformation ToColumnInformation(DataRow row)
        {
            // The type name is lower-cased first, so NVARCHAR and nvarchar map alike, and it
            // becomes the base of the SQL type name kept on the column.
            var dataType = Convert.ToString(row["DATA_TYPE"]).ToLowerInvariant();
            var sqlTypeName = dataType;
            var length = row["CHARACTER_MAXIMUM_LENGTH"] == DBNull.Value ? 0 : Convert.ToInt32(row["CHARACTER_MAXIMUM_LENGTH"]);
            var type = ClrType(dataType);
            if (type == typeof(string) || type == typeof(byte[]))
            {
                // Only char and binary types get a size: nvarchar with length 50 gives
                // nvarchar(50), while -1, 0, 9000 or MaxLengthMarker give nvarchar(max). Text,
                // ntext, xml, image and blob keep the bare name.
                if (dataType.Contains("char") || dataType.Contains("binary"))
                    sqlTypeName += length > 0 && length < MaxLengthMarker && length <= 8000 ? "(" + length + ")" : "(max)";
            }
            else if (type == typeof(decimal) && (dataType == "decimal" || dataType == "numeric") && row["NUMERIC_PRECISION"] != DBNull.Value)
            {
                // decimal and numeric with a reported precision get it plus the scale, a missing
                // scale counting as 0, so precision 18 and scale 2 give decimal(18,2); money keeps
                // the bare name.
                sqlTypeName += "(" + row["NUMERIC_PRECISION"] + "," + (row["NUMERIC_SCALE"] == DBNull.Value ? 0 : row["NUMERIC_SCALE"]) + ")";
            }

            // Any IS_NULLABLE value that is not a bool, such as a string or DBNull, counts as
            // nullable.
            bool isNullable = !(row["IS_NULLABLE"] is bool) || (bool)row["IS_NULLABLE"];
            // PRIMARY_KEY is read only when the collection has that column; otherwise no column is
            // a key and CreateTable adds no key.
            bool isPrimaryKey = row.Table.Columns.Contains("PRIMARY_KEY") && row["PRIMARY_KEY"] is bool && (bool)row["PRIMARY_KEY"];
            return new ColumnInformation(Convert.ToString(row["COLUMN_NAME"]), sqlTypeName, type, isNullable, isPrimaryKey);
        }

        /// <summary>
        /// The CLR type of a SQL Server column type. Types without a value the processes can
        /// write are unsupported; row versions are copied as their binary value.
        /// </summary>
        private static Type ClrType(string dataType)
        {
            // dataType arrives lower-cased from ToColumnInformation. integer maps to long and time
            // maps to DateTime, and any name not listed becomes UnsupportedSqlType.
            switch (dataType)
            {
                case "tinyint": return typeof(byte);
                case "smallint": return typeof(short);
                case "int": return typeof(int);
                case "integer":
                case "bigint": return typeof(long);
                case "bit": return typeof(bool);
                case "decimal":
                case "numeric":
                case "money":
                case "smallmoney": return typeof(decimal);
                case "float":
                case "real":
                case "double": return typeof(double);
                case "date":
                case "datetime":
                case "datetime2":
                case "smalldatetime":
                case "datetimeoffset":
                case "time": return typeof(DateTime);
                case "char":
                case "nchar":
                case "varchar":
                case "nvarchar":
                case "text":
                case "ntext":
                case "xml": return typeof(string);
                case "uniqueidentifier": return typeof(Guid);
                case "binary":
                case "varbinary":
                case "image":
                case "blob": return typeof(byte[]);
                case "timestamp":
                case "rowversion": return typeof(UnsupportedBinarySqlType);
                default: return typeof(UnsupportedSqlType);
            }
        }

        private static string TargetTypeName(ColumnInformation column)
        {
            // Row version columns are declared as varbinary(max), so the target holds their copied
            // bytes in an ordinary column; every other column, unsupported ones included, keeps
            // its source SQL type name.
            return column.Type == typeof(UnsupportedBinarySqlType) ? "varbinary(max)" : column.SqlTypeName;
        }
    }
}
