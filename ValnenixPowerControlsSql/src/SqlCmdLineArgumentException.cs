using System;
using System.Collections.Generic;

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    /// Exception specific to PC.Sql SqlQueryExec input/output command line arguments.
    /// The only difference with any other standard exception is that it stores values that will
    /// be include in Application Logger database. Thus making these arguments accessible
    /// from integration studio.
    /// </summary>
    public class SqlCmdLineArgumentException : Exception
    {
        /// <summary>
        /// List of invalid command line arguments and details.
        /// This list is only useful to fill in the application logger database.
        /// </summary>
        public List<SqlCmdArgumentExceptionInfo> InvalidArgumentsDetails { get; private set; }
        /// <summary>
        /// Constructs and initializes a new instance of the <see cref="SqlCmdLineArgumentException" /> class. 
        /// </summary>
        /// <param name="invalidArguments">
        /// List of invalid arguments details to be stored in application log database.
        /// </param>
        public SqlCmdLineArgumentException(List<SqlCmdArgumentExceptionInfo> invalidArguments)
        {
            // The list reference is stored as given, not copied, so later changes by the caller
            // show up in the logged details. Null is accepted and leaves the property null, so log
            // writers must check for it.
            InvalidArgumentsDetails = invalidArguments;
        }
    }
    /// <summary>
    /// Simple structure to store PC.Sql command line arguments exception info.
    /// PC.Sql command line arguments exception details are stored in application log database.
    /// </summary>
    public struct SqlCmdArgumentExceptionInfo
    {
        /// <summary>
        /// Index of invalid argument within the list of parameters
        /// received by the executeable.
        /// </summary>
        public int ArgumentIndex;
        /// <summary>
        /// Name of the invalid command-line argument.
        /// Null or empty string for option-less parameters.
        /// </summary>
        public string ArgumentName;
        /// <summary>
        /// Full <c>Name=Value</c> pair of invalid argument.
        /// </summary>
        public string ArgumentValue;

        /// <summary>
        /// Constructs a new <see cref="SqlCmdArgumentExceptionInfo"/> 
        /// struct with the specified arguments.
        /// </summary>
        /// <param name="argumentIndex">
        /// Index of invalid argument within the list of parameters
        /// received by the executeable.
        /// </param>
        /// <param name="argumentName">
        /// Name of invalid option-less argument.
        /// </param>
        /// <param name="argumentValue">
        /// Full <c>Value</c> of invalid option-less argument.
        /// </param>
        public SqlCmdArgumentExceptionInfo(int argumentIndex, string argumentName, string argumentValue)
        {
            // A struct constructor must assign every field before returning, so all three are set
            // even when the name is null or empty for an option-less parameter.
            ArgumentIndex = argumentIndex;
            // Null or empty here marks an option-less parameter; readers should treat both the
            // same.
            ArgumentName = argumentName;
            // For named options this holds the whole Name=Value text rather than only the value,
            // so it repeats the name.
            ArgumentValue = argumentValue;
        }
    }
}
