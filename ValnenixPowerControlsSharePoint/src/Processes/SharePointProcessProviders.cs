using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Valnenix.Controls;
using Valnenix.Data.SharePoint;
using Valnenix.Diagnostics;
using Valnenix.PowerControls.SharePoint.RBS.Framework.RBSPluginSystem;
using Valnenix.PowerControls.SharePoint.Service.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SharePoint.CopyManager;
using Valnenix.PowerControls.Types.SharePoint.Enumerations;
using Valnenix.PowerControls.Types.SharePoint.ExportManager;

namespace Valnenix.PowerControls.Types.SharePoint
{
    /// <summary>Gives the process provider of a process type.</summary>
    public static class SharePointProcessManagerProviderFactory
    {
        /// <summary>
        /// Only CopyV1 and ExportV1 have a provider; any other value throws ArgumentException.
        /// </summary>
        public static IProcessProvider CreateSharePointProcessManagerProvider(ProcessTypeAndVersion processTypeAndVersion)
        {
            switch (processTypeAndVersion)
            {
                case ProcessTypeAndVersion.CopyV1:
                    return new SharePointCopyProcessProvider();
                case ProcessTypeAndVersion.ExportV1:
                    return new SharePointExportProcessProvider();
                default:
                    throw new ArgumentException("Unknown process type: " + processTypeAndVersion, "processTypeAndVersion");
            }
        }
    }

    /// <summary>Version rules of a copy and how a source site finds its counterpart on the target.</summary>
    public static class SharePointCopyManagerProvider
    {
        public enum CopyDeniedReason
        {
            None,
            Downgrade,
            UnsupportedUpgrade,
            SiteCollectionToSite,
            SiteCollectionToSiteOverwrite
        }

        /// <summary>
        /// Whether content of the source's SharePoint version may be copied into the target farm:
        /// not into an older major version (when downgrades are disabled), and not more than one
        /// major version up (when unsupported upgrades are disabled).
        /// </summary>
        public static bool AllowCopyVersionCheck(object source, bool disableExperienceDowngradeCopy, bool disableUnsupportedUpgradeCopy,
                                                 TargetInformation targetInformation, bool isNewSiteCollectionCopy, out CopyDeniedReason reason)
        {
            reason = CopyDeniedReason.None;
            Version sourceVersion = GetSourceVersion(source);
            // The check applies only when both builds are known. Without a source build or a
            // target build, the copy is allowed.
            if (sourceVersion == null || targetInformation == null || targetInformation.SharePointBuildVersion == null)
            {
                return true;
            }
            int targetMajor = targetInformation.SharePointBuildVersion.Major;
            // Only major versions count: a source of 15 into a target of 14 is a downgrade.
            if (disableExperienceDowngradeCopy && sourceVersion.Major > targetMajor)
            {
                reason = CopyDeniedReason.Downgrade;
                return false;
            }
            // 14 into 15 is allowed, but 14 into 16 (a step of 2) is not. A downgrade is reported
            // before this is looked at.
            if (disableUnsupportedUpgradeCopy && targetMajor - sourceVersion.Major > 1)
            {
                reason = CopyDeniedReason.UnsupportedUpgrade;
                return false;
            }
            return true;
        }

        /// <summary>The SharePoint build of the store the source objects come from.</summary>
        private static Version GetSourceVersion(object source)
        {
            // The source is one object or a List of them. Only the first of the list decides, and
            // an empty list gives no version.
            IPowerControlsObject first = source as IPowerControlsObject;
            List<IPowerControlsObject> list = source as List<IPowerControlsObject>;
            if (first == null && list != null)
            {
                first = list.FirstOrDefault();
            }
            ContentDatabaseStore store = SharePointContentWalker.StoreOf(first);
            Version version;
            // SharePointBuild must parse as a Version, such as "15.0.4420.1017" with major 15.
            // Otherwise the result is null, which lets the copy through.
            return store != null && Version.TryParse(store.SharePointBuild, out version) ? version : null;
        }

