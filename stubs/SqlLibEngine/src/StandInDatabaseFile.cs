// Stand-in for the SQL Server file engine. No engine that reads SQL Server data files (.mdf/.ndf/
// .ldf) or backups is available, so this stand-in reads a SQLite database file in their place:
// a file counts as a database (or backup) only when it starts with the SQLite header; any other
// file (a real data file or backup included) is refused. The SQL Server version the file stands
// for is its "PRAGMA user_version" (the major version: 10 = 2008, 11 = 2012, ... 16 = 2022; 0
// means 2019).
using System;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;

namespace Valnenix.Data.SqlLib
{
    public static class StandInDatabaseFile
    {
        private static readonly byte[] Header = Encoding.ASCII.GetBytes("SQLite format 3\0");

        public static bool IsStandInDatabase(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return false;

            var buffer = new byte[Header.Length];
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                if (stream.Read(buffer, 0, buffer.Length) != buffer.Length)
                    return false;
            }
            for (int i = 0; i < Header.Length; i++)
            {
                if (buffer[i] != Header[i])
                    return false;
            }
            return true;
        }

        public static SqliteConnection OpenReadOnly(string path)
        {
            var connection = new SqliteConnection("Data Source=" + path + ";Read Only=True;Pooling=False");
            connection.Open();
            return connection;
        }

        public static DatabaseVersion ReadVersion(string path)
        {
            using (var connection = OpenReadOnly(path))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "PRAGMA user_version";
                return ToDatabaseVersion(Convert.ToInt32(command.ExecuteScalar()));
            }
        }

        public static DatabaseVersion ToDatabaseVersion(int majorVersion)
        {
            switch (majorVersion)
            {
                case 0: return DatabaseVersion.SqlServer2019;
                case 9: return DatabaseVersion.SqlServer2005;
                case 10: return DatabaseVersion.SqlServer2008;
                case 11: return DatabaseVersion.SqlServer2012;
                case 12: return DatabaseVersion.SqlServer2014;
                case 13: return DatabaseVersion.SqlServer2016;
                case 14: return DatabaseVersion.SqlServer2017;
                case 15: return DatabaseVersion.SqlServer2019;
                case 16: return DatabaseVersion.SqlServer2022;
                default: return DatabaseVersion.Unknown;
            }
        }

        /// <summary>
        /// The database GUID the engine reads from the primary file: here a GUID made from the
        /// file's full path, so the same file always gives the same GUID.
        /// </summary>
        public static Guid GetDatabaseGuid(string path)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(Path.GetFullPath(path))));
            }
        }
    }
}
