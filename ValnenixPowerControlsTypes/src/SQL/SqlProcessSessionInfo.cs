using System;
using Valnenix.Controls;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Controls.ProcessManager;
using Valnenix.PowerControls.Types.SQL.Enumerations;

namespace Valnenix.PowerControls.Types.SQL
{
    /// <summary>
    /// Raised by a SQL process for each table or batch of rows it handles.
    /// </summary>
    public class SqlProcessUpdateArgs : ProcessUpdateArgs
    {
        public SqlProcessUpdateArgs(AsyncOperationInfo asyncInfo, SqlProcessStatus status,
                                    PowerControlsObjectType objectType, string objectDisplayName)
            : base(asyncInfo)
        {
            SqlProcessStatus = status;
            PowerControlsObjectType = objectType;
            ObjectDisplayName = objectDisplayName;
        }

        public SqlProcessStatus SqlProcessStatus { get; private set; }
        public PowerControlsObjectType PowerControlsObjectType { get; private set; }
        public string ObjectDisplayName { get; private set; }
    }

    /// <summary>
    /// The session of a table copy or CSV export. Errors and duplicates are counted per object
    /// type as they are reported; rows count as successful as the copy reports them. An object
    /// that is not a row counts as successful when it was expected and neither failed nor was a
    /// duplicate.
    /// </summary>
    public class SqlProcessSessionInfo : ProcessSessionInfoBase
    {
        private readonly ObjectCounts copiedRows = new ObjectCounts();

        public override ObjectCounts InitialCounts
        {
            get { return initialCounts; }
        }

        public override ObjectCounts SuccessfulCounts
        {
            get
            {
                successfulCounts.Reset();
                foreach (var type in ObjectCounts.ObjectTypes)
                {
                    successfulCounts[type] = type == PowerControlsObjectType.TableRow
                                                 ? copiedRows[type]
                                                 : Math.Max(0, initialCounts[type] - erroredCounts[type] - duplicateCounts[type]);
                }
                return successfulCounts;
            }
        }

        public override ObjectCounts DuplicateCounts
        {
            get { return duplicateCounts; }
        }

        public override ObjectCounts ErroredCounts
        {
            get { return erroredCounts; }
        }

        public override void SetInitialCounts(ObjectCounts counts)
        {
            initialCounts = new ObjectCounts(counts);
        }

        public override void ClearResults()
        {
            base.ClearResults();
            copiedRows.Reset();
            duplicateCounts.Reset();
            erroredCounts.Reset();
        }

        public override void ResetCounters()
        {
            base.ResetCounters();
            ClearResults();
            initialCounts.Reset();
        }

        /// <summary>
        /// Counts a reported status of an object: errors and duplicates.
        /// </summary>
        public void AddUpdateStatus(PowerControlsObjectType type, SqlProcessStatus status)
        {
            AddUpdateStatus(type, status, null);
        }

        /// <summary>
        /// Counts a reported status; RowsCopied adds the rows the report carries.
        /// </summary>
        public void AddUpdateStatus(PowerControlsObjectType type, SqlProcessStatus status, RowCounts rowCounts)
        {
            switch (status)
            {
                case SqlProcessStatus.Error:
                case SqlProcessStatus.ErrorButSqlError:
                case SqlProcessStatus.ProcessError:
                    erroredCounts[type]++;
                    break;
                case SqlProcessStatus.SuccessfulButDuplicate:
                    duplicateCounts[type]++;
                    break;
                case SqlProcessStatus.RowsCopied:
                    if (rowCounts != null && rowCounts.RowsCopied.HasValue)
                    {
                        copiedRows[type] += rowCounts.RowsCopied.Value;
                    }
                    break;
            }
        }

        protected override int CalculateCountsProcessedSoFar()
        {
            int processed = 0;
            foreach (var type in ObjectCounts.ObjectTypes)
            {
                processed += type == PowerControlsObjectType.TableRow
                                 ? copiedRows[type]
                                 : erroredCounts[type] + duplicateCounts[type];
            }
            return processed;
        }
    }
}
