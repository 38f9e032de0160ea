/*
 * Reads command-line switches into properties. The -sourcefile, -sourcefolder and -t switches each
 * take the next argument as their value, and -o is a flag on its own. A bad switch does not stop
 * parsing: its position, name and following argument are recorded, and after the loop one
 * exception lists every failure. Switches parsed before or after a failure are still applied.
 */
using System;
using System.Collections.Generic;

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    /// Class used to parse command line arguments.
    /// </summary>
    public class SqlCmdLineArgumentParser
    {
        /// <summary>
        /// Stays null until a non-empty parse starts, and each such call creates a fresh list.
        /// SourceFiles is not cleared between calls.
        /// </summary>
        private List<SqlCmdArgumentExceptionInfo> _argumentsExceptionsInfo = null;

        public List<string> SourceFiles { get; private set; }
        public string SourceFolder { get; private set; }
        public string TempFilePath { get; private set; }
        public bool AutoOpenSource { get; private set; }

        public SqlCmdLineArgumentParser()
        {
            SourceFiles = new List<string>();
            AutoOpenSource = false;
            TempFilePath = string.Empty;
        }

        /// <summary>
        /// Parses arguments to values.
        /// </summary>
        /// <param name="arguments">Arguments.</param>
        /// <exception cref="SqlCmdLineArgumentException">Thrown when invalid arguments are detected.</exception>
        public void ParseArgumentsToValues(string[] arguments)
        {
            // Null or empty input leaves the defaults in place and throws nothing.
            if (arguments != null && arguments.Length != 0)
            {
                _argumentsExceptionsInfo = new List<SqlCmdArgumentExceptionInfo>();

                // Counts switches from 1, not array slots; in "-o -t x" the -t switch is position
                // 2 but index 1.
                int argumentPosition = 1;
                var argumentsQuantity = arguments.Length;

                // The loop body moves the index by one for -o and by two for switches that take a
                // value.
                for (var index = 0; index < argumentsQuantity;)
                {
                    var currentArgument = arguments[index];
                    try
                    {
                        switch(currentArgument)
                        {
                            case "-sourcefile":
                                // A trailing -sourcefile with no value throws
                                // IndexOutOfRangeException, which the catch below records. The
                                // switch can repeat, and each value is appended.
                                SourceFiles.Add(arguments[index + 1]);
                                index += 2;
                                break;

                            case "-sourcefolder":
                                // If -sourcefolder repeats, the last value wins.
                                SourceFolder = arguments[index + 1];
                                index += 2;
                                break;

                            case "-t":
                                TempFilePath = arguments[index + 1];
                                index += 2;
                                break;

                            case "-o":
                                AutoOpenSource = true;
                                index++;
                                break;
                            default:
                                throw new ArgumentException();
                        }
                    }
                    catch (Exception)
                    {
                        // The value stays empty when the failing switch is the last argument.
                        var value = string.Empty;
                        if (index + 1 < argumentsQuantity)
                            value = arguments[index + 1];
                        var argumentExceptionInfo = new SqlCmdArgumentExceptionInfo(argumentPosition, currentArgument, value);
                        _argumentsExceptionsInfo.Add(argumentExceptionInfo);
                        // Two slots are always skipped, so the argument after a bad switch is
                        // consumed. For example, ["-x", "-o"] records "-x" with value "-o", and
                        // AutoOpenSource stays false.
                        index += 2;
                    }
                    argumentPosition++;
                }
                if (_argumentsExceptionsInfo.Count > 0)
                {
                    throw new SqlCmdLineArgumentException(_argumentsExceptionsInfo);
                }
            }
        }
    }
}
