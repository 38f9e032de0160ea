/*
 * Turns process state into localized report text: enum values become resource strings, and the
 * start, finish, footer-count and per-object error lines are built from resource format templates.
 * Every resource string passes through
 * Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString before use. The header, finish
 * and error methods expand a template and then fill its placeholders, while the footer method
 * fills placeholders first and expands the result. The small enum-to-text methods are the building
 * blocks the larger formatters call, and they throw ArgumentException for values outside their
 * switch. FormatReportErrorString routes SharePoint update args into
 * FormatSharePointReportErrorString, which picks a template by ProcessStatus and catches failures
 * while building the message. The class holds no fields, and every method is static.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.PowerControls.Types.SharePoint.CopyManager;
using Valnenix.PowerControls.Types.SharePoint.Enumerations;


namespace Valnenix.PowerControls.SharePoint.ProcessManager
{
    /// <summary>
    /// Has no fields and only static methods, so callers never need an instance. With no access
    /// modifier the class is internal, which limits its use to this assembly.
    /// </summary>
    class ReportStringFormatter
    {
        /// <summary>
        /// Converts from the enum type to a resource translated string of the process
        /// </summary>
        /// <param name="processType">The process type to convert</param>
        /// <returns>the resource translated string of the process</returns>
        public static string ProcessTypeToString(ProcessType processType)
        {
            // The empty starting value is never returned. Each case assigns an expanded resource
            // text and the default throws, so every normal return carries a resource string.
            string processString = string.Empty;

            // Only Copy and Export are mapped. Any other ProcessType value reaches the default,
            // including an integer cast to the enum that matches no named member.
            switch (processType)
            {
                // The resource text is expanded here, before callers use it, so any tokens in it
                // are already replaced when the result is inserted as a format argument into
                // another template.
                case ProcessType.Copy:
                    processString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_COPY);
                    break;
                case ProcessType.Export:
                    processString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_EXPORT);
                    break;
                // FormatProcessStartedString, FormatFinalProcessedString and
                // FormatProcessFinishedString do not catch this, so an unknown process type aborts
                // their whole string. Inside FormatSharePointReportErrorString the surrounding try
                // catches it instead and the message falls back to its template or to empty text.
                default:
                    throw new ArgumentException("Invalid process type");
            }

            return processString;
        }

        /// <summary>
        /// Converts from the enum type to a resource translated string of "copied" in lower case
        /// </summary>
        /// <param name="processType">The process type to convert</param>
        /// <returns>the resource translated string of "copied" in lower case</returns>
        public static string ProcessTypeToStringLowerCase(ProcessType processType)
        {
            // Mirrors ProcessTypeToString but reads the lower-case COPIED and EXPORTED resource
            // keys. Callers use it for mid-sentence positions, such as the footer's action word
            // and the process word in several error templates.
            string processString = string.Empty;

            // Keep this switch in step with ProcessTypeToString. A process type added to only one
            // of them would let headers work while the footer and error formatters throw for that
            // type, or the reverse.
            switch (processType)
            {
                case ProcessType.Copy:
                    processString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_COPIED_LOWERCASE);
                    break;
                case ProcessType.Export:
                    processString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_EXPORTED_LOWERCASE);
                    break;
                // FormatProcessedResultsForFooter calls this before it builds anything, so an
                // unmapped type throws out of that method and leaves no partial footer text.
                default:
                    throw new ArgumentException("Invalid process type");
            }

            return processString;
        }

        /// <summary>
        /// Converts from the PowerControlsObjectType enum type to a resource translated string
        /// </summary>
        /// <param name="objectType">The objectType to convert</param>
        /// <returns>the resource translated string of the PowerControlsObjectType</returns>
        public static string PowerControlsObjectTypeToString(PowerControlsObjectType objectType)
        {
            // Returns the capitalised display text that many error templates in
            // FormatSharePointReportErrorString receive as their first insert. That lets a message
            // open with the object's kind before naming it.
            string objectTypeString = string.Empty;

            // Eight object types are mapped. Each of folder, item and list has a visible and a
            // hidden variant, while Site and SiteCollection have one entry each. The two
            // lower-case methods below cover the same eight, and any other value throws.
            switch (objectType)
            {
                case PowerControlsObjectType.Folder:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_FOLDER);
                    break;
                // Hidden variants read their own resource keys instead of reusing the visible
                // ones, so report text can describe a hidden folder differently from a plain
                // folder.
                case PowerControlsObjectType.HiddenFolder:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_HIDDEN_FOLDER);
                    break;
                case PowerControlsObjectType.Item:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ITEM);
                    break;
                case PowerControlsObjectType.HiddenItem:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_HIDDEN_ITEM);
                    break;

                case PowerControlsObjectType.List:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_LIST);
                    break;
                case PowerControlsObjectType.HiddenList:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_HIDDEN_LIST);
                    break;
                case PowerControlsObjectType.Site:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_SITE);
                    break;
                // SiteCollection is the one case whose resource key does not echo the enum member
                // name; it reads the DATASTORE key. The lower-case and plural methods do the same,
                // so all three forms stay consistent for site collections.
                case PowerControlsObjectType.SiteCollection:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_DATASTORE);
                    break;

                // Error formatting passes args.PowerControlsObjectType straight in. A status
                // reported for a type outside these eight throws here, and
                // FormatSharePointReportErrorString's catch block then logs it instead of letting
                // it escape.
                default:
                    throw new ArgumentException("Invalid object type");
            }

            return objectTypeString;
        }

        /// <summary>
        /// Converts from the PowerControlsObjectType enum type to a resource translated string
        /// in lower case
        /// </summary>
        /// <param name="objectType">The objectType to convert</param>
        /// <returns>the resource translated string of the PowerControlsObjectType in lower case</returns>
        public static string PowerControlsObjectTypeToStringLowerCase(PowerControlsObjectType objectType)
        {
            // Lower-case singular form, used mid-sentence in error templates and in the footer
            // lines that report exactly one errored or duplicate object.
            string objectTypeString = string.Empty;

            // The case list must match PowerControlsObjectTypeToString. Many error messages fill
            // both a capitalised and a lower-case slot for the same type, so a type present in
            // only one method would make that message throw partway through its arguments.
            switch (objectType)
            {
                case PowerControlsObjectType.Folder:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_FOLDER_LOWERCASE);
                    break;
                case PowerControlsObjectType.HiddenFolder:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_HIDDEN_FOLDER_LOWERCASE);
                    break;
                case PowerControlsObjectType.Item:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ITEM_LOWERCASE);
                    break;
                case PowerControlsObjectType.HiddenItem:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_HIDDEN_ITEM_LOWERCASE);
                    break;

                case PowerControlsObjectType.List:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_LIST_LOWERCASE);
                    break;
                case PowerControlsObjectType.HiddenList:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_HIDDEN_LIST_LOWERCASE);
                    break;
                case PowerControlsObjectType.Site:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_SITE_LOWERCASE);
                    break;
                case PowerControlsObjectType.SiteCollection:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_DATASTORE_LOWERCASE);
                    break;


                // Throws the same ArgumentException as the capitalised method, so a caller mixing
                // both forms fails on whichever call first meets an unmapped type.
                default:
                    throw new ArgumentException("Invalid object type");
            }

            return objectTypeString;
        }

        /// <summary>
        /// Converts from the PowerControlsObjectType enum type to a resource translated string
        /// in lower case, plural
        /// </summary>
        /// <param name="objectType">The objectType to convert</param>
        /// <returns>the resource translated string of the PowerControlsObjectType in lower case, plural
        /// </returns>
        public static string PowerControlsObjectTypeToStringLowerCasePlural(PowerControlsObjectType objectType)
        {
            // Lower-case plural form. The footer uses it for every count other than one, including
            // the all-processed line, where no count is printed.
            string objectTypeString = string.Empty;

            // Keys here use plural names such as FOLDERS and ITEMS. Adding an object type
            // therefore means adding a resource entry and a case in each of the three casing
            // methods.
            switch (objectType)
            {
                case PowerControlsObjectType.Folder:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_FOLDERS_LOWERCASE);
                    break;
                case PowerControlsObjectType.HiddenFolder:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_HIDDEN_FOLDERS_LOWERCASE);
                    break;
                case PowerControlsObjectType.Item:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ITEMS_LOWERCASE);
                    break;
                case PowerControlsObjectType.HiddenItem:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_HIDDEN_ITEMS_LOWERCASE);
                    break;

                case PowerControlsObjectType.List:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_LISTS_LOWERCASE);
                    break;
                case PowerControlsObjectType.HiddenList:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_HIDDEN_LISTS_LOWERCASE);
                    break;
                case PowerControlsObjectType.Site:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_SITES_LOWERCASE);
                    break;
                case PowerControlsObjectType.SiteCollection:
                    objectTypeString = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_DATASTORES_LOWERCASE);
                    break;


                // FormatProcessedResultsForFooter does not catch this, so an unmapped objectType
                // aborts the footer the same way an unmapped process type does.
                default:
                    throw new ArgumentException("Invalid object type");
            }

            return objectTypeString;
        }

        /// <summary>
        /// Format the string that is inserted in the report when the process "starts"
        /// </summary>
        /// <param name="source">The source site</param>
        /// <param name="sourceFolder">The source folder (may be an empty string)</param>
        /// <param name="target">The target site</param> 
        /// <param name="targetFolder">The target folder</param>
        /// <param name="processType">The process type</param>
        public static string FormatProcessStartedString(string source, string sourceFolder, string target,
            string targetFolder, ProcessType processType)
        {
            // Builds the header in two parts: a path header chosen from three templates by which
            // target values are present, then the started-at line. IsNullOrEmpty treats null and
            // empty alike. Target is tested before targetFolder, so an empty target picks the
            // no-target header even when targetFolder has text. For example, target T with an
            // empty targetFolder picks the no-target-folder header with source, sourceFolder and T
            // as inserts 0 to 2. When all four values are set, the full header gets target and
            // targetFolder as inserts 2 and 3.
            StringBuilder reportBuilder = new StringBuilder();

            // Copy "From" path
            if (string.IsNullOrEmpty(target))
                // If the Target is empty, copy so, and don't show the target folder.
                reportBuilder.AppendFormat(Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                    Valnenix.PowerControls.SharePoint.Properties.Resources.STR_TEXT_REPORT_NO_TARGET_HEADER),
                    source, 
                    sourceFolder,
                    targetFolder);
            else if (string.IsNullOrEmpty(targetFolder))
                reportBuilder.AppendFormat(Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                   Valnenix.PowerControls.SharePoint.Properties.Resources.STR_TEXT_REPORT_NO_TARGET_FOLDER_HEADER),
                   source, 
                   sourceFolder,
                   target);
            else
                reportBuilder.AppendFormat(Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                    Valnenix.PowerControls.SharePoint.Properties.Resources.STR_TEXT_REPORT_HEADER), source,
                    sourceFolder,
                    target,
                    targetFolder);

            // Appended with no separator after the header, so any line break between the two parts
            // must come from the header resource text. The template receives the capitalised
            // process name, then the current date in the current culture's short date pattern,
            // then the current time in its long time pattern. DateTime.Now is read separately for
            // the date and for the time.
            reportBuilder.AppendFormat(Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_STARTED_DATE_TIME_FMT),
                ProcessTypeToString(processType),
                DateTime.Now.ToShortDateString(),
                DateTime.Now.ToLongTimeString());

            // Templates are expanded before AppendFormat runs, so the source, target and folder
            // arguments are inserted literally and never pass through token expansion. A template
            // that references a placeholder index beyond the arguments supplied throws
            // FormatException, and nothing in this method catches it.
            return reportBuilder.ToString();
        }


        /// <summary>
        /// Formats he string that is appended to the report immediately after processing all
        /// object has finished
        /// </summary>
        /// <param name="processType">The type of process that has been invoked</param>
        public static string FormatFinalProcessedString(ProcessType processType)
        {
            // Uses a one-placeholder template whose insert 0 is the capitalised process name.
            // Unlike the finished footer it carries no date or time. An unmapped processType
            // throws ArgumentException to the caller.
            return string.Format(Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_FINAL_STATUS),
                ProcessTypeToString(processType));
        }

        /// <summary>
        /// Formats he string that is appened to the report when the chain has finished executing
        /// </summary>
        /// <param name="canceled"> TRUE if the process was canceled, FALSE otherwise</param>
        /// <param name="processType">The type of process that has been invoked</param>
        public static string FormatProcessFinishedString(bool canceled, ProcessType processType)
        {
            // Both branches pass the same three arguments: process name, short date and long time.
            // The canceled flag only selects which resource template frames them.
            string processFinishedString = string.Empty;

            // The resource keys mention copy, but processType still supplies the displayed process
            // word. An export run therefore uses these same two templates with the export process
            // name inserted.
            if (canceled)
            {
                processFinishedString = string.Format(
                    Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_FOOTER_COPY_CANCELED_FMT), 
                    ProcessTypeToString(processType), DateTime.Now.ToShortDateString(), 
                        DateTime.Now.ToLongTimeString());
            }
            else
            {
                // Finished and canceled templates must use the same placeholder indices, because
                // both receive the name, date and time in the same order.
                processFinishedString = string.Format(
                    Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_FOOTER_COPY_FINISHED_FMT), 
                    ProcessTypeToString(processType), DateTime.Now.ToShortDateString(), 
                        DateTime.Now.ToLongTimeString());
            }

            // An unknown processType throws from ProcessTypeToString before either template is
            // formatted, so this method returns either a complete footer or nothing.
            return processFinishedString;
        }

        /// <summary>
        /// Format the results of the process to include additional footer information
        /// about object counts, etc.
        /// </summary>
        /// <param name="initialNumberOfObjects">The number of objects queued for processing</param>
        /// <param name="processedNumberOfObjects">The number of objects processed</param>
        /// <param name="erroredNumberOfObjects">The number of objects themselves that got errors</param>
        /// <param name="duplicateObjectsNotProcessed">The number of duplicate objects queued that were
        /// not processed and were dropped</param>
        /// <param name="processType">The type of process invoked</param>
        /// <param name="objectType">The object type of the node</param>
        public static string FormatProcessedResultsForFooter(int initialNumberOfObjects,
            int processedNumberOfObjects, int erroredNumberOfObjects,
            int duplicateObjectsNotProcessed, ProcessType processType, 
            PowerControlsObjectType objectType)
        {
            // Collects one line when every queued object was processed, or else a count line
            // followed by optional error and duplicate sentences.
            StringBuilder processBuilder = new StringBuilder();
            // Computed once and reused in every sentence below. It throws for an unmapped
            // processType before any text is built.
            string actionString = ProcessTypeToStringLowerCase(processType);

            // Equal counts select the single summary line and skip the error and duplicate
            // sentences entirely, even when erroredNumberOfObjects or duplicateObjectsNotProcessed
            // is positive. Zero queued with zero processed also counts as equal. Any mismatch,
            // including more processed than queued, takes the else branch.
            if (initialNumberOfObjects == processedNumberOfObjects)
            {
                // Here the resource is formatted first and the result is then expanded, the
                // reverse of the header and error methods. The inserted type and action words
                // therefore also go through ExpandTokenisedString. Insert 0 is the plural type and
                // insert 1 the action word. AppendLine ends this line with a line break, unlike
                // the pieces in the else branch.
                processBuilder.AppendLine(
                    Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                    string.Format(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_FOOTER_ALL_OBJECTS_PROCESSED,
                    PowerControlsObjectTypeToStringLowerCasePlural(objectType),
                    actionString)));
            }
            else
            {
                // Traced with 10 queued, 7 processed, 2 errored and 1 duplicate, object type Item,
                // in a Copy run. This sentence gets 7 as insert 0, 10 as insert 1, the plural item
                // text as insert 2 and the lower-case copied text as insert 3. The two-error
                // sentence and the one-duplicate sentence then follow. Pieces in this branch are
                // appended without line breaks, so spacing between sentences comes from the
                // resource texts.
                processBuilder.AppendFormat(
                    Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                        string.Format(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_FOOTER_X_OF_Y_OBJECTS_PROCESSED_FMT,
                        processedNumberOfObjects,
                        initialNumberOfObjects,
                        PowerControlsObjectTypeToStringLowerCasePlural(objectType),
                        actionString)));

                // Only positive counts add text; zero or negative values add nothing.
                if (erroredNumberOfObjects > 0)
                {
                    // A count of exactly one uses a singular template with no number, receiving
                    // the singular type and the action word. Larger counts use the plural
                    // template, receiving the count, the plural type and the action word in that
                    // order.
                    if (erroredNumberOfObjects == 1)
                        processBuilder.Append(
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                string.Format(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_FOOTER_ONE_OBJECT_ERROR,
                                PowerControlsObjectTypeToStringLowerCase(objectType),
                                actionString)));
                    else
                        processBuilder.AppendFormat(
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                            string.Format(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_FOOTER_X_OBJECTS_ERRORS_FMT,
                            erroredNumberOfObjects,
                            PowerControlsObjectTypeToStringLowerCasePlural(objectType),
                            actionString)));
                }

                // Uses the same singular and plural split as the error sentence, applied to
                // duplicates dropped from the queue. With one duplicate Folder, the singular
                // template gets the lower-case folder text and the action word.
                if (duplicateObjectsNotProcessed > 0)
                {
                    // The singular template here is ONE_DUPLICATE_OBJECT_PROCESSED and the plural
                    // one is X_DUPLICATE_OBJECTS_FMT. Only the plural template receives
                    // duplicateObjectsNotProcessed as a number.
                    if (duplicateObjectsNotProcessed == 1)
                        processBuilder.Append(
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                string.Format(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_FOOTER_ONE_DUPLICATE_OBJECT_PROCESSED,
                                PowerControlsObjectTypeToStringLowerCase(objectType),
                                actionString)));
                    else
                        processBuilder.AppendFormat(
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                string.Format(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_FOOTER_X_DUPLICATE_OBJECTS_FMT,
                                duplicateObjectsNotProcessed,
                                PowerControlsObjectTypeToStringLowerCasePlural(objectType),
                                actionString)));
                }
            }

            // Unknown process or object types throw out of this method before this point.
            // Otherwise the ending differs by branch: the all-processed case ends with
            // AppendLine's line break, and the other branch ends however its last resource text
            // ends.
            return processBuilder.ToString();
        }

        /// <summary>
        /// Formats the string to print in the report with the correct error and location information
        /// for the node
        /// </summary>
        /// <param name="args">The update progress args containing the error, etc.</param>
        /// <param name="processType">the type of process that is currently executing</param>
        /// <returns>A string to be appended to the report representing the error</returns>
        public static string FormatReportErrorString(ProcessUpdateArgs args, ProcessType processType)
        {
            // Remains empty unless the args are SharePoint-specific, so callers get an empty
            // string rather than null for args this method cannot format.
            string reportString = string.Empty;

            // The as cast yields null for a null args and for any ProcessUpdateArgs that is not a
            // SharePointProcessUpdateArgs. Both cases fall through to the empty result without
            // throwing.
            SharePointProcessUpdateArgs spArgs = args as SharePointProcessUpdateArgs;

            if (spArgs != null)
            {
                // Passes processType through unchanged; the SharePoint method uses it only in the
                // statuses whose templates include the lower-case process word.
                reportString = FormatSharePointReportErrorString(spArgs, processType);
            }

            // Appending this result to a report adds nothing when the args type was not
            // recognised.
            return reportString;
        }

        /// <summary>
        /// Formats the string to print in the report with the correct error and location information
        /// for the node - SharePoint specific version
        /// </summary>
        /// <param name="args">The update progress args containing the error, etc.</param>
        /// <param name="processType">the type of process that is currently executing</param>
        /// <returns>A string to be appended to the report representing the error</returns>
        public static string FormatSharePointReportErrorString(SharePointProcessUpdateArgs args, 
            ProcessType processType)
        {
            // Declared outside the try so the catch block can fall back to the expanded but
            // unformatted template when formatting fails after the template was loaded.
            string errorStringFormat = string.Empty;
            // Stays empty for any status without a case below, and for the cases that handle only
            // some object types when another type is reported. The method then returns only the
            // appended messages, or nothing.
            string errorString = string.Empty;

            // Filled only by the publishing-site and personal-site-host cases, from FormatInserts
            // indices 1 and 2.
            string formatInsert1 = String.Empty;
            string formatInsert2 = String.Empty;

            // Null when args is not a CopyUpdateProgressArgs; otherwise it refers to the same
            // object as args, seen through the derived type. That type is where FormatInserts,
            // StoredProcedureError, UiVersion and Messages are read from, and every case that
            // reads them checks copyArgs for null first.
            CopyUpdateProgressArgs copyArgs = args as CopyUpdateProgressArgs;

            // Everything that can fail runs inside this try: the enum-to-text helpers,
            // FormatInserts indexing, string.Format, and the ArgumentExceptions thrown by the
            // guards below. Those failures do not leave the method; each ends in the catch block's
            // log call and fallback.
            try
            {
                // Cases fall into three shapes: plain LeafName and DirName inserts, inserts that
                // start with the object type text, and messages that also need
                // CopyUpdateProgressArgs data. There is no default, so an unlisted status leaves
                // errorString empty apart from any messages.
                switch (args.ProcessStatus)
                {
                    // Only item and folder types, each with its hidden variant, produce text for
                    // this status. A list, site or site collection reported with it leaves
                    // errorString empty.
                    case SharePointProcessStatus.CopyListDoesntSupportFolder:
                        // Get the resource string
                        if (args.PowerControlsObjectType == PowerControlsObjectType.Item
                            || args.PowerControlsObjectType == PowerControlsObjectType.HiddenItem)
                        {
                            errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_LIST_DOESNT_SUPPORT_ATTACHMENT_FMT);

                            // LeafName and DirName are the same for attachments
                            errorString = string.Format(errorStringFormat, args.LeafName, 
 args.DirName);
                        }
                        else if (args.PowerControlsObjectType == PowerControlsObjectType.Folder
                            || args.PowerControlsObjectType == PowerControlsObjectType.HiddenFolder)
                        {
                            // The folder template receives the same two inserts in the same order
                            // as the item template above, so the two resources can share one
                            // sentence shape.
                            errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_FOLDER_LIST_DOESNT_SUPPORT_ATTACHMENT_FMT);

                            // LeafName and DirName are the same for attachments
                            errorString = string.Format(errorStringFormat, args.LeafName,
                                                      args.DirName);
                        }
                        // Falling out here with no branch taken is silent; nothing is logged,
                        // because no exception occurred.
                        break;

                    // The template receives the capitalised type, then LeafName, then the
                    // lower-case type, so one resource sentence can name the type at its start and
                    // again mid-sentence. An unmapped type throws from a helper, and the catch
                    // below handles it.
                    case SharePointProcessStatus.CopyObjectExists:
                        // Get the resource string
                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                            Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_OBJECT_EXISTS_FMT);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType), args.LeafName, 
                            PowerControlsObjectTypeToStringLowerCase(args.PowerControlsObjectType));
                        break;

                    // Uses the same three inserts in the same order as the object-exists case;
                    // only the resource template differs.
                    case SharePointProcessStatus.CopyObjectInRecycleBin:
                        // Get the resource string
                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                            Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_OBJECT_EXISTS_IN_RECYCLE_BIN_FMT);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType), args.LeafName, 
                            PowerControlsObjectTypeToStringLowerCase(args.PowerControlsObjectType));
                        break;
                    // Throws when the args carry no copy data. The catch logs the error and
                    // returns an empty string, because no template was loaded yet. Messages are
                    // not appended either, since that step follows the switch inside the same try.
                    case SharePointProcessStatus.SiteFeatureActivationError:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                            Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_SITE_FEATURE_NOT_FOUND_FMT);

                        // FormatInserts[0] fills insert 2. An empty or null FormatInserts throws
                        // here, after errorStringFormat is set, so the catch returns the expanded
                        // template with its placeholders unfilled instead of an empty string.
                        errorString =
                            string.Format(errorStringFormat,
                                PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                                args.LeafName, copyArgs.FormatInserts[0]);
                        break;

                    // Uses the same item and folder split as the attachment case; other object
                    // types produce no text for this status.
                    case SharePointProcessStatus.ContentTypeNotSupported:
                        // Get the resource string
                        if (args.PowerControlsObjectType == PowerControlsObjectType.Item
                            || args.PowerControlsObjectType == PowerControlsObjectType.HiddenItem)
                        {
                            errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_CONTENT_TYPE_NOT_SUPPORTED_FMT);

                            errorString = string.Format(errorStringFormat, args.LeafName,
                                                      args.DirName);
                        }
                        else if (args.PowerControlsObjectType == PowerControlsObjectType.Folder
                            || args.PowerControlsObjectType == PowerControlsObjectType.HiddenFolder)
                        {
                            errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_FOLDER_CONTENT_TYPE_NOT_SUPPORTED_FMT);

                            errorString = string.Format(errorStringFormat, args.LeafName,
                                                      args.DirName);
                        }
                        break;

                    // A plain two-insert case: LeafName then DirName, independent of object type
                    // and process type. It needs no copy data, so any SharePointProcessUpdateArgs
                    // works.
                    case SharePointProcessStatus.ItemTypeUnsupported:
                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                            Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_ITEM_TYPE_UNSUPPORTED_FMT);

                        errorString = string.Format(errorStringFormat, args.LeafName, args.DirName);
                        break;

                    // Same LeafName and DirName pair as the item-type case above, with the version
                    // template.
                    case SharePointProcessStatus.ItemVersionUnsupported:
                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                            Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_ITEM_VERSION_UPSUPPORTED_FMT);

                        errorString = string.Format(errorStringFormat, args.LeafName, args.DirName);
                        break;

                    // Same two inserts again. Because no copyArgs member is read, this status
                    // formats even when the args are the base SharePoint type.
                    case SharePointProcessStatus.CopyItemMismatchedAuthenticationMethods:
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_ITEM_AUTHENTICATION_MISMATCH_FMT);

                        errorString = string.Format(errorStringFormat, args.LeafName, args.DirName);
                        break;

                    // Uses the workflow-task template with LeafName and DirName, with no
                    // object-type text.
                    case SharePointProcessStatus.WorkflowTask:
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_WORKFLOW_TASK_NOT_SUPPORTED_FMT);
                        errorString = string.Format(errorStringFormat, args.LeafName, args.DirName);
                        break;

                    // Inserts LeafName then FormatInserts[0]. The feature-id variant below takes
                    // the same inserts and differs only in template, so both fall back the same
                    // way when FormatInserts is empty.
                    case SharePointProcessStatus.FeatureNotAvailable:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_FEATURE_NOT_AVAILABLE_FMT);

                        errorString = string.Format(errorStringFormat, args.LeafName, copyArgs.FormatInserts[0]);
                        break;

                    // Guarded like the previous case, because FormatInserts exists only on the
                    // copy args type.
                    case SharePointProcessStatus.FeatureNotAvailableFeatureId:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_FEATURE_NOT_AVAILABLE_FMT_FEATURE_ID);

                        errorString = string.Format(errorStringFormat, args.LeafName, copyArgs.FormatInserts[0]);
                        break;

                    // A two-insert case like the other item-level statuses: LeafName then DirName.
                    case SharePointProcessStatus.CouldntDeleteItem:
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_COULDNT_DELETE_ITEM_FMT);

                        errorString = string.Format(errorStringFormat, args.LeafName, args.DirName);
                        break;

                    // The discussion statuses here and below all pass LeafName then DirName, each
                    // reading its own template.
                    case SharePointProcessStatus.DiscussionItem:
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_DISCUSSION_ITEM_FMT);

                        errorString = string.Format(errorStringFormat, args.LeafName, args.DirName);
                        break;

                    case SharePointProcessStatus.DiscussionRootFolderUnsupported:
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_DISCUSSION_ROOT_FMT);

                        errorString = string.Format(errorStringFormat, args.LeafName, args.DirName);
                        break;

                    case SharePointProcessStatus.DiscussionRootFolderSkipped:
                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_DISCUSSION_ROOT_AS_ITEM_FMT);

                        errorString = string.Format(errorStringFormat, args.LeafName, args.DirName);
                        break;

                    // Inserts LeafName alone. A template that refers to a second placeholder would
                    // throw FormatException here, and the catch would return the bare expanded
                    // template.
                    case SharePointProcessStatus.FolderFolderSkipped:
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_FOLDERS_NOT_SUPPORTED_FMT);

                        errorString = string.Format(errorStringFormat, args.LeafName);
                        break;

                    // Same single-insert shape as the folder-skipped case above.
                    case SharePointProcessStatus.FolderInSlideLibrarySkipped:
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_FOLDERS_NOT_SUPPORTED_IN_SLIDE_LIBRARY_FMT);

                        errorString = string.Format(errorStringFormat, args.LeafName);
                        break;

                    // Item types read the item parent-folder-does-not-exist template and folder
                    // types read the folder one, both with LeafName and DirName. Other object
                    // types leave errorString empty.
                    case SharePointProcessStatus.ItemTypeNotRecognized:
                        // Get the resource string
                        if (args.PowerControlsObjectType == PowerControlsObjectType.Item
                            || args.PowerControlsObjectType == PowerControlsObjectType.HiddenItem)
                        {
                            errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_ITEM_PARENT_FOLDER_DOESNT_EXIST_FMT);

                            errorString = string.Format(errorStringFormat, args.LeafName,
                                                      args.DirName);
                        }
                        else if (args.PowerControlsObjectType == PowerControlsObjectType.Folder
                            || args.PowerControlsObjectType == PowerControlsObjectType.HiddenFolder)
                        {
                            errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                               Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_FOLDER_PARENT_FOLDER_DOESNT_EXIST_FMT);

                            errorString = string.Format(errorStringFormat, args.LeafName,
                                                      args.DirName);
                        }
                        break;

                    // Uses the content-types-don't-match template with LeafName and DirName; the
                    // object type is not consulted.
                    case SharePointProcessStatus.ContentTypesDontMatch:

                        // Get the resource string
                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                            Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_CONTENT_TYPES_DONT_MATCH_FMT);

                        errorString = string.Format(errorStringFormat, args.LeafName,
                                                  args.DirName);
                        break;

                    // This and the meeting-workspace, blog, sites-list and reference-library cases
                    // insert only LeafName, which names the list.
                    case SharePointProcessStatus.ListTypeNotSupported:

                        // Get the resource string
                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                            Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_LIST_TYPE_NOT_SUPPORTED_FMT);

                        errorString = string.Format(errorStringFormat, args.LeafName);
                        break;
                    case SharePointProcessStatus.MeetingWorkspaceListError:

                        // Get the resource string
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_MEETING_WORKSPACE_LIST_ERROR_FMT);

                        errorString = string.Format(errorStringFormat, args.LeafName);
                        break;

                    case SharePointProcessStatus.BlogListError:

                        // Get the resource string
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_BLOG_LIST_ERROR_FMT);

                        errorString = string.Format(errorStringFormat, args.LeafName);
                        break;

                    // Unlike the other list-level errors, this one also passes DirName as a second
                    // insert.
                    case SharePointProcessStatus.TextBoxListError:

                        // Get the resource string
                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                            Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_TEXT_BOX_LIST_ERROR_FMT);

                        errorString = string.Format(errorStringFormat, args.LeafName,
                                                  args.DirName);
                        break;

                    // Checks for copy data before reading StoredProcedureError, then splits on
                    // that code and on object type. Item templates receive LeafName and DirName,
                    // while folder, list and site templates receive LeafName. In the non-quota
                    // templates the numeric code is the last insert.
                    case SharePointProcessStatus.StoredProcedureError:

                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        // Get the resource string
                        if (copyArgs.StoredProcedureError == 1816) // Quota exceeded
                        {
                            if (copyArgs.PowerControlsObjectType == PowerControlsObjectType.Item
                            || args.PowerControlsObjectType == PowerControlsObjectType.HiddenItem)
                            {
                                errorStringFormat =
                                    Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_ITEM_QUOTA_EXCEEDED_FMT);

                                errorString = string.Format(errorStringFormat,
                                    ((SharePointProcessUpdateArgs)copyArgs).LeafName,
                                    ((SharePointProcessUpdateArgs)copyArgs).DirName);
                            }
                            else if (copyArgs.PowerControlsObjectType == PowerControlsObjectType.Folder
                                || args.PowerControlsObjectType == PowerControlsObjectType.HiddenFolder)
                            {
                                errorStringFormat =
                                    Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_FOLDER_QUOTA_EXCEEDED_FMT);

                                errorString = string.Format(errorStringFormat,
                                    ((SharePointProcessUpdateArgs)copyArgs).LeafName);
                            }
                            else if (copyArgs.PowerControlsObjectType == PowerControlsObjectType.List
                                || copyArgs.PowerControlsObjectType == PowerControlsObjectType.HiddenList)
                            {
                                errorStringFormat =
                                    Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_LIST_QUOTA_EXCEEDED_FMT);

                                errorString = string.Format(errorStringFormat,
                                    ((SharePointProcessUpdateArgs)copyArgs).LeafName);
                            }
                            else if (copyArgs.PowerControlsObjectType == PowerControlsObjectType.Site)
                            {
                                errorStringFormat =
                                    Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_SITE_QUOTA_EXCEEDED_FMT);
                            }

                            errorString = string.Format(errorStringFormat,
                                ((SharePointProcessUpdateArgs)copyArgs).LeafName,
                                ((SharePointProcessUpdateArgs)copyArgs).DirName);
                        }
                        else
                        {
                            // For codes other than the one tested above, items get LeafName,
                            // DirName and the code as inserts 0 to 2, while folders, lists and
                            // sites get LeafName and the code as inserts 0 and 1. SiteCollection
                            // and other types leave errorString empty.
                            if (copyArgs.PowerControlsObjectType == PowerControlsObjectType.Item
                                || args.PowerControlsObjectType == PowerControlsObjectType.HiddenItem)
                            {
                                errorStringFormat =
                                    Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                        Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_ITEM_SPROC_ERROR_FMT);

                                // With LeafName L, DirName D and code C, the item template is
                                // filled as L, D, C.
                                errorString = string.Format(errorStringFormat,
                                    ((SharePointProcessUpdateArgs)copyArgs).LeafName,
                                    ((SharePointProcessUpdateArgs)copyArgs).DirName,
                                    copyArgs.StoredProcedureError);
                            }
                            else if (copyArgs.PowerControlsObjectType == PowerControlsObjectType.Folder
                                || args.PowerControlsObjectType == PowerControlsObjectType.HiddenFolder)
                            {
                                errorStringFormat =
                                    Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_FOLDER_SPROC_ERROR_FMT);

                                errorString = string.Format(errorStringFormat,
                                    ((SharePointProcessUpdateArgs)copyArgs).LeafName,
                                    copyArgs.StoredProcedureError);
                            }
                            else if (copyArgs.PowerControlsObjectType == PowerControlsObjectType.List
                                || copyArgs.PowerControlsObjectType == PowerControlsObjectType.HiddenList)
                            {
                                // The list and site branches expand and format in one call without
                                // setting errorStringFormat, so a formatting failure here leaves
                                // the catch with an empty template to fall back to.
                                errorString = string.Format(
                                    Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_LIST_SPROC_ERROR_FMT),
                                    ((SharePointProcessUpdateArgs)copyArgs).LeafName,
                                    copyArgs.StoredProcedureError);
                            }
                            else if (copyArgs.PowerControlsObjectType == PowerControlsObjectType.Site)
                            {
                                errorString = string.Format(
                                    Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_SITE_SPROC_ERROR_FMT),
                                    ((SharePointProcessUpdateArgs)copyArgs).LeafName,
                                    copyArgs.StoredProcedureError);
                            }
                        }
                        break;

                    // Picks a template per object type. Items pass LeafName and DirName; folders,
                    // lists and sites pass LeafName only; a site collection passes one combined
                    // path.
                    case SharePointProcessStatus.UnexpectedError:

                        // Get the resource string
                        if (args.PowerControlsObjectType == PowerControlsObjectType.Item
                            || args.PowerControlsObjectType == PowerControlsObjectType.HiddenItem)
                        {
                            errorStringFormat =
                                Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                    Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_ITEM_UNEXPECTED_ERROR_FMT);

                            errorString = string.Format(errorStringFormat, args.LeafName,
                                                      args.DirName);
                        }
                        else if (args.PowerControlsObjectType == PowerControlsObjectType.Folder
                            || args.PowerControlsObjectType == PowerControlsObjectType.HiddenFolder)
                        {
                            errorStringFormat =
                                Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                    Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_FOLDER_UNEXPECTED_ERROR_FMT);

                            errorString = string.Format(errorStringFormat, args.LeafName);
                        }
                        else if (args.PowerControlsObjectType == PowerControlsObjectType.List
                            || args.PowerControlsObjectType == PowerControlsObjectType.HiddenList)
                        {
                            errorStringFormat =
                                Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                    Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_LIST_UNEXPECTED_ERROR_FMT);

                            errorString = string.Format(errorStringFormat, args.LeafName);
                        }
                        else if (args.PowerControlsObjectType == PowerControlsObjectType.Site)
                        {
                            errorStringFormat =
                                Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_SITE_UNEXPECTED_ERROR_FMT);

                            errorString = string.Format(errorStringFormat, args.LeafName);
                        }
                        else if (args.PowerControlsObjectType == PowerControlsObjectType.SiteCollection)
                        {
                            errorStringFormat =
                                Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_SITE_COLLECTION_UNEXPECTED_ERROR_FMT);

                            // The site collection message joins DirName and LeafName with
                            // PowerControlsStaticFunctions.CombineSharePointPath and passes the
                            // result as its only insert, instead of two separate names.
                            errorString = string.Format(errorStringFormat,
                                PowerControlsStaticFunctions.CombineSharePointPath(
                                    args.DirName, args.LeafName));
                        }
                        break;

                    // Uses five inserts: capitalised type, LeafName, DirName, lower-case process
                    // word, lower-case type. The process word comes from the processType parameter
                    // rather than from args, so the same status reads as copied or exported
                    // depending on the caller.
                    case SharePointProcessStatus.CopyDirLeafNameTooLong:

                        // Get the resource string
                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                            Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_DIRNAME_LEAFNAME_TOO_LONG);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, args.DirName,
                            ProcessTypeToStringLowerCase(processType),
                            PowerControlsObjectTypeToStringLowerCase(args.PowerControlsObjectType));
                        break;

                    // This case and the reverse recurrence case below pass LeafName and DirName;
                    // only the template differs between them.
                    case SharePointProcessStatus.CopyRecurToNonRecur:
                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                            Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_RECUR_TO_NON_RECUR);
                        errorString = string.Format(errorStringFormat, args.LeafName,
                                                  args.DirName);
                        break;

                    case SharePointProcessStatus.CopyNonRecurToRecur:
                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                            Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_NON_RECUR_TO_RECUR);
                        errorString = string.Format(errorStringFormat, args.LeafName,
                                                  args.DirName);
                        break;

                    // Folder types are tested before item types here. The two tests cover disjoint
                    // types, so the order does not change the result, and any other type leaves
                    // errorString empty.
                    case SharePointProcessStatus.CopyInstanceIdsDontMatch:
                        if (args.PowerControlsObjectType == PowerControlsObjectType.Folder
                            || args.PowerControlsObjectType == PowerControlsObjectType.HiddenFolder)
                        {
                            errorStringFormat =
                                Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                    Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_INSTANCE_FOLDER_DOESNT_MATCH);

                            errorString = string.Format(errorStringFormat,
                                args.LeafName, args.DirName);
                        }
                        else if (args.PowerControlsObjectType == PowerControlsObjectType.Item
                    || args.PowerControlsObjectType == PowerControlsObjectType.HiddenItem)
                        {
                            errorStringFormat =
                                Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                    Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_INSTANCE_ITEM_DOESNT_MATCH);

                            errorString = string.Format(errorStringFormat,
                                args.LeafName, args.DirName);
                        }
                        break;

                    // Item and folder types each get their own template with LeafName and DirName;
                    // other types produce no text.
                    case SharePointProcessStatus.CopyTemplate:
                        if (args.PowerControlsObjectType == PowerControlsObjectType.Item
                            || args.PowerControlsObjectType == PowerControlsObjectType.HiddenItem)
                        {
                            errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_RECUR_MTG_LIBRARY_ROOT_ITEM_COPY);

                            errorString = string.Format(errorStringFormat,
                                args.LeafName, args.DirName);
                        }
                        else if (args.PowerControlsObjectType == PowerControlsObjectType.Folder
                             || args.PowerControlsObjectType == PowerControlsObjectType.HiddenFolder)
                        {
                            errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_RECUR_MTG_LIBRARY_ROOT_FOLDER_COPY);

                            errorString = string.Format(errorStringFormat,
                                args.LeafName, args.DirName);
                        }

                        break;

                    // Lists, folders, items and sites each have a timeout template, and each
                    // receives LeafName then DirName. SiteCollection and any other type leave
                    // errorString empty.
                    case SharePointProcessStatus.CopyListTimeout:
                        if (args.PowerControlsObjectType == PowerControlsObjectType.List
                            || args.PowerControlsObjectType == PowerControlsObjectType.HiddenList)
                        {
                            errorStringFormat =
                                Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                    Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_LIST_TIMEOUT_ERROR_FMT);

                            errorString = string.Format(errorStringFormat, args.LeafName,
                                                      args.DirName);
                        }
                        else if (args.PowerControlsObjectType == PowerControlsObjectType.Folder
                            || args.PowerControlsObjectType == PowerControlsObjectType.HiddenFolder)
                        {
                            errorStringFormat =
                                Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                    Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_FOLDER_TIMEOUT_ERROR_FMT);

                            errorString = string.Format(errorStringFormat, args.LeafName,
                                                      args.DirName);
                        }
                        else if (args.PowerControlsObjectType == PowerControlsObjectType.Item
                            || args.PowerControlsObjectType == PowerControlsObjectType.HiddenItem)
                        {
                            errorStringFormat =
                                Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                    Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_ITEM_TIMEOUT_ERROR_FMT);

                            errorString = string.Format(errorStringFormat, args.LeafName,
                                                      args.DirName);
                        }
                        else if (args.PowerControlsObjectType == PowerControlsObjectType.Site)
                        {
                            errorStringFormat =
                                Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                    Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_SITE_TIMEOUT_ERROR_FMT);

                            errorString = string.Format(errorStringFormat, args.LeafName,
                                                      args.DirName);
                        }
                        break;

                    // Uses four inserts ending with the lower-case process word. Unlike the
                    // disk-full and path cases that follow, it passes no lower-case type as a
                    // fifth insert.
                    case SharePointProcessStatus.AccessDenied:

                        // Get the resource string
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_ACCESS_DENIED);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, args.DirName,
                            ProcessTypeToStringLowerCase(processType));
                        break;

                    // This case and the InvalidName, PathNotFound, PathTooLong, IOUnknownError,
                    // FileNotFound and RbsAccessError cases share one five-insert layout:
                    // capitalised type, LeafName, DirName, lower-case process word, lower-case
                    // type. Their templates can place those in any order as long as the indices
                    // keep these meanings.
                    case SharePointProcessStatus.DiskFull:

                        // Get the resource string
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_NOT_ENOUGH_STORAGE);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, args.DirName,
                            ProcessTypeToStringLowerCase(processType),
                            PowerControlsObjectTypeToStringLowerCase(args.PowerControlsObjectType));
                        break;

                    // Follows the shared five-insert layout with the network-name template.
                    case SharePointProcessStatus.InvalidName:

                        // Get the resource string
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_NETWORK_NAME_FMT);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, args.DirName,
                            ProcessTypeToStringLowerCase(processType),
                            PowerControlsObjectTypeToStringLowerCase(
                                args.PowerControlsObjectType));
                        break;

                    // Follows the same layout with the network-location template.
                    case SharePointProcessStatus.PathNotFound:

                        // Get the resource string
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_NETWORK_LOCATION_FMT);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, args.DirName,
                            ProcessTypeToStringLowerCase(processType),
                            PowerControlsObjectTypeToStringLowerCase(
                                args.PowerControlsObjectType));
                        break;

                    // Follows the same layout with the network-path template.
                    case SharePointProcessStatus.PathTooLong:

                        // Get the resource string
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_NETWORK_PATH_FMT);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, args.DirName,
                            ProcessTypeToStringLowerCase(processType),
                            PowerControlsObjectTypeToStringLowerCase(
                                args.PowerControlsObjectType));
                        break;

                    // Follows the same layout with the unknown input/output template.
                    case SharePointProcessStatus.IOUnknownError:

                        // Get the resource string
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_IO_UNKNOWN_FMT);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, args.DirName,
                            ProcessTypeToStringLowerCase(processType),
                            PowerControlsObjectTypeToStringLowerCase(
                                args.PowerControlsObjectType));
                        break;
                    // Needs copy data for UiVersion. The template receives the version text from
                    // FormatUiVersion first, which is empty when no version is set, then
                    // capitalised type, LeafName, DirName and lower-case type as inserts 1 to 4.
                    case SharePointProcessStatus.WorkflowAssociationLinkDoesNotExist:

                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        // Workflow task link does not exist
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_ITEM_LINK_DOES_NOT_EXIST);

                        errorString = string.Format(errorStringFormat,
                                FormatUiVersion(copyArgs.UiVersion),
                                PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                                args.LeafName, args.DirName,
                                PowerControlsObjectTypeToStringLowerCase(args.PowerControlsObjectType));

                        break;


                    // Uses the same five-insert layout as the workflow-link case above, with the
                    // version text first.
                    case SharePointProcessStatus.ForbiddenHttp:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_ITEM_CONTAINS_HTTP);

                        errorString = string.Format(errorStringFormat,
                               FormatUiVersion(copyArgs.UiVersion),
                               PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                               args.LeafName, args.DirName,
                               PowerControlsObjectTypeToStringLowerCase(args.PowerControlsObjectType));

                        break;

                    // Needs no copy data. It passes capitalised type, LeafName and DirName.
                    case SharePointProcessStatus.WorkflowTasksAssociation:
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_WORKFLOW_ASSOCIASTION_NOT_COPIED);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, args.DirName);
                        break;

                    // This case and the two below pass only capitalised type and LeafName, each
                    // with its own template, and none needs copy data.
                    case SharePointProcessStatus.RecurringMeetingSiteNeedsMeetingsList:
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_RECURRING_MEETING_SITE_NEEDS_CALENDAR_LIST);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName);
                        break;

                    case SharePointProcessStatus.RecurringMeetingCannotCreateListItem:
                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_FAILED_TO_CREATE_RECURRING_WS_CALENDAR_ITEM);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName);
                        break;

                    case SharePointProcessStatus.UnfoundTargetTheme:
                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_FAILED_TO_FIND_THEME);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName);
                        break;

                    // The capitalised type fills both insert 0 and insert 3; this message uses no
                    // lower-case form.
                    case SharePointProcessStatus.BlockEditSet:
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_BLOCK_EDIT_SET);

                        errorString = string.Format(errorStringFormat, 
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, args.DirName,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType));
                        break;

                    // Uses four inserts with the lower-case type last, after LeafName and DirName.
                    case SharePointProcessStatus.SurveyItemMarkedComplete:
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_SURVEY_ITEM_MARKED_COMPLETE);

                        errorString = string.Format(errorStringFormat,
                                PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                                args.LeafName, args.DirName,
                                PowerControlsObjectTypeToStringLowerCase(args.PowerControlsObjectType));
                        break;

                    // FormatInserts[0] is the third insert. Missing copy data throws before the
                    // template is loaded, so the caught result is empty.
                    case SharePointProcessStatus.CreateGroupIssue:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        } 
                        
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_FAILED_TO_CREATE_SITE_GROUP);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, copyArgs.FormatInserts[0]);
                        break;

                    // Two statuses share one message. The version text is insert 0, the type
                    // appears in lower case as insert 1, and LeafName and DirName follow as
                    // inserts 2 and 3.
                    case SharePointProcessStatus.InvalidCast:
                    case SharePointProcessStatus.UnsupportedWebPartExported:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        } 
                        
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_NON_SUPPORTED_WEB_PART_COPIED);

                        errorString = string.Format(errorStringFormat,
                                FormatUiVersion(copyArgs.UiVersion),
                                PowerControlsObjectTypeToStringLowerCase(args.PowerControlsObjectType),
                                args.LeafName, args.DirName);
                        break;

                    // Requires copy data although only args members are inserted. A base
                    // SharePointProcessUpdateArgs with this status therefore ends in the catch and
                    // an empty message after logging.
                    case SharePointProcessStatus.WorkflowNotCopied:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_ITEM_WORKFLOW_NOT_COPIED);

                        errorString = string.Format(errorStringFormat,
                                PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                                args.LeafName, args.DirName);

                        break;
                    // This and the two additional-items cases below share the layout of
                    // capitalised type, LeafName, FormatInserts[0], and differ only in template.
                    case SharePointProcessStatus.AdditionalItemsSitesList:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_ADDITIONAL_ITEMS_IN_SITES_LIST);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, copyArgs.FormatInserts[0]);

                        break;
                    case SharePointProcessStatus.AdditionalItemsReusableContentList:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_ADDITIONAL_ITEMS_IN_RESUABLE_CONTENT_LIST);
                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, copyArgs.FormatInserts[0]);

                        break;

                    case SharePointProcessStatus.AdditionalItemsReportsSubSite:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_ADDITIONAL_ITEMS_IN_REPORTS_SUBSITE);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, copyArgs.FormatInserts[0]);

                        break;

                    // Uses four inserts with FormatInserts[0] last, after both location names.
                    case SharePointProcessStatus.FolderCopiedToListWithoutFolderSupport:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_FOLDER_COPIED_TO_LIST_THAT_DOES_NOT_SUPPORT_FOLDERS);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, args.DirName, copyArgs.FormatInserts[0]);

                        break;

                    // Like WorkflowNotCopied, it requires copy data but inserts only the
                    // capitalised type and LeafName.
                    case SharePointProcessStatus.AdditionalWebPartsOnMainPage:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_ADDITIONAL_WEBPARTS_ON_MAIN_PAGE);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName);

                        break;

                    // Passes capitalised type, LeafName, lower-case type and FormatInserts[0].
                    // WebTemplateNotSupported, SiteNotProvisioned and
                    // EnterpriseFeatureNotActivatedSite use the same layout.
                    case SharePointProcessStatus.PublishingFeatureNotActivated:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_PUBLISHING_FEATURE_NOT_ACTIVATED);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName,
                            PowerControlsObjectTypeToStringLowerCase(args.PowerControlsObjectType),
                            copyArgs.FormatInserts[0]);

                        break;
                    // Needs at least three FormatInserts and reads only indices 1 and 2, so index
                    // 0 never appears in this text. With inserts a, b, c the template gets
                    // capitalised type, LeafName, b, c. Fewer than three inserts throws before the
                    // template is loaded, and the catch returns empty.
                    case SharePointProcessStatus.PublishingSiteCopyNotSupported:

                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        // Checked explicitly because indices 1 and 2 are read. A null
                        // FormatInserts raises NullReferenceException here instead, which the
                        // catch handles the same way.
                        if (copyArgs.FormatInserts.Length >= 3)
                        {
                            formatInsert1 = copyArgs.FormatInserts[1];
                            formatInsert2 = copyArgs.FormatInserts[2];
                        }
                        else
                        {
                            throw new ArgumentException("Args must be CopyUpdateProgressArgs for this error with proper FormatInserts.");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_PUBLISHING_SITE_COPY_NOT_SUPPRTED);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, formatInsert1, formatInsert2);
                        break;

                    // Uses the same guard, the same length check and the same insert layout as the
                    // publishing-site case; only the template differs.
                    case SharePointProcessStatus.PersonalSiteHostCopyNotSupported:

                        if (copyArgs == null)
                        {
                            throw new ArgumentException("Args must be CopyUpdateProgressArgs for this error.");
                        }

                        if (copyArgs.FormatInserts.Length >= 3)
                        {
                            formatInsert1 = copyArgs.FormatInserts[1];
                            formatInsert2 = copyArgs.FormatInserts[2];
                        }
                        else
                        {
                            throw new ArgumentException("Args must be CopyUpdateProgressArgs for this error with proper FormatInserts.");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_MY_SITE_HOST_COPY_NOT_SUPPRTED);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, formatInsert1, formatInsert2);
                        break;

                    case SharePointProcessStatus.WebTemplateNotSupported:

                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_WEB_TEMPLATE_NOT_SUPPORTED);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName,
                            PowerControlsObjectTypeToStringLowerCase(args.PowerControlsObjectType),
                            copyArgs.FormatInserts[0]);

                        break;
                    case SharePointProcessStatus.SiteNotProvisioned:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_SITE_NOT_PROVISIONED);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName,
                            PowerControlsObjectTypeToStringLowerCase(args.PowerControlsObjectType),
                            copyArgs.FormatInserts[0]);

                        break;


                    case SharePointProcessStatus.EnterpriseFeatureNotActivatedSite:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_ENTERPRISE_FEATURE_NOT_ACTIVATED);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName,
                            PowerControlsObjectTypeToStringLowerCase(args.PowerControlsObjectType),
                            copyArgs.FormatInserts[0]);
                        break;

                    // Reads the target-location-does-not-exist template with capitalised type,
                    // LeafName and FormatInserts[0].
                    case SharePointProcessStatus.EnterpriseFeatureNotActivatedReportsPages:
                         if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_TARGET_LOCATION_DOES_NOT_EXIST);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, copyArgs.FormatInserts[0]);
                        break;
                    // Three lock statuses share one template with LeafName as the only insert, so
                    // the report text is the same for all three.
                    case SharePointProcessStatus.TargetSiteCollectionReadOnlyLocked:
                    case SharePointProcessStatus.TargetSiteCollectionNearlyReadOnlyLocked:
                    case SharePointProcessStatus.TargetSiteCollectionLocked:
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_TARGET_SITE_COLLECTION_READ_ONLY_LOCK);

                        errorString = string.Format(errorStringFormat, args.LeafName);
                        break;

                    // DirName comes before LeafName here, as inserts 1 and 2, the reverse of the
                    // other cases. Keep that order if the template is edited.
                    case SharePointProcessStatus.EnterpriseFeatureNotActivatedWorkflowTasks:

                    if (copyArgs == null)
                    {
                        throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                    }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_WORKFLOW_ASSOCIASTION_REQUIRES_FEATURE);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.DirName, args.LeafName, copyArgs.FormatInserts[0]);
                        break;

                    // Uses four inserts: capitalised type, LeafName, DirName, then
                    // FormatInserts[0].
                    case SharePointProcessStatus.TargetPageLayoutDoesNotExist:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_TARGET_PAGE_LAYOUT_DOES_NOT_EXIST);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, args.DirName, copyArgs.FormatInserts[0]);
                        break;

                    // Uses a single LeafName insert and needs no copy data.
                    case SharePointProcessStatus.SiteCollectionNeededInfoNotCopied:
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_SITE_NEEDED_INFO_NOT_COPIED);

                        errorString = string.Format(errorStringFormat, args.LeafName);
                        break;

                    // Passes LeafName and FormatInserts[0] with no object-type text.
                    case SharePointProcessStatus.CopyNavigationNodeDoesNotExist:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                            Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_SITE_NAV_NODE_DOES_NOT_EXIST);

                        errorString = string.Format(errorStringFormat, args.LeafName, copyArgs.FormatInserts[0]);

                        break;

                    // Both alert cases pass capitalised type, LeafName and FormatInserts[0],
                    // differing only in template.
                    case SharePointProcessStatus.CopyAlertsDisabled:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_SITE_ALERTS_DISABLED);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, copyArgs.FormatInserts[0]);
                        break;
                    case SharePointProcessStatus.CopyAlertsExceedsMax:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_SITE_ALERTS_EXCEEDED_MAX);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, copyArgs.FormatInserts[0]);
                        break;

                    // Shares the five-insert layout of the disk-full and path cases.
                    case SharePointProcessStatus.FileNotFound:

                        // Get the resource string
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_FILESTREAM_FILE_NOT_FOUND);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, args.DirName,
                            ProcessTypeToStringLowerCase(processType),
                            PowerControlsObjectTypeToStringLowerCase(args.PowerControlsObjectType));
                        break;

                    // Shares the same five-insert layout as the case above.
                    case SharePointProcessStatus.RbsAccessError:

                        // Get the resource string
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_RBS_ACCESS_ERROR);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName, args.DirName,
                            ProcessTypeToStringLowerCase(processType),
                            PowerControlsObjectTypeToStringLowerCase(args.PowerControlsObjectType));
                        break;
                    // Reads type and DirName through copyArgs, and FormatInserts[0] fills the
                    // third insert; LeafName is not part of this message.
                    case SharePointProcessStatus.ServiceError:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                            Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_SERVICE_ERROR);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(copyArgs.PowerControlsObjectType), // DirName is the Instancename
                            copyArgs.DirName, copyArgs.FormatInserts[0]);
                        break;

                    // Inserts are passed out of index order: FormatInserts[1] becomes insert 1 and
                    // FormatInserts[0] becomes insert 2. With inserts x, y the template receives
                    // DirName, y, x. Fewer than two inserts throws, and the catch returns the bare
                    // template.
                    case SharePointProcessStatus.TemplatePathMissing:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                            Valnenix.PowerControls.SharePoint.Properties.Resources.STR_PROCESS_ERR_TEMPLATE_PATH_MISSING);

                        errorString = string.Format(errorStringFormat,
                            copyArgs.DirName, //sitename
                            copyArgs.FormatInserts[1], //templatetype
                            copyArgs.FormatInserts[0]); //display name
                        break;

                    // Requires copy data even though only LeafName and DirName are inserted.
                    case SharePointProcessStatus.SurveyContainsNoQuestions:
                        if (copyArgs == null)
                        {
                            throw new ArgumentException("args must be CopyUpdateProgressArgs for this error");
                        }

                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                            Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_SURVEY_CONTAINS_NO_QUESTIONS_FMT);

                        errorString = string.Format(errorStringFormat,
                            copyArgs.LeafName, // SurveyName
                            copyArgs.DirName); // SiteUrl

                        break;

                    // Sites-list and reference-library errors each pass LeafName alone.
                    case SharePointProcessStatus.SitesListError:

                        // Get the resource string
                        errorStringFormat = Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                            Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_SITES_LIST_ERROR_FMT);

                        errorString = string.Format(errorStringFormat, args.LeafName);
                        break;

                    case SharePointProcessStatus.ReferenceLibraryError:

                        // Get the resource string
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_ERR_REFERENCE_LIBRARY_ERROR_FMT);

                        errorString = string.Format(errorStringFormat, args.LeafName);
                        break;

                    // A warning-level status formatted like the errors, with capitalised type and
                    // LeafName.
                    case SharePointProcessStatus.MasterPagesRenamed:
                        errorStringFormat =
                            Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(
                                Valnenix.PowerControls.SharePoint.Properties.Resources.STR_COPY_WARNING_MASTER_PAGES_RENAMED);

                        errorString = string.Format(errorStringFormat,
                            PowerControlsObjectTypeToString(args.PowerControlsObjectType),
                            args.LeafName);
                        break;
                }


                // Add any extra messages to the string
                if (copyArgs != null && copyArgs.Messages != null && copyArgs.Messages.Length > 0)
                {
                    // Messages are appended after whatever the switch produced, including an empty
                    // errorString, so a status with no case can still carry text. AppendLine puts
                    // a line break after each message, not before, so the first message directly
                    // follows the error text. With error text E and messages m1, m2 the result is
                    // E and m1 joined, a line break, m2, a line break.
                    StringBuilder reportBuilder = new StringBuilder(errorString);

                    foreach (string text in copyArgs.Messages)
                    {
                        reportBuilder.AppendLine(text);
                    }

                    errorString = reportBuilder.ToString();
                }
            }
            catch (Exception e)
            {
                // Catches everything raised in the try, including the guard ArgumentExceptions,
                // logs the status and the exception through Diagnostics.Logger.Fail, and does not
                // rethrow. The log text reads args.ProcessStatus again.
                Diagnostics.Logger.Fail(String.Format(
                    "FormatSharePointReportErrorString - String.Format error? Error: {0}, Exception: {1}",
                        args.ProcessStatus, e), false);

                // Avoid "" being empty reports.
                if (String.IsNullOrEmpty(errorString))
                {
                    // Returns the expanded template with unfilled placeholders when formatting
                    // failed after the template was loaded. If the failure came earlier, the
                    // template is still empty and so is the result. A non-empty errorString built
                    // before the failure is kept as it is.
                    errorString = errorStringFormat;
                }
            }

            // The caller receives the finished message, the bare template, or an empty string,
            // depending on how far formatting got.
            return errorString;
        }

        /// <summary>
        /// Format the milliseconds as HHh:MMm:SSs
        /// </summary>
        /// <param name="milliseconds">The total time in milliseconds</param>
        public static string FormatTimeRemaining(int milliseconds)
        {
            // Whole hours come from integer division by 3,600,000. Hours are not wrapped at 24, so
            // 90,000,000 ms gives 25.
            int hours = milliseconds / (60000 * 60);
            // Milliseconds left after removing whole hours; minutes and seconds are both taken
            // from this remainder.
            int minuteRemainder = milliseconds % (60000 * 60);
            int minutes = minuteRemainder / 60000;
            // The sub-second remainder is dropped, not rounded. For 3,725,999 ms, hours are 1, the
            // remainder is 125,999, minutes are 2, and seconds are 5,999 divided by 1,000, which
            // is 5.
            int seconds = (minuteRemainder % 60000) / 1000;
            // D2 pads to at least two digits without truncating, so 3,725,000 ms prints
            // 01h:02m:05s and 25 hours prints 25. Negative input gives negative parts, each with
            // its own minus sign, such as -01h:-02m:-05s.
            return String.Format("{0}h:{1}m:{2}s",
                hours.ToString("D2"), minutes.ToString("D2"), seconds.ToString("D2"));
        }

        /// <summary>
        /// Formats the uiVersion int into a readable Major.Minor string
        /// </summary>
        /// <param name="uiVersion">The version to format</param>
        private static string FormatUiVersion(int? uiVersion)
        {
            // Callers insert the result as the first template argument, so both branches must
            // return a string.
            if (uiVersion.HasValue)
            {
                // Splits the packed value using 512 as the base: 1025 gives major 2 and minor 1,
                // which prints as 2.1. For non-negative input, minor is always between 0 and 511.
                int major = uiVersion.Value / 512;
                int minor = uiVersion.Value % 512;

                return String.Format("{0}.{1}", major, minor);
            }
            else
            {
                // A missing value yields an empty string, so the version slot in the template is
                // left blank rather than causing a failure.
                return String.Empty;
            }
        }

        /// <summary>
        /// Places its arguments in a different order from its parameter list. The template receives
        /// objectString, objectStringLowerCase and processString as inserts 0 to 2, then leafName
        /// and dirName as inserts 3 and 4.
        /// </summary>
        private static string FormatErrorString(string formatString, string objectString,
            string objectStringLowerCase, string leafName, string dirName, string processString)
        {
            // No token expansion happens here; formatString is used exactly as passed in, so
            // callers must expand it first if it contains tokens.
            return string.Format(formatString, objectString,
                objectStringLowerCase, processString, leafName, dirName);
        }
    }
}
