using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;

namespace Valnenix.ContentExtraction.FileContentExtractor
{
    /// <summary>
    /// Reads the text of a document: plain-text formats as they are, Office Open XML documents
    /// (Word, Excel, PowerPoint) from the text of their parts. Other formats give no text.
    /// </summary>
    public static class FileContentExtractor
    {
        private static readonly string[] TextExtensions = { ".txt", ".csv", ".xml", ".htm", ".html", ".json", ".md", ".log", ".ini", ".css", ".js" };
        private static readonly string[] OpenXmlExtensions = { ".docx", ".docm", ".dotx", ".xlsx", ".xlsm", ".pptx", ".pptm" };

        /// <summary>Whether the text of files with this extension can be read.</summary>
        public static bool IsSupported(string fileName)
        {
            string extension = (Path.GetExtension(fileName) ?? string.Empty).ToLowerInvariant();
            return TextExtensions.Contains(extension) || OpenXmlExtensions.Contains(extension);
        }

        /// <summary>The text of the document at <paramref name="path"/>; empty when the format is not read.</summary>
        public static string ExtractText(string path)
        {
            string extension = (Path.GetExtension(path) ?? string.Empty).ToLowerInvariant();
            if (TextExtensions.Contains(extension))
            {
                // The encoding comes from the byte order mark; without one the text is UTF-8.
                return File.ReadAllText(path, Encoding.UTF8);
            }
            if (OpenXmlExtensions.Contains(extension))
            {
                return ExtractOpenXmlText(path);
            }
            return string.Empty;
        }

        private static string ExtractOpenXmlText(string path)
        {
            var text = new StringBuilder();
            using (ZipArchive archive = new ZipArchive(File.OpenRead(path), ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in archive.Entries.Where(IsTextPart).OrderBy(e => e.FullName, StringComparer.Ordinal))
                {
                    using (Stream stream = entry.Open())
                    {
                        AppendXmlText(stream, text);
                    }
                }
            }
            return text.ToString();
        }

        /// <summary>The parts that hold a document's text: Word's body, headers, footers and notes,
        /// Excel's shared strings and sheets, PowerPoint's slides and notes.</summary>
        private static bool IsTextPart(ZipArchiveEntry entry)
        {
            string name = entry.FullName.ToLowerInvariant();
            if (!name.EndsWith(".xml", StringComparison.Ordinal))
            {
                return false;
            }
            return name.StartsWith("word/", StringComparison.Ordinal) && !name.StartsWith("word/_rels/", StringComparison.Ordinal) &&
                   (name.Contains("document") || name.Contains("header") || name.Contains("footer") || name.Contains("notes")) ||
                   name == "xl/sharedstrings.xml" || name.StartsWith("xl/worksheets/sheet", StringComparison.Ordinal) ||
                   name.StartsWith("ppt/slides/slide", StringComparison.Ordinal) || name.StartsWith("ppt/notesslides/", StringComparison.Ordinal);
        }

        /// <summary>Appends the text nodes of an XML part, each paragraph or cell on its own line.</summary>
        private static void AppendXmlText(Stream stream, StringBuilder text)
        {
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                    {
                        text.Append(reader.Value);
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement &&
                             (reader.LocalName == "p" || reader.LocalName == "si" || reader.LocalName == "c" || reader.LocalName == "tab"))
                    {
                        text.Append(reader.LocalName == "tab" ? "\t" : Environment.NewLine);
                    }
                }
            }
        }
    }
}
