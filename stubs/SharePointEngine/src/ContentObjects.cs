// Stand-in for the SharePoint content-database engine's object model: sites, lists, folders and
// items read from a stand-in content database (ContentDatabaseSchema), for a source file and for
// the content of a target farm alike.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.PowerControls.Types.SharePoint.Enumerations;

namespace Valnenix.Data.SharePoint
{
    /// <summary>An opened content database file: the connection, shared by all its objects, and its lock.</summary>
    public class ContentDatabase : IDisposable
    {
        public ContentDatabase(SqliteConnection connection, bool writable)
        {
            Connection = connection;
            Writable = writable;
        }

        public SqliteConnection Connection { get; private set; }

        public bool Writable { get; private set; }

        /// <summary>Held around every use of the connection, which is not thread-safe.</summary>
        public object Sync { get { return this; } }

        public List<Dictionary<string, object>> Rows(string sql, params object[] values)
        {
            lock (Sync)
            {
                return ContentDatabaseSchema.Rows(Connection, sql, values);
            }
        }

        public object Scalar(string sql, params object[] values)
        {
            lock (Sync)
            {
                return ContentDatabaseSchema.Scalar(Connection, sql, values);
            }
        }

        public int Execute(string sql, params object[] values)
        {
            lock (Sync)
            {
                return ContentDatabaseSchema.Execute(Connection, sql, values);
            }
        }

        public void Dispose()
        {
            lock (Sync)
            {
                if (Connection != null)
                {
                    Connection.Dispose();
                    Connection = null;
                }
            }
        }
    }

    /// <summary>Identifies an object by its key.</summary>
    public class ContentEntryId : IEntryId<IPowerControlsObject>
    {
        public ContentEntryId(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }

        public override bool Equals(object obj)
        {
            ContentEntryId other = obj as ContentEntryId;
            return other != null && string.Equals(Key, other.Key, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return Key.ToLowerInvariant().GetHashCode();
        }
    }

    /// <summary>The grid columns of items, and how each takes its value from an item.</summary>
    public static class ContentColumns
    {
        public const string HasAttachments = "HasAttachments";
        public const string LeafName = "LeafName";
        public const string Title = "Title";
        public const string ContentType = "ContentType";
        public const string UIVersionString = "UIVersionString";
        public const string Modified = "Modified";
        public const string Created = "Created";
        public const string Author = "Author";
        public const string Editor = "Editor";
        public const string DirName = "DirName";
        public const string InstanceID = "InstanceID";

        public static readonly string[] Standard = { HasAttachments, LeafName, Title, ContentType, UIVersionString, Modified, Created, Author, Editor, DirName, InstanceID };

        /// <summary>"major.minor" of a UI version (major * 512 + minor).</summary>
        public static string FormatUIVersion(int uiVersion)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", uiVersion / 512, uiVersion % 512);
        }

