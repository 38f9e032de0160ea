// Stand-in for the SharePoint content-database engine's data store: an opened stand-in content
// database (source) or the content of a target farm, with its sites, lists, folders and items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SharePoint;

namespace Valnenix.Data.SharePoint
{
    /// <summary>The properties of a store, by name.</summary>
    public class ContentDatabaseProperties : IPowerControlsDataStoreProperties
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public void SetValue(string name, object value)
        {
            values[name] = value;
        }

        public object GetValue(string name)
        {
            object value;
            return values.TryGetValue(name, out value) ? value : null;
        }
    }

    /// <summary>A content database opened from its file set; it searches the objects of its scope.</summary>
    public partial class ContentDatabaseStore : SharePointDataStore, ISearchProvider
    {
        private string key;

        public ContentDatabaseStore(ContentDatabase database, string primaryFile, IEnumerable<string> files)
        {
            Database = database;
            PrimaryFile = primaryFile;
            Files = files == null ? new List<string>() : files.ToList();
            Dictionary<string, object> info = database.Rows("SELECT * FROM DatabaseInformation").FirstOrDefault();
            if (info != null)
            {
                DatabaseGuid = new Guid(ContentDatabaseSchema.AsString(info["DatabaseGuid"]));
                DatabaseName = ContentDatabaseSchema.AsString(info["DatabaseName"]);
                SharePointBuild = ContentDatabaseSchema.AsString(info["SharePointBuild"]);
            }
            key = PrimaryFile;
        }

        public ContentDatabase Database { get; private set; }

        public string PrimaryFile { get; private set; }

        public List<string> Files { get; private set; }

        public Guid DatabaseGuid { get; protected set; }

        public string DatabaseName { get; protected set; }

        public string SharePointBuild { get; protected set; }

        /// <summary>What goes before a server-relative URL in display paths ("" for a file, "http://host" for a farm).</summary>
        public virtual string UrlPrefix { get { return string.Empty; } }

        /// <summary>The display path of the site collections' root sites: the store's own (none for a file).</summary>
        public virtual string RootSitePath { get { return string.Empty; } }

        /// <summary>Whether objects can be written into this store (a target).</summary>
        public virtual bool IsTarget { get { return false; } }

        public override string Key { get { return key; } }

        protected override void SetKey(string newKey)
        {
            key = newKey;
        }

        public override string DisplayName { get { return DatabaseName; } }

        public override string FullDisplayName { get { return DatabaseName + " (" + PrimaryFile + ")"; } }

        /// <summary>Nothing holds a store, so its path is empty: its name alone names it.</summary>
        public override string DisplayPath { get { return string.Empty; } }

        public override PowerControlsObjectType ObjectType { get { return PowerControlsObjectType.DataStore; } }

        public override IPowerControlsList List { get { return null; } }

        public override DataStoreType DataStoreType { get { return DataStoreType.SqlLib; } }

        public override bool HasRbsProviders { get { return GetRbsBlobStores().Count > 0; } }

        public override IPowerControlsDataStoreProperties GetProperties()
        {
            ContentDatabaseProperties properties = new ContentDatabaseProperties();
            properties.SetValue("Database", DatabaseName);
            properties.SetValue("DatabaseGuid", DatabaseGuid);
            properties.SetValue("SharePointVersion", SharePointBuild);
            ulong size = 0;
            foreach (string file in Files.Where(File.Exists))
            {
                size += (ulong)new FileInfo(file).Length;
            }
            properties.SetValue("TotalDatabaseFileSize", size);
            properties.SetValue("TotalFileStreamContentFileSize", BlobContentSize());
            return properties;
        }

        public override IPowerControlsDataStoreProperties GetProperties(DataStoreProperties which)
        {
            return GetProperties();
        }

        /// <summary>How many sites, lists, folders and items the store holds.</summary>
        public override PowerControlsObjectCounts GetChildCounts()
        {
            PowerControlsObjectCounts counts = new PowerControlsObjectCounts();
            string scope = WebScope("w.");
            string and = scope.Length > 0 ? " AND" : " WHERE";
            object[] values = WebScopeValues();
            counts.NumberOfSites = ContentDatabaseSchema.AsInt(Database.Scalar("SELECT COUNT(*) FROM Webs w" + scope, values));
            counts.NumberOfLists = ContentDatabaseSchema.AsInt(Database.Scalar("SELECT COUNT(*) FROM Lists l JOIN Webs w ON w.Id = l.WebId" + scope + and + " l.Hidden = 0", values));
            counts.NumberOfHiddenLists = ContentDatabaseSchema.AsInt(Database.Scalar("SELECT COUNT(*) FROM Lists l JOIN Webs w ON w.Id = l.WebId" + scope + and + " l.Hidden = 1", values));
            counts.NumberOfFolders = ContentDatabaseSchema.AsInt(Database.Scalar("SELECT COUNT(*) FROM Folders f JOIN Lists l ON l.Id = f.ListId JOIN Webs w ON w.Id = l.WebId" + scope, values));
            counts.NumberOfItems = ContentDatabaseSchema.AsInt(Database.Scalar("SELECT COUNT(*) FROM Items i JOIN Lists l ON l.Id = i.ListId JOIN Webs w ON w.Id = l.WebId" + scope, values));
            return counts;
        }

        /// <summary>A WHERE clause limiting webs to this store's part of the database (none for a whole file).</summary>
        protected virtual string WebScope(string alias)
        {
            return string.Empty;
        }

        /// <summary>The parameter values of <see cref="WebScope"/>.</summary>
        protected virtual object[] WebScopeValues()
        {
            return new object[0];
        }

        /// <summary>The root sites of the site collections this store shows.</summary>
        public virtual List<ContentSite> GetRootSites()
        {
            return Database.Rows("SELECT * FROM Webs WHERE ParentWebId IS NULL ORDER BY FullUrl")
                           .Select(r => CreateSite(r)).ToList();
        }

        protected virtual ContentSite CreateSite(Dictionary<string, object> row)
        {
            return new ContentSite(this, row);
        }

        protected virtual ContentList CreateList(ContentSite site, Dictionary<string, object> row)
        {
            return new ContentList(site, row);
        }

        protected virtual ContentFolder CreateFolder(ContentList list, Dictionary<string, object> row)
        {
            return new ContentFolder(list, row);
        }

        public IEnumerable<IPowerControlsObject> GetSubSites(ContentSite site)
        {
            return Database.Rows("SELECT * FROM Webs WHERE ParentWebId = @p0 ORDER BY FullUrl", site.Id.ToString())
                           .Select(r => (IPowerControlsObject)CreateSite(r)).ToList();
        }

        public ICollection<IPowerControlsObject> GetLists(ContentSite site, bool hidden)
        {
            return Database.Rows("SELECT * FROM Lists WHERE WebId = @p0 AND Hidden = @p1 ORDER BY Title", site.Id.ToString(), hidden ? 1 : 0)
                           .Select(r => (IPowerControlsObject)CreateList(site, r)).ToList();
        }

        public ICollection<IPowerControlsObject> GetFolders(ContentList list, int parentFolderId, PowerControlsObjectTypes types)
        {
            var folders = new List<IPowerControlsObject>();
            bool visible = (types & PowerControlsObjectTypes.Folders) != 0;
            bool hidden = (types & PowerControlsObjectTypes.HiddenFolders) != 0;
            if (!visible && !hidden)
            {
                return folders;
            }
            foreach (Dictionary<string, object> row in Database.Rows("SELECT * FROM Folders WHERE ListId = @p0 AND ParentFolderId = @p1 ORDER BY LeafName",
                                                                     list.Id.ToString(), parentFolderId))
            {
                bool isHidden = ContentDatabaseSchema.AsInt(row["Hidden"]) != 0;
                if ((isHidden && hidden) || (!isHidden && visible))
                {
                    folders.Add(CreateFolder(list, row));
                }
            }
            return folders;
        }

        /// <summary>The items directly in a folder of a list (0 for its root), in their current version.</summary>
        public IEnumerable<ContentItem> GetItems(ContentList list, int folderId)
        {
            var items = new List<ContentItem>();
            foreach (Dictionary<string, object> row in Database.Rows("SELECT * FROM Items WHERE ListId = @p0 AND FolderId = @p1 ORDER BY Id", list.Id.ToString(), folderId))
            {
                Dictionary<string, object> current = Database.Rows("SELECT * FROM ItemVersions WHERE ListId = @p0 AND ItemId = @p1 ORDER BY UIVersion DESC LIMIT 1",
                                                                   list.Id.ToString(), ContentDatabaseSchema.AsInt(row["Id"])).FirstOrDefault();
                if (current != null)
                {
                    items.Add(new ContentItem(list, row, current));
                }
            }
            return items;
        }

        /// <summary>The path of a folder inside its list, as "2024/Reports" ("" for the root).</summary>
        public string GetFolderPath(ContentList list, int folderId)
        {
            var parts = new List<string>();
            int id = folderId;
            while (id != 0)
            {
                Dictionary<string, object> row = Database.Rows("SELECT LeafName, ParentFolderId FROM Folders WHERE ListId = @p0 AND Id = @p1", list.Id.ToString(), id).FirstOrDefault();
                if (row == null)
                {
                    break;
                }
                parts.Insert(0, ContentDatabaseSchema.AsString(row["LeafName"]));
                id = ContentDatabaseSchema.AsInt(row["ParentFolderId"]);
            }
            return string.Join("/", parts);
        }

        /// <summary>The distinct claims-encoded user names in the given authors and editors.</summary>
        public ICollection GetClaimsUserNames(string sql, params object[] values)
        {
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Dictionary<string, object> row in Database.Rows(sql, values))
            {
                foreach (object value in row.Values)
                {
                    string login = ContentDatabaseSchema.AsString(value);
                    if (ContentObjectBase.ClaimsTypeOf(login).Length > 0)
                    {
                        names.Add(login);
                    }
                }
            }
            return names.ToList();
        }

        /// <summary>Source objects can be copied and exported; target objects neither.</summary>
        public virtual Operations AllowedOnObject(Operations operations)
        {
            return IsTarget ? Operations.None : operations & (Operations.Copy | Operations.Export);
        }

        /// <summary>
        /// What may be done with a source object on a target object: items paste into lists and
        /// folders, folders into lists and folders, lists into sites, sites into sites and stores.
        /// Nothing pastes into a source.
        /// </summary>
        public Operations AllowedAsTarget(IPowerControlsObject target, Operations operations, IPowerControlsObject source)
        {
            if (!IsTarget || source == null)
            {
                return Operations.None;
            }
            bool allowed;
            if (source is SharePointItem)
            {
                allowed = target is SharePointList || target is SharePointFolder;
            }
            else if (source is SharePointFolder)
            {
                allowed = target is SharePointList || target is SharePointFolder;
            }
            else if (source is SharePointList)
            {
                allowed = target is SharePointSite;
            }
            else if (source is SharePointSite)
            {
                allowed = target is SharePointSite || target is SharePointDataStore;
            }
            else
            {
                allowed = false;
            }
            return allowed ? operations & Operations.Paste : Operations.None;
        }

        public Operations AllowedAsTarget(IPowerControlsObject target, Operations operations, List<IPowerControlsObject> sources)
        {
            if (sources == null || sources.Count == 0)
            {
                return Operations.None;
            }
            Operations allowed = operations;
            foreach (IPowerControlsObject source in sources)
            {
                allowed &= AllowedAsTarget(target, operations, source);
            }
            return allowed;
        }

        /// <summary>A store itself is exported, not copied: the program's clipboard takes its sites, lists, folders and items.</summary>
        public override Operations GetOperationsAllowed(Operations operations)
        {
            return AllowedOnObject(operations) & ~Operations.Copy;
        }

        public override Operations GetOperationsAllowed(Operations operations, IPowerControlsObject sourceObject)
        {
            return AllowedAsTarget(this, operations, sourceObject);
        }

        public override Operations GetOperationsAllowed(Operations operations, List<IPowerControlsObject> sourceObjects)
        {
            return AllowedAsTarget(this, operations, sourceObjects);
        }

        public override ICollection<IPowerControlsObject> GetChildren(PowerControlsObjectTypes types)
        {
            var children = new List<IPowerControlsObject>();
            if ((types & PowerControlsObjectTypes.Sites) != 0)
            {
                children.AddRange(GetRootSites());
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
            return new ContentEntryId(Key);
        }

        public override ICollection GetUserCBANames(object filter)
        {
            return GetClaimsUserNames("SELECT Author, Editor FROM ItemVersions");
        }

        /// <summary>The objects of this store that a search covers.</summary>
        public List<SearchItemInfo> Scope { get; set; } = new List<SearchItemInfo>();

        public void Search(SearchCriteria criteria, Valnenix.PowerControls.Types.SharePoint.Search_classes.SharePointSearchResults results, ref int resultCount,
                           SearchProgressDelegate progress, Valnenix.Controls.AsyncOperationInfo asyncOperationInfo)
        {
            new SharePointSearcher(Scope).Search(criteria, results, ref resultCount, progress, asyncOperationInfo);
        }

        public IEnumerable<string> GetContentTypesForSearching()
        {
            return new SharePointSearcher(Scope).GetContentTypesForSearching();
        }

        public override void Dispose()
        {
            Database.Dispose();
        }
    }
}
