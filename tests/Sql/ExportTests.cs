/*
 * Exports two tables of a fresh sales database to CSV through the process manager and compares the
 * files exactly. It then checks that exporting into a folder that does not exist ends with a
 * critical error and leaves no file. Both tests close their source in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using Valnenix.PowerControls.Sql.ProcessManager;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.SQL;
using Valnenix.PowerControls.Types.SQL.Enumerations;
using Xunit;

namespace Valnenix.Tests.SqlProgram
{
    /// <summary>Exporting tables to CSV.</summary>
    [Collection("Sql")]
    public class ExportTests
    {
        private readonly SqlFixture fixture;

        public ExportTests(SqlFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void TablesAreWrittenAsCsvWithQuotingAndEmptyNulls()
        {
            // Each test builds its own database file in the shared fixture folder, under a file
            // name used by that test only.
            var source = SqlFixture.Open(SqlFixture.SourceBuilder(fixture.CreateSalesDatabase("Export.mdf"))).DataStore;
            try
            {
                var tables = source.GetChildren(PowerControlsObjectTypes.None).Cast<DatabaseTable>().ToList();
                var ordersCsv = Path.Combine(fixture.Folder, "orders.csv");
                var customersCsv = Path.Combine(fixture.Folder, "customers.csv");
                var report = SqlFixture.RunWithReport(() => SqlProcessManager.ExportObject(tables.First(t => t.TableName.Name == "Orders"), new PowerControlsFile(ordersCsv), new SQLCopyDataOptions(), null));
                SqlFixture.RunWithReport(() => SqlProcessManager.ExportObject(tables.First(t => t.TableName.Name == "Customers"), new PowerControlsFile(customersCsv), new SQLCopyDataOptions(), null));

                // A field holding a comma, quotes or a line break is wrapped in quotes, with inner
                // quotes doubled. The embedded line break stays a bare LF while rows end in CRLF,
                // and the NULL note of order 11 becomes an empty field.
                Assert.Equal("Id,CustomerId,Note\r\n10,1,\"first, \"\"big\"\" order\nsecond line\"\r\n11,2,\r\n12,1,plain\r\n", File.ReadAllText(ordersCsv));
                // Bob's NULL balance, date and photo give three empty fields. A date is written
                // with milliseconds, and binary data as 0x followed by hex.
                Assert.Equal(new[] { "Id,Name,Balance,Born,Photo", "1,Ann,12.5,2001-02-03 04:05:06.000,0x0102FF", "2,Bob,,," },
                             File.ReadAllLines(customersCsv));
                Assert.Contains("3", report);
            }
            finally
            {
                SqlProcessManager.GetInstance().CloseStore(source.Key);
            }
        }

        [Fact]
        public void ExportIntoAMissingFolderFails()
        {
            var source = SqlFixture.Open(SqlFixture.SourceBuilder(fixture.CreateSalesDatabase("ExportMissing.mdf"))).DataStore;
            try
            {
                var table = source.GetChildren(PowerControlsObjectTypes.None).Cast<DatabaseTable>().First();
                var target = Path.Combine(fixture.Folder, "no such folder", "table.csv");
                // Starts at Success, so the assertion below can pass only if ExportObject returned
                // CriticalError.
                var status = SqlProcessStatus.Success;
                var report = SqlFixture.RunWithReport(() => status = SqlProcessManager.ExportObject(table, new PowerControlsFile(target), new SQLCopyDataOptions(), null));
                Assert.Equal(SqlProcessStatus.CriticalError, status);
                Assert.Contains("A critical error stopped the process.", report);
                Assert.False(File.Exists(target));
            }
            finally
            {
                SqlProcessManager.GetInstance().CloseStore(source.Key);
            }
        }
    }
}
