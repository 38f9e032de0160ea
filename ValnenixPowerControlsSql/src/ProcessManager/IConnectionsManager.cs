/*
 * Declares a registry of database connections keyed by strings, with operations to register, to
 * look up by exact or partial key, and to unregister one or all entries. Registration reports
 * success as a bool. SyncLock exposes one shared object that callers can lock on when several
 * threads use the registry.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Valnenix.Diagnostics.AOP.Aspects;

namespace Valnenix.PowerControls.Sql.ProcessManager
{
    [HandleException]
    public interface IConnectionsManager
    {
        /// <summary>
        ///     Provides a sync lock for multi-theaded operations
        /// </summary>
        object SyncLock { get; }

        bool IsConnectionRegistered(DbConnectionStringBuilder csb);

        bool TryRegisterSqlServerConnection(DbConnectionStringBuilder csb);

        /// <summary>
        /// Unlike the SQL Server variant, this one also takes an AsyncOperationInfo along with the
        /// builder.
        /// </summary>
        bool TryRegisterMsDbFileConnection(DbConnectionStringBuilder csb, Valnenix.Controls.AsyncOperationInfo asyncOperationInfo);

        int GetSpecialCaseError(string primaryfile, string keyFilepath, string keyPass);

        IDbConnection FindConnection(string key);

        DbConnectionStringBuilder FindConnectionStringBuilder(string key);

        /// <summary>
        /// Returns a sequence because a single partial key can match more than one registered
        /// builder.
        /// </summary>
        IEnumerable<DbConnectionStringBuilder> FindConnectionStringBuildersByPartialKey(string key);

        void UnregisterConnection(string key);

        void UnregisterAllConections();
    }
}
