/*
 * Opens a connection for a given builder and fills the per-connection child container with what
 * that connection needs. Each of the two file-based builder kinds goes to its own named opener
 * after file dependencies are registered, and the opened SqlLib connection is then registered in
 * the child container. SQL Server builders get SQL Server dependencies, a new SqlConnection and a
 * closer for it. These components go into the container that the root container holds under the
 * key recomputed from the builder.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Unity;
using Valnenix.Controls;
using Valnenix.Data.MsDbFile;
using Valnenix.Data.MsSql;
using Valnenix.Data.Sql;
using Valnenix.Data.SqlLib;
using Valnenix.Logging;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Types.SQL;
using IDependencyRegistrator = Valnenix.PowerControls.Types.SQL.IDependencyRegistrator;

namespace Valnenix.PowerControls.Sql.ProcessManager
{
  public class DbConnectionFactory : IDbConnectionFactory
  {
    #region Members

    private IMsDbFileConnectionOpener _msDbBakFileConnectionOpener;
    private IMsDbFileConnectionOpener _msDbFileConnectionOpener;
    private IConnectionKeyGenerator _uniqueKeyGenerator;
    private IPcContainer _container;
    private IDependencyRegistrator _dependencyRegistrator;
    private ILog _logger;

    #endregion //Members

    #region Ctor
    /// <summary>
    /// The two openers share one interface and are told apart by their named Unity registrations.
    /// </summary>
    public DbConnectionFactory(IPcContainer container,
                               [Dependency("MsDbFileConnectionOpener")] IMsDbFileConnectionOpener msDbFileConnectionOpener,
                               [Dependency("MsDbBakFileConnectionOpener")] IMsDbFileConnectionOpener msDbBakFileConnectionOpener,
                               IDependencyRegistrator dependencyRegistrator,
                               IConnectionKeyGenerator uniqueKeyGenerator,
                               ILog logger)
    {
      _msDbFileConnectionOpener = msDbFileConnectionOpener;
      _msDbBakFileConnectionOpener = msDbBakFileConnectionOpener;
      _uniqueKeyGenerator = uniqueKeyGenerator;
      _container = container;
      _dependencyRegistrator = dependencyRegistrator;
      _logger = logger;
    }

    #endregion Ctor

    #region IDbConnectionFactory Members

    /// <summary>
    /// Chooses the path by the builder's runtime type. The async info reaches only the file paths,
    /// and an unknown builder type throws NotSupportedException.
    /// </summary>
    public OpenConnectionResult CreateDbConnection(DbConnectionStringBuilder connectionStringBuilder, string connectionKey, IPcContainer childContainer, IAsyncOperationProvider asyncOperationInfo)
    {
      //VDbFile
      if (connectionStringBuilder is MdfSqlLibConnectionStringBuilder)
        return CreateMdfSqlLibConnection(connectionStringBuilder, connectionKey, childContainer, asyncOperationInfo);
      else if (connectionStringBuilder is BakSqlLibConnectionStringBuilder)
      {
        return CreateBakSqlLibConnection(connectionStringBuilder, connectionKey, childContainer, asyncOperationInfo);
      }
      //SQL Server
      else if (connectionStringBuilder is SqlConnectionStringBuilder)
        return CreateSqlServerConnection(connectionStringBuilder, connectionKey, childContainer);
      else
        throw new NotSupportedException();
    }

    /// <summary>
    /// Forwards to the backup-file verifier and returns its integer result unchanged.
    /// </summary>
    public int TestDBBakFileConnection(string primaryfile, string keyFilepath, string keyPass)
    {
      return BakLibFileVerifier.LoadFile(primaryfile, keyFilepath, keyPass);
    }
    #endregion //IDbConnectionFactory Members

    #region Methods

    /// <summary>
    /// Dependencies are registered before the closer, and the result always reports the connection
    /// as opened; no Open call is made on the SqlConnection here.
    /// </summary>
    private OpenConnectionResult CreateSqlServerConnection(DbConnectionStringBuilder connectionStringBuilder, string connectionKey, IPcContainer childContainer)
    {
      _dependencyRegistrator.RegisterSqlServerDependecies(childContainer, connectionStringBuilder.ConnectionString, connectionKey);

      var sqlConnection = new SqlConnection(connectionStringBuilder.ConnectionString);

      RegisterDbConnectionCloserForSqlServer(connectionStringBuilder, sqlConnection);
      return new OpenConnectionResult(sqlConnection, true);
    }
    
    private OpenConnectionResult CreateBakSqlLibConnection(DbConnectionStringBuilder connectionStringBuilder, string connectionKey, IPcContainer childContainer, IAsyncOperationProvider asyncOperationInfo)
    {
      _dependencyRegistrator.RegisterMsDbFileDependecies(childContainer, connectionKey);

      // Child-container registration happens only when the opener reports success; otherwise the
      // result is returned as is and the caller disposes the container.
      var openResult = _msDbBakFileConnectionOpener.Open(asyncOperationInfo, connectionStringBuilder);
      if (openResult.IsOpened)
      {
        RegisterSqlLibConnectionInChildContainer(connectionStringBuilder, (SqlLibDbConnection)openResult.Connection);
      }
      return openResult;
    }

    private OpenConnectionResult CreateMdfSqlLibConnection(DbConnectionStringBuilder connectionStringBuilder, string connectionKey, IPcContainer childContainer, IAsyncOperationProvider asyncOperationInfo)
    {
      _dependencyRegistrator.RegisterMsDbFileDependecies(childContainer, connectionKey);

      var openResult = _msDbFileConnectionOpener.Open(asyncOperationInfo, connectionStringBuilder);
      if (openResult.IsOpened)
      {
        RegisterSqlLibConnectionInChildContainer(connectionStringBuilder, (SqlLibDbConnection)openResult.Connection);
      }

      return openResult;
    }

    private void RegisterDbConnectionCloserForSqlServer(DbConnectionStringBuilder connectionStringBuilder, SqlConnection sqlConnection)
    {
      var container = GetContainerForConnection(connectionStringBuilder);
      container.RegisterInstance<IDbConnectionCloser>(new SqlServerConnectionCloser(sqlConnection));
    }

    /// <summary>
    /// Recomputes the key from the builder and resolves the container registered under it. This
    /// matches the childContainer argument only when the generator yields the same key the caller
    /// used.
    /// </summary>
    private IPcContainer GetContainerForConnection(DbConnectionStringBuilder connectionStringBuilder)
    {
      var connectionKey = _uniqueKeyGenerator.CreateKeyFromConnectionStrBuilder(connectionStringBuilder);
      return _container.Resolve<IPcContainer>(connectionKey);
    }

    private void RegisterSqlLibConnectionInChildContainer(DbConnectionStringBuilder connectionStringBuilder, SqlLibDbConnection sqlLibDbConnection)
    {
      var childContainer = GetContainerForConnection(connectionStringBuilder);
      // Maps IDbConnection to SqlLibDbConnection and also registers the opened instance itself.
      // The validator is built from the builder cast to SqlLibConnectionStringBuilder.
      childContainer.RegisterType(typeof(IDbConnection), typeof(SqlLibDbConnection));
      childContainer.RegisterInstance(sqlLibDbConnection);
      childContainer.RegisterInstance<IMsDbFilesAvailableValidator>(new MsDbFilesAvailableValidator((SqlLibConnectionStringBuilder)connectionStringBuilder));
    }
    #endregion //Methods
  }
}
