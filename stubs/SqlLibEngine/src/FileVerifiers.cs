// Stand-in for the SQL Server file engine: checks that a backup can be loaded and that the files
// of an open source are still there.
using System.IO;
using System.Linq;

namespace Valnenix.Data.SqlLib
{
    public static class BakLibFileVerifier
    {
        /// <summary>
        /// Loads the backup header: 0 when the file is a backup the engine reads, -1 otherwise.
        /// A private key that was named but cannot be read is reported as such.
        /// </summary>
        public static int LoadFile(string primaryFile, string keyFilePath, string keyPassword)
        {
            if (!string.IsNullOrEmpty(keyFilePath) && !File.Exists(keyFilePath))
                throw new SqlLibPrivateKeyFileException("The private key file was not found: " + keyFilePath);

            return StandInDatabaseFile.IsStandInDatabase(primaryFile) ? 0 : -1;
        }
    }

    public interface IMsDbFilesAvailableValidator
    {
        bool FilesAreAvailable();
    }

    public class MsDbFilesAvailableValidator : IMsDbFilesAvailableValidator
    {
        private readonly SqlLibConnectionStringBuilder connectionStringBuilder;

        public MsDbFilesAvailableValidator(SqlLibConnectionStringBuilder connectionStringBuilder)
        {
            this.connectionStringBuilder = connectionStringBuilder;
        }

        public bool FilesAreAvailable()
        {
            return connectionStringBuilder.DatabaseFilesList.All(File.Exists);
        }
    }
}

namespace Valnenix.Data.Sql
{
    using System.Data;

    public class OpenConnectionResult
    {
        public OpenConnectionResult(IDbConnection connection, bool isOpened)
        {
            Connection = connection;
            IsOpened = isOpened;
        }

        public IDbConnection Connection { get; private set; }

        public bool IsOpened { get; private set; }
    }
}
