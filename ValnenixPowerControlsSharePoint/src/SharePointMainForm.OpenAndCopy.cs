/*
 * Runs the data wizards that pick a source or target store, opens the chosen store behind a modal
 * progress dialog, and decides whether a tree node may be exported, copied to the clipboard or
 * pasted into a target. Source opening goes from RunSourceWizard to OpenSource, which runs a
 * licence retry loop for SPSqlLib connections only. Target opening goes from RunTargetWizard
 * through OpenTarget's licence check to OpenLicensedTarget. CopySharePointObjectToTarget runs its
 * checks in a fixed order before PasteObject, and may reopen the target through
 * OpenTargetDataStore and OpenTarget. All opening and copying goes through the
 * SharePointProcessManager singleton, and AllowDrop is off while a wizard is up.
 */
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Data.SharePoint;
using Valnenix.Diagnostics;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.Types.Exceptions;
using Valnenix.PowerControls.Types.SharePoint;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Windows.Forms;
using Valnenix.PowerControls.Controls.DataWizard;

namespace Valnenix.PowerControls.SharePoint
{
  public partial class SharePointMainForm : Form
  {
    #region Source Wizard

    /// <summary>
    /// Either argument may be null, in which case the wizard gets no preset files or temp path.
    /// </summary>
    private void RunSourceWizard(IEnumerable<string> initialFiles, string tempPath)
    {
      const string methodName = "SharePointMainForm::RunSourceWizard";
      Logger.MethodStart(methodName);

      // OpenSource runs inside this try, so drop stays disabled until the open's progress dialog
      // has closed. The finally turns it back on even if the wizard or the open throws, though
      // MethodEnd below is then skipped.
      try
      {
        // Disable Drop so that it does not interfere with the OK button in the Wizard
        AllowDrop = false;

        // The autoOpenSource field picks the wizard path: SourceOpen when set, SourceOnly
        // otherwise.
        DataWizardForm dataWizardForm = new SharePointDataWizardForm(autoOpenSource ? WizardPath.SourceOpen : WizardPath.SourceOnly, helpProvider);
        if (initialFiles != null)
        {
          dataWizardForm.SetInitialSourceFiles(initialFiles);
        }

        if (tempPath != null)
        {
          dataWizardForm.SetTempPath(tempPath);
        }

        dataWizardForm.StartPosition = FormStartPosition.CenterParent;

        // Show modal form
        DialogResult result = dataWizardForm.ShowDialog(this);

        // Only an OK result with a non-null SourceConnection leads to an open; a cancelled wizard
        // or a missing connection just returns.
        if (DialogResult.OK == result)
        {
          DbConnectionStringBuilder csb = dataWizardForm.SourceConnection;

          if (csb != null)
          {
            OpenSource(csb);
          }
        }
      }
      finally
      {
        AllowDrop = true;
      }

      Logger.MethodEnd(methodName);
    }

