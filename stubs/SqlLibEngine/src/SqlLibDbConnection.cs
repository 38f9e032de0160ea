// Stand-in for the SQL Server file engine: the read-only connection to an opened source, over the
// SQLite file that stands in for the data file or backup.
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Valnenix.Data.SqlLib
{
    public class SqlLibDbConnection : DbConnection
    {
        private readonly SqliteConnection connection;

        public SqlLibDbConnection(SqlLibConnectionStringBuilder connectionStringBuilder, DatabaseVersion version)
        {
            ConnectionStringBuilder = connectionStringBuilder;
            Version = version;
            connection = StandInDatabaseFile.OpenReadOnly(connectionStringBuilder.PrimaryFile);
        }

        public SqlLibConnectionStringBuilder ConnectionStringBuilder { get; private set; }

        public DatabaseVersion Version { get; private set; }

        public override string ConnectionString
        {
            get { return ConnectionStringBuilder.ConnectionString; }
            set { }
        }

        public override string Database
        {
            get { return System.IO.Path.GetFileNameWithoutExtension(ConnectionStringBuilder.PrimaryFile); }
        }

        public override string DataSource
        {
            get { return ConnectionStringBuilder.PrimaryFile; }
        }

        public override string ServerVersion
        {
            get { return Version.ToString(); }
        }

        public override ConnectionState State
        {
            get { return connection.State; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new System.NotSupportedException();
        }

        public override void Close()
        {
            connection.Close();
        }

        public override void Open()
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();
        }

        public override DataTable GetSchema(string collectionName)
        {
            return connection.GetSchema(collectionName);
        }

        public override DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            return connection.GetSchema(collectionName, restrictionValues);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return connection.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlLibDbCommand(connection.CreateCommand());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                connection.Dispose();
            base.Dispose(disposing);
        }
    }
}
