// Stand-in for the writing calls of the farm's web services and copy service: sites, lists,
// folders and items are written into the farm's file (TargetFarm), in the content tables.
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;

namespace Valnenix.Data.SharePoint
{
    public partial class ContentDatabaseStore
    {
        public ContentSite GetSite(Guid id)
        {
            Dictionary<string, object> row = Database.Rows("SELECT * FROM Webs WHERE Id = @p0", id.ToString()).FirstOrDefault();
            return row == null ? null : CreateSite(row);
        }

        public ContentList GetList(ContentSite site, Guid id)
        {
            Dictionary<string, object> row = Database.Rows("SELECT * FROM Lists WHERE Id = @p0", id.ToString()).FirstOrDefault();
            return row == null ? null : CreateList(site, row);
        }

        public ContentFolder GetFolder(ContentList list, int id)
        {
            Dictionary<string, object> row = Database.Rows("SELECT * FROM Folders WHERE ListId = @p0 AND Id = @p1", list.Id.ToString(), id).FirstOrDefault();
            return row == null ? null : CreateFolder(list, row);
        }

        /// <summary>An item of a list in its current version, or null.</summary>
        public ContentItem GetItem(ContentList list, int id)
        {
            Dictionary<string, object> row = Database.Rows("SELECT * FROM Items WHERE ListId = @p0 AND Id = @p1", list.Id.ToString(), id).FirstOrDefault();
            if (row == null)
            {
                return null;
            }
            Dictionary<string, object> current = Database.Rows("SELECT * FROM ItemVersions WHERE ListId = @p0 AND ItemId = @p1 ORDER BY UIVersion DESC LIMIT 1",
                                                               list.Id.ToString(), id).FirstOrDefault();
            return current == null ? null : new ContentItem(list, row, current);
        }

        /// <summary>The site below a site whose URL ends in the given name, or null.</summary>
        public ContentSite FindSubSite(ContentSite parent, string leafName)
        {
            string url = parent.ServerRelativeUrl.TrimEnd('/') + "/" + leafName;
            Dictionary<string, object> row = Database.Rows("SELECT * FROM Webs WHERE ParentWebId = @p0 AND lower(FullUrl) = lower(@p1)", parent.Id.ToString(), url).FirstOrDefault();
            return row == null ? null : CreateSite(row);
        }

        public ContentSite CreateSubSite(ContentSite parent, string leafName, string title, string description, uint languageId)
        {
            RequireTarget();
            Guid id = Guid.NewGuid();
            Database.Execute("INSERT INTO Webs (Id, SiteId, ParentWebId, FullUrl, Title, Description, LanguageId, Provisioned) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, 1)",
                             id.ToString(), parent.SiteCollectionId.ToString(), parent.Id.ToString(), parent.ServerRelativeUrl.TrimEnd('/') + "/" + leafName,
                             title, description, (long)languageId);
            return GetSite(id);
        }

        /// <summary>The list of a site whose root folder has the given name, or null.</summary>
        public ContentList FindList(ContentSite site, string rootFolder)
        {
            Dictionary<string, object> row = Database.Rows("SELECT * FROM Lists WHERE WebId = @p0 AND lower(RootFolder) = lower(@p1)", site.Id.ToString(), rootFolder).FirstOrDefault();
            return row == null ? null : CreateList(site, row);
        }

