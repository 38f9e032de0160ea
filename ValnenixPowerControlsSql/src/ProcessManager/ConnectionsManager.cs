/*
 * Keeps the set of open connections, each tied to a key and to its own child IoC container, which
 * is registered in the root container under that key. Registration computes the key, creates and
 * registers the child container, asks the connection factory to open the connection, and records
 * the entry; if the open fails, the container is disposed again. A SQL Server builder with no
 * Initial Catalog stands for a whole instance: a connection is registered for each of its
 * databases, then the instance, and then each database object is added to the instance's object
 * provider. Unregistering closes the connection through the container's closer before the
 * container is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Linq;
using Valnenix.Controls;
using Valnenix.Data.Sql;
using Valnenix.Data.SqlLib;
using Valnenix.Logging;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.SQL;
using IDependencyRegistrator = Valnenix.PowerControls.Types.SQL.IDependencyRegistrator;

namespace Valnenix.PowerControls.Sql.ProcessManager
{
  public class ConnectionsManager : IConnectionsManager
  {
    #region Members

    private IConnectionKeyGenerator _uniqueKeyGenerator;
    /// <summary>
    /// ConnectionData defines no equality, so entries compare by reference; the registration
    /// checks, not the set, keep keys unique.
    /// </summary>
    private HashSet<ConnectionData> _openConnections = new HashSet<ConnectionData>();
    private IDbConnectionFactory _connectionFactory;
    private IProvidersFactory _providersFactory;
    private ILog _logger;
    /// <summary>
    /// Root container; each connection's child container is registered in it as a named
    /// IPcContainer, with the connection key as the name.
    /// </summary>
    private IPcContainer _container;

    #endregion //Members

    #region Ctor

    public ConnectionsManager(IConnectionKeyGenerator uniqueKeyGenerator, IDbConnectionFactory connectionFactory, IProvidersFactory providersFactory, ILog logger, IPcContainer container)
    {
      _uniqueKeyGenerator   = uniqueKeyGenerator;
      _connectionFactory    = connectionFactory;
      _providersFactory     = providersFactory;
      _logger               = logger;
      _container            = container;
    }

    #endregion //Ctor

    #region IConnectionManager Members

    #region Properties

    private object _mySyncObject = new object();

    /// <summary>
    /// No method in this class locks on this object, and _openConnections is a plain HashSet.
    /// </summary>
    public object SyncLock
    {
      get { return _mySyncObject; }
    }

    #endregion // Properties

    #region Methods

    public bool IsConnectionRegistered(DbConnectionStringBuilder csb)
    {
      if (csb == null)
      {
        throw new ArgumentNullException();
      }

      var connectionKey = _uniqueKeyGenerator.CreateKeyFromConnectionStrBuilder(csb);
      return IsConnectionRegistered(connectionKey, csb);
    }

    /// <summary>
    /// An exact key match always counts. A SQL Server database builder also counts when its
    /// instance is registered directly. An instance builder counts when the instance is registered
    /// or when any database the server lists for it is registered. Any other builder type counts
    /// only by exact key.
    /// </summary>
    private bool IsConnectionRegistered(string connectionKey, DbConnectionStringBuilder csb)
    {
      if (_openConnections.Any(x => x.Key == connectionKey))
        return true;

      if (csb is SqlConnectionStringBuilder)
      {
        string dataSource = csb["Data Source"].ToString();
        if (!IsDirectConnectionToSqlServerInstance(csb))
        {
          return IsRegisterInExistingConnectionToInstance(dataSource);
        }
        else
        {
          // HasConnectionRegisteredFromSameSqlInstance asks the databases provider for the
          // server's database names, so this branch goes to the server.
          return IsInstanceRegisterd(dataSource) || HasConnectionRegisteredFromSameSqlInstance(csb);
        }
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Returns false without opening anything when IsConnectionRegistered already covers the
    /// builder. Otherwise a database or file builder opens one connection, and an instance builder
    /// goes through the per-database-then-instance sequence.
    /// </summary>
    public bool TryRegisterSqlServerConnection(DbConnectionStringBuilder csb)
    {
      if (IsConnectionRegistered(csb))
        return false;

      if (!IsDirectConnectionToSqlServerInstance(csb))
      {
        return TryRegisterSingleConnectionForSqlServer(csb);
      }
      else
      {
        return TryRegisterConnectionForSqlServerInstance(csb);
      }
    }

    /// <summary>
    /// The async operation info is required and is passed through to the factory's file opener.
    /// </summary>
    public bool TryRegisterMsDbFileConnection(DbConnectionStringBuilder csb, AsyncOperationInfo asyncOperationInfo)
    {
      if (asyncOperationInfo == null)
        throw new ArgumentNullException();

      if (IsConnectionRegistered(csb))
        return false;

      return TryRegisterSingleConnection(csb, asyncOperationInfo);
    }

    public int GetSpecialCaseError(string primaryfile, string keyFilepath, string keyPass)
    {
      return _connectionFactory.TestDBBakFileConnection(primaryfile, keyFilepath, keyPass);
    }

    /// <summary>
    /// SingleOrDefault throws InvalidOperationException if two entries share a key; an unknown key
    /// yields null.
    /// </summary>
    public IDbConnection FindConnection(String key)
    {
      if (String.IsNullOrEmpty(key))
        throw new ArgumentNullException();

      var conn = _openConnections.SingleOrDefault(x => x.Key == key);

      return conn == null ? null : conn.DbConnection;
    }

    public DbConnectionStringBuilder FindConnectionStringBuilder(String key)
    {
      if (String.IsNullOrEmpty(key))
        throw new ArgumentNullException();

      var conn = _openConnections.SingleOrDefault(x => x.Key == key);

      return conn == null ? null : conn.ConnectionStringBuilder;
    }

    /// <summary>
    /// The value is compared as a data source. The result holds the builders of SQL Server database
    /// entries (not the instance entry) whose data source matches it case-insensitively, copied
    /// into a list.
    /// </summary>
    public IEnumerable<DbConnectionStringBuilder> FindConnectionStringBuildersByPartialKey(string key)
    {
      return _openConnections
        .Where(x => IsDatabaseInSqlServerInstance(x, key))
        .Select(x => x.ConnectionStringBuilder).ToList();
    }

    public void UnregisterConnection(string key)
    {
      if (String.IsNullOrEmpty(key))
        throw new ArgumentNullException();

      var connectionData = _openConnections.SingleOrDefault(x => x.Key == key);

      if (connectionData == null)
        return;

      UnregisterConnection(connectionData);
    }

    /// <summary>
    /// SQL Server entries get their related cleanup first; then this entry's connection, set
    /// membership and child container are destroyed.
    /// </summary>
    private void UnregisterConnection(ConnectionData connectionData)
    {
      if (connectionData.IsSqlServerConnection)
      {
        UnregisterSqlConnection(connectionData);
      }
      //destroy the connection data
      UnregisterConnectionData(connectionData);
    }

    /// <summary>
    /// For an instance entry, every database entry on the same data source is unregistered first.
    /// Each of those removes its node from this instance's object provider while the instance's
    /// container is still alive. For a database entry, only its own node is removed from the
    /// instance provider.
    /// </summary>
    private void UnregisterSqlConnection(ConnectionData connectionData)
    {
      //unregister the SQL Server connection
      if (connectionData.IsDirectConnectionToSqlInstance)
      {
        //find all connection data open for databases in the same instance - unregister them as well
        var connections = _openConnections.Where(x => IsDatabaseInSqlServerInstance(x, connectionData.DataSource));
        // ToList takes a snapshot, because each call removes from _openConnections, and changing a
        // HashSet while enumerating it throws InvalidOperationException.
        connections.ToList().ForEach(x => UnregisterConnection(x));
      }
      else
      {
        //in case of database we have to unregister instance as well
        UnregisterDatabaseFromInstanceIfNeeded(connectionData);
      }
    }

    /// <summary>
    /// Does nothing when no direct instance entry exists for the database's data source, e.g. a
    /// database that was registered on its own.
    /// </summary>
    private void UnregisterDatabaseFromInstanceIfNeeded(ConnectionData connectionData)
    {
      var instanceConnectionData = _openConnections.SingleOrDefault(x => IsSqlServerInstance(x, connectionData.DataSource));
      if (instanceConnectionData == null)
        return;

      var databasesInInstanceObjectProvider = ResolveComponentFromChildContainer<IPowerControlsObjectProvider>(instanceConnectionData.Key);

      databasesInInstanceObjectProvider.RemoveNode(connectionData.Key);
    }

    /// <summary>
    /// Works on a snapshot and calls UnregisterConnectionData directly, so no object-provider nodes
    /// are removed first.
    /// </summary>
    public void UnregisterAllConections()
    {
      _openConnections.ToList().ForEach(x => UnregisterConnectionData(x));
    }

    /// <summary>
    /// The closer is resolved from the child container, so the connection must be closed before the
    /// container is disposed.
    /// </summary>
    private void UnregisterConnectionData(ConnectionData connectionData)
    {
      DestroyConnection(connectionData.Key, connectionData.DbConnection);
      _openConnections.Remove(connectionData);
      DestroyChildContainer(connectionData.Key);
    }

    private void DestroyChildContainer(string connectionKey)
    {
      ((IDisposable)_container.Resolve<IPcContainer>(connectionKey)).Dispose();
    }

    private void DestroyConnection(String connectionKey, IDbConnection dbConnection)
    {
      ResolveComponentFromChildContainer<IDbConnectionCloser>(connectionKey).CloseConnection();

      if (dbConnection != null)
        dbConnection.Dispose();
    }

    private bool TryRegisterSingleConnectionForSqlServer(DbConnectionStringBuilder csb)
    {
      return TryRegisterSingleConnection(csb);
    }

    /// <summary>
    /// The child container is registered under the key before the factory runs, because the factory
    /// resolves it by that key to register per-connection components. The container is disposed
    /// again when the factory throws (the exception is logged and rethrown) or reports the
    /// connection as not opened.
    /// </summary>
    private bool TryRegisterSingleConnection(DbConnectionStringBuilder csb, IAsyncOperationProvider asyncOperationInfo = null)
    {
      var connectionKey = _uniqueKeyGenerator.CreateKeyFromConnectionStrBuilder(csb);
      var childContainer = CreateChildContainer(connectionKey);

      var connectionOpened = false;
      OpenConnectionResult openConnectionResult;

      try
      {
        openConnectionResult = _connectionFactory.CreateDbConnection(csb, connectionKey, childContainer, asyncOperationInfo);

        if (openConnectionResult.IsOpened)
        {
          var newConnectionData = ConnectionData.Create(csb, openConnectionResult.Connection, connectionKey);
          _openConnections.Add(newConnectionData);

          connectionOpened = true;
        }
      }
      catch (Exception exc)
      {
        _logger.Error("CreateDbConnection failed", exc);
        DestroyChildContainer(connectionKey);
        throw;
      }

      if (!connectionOpened)
      {
        //Since we don't keep the new connection, let's clear the new child container
        DestroyChildContainer(connectionKey);
      }

      return connectionOpened;
    }
    private IPcContainer CreateChildContainer(String connectionKey)
    {
      var childContainer = _container.CreateChildContainer();
      _container.RegisterInstance(connectionKey, childContainer);
      return childContainer;
    }

    /// <summary>
    /// Example: an instance listing Sales and Hr first registers Sales and Hr. If both fail, all
    /// database entries for that data source are removed and false is returned. Otherwise the
    /// instance connection is opened. If that fails or throws, the database entries are removed
    /// again; only on success are they added as nodes to the instance's provider.
    /// </summary>
    private bool TryRegisterConnectionForSqlServerInstance(DbConnectionStringBuilder csb)
    {
      var result = RegisterConnectionForEachDatabaseInInstance(csb);
      if (!result)
      {
        // We register Database connections with callback to the Database Provider
        // The Database Provider registers DB Objects Providers =>
        // Instance Connection must be terminated prior to terminating database connections
        UnregisterDatabaseConnectionsOfInstance(csb);
        return false;
      }

      bool success = false;
      try
      {
        success = TryRegisterSingleConnectionForSqlServer(csb);
      }
      finally
      {
        // Database connections opened above are dropped again when the instance connection does not open.
        if (!success)
          UnregisterDatabaseConnectionsOfInstance(csb);
      }

      //add Databases objects providers to the instance object provider - once the instance connection is complited
      if (success)
        RegisterDatabasesInInstanceObjectProvider(csb);

      return success;
    }

    /// <summary>
    /// Removes every SQL Server database entry whose data source matches the builder's, whichever
    /// call registered it, and leaves any instance entry alone.
    /// </summary>
    private void UnregisterDatabaseConnectionsOfInstance(DbConnectionStringBuilder csb)
    {
      var dataSource = csb["Data Source"].ToString();
      var connectionsToBeRemoved = _openConnections.Where(x => IsDatabaseInSqlServerInstance(x, dataSource)).ToList();
      connectionsToBeRemoved.ForEach(x => UnregisterConnectionData(x));
    }

    /// <summary>
    /// Finds the instance entry by reference to the very builder that was registered, so this must
    /// receive that same object.
    /// </summary>
    private void RegisterDatabasesInInstanceObjectProvider(DbConnectionStringBuilder csb)
    {
      var instanceConnectionData = _openConnections.Single(x => x.ConnectionStringBuilder == csb);
      var databasesInInstanceObjectProvider = ResolveComponentFromChildContainer<IPowerControlsObjectProvider>(instanceConnectionData.Key);

      foreach (var databaseConnectionData in _openConnections.Where(x => IsDatabaseInSqlServerInstance(x, instanceConnectionData.DataSource)))
      {
        databasesInInstanceObjectProvider.AddNode(ResolveComponentFromChildContainer<IPowerControlsObject>(databaseConnectionData.Key));
      }
    }

    private T ResolveComponentFromChildContainer<T>(string key)
    {
      var childContainer = _container.Resolve<IPcContainer>(key);
      return childContainer.Resolve<T>();
    }

    /// <summary>
    /// Returns true when the server lists no databases or when at least one database connection
    /// registers. It returns false only when databases exist and none of them register; e.g. three
    /// names with one success gives true.
    /// </summary>
    private bool RegisterConnectionForEachDatabaseInInstance(DbConnectionStringBuilder csb)
    {
      IDatabasesProvider databasesProvider;

      databasesProvider = _providersFactory.CreateDatabasesProvider(csb.ConnectionString);

      var result = false;
      var dbNames = databasesProvider.GetDatabaseNames();

      if (!dbNames.Any())
        return true;

      foreach (var databaseName in dbNames)
      {
        // Each database copies the instance connection string and changes only Initial Catalog, so
        // it shares the instance's data source and credentials.
        var databaseCsb = new SqlConnectionStringBuilder(csb.ConnectionString) { InitialCatalog = databaseName };
        if (TryRegisterSingleConnectionForSqlServer(databaseCsb))
          result = true;
      }

      return result;
    }

    /// <summary>
    /// 'Data Source=HOST1' alone is an instance connection; adding 'Initial Catalog=Sales' makes it
    /// a database connection. Non-SQL builders always give false.
    /// </summary>
    private bool IsDirectConnectionToSqlServerInstance(DbConnectionStringBuilder csb)
    {
      var sqlCsb = csb as SqlConnectionStringBuilder;
      return (sqlCsb != null && String.IsNullOrEmpty(sqlCsb.InitialCatalog));
    }

    private bool IsInstanceRegisterd(String dataSource)
    {
      return _openConnections.Any(x => x.IsDirectConnectionToSqlInstance && x.DataSource.Equals(dataSource, StringComparison.OrdinalIgnoreCase));
    }

    private bool IsRegisterInExistingConnectionToInstance(String dataSource)
    {
      return _openConnections.Where(x => x.IsDirectConnectionToSqlInstance).Any(x =>
                                       x.DataSource.Equals(dataSource, StringComparison.OrdinalIgnoreCase));
    }

    private bool IsSqlServerInstance(ConnectionData connectionData, string dataSource)
    {
      return connectionData.DataSource.Equals(dataSource, StringComparison.OrdinalIgnoreCase) && connectionData.IsDirectConnectionToSqlInstance;
    }

    private bool IsDatabaseInSqlServerInstance(ConnectionData connectionData, string dataSource)
    {
      return connectionData.IsSqlServerConnection && connectionData.DataSource.Equals(dataSource, StringComparison.OrdinalIgnoreCase) && !connectionData.IsDirectConnectionToSqlInstance;
    }

    /// <summary>
    /// Builds a database builder for each name the server lists and checks it with the public
    /// IsConnectionRegistered, stopping at the first hit.
    /// </summary>
    private bool HasConnectionRegisteredFromSameSqlInstance(DbConnectionStringBuilder csb)
    {
      var dbNames = _providersFactory.CreateDatabasesProvider(csb.ConnectionString).GetDatabaseNames();
      foreach (var dbName in dbNames)
      {
        SqlConnectionStringBuilder dbCsb = new SqlConnectionStringBuilder(csb.ConnectionString);
        dbCsb.InitialCatalog = dbName;
        if (IsConnectionRegistered(dbCsb))
          return true;
      }
      return false;
    }
    #endregion // Methods

    #region ConnectionData class

    private class ConnectionData
    {
      public IDbConnection DbConnection { get; private set; }
      /// <summary>
      /// 'true' if a connection either direct to a SQL server instance or a database within
      /// </summary>
      public bool IsSqlServerConnection { get; private set; }
      /// <summary>
      /// SQL server instance in case of a SQL connection, database files in case of a file connection
      /// </summary>
      public string DataSource { get; private set; }
      /// <summary>
      /// 'true' in case of a SQL connection direct to a SQL instance
      /// </summary>
      public bool IsDirectConnectionToSqlInstance { get; private set; }
      public DbConnectionStringBuilder ConnectionStringBuilder { get; private set; }
      public string Key { get; private set; }

      /// <summary>
      /// SQL builders set the SQL flag and derive the instance flag from an empty Initial Catalog.
      /// File builders use their database files as the data source and leave IsSqlServerConnection
      /// false. Any other builder type throws NotSupportedException.
      /// </summary>
      public static ConnectionData Create(DbConnectionStringBuilder csb, IDbConnection dbConnection, string key)
      {
        var connectionData = new ConnectionData();
        connectionData.DbConnection = dbConnection;
        connectionData.ConnectionStringBuilder = csb;
        connectionData.Key = key;

        //SQL connection string
        if (csb is SqlConnectionStringBuilder)
        {
          SqlConnectionStringBuilder sqlCsb = csb as SqlConnectionStringBuilder;
          connectionData.DataSource = sqlCsb.DataSource;
          connectionData.IsDirectConnectionToSqlInstance = String.IsNullOrEmpty(sqlCsb.InitialCatalog);
          connectionData.IsSqlServerConnection = true;
        }
        else if (csb is SqlLibConnectionStringBuilder)
        {
          //VDbFile connection string
          connectionData.DataSource = (csb as SqlLibConnectionStringBuilder).DatabaseFiles;
          connectionData.IsDirectConnectionToSqlInstance = false;
        }
        else
          throw new NotSupportedException();

        return connectionData;
      }
    }
    #endregion // ConnectionData class

    #endregion // IConnectionManager Members
  }
}
