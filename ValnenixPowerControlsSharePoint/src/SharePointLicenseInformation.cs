/*
 * Records a database's identity in a text file as one line of the form description|{guid}.
 * GetDefaultFileName builds the file name by appending ".txt" to a base name and replacing invalid
 * characters with underscores. The connection-string overload reads the primary file path and
 * GUID, shortens the path to a bare file name, then passes everything to the string overload,
 * which does the writing.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Text;

namespace Valnenix.PowerControls.SharePoint
{
    public class SharePointLicenseInformation
    {
        #region Methods

        public static string GetDefaultFileName(string baseFileName)
        {
            if (string.IsNullOrEmpty(baseFileName))
            {
                throw new ArgumentException("'baseFileName' cannot be null or empty.");
            }
            
            return Valnenix.IO.FileUtilities.ReplaceInvalidCharacters(baseFileName + ".txt", '_');
        }

        public static void SaveGuidInformationToFile(string pathAndFile, string databaseDescription, string databaseGuid, 
            bool appendToFile)
        {
            if (string.IsNullOrEmpty(pathAndFile) || string.IsNullOrEmpty(databaseDescription) || 
                string.IsNullOrEmpty(databaseGuid))
            {
                throw new ArgumentException(
                    "'pathAndFile', 'databaseDescription', and 'databaseGuid' cannot be null or empty.");
            }

            // Append adds to an existing file (or creates it), while Create overwrites any earlier
            // contents.
            using (var stream = new FileStream(pathAndFile, appendToFile ? FileMode.Append : FileMode.Create))
            {
                using (var streamWriter = new StreamWriter(stream, Encoding.Unicode))
                {
                    // The doubled braces produce literal braces, so "Sales" and "abc" become
                    // "Sales|{abc}".
                    streamWriter.WriteLine(string.Format("{0}|{{{1}}}", databaseDescription, databaseGuid));
                }
            }
        }

        public static void SaveGuidInformationToFile(string pathAndFile, DbConnectionStringBuilder connectionString, 
            bool appendToFile)
        {
            if (connectionString == null)
            {
                throw new ArgumentNullException("connectionString");
            }

            // Both entries must hold strings, or these casts throw.
            string filePath = (string) connectionString["Primary File"];
            string guid = (string) connectionString["Database Guid"];

            // Keeps only the file name and drops the extension, e.g. "C:\Data\Sales.mdf" becomes
            // "Sales".
            string description = Path.GetFileName(filePath);
            // Only the last extension is removed, so "a.b.mdf" becomes "a.b", and a name with no
            // period stays whole.
            int lastPeriod = description.LastIndexOf(".");
            if (lastPeriod >= 0)
            {
                description = description.Substring(0, lastPeriod);
            }

            // An empty description or GUID is rejected by the overload called here.
            SaveGuidInformationToFile(pathAndFile, description, guid, appendToFile);
        }

        #endregion
    }
}
