// Stand-in for the SQL Server file engine's file-set check: the files of a stand-in content
// database are SQLite files (see ContentDatabaseSchema); a real data, log or backup file is not
// supported and any other file is not a database file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;
using Valnenix.Data.SharePoint;

namespace Valnenix.Data.SqlLib
{
    /// <summary>The files of a set belong to different databases.</summary>
    public class SqlLibDbGuidMismatchException : SqlLibException
    {
        public SqlLibDbGuidMismatchException(string message) : base(-1, message)
        {
        }
    }

    /// <summary>A file is not a database, log or backup file; the message is the file's path.</summary>
    public class SqlLibInvalidDatabaseFileException : SqlLibException
    {
        public SqlLibInvalidDatabaseFileException(string path) : base(-1, path)
        {
        }
    }

    /// <summary>The set has no primary data file and no backup.</summary>
    public class SqlLibMissingDatabaseFilesException : SqlLibException
    {
        public SqlLibMissingDatabaseFilesException(string message) : base(-1, message)
        {
        }
    }

    /// <summary>A document's content file kept outside the database could not be found.</summary>
    public class SqlLibMissingFileStreamFileException : SqlLibException
    {
        public SqlLibMissingFileStreamFileException(string fileName) : base(-1, fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }
    }

    public static class SqlLibConnectionStringBuilderExtensions
    {
        /// <summary>Adds the file paths of a list (such as a list box's items).</summary>
        public static void AddBackupFiles(this SqlLibConnectionStringBuilder builder, IEnumerable files)
        {
            var paths = new List<string>();
            foreach (object file in files)
            {
                paths.Add(Convert.ToString(file));
            }
            builder.AddBackupFiles(paths);
        }
    }

    public static class SqlLibFileVerifier
    {
        private static readonly string[] SqlServerFileExtensions = { ".mdf", ".ndf", ".ldf", ".bak", ".trn" };

        /// <summary>
        /// Checks that the files form one database's file set and reports the database, its SQL
        /// Server version, the count of each kind of file and the primary file (the backup when
        /// the set has no primary data file).
        /// </summary>
        public static void LoadFiles(List<string> files, bool allowPartialSet, out Guid databaseGuid, out DatabaseVersion databaseVersion,
                                     out int backupFileCount, out int logFileCount, out int databaseFileCount, out string primaryFile,
                                     string keyFilePath, string keyPassword)
        {
            databaseGuid = Guid.Empty;
            databaseVersion = DatabaseVersion.Unknown;
            backupFileCount = 0;
            logFileCount = 0;
            databaseFileCount = 0;
            primaryFile = null;
            string backupFile = null;

            if (files == null || files.Count == 0)
            {
                throw new SqlLibMissingDatabaseFilesException("No files were given.");
            }

            foreach (string file in files)
            {
                if (!File.Exists(file))
                {
                    throw new FileNotFoundException("File not found.", file);
                }
                if (!StandInDatabaseFile.IsStandInDatabase(file))
                {
                    if (Array.IndexOf(SqlServerFileExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
                    {
                        throw new NotSupportedException("The file format of " + file + " is not supported.");
                    }
                    throw new SqlLibInvalidDatabaseFileException(file);
                }

                Guid fileGuid;
                string role;
                using (SqliteConnection connection = ContentDatabaseSchema.Open(file, true))
                {
                    Dictionary<string, object> info;
                    try
                    {
                        List<Dictionary<string, object>> rows = ContentDatabaseSchema.Rows(connection, "SELECT DatabaseGuid, FileRole FROM DatabaseInformation");
                        info = rows.Count == 1 ? rows[0] : null;
                    }
                    catch (SqliteException)
                    {
                        info = null;
                    }
                    if (info == null || !Guid.TryParse(ContentDatabaseSchema.AsString(info["DatabaseGuid"]), out fileGuid))
                    {
                        throw new SqlLibInvalidDatabaseFileException(file);
                    }
                    role = ContentDatabaseSchema.AsString(info["FileRole"]) ?? string.Empty;
                }

                DatabaseVersion fileVersion = StandInDatabaseFile.ReadVersion(file);
                if (!SupportedSqlLibVersions.IsVersionSupported(fileVersion))
                {
                    throw new NotSupportedException("The database version of " + file + " is not supported.");
                }

                if (databaseGuid == Guid.Empty)
                {
                    databaseGuid = fileGuid;
                    databaseVersion = fileVersion;
                }
                else if (databaseGuid != fileGuid)
                {
                    throw new SqlLibDbGuidMismatchException("The files belong to different databases.");
                }

                switch (role.ToLowerInvariant())
                {
                    case "primary":
                        databaseFileCount++;
                        primaryFile = file;
                        break;
                    case "secondary":
                        databaseFileCount++;
                        break;
                    case "log":
                        logFileCount++;
                        break;
                    case "backup":
                        backupFileCount++;
                        backupFile = backupFile ?? file;
                        break;
                    default:
                        throw new SqlLibInvalidDatabaseFileException(file);
                }
            }

            if (primaryFile == null)
            {
                primaryFile = backupFile;
            }
            if (primaryFile == null)
            {
                throw new SqlLibMissingDatabaseFilesException("The file set has no primary data file and no backup.");
            }
        }
    }
}
