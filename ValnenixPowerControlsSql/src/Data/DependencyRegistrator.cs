/*
 * Registers in one connection's child container the services that make up an open database. A SQL
 * Server connection string that names no database gets only a singleton holder of the instance's
 * databases. One that names a database gets a singleton server connection access, one shared
 * DbTableProvider behind the reading, creating and writing interfaces, and a singleton
 * SqlDataStore. An opened database file gets a SourceDataStore and a closer, both resolved later
 * from the open connection registered into the same container. The table interfaces map to
 * DbTableProvider, so they resolve to the one singleton instance per container.
 */
using System.Data.SqlClient;
using System.IO;
using Unity.Injection;
using Unity.Lifetime;
using Valnenix.Data.MsDbFile;
using Valnenix.Data.SqlLib;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.SQL;

namespace Valnenix.Data.Sql
{
    /// <summary>
    /// Fills the child container of a new connection: the store, its table providers and what
    /// closes it. A server connection without a database (an instance) gets the holder of the
    /// instance's databases.
    /// </summary>
    public class DependencyRegistrator : IDependencyRegistrator
    {
        public void RegisterSqlServerDependecies(IPcContainer container, string connectionString, string connectionKey)
        {
            // The builder parses the string, e.g. "Data Source=srv;Initial Catalog=Sales" gives
            // DataSource "srv" and InitialCatalog "Sales"; a malformed string throws here before
            // anything is registered.
            var builder = new SqlConnectionStringBuilder(connectionString);
            if (string.IsNullOrEmpty(builder.InitialCatalog))
            {
                // An instance connection gets no store, table providers or connection access; the
                // early return keeps it that way.
                container.RegisterType<IPowerControlsObjectProvider, DatabasesInInstanceObjectProvider>(new ContainerControlledLifetimeManager());
                return;
            }

            // The constructor chosen takes an IDbConnectionManager, resolved from the container,
            // and the connection string passed here as a fixed value.
            container.RegisterType<IDbConnectionAccess, ServerConnectionAccess>(new ContainerControlledLifetimeManager(),
                new InjectionConstructor(typeof(IDbConnectionManager), connectionString));
            RegisterTableProviders(container);
            // Creating and writing rows are offered only on server databases, the targets, and
            // share the singleton table provider registered just above.
            container.RegisterType<IDbTableCreator, DbTableProvider>();
            container.RegisterType<IDbTableRowWriter, DbTableProvider>();
            // The store's key is the connection key, its name the database and its full name the
            // server; SqlServer makes it a target, and the provider type is resolved from the
            // container.
            RegisterStore(container, new InjectionConstructor(connectionKey, builder.InitialCatalog, builder.DataSource, DataStoreType.SqlServer, typeof(DbTableProvider)));
        }

        public void RegisterMsDbFileDependecies(IPcContainer container, string connectionKey)
        {
            // The connection itself is registered once the engine has opened it; everything here
            // is built from it when first asked for.
            container.RegisterType<IDbConnectionAccess, OpenConnectionAccess>(new ContainerControlledLifetimeManager());
            RegisterTableProviders(container);
            container.RegisterType<IMsDbFileGetSqlLibVersionAdaptor, MsDbFileGetSqlLibVersionAdaptor>();
            container.RegisterType<IDbConnectionCloser, SqlLibConnectionCloser>();
            // The interface mappings below point at SqlDataStore, so they all resolve to this one
            // SourceDataStore instance.
            container.RegisterType<SqlDataStore, SourceDataStore>(new ContainerControlledLifetimeManager());
            container.RegisterType<IPowerControlsDataStore, SqlDataStore>();
            container.RegisterType<IPowerControlsObject, SqlDataStore>();
        }

        private static void RegisterTableProviders(IPcContainer container)
        {
            container.RegisterType<DbTableProvider, DbTableProvider>(new ContainerControlledLifetimeManager());
            container.RegisterType<IDbTableListProvider, DbTableProvider>();
            container.RegisterType<IDbTableColumnProvider, DbTableProvider>();
            container.RegisterType<IDbTableDependencyProvider, DbTableProvider>();
            container.RegisterType<IDbPerformActionOnTableProvider, DbTableProvider>();
        }

        /// <summary>
        /// The store is a singleton and both of its interfaces map to it, so every resolution in
        /// this container returns the same store.
        /// </summary>
        private static void RegisterStore(IPcContainer container, InjectionConstructor constructor)
        {
            container.RegisterType<SqlDataStore, SqlDataStore>(new ContainerControlledLifetimeManager(), constructor);
            container.RegisterType<IPowerControlsDataStore, SqlDataStore>();
            container.RegisterType<IPowerControlsObject, SqlDataStore>();
        }
    }

    /// <summary>A source database: named after its primary file, keyed by its file set.</summary>
    public class SourceDataStore : SqlDataStore
    {
        /// <summary>
        /// The key comes from the file's connection settings and the name from the primary file,
        /// e.g. "data\Sales.mdf" gives "Sales"; SqlLib makes the store a source, whose tables offer
        /// Copy and Export.
        /// </summary>
        public SourceDataStore(SqlLibDbConnection connection, DbTableProvider tableProvider, IConnectionKeyGenerator keyGenerator)
            : base(keyGenerator.CreateKeyFromConnectionStrBuilder(connection.ConnectionStringBuilder),
                   Path.GetFileNameWithoutExtension(connection.ConnectionStringBuilder.PrimaryFile),
                   connection.ConnectionStringBuilder.PrimaryFile, DataStoreType.SqlLib, tableProvider)
        {
        }
    }

    /// <summary>Closes an open source's connection, which releases its file.</summary>
    public class SqlLibConnectionCloser : IDbConnectionCloser
    {
        private readonly SqlLibDbConnection connection;

        public SqlLibConnectionCloser(SqlLibDbConnection connection)
        {
            this.connection = connection;
        }

        public void CloseConnection()
        {
            // Closing goes through the connection instance this closer was built with, the same
            // one the store reads from.
            connection.Close();
        }
    }
}
