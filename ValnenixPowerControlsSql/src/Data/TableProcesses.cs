/*
 * Runs a table copy between two data stores as a process that raises begin, update and completion
 * events. ProcessData calls the subclass's Run inside a try, so an exception never reaches the
 * caller; it becomes the error of the one completion event, which is raised whether Run finished,
 * returned early or threw. DatabaseTableCopyProcess reads columns and rows through the source
 * container and creates and writes through the target container. It raises begin with the source
 * row count, refuses unsupported column types or an existing target, creates the table, then
 * streams rows into batches that are written to the target. The factory picks both containers by
 * key from a parent container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnenix.Controls;
using Valnenix.Data.Sql;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Sql;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SQL;
using Valnenix.PowerControls.Types.SQL.Enumerations;

namespace Valnenix.Data.Sql
{
    /// <summary>
    /// The common course of a table process: begin with the counts, report each batch of rows,
    /// end with completion (carrying the error that stopped it, if any).
    /// </summary>
    public abstract class TableProcessBase : IProcess, ISupportAsyncOperationInfo
    {
        /// <summary>
        /// Rows gathered before each write to the target: 1,234 source rows go out as 500 and 500
        /// from the row callback, then the last 234 after the loop.
        /// </summary>
        protected const int BatchSize = 500;

        public event EventHandler<ProcessBeginArgs> BeginEvent;
        public event EventHandler<ProcessUpdateArgs> UpdateEvent;
        public event EventHandler<ProcessCompletedArgs> CompletedEvent;

        public AsyncOperationInfo AsyncOperationInfo { get; set; }

        protected abstract ProcessType ProcessType { get; }

        /// <summary>
        /// Blocks until Run returns, then reads IsCanceled so the completion tells a cancel apart
        /// from a normal end; subscribers must check the error, since failures arrive only there.
        /// </summary>
        public void ProcessData()
        {
            Exception error = null;
            try
            {
                Run();
            }
            catch (Exception ex)
            {
                error = ex;
            }
            var completed = CompletedEvent;
            if (completed != null)
                completed(this, new ProcessCompletedArgs(AsyncOperationInfo, IsCanceled, error));
        }

        protected abstract void Run();

        /// <summary>
        /// False when there is no operation info, since such a process cannot be canceled.
        /// </summary>
        protected bool IsCanceled
        {
            get { return AsyncOperationInfo != null && AsyncOperationInfo.Canceled; }
        }

        /// <summary>
        /// Begin counts always name one table plus the rows expected from it.
        /// </summary>
        protected void RaiseBegin(int rowCount)
        {
            var counts = new PowerControlsObjectCounts();
            counts[PowerControlsObjectType.Table] = 1;
            counts.NumberOfSqlRows = rowCount;
            var begin = BeginEvent;
            if (begin != null)
                begin(this, new ProcessBeginArgs(AsyncOperationInfo, counts));
        }

        /// <summary>
        /// Row counts are attached only when rowsCopied is given, as for each batch write, so
        /// status-only updates carry none.
        /// </summary>
        protected void RaiseUpdate(SqlProcessStatus status, PowerControlsObjectType objectType, string displayName, int? rowsCopied = null)
        {
            var args = new SqlProcessUpdateArgs(AsyncOperationInfo, status, objectType, displayName);
            if (rowsCopied.HasValue)
                args.RowCounts = new RowCounts { RowsCopied = rowsCopied };
            var update = UpdateEvent;
            if (update != null)
                update(this, args);
        }

        /// <summary>
        /// A line of the report for what happened to the table (created, exists, columns copied
        /// as binary, constraints not copied), on the operation's first progress entry.
        /// </summary>
        protected void ReportTableStatus(SqlProcessStatus status, string displayName)
        {
            // The detail line is filed under the first progress entry as its owner, so without one
            // nothing is reported.
            if (AsyncOperationInfo == null || AsyncOperationInfo.ProgressInfo.Count == 0)
                return;
            var text = ReportStringFormatter.FormatSQLReportString(new SqlProcessUpdateArgs(AsyncOperationInfo, status, PowerControlsObjectType.Table, displayName), ProcessType);
            // The formatter may yield no text for a status; then no line is added.
            if (!string.IsNullOrEmpty(text))
            {
                AsyncOperationInfo.ReportProgress(AsyncOperationInfo.ProgressInfo[0].Id, null, 0,
                                                  new ProgressInfoDetail(text + Environment.NewLine, ProgressType.Detail), ReportProgressMethod.UpdateByOwnerId);
            }
        }

        /// <summary>False once the user cancels; waits while the operation is held.</summary>
        protected bool GoOn()
        {
            // Without operation info nothing can hold or cancel the process, so it always goes on.
            if (AsyncOperationInfo == null)
                return true;
            AsyncOperationInfo.CheckHold();
            return !AsyncOperationInfo.Canceled;
        }
    }

    /// <summary>
    /// Copies a table of an open source into a target database: creates the table there from the
    /// source's columns (under the new name when one is given) and inserts the rows in batches.
    /// A table that already exists on the target is not touched.
    /// </summary>
    public class DatabaseTableCopyProcess : TableProcessBase
    {
        private readonly TableName sourceTableName;
        private readonly SQLCopyDataOptions options;
        private readonly IPcContainer sourceContainer;
        private readonly IPcContainer targetContainer;

        public DatabaseTableCopyProcess(TableName sourceTableName, SQLCopyDataOptions options, IPcContainer sourceContainer, IPcContainer targetContainer)
        {
            this.sourceTableName = sourceTableName;
            this.options = options;
            this.sourceContainer = sourceContainer;
            this.targetContainer = targetContainer;
        }

        protected override ProcessType ProcessType
        {
            get { return ProcessType.Copy; }
        }

        protected override void Run()
        {
            var rowProvider = sourceContainer.Resolve<IDbPerformActionOnTableProvider>();
            var columns = sourceContainer.Resolve<IDbTableColumnProvider>().GetColumns(sourceTableName).ToList();
            // The target takes the new name from the options when one is set, else the source's
            // own name.
            var targetName = options != null && options.NewTableName != null ? options.NewTableName : sourceTableName;
            var creator = targetContainer.Resolve<IDbTableCreator>();
            var writer = targetContainer.Resolve<IDbTableRowWriter>();

            // Begin comes before the checks, so a refused table still reports its row count first.
            RaiseBegin(rowProvider.GetRowCount(sourceTableName));

            // Any column of an unsupported type stops the copy before the target is touched; the
            // error is reported under the source name.
            if (columns.Any(c => c.Type == typeof(UnsupportedSqlType)))
            {
                RaiseUpdate(SqlProcessStatus.Error, PowerControlsObjectType.Table, sourceTableName.ToString());
                ReportTableStatus(SqlProcessStatus.ProcessError, sourceTableName.ToString());
                return;
            }
            // An existing target is reported under the target name, and nothing is created or
            // written.
            if (creator.TableExists(targetName))
            {
                RaiseUpdate(SqlProcessStatus.Error, PowerControlsObjectType.Table, targetName.ToString());
                ReportTableStatus(SqlProcessStatus.ResultingTableExists, targetName.ToString());
                return;
            }

            creator.CreateTable(targetName, columns);
            ReportTableStatus(SqlProcessStatus.InformationSchemaCreated, targetName.ToString());
            if (columns.Any(c => c.Type == typeof(UnsupportedBinarySqlType)))
                ReportTableStatus(SqlProcessStatus.ColumnsCopiedAsBinary, targetName.ToString());
            // Dependencies of the source are only reported as a note; nothing here creates
            // constraints on the target.
            if (sourceContainer.Resolve<IDbTableDependencyProvider>().GetTableDependencies(sourceTableName).Any())
                ReportTableStatus(SqlProcessStatus.TableHasReferentialIntegrityConstraints, targetName.ToString());

            // One list is reused for every batch; WriteBatch clears it after each write.
            var batch = new List<object[]>();
            bool canceled = false;
            // The callback returns true to keep reading and false to stop; cancel and hold are
            // checked only after each full batch, so once every 500 rows.
            rowProvider.PerformActionOnRows(sourceTableName, columns, values =>
            {
                batch.Add(values);
                if (batch.Count < BatchSize)
                    return true;
                WriteBatch(writer, targetName, columns, batch);
                // GoOn may wait here while the operation is held.
                canceled = !GoOn();
                return !canceled;
            });
            // Writes the remainder, fewer than 500 rows, left once the source ran out; skipped
            // after a cancel.
            if (!canceled && batch.Count > 0)
                WriteBatch(writer, targetName, columns, batch);
            RaiseUpdate(SqlProcessStatus.SuccessfulCopy, PowerControlsObjectType.Table, targetName.ToString());
        }

        /// <summary>
        /// The reported count is the number the writer returns, not the size of the batch.
        /// </summary>
        private void WriteBatch(IDbTableRowWriter writer, TableName targetName, IList<ColumnInformation> columns, List<object[]> batch)
        {
            int written = writer.WriteRows(targetName, columns, batch);
            batch.Clear();
            RaiseUpdate(SqlProcessStatus.RowsCopied, PowerControlsObjectType.TableRow, targetName.ToString(), written);
        }
    }

    public static class DatabaseTableCopyToDatabaseTableCollectionManagerFactory
    {
        /// <summary>
        /// The copy of a table from the store registered under the source key into the store
        /// registered under the target key.
        /// </summary>
        public static IProcess CreateDatabaseTableCopyToDatabaseTableCollectionManager(TableName tableName, SQLCopyDataOptions options, IPcContainer container,
                                                                                        string sourceKey, string targetKey)
        {
            // The source container is resolved under sourceKey and the target container under
            // targetKey, so swapping the keys reverses the copy.
            return new DatabaseTableCopyProcess(tableName, options, container.Resolve<IPcContainer>(sourceKey), container.Resolve<IPcContainer>(targetKey));
        }
    }
}
