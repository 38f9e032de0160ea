/*
 * Tracks per-object results of a SharePoint process run and turns them into per-type counts of
 * initial, successful, duplicate and errored objects. Callers report each object through
 * AddUpdateStatus, which keeps one ObjectInfo per ID with its statuses newest first and marks the
 * cached totals stale. The SuccessfulCounts, DuplicateCounts and ErroredCounts getters recompute
 * all three together when stale, and the many Initial, Processed, Duplicate and Errored properties
 * each read one type from them. ClearResults drops reported statuses, while ResetCounters also
 * resets initial counts and the two prompt states.
 */
using System;
using System.Collections.Generic;
using Valnenix.Controls;
using Valnenix.PowerControls.Controls.ProcessManager;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SharePoint.Enumerations;
using Types = Valnenix.PowerControls.Controls.ProcessManager;

namespace Valnenix.PowerControls.SharePoint.ProcessManager
{
    /// <summary>
    /// Bundles the target site, directory and leaf names, and whether the target site collection
    /// already exists, into one object.
    /// </summary>
    class CopyCountContentsState
    {
        public CopyCountContentsState(IPowerControlsObject targetSite, string targetDirName, string targetLeafName, bool existingTargetSiteCollection)
        {
            TargetLeafName = targetLeafName;
            TargetSite = targetSite;
            TargetDirName = targetDirName;
            ExistingTargetSiteCollection = existingTargetSiteCollection;
        }
        public IPowerControlsObject TargetSite { get; set; }
        public string TargetLeafName { get; set; }
        public string TargetDirName { get; set; }
        public bool ExistingTargetSiteCollection { get; set; }
    }


    /// <summary>
    /// Result record for one object ID. Statuses is newest first, so Statuses[0] is the latest
    /// result; SecondaryType is set only when the same ID is reported as both Item and Folder.
    /// </summary>
    class ObjectInfo
    {
        internal System.Guid ID = System.Guid.Empty;
        internal PowerControlsObjectType Type;
        internal PowerControlsObjectType SecondaryType;
        internal List<SharePointProcessStatus> Statuses = new List<SharePointProcessStatus>();

        internal ObjectInfo(System.Guid id, PowerControlsObjectType type, SharePointProcessStatus status)
        {
            ID = id;
            Type = type;
            Statuses.Add(status);
        }
    }

