/*
 * Writes a small content database through ContentFile into a temporary folder unique to each
 * instance, and opens it as a data store. The constructor creates the folder and writes the file;
 * Open can then be called, and each call gets its own temporary subfolder. Dispose deletes the
 * whole folder, including those subfolders.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Valnenix.Data.SharePoint;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.Types;
using Valnenix.Tests.SharePoint;

namespace Valnenix.Tests.SharePointFeatures
{
    /// <summary>
    /// A stand-in content database file (written through ContentFile) in a folder of its own:
    /// site collection /sites/team with its site /sites/team/projects; the library "Shared
    /// Documents" holds Budget.txt (versions 1.0 and 2.0) and, in its folder "Reports",
    /// Minutes.txt and the Word document Forecast.docx; the list "Tasks" of the projects site
    /// holds two items, the first with two attachments.
    /// </summary>
    internal sealed class TeamSiteContentFile : IDisposable
    {
        public TeamSiteContentFile()
        {
            // A GUID in "N" format is 32 hex digits without hyphens, so folders from separate
            // instances never clash.
            Folder = Path.Combine(Path.GetTempPath(), "spfeatures-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            FilePath = Path.Combine(Folder, "WSS_Content_Team.mdf");
            // The file is complete before the constructor returns, so Open can be called at once.
            Write(FilePath);
        }

        public string Folder { get; private set; }
        public string FilePath { get; private set; }

        /// <summary>A new folder below this one.</summary>
        public string NewFolder(string name)
        {
            // Directory.CreateDirectory does nothing if the folder exists, so a repeated name
            // returns the same path without error.
            string path = Path.Combine(Folder, name);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>The store, opened as the program opens a source.</summary>
        public IPowerControlsDataStore Open()
        {
            // The file is given both as a backup file and as the primary file, and a fresh
            // temporary folder under Folder, so Dispose removes that folder too.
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
                // Recursive delete. An IOException, such as from a file still held open, is
                // ignored so that cleanup doesn't fail a test; other exceptions still propagate.
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }

        private static void Write(string path)
        {
            using (var file = new ContentFile(path, "WSS_Content_Team", Guid.NewGuid(), "Primary", 15, "16.0.10337.12109"))
            {
                // The site collection's ID is the parent of both the library and the projects
                // site, whose ID is passed straight into AddList.
                Guid team = file.AddSiteCollection("/sites/team", "Team", "CONTOSO\\alice");
                Guid documents = file.AddList(team, "Documents", 101, "Shared Documents");
                Guid tasks = file.AddList(file.AddWeb(team, "projects", "Projects"), "Tasks", 107, "Lists/Tasks");
                // A folder ID of 0 places an item at the list's root; the returned ID places items
                // inside "Reports".
                int reports = file.AddFolder(documents, 0, "Reports");

                // Created as its current version, which the search's date range looks at.
                file.AddItem(documents, 0, "Budget.txt", "Document", "alice", Day(3, 5, 9),
                             ContentFile.Version(1, Day(1, 10, 9), "alice", "budget draft", "Title", "Budget 2024"),
                             ContentFile.Version(2, Day(3, 5, 9), "bob", "budget final figures", "Title", "Budget 2024"));
                file.AddItem(documents, reports, "Minutes.txt", "Document", "carol", Day(2, 1, 12),
                             ContentFile.Version(1, Day(2, 1, 12), "carol", "minutes of the planning meeting", "Title", "Meeting minutes"));
                // Version builds a tuple whose fourth element is the content. It is built with
                // null content and then rebuilt with the Word document's bytes in that slot and
                // the other elements copied.
                var forecast = ContentFile.Version(1, Day(2, 20, 10), "carol", null, "Title", "Forecast");
                file.AddItem(documents, reports, "Forecast.docx", "Document", "carol", Day(2, 20, 10),
                             Tuple.Create(forecast.Item1, forecast.Item2, forecast.Item3, WordDocument("Quarterly forecast for the board"), forecast.Item5));

                // The task's ID is kept so that both attachments can be added to it.
                int task = file.AddItem(tasks, 0, "1_.000", "Task", "dave", Day(2, 15, 8, 30),
                                        ContentFile.Version(1, Day(2, 15, 8, 30), "dave", null, "Title", "Write report", "Status", "Open"));
                file.AddItem(tasks, 0, "2_.000", "Task", "erin", Day(4, 1, 16),
                             ContentFile.Version(1, Day(4, 1, 16), "erin", null, "Title", "Review budget", "Status", "Done"));
                file.AddAttachment(tasks, task, "notes.txt", Encoding.UTF8.GetBytes("note one"));
                file.AddAttachment(tasks, task, "plan.txt", Encoding.UTF8.GetBytes("plan two"));
            }
        }

        /// <summary>
        /// Every date falls in one fixed year, in UTC; the minute defaults to 0.
        /// </summary>
        private static DateTime Day(int month, int day, int hour, int minute = 0)
        {
            return new DateTime(2024, month, day, hour, minute, 0, DateTimeKind.Utc);
        }

        /// <summary>A Word document (Office Open XML) holding one paragraph.</summary>
        private static byte[] WordDocument(string text)
        {
            using (var stream = new MemoryStream())
            {
                // leaveOpen is true, so disposing the archive writes its end records without
                // closing the memory stream, which is still read afterwards.
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    // The package has just two parts: the content-type list and the document part
                    // it declares.
                    Entry(zip, "[Content_Types].xml",
                          "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">" +
                          "<Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/word/document.xml\" " +
                          "ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                    Entry(zip, "word/document.xml",
                          "<?xml version=\"1.0\" encoding=\"UTF-8\"?><w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\">" +
                          "<w:body><w:p><w:r><w:t>" + text + "</w:t></w:r></w:p></w:body></w:document>");
                }
                // Read only after the archive is disposed, because the archive is complete only
                // once it has been disposed.
                return stream.ToArray();
            }
        }

        private static void Entry(ZipArchive zip, string name, string text)
        {
            // A UTF-8 encoding without a byte order mark, so each entry begins directly with its
            // XML declaration.
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
            {
                writer.Write(text);
            }
        }
    }
}
