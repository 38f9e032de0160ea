/*
 * Declares a factory that opens a connection from a string builder and key, using a child
 * container and an async operation provider, and returns an OpenConnectionResult.
 */
using System.Data.Common;
using System.Security;
using Valnenix.CLM.SharedTypes;
using Valnenix.Controls;
using Valnenix.Data.Sql;
using Valnenix.Diagnostics.AOP.Aspects;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Sql.DataWizard;
using Valnenix.PowerControls.Sql.Enumerations;

namespace Valnenix.PowerControls.Sql.ProcessManager
{
    public interface IDbConnectionFactory
    {
        OpenConnectionResult CreateDbConnection(DbConnectionStringBuilder connectionStringBuilder, string connectionKey, IPcContainer childContainer, IAsyncOperationProvider asyncOperationInfo);

        /// <summary>
        /// Returns an int rather than a connection; its three string parameters match those of
        /// IConnectionsManager.GetSpecialCaseError.
        /// </summary>
        int TestDBBakFileConnection(string primaryfile, string keyFilepath, string keyPass);
    }
}
