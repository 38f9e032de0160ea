/*
 * Builds SQLite content database files and target farms for the SharePoint tests. ContentFile
 * either creates a file through ContentDatabaseSchema.Open, stamping the SQL major version into
 * user_version and writing a DatabaseInformation row, or wraps a connection that is already open,
 * such as the one TargetFarm.CreateFarm returns. Its Add methods insert sites, webs, lists,
 * folders, items with their versions and field values, and attachments. Each of them returns the
 * id that later calls take as the parent. TargetFarmFolder points TargetFarm.RootFolder at a fresh
 * temporary folder, and AddFarm fills in a farm's settings, web application and managed path
 * before handing the connection to ContentFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;
using Valnenix.Data.SharePoint;

namespace Valnenix.Tests.SharePoint
{
    /// <summary>Writes stand-in content database files (and target farms) for the tests.</summary>
    public sealed class ContentFile : IDisposable
    {
        /// <summary>
        /// Owned by this object: Dispose disposes it, including a connection handed to the second
        /// constructor.
        /// </summary>
        private readonly SqliteConnection connection;

        public ContentFile(string path, string databaseName, Guid databaseGuid, string fileRole = "Primary", int sqlMajorVersion = 13, string sharePointBuild = "16.0.4351.1000")
        {
            Path = path;
            DatabaseGuid = databaseGuid;
            connection = ContentDatabaseSchema.Open(path, false, true);
            // The SQL major version, 13 by default, is kept in SQLite's user_version header field;
            // the integer is joined into the statement text rather than bound.
            ContentDatabaseSchema.Execute(connection, "PRAGMA user_version = " + sqlMajorVersion);
            // The GUID is stored in its string form, the same form the other tables use for their
            // ids.
            ContentDatabaseSchema.Execute(connection, "INSERT INTO DatabaseInformation (DatabaseGuid, DatabaseName, FileRole, SharePointBuild) VALUES (@p0, @p1, @p2, @p3)",
                                          databaseGuid.ToString(), databaseName, fileRole, sharePointBuild);
        }

        /// <summary>Opens an existing file (a farm) to add content to it.</summary>
        public ContentFile(SqliteConnection openConnection)
        {
            // Path and DatabaseGuid stay unset (null and Guid.Empty) for a file opened this way.
            connection = openConnection;
        }

        public string Path { get; private set; }

        public Guid DatabaseGuid { get; private set; }

        public SqliteConnection Connection { get { return connection; } }

        public Guid AddSiteCollection(string url, string title, string owner = "i:0#.w|contoso\\admin")
        {
            Guid site = Guid.NewGuid();
            Guid web = Guid.NewGuid();
            // A site collection is a Sites row plus a root web that has no parent web and the same
            // URL. The owner is bound once as @p2 and fills both the login and the name. The root
            // web's id is returned because webs, lists and items hang off webs.
            ContentDatabaseSchema.Execute(connection, "INSERT INTO Sites (Id, Url, OwnerLogin, OwnerName) VALUES (@p0, @p1, @p2, @p2)", site.ToString(), url, owner);
            ContentDatabaseSchema.Execute(connection, "INSERT INTO Webs (Id, SiteId, ParentWebId, FullUrl, Title, Description) VALUES (@p0, @p1, NULL, @p2, @p3, '')",
                                          web.ToString(), site.ToString(), url, title);
            return web;
        }

        public Guid AddWeb(Guid parentWeb, string leafName, string title)
        {
            // The parent's site id and URL are copied to the child, so parent /sites/hr with leaf
            // news gives FullUrl /sites/hr/news. Indexing [0] assumes the parent web exists.
            var parent = ContentDatabaseSchema.Rows(connection, "SELECT SiteId, FullUrl FROM Webs WHERE Id = @p0", parentWeb.ToString())[0];
            Guid web = Guid.NewGuid();
            ContentDatabaseSchema.Execute(connection, "INSERT INTO Webs (Id, SiteId, ParentWebId, FullUrl, Title, Description) VALUES (@p0, @p1, @p2, @p3, @p4, '')",
                                          web.ToString(), parent["SiteId"], parentWeb.ToString(), parent["FullUrl"] + "/" + leafName, title);
            return web;
        }

        public Guid AddList(Guid web, string title, int serverTemplate, string rootFolder, bool hidden = false)
        {
            Guid list = Guid.NewGuid();
            // Hidden is stored as 1 or 0.
            ContentDatabaseSchema.Execute(connection, "INSERT INTO Lists (Id, WebId, Title, ServerTemplate, Hidden, RootFolder) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                                          list.ToString(), web.ToString(), title, serverTemplate, hidden ? 1 : 0, rootFolder);
            return list;
        }

        public int AddFolder(Guid list, int parentFolder, string name)
        {
            // Folder ids are numbered within each list. COALESCE turns the MAX of a list that has
            // no folders into 0, so the first folder gets 1 and the next gets 2.
            int id = Convert.ToInt32(ContentDatabaseSchema.Scalar(connection, "SELECT COALESCE(MAX(Id), 0) + 1 FROM Folders WHERE ListId = @p0", list.ToString()));
            ContentDatabaseSchema.Execute(connection, "INSERT INTO Folders (ListId, Id, ParentFolderId, LeafName) VALUES (@p0, @p1, @p2, @p3)", list.ToString(), id, parentFolder, name);
            return id;
        }

        /// <summary>Adds an item; each version is (UI version, modified, editor, content or null, fields).</summary>
        public int AddItem(Guid list, int folder, string leafName, string contentType, string author, DateTime created,
                           params Tuple<int, DateTime, string, byte[], Dictionary<string, string>>[] versions)
        {
            // As with folders, item ids count from 1 within each list.
            int id = Convert.ToInt32(ContentDatabaseSchema.Scalar(connection, "SELECT COALESCE(MAX(Id), 0) + 1 FROM Items WHERE ListId = @p0", list.ToString()));
            ContentDatabaseSchema.Execute(connection, "INSERT INTO Items (ListId, Id, FolderId, LeafName, ContentType) VALUES (@p0, @p1, @p2, @p3, @p4)",
                                          list.ToString(), id, folder, leafName, contentType);
            foreach (var v in versions)
            {
                // Every version row repeats the item's created date and author; only the modified
                // date, editor and content vary from one version to the next.
                ContentDatabaseSchema.Execute(connection, "INSERT INTO ItemVersions (ListId, ItemId, UIVersion, Created, Modified, Author, Editor, Content) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                                              list.ToString(), id, v.Item1, ContentColumns.FormatDate(created), ContentColumns.FormatDate(v.Item2), author, v.Item3, v.Item4);
                // A null field dictionary is treated as no fields.
                foreach (var field in v.Item5 ?? new Dictionary<string, string>())
                {
                    // Field values are keyed by UI version, so each version keeps its own values.
                    ContentDatabaseSchema.Execute(connection, "INSERT INTO FieldValues (ListId, ItemId, UIVersion, FieldName, Value) VALUES (@p0, @p1, @p2, @p3, @p4)",
                                                  list.ToString(), id, v.Item1, field.Key, field.Value);
                }
            }
            return id;
        }

        public void AddAttachment(Guid list, int item, string name, byte[] content)
        {
            ContentDatabaseSchema.Execute(connection, "INSERT INTO Attachments (ListId, ItemId, FileName, Content) VALUES (@p0, @p1, @p2, @p3)", list.ToString(), item, name, content);
        }

        public static Tuple<int, DateTime, string, byte[], Dictionary<string, string>> Version(int major, DateTime modified, string editor, string content, params string[] fieldPairs)
        {
            var fields = new Dictionary<string, string>();
            // The strings are read in name, value pairs. A trailing name with no value is dropped,
            // and a name given twice keeps its last value.
            for (int i = 0; i + 1 < fieldPairs.Length; i += 2)
            {
                fields[fieldPairs[i]] = fieldPairs[i + 1];
            }
            // The UI version is the major number times 512, so major 2 is stored as 1024. Content
            // text becomes UTF-8 bytes, and null stays null for a version with no content.
            return Tuple.Create(major * 512, modified, editor, content == null ? null : System.Text.Encoding.UTF8.GetBytes(content), fields);
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }
}

namespace Valnenix.Tests.SharePoint
{
    /// <summary>A target farm (a folder per host under the farms root) with a web application and a site collection.</summary>
    public sealed class TargetFarmFolder : IDisposable
    {
        public TargetFarmFolder()
        {
            Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pcsp-farms-" + Guid.NewGuid().ToString("N"));
            // This is set on the type itself, so every later TargetFarm.CreateFarm uses this
            // folder until another instance sets it again.
            TargetFarm.RootFolder = Root;
        }

        public string Root { get; private set; }

        /// <summary>Makes the farm of a host with a login, copy-service versions, a web application with "sites/" and a site collection.</summary>
        public ContentFile AddFarm(string host, string login, string password, int copyServiceVersion, int copyServiceMaxVersion, string siteCollectionUrl, string title)
        {
            var connection = TargetFarm.CreateFarm(host);
            // The build and compatibility level 15 are fixed, while the copy-service versions and
            // login come from each test.
            ContentDatabaseSchema.Execute(connection, "INSERT INTO Farm (SharePointBuild, CompatibilityLevel, CopyServiceVersion, CopyServiceMaxVersion, LoginName, LoginPassword) VALUES ('16.0.10337.12109', 15, @p0, @p1, @p2, @p3)",
                                          copyServiceVersion, copyServiceMaxVersion, login, password);
            ContentDatabaseSchema.Execute(connection, "INSERT INTO WebApplications (Url, UsesClaims) VALUES (@p0, 1)", "http://" + host);
            ContentDatabaseSchema.Execute(connection, "INSERT INTO ManagedPaths (WebApplicationUrl, Path, Explicit) VALUES (@p0, 'sites/', 0)", "http://" + host);
            var file = new ContentFile(connection);
            // A null URL gives a farm with no site collection.
            if (siteCollectionUrl != null)
            {
                file.AddSiteCollection(siteCollectionUrl, title);
            }
            return file;
        }

        public void Dispose()
        {
            // An IOException during cleanup is swallowed so that a file still in use does not fail
            // the test, though the folder may then stay behind.
            try { System.IO.Directory.Delete(Root, true); } catch (System.IO.IOException) { }
        }
    }
}
