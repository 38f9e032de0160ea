// Stand-in for the SharePoint content database inside SQL Server data files and backups: the
// content database is kept in a SQLite file of the shape below, which this engine reads in place
// of the real file formats, and the same shape keeps a target farm's site collections.
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

namespace Valnenix.Data.SharePoint
{
    /// <summary>
    /// The tables of a stand-in content database file.
    /// <list type="bullet">
    /// <item>DatabaseInformation: one row; the database's GUID and name, the role of this file in
    /// its file set (Primary, Secondary, Log or Backup) and the SharePoint build it was written by.
    /// The SQL Server version is the file's "PRAGMA user_version" (10 = 2008 ... 16 = 2022).</item>
    /// <item>Sites: site collections (Id, server-relative Url, owner).</item>
    /// <item>Webs: sites of a site collection (ParentWebId empty for the root web).</item>
    /// <item>Lists: lists and libraries of a web (ServerTemplate: 101 document library, 100 list...).</item>
    /// <item>Folders: folders of a list (ParentFolderId 0 for the list's root).</item>
    /// <item>Items: items and documents of a list, in a folder.</item>
    /// <item>ItemVersions: one row per version (UIVersion = major * 512 + minor) with the document
    /// content of that version; the highest is the current version.</item>
    /// <item>FieldValues: the field values of each version.</item>
    /// <item>Attachments: attachments of list items.</item>
    /// <item>RbsBlobStores, RbsBlobs: remote blob storage (RemoteBlobStorage.cs).</item>
    /// </list>
    /// </summary>
    public static class ContentDatabaseSchema
    {
        public const string CreateScript = @"
CREATE TABLE IF NOT EXISTS DatabaseInformation (DatabaseGuid TEXT NOT NULL, DatabaseName TEXT NOT NULL, FileRole TEXT NOT NULL, SharePointBuild TEXT NOT NULL, TotalSize INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS Sites (Id TEXT PRIMARY KEY, Url TEXT NOT NULL, OwnerLogin TEXT, OwnerName TEXT);
CREATE TABLE IF NOT EXISTS Webs (Id TEXT PRIMARY KEY, SiteId TEXT NOT NULL, ParentWebId TEXT, FullUrl TEXT NOT NULL, Title TEXT, Description TEXT, LanguageId INTEGER NOT NULL DEFAULT 1033, Provisioned INTEGER NOT NULL DEFAULT 1);
CREATE TABLE IF NOT EXISTS Lists (Id TEXT PRIMARY KEY, WebId TEXT NOT NULL, Title TEXT NOT NULL, ServerTemplate INTEGER NOT NULL, Hidden INTEGER NOT NULL DEFAULT 0, RootFolder TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS Folders (ListId TEXT NOT NULL, Id INTEGER NOT NULL, ParentFolderId INTEGER NOT NULL DEFAULT 0, LeafName TEXT NOT NULL, Hidden INTEGER NOT NULL DEFAULT 0, PRIMARY KEY (ListId, Id));
CREATE TABLE IF NOT EXISTS Items (ListId TEXT NOT NULL, Id INTEGER NOT NULL, FolderId INTEGER NOT NULL DEFAULT 0, LeafName TEXT NOT NULL, ContentType TEXT NOT NULL, Hidden INTEGER NOT NULL DEFAULT 0, PRIMARY KEY (ListId, Id));
CREATE TABLE IF NOT EXISTS ItemVersions (ListId TEXT NOT NULL, ItemId INTEGER NOT NULL, UIVersion INTEGER NOT NULL, Created TEXT NOT NULL, Modified TEXT NOT NULL, Author TEXT, Editor TEXT, Content BLOB, PRIMARY KEY (ListId, ItemId, UIVersion));
CREATE TABLE IF NOT EXISTS FieldValues (ListId TEXT NOT NULL, ItemId INTEGER NOT NULL, UIVersion INTEGER NOT NULL, FieldName TEXT NOT NULL, Value TEXT, PRIMARY KEY (ListId, ItemId, UIVersion, FieldName));
CREATE TABLE IF NOT EXISTS Attachments (ListId TEXT NOT NULL, ItemId INTEGER NOT NULL, FileName TEXT NOT NULL, Content BLOB, PRIMARY KEY (ListId, ItemId, FileName));
CREATE TABLE IF NOT EXISTS RbsBlobStores (Name TEXT PRIMARY KEY, Provider TEXT NOT NULL, ConfigurationIds TEXT NOT NULL DEFAULT '');
CREATE TABLE IF NOT EXISTS RbsBlobs (ListId TEXT NOT NULL, ItemId INTEGER NOT NULL, UIVersion INTEGER NOT NULL, BlobStore TEXT NOT NULL, BlobId TEXT NOT NULL, PRIMARY KEY (ListId, ItemId, UIVersion));
";

        /// <summary>Opens a stand-in file; a missing file is created with the schema when <paramref name="create"/> is set.</summary>
        public static SqliteConnection Open(string path, bool readOnly, bool create = false)
        {
            var connection = new SqliteConnection("Data Source=" + path + ";Pooling=False" + (readOnly ? ";Read Only=True" : string.Empty));
            connection.Open();
            if (create)
            {
                Execute(connection, CreateScript);
            }
            return connection;
        }

        public static int Execute(SqliteConnection connection, string sql, params object[] values)
        {
            using (SqliteCommand command = Command(connection, sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        public static object Scalar(SqliteConnection connection, string sql, params object[] values)
        {
            using (SqliteCommand command = Command(connection, sql, values))
            {
                object value = command.ExecuteScalar();
                return value is DBNull ? null : value;
            }
        }

        /// <summary>The rows of a query, each as column name → value (DBNull as null).</summary>
        public static List<Dictionary<string, object>> Rows(SqliteConnection connection, string sql, params object[] values)
        {
            var rows = new List<Dictionary<string, object>>();
            using (SqliteCommand command = Command(connection, sql, values))
            using (IDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>A command whose parameters @p0, @p1 … take the given values.</summary>
        public static SqliteCommand Command(SqliteConnection connection, string sql, params object[] values)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }
            return command;
        }

        public static string AsString(object value)
        {
            return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static int AsInt(object value)
        {
            return value == null ? 0 : Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
