// Stand-in for the SQL Server file engine: the errors the engine reports.
using System;

namespace Valnenix.Data.SqlLib
{
    public class SqlLibException : Exception
    {
        public SqlLibException(int returnCode, string message) : base(message)
        {
            ReturnCode = returnCode;
        }

        public int ReturnCode { get; private set; }
    }

    public class SqlLibPrivateKeyFileException : SqlLibException
    {
        public SqlLibPrivateKeyFileException(string message) : base(-1, message)
        {
        }
    }

    public class BakLibException : Exception
    {
        public BakLibException(string message) : base(message)
        {
        }
    }
}
