using System;
using System.Collections.Generic;
using System.Linq;
using Valnenix.Data;
using Valnenix.PowerControls.Types.Enumerations;

namespace Valnenix.PowerControls.Types.Exceptions
{
    /// <summary>
    /// A backup set failed its preprocessing.
    /// </summary>
    public class PreProcessException : Exception
    {
        public PreProcessException(PreProcessExceptionType errorCode)
            : this(errorCode, null)
        {
        }

        public PreProcessException(PreProcessExceptionType errorCode, IEnumerable<string> nonBakFiles)
            : base(errorCode.ToString())
        {
            ErrorCode = errorCode;
            NonBakFiles = nonBakFiles;
        }

        public PreProcessExceptionType ErrorCode { get; private set; }

        /// <summary>
        /// The files that are no backups (for NonBakFilesFailure).
        /// </summary>
        public IEnumerable<string> NonBakFiles { get; private set; }
    }

    /// <summary>
    /// The source holds no database.
    /// </summary>
    public class NoDatabasesFoundException : Exception
    {
        public NoDatabasesFoundException()
        {
        }

        public NoDatabasesFoundException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The source was written by a SQL Server version the program does not read.
    /// </summary>
    public class UnsupportedDatabaseVersionException : Exception
    {
        public UnsupportedDatabaseVersionException(DatabaseVersion version)
            : base(version.ToString())
        {
            Version = version;
        }

        public DatabaseVersion Version { get; private set; }
    }

    /// <summary>
    /// A backup striped over several files.
    /// </summary>
    public class UnsupportedMutliFileBackupException : Exception
    {
        public UnsupportedMutliFileBackupException()
        {
        }

        public UnsupportedMutliFileBackupException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Loading the children of a node left some out; their names are listed.
    /// </summary>
    public class OmmittedChildNodeException : Exception
    {
        public OmmittedChildNodeException(IEnumerable<string> ommittedChildNodes)
            : base("Some child nodes could not be loaded.")
        {
            OmmittedChildNodes = ommittedChildNodes != null ? ommittedChildNodes.ToList() : new List<string>();
        }

        public IList<string> OmmittedChildNodes { get; private set; }

        /// <summary>
        /// The left-out names, one per line.
        /// </summary>
        public string OmmittedChildNodesOnMultipleLines
        {
            get { return string.Join(Environment.NewLine, OmmittedChildNodes); }
        }
    }
}