        /// <summary>The site on the target that a source site is copied into (by its name below the target site), or null.</summary>
        public static SharePointWSSite GetExistingSharePointSite(SharePointSite sourceSite, IPowerControlsObject target, string dirName, string leafName)
        {
            ContentSite source = sourceSite as ContentSite;
            SharePointWSDataStore targetStore = target as SharePointWSDataStore;
            SharePointWSSite targetSite = target as SharePointWSSite;
            // Only a site from a content database has a counterpart.
            if (source == null)
            {
                return null;
            }
            if (targetStore != null)
            {
                // A site collection copied to a farm's root goes into the root site there.
                return targetStore.GetRootSites().FirstOrDefault() as SharePointWSSite;
            }
            if (targetSite != null)
            {
                // A leaf name that is given, as for a renamed paste, wins over the source site's
                // own name.
                string name = string.IsNullOrEmpty(leafName) ? source.LeafName : leafName;
                return string.IsNullOrEmpty(name) ? null : targetSite.Store.FindSubSite(targetSite, name) as SharePointWSSite;
            }
            return null;
        }
    }

    /// <summary>Source objects: the objects a process is given and the store they belong to.</summary>
    internal static class SharePointContentWalker
    {
        public static ContentDatabaseStore StoreOf(IPowerControlsObject pcObject)
        {
            // Null and objects of any other type have no store.
            if (pcObject is ContentDatabaseStore) return (ContentDatabaseStore)pcObject;
            if (pcObject is ContentSite) return ((ContentSite)pcObject).Store;
            if (pcObject is ContentList) return ((ContentList)pcObject).Store;
            if (pcObject is ContentFolder) return ((ContentFolder)pcObject).Store;
            if (pcObject is ContentItem) return ((ContentItem)pcObject).Store;
            return null;
        }

        /// <summary>The source objects of a process: one object or a list of them.</summary>
        public static List<IPowerControlsObject> Sources(object source)
        {
            // A sequence is checked before a single object, and it is copied, so later changes to
            // the caller's list don't reach the process. Null gives an empty list.
            var list = source as IEnumerable<IPowerControlsObject>;
            if (list != null)
            {
                return list.ToList();
            }
            var single = source as IPowerControlsObject;
            return single == null ? new List<IPowerControlsObject>() : new List<IPowerControlsObject> { single };
        }
    }

    /// <summary>Shared event plumbing of the copy and export providers.</summary>
    public abstract class SharePointProcessProviderBase : IProcessProvider, ISupportAsyncOperationInfo
    {
        public event EventHandler<ProcessBeginArgs> BeginEvent;
        public event EventHandler<ProcessUpdateArgs> UpdateEvent;
        public event EventHandler<ProcessCompletedArgs> CompletedEvent;

        public AsyncOperationInfo AsyncOperationInfo { get; set; }

        /// <summary>
        /// Without an AsyncOperationInfo the process can't be cancelled.
        /// </summary>
        protected bool Canceled
        {
            get { return AsyncOperationInfo != null && AsyncOperationInfo.Canceled; }
        }

        public void ProcessData(object source, IPowerControlsObject target, ProcessDataOptions options)
        {
            Exception error = null;
            try
            {
                List<IPowerControlsObject> sources = SharePointContentWalker.Sources(source);
                // Counts are stored on the options so the caller sees the totals. With no options,
                // Begin reports empty counts.
                if (options != null && options.Counts == null)
                {
                    // Only site copies and exports are counted before they start; the rest are
                    // counted here so the report can tell what was done of how much.
                    options.Counts = Count(sources);
                }
                BeginEvent?.Invoke(this, new ProcessBeginArgs(AsyncOperationInfo, options != null ? options.Counts : new PowerControlsObjectCounts()));
                Process(sources, target, options);
            }
            catch (Exception ex)
            {
                // Any failure is logged and passed on in the completed args instead of being
                // thrown to the caller.
                Logger.Fail(GetType().Name + "::ProcessData " + ex.Message, true);
                error = ex;
            }
            // Raised exactly once per call, whether the process finished, was cancelled or failed.
            CompletedEvent?.Invoke(this, CreateCompletedArgs(Canceled, error));
        }

