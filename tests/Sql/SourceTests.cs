/*
 * Opens sales database files and backups through the process manager and checks what the program
 * shows: the table list, columns and typed row values, and the tree nodes. It also checks the
 * refusals for unreadable files and for a set that mixes data files with backups. The browse test
 * closes its store in a finally block, and the last test checks that closing shuts the connection
 * and lets the backup file be deleted.
 */
using System;
using System.IO;
using System.Linq;
using Valnenix.Data.SqlLib;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Sql.Enumerations;
using Valnenix.PowerControls.Sql.ProcessManager;
using Valnenix.PowerControls.Sql.Properties;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SQL;
using Xunit;

namespace Valnenix.Tests.SqlProgram
{
    /// <summary>Opening database files and backups, browsing tables and rows, closing.</summary>
    [Collection("Sql")]
    public class SourceTests
    {
        private readonly SqlFixture fixture;

        public SourceTests(SqlFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void DataFileOpensAndListsTablesColumnsAndRows()
        {
            var file = fixture.CreateSalesDatabase("Browse.mdf");
            // The preprocessor validates the file set before anything is opened.
            var preprocessed = new SourceFilesPreprocessor(new[] { file }, null, null).Preprocess();
            Assert.Equal(PreprocessorValidationResult.Valid, preprocessed.ValidationResult);

            var opened = SqlFixture.Open(SqlFixture.SourceBuilder(file));
            Assert.Null(opened.Error);
            var store = opened.DataStore;
            try
            {
                var children = store.GetChildren(PowerControlsObjectTypes.None).Cast<DatabaseTable>().ToList();
                // The view OrderNotes is listed with the tables as a DatabaseTable and is told
                // apart only by its ObjectType.
                Assert.Equal(new[] { "dbo.Customers", "dbo.Orders", "dbo.OrderNotes" }, children.Select(c => c.DisplayName));
                Assert.Equal(PowerControlsObjectType.SqlView, children[2].ObjectType);
                // Of the three operations asked for, a source table allows Copy and Export but not
                // Paste.
                Assert.Equal(Operations.Copy | Operations.Export, children[0].GetOperationsAllowed(Operations.Copy | Operations.Export | Operations.Paste));

                var customers = children[0].List;
                // Rows are only available after Load.
                customers.Load();
                Assert.Equal(new[] { "Id", "Name", "Balance", "Born", "Photo" }, customers.GetColumnDefinitions().Select(c => c.name));
                Assert.Equal(2, customers.GetRowCount());
                Assert.Equal("Ann", customers.GetValue(0, "Name"));
                // Balance is converted, so the test does not depend on the CLR type the list
                // returns for a decimal column.
                Assert.Equal(12.5m, Convert.ToDecimal(customers.GetValue(0, "Balance")));
                Assert.Equal(new DateTime(2001, 2, 3, 4, 5, 6), customers.GetValue(0, "Born"));
                Assert.Equal(new byte[] { 1, 2, 0xFF }, customers.GetValue(0, "Photo"));
                // A NULL cell comes back as null, not DBNull.Value.
                Assert.Null(customers.GetValue(1, "Balance"));

                // The tree node built by the registered factory lists the same three children, in
                // the same order as GetChildren.
                var storeNode = Container.Instance.Resolve<Valnenix.PowerControls.Sql.ITreeControlsFactory>().CreateTreeNode(store);
                storeNode.LoadChildren();
                Assert.Equal(new[] { "dbo.Customers", "dbo.Orders", "dbo.OrderNotes" }, storeNode.Nodes.Cast<System.Windows.Forms.TreeNode>().Select(n => n.Text));

                // The store's own list holds one row per table or view, and its items are exactly
                // DatabaseTable, not a subtype.
                var tables = store.List;
                tables.Load();
                Assert.Equal(3, tables.GetRowCount());
                Assert.Same(typeof(DatabaseTable), tables.GetItem(1).GetType());
            }
            finally
            {
                SqlProcessManager.GetInstance().CloseStore(store.Key);
            }
        }

        [Fact]
        public void FilesTheEngineCannotReadAreRefusedWithTheProductMessage()
        {
            var fake = Path.Combine(fixture.Folder, "Fake.mdf");
            // Text written under an .mdf name gives a file the engine cannot read.
            File.WriteAllText(fake, "these bytes are no database");
            var result = new SourceFilesPreprocessor(new[] { fake }, null, null).Preprocess();
            Assert.Equal(PreprocessorValidationResult.Invalid, result.ValidationResult);
            // The message is the resource format with the file path filled in.
            Assert.Equal(string.Format(Resources.STR_PROMPT_INVALIDDATABASEFILE_PCSQL, fake), result.Message);

            var backup = Path.Combine(fixture.Folder, "Fake.bak");
            File.WriteAllText(backup, "no backup either");
            var bakBuilder = new BakSqlLibConnectionStringBuilder { PrimaryFile = backup };
            bakBuilder.AddBackupFiles(new[] { backup });
            var opened = SqlFixture.Open(bakBuilder);
            // A backup the library cannot read surfaces as a BakLibException in the completion
            // arguments, not as a thrown exception. No connection stays registered under the key
            // built from the same builder.
            Assert.IsType<BakLibException>(opened.Error);
            Assert.Null(Container.Instance.Resolve<IConnectionsManager>().FindConnection(
                Container.Instance.Resolve<Valnenix.Data.Sql.IConnectionKeyGenerator>().CreateKeyFromConnectionStrBuilder(bakBuilder)));
        }

        [Fact]
        public void ASetMixingDataFilesAndBackupsIsRefused()
        {
            var data = fixture.CreateSalesDatabase("Mixed.mdf");
            // Both files are made the same way and differ only in extension.
            var backup = fixture.CreateSalesDatabase("Mixed.bak");
            var result = new SourceFilesPreprocessor(new[] { data, backup }, null, null).Preprocess();
            Assert.Equal(PreprocessorValidationResult.Invalid, result.ValidationResult);
            Assert.Equal(Resources.STR_CANT_MIX_MDF_WITH_BAK, result.Message);
        }

        [Fact]
        public void BackupOpensAndCloseReleasesTheSource()
        {
            var backup = fixture.CreateSalesDatabase("Sales.bak");
            var builder = new BakSqlLibConnectionStringBuilder { PrimaryFile = backup };
            builder.AddBackupFiles(new[] { backup });
            var opened = SqlFixture.Open(builder);
            Assert.Null(opened.Error);
            var key = opened.DataStore.Key;
            // The connection is resolved from the per-key container that the open registered, so
            // its state can still be checked after the store is closed.
            var connection = Container.Instance.Resolve<IPcContainer>(key).Resolve<SqlLibDbConnection>();
            Assert.Equal(System.Data.ConnectionState.Open, connection.State);

            SqlProcessManager.GetInstance().CloseStore(key);

            Assert.Equal(System.Data.ConnectionState.Closed, connection.State);
            Assert.Null(Container.Instance.Resolve<IConnectionsManager>().FindConnection(key));
            // File.Delete succeeds here only if nothing still holds the backup file open.
            File.Delete(backup);
            Assert.False(File.Exists(backup));
        }
    }
}
