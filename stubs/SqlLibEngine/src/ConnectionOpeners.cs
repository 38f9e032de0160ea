// Stand-in for the SQL Server file engine: opens a data-file set or a backup set. Both are read
// from the SQLite file that stands in for the primary file; any other file is refused the way the
// engine refuses a file it cannot read.
using System;
using System.Data.Common;
using Valnenix.Controls;
using Valnenix.Data.Sql;
using Valnenix.Data.SqlLib;

namespace Valnenix.Data.MsDbFile
{
    public interface IMsDbFileConnectionOpener
    {
        OpenConnectionResult Open(IAsyncOperationProvider asyncOperationInfo, DbConnectionStringBuilder connectionStringBuilder);
    }

    public interface IMsDbFileGetSqlLibVersionAdaptor
    {
        DatabaseVersion GetSqlLibVersion();
    }

    /// <summary>Reads the version of the open source from its connection.</summary>
    public class MsDbFileGetSqlLibVersionAdaptor : IMsDbFileGetSqlLibVersionAdaptor
    {
        private readonly SqlLibDbConnection connection;

        public MsDbFileGetSqlLibVersionAdaptor(SqlLibDbConnection connection)
        {
            this.connection = connection;
        }

        public DatabaseVersion GetSqlLibVersion()
        {
            return connection.Version;
        }
    }

    public abstract class SqlLibConnectionOpenerBase : IMsDbFileConnectionOpener
    {
        protected abstract string ScanProgressKey { get; }

        protected abstract void RefuseFile(string primaryFile);

        public OpenConnectionResult Open(IAsyncOperationProvider asyncOperationInfo, DbConnectionStringBuilder connectionStringBuilder)
        {
            var builder = (SqlLibConnectionStringBuilder)connectionStringBuilder;
            int scanId = asyncOperationInfo != null ? asyncOperationInfo.AddProgress(ScanProgressKey, 1, 0, true) : 0;

            // A file passes only if it is one of this stub's SQLite files; a real SQL Server data
            // or backup file is refused here too, whereas the engine, by this file's own header,
            // refuses only a file it cannot read.
            if (!StandInDatabaseFile.IsStandInDatabase(builder.PrimaryFile))
                RefuseFile(builder.PrimaryFile);

            var version = StandInDatabaseFile.ReadVersion(builder.PrimaryFile);
            if (asyncOperationInfo != null)
            {
                asyncOperationInfo.ReportProgress(scanId, null, 100, null);
                asyncOperationInfo.CheckHold();
                if (asyncOperationInfo.Canceled)
                    return new OpenConnectionResult(null, false);
                int tablesId = asyncOperationInfo.AddProgress("Valnenix.Data.MsDbFile.GetTables", 1, 0, true);
                var connection = new SqlLibDbConnection(builder, version);
                asyncOperationInfo.ReportProgress(tablesId, null, 100, null);
                return new OpenConnectionResult(connection, true);
            }
            return new OpenConnectionResult(new SqlLibDbConnection(builder, version), true);
        }
    }

    public class MsDbFileConnectionOpener : SqlLibConnectionOpenerBase
    {
        protected override string ScanProgressKey
        {
            get { return "Valnenix.Data.MsDbFile.ScanningLogsProgress"; }
        }

        protected override void RefuseFile(string primaryFile)
        {
            throw new SqlLibException(-1, "Not a database file the engine can read: " + primaryFile);
        }
    }

    // Registered by the program, called by nothing in it.
    public interface IMsDbFileConnectionStringValidator
    {
    }

    public class MsDbFileConnectionStringValidator : IMsDbFileConnectionStringValidator
    {
    }

    public interface IDbFileDatabaseFactory
    {
    }

    public class MsDbFileDatabaseFactory : IDbFileDatabaseFactory
    {
    }
}

namespace Valnenix.Data.MsDbBakFile
{
    using Valnenix.Data.MsDbFile;

    public class MsDbBakFileConnectionOpener : SqlLibConnectionOpenerBase
    {
        protected override string ScanProgressKey
        {
            get { return "Valnenix.Data.MsDbBakFile.ScanningBackup"; }
        }

        protected override void RefuseFile(string primaryFile)
        {
            throw new BakLibException("Not a backup file the engine can read: " + primaryFile);
        }
    }

    public class MsDbBakFileDatabaseFactory : IDbFileDatabaseFactory
    {
    }
}
