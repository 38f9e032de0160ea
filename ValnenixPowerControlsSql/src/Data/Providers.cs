using System;
using System.Collections.Generic;
using System.Data.Common;
using Valnenix.PowerControls.Types.SQL;

namespace Valnenix.Data.Sql
{
    public interface IDbVersionInformationProvider
    {
        string GetServerVersion();

        bool IsSupported();
    }

    public interface IDatabasesProvider
    {
        IEnumerable<string> GetDatabaseNames();
    }

    /// <summary>The server-side providers of one connection string.</summary>
    public interface IProvidersFactory
    {
        IDbVersionInformationProvider CreateVersionInformationProvider(string connectionString);

        IDatabasesProvider CreateDatabasesProvider(string connectionString);
    }

    public interface IDbConnectionChecker
    {
        bool TryConnect(string connectionString);
    }

    /// <summary>Releases what an open connection holds when its store is closed.</summary>
    public interface IDbConnectionCloser
    {
        void CloseConnection();
    }

    /// <summary>Gives an open connection to the database a connection string names.</summary>
    public interface IDbConnectionProvider
    {
        DbConnection GetConnection(string connectionString);
    }

    /// <summary>Runs work on a connection that is opened for it and closed after it.</summary>
    public interface IDbConnectionManager
    {
        T Execute<T>(string connectionString, Func<DbConnection, T> work);
    }

    /// <summary>Runs SQL against a server database, its values given as parameters.</summary>
    public interface IDbExecutor
    {
        int ExecuteNonQuery(string connectionString, string commandText, IDictionary<string, object> parameters);
    }

    /// <summary>A column of a table: its name, SQL type and the CLR type its values have.</summary>
    public class ColumnInformation
    {
        public ColumnInformation(string name, string sqlTypeName, Type type, bool isNullable, bool isPrimaryKey)
        {
            Name = name;
            SqlTypeName = sqlTypeName;
            Type = type;
            IsNullable = isNullable;
            IsPrimaryKey = isPrimaryKey;
        }

        public string Name { get; private set; }
        public string SqlTypeName { get; private set; }
        public Type Type { get; private set; }
        public bool IsNullable { get; private set; }
        public bool IsPrimaryKey { get; private set; }

        public bool IsSupported()
        {
            return Type != typeof(UnsupportedSqlType) && Type != typeof(UnsupportedBinarySqlType);
        }
    }

    /// <summary>Marks a column whose type can be neither copied nor exported.</summary>
    public sealed class UnsupportedSqlType
    {
    }

    /// <summary>Marks a column whose type is copied as its binary value.</summary>
    public sealed class UnsupportedBinarySqlType
    {
    }

    public interface IDbTableColumnProvider
    {
        IEnumerable<ColumnInformation> GetColumns(TableName tableName);
    }

    /// <summary>The tables a table refers to through its foreign keys.</summary>
    public interface IDbTableDependencyProvider
    {
        IEnumerable<TableName> GetTableDependencies(TableName tableName);
    }

    public class TableDependencyComparer : IEqualityComparer<TableName>
    {
        public bool Equals(TableName x, TableName y)
        {
            return Equals((object)x, y);
        }

        public int GetHashCode(TableName obj)
        {
            return obj == null ? 0 : obj.GetHashCode();
        }
    }

    public interface IDbTableCreator
    {
        bool TableExists(TableName tableName);

        void CreateTable(TableName tableName, IEnumerable<ColumnInformation> columns);
    }

    /// <summary>Runs an action on each row of a table, its values in column order.</summary>
    public interface IDbPerformActionOnTableProvider
    {
        int PerformActionOnRows(TableName tableName, IList<ColumnInformation> columns, Func<object[], bool> action);

        int GetRowCount(TableName tableName);
    }

    /// <summary>Writes rows into a table of a target database.</summary>
    public interface IDbTableRowWriter
    {
        int WriteRows(TableName tableName, IList<ColumnInformation> columns, IEnumerable<object[]> rows);
    }

    /// <summary>The tables and views of a database.</summary>
    public interface IDbTableListProvider
    {
        IEnumerable<TableName> GetTables();

        IEnumerable<TableName> GetViews();
    }
}
