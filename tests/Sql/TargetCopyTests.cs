/*
 * Works against servers that the fixture makes as folders of SQLite files. It lists a server's
 * databases and opens all of them, and copies tables from a source file into a target database,
 * reading the result straight from the target file. It also checks the reports for an existing
 * table, unsupported and binary columns, a cancelled copy, and a table list that changed before a
 * reopen. Sources and targets are opened through SqlFixture.Open and closed in finally blocks.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Valnenix.Data.MsSql;
using Valnenix.Data.Sql;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Sql.ProcessManager;
using Valnenix.PowerControls.Sql.Properties;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SQL;
using Xunit;

namespace Valnenix.Tests.SqlProgram
{
    /// <summary>Connecting to a target server, copying tables, refreshing.</summary>
    [Collection("Sql")]
    public class TargetCopyTests
    {
        private readonly SqlFixture fixture;

        public TargetCopyTests(SqlFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ServerListsItsDatabasesAndAnUnknownServerFailsAsUnreachable()
        {
            // Makes server listing with two databases, each a file holding the table Existing.
            fixture.CreateServer("listing", "Alpha", "Beta");
            var factory = Container.Instance.Resolve<IProvidersFactory>();
            Assert.Equal(new[] { "Alpha", "Beta" }, factory.CreateDatabasesProvider("Data Source=listing;Integrated Security=True").GetDatabaseNames());
            Assert.True(factory.CreateVersionInformationProvider("Data Source=listing;Integrated Security=True").IsSupported());

            var instance = new SqlConnectionStringBuilder { DataSource = "listing", IntegratedSecurity = true };
            var manager = SqlProcessManager.GetInstance();
            Assert.True(manager.TryOpenServer(instance));
            try
            {
                // Opening the server yields a builder per database. They are sorted before
                // comparing, because this test does not fix their order.
                Assert.Equal(new[] { "Alpha", "Beta" }, manager.GetConnectionStringBiuldersByPartialKey("listing").Select(b => b.InitialCatalog).OrderBy(n => n));
            }
            finally
            {
                // Closing by the key of the instance builder, which has no catalog, removes both
                // database builders, as the next assertion shows.
                manager.CloseStore(Container.Instance.Resolve<IConnectionKeyGenerator>().CreateKeyFromConnectionStrBuilder(instance));
            }
            Assert.Empty(manager.GetConnectionStringBiuldersByPartialKey("listing"));

            // An unknown server makes the databases provider throw a SqlException with Number 53,
            // while TryConnect reports the failure as false.
            var unknown = Assert.Throws<SqlException>(() => factory.CreateDatabasesProvider("Data Source=nosuchserver;Integrated Security=True").GetDatabaseNames());
            Assert.Equal(53, unknown.Number);
            Assert.False(Container.Instance.Resolve<IDbConnectionChecker>().TryConnect("Data Source=nosuchserver;Initial Catalog=Alpha;Integrated Security=True"));
        }

        [Fact]
        public void TableIsCopiedIntoTheTargetThenTheExistingTableIsLeftAlone()
        {
            var sourceFile = fixture.CreateSalesDatabase("CopySource.mdf");
            var serverFolder = fixture.CreateServer("copyserver", "Target");
            var source = SqlFixture.Open(SqlFixture.SourceBuilder(sourceFile)).DataStore;
            var target = SqlFixture.Open(new SqlConnectionStringBuilder { DataSource = "copyserver", InitialCatalog = "Target", IntegratedSecurity = true }).DataStore;
            try
            {
                var tables = source.GetChildren(PowerControlsObjectTypes.None).Cast<DatabaseTable>().ToList();
                var customers = tables.First(t => t.TableName.Name == "Customers");
                var orders = tables.First(t => t.TableName.Name == "Orders");
                // The target allows pasting this source table.
                Assert.Equal(Operations.Paste, target.GetOperationsAllowed(Operations.Paste, customers));

                // Customers is copied before Orders, whose CustomerId refers to it; only the first
                // report is kept.
                var report = SqlFixture.RunWithReport(() => SqlProcessManager.PasteObject(ProcessType.Copy, customers, target, new SQLCopyDataOptions(), null));
                SqlFixture.RunWithReport(() => SqlProcessManager.PasteObject(ProcessType.Copy, orders, target, new SQLCopyDataOptions(), null));

                var targetFile = Path.Combine(serverFolder, "Target" + SqlServerStandIn.DatabaseFileExtension);
                // The target is read straight from its SQLite file, not through the program.
                var copied = SqlFixture.Query(targetFile, "SELECT Id, Name, Balance, Photo FROM Customers ORDER BY Id");
                Assert.Equal(2, copied.Count);
                Assert.Equal("Ann", copied[0][1]);
                Assert.Equal(new byte[] { 1, 2, 0xFF }, copied[0][3]);
                // Bob's NULL balance arrives as NULL.
                Assert.Null(copied[1][2]);
                Assert.Equal(3, SqlFixture.Query(targetFile, "SELECT * FROM Orders").Count);
                Assert.Contains(string.Format(Resources.STR_COPY_INFO_SCHEMA_CREATED_FMT, "dbo.Customers"), report);
                // The footer counts the two rows copied.
                Assert.Contains(string.Format(Resources.STR_PROCESS_FOOTER_ALL_ROWS_PROCESSED, 2, Resources.STR_PROCESS_COPIED_LOWERCASE), report);

                // Copying Customers again does not overwrite the table: the report names the
                // existing table and the row count stays at 2.
                var again = SqlFixture.RunWithReport(() => SqlProcessManager.PasteObject(ProcessType.Copy, customers, target, new SQLCopyDataOptions(), null));
                Assert.Contains(string.Format(Resources.STR_COPY_ERR_TABLE_EXISTS_ERROR_FMT, "dbo.Customers"), again);
                Assert.Equal(2, SqlFixture.Query(targetFile, "SELECT * FROM Customers").Count);

                // Setting NewTableName copies into a new table, Customers_1, with the same two
                // rows.
                SqlFixture.RunWithReport(() => SqlProcessManager.PasteObject(ProcessType.Copy, customers, target,
                    new SQLCopyDataOptions { NewTableName = new TableName("Customers_1") }, null));
                Assert.Equal(2, SqlFixture.Query(targetFile, "SELECT * FROM Customers_1").Count);
            }
            finally
            {
                SqlProcessManager.GetInstance().CloseStore(source.Key);
                SqlProcessManager.GetInstance().CloseStore(target.Key);
            }
        }

        [Fact]
        public void UnsupportedColumnsStopTheCopyAndRowVersionsAreCopiedAsBinary()
        {
            var sourceFile = Path.Combine(fixture.Folder, "Unsupported.mdf");
            // SQLite accepts any type name, so the source can declare sql_variant and timestamp
            // columns.
            SqlFixture.Execute(sourceFile,
                "CREATE TABLE Variants (Id int, Value sql_variant)", "INSERT INTO Variants VALUES (1, 'a')",
                "CREATE TABLE Versions (Id int, Stamp timestamp)", "INSERT INTO Versions VALUES (1, x'00000000000007D1')");
            var serverFolder = fixture.CreateServer("unsupportedserver", "Target");
            var source = SqlFixture.Open(SqlFixture.SourceBuilder(sourceFile)).DataStore;
            var target = SqlFixture.Open(new SqlConnectionStringBuilder { DataSource = "unsupportedserver", InitialCatalog = "Target", IntegratedSecurity = true }).DataStore;
            try
            {
                var tables = source.GetChildren(PowerControlsObjectTypes.None).Cast<DatabaseTable>().ToList();
                var refused = SqlFixture.RunWithReport(() => SqlProcessManager.PasteObject(ProcessType.Copy, tables.First(t => t.TableName.Name == "Variants"), target, new SQLCopyDataOptions(), null));
                var binary = SqlFixture.RunWithReport(() => SqlProcessManager.PasteObject(ProcessType.Copy, tables.First(t => t.TableName.Name == "Versions"), target, new SQLCopyDataOptions(), null));

                var targetFile = Path.Combine(serverFolder, "Target" + SqlServerStandIn.DatabaseFileExtension);
                // The sql_variant table is refused: no Variants table exists in the target, and
                // the footer reports that no tables were copied.
                Assert.Empty(SqlFixture.Query(targetFile, "SELECT name FROM sqlite_master WHERE name = 'Variants'"));
                Assert.Contains(string.Format(Resources.STR_PROCESS_FOOTER_NONE_OBJECTS_PROCESSED, Resources.STR_PROCESS_SQL_TABLES_LOWERCASE, Resources.STR_PROCESS_COPIED_LOWERCASE), refused);
                // The timestamp column is copied as binary with a note in the report, and its
                // eight bytes arrive unchanged.
                Assert.Contains(string.Format(Resources.STR_COPY_INFO_COLUMNS_COPIED_AS_BINARY_FMT, "dbo.Versions"), binary);
                Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 7, 0xD1 }, SqlFixture.Query(targetFile, "SELECT Stamp FROM Versions").Single()[0]);
            }
            finally
            {
                SqlProcessManager.GetInstance().CloseStore(source.Key);
                SqlProcessManager.GetInstance().CloseStore(target.Key);
            }
        }

        [Fact]
        public void ACopyCancelledFromItsReportStopsBeforeTheLastRow()
        {
            var sourceFile = Path.Combine(fixture.Folder, "Readings.mdf");
            // The recursive CTE inserts 500000 rows numbered 1 to 500000, giving the copy enough
            // work for the Cancel click to land before the end.
            SqlFixture.Execute(sourceFile, "CREATE TABLE Readings (Id int PRIMARY KEY, Value nvarchar(20))",
                "WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 500000) INSERT INTO Readings SELECT i, 'reading ' || i FROM n");
            var serverFolder = fixture.CreateServer("cancelserver", "Target");
            var source = SqlFixture.Open(SqlFixture.SourceBuilder(sourceFile)).DataStore;
            var target = SqlFixture.Open(new SqlConnectionStringBuilder { DataSource = "cancelserver", InitialCatalog = "Target", IntegratedSecurity = true }).DataStore;
            try
            {
                var readings = source.GetChildren(PowerControlsObjectTypes.None).Cast<DatabaseTable>().Single();
                // Passing true makes RunWithReport click Cancel on the first visible report
                // dialog.
                var report = SqlFixture.RunWithReport(() => SqlProcessManager.PasteObject(ProcessType.Copy, readings, target, new SQLCopyDataOptions(), null), true);
                var copied = SqlFixture.Query(Path.Combine(serverFolder, "Target" + SqlServerStandIn.DatabaseFileExtension), "SELECT COUNT(*) FROM Readings").Single()[0];
                // Any count short of all 500000 rows passes, including 0.
                Assert.InRange(Convert.ToInt32(copied), 0, 499999);
                // Each of the footer format's three values is filled with .+, so the pattern
                // matches whatever counts were written.
                Assert.Matches(string.Format(Resources.STR_PROCESS_FOOTER_COPY_CANCELED_FMT, ".+", ".+", ".+"), report);
            }
            finally
            {
                SqlProcessManager.GetInstance().CloseStore(source.Key);
                SqlProcessManager.GetInstance().CloseStore(target.Key);
            }
        }

        [Fact]
        public void ReopeningTheServerShowsATableAddedSinceTheLastLook()
        {
            // The database Shop starts with the single table Existing from CreateServer.
            var serverFolder = fixture.CreateServer("refreshserver", "Shop");
            var builder = new SqlConnectionStringBuilder { DataSource = "refreshserver", IntegratedSecurity = true };
            var manager = SqlProcessManager.GetInstance();
            var opened = SqlFixture.Open(new SqlConnectionStringBuilder(builder.ConnectionString) { InitialCatalog = "Shop" });
            Assert.Equal(new[] { "dbo.Existing" }, opened.DataStore.GetChildren(PowerControlsObjectTypes.None).Select(c => c.DisplayName));

            // The table is added straight into the file while the store is still open.
            SqlFixture.Execute(Path.Combine(serverFolder, "Shop" + SqlServerStandIn.DatabaseFileExtension), "CREATE TABLE Added (Id int)");
            // The instance key of the catalog-less builder finds the one builder registered for
            // Shop. That builder is reused to reopen the database after the store is closed.
            var builders = manager.GetConnectionStringBuilders(Container.Instance.Resolve<Valnenix.PowerControls.Sql.IInstanceKeyGenerator>().GetInstanceKey(builder)).ToList();
            Assert.Single(builders);
            manager.CloseStore(opened.DataStore.Key);
            var reopened = SqlFixture.Open(builders[0]);
            try
            {
                // The reopened store lists the new table too, with children in name order.
                Assert.Equal(new[] { "dbo.Added", "dbo.Existing" }, reopened.DataStore.GetChildren(PowerControlsObjectTypes.None).Select(c => c.DisplayName));
            }
            finally
            {
                manager.CloseStore(reopened.DataStore.Key);
            }
        }
    }
}
