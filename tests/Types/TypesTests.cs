/*
 * Checks the copy-progress counters of SqlProcessSessionInfo, case-blind equality of table names,
 * the operations a database table allows, and the hours-minutes-seconds duration format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.EventArguments;
using Valnenix.PowerControls.Types.Exceptions;
using Valnenix.PowerControls.Types.SQL;
using Valnenix.PowerControls.Types.SQL.Enumerations;
using Valnenix.PowerControls.Types.SQL.Export.CSV;
using Xunit;

namespace Valnenix.Tests.Types
{
    public class SqlProcessSessionInfoTests
    {
        /// <summary>
        /// Clears all counters, then sets the expected counts: the given number of tables and no
        /// rows.
        /// </summary>
        private static SqlProcessSessionInfo StartCopy(int tables)
        {
            var session = new SqlProcessSessionInfo();
            session.ResetCounters();
            session.SetInitialCounts(new PowerControlsObjectCounts { [PowerControlsObjectType.Table] = tables, NumberOfSqlRows = 0 });
            return session;
        }

        [Fact]
        public void RowsAndTablesCountAsTheCopyReportsThem()
        {
            var session = StartCopy(1);
            // Row successes add up from each RowCounts.RowsCopied: 5 + 4 + 0 = 9.
            session.AddUpdateStatus(PowerControlsObjectType.TableRow, SqlProcessStatus.RowsCopied, new RowCounts { RowsCopied = 5 });
            session.AddUpdateStatus(PowerControlsObjectType.TableRow, SqlProcessStatus.RowsCopied, new RowCounts { RowsCopied = 4 });
            session.AddUpdateStatus(PowerControlsObjectType.TableRow, SqlProcessStatus.RowsCopied, new RowCounts());

            Assert.Equal(9, session.SuccessfulCounts[PowerControlsObjectType.TableRow]);
            // No table reported an error or a duplicate, so the one expected table counts as a
            // success.
            Assert.Equal(1, session.SuccessfulCounts[PowerControlsObjectType.Table]);
            Assert.Equal(0, session.ErroredCounts[PowerControlsObjectType.Table]);
        }

        [Fact]
        public void ErrorsAndDuplicatesAreNotSuccesses()
        {
            var session = StartCopy(3);
            session.AddUpdateStatus(PowerControlsObjectType.Table, SqlProcessStatus.Error);
            session.AddUpdateStatus(PowerControlsObjectType.Table, SqlProcessStatus.SuccessfulButDuplicate);
            session.AddUpdateStatus(PowerControlsObjectType.TableRow, SqlProcessStatus.Error);
            session.AddUpdateStatus(PowerControlsObjectType.Table, SqlProcessStatus.CriticalError);

            // Error and CriticalError were both reported for tables, yet only one error is
            // counted, so CriticalError does not add to ErroredCounts. Successes are expected
            // minus errors minus duplicates: 3 − 1 − 1 = 1.
            Assert.Equal(1, session.ErroredCounts[PowerControlsObjectType.Table]);
            Assert.Equal(1, session.DuplicateCounts[PowerControlsObjectType.Table]);
            Assert.Equal(1, session.SuccessfulCounts[PowerControlsObjectType.Table]);
            Assert.Equal(1, session.ErroredCounts[PowerControlsObjectType.TableRow]);
            // No rows were expected, so one row error leaves the row success count at zero.
            Assert.Equal(0, session.SuccessfulCounts[PowerControlsObjectType.TableRow]);

            // More failures than expected objects never give a negative success count.
            session.AddUpdateStatus(PowerControlsObjectType.Table, SqlProcessStatus.Error);
            // Now there are 3 errors and 1 duplicate against 3 expected tables: 3 − 3 − 1 = −1,
            // which is held at 0.
            session.AddUpdateStatus(PowerControlsObjectType.Table, SqlProcessStatus.Error);
            Assert.Equal(0, session.SuccessfulCounts[PowerControlsObjectType.Table]);

            // ResetCounters clears the expected counts as well as the results.
            session.ResetCounters();
            Assert.Equal(0, session.ErroredCounts[PowerControlsObjectType.Table]);
            Assert.Equal(0, session.InitialCounts[PowerControlsObjectType.Table]);
        }

        [Fact]
        public void PercentAndTimeLeftFollowTheObjectsHandled()
        {
            var session = new SqlProcessSessionInfo();
            session.SetInitialCounts(new PowerControlsObjectCounts { [PowerControlsObjectType.Table] = 4 });
            // Before anything is handled, the percentage is 0 and the time left is -1 rather than
            // an estimate.
            Assert.Equal(0, session.GetPercentProcessed());
            Assert.Equal(-1, session.GetTimeRemaining());
            // SetInitialCounts sets LastUpdate.
            Assert.True(session.LastUpdate.HasValue);

            session.AddUpdateStatus(PowerControlsObjectType.Table, SqlProcessStatus.Error);
            Thread.Sleep(20);
            // 1 of 4 tables handled gives 25, and an error counts as handled.
            Assert.Equal(25, session.GetPercentProcessed());
            Assert.True(session.GetTimeRemaining() >= 0);

            // Time spent paused does not count.
            session.Pause();
            // While paused, elapsed time stays at its value from the moment of Pause; after Resume
            // it grows again.
            TimeSpan atPause = session.GetTimeElapsed();
            Thread.Sleep(60);
            Assert.Equal(atPause, session.GetTimeElapsed());
            session.Resume();
            Thread.Sleep(5);
            Assert.True(session.GetTimeElapsed() > atPause);
        }
    }

    public class SqlModelTests
    {
        [Fact]
        public void TableNamesCompareWithoutCaseAndPrintSchemaQualified()
        {
            // Schema and table name both compare without case, and equal names share a hash code,
            // so Distinct keeps just one.
            Assert.Equal(new TableName("DBO", "orders"), new TableName("dbo", "Orders"));
            Assert.Equal(new TableName("dbo", "Orders").GetHashCode(), new TableName("DBO", "ORDERS").GetHashCode());
            Assert.NotEqual(new TableName("sales", "Orders"), new TableName("dbo", "Orders"));
            // A null schema prints as dbo.
            Assert.Equal("dbo.Orders", new TableName(null, "Orders").ToString());
            Assert.Single(new[] { new TableName("a", "b"), new TableName("A", "B") }.Distinct());
        }

        [Fact]
        public void TablesAllowOnlyTheirOperationsAndPasteOnlyFromTables()
        {
            // The source allows Copy and Export; the target allows only Paste.
            var source = new DatabaseTable("s", new TableName("dbo", "T"), "s\\T", null, Operations.Copy | Operations.Export);
            var target = new DatabaseTable("t", new TableName("dbo", "T"), "t\\T", null, Operations.Paste);

            // GetOperationsAllowed returns the requested operation if the table allows it,
            // otherwise None.
            Assert.Equal(Operations.Copy, source.GetOperationsAllowed(Operations.Copy));
            Assert.Equal(Operations.None, source.GetOperationsAllowed(Operations.Paste, target));
            Assert.Equal(Operations.None, target.GetOperationsAllowed(Operations.Copy));
            // Paste also needs a table to paste from: a table or a non-empty list of tables works,
            // while a plain file or an empty list gives None.
            Assert.Equal(Operations.Paste, target.GetOperationsAllowed(Operations.Paste, source));
            Assert.Equal(Operations.None, target.GetOperationsAllowed(Operations.Paste, new PowerControlsFile("x.csv")));
            Assert.Equal(Operations.Paste, target.GetOperationsAllowed(Operations.Paste, new List<IPowerControlsObject> { source }));
            Assert.Equal(Operations.None, target.GetOperationsAllowed(Operations.Paste, new List<IPowerControlsObject>()));
        }
    }

    public class FormattingTests
    {
        [Fact]
        public void DurationsFormatAsHoursMinutesSeconds()
        {
            // Hours, minutes and seconds are each shown with two digits. Milliseconds are dropped,
            // not rounded (3.999 s shows as 03s), and days fold into hours (1 day 2 h shows as
            // 26h).
            Assert.Equal("00h:00m:00s", CommonStringFormater.FormatTime(TimeSpan.Zero));
            Assert.Equal("01h:02m:03s", CommonStringFormater.FormatTime(new TimeSpan(0, 1, 2, 3, 999)));
            Assert.Equal("26h:00m:05s", CommonStringFormater.FormatTime(new TimeSpan(1, 2, 0, 5)));
        }
    }
}
