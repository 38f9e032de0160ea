/*
 * Lays out the abstract shape of the objects a SharePoint source exposes, along with the small
 * concrete types that copy and export processes pass around. SharePointObjectBase requires every
 * IPowerControlsObject member. The item, list, folder, site and data-store classes derive from it
 * and add field values and attachments, a list template, site data, or a settable key and
 * properties. SharePointExportFolder wraps a file-system path as an object that permits only
 * exports. AppTempPathProvider builds temporary folder paths, and VersionResolver names a
 * SharePoint release from a build number. The argument and option classes carry per-object
 * progress reports and process settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Valnenix.Controls;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SharePoint.Enumerations;
using Valnenix.PowerControls.Types.SharePoint.SPDeployment;

namespace Valnenix.PowerControls.Types.SharePoint
{
    /// <summary>
    /// Base of the SharePoint objects of a source content database; the program's data layer
    /// derives the real objects from the classes below.
    /// </summary>
    public abstract class SharePointObjectBase : IPowerControlsObject
    {
        /// <summary>
        /// Every member is abstract, so a derived class supplies all of the object's identity,
        /// hierarchy and permission logic.
        /// </summary>
        public abstract string Key { get; }
        public abstract string DisplayName { get; }
        public abstract string DisplayPath { get; }
        public abstract PowerControlsObjectType ObjectType { get; }
        public abstract IPowerControlsList List { get; }
        /// <summary>
        /// Returns the subset of the requested operations that this object allows; the other
        /// overloads also take the source object or objects of the operation.
        /// </summary>
        public abstract Operations GetOperationsAllowed(Operations operations);
        public abstract Operations GetOperationsAllowed(Operations operations, IPowerControlsObject sourceObject);
        public abstract Operations GetOperationsAllowed(Operations operations, List<IPowerControlsObject> sourceObjects);
        public abstract ICollection<IPowerControlsObject> GetChildren(PowerControlsObjectTypes types);
        public abstract int GetChildCount(PowerControlsObjectTypes types);
        /// <summary>
        /// The out parameter holds an item only when the call returns true; GetNextItem continues
        /// from GetFirstItem, and CloseItemGet is called after the enumeration.
        /// </summary>
        public abstract bool GetFirstItem(out IPowerControlsObject item, bool includeDiscussionFolderAsItem);
        public abstract bool GetNextItem(out IPowerControlsObject item);
        public abstract void CloseItemGet();
        public abstract IEntryId<IPowerControlsObject> GetEntryId();

        /// <summary>
        /// The claims-based user names the object refers to.
        /// </summary>
        public abstract ICollection GetUserCBANames(object filter);
    }

    /// <summary>
    /// An item (list item or document) of a source.
    /// </summary>
    public interface ISharePointItem : IPowerControlsObject
    {
        string LeafName { get; }
        int ItemId { get; }
        int UIVersion { get; }
        bool HasStream { get; }
        bool HasAttachment { get; }
        string[] GetAttachmentNames();
        /// <summary>
        /// Returns false when the item reports no value for the field; result sorting in the search
        /// code then treats the value as null.
        /// </summary>
        bool GetFieldValueFromItemData(string fieldName, out object value);

        /// <summary>
        /// The item's properties as rows with the columns "displayName" and "value"; the mapping
        /// gives display names for field names.
        /// </summary>
        DataTable GetMetadataForItem(Dictionary<string, string> displayNameMapping);

        int GetRevisionCount();
        void SaveAttachment(string attachmentName, string path);
        void ExportNativeFile(string path);
    }

    /// <summary>
    /// Restates each ISharePointItem member as abstract, so a concrete item must supply them
    /// alongside the base object members.
    /// </summary>
    public abstract class SharePointItem : SharePointObjectBase, ISharePointItem
    {
        public abstract string LeafName { get; }
        public abstract int ItemId { get; }
        public abstract int UIVersion { get; }
        public abstract bool HasStream { get; }
        public abstract bool HasAttachment { get; }
        public abstract string[] GetAttachmentNames();
        public abstract bool GetFieldValueFromItemData(string fieldName, out object value);
        public abstract DataTable GetMetadataForItem(Dictionary<string, string> displayNameMapping);
        public abstract int GetRevisionCount();
        public abstract void SaveAttachment(string attachmentName, string path);
        public abstract void ExportNativeFile(string path);
    }

    /// <summary>
    /// The template a list was created from.
    /// </summary>
    public interface IListServerTemplate
    {
        SharePointListServerTemplate ListServerTemplate { get; }
    }

    public abstract class SharePointList : SharePointObjectBase, IListServerTemplate
    {
        /// <summary>
        /// Lets code ask for the template through IListServerTemplate without knowing the concrete
        /// list class.
        /// </summary>
        public abstract SharePointListServerTemplate ListServerTemplate { get; }
    }

    /// <summary>
    /// Adds nothing to the base; the type serves only to tell folders apart from other objects.
    /// </summary>
    public abstract class SharePointFolder : SharePointObjectBase
    {
    }

    public abstract class SharePointSite : SharePointObjectBase
    {
        public abstract string LeafName { get; }
        public abstract bool Provisioned { get; }
        public abstract Guid? ParentWebId { get; }
        public abstract uint LanguageId { get; }
        public abstract string PlatformVersion { get; }
        /// <summary>
        /// Returns the site collection owner as a user name together with its claims authentication
        /// type.
        /// </summary>
        public abstract SharePointUserInformation GetSiteCollectionOwnerInformation();
        public abstract ICollection<IPowerControlsObject> GetHiddenLists();
    }

    /// <summary>
    /// An opened source content database.
    /// </summary>
    public abstract class SharePointDataStore : SharePointObjectBase, IPowerControlsDataStore
    {
        /// <summary>
        /// The caption of the title column of item lists.
        /// </summary>
        public static string ourSTR_SHAREPOINT_COLUMN_TITLE = "Title";

        /// <summary>
        /// An explicit implementation. Read through IPowerControlsDataStore, Key returns the same
        /// abstract Key as the base object, and writes go to SetKey; through the class type, Key
        /// stays read-only.
        /// </summary>
        string IPowerControlsDataStore.Key
        {
            get { return Key; }
            set { SetKey(value); }
        }

        protected abstract void SetKey(string key);
        public abstract string FullDisplayName { get; }
        public abstract Valnenix.Data.DataStoreType DataStoreType { get; }
        public abstract bool HasRbsProviders { get; }
        public abstract IPowerControlsDataStoreProperties GetProperties();
        public abstract IPowerControlsDataStoreProperties GetProperties(DataStoreProperties properties);
        public abstract PowerControlsObjectCounts GetChildCounts();
        /// <summary>
        /// Abstract, so each concrete data store decides what it releases.
        /// </summary>
        public abstract void Dispose();
    }

    /// <summary>
    /// The owner of a site collection.
    /// </summary>
    public class SharePointUserInformation
    {
        /// <summary>
        /// Both values are set once in the constructor and only read afterwards.
        /// </summary>
        private readonly string userName;
        private readonly string claimsAuthenticationType;

        public SharePointUserInformation(string userName, string claimsAuthenticationType)
        {
            this.userName = userName;
            this.claimsAuthenticationType = claimsAuthenticationType;
        }

        public string GetUserName()
        {
            return userName;
        }

        public string GetClaimsAuthenticationType()
        {
            return claimsAuthenticationType;
        }
    }

    /// <summary>
    /// The folder an export writes to; its key is the path.
    /// </summary>
    public class SharePointExportFolder : IPowerControlsObject
    {
        /// <summary>
        /// The path becomes Key, DisplayName and DisplayPath alike; it is not checked or
        /// normalised.
        /// </summary>
        public SharePointExportFolder(string path)
        {
            Key = path;
        }

        public string Key { get; private set; }
        public string DisplayName { get { return Key; } }
        public string DisplayPath { get { return Key; } }
        public PowerControlsObjectType ObjectType { get { return PowerControlsObjectType.Folder; } }
        public IPowerControlsList List { get { return null; } }
        /// <summary>
        /// With no source given, nothing is allowed. With one or more sources, only the Export flag
        /// can remain. Example: a request holding Export and other flags yields Export alone, and a
        /// request without Export yields no operations.
        /// </summary>
        public Operations GetOperationsAllowed(Operations operations) { return Operations.None; }
        public Operations GetOperationsAllowed(Operations operations, IPowerControlsObject sourceObject) { return operations & Operations.Export; }
        public Operations GetOperationsAllowed(Operations operations, List<IPowerControlsObject> sourceObjects) { return operations & Operations.Export; }
        /// <summary>
        /// Has no children; each call returns a new empty list, which the caller may change freely.
        /// </summary>
        public ICollection<IPowerControlsObject> GetChildren(PowerControlsObjectTypes types) { return new List<IPowerControlsObject>(); }
        public int GetChildCount(PowerControlsObjectTypes types) { return 0; }
        /// <summary>
        /// Has no items, so enumeration ends at once with a null item and false.
        /// </summary>
        public bool GetFirstItem(out IPowerControlsObject item, bool includeDiscussionFolderAsItem) { item = null; return false; }
        public bool GetNextItem(out IPowerControlsObject item) { item = null; return false; }
        public void CloseItemGet() { }
        /// <summary>
        /// Has no entry id.
        /// </summary>
        public IEntryId<IPowerControlsObject> GetEntryId() { return null; }
    }

    /// <summary>
    /// Gives the program's temporary folders.
    /// </summary>
    public interface IAppTempPathProvider
    {
        string GetDefaultPcTempPath();
        string GetPcTempCopyPath();
        string GetPcTempExportPath();
    }

    /// <summary>
    /// The temporary folders under the user's temporary folder.
    /// </summary>
    public class AppTempPathProvider : IAppTempPathProvider
    {
        /// <summary>
        /// The folder name under the user's temporary folder; the copy and export folders sit
        /// beneath it.
        /// </summary>
        public const string PcTempFolderName = "PowerControls";

        /// <summary>
        /// Path.GetTempPath gives the current user's temporary folder, so the result is
        /// %TEMP%\PowerControls; these methods only build paths and create nothing.
        /// </summary>
        public string GetDefaultPcTempPath()
        {
            return Path.Combine(Path.GetTempPath(), PcTempFolderName);
        }

        public string GetPcTempCopyPath()
        {
            // Example: %TEMP%\PowerControls\Copy.
            return Path.Combine(GetDefaultPcTempPath(), "Copy");
        }

        public string GetPcTempExportPath()
        {
            return Path.Combine(GetDefaultPcTempPath(), "Export");
        }
    }

    /// <summary>
    /// Names the SharePoint version of a build number.
    /// </summary>
    public class VersionResolver
    {
        /// <summary>
        /// 14 is 2010 and 15 is 2013. Major 16 is shared: builds below 10000 are 2016, below 14000
        /// 2019, and later ones Subscription Edition.
        /// </summary>
        public SharePointVersion GetSPVersionForBuild(Version build)
        {
            // A null build gives Unknown instead of throwing.
            if (build == null)
            {
                return SharePointVersion.Unknown;
            }
            switch (build.Major)
            {
                case 14:
                    return SharePointVersion.SharePoint2010;
                case 15:
                    return SharePointVersion.SharePoint2013;
                // Major 16 covers three releases, told apart by the build component (the third
                // number). Builds 0 to 9999 give 2016, 10000 to 13999 give 2019, and 14000 and
                // above give Subscription Edition.
                case 16:
                    if (build.Build < 10000)
                    {
                        return SharePointVersion.SharePoint2016;
                    }
                    return build.Build < 14000 ? SharePointVersion.SharePoint2019 : SharePointVersion.SharePointSubscriptionEdition;
                // Any other major number, such as 12, gives Unknown.
                default:
                    return SharePointVersion.Unknown;
            }
        }
    }

    /// <summary>
    /// The process (and its version) a SharePoint process provider runs.
    /// </summary>
    public enum ProcessTypeAndVersion
    {
        /// <summary>
        /// Names the process kind and its version in one value.
        /// </summary>
        CopyV1,
        ExportV1
    }

    /// <summary>
    /// Raised by a SharePoint process for each object it handles.
    /// </summary>
    public class SharePointProcessUpdateArgs : ProcessUpdateArgs
    {
        /// <summary>
        /// Stores the values unchanged. The Guid identifies the reported object, while leafName and
        /// dirName give its name and directory as the process reports them.
        /// </summary>
        public SharePointProcessUpdateArgs(AsyncOperationInfo asyncInfo, Guid id, PowerControlsObjectType objectType,
                                           SharePointProcessStatus processStatus, string leafName, string dirName)
            : base(asyncInfo)
        {
            ID = id;
            PowerControlsObjectType = objectType;
            ProcessStatus = processStatus;
            LeafName = leafName;
            DirName = dirName;
        }

        public Guid ID { get; private set; }
        public PowerControlsObjectType PowerControlsObjectType { get; private set; }
        public SharePointProcessStatus ProcessStatus { get; private set; }
        public string LeafName { get; private set; }
        public string DirName { get; private set; }
    }

    /// <summary>
    /// The options of a copy into a target.
    /// </summary>
    public class CopyDataOptions : ProcessDataOptions
    {
        /// <summary>
        /// Stores each option as given. DirName, LeafName and ExistingTargetSiteCollection keep
        /// public setters and may change after construction; every other option is fixed. The
        /// enumerables are kept by reference, not copied.
        /// </summary>
        public CopyDataOptions(object copyOptions, string dirName, string leafName, string targetSiteCollectionUrl,
                               bool existingTargetSiteCollection, IEnumerable<Guid> supportedWebParts,
                               IEnumerable<string> supportedMasterPages, IEnumerable<string> pagesRegexLookUps, string tempCopyPath,
                               bool deleteTemporaryCopyData, long chunkSizeInBytes, int manifestObjectsPerFile,
                               int contentTypeBatchSize, int fieldBatchSize, bool showWarningsInCopyProgress,
                               FilterPagesListId filterPagesListId, bool disableExperienceDowngradeCopy,
                               bool disableUnsupportedUpgradeCopy, bool allowAutoMasterPageUpdate,
                               Version minVersionMixedModeAuthenticationCopy)
        {
            CopyOptions = copyOptions;
            DirName = dirName;
            LeafName = leafName;
            TargetSiteCollectionUrl = targetSiteCollectionUrl;
            ExistingTargetSiteCollection = existingTargetSiteCollection;
            SupportedWebParts = supportedWebParts;
            SupportedMasterPages = supportedMasterPages;
            PagesRegexLookUps = pagesRegexLookUps;
            TempCopyPath = tempCopyPath;
            DeleteTemporaryCopyData = deleteTemporaryCopyData;
            ChunkSizeInBytes = chunkSizeInBytes;
            ManifestObjectsPerFile = manifestObjectsPerFile;
            ContentTypeBatchSize = contentTypeBatchSize;
            FieldBatchSize = fieldBatchSize;
            ShowWarningsInCopyProgress = showWarningsInCopyProgress;
            FilterPagesListId = filterPagesListId;
            DisableExperienceDowngradeCopy = disableExperienceDowngradeCopy;
            DisableUnsupportedUpgradeCopy = disableUnsupportedUpgradeCopy;
            AllowAutoMasterPageUpdate = allowAutoMasterPageUpdate;
            MinVersionMixedModeAuthenticationCopy = minVersionMixedModeAuthenticationCopy;
        }

        /// <summary>
        /// Typed as object, so a consumer must cast it to the type the copy expects.
        /// </summary>
        public object CopyOptions { get; private set; }
        public string DirName { get; set; }
        public string LeafName { get; set; }
        public string TargetSiteCollectionUrl { get; private set; }
        public bool ExistingTargetSiteCollection { get; set; }
        public IEnumerable<Guid> SupportedWebParts { get; private set; }
        public IEnumerable<string> SupportedMasterPages { get; private set; }
        public IEnumerable<string> PagesRegexLookUps { get; private set; }
        public string TempCopyPath { get; private set; }
        public bool DeleteTemporaryCopyData { get; private set; }
        /// <summary>
        /// A long, so chunk sizes above 2 GB can be expressed.
        /// </summary>
        public long ChunkSizeInBytes { get; private set; }
        public int ManifestObjectsPerFile { get; private set; }
        public int ContentTypeBatchSize { get; private set; }
        public int FieldBatchSize { get; private set; }
        public bool ShowWarningsInCopyProgress { get; private set; }
        public FilterPagesListId FilterPagesListId { get; private set; }
        public bool DisableExperienceDowngradeCopy { get; private set; }
        public bool DisableUnsupportedUpgradeCopy { get; private set; }
        public bool AllowAutoMasterPageUpdate { get; private set; }
        public Version MinVersionMixedModeAuthenticationCopy { get; private set; }
    }

    /// <summary>
    /// The options of an export to the file system.
    /// </summary>
    public class ExportDataOptions : ProcessDataOptions
    {
        /// <summary>
        /// ExportFlags stays settable after construction, while the export types and the
        /// display-name mapping are fixed. The mapping is kept by reference and has the same shape
        /// that GetMetadataForItem takes.
        /// </summary>
        public ExportDataOptions(ExportTypes exportTypes, ExportFlags exportFlags, Dictionary<string, string> displayNameMapping)
        {
            ExportTypes = exportTypes;
            ExportFlags = exportFlags;
            DisplayNameMapping = displayNameMapping;
        }

        public ExportTypes ExportTypes { get; private set; }
        public ExportFlags ExportFlags { get; set; }
        public Dictionary<string, string> DisplayNameMapping { get; private set; }
    }
}

namespace Valnenix.PowerControls.Types.SharePoint.CopyManager
{
    /// <summary>
    /// Raised by a copy for each object it writes.
    /// </summary>
    public class CopyUpdateProgressArgs : SharePointProcessUpdateArgs
    {
        public CopyUpdateProgressArgs(AsyncOperationInfo asyncInfo, Guid id, PowerControlsObjectType objectType,
                                      SharePointProcessStatus processStatus, string leafName, string dirName)
            : base(asyncInfo, id, objectType, processStatus, leafName, dirName)
        {
            // Starts as Skip and stays Skip until the handler of the report sets another action.
            CopyErrorAction = CopyErrorActions.Skip;
        }

        /// <summary>
        /// What the copy does next; the process manager sets it from the user's answer.
        /// </summary>
        public CopyErrorActions CopyErrorAction { get; set; }
        public string[] FormatInserts { get; set; }
        public string[] Messages { get; set; }
        public int StoredProcedureError { get; set; }
        public int? UiVersion { get; set; }
    }
}

namespace Valnenix.PowerControls.Types.SharePoint.ExportManager
{
    /// <summary>
    /// Raised when an export has ended.
    /// </summary>
    public class ExportProcessCompletedArgs : ProcessCompletedArgs
    {
        /// <summary>
        /// Adds a free-text AdditionalInfo to the base completion data of cancellation flag and
        /// error.
        /// </summary>
        public ExportProcessCompletedArgs(AsyncOperationInfo asyncInfo, bool cancelled, Exception error, string additionalInfo)
            : base(asyncInfo, cancelled, error)
        {
            AdditionalInfo = additionalInfo;
        }

        public string AdditionalInfo { get; private set; }
    }
}
