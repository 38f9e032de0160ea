using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Mono.Data.Sqlite;
using Valnenix.Data.SharePoint;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.Types;

namespace Valnenix.Tests.SharePointFeatures
{
    /// <summary>
    /// A stand-in content database file in a folder of its own: site collection /sites/team with
    /// its site /sites/team/projects; the library "Shared Documents" holds Budget.txt (versions
    /// 1.0 and 2.0) and, in its folder "Reports", Minutes.txt and the Word document Forecast.docx;
    /// the list "Tasks" of the projects
    /// site holds two items, the first with two attachments.
    /// </summary>
    internal sealed class ContentFile : IDisposable
    {
        public static readonly Guid SiteId = new Guid("6f1e4b52-8d0a-4a53-9a51-1d5b0b0f0a01");
        public static readonly Guid RootWebId = new Guid("6f1e4b52-8d0a-4a53-9a51-1d5b0b0f0a02");
        public static readonly Guid ProjectsWebId = new Guid("6f1e4b52-8d0a-4a53-9a51-1d5b0b0f0a03");
        public static readonly Guid DocumentsId = new Guid("6f1e4b52-8d0a-4a53-9a51-1d5b0b0f0a04");
        public static readonly Guid TasksId = new Guid("6f1e4b52-8d0a-4a53-9a51-1d5b0b0f0a05");

        public ContentFile()
        {
            Folder = Path.Combine(Path.GetTempPath(), "spfeatures-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            FilePath = Path.Combine(Folder, "WSS_Content_Team.mdf");
            Write(FilePath);
        }

        public string Folder { get; private set; }
        public string FilePath { get; private set; }

        /// <summary>A new folder below this one.</summary>
        public string NewFolder(string name)
        {
            string path = Path.Combine(Folder, name);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>The store, opened as the program opens a source.</summary>
        public IPowerControlsDataStore Open()
        {
            var builder = new SPSqlLibConnectionStringBuilder();
            builder.AddBackupFiles(new[] { FilePath });
            builder.PrimaryFile = FilePath;
            builder.TempPath = NewFolder("temp-" + Guid.NewGuid().ToString("N"));
            return new DataStoreFactory().Open(builder);
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }

        public static void Write(string path)
        {
            using (SqliteConnection c = ContentDatabaseSchema.Open(path, false, true))
            {
                Exec(c, "PRAGMA user_version = 15");
                Exec(c, "INSERT INTO DatabaseInformation VALUES (@p0, 'WSS_Content_Team', 'Primary', '16.0.10337.12109', 1048576)", Guid.NewGuid().ToString());
                Exec(c, "INSERT INTO Sites VALUES (@p0, '/sites/team', 'CONTOSO\\alice', 'Alice')", SiteId.ToString());
                Exec(c, "INSERT INTO Webs VALUES (@p0, @p1, NULL, '/sites/team', 'Team', '', 1033, 1)", RootWebId.ToString(), SiteId.ToString());
                Exec(c, "INSERT INTO Webs VALUES (@p0, @p1, @p2, '/sites/team/projects', 'Projects', '', 1033, 1)", ProjectsWebId.ToString(), SiteId.ToString(), RootWebId.ToString());
                Exec(c, "INSERT INTO Lists VALUES (@p0, @p1, 'Documents', 101, 0, 'Shared Documents')", DocumentsId.ToString(), RootWebId.ToString());
                Exec(c, "INSERT INTO Lists VALUES (@p0, @p1, 'Tasks', 107, 0, 'Lists/Tasks')", TasksId.ToString(), ProjectsWebId.ToString());
                Exec(c, "INSERT INTO Folders VALUES (@p0, 1, 0, 'Reports', 0)", DocumentsId.ToString());

                Item(c, DocumentsId, 1, 0, "Budget.txt", "Document");
                Version(c, DocumentsId, 1, 512, "2024-01-10 09:00:00", "alice", "alice", "budget draft", "Budget 2024", null);
                Version(c, DocumentsId, 1, 1024, "2024-03-05 09:00:00", "alice", "bob", "budget final figures", "Budget 2024", null);
                Item(c, DocumentsId, 2, 1, "Minutes.txt", "Document");
                Version(c, DocumentsId, 2, 512, "2024-02-01 12:00:00", "carol", "carol", "minutes of the planning meeting", "Meeting minutes", null);

                Item(c, DocumentsId, 3, 1, "Forecast.docx", "Document");
                Version(c, DocumentsId, 3, 512, "2024-02-20 10:00:00", "carol", "carol", null, "Forecast", null);
                Exec(c, "UPDATE ItemVersions SET Content = @p1 WHERE ListId = @p0 AND ItemId = 3", DocumentsId.ToString(),
                     WordDocument("Quarterly forecast for the board"));

                Item(c, TasksId, 1, 0, "1_.000", "Task");
                Version(c, TasksId, 1, 512, "2024-02-15 08:30:00", "dave", "dave", null, "Write report", "Open");
                Item(c, TasksId, 2, 0, "2_.000", "Task");
                Version(c, TasksId, 2, 512, "2024-04-01 16:00:00", "erin", "erin", null, "Review budget", "Done");
                Exec(c, "INSERT INTO Attachments VALUES (@p0, 1, 'notes.txt', @p1)", TasksId.ToString(), Encoding.UTF8.GetBytes("note one"));
                Exec(c, "INSERT INTO Attachments VALUES (@p0, 1, 'plan.txt', @p1)", TasksId.ToString(), Encoding.UTF8.GetBytes("plan two"));
            }
        }

        /// <summary>A Word document (Office Open XML) holding one paragraph.</summary>
        private static byte[] WordDocument(string text)
        {
            using (var stream = new MemoryStream())
            {
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    Entry(zip, "[Content_Types].xml",
                          "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">" +
                          "<Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/word/document.xml\" " +
                          "ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                    Entry(zip, "word/document.xml",
                          "<?xml version=\"1.0\" encoding=\"UTF-8\"?><w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\">" +
                          "<w:body><w:p><w:r><w:t>" + text + "</w:t></w:r></w:p></w:body></w:document>");
                }
                return stream.ToArray();
            }
        }

        private static void Entry(ZipArchive zip, string name, string text)
        {
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
            {
                writer.Write(text);
            }
        }

        private static void Item(SqliteConnection c, Guid listId, int id, int folderId, string leafName, string contentType)
        {
            Exec(c, "INSERT INTO Items VALUES (@p0, @p1, @p2, @p3, @p4, 0)", listId.ToString(), id, folderId, leafName, contentType);
        }

        private static void Version(SqliteConnection c, Guid listId, int itemId, int uiVersion, string date, string author, string editor,
                                    string content, string title, string status)
        {
            Exec(c, "INSERT INTO ItemVersions VALUES (@p0, @p1, @p2, @p3, @p3, @p4, @p5, @p6)", listId.ToString(), itemId, uiVersion, date,
                 author, editor, content == null ? null : Encoding.UTF8.GetBytes(content));
            Exec(c, "INSERT INTO FieldValues VALUES (@p0, @p1, @p2, 'Title', @p3)", listId.ToString(), itemId, uiVersion, title);
            if (status != null)
            {
                Exec(c, "INSERT INTO FieldValues VALUES (@p0, @p1, @p2, 'Status', @p3)", listId.ToString(), itemId, uiVersion, status);
            }
        }

        private static void Exec(SqliteConnection c, string sql, params object[] values)
        {
            ContentDatabaseSchema.Execute(c, sql, values);
        }
    }
}
