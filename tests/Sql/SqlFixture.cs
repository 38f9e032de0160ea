/*
 * Test fixture shared by every class in the "Sql" collection. Its constructor creates a unique
 * temporary folder, points SqlServerStandIn at a servers subfolder and registers the program's
 * services in the global container. Dispose closes all stores before deleting the folder. Helpers
 * build SQLite files as source databases or as per-server database folders, run or query SQL on
 * them directly, open a store and wait for its completion event, and run a copy or export on an
 * STA thread while a timer drives the progress report dialog.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Data.MsSql;
using Valnenix.Data.SqlLib;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Sql;
using Valnenix.PowerControls.Sql.ProcessManager;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.EventArguments;
using Xunit;

namespace Valnenix.Tests.SqlProgram
{
    /// <summary>
    /// xUnit creates one SqlFixture for all test classes marked [Collection("Sql")] and runs tests
    /// in one collection one after another, so they share the container, the process manager and
    /// the folder.
    /// </summary>
    [CollectionDefinition("Sql")]
    public class SqlCollection : ICollectionFixture<SqlFixture>
    {
    }

    /// <summary>
    /// The SQL program's services registered as Program registers them, a folder for the stand-in
    /// servers and SQLite files made as the README says.
    /// </summary>
    public class SqlFixture : IDisposable
    {
        public SqlFixture()
        {
            // A GUID in the name keeps separate runs from sharing or deleting each other's files.
            Folder = Path.Combine(Path.GetTempPath(), "ValnenixSqlTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // RootFolder is static, so each fixture instance repoints it; every server made by
            // CreateServer lives below it.
            SqlServerStandIn.RootFolder = Path.Combine(Folder, "servers");
            Directory.CreateDirectory(SqlServerStandIn.RootFolder);
            StringExpander.Init(Valnenix.PowerControls.PCSQLBrandConfig.BrandResourceWrapper.BrandSpecific.TokenProvider);
            DependencyRegistration.RegisterInContainer(Container.Instance);
        }

        public string Folder { get; private set; }

        /// <summary>Two tables (one refers to the other) and a view; values of several types and a NULL.</summary>
        public string CreateSalesDatabase(string fileName)
        {
            var path = Path.Combine(Folder, fileName);
            // The statements use SQLite syntax: x'0102FF' is a three-byte blob, || concatenates
            // strings, and char(10) puts a line feed into the first order note.
            Execute(path,
                "CREATE TABLE Customers (Id int NOT NULL PRIMARY KEY, Name nvarchar(50) NOT NULL, Balance decimal(10,2) NULL, Born datetime NULL, Photo varbinary(100) NULL)",
                "CREATE TABLE Orders (Id int NOT NULL PRIMARY KEY, CustomerId int NULL REFERENCES Customers(Id), Note nvarchar(200) NULL)",
                "CREATE VIEW OrderNotes AS SELECT Id, Note FROM Orders",
                "INSERT INTO Customers VALUES (1, 'Ann', 12.5, '2001-02-03 04:05:06', x'0102FF')",
                "INSERT INTO Customers VALUES (2, 'Bob', NULL, NULL, NULL)",
                "INSERT INTO Orders VALUES (10, 1, 'first, \"big\" order' || char(10) || 'second line')",
                "INSERT INTO Orders VALUES (11, 2, NULL)",
                "INSERT INTO Orders VALUES (12, 1, 'plain')");
            return path;
        }

        public string CreateServer(string serverName, params string[] databases)
        {
            // A server is a folder named after it, and each database is a file in it with
            // DatabaseFileExtension that holds one table, Existing. For example,
            // CreateServer("listing", "Alpha", "Beta") makes two such files.
            var folder = Path.Combine(SqlServerStandIn.RootFolder, serverName);
            Directory.CreateDirectory(folder);
            foreach (var database in databases)
                Execute(Path.Combine(folder, database + SqlServerStandIn.DatabaseFileExtension), "CREATE TABLE Existing (Id int)");
            return folder;
        }

        public static void Execute(string path, params string[] commands)
        {
            // With Pooling=False, disposing the connection releases the file instead of keeping a
            // pooled handle to it.
            using (var connection = new SqliteConnection("Data Source=" + path + ";Pooling=False"))
            {
                connection.Open();
                foreach (var text in commands)
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = text;
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        public static List<object[]> Query(string path, string text)
        {
            var rows = new List<object[]>();
            using (var connection = new SqliteConnection("Data Source=" + path + ";Pooling=False"))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = text;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var values = new object[reader.FieldCount];
                            reader.GetValues(values);
                            // DBNull is turned into null so tests can use Assert.Null on NULL
                            // cells.
                            rows.Add(values.Select(v => v is DBNull ? null : v).ToArray());
                        }
                    }
                }
            }
            return rows;
        }

        /// <summary>Opens a source or target through the process manager and waits for its completion.</summary>
        public static OpenStoreCompletedEventArgs Open(DbConnectionStringBuilder builder)
        {
            var manager = SqlProcessManager.GetInstance();
            OpenStoreCompletedEventArgs result = null;
            var done = new ManualResetEvent(false);
            SqlProcessManager.OpenStoreCompletedEvent handler = e => { result = e; done.Set(); };
            // The calling thread blocks on WaitOne below, and the open runs with no
            // synchronization context set; the previous context is restored in finally.
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                // A SqlConnectionStringBuilder means a server target; any other builder, such as
                // the .mdf and .bak builders, opens a source.
                if (builder is SqlConnectionStringBuilder)
                {
                    manager.OpenTargetCompleted += handler;
                    manager.OpenTargetAsync(builder, null);
                }
                else
                {
                    manager.OpenSourceCompleted += handler;
                    manager.OpenSourceAsync(builder, null);
                }
                // The test fails after 30 seconds. On success, result holds either a DataStore or
                // an Error.
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)), "the open did not complete");
            }
            finally
            {
                // Both events are unsubscribed, so the handler is detached whichever one was
                // attached.
                manager.OpenTargetCompleted -= handler;
                manager.OpenSourceCompleted -= handler;
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            return result;
        }

        public static MdfSqlLibConnectionStringBuilder SourceBuilder(params string[] files)
        {
            // The first file is the primary one, and the whole list, primary included, goes to
            // AddBackupFiles. An empty list throws on files[0].
            var builder = new MdfSqlLibConnectionStringBuilder { PrimaryFile = files[0], TempPath = Path.GetTempPath() };
            builder.AddBackupFiles(files);
            return builder;
        }

        /// <summary>
        /// Runs a copy or export as the program does (the progress report dialog shown modally)
        /// on a UI thread, closes the report once the process has completed and returns its text;
        /// with <paramref name="cancel"/>, first clicks the report's Cancel as the user does.
        /// </summary>
        public static string RunWithReport(Func<Valnenix.PowerControls.Types.SQL.Enumerations.SqlProcessStatus> process, bool cancel = false)
        {
            string report = null;
            Exception failure = null;
            // The dialog and the Windows Forms timer need an STA thread with a message loop, which
            // the modal dialog shown during process supplies.
            var thread = new Thread(() =>
            {
                try
                {
                    using (ControlSynchronizationContext.Install())
                    using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
                    {
                        // Every 100 ms the tick walks a copy of OpenForms, because closing a
                        // dialog changes that collection.
                        timer.Tick += (s, e) =>
                        {
                            foreach (var dialog in Application.OpenForms.OfType<Valnenix.Controls.ProgressReportDialog>().ToList())
                            {
                                // cancel is cleared before the click, so Cancel is pressed only
                                // once. The dialog then stays open until its operation reports
                                // completion.
                                if (cancel && dialog.Visible)
                                {
                                    cancel = false;
                                    ((Button)dialog.CancelButton).PerformClick();
                                }
                                else if (dialog.Operation != null && dialog.Operation.CompletionRaised)
                                {
                                    // The report text is taken through SaveReport into a temporary
                                    // file. Closing the dialog ends its modal loop, so process can
                                    // return and the thread can finish.
                                    var reportFile = Path.GetTempFileName();
                                    dialog.SaveReport(reportFile);
                                    report = File.ReadAllText(reportFile);
                                    File.Delete(reportFile);
                                    dialog.Close();
                                }
                            }
                        };
                        timer.Start();
                        process();
                    }
                }
                catch (Exception ex)
                {
                    // The exception is kept and rethrown on the test thread, because one thrown on
                    // this thread would not reach xUnit.
                    failure = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "the process did not finish");
            if (failure != null)
                throw new Exception("The process failed", failure);
            return report;
        }

        public void Dispose()
        {
            // Stores are closed first so their files are released before the folder is deleted. An
            // IOException from the delete is ignored and leaves the folder behind.
            SqlProcessManager.GetInstance().CloseAllStores();
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
