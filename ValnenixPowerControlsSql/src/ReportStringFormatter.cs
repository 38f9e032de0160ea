/*
 * Builds localized report text for copy and export runs: start headers, per-object status lines,
 * footers and final summaries. Each message comes from a resource string passed through
 * StringExpander.ExpandTokenisedString and is then filled with string.Format or
 * StringBuilder.AppendFormat. Small mapping methods turn a ProcessType or PowerControlsObjectType
 * into display words and throw ArgumentException for any value they do not map. The formatting
 * methods call these mapping methods to fill their placeholders. All members are static and share
 * only the logger.
 */
using System;
using System.Text;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Logging;
using Valnenix.PowerControls.Sql.Properties;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SQL;
using Valnenix.PowerControls.Types.SQL.Enumerations;

namespace Valnenix.PowerControls.Sql
{
    internal class ReportStringFormatter
    {
        /// <summary>
        /// Written to only when formatting a per-object status line fails.
        /// </summary>
        private static ILog _logger = LogManager.GetLogger(typeof(ReportStringFormatter));

        #region Public methods
        /// <summary>
        /// The continues flag selects the continuing form of the word, and toLower lowercases it
        /// with the invariant culture after token expansion. For example, Copy with both flags true
        /// returns the expanded continuing copy text in lower case, which is how the generic error
        /// line uses it.
        /// </summary>
        public static string ProcessTypeToString(ProcessType processType, bool continues = false, bool toLower = false)
        {
            string result = string.Empty;
            switch (processType)
            {
                case ProcessType.Copy:
                    result = StringExpander.ExpandTokenisedString(continues ? Resources.STR_PROCESS_COPY_CONTINUES : Resources.STR_PROCESS_COPY);
                    break;
                case ProcessType.Export:
                    result = StringExpander.ExpandTokenisedString(continues ? Resources.STR_PROCESS_EXPORT_CONTINUES : Resources.STR_PROCESS_EXPORT);
                    break;
                default:
                    // Only Copy and Export are mapped, so any other value throws here and in every
                    // method that calls this one.
                    throw new ArgumentException("Invalid process type");
            }

            return toLower ? result.ToLowerInvariant() : result;
        }

