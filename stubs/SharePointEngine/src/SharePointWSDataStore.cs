// Stand-in for the SharePoint engine's target objects (a farm reached through its web services)
// and for the factory that opens source and target stores: the target's content is read from the
// farm's file (TargetFarm), a source from a stand-in content database file.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Valnenix.Controls;
using Valnenix.Data;
using Valnenix.Data.SharePoint;
using Valnenix.Data.SqlLib;
using Valnenix.PowerControls.Types.Enumerations;

namespace Valnenix.PowerControls.Types.SharePoint
{
    /// <summary>A site collection of a target farm, opened through the farm's web services.</summary>
    public class SharePointWSDataStore : ContentDatabaseStore
    {
        private readonly SharePointWSDataStoreDataProvider provider;
        private readonly string siteCollectionPath;

        public SharePointWSDataStore(SharePointWSConnectionStringBuilder connectionString, SharePointWSDataStoreDataProvider provider)
            : base(new ContentDatabase(provider.Farm, true), connectionString.Url, null)
        {
            ConnectionString = connectionString;
            this.provider = provider;
            Dictionary<string, object> site = provider.GetRootLevelSite();
            siteCollectionPath = ContentDatabaseSchema.AsString(site["Url"]).TrimEnd('/');
            SiteCollectionId = new Guid(ContentDatabaseSchema.AsString(site["Id"]));
            Uri url = new Uri(connectionString.Url);
            Authority = url.GetLeftPart(UriPartial.Authority);
            SharePointBuild = ContentDatabaseSchema.AsString(TargetFarm.ReadFarm(provider.Farm)["SharePointBuild"]);
            DatabaseName = provider.SiteCollectionUrl;
        }

        public SharePointWSConnectionStringBuilder ConnectionString { get; private set; }

        public ISharePointWSDataProvider TargetDataProvider { get { return provider; } }

        /// <summary>The store's key in the program's collection of open stores.</summary>
        public new string Key
        {
            get { return base.Key; }
            set { SetKey(value); }
        }

        /// <summary>The farm client, with the writing calls the copy uses.</summary>
        public SharePointWSDataStoreDataProvider Provider { get { return provider; } }

        public Guid SiteCollectionId { get; private set; }

        /// <summary>"http://host" of the farm.</summary>
        public string Authority { get; private set; }

        public override string UrlPrefix { get { return Authority; } }

        public override string RootSitePath { get { return FullDisplayName; } }

        public override bool IsTarget { get { return true; } }

        public override string FullDisplayName { get { return provider.SiteCollectionUrl; } }

        public override DataStoreType DataStoreType { get { return DataStoreType.WebServices; } }

        /// <summary>Whether a URL names this store's site collection.</summary>
        public bool IsSameStore(string url)
        {
            return string.Equals((url ?? string.Empty).TrimEnd('/'), provider.SiteCollectionUrl.TrimEnd('/'), StringComparison.OrdinalIgnoreCase);
        }

        public Uri Url { get { return new Uri(provider.SiteCollectionUrl); } }

        protected override string WebScope(string alias)
        {
            return " WHERE " + alias + "SiteId = @p0";
        }

        protected override object[] WebScopeValues()
        {
            return new object[] { SiteCollectionId.ToString() };
        }

        public override List<ContentSite> GetRootSites()
        {
            return Database.Rows("SELECT * FROM Webs WHERE ParentWebId IS NULL AND SiteId = @p0", SiteCollectionId.ToString())
                           .Select(r => CreateSite(r)).ToList();
        }

        protected override ContentSite CreateSite(Dictionary<string, object> row)
        {
            return new SharePointWSSite(this, row);
        }

        protected override ContentList CreateList(ContentSite site, Dictionary<string, object> row)
        {
            return new SharePointWSList(site, row);
        }

        protected override ContentFolder CreateFolder(ContentList list, Dictionary<string, object> row)
        {
            return new SharePointWSFolder(list, row);
        }

        public override IPowerControlsDataStoreProperties GetProperties()
        {
            ContentDatabaseProperties properties = new ContentDatabaseProperties();
            properties.SetValue("Database", provider.SiteCollectionUrl);
            properties.SetValue("SharePointVersion", SharePointBuild);
            return properties;
        }

        public override void Dispose()
        {
            provider.Dispose();
        }
    }