        protected abstract void Process(List<IPowerControlsObject> sources, IPowerControlsObject target, ProcessDataOptions options);

        /// <summary>The sites, lists, folders and items of the sources and of everything below them.</summary>
        protected static PowerControlsObjectCounts Count(IEnumerable<IPowerControlsObject> sources)
        {
            var counts = new PowerControlsObjectCounts();
            foreach (IPowerControlsObject source in sources)
            {
                CountObject(source, counts);
            }
            return counts;
        }

        private static void CountObject(IPowerControlsObject pcObject, PowerControlsObjectCounts counts)
        {
            // Web counts as a site. Items end the walk. Other types count nothing themselves, but
            // their contents are walked.
            switch (pcObject.ObjectType)
            {
                case PowerControlsObjectType.Site:
                case PowerControlsObjectType.Web:
                    counts.NumberOfSites++;
                    break;
                case PowerControlsObjectType.List:
                    counts.NumberOfLists++;
                    break;
                case PowerControlsObjectType.HiddenList:
                    counts.NumberOfHiddenLists++;
                    break;
                case PowerControlsObjectType.Folder:
                    counts.NumberOfFolders++;
                    break;
                case PowerControlsObjectType.HiddenFolder:
                    counts.NumberOfHiddenFolders++;
                    break;
                case PowerControlsObjectType.Item:
                    counts.NumberOfItems++;
                    return;
                case PowerControlsObjectType.HiddenItem:
                    counts.NumberOfHiddenItems++;
                    return;
            }
            // Items directly in the object come first, then its sites, lists and folders, hidden
            // ones included.
            foreach (IPowerControlsObject item in SharePointSearcher.GetDirectItems(pcObject))
            {
                CountObject(item, counts);
            }
            foreach (IPowerControlsObject child in pcObject.GetChildren(PowerControlsObjectTypes.Sites | PowerControlsObjectTypes.Lists | PowerControlsObjectTypes.HiddenLists |
                                                                         PowerControlsObjectTypes.Folders | PowerControlsObjectTypes.HiddenFolders))
            {
                CountObject(child, counts);
            }
        }

        protected virtual ProcessCompletedArgs CreateCompletedArgs(bool cancelled, Exception error)
        {
            return new ProcessCompletedArgs(AsyncOperationInfo, cancelled, error);
        }

        /// <summary>Raises an update for an object and returns the args, whose answer the handlers may have set.</summary>
        protected CopyUpdateProgressArgs Update(Guid id, PowerControlsObjectType type, SharePointProcessStatus status, string leafName, string dirName, params string[] formatInserts)
        {
            // The args are returned so the caller can read the answer that handlers set; the
            // handlers run before this returns.
            var args = new CopyUpdateProgressArgs(AsyncOperationInfo, id, type, status, leafName, dirName) { FormatInserts = formatInserts };
            UpdateEvent?.Invoke(this, args);
            return args;
        }