    /// <summary>
    /// Opens a source connection asynchronously and blocks until the progress dialog closes; the
    /// result is delivered through processManager_OpenSourceCompleted rather than a return value.
    /// </summary>
    private void OpenSource(DbConnectionStringBuilder dbConnectionString)
    {
      const string methodName = "SharePointMainForm::OpenSource";
      Logger.MethodStart(methodName);
      try
      {
        // The licence gate applies only to SPSqlLibConnectionStringBuilder connections; any other
        // builder type is opened without it. The early return still logs MethodEnd through the
        // finally.
        if (dbConnectionString is SPSqlLibConnectionStringBuilder && !LicenseChecksAllowDBToBeOpened(dbConnectionString))
        {
          return;
        }

        //Build Dictionary of Valnenix status codes to resources
        Dictionary<string, string> progressLabelMappings = new Dictionary<string, string>();
        // Keys are status codes the async operation reports, and each maps to expanded resource
        // text for the progress dialog. Dictionary.Add throws ArgumentException on a repeated key,
        // so each key must appear once.
        progressLabelMappings.Add("Valnenix.Data.SharePoint.ScanningLogsProgress", StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_SCANNINGLOGS));
        progressLabelMappings.Add("Valnenix.Data.SharePoint.PrescanningLogsProgress", StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_PRESCANNINGLOGS));
        progressLabelMappings.Add("Valnenix.Data.SharePoint.HashingProgress", StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_HASHINGLOGS));
        progressLabelMappings.Add("Valnenix.Data.SharePoint.GetContentDatabases", StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_GETCONTENTDATABASES));
        progressLabelMappings.Add("Valnenix.Data.SqlStore.ScanningLogsProgress", StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_SCANNINGLOGS_SQL));
        progressLabelMappings.Add("Valnenix.Data.SqlStore.PrescanningLogsProgress", StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_PRESCANNINGLOGS_SQL));
        progressLabelMappings.Add("Valnenix.Data.SqlStore.HashingProgress", StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_HASHINGLOGS_SQL));
        progressLabelMappings.Add("Valnenix.Data.SqlStore.GetTables", StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_GETCONTENTDATABASES_SQL));

        //Create Async operation object and attach event to async operation
        SharePointProcessManager processManager = SharePointProcessManager.GetInstance();

        //Create new progress dialog and attach event to display the catalog analysis warning
        ProgressDialog progressDialog = new ProgressDialog();
        // Subscribing before OpenSourceAsync creates the operation puts the handler on the
        // singleton before any completion can be raised.
        processManager.OpenSourceCompleted += processManager_OpenSourceCompleted;

        //Create async opertation based off given data store connection string and attach status map to operation
        IAsyncOperation openOp = processManager.OpenSourceAsync(dbConnectionString);
        // The mappings must be set before ShowDialog starts the operation, or early status codes
        // would have no label.
        openOp.ProgressLabelMappings = progressLabelMappings;

        progressDialog.ShowTipOfTheDay = false;

        // Start the operation and wait for the dialog to close
        progressDialog.ShowDialog(this, openOp);
        // ShowDialog with an owner is modal; WaitOne then blocks this thread until the dialog
        // signals ClosedEvent, so callers such as RunSourceWizard continue only after the dialog
        // is gone.
        progressDialog.ClosedEvent.WaitOne();
      }
      finally
      {
        Logger.MethodEnd(methodName);
      }
    }

    /// <summary>
    /// Returns true only when DatabaseLicensingChecksAreGood returns true on some pass. The loop
    /// repeats only while nothing has opened and the latest unlicensed-database result says the
    /// licence file changed and the user chose Retry.
    /// </summary>
    private bool LicenseChecksAllowDBToBeOpened(DbConnectionStringBuilder dbConnectionString)
    {
      bool dbOpened = false;
      UnlicensedDBHandleResult unlicensedDbHandleResult = new UnlicensedDBHandleResult();
      // A do-while, so the licensing check always runs at least once.
      do
      {
        try
        {
          // A false result is logged and does not set dbOpened; the loop condition then decides
          // whether to try again.
          if (!SharePointClmSecurity.DatabaseLicensingChecksAreGood(this, dbConnectionString))
          {
            Logger.Write(StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_OPEN_STORE), TraceLevel.Info);
          }
          else
          {
            dbOpened = true;
          }
        }
        catch (DataStoreOpenException dfe)
        {
          // A store open failure is passed on for display and logged; it does not change
          // unlicensedDbHandleResult.
          HandleDataStoreOpenException(dfe.Message);
          Logger.Write(dfe.Message, TraceLevel.Info);
        }
        catch (UnlicensedSharePointDatabaseException e)
        {
          // The handler's result, built from the message and OemEnforcementFailure, is what the
          // loop condition reads to decide on a retry.
          unlicensedDbHandleResult = HandleUnlicensedSharePointDatabaseException(e.Message, dbConnectionString, e.OemEnforcementFailure);
          Logger.Write(e.Message, TraceLevel.Info);
        }
      } while (!dbOpened && unlicensedDbHandleResult.LicenseFileHasChanged && unlicensedDbHandleResult.LicenseInfoDialogResult == DialogResult.Retry);

      // False means the caller must not open the store.
      return dbOpened;
    }

    #endregion

    #region Target Wizard

    /// <summary>
    /// Mirrors RunSourceWizard for targets: TargetOnly path, no preset files or temp path, and
    /// AllowDrop restored in the finally.
    /// </summary>
    private void RunTargetWizard()
    {
      const string methodName = "SharePointMainForm::RunTargetWizard";
      Logger.MethodStart(methodName);

      try
      {
        // Disable Drop so that it does not interfere with the OK button in the Wizard
        AllowDrop = false;

        // Open up SharePoint version of Data Wizard
        DataWizardForm dataWizardForm = new SharePointDataWizardForm(WizardPath.TargetOnly, helpProvider);
        dataWizardForm.StartPosition = FormStartPosition.CenterParent;

        // Show modal form
        DialogResult result = dataWizardForm.ShowDialog(this);

        // Both an OK result and a non-null TargetConnection are needed; otherwise nothing is
        // opened.
        if ((DialogResult.OK == result) && (dataWizardForm.TargetConnection != null))
        {
          OpenTarget(dataWizardForm.TargetConnection);
        }
      }
      finally
      {
        AllowDrop = true;
      }

      Logger.MethodEnd(methodName);
    }

    /// <summary>
    /// Licence gate for every target open, including the reopen requested by OpenTargetDataStore.
    /// </summary>
    private void OpenTarget(DbConnectionStringBuilder csb)
    {
      const string methodName = "SharePointMainForm::OpenTarget";
      Logger.MethodStart(methodName);

      // If licensing fails, the expanded STR_LIC_ERROR_OPEN_STORE text is given to
      // ValidateLicensing and logged with MethodEnd, and the target is not opened.
      if (!SharePointClmSecurity.ValidateLicensing(this, StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_OPEN_STORE), null, false))
      {
        Logger.MethodEnd(methodName, StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_OPEN_STORE));
        return;
      }

      // Reached only after ValidateLicensing returned true.
      OpenLicensedTarget(csb);

      Logger.MethodEnd(methodName);
    }

    /// <summary>
    /// Opens a target once the licence check has passed, behind a progress dialog.
    /// </summary>
    private void OpenLicensedTarget(DbConnectionStringBuilder csb)
    {
      // Display progress dialog box while target is being opened...
      Dictionary<string, string> progressLabelMappings = new Dictionary<string, string>();
      // A target open maps just one status code, GetContentDatabases, unlike the eight a source
      // open maps.
      progressLabelMappings.Add("Valnenix.Data.SharePoint.GetContentDatabases", StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_GETCONTENTDATABASES));
      ProgressDialog progressDialog = new ProgressDialog();

      SharePointProcessManager processManager = SharePointProcessManager.GetInstance();
      // As in OpenSource, the completion handler is attached before the operation is created, so
      // the completion cannot be missed.
      processManager.OpenTargetCompleted += processManager_OpenTargetCompleted;
      // The returned operation is not running yet; ShowDialog below starts it.
      IAsyncOperation openOp = processManager.OpenTargetAsync(csb);
      // Set before ShowDialog so the first reported status already has its label.
      openOp.ProgressLabelMappings = progressLabelMappings;

      progressDialog.ShowTipOfTheDay = false;

      // Start the operation and wait for the dialog to close
      progressDialog.ShowDialog(this, openOp);
      // Blocks until the dialog signals ClosedEvent, so OpenTarget and its callers continue only
      // after the open has finished or the dialog was closed.
      progressDialog.ClosedEvent.WaitOne();
    }

    #endregion

    #region Export Node

    /// <summary>
    /// Exports a node only when AllowExport permits it for the tree the node came from, the node is
    /// a PowerControlsTreeNode and its object reports the Export operation; every other case
    /// returns silently.
    /// </summary>
    private void ExportNode(ValnenixTreeView tv, ValnenixTreeNode node)
    {
      const string methodName = "SharePointMainForm.ExportNode";
      Logger.MethodStart(methodName);

      // A null tree view leaves the focus as None, which AllowExport then judges.
      PowerControlsStaticFunctions.FocusedControl focusedControl = PowerControlsStaticFunctions.FocusedControl.None;

      if (tv != null)
      {
        // Any tree other than sourceTreeView counts as the target tree.
        if (tv.Equals(sourceTreeView))
        {
          focusedControl = PowerControlsStaticFunctions.FocusedControl.SourceTree;
        }
        else
        {
          focusedControl = PowerControlsStaticFunctions.FocusedControl.TargetTree;
        }
      }

      if (AllowExport(focusedControl))
      {
        Controls.PowerControlsTreeNode pcNode = node as Controls.PowerControlsTreeNode;
        if (pcNode != null)
        {
          // Masks the returned flags with Export and compares, so extra flags do not matter. For
          // example, flags holding Export and Copy mask to Export and pass, while flags without
          // the Export bit mask to zero and skip the export.
          if ((pcNode.PcObject.GetOperationsAllowed(Types.Enumerations.Operations.Export) & Types.Enumerations.Operations.Export) == Types.Enumerations.Operations.Export)
          {
            // The form is passed as owner, along with the tree image list and help provider.
            SharePointProcessManager.ExportObject(pcNode.PcObject, this, treeViewImageList, helpProvider);
          }
        }
      }

      Logger.MethodEnd(methodName);
    }

    #endregion

    #region Copy Node To Clipboard

    /// <summary>
    /// Adds a node's object to the shared clipboard, using the same tree-to-focus mapping as
    /// ExportNode. Unlike ExportNode, a node whose object does not allow Copy gets an error box
    /// rather than a silent return.
    /// </summary>
    private void CopyNodeToClipboard(ValnenixTreeView tv, ValnenixTreeNode node)
    {
      const string methodName = "SharePointMainForm.CopyNodeToClipboard";
      Logger.MethodStart(methodName, tv, node);

      PowerControlsStaticFunctions.FocusedControl focusedControl = PowerControlsStaticFunctions.FocusedControl.None;

      if (tv != null)
      {
        if (tv.Equals(sourceTreeView))
        {
          focusedControl = PowerControlsStaticFunctions.FocusedControl.SourceTree;
        }
        else
        {
          focusedControl = PowerControlsStaticFunctions.FocusedControl.TargetTree;
        }
      }

      if (AllowCopy(focusedControl))
      {
        Controls.PowerControlsTreeNode selectedNode = node as Controls.PowerControlsTreeNode;
        if (selectedNode != null)
        {
          if ((selectedNode.PcObject.GetOperationsAllowed(Types.Enumerations.Operations.Copy) & Types.Enumerations.Operations.Copy) == Types.Enumerations.Operations.Copy)
          {
            // This only places the object on the clipboard singleton; pasting happens elsewhere.
            SharePointClipboard.GetInstance().AddClipboardData(selectedNode.PcObject);
          }
          else
          {
            // The node's display text fills the {0} placeholder of the unsupported-copy message.
            System.Windows.Forms.MessageBox.Show(this, string.Format(StringExpander.ExpandTokenisedString(Resources.STR_COPY_UNSUPPORTED_STATUS), selectedNode.Text), StringExpander.ExpandTokenisedString(Resources.STR_CANNOT_COPY), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
          }
        }
      }

      Logger.MethodEnd(methodName);
    }

    /// <summary>
    /// Returns true only when the target's heartbeat token is Valid and IsActsVersionSupported
    /// accepts the response. Every false path logs, shows an error box with no owner window and
    /// ends the method log with false.
    /// </summary>
    private static bool CheckCopyHeartbeat(ISharePointWSDataProvider dataProvider)
    {
      const string methodName = "SharePointMainForm.CheckHeartbeat";
      Logger.MethodStart(methodName);
      try
      {
        // Any exception from the heartbeat call or the version check lands in the catch below and
        // is treated as service unavailable.
        Service.Types.HeartbeatResponse response = dataProvider.Heartbeat();
        // Any token status other than Valid goes to the service-not-available branch.
        if (response.TokenStatus == Service.Types.TokenStatus.Valid)
        {
          // Ensure that copy service version in Database Inspector is not newer than the Copy Service version in the Database
          if (!PowerControlsStaticFunctions.IsActsVersionSupported(response))
          {
            // Show MessageBox indicating copy service is not available...
            Logger.Write(string.Format("{0} - Copy Service version not supported: {1} to {2}.", methodName, response.ServiceVersion, response.ServiceMaxVersion), TraceLevel.Error);
            // The supported-version range from the response is logged above; the box shows only
            // the fixed resource text.
            System.Windows.Forms.MessageBox.Show(StringExpander.ExpandTokenisedString(Resources.STR_ERROR_COPY_SERVICE_NOT_SUPPORTED), StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_COPY_SERVICE_NOT_SUPPORTED), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            Logger.MethodEnd(methodName, false);
            return false;
          }
        }
        else
        {
          // Show MessageBox indicating copy service is not available...
          Logger.Write(string.Format("{0} - Invalid token.", methodName), TraceLevel.Error);
          System.Windows.Forms.MessageBox.Show(StringExpander.ExpandTokenisedString(Resources.STR_ERROR_COPY_SERVICE_NOT_AVAILABLE), StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_COPY_SERVICE_NOT_AVAILABLE), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
          Logger.MethodEnd(methodName, false);
          return false;
        }
      }
      catch (Exception ex)
      {
        // Show MessageBox indicating copy service is not available...
        Logger.Write(string.Format("{0} - Exception {1}", methodName, ex.Message), TraceLevel.Error);
        System.Windows.Forms.MessageBox.Show(StringExpander.ExpandTokenisedString(Resources.STR_ERROR_COPY_SERVICE_NOT_AVAILABLE), StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_COPY_SERVICE_NOT_AVAILABLE), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        Logger.MethodEnd(methodName, false);
        return false;
      }

      Logger.MethodEnd(methodName, true);
      return true;
    }

    /// <summary>
    /// Returns false after telling the user when AllowCopyVersionCheck denies the copy, and true
    /// otherwise. Two settings flags control whether experience downgrades and unsupported upgrades
    /// are disabled. newSiteUrl is only used for the SiteCollectionToSiteOverwrite message.
    /// </summary>
    private static bool CheckSourceAndTargetVersionForCopy(object sourceObject, bool isNewSiteCollectionCopy, Service.Types.TargetInformation targetInformation, string newSiteUrl = "")
    {
      Types.SharePoint.SharePointCopyManagerProvider.CopyDeniedReason reason;
      if (!Types.SharePoint.SharePointCopyManagerProvider.AllowCopyVersionCheck(sourceObject, global::Valnenix.PowerControls.SharePoint.Properties.Settings.Default.DisableExperienceDowngradeCopy, global::Valnenix.PowerControls.SharePoint.Properties.Settings.Default.DisableUnsupportedUpgradeCopy, targetInformation, isNewSiteCollectionCopy, out reason))
      {
        Uri helpLinkUri = null;
        string errorMessage = string.Empty;
        // A denial reason not listed here leaves errorMessage empty and helpLinkUri null, so a
        // plain box with empty text is shown.
        switch (reason)
        {
          case global::Valnenix.PowerControls.Types.SharePoint.SharePointCopyManagerProvider.CopyDeniedReason.Downgrade:
            errorMessage = StringExpander.ExpandTokenisedString(Resources.STR_ERROR_COPY_VERSION_DOWNGRADE_NOT_SUPPORTED);
            break;
          case global::Valnenix.PowerControls.Types.SharePoint.SharePointCopyManagerProvider.CopyDeniedReason.UnsupportedUpgrade:
            // The target's build number is resolved to a SharePoint version. Subscription Edition,
            // 2019 and 2016 get their own text and feedback link; any other version gets generic
            // text and no link.
            switch (new VersionResolver().GetSPVersionForBuild(targetInformation.SharePointBuildVersion))
            {
              case global::Valnenix.PowerControls.Types.SharePoint.SPDeployment.SharePointVersion.SharePointSubscriptionEdition:
                errorMessage = StringExpander.ExpandTokenisedString(Resources.STR_ERROR_COPY_VERSION_UPGRADE_TO_SubscriptionEdition_NOT_SUPPORTED);
                helpLinkUri = PowerControlsStaticFunctions.GetFeedbackLink(global::Valnenix.Controls.UserFeedbackUrlGenerator.OperationId.UpgradeToSubscriptionEdition);
                break;
              case global::Valnenix.PowerControls.Types.SharePoint.SPDeployment.SharePointVersion.SharePoint2019:
                errorMessage = StringExpander.ExpandTokenisedString(Resources.STR_ERROR_COPY_VERSION_UPGRADE_TO_2019_NOT_SUPPORTED);
                helpLinkUri = PowerControlsStaticFunctions.GetFeedbackLink(global::Valnenix.Controls.UserFeedbackUrlGenerator.OperationId.UpgradeTo2019);
                break;
              case global::Valnenix.PowerControls.Types.SharePoint.SPDeployment.SharePointVersion.SharePoint2016:
                errorMessage = StringExpander.ExpandTokenisedString(Resources.STR_ERROR_COPY_VERSION_UPGRADE_TO_2016_NOT_SUPPORTED);
                helpLinkUri = PowerControlsStaticFunctions.GetFeedbackLink(global::Valnenix.Controls.UserFeedbackUrlGenerator.OperationId.UpgradeTo2016);
                break;
              default:
                errorMessage = StringExpander.ExpandTokenisedString(Resources.STR_ERROR_COPY_VERSION_UPGRADE_NOT_SUPPORTED);
                break;
            }
            break;
          case global::Valnenix.PowerControls.Types.SharePoint.SharePointCopyManagerProvider.CopyDeniedReason.SiteCollectionToSite:
            errorMessage = StringExpander.ExpandTokenisedString(Resources.STR_ERROR_COPY_SITE_COLLECTION_TO_SITE_COPY_NOT_SUPPORTED);
            helpLinkUri = PowerControlsStaticFunctions.GetFeedbackLink(global::Valnenix.Controls.UserFeedbackUrlGenerator.OperationId.CopySiteCollectionToSite);
            break;
          case global::Valnenix.PowerControls.Types.SharePoint.SharePointCopyManagerProvider.CopyDeniedReason.SiteCollectionToSiteOverwrite:
            // newSiteUrl fills {0}. CopySiteCollectionToTargetRoot passes " " + WebApplicationUrl
            // + "/" + EnteredPath, so a web application W and path P give " W/P", with the leading
            // space separating it from the preceding text.
            errorMessage = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_ERROR_COPY_SITE_COLLECTION_TO_SITE_COPY_NOT_SUPPORTED_OVERWRITE), newSiteUrl);
            helpLinkUri = PowerControlsStaticFunctions.GetFeedbackLink(global::Valnenix.Controls.UserFeedbackUrlGenerator.OperationId.CopySiteCollectionToSite);
            break;
        }

        // Reasons that set a feedback link get a LinkMessageBox carrying the link; the rest get a
        // plain MessageBox with the same caption.
        if (helpLinkUri != null)
        {
          LinkMessageBox.Show(errorMessage, StringExpander.ExpandTokenisedString(Resources.STR_CANNOT_COPY), PowerControlsStaticFunctions.GetFeedbackLinkText(), helpLinkUri, MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
        }
        else
        {
          System.Windows.Forms.MessageBox.Show(errorMessage, StringExpander.ExpandTokenisedString(Resources.STR_CANNOT_COPY), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
        }

        return false;
      }

      return true;
    }

    /// <summary>
    /// Returns false to cancel a site copy, after showing a message or a cancelled dialog. On
    /// success it may have changed the ref arguments, including targetObject, which the caller then
    /// uses for the paste.
    /// </summary>
    private bool DoSiteCopyChecks(Types.SharePoint.SharePointSite sourceSite, ref Types.IPowerControlsObject targetObject,
      Controls.PowerControlsTreeNode sharePointTargetNode, Service.Types.TargetInformation targetInformation,
      ref string targetDirName, ref string targetLeafName, ref string targetSiteCollectionUrl, ref bool existingTargetSiteCollection)
    {
      // Sites that are not provisioned cannot be copied at all.
      if (!sourceSite.Provisioned)
      {
        System.Windows.Forms.MessageBox.Show(StringExpander.ExpandTokenisedString(Resources.STR_ERR_NO_TEMPLATED_SITE_COLLECTION), StringExpander.ExpandTokenisedString(Resources.STR_CANNOT_COPY), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        return false;
      }
      else
      {
        // If the target object is NOT (web application) webs node
        if (!(targetObject is Types.IPowerControlsDataStore))
        {
          // If the leaf name isn't populated then the user is trying to paste a site collection into a different site.
          // In this case we need to prompt the user to ask for the Name for the new site.
          if (string.IsNullOrEmpty(sourceSite.LeafName))
          {
            SharePointEnterSiteNameForm nameForm = new SharePointEnterSiteNameForm(helpProvider);
            // The name dialog has no owner window; its SiteName becomes the leaf name of the new
            // site.
            if (nameForm.ShowDialog() == DialogResult.OK)
            {
              targetLeafName = nameForm.SiteName;
            }
            else
            {
              // On cancel, OpenTargetDataStore does anything only if targetObject is a
              // SharePointWSDataStore that the process manager no longer holds.
              OpenTargetDataStore(targetObject);
              return false;
            }
          }
        }
        else
        {
          // If the target is a data store then it means the target is the root

          // What if the source is not a parent site collection?
          if (sourceSite.ParentWebId != null)
          {
            // Only a site with a null ParentWebId may be pasted onto the data store node; any
            // other site is refused with a feedback link.
            LinkMessageBox.Show(StringExpander.ExpandTokenisedString(Resources.STR_ERR_ONLY_PARENT_SITES_ALLOWED_TO_DATASTORE), StringExpander.ExpandTokenisedString(Resources.STR_CANNOT_COPY), PowerControlsStaticFunctions.GetFeedbackLinkText(), PowerControlsStaticFunctions.GetFeedbackLink(global::Valnenix.Controls.UserFeedbackUrlGenerator.OperationId.CopySiteCollectionToTargetRoot), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            return false;
          }
          else
          {
            DbSelectorResult dbSelectorResult;

            // The node's object is cast to SharePointWSDataStore inside, so any other type would
            // throw InvalidCastException. A false result means the user cancelled the database
            // selector.
            if (!CopySiteCollectionToTargetRoot(sharePointTargetNode.PcObject, sourceSite, targetInformation, helpProvider, out dbSelectorResult))
            {
              return false;
            }

            // The selector's choices replace the caller's values, so the paste goes to the newly
            // picked data store and path, and is flagged when that site collection already exists.
            targetObject = dbSelectorResult.NewTargetDataStore;
            targetDirName = dbSelectorResult.DirName;
            targetLeafName = dbSelectorResult.LeafName;
            targetSiteCollectionUrl = dbSelectorResult.TargetSiteCollectionUrl;
            existingTargetSiteCollection = dbSelectorResult.TargetAlreadyExists;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Shows the content database selector until the user cancels or accepts a choice. When the
    /// chosen site collection already exists, a version check runs with isNewSiteCollectionCopy
    /// false. If that check refuses the copy, the selector is shown again. result is null whenever
    /// false is returned.
    /// </summary>
    private bool CopySiteCollectionToTargetRoot(Types.IPowerControlsObject powerControlsObject, Types.SharePoint.SharePointSite sourceSite, Service.Types.TargetInformation targetInformation, global::Valnenix.Help.HelpProvider.IHelpProvider helpProvider, out DbSelectorResult result)
    {
      //Typecast target node's PowerControls datastore, we have already ensured in the caller that we can do this...
      do
      {
        //Retrieve new copy target information from database picker dialog...
        SharePointContentDatabaseSelector dbSelectorForm = new SharePointContentDatabaseSelector((Types.SharePoint.SharePointWSDataStore)powerControlsObject, sourceSite, targetInformation, helpProvider, useErrorProvider: true);

        //If the user hit OK, continue with copy operation... otherwise return...
        if (dbSelectorForm.ShowDialog() == DialogResult.OK)
        {
          // New site collections skip this check; only an existing target is version-checked
          // against its own NewTargetInformation.
          if (dbSelectorForm.TargetAlreadyExists && !CheckSourceAndTargetVersionForCopy(sourceSite, false, dbSelectorForm.NewTargetInformation, " " + dbSelectorForm.WebApplicationUrl + "/" + dbSelectorForm.EnteredPath))
          {
            // Version check denied copy. Rerun the Site Collection DB selector form.
            continue;
          }

          result = new DbSelectorResult(dbSelectorForm);
          return true;
        }
        // Any result other than OK leaves the loop and returns false.
        break;
      }
      while (true);

      result = null;
      return false;
    }

    /// <summary>
    /// Runs the copy checks in order: heartbeat, version, site locks, authentication mode, then
    /// site-specific checks. It stops at the first failure and then pastes. sourceObject drives
    /// every check while source is what PasteObject receives. A null targetProvider skips the first
    /// three checks and leaves targetInformation null, which also skips the authentication check.
    /// </summary>
    private void CopySharePointObjectToTarget(object source, object sourceObject, Types.IPowerControlsObject targetObject, global::Valnenix.Data.SharePoint.ISharePointWSDataProvider targetProvider, Controls.PowerControlsTreeNode targetNode)
    {
      const string methodName = "SharePointProcessManager.CopySharePointObject";
      Logger.MethodStart(methodName);

      try
      {
        // Stays null when there is no target provider; DoSiteCopyChecks then receives null.
        Service.Types.TargetInformation targetInformation = null;

        if (targetProvider != null)
        {
          if (!CheckCopyHeartbeat(targetProvider))
          {
            // heartbeat checks failed.
            return;
          }

          targetInformation = targetProvider.TargetInformation();

          // Pasting onto a SharePointWSDataStore counts as a new site collection copy for the
          // version check.
          if (!CheckSourceAndTargetVersionForCopy(sourceObject, targetObject is Types.SharePoint.SharePointWSDataStore, targetInformation))
          {
            // Version check denied copy.
            return;
          }

          // Locks stop the copy only when the target is not a data store. The log names the first
          // set flag, checked in the order write, read-only, read, but the user always sees the
          // same read-only lock message.
          if (targetInformation.siteLockReadLocked ||
              targetInformation.siteLockReadOnly ||
              targetInformation.siteLockWriteLocked)
          {
            if (!(targetObject is Types.SharePoint.SharePointWSDataStore))
            {
              if (targetInformation.siteLockWriteLocked)
              {
                Logger.Fail(string.Format("{0} - target Site '{1}' has the AddingContentPrevented flag set.  Copy operation will fail.", methodName, targetProvider.SiteCollectionUrl), false);
              }
              else if (targetInformation.siteLockReadOnly)
              {
                Logger.Fail(string.Format("{0} - target Site '{1}' has the ReadOnly flag set.  Copy operation will fail.", methodName, targetProvider.SiteCollectionUrl), false);
              }
              else if (targetInformation.siteLockReadLocked)
              {
                Logger.Fail(string.Format("{0} - target Site '{1}' has the NoAccess flag set.  Copy operation will fail.", methodName, targetProvider.SiteCollectionUrl), false);
              }
              global::System.Windows.Forms.MessageBox.Show(string.Format(global::Valnenix.Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(global::Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_TARGET_SITE_COLLECTION_READ_ONLY_LOCK), targetProvider.SiteCollectionUrl), global::Valnenix.Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(global::Valnenix.PowerControls.SharePoint.Properties.Resources.STR_CAPTION_ACCESSDENIED), global::System.Windows.Forms.MessageBoxButtons.OK, global::System.Windows.Forms.MessageBoxIcon.Asterisk);
              return;
            }
          }
        }

        // The == binds before ^, so this tests whether exactly one side has claims-based
        // authentication. For example, a target reporting Yes and a source without claims support
        // gives true ^ false = true, and the copy is refused below the minimum build when the
        // source lacks mixed authentication. Data store targets and a null targetInformation are
        // exempt.
        if (targetInformation != null && targetInformation.SharePointBuildVersion < PowerControlsStaticFunctions.GetMinVersionMixedModeAuthenticationCopy() 
          && !(targetObject is Types.SharePoint.SharePointWSDataStore) && targetInformation.siteHasClaimsBasedAuthenticationSupport == Service.Types.CBAState.Yes ^ PowerControlsStaticFunctions.SourceHasClaimsBasedAuthenticationSupport(sourceObject) 
          && !PowerControlsStaticFunctions.SourceHasMixedAuthenticationSupport(sourceObject))
        {
          MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_MIXED_AUTHENTICATION_MODES_ON_COPY_TEXT),
                              StringExpander.ExpandTokenisedString(Resources.STR_MIXED_AUTHENTICATION_MODES_ON_COPY_CAPTION),
                              MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
          return;
        }

        // True when the copy may go ahead. Non-site sources skip the site checks and keep it true.
        bool copyAllowed = true;
        // These stay null or false for non-site sources, so PasteObject gets no new name, path or
        // site collection URL.
        string targetDirName = null;
        string targetLeafName = null;
        string targetSiteCollectionUrl = null;
        bool existingTargetSiteCollection = false;

        if (sourceObject is Types.SharePoint.SharePointSite)
        {
          Types.SharePoint.SharePointSite sourceSite = sourceObject as Types.SharePoint.SharePointSite;

          // Can replace targetObject with the data store picked in the selector, and fill the
          // name, path, URL and already-exists values.
          copyAllowed = DoSiteCopyChecks(sourceSite, ref targetObject, targetNode, targetInformation, ref targetDirName,
              ref targetLeafName, ref targetSiteCollectionUrl, ref existingTargetSiteCollection);
        }

        if (copyAllowed)
        {
          // Copy options are fixed here: all security, versions ignored, all user info dates
          // imported; the user is not asked.
          Service.Types.CopyOptions copyOptions = new Service.Types.CopyOptions(false, Service.Types.SPXIncludeSecurity.All, Service.Types.SPXUpdateVersions.Ignore, Service.Types.SPXImportUserInfoDateTimeOption.ImportAll);

          Types.ProcessDataOptions processDataOptions = SharePointProcessManager.CreateProcessDataOptionsForCopy(copyOptions, targetDirName, targetLeafName, targetSiteCollectionUrl, existingTargetSiteCollection);
          // Runs the paste as a Copy process with the form as owner and returns a status code.
          Types.SharePoint.Enumerations.SharePointProcessStatus result = SharePointProcessManager.PasteObject(global::Valnenix.PowerControls.Types.Enumerations.ProcessType.Copy, source, targetObject, processDataOptions, this);

          // After pasting onto a data store, the target is reopened unless the status shows that
          // an open already succeeded or failed during the paste.
          if ((targetObject is Types.IPowerControlsDataStore) && result != Types.SharePoint.Enumerations.SharePointProcessStatus.DataStoreOpenFailed && result != Types.SharePoint.Enumerations.SharePointProcessStatus.DataStoreOpenSucceeded)
          {
            OpenTargetDataStore(targetObject);
          }
        }
      }
      finally
      {
        // Runs on every early return above, so the method log is always closed.
        Logger.MethodEnd(methodName);
      }
    }

    /// <summary>
    /// Reopens a target data store only when it is a SharePointWSDataStore and the process manager
    /// has no data store under its Key. That reopen goes through OpenTarget, so the licence check
    /// runs again. A store that is still open, or any other object type, is left alone.
    /// </summary>
    private void OpenTargetDataStore(Types.IPowerControlsObject targetObject)
    {
      Types.SharePoint.SharePointWSDataStore targetDataStore = targetObject as Types.SharePoint.SharePointWSDataStore;
      if (targetDataStore == null)
      {
        return;
      }

      Types.SharePoint.SharePointWSDataStore dataStore = (Types.SharePoint.SharePointWSDataStore)SharePointProcessManager.GetInstance().GetDataStoreByKey(targetDataStore.Key);
      if (dataStore == null)
      {
        OpenTarget(targetDataStore.ConnectionString);
      }
    }

    #endregion

  }
}