    /// <summary>A site of a target farm.</summary>
    public class SharePointWSSite : ContentSite
    {
        public SharePointWSSite(SharePointWSDataStore store, Dictionary<string, object> row)
            : base(store, row)
        {
        }

        public ISharePointWSDataProvider TargetDataProvider { get { return ((SharePointWSDataStore)Store).TargetDataProvider; } }

        public Uri Url { get { return new Uri(Store.UrlPrefix + ServerRelativeUrl); } }
    }

    /// <summary>A list of a target farm.</summary>
    public class SharePointWSList : ContentList
    {
        public SharePointWSList(ContentSite site, Dictionary<string, object> row)
            : base(site, row)
        {
        }

        public ISharePointWSDataProvider TargetDataProvider { get { return ((SharePointWSDataStore)Store).TargetDataProvider; } }

        public Uri Url { get { return new Uri(Store.UrlPrefix + Uri.EscapeUriString(ServerRelativeUrl)); } }
    }

    /// <summary>A folder of a list of a target farm.</summary>
    public class SharePointWSFolder : ContentFolder
    {
        public SharePointWSFolder(ContentList list, Dictionary<string, object> row)
            : base(list, row)
        {
        }

        public ISharePointWSDataProvider TargetDataProvider { get { return ((SharePointWSDataStore)Store).TargetDataProvider; } }

        public Uri Url { get { return new Uri(Store.UrlPrefix + Uri.EscapeUriString(ParentList.ServerRelativeUrl + "/" + PathInList)); } }
    }

    /// <summary>Opens the store a connection string names: a content database file set or a target farm.</summary>
    public class SharePointDataStoreFactory : ISupportAsyncOperationInfo
    {
        public AsyncOperationInfo AsyncOperationInfo { get; set; }

        public IPowerControlsDataStore Open(DbConnectionStringBuilder connectionStringBuilder, object evaluators)
        {
            SharePointWSConnectionStringBuilder target = connectionStringBuilder as SharePointWSConnectionStringBuilder;
            if (target != null)
            {
                SharePointWSDataStoreDataProvider provider = new SharePointWSDataStoreDataProvider();
                provider.OpenConnection(target);
                try
                {
                    return new SharePointWSDataStore(target, provider);
                }
                catch
                {
                    provider.Dispose();
                    throw;
                }
            }

            SPSqlLibConnectionStringBuilder source = connectionStringBuilder as SPSqlLibConnectionStringBuilder;
            if (source == null)
            {
                throw new ArgumentException("Not a SharePoint connection string.", "connectionStringBuilder");
            }
            List<string> files = source.DatabaseFilesList.ToList();
            Guid databaseGuid;
            DatabaseVersion version;
            int backups, logs, dataFiles;
            string primaryFile;
            SqlLibFileVerifier.LoadFiles(files, false, out databaseGuid, out version, out backups, out logs, out dataFiles, out primaryFile,
                                         source.KeyFilePath, source.KeyPassword);
            if (!string.IsNullOrEmpty(source.DatabaseGuid) && new Guid(source.DatabaseGuid) != databaseGuid)
            {
                throw new SqlLibDbGuidMismatchException("The files are not those of the database the wizard checked.");
            }
            using (var check = StandInDatabaseFile.OpenReadOnly(primaryFile))
            {
                if (Convert.ToInt32(ContentDatabaseSchema.Scalar(check, "SELECT COUNT(*) FROM sqlite_master WHERE name = 'Webs'")) == 0)
                {
                    throw new InvalidSharePointContentDatabase("The database is not a SharePoint content database.");
                }
            }
            return new ContentDatabaseStore(new ContentDatabase(ContentDatabaseSchema.Open(primaryFile, true), false), primaryFile, files);
        }
    }
}

namespace Valnenix.Data.SharePoint
{
    /// <summary>The database opened is not a SharePoint content database.</summary>
    public class InvalidSharePointContentDatabase : Exception
    {
        public InvalidSharePointContentDatabase(string message) : base(message)
        {
        }
    }

    /// <summary>The database opened is a farm's configuration database, not a content database.</summary>
    public class InvalidConfigDatabaseExeception : Exception
    {
        public InvalidConfigDatabaseExeception(string message) : base(message)
        {
        }
    }
}