        /// <summary>
        /// Copies or exports an item under the id its updates carry. An item whose blob can't be
        /// read is reported as the main form reports such an attachment, FileNotFound for a
        /// missing blob (ERBSIOError) and RbsAccessError when its blob store can't be used
        /// (ERBSException), and the process goes on with the next.
        /// </summary>
        protected void ProcessItem(ContentItem item, Action<Guid> process)
        {
            // One id for all updates of the item, error reports included, so they can be matched.
            Guid id = Guid.NewGuid();
            try
            {
                process(id);
            }
            catch (ERBSIOError ex)
            {
                // Other exceptions are not caught here; they end the whole process through
                // ProcessData.
                Logger.Write(string.Format("An error occurred opening the file: '{0}', '{1}'", ex.BlobStreamIdentifier, ex.Error), System.Diagnostics.TraceLevel.Error);
                Update(id, item.ObjectType, SharePointProcessStatus.FileNotFound, item.LeafName, item.DirName);
            }
            catch (ERBSException ex)
            {
                Logger.Write(string.Format("RBS initialisation error. {0}", ex.RBSDiagnosticsMessage), System.Diagnostics.TraceLevel.Error);
                Update(id, item.ObjectType, SharePointProcessStatus.RbsAccessError, item.LeafName, item.DirName);
            }
        }
    }

    /// <summary>
    /// Copies sites, lists, folders and items (with their versions, fields and attachments) from
    /// a source content database into a target farm. A duplicate item is reported, and the answer
    /// the handlers give (skip, overwrite, rename, cancel) decides what happens to it; duplicate
    /// sites, lists and folders are reported and their contents go into the existing ones.
    /// </summary>
    public class SharePointCopyProcessProvider : SharePointProcessProviderBase
    {
        protected override void Process(List<IPowerControlsObject> sources, IPowerControlsObject target, ProcessDataOptions options)
        {
            // Null when the options are not copy options; site names then come from the source.
            CopyDataOptions copyOptions = options as CopyDataOptions;
            foreach (IPowerControlsObject source in sources)
            {
                // Cancellation is checked between objects and again inside them. An object already
                // started stops at its next check.
                if (Canceled)
                {
                    return;
                }
                CopyObject(source, target, copyOptions);
            }
        }

        private void CopyObject(IPowerControlsObject source, IPowerControlsObject target, CopyDataOptions options)
        {
            if (source is ContentItem)
            {
                ContentList list;
                int folderId;
                // Items and folders go into a list (its root folder) or into a folder; any other
                // target ends the process.
                if (!FolderOf(target, out list, out folderId))
                {
                    throw new InvalidOperationException("An item can only be copied into a list or a folder.");
                }
                ProcessItem((ContentItem)source, itemId => CopyItem(itemId, (ContentItem)source, list, folderId));
            }
            else if (source is ContentFolder)
            {
                ContentList list;
                int folderId;
                if (!FolderOf(target, out list, out folderId))
                {
                    throw new InvalidOperationException("A folder can only be copied into a list or a folder.");
                }
                CopyFolder((ContentFolder)source, list, folderId);
            }
            else if (source is ContentList)
            {
                ContentSite site = target as ContentSite;
                // The target must be a SharePointWSSite that is also a ContentSite.
                if (site == null || !(target is SharePointWSSite))
                {
                    throw new InvalidOperationException("A list can only be copied into a site.");
                }
                CopyList((ContentList)source, site);
            }
            else if (source is ContentSite)
            {
                CopySite((ContentSite)source, target, options);
            }
            else if (source is ContentDatabaseStore)
            {
                // Each root site of a store is copied with the same options.
                foreach (ContentSite site in ((ContentDatabaseStore)source).GetRootSites())
                {
                    CopySite(site, target, options);
                }
            }
            else
            {
                throw new InvalidOperationException("This object can not be copied.");
            }
        }

        private static bool FolderOf(IPowerControlsObject target, out ContentList list, out int folderId)
        {
            list = null;
            // Folder id 0 stands for the list's root folder, as CopyList uses it.
            folderId = 0;
            if (target is SharePointWSList)
            {
                list = (ContentList)target;
                return true;
            }
            if (target is SharePointWSFolder)
            {
                list = ((ContentFolder)target).ParentList;
                folderId = ((ContentFolder)target).Id;
                return true;
            }
            return false;
        }

