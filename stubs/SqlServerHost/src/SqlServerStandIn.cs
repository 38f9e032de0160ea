// Stand-in for a SQL Server instance (no SQL Server runs here). A server is a folder named after
// the server name (Data Source; as in SQL Server, its case does not matter) under a root folder
// that the setting "SqlServerStandInRoot" names (app.config; empty means a folder under the
// user's temporary path); each of its databases is a SQLite file "<database>.sqlite" in that
// folder, read and written through Mono.Data.Sqlite. The login of the connection string is
// carried but not checked. A server name without a folder fails as an unreachable SQL Server
// does: with a SqlException (error 53); a database without a file fails as a login to a database
// that the server lacks (error 4060).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;
using Valnenix.Data.Sql;

namespace Valnenix.Data.MsSql
{
    public static class SqlServerStandIn
    {
        public const string DatabaseFileExtension = ".sqlite";
        private const int ServerNotFoundError = 53;
        private static string rootFolder;

        /// <summary>The folder that holds one folder per server.</summary>
        public static string RootFolder
        {
            get
            {
                if (string.IsNullOrEmpty(rootFolder))
                {
                    var configured = ConfigurationManager.AppSettings["SqlServerStandInRoot"];
                    rootFolder = string.IsNullOrEmpty(configured) ? Path.Combine(Path.GetTempPath(), "SqlServerStandIn") : configured;
                }
                return rootFolder;
            }
            set { rootFolder = value; }
        }

        public static string GetServerFolder(string dataSource)
        {
            var name = new string((dataSource ?? string.Empty).Trim().Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == '\\' ? '$' : c).ToArray());
            var folder = Directory.Exists(RootFolder)
                             ? Directory.GetDirectories(RootFolder).FirstOrDefault(d => string.Equals(Path.GetFileName(d), name, StringComparison.OrdinalIgnoreCase))
                             : null;
            if (name.Length == 0 || folder == null)
                throw CreateSqlException(ServerNotFoundError, dataSource,
                    "A network-related or instance-specific error occurred while establishing a connection to SQL Server. The server was not found or was not accessible.");
            return folder;
        }

        public static string GetDatabaseFile(SqlConnectionStringBuilder builder)
        {
            var file = Path.Combine(GetServerFolder(builder.DataSource), builder.InitialCatalog + DatabaseFileExtension);
            if (!File.Exists(file))
                throw CreateSqlException(4060, builder.DataSource, "Cannot open database \"" + builder.InitialCatalog + "\" requested by the login. The login failed.");
            return file;
        }

        public static IEnumerable<string> GetDatabaseNames(SqlConnectionStringBuilder builder)
        {
            return Directory.GetFiles(GetServerFolder(builder.DataSource), "*" + DatabaseFileExtension)
                            .Select(Path.GetFileNameWithoutExtension)
                            .OrderBy(n => n, StringComparer.OrdinalIgnoreCase)
                            .ToList();
        }

