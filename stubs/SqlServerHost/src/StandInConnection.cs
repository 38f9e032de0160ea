// Stand-in for a SQL Server instance: the connection to one of its databases (a SQLite file).
// Statements are written for SQL Server; the few parts of its syntax that SQLite doesn't parse
// are taken out before they run: the "(max)" length of a type.
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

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

        private class StandInCommand : DbCommand
        {
            private static readonly Regex MaxLength = new Regex(@"\(\s*max\s*\)", RegexOptions.IgnoreCase);
            private readonly SqliteCommand command;

            public StandInCommand(SqliteCommand command)
            {
                this.command = command;
            }

            public override string CommandText
            {
                get { return command.CommandText; }
                set { command.CommandText = value == null ? null : MaxLength.Replace(value, string.Empty); }
            }

            public override int CommandTimeout
            {
                get { return command.CommandTimeout; }
                set { command.CommandTimeout = value; }
            }

            public override CommandType CommandType
            {
                get { return command.CommandType; }
                set { command.CommandType = value; }
            }

            public override UpdateRowSource UpdatedRowSource
            {
                get { return command.UpdatedRowSource; }
                set { command.UpdatedRowSource = value; }
            }

            public override bool DesignTimeVisible
            {
                get { return command.DesignTimeVisible; }
                set { command.DesignTimeVisible = value; }
            }

            protected override DbConnection DbConnection
            {
                get { return command.Connection; }
                set { command.Connection = (SqliteConnection)value; }
            }

            protected override DbParameterCollection DbParameterCollection
            {
                get { return command.Parameters; }
            }

            protected override DbTransaction DbTransaction
            {
                get { return command.Transaction; }
                set { command.Transaction = (SqliteTransaction)value; }
            }

            public override void Cancel()
            {
                command.Cancel();
            }

            public override int ExecuteNonQuery()
            {
                return command.ExecuteNonQuery();
            }

            public override object ExecuteScalar()
            {
                return command.ExecuteScalar();
            }

            public override void Prepare()
            {
                command.Prepare();
            }

            protected override DbParameter CreateDbParameter()
            {
                return command.CreateParameter();
            }

            protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
            {
                return command.ExecuteReader(behavior);
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                    command.Dispose();
                base.Dispose(disposing);
            }
        }
    }
}
