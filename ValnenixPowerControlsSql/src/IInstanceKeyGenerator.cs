/*
 * Declares two ways to derive an instance key string: from a connection string builder or from a
 * data store.
 */
using System.Data.Common;
using Valnenix.Diagnostics.AOP.Aspects;
using Valnenix.PowerControls.Types;

namespace Valnenix.PowerControls.Sql
{
    [HandleException]
    public interface IInstanceKeyGenerator
    {
        string GetInstanceKey(DbConnectionStringBuilder connectionString);

        string GetInstanceKeyFromDataStore(IPowerControlsDataStore dataStore);
    }
}