        private void CopySite(ContentSite source, IPowerControlsObject target, CopyDataOptions options)
        {
            Guid id = Guid.NewGuid();
            // Begin is reported before the target site is found, so a failure below leaves a begin
            // with no success.
            Update(id, PowerControlsObjectType.Site, SharePointProcessStatus.CopyBegin, source.LeafName, source.ServerRelativeUrl);

            ContentSite targetSite;
            if (target is SharePointWSDataStore)
            {
                // The site collection was made (or chosen) before the copy: the source site goes
                // into its root site.
                targetSite = ((SharePointWSDataStore)target).GetRootSites().FirstOrDefault();
                if (targetSite == null)
                {
                    throw new InvalidOperationException("The target site collection has no root site.");
                }
            }
            else if (target is SharePointWSSite)
            {
                ContentSite parent = (ContentSite)target;
                // The leaf name in the options applies only to this top site. Subsites are copied
                // with null options and keep their own names.
                string leafName = options != null && !string.IsNullOrEmpty(options.LeafName) ? options.LeafName : source.LeafName;
                if (string.IsNullOrEmpty(leafName))
                {
                    throw new InvalidOperationException("The site needs a name below the target site.");
                }
                targetSite = parent.Store.FindSubSite(parent, leafName);
                // An existing site is reported as a duplicate and reused; its lists and subsites
                // are merged into it without asking.
                if (targetSite != null)
                {
                    Update(id, PowerControlsObjectType.Site, SharePointProcessStatus.Duplicate, leafName, parent.ServerRelativeUrl);
                }
                else
                {
                    targetSite = parent.Store.CreateSubSite(parent, leafName, source.Title, source.Description, source.LanguageId);
                }
            }
            else
            {
                throw new InvalidOperationException("A site can only be copied into a site or a site collection.");
            }

            // Lists, hidden ones included, come before subsites. Cancellation leaves the site
            // without its success update.
            foreach (IPowerControlsObject list in source.GetChildren(PowerControlsObjectTypes.Lists | PowerControlsObjectTypes.HiddenLists))
            {
                if (Canceled) return;
                CopyList((ContentList)list, targetSite);
            }
            foreach (IPowerControlsObject subSite in source.GetChildren(PowerControlsObjectTypes.Sites))
            {
                if (Canceled) return;
                CopySite((ContentSite)subSite, targetSite, null);
            }
            Update(id, PowerControlsObjectType.Site, SharePointProcessStatus.Successful, source.LeafName, source.ServerRelativeUrl);
        }

        private void CopyList(ContentList source, ContentSite targetSite)
        {
            Guid id = Guid.NewGuid();
            PowerControlsObjectType type = source.ObjectType;
            Update(id, type, SharePointProcessStatus.CopyBegin, source.Title, source.Site.ServerRelativeUrl);
            // Lists are matched by root folder, not title, so a list retitled on either side still
            // counts as a duplicate.
            ContentList targetList = targetSite.Store.FindList(targetSite, source.RootFolder);
            if (targetList != null)
            {
                Update(id, type, SharePointProcessStatus.Duplicate, source.Title, targetSite.ServerRelativeUrl);
            }
            else
            {
                targetList = targetSite.Store.CreateList(targetSite, source.Title, source.ServerTemplate, source.Hidden, source.RootFolder);
            }
            // Folder 0: the contents go into the list's root folder.
            CopyContents(source, targetList, 0);
            Update(id, type, SharePointProcessStatus.Successful, source.Title, source.Site.ServerRelativeUrl);
        }

