// Stand-in for a SQL Server instance: the connection to one of its databases (a SQLite file).
// Statements are written for SQL Server; the few parts of its syntax that SQLite doesn't parse
// are taken out before they run: the "(max)" length of a type. Its commands read a datetime2 column
// as dates, as the file engine's do.
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Valnenix.Data.SqlLib;

namespace Valnenix.Data.MsSql
{
    public class StandInConnection : DbConnection
    {
        private readonly SqliteConnection connection;

        public StandInConnection(SqliteConnection connection)
        {
            this.connection = connection;
        }

        public override string ConnectionString
        {
            get { return connection.ConnectionString; }
            set { connection.ConnectionString = value; }
        }

        public override string Database { get { return connection.Database; } }
        public override string DataSource { get { return connection.DataSource; } }
        public override string ServerVersion { get { return connection.ServerVersion; } }
        public override ConnectionState State { get { return connection.State; } }

        public override void ChangeDatabase(string databaseName)
        {
            connection.ChangeDatabase(databaseName);
        }

        public override void Close()
        {
            connection.Close();
        }

        public override void Open()
        {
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
            return new StandInCommand(connection.CreateCommand());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                connection.Dispose();
            base.Dispose(disposing);
        }

        private class StandInCommand : SqlLibDbCommand
        {
            private static readonly Regex MaxLength = new Regex(@"\(\s*max\s*\)", RegexOptions.IgnoreCase);

            public StandInCommand(SqliteCommand command) : base(command)
            {
            }

            public override string CommandText
            {
                get { return base.CommandText; }
                set { base.CommandText = value == null ? null : MaxLength.Replace(value, string.Empty); }
            }
        }
    }
}
