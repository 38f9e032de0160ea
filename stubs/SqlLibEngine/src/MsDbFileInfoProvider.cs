// Stand-in for the SQL Server file engine: reports on a set of data and log files before they are
// opened (primary file, database GUID and version, number of log files), as MsDbFileInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valnenix.Data;
using Valnenix.Data.SqlLib;

namespace Valnenix.PowerControls.Types.SQL.DbFile
{
    public interface IMsDbFileInfoProvider
    {
        MsDbFileInfo GetInfo(List<string> files, string keyFilePath, string keyPassword);
    }
}

namespace Valnenix.Data.MsDbFile
{
    using Valnenix.PowerControls.Types.SQL.DbFile;

    public class MsDbFileInfoProvider : IMsDbFileInfoProvider
    {
        public MsDbFileInfo GetInfo(List<string> files, string keyFilePath, string keyPassword)
        {
            var info = new MsDbFileInfo { DbVersion = DatabaseVersion.Unknown };

            var missing = files.FirstOrDefault(f => !File.Exists(f));
            if (missing != null)
            {
                info.Result = MsDbFileInfo.InfoResult.FileNotFound;
                info.Exception = new FileNotFoundException("Database file not found.", missing);
                return info;
            }
            if (!string.IsNullOrEmpty(keyFilePath) && !File.Exists(keyFilePath))
            {
                info.Result = MsDbFileInfo.InfoResult.PrivateKeyNotFound;
                info.Exception = new FileNotFoundException("Private key file not found.", keyFilePath);
                return info;
            }

            var primaryFiles = files.Where(f => string.Equals(Path.GetExtension(f), ".mdf", StringComparison.OrdinalIgnoreCase)).ToList();
            if (primaryFiles.Count == 0)
            {
                info.Result = MsDbFileInfo.InfoResult.MissingDbFiles;
                info.Exception = new InvalidOperationException("The file set has no primary data file.");
                return info;
            }
            if (primaryFiles.Count > 1)
            {
                info.Result = MsDbFileInfo.InfoResult.InconsistentSet;
                info.Exception = new InvalidOperationException("The file set has more than one primary data file.");
                return info;
            }

            var primary = primaryFiles[0];
            // Only the primary file's contents are checked, and only if it is one of this stub's
            // SQLite files; a real SQL Server primary file is reported as InvalidDbFile rather
            // than read, and secondary and log files are only checked to exist.
            if (!StandInDatabaseFile.IsStandInDatabase(primary))
            {
                info.Result = MsDbFileInfo.InfoResult.InvalidDbFile;
                info.Exception = new InvalidDataException("Not a database file the engine can read: " + primary);
                return info;
            }

            info.PathToPrimaryDbFile = primary;
            info.DbVersion = StandInDatabaseFile.ReadVersion(primary);
            info.DbGuid = StandInDatabaseFile.GetDatabaseGuid(primary);
            info.LogCount = files.Count(f => string.Equals(Path.GetExtension(f), ".ldf", StringComparison.OrdinalIgnoreCase));
            info.Result = info.DbVersion == DatabaseVersion.Unknown ? MsDbFileInfo.InfoResult.UnsupportedDbFile : MsDbFileInfo.InfoResult.Success;
            return info;
        }
    }
}