        private void CopyFolder(ContentFolder source, ContentList targetList, int targetFolderId)
        {
            Guid id = Guid.NewGuid();
            PowerControlsObjectType type = source.ObjectType;
            Update(id, type, SharePointProcessStatus.CopyBegin, source.LeafName, source.ParentList.ServerRelativeUrl);
            // Folders are matched by name within the target folder. A duplicate is reused and its
            // contents merged.
            ContentFolder targetFolder = targetList.Store.FindFolder(targetList, targetFolderId, source.LeafName);
            if (targetFolder != null)
            {
                Update(id, type, SharePointProcessStatus.Duplicate, source.LeafName, targetList.ServerRelativeUrl);
            }
            else
            {
                targetFolder = targetList.Store.CreateFolder(targetList, targetFolderId, source.LeafName, source.Hidden);
            }
            CopyContents(source, targetList, targetFolder.Id);
            Update(id, type, SharePointProcessStatus.Successful, source.LeafName, source.ParentList.ServerRelativeUrl);
        }

        /// <summary>The items and folders of a source list or folder into a folder of the target list.</summary>
        private void CopyContents(IPowerControlsObject sourceContainer, ContentList targetList, int targetFolderId)
        {
            // Items come before subfolders, and hidden folders are included.
            foreach (IPowerControlsObject item in SharePointSearcher.GetDirectItems(sourceContainer))
            {
                if (Canceled) return;
                ProcessItem((ContentItem)item, itemId => CopyItem(itemId, (ContentItem)item, targetList, targetFolderId));
            }
            foreach (IPowerControlsObject folder in sourceContainer.GetChildren(PowerControlsObjectTypes.Folders | PowerControlsObjectTypes.HiddenFolders))
            {
                if (Canceled) return;
                CopyFolder((ContentFolder)folder, targetList, targetFolderId);
            }
        }

        private void CopyItem(Guid id, ContentItem source, ContentList targetList, int targetFolderId)
        {
            PowerControlsObjectType type = source.ObjectType;
            Update(id, type, SharePointProcessStatus.CopyBegin, source.LeafName, source.DirName);

            // Versions and attachment contents are read before the target is looked at, so a read
            // that fails throws before the target changes.
            List<ContentItem> versions = source.GetVersions();
            var attachments = source.GetAttachmentNames().Select(n => new KeyValuePair<string, byte[]>(n, source.GetAttachmentContent(n))).ToList();
            ContentDatabaseStore target = targetList.Store;
            string leafName = source.LeafName;
            ContentItem existing = target.FindItem(targetList, targetFolderId, leafName);
            if (existing != null)
            {
                CopyUpdateProgressArgs answer = Update(id, type, SharePointProcessStatus.Duplicate, leafName, targetList.ServerRelativeUrl);
                // An answer not listed here falls through to CreateItem under the source name.
                switch (answer.CopyErrorAction)
                {
                    case CopyErrorActions.Cancel:
                        // Cancels the whole process: this item is not copied, and the loops stop
                        // at their next check. Without an AsyncOperationInfo, only this item is
                        // dropped.
                        if (AsyncOperationInfo != null)
                        {
                            AsyncOperationInfo.Cancel();
                        }
                        return;
                    case CopyErrorActions.Skip:
                        return;
                    case CopyErrorActions.Overwrite:
                        // The existing target item is replaced in place, and its name stays.
                        target.ReplaceItem(existing, versions, attachments);
                        Update(id, type, SharePointProcessStatus.Successful, leafName, source.DirName);
                        return;
                    case CopyErrorActions.Rename:
                        // Rename keeps the item and takes the first free "(n)" name.
                        leafName = FreeName(target, targetList, targetFolderId, leafName);
                        break;
                }
            }
            target.CreateItem(targetList, targetFolderId, leafName, source.ContentType, source.Hidden, versions, attachments);
            Update(id, type, SharePointProcessStatus.Successful, leafName, source.DirName);
        }

        /// <summary>"name (1).ext", "name (2).ext" … : the first name not taken in the folder.</summary>
        public static string FreeName(ContentDatabaseStore store, ContentList list, int folderId, string leafName)
        {
            // "Report.docx" becomes "Report (1).docx", or "Report (2).docx" if that is taken;
            // "Notes" becomes "Notes (1)". There is no upper bound on n.
            string stem = Path.GetFileNameWithoutExtension(leafName);
            string extension = Path.GetExtension(leafName);
            for (int n = 1; ; n++)
            {
                string candidate = string.Format(CultureInfo.InvariantCulture, "{0} ({1}){2}", stem, n, extension);
                if (store.FindItem(list, folderId, candidate) == null)
                {
                    return candidate;
                }
            }
        }
    }

