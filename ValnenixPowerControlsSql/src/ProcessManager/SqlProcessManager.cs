/*
 * Runs SQL store work in the background and reports it through progress operations: opening source
 * and target stores, reading database properties, and copying or exporting one table. Each async
 * entry point creates an operation with CreateOperation, starts a private worker with delegate
 * BeginInvoke, and returns the operation at once. Workers report progress through that operation
 * and raise completion events through opInfo.Post, so handlers run wherever the operation posts
 * to. ProcessObject wraps a copy or export in a modal progress dialog and blocks until it closes.
 * It then returns processErrorStatus, which the completion handler sets while the worker runs.
 * Registered connections live in the connections manager and are changed only under its SyncLock.
 */
namespace Valnenix.PowerControls.Sql.ProcessManager
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Runtime.Remoting.Messaging;
    using System.Text;
    using System.Windows.Forms;

    using Diagnostics.Aspects;
    using Unity;
    using Valnenix.Config.ConfigLoader.Types;
    using Valnenix.Controls;
    using Valnenix.Data.Sql;
    using Valnenix.Data.SqlLib;
    using Valnenix.Logging;
    using Valnenix.Help.HelpProvider;
    using Valnenix.PowerControls.Controls;
    using Valnenix.PowerControls.Controls.ProcessManager;
    using Valnenix.PowerControls.IocTools.DependencyInjection;
    using Valnenix.PowerControls.Types;
    using Valnenix.PowerControls.Types.Enumerations;
    using Valnenix.PowerControls.Types.EventArguments;
    using Valnenix.PowerControls.Types.Exceptions;
    using Valnenix.PowerControls.Types.SQL;
    using Valnenix.PowerControls.Types.SQL.DbFile;
    using Valnenix.PowerControls.Types.SQL.Enumerations;
    using Valnenix.PowerControls.Types.SQL.Export.CSV;

    using Properties;


    using DependencyInjection = Valnenix.PowerControls.IocTools.DependencyInjection;

    /// <summary>
    /// One shared instance is handed out by GetInstance. Dispose closes every registered store, and
    /// later calls do nothing because the disposed flag is set.
    /// </summary>
    internal class SqlProcessManager : AsyncManager, IDisposable
    {
        /// <summary>
        /// Created lazily by GetInstance and cleared by DisposeTheInstance. Both run under
        /// ourExclusivityLock, so creation and disposal cannot interleave.
        /// </summary>
        private static SqlProcessManager theInstance = null;
        private static object ourExclusivityLock = new object();
        /// <summary>
        /// Counters, progress id and overwrite state for a copy or export run. ProcessItemsWorker
        /// and ExportToCsv replace it at the start of each run, and the provider event handlers
        /// read and update it while that run's ProcessData executes.
        /// </summary>
        private SqlProcessSessionInfo processSessionInfo;

        private bool disposed;
        private readonly IConnectionsManager _connectionsManager;
        private readonly IInstanceKeyGenerator _instanceKeyGenerator;
        private readonly IConnectionContainerProvider _connectionContainerProvider;
        /// <summary>
        /// Reset to Success at the start of ProcessObject and set to CriticalError in
        /// processProvider_ProcessCompleted when the completion carries an error. It is returned to
        /// the caller once the dialog has closed.
        /// </summary>
        private SqlProcessStatus processErrorStatus;
        private readonly ILog _logger;
        private readonly IHelpProvider _helpProvider;
        /// <summary>
        /// Raised through the operation's Post after ProgressComplete. Which event fires depends
        /// only on the OpenDataStoreUsage passed to the worker.
        /// </summary>
        public event OpenStoreCompletedEvent OpenTargetCompleted;
        public event OpenStoreCompletedEvent OpenSourceCompleted;

        public event GetDatabasePropertiesCompletedEvent GetDatabasePropertiesCompleted;

        public event ProcessItemsCompletedEvent ProcessItemsCompleted;

        /// <summary>
        /// Private, so instances come only from GetInstance. Every dependency is resolved from the
        /// global container here, so those registrations must exist before the first GetInstance
        /// call, or resolution fails at that point.
        /// </summary>
        private SqlProcessManager()
        {
            _instanceKeyGenerator = DependencyInjection.Container.Instance.Resolve<IInstanceKeyGenerator>();
            _connectionsManager = DependencyInjection.Container.Instance.Resolve<IConnectionsManager>();
            _connectionContainerProvider = DependencyInjection.Container.Instance.Resolve<IConnectionContainerProvider>();
            _helpProvider = DependencyInjection.Container.Instance.Resolve<IHelpProvider>();
            _logger = LogManager.GetLogger(typeof(SqlProcessManager));
        }
        /// <summary>
        /// The finalizer path passes false, which only sets the disposed flag and does not close
        /// stores.
        /// </summary>
        ~SqlProcessManager()
        {
            Dispose(false);
        }

        /// <summary>
        /// Creates the instance on first call while holding the lock. Every later call returns the
        /// same object until DisposeTheInstance clears it.
        /// </summary>
        public static SqlProcessManager GetInstance()
        {
            lock (ourExclusivityLock)
            {
                if (theInstance == null)
                {
                    theInstance = new SqlProcessManager();
                }
                return theInstance;
            }
        }

        /// <summary>
        /// Disposes and forgets the instance. A later GetInstance builds a new one and resolves its
        /// services from the container again.
        /// </summary>
        public static void DisposeTheInstance()
        {
            lock (ourExclusivityLock)
            {
                if (theInstance != null)
                {
                    theInstance.Dispose();
                }

                theInstance = null;
            }
        }

        /// <summary>
        /// Returns null when no child container is registered under the key. Otherwise it asks that
        /// container for its data store. The report-string methods use the null result to fall back
        /// to plain display names.
        /// </summary>
        public IPowerControlsDataStore GetDataStoreByKey(string key)
        {
            if (!DependencyInjection.Container.Instance.IsRegistered<IPcContainer>(key))
                return null;

            var container = DependencyInjection.Container.Instance.Resolve<IPcContainer>(key);
            return container.Resolve<IPowerControlsDataStore>();
        }

        /// <summary>
        /// Returns immediately. The result arrives through OpenTargetCompleted, with the data
        /// store, builder, any exception and the cancelled flag.
        /// </summary>
        public IAsyncOperation OpenTargetAsync(DbConnectionStringBuilder connectionString, object userState)
        {
            return OpenStoreAndPutInCollection(
                connectionString, OpenDataStoreUsage.Target, userState);
        }

        /// <summary>
        /// Same path as OpenTargetAsync; only the caption and the completion event
        /// (OpenSourceCompleted) differ.
        /// </summary>
        public IAsyncOperation OpenSourceAsync(DbConnectionStringBuilder connectionString, object userState)
        {
            return OpenStoreAndPutInCollection(
                connectionString, OpenDataStoreUsage.Source, userState);
        }


        /// <summary>
        /// Takes the same SyncLock the open worker holds, so closing a store waits for any
        /// check-and-register step in progress.
        /// </summary>
        public void CloseStore(string key)
        {
            lock (_connectionsManager.SyncLock)
            {
                _connectionsManager.UnregisterConnection(key);
            }
        }

        /// <summary>
        /// The null check lets Dispose call this safely even if construction stopped before the
        /// connections manager was resolved.
        /// </summary>
        public void CloseAllStores()
        {
            if (_connectionsManager == null)
                return;

            lock (_connectionsManager.SyncLock)
            {
                _connectionsManager.UnregisterAllConections();
            }
        }

        /// <summary>
        /// Starts GetDatabasePropertiesWorker on a pool thread and returns the operation. The
        /// license limit and enforcement flag are not used in the worker itself; they are carried
        /// through to GetDatabasePropertiesCompletedEventArgs for the handler.
        /// </summary>
        public IAsyncOperation GetDatabasePropertiesAsync(IPowerControlsDataStore dataStore,
            MdfSqlLibConnectionStringBuilder sqlCSB, decimal licenseTerabyteLimit, bool isOnlineTBEnforcementActive,
            object operationUserState)
        {
            var caption = StringExpander.ExpandTokenisedString(Resources.STR_PROCESSING_DATABASE_PROPERTIES);

            var op = CreateOperation(caption, true, operationUserState);

            AsyncCallback completedCallback = GetDatabasePropertiesAsyncComplete;

            var asyncOperation = new GetDatabasePropertiesDelegate(GetDatabasePropertiesWorker);
            // The operation is passed as the worker's opInfo. The final null is the BeginInvoke
            // state, which the completion callback does not use.
            asyncOperation.BeginInvoke(dataStore, sqlCSB, licenseTerabyteLimit, isOnlineTBEnforcementActive, op, completedCallback, null);

            return op;
        }

        /// <summary>
        /// Static shortcut that runs ProcessObject on the shared instance with a caller-chosen
        /// process type.
        /// </summary>
        public static SqlProcessStatus PasteObject(ProcessType processType, DatabaseTable sourceTable, IPowerControlsObject targetObject, SQLCopyDataOptions options, IWin32Window parentWindow)
        {
            return GetInstance().ProcessObject(
                sourceTable, targetObject, options, processType, parentWindow
                );
        }

        /// <summary>
        /// Fixes the type to Export, so ProcessItemsAsync picks ExportToCsv and the target object's
        /// key is used as the output file path.
        /// </summary>
        public static SqlProcessStatus ExportObject(DatabaseTable sourceTable, IPowerControlsObject targetObject, SQLCopyDataOptions options, IWin32Window parentWindow)
        {
            return GetInstance().ProcessObject(
                sourceTable, targetObject, options, ProcessType.Export, parentWindow
                );
        }

        /// <summary>
        /// Blocks the calling thread until the progress dialog closes, while the copy runs on a
        /// pool thread. The return value is Success unless the run's completion handler saw an
        /// exception.
        /// </summary>
        public SqlProcessStatus ProcessObject(
            DatabaseTable source, IPowerControlsObject targetObject, SQLCopyDataOptions sqlCopyOptions, ProcessType processType, IWin32Window parentWindow)
        {
            DatabaseTable sourceTable = null;
            string source_store_name = string.Empty;
            string source_folder_name = string.Empty;
            string target_store_name = string.Empty;
            string target_folder_name = string.Empty;

            processErrorStatus = SqlProcessStatus.Success;
            // Throws ArgumentException for a null source before any dialog or worker is created.
            DetermineSourceReportStrings(source, ref sourceTable, ref source_store_name, ref source_folder_name);

            DetermineTargetReportStrings(targetObject, ref target_store_name, ref target_folder_name);

            var defaultCounts = new Dictionary<string, string> {{"Valnenix.PowerControls.Types.Sql.SqlPointDataStore.CountingContents", StringExpander.ExpandTokenisedString(Resources.STR_COUNTING_CONTENTS)}};

            // The counts hold the source table's counts plus a separate entry whose row count is
            // zero.
            sqlCopyOptions.Counts = SetupObjectsCounts(sourceTable);

            // The dialog exists before the operation starts because it is passed to the worker as
            // the progress window stored in the session.
            var processDialog = CreateProgressDialogForProcess(processType);

            // The title is STR_COPY_PROGRESS filled with the process type's name. The user state
            // is null because the caller waits on the dialog instead of the completion event.
            var op = ProcessItemsAsync(sourceTable,
                                        string.Format(StringExpander.ExpandTokenisedString(Resources.STR_COPY_PROGRESS), ReportStringFormatter.ProcessTypeToString(processType, false, false)),
                                        source_store_name,
                                        source_folder_name,
                                        targetObject,
                                        target_store_name,
                                        target_folder_name,
                                        processType,
                                        sqlCopyOptions,
                                        processDialog,
                                        null);

            // These handlers store the chosen report folder and open help while the dialog is
            // shown.
            processDialog.SaveReportPathChanged += prd_SaveReportPathChanged;
            processDialog.HelpButtonClicked += prd_HelpButtonClicked;
            processDialog.HelpRequested += prd_HelpRequested;

            // ShowDialog receives the operation so the dialog can display its progress. Waiting on
            // ClosedEvent afterwards makes sure the size and status read below are final.
            processDialog.Modal = true;
            processDialog.ShowDialog(parentWindow, op);
            processDialog.ClosedEvent.WaitOne();

            // The saved size is read back by CreateProgressDialogForProcess the next time a dialog
            // is built.
            SaveSettingsForProgressReport(processDialog.Size);

            // Unhooking keeps the closed dialog from holding references to this long-lived
            // instance's handlers.
            processDialog.SaveReportPathChanged -= prd_SaveReportPathChanged;
            processDialog.HelpButtonClicked -= prd_HelpButtonClicked;
            processDialog.HelpRequested -= prd_HelpRequested;

            return processErrorStatus;
        }

        /// <summary>
        /// Used to fill sqlCopyOptions.Counts before the copy starts.
        /// </summary>
        private PowerControlsObjectCounts SetupObjectsCounts(DatabaseTable sourceTable)
        {
            var counts = new PowerControlsObjectCounts();
            counts.AddPowerControlsObject(sourceTable);
            counts.Add(CreateEmptyRowCountObject());

            return counts;
        }


        /// <summary>
        /// Save also writes any report directory that prd_SaveReportPathChanged changed in memory
        /// during the dialog.
        /// </summary>
        private static void SaveSettingsForProgressReport(Size size)
        {
            Settings.Default.ProcessDialogHeight = size.Height;
            Settings.Default.ProcessDialogWidth = size.Width;
            Settings.Default.Save();
        }

        #region ProcessObject Private Functions
        /// <summary>
        /// Creates the operation and its first progress entry. Both workers read
        /// opInfo.ProgressInfo.First().Id as the session's progress id, so every later report
        /// updates this entry by owner id.
        /// </summary>
        public IAsyncOperation ProcessItemsAsync(
            DatabaseTable sourceTable, string processTitle, string source, string sourceFolderpath,
            IPowerControlsObject targetObject, string target, string targetFolderpath,
            ProcessType processType, SQLCopyDataOptions sqlDataOptions, IWin32Window progressWindow, object userState)
        {
            var op = CreateOperation(processTitle, true, userState);
            op.AddProgress(string.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_INITIAL_COPY_STATUS), ReportStringFormatter.ProcessTypeToString(processType, false, false)), 3, 0, true);

            AsyncCallback completedCallback = ProcessItemsAsyncComplete;

            // Export runs ExportToCsv and every other process type runs ProcessItemsWorker. Both
            // match ProcessItemsDelegate, so one completion callback can call EndInvoke for
            // either.
            var processItemsDelegate =
                processType == ProcessType.Export
                    ? (ProcessItemsDelegate)ExportToCsv
                    : ProcessItemsWorker;

            processItemsDelegate.BeginInvoke(sourceTable, source, sourceFolderpath, targetObject, target, targetFolderpath,
                                        processType, sqlDataOptions, progressWindow, op, completedCallback, null);

            return op;
        }
        #endregion

        #region OpenStore_Put_or_Get
        /// <summary>
        /// Picks the caption by usage, then hands the builder and usage to
        /// OpenStoreAndPutInCollectionWorker on a pool thread.
        /// </summary>
        private IAsyncOperation OpenStoreAndPutInCollection(DbConnectionStringBuilder connectionString,
            OpenDataStoreUsage usage, object userState)
        {
            string caption = usage == OpenDataStoreUsage.Target
                                  ? StringExpander.ExpandTokenisedString(Resources.STR_OPEN_TARGETSTORE_PROGRESSDLG_CAPTION)
                                  : StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_OPENSOURCE);

            var op = CreateOperation(caption, true, userState);

            AsyncCallback completedCallback = OpenStoreAsyncComplete;
            
            var openStoreAndInCollectionDelegate = new OpenStoreAndPutInCollectionDelegate(OpenStoreAndPutInCollectionWorker);
            openStoreAndInCollectionDelegate.BeginInvoke(connectionString, usage, op, completedCallback, null);

            return op;
        }

        /// <summary>
        /// Synchronous server registration that always reports as Target. A false result from
        /// TryRegisterSqlServerConnection is treated as already open and reported with a
        /// DataStoreOpenException. Success raises OpenTargetCompleted with a null data store.
        /// </summary>
        public bool TryOpenServer(DbConnectionStringBuilder connectionString)
        {
            const string func = "SqlProcessManager::OpenStoreAndPutInCollection";

            var opInfo = CreateOperation(string.Empty, true, null);

            if (!_connectionsManager.TryRegisterSqlServerConnection(connectionString))
            {
                DataStoreIsOpened(func, opInfo, connectionString);
                return false;
            }

            OpenStoreComplete(OpenDataStoreUsage.Target, opInfo, null, connectionString, null, false);
            return true;
        }

        /// <summary>
        /// Logs with the caller's function name and raises the target completion with a
        /// DataStoreOpenException and cancelled set to false.
        /// </summary>
        private void DataStoreIsOpened(string func, AsyncOperationInfo opInfo, DbConnectionStringBuilder connectionString)
        {
            _logger.Info(func + " Data Store already open");
            OpenStoreComplete(OpenDataStoreUsage.Target, opInfo, null, connectionString, new DataStoreOpenException("Data store already open"), false);
        }

        /// <summary>
        /// Runs on a pool thread. CheckHold comes before the lock, so a held operation waits
        /// without blocking other store operations.
        /// </summary>
        [Log, AspectLogFilter(LogAspectOptions.Trace)]
        private void OpenStoreAndPutInCollectionWorker(
            DbConnectionStringBuilder connectionString, OpenDataStoreUsage usage, AsyncOperationInfo opInfo)
        {
            const string func = "SqlProcessManager::OpenStoreAndPutInCollectionWorker";

            IPowerControlsDataStore targetDataStore = null;
            try
            {
                opInfo.CheckHold();

                lock (_connectionsManager.SyncLock)
                {
                    //Since the potential is there for another connection to this server 
                    //to be opened in the interval between the pop up and the complete, and since the 
                    //file system is slow, we have to check again in here
                    CheckIfConnectionExists(connectionString);

                    // SQL Server builders go straight to TryRegisterSqlServerConnection, and its
                    // result is ignored. Other builders are registered with the operation and a
                    // progress hook that can ask the user about a rollback.
                    if (connectionString is SqlConnectionStringBuilder)
                    {
                        //this connection is special case because it shouldn't be encrypting.  It should add or update and return
                        _connectionsManager.TryRegisterSqlServerConnection(connectionString);
                    }
                    else
                    {
                        opInfo.ProgressUpdated += opInfo_ProgressUpdated;

                        _connectionsManager.TryRegisterMsDbFileConnection(connectionString, opInfo);

                        // The hook is removed once registration returns, so later progress on this
                        // operation no longer triggers the rollback prompt.
                        opInfo.ProgressUpdated -= opInfo_ProgressUpdated;
                    }
                    // When the operation was canceled no data store is resolved. The completion
                    // then carries a null store and cancelled set to true.
                    if (!opInfo.Canceled)
                    {
                        targetDataStore = GetDataStoreByKey(connectionString);

                        // Lends this operation to the store so its own work reports into the same
                        // progress.
                        if (targetDataStore is ISupportAsyncOperationInfo)
                            ((ISupportAsyncOperationInfo)targetDataStore).AsyncOperationInfo = opInfo;
                    }
                }
                OpenStoreComplete(usage, opInfo, targetDataStore, connectionString, null, opInfo.Canceled);
            }
            catch (DataStoreOpenException ose)
            {
                _logger.Info(func + " Data Store already open");
                OpenStoreComplete(usage, opInfo, null, connectionString, ose, false);

            }
            catch (Exception e)
            {
                ReportFailure(func, e.Message);
                OpenStoreComplete(usage, opInfo, null, connectionString, e, false);
            }
            finally
            {
                // Runs on every path, after the completion event has already been queued through
                // Post.
                CompleteOperation(opInfo);
            }
        }

        /// <summary>
        /// Reacts only to a Status detail whose text is exactly "rollback". Choosing Cancel in the
        /// OK/Cancel box cancels the operation through the sender. OK leaves the operation running.
        /// </summary>
        private void opInfo_ProgressUpdated(object sender, ProgressUpdatedEventArgs e)
        {
            if (e.Detail != null && e.Detail.ProgressType == ProgressType.Status && e.Detail.Detail.Equals("rollback"))
            {
                var message = StringExpander.ExpandTokenisedString(Resources.STR_TRANSACTION_ROLLBACK_WARNING);

                var caption = StringExpander.ExpandTokenisedString(Resources.STR_TRANSACTION_ROLLBACK_CAPTION);

                if (DialogResult.Cancel == LinkMessageBox.Show(message, caption, SqlStaticFunctions.GetFeedbackLinkText(),

                                                               SqlStaticFunctions.GetFeedbackLink(UserFeedbackUrlGenerator.OperationId.ProcessCanceledDuringTransaction), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk))
                {
                    ((IAsyncOperationProvider)sender).Cancel();
                }
            }
        }

        /// <summary>
        /// Unlike the string overload, this has no registration check. It asks the container
        /// provider directly, so it is only called after registration in the worker.
        /// </summary>
        private IPowerControlsDataStore GetDataStoreByKey(DbConnectionStringBuilder csb)
        {
            var container = _connectionContainerProvider.GetConnectionContainer(csb);
            return container.Resolve<IPowerControlsDataStore>();
        }

        /// <summary>
        /// Throws DataStoreOpenException with STR_PROMPT_SOURCEALREADYOPEN when the builder is
        /// already registered. The worker catches it and turns it into a completion with that
        /// exception.
        /// </summary>
        private void CheckIfConnectionExists(DbConnectionStringBuilder connectionString)
        {
            if (_connectionsManager.IsConnectionRegistered(connectionString))
            {
                throw new DataStoreOpenException(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_SOURCEALREADYOPEN));
            }
        }

        /// <summary>
        /// Marks progress complete before raising the event, so handlers see a finished progress
        /// state.
        /// </summary>
        private void OpenStoreComplete(OpenDataStoreUsage usage,
                                       AsyncOperationInfo opInfo,
                                       IPowerControlsDataStore targetDataStore,
                                       DbConnectionStringBuilder csb,
                                       Exception exception,
                                       bool cancelled)
        {
            opInfo.ProgressComplete();

            // Raise the async completed event.
            if (usage == OpenDataStoreUsage.Target)
            {
                OpenStoreCompletedFireEvent(OpenTargetCompleted, opInfo, targetDataStore, csb, exception, cancelled);
            }
            else
            {
                OpenStoreCompletedFireEvent(OpenSourceCompleted, opInfo, targetDataStore, csb, exception, cancelled);
            }
        }

        /// <summary>
        /// The event and every argument are copied into locals. The lambda handed to Post then
        /// captures these values, and the null check and the call use the same delegate list.
        /// </summary>
        private void OpenStoreCompletedFireEvent(
            OpenStoreCompletedEvent eventToFire, AsyncOperationInfo opInfo,
            IPowerControlsDataStore dataStore,
            DbConnectionStringBuilder csb, Exception exception, bool cancelled)
        {
            var e = eventToFire;
            var d = dataStore;
            var c = csb;
            var a = exception;
            var b = cancelled;
            var info = opInfo;
            if (e != null)
            {
                info.Post(obj => // This captures "info" into a closure so that it is valid later.
                {
                    e(new OpenStoreCompletedEventArgs(d, c, a, b, info.UserState));
                }
                          , null);
            }
        }


        /// <summary>
        /// EndInvoke must be called for each BeginInvoke. The delegate instance is recovered from
        /// the AsyncResult to do it.
        /// </summary>
        private void OpenStoreAsyncComplete(IAsyncResult ar)
        {
            ((OpenStoreAndPutInCollectionDelegate)((AsyncResult)ar).AsyncDelegate).EndInvoke(ar);
        }
        #endregion


        #region Get_Database_Properties
        /// <summary>
        /// Lends the operation to the store only while GetProperties runs, then clears it after the
        /// completion is queued. It has no catch, so an exception from GetProperties skips the
        /// completed event and is rethrown by EndInvoke in GetDatabasePropertiesAsyncComplete.
        /// </summary>
        private void GetDatabasePropertiesWorker(IPowerControlsDataStore dataStore,
            MdfSqlLibConnectionStringBuilder sqlCSB, decimal licenseTerabyteLimit, bool isOnlineTBEnforcementActive,
            AsyncOperationInfo opInfo)
        {
            opInfo.CheckHold();

            if (opInfo != null)
                opInfo.AddProgress("Valnenix.PowerControls.Types.Sql.SqlDataStore.GetingDatabaseProperties", 1, 0, true);

            if (dataStore is ISupportAsyncOperationInfo)
                ((ISupportAsyncOperationInfo)dataStore).AsyncOperationInfo = opInfo;

            IPowerControlsDataStoreProperties properties = dataStore.GetProperties(DataStoreProperties.All);


            GetDatabasePropertiesComplete(opInfo, dataStore, sqlCSB, properties, licenseTerabyteLimit,
                                          isOnlineTBEnforcementActive, null, opInfo.Canceled);

            if (dataStore is ISupportAsyncOperationInfo)
                ((ISupportAsyncOperationInfo)dataStore).AsyncOperationInfo = null;

        }

        /// <summary>
        /// Writes the failure at Info level as "FAILURE: func, message". The callers then report
        /// the exception through their completion paths.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "All errors are marshalled back to the calling thread, and abort the process")]
        private void ReportFailure(string func, string message)
        {
            _logger.InfoFormat("FAILURE: {0}, {1}", func, message);
        }

        /// <summary>
        /// Only NumberOfSqlRows is set, to zero. SetupObjectsCounts adds this next to the source
        /// table's counts.
        /// </summary>
        private PowerControlsObjectCounts CreateEmptyRowCountObject()
        {
            return new PowerControlsObjectCounts
                       {
                           NumberOfSqlRows = 0
                       };
        }


        /// <summary>
        /// Passes the license limit and enforcement flag through unchanged, so the handler can
        /// compare them with the properties it receives.
        /// </summary>
        private void GetDatabasePropertiesComplete(AsyncOperationInfo opInfo,
                                                   IPowerControlsDataStore dataStore,
                                                   MdfSqlLibConnectionStringBuilder sqlCSB,
                                                   IPowerControlsDataStoreProperties properties,
                                                   decimal licenseTerabyteLimit,
                                                   bool isOnlineTBEnforcementActive,
                                                   Exception exception, bool cancelled)
        {
            opInfo.ProgressComplete();

            if (GetDatabasePropertiesCompleted != null)
            {
                opInfo.Post(obj => // This captures "info" into a closure so that it is valid later.
                                        {
                                            GetDatabasePropertiesCompleted(new GetDatabasePropertiesCompletedEventArgs(dataStore, sqlCSB, properties, 
                                                licenseTerabyteLimit, isOnlineTBEnforcementActive, exception, cancelled));
                                        },
                                    null);
            }
        }



        /// <summary>
        /// Ends the BeginInvoke started in GetDatabasePropertiesAsync.
        /// </summary>
        private void GetDatabasePropertiesAsyncComplete(IAsyncResult ar)
        {
            // Complete the async call.
            ((GetDatabasePropertiesDelegate)((AsyncResult)ar).AsyncDelegate).EndInvoke(ar);
        }
        #endregion


        #region SaveReportFunctions
        /// <summary>
        /// F1-style help requests and the dialog's help button both open the same topic.
        /// </summary>
        private void prd_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp();
        }

        /// <summary>
        /// Setting Cancel after showing help marks the button click as handled.
        /// </summary>
        private void prd_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            ShowHelp();
            e.Cancel = true;
        }

        private void ShowHelp()
        {
            _helpProvider.ShowHelpTopic(1004);
        }

        /// <summary>
        /// Changes the setting in memory only. It is written to disk when
        /// SaveSettingsForProgressReport calls Save after the dialog closes.
        /// </summary>
        private void prd_SaveReportPathChanged(object sender, SaveReportPathChangedEventArgs e)
        {
            Settings.Default.LastSavedProgressReportDirectory = e.SaveReportPath;
        }

        /// <summary>
        /// The file name, save title and page header each fill their format string with the process
        /// type's name. The starting folder and size come from settings.
        /// </summary>
        private static ProgressReportDialog CreateProgressDialogForProcess(ProcessType processType)
        {
            string default_filename = String.Format(StringExpander.ExpandTokenisedString(Resources.STR_COPY_REPORT_DEFAULT_FILENAME), ReportStringFormatter.ProcessTypeToString(processType, false, false));
            string save_diag_title = String.Format(StringExpander.ExpandTokenisedString(Resources.STR_COPY_REPORT_SAVE_DIALOG_TITLE), ReportStringFormatter.ProcessTypeToString(processType, false, false));


            string printHeaderText = StringExpander.ExpandTokenisedString(Resources.STR_COPY_REPORT_PAGE_HEADER);

            return
                new ProgressReportDialog(Settings.Default.LastSavedProgressReportDirectory,
                                                        default_filename,
                                                        save_diag_title)
                {
                    PrintPageHeader = String.Format(printHeaderText, ReportStringFormatter.ProcessTypeToString(processType, false, false)),
                    Size = new Size(Settings.Default.ProcessDialogWidth, Settings.Default.ProcessDialogHeight),
                };
        }



        /// <summary>
        /// Fills the report's target names. When the key has a registered container, its display
        /// name is removed from the object's display path to leave the part inside the store, that
        /// part is combined with the object's name, and one leading backslash is dropped. Otherwise
        /// the store name is the object's display name and the folder stays empty.
        /// </summary>
        private void DetermineTargetReportStrings(IPowerControlsObject targetObject,
                                                 ref string targetStore, ref string targetFolder)
        {
            var targetContainer = GetDataStoreByKey(targetObject.Key);

            if (targetContainer != null)
            {
                targetStore = targetContainer.FullDisplayName;
                targetFolder = SqlStaticFunctions.CombineSqlPath(targetObject.DisplayPath.Replace(targetContainer.FullDisplayName, String.Empty), targetObject.DisplayName);

                if ("\\" == targetFolder.Substring(0, 1))
                {
                    targetFolder = targetFolder.Substring(1, targetFolder.Length - 1);
                }
            } else
            {
                targetStore = targetObject.DisplayName;
            }

        }

        /// <summary>
        /// Sets sourceTable from source and leaves the store name empty when no data store is
        /// registered under the table's key. The folder always comes from the table's display path
        /// and name.
        /// </summary>
        private void DetermineSourceReportStrings(DatabaseTable source, ref DatabaseTable sourceTable,
                                                  ref string sourceStore, ref string sourceFolder)
        {
            if (source != null)
            {
                sourceTable = source;
                var dataStore = GetDataStoreByKey(source.Key);
                if (dataStore != null)
                {
                    sourceStore = dataStore.FullDisplayName;
                }
                sourceFolder = SqlStaticFunctions.CombineSqlPath(((IPowerControlsObject)source).DisplayPath, ((IPowerControlsObject)source).DisplayName);
            }
            else
            {
                throw new ArgumentException("source");
            }
        }
        #endregion

        #region Copy_or_Export_and_ThreadRoutines
        /// <summary>
        /// Runs a copy on a pool thread. It starts a fresh session and reports the start line to
        /// the first progress entry. It then builds a provider from the source and target keys and
        /// runs ProcessData synchronously, while the Begin, Update and Completed handlers fill in
        /// counters and report text.
        /// </summary>
        private void ProcessItemsWorker(
            DatabaseTable sourceTable, string source, string sourceFolderpath,
            IPowerControlsObject targetObject, string target, string targetFolderpath,
            ProcessType processType, SQLCopyDataOptions sqlDataOptions, IWin32Window progressWindow, AsyncOperationInfo opInfo)
        {
            const string func = "SqlProcessManager.ProcessItemsWorker";

            try
            {
                processSessionInfo = new SqlProcessSessionInfo();
                processSessionInfo.ResetCounters();
                processSessionInfo.ProcessType = processType;
                processSessionInfo.ProgressWindow = progressWindow;

                // With duplicate checking turned off in settings, the session is set to overwrite
                // duplicates from the start.
                if (!Settings.Default.CheckForDuplicates)
                {
                    processSessionInfo.OverwriteState = CopyOverwriteState.OverwriteDupes;
                }

                opInfo.CheckHold();

                // This is the entry added in ProcessItemsAsync, so an operation without progress
                // entries would throw here.
                processSessionInfo.ProgID = opInfo.ProgressInfo.First().Id;

                //Only start the whole copy process if we are not cancelling out.
                string beginningStatus = ReportStringFormatter.FormatProcessStartedString(source, sourceFolderpath,
                                                                                          target, targetFolderpath,
                                                                                          processType);
                opInfo.ReportProgress(processSessionInfo.ProgID, null, 0,
                                                           new ProgressInfoDetail(beginningStatus,
                                                                                  ProgressType.Detail), ReportProgressMethod.UpdateByOwnerId);

                IProcess processProvider = DatabaseTableCopyToDatabaseTableCollectionManagerFactory.CreateDatabaseTableCopyToDatabaseTableCollectionManager(
                            sourceTable.TableName, sqlDataOptions, DependencyInjection.Container.Instance, sourceTable.Key, targetObject.Key);

                processProvider.BeginEvent += processProvider_ProcessBegin;
                processProvider.CompletedEvent += processProvider_ProcessCompleted;
                processProvider.UpdateEvent += processProvider_ProcessUpdateProgress;

                if (processProvider != null)
                {
                    ((ISupportAsyncOperationInfo) processProvider).AsyncOperationInfo = opInfo;
                }

                // Blocks this worker thread. The provider raises the events hooked above during
                // the call.
                processProvider.ProcessData();

                processProvider.BeginEvent -= processProvider_ProcessBegin;
                processProvider.CompletedEvent -= processProvider_ProcessCompleted;
                processProvider.UpdateEvent -= processProvider_ProcessUpdateProgress;

                // A normal finish passes no exception and takes the cancelled flag from the
                // operation.
                RaiseProcessItemsCompleted(opInfo, null, opInfo.Canceled);
            }
            catch (Exception e)
            {
                // After a failure the completion handler is called directly with the error. That
                // writes the footer and sets processErrorStatus to CriticalError before the
                // completed event is raised with the same exception.
                ReportFailure(func, e.Message);
                processProvider_ProcessCompleted(this, new ProcessCompletedArgs(opInfo, false, e));
                RaiseProcessItemsCompleted(opInfo, e, false);
            }
            finally
            {
                // Runs whether the copy succeeded or failed, so the operation always ends after
                // one of the completed events was queued.
                opInfo.ProgressComplete();
                CompleteOperation(opInfo);
            }
        }

        /// <summary>
        /// Same session setup and reporting as ProcessItemsWorker, but the target object's key is
        /// used as a file path and the table is written there as CSV with default CsvOptions.
        /// </summary>
        private void ExportToCsv(
            DatabaseTable sourceTable, string source, string sourceFolderpath,
            IPowerControlsObject targetObject, string target, string targetFolderpath,
            ProcessType processType, SQLCopyDataOptions sqlDataOptions, IWin32Window progressWindow, AsyncOperationInfo opInfo)
        {
            const string func = "SqlProcessManager.ExportToCsv";

            try
            {
                processSessionInfo = new SqlProcessSessionInfo();
                processSessionInfo.ResetCounters();
                processSessionInfo.ProcessType = processType;
                processSessionInfo.ProgressWindow = progressWindow;

                if (!Settings.Default.CheckForDuplicates)
                {
                    processSessionInfo.OverwriteState = CopyOverwriteState.OverwriteDupes;
                }

                opInfo.CheckHold();

                processSessionInfo.ProgID = opInfo.ProgressInfo.First().Id;

                //Only start the whole copy process if we are not cancelling out.
                string beginningStatus = ReportStringFormatter.FormatProcessStartedString(source, sourceFolderpath,
                                                                                          target, targetFolderpath,
                                                                                          processType);
                opInfo.ReportProgress(processSessionInfo.ProgID, null, 0,
                                        new ProgressInfoDetail(beginningStatus, ProgressType.Detail), ReportProgressMethod.UpdateByOwnerId);


                // File.Create creates the file or truncates an existing one. The stream is closed
                // when the using block ends, on success or on an exception.
                using (var outfile = File.Create(targetObject.Key))
                {
                    // The column and table-action providers come from the child container
                    // registered under the source table's key.
                    var container = DependencyInjection.Container.Instance.Resolve<IPcContainer>(sourceTable.Key);

                    var processProvider = new DatabaseTableExportProcess(sourceTable.TableName, outfile, sqlDataOptions,
                                                    container.Resolve<IDbTableColumnProvider>(), container.Resolve<IDbPerformActionOnTableProvider>(),
                                                    new CsvOptions());

                    processProvider.BeginEvent += processProvider_ProcessBegin;
                    processProvider.CompletedEvent += processProvider_ProcessCompleted;
                    processProvider.UpdateEvent += processProvider_ProcessUpdateProgress;

                    if (processProvider != null)
                    {
                        ((ISupportAsyncOperationInfo)processProvider).AsyncOperationInfo = opInfo;
                    }

                    processProvider.ProcessData();

                    processProvider.BeginEvent -= processProvider_ProcessBegin;
                    processProvider.CompletedEvent -= processProvider_ProcessCompleted;
                    processProvider.UpdateEvent -= processProvider_ProcessUpdateProgress;

                    // Raised inside the using block, so the completed event is queued just before
                    // the output file is closed.
                    RaiseProcessItemsCompleted(opInfo, null, opInfo.Canceled);
                }

            }
            catch (Exception e)
            {
                ReportFailure(func, e.Message);
                processProvider_ProcessCompleted(this, new ProcessCompletedArgs(opInfo, false, e));
                RaiseProcessItemsCompleted(opInfo, e, false);
            }
            finally
            {
                opInfo.ProgressComplete();
                CompleteOperation(opInfo);
            }
        }

        /// <summary>
        /// Update arguments of any other type are ignored.
        /// </summary>
        private void processProvider_ProcessUpdateProgress(object sender, ProcessUpdateArgs processUpdateArgs)
        {
            if (processUpdateArgs is SqlProcessUpdateArgs)
            {
                ProcessSqlUpdateArgs(processUpdateArgs as SqlProcessUpdateArgs);
            }

        }

        /// <summary>
        /// Applies one status update to the session counters and report. Updates without an
        /// operation are ignored. The session is paused while CheckHold may wait and resumed
        /// afterwards.
        /// </summary>
        private void ProcessSqlUpdateArgs(SqlProcessUpdateArgs processUpdateArgs)
        {
            if (processUpdateArgs.AsyncInfo != null)
            {
                processSessionInfo.Pause();
                processUpdateArgs.AsyncInfo.CheckHold();
                processSessionInfo.Resume();

                // Successful copies, skips and PKForcedCreateFailed change nothing. Error,
                // SuccessfulButDuplicate and RowsCopied update the session counters, and the error
                // and SQL-message statuses add a report line.
                switch (processUpdateArgs.SqlProcessStatus)
                {
                    //successful copy or skipped - report nothing different
                    case SqlProcessStatus.PKForcedCreateFailed:
                    case SqlProcessStatus.SuccessfulCopy:
                    case SqlProcessStatus.Skipped:
                        break;

                    //This is an error status 
                    case SqlProcessStatus.Error:
                        processSessionInfo.AddUpdateStatus(processUpdateArgs.PowerControlsObjectType, processUpdateArgs.SqlProcessStatus);
                        ReportProgress(processUpdateArgs);
                        break;

                    //This is an critical error status
                    case SqlProcessStatus.CriticalError:
                        ReportProgress(processUpdateArgs);
                        break;

                    //This is a duplicate status - report
                    case SqlProcessStatus.SuccessfulButDuplicate:
                        processSessionInfo.AddUpdateStatus(processUpdateArgs.PowerControlsObjectType, processUpdateArgs.SqlProcessStatus);
                        // Duplicates only refresh the throttled elapsed-time title; they do not
                        // add a detail line.
                        UpdateStatusAndTimeRemaining(processUpdateArgs, string.Empty);
                        break;

                    //This is a rows copied status - update only time remaining, and rows copied -- only increment the copied counter
                    case SqlProcessStatus.RowsCopied:
                        processSessionInfo.AddUpdateStatus(processUpdateArgs.PowerControlsObjectType, processUpdateArgs.SqlProcessStatus, processUpdateArgs.RowCounts);
                        ReportProgress(processUpdateArgs);
                        break;

                    //This is a successful error status but report the sql message, count it as an error
                    case SqlProcessStatus.SuccessfulButSqlError:
                        ReportProgress(processUpdateArgs);
                        break;

                    //This is a error status but report the sql message, count it as an error
                    case SqlProcessStatus.ErrorButSqlError:
                        ReportProgress(processUpdateArgs);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Rewrites the progress title at most once per 500 ms, measured from LastUpdate, which
        /// must already have a value. For example, with the last update at 0.300 s, a call at 0.700
        /// s is skipped (400 ms) and one at 0.800 s reports and moves LastUpdate.
        /// </summary>
        private void UpdateStatusAndTimeRemaining(ProcessUpdateArgs processUpdateArgs, string statusString)
        {
            var elapsedFromLast = DateTime.Now.Subtract(processSessionInfo.LastUpdate.Value);
            if (elapsedFromLast.TotalMilliseconds >= 500)  //don't update more than once every half a second
            {
                // Despite the variable name, the value is the session's elapsed time. The row
                // count is RowsCopied, or 0 when the counts or the value are null.
                string time_remaining = CommonStringFormater.FormatTime(processSessionInfo.GetTimeElapsed());
                int num_success = processUpdateArgs.RowCounts != null ? (processUpdateArgs.RowCounts.RowsCopied ?? 0) : 0;

                var elapsed_status = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_TIME_ELAPSED), num_success, time_remaining);
                var full_status_string = statusString + elapsed_status;

                processUpdateArgs.AsyncInfo.ReportProgress(processSessionInfo.ProgID, full_status_string, 0, null, ReportProgressMethod.UpdateByOwnerId);

                processSessionInfo.LastUpdate = DateTime.Now;
            }

        }

        /// <summary>
        /// The formatter picks the wording from the session's process type.
        /// </summary>
        private void ReportProgress(ProcessUpdateArgs e)
        {
            string message = ReportStringFormatter.FormatReportString(e, processSessionInfo.ProcessType);
            ReportProgressMessage(e, message);
        }

        /// <summary>
        /// Empty messages add no detail line. Otherwise the line is attached to the session's
        /// progress entry at the session's last percent.
        /// </summary>
        private void ReportProgressMessage(ProcessUpdateArgs e, string message)
        {
            if (message.Length > 0)
            {
                e.AsyncInfo.ReportProgress(processSessionInfo.ProgID, string.Empty, processSessionInfo.LastPercent,
                                                new ProgressInfoDetail(message, ProgressType.Detail), ReportProgressMethod.UpdateByOwnerId);
            }
        }

        /// <summary>
        /// Records the initial counts and writes the header line. For each object type with a count
        /// above zero, a format string filled with that count is appended; types whose format is
        /// null or empty add nothing. For example, Table=1 and TableRow=250 add two parts.
        /// </summary>
        void processProvider_ProcessBegin(object sender, ProcessBeginArgs args)
        {
            processSessionInfo.Pause();
            args.AsyncInfo.CheckHold();
            processSessionInfo.Resume();

            processSessionInfo.SetInitialCounts(args.Counts);


            //Report Header info
            if (args.AsyncInfo != null)
            {
                var sb = new StringBuilder();
                foreach (var type in ObjectCounts.ObjectTypes)
                {
                    if (args.Counts[type] > 0)
                    {
                        string fs = GetStartCopyFormatStringForType(type);
                        if (!string.IsNullOrEmpty(fs))
                        {
                            sb.AppendFormat(fs, args.Counts[type]);
                        }
                    }
                }
                sb.AppendLine();

                args.AsyncInfo.ReportProgress(processSessionInfo.ProgID, null, 0,
                                              new ProgressInfoDetail(sb.ToString(), ProgressType.Detail), ReportProgressMethod.UpdateByOwnerId);
            }
        }

        /// <summary>
        /// The point-data types return an empty string and unlisted types return null. The header
        /// builder skips both, so only tables and rows appear.
        /// </summary>
        private static string GetStartCopyFormatStringForType(PowerControlsObjectType type)
        {
            switch (type)
            {

                case PowerControlsObjectType.PointDataType:
                case PowerControlsObjectType.PointDataTypeSetting:
                case PowerControlsObjectType.PointId:
                    return String.Empty;

                case PowerControlsObjectType.Table:
                    return StringExpander.ExpandTokenisedString(Resources.STR_COPY_HEADER_TABLES_TO_PROCESS_FMT);

                case PowerControlsObjectType.TableRow:
                    return StringExpander.ExpandTokenisedString(Resources.STR_COPY_HEADER_ROWS_TO_PROCESS_FMT);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Writes the final report. It adds one footer line per type that had initial items, a row
        /// summary, an error line when the args carry an exception, and the finish time. It then
        /// sets the final title at 100 percent and logs the footer. The worker catch blocks also
        /// call it directly with the error.
        /// </summary>
        void processProvider_ProcessCompleted(object sender, ProcessCompletedArgs e)
        {
            if (e.AsyncInfo != null)
            {
                var logMsg = new StringBuilder();
                logMsg.AppendLine("Copy completed results:");
                var footer = new StringBuilder();

                footer.AppendLine();

                //Report the status of all the objects to the table
                foreach (
                    PowerControlsObjectType type in ObjectCounts.ObjectTypes)
                {
                    if (processSessionInfo.InitialCounts[type] > 0)
                    {
                        string count = ReportStringFormatter.FormatProcessedResultsForFooter(processSessionInfo.InitialCounts[type],
                                                                                              processSessionInfo.SuccessfulCounts[type], 
                                                                                              processSessionInfo.ErroredCounts[type],
                                                                                              processSessionInfo.DuplicateCounts[type],
                                                                                              processSessionInfo.ProcessType, type);
                        footer.Append(count);
                        logMsg.Append('\t' + count);
                    }
                }

                // report rows status
                bool rowsProcessedSuccessfully = AreRowsProcessedSuccessfully(processSessionInfo.ErroredCounts[PowerControlsObjectType.TableRow], e.Cancelled);
                int rowSuccessfulCount = processSessionInfo.SuccessfulCounts[PowerControlsObjectType.TableRow];
                string rowCounts = ReportStringFormatter.PrepareMessageAfterRowsCopied(rowSuccessfulCount, (rowSuccessfulCount > 0), rowsProcessedSuccessfully, processSessionInfo.ProcessType, PowerControlsObjectType.TableRow);

                footer.Append(rowCounts);
                logMsg.Append(rowCounts);

                //Report the errors encountered during the process
                if (e.Error != null)
                {
                    processErrorStatus = SqlProcessStatus.CriticalError;
                    footer.AppendLine();

                    if (e.Error is OutOfMemoryException)
                    {
                        footer.Append(StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_ERR_OUT_OF_MEMORY));
                    }
                    else if (e.Error is SqlException)
                    {
                        footer.Append(String.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_ERR_SQL_EXCEPTION), e.Error.Message));
                    }
                    else if (ItIsInvalidSqlOperationException(e))
                    {
                        string message = e.Error.InnerException.Message;
                        footer.Append(String.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_ERR_SQL_EXCEPTION), message));
                    }
                    else
                    {
                        footer.Append(StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_ERR_CRITICAL_ERROR));
                    }

                    logMsg.AppendLine(String.Format("\tCopy completed with error: {0}\n\t\t{1}", e.Error.GetType(), e.Error.Message));
                    _logger.ErrorFormat("{0}  Exception: {1}\n{2}", StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_ERR_CRITICAL_ERROR), e.Error.Message, e.Error.StackTrace);
                }

                //Put up the final exit message
                var exittime = DateTime.Now;
                var elapsed = processSessionInfo.GetTimeElapsed();
                footer.Append(ReportStringFormatter.FormatProcessFinishedString(e.Cancelled, processSessionInfo.ProcessType, exittime));

                logMsg.AppendLine(string.Format("Rows copied successfully: {0}, failed rows: {1}", rowSuccessfulCount, processSessionInfo.ErroredCounts[PowerControlsObjectType.TableRow]));
                logMsg.AppendLine(string.Format("\tCopy Completed at {0} and lasted {1}", exittime.ToString(), elapsed));

                // The first report appends the footer as a detail line. The second sets the title
                // and 100 percent without adding another detail.
                e.AsyncInfo.ReportProgress(processSessionInfo.ProgID, null, 0,
                                           new ProgressInfoDetail(footer.ToString(), ProgressType.Detail), ReportProgressMethod.UpdateByOwnerId);
                //Set the final progress title and percent 
                e.AsyncInfo.ReportProgress(processSessionInfo.ProgID,
                                            ReportStringFormatter.FormatFinalProcessedString(processSessionInfo.ProcessType,
                                                                    CommonStringFormater.FormatTime(elapsed),
                                                                    rowSuccessfulCount, rowsProcessedSuccessfully),
                                            100, null, ReportProgressMethod.UpdateByOwnerId);

                _logger.Info(footer.ToString());
            }
        }

        /// <summary>
        /// For example, errors 0 and not canceled gives true; errors 3, or a cancellation with no
        /// errors, gives false.
        /// </summary>
        private static bool AreRowsProcessedSuccessfully(int errors, bool canceled)
        {
            return !((errors > 0) || canceled);
        }

        /// <summary>
        /// True only for an InvalidOperationException whose direct inner exception is a
        /// SqlException.
        /// </summary>
        private bool ItIsInvalidSqlOperationException(ProcessCompletedArgs e)
        {
            return e.Error is InvalidOperationException && (e.Error.InnerException != null && e.Error.InnerException is SqlException);
        }

        /// <summary>
        /// Ends whichever worker ProcessItemsAsync started, since both share ProcessItemsDelegate.
        /// </summary>
        private void ProcessItemsAsyncComplete(IAsyncResult ar)
        {
            ((ProcessItemsDelegate)((AsyncResult)ar).AsyncDelegate).EndInvoke(ar);        
        }

        /// <summary>
        /// Posts the completion through the operation, with the exception and cancelled flag from
        /// the caller. The workers call it once on success and once in their catch blocks.
        /// </summary>
        private void RaiseProcessItemsCompleted(AsyncOperationInfo opInfo, Exception ex, bool canceled)
        {
            if (ProcessItemsCompleted != null)
            {
                opInfo.Post(obj => // This captures "opInfo" into a closure so that it is valid later.
                                        {
                                            ProcessItemsCompleted(
                                                new ProcessItemsCompletedEventArgs(ex, canceled));
                                        }, null);
            }
        }

        /// <summary>
        /// Idempotent through the disposed flag. Only an explicit Dispose closes the stores; the
        /// finalizer path just marks the object disposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                CloseAllStores();
            }

            disposed = true;
        }

        /// <summary>
        /// The finalizer is suppressed because the stores have already been closed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Unregisters under the same SyncLock as CloseStore and the open worker.
        /// </summary>
        internal void CloseInstance(string key)
        {
            lock (_connectionsManager.SyncLock)
            {
                _connectionsManager.UnregisterConnection(key);
            }
        }

        /// <summary>
        /// Every match is cast to SqlConnectionStringBuilder, so a non-SQL builder in the results
        /// throws InvalidCastException. ToList returns a snapshot of the matches.
        /// </summary>
        internal IEnumerable<SqlConnectionStringBuilder> GetConnectionStringBiuldersByPartialKey(string instanceKey)
        {
            return
                _connectionsManager.FindConnectionStringBuildersByPartialKey(instanceKey).Cast<SqlConnectionStringBuilder>().ToList();
        }

        /// <summary>
        /// An exact key match returns a single builder. When the exact lookup finds nothing, or
        /// finds a builder that is not a SQL one, the partial-key matches are returned instead. The
        /// result is empty when neither lookup matches.
        /// </summary>
        internal IEnumerable<SqlConnectionStringBuilder> GetConnectionStringBuilders(string instanceKey)
        {
            var result = new List<SqlConnectionStringBuilder>();

            var connectionString = _connectionsManager.FindConnectionStringBuilder(instanceKey) as SqlConnectionStringBuilder;

            if (connectionString != null)
                result.Add(connectionString);
            else
                result.AddRange(_connectionsManager.FindConnectionStringBuildersByPartialKey(instanceKey).Cast<SqlConnectionStringBuilder>());

            return result;
        }

        #region Delegates
        private delegate void CountContentsDelegate(object source, PowerControlsObjectTypes types, AsyncOperationInfo opInfo);

        /// <summary>
        /// The private delegates give each worker a typed BeginInvoke and EndInvoke. The public
        /// ones below are the signatures of the completion events.
        /// </summary>
        private delegate void GetDatabasePropertiesDelegate(
            IPowerControlsDataStore dataStore, MdfSqlLibConnectionStringBuilder sqlCSB,
            decimal licenseTerabyteLimit, bool isOnlineTBEnforcementActive, AsyncOperationInfo opInfo);

        private delegate void OpenStoreAndPutInCollectionDelegate(
            DbConnectionStringBuilder connectionString, OpenDataStoreUsage usage, AsyncOperationInfo opInfo);

        private delegate void ProcessItemsDelegate(
            DatabaseTable sourceTable, string source, string sourceFolder, IPowerControlsObject targetObject, string target,
            string targetFolder, ProcessType processType,
            SQLCopyDataOptions sqlDataOptions, IWin32Window progressDialog, AsyncOperationInfo opInfo);

        public delegate void CountContentsCompletedEvent(CountContentsCompletedEventArgs eventArgs);

        public delegate void GetDatabasePropertiesCompletedEvent(GetDatabasePropertiesCompletedEventArgs eventArgs);

        public delegate void OpenStoreCompletedEvent(OpenStoreCompletedEventArgs eventArgs);

        public delegate void ProcessItemsCompletedEvent(ProcessItemsCompletedEventArgs eventArgs);

        #endregion

        /// <summary>
        /// Returns Success unless GetSpecialCaseError throws SqlLibPrivateKeyFileException, which
        /// maps to PrivateKeyNotFound. Any other exception reaches the caller.
        /// </summary>
        public Valnenix.PowerControls.Types.SQL.DbFile.MsDbFileInfo.InfoResult SearchForSpecialCases(string primaryfile, string keyFilepath, string keyPass)
        {
            var returnValue = MsDbFileInfo.InfoResult.Success;
            try
            {
                _connectionsManager.GetSpecialCaseError(primaryfile, keyFilepath, keyPass);
            }
            catch (SqlLibPrivateKeyFileException)
            {
                returnValue = MsDbFileInfo.InfoResult.PrivateKeyNotFound;
            }

            return returnValue;
        }


    }
}