        public static DateTime ParseDate(object value)
        {
            return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture,
                                  DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        public static string FormatDate(DateTime value)
        {
            return value.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Rows of items shown in the grid for a list, a folder or an item's versions.</summary>
    internal class ItemRows
    {
        private List<ContentItem> rows = new List<ContentItem>();
        private List<string> columns;

        public void Load(IEnumerable<ContentItem> items)
        {
            rows = items.ToList();
            var names = new List<string>(ContentColumns.Standard);
            foreach (ContentItem item in rows)
            {
                foreach (string field in item.FieldNames)
                {
                    if (!names.Contains(field, StringComparer.OrdinalIgnoreCase))
                    {
                        names.Add(field);
                    }
                }
            }
            columns = names;
        }

        public void Clear()
        {
            rows = new List<ContentItem>();
        }

        public void ClearColumns()
        {
            columns = null;
        }

        public int Count { get { return rows.Count; } }

        public ReadOnlyCollection<ColumnInfo> GetColumnDefinitions()
        {
            var result = new List<ColumnInfo>();
            foreach (string name in columns ?? new List<string>(ContentColumns.Standard))
            {
                bool standard = ContentColumns.Standard.Contains(name);
                result.Add(new ColumnInfo(name, standard ? ColumnInfoFlags.None : ColumnInfoFlags.Metadata));
            }
            return result.AsReadOnly();
        }

        public object GetValue(int row, string column)
        {
            return rows[row].GetColumnValue(column);
        }

        public ContentItem GetItem(int row)
        {
            return rows[row];
        }

        public void Sort(string column, SortDirection direction)
        {
            Comparison<ContentItem> compare = (a, b) => Comparer.DefaultInvariant.Compare(a.GetColumnValue(column), b.GetColumnValue(column));
            rows.Sort(direction == SortDirection.Descending ? (a, b) => compare(b, a) : compare);
        }
    }

    /// <summary>
    /// A site (web) of a content database. A site collection's root site is a Site; the sites
    /// below it are Webs.
    /// </summary>
    public class ContentSite : SharePointSite
    {
        private readonly Dictionary<string, object> row;

        public ContentSite(ContentDatabaseStore store, Dictionary<string, object> row)
        {
            Store = store;
            this.row = row;
        }

        public ContentDatabaseStore Store { get; private set; }

        public Guid Id { get { return new Guid(ContentDatabaseSchema.AsString(row["Id"])); } }

        public Guid SiteCollectionId { get { return new Guid(ContentDatabaseSchema.AsString(row["SiteId"])); } }

        /// <summary>Server-relative URL, as "/sites/hr/team".</summary>
        public string ServerRelativeUrl { get { return ContentDatabaseSchema.AsString(row["FullUrl"]); } }

        public string Title { get { return ContentDatabaseSchema.AsString(row["Title"]) ?? string.Empty; } }

        public string Description { get { return ContentDatabaseSchema.AsString(row["Description"]) ?? string.Empty; } }

        public bool IsRootWeb { get { return ParentWebId == null; } }

        /// <summary>The key of the store the site belongs to, as every object of a store has; <see cref="GetEntryId"/> tells them apart.</summary>
        public override string Key { get { return Store.Key; } }

        public override string DisplayName { get { return string.IsNullOrEmpty(Title) ? ServerRelativeUrl : Title; } }

        /// <summary>Where the site is: its parent site's URL, or the store's own path for a site collection's root site.</summary>
        public override string DisplayPath
        {
            get { return IsRootWeb ? Store.RootSitePath : Store.UrlPrefix + ServerRelativeUrl.Substring(0, ServerRelativeUrl.LastIndexOf('/')); }
        }

        public override PowerControlsObjectType ObjectType { get { return IsRootWeb ? PowerControlsObjectType.Site : PowerControlsObjectType.Web; } }

        public override IPowerControlsList List { get { return null; } }

        /// <summary>The last part of the URL; empty for a site collection's root site.</summary>
        public override string LeafName
        {
            get { return IsRootWeb ? string.Empty : ServerRelativeUrl.Substring(ServerRelativeUrl.LastIndexOf('/') + 1); }
        }

        public override bool Provisioned { get { return ContentDatabaseSchema.AsInt(row["Provisioned"]) != 0; } }

        public override Guid? ParentWebId
        {
            get
            {
                string parent = ContentDatabaseSchema.AsString(row["ParentWebId"]);
                return string.IsNullOrEmpty(parent) ? (Guid?)null : new Guid(parent);
            }
        }

        public override uint LanguageId { get { return (uint)ContentDatabaseSchema.AsInt(row["LanguageId"]); } }

        public override string PlatformVersion { get { return Store.SharePointBuild; } }

        public override SharePointUserInformation GetSiteCollectionOwnerInformation()
        {
            List<Dictionary<string, object>> owner = Store.Database.Rows("SELECT OwnerLogin FROM Sites WHERE Id = @p0", SiteCollectionId.ToString());
            string login = owner.Count == 0 ? string.Empty : ContentDatabaseSchema.AsString(owner[0]["OwnerLogin"]) ?? string.Empty;
            // A claims login ("i:0#.w|contoso\\admin") gives its account and its claims type apart.
            string claimsType = ContentObjectBase.ClaimsTypeOf(login);
            return new SharePointUserInformation(claimsType.Length == 0 ? login : login.Substring(claimsType.Length + 1), claimsType);
        }

        public override ICollection<IPowerControlsObject> GetHiddenLists()
        {
            return Store.GetLists(this, true);
        }

        public override Operations GetOperationsAllowed(Operations operations)
        {
            return Store.AllowedOnObject(operations);
        }

        public override Operations GetOperationsAllowed(Operations operations, IPowerControlsObject sourceObject)
        {
            return Store.AllowedAsTarget(this, operations, sourceObject);
        }

        public override Operations GetOperationsAllowed(Operations operations, List<IPowerControlsObject> sourceObjects)
        {
            return Store.AllowedAsTarget(this, operations, sourceObjects);
        }

        public override ICollection<IPowerControlsObject> GetChildren(PowerControlsObjectTypes types)
        {
            var children = new List<IPowerControlsObject>();
            if ((types & PowerControlsObjectTypes.Sites) != 0)
            {
                children.AddRange(Store.GetSubSites(this));
            }
            if ((types & PowerControlsObjectTypes.Lists) != 0)
            {
                children.AddRange(Store.GetLists(this, false));
            }
            if ((types & PowerControlsObjectTypes.HiddenLists) != 0)
            {
                children.AddRange(Store.GetLists(this, true));
            }
            return children;
        }

        public override int GetChildCount(PowerControlsObjectTypes types)
        {
            return GetChildren(types).Count;
        }

        public override bool GetFirstItem(out IPowerControlsObject item, bool includeDiscussionFolderAsItem)
        {
            item = null;
            return false;
        }

        public override bool GetNextItem(out IPowerControlsObject item)
        {
            item = null;
            return false;
        }

        public override void CloseItemGet()
        {
        }

        public override IEntryId<IPowerControlsObject> GetEntryId()
        {
            return new ContentEntryId(Key + "|web:" + Id);
        }

        public override ICollection GetUserCBANames(object filter)
        {
            return Store.GetClaimsUserNames("SELECT v.Author, v.Editor FROM ItemVersions v JOIN Lists l ON l.Id = v.ListId JOIN Webs w ON w.Id = l.WebId WHERE w.FullUrl = @p0 OR w.FullUrl LIKE @p1",
                                            ServerRelativeUrl, ServerRelativeUrl.TrimEnd('/') + "/%");
        }
    }

    /// <summary>What the content objects and the store share about logins.</summary>
    internal static class ContentObjectBase
    {
        /// <summary>The claims type of a login in claims encoding ("i:0#.w|domain\\user" gives "i:0#.w"), else empty.</summary>
        public static string ClaimsTypeOf(string login)
        {
            if (string.IsNullOrEmpty(login) || !login.StartsWith("i:", StringComparison.Ordinal))
            {
                return string.Empty;
            }
            int bar = login.IndexOf('|');
            return bar < 0 ? string.Empty : login.Substring(0, bar);
        }
    }

    /// <summary>A list or library of a site.</summary>
    public class ContentList : SharePointList, IPowerControlsList, Valnenix.Controls.ISupportAsyncOperationInfo
    {
        /// <summary>The operation that loads the grid rows.</summary>
        public Valnenix.Controls.AsyncOperationInfo AsyncOperationInfo { get; set; }

        private readonly Dictionary<string, object> row;
        private readonly ItemRows gridRows = new ItemRows();
        private IEnumerator<ContentItem> itemWalk;

        public ContentList(ContentSite site, Dictionary<string, object> row)
        {
            Site = site;
            this.row = row;
        }

        public ContentSite Site { get; private set; }

        public ContentDatabaseStore Store { get { return Site.Store; } }

        public Guid Id { get { return new Guid(ContentDatabaseSchema.AsString(row["Id"])); } }

        public string Title { get { return ContentDatabaseSchema.AsString(row["Title"]); } }

        public string RootFolder { get { return ContentDatabaseSchema.AsString(row["RootFolder"]); } }

        public bool Hidden { get { return ContentDatabaseSchema.AsInt(row["Hidden"]) != 0; } }

        public int ServerTemplate { get { return ContentDatabaseSchema.AsInt(row["ServerTemplate"]); } }

        /// <summary>The list's root folder URL, as "/sites/hr/Shared Documents".</summary>
        public string ServerRelativeUrl { get { return Site.ServerRelativeUrl.TrimEnd('/') + "/" + RootFolder; } }

        public override SharePointListServerTemplate ListServerTemplate
        {
            get
            {
                return Enum.IsDefined(typeof(SharePointListServerTemplate), ServerTemplate)
                    ? (SharePointListServerTemplate)ServerTemplate
                    : SharePointListServerTemplate.CustomGrid;
            }
        }

        public override string Key { get { return Store.Key; } }

        public override string DisplayName { get { return Title; } }

        /// <summary>Where the list is: its site's URL.</summary>
        public override string DisplayPath { get { return Store.UrlPrefix + Site.ServerRelativeUrl; } }

        public override PowerControlsObjectType ObjectType { get { return Hidden ? PowerControlsObjectType.HiddenList : PowerControlsObjectType.List; } }

        public override IPowerControlsList List { get { return this; } }

        public override Operations GetOperationsAllowed(Operations operations)
        {
            return Store.AllowedOnObject(operations);
        }

        public override Operations GetOperationsAllowed(Operations operations, IPowerControlsObject sourceObject)
        {
            return Store.AllowedAsTarget(this, operations, sourceObject);
        }

        public override Operations GetOperationsAllowed(Operations operations, List<IPowerControlsObject> sourceObjects)
        {
            return Store.AllowedAsTarget(this, operations, sourceObjects);
        }

        public override ICollection<IPowerControlsObject> GetChildren(PowerControlsObjectTypes types)
        {
            return Store.GetFolders(this, 0, types);
        }

        public override int GetChildCount(PowerControlsObjectTypes types)
        {
            return GetChildren(types).Count;
        }

        public override bool GetFirstItem(out IPowerControlsObject item, bool includeDiscussionFolderAsItem)
        {
            itemWalk = Store.GetItems(this, 0).GetEnumerator();
            return GetNextItem(out item);
        }

        public override bool GetNextItem(out IPowerControlsObject item)
        {
            item = null;
            if (itemWalk != null && itemWalk.MoveNext())
            {
                item = itemWalk.Current;
                return true;
            }
            return false;
        }

        public override void CloseItemGet()
        {
            itemWalk = null;
        }

        public override IEntryId<IPowerControlsObject> GetEntryId()
        {
            return new ContentEntryId(Key + "|list:" + Id);
        }

        public override ICollection GetUserCBANames(object filter)
        {
            return Store.GetClaimsUserNames("SELECT Author, Editor FROM ItemVersions WHERE ListId = @p0", Id.ToString());
        }

        public void Load()
        {
            gridRows.Load(Store.GetItems(this, 0));
        }

        public void Clear() { gridRows.Clear(); }
        public void ClearColumns() { gridRows.ClearColumns(); }
        public int GetRowCount() { return gridRows.Count; }
        public void Sort(string columnName, SortDirection direction) { gridRows.Sort(columnName, direction); }
        public bool IsDataLimited { get { return false; } }
        public ReadOnlyCollection<ColumnInfo> GetColumnDefinitions() { return gridRows.GetColumnDefinitions(); }
        public object GetValue(int rowIndex, string columnName) { return gridRows.GetValue(rowIndex, columnName); }
        public IPowerControlsObject GetItem(int rowIndex) { return gridRows.GetItem(rowIndex); }
    }

    /// <summary>A folder of a list.</summary>
    public class ContentFolder : SharePointFolder, IPowerControlsList, Valnenix.Controls.ISupportAsyncOperationInfo
    {
        /// <summary>The operation that loads the grid rows.</summary>
        public Valnenix.Controls.AsyncOperationInfo AsyncOperationInfo { get; set; }

        private readonly Dictionary<string, object> row;
        private readonly ItemRows gridRows = new ItemRows();
        private IEnumerator<ContentItem> itemWalk;

        public ContentFolder(ContentList list, Dictionary<string, object> row)
        {
            ParentList = list;
            this.row = row;
        }

        public ContentList ParentList { get; private set; }

        public ContentDatabaseStore Store { get { return ParentList.Store; } }

        public int Id { get { return ContentDatabaseSchema.AsInt(row["Id"]); } }

        public int ParentFolderId { get { return ContentDatabaseSchema.AsInt(row["ParentFolderId"]); } }

        public string LeafName { get { return ContentDatabaseSchema.AsString(row["LeafName"]); } }

        public bool Hidden { get { return ContentDatabaseSchema.AsInt(row["Hidden"]) != 0; } }

        /// <summary>The folder's path inside its list, as "2024/Reports".</summary>
        public string PathInList
        {
            get
            {
                string parentPath = Store.GetFolderPath(ParentList, ParentFolderId);
                return string.IsNullOrEmpty(parentPath) ? LeafName : parentPath + "/" + LeafName;
            }
        }

        public override string Key { get { return Store.Key; } }

        public override string DisplayName { get { return LeafName; } }

        /// <summary>Where the folder is: the URL of the list's folder holding it.</summary>
        public override string DisplayPath
        {
            get
            {
                string parentPath = Store.GetFolderPath(ParentList, ParentFolderId);
                return Store.UrlPrefix + ParentList.ServerRelativeUrl + (parentPath.Length == 0 ? string.Empty : "/" + parentPath);
            }
        }

        public override PowerControlsObjectType ObjectType { get { return Hidden ? PowerControlsObjectType.HiddenFolder : PowerControlsObjectType.Folder; } }

        public override IPowerControlsList List { get { return this; } }

        public override Operations GetOperationsAllowed(Operations operations)
        {
            return Store.AllowedOnObject(operations);
        }

        public override Operations GetOperationsAllowed(Operations operations, IPowerControlsObject sourceObject)
        {
            return Store.AllowedAsTarget(this, operations, sourceObject);
        }

        public override Operations GetOperationsAllowed(Operations operations, List<IPowerControlsObject> sourceObjects)
        {
            return Store.AllowedAsTarget(this, operations, sourceObjects);
        }

        public override ICollection<IPowerControlsObject> GetChildren(PowerControlsObjectTypes types)
        {
            return Store.GetFolders(ParentList, Id, types);
        }

        public override int GetChildCount(PowerControlsObjectTypes types)
        {
            return GetChildren(types).Count;
        }

        public override bool GetFirstItem(out IPowerControlsObject item, bool includeDiscussionFolderAsItem)
        {
            itemWalk = Store.GetItems(ParentList, Id).GetEnumerator();
            return GetNextItem(out item);
        }

        public override bool GetNextItem(out IPowerControlsObject item)
        {
            item = null;
            if (itemWalk != null && itemWalk.MoveNext())
            {
                item = itemWalk.Current;
                return true;
            }
            return false;
        }

        public override void CloseItemGet()
        {
            itemWalk = null;
        }

        public override IEntryId<IPowerControlsObject> GetEntryId()
        {
            return new ContentEntryId(Key + "|list:" + ParentList.Id + "|folder:" + Id);
        }

        public override ICollection GetUserCBANames(object filter)
        {
            return ParentList.GetUserCBANames(filter);
        }

        public void Load()
        {
            gridRows.Load(Store.GetItems(ParentList, Id));
        }

        public void Clear() { gridRows.Clear(); }
        public void ClearColumns() { gridRows.ClearColumns(); }
        public int GetRowCount() { return gridRows.Count; }
        public void Sort(string columnName, SortDirection direction) { gridRows.Sort(columnName, direction); }
        public bool IsDataLimited { get { return false; } }
        public ReadOnlyCollection<ColumnInfo> GetColumnDefinitions() { return gridRows.GetColumnDefinitions(); }
        public object GetValue(int rowIndex, string columnName) { return gridRows.GetValue(rowIndex, columnName); }
        public IPowerControlsObject GetItem(int rowIndex) { return gridRows.GetItem(rowIndex); }
    }

    /// <summary>
    /// An item or document of a list, in one of its versions (the current one unless it was
    /// taken from the item's versions). As a list it holds the item's versions.
    /// </summary>
    public class ContentItem : SharePointItem, IPowerControlsList, Valnenix.Controls.ISupportAsyncOperationInfo
    {
        /// <summary>The operation that loads the grid rows.</summary>
        public Valnenix.Controls.AsyncOperationInfo AsyncOperationInfo { get; set; }

        private readonly Dictionary<string, object> row;
        private readonly Dictionary<string, object> version;
        private Dictionary<string, string> fields;
        private readonly ItemRows versionRows = new ItemRows();

        public ContentItem(ContentList list, Dictionary<string, object> row, Dictionary<string, object> version)
        {
            ParentList = list;
            this.row = row;
            this.version = version;
        }

        public ContentList ParentList { get; private set; }

        public ContentDatabaseStore Store { get { return ParentList.Store; } }

        public int FolderId { get { return ContentDatabaseSchema.AsInt(row["FolderId"]); } }

        public bool Hidden { get { return ContentDatabaseSchema.AsInt(row["Hidden"]) != 0; } }

        public string ContentType { get { return ContentDatabaseSchema.AsString(row["ContentType"]); } }

        public DateTime Created { get { return ContentColumns.ParseDate(version["Created"]); } }

        public DateTime Modified { get { return ContentColumns.ParseDate(version["Modified"]); } }

        public string Author { get { return ContentDatabaseSchema.AsString(version["Author"]) ?? string.Empty; } }

        public string Editor { get { return ContentDatabaseSchema.AsString(version["Editor"]) ?? string.Empty; } }

        /// <summary>The item's folder path inside its list ("" for the list's root).</summary>
        public string FolderPath { get { return Store.GetFolderPath(ParentList, FolderId); } }

        /// <summary>The URL of the folder holding the item, as "/sites/hr/Shared Documents/2024".</summary>
        public string DirName
        {
            get { return string.IsNullOrEmpty(FolderPath) ? ParentList.ServerRelativeUrl : ParentList.ServerRelativeUrl + "/" + FolderPath; }
        }

        public string Title
        {
            get
            {
                string title;
                return Fields.TryGetValue(ContentColumns.Title, out title) && !string.IsNullOrEmpty(title) ? title : LeafName;
            }
        }

        /// <summary>The field values of this version.</summary>
        public Dictionary<string, string> Fields
        {
            get
            {
                if (fields == null)
                {
                    fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (Dictionary<string, object> fieldRow in Store.Database.Rows(
                                 "SELECT FieldName, Value FROM FieldValues WHERE ListId = @p0 AND ItemId = @p1 AND UIVersion = @p2 ORDER BY FieldName",
                                 ParentList.Id.ToString(), ItemId, UIVersion))
                    {
                        fields[ContentDatabaseSchema.AsString(fieldRow["FieldName"])] = ContentDatabaseSchema.AsString(fieldRow["Value"]);
                    }
                }
                return fields;
            }
        }

        public IEnumerable<string> FieldNames { get { return Fields.Keys; } }

        public object GetColumnValue(string column)
        {
            switch (column)
            {
                case ContentColumns.HasAttachments: return HasAttachment;
                case ContentColumns.LeafName: return LeafName;
                case ContentColumns.Title: return Title;
                case ContentColumns.ContentType: return ContentType;
                case ContentColumns.UIVersionString: return ContentColumns.FormatUIVersion(UIVersion);
                case ContentColumns.Modified: return Modified;
                case ContentColumns.Created: return Created;
                case ContentColumns.Author: return Author;
                case ContentColumns.Editor: return Editor;
                case ContentColumns.DirName: return DirName;
                case ContentColumns.InstanceID: return ItemId;
                default:
                    string value;
                    return Fields.TryGetValue(column, out value) ? value : null;
            }
        }

        public override string LeafName { get { return ContentDatabaseSchema.AsString(row["LeafName"]); } }

        public override int ItemId { get { return ContentDatabaseSchema.AsInt(row["Id"]); } }

        public override int UIVersion { get { return ContentDatabaseSchema.AsInt(version["UIVersion"]); } }

        public override bool HasStream { get { return version["Content"] != null || Store.HasBlob(this); } }

        public override bool HasAttachment { get { return GetAttachmentNames().Length > 0; } }

        public override string Key { get { return Store.Key; } }

        public override string DisplayName { get { return Title; } }

        /// <summary>Where the item is: the URL of its folder.</summary>
        public override string DisplayPath { get { return Store.UrlPrefix + DirName; } }

        public override PowerControlsObjectType ObjectType { get { return Hidden ? PowerControlsObjectType.HiddenItem : PowerControlsObjectType.Item; } }

        public override IPowerControlsList List { get { return this; } }

        /// <summary>The document content of this version (from its blob store when kept there), or null for a list item.</summary>
        public byte[] Content { get { return version["Content"] as byte[] ?? Store.ReadBlob(this); } }

        public override string[] GetAttachmentNames()
        {
            return Store.Database.Rows("SELECT FileName FROM Attachments WHERE ListId = @p0 AND ItemId = @p1 ORDER BY FileName", ParentList.Id.ToString(), ItemId)
                        .Select(r => ContentDatabaseSchema.AsString(r["FileName"])).ToArray();
        }

        public byte[] GetAttachmentContent(string attachmentName)
        {
            return Store.Database.Scalar("SELECT Content FROM Attachments WHERE ListId = @p0 AND ItemId = @p1 AND FileName = @p2",
                                         ParentList.Id.ToString(), ItemId, attachmentName) as byte[] ?? new byte[0];
        }

        public override bool GetFieldValueFromItemData(string fieldName, out object value)
        {
            value = GetColumnValue(fieldName);
            return value != null;
        }

        /// <summary>The item's fields of this version as rows of "displayName" and "value".</summary>
        public override DataTable GetMetadataForItem(Dictionary<string, string> displayNameMapping)
        {
            DataTable table = new DataTable("Metadata");
            table.Columns.Add("displayName", typeof(string));
            table.Columns.Add("value", typeof(string));
            var names = new List<string>(ContentColumns.Standard);
            names.AddRange(Fields.Keys.Where(k => !names.Contains(k, StringComparer.OrdinalIgnoreCase)));
            foreach (string name in names)
            {
                object value = GetColumnValue(name);
                string display;
                if (displayNameMapping == null || !displayNameMapping.TryGetValue(name, out display))
                {
                    display = name;
                }
                table.Rows.Add(display, value is DateTime ? ((DateTime)value).ToLocalTime().ToString(CultureInfo.CurrentCulture) : Convert.ToString(value, CultureInfo.CurrentCulture));
            }
            return table;
        }

        public override int GetRevisionCount()
        {
            return ContentDatabaseSchema.AsInt(Store.Database.Scalar("SELECT COUNT(*) FROM ItemVersions WHERE ListId = @p0 AND ItemId = @p1", ParentList.Id.ToString(), ItemId));
        }

        public override void SaveAttachment(string attachmentName, string path)
        {
            File.WriteAllBytes(path, GetAttachmentContent(attachmentName));
        }

        public override void ExportNativeFile(string path)
        {
            File.WriteAllBytes(path, Content ?? new byte[0]);
        }

        /// <summary>Every version of this item, oldest first.</summary>
        public List<ContentItem> GetVersions()
        {
            return Store.Database.Rows("SELECT * FROM ItemVersions WHERE ListId = @p0 AND ItemId = @p1 ORDER BY UIVersion", ParentList.Id.ToString(), ItemId)
                        .Select(v => new ContentItem(ParentList, row, v)).ToList();
        }

        public override Operations GetOperationsAllowed(Operations operations)
        {
            return Store.AllowedOnObject(operations);
        }

        public override Operations GetOperationsAllowed(Operations operations, IPowerControlsObject sourceObject)
        {
            return Operations.None;
        }

        public override Operations GetOperationsAllowed(Operations operations, List<IPowerControlsObject> sourceObjects)
        {
            return Operations.None;
        }

        public override ICollection<IPowerControlsObject> GetChildren(PowerControlsObjectTypes types)
        {
            return new List<IPowerControlsObject>();
        }

        public override int GetChildCount(PowerControlsObjectTypes types)
        {
            return 0;
        }

        public override bool GetFirstItem(out IPowerControlsObject item, bool includeDiscussionFolderAsItem)
        {
            item = null;
            return false;
        }

        public override bool GetNextItem(out IPowerControlsObject item)
        {
            item = null;
            return false;
        }

        public override void CloseItemGet()
        {
        }

        public override IEntryId<IPowerControlsObject> GetEntryId()
        {
            return new ContentEntryId(Key + "|list:" + ParentList.Id + "|item:" + ItemId + "|v:" + UIVersion);
        }

        public override ICollection GetUserCBANames(object filter)
        {
            return new[] { Author, Editor }.Where(u => ContentObjectBase.ClaimsTypeOf(u).Length > 0).Distinct().ToList();
        }

        public void Load()
        {
            versionRows.Load(GetVersions());
        }

        public void Clear() { versionRows.Clear(); }
        public void ClearColumns() { versionRows.ClearColumns(); }
        public int GetRowCount() { return versionRows.Count; }
        public void Sort(string columnName, SortDirection direction) { versionRows.Sort(columnName, direction); }
        public bool IsDataLimited { get { return false; } }
        public ReadOnlyCollection<ColumnInfo> GetColumnDefinitions() { return versionRows.GetColumnDefinitions(); }
        public object GetValue(int rowIndex, string columnName) { return versionRows.GetValue(rowIndex, columnName); }
        public IPowerControlsObject GetItem(int rowIndex) { return versionRows.GetItem(rowIndex); }
    }
}
