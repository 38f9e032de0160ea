/*
 * Runs SharePoint operations (opening stores, searching, counting contents, reading database
 * properties, listing content types, and copy or export) on worker threads started with a
 * delegate's BeginInvoke, each tracked by an AsyncOperationInfo obtained from CreateOperation. A
 * worker does its work and posts the matching completion event through the operation, and most
 * workers then call CompleteOperation in a finally block. An *AsyncComplete callback then calls
 * EndInvoke. One shared instance holds the open-store collection, the evaluators handed to each
 * opened store, and the session state of the current copy or export. ProcessObject blocks its
 * caller through a count dialog and then a report dialog, while provider events drive prompts and
 * the report text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Data;
using Valnenix.Data.SharePoint;
using Valnenix.Diagnostics;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.Controls.ProcessManager;
using Valnenix.PowerControls.SharePoint.ExportWizard;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Exceptions;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.EventArguments;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.PowerControls.Types.SharePoint.CopyManager;
using Valnenix.PowerControls.Types.SharePoint.Enumerations;
using Valnenix.PowerControls.Types.SharePoint.ExportManager;
using Valnenix.PowerControls.Types.SharePoint.Search_classes;

namespace Valnenix.PowerControls.SharePoint.ProcessManager
{
   /// <summary>
   /// Inherits through AsyncManager the CreateOperation and CompleteOperation calls that the Async
   /// methods and workers below rely on. Dispose closes the open stores and disposes the
   /// evaluators.
   /// </summary>
   internal class SharePointProcessManager: AsyncManager, IDisposable
   {
      /// <summary>
      /// Public completion signatures. Each one carries a single args object, and the matching
      /// event is raised through the operation's Post, so handlers run wherever that operation
      /// delivers posted work.
      /// </summary>
      public delegate void OpenStoreCompletedEvent(OpenStoreCompletedEventArgs eventArgs);
      public delegate void RunSearchCompletedEvent(RunSearchCompletedEventArgs eventArgs);
      public delegate void CountContentsCompletedEvent(CountContentsCompletedEventArgs eventArgs);
      public delegate void GetDatabasePropertiesCompletedEvent(GetDatabasePropertiesCompletedEventArgs eventArgs);
      public delegate void ProcessItemsCompletedEvent(ProcessItemsCompletedEventArgs eventArgs);
      public delegate void GetContentTypesCompletedEvent(GetContentTypesCompletedEventArgs eventArgs);

      /// <summary>
      /// Private worker signatures matching the *Worker methods one for one. Each ends with the
      /// AsyncOperationInfo created by the caller, so the worker reports progress and cancellation
      /// against that operation. The *AsyncComplete callbacks cast the finished delegate back to
      /// these types in order to call EndInvoke.
      /// </summary>
      private delegate void OpenStoreAndPutInCollectionDelegate(DbConnectionStringBuilder connectionString,
                                                                OpenDataStoreUsage usage,
                                                                AsyncOperationInfo opInfo);
      private delegate void RunSearchingDelegate(List<ScopeInformation> searchProviders,
                                                 SearchCriteria searchCriteria,
                                                 SharePointSearchResults.GetSpecialColumnIDDelegate getSpecialColumnID,
                                                 AsyncOperationInfo opInfo);
      private delegate void CountContentsDelegate(object source,
                                                  PowerControlsObjectTypes types,
                                                  bool countSubFolders,
                                                  bool includeDiscussionFolderAsItem,
                                                  bool getDataStoreProperties,
                                                  object countContentsUserState,
                                                  AsyncOperationInfo opInfo);
      private delegate void GetDatabasePropertiesDelegate(IPowerControlsDataStore dataStore,
                                                          SPSqlLibConnectionStringBuilder sqlCSB,
                                                          decimal licenseTerabyteLimit,
                                                          bool isOnlineTBEnforcementActive,
                                                          AsyncOperationInfo opInfo);
      private delegate void ProcessItemsDelegate(object sourceObject,
                                                 string source,
                                                 string sourceFolder,
                                                 IPowerControlsObject targetObject,
                                                 string target,
                                                 string targetFolder,
                                                 ProcessType processType,
                                                 ProcessDataOptions processDataOptions,
                                                 IWin32Window progressDialog,
                                                 AsyncOperationInfo opInfo);
      private delegate void GetContentTypesDelegate(ReadOnlyCollection<ScopeInformation> searchScope,
                                                    AsyncOperationInfo opInfo);

      /// <summary>
      /// The target and source opens share one delegate type. OpenStoreComplete chooses which of
      /// the two events fires, based on the usage passed in by OpenTargetAsync or OpenSourceAsync.
      /// </summary>
      public event OpenStoreCompletedEvent OpenTargetCompleted;
      public event OpenStoreCompletedEvent OpenSourceCompleted;
      public event RunSearchCompletedEvent RunSearchCompleted;
      public event CountContentsCompletedEvent CountContentsCompleted;
      public event GetDatabasePropertiesCompletedEvent GetDatabasePropertiesCompleted;
      public event ProcessItemsCompletedEvent ProcessItemsCompleted;
      public event GetContentTypesCompletedEvent GetContentTypesCompleted;
      /// <summary>
      /// Raised through the operation's Send once for every object visited by
      /// CountPCObjectContents, before that object's children are read. A handler may widen the
      /// types, change the subfolder flag or replace the user state, and those changes then flow
      /// down to the object's children.
      /// </summary>
      public event EventHandler<StartObjectCountEventArgs> StartObjectCount;

      /// <summary>
      /// Replaced at the start of every ProcessItemsWorker run. The provider event handlers and
      /// prompt methods read and change it on the worker thread while the run goes on: counters,
      /// overwrite answers, the progress id and the prompt owner window.
      /// </summary>
      private SharePointProcessSessionInfo _processSessionInfo;
      private bool _disposed;
      /// <summary>
      /// Open stores keyed by connection string. Opening, closing and closing everything each take
      /// its SyncLock, and the open worker holds that lock across both the duplicate check and the
      /// add.
      /// </summary>
      private readonly DataStoreCollection _storeCollection;
      /// <summary>
      /// Written on the worker thread by ProcessSharePointUpdateProgress and
      /// processProvider_ProcessCompleted. It is read by ProcessObject only after the report dialog
      /// has closed.
      /// </summary>
      private SharePointProcessStatus processErrorStatus;
      /// <summary>
      /// Passed to DataStoreFactory.Open for every store this class opens. It is disposed only in
      /// Dispose(true).
      /// </summary>
      private readonly EvaluatorContainer _evaluators;
      /// <summary>
      /// Shows the progress report dialog's help topic and is handed to the duplicate and
      /// missing-feature confirmation dialogs.
      /// </summary>
      private readonly IHelpProvider _helpProvider;

      /// <summary>
      /// Private, so the only instances are the ones GetInstance creates. Every instance starts
      /// with an empty store collection.
      /// </summary>
      private SharePointProcessManager()
      {
         _storeCollection = new DataStoreCollection();
         _evaluators = new EvaluatorContainer(false);
         var helpProviderFactory = new HelpProviderFactory();
         _helpProvider = helpProviderFactory.Create();
      }

      /// <summary>
      /// The finalizer path passes false, which only marks the object disposed. Stores and
      /// evaluators are released only by an explicit Dispose or DisposeTheInstance.
      /// </summary>
      ~SharePointProcessManager()
      {
         Dispose(false);
      }

      /// <summary>
      /// The shared instance. It stays null until the first GetInstance call and again after each
      /// DisposeTheInstance call.
      /// </summary>
      private static SharePointProcessManager _theInstance = null;
      /// <summary>
      /// Guards the singleton field. It is also taken while a copy count's user state is built and
      /// inside the StartObjectCount handler.
      /// </summary>
      private static readonly object OurExclusivityLock = new object();
      /// <summary>
      /// Creates the instance lazily under the lock, so concurrent first calls still produce one
      /// object. After DisposeTheInstance, the next call builds a fresh instance with no open
      /// stores.
      /// </summary>
      static public SharePointProcessManager GetInstance()
      {
         const string M = "SharePointProcessManager::GetInstance";
         Logger.MethodStart(M);

         lock (OurExclusivityLock)
         {
            if (null == _theInstance)
            {
               _theInstance = new SharePointProcessManager();
            }
            Logger.MethodEnd(M);
            return _theInstance;
         }
      }

      /// <summary>
      /// Disposes the shared instance, which closes all its stores, and clears the field under the
      /// same lock GetInstance uses, so later callers get a new instance rather than a disposed
      /// one.
      /// </summary>
      public static void DisposeTheInstance()
      {
         const string M = "SharePointProcessManager::GetInstance";
         Logger.MethodStart(M);

         lock (OurExclusivityLock)
         {
            if (null != _theInstance)
            {
               _theInstance.Dispose();
            }

            _theInstance = null;

            Logger.MethodEnd(M);
         }
      }

      /// <summary>
      /// Matches an object's Key against the open stores. The report-string methods treat a null
      /// result as a store that is not open and fall back to other text.
      /// </summary>
      public IPowerControlsDataStore GetDataStoreByKey(string key)
      {
         return _storeCollection.FindByKey(key);
      }

      /// <summary>
      /// Public name for RunSearch. The argument checks there throw on the caller's thread before
      /// any operation or worker exists.
      /// </summary>
      public IAsyncOperationProvider RunSearchASync(List<ScopeInformation> searchProviders,
                                                      SearchCriteria searchCriteria,
                                                      object userState,
                                                      SharePointSearchResults.GetSpecialColumnIDDelegate getSpecialColumnID)
      {
         const String M = "SharePointProcessManager::RunSearchASync";
         Logger.MethodStart(M);

         IAsyncOperationProvider returnValue = RunSearch(searchProviders, searchCriteria, userState, getSpecialColumnID);

         Logger.MethodEnd(M);
         return returnValue;
      }

      /// <summary>
      /// Opens a store for use as a copy target. The result, or the failure, arrives through
      /// OpenTargetCompleted rather than through the returned operation.
      /// </summary>
      public IAsyncOperation OpenTargetAsync(DbConnectionStringBuilder connectionString,
                                              object userState = null)
      {
         const String M = "SharePointProcessManager::OpenTargetAsync";
         Logger.MethodStart(M);

         IAsyncOperation returnValue = OpenStoreAndPutInCollection(connectionString, OpenDataStoreUsage.Target, userState);

         Logger.MethodEnd(M);

         return returnValue;
      }

      /// <summary>
      /// Same path as OpenTargetAsync, but it uses the source caption and reports through
      /// OpenSourceCompleted.
      /// </summary>
      public IAsyncOperation OpenSourceAsync(DbConnectionStringBuilder connectionString,
                                             object userState = null)
      {
         const String M = "SharePointProcessManager::OpenSourceAsync";
         Logger.MethodStart(M);

         IAsyncOperation returnValue = OpenStoreAndPutInCollection(connectionString, OpenDataStoreUsage.Source, userState);

         Logger.MethodEnd(M);

         return returnValue;
      }

      /// <summary>
      /// Removes the store from the shared collection under its lock, so any later lookup by key or
      /// connection string no longer finds it.
      /// </summary>
      public void CloseStore(IPowerControlsDataStore storeToClose)
      {
         const string M = "SharePointProcessManager::CloseStore";
         // DisplayName is read for the log before the lock, so a null argument throws here and
         // nothing is removed.
         Logger.MethodStart(M, storeToClose.DisplayName);

         lock (_storeCollection.SyncLock)
         {
            _storeCollection.Remove(storeToClose);
         }
         Logger.MethodEnd(M);
      }

      /// <summary>
      /// Also called from Dispose(true), after which the collection is still referenced but empty.
      /// </summary>
      public void CloseAllStores()
      {
         if (_storeCollection == null)
         {
            //object disposed
            return;
         }
         // Takes the same lock as the open worker, so a store that is being opened is either added
         // before everything is closed or added afterwards.
         lock (_storeCollection.SyncLock)
         {
            _storeCollection.CloseAllStores();
         }
      }

      /// <summary>
      /// operationUserState becomes the operation's UserState; ProcessObject passes a
      /// PowerControlsObjectCounts, which the worker adds into and ProcessObject reads back
      /// afterwards. countContentsUserState travels separately to the worker and on to
      /// StartObjectCount handlers, where they may replace it.
      /// </summary>
      public IAsyncOperation CountContentsAsync(object source,
                                                PowerControlsObjectTypes types,
                                                bool countSubFolders,
                                                bool includeDiscussionFolderAsItem,
                                                bool getDataStoreProperties,
                                                object operationUserState,
                                                object countContentsUserState)
      {
         const string M = "SharePointProcessManager::CountContentsAsync";
         Logger.MethodStart(M);

         string operationDescription = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_PROCESSING_COUNT);
         var asyncOperation = CreateOperation(operationDescription, true, operationUserState);
         var worker = new CountContentsDelegate(CountContentsWorker);
         AsyncCallback cb = CountContentsAsyncComplete;
         // BeginInvoke returns at once. Progress, cancellation and the CountContentsCompleted
         // event all go through asyncOperation, and CountContentsAsyncComplete calls EndInvoke
         // when the worker returns.
         worker.BeginInvoke(source, types, countSubFolders, includeDiscussionFolderAsItem, getDataStoreProperties, countContentsUserState, asyncOperation, cb, null);

         Logger.MethodEnd(M);
         return asyncOperation;
      }

      /// <summary>
      /// The licence limit and enforcement flag are not used in the lookup. They are handed through
      /// unchanged to GetDatabasePropertiesCompleted so the handler can judge the returned
      /// properties.
      /// </summary>
      public IAsyncOperation GetDatabasePropertiesAsync(IPowerControlsDataStore dataStore,
                                                        SPSqlLibConnectionStringBuilder sqlCSB,
                                                        decimal licenseTerabyteLimit,
                                                        bool isOnlineTBEnforcementActive,
                                                        object operationUserState)
      {
         const string M = "SharePointProcessManager::CountContentsAsync";
         Logger.MethodStart(M);

         string operationDescription = StringExpander.ExpandTokenisedString(Resources.STR_PROCESSING_DATABASE_PROPERTIES);
         var asyncOperation = CreateOperation(operationDescription, true, operationUserState);
         var worker = new GetDatabasePropertiesDelegate(GetDatabasePropertiesWorker);
         AsyncCallback cb = GetDatabasePropertiesAsyncComplete;
         // The worker attaches this operation to the store only while it reads the store's
         // properties, then detaches it again.
         worker.BeginInvoke(dataStore, sqlCSB, licenseTerabyteLimit, isOnlineTBEnforcementActive, asyncOperation, cb, null);

         Logger.MethodEnd(M);
         return asyncOperation;
      }

      /// <summary>
      /// The caption comes from the item-types resource. Completion is reported through
      /// GetContentTypesCompleted with a sorted list with no duplicates.
      /// </summary>
      public IAsyncOperation GetContentTypesAsync(ReadOnlyCollection<ScopeInformation> searchScope,
                                                  object userState)
      {
         const string M = "SharePointProcessManager::GetContentTypesAsync";
         Logger.MethodStart(M);

         string operationDescription = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_LOADING_ITEM_TYPES);
         var asyncOperation = CreateOperation(operationDescription, true, userState);
         var worker = new GetContentTypesDelegate(GetContentTypesWorker);

         // The method group is passed straight as the AsyncCallback, which has the same effect as
         // the explicit cb variable used by the other Async methods.
         worker.BeginInvoke(searchScope, asyncOperation, GetContentTypesAsyncComplete, null);

         Logger.MethodEnd(M);
         return asyncOperation;
      }

      /// <summary>
      /// Combines the caller's copy choices with application Settings into a CopyDataOptions.
      /// Settings are read on every call, so a changed setting takes effect on the next copy.
      /// </summary>
      static public ProcessDataOptions CreateProcessDataOptionsForCopy(Service.Types.CopyOptions copyOptions, string dirName, string leafName, string targetSiteCollectionUrl, bool existingTargetSiteCollection)
      {
         const string M = "SharePointProcessManager::CreateProcessDataOptionsForCopy";
         Logger.MethodStart(M);

         try
         {

            // Each SupportedWebParts entry must be a Guid string. new Guid throws FormatException
            // on a malformed entry, and that exception leaves this method; only the finally
            // block's log line runs.
            var supportedWebParts = new List<Guid>();
            foreach (string wp in Valnenix.PowerControls.SharePoint.Properties.Settings.Default.SupportedWebParts)
            {
               supportedWebParts.Add(new Guid(wp));
            }

            // Cast copies the settings collection into a plain list, so the options object does
            // not hold the settings collection itself.
            var supportedMasterPages = new List<string>(Valnenix.PowerControls.SharePoint.Properties.Settings.Default.SupportedMasterPages.Cast<string>());
            // Copied one entry at a time into a new list for the same reason.
            var pagesRegexLookUps = new List<string>();
            foreach (string regexlookup in Valnenix.PowerControls.SharePoint.Properties.Settings.Default.PagesRegexLookUps)
            {
               pagesRegexLookUps.Add(regexlookup);
            }

            // If the setting fails to parse, the value stays at the enum's default, which is its
            // zero value, and the copy goes on with it.
            var filterPagesListId = default(FilterPagesListId);
            try
            {
               // Enum.Parse accepts a member name or a numeric string, matched case-sensitively.
               // Anything else throws into the catch below.
               filterPagesListId = (FilterPagesListId)(Enum.Parse(typeof(FilterPagesListId), Valnenix.PowerControls.SharePoint.Properties.Settings.Default.FilterPagesListId));
            }
            catch (Exception ex)
            {
               // A bad value is logged at Error level and not rethrown, so a misconfigured setting
               // never stops the copy options from being built.
               Logger.Write(string.Format("{0} - Unable to parse FilterPagesListId value {1}. Error: {2}.", M, Valnenix.PowerControls.SharePoint.Properties.Settings.Default.FilterPagesListId, ex.Message), System.Diagnostics.TraceLevel.Error);
            }

            // Supplies the temporary folder for copy data. The DeleteTemporaryCopyData setting
            // passed with it decides whether that data is deleted.
            IAppTempPathProvider appTempPathProvider = new AppTempPathProvider();
            Version minVersionMixedModeAuthenticationCopy = PowerControlsStaticFunctions.GetMinVersionMixedModeAuthenticationCopy();
            // The argument order must match the CopyDataOptions constructor exactly. Several
            // adjacent settings are integers or booleans, so a swap would still compile.
            return new CopyDataOptions(copyOptions,
                                       dirName,
                                       leafName,
                                       targetSiteCollectionUrl,
                                       existingTargetSiteCollection,
                                       supportedWebParts,
                                       supportedMasterPages,
                                       pagesRegexLookUps,
                                       appTempPathProvider.GetPcTempCopyPath(),
                                       Valnenix.PowerControls.SharePoint.Properties.Settings.Default.DeleteTemporaryCopyData,
                                       Valnenix.PowerControls.SharePoint.Properties.Settings.Default.ChunkSizeInBytes,
                                       Valnenix.PowerControls.SharePoint.Properties.Settings.Default.ManifestObjectsPerFile,
                                       Valnenix.PowerControls.SharePoint.Properties.Settings.Default.ContentTypeBatchSize,
                                       Valnenix.PowerControls.SharePoint.Properties.Settings.Default.FieldBatchSize,
                                       Valnenix.PowerControls.SharePoint.Properties.Settings.Default.ShowWarningsInCopyProgress,
                                       filterPagesListId,
                                       Valnenix.PowerControls.SharePoint.Properties.Settings.Default.DisableExperienceDowngradeCopy,
                                       Valnenix.PowerControls.SharePoint.Properties.Settings.Default.DisableUnsupportedUpgradeCopy,
                                       Valnenix.PowerControls.SharePoint.Properties.Settings.Default.AllowAutoMasterPageUpdate,
                                       minVersionMixedModeAuthenticationCopy);
         }
         finally
         {
            Logger.MethodEnd(M);
         }
      }

      /// <summary>
      /// Export options need no settings. The type flags, export flags and display-name map pass
      /// straight into ExportDataOptions.
      /// </summary>
      static public ProcessDataOptions CreateProcessDataOptionsForExport(ExportTypes exportTypes, ExportFlags exportFlags, Dictionary<string, string> displayNameMapping)
      {
         return new ExportDataOptions(exportTypes, exportFlags, displayNameMapping);
      }

      /// <summary>
      /// Same wizard and export as ExportObject, but previous versions are never offered as an
      /// option.
      /// </summary>
      static public void ExportObjectWithOneVersionOnly(object source, IWin32Window parentWindow, ImageList imageList, IHelpProvider helpProvider)
      {
         ExportObject(source, true, parentWindow, imageList, helpProvider);
      }

      /// <summary>
      /// Public form that offers every version option. Both public forms funnel into the private
      /// overload below.
      /// </summary>
      static public void ExportObject(object source, IWin32Window parentWindow, ImageList imageList, IHelpProvider helpProvider)
      {
         ExportObject(source, false, parentWindow, imageList, helpProvider);
      }

      /// <summary>
      /// Shows the export wizard modally. Only an OK result starts an export, which always uses
      /// ExportTypes.All, the flags chosen in the wizard and the display-name mapping. The status
      /// ProcessObject returns is not used here.
      /// </summary>
      static private void ExportObject(object source, bool oneVersionOnly, IWin32Window parentWindow, ImageList imageList, IHelpProvider helpProvider)
      {
         const string M = "SharePointProcessManager.ExportObject";
         Logger.MethodStart(M);
         try
         {
            // The wizard's pages and options depend on whether the source is a container, an item
            // or a list, as worked out in ExportWizardFormForObject.
            var wizard = ExportWizardFormForObject(source, oneVersionOnly, imageList, helpProvider);
            // Cancel or close leaves nothing exported and nothing counted.
            if (DialogResult.OK == wizard.ShowDialog(parentWindow))
            {
               var spProcessManager = GetInstance();
               var exportDataOptions = CreateProcessDataOptionsForExport(ExportTypes.All, wizard.ExportFlags, PowerControlsStaticFunctions.GetDisplayNameMapping());
               // The selection is copied so the list handed to the export does not change if the
               // wizard's collection changes later.
               var objects = new List<IPowerControlsObject>(wizard.SelectedObjects);
               // When the wizard returns no selection, the original source is exported. The target
               // is a SharePointExportFolder wrapping the chosen path, which
               // DetermineTargetReportStrings handles specially.
               spProcessManager.ProcessObject(objects.Count == 0 ? source : objects, new SharePointExportFolder(wizard.ExportPath), exportDataOptions, ProcessType.Export, parentWindow);
            }
         }
         finally
         {
            Logger.MethodEnd(M);
         }
      }

      /// <summary>
      /// Static entry used for copy. It forwards to the shared instance and returns ProcessObject's
      /// status unchanged.
      /// </summary>
      static public SharePointProcessStatus PasteObject(ProcessType processType, object source, IPowerControlsObject targetObject, ProcessDataOptions options, IWin32Window parentWindow)
      {
         const string M = "SharePointProcessManager.PasteObject";
         Logger.MethodStart(M);

         try
         {
            // Goes through GetInstance, so the copy uses the shared store collection and session
            // fields.
            return GetInstance().ProcessObject(source, targetObject, options, processType, parentWindow);
         }
         finally
         {
            Logger.MethodEnd(M);
         }
      }

      /// <summary>
      /// Blocks the calling thread until both the count dialog and the progress report dialog have
      /// closed. It returns Success, WebPartNotFound, LinkedResourceNotFound or UnexpectedError.
      /// Only Copy and Export are accepted; anything else throws InvalidOperationException before
      /// any dialog appears.
      /// </summary>
      public SharePointProcessStatus ProcessObject(object source, IPowerControlsObject targetObject, ProcessDataOptions options, ProcessType processType, IWin32Window parentWindow)
      {
         const string M = "SharePointProcessManager.ProcessObject";
         Logger.MethodStart(M);
         try
         {
            // The field lives on the shared instance and is set from progress events on the worker
            // thread. It is reset for each run, and the last of WebPartNotFound or
            // LinkedResourceNotFound seen becomes the result, or UnexpectedError when the process
            // ends with an error.
            processErrorStatus = SharePointProcessStatus.Success;

            // Exactly one of these two is set, depending on processType, and later steps reach the
            // counts through that one.
            ExportDataOptions exportDataOptions = null;
            CopyDataOptions copyDataOptions = null;

            // The options must be of the runtime type that matches processType; otherwise the cast
            // throws InvalidCastException here.
            switch (processType)
            {
               case ProcessType.Export:
                  exportDataOptions = (ExportDataOptions)options;
                  break;
               case ProcessType.Copy:
                  copyDataOptions = (CopyDataOptions)options;
                  break;
               case ProcessType.Delete:
               default:
                  // Delete shares the default branch, so a delete request fails here rather than
                  // anywhere deeper.
                  throw new InvalidOperationException();
            }

            //"Source", the UI has "From".
            object sourceObject = null;
            // Empty strings are the fallback when a store cannot be found by key, because
            // DetermineSourceReportStrings then leaves sourceStore unchanged.
            string sourceStore = string.Empty;
            string sourceFolder = string.Empty;

            // Determine source data for report
            DetermineSourceReportStrings(source, ref sourceObject, ref sourceStore, ref sourceFolder);

            //"Host", the UI has "To".
            string targetStore = string.Empty;
            // Stays empty when the target's store cannot be found, because
            // DetermineTargetReportStrings then sets only targetStore.
            string targetFolder = string.Empty;

            // Determine target data for report
            DetermineTargetReportStrings(targetObject, ref targetStore, ref targetFolder);

            //Determine the PowerControlsObjectCounts for an export or a site copy
            if (processType == ProcessType.Export || (processType == ProcessType.Copy && sourceObject is SharePointSite))
            {
               // Handed to CountContentsAsync as the operation's UserState. The worker adds into
               // this same object, and it is read back from countContentsOp.UserState below.
               PowerControlsObjectCounts counts = new PowerControlsObjectCounts();
               bool countSubFolders = false;
               // Discussion folders are counted as items in both export and copy counts. The flag
               // only reaches GetFirstItem.
               bool includeDiscussionFolderAsItem = true;
               PowerControlsObjectTypes countTypes;
               object userState = null;
               switch (processType)
               {
                  case ProcessType.Copy:
                     // A site copy always walks into child containers, whatever the options say.
                     countSubFolders = true;
                     countTypes = PowerControlsObjectTypes.Sites |
                                  PowerControlsObjectTypes.Lists |
                                  PowerControlsObjectTypes.Folders |
                                  PowerControlsObjectTypes.ListItems;

                     // Taken under the same lock as the StartObjectCount handler, which reads and
                     // replaces this kind of state.
                     lock (OurExclusivityLock)
                     {
                        userState = new CopyCountContentsState(targetObject,
                                                               copyDataOptions.DirName,
                                                               copyDataOptions.LeafName,
                                                               copyDataOptions.ExistingTargetSiteCollection);
                     }
                     // Subscribed only while a site copy is counted, so hidden content is added to
                     // the count for any site the target lacks. It is removed once the dialog
                     // closes, and removing it after an export, when it was never added, has no
                     // effect.
                     StartObjectCount += SharePointProcessManager_StartObjectCount;
                     break;
                  case ProcessType.Export:
                     countTypes = PowerControlsObjectTypes.Sites |
                                  PowerControlsObjectTypes.Lists |
                                  PowerControlsObjectTypes.Folders |
                                  PowerControlsObjectTypes.ListItems;
                     // A bit test on the export flags. For example, ExportSubFolders |
                     // MaintainMessagePath gives true, and MaintainMessagePath alone gives false.
                     countSubFolders = ExportFlags.ExportSubFolders == (exportDataOptions.ExportFlags & ExportFlags.ExportSubFolders);
                     break;
                  case ProcessType.Delete:
                  default:
                     throw new InvalidOperationException();
               }

               // Data-store properties are not requested here (false). counts becomes the
               // operation's state, and userState is the copy state, or null for an export.
               var countContentsOp = CountContentsAsync(sourceObject,
                                                        countTypes,
                                                        countSubFolders,
                                                        includeDiscussionFolderAsItem,
                                                        false,
                                                        counts,
                                                        userState);

               //Count Contents progress dialog
               countContentsOp.ProgressLabelMappings = new Dictionary<string, string>
                                                     { { "Valnenix.PowerControls.Types.SharePoint.SharePointDataStore.CountingContents",
                                                         StringExpander.ExpandTokenisedString(Resources.STR_COUNTING_CONTENTS) } };
               // The tip of the day is turned off for the count dialog. Progress labels use the
               // mapping set just above.
               var cProgressDialog = new ProgressDialog { ShowTipOfTheDay = false };
               cProgressDialog.ShowDialog(parentWindow, countContentsOp);

               // Waits for the dialog to close, so the counts are final before the event handler
               // is removed and before they are read.
               cProgressDialog.ClosedEvent.WaitOne();

               // The handler is removed before any early return, so a later export count does not
               // call it.
               StartObjectCount -= SharePointProcessManager_StartObjectCount;

               // A canceled count, or one that left no state, ends the call before any copy or
               // export begins. The status returned is the value reset above, because counting
               // never changes it.
               if (((ICancelable)countContentsOp).Canceled || null == countContentsOp.UserState)
               {
                  return processErrorStatus;
               }

               // The counts go into whichever options object the process type set earlier.
               if (processType == ProcessType.Export)
               {
                  exportDataOptions.Counts = (PowerControlsObjectCounts)countContentsOp.UserState;
               }
               else if (processType == ProcessType.Copy)
               {
                  copyDataOptions.Counts = (PowerControlsObjectCounts)countContentsOp.UserState;
               }
            }

            // Create progress report form 
            ProgressReportDialog prd = CreateProgressDialogForProcess(processType);

            // Create operation and link it to progress dialog
            var op = ProcessItemsAsync(sourceObject,
                                       ProcessTitle(processType),
                                       sourceStore,
                                       sourceFolder,
                                       targetObject,
                                       targetStore,
                                       targetFolder,
                                       processType,
                                       options,
                                       prd,
                                       null);

            // Report-path and help handlers are attached only while this dialog is shown, and
            // removed right after it closes.
            prd.SaveReportPathChanged += prd_SaveReportPathChanged;
            prd.HelpButtonClicked += prd_HelpButtonClicked;
            prd.HelpRequested += prd_HelpRequested;

            // Actually run the process
            prd.Modal = true;
            // The process worker is already running. The dialog shows its progress, and the prompt
            // dialogs use it as their owner window.
            prd.ShowDialog(parentWindow, op);
            prd.ClosedEvent.WaitOne();

            // Record dialog location and size
            Valnenix.PowerControls.SharePoint.Properties.Settings.Default.ProcessDialogHeight = prd.Size.Height;
            Valnenix.PowerControls.SharePoint.Properties.Settings.Default.ProcessDialogWidth = prd.Size.Width;
            Valnenix.PowerControls.SharePoint.Properties.Settings.Default.Save();

            // Removes exactly the three handlers added before the dialog was shown.
            prd.SaveReportPathChanged -= prd_SaveReportPathChanged;
            prd.HelpButtonClicked -= prd_HelpButtonClicked;
            prd.HelpRequested -= prd_HelpRequested;

            // This is Success unless a web part or linked resource was reported missing during the
            // run, or the process ended with an error.
            return processErrorStatus;
         }
         finally
         {
            Logger.MethodEnd(M);
         }
      }

      /// <summary>
      /// Runs through Send for each counted object during a site copy's count. For a site whose
      /// requested types do not yet include HiddenLists, it looks for the matching site on the
      /// target. If there is none, hidden types are added; otherwise the state is pointed at the
      /// matching site so the site's children are compared against it.
      /// </summary>
      private void SharePointProcessManager_StartObjectCount(object sender, StartObjectCountEventArgs e)
      {
         // Only sites are checked; lists, folders and items pass through with their args
         // unchanged.
         PowerControlsObjectType leafObjectType = e.PowerControlsObject.ObjectType;
         // Once HiddenLists has been added for a site, its children inherit the widened types and
         // skip this check. For example, copying site A with subsite B to a target that has no A
         // counts hidden content for both A and B.
         if (leafObjectType == PowerControlsObjectType.Site &&
            PowerControlsObjectTypes.HiddenLists != (PowerControlsObjectTypes.HiddenLists & e.PowerControlsObjectTypes))
         {
            lock (OurExclusivityLock)
            {
               // The state is expected to be the CopyCountContentsState built by ProcessObject, or
               // one this handler put in for a parent site.
               var userState = e.UserState as CopyCountContentsState;
               // Finds the target site that corresponds to this source site under the given
               // directory and leaf names. A null result means the target has no such site yet.
               SharePointWSSite targetSite = SharePointCopyManagerProvider.GetExistingSharePointSite(
                  (SharePointSite)e.PowerControlsObject,
                  userState.TargetSite,
                  userState.TargetDirName,
                  userState.TargetLeafName);
               // A missing target site, or a web-service target that is not an existing site
               // collection, counts hidden content for this site and everything below it.
               if (null == targetSite || (userState.TargetSite is SharePointWSDataStore && !userState.ExistingTargetSiteCollection))
               {
                  // Adds hidden lists, hidden folders and hidden list items together, so all
                  // hidden content below the site is counted.
                  e.PowerControlsObjectTypes |=
                     PowerControlsObjectTypes.HiddenLists |
                     PowerControlsObjectTypes.HiddenFolders |
                     PowerControlsObjectTypes.HiddenListItems;
                  return;
               }
               // Retargets the state at the matched site, so each child site is compared with that
               // site's children and not with the original target.
               e.UserState = new CopyCountContentsState(targetSite, userState.TargetDirName, userState.TargetLeafName, userState.ExistingTargetSiteCollection);
            }
         }
      }

      /// <summary>
      /// processTitle is used only as the operation's description. The other arguments go to
      /// ProcessItemsWorker, and progressWindow becomes the owner of every prompt dialog shown
      /// during the run.
      /// </summary>
      public IAsyncOperation ProcessItemsAsync(object sourceObject,
                                                string processTitle,
                                                string source,
                                                string sourceFolderpath,
                                                IPowerControlsObject targetObject,
                                                string target,
                                                string targetFolderpath, 
                                                ProcessType processType,
                                                ProcessDataOptions processDataOptions,
                                                IWin32Window progressWindow,
                                                object userState)
      {
         const string M = "SharePointProcessManager.ProcessItemsAsync";
         Logger.MethodStart(M);

         // userState from ProcessObject is null, so nothing reads this operation's UserState.
         var asyncOperation = CreateOperation(processTitle, true, userState);
         var worker = new ProcessItemsDelegate(ProcessItemsWorker);
         AsyncCallback cb = ProcessItemsAsyncComplete;
         // Completion is reported through ProcessItemsCompleted. ProcessItemsAsyncComplete calls
         // EndInvoke after the worker returns.
         worker.BeginInvoke(sourceObject, source, sourceFolderpath, targetObject, target, targetFolderpath, processType, processDataOptions, progressWindow, asyncOperation, cb, null);

         Logger.MethodEnd(M);

         return asyncOperation;
      }

      /// <summary>
      /// Checks its arguments before creating the operation, so an invalid call leaves no operation
      /// and throws straight to the caller.
      /// </summary>
      private IAsyncOperationProvider RunSearch(List<ScopeInformation> searchProviders, SearchCriteria searchCriteria, object userState, SharePointSearchResults.GetSpecialColumnIDDelegate getSpecialColumnID)
      {
         const String M = "SharePointProcessManager::RunSearch";
         Logger.MethodStart(M);
         // Both null and an empty list are rejected with ArgumentException, not
         // ArgumentNullException.
         if (searchProviders == null || searchProviders.Count == 0)
         {
            throw new ArgumentException("'searchProviders' cannot be null or empty.");
         }

         if (null == searchCriteria)
         {
            throw new ArgumentException("'searchCriteria' cannot be null.");
         }
         // The caption comes from the search-in-progress resource. userState is kept on the
         // operation for the caller.
         var asyncOperation = CreateOperation(StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_IN_PROGRESS), true, userState);
         var worker = new RunSearchingDelegate(RunSearchWorker);
         worker.BeginInvoke(searchProviders, searchCriteria, getSpecialColumnID, asyncOperation, RunSearchAsyncComplete, null);
         Logger.MethodEnd(M);
         return asyncOperation;
      }

      /// <summary>
      /// Runs every provider in list order against one shared results object, then posts the
      /// combined results with the criteria. The try has no catch, so a provider exception skips
      /// the event; the finally still completes the operation, and the exception surfaces again at
      /// EndInvoke in RunSearchAsyncComplete.
      /// </summary>
      private void RunSearchWorker(List<ScopeInformation> searchProviders,
                                    SearchCriteria searchCriteria,
                                    SharePointSearchResults.GetSpecialColumnIDDelegate getSpecialColumnID,
                                    AsyncOperationInfo opInfo)
      {
         const string M = "SharePointProcessManager::RunSearchWorker";
         Logger.MethodStart(M);

         try
         {
            opInfo.CheckHold();
            // One results object collects rows from all providers. The special-column callback and
            // the title column text are fixed at construction.
            var spSearchResults = new SharePointSearchResults(getSpecialColumnID,StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_TITLE));
            // Passed by ref to each provider, so the running count goes on from one provider to
            // the next instead of starting again at zero.
            int iResults = 0;
            for (int i = 0; i < searchProviders.Count; i++)
            {
               // The loop itself does not check for cancellation. Each provider receives
               // SearchProgressUpdate, whose return value turns false once the operation has been
               // canceled.
               searchProviders[i].SearchProvider.Search(searchCriteria, spSearchResults, ref iResults, SearchProgressUpdate, opInfo);
            }
            // Posted only when there is a subscriber. The args carry the results and the criteria
            // that produced them.
            if (null != RunSearchCompleted)
            {
               opInfo.Post(obj => RunSearchCompleted(new RunSearchCompletedEventArgs(spSearchResults, searchCriteria)), null);
            }
         }
         finally
         {
            // Runs after a success or an exception, so the operation is always completed before
            // EndInvoke is called.
            CompleteOperation(opInfo);
         }
      }

      /// <summary>
      /// Progress callback handed to each search provider. It posts a label such as "found 3 of 40"
      /// from the counts, with the found count as the first format argument and the searched count
      /// as the second, and returns false once the user has canceled.
      /// </summary>
      private bool SearchProgressUpdate(short progress, int itemsSearchedSoFar, int itemsFoundSoFar, object asyncOperationInfo)
      {
         if (null == asyncOperationInfo)
         {
            throw new ArgumentNullException("'asyncOperationInfo' cannot be null");
         }
         if (!(asyncOperationInfo is IAsyncOperation))
         {
            throw new ArgumentException("'asyncOperationInfo' must be an AsyncOperationInfo");
         }
         // The resource is a format string. itemsFoundSoFar fills {0} and itemsSearchedSoFar fills
         // {1}.
         string updateString = String.Format(StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_PROG_LBL_UPDATE), itemsFoundSoFar, itemsSearchedSoFar);
         (asyncOperationInfo as AsyncOperationInfo).ReportProgress(1, updateString, progress, null, ReportProgressMethod.Post);
         // The provider uses this as its keep-going flag: true until Canceled is set on the
         // operation.
         return !(asyncOperationInfo as AsyncOperationInfo).Canceled;
      }

      /// <summary>
      /// Runs when RunSearchWorker returns. EndInvoke ends the delegate call and rethrows here any
      /// exception the worker let escape.
      /// </summary>
      private void RunSearchAsyncComplete(IAsyncResult ar)
      {
         const String M = "SharePointProcessManager::RunSearchAsyncComplete";
         Logger.MethodStart(M);

         // The AsyncResult's AsyncDelegate is the delegate BeginInvoke was called on, so no state
         // object had to be passed.
         var worker = (RunSearchingDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
         worker.EndInvoke(ar);

         Logger.MethodEnd(M);
      }

      /// <summary>
      /// Starts the open worker. usage decides the caption here and, later, which completion event
      /// is raised.
      /// </summary>
      private IAsyncOperation OpenStoreAndPutInCollection(DbConnectionStringBuilder connectionString, OpenDataStoreUsage usage, object userState)
      {
         const String M = "SharePointProcessManager::OpenStoreAndPutInCollection";
         Logger.MethodStart(M);

         // Target opens use their own caption; source opens use the open-source caption.
         string operationDescription = usage == OpenDataStoreUsage.Target ?
            StringExpander.ExpandTokenisedString(Resources.STR_OPEN_TARGETSTORE_PROGRESSDLG_CAPTION) :
            StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_OPENSOURCE);
         var asyncOperation = CreateOperation(operationDescription, true, userState);
         var worker = new OpenStoreAndPutInCollectionDelegate(OpenStoreAndPutInCollectionWorker);
         AsyncCallback cb = OpenStoreAsyncComplete;
         // The connection string is passed on and returned in the completion args, so the caller
         // can tell which open finished.
         worker.BeginInvoke(connectionString, usage, asyncOperation, cb, null);
       
         Logger.MethodEnd(M);
         return asyncOperation;
      }

      /// <summary>
      /// Under the collection lock, it rejects a connection string that is already open, opens the
      /// store through a factory that carries this operation, and adds it. Every outcome raises the
      /// usage's completion event, and the operation is always completed in finally.
      /// </summary>
      private void OpenStoreAndPutInCollectionWorker(DbConnectionStringBuilder connectionString,
                                                      OpenDataStoreUsage usage,
                                                      AsyncOperationInfo opInfo)
      {
         const string M = "SharePointProcessManager::OpenStoreAndPutInCollectionWorker";
         Logger.MethodStart(M);

         IPowerControlsDataStore targetDataStore = null;
         try
         {
            opInfo.CheckHold();
            // Holding the lock across both the check and the open means a second open of the same
            // connection string waits, then finds the first store and fails.
            lock (_storeCollection.SyncLock)
            {
               // A duplicate is detected by connection string, not by display name.
               targetDataStore = _storeCollection.FindByConnectionString(connectionString);
               if (targetDataStore != null)
               {
                  // The message says the source is already open whatever the usage. The catch
                  // below turns it into an event with a null store.
                  throw new DataStoreOpenException(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_SOURCEALREADYOPEN));
               }

               var dataStoreFactory = new DataStoreFactory();
               if (null != dataStoreFactory)
               {
                  ((ISupportAsyncOperationInfo)dataStoreFactory).AsyncOperationInfo = opInfo;
               }
               // Opens with the shared evaluators. A null result adds nothing, and the event then
               // carries neither a store nor an exception.
               targetDataStore = dataStoreFactory.Open(connectionString, _evaluators);

               // Only a non-null store is attached to this operation and added.
               if (targetDataStore != null)
               {
                  if (targetDataStore is ISupportAsyncOperationInfo)
                  {
                     ((ISupportAsyncOperationInfo)targetDataStore).AsyncOperationInfo = opInfo;
                  }
                  // Keyed by the same connection string that the duplicate check searches.
                  _storeCollection.Add(connectionString, targetDataStore);
               }
            }
            // Raised after the lock is released. The cancelled flag comes from the operation, and
            // the store has already been added even if the user canceled.
            OpenStoreComplete(usage, opInfo, targetDataStore, connectionString, null, opInfo.Canceled);
            Logger.MethodEnd(M);
         }
         catch (DataStoreOpenException ex)
         {
            // Already-open and invalid-configuration failures are logged at Info, since the event
            // passes them on to the caller. Any other failure is logged as a fault.
            Logger.Write(M + " Data Store already open", System.Diagnostics.TraceLevel.Info);
            OpenStoreComplete(usage, opInfo, null, connectionString, ex, false);
         }
         catch (InvalidConfigDatabaseExeception ex)
         {
            Logger.Write(M + " Invalid Configuration Database", System.Diagnostics.TraceLevel.Info);
            OpenStoreComplete(usage, opInfo, null, connectionString, ex, false);
         }
         catch (Exception ex)
         {
            // Every failure path reports a null store and cancelled false, leaving the exception
            // for the handler to show.
            Logger.Fail(M + " " + ex.Message);
            OpenStoreComplete(usage, opInfo, null, connectionString, ex, false);
            Logger.MethodEnd(M);
         }
         finally
         {
            // Runs after success and after every caught failure.
            CompleteOperation(opInfo);
         }
      }

      /// <summary>
      /// Sets progress to complete before the event, so the progress display is finished before any
      /// handler runs.
      /// </summary>
      private void OpenStoreComplete(OpenDataStoreUsage usage, AsyncOperationInfo opInfo, IPowerControlsDataStore targetDataStore, DbConnectionStringBuilder csb, Exception exception, bool cancelled)
      {
         const string M = "SharePointProcessManager::OpenStoreComplete";
         Logger.MethodStart(M);

         // Make sure progress window is at 100%
         opInfo.ProgressComplete();

         // Target usage fires OpenTargetCompleted; any other usage fires OpenSourceCompleted.
         if (usage == OpenDataStoreUsage.Target)
         {
            OpenStoreCompletedFireEvent(OpenTargetCompleted, opInfo, targetDataStore, csb, exception, cancelled);
         }
         else
         {
            OpenStoreCompletedFireEvent(OpenSourceCompleted, opInfo, targetDataStore, csb, exception, cancelled);
         }
         Logger.MethodEnd(M);
      }

      /// <summary>
      /// The event's current delegate is passed in as a value, so the null check and the Post both
      /// use that captured list of handlers.
      /// </summary>
      private void OpenStoreCompletedFireEvent(OpenStoreCompletedEvent eventToFire, AsyncOperationInfo opInfo, IPowerControlsDataStore dataStore, DbConnectionStringBuilder csb, Exception exception, bool cancelled)
      {
         const string M = "SharePointProcessManager::OpenStoreCompletedFireEvent";
         Logger.MethodStart(M);

         // Without a subscriber nothing is posted, and the result, including any exception, is
         // dropped.
         if (null != eventToFire)
         {
            // The lambda captures the store, connection string, exception and flag. The last
            // constructor argument is null.
            opInfo.Post(obj => eventToFire(new OpenStoreCompletedEventArgs(dataStore, csb, exception, cancelled, null)), null);
         }
         Logger.MethodEnd(M);
      }

      /// <summary>
      /// EndInvoke is called even though the worker catches its own exceptions, which completes the
      /// asynchronous call.
      /// </summary>
      private void OpenStoreAsyncComplete(IAsyncResult ar)
      {
         const String M = "SharePointProcessManager::OpenStoreAsyncComplete";
         Logger.MethodStart(M);

         var worker = (OpenStoreAndPutInCollectionDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
         worker.EndInvoke(ar);

         Logger.MethodEnd(M);
      }

      /// <summary>
      /// Reads all properties of the store while this operation is attached to it, then detaches
      /// it. The licence values are passed unchanged into the event. There is no try block, so an
      /// exception from GetProperties leaves the method before the event and before the detach.
      /// </summary>
      private void GetDatabasePropertiesWorker(IPowerControlsDataStore dataStore,
                                                SPSqlLibConnectionStringBuilder sqlCSB,
                                                decimal licenseTerabyteLimit,
                                                bool isOnlineTBEnforcementActive,
                                                AsyncOperationInfo opInfo)
      {
         opInfo.CheckHold();

         if (null != opInfo)
         {
            // Adds one progress stage under the key that identifies this work.
            opInfo.AddProgress("Valnenix.PowerControls.Types.SharePoint.SharePointDataStore.GetingDatabaseProperties", 1, 0, true, ProgressStageType.Item);
         }

         // The store reports its progress against this operation only while the properties are
         // being read.
         if (dataStore is ISupportAsyncOperationInfo)
         {
            ((ISupportAsyncOperationInfo)dataStore).AsyncOperationInfo = opInfo;
         }
         // Always requests DataStoreProperties.All.
         var response = dataStore.GetProperties(DataStoreProperties.All);
         // Called with no exception; the cancelled flag comes from the operation.
         GetDatabasePropertiesComplete(opInfo, dataStore, sqlCSB, response, licenseTerabyteLimit, isOnlineTBEnforcementActive, null, opInfo.Canceled);
         // Detaching afterwards stops later calls on this store from reporting to a finished
         // operation.
         if (dataStore is ISupportAsyncOperationInfo)
         {
            ((ISupportAsyncOperationInfo)dataStore).AsyncOperationInfo = null;
         }
      }

      /// <summary>
      /// Counts either a whole data store, by asking it for its child counts, or a single object or
      /// list of objects, by walking each one with CountPCObjectContents. Counts go into the
      /// operation's UserState when it holds a PowerControlsObjectCounts. The event carries the
      /// counts even after a cancel; an exception sends null counts with the error.
      /// </summary>
      private void CountContentsWorker(object source,
                                       PowerControlsObjectTypes types,
                                       bool countSubFolders,
                                       bool includeDiscussionFolderAsItem,
                                       bool getDataStoreProperties,
                                       object countContentsUserState,
                                       AsyncOperationInfo opInfo)
      {
         const string M = "SharePointProcessManager::CountContentsWorker";
         Logger.MethodStart(M);
         try
         {
            opInfo.CheckHold();

            // Data stores are checked first, so a store never goes through the object walk below.
            if (source is IPowerControlsDataStore)
            {
               IPowerControlsDataStore store = source as IPowerControlsDataStore;
               // The operation is attached only if the store supports it, and detached again after
               // the event call.
               if (source is ISupportAsyncOperationInfo)
               {
                  ((ISupportAsyncOperationInfo)store).AsyncOperationInfo = opInfo;
               }

               //To count the data store itself, call GetChildCounts.
               PowerControlsObjectCounts counts = store.GetChildCounts();

               //Add the data store counts to the counts held in opInfo.UserState.
               if (opInfo.UserState is PowerControlsObjectCounts)
               {
                  ((PowerControlsObjectCounts)opInfo.UserState).Add(counts);
               }

               //Get data store properties if needed.
               IPowerControlsDataStoreProperties dataStoreProps = null;
               // Properties are read only on request; ProcessObject passes false.
               if (getDataStoreProperties)
               {
                  dataStoreProps = store.GetProperties(DataStoreProperties.All);
               }
               // The event receives the store's own counts object, not the accumulated UserState.
               CountContentsComplete(opInfo, store, counts, dataStoreProps, null, opInfo.Canceled);
               if (source is ISupportAsyncOperationInfo)
               {
                  ((ISupportAsyncOperationInfo)store).AsyncOperationInfo = null;
               }
            }
            else
            {
               // The progress key matches the label mapping ProcessObject sets on the count
               // dialog.
               if (null != opInfo)
               {
                  opInfo.AddProgress("Valnenix.PowerControls.Types.SharePoint.SharePointDataStore.CountingContents", 1, 0, true, ProgressStageType.Item);
               }

               // For objects and lists, the operation's state must be a PowerControlsObjectCounts,
               // as ProcessObject supplies. Otherwise counts is null, the first Add throws, and
               // the catch reports the error.
               PowerControlsObjectCounts counts = opInfo.UserState as PowerControlsObjectCounts;

               // A single object is counted first, then its contents; a list is handled one object
               // at a time below.
               if (source is IPowerControlsObject)
               {
                  IPowerControlsObject pco = source as IPowerControlsObject;
                  // Records the object itself. CountPCObjectContents counts only what lies below
                  // it.
                  counts.AddPowerControlsObject(pco);
                  counts.Add(CountPCObjectContents(pco, types, countSubFolders, includeDiscussionFolderAsItem, opInfo, countContentsUserState));
               }
               else if (source is List<IPowerControlsObject>)
               {
                  // Cancellation is checked before each object, so objects already counted stay in
                  // the totals and the remaining ones are skipped.
                  foreach (IPowerControlsObject pcObject in (source as List<IPowerControlsObject>))
                  {
                     if (null != opInfo)
                     {
                        //Check to see if the user elected to cancel the operation.
                        //If so, just stop this process.
                        opInfo.CheckHold();
                        if (opInfo.Canceled)
                        {
                           Logger.MethodEnd(M, "user canceled");
                           break;
                        }
                     }
                     // Each listed object is recorded and walked exactly as a single object would
                     // be.
                     counts.AddPowerControlsObject(pcObject);
                     counts.Add(CountPCObjectContents(pcObject, types, countSubFolders, includeDiscussionFolderAsItem, opInfo, countContentsUserState));
                  }
               }

               // Only logs a cancel; the event below carries Canceled.
               if (null != opInfo)
               {
                  opInfo.CheckHold();
                  if (opInfo.Canceled)
                  {
                     Logger.MethodEnd(M, "user canceled");
                  }
               }

               // Passes the accumulated counts, which may be partial after a cancel, so handlers
               // must check the cancelled flag.
               CountContentsComplete(opInfo, source, counts, null, null, opInfo.Canceled);
            }
            Logger.MethodEnd(M);
         }
         catch (Exception ex)
         {
            Logger.Fail(M + " " + ex.Message);
            // Sends null counts with the exception and cancelled false.
            CountContentsComplete(opInfo, source, null, null, ex, false);
            Logger.MethodEnd(M);
         }
         finally
         {
            // Completes the operation after success, cancel and failure alike.
            CompleteOperation(opInfo);
         }
      }

      /// <summary>
      /// Builds the args from the object's current types, flag and state, and runs StartObjectCount
      /// handlers through Send. The caller reads the args straight after this returns, so it relies
      /// on Send running the handlers before it returns. With no subscriber, the inputs come back
      /// unchanged.
      /// </summary>
      private StartObjectCountEventArgs StartCountObjectFireEvent(AsyncOperationInfo asyncOperationInfo,
                                                               IPowerControlsObject source,
                                                               PowerControlsObjectTypes types,
                                                               bool countSubFolders, 
                                                               object userState)
      {
         // The args start with the caller's values, so a handler that changes nothing leaves the
         // walk as it was.
         StartObjectCountEventArgs e = new StartObjectCountEventArgs(source, types, countSubFolders, userState);
         if (StartObjectCount != null)
         {
            // The sender is this manager, and the args are shared with the caller.
            asyncOperationInfo.Send(obj => StartObjectCount(this, e), null);
         }
         return e;
      }

      /// <summary>
      /// Disposes each child that implements IDisposable once it has been counted, since
      /// GetChildren creates new objects for every call.
      /// </summary>
      private static void DisposeObjects(IEnumerable<IPowerControlsObject> objects)
      {
         foreach (IPowerControlsObject pcObject in objects)
         {
            IDisposable resource = pcObject as IDisposable;
            if (resource != null)
            {
               resource.Dispose();
            }
         }
      }

      /// <summary>
      /// Depth-first count of everything below source; source itself is not counted. For example, a
      /// site with two subsites and three lists, with Sites|Lists requested, adds 2 to
      /// NumberOfSites and 3 to NumberOfLists, plus whatever the recursion into each of those
      /// returns. A cancel at any depth returns null, and this level's partial counts are dropped.
      /// </summary>
      private PowerControlsObjectCounts CountPCObjectContents(IPowerControlsObject source,
                                                                 PowerControlsObjectTypes types,
                                                                 bool countSubFolders,
                                                                 bool includeDiscussionFolderAsItem,
                                                                 AsyncOperationInfo opInfo,
                                                                 object userState)
      {
         const string M = "SharePointProcessManager.CountPCObjectContents";
         Logger.MethodStart(M);
         try
         {
            // A fresh total for this level, which the caller adds into its own.
            PowerControlsObjectCounts counts = new PowerControlsObjectCounts();
            // Cancellation is checked before any child is read, so a canceled walk stops at the
            // next object it reaches.
            if (null != opInfo)
            {
               opInfo.CheckHold();
               if (opInfo.Canceled)
               {
                  Logger.MethodEnd(M, "user canceled");
                  return null;
               }
            }

            // Handlers can change what is counted for this object and, through the values passed
            // down, for all its children.
            StartObjectCountEventArgs e = StartCountObjectFireEvent(opInfo, source, types, countSubFolders, userState);
            // The handler's choices replace the arguments, so the recursion below uses the
            // possibly widened types and state.
            countSubFolders = e.CountSubfolders;
            types = e.PowerControlsObjectTypes;
            // Passed to every child, so each child sees whatever state its parent's handler
            // produced.
            object extendedUserState = e.UserState;

            // Without subfolders, only items and SQL rows below are counted, and no child
            // container is visited.
            if (countSubFolders)
            {
               // Sites are counted and walked before lists, hidden lists, folders and hidden
               // folders, in that fixed order.
               if (PowerControlsObjectTypes.Sites == (PowerControlsObjectTypes.Sites & types))
               {
                  // The children are disposed in finally even when a cancel returns early from
                  // inside the loop.
                  var objects = source.GetChildren(PowerControlsObjectTypes.Sites);
                  try
                  {
                     // The container count comes from the child list's size, and the recursion
                     // adds each child's contents.
                     counts.NumberOfSites += objects.Count;
                     foreach (IPowerControlsObject pcObject in objects)
                     {
                        if (null != opInfo)
                        {
                           opInfo.CheckHold();
                           if (opInfo.Canceled)
                           {
                              Logger.MethodEnd(M, "user canceled");
                              return null;
                           }
                        }
                        // Recursing with the same types and flag means a child's own handler call
                        // can widen them further for its own subtree.
                        counts.Add(CountPCObjectContents(pcObject, types, countSubFolders, includeDiscussionFolderAsItem, opInfo, extendedUserState));
                     }
                  }
                  finally
                  {
                     // Runs on normal exit and on the early return for a cancel.
                     DisposeObjects(objects);
                  }
               }

               // Lists follow the same pattern as sites: count them, walk each one, dispose them.
               if (PowerControlsObjectTypes.Lists == (PowerControlsObjectTypes.Lists & types))
               {
                  var objects = source.GetChildren(PowerControlsObjectTypes.Lists);
                  try
                  {
                     counts.NumberOfLists += objects.Count;
                     foreach (IPowerControlsObject pcObject in objects)
                     {
                        if (null != opInfo)
                        {
                           opInfo.CheckHold();
                           if (opInfo.Canceled)
                           {
                              Logger.MethodEnd(M, "user canceled");
                              return null;
                           }
                        }
                        counts.Add(CountPCObjectContents(pcObject, types, countSubFolders, includeDiscussionFolderAsItem, opInfo, extendedUserState));
                     }
                  }
                  finally
                  {
                     DisposeObjects(objects);
                  }
               }

               // Hidden lists are read only from SharePointSite objects, through GetHiddenLists
               // rather than GetChildren.
               if (PowerControlsObjectTypes.HiddenLists == (PowerControlsObjectTypes.HiddenLists & types) && source is SharePointSite)
               {
                  // These are disposed in the finally below, just like the lists from GetChildren.
                  var objects = (source as Valnenix.PowerControls.Types.SharePoint.SharePointSite).GetHiddenLists();
                  try
                  {
                     counts.NumberOfHiddenLists += objects.Count;
                     foreach (IPowerControlsObject pcObject in objects)
                     {
                        if (null != opInfo)
                        {
                           opInfo.CheckHold();
                           if (opInfo.Canceled)
                           {
                              Logger.MethodEnd(M, "user canceled");
                              return null;
                           }
                        }
                        counts.Add(CountPCObjectContents(pcObject, types, countSubFolders, includeDiscussionFolderAsItem, opInfo, extendedUserState));
                     }
                  }
                  finally
                  {
                     DisposeObjects(objects);
                  }
               }

               // Folders and hidden folders come from GetChildren with their own type flags.
               if (PowerControlsObjectTypes.Folders == (PowerControlsObjectTypes.Folders & types))
               {
                  var objects = source.GetChildren(PowerControlsObjectTypes.Folders);
                  try
                  {
                     counts.NumberOfFolders += objects.Count;
                     foreach (IPowerControlsObject pcObject in objects)
                     {
                        if (null != opInfo)
                        {
                           opInfo.CheckHold();
                           if (opInfo.Canceled)
                           {
                              Logger.MethodEnd(M, "user canceled");
                              return null;
                           }
                        }
                        counts.Add(CountPCObjectContents(pcObject, types, countSubFolders, includeDiscussionFolderAsItem, opInfo, extendedUserState));
                     }
                  }
                  finally
                  {
                     DisposeObjects(objects);
                  }
               }

               // Hidden folders are counted separately from visible folders, into
               // NumberOfHiddenFolders.
               if (PowerControlsObjectTypes.HiddenFolders == (PowerControlsObjectTypes.HiddenFolders & types))
               {
                  var objects = source.GetChildren(PowerControlsObjectTypes.HiddenFolders);
                  try
                  {
                     counts.NumberOfHiddenFolders += objects.Count;
                     foreach (IPowerControlsObject pcObject in objects)
                     {
                        if (null != opInfo)
                        {
                           opInfo.CheckHold();
                           if (opInfo.Canceled)
                           {
                              Logger.MethodEnd(M, "user canceled");
                              return null;
                           }
                        }
                        counts.Add(CountPCObjectContents(pcObject, types, countSubFolders, includeDiscussionFolderAsItem, opInfo, extendedUserState));
                     }
                  }
                  finally
                  {
                     DisposeObjects(objects);
                  }
               }
            }

            // Items are walked with the object's cursor if either visible or hidden items were
            // requested, even when subfolders are off.
            if (PowerControlsObjectTypes.ListItems == (PowerControlsObjectTypes.ListItems & types) ||
               PowerControlsObjectTypes.HiddenListItems == (PowerControlsObjectTypes.HiddenListItems & types))
            {
               // The outer finally closes the cursor on every exit, including a cancel's return
               // from inside the loop.
               try
               {
                  IPowerControlsObject currentObject;
                  // A false result means there are no items and the loop never runs. The
                  // discussion-folder flag affects only this call.
                  if (source.GetFirstItem(out currentObject, includeDiscussionFolderAsItem))
                  {
                     do
                     {
                        try
                        {
                           if (null != opInfo)
                           {
                              opInfo.CheckHold();
                              if (opInfo.Canceled)
                              {
                                 Logger.MethodEnd(M, "user canceled");
                                 return null;
                              }
                           }

                           // Counts each item only for the type requested. With only
                           // HiddenListItems requested, visible items are still walked but not
                           // counted.
                           if (currentObject.ObjectType == PowerControlsObjectType.Item &&
                               PowerControlsObjectTypes.ListItems == (PowerControlsObjectTypes.ListItems & types))
                           {
                              counts.NumberOfItems++;
                           }
                           else if (currentObject.ObjectType == PowerControlsObjectType.HiddenItem &&
                                    PowerControlsObjectTypes.HiddenListItems == (PowerControlsObjectTypes.HiddenListItems & types))
                           {
                              counts.NumberOfHiddenItems++;
                           }

                        }
                        finally
                        {
                           // Each item is disposed before the cursor moves on, so only one item is
                           // held at a time.
                           IDisposable resource = currentObject as IDisposable;
                           if (resource != null)
                           {
                              resource.Dispose();
                           }
                           // Cleared before GetNextItem assigns the next one through its out
                           // argument.
                           currentObject = null;
                        }
                     } while (source.GetNextItem(out currentObject));
                  }
               }
               finally
               {
                  // Always called after GetFirstItem, whether it returned true or false.
                  source.CloseItemGet();
               }
            }

            // SQL rows are counted with a single GetChildCount call, with no enumeration.
            if (PowerControlsObjectTypes.SqlRows == (PowerControlsObjectTypes.SqlRows & types))
            {
               counts.NumberOfSqlRows += source.GetChildCount(PowerControlsObjectTypes.SqlRows);
            }

            // Returned to the caller, which adds it to its own level.
            return counts;
         }
         finally
         {
            Logger.MethodEnd(M);
         }
      }

      /// <summary>
      /// Completion step for the properties worker. It finishes progress and posts
      /// GetDatabasePropertiesCompleted with the store, connection builder, properties and licence
      /// values.
      /// </summary>
      private void GetDatabasePropertiesComplete(AsyncOperationInfo opInfo,
                                                IPowerControlsDataStore dataStore,
                                                SPSqlLibConnectionStringBuilder sqlCSB,
                                                IPowerControlsDataStoreProperties properties,
                                                decimal licenseTerabyteLimit,
                                                bool isOnlineTBEnforcementActive,
                                                Exception exception,
                                                bool cancelled)
      {
         const string M = "SharePointProcessManager::GetDatabasePropertiesComplete";
         Logger.MethodStart(M);

         // Progress is finished before the event is posted, so the display is complete before the
         // handler runs.
         opInfo.ProgressComplete();
         if (null != GetDatabasePropertiesCompleted)
         {
            // The lambda captures every value, and the args are built only when the posted
            // callback runs.
            opInfo.Post(obj => GetDatabasePropertiesCompleted(new GetDatabasePropertiesCompletedEventArgs(dataStore,
                                                                                                          sqlCSB,
                                                                                                          properties,
                                                                                                          licenseTerabyteLimit,
                                                                                                          isOnlineTBEnforcementActive,
                                                                                                          exception,
                                                                                                          cancelled)), null);
         }

         Logger.MethodEnd(M);
      }

      /// <summary>
      /// Finishes progress, then hands everything to CountContentsFireEvent. It is called on
      /// success, on cancel and on error.
      /// </summary>
      private void CountContentsComplete(AsyncOperationInfo opInfo,
                                          object source,
                                          PowerControlsObjectCounts counts,
                                          IPowerControlsDataStoreProperties dataStoreProps,
                                          Exception exception,
                                          bool cancelled)
      {
         const string M = "SharePointProcessManager::CountContentsComplete";
         Logger.MethodStart(M);

         opInfo.ProgressComplete();
         // source is the store or the object(s) counted, so handlers can match the result to their
         // request.
         CountContentsFireEvent(opInfo, source, counts, dataStoreProps, exception, cancelled);

         Logger.MethodEnd(M);
      }

      /// <summary>
      /// Posts CountContentsCompleted only when it has subscribers. The args carry source, counts,
      /// properties, exception and cancel flag.
      /// </summary>
      private void CountContentsFireEvent(AsyncOperationInfo opInfo,
                                          object source,
                                          PowerControlsObjectCounts counts,
                                          IPowerControlsDataStoreProperties dataStoreProps,
                                          Exception exception,
                                          bool cancelled)
      {
         const string M = "SharePointProcessManager::CountContentsFireEvent";
         Logger.MethodStart(M);

         if (null != CountContentsCompleted)
         {
            opInfo.Post(obj => CountContentsCompleted(new CountContentsCompletedEventArgs(source, counts, dataStoreProps, exception, cancelled)), null);
         }

         Logger.MethodEnd(M);
      }

      /// <summary>
      /// Ends the count worker's delegate call. Exceptions the worker caught have already gone into
      /// the event.
      /// </summary>
      private void CountContentsAsyncComplete(IAsyncResult ar)
      {
         const string M = "SharePointProcessManager::CountContentsAsyncComplete";
         Logger.MethodStart(M);

         // The delegate is recovered from the AsyncResult because BeginInvoke was given no state
         // object.
         var worker = (CountContentsDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
         worker.EndInvoke(ar);
         Logger.MethodEnd(M);
      }

      /// <summary>
      /// Ends the properties worker's delegate call. That worker has no catch, so EndInvoke
      /// rethrows here any exception from GetProperties.
      /// </summary>
      private void GetDatabasePropertiesAsyncComplete(IAsyncResult ar)
      {
         const string M = "SharePointProcessManager::GetDatabasePropertiesAsyncComplete";
         Logger.MethodStart(M);

         var worker = (GetDatabasePropertiesDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
         worker.EndInvoke(ar);
         Logger.MethodEnd(M);
      }

      /// <summary>
      /// F1 in the progress report dialog opens the same topic as its help button.
      /// </summary>
      void prd_HelpRequested(object sender, HelpEventArgs hlpevent)
      {
         // A fixed topic id, shared with prd_HelpButtonClicked.
         _helpProvider.ShowHelpTopic(1086);
      }

      /// <summary>
      /// The dialog's help button shows the topic directly.
      /// </summary>
      void prd_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
      {
         _helpProvider.ShowHelpTopic(1086);
         // Marks the click as handled through the CancelEventArgs, so the dialog's own help
         // handling does not also run.
         e.Cancel = true;
      }

      /// <summary>
      /// Remembers the folder the report was saved to. ProcessObject saves the settings after the
      /// dialog closes, and the next report dialog starts in this folder.
      /// </summary>
      void prd_SaveReportPathChanged(object sender, SaveReportPathChangedEventArgs e)
      {
         Valnenix.PowerControls.SharePoint.Properties.Settings.Default.LastSavedProgressReportDirectory = e.SaveReportPath;
      }

      /// <summary>
      /// Compares each object only with the previous one. A different Key sets both flags and stops
      /// at once; a different DisplayPath, or a different DisplayName between non-items, sets only
      /// the folder flag. For example, two items in one list give false and false, while two lists
      /// in one site give false and true. An empty or one-object collection gives false and false.
      /// </summary>
      private static void AreMultipleSourcesOrFoldersRepresented(IEnumerable<IPowerControlsObject> collection,
                                                         out bool multipleSources,
                                                         out bool multipleFolders)
      {
         // Both flags start false, so a collection that never triggers a difference reports a
         // single source and a single folder.
         multipleSources = false;
         multipleFolders = false;
         string lastKey = null;
         string lastDisplayPath = null;
         string lastDisplayName = null;
         foreach (IPowerControlsObject pcObject in collection)
         {
            // A store change means multiple sources, which also counts as multiple folders, and
            // nothing later can change the result.
            if (lastKey != null && lastKey != pcObject.Key)
            {
               multipleSources = true;
               multipleFolders = true;
               return;
            }
            // Once multiple folders is known, only the Key check still matters.
            if (!multipleFolders)
            {
               // Objects with a different display path come from different places in the tree.
               if (lastDisplayPath != null && lastDisplayPath != pcObject.DisplayPath)
               {
                  multipleFolders = true;
               }
               // Item names are not compared, so several items in one folder do not count as
               // several folders.
               if (lastDisplayName != null && pcObject.ObjectType != PowerControlsObjectType.Item && lastDisplayName != pcObject.DisplayName)
               {
                  multipleFolders = true;
               }
            }

            lastKey = pcObject.Key;
            lastDisplayPath = pcObject.DisplayPath;
            // lastDisplayName tracks only containers, so an item placed between two lists does not
            // hide a change of list name.
            if (pcObject.ObjectType != PowerControlsObjectType.Item)
            {
               lastDisplayName = pcObject.DisplayName;
            }
         }
      }

      /// <summary>
      /// Copy and Export each have their own progress title; any other type throws
      /// ArgumentException.
      /// </summary>
      private string ProcessTitle(ProcessType processType)
      {
         switch (processType)
         {
            case ProcessType.Copy:
               return StringExpander.ExpandTokenisedString(Resources.STR_COPY_PROGRESS);
            case ProcessType.Export:
               return StringExpander.ExpandTokenisedString(Resources.STR_EXPORT_PROGRESS);
            default:
               throw new ArgumentException("Invalid process type", "processType");
         }
      }

      /// <summary>
      /// Chooses the default file name, the save-dialog text and the print header for the type,
      /// then sizes the dialog from the saved settings. Types other than Copy and Export throw.
      /// </summary>
      private static ProgressReportDialog CreateProgressDialogForProcess(ProcessType processType)
      {
         string fileName;
         string filterFmt;
         string headerFmt;
         switch (processType)
         {
            case ProcessType.Copy:
               fileName = StringExpander.ExpandTokenisedString(Resources.STR_COPY_REPORT_DEFAULT_FILENAME);
               filterFmt =  StringExpander.ExpandTokenisedString(Resources.STR_COPY_REPORT_SAVE_DIALOG_TITLE);
               headerFmt = StringExpander.ExpandTokenisedString(Resources.STR_COPY_REPORT_PAGE_HEADER);
               break;
            case ProcessType.Export:
               fileName = StringExpander.ExpandTokenisedString(Resources.STR_EXPORT_REPORT_DEFAULT_FILENAME);
               filterFmt = StringExpander.ExpandTokenisedString(Resources.STR_EXPORT_REPORT_SAVE_DIALOG_TITLE);
               headerFmt = StringExpander.ExpandTokenisedString(Resources.STR_EXPORT_REPORT_PAGE_HEADER);
               break;
            default:
               throw new ArgumentException("Invalid process type", "processType");
         }
         // The dialog opens in the last saved report folder, and at the width and height
         // ProcessObject saved after the previous run.
         var prd = new ProgressReportDialog(Valnenix.PowerControls.SharePoint.Properties.Settings.Default.LastSavedProgressReportDirectory,
                                            fileName,
                                            filterFmt)
                      {
                         PrintPageHeader = headerFmt,
                         Size = new System.Drawing.Size(Valnenix.PowerControls.SharePoint.Properties.Settings.Default.ProcessDialogWidth,
                                                        Valnenix.PowerControls.SharePoint.Properties.Settings.Default.ProcessDialogHeight)
                      };
         return prd;
      }

      /// <summary>
      /// Fills the report's target text. An export folder gives a null store and its display name
      /// as the folder. Otherwise the open store's full name is used, and the folder is the
      /// object's path with that name removed and its own name joined on. If the store is not open,
      /// the target's name stands for the store and the folder stays unchanged.
      /// </summary>
      private void DetermineTargetReportStrings(IPowerControlsObject targetObject, ref string targetStore, ref string targetFolder)
      {
         // Export targets are checked first, because they are not found in the store collection.
         if (targetObject is SharePointExportFolder)
         {
            targetStore = null; //This will be the export path, and that's all
            targetFolder = targetObject.DisplayName;
         }
         else
         {
            // Looks the store up by the target's Key. Only open stores give a store name and a
            // relative folder.
            IPowerControlsDataStore store = GetDataStoreByKey(targetObject.Key);

            if (null != store)
            {
               targetStore = store.FullDisplayName;
               // Replace removes every occurrence of the store name from the path, not just the
               // leading one, before the target's own name is joined on.
               targetFolder = PowerControlsStaticFunctions.CombineSharePointPath(targetObject.DisplayPath.Replace(store.FullDisplayName, string.Empty), targetObject.DisplayName);
               // A leading backslash left after the store name was removed is stripped. For
               // example, "\Site\List" becomes "Site\List".
               if ("\\" == targetFolder.Substring(0, 1))
               {
                  targetFolder = targetFolder.Substring(1, targetFolder.Length - 1);
               }
            }
            else
            {
               // With no open store, the target's own name goes in the store column, and the
               // folder keeps its initial value.
               targetStore = targetObject.DisplayName;
            }
         }
      }

      /// <summary>
      /// Resolves what will actually be processed and the report's source text. It accepts a tree
      /// node, which is unwrapped to its object, a list of objects, a list, folder or site, or a
      /// data store. Anything else throws ArgumentException. The checks run in that order, so a
      /// type that matches an earlier check never reaches a later one.
      /// </summary>
      private void DetermineSourceReportStrings(object source, ref object sourceObject, ref string sourceStore, ref string sourceFolder)
      {
         // A tree node is replaced by its PcObject, and that object is what gets counted and
         // processed.
         if (source is Valnenix.PowerControls.Controls.PowerControlsTreeNode)
         {
            //Retrieve source information
            Valnenix.PowerControls.Controls.PowerControlsTreeNode pcNode = source as Valnenix.PowerControls.Controls.PowerControlsTreeNode;
            // The node's store name comes from the tree, not from the store collection.
            sourceObject = pcNode.PcObject;
            sourceStore = Valnenix.PowerControls.Controls.TreeNodeExtensions.GetFullDataStoreName(pcNode);
            sourceFolder = PowerControlsStaticFunctions.CombineSharePointPath(pcNode.PcObject.DisplayPath, pcNode.PcObject.DisplayName);
         }
         else if (source is List<IPowerControlsObject>)
         {
            // The list itself is processed. Only the report text depends on what the list
            // contains.
            sourceObject = source;
            bool multipleSources;
            bool multipleFolders;
            // When all objects share one store and location, the report can name them
            // specifically.
            AreMultipleSourcesOrFoldersRepresented(source as List<IPowerControlsObject>, out multipleSources, out multipleFolders);

            if (multipleSources)
            {
               sourceStore = StringExpander.ExpandTokenisedString(Resources.STR_MULTIPLE_SOURCES);
               sourceFolder =  StringExpander.ExpandTokenisedString(Resources.STR_MULTIPLE_FOLDERS);
            }
            else
            {
               // With a single source, the first object stands for them all when the store and
               // folder are looked up.
               IPowerControlsObject itemToCheck = (source as List<IPowerControlsObject>)[0];
               // A store that is not open leaves sourceStore empty.
               IPowerControlsDataStore store = GetDataStoreByKey(itemToCheck.Key);
               if (store != null)
               {
                  sourceStore = store.FullDisplayName;
               }

               // Multiple folders from one store show the store's name together with the
               // multiple-folders text.
               if (multipleFolders)
               {
                  sourceFolder =   StringExpander.ExpandTokenisedString(Resources.STR_MULTIPLE_FOLDERS);
               }
               else if (itemToCheck is IPowerControlsDataStore) //If you're exporting a store
               {
                  // A store exported on its own uses its name as the folder, since it has no
                  // parent path.
                  sourceFolder = itemToCheck.DisplayName;
               }
               else
               {
                  sourceFolder = itemToCheck.DisplayPath;
               }
            }
         }
         else if (source is SharePointList || source is SharePointFolder || source is SharePointSite)
         {
            // Lists, folders and sites are processed as given, with their path and name joined to
            // form the folder.
            sourceObject = source;
            IPowerControlsObject pco = (IPowerControlsObject)source;
            IPowerControlsDataStore ds = GetDataStoreByKey(pco.Key);
            if (ds != null)
            {
               sourceStore = ds.FullDisplayName;
            }
            // The folder is the full display path of the object, which can still contain the
            // store's name, unlike the target string.
            sourceFolder = PowerControlsStaticFunctions.CombineSharePointPath(((IPowerControlsObject)source).DisplayPath, ((IPowerControlsObject)source).DisplayName);
         }
         else if (source is IPowerControlsDataStore)
         {
            // A data store is also cast to IPowerControlsObject here, so its display name becomes
            // the folder.
            sourceObject = source;
            IPowerControlsObject pco = (IPowerControlsObject)source;
            IPowerControlsDataStore ds = (IPowerControlsDataStore)source;
            sourceStore = ds.FullDisplayName;
            sourceFolder = pco.DisplayName;
         }
         else
         {
            // The exception message is the parameter name.
            throw new ArgumentException("source");
         }
      }

      /// <summary>
      /// Works out the wizard's starting page and its option list from the kind of source. A
      /// container gets a tree node and the subfolders option; an item, or a list holding only
      /// items, gets the message-path option and goes straight to the destination page. The token
      /// and version options are always added.
      /// </summary>
      private static ExportWizardForm ExportWizardFormForObject(object source, bool oneVersionOnly, ImageList imageList, IHelpProvider helpProvider)
      {
         // All pages is the starting choice; only the item cases and an empty container switch to
         // destination only.
         ExportWizardPath exportWizardPath = ExportWizardPath.AllPages;
         ExportTreeNode exportTreeNode = null;
         var exportOptionList = new List<ExportOption>();

         ExportFlags exportFlags = ExportFlags.None;
         // Single objects are handled first; a list is handled in the next branch. Any other
         // source gets no tree node and only the always-present options.
         if (source is IPowerControlsObject)
         {
            IPowerControlsObject sourcePco = source as IPowerControlsObject;

            // Data-store properties are treated as containers here.
            switch (sourcePco.ObjectType)
            {
               case PowerControlsObjectType.DataStore:
               case PowerControlsObjectType.DataStoreProperties:
               case PowerControlsObjectType.Site:
               case PowerControlsObjectType.List:
               case PowerControlsObjectType.Folder:
                  // The tree node lets the wizard show what is below the container.
                  exportTreeNode = new ExportTreeNode(sourcePco);
                  exportFlags |= ExportFlags.ExportSubFolders;
                  // A container with no child sites, lists or folders has nothing to pick from, so
                  // the wizard skips straight to the destination page.
                  if (0 == sourcePco.GetChildCount(PowerControlsObjectTypes.Sites | PowerControlsObjectTypes.Lists | PowerControlsObjectTypes.Folders))
                  {
                     exportWizardPath = ExportWizardPath.DestinationOnly;
                  }
                  break;
               case PowerControlsObjectType.Item:
                  // A single item leaves exportWizardPath at all pages, unlike a list holding only
                  // items.
                  exportFlags |= ExportFlags.MaintainMessagePath;
                  break;
               default:
                  break;
            }
         }
         else if (source is List<IPowerControlsObject>)
         {
            // A single non-item in the selection is enough to offer subfolders.
            if ((source as List<IPowerControlsObject>).Any(item => item.ObjectType != PowerControlsObjectType.Item))
            {
               exportFlags |= ExportFlags.ExportSubFolders;
            }
            else
            {
               // A selection of items only keeps their message path and skips the selection pages.
               exportFlags |= ExportFlags.MaintainMessagePath;
               exportWizardPath = ExportWizardPath.DestinationOnly;
            }
         }

         // The literal 0 converts to the enum, so this is a plain bit test. The branches above set
         // at most one of these two flags, so the wizard offers at most one of the two options.
         if (0 < (exportFlags & ExportFlags.MaintainMessagePath))
         {
            exportOptionList.Add(new ExportOption(StringExpander.ExpandTokenisedString(Resources.STR_EXPORT_OPTION_MAINTAIN_MESSAGE_PATH), ExportFlags.MaintainMessagePath, true));
         }

         if (0 < (exportFlags & ExportFlags.ExportSubFolders))
         {
            exportOptionList.Add(new ExportOption(StringExpander.ExpandTokenisedString(Resources.STR_EXPORT_OPTION_EXPORT_SUBFOLDERS), ExportFlags.ExportSubFolders, true));
         }

         // Used as the label of the three options added below.
         string insertTokenPlaceholder = "?";

         // Token insertion is offered every time and starts selected.
         exportOptionList.Add(new ExportOption(insertTokenPlaceholder, ExportFlags.InsertTokens, true));

         // The destination page reads the current-version option and exports that version by default.
         exportOptionList.Add(new ExportOption(insertTokenPlaceholder, ExportFlags.ExportCurrentVersion, true));

         // A one-version export does not offer the previous versions at all; otherwise the
         // destination page offers the choice of versions (current, previous or all) for them.
         if (!oneVersionOnly)
         {
            exportOptionList.Add(new ExportOption(insertTokenPlaceholder, ExportFlags.ExportPreviousVersions, false));
         }

         // The destination history is stored under the "ExportPathHistory" key, so paths used
         // before are offered again.
         var wizard = new ExportWizardForm(exportWizardPath, new ExportOptions(exportOptionList), new HistoryComboProvider("ExportPathHistory"), exportTreeNode, imageList, helpProvider);

         return wizard;
      }

      /// <summary>
      /// Runs one copy or export. It sets up fresh session state, picks the process provider for
      /// the type, attaches the provider's begin, update and completed handlers, and runs
      /// ProcessData on this worker thread. ProcessItemsCompleted is then raised, carrying the
      /// exception on failure. Progress is always finished and the operation completed in finally.
      /// </summary>
      private void ProcessItemsWorker(object sourceObject,
                                       string source,
                                       string sourceFolderpath,
                                       IPowerControlsObject targetObject,
                                       string target,
                                       string targetFolderpath,
                                       ProcessType processType, 
                                       ProcessDataOptions processDataOptions,
                                       IWin32Window progressWindow,
                                       AsyncOperationInfo opInfo)
      {
         const string M = "SharePointProcessManager.ProcessItemsWorker";
         Logger.MethodStart(M);
         try
         {
            switch (processType)
            {
               case ProcessType.Copy:
               case ProcessType.Export:
                  {
                     // A new session object for every run, so the counters and overwrite answers
                     // of an earlier run never carry over.
                     _processSessionInfo = new SharePointProcessSessionInfo();
                     break;
                  }
               default:
                  //This should never happen...
                  throw new Exception(string.Format("ProcessType {0} is not handled by ProcessItemsWorker.", processType));
            }

            //Initialize process information
            _processSessionInfo.ResetCounters();
            // The type and window set here are used by the prompt dialogs and the report
            // formatters during the run.
            _processSessionInfo.ProcessType = processType;
            _processSessionInfo.ProgressWindow = progressWindow;
            // With duplicate checking off, duplicates are overwritten without asking.
            if (!Valnenix.PowerControls.SharePoint.Properties.Settings.Default.CheckForDuplicates)
            {
               // Overwrite lets ProcessDuplicateObject set the action without showing a prompt.
               _processSessionInfo.OverwriteState = CopyOverwriteState.Overwrite;
            }
            else
            {
               // With duplicate checking on, the user is asked about each duplicate until an
               // "all" answer is given.
               _processSessionInfo.OverwriteState = CopyOverwriteState.Always;
               _processSessionInfo.OverwriteRecycleBinItemState = CopyOverwriteState.Always;
            }
            // A missing site feature always prompts until the user gives a to-all answer.
            if (_processSessionInfo is SharePointProcessSessionInfo)
            {
               ((SharePointProcessSessionInfo)_processSessionInfo).SiteFeatureNotFoundState = CopyCriticalIssueState.Prompt;
            }

            //Check abort value
            opInfo.CheckHold();
            //Get progress ID for opInfo
            _processSessionInfo.ProgID = opInfo.AddProgress(String.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_INITIAL_STATUS), ReportStringFormatter.ProcessTypeToString(processType)), 3, 0, true);

            // The first report line names the source, target and type. It is written before the
            // provider starts.
            string statusText = ReportStringFormatter.FormatProcessStartedString(source, sourceFolderpath, target, targetFolderpath, processType);
            // Written as report detail, with no label change, at 0 percent.
            opInfo.ReportProgress(_processSessionInfo.ProgID, null, 0, new ProgressInfoDetail(statusText, ProgressType.Report));

            // Copy maps to CopyV1 and Export to ExportV1; any other type throws ArgumentException.
            ProcessTypeAndVersion processTypeAndVersion;

            switch (processType)
            {
               case ProcessType.Copy:
                  {
                     processTypeAndVersion = ProcessTypeAndVersion.CopyV1;
                     break;
                  }
               case ProcessType.Export:
                  {
                     processTypeAndVersion = ProcessTypeAndVersion.ExportV1;
                     break;
                  }
               default:
                  {
                     //This should never happen...
                     throw new ArgumentException(string.Format("Invalid process type: {0}", processType));
                  }
            }

            // The factory is called only for the two known values.
            IProcessProvider processProvider = null;
            switch (processTypeAndVersion)
            {
               case ProcessTypeAndVersion.CopyV1:
               case ProcessTypeAndVersion.ExportV1:
                  // The provider decides how the data is copied or exported; this class only
                  // listens to its events.
                  processProvider = SharePointProcessManagerProviderFactory.CreateSharePointProcessManagerProvider(processTypeAndVersion);
                  break;
               default:
                  break;
            }

            //Attach event handlers
            //Start event handler
            processProvider.BeginEvent += processProvider_ProcessBegin;
            //End event handler
            processProvider.CompletedEvent += processProvider_ProcessCompleted;
            //Update event handler
            processProvider.UpdateEvent += processProvider_ProcessUpdateProgress;

            // The provider reports progress and cancellation against this run's operation.
            if (processProvider is ISupportAsyncOperationInfo)
            {
               ((ISupportAsyncOperationInfo)processProvider).AsyncOperationInfo = opInfo;
            }

            //Now, actually process the data.
            processProvider.ProcessData(
               sourceObject,
               targetObject,
               processDataOptions);

            //Detach event handlers
            //Start event handler
            processProvider.BeginEvent -= processProvider_ProcessBegin;
            //End event handler
            processProvider.CompletedEvent -= processProvider_ProcessCompleted;
            //Update event handler
            processProvider.UpdateEvent -= processProvider_ProcessUpdateProgress;

            // Success path: the provider returned, so the event carries no exception, only the
            // cancel flag.
            RaiseProcessItemsCompleted(opInfo, null, opInfo.Canceled);
         }
         catch (Exception ex)
         {
            //Something went wrong.
            Logger.Fail(M + " " + ex.Message);

            // The error goes into the event with cancelled false. processProvider_ProcessCompleted
            // sets UnexpectedError only when the provider itself reports an error.
            RaiseProcessItemsCompleted(opInfo, ex, false);
            Logger.MethodEnd(M);
         }
         finally
         {
            //Finish up anyway.
            opInfo.ProgressComplete();
            // Always runs, after both success and failure.
            CompleteOperation(opInfo);
            Logger.MethodEnd(M);
         }
      }

      /// <summary>
      /// Shows the duplicate dialog through Send, with the session paused around it. The code reads
      /// action after Send returns, so it relies on Send running the dialog first. To-all answers
      /// update the overwrite state of that duplicate kind, so later duplicates of the kind get the
      /// same answer without a prompt.
      /// </summary>
      private CopyErrorActions PromptForDuplicateAction(string leafName, SharePointProcessStatus copyStatus, AsyncOperationInfo info)
      {
         // Skip is the answer if the dialog result matches no case.
         CopyErrorActions action = CopyErrorActions.Skip;

         // Paused before the dialog opens and resumed after it closes, so the time spent in the
         // dialog is bracketed.
         _processSessionInfo.Pause();
         // Runs the dialog through the operation's context, owned by the progress report window.
         info.Send(obj =>
         {
            var result = new OverwriteConfirmationDialog(leafName, copyStatus, _helpProvider);
            result.ShowDialog(_processSessionInfo.ProgressWindow);
            switch (result.Result)
            {
               case ConfirmationResult.Cancel:
                  action = CopyErrorActions.Cancel;
                  break;
               case ConfirmationResult.Skip:
                  action = CopyErrorActions.Skip;
                  break;
               // For example, Skip All on a recycle-bin duplicate changes only the recycle-bin
               // state, and ordinary duplicates still prompt.
               case ConfirmationResult.SkipAll:
                  action = CopyErrorActions.Skip;
                  if (copyStatus == SharePointProcessStatus.DuplicateRecycleBin)
                  {
                     _processSessionInfo.OverwriteRecycleBinItemState = CopyOverwriteState.AlwaysSkip;
                  }
                  else
                  {
                     _processSessionInfo.OverwriteState = CopyOverwriteState.AlwaysSkip;
                  }
                  break;
               case ConfirmationResult.Overwrite:
                  action = CopyErrorActions.Overwrite;
                  break;
               // Overwrite All sets the state that makes later duplicates of this kind overwrite
               // without asking.
               case ConfirmationResult.OverwriteAll:
                  action = CopyErrorActions.Overwrite;
                  if (copyStatus == SharePointProcessStatus.DuplicateRecycleBin)
                  {
                     _processSessionInfo.OverwriteRecycleBinItemState = CopyOverwriteState.Overwrite;
                  }
                  else
                  {
                     _processSessionInfo.OverwriteState = CopyOverwriteState.Overwrite;
                  }
                  break;
               case ConfirmationResult.Rename:
                  action = CopyErrorActions.Rename;
                  break;
               // Rename All sets RenameAll, which later duplicates of the same kind map to the
               // Rename action.
               case ConfirmationResult.RenameAll:
                  action = CopyErrorActions.Rename;
                  if (copyStatus == SharePointProcessStatus.DuplicateRecycleBin)
                  {
                     _processSessionInfo.OverwriteRecycleBinItemState = CopyOverwriteState.RenameAll;
                  }
                  else
                  {
                     _processSessionInfo.OverwriteState = CopyOverwriteState.RenameAll;
                  }
                  break;
               default:
                  break;
            }
         }, null);
         // Resumes only after Send has returned, that is, after the dialog has closed.
         _processSessionInfo.Resume();

         return action;
      }

      /// <summary>
      /// Asks what to do about a site feature missing on the target. Yes and Yes to All map to the
      /// Overwrite action, No and No to All to Skip, and Cancel to Cancel. The to-all answers set
      /// SiteFeatureNotFoundState so later cases are not prompted.
      /// </summary>
      private CopyErrorActions PromptForFeatureNotFoundAction(string featureId, string scopeUrl, string leafName, AsyncOperationInfo info)
      {
         // Skip unless the dialog returns a known answer.
         CopyErrorActions action = CopyErrorActions.Skip;

         _processSessionInfo.Pause();
         // The code reads action after Send returns, so it relies on the dialog having finished by
         // then.
         info.Send(obj =>
         {
            var result = new FeatureNotFoundDialog(featureId, scopeUrl, leafName, _helpProvider);
            result.ShowDialog(_processSessionInfo.ProgressWindow);
            switch (result.Result)
            {
               case FeatureNotFoundConfirmation.Cancel:
                  action = CopyErrorActions.Cancel;
                  break;
               // No skips only this feature; the next missing feature prompts again.
               case FeatureNotFoundConfirmation.No:
                  action = CopyErrorActions.Skip;
                  break;
               // No to All skips every later missing feature without prompting.
               case FeatureNotFoundConfirmation.NoToAll:
                  action = CopyErrorActions.Skip;
                  ((SharePointProcessSessionInfo)_processSessionInfo).SiteFeatureNotFoundState = CopyCriticalIssueState.SkipAll;
                  break;
               // Yes maps to Overwrite for this case only.
               case FeatureNotFoundConfirmation.Yes:
                  action = CopyErrorActions.Overwrite;
                  break;
               // Yes to All makes later missing features map to Overwrite without a prompt.
               case FeatureNotFoundConfirmation.YesToAll:
                  action = CopyErrorActions.Overwrite;
                  ((SharePointProcessSessionInfo)_processSessionInfo).SiteFeatureNotFoundState = CopyCriticalIssueState.IgnoreAll;
                  break;
               default:
                  break;
            }
         }, null);
         // Resumed once the dialog has closed.
         _processSessionInfo.Resume();

         return action;
      }

      /// <summary>
      /// Only SharePoint update args are handled; any other update is ignored.
      /// </summary>
      private void processProvider_ProcessUpdateProgress(object sender, ProcessUpdateArgs processUpdateArgs)
      {
         if (processUpdateArgs is SharePointProcessUpdateArgs)
         {
           ProcessSharePointUpdateProgress(processUpdateArgs as SharePointProcessUpdateArgs);
         }
      }

      /// <summary>
      /// Dispatches every provider update on the worker thread. It records the status for the final
      /// report and prompts on duplicates and missing features. A missing web part or linked
      /// resource changes ProcessObject's return value, and failures are written to the report.
      /// Updates without an AsyncInfo are ignored entirely.
      /// </summary>
      private void ProcessSharePointUpdateProgress(SharePointProcessUpdateArgs e)
      {
         // Every branch below uses AsyncInfo, so an update without one does nothing.
         if (null != e.AsyncInfo)
         {
            // The hold check is bracketed by pause and resume, like the other waits in this class.
            _processSessionInfo.Pause();
            e.AsyncInfo.CheckHold();
            _processSessionInfo.Resume();

            switch (e.ProcessStatus)
            {
               case SharePointProcessStatus.Success:
                  break;
               case SharePointProcessStatus.ScopeReset:
                  // Clears the results recorded so far.
                  _processSessionInfo.ClearResults();
                  break;
               case SharePointProcessStatus.Duplicate:
                  // Recorded so the report counts the duplicates left as they were.
                  _processSessionInfo.AddUpdateStatus(e.ID, e.PowerControlsObjectType, e.ProcessStatus);
                  ProcessDuplicateObject(e);
                  break;
               case SharePointProcessStatus.DuplicateRecycleBin:
                  // Recycle-bin duplicates are not recorded with AddUpdateStatus; only the chosen
                  // action is set.
                  ProcessDuplicateRecycleBinObject(e);
                  break;
               case SharePointProcessStatus.SiteFeatureNotFound:
                  ProcessSiteFeatureNotFound(e);
                  break;
               case SharePointProcessStatus.CopyBegin:
                  // Recorded before ProcessCopyBegin, which may refresh the status line.
                  _processSessionInfo.AddUpdateStatus(e.ID,e.PowerControlsObjectType,e.ProcessStatus);
                  ProcessCopyBegin(e);
                  break;
               case SharePointProcessStatus.CopyComplete:
               // These statuses are recorded for the final counts without writing a report line.
               case SharePointProcessStatus.WriteObject:
               case SharePointProcessStatus.WebPartPage:
                  _processSessionInfo.AddUpdateStatus(e.ID, e.PowerControlsObjectType, e.ProcessStatus);
                  break;
               case SharePointProcessStatus.WebPartNotFound:
                  // Only this status, LinkedResourceNotFound and an error ending the process
                  // change the value that ProcessObject returns.
                  processErrorStatus = SharePointProcessStatus.WebPartNotFound;
                  _processSessionInfo.AddUpdateStatus(e.ID, e.PowerControlsObjectType, e.ProcessStatus);
                  ReportProgress(e);
                  break;
               case SharePointProcessStatus.LinkedResourceNotFound:
                  processErrorStatus = SharePointProcessStatus.LinkedResourceNotFound;
                  _processSessionInfo.AddUpdateStatus(e.ID, e.PowerControlsObjectType, e.ProcessStatus);
                  ReportProgress(e);
                  break;
               default:
                  // Any other status is recorded and turned into a report line by
                  // ReportStringFormatter. An empty formatted string writes nothing.
                  _processSessionInfo.AddUpdateStatus(e.ID, e.PowerControlsObjectType, e.ProcessStatus);
                  ReportProgress(e);
                  break;
            }
         }
      }

      /// <summary>
      /// Refreshes the progress label with the given text plus a time-remaining estimate, at most
      /// once every 500 ms. The percent shown is stored in LastPercent, which later report lines
      /// reuse.
      /// </summary>
      private void UpdateStatusAndTimeRemaining(ProcessUpdateArgs processUpdateArgs, string statusString)
      {
         //Don't perform this update if it's been less than 0.5 sec.
         int currentPercent = _processSessionInfo.GetPercentProcessed();
         // LastUpdate must hold a value here; .Value reads it directly.
         TimeSpan deltaTime = DateTime.Now.Subtract(_processSessionInfo.LastUpdate.Value);
         // For example, an update 300 ms after the last one is skipped, while one 600 ms after is
         // shown and resets LastUpdate.
         if (deltaTime.TotalMilliseconds >= 500)
         {
            // Stored so report lines written between label updates keep the bar where it is.
            _processSessionInfo.LastPercent = currentPercent;
            int secondsLeft = _processSessionInfo.GetTimeRemaining();
            // A negative estimate means the remaining time is not yet known, so the calculating
            // text is shown instead.
            string timeRemaining = (secondsLeft >= 0) ?
               ReportStringFormatter.FormatTimeRemaining(secondsLeft) :
               StringExpander.ExpandTokenisedString(Resources.STR_CALCULATING);

            // The time-remaining text is added to the end of the status string.
            processUpdateArgs.AsyncInfo.ReportProgress(
               _processSessionInfo.ProgID,
               statusString + string.Format(StringExpander.ExpandTokenisedString(Resources.STR_TIME_REMAINING), timeRemaining),
               currentPercent,
               null);
            // Reset only when a label update was actually sent.
            _processSessionInfo.LastUpdate = DateTime.Now;
         }
      }

      /// <summary>
      /// Turns the update into a report line, using the process type for wording, and writes it if
      /// the result is not empty.
      /// </summary>
      private void ReportProgress(ProcessUpdateArgs e)
      {
         string statusString = ReportStringFormatter.FormatReportErrorString(e, _processSessionInfo.ProcessType);
         ReportProgressMessage(e, statusString);
      }

      /// <summary>
      /// Adds a line to the report only. The label text passed is empty, and the percent is
      /// LastPercent, so the bar does not move.
      /// </summary>
      private void ReportProgressMessage(ProcessUpdateArgs e, string message)
      {
         // An empty message writes nothing.
         if (message.Length > 0)
         {
            // The message is report detail on this run's progress id.
            e.AsyncInfo.ReportProgress(
               _processSessionInfo.ProgID,
               string.Empty,
               _processSessionInfo.LastPercent,
               new ProgressInfoDetail(message, ProgressType.Report));
         }
      }

      /// <summary>
      /// Only items and hidden items update the status line; container copies leave it unchanged.
      /// </summary>
      private void ProcessCopyBegin(SharePointProcessUpdateArgs e)
      {
         // Sites, lists and folders are recorded by the caller but shown here only through later
         // updates.
         if (e.PowerControlsObjectType == PowerControlsObjectType.Item ||
             e.PowerControlsObjectType == PowerControlsObjectType.HiddenItem)
         {
            string statusString = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROCESSING_ITEM_STATUS), e.LeafName, e.DirName);
            UpdateStatusAndTimeRemaining(e, statusString);
         }
      }

      /// <summary>
      /// Takes the feature id and scope URL from FormatInserts[0] and [1], using "unknown" for any
      /// that are missing. For example, a single insert gives its feature id and an "unknown"
      /// scope. It decides the action from SiteFeatureNotFoundState, prompting if needed, and then
      /// always writes a report line.
      /// </summary>
      private void ProcessSiteFeatureNotFound(SharePointProcessUpdateArgs e)
      {
         CopyUpdateProgressArgs cue = e as CopyUpdateProgressArgs;
         if (null != cue)
         {
            // Defaults used for the prompt when the provider sends fewer inserts.
            string featureId = "unknown";
            string scopeUrl = "unknown";
            // The null and length checks keep a short or missing insert array from throwing.
            if (cue.FormatInserts != null && cue.FormatInserts.Length > 0)
            {
               featureId = cue.FormatInserts[0];
            }
            if (cue.FormatInserts != null && cue.FormatInserts.Length > 1)
            {
               scopeUrl = cue.FormatInserts[1];
            }
            // Prompt asks the user, IgnoreAll maps to Overwrite, and SkipAll maps to Skip.
            switch (((SharePointProcessSessionInfo)_processSessionInfo).SiteFeatureNotFoundState)
            {
               case CopyCriticalIssueState.Prompt:
                  cue.CopyErrorAction = PromptForFeatureNotFoundAction(featureId, scopeUrl, cue.LeafName, cue.AsyncInfo);
                  if (cue.CopyErrorAction == CopyErrorActions.Cancel)
                  {
                     // Cancel in the dialog cancels the whole run, not just this feature.
                     cue.AsyncInfo.Cancel();
                  }
                  break;
               case CopyCriticalIssueState.IgnoreAll:
                  cue.CopyErrorAction = CopyErrorActions.Overwrite;
                  break;
               case CopyCriticalIssueState.SkipAll:
                  cue.CopyErrorAction = CopyErrorActions.Skip;
                  break;
               default:
                  break;
            }
            // Written whatever action was chosen, including after a cancel.
            ReportProgress(cue);
         }
      }

      /// <summary>
      /// Sites, lists and folders that already exist on the target only get a report line. Items
      /// get an action from OverwriteState, where Always prompts, and only items that end up
      /// skipped get a report line. Args of any other kind are left unchanged.
      /// </summary>
      private void ProcessDuplicateObject(SharePointProcessUpdateArgs e)
      {
         PowerControlsObjectType type = e.PowerControlsObjectType;
         switch (type)
         {
            // Duplicate containers get no action here, only a report line.
            case PowerControlsObjectType.Site:
            case PowerControlsObjectType.List:
            case PowerControlsObjectType.HiddenList:
            case PowerControlsObjectType.Folder:
            case PowerControlsObjectType.HiddenFolder:
               ReportProgress(e);
               break;
            case PowerControlsObjectType.Item:
            case PowerControlsObjectType.HiddenItem:
               // Only copy update args carry an action, so any other args are left as they are.
               if (e is CopyUpdateProgressArgs)
               {
                  CopyUpdateProgressArgs cue = e as CopyUpdateProgressArgs;
                  // Always is the prompting state set by ProcessItemsWorker when duplicate
                  // checking is on, until a to-all answer replaces it.
                  switch (_processSessionInfo.OverwriteState)
                  {
                     // For example, answering Skip All here sets AlwaysSkip, and the next
                     // duplicate item maps straight to Skip.
                     case CopyOverwriteState.Always:
                        cue.CopyErrorAction = PromptForDuplicateAction(cue.LeafName, cue.ProcessStatus, cue.AsyncInfo);
                        if (cue.CopyErrorAction == CopyErrorActions.Cancel)
                        {
                           cue.AsyncInfo.Cancel();
                        }
                        break;
                     case CopyOverwriteState.Overwrite:
                        cue.CopyErrorAction = CopyErrorActions.Overwrite;
                        break;
                     case CopyOverwriteState.RenameAll:
                        cue.CopyErrorAction = CopyErrorActions.Rename;
                        break;
                     case CopyOverwriteState.AlwaysSkip:
                        cue.CopyErrorAction = CopyErrorActions.Skip;
                        break;
                     default:
                        break;
                  }
                  // Overwritten and renamed items are reported through later updates; skipped
                  // items are reported here.
                  if (cue.CopyErrorAction == CopyErrorActions.Skip)
                  {
                     ReportProgress(cue);
                  }
               }
               break;
            default:
               break;
         }
      }

      /// <summary>
      /// Same handling as ProcessDuplicateObject, but for items found in the target's recycle bin.
      /// It uses OverwriteRecycleBinItemState, so answers given for ordinary duplicates do not
      /// apply here.
      /// </summary>
      private void ProcessDuplicateRecycleBinObject(SharePointProcessUpdateArgs e)
      {
         PowerControlsObjectType type = e.PowerControlsObjectType;
         switch (type)
         {
            case PowerControlsObjectType.Site:
            case PowerControlsObjectType.List:
            case PowerControlsObjectType.HiddenList:
            case PowerControlsObjectType.Folder:
            case PowerControlsObjectType.HiddenFolder:
               ReportProgress(e);
               break;
            case PowerControlsObjectType.Item:
            case PowerControlsObjectType.HiddenItem:
               if (e is CopyUpdateProgressArgs)
               {
                  CopyUpdateProgressArgs cue = e as CopyUpdateProgressArgs;
                  // Separate from OverwriteState, so for example Overwrite All on ordinary
                  // duplicates still leaves recycle-bin duplicates prompting.
                  switch (((SharePointProcessSessionInfo)_processSessionInfo).OverwriteRecycleBinItemState)
                  {
                     case CopyOverwriteState.Always:
                        cue.CopyErrorAction = PromptForDuplicateAction(cue.LeafName, cue.ProcessStatus, cue.AsyncInfo);
                        if (cue.CopyErrorAction == CopyErrorActions.Cancel)
                        {
                           cue.AsyncInfo.Cancel();
                        }
                        break;
                     case CopyOverwriteState.Overwrite:
                        cue.CopyErrorAction = CopyErrorActions.Overwrite;
                        break;
                     case CopyOverwriteState.RenameAll:
                        cue.CopyErrorAction = CopyErrorActions.Rename;
                        break;
                     case CopyOverwriteState.AlwaysSkip:
                        cue.CopyErrorAction = CopyErrorActions.Skip;
                        break;
                     default:
                        break;
                  }
                  if (cue.CopyErrorAction == CopyErrorActions.Skip)
                  {
                     ReportProgress(cue);
                  }
               }
               break;
            default:
               break;
         }
      }

      #region ProcessProovider Events

      /// <summary>
      /// Note: This function is called from a different thread.
      /// </summary>
      private void processProvider_ProcessBegin(object sender, ProcessBeginArgs args)
      {
         //Before we start... 
         _processSessionInfo.Pause();
         args.AsyncInfo.CheckHold();
         _processSessionInfo.Resume();

         // Stores the provider's starting totals, which processProvider_ProcessCompleted compares
         // with the final counts.
         _processSessionInfo.SetInitialCounts(args.Counts);
         if (null != args.AsyncInfo)
         {
            StringBuilder statusString = new StringBuilder();

            // Builds one header line from the nonzero counts, in ObjectCounts.ObjectTypes order.
            // For example, 1 site and 40 items give the site piece followed by the item piece.
            foreach (var objectType in ObjectCounts.ObjectTypes)
            {
               // Types with a zero count are left out of the header.
               if (args.Counts[objectType] > 0)
               {
                  string formatString = GetStartCopyFormatStringForType(objectType);
                  // Properties and any type without a header text are skipped.
                  if (string.IsNullOrEmpty(formatString))
                  {
                     continue; //This isn't a type we care about
                  }
                  statusString.AppendFormat(formatString, args.Counts[objectType]);
               }
            }
            // Ends the header with a line break before it is written to the report.
            statusString.AppendLine();
            // Written as report detail at 0 percent.
            args.AsyncInfo.ReportProgress(_processSessionInfo.ProgID, null, 0, new ProgressInfoDetail(statusString.ToString(), ProgressType.Report));
         }
      }

      /// <summary>
      /// Gives the header format string for one object type, or null for data-store properties and
      /// for any type not listed.
      /// </summary>
      private static string GetStartCopyFormatStringForType(PowerControlsObjectType type)
      {
         string formatString;
         switch (type)
         {
            case PowerControlsObjectType.DataStore:
               formatString = StringExpander.ExpandTokenisedString(Resources.STR_COPY_HEADER_DATASTORES_TO_PROCESS_FMT);
               break;
            case PowerControlsObjectType.DataStoreProperties:
               // Data-store properties never appear in the header.
               return null;
            case PowerControlsObjectType.Site:
               formatString = StringExpander.ExpandTokenisedString(Resources.STR_COPY_HEADER_SITES_TO_PROCESS_FMT);
               break;
            case PowerControlsObjectType.List:
               formatString = StringExpander.ExpandTokenisedString(Resources.STR_COPY_HEADER_LISTS_TO_PROCESS_FMT);
               break;
            case PowerControlsObjectType.HiddenList:
               formatString =StringExpander.ExpandTokenisedString(Resources.STR_COPY_HEADER_HIDDEN_LISTS_TO_PROCESS_FMT);
               break;
            case PowerControlsObjectType.Folder:
               formatString = StringExpander.ExpandTokenisedString(Resources.STR_COPY_HEADER_FOLDERS_TO_PROCESS_FMT);
               break;
            case PowerControlsObjectType.HiddenFolder:
               formatString =StringExpander.ExpandTokenisedString(Resources.STR_COPY_HEADER_HIDDEN_FOLDERS_TO_PROCESS_FMT);
               break;
            case PowerControlsObjectType.Item:
               formatString =StringExpander.ExpandTokenisedString(Resources.STR_COPY_HEADER_ITEMS_TO_PROCESS_FMT);
               break;
            case PowerControlsObjectType.HiddenItem:
               formatString = StringExpander.ExpandTokenisedString(Resources.STR_COPY_HEADER_HIDDEN_ITEMS_TO_PROCESS_FMT);
               break;
            default:
               return null;
         }
         return formatString;
      }

      /// <summary>
      /// Note: This function is called from a different thread.
      /// </summary>
      private void processProvider_ProcessCompleted(object sender, ProcessCompletedArgs e)
      {
         // Builds the report footer. It contains any extra export text, per-type results for types
         // that had a starting count, SharePoint-specific notes, a critical-error line that also
         // sets UnexpectedError, and the finish line. It then moves the bar to 100 percent with
         // the final label.
         if (e.AsyncInfo != null)
         {
            //Begin preparing the results that the process has obtained to append to the Report file.
            StringBuilder statusString = new StringBuilder();
            // Only export completions carry extra text, which is added when it is not blank.
            if (e is Valnenix.PowerControls.Types.SharePoint.ExportManager.ExportProcessCompletedArgs)
            {
               string adtlInfo = (e as Valnenix.PowerControls.Types.SharePoint.ExportManager.ExportProcessCompletedArgs).AdditionalInfo;
               if (!string.IsNullOrWhiteSpace(adtlInfo))
               {
                  statusString.Append(adtlInfo);
               }
            }

            statusString.Append(Environment.NewLine);
            // Uses the same type order as the begin header, so the footer lines match the header.
            foreach (PowerControlsObjectType objectType in ObjectCounts.ObjectTypes)
            {
               if (_processSessionInfo.InitialCounts[objectType] > 0)
               {
                  statusString.Append(ReportStringFormatter.FormatProcessedResultsForFooter(
                     _processSessionInfo.InitialCounts[objectType],
                     _processSessionInfo.SuccessfulCounts[objectType],
                     _processSessionInfo.ErroredCounts[objectType],
                     _processSessionInfo.DuplicateCounts[objectType],
                     _processSessionInfo.ProcessType,
                     objectType));
               }
            }

            // Always a SharePointProcessSessionInfo, because ProcessItemsWorker creates only that
            // type.
            var spProcessInfo = _processSessionInfo as SharePointProcessSessionInfo;
            if (spProcessInfo != null)
            {
               AppendSharePointErrorResults(statusString, spProcessInfo);
            }

            // This is the only place processErrorStatus becomes UnexpectedError. The message and
            // stack trace go to the log, not the report.
            if (e.Error != null)
            {
               processErrorStatus = SharePointProcessStatus.UnexpectedError;
               statusString.AppendLine(StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_ERR_CRITICAL_ERROR));
               Logger.Write(string.Format("{0}  Exception: {1}\n{2}", StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_ERR_CRITICAL_ERROR),
                                                                      e.Error.Message,
                                                                      e.Error.StackTrace), 
                                                                      System.Diagnostics.TraceLevel.Error);
            }

            // The wording depends on whether the run was canceled and on the process type.
            statusString.Append(ReportStringFormatter.FormatProcessFinishedString(e.Cancelled, _processSessionInfo.ProcessType));

            //Write the results out to the Report File
            e.AsyncInfo.ReportProgress(_processSessionInfo.ProgID, null, 0, new ProgressInfoDetail(statusString.ToString(), ProgressType.Report));

            //Make the progress bar go all the way to the right.
            e.AsyncInfo.ReportProgress(_processSessionInfo.ProgID, ReportStringFormatter.FormatFinalProcessedString(_processSessionInfo.ProcessType), 100, null);
         }
      }

      /// <summary>
      /// Adds footer notes for each kind of failure or warning recorded during the run, using
      /// singular text for one and a format for several; a count of zero adds nothing. The first
      /// three checks run only when item totals were nonzero and the processed totals differ from
      /// the starting ones; the rest always run.
      /// </summary>
      private static void AppendSharePointErrorResults(StringBuilder sb, SharePointProcessSessionInfo processInfo)
      {
         #region Items with unsupported SPWebConfigModification counts
         // Reused as the running total for each kind of failure below.
         int numError = 0;
         // A run with no items skips the three item-shortfall checks.
         if (processInfo.InitialNumberOfItems > 0 ||
             processInfo.InitialNumberOfHiddenItems > 0)
         {
            // Unsupported configuration changes are reported only when some items or hidden items
            // were not processed. For example, 40 of 40 items processed skips this check.
            if (processInfo.ProcessedNumberOfItems != processInfo.InitialNumberOfItems ||
                processInfo.ProcessedNumberOfHiddenItems != processInfo.InitialNumberOfHiddenItems)
            {
               numError = processInfo.GetFailureCount(PowerControlsObjectType.Item, SharePointProcessStatus.UnsupportedWebConfigModification);
               numError += processInfo.GetFailureCount(PowerControlsObjectType.HiddenItem, SharePointProcessStatus.UnsupportedWebConfigModification);

               // For example, 3 failures use the plural format with 3, while 1 uses the singular
               // text.
               if (numError == 1)
               {
                  sb.Append(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_ONE_UNSUPPORTED_ITEM));
               }
               else if (numError > 1)
               {
                  sb.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_X_UNSUPPORTED_ITEMS_FMT), numError);
               }
            }
            #endregion


            #region Item version unsupported
            // Version-copy failures use the same shortfall condition.
            if (processInfo.ProcessedNumberOfItems != processInfo.InitialNumberOfItems ||
                processInfo.ProcessedNumberOfHiddenItems != processInfo.InitialNumberOfHiddenItems)
            {
               numError = processInfo.GetFailureCount(PowerControlsObjectType.Item, SharePointProcessStatus.UnsupportedVersionCopy);
               numError += processInfo.GetFailureCount(PowerControlsObjectType.HiddenItem, SharePointProcessStatus.UnsupportedVersionCopy);

               if (numError == 1)
               {
                  sb.Append(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_ONE_UNSUPPORTED_ITEM_VERSION));
               }
               else if (numError > 1)
               {
                  sb.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_X_UNSUPPORTED_ITEMS_VERSION_FMT), numError);
               }
            }
            #endregion


            #region Item not authorized to upgrade
            // Upgrade-authorisation failures use the same shortfall condition.
            if (processInfo.ProcessedNumberOfItems != processInfo.InitialNumberOfItems ||
                processInfo.ProcessedNumberOfHiddenItems != processInfo.InitialNumberOfHiddenItems)
            {
               numError = processInfo.GetFailureCount(PowerControlsObjectType.Item,SharePointProcessStatus.UnauthorizedUpgrade);
               numError += processInfo.GetFailureCount(PowerControlsObjectType.HiddenItem, SharePointProcessStatus.UnauthorizedUpgrade);

               if (numError == 1)
               {
                  sb.Append(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_ONE_UNSUPPORTED_ITEM_AUTH));
               }
               else if (numError > 1)
               {
                  sb.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_X_UNSUPPORTED_ITEMS_AUTH_FMT), numError);
               }
            }
         }
         #endregion

         #region Workflow feature not active
         // Workflow-feature failures are counted on lists and hidden lists, not on items.
         numError = processInfo.GetFailureCount(PowerControlsObjectType.List, SharePointProcessStatus.WorkflowFeatureNotActive);
         numError += processInfo.GetFailureCount(PowerControlsObjectType.HiddenList, SharePointProcessStatus.WorkflowFeatureNotActive);
         if (numError == 1)
         {
            sb.Append(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_ONE_WORKFLOW_ASSOCIATION_REQUIRES_FEATURE));
         }
         else if (numError > 1)
         {
            sb.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_X_WORKFLOW_ASSOCIATION_REQUIRES_FEATURE), numError);
         }
         #endregion

         #region Workflow not copied
         // Workflows not copied are counted on items and hidden items.
         numError = processInfo.GetFailureCount(PowerControlsObjectType.Item, SharePointProcessStatus.UnsupportedWorkflow);
         numError += processInfo.GetFailureCount(PowerControlsObjectType.HiddenItem, SharePointProcessStatus.UnsupportedWorkflow);
         if (numError == 1)
         {
            sb.Append(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_ONE_ITEM_WORKFLOW_NOT_COPIED));
         }
         else if (numError > 1)
         {
            sb.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_X_ITEM_WORKFLOW_NOT_COPIED), numError);
         }
         #endregion


         #region Link with external url
         // External links are warnings, not failures, so they come from GetWarningCount.
         numError = processInfo.GetWarningCount(PowerControlsObjectType.Item, SharePointProcessStatus.ExternalLink);
         numError += processInfo.GetWarningCount(PowerControlsObjectType.HiddenItem, SharePointProcessStatus.ExternalLink);
         if (numError == 1)
         {
            sb.Append(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_ONE_ITEM_CONTAINS_HTTP));

         }
         else if (numError > 1)
         {
            sb.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_X_ITEM_CONTAINS_HTTP), numError);
         }
         #endregion


         #region Missing linked resource (e.g. image)
         // Missing linked resources are failures on items.
         numError = processInfo.GetFailureCount(PowerControlsObjectType.Item, SharePointProcessStatus.LinkDoesNotExist);
         numError += processInfo.GetFailureCount(PowerControlsObjectType.HiddenItem, SharePointProcessStatus.LinkDoesNotExist);
         if (numError == 1)
         {
            sb.Append(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_ONE_ITEM_LINK_DOES_NOT_EXIST));
         }
         else if (numError > 1)
         {
            sb.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_X_ITEM_LINK_DOES_NOT_EXIST), numError);
         }
         #endregion


         #region Nonsupported webpart copied
         // Unsupported web parts that were still copied are warnings.
         numError = processInfo.GetWarningCount(PowerControlsObjectType.Item, SharePointProcessStatus.UnsupportedWebPartCopied);
         numError += processInfo.GetWarningCount(PowerControlsObjectType.HiddenItem, SharePointProcessStatus.UnsupportedWebPartCopied);
         if (numError == 1)
         {
            sb.Append(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_ONE_NON_SUPPORTED_WEB_PART_COPIED));
         }
         else if (numError > 1)
         {
            sb.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_X_NON_SUPPORTED_WEB_PART_COPIED), numError);
         }
         #endregion


         #region Item contains missing page layout
         // Missing page layouts are warnings on items.
         numError = processInfo.GetWarningCount(PowerControlsObjectType.Item, SharePointProcessStatus.PublishingPageLayoutNotFound);
         numError += processInfo.GetWarningCount(PowerControlsObjectType.HiddenItem, SharePointProcessStatus.PublishingPageLayoutNotFound);
         if (numError == 1)
         {
            sb.Append(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_ONE_ITEMS_PAGE_LAYOUT_DOES_NOT_EXIST));
         }
         else if (numError > 1)
         {
            sb.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_X_ITEMS_PAGE_LAYOUT_DOES_NOT_EXIST), numError);
         }
         #endregion


         #region Alerts
         // Two site failure kinds are added together into one alert count.
         numError = processInfo.GetFailureCount(PowerControlsObjectType.Site, SharePointProcessStatus.UnsupportedResourceCopy);
         numError += processInfo.GetFailureCount(PowerControlsObjectType.Site, SharePointProcessStatus.AlertInvalidLogin);

         // One alert and several alerts use different texts.
         if (numError == 1)
         {
            sb.Append(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_ONE_ALERT_NO_COPIED));
         }
         else if (numError > 1)
         {
            sb.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FOOTER_X_ALERTS_NO_COPIED), numError);
         }
         #endregion
      }

      #endregion

      /// <summary>
      /// Ends the process worker's delegate call. The worker catches its exceptions, so nothing is
      /// expected to be rethrown here.
      /// </summary>
      private void ProcessItemsAsyncComplete(IAsyncResult ar)
      {
         const string M = "SharePointProcessManager.ProcessItemsAsyncComplete";
         Logger.MethodStart(M, ar);

         ((ProcessItemsDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate).EndInvoke(ar);

         Logger.MethodEnd(M);
      }

      /// <summary>
      /// Posts ProcessItemsCompleted with the error and cancel flag, but only when it has
      /// subscribers.
      /// </summary>
      private void RaiseProcessItemsCompleted(AsyncOperationInfo opInfo, Exception ex, bool canceled)
      {
         const string M = "SharePointProcessManager.RaiseProcessItemsCompleted";
         Logger.MethodStart(M);

         // ProcessObject does not subscribe. It waits on the report dialog and reads
         // processErrorStatus instead.
         if (null != ProcessItemsCompleted)
         {
            opInfo.Post(obj => ProcessItemsCompleted(new ProcessItemsCompletedEventArgs(ex, canceled)), null);
         }
         Logger.MethodEnd(M);
      }

      /// <summary>
      /// Merges the content-type names from every scope's search provider into one sorted list with
      /// no duplicates, checking for cancel before each provider and each name. A cancel still
      /// sends the partial list, marked cancelled. An exception sends null with the error.
      /// </summary>
      private void GetContentTypesWorker(ReadOnlyCollection<ScopeInformation> searchScope, AsyncOperationInfo opInfo)
      {
         var M = "SharePointProcessManager::GetContentTypesWorker";
         Logger.MethodStart(M);
         try
         {
            opInfo.CheckHold();

            // One progress stage for the whole merge.
            opInfo.AddProgress("Valnenix.PowerControls.SharePoint.ProcessManager.GetContentTypes", 1, 0, true, ProgressStageType.Item);
            List<string> spContentTypes = new List<string>();
            // Providers are asked in scope order. Their order does not matter, because the list is
            // kept sorted.
            foreach (ScopeInformation item in searchScope)
            {
               // Stops before the next provider once the operation is canceled.
               if (opInfo.Canceled)
               {
                  break;
               }
               // The provider reports against this operation only while it is being asked, and is
               // detached after.
               if (item.SearchProvider is ISupportAsyncOperationInfo)
               {
                  ((ISupportAsyncOperationInfo)item.SearchProvider).AsyncOperationInfo = opInfo;
               }
               // A provider may return null, and that provider is then skipped.
               var contentTypes = item.SearchProvider.GetContentTypesForSearching();
               if (contentTypes != null)
               {
                  foreach (var contentType in contentTypes)
                  {
                     if (opInfo.Canceled)
                     {
                        break;
                     }
                     // BinarySearch on the sorted list gives the index of an existing name, or the
                     // bitwise complement of the place to insert a new one.
                     var insertionPoint = spContentTypes.BinarySearch(contentType);
                     // For example, in [A, C], B gives ~1 and is inserted at 1, giving [A, B, C];
                     // C gives 2 and is skipped as a duplicate.
                     if (0 > insertionPoint)
                     {
                        // Inserting at the complemented index keeps the list sorted without
                        // re-sorting.
                        spContentTypes.Insert(~insertionPoint, contentType);
                     }
                  }
               }
               // Detached even when the inner loop stopped early because of a cancel.
               if (item.SearchProvider is ISupportAsyncOperationInfo)
               {
                  ((ISupportAsyncOperationInfo)item.SearchProvider).AsyncOperationInfo = null;
               }

            }
            // Drops the unused capacity before the list is wrapped and handed to handlers.
            spContentTypes.TrimExcess();

            // cancelled comes from the operation, so a list cut short by a cancel is marked.
            GetContentTypesComplete(opInfo, spContentTypes, null, opInfo.Canceled);
            Logger.MethodEnd(M);
         }
         catch (Exception ex)
         {

            Logger.Fail(M + " " + ex.Message);
            // The event receives null instead of a list, together with the error.
            GetContentTypesComplete(opInfo, null, ex, false);
            Logger.MethodEnd(M);
         }
         finally
         {
            // Always completes the operation.
            CompleteOperation(opInfo);
         }
      }

      /// <summary>
      /// Finishes progress, then posts the result through GetContentTypesFireEvent.
      /// </summary>
      private void GetContentTypesComplete(AsyncOperationInfo opInfo, List<string> result, Exception exception, bool cancelled)
      {
         const string M = "SharePointProcessManager::GetContentTypesComplete";
         Logger.MethodStart(M);

         opInfo.ProgressComplete();
         GetContentTypesFireEvent(opInfo, result, exception, cancelled);
         Logger.MethodEnd(M);
      }

      /// <summary>
      /// Wraps the list read-only for handlers; a null list, from an error, stays null.
      /// </summary>
      private void GetContentTypesFireEvent(AsyncOperationInfo opInfo, List<string> result, Exception exception, bool cancelled)
      {
         const string M = "SharePointProcessManager::GetContentTypes";
         Logger.MethodStart(M);
         ReadOnlyCollection<string> returnValue = null;
         // AsReadOnly wraps the list without copying it.
         if (result != null)
         {
            returnValue = result.AsReadOnly();
         }

         if (null != GetContentTypesCompleted)
         {
            // Posted only when there are subscribers; the args carry the read-only list, the error
            // and the flag.
            opInfo.Post(obj => GetContentTypesCompleted(new GetContentTypesCompletedEventArgs(returnValue, exception, cancelled)), null);
         }

         Logger.MethodEnd(M);
      }

      /// <summary>
      /// Ends the content-types worker's delegate call. The worker catches its own exceptions,
      /// which reach handlers through the event.
      /// </summary>
      private void GetContentTypesAsyncComplete(IAsyncResult ar)
      {
         const string M = "SharePointProcessManager::GetContentTypesAsyncComplete";
         Logger.MethodStart(M);

         var worker = (GetContentTypesDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
         worker.EndInvoke(ar);
         Logger.MethodEnd(M);
      }


      #region IDisposable Members

      /// <summary>
      /// Runs only once. The disposing path closes every open store and disposes the evaluators;
      /// the finalizer path only sets the flag.
      /// </summary>
      private void Dispose(bool disposing)
      {
         // A second call returns here, so stores and evaluators are never released twice.
         if (_disposed)
         {
            return;
         }
         // Managed resources are released only on an explicit Dispose, not from the finalizer.
         if (disposing)
         {
            CloseAllStores();
            _evaluators.Dispose();
         }
         // Set on both paths, so a later finalizer run after Dispose does nothing.
         _disposed = true;
      }

      /// <summary>
      /// Called by DisposeTheInstance on the shared object. Callers holding the old reference are
      /// left with a disposed instance whose store collection is empty.
      /// </summary>
      public void Dispose()
      {
         Dispose(true);
         // Cleanup is already done, so the finalizer is not needed.
         System.GC.SuppressFinalize(this);
      }
      #endregion
   }
}