        public ContentList CreateList(ContentSite site, string title, int serverTemplate, bool hidden, string rootFolder)
        {
            RequireTarget();
            Guid id = Guid.NewGuid();
            Database.Execute("INSERT INTO Lists (Id, WebId, Title, ServerTemplate, Hidden, RootFolder) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                             id.ToString(), site.Id.ToString(), title, serverTemplate, hidden ? 1 : 0, rootFolder);
            return GetList(site, id);
        }

        /// <summary>The folder with the given name in a folder of a list (0 for the root), or null.</summary>
        public ContentFolder FindFolder(ContentList list, int parentFolderId, string leafName)
        {
            Dictionary<string, object> row = Database.Rows("SELECT * FROM Folders WHERE ListId = @p0 AND ParentFolderId = @p1 AND lower(LeafName) = lower(@p2)",
                                                           list.Id.ToString(), parentFolderId, leafName).FirstOrDefault();
            return row == null ? null : CreateFolder(list, row);
        }

        public ContentFolder CreateFolder(ContentList list, int parentFolderId, string leafName, bool hidden)
        {
            RequireTarget();
            int id;
            lock (Database.Sync)
            {
                id = NextId("Folders", list);
                ContentDatabaseSchema.Execute(Database.Connection, "INSERT INTO Folders (ListId, Id, ParentFolderId, LeafName, Hidden) VALUES (@p0, @p1, @p2, @p3, @p4)",
                                              list.Id.ToString(), id, parentFolderId, leafName, hidden ? 1 : 0);
            }
            return GetFolder(list, id);
        }

        /// <summary>The item with the given file name in a folder of a list, or null.</summary>
        public ContentItem FindItem(ContentList list, int folderId, string leafName)
        {
            object id = Database.Scalar("SELECT Id FROM Items WHERE ListId = @p0 AND FolderId = @p1 AND lower(LeafName) = lower(@p2)",
                                        list.Id.ToString(), folderId, leafName);
            return id == null ? null : GetItem(list, ContentDatabaseSchema.AsInt(id));
        }

        /// <summary>
        /// Writes an item with its versions (each with its fields and document content) and its
        /// attachments; returns it in its current version.
        /// </summary>
        public ContentItem CreateItem(ContentList list, int folderId, string leafName, string contentType, bool hidden,
                                      IEnumerable<ContentItem> versions, IEnumerable<KeyValuePair<string, byte[]>> attachments)
        {
            RequireTarget();
            int id;
            lock (Database.Sync)
            {
                using (SqliteTransaction transaction = Database.Connection.BeginTransaction())
                {
                    id = NextId("Items", list);
                    ContentDatabaseSchema.Execute(Database.Connection, "INSERT INTO Items (ListId, Id, FolderId, LeafName, ContentType, Hidden) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                                                  list.Id.ToString(), id, folderId, leafName, contentType, hidden ? 1 : 0);
                    WriteVersionsAndAttachments(list, id, versions, attachments);
                    transaction.Commit();
                }
            }
            return GetItem(list, id);
        }

        /// <summary>Replaces an item's versions, fields and attachments with those given.</summary>
        public ContentItem ReplaceItem(ContentItem existing, IEnumerable<ContentItem> versions, IEnumerable<KeyValuePair<string, byte[]>> attachments)
        {
            RequireTarget();
            ContentList list = existing.ParentList;
            lock (Database.Sync)
            {
                using (SqliteTransaction transaction = Database.Connection.BeginTransaction())
                {
                    foreach (string table in new[] { "ItemVersions", "FieldValues", "Attachments" })
                    {
                        ContentDatabaseSchema.Execute(Database.Connection, "DELETE FROM " + table + " WHERE ListId = @p0 AND ItemId = @p1", list.Id.ToString(), existing.ItemId);
                    }
                    WriteVersionsAndAttachments(list, existing.ItemId, versions, attachments);
                    transaction.Commit();
                }
            }
            return GetItem(list, existing.ItemId);
        }

        private void WriteVersionsAndAttachments(ContentList list, int itemId, IEnumerable<ContentItem> versions, IEnumerable<KeyValuePair<string, byte[]>> attachments)
        {
            foreach (ContentItem version in versions)
            {
                ContentDatabaseSchema.Execute(Database.Connection,
                    "INSERT INTO ItemVersions (ListId, ItemId, UIVersion, Created, Modified, Author, Editor, Content) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                    list.Id.ToString(), itemId, version.UIVersion, ContentColumns.FormatDate(version.Created), ContentColumns.FormatDate(version.Modified),
                    version.Author, version.Editor, version.Content);
                foreach (KeyValuePair<string, string> field in version.Fields)
                {
                    ContentDatabaseSchema.Execute(Database.Connection, "INSERT INTO FieldValues (ListId, ItemId, UIVersion, FieldName, Value) VALUES (@p0, @p1, @p2, @p3, @p4)",
                                                  list.Id.ToString(), itemId, version.UIVersion, field.Key, field.Value);
                }
            }
            foreach (KeyValuePair<string, byte[]> attachment in attachments)
            {
                ContentDatabaseSchema.Execute(Database.Connection, "INSERT INTO Attachments (ListId, ItemId, FileName, Content) VALUES (@p0, @p1, @p2, @p3)",
                                              list.Id.ToString(), itemId, attachment.Key, attachment.Value);
            }
        }

        private int NextId(string table, ContentList list)
        {
            return ContentDatabaseSchema.AsInt(ContentDatabaseSchema.Scalar(Database.Connection, "SELECT COALESCE(MAX(Id), 0) + 1 FROM " + table + " WHERE ListId = @p0", list.Id.ToString()));
        }

        private void RequireTarget()
        {
            if (!IsTarget)
            {
                throw new InvalidOperationException("A source content database is read only.");
            }
        }
    }
}