    internal class SharePointProcessSessionInfo : 
        ProcessSessionInfoBase
    {
        /// <summary>
        /// One entry per distinct object ID; its Count is the processed-so-far figure.
        /// </summary>
        private Dictionary<System.Guid, ObjectInfo> statuses = new Dictionary<System.Guid, ObjectInfo>();
        
        private Valnenix.PowerControls.Controls.ProcessManager.CopyOverwriteState overwriteRecycleBinItemState;
        private CopyCriticalIssueState siteFeatureNotFoundState;
        private bool calculationNeeded = true;                  // indicates if the process statistics calculations needed

        /// <summary>
        /// Constructor
        /// </summary>
        public SharePointProcessSessionInfo()
        {
            _progressWindow = null;
            initialCounts = new ObjectCounts();
            duplicateCounts = new ObjectCounts();
            erroredCounts = new ObjectCounts();
            successfulCounts = new ObjectCounts();
        }

        #region Methods
        public override void SetInitialCounts(ObjectCounts counts)
        {
            // Stores a new ObjectCounts built from counts rather than keeping the caller's
            // instance.
            initialCounts = new ObjectCounts(counts);
        }

        public override void ClearResults()
        {
            base.ClearResults();

            statuses.Clear();

            successfulCounts.Reset();
            duplicateCounts.Reset();
            erroredCounts.Reset();

            // Forces the next read of the result counts to recompute from the now empty statuses.
            calculationNeeded = true;
        }

        /// <summary>
        /// Reset the processing counters
        /// </summary>
        public override void ResetCounters()
        {
            base.ResetCounters();
            // Clears reported statuses and result counts; initial counts and the two prompt states
            // are reset only here, not in ClearResults.
            ClearResults();

            statuses.Clear();
            initialCounts.Reset();

            overwriteRecycleBinItemState = Valnenix.PowerControls.Controls.ProcessManager.CopyOverwriteState.Unset;
            siteFeatureNotFoundState = CopyCriticalIssueState.Prompt;
        }

        protected override int CalculateCountsProcessedSoFar()
        {
            // Counts distinct objects reported, whatever their status; repeated reports for one ID
            // count once.
            return statuses.Count;
        }

        /// <summary>
        /// The type given on the first report stays the primary type for that ID; later reports
        /// prepend their status and, if they switch between Item and Folder, set SecondaryType. For
        /// example, an ID reported as Item with Successful and then as Folder with Duplicate ends
        /// with Statuses [Duplicate, Successful], Type Item and SecondaryType Folder.
        /// </summary>
        public void AddUpdateStatus(System.Guid id, PowerControlsObjectType type, SharePointProcessStatus status)
        {
            calculationNeeded = true;
            if (!statuses.ContainsKey(id))
            {
                statuses.Add(id, new ObjectInfo(id, type, status));
            }
            else
            {
                statuses[id].Statuses.Insert(0, status);
                if ((statuses[id].Type == PowerControlsObjectType.Item &&
                        type == PowerControlsObjectType.Folder) ||
                    (statuses[id].Type == PowerControlsObjectType.Folder &&
                        type == PowerControlsObjectType.Item))
                {
                    statuses[id].SecondaryType = type;
                }
            }
        }

        /// <summary>
        /// Counts objects whose latest status equals status and whose primary or secondary type is
        /// type; earlier statuses are ignored, and each object counts at most once.
        /// </summary>
        public int GetFailureCount(PowerControlsObjectType type, SharePointProcessStatus status)
        {
            int count = 0;
            foreach (ObjectInfo objectInfo in statuses.Values)
            {
                if (objectInfo.Statuses[0] == status)
                {
                    if (objectInfo.Type == type ||
                        objectInfo.SecondaryType == type)
                    {
                        ++count;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Counts every occurrence of status in the full history of matching objects, so one object
        /// reported with that status three times adds 3, even if its latest status differs.
        /// </summary>
        public int GetWarningCount(PowerControlsObjectType type, SharePointProcessStatus status)
        {
            int count = 0;
            foreach (ObjectInfo objectInfo in statuses.Values)
            {
                if (objectInfo.Type == type ||
                    objectInfo.SecondaryType == type)
                {
                    foreach (SharePointProcessStatus objStatus in objectInfo.Statuses)
                    {
                        if (objStatus == status)
                        {
                            ++count;
                        }
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Calculate the results from the information in the results arrays
        /// </summary>
        private void CalculateResults()
        {
            // Cleared before the property getters below are used, so reading SuccessfulCounts and
            // the others here does not call CalculateResults again.
            calculationNeeded = false;

            SuccessfulCounts.Reset();
            DuplicateCounts.Reset();
            ErroredCounts.Reset();

            foreach (ObjectInfo objectInfo in statuses.Values)
            {
                // Only the latest status decides the bucket; other statuses are not counted here
                // and end up in the errored figure below.
                if (objectInfo.Statuses[0] == SharePointProcessStatus.Successful)
                {
                    SuccessfulCounts[objectInfo.Type]++;
                    // Each object also counts under SecondaryType; when that was never set, it
                    // holds the enum's default value.
                    SuccessfulCounts[objectInfo.SecondaryType]++;
                }
                else if (objectInfo.Statuses[0] == SharePointProcessStatus.Duplicate)
                {
                    DuplicateCounts[objectInfo.Type]++;
                    DuplicateCounts[objectInfo.SecondaryType]++;
                }
            }

            // Errored Counts = Initial Counts - Successful Counts - Duplicate Counts
            foreach (PowerControlsObjectType type in ObjectCounts.ObjectTypes)
            {
                int intialCount = InitialCounts[type];
                int successCount = SuccessfulCounts[type];
                int duplicateCount = DuplicateCounts[type];
                // Errored is derived, not counted: any initial object without a success or
                // duplicate result counts as errored. For example, 10 initial items with 7
                // successful and 1 duplicate give 2 errored; 12 successes against 10 initial would
                // give -2, which the next line raises to 0.
                ErroredCounts[type] = intialCount - successCount - duplicateCount;
                if (ErroredCounts[type] < 0) ErroredCounts[type] = 0;
            }

        }
        #endregion
        #region Properties

        #region InitialCounts
        /// <summary>
        /// Each property in this region reads one object type from InitialCounts, which is never
        /// recomputed.
        /// </summary>
        public int InitialNumberOfSites
        {
            get { return InitialCounts[PowerControlsObjectType.Site]; }
        }

        public int InitialNumberOfLists
        {
            get { return InitialCounts[PowerControlsObjectType.List]; }
        }

        public int InitialNumberOfHiddenLists
        {
            get { return InitialCounts[PowerControlsObjectType.HiddenList]; }
        }
        public int InitialNumberOfFolders
        {
            get { return InitialCounts[PowerControlsObjectType.Folder]; }
        }
        public int InitialNumberOfHiddenFolders
        {
            get { return InitialCounts[PowerControlsObjectType.HiddenFolder]; }
        }
        public int InitialNumberOfItems
        {
            get { return InitialCounts[PowerControlsObjectType.Item]; }
        }

        public int InitialNumberOfHiddenItems
        {
            get { return InitialCounts[PowerControlsObjectType.HiddenItem]; }
        }

        public int InitialNumberOfDataStores
        {
            get { return InitialCounts[PowerControlsObjectType.DataStore]; }
        }
        #endregion InitialCounts

        #region SuccessfulCounts
        /// <summary>
        /// These read SuccessfulCounts, so the first read after any AddUpdateStatus triggers a full
        /// recalculation.
        /// </summary>
        public int ProcessedNumberOfSites
        {
            get { return SuccessfulCounts[PowerControlsObjectType.Site]; }
        }

        public int ProcessedNumberOfLists
        {
            get { return SuccessfulCounts[PowerControlsObjectType.List]; }
        }

        public int ProcessedNumberOfHiddenLists
        {
            get { return SuccessfulCounts[PowerControlsObjectType.HiddenList]; }
        }
        public int ProcessedNumberOfFolders
        {
            get { return SuccessfulCounts[PowerControlsObjectType.Folder]; }
        }

        public int ProcessedNumberOfHiddenFolders
        {
            get { return SuccessfulCounts[PowerControlsObjectType.HiddenFolder]; }
        }

        public int ProcessedNumberOfItems
        {
            get { return SuccessfulCounts[PowerControlsObjectType.Item]; }
        }

        public int ProcessedNumberOfHiddenItems
        {
            get { return SuccessfulCounts[PowerControlsObjectType.HiddenItem]; }
        }

        public int ProcessedNumberOfDataStores
        {
            get { return SuccessfulCounts[PowerControlsObjectType.DataStore]; }
        }
        #endregion SuccessfulCounts

        #region DuplicateCounts
        public int DuplicateSitesNotProcessed
        {
            get { return DuplicateCounts[PowerControlsObjectType.Site]; }
        }

        public int DuplicateListsNotProcessed
        {
            get { return DuplicateCounts[PowerControlsObjectType.List]; }
        }

        public int DuplicateHiddenListsNotProcessed
        {
            get { return DuplicateCounts[PowerControlsObjectType.HiddenList]; }
        }

        public int DuplicateFoldersNotProcessed
        {
            get { return DuplicateCounts[PowerControlsObjectType.Folder]; }
        }

        public int DuplicateHiddenFoldersNotProcessed
        {
            get { return DuplicateCounts[PowerControlsObjectType.HiddenFolder]; }
        }

        public int DuplicateItemsNotProcessed
        {
            get { return DuplicateCounts[PowerControlsObjectType.Item]; }
        }

        public int DuplicateHiddenItemsNotProcessed
        {
            get { return DuplicateCounts[PowerControlsObjectType.HiddenItem]; }
        }

        public int DuplicateDataStoresNotProcessed
        {
            get { return DuplicateCounts[PowerControlsObjectType.DataStore]; }
        }
        #endregion DuplicateCounts
        #region ErroredCounts
        /// <summary>
        /// Read from ErroredCounts, which comes from initial, successful and duplicate counts
        /// rather than from error statuses.
        /// </summary>
        public int ErroredNumberOfFolders
        {
            get { return ErroredCounts[PowerControlsObjectType.Folder]; }
        }

        public int ErroredNumberOfHiddenFolders
        {
            get { return ErroredCounts[PowerControlsObjectType.HiddenFolder]; }
        }

        public int ErroredNumberOfItems
        {
            get { return ErroredCounts[PowerControlsObjectType.Item]; }
        }

        public int ErroredNumberOfHiddenItems
        {
            get { return ErroredCounts[PowerControlsObjectType.HiddenItem]; }
        }

        public int ErroredNumberOfLists
        {
            get { return ErroredCounts[PowerControlsObjectType.List]; }
        }

        public int ErroredNumberOfHiddenLists
        {
            get { return ErroredCounts[PowerControlsObjectType.HiddenList]; }
        }

        public int ErroredNumberOfSites
        {
            get { return ErroredCounts[PowerControlsObjectType.Site]; }
        }

        public int ErroredNumberOfDataStores
        {
            get { return ErroredCounts[PowerControlsObjectType.DataStore]; }
        }
        #endregion ErroredCounts

        public override ObjectCounts InitialCounts
        {
            get { return initialCounts; }
        }

        /// <summary>
        /// Lazy: recomputes all three result sets when calculationNeeded is set, then returns the
        /// cached instance.
        /// </summary>
        public override ObjectCounts SuccessfulCounts
        {
            get
            {
                if (calculationNeeded)
                {
                    CalculateResults();
                }
                return successfulCounts;
            }
        }

        /// <summary>
        /// Same lazy recalculation as SuccessfulCounts; one recompute refreshes all three sets.
        /// </summary>
        public override ObjectCounts DuplicateCounts
        {
            get
            {
                if (calculationNeeded)
                {
                    CalculateResults();
                }
                return duplicateCounts;
            }
        }

        public override ObjectCounts ErroredCounts
        {
            get
            {
                if (calculationNeeded)
                {
                    CalculateResults();
                }
                return erroredCounts;
            }
        }

        /// <summary>
        /// ResetCounters puts this back to Unset.
        /// </summary>
        public Valnenix.PowerControls.Controls.ProcessManager.CopyOverwriteState OverwriteRecycleBinItemState
        {
            get { return overwriteRecycleBinItemState; }
            set { overwriteRecycleBinItemState = value; }
        }

        /// <summary>
        /// ResetCounters puts this back to Prompt.
        /// </summary>
        public CopyCriticalIssueState SiteFeatureNotFoundState
        {
            get { return siteFeatureNotFoundState; }
            set { siteFeatureNotFoundState = value; }
        }

        protected override double MaxEstimateTime
        {
            get { return 30; }
        }
        #endregion Properties
    }
}