        /// <summary>
        /// SqlException has no public constructor; the stand-in builds one the way the client
        /// library does, so the program's SqlException handling sees the server's error number.
        /// </summary>
        private static SqlException CreateSqlException(int number, string server, string message)
        {
            var errorConstructor = typeof(SqlError).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance)
                                                   .First(c => c.GetParameters().Length == 8);
            var error = (SqlError)errorConstructor.Invoke(new object[] { number, (byte)0, (byte)20, server, message, string.Empty, 0, null });
            var errors = (SqlErrorCollection)typeof(SqlErrorCollection).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(null);
            typeof(SqlErrorCollection).GetMethod("Add", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(errors, new object[] { error });
            var create = typeof(SqlException).GetMethod("CreateException", BindingFlags.NonPublic | BindingFlags.Static, null,
                                                        new[] { typeof(SqlErrorCollection), typeof(string) }, null);
            return (SqlException)create.Invoke(null, new object[] { errors, "15.0" });
        }
    }

    public class SqlServerConnectionProvider : IDbConnectionProvider
    {
        public DbConnection GetConnection(string connectionString)
        {
            var file = SqlServerStandIn.GetDatabaseFile(new SqlConnectionStringBuilder(connectionString));
            var connection = new SqliteConnection("Data Source=" + file + ";Pooling=False");
            connection.Open();
            return new StandInConnection(connection);
        }
    }

    public class SqlServerVersionInformationProvider : IDbVersionInformationProvider
    {
        private readonly string connectionString;

        public SqlServerVersionInformationProvider(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>The version of the engine that keeps the server's databases.</summary>
        public string GetServerVersion()
        {
            Connect();
            return "SQLite " + SqliteConnection.SQLiteVersion;
        }

        public bool IsSupported()
        {
            Connect();
            return true;
        }

        /// <summary>Logs in as SQL Server does: to the server, and to the database that the connection names.</summary>
        private void Connect()
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            if (string.IsNullOrEmpty(builder.InitialCatalog))
                SqlServerStandIn.GetServerFolder(builder.DataSource);
            else
                SqlServerStandIn.GetDatabaseFile(builder);
        }
    }

    public class SqlServerDatabasesProvider : IDatabasesProvider
    {
        private readonly string connectionString;

        public SqlServerDatabasesProvider(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public IEnumerable<string> GetDatabaseNames()
        {
            return SqlServerStandIn.GetDatabaseNames(new SqlConnectionStringBuilder(connectionString));
        }
    }

    public class SqlServerProvidersFactory : IProvidersFactory
    {
        public IDbVersionInformationProvider CreateVersionInformationProvider(string connectionString)
        {
            return new SqlServerVersionInformationProvider(connectionString);
        }

        public IDatabasesProvider CreateDatabasesProvider(string connectionString)
        {
            return new SqlServerDatabasesProvider(connectionString);
        }
    }

    public class SqlServerConnectionChecker : IDbConnectionChecker
    {
        public bool TryConnect(string connectionString)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            try
            {
                if (string.IsNullOrEmpty(builder.InitialCatalog))
                    SqlServerStandIn.GetServerFolder(builder.DataSource);
                else
                    SqlServerStandIn.GetDatabaseFile(builder);
                return true;
            }
            catch (SqlException)
            {
                return false;
            }
        }
    }

    public class SqlServerConnectionCloser : IDbConnectionCloser
    {
        private readonly SqlConnection connection;

        public SqlServerConnectionCloser(SqlConnection connection)
        {
            this.connection = connection;
        }

        public void CloseConnection()
        {
            connection.Close();
        }
    }

    /// <summary>Opens a connection for each piece of work and closes it after.</summary>
    public class OpenCloseConnectionManager : IDbConnectionManager
    {
        private readonly IDbConnectionProvider connectionProvider;

        public OpenCloseConnectionManager(IDbConnectionProvider connectionProvider)
        {
            this.connectionProvider = connectionProvider;
        }

        public T Execute<T>(string connectionString, Func<DbConnection, T> work)
        {
            using (var connection = connectionProvider.GetConnection(connectionString))
            {
                return work(connection);
            }
        }
    }

    public class DbExecutor : IDbExecutor
    {
        private readonly IDbConnectionManager connectionManager;

        public DbExecutor(IDbConnectionManager connectionManager)
        {
            this.connectionManager = connectionManager;
        }

        public int ExecuteNonQuery(string connectionString, string commandText, IDictionary<string, object> parameters)
        {
            return connectionManager.Execute(connectionString, connection =>
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = commandText;
                    foreach (var pair in parameters ?? new Dictionary<string, object>())
                    {
                        var parameter = command.CreateParameter();
                        parameter.ParameterName = pair.Key;
                        parameter.Value = pair.Value ?? DBNull.Value;
                        command.Parameters.Add(parameter);
                    }
                    return command.ExecuteNonQuery();
                }
            });
        }
    }
}