    /// <summary>
    /// Exports items to the file system: each document (or, for a list item, its fields as text)
    /// into the folder structure of its site, list and folders under the export folder; the
    /// current version, the previous versions or both as the flags say, and the attachments.
    /// </summary>
    public class SharePointExportProcessProvider : SharePointProcessProviderBase
    {
        private int filesWritten;

        protected override void Process(List<IPowerControlsObject> sources, IPowerControlsObject target, ProcessDataOptions options)
        {
            // Without export options, all types are exported, current version only.
            ExportDataOptions exportOptions = options as ExportDataOptions ?? new ExportDataOptions(ExportTypes.All, ExportFlags.ExportCurrentVersion, null);
            // The target's Key is the export folder. CreateDirectory makes missing parents and
            // leaves an existing folder as it is.
            string root = target.Key;
            Directory.CreateDirectory(root);
            foreach (IPowerControlsObject source in sources)
            {
                if (Canceled) return;
                ExportObject(source, root, exportOptions);
            }
        }

        protected override ProcessCompletedArgs CreateCompletedArgs(bool cancelled, Exception error)
        {
            return new ExportProcessCompletedArgs(AsyncOperationInfo, cancelled, error, string.Empty);
        }

        /// <summary>
        /// Exports an item, or a list, folder or site with what it holds; each of these is
        /// reported done once its contents are, as the count before the export counted it (a
        /// store is not counted, only its sites).
        /// </summary>
        private void ExportObject(IPowerControlsObject source, string root, ExportDataOptions options)
        {
            // The same flag takes in subfolders of lists and folders, and subsites of sites.
            bool subFolders = (options.ExportFlags & ExportFlags.ExportSubFolders) != 0;
            if (source is ContentItem)
            {
                ProcessItem((ContentItem)source, itemId => ExportItem(itemId, (ContentItem)source, root, options));
                return;
            }
            Guid id = Guid.NewGuid();
            // Web is reported as Site to match the count, which counts both as sites.
            PowerControlsObjectType type = source.ObjectType == PowerControlsObjectType.Web ? PowerControlsObjectType.Site : source.ObjectType;
            bool counted = !(source is ContentDatabaseStore);
            if (counted)
            {
                Update(id, type, SharePointProcessStatus.CopyBegin, source.DisplayName, source.DisplayPath);
            }
            if (source is ContentFolder || source is ContentList)
            {
                foreach (IPowerControlsObject item in SharePointSearcher.GetDirectItems(source))
                {
                    if (Canceled) return;
                    ProcessItem((ContentItem)item, itemId => ExportItem(itemId, (ContentItem)item, root, options));
                }
                if (subFolders)
                {
                    // Hidden folders are not exported.
                    foreach (IPowerControlsObject folder in source.GetChildren(PowerControlsObjectTypes.Folders))
                    {
                        if (Canceled) return;
                        ExportObject(folder, root, options);
                    }
                }
            }
            else if (source is ContentSite || source is ContentDatabaseStore)
            {
                // Hidden lists are not exported, and subsites only with ExportSubFolders.
                PowerControlsObjectTypes children = PowerControlsObjectTypes.Lists | (subFolders ? PowerControlsObjectTypes.Sites : PowerControlsObjectTypes.None);
                foreach (IPowerControlsObject child in source.GetChildren(children))
                {
                    if (Canceled) return;
                    ExportObject(child, root, options);
                }
            }
            if (counted)
            {
                Update(id, type, SharePointProcessStatus.Successful, source.DisplayName, source.DisplayPath);
            }
        }

