/*
 * Splits a license file path into a file name and, when its directory exists, an initial
 * directory. Blank input falls back to License.ini, and input containing invalid path characters
 * becomes the file name unchanged.
 */
using System.Linq;
using System;
using System.IO;

namespace Valnenix.CLM
{
    public class LicenseFilePathParser
    {
        public LicenseFilePathInfo GetLicenseFilePathInfo(string licenseFilePath)
        {
            var licenseFilePathInfo = new LicenseFilePathInfo();
            // Whitespace-only input counts as blank, so "   " also gives License.ini with no
            // initial directory.
            if (string.IsNullOrEmpty(licenseFilePath) || string.IsNullOrEmpty(licenseFilePath.Trim()))
            {
                licenseFilePathInfo.FileName = "License.ini";
            }
            else if (IsPathCorrect(licenseFilePath))
            {
                string directoryPath = Path.GetDirectoryName(licenseFilePath);
                // A bare name such as "My.lic" has an empty directory part, which does not exist,
                // so only FileName is set.
                if(Directory.Exists(directoryPath))
                {
                    licenseFilePathInfo.InitialDirectory = directoryPath;
                }
                licenseFilePathInfo.FileName = Path.GetFileName(licenseFilePath);
            }
            else
            {
                licenseFilePathInfo.FileName = licenseFilePath;
            }

            return licenseFilePathInfo;
        }

        private bool IsPathCorrect(string licenseFilePath)
        {
            return !licenseFilePath.ToCharArray().Intersect(Path.GetInvalidPathChars()).Any();
        }
    }
}