        /// <summary>
        /// Picks one of three headers. An empty target wins even when targetFolder is set, an empty
        /// targetFolder with a target gives the second form, and otherwise all four names are used.
        /// A start line is always appended. For example, target "" with targetFolder "X" gives the
        /// no-target header filled with source, sourceFolder and "X".
        /// </summary>
        public static string FormatProcessStartedString(string source, string sourceFolder, string target, string targetFolder, ProcessType processType)
        {
            StringBuilder sb = new StringBuilder();

            if (string.IsNullOrEmpty(target))
            {
                // The no-target header takes source, sourceFolder and targetFolder as its
                // placeholders 0 to 2.
                sb.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_TEXT_REPORT_NO_TARGET_HEADER), source, sourceFolder, targetFolder);
            }
            else if (string.IsNullOrEmpty(targetFolder))
            {
                sb.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_TEXT_REPORT_NO_TARGET_FOLDER_HEADER), source, sourceFolder, target);
            }
            else
            {
                sb.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_TEXT_REPORT_HEADER), source, sourceFolder, target, targetFolder);
            }

            // Fills the start line with the process word, today's short date and the current long
            // time, all in the current culture.
            sb.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_STARTED_DATE_TIME_FMT), ProcessTypeToString(processType), DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString());
            return sb.ToString();
        }

        /// <summary>
        /// Failure takes precedence over the processed flag. Success with processed objects gives
        /// the all-rows line plus a newline, and success without them gives an empty string.
        /// </summary>
        public static string PrepareMessageAfterRowsCopied(int processedNumberOfObjects, bool areObjectsProcessed, bool isFinishedSuccessfully, ProcessType processType, PowerControlsObjectType objectType)

        {
            StringBuilder sb = new StringBuilder();
            // The process word is looked up before the flags are checked, so an unmapped process
            // type throws even when the result would be empty.
            string processTypeStr = ProcessTypeToStringLowerCase(processType);
            if (!isFinishedSuccessfully)
            {
                // Here the placeholders are filled in the raw resource first and the tokens are
                // expanded afterwards, which is the reverse of the order used elsewhere.
                sb.AppendFormat(StringExpander.ExpandTokenisedString(string.Format(Resources.STR_PROCESS_FOOTER_SOME_OBJECTS_ERRORS_FMT, PowerControlsObjectTypeToStringLowerCasePlural(objectType), processTypeStr)));
            }
            else if (areObjectsProcessed)
            {
                // Only this branch ends with a newline; the error line does not.
                sb.Append(StringExpander.ExpandTokenisedString(string.Format(Resources.STR_PROCESS_FOOTER_ALL_ROWS_PROCESSED, processedNumberOfObjects, processTypeStr))).AppendLine();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Chooses a footer from the counts. For example, with 10 initial objects: 3 errored and 0
        /// processed gives the none-processed line; 3 errored and 7 processed gives the some-errors
        /// line; 0 errored and 10 processed gives the all-processed line plus a newline; 0 errored
        /// and 8 processed gives an empty string.
        /// </summary>
        public static string FormatProcessedResultsForFooter(int initialNumberOfObjects, int processedNumberOfObjects, int erroredNumberOfObjects, int duplicateObjectsNotProcessed, ProcessType processType, PowerControlsObjectType objectType)
        {
            StringBuilder sb = new StringBuilder();
            string processTypeStr = ProcessTypeToStringLowerCase(processType);

            if (erroredNumberOfObjects > 0)
            {
                // Treated as a complete failure when every object errored or nothing was
                // processed, even if the two counts disagree.
                if (erroredNumberOfObjects == initialNumberOfObjects || processedNumberOfObjects == 0)
                {
                    sb.Append(StringExpander.ExpandTokenisedString(string.Format(Resources.STR_PROCESS_FOOTER_NONE_OBJECTS_PROCESSED, PowerControlsObjectTypeToStringLowerCasePlural(objectType), processTypeStr)));
                }
                else
                {
                    sb.AppendFormat(StringExpander.ExpandTokenisedString(string.Format(Resources.STR_PROCESS_FOOTER_SOME_OBJECTS_ERRORS_FMT, PowerControlsObjectTypeToStringLowerCasePlural(objectType), processTypeStr)));
                }
            }
            else if (initialNumberOfObjects == processedNumberOfObjects)
            {
                sb.Append(StringExpander.ExpandTokenisedString(string.Format(Resources.STR_PROCESS_FOOTER_ALL_OBJECTS_PROCESSED, PowerControlsObjectTypeToStringLowerCasePlural(objectType), processTypeStr))).AppendLine();
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// Uses separate lowercase resources rather than lowercasing the result of
        /// ProcessTypeToString.
        /// </summary>
        public static string ProcessTypeToStringLowerCase(ProcessType processType)
        {
            string result = string.Empty;
            switch (processType)
            {
                case ProcessType.Copy:
                    result = StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_COPIED_LOWERCASE);
                    break;
                case ProcessType.Export:
                    result = StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_EXPORTED_LOWERCASE);
                    break;
                default:
                    throw new ArgumentException("Invalid process type");
            }

            return result;
        }

        /// <summary>
        /// Plural lowercase object words used in the footer lines. Together with the two singular
        /// mappings below, each handles the same four object types, so a new type must be added to
        /// all three or they throw.
        /// </summary>
        public static string PowerControlsObjectTypeToStringLowerCasePlural(PowerControlsObjectType objectType)
        {
            string result = string.Empty;
            switch (objectType)
            {
                case PowerControlsObjectType.DataStore:
                    result = StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_DATASTORES_LOWERCASE);
                    break;
                case PowerControlsObjectType.SqlTableCollection:
                    result = StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_SQL_TABLE_COLLECTIONS_LOWERCASE);
                    break;
                case PowerControlsObjectType.Table:
                    result = StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_SQL_TABLES_LOWERCASE);
                    break;
                case PowerControlsObjectType.TableRow:
                    result = StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_SQL_ROWS_LOWERCASE);
                    break;
                default:
                    throw new ArgumentException("Invalid object type");
            }

            return result;
        }

        /// <summary>
        /// Supplies the object word that opens the generic error line.
        /// </summary>
        public static string PowerControlsObjectTypeToString(PowerControlsObjectType objectType)
        {
            string result = string.Empty;
            switch (objectType)
            {
                case PowerControlsObjectType.DataStore:
                    result = StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_DATASTORE);
                    break;
                case PowerControlsObjectType.SqlTableCollection:
                    result = StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_SQL_TABLE_COLLECTION);
                    break;
                case PowerControlsObjectType.Table:
                    result = StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_SQL_TABLE);
                    break;
                case PowerControlsObjectType.TableRow:
                    result = StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_SQL_ROW);
                    break;
                default:
                    throw new ArgumentException("Invalid object type");
            }

            return result;
        }

        public static string PowerControlsObjectTypeToStringLowerCase(PowerControlsObjectType objectType)
        {
            string result = string.Empty;
            switch (objectType)
            {
                case PowerControlsObjectType.DataStore:
                    result = StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_DATASTORE_LOWERCASE);
                    break;
                case PowerControlsObjectType.SqlTableCollection:
                    result = StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_SQL_TABLE_COLLECTION_LOWERCASE);
                    break;
                case PowerControlsObjectType.Table:
                    result = StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_SQL_TABLE_LOWERCASE);
                    break;
                case PowerControlsObjectType.TableRow:
                    result = StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_SQL_ROW_LOWERCASE);
                    break;
                default:
                    throw new ArgumentException("Invalid object type");
            }

            return result;
        }

        /// <summary>
        /// Both branches use the given time rather than the current time, filling the process word,
        /// short date and long time.
        /// </summary>
        public static string FormatProcessFinishedString(bool canceled, ProcessType processType, DateTime time)
        {
            string result = string.Empty;
            if (canceled)
            {
                result = string.Format(
                    StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_FOOTER_COPY_CANCELED_FMT), 
                        ProcessTypeToString(processType), time.ToShortDateString(), time.ToLongTimeString());
            }
            else
            {
                result = string.Format(
                    StringExpander.ExpandTokenisedString(Resources.STR_PROCESS_FOOTER_COPY_FINISHED_FMT), 
                        ProcessTypeToString(processType), time.ToShortDateString(), time.ToLongTimeString());
            }

            return result;
        }

        /// <summary>
        /// On failure the format takes the process word and elapsed text. On success it takes the
        /// process word, row count and elapsed text, in that order. The elapsed time arrives
        /// already formatted.
        /// </summary>
        public static string FormatFinalProcessedString(ProcessType processType, string timeElapsed, int rowsProcessed, bool isFinishedSuccessfully)
        {
            if (!isFinishedSuccessfully)
                return string.Format(StringExpander.ExpandTokenisedString(Resources.STR_COPY_FINISHED), 
                                        ProcessTypeToString(processType), timeElapsed);
            else
                return string.Format(StringExpander.ExpandTokenisedString(Resources.STR_COPY_SUCCESS_ROWS_FINISHED), 
                                        ProcessTypeToString(processType), rowsProcessed, timeElapsed);
        }

        /// <summary>
        /// Only SQL update arguments produce text; any other subclass, or null, yields an empty
        /// string.
        /// </summary>
        public static string FormatReportString(ProcessUpdateArgs args, ProcessType processType)
        {
            string result = string.Empty;

            SqlProcessUpdateArgs sqlArgs = args as SqlProcessUpdateArgs;
            if (sqlArgs != null)
            {
                result = FormatSQLReportString(sqlArgs, processType);
            }

            return result;
        }

        /// <summary>
        /// Maps each status to its message, filled with the object's display name and, for the
        /// generic error, type words as well. Success and any status not listed return an empty
        /// string.
        /// </summary>
        public static string FormatSQLReportString(SqlProcessUpdateArgs args,
                                                   ProcessType processType)
        {
            string result = string.Empty;
            // Declared outside the try block so the catch can fall back to the expanded template.
            string errorUnformatted = string.Empty;
            
            try
            {
          
                switch (args.SqlProcessStatus)
                {
                    case SqlProcessStatus.ProcessError:
                        errorUnformatted = StringExpander.ExpandTokenisedString(Resources.STR_COPY_ERR_GENERIC_UNEXPECTED_ERROR_FMT);
                        // Placeholders: 0 is the object type word, 1 the display name, 2 the
                        // lowercase continuing process word and 3 the lowercase singular object
                        // word.
                        result = string.Format(
                            errorUnformatted,
                                PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                                args.ObjectDisplayName,
                                ProcessTypeToString(processType, true, true),
                                PowerControlsObjectTypeToStringLowerCase(args.PowerControlsObjectType));
                        break;
                    case SqlProcessStatus.ResultingTableExists:
                        errorUnformatted = StringExpander.ExpandTokenisedString(Resources.STR_COPY_ERR_TABLE_EXISTS_ERROR_FMT);
                        result = string.Format(errorUnformatted, args.ObjectDisplayName);
                        break;
                    case SqlProcessStatus.InformationSchemaCreated:
                        errorUnformatted = StringExpander.ExpandTokenisedString(Resources.STR_COPY_INFO_SCHEMA_CREATED_FMT);
                        result = string.Format(errorUnformatted, args.ObjectDisplayName);
                        break;
                    case SqlProcessStatus.ColumnsCopiedAsBinary:
                        // Export uses the unsupported-columns message, and every other process
                        // type uses the copied-as-binary one.
                        errorUnformatted = StringExpander.ExpandTokenisedString(processType == ProcessType.Export ? Resources.STR_EXPORT_INFO_UNSUPPORTED_COLUMNS_FMT : Resources.STR_COPY_INFO_COLUMNS_COPIED_AS_BINARY_FMT);
                        result = string.Format(errorUnformatted, args.ObjectDisplayName);
                        break;
                    case SqlProcessStatus.TableHasReferentialIntegrityConstraints:
                        errorUnformatted = StringExpander.ExpandTokenisedString(Resources.STR_COPY_INFO_RI_CONSTRAINTS_FMT);
                        result = string.Format(errorUnformatted, args.ObjectDisplayName);
                        break;
                    case SqlProcessStatus.Success:
                        break;
                }
            }
            catch(Exception ex)
            {
                string errorOccured = string.Format("FormatSQLReportErrorString - String.Format error? Error: {0}, Exception: {1}", "args.SqlProcessStatus", ex);
                _logger.Error(errorOccured, ex);

                // The result is set only by a successful Format call, so it is normally still
                // empty here. For example, an unmapped object type on a generic error makes the
                // type mapping throw after the template was expanded, and the caller receives that
                // template with its placeholders unfilled. Null arguments fail before any template
                // is read and return an empty string.
                if (string.IsNullOrEmpty(result))
                {
                    result = errorUnformatted;
                }
            }


            return result;
        }
        #endregion Public methods
    }
}
