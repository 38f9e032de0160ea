/*
 * Reacts to the completion of an asynchronous open-source operation reported by the SharePoint
 * process manager, and either adds the opened data store to the source tree or shows the user why
 * it was not opened. The completion handler sorts errors by exception type into dialogs, closes a
 * store that was opened and then cancelled, and runs RBS provider configuration before any
 * licensing checks. For SharePoint SQL connections it then applies OEM checks and terabyte
 * enforcement, fetching database properties either behind a progress dialog or directly. The
 * smaller helpers are passed as callbacks into RBS configuration, or show licensing and error
 * dialogs. Every failure path after the store is opened closes it through the process manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Data.SharePoint;
using Valnenix.Data.SqlLib;
using Valnenix.Diagnostics;
using Valnenix.Diagnostics.AOP;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.SharePoint.RBS.Framework.RBSCommon;
using Valnenix.PowerControls.SharePoint.RBS.Framework.RBSPluginSystem;
using Valnenix.PowerControls.SharePoint.Service.Types;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Exceptions;
using Valnenix.PowerControls.Types.EventArguments;
using Valnenix.PowerControls.Types.SharePoint;
using Enumerations = Valnenix.PowerControls.Types.Enumerations;

namespace Valnenix.PowerControls.SharePoint
{
    public partial class SharePointMainForm : Form
    {
        /// <summary>
        /// Saves the open-item window's position, size and state under the OpenItemForm preference
        /// each time it moves; senders that are not SharePointOpenItemForm are ignored.
        /// </summary>
        private void openItemForm_LocationChanged(object sender, EventArgs e)
        {
            SharePointOpenItemForm openItemForm = sender as SharePointOpenItemForm;
            if (openItemForm != null)
            {
                SetWindowInformation(FormPreference.OpenItemForm, openItemForm.Location, openItemForm.Size, openItemForm.WindowState);
            }
        }

        /// <summary>
        /// Completion callback for an open-source request: errors are handled first and always
        /// return early, then cancellation, then success. The store is closed on every path where
        /// it was opened but not added.
        /// </summary>
        private void processManager_OpenSourceCompleted(OpenStoreCompletedEventArgs eventArgs)
        {
            const string __METHOD__ = "SharePointMainForm::processManager_OpenSourceCompleted";
            Logger.MethodStart(__METHOD__);

            try
            {
                SharePointProcessManager mgr = SharePointProcessManager.GetInstance();
                // The handler detaches itself before doing anything else, so it runs once per
                // subscription and a later open must attach it again.
                mgr.OpenSourceCompleted -= new SharePointProcessManager.OpenStoreCompletedEvent(processManager_OpenSourceCompleted);

                // If an error has occurred.

                if (eventArgs.Error != null)
                {
                    // The error is logged before the type checks, so every failure leaves a log
                    // entry even when it falls through to the generic message.
                    Logger.Write(__METHOD__ + " " + eventArgs.Error.Message, TraceLevel.Error);

                    // The type checks run in order, and each branch shows its own dialog and
                    // returns, so none of the cancel or success handling below runs after an
                    // error.
                    if (eventArgs.Error is DataStoreOpenException)
                    {
                        HandleDataStoreOpenException(eventArgs.Error.Message);
                        return;
                    }

                    else if (eventArgs.Error is UnlicensedSharePointDatabaseException)
                    {
                        UnlicensedSharePointDatabaseException error = eventArgs.Error as UnlicensedSharePointDatabaseException;
                        HandleUnlicensedSharePointDatabaseException(error.Message, error.ConnectionString, error.OemEnforcementFailure);
                        return;
                    }
                    else if (eventArgs.Error is SqlLibException)
                    {
                        SqlLibException ex = eventArgs.Error as SqlLibException;
                        // A return code of -1020 gets the log-file error prompt; any other SqlLib
                        // code is reported as an invalid database file naming the connection's
                        // primary file.
                        if (-1020 == ex.ReturnCode)
                        {
                            MessageBox.Show(this, StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROMPT_LOG_FILE_ERROR),
                                StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CAPTION_LOG_FILE_ERROR), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            SPSqlLibConnectionStringBuilder spConnectionString = eventArgs.ConnectionString as SPSqlLibConnectionStringBuilder;
                            MessageBox.Show(this, string.Format(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROMPT_INVALIDDATABASEFILE),
                            spConnectionString.PrimaryFile), StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CAPTION_INVALIDDATABASEFILE), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        return;
                    }
                    else if (eventArgs.Error is InvalidSharePointContentDatabase)
                    {
                        string databaseName = (eventArgs.ConnectionString as SPSqlLibConnectionStringBuilder).PrimaryFile;
                        // With no primary file name to show, the generic open-source error is used
                        // instead of the invalid-file message.
                        if (String.IsNullOrEmpty(databaseName))
                        {
                            MessageBox.Show(this, StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROMPT_GENERICOPENSOURCEERR),
                                           StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CAPTION_GENERICERROR), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {

                            MessageBox.Show(this, string.Format(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROMPT_INVALIDDATABASEFILE), databaseName),
                                       StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CAPTION_INVALIDDATABASEFILE), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        return;
                    }
                    else
                    {
                        MessageBox.Show(this, StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROMPT_GENERICOPENSOURCEERR),
                            StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CAPTION_GENERICERROR), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                // If the function was cancelled.

                if (eventArgs.Cancelled)
                {
                    // A cancelled open may still have opened the store; it is closed here so it is
                    // not left open without a tree node.
                    Logger.Write(__METHOD__ + " User canceled", TraceLevel.Verbose);
                    if (eventArgs.DataStoreWasOpened)
                    {
                        IPowerControlsDataStore store = eventArgs.DataStore;
                        mgr.CloseStore(store);
                    }
                }

                // If the operation succeeded.

                else
                {
                    // Prompt the user for RBS configuration options.
                    if (eventArgs.DataStoreWasOpened)
                    {
                        // RBSConfiguration returns false only when the user cancels RBS setup; in
                        // that case the store is closed below and nothing is added.
                        if (RBSConfiguration(eventArgs, mgr))
                        {
                            // Licensing checks apply only to SharePoint SQL connection strings;
                            // any other connection type goes straight to the tree.
                            if (eventArgs.ConnectionString is SPSqlLibConnectionStringBuilder)
                            {
                                SPSqlLibConnectionStringBuilder spConnectStr = eventArgs.ConnectionString as SPSqlLibConnectionStringBuilder;

                                try
                                {
                                    // OEMChecks signals a licensing failure by throwing; the catch
                                    // shows the unlicensed dialog, closes the store and stops, so
                                    // the enforcement steps below never run.
                                    SharePointClmSecurity.OEMChecks(this, spConnectStr);
                                }
                                catch (UnlicensedSharePointDatabaseException licError)
                                {
                                    HandleUnlicensedSharePointDatabaseException(licError.Message, spConnectStr, licError.OemEnforcementFailure);
                                    mgr.CloseStore(eventArgs.DataStore);
                                    return;
                                }

                                IPowerControlsDataStore newStore = eventArgs.DataStore;
                                
                                try
                                {
                                    decimal tbEnforcementValue;
                                    bool tbEnforcementIsSubscription;
                                    // Fills the enforcement value and whether it is a
                                    // subscription; when enforcement is not active the store is
                                    // added to the tree directly.
                                    if (SharePointClmSecurity.IsTerabyteEnforcementActive(this, out tbEnforcementValue, out tbEnforcementIsSubscription))
                                    {
                                        // Stores with RBS providers read their properties in the
                                        // background behind a progress dialog; other stores read
                                        // them synchronously on this thread.
                                        if (newStore.HasRbsProviders)
                                        {
                                            // getting database properties from rbs is slow
                                            var progressLabelMappings = new Dictionary<string, string>();
                                            // The key is the progress label the data store
                                            // reports; the mapping replaces it with the localized
                                            // text shown in the dialog.
                                            progressLabelMappings.Add("Valnenix.PowerControls.Types.SharePoint.SharePointDataStore.GetingDatabaseProperties",
                                                                      StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_GETTING_DATABASE_PROPERTIES));
                                            SharePointProcessManager ispManager = SharePointProcessManager.GetInstance();
                                            var pDialog = new ProgressDialog();

                                            // The completion handler is attached before the
                                            // asynchronous call starts, so the completion cannot
                                            // be raised before anyone is listening.
                                            ispManager.GetDatabasePropertiesCompleted += manager_GetDatabasePropertiesCompleted;

                                            IAsyncOperation ao = ispManager.GetDatabasePropertiesAsync
                                                (
                                                    newStore,
                                                    spConnectStr,
                                                    tbEnforcementValue,
                                                    tbEnforcementIsSubscription,
                                                    null);
                                            ao.ProgressLabelMappings = progressLabelMappings;

                                            pDialog.ShowTipOfTheDay = false;
                                            pDialog.ShowDialog(this, ao);
                                            // Blocks until the progress dialog signals it has
                                            // closed, so the method does not return while the
                                            // properties fetch is still showing.
                                            pDialog.ClosedEvent.WaitOne();
                                        }
                                        else
                                        {
                                            IPowerControlsDataStoreProperties dataStoreProperties = newStore.GetProperties(Enumerations.DataStoreProperties.All);
                                            // For a subscription no numeric limit is passed
                                            // (null); otherwise the enforcement value is wrapped
                                            // as a nullable decimal, e.g. 2.5 becomes new
                                            // decimal?(2.5).
                                            HandleOpeningDataStoreWithTbEnforcement(false, tbEnforcementIsSubscription, newStore,
                                                spConnectStr, dataStoreProperties,
                                                (tbEnforcementIsSubscription) ? null : new decimal?(tbEnforcementValue));

                                        }
                                    }
                                    else
                                    {
                                        AddStoreToTreeFromOpenSource(mgr, eventArgs.DataStore);
                                    }
                                }
                                catch (CommunicationException e)
                                {
                                    // A failure talking to the license server is only logged and
                                    // the store closed; the user gets no dialog on this path.
                                    Logger.Write(string.Format("Error with online license server - {0}", e.Message), TraceLevel.Error);
                                    SharePointProcessManager.GetInstance().CloseStore(newStore);
                                }
                            }
                            else
                            {
                                AddStoreToTreeFromOpenSource(mgr, eventArgs.DataStore);
                            }
                        }
                        else
                        {
                            Logger.Write(__METHOD__ + " User canceled", TraceLevel.Verbose);
                            mgr.CloseStore(eventArgs.DataStore);
                        }
                    }
                }
            }
            finally
            {
                // Runs on every path, including the early returns above, so each MethodStart log
                // entry gets a matching MethodEnd.
                Logger.MethodEnd(__METHOD__);
            }
        }

        /// <summary>
        /// Adds an opened store to the source tree and, if it is a search provider, registers it as
        /// a search scope under its full display name.
        /// </summary>
        private void AddStoreToTreeFromOpenSource(SharePointProcessManager mgr, IPowerControlsDataStore ds)
        {
            const string __METHOD__ = "SharePointMainForm::AddStoreToTreeFromOpenSource";
            Logger.MethodStart(__METHOD__);
            try
            {
                // The final false argument is passed through to AddStoreToTree unchanged.
                AddStoreToTree(sourceTreeView, ds as IPowerControlsObject, false);

                if (ds is ISearchProvider)
                {
                    SharePointSearchForm.AddToSearchScopes(ds as ISearchProvider, ds.FullDisplayName);
                }

            }
            catch (Exception opErr)
            {
                // Any exception from adding to the tree or from registering the search scope ends
                // here and is treated as an invalid database file.
                Logger.Write(string.Format("{0} - Unable to add database to tree: {1}", __METHOD__, opErr.Message), TraceLevel.Error);
                string message = string.Format(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROMPT_INVALIDDATABASEFILE),
                    ds.DisplayName);
                string caption = StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CAPTION_INVALIDDATABASEFILE);

                // The store is closed before the message box is shown, so it is released even
                // while the user still has the error dialog open.
                mgr.CloseStore(ds);
                MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Logger.MethodEnd(__METHOD__);
            }

        }

        /// <summary>
        /// Returns the primary file of a SharePoint SQL connection string; any other connection
        /// type gives an empty string.
        /// </summary>
        private static string GetDatabaseNameFromConnectionString(OpenStoreCompletedEventArgs eventArgs)
        {
            string databaseName = string.Empty;

            if (eventArgs.ConnectionString is SPSqlLibConnectionStringBuilder)
            {
                databaseName = (eventArgs.ConnectionString as SPSqlLibConnectionStringBuilder).PrimaryFile;
            }

            return databaseName;
        }

        /// <summary>
        /// Runs RBS provider configuration for stores that support it and returns whether opening
        /// should continue; stores without RBS support return true at once.
        /// </summary>
        private bool RBSConfiguration(OpenStoreCompletedEventArgs eventArgs, SharePointProcessManager mgr)
        {
            // Prompt the user for RBS configuration options.
            IRBSDataStore rbsStore = eventArgs.DataStore as IRBSDataStore;
            if (rbsStore != null)
            {
                try
                {
                    // The loop ends only through a return or an exception: answering No to the
                    // resumable prompt runs ConfigureRBSProviders again.
                    while (true)
                    {
                        // Called with a configuration helper object that tells the framework what to do
                        // and where to show UI on error conditions, etc.
                        RBSCommonSupport.RBSConfigurationResult configResult = rbsStore.ConfigureRBSProviders(new RBSConfiguratorUIHelper(
                           displayErrorInvalidFile, providers => continueOpeningWithUnsupportedProviders(providers, GetDatabaseNameFromConnectionString(eventArgs)), displayRbsProviderHelp, this));

                        switch (configResult)
                        {
                            // UserCanceled is the only result that returns false, which makes the
                            // caller close the store.
                            case RBSCommonSupport.RBSConfigurationResult.UserCanceled:
                                return false;

                            case RBSCommonSupport.RBSConfigurationResult.Resumable:
                                // Resumable means configuration failed but opening can go on; Yes
                                // continues, No breaks out of the switch and retries
                                // configuration.
                                if (DialogResult.Yes == MessageBox.Show(this, string.Format(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROMPT_RBSPROVIDERFAILEDCONFIG),
                                GetDatabaseNameFromConnectionString(eventArgs)),
                                StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CAPTION_MISSINGRBSCONFIGURATION), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                                {
                                    return true;
                                }
                                break;

                            case RBSCommonSupport.RBSConfigurationResult.OK:
                                return true;
                        }
                    }
                }
                catch (ERBSUnsupportedProviders legacyProviders)
                {
                    // Legacy providers where found, but ignored.
                    string databaseName = GetDatabaseNameFromConnectionString(eventArgs);

                    // Unsupported legacy providers are reported as a warning with their IDs, and
                    // the method still returns true, so the store opens without them.
                    MessageBox.Show(this, string.Format(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROMPT_INVALIDRBSPROVIDER),
                        databaseName, legacyProviders.ProviderIDs),
                                                        StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CAPTION_RBSWARNING),
                                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);

                }
                catch (ERBSMultipleProviders multipleProviders)
                {
                    // Multiple providers were found.
                    string databaseName = GetDatabaseNameFromConnectionString(eventArgs);

                    // Multiple providers are likewise only reported, with their names, and opening
                    // continues through the return true below.
                    MessageBox.Show(this, string.Format(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROMPT_MULTIPLERBSPROVIDERS),
                        databaseName, multipleProviders.ProviderNames),
                                                        StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CAPTION_RBSWARNING),
                                                        MessageBoxButtons.OK, MessageBoxIcon.Question);

                }
            }

            return true;
        }

        /// <summary>
        /// Shows the help for the defined rbsprovider, or a default options screen.
        /// </summary>
        /// <param name="rbsProviderName"></param>
        private void displayRbsProviderHelp(string rbsProviderName)
        {
            // Provider names are compared case-insensitively under the current culture, e.g.
            // "filestream" picks topic 1008; any name not listed keeps 1000.
            int helpTopic = 1000; // default to options screen
            if (rbsProviderName.Equals("StoragePointRBS", StringComparison.CurrentCultureIgnoreCase))
            {
                helpTopic = 1007;
            }
            else if (rbsProviderName.Equals("Filestream", StringComparison.CurrentCultureIgnoreCase))
            {
                helpTopic = 1008;
            }
            else if (rbsProviderName.Equals("StorSimpleBlobStore", StringComparison.CurrentCultureIgnoreCase))
            {
                helpTopic = 1006;
            }

            helpProvider.ShowHelpTopic(helpTopic);
        }

        /// <summary>
        /// Prompts the user to see if they want to continue with known unsupported providers Loaded
        /// </summary>
        /// <param name="providerList"></param>
        private bool continueOpeningWithUnsupportedProviders(List<string> providerList, string databaseName)
        {
            // Builds a comma-separated list, e.g. ["A", "B"] becomes "A, B"; an empty list gives
            // "" and the prompt still appears.
            string msg = "";
            foreach (string str in providerList)
            {
                // The separator is added only once msg is non-empty, so leading empty entries add
                // no stray comma, e.g. ["", "B"] gives "B".
                if (!string.IsNullOrEmpty(msg))
                    msg += ", ";

                msg += str;
            }

            // Returns true only on Yes; closing the dialog any other way counts as declining to
            // continue.
            return (DialogResult.Yes == MessageBox.Show(this, string.Format(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROMPT_INVALIDRBSPROVIDER),
                                                                    databaseName, msg),
                                                        StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CAPTION_RBSWARNING),
                                                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning));
        }

        /// <summary>
        /// Displays the reason a file can not be loaded
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="reason"></param>
        private void displayErrorInvalidFile(string filePath, int reason)
        {
            // Reason codes 1 to 4 select a specific RBS file error text; any other value,
            // including 0 or a negative, uses the generic text.
            string reasonText;

            switch (reason)
            {
                case 1:
                    reasonText = StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_RBS_ERR_FILESTREAM_IOERROR);
                    break;

                case 2:
                    reasonText = StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_RBS_ERR_FILESTREAM_STRUCTURE);
                    break;

                case 3:
                    reasonText = StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_RBS_ERR_FILESTREAM_TYPEMISMATCH);
                    break;

                case 4:
                    reasonText = StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_RBS_ERR_FILESTREAM_GUIDMISMATCH);
                    break;

                default:
                    reasonText = StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_RBS_ERR_FILESTREAM_GENERIC);
                    break;
            }


            // The file path and the reason text fill the two placeholders of the invalid RBS file
            // prompt.
            MessageBox.Show(this, string.Format(StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROMPT_INVALIDRBSFILE),
                                                filePath, reasonText),
                                                StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CAPTION_INVALIDDATABASEFILE),
                                                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        // OEM
        private UnlicensedDBHandleResult HandleUnlicensedSharePointDatabaseException(string message, System.Data.Common.DbConnectionStringBuilder connectionString, bool oemEnforcementFailure)
        {
            // Starts with the generic operation message and switches to the not-licensed text only
            // when the failure came from OEM enforcement.
            string operationMessage = StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_LIC_ERROR_OPERATION);
            // The import option is always offered in this dialog.
            bool showImport = true;

            if (oemEnforcementFailure)
            {
                operationMessage = StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_LIC_ERROR_SOFTWARE_NOT_LICENSED);
            }

            // Whether the buy-now button appears is decided by SharePointClmSecurity, not by the
            // exception.
            bool showBuyNowButton = SharePointClmSecurity.CheckIfShowBuyNowButton();
            ValnenixMessageBox dlg = new ValnenixMessageBox(
                StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_LIC_CAPTION_ACCESSDENIED),
                operationMessage,
                message,
                showBuyNowButton,
                showImport,
                connectionString,
                System.Windows.Forms.MessageBoxIcon.Asterisk
                );

            // The dialog is modal to this form; its result is returned along with whether the
            // license file changed while it was open.
            DialogResult oem = dlg.ShowDialog(this);

            // Callers in this file discard the returned result and close or abandon the store
            // regardless.
            return new UnlicensedDBHandleResult(dlg.LicenseFileHasChanged, oem);
        }

        private void HandleDataStoreOpenException(string message)
        {
            // The exception message is shown as it is, with only the caption localized.
            MessageBox.Show(this, message, StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CAPTION_PROBLEM_OPENING_SOURCE),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
