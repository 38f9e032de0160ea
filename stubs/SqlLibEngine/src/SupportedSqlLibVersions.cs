// Stand-in for the SQL Server file engine: the database versions (Valnenix.Data.DatabaseVersion,
// in the object model) that the engine can read. The stand-in reads the version from the SQLite file's user_version (see
// StandInDatabaseFile).
using System.Collections.Generic;

namespace Valnenix.Data
{
    public static class SupportedSqlLibVersions
    {
        private static readonly HashSet<DatabaseVersion> Supported = new HashSet<DatabaseVersion>
        {
            DatabaseVersion.SqlServer2008, DatabaseVersion.SqlServer2008R2, DatabaseVersion.SqlServer2012,
            DatabaseVersion.SqlServer2014, DatabaseVersion.SqlServer2016, DatabaseVersion.SqlServer2017,
            DatabaseVersion.SqlServer2019, DatabaseVersion.SqlServer2022
        };

        public static bool IsVersionSupported(DatabaseVersion version)
        {
            return Supported.Contains(version);
        }
    }
}
