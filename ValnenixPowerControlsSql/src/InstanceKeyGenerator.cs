/*
 * Builds keys that identify a server instance rather than a single database. For SQL Server
 * connection strings the catalog is cleared first, so two databases on one server get the same
 * key. A data store is keyed by first finding its connection string builder through the
 * connections manager.
 */
using System.Data.Common;
using System.Data.SqlClient;

using Valnenix.Data.Sql;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Sql.ProcessManager;

namespace Valnenix.PowerControls.Sql
{
	/// <summary>
	/// Generates unique keys to represent the server instance(s) that are available.
	/// </summary>
	public class InstanceKeyGenerator : IInstanceKeyGenerator
	{
		private readonly IConnectionKeyGenerator _connectionKeyGenerator;

        private readonly IConnectionsManager _connectionsManager;

		public InstanceKeyGenerator(IConnectionKeyGenerator connectionKeyGenerator, IConnectionsManager connectionsManager)
		{
			_connectionKeyGenerator = connectionKeyGenerator;
            _connectionsManager = connectionsManager;
		}

		public string GetInstanceKey(DbConnectionStringBuilder connectionString)
		{
			if (connectionString is SqlConnectionStringBuilder)
			{
				// Working on a copy leaves the caller's builder and its catalog unchanged.
				SqlConnectionStringBuilder copy =
					new SqlConnectionStringBuilder(connectionString.ConnectionString);
				// Nullify the catalog to only get connections to the instance
				copy.InitialCatalog = "";
				return _connectionKeyGenerator.CreateKeyFromConnectionStrBuilder(copy);
			}
			// Other builder types are keyed as they are, with any catalog still included.
			return _connectionKeyGenerator.CreateKeyFromConnectionStrBuilder(connectionString);
		}

		public string GetInstanceKeyFromDataStore(IPowerControlsDataStore dataStore)
		{
		    // The data store's key selects the connection string builder from the shared
		    // connections manager.
		    var connectionString = _connectionsManager.FindConnectionStringBuilder(dataStore.Key);
			return GetInstanceKey(connectionString);
		}
	}
}
