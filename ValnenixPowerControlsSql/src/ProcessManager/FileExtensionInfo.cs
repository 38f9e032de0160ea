/*
 * Sorts file paths by extension into database files (.mdf, .ldf, .ndf) and everything else, in one
 * pass. It also records an .mdf path and whether any .ldf was seen. FromFiles hands the totals to
 * the constructor, and the result is read-only from outside.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Valnenix.PowerControls.Sql.ProcessManager
{
    class FileExtensionInfo
    {
        public static FileExtensionInfo FromFiles(IEnumerable<string> files)
        {
            var numberOfNonMdfFiles = 0;
            var numberOfMdfFiles = 0;
            var mdfFile = string.Empty;
            var hasLdfs = false;
            const string type0Ext = ".mdf";
            const string type1Ext = ".ldf";
            var types = new[] { type0Ext, type1Ext, ".ndf" };

            foreach (var file in files)
            {
                var ext = Path.GetExtension(file);

                // Matching ignores case, so "DATA.MDF" counts. A path with no extension is counted
                // as non-database.
                if (!types.Contains(ext, StringComparer.OrdinalIgnoreCase))
                {
                    numberOfNonMdfFiles++;
                    continue;
                }

                // This count includes .ldf and .ndf files too. For example, a.MDF, a_log.ldf and
                // x.bak give 2 and 1, with HasLdfs true.
                numberOfMdfFiles++;

                if (String.Compare(ext, type0Ext, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    // When there are several .mdf files the last one wins; when there are none,
                    // this stays empty.
                    mdfFile = file;
                }

                if (String.Compare(ext, type1Ext, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    hasLdfs = true;
                }
            }

            return new FileExtensionInfo(numberOfMdfFiles, numberOfNonMdfFiles, mdfFile, hasLdfs);
        }

        public FileExtensionInfo(int numberOfMdfFiles, int numberOfNonMdfFiles, string mdfFile, bool hasLdfs)
        {
            this.NumberOfMdfFiles = numberOfMdfFiles;
            this.NumberOfNonMdfFiles = numberOfNonMdfFiles;
            this.MdfFile = mdfFile;
            this.HasLdfs = hasLdfs;
        }

        public int NumberOfMdfFiles { get; private set; }

        public int NumberOfNonMdfFiles { get; private set; }

        public string MdfFile { get; private set; }

        public bool HasLdfs { get; private set; }
    }
}
