/*
 * Checks the file and directory helpers against a randomly named temporary directory. Each test
 * instance creates that directory and Dispose deletes it with its contents. The tests cover
 * numbered names for taken file names, replacement of invalid characters, and the result codes of
 * path validation.
 */
using System;
using System.IO;
using Valnenix.IO;
using Xunit;

namespace Valnenix.Tests.IO
{
    public class FileUtilitiesTests : IDisposable
    {
        /// <summary>
        /// GetRandomFileName only builds a name; the constructor creates the directory.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public FileUtilitiesTests()
        {
            DirectoryUtilities.CreateDirectory(_directory);
        }

        public void Dispose()
        {
            Directory.Delete(_directory, true);
        }

        [Fact]
        public void CompleteFileNameIsNumberedWhileTheNameIsTaken()
        {
            int? indexUsed;
            // A free name comes back unchanged and indexUsed stays null, so null means no number
            // was added.
            string name = FileUtilities.CreateCompleteFileName(_directory, "report.csv", true, null, out indexUsed);
            Assert.Equal("report.csv", Path.GetFileName(name));
            Assert.Null(indexUsed);

            File.WriteAllText(name, "a");
            File.WriteAllText(Path.Combine(_directory, "report(1).csv"), "b");
            // The overload taking name and extension apart: with report.csv and report(1).csv
            // taken, the first free index is 2.
            name = FileUtilities.CreateCompleteFileName(_directory, "report", "csv", true, null, out indexUsed);
            Assert.Equal("report(2).csv", Path.GetFileName(name));
            Assert.Equal(2, indexUsed);
            // Only a name is chosen and no file is created, so read access is false here and true
            // for the file written above.
            Assert.False(FileUtilities.FileExists(name));
            Assert.True(FileUtilities.HasReadAccess(Path.Combine(_directory, "report.csv")));
            Assert.False(FileUtilities.HasReadAccess(name));
        }

        [Fact]
        public void InvalidCharactersAreReplaced()
        {
            // Both '/' and the null character are replaced one for one.
            Assert.Equal("a_b_c", FileUtilities.ReplaceInvalidCharacters("a/b\0c", '_'));
            Assert.Throws<ArgumentNullException>(() => FileUtilities.ReplaceInvalidCharacters(null, '_'));
        }

        [Fact]
        public void IsValidPathChecksFormatExistenceAndAccess()
        {
            Assert.Equal(ValidPathResult.Success, DirectoryUtilities.IsValidPath(_directory, FileAccess.ReadWrite));
            Assert.Empty(Directory.GetFiles(_directory));
            Assert.Equal(ValidPathResult.PathDoesNotExist, DirectoryUtilities.IsValidPath(Path.Combine(_directory, "missing"), FileAccess.Read));
            Assert.Equal(ValidPathResult.InvalidPathFormat, DirectoryUtilities.IsValidPath(string.Empty, FileAccess.Read));
            // A trailing '?' makes the format invalid rather than the path missing.
            Assert.Equal(ValidPathResult.InvalidPathFormat, DirectoryUtilities.IsValidPath(_directory + "?", FileAccess.Read));
            Assert.Throws<ArgumentException>(() => DirectoryUtilities.CreateDirectory(string.Empty));
        }
    }
}
