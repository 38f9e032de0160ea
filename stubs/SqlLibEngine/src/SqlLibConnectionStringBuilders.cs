// Stand-in for the SQL Server file engine: the connection-string builders that carry a source
// file set (primary file, all files, temp path, private key, log replay) to the engine.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace Valnenix.Data.SqlLib
{
    public enum SqlLibLogPlayMode
    {
        None,
        UntilEndOfFileSet
    }

    public abstract class SqlLibConnectionStringBuilder : DbConnectionStringBuilder
    {
        private const char FileSeparator = '|';

        public string PrimaryFile
        {
            get { return GetString("Primary File"); }
            set { this["Primary File"] = value ?? string.Empty; }
        }

        public string TempPath
        {
            get { return GetString("TempPath"); }
            set { this["TempPath"] = value ?? string.Empty; }
        }

        public string KeyFilePath
        {
            get { return GetString("KeyFilePath"); }
            set { this["KeyFilePath"] = value ?? string.Empty; }
        }

        public string KeyPassword
        {
            get { return GetString("KeyPassword"); }
            set { this["KeyPassword"] = value ?? string.Empty; }
        }

        public SqlLibLogPlayMode LogPlayMode
        {
            get
            {
                SqlLibLogPlayMode mode;
                return Enum.TryParse(GetString("LogPlayMode"), out mode) ? mode : SqlLibLogPlayMode.None;
            }
            set { this["LogPlayMode"] = value.ToString(); }
        }

        /// <summary>All files of the set, '|'-separated.</summary>
        public string DatabaseFiles
        {
            get { return GetString("DatabaseFiles"); }
        }

        public IEnumerable<string> DatabaseFilesList
        {
            get { return DatabaseFiles.Split(new[] { FileSeparator }, StringSplitOptions.RemoveEmptyEntries); }
        }

        public void AddBackupFiles(IEnumerable<string> files)
        {
            this["DatabaseFiles"] = string.Join(FileSeparator.ToString(), DatabaseFilesList.Concat(files));
        }

        protected string GetString(string key)
        {
            object value;
            return TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
        }
    }

    public class MdfSqlLibConnectionStringBuilder : SqlLibConnectionStringBuilder
    {
        public string DatabaseGuid
        {
            get { return GetString("Database Guid"); }
            set { this["Database Guid"] = value ?? string.Empty; }
        }

        public bool ValidateFileSet
        {
            get { return GetString("ValidateFileSet") == bool.TrueString; }
            set { this["ValidateFileSet"] = value.ToString(); }
        }
    }

    public class BakSqlLibConnectionStringBuilder : SqlLibConnectionStringBuilder
    {
        public string LogPlayFileName
        {
            get { return GetString("LogPlayFileName"); }
            set { this["LogPlayFileName"] = value ?? string.Empty; }
        }

        /// <summary>Retry waits in milliseconds; kept '|'-separated in the builder.</summary>
        public List<string> RetryTimes
        {
            get { return GetString("RetryTimes").Split(new[] { '|' }).Where(x => x.Length > 0).ToList(); }
            set { this["RetryTimes"] = string.Join("|", value ?? new List<string>()); }
        }
    }
}