        /// <summary>The folder an item goes into: the export folder, then its site's URL, its list's folder and its own folders.</summary>
        public static string FolderFor(string root, ContentItem item)
        {
            // "/sites/team/Shared Documents/Plans" gives root\sites\team\Shared Documents\Plans.
            // Empty parts are dropped, and each part is made a safe name.
            string relative = item.DirName.Trim('/');
            string path = root;
            foreach (string part in relative.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                path = Path.Combine(path, SafeName(part));
            }
            return path;
        }

        private static string SafeName(string name)
        {
            char[] invalid = Path.GetInvalidFileNameChars();
            // Characters a file name can't hold become '_', so "a:b" gives "a_b".
            return new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }

        private void ExportItem(Guid id, ContentItem item, string root, ExportDataOptions options)
        {
            Update(id, item.ObjectType, SharePointProcessStatus.CopyBegin, item.LeafName, item.DirName);
            string folder = FolderFor(root, item);
            Directory.CreateDirectory(folder);

            bool current = (options.ExportFlags & ExportFlags.ExportCurrentVersion) != 0;
            bool previous = (options.ExportFlags & ExportFlags.ExportPreviousVersions) != 0;
            // With neither version flag set, the current version is exported.
            if (!current && !previous)
            {
                current = true;
            }
            if (current)
            {
                WriteVersion(item, Path.Combine(folder, FileNameOf(item, null)));
            }
            if (previous)
            {
                // The version whose UIVersion matches the item's is the current one and is not
                // written again.
                foreach (ContentItem version in item.GetVersions().Where(v => v.UIVersion != item.UIVersion))
                {
                    WriteVersion(version, Path.Combine(folder, FileNameOf(version, ContentColumns.FormatUIVersion(version.UIVersion))));
                }
            }
            if ((options.ExportTypes & ExportTypes.Attachments) != 0 && item.HasAttachment)
            {
                // "Report.docx" keeps its attachments in "Report_attachments"; a list item "Task
                // 1" keeps them in "Task 1_attachments".
                string attachmentFolder = Path.Combine(folder, SafeName(Path.GetFileNameWithoutExtension(FileNameOf(item, null))) + "_attachments");
                Directory.CreateDirectory(attachmentFolder);
                foreach (string name in item.GetAttachmentNames())
                {
                    item.SaveAttachment(name, Path.Combine(attachmentFolder, SafeName(name)));
                    filesWritten++;
                }
            }
            Update(id, item.ObjectType, SharePointProcessStatus.Successful, item.LeafName, item.DirName);
        }

        /// <summary>A document keeps its name ("Report.docx", "Report (v1.0).docx"); a list item's fields go into "name.txt".</summary>
        public static string FileNameOf(ContentItem item, string versionLabel)
        {
            string name = SafeName(item.LeafName);
            // A list item has no stream, so "Task 1" is written as "Task 1.txt" with its fields as
            // text.
            if (!item.HasStream)
            {
                name += ".txt";
            }
            if (versionLabel == null)
            {
                return name;
            }
            // The label goes before the extension: "Task 1 (v2.0).txt".
            return string.Format(CultureInfo.InvariantCulture, "{0} (v{1}){2}", Path.GetFileNameWithoutExtension(name), versionLabel, Path.GetExtension(name));
        }

        private void WriteVersion(ContentItem version, string path)
        {
            if (version.HasStream)
            {
                version.ExportNativeFile(path);
            }
            else
            {
                var text = new StringBuilder();
                foreach (System.Data.DataRow row in version.GetMetadataForItem(null).Rows)
                {
                    // One "name: value" line per metadata row, written as UTF-8 with a byte order
                    // mark. An existing file is overwritten.
                    text.Append(row["displayName"]).Append(": ").Append(row["value"]).AppendLine();
                }
                File.WriteAllText(path, text.ToString(), Encoding.UTF8);
            }
            filesWritten++;
        }
    }
}
