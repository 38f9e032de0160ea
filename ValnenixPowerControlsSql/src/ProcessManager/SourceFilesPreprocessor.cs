/*
 * Checks a set of database file paths before processing and returns one result object that carries
 * either a caption and message for the user or the detected file set type, primary file and
 * database details. Preprocess runs the existence check first and only then sorts the set by
 * extension into the backup path or the MDF/NDF/LDF path. The backup path asks the shared
 * SqlProcessManager about each file, while the MDF path asks an injected IMsDbFileInfoProvider and
 * maps its result code onto localized messages. The key path and password given at construction
 * are passed unchanged to both.
 */
namespace Valnenix.PowerControls.Sql.ProcessManager
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Valnenix.Data;
    using Valnenix.Logging;
    using Valnenix.PowerControls.IocTools;
    using DependencyInjection = Valnenix.PowerControls.IocTools.DependencyInjection;
    using Valnenix.PowerControls.Sql.Enumerations;
    using Valnenix.PowerControls.Sql.Properties;
    using Valnenix.PowerControls.Types.SQL;
    using Valnenix.PowerControls.Types.SQL.DbFile;
    using Valnenix.Config.ConfigLoader.Types;

    /// <summary>
    ///     This class encapsulates the analysis that needs to be performed on given file set 
    ///     either if it is of MDF/LDF/NDF type or BAK/LOG type.
    ///     During preprocessing file set is analyzed not only for its type but also for its
    ///     potential validity, e.g. whether all files exist, whether the database version
    ///     is supported and whether the private key can be found.
    /// </summary>
    public class SourceFilesPreprocessor
    {
        #region Fields

        /// <summary>
        /// Paths exactly as supplied; each step enumerates this sequence again (existence loop,
        /// extension count, First, Count, ElementAt, ToList).
        /// </summary>
        private readonly IEnumerable<string> sourceFiles;

        /// <summary>
        /// Key path forwarded to SearchForSpecialCases and IMsDbFileInfoProvider.GetInfo.
        /// </summary>
        private readonly string sourceFilesKey;

        /// <summary>
        /// Key password forwarded alongside the key path to the same two calls.
        /// </summary>
        private readonly string sourceFilesKeyPass;

        /// <summary>
        /// Logging interface, for writing error or informational messages to the runtime
        /// log.
        /// </summary>
        private readonly ILog logger;


        #endregion

        #region Constructor

        /// <summary>
        /// Creates new instance of the preprocessor.
        /// </summary>
        /// <param name="sourceFiles">
        ///     List of file paths to preprocess.
        /// </param>
        /// <param name="keypath">keypath</param>
        /// <param name="keypass">keypass</param>
        public SourceFilesPreprocessor(IEnumerable<string> sourceFiles, string keypath, string keypass)
        {
            this.sourceFiles = sourceFiles;
            this.sourceFilesKey = keypath;
            this.sourceFilesKeyPass = keypass;
            // Logger is keyed by this type, so entries are attributed to the preprocessor.
            logger = LogManager.GetLogger(typeof(SourceFilesPreprocessor));
        }

        #endregion


        /// <summary>
        /// Preprocesses the file set.
        /// </summary>
        /// <returns>File set with informations which were found.</returns>
        public SourceFilesPreprocessorResult Preprocess()
        {
            SourceFilesPreprocessorResult validationResult = null;

            // We need to check if all source files exist.
            validationResult = DoAllFilesExist();
            // A missing file ends preprocessing here, and its not-found result is returned
            // unchanged.
            if (validationResult.ValidationResult == PreprocessorValidationResult.Valid)
            {
                FileExtensionInfo fileExtensionInfo = GetFileExtensionInfo();
                // One non-MDF file is enough to send the whole set to the backup path, which then
                // rejects a set that also holds MDF files; for example {a.mdf, b.bak} gives one
                // non-MDF file and ends as a mix error.
                if (fileExtensionInfo.NumberOfNonMdfFiles > 0) //If there is at least one file other than an mdf, then we try to handle the file as not an mdf
                {
                    validationResult = ValidateNonMdfFileSet(fileExtensionInfo);
                }
                else if (fileExtensionInfo.NumberOfMdfFiles > 0) //Otherwise we try to handle the file as an mdf
                {
                    validationResult = ValidateMdfNdfLdfFileSet(fileExtensionInfo);
                }
                else
                {
                    // Reached when neither count is positive, such as an empty path list, which
                    // passes the existence check trivially.
                    validationResult = new SourceFilesPreprocessorResult
                    {
                        Caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_MISSINGDATABASEFILES),
                        Message = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_MISSINGFILES),
                        ValidationResult = PreprocessorValidationResult.Invalid
                    };
                }
            }

            return validationResult;
        }

        /// <summary>
        /// Stops at the first path that does not exist and names that path in the message; if every
        /// path exists, or the list is empty, the default Valid result is returned.
        /// </summary>
        private SourceFilesPreprocessorResult DoAllFilesExist()
        {
            SourceFilesPreprocessorResult validationResult = new SourceFilesPreprocessorResult();
            foreach(string sourceFile in this.sourceFiles)
            {
                if (!File.Exists(sourceFile))
                {
                    validationResult.Caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_FILENOTFOUND);
                    validationResult.Message = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_SOURCEFILENOTFOUND), sourceFile);
                    validationResult.ValidationResult = PreprocessorValidationResult.Invalid;
                    break;
                }
            }
            return validationResult;
        }

        /// <summary>
        /// Validates the File set.
        /// </summary>
        /// <returns>
        ///     Preprocessor result with the results of validation.
        /// </returns>
        private SourceFilesPreprocessorResult ValidateNonMdfFileSet(FileExtensionInfo fileExtensionInfo)
        {
            SourceFilesPreprocessorResult validationResult = new SourceFilesPreprocessorResult();

            //If user has selected both an mdf for restore as well as a bak we give an error message
            if (fileExtensionInfo.NumberOfMdfFiles > 0 && fileExtensionInfo.NumberOfNonMdfFiles > 0)
            {
                string caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_SOURCEFILES);
                string message = StringExpander.ExpandTokenisedString(Resources.STR_CANT_MIX_MDF_WITH_BAK);

                validationResult.Caption = caption;
                validationResult.Message = message;
                validationResult.ValidationResult = PreprocessorValidationResult.Invalid;
            }
            else //If they have selected just 1 or many bak/logs we should be ok to run assuming versions are compatible
            {
                // Type and primary file are set before the key check, so they remain on the result
                // even if it later turns Invalid.
                validationResult.FileSetType = FileSetType.Bak;
                // Primary file is simply the first path in input order.
                validationResult.PrimaryFile = this.sourceFiles.First();

                SqlProcessManager processManager = SqlProcessManager.GetInstance();

                for (int i = 0; i < this.sourceFiles.Count(); i++)
                {
                    
                    // Only a PrivateKeyNotFound answer stops the loop and marks the set Invalid;
                    // any other answer is ignored and the next file is checked.
                    if (processManager.SearchForSpecialCases(this.sourceFiles.ElementAt(i), sourceFilesKey, sourceFilesKeyPass) == (MsDbFileInfo.InfoResult.PrivateKeyNotFound)  )
                    {
                        // A literal marker caption with an empty Message, unlike the localized
                        // captions used elsewhere.
                        validationResult.Caption = "PrivKeyError";
                        validationResult.ValidationResult = PreprocessorValidationResult.Invalid;
                        break;
                    }
                }
            }


            // Applied to every outcome, including the mix error and the key error.
            validationResult.PlayLogs = Settings.Default.PlayLogsForBAK;
            return validationResult;
        }

        /// <summary>
        /// Starts from a Valid result and only fills in caption, message and Invalid when the
        /// version is not supported; an Unknown version gets the generic prompt because it has no
        /// display name to format in.
        /// </summary>
        private SourceFilesPreprocessorResult CheckIfDatabaseIsSupported(DatabaseVersion version)
        {
            SourceFilesPreprocessorResult validationResult = new SourceFilesPreprocessorResult();
            if (!SupportedSqlLibVersions.IsVersionSupported(version))
            {
                validationResult.Caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_UNSUPPORTEDDATABASEVERSION);
                if (version == DatabaseVersion.Unknown)
                {
                    validationResult.Message = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_UNSUPPORTEDDATABASEVERSION);
                }
                else
                {
                    validationResult.Message = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_UNSUPPORTED_SQL_SOURCE_VERSION), SqlStaticFunctions.GetSqlDisplayVersionFromDatabaseVersionEnum(version));
                }
                validationResult.ValidationResult = PreprocessorValidationResult.Invalid;
            }
            return validationResult;
        }

        /// <summary>
        /// Validates the File set.
        /// </summary>
        /// <returns>
        ///     Preprocessor result with the results of validation.
        /// </returns>
        private SourceFilesPreprocessorResult ValidateMdfNdfLdfFileSet(FileExtensionInfo fileExtensionInfo)
        {
            // Prefix for every log line written by this method.
            const string func = "SourceFilesPreprocessor::ValidateMdfNdfLdfFileSet";
            var preprocessorResult = new SourceFilesPreprocessorResult();

            // Provider is resolved from the container on each call, not held in a field.
            IMsDbFileInfoProvider provider = DependencyInjection.Container.Instance.Resolve<IMsDbFileInfoProvider>();

            // The provider receives a list copy of the paths together with the key path and
            // password.
            var fileInfo = provider.GetInfo(this.sourceFiles.ToList(), this.sourceFilesKey, this.sourceFilesKeyPass);

            // With validation switched off, the result is built from extension counts alone and
            // returned Valid with an empty GUID, ignoring the provider result obtained above.
            if ( ! Settings.Default.ValidateMdfFileSet )
            {
                logger.InfoFormat("{0} - {1}", func, "Ignoring MDF preprocessing.");
                preprocessorResult.DatabaseGuid = Guid.Empty;
                preprocessorResult.PrimaryFile = fileExtensionInfo.MdfFile;
                preprocessorResult.FileSetType = FileSetType.MdfNdfLdf;
                preprocessorResult.HasLogsForMdfNdfLdf = fileExtensionInfo.HasLdfs;
                preprocessorResult.ValidateMdfFileSet = false;
                return preprocessorResult;
            }

            switch (fileInfo.Result)
            {
                case MsDbFileInfo.InfoResult.Success:

                    // Replaces the result object, so on success the fields below are set on the
                    // object returned by the version check.
                    preprocessorResult = this.CheckIfDatabaseIsSupported(fileInfo.DbVersion);
                    if (preprocessorResult.ValidationResult == PreprocessorValidationResult.Invalid)
                    {
                        return preprocessorResult;
                    }

                    preprocessorResult.DatabaseGuid = fileInfo.DbGuid;
                    preprocessorResult.PrimaryFile = fileInfo.PathToPrimaryDbFile;
                    preprocessorResult.FileSetType = FileSetType.MdfNdfLdf;
                    // Log presence comes from the provider's count, not from file extensions as in
                    // the unvalidated branch.
                    preprocessorResult.HasLogsForMdfNdfLdf = fileInfo.LogCount > 0;
                    break;

                case MsDbFileInfo.InfoResult.PrivateKeyNotFound:
                    {
                        preprocessorResult.Caption = "PrivKeyError";
                        preprocessorResult.ValidationResult = PreprocessorValidationResult.Invalid;
                        break;
                    }

                case MsDbFileInfo.InfoResult.InconsistentSet:

                    // Logs the provider's exception message before building the user-facing text.
                    LogFailureInfo(func, fileInfo.Exception.Message);

                    preprocessorResult.Caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_INCONSISTENTDBFILES);
                    preprocessorResult.Message = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_INCONSISTENTDBFILES);
                    preprocessorResult.ValidationResult = PreprocessorValidationResult.Invalid;
                    break;

                case MsDbFileInfo.InfoResult.InvalidDbFile:

                    LogFailureInfo(func, fileInfo.Exception.Message);

                    preprocessorResult.Caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_INVALIDDATABASEFILE);
                    // The message names the first input path, not necessarily the file the
                    // provider rejected.
                    preprocessorResult.Message = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_INVALIDDATABASEFILE_PCSQL), this.sourceFiles.FirstOrDefault());
                    preprocessorResult.ValidationResult = PreprocessorValidationResult.Invalid;
                    break;

                case MsDbFileInfo.InfoResult.MissingDbFiles:

                    LogFailureInfo(func, fileInfo.Exception.Message);

                    preprocessorResult.Caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_MISSINGDATABASEFILES);
                    preprocessorResult.Message = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_MISSINGDATABASEFILES);
                    preprocessorResult.ValidationResult = PreprocessorValidationResult.Invalid;
                    break;

                case MsDbFileInfo.InfoResult.NotSupported:

                    LogFailureInfo(func, fileInfo.Exception.Message);

                    preprocessorResult.Caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_UNSUPPORTEDDATABASEVERSION);
                    preprocessorResult.Message = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_UNSUPPORTEDDATABASEVERSION);
                    preprocessorResult.ValidationResult = PreprocessorValidationResult.Invalid;
                    break;

                case MsDbFileInfo.InfoResult.FileNotFound:

                    // The exception is cast with "as", so it is null when the provider stored
                    // another exception type; in that case nothing is logged.
                    var fileNotFoundException = fileInfo.Exception as FileNotFoundException;
                    if (fileNotFoundException != null)
                    {
                        LogFailureInfo(func, string.Format("{0} {1}", fileNotFoundException.Message, fileNotFoundException.FileName));
                    }

                    preprocessorResult.Caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_FILENOTFOUND);
                    // With no FileNotFoundException the null-conditional yields null, and
                    // string.Format renders the placeholder as empty text.
                    preprocessorResult.Message = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_SOURCEFILENOTFOUND), fileNotFoundException?.FileName);
                    preprocessorResult.ValidationResult = PreprocessorValidationResult.Invalid;
                    break;

                // Uses the same wording rules as CheckIfDatabaseIsSupported, but this case writes
                // nothing to the log.
                case MsDbFileInfo.InfoResult.UnsupportedDbFile:
                    preprocessorResult.Caption = StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_UNSUPPORTEDDATABASEVERSION);
                    if (fileInfo.DbVersion == DatabaseVersion.Unknown)
                    {
                        preprocessorResult.Message = StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_UNSUPPORTEDDATABASEVERSION);
                    }
                    else
                    {
                        preprocessorResult.Message = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_UNSUPPORTED_SQL_SOURCE_VERSION), SqlStaticFunctions.GetSqlDisplayVersionFromDatabaseVersionEnum(fileInfo.DbVersion));
                    }
                    preprocessorResult.ValidationResult = PreprocessorValidationResult.Invalid;
                    break;
            }

            // A result code not listed above leaves the default Valid result with FileSetType
            // Unknown.
            return preprocessorResult;
        }

        private void LogFailureInfo(string func, string message)
        {
            // Failures go to the log at info level with a FAILURE prefix rather than as errors.
            logger.InfoFormat("FAILURE: {0} {1}", func, message);
        }


        /// <summary>
        /// Counting and MDF/LDF detection happen in FileExtensionInfo.FromFiles; this only supplies
        /// the stored paths.
        /// </summary>
        private FileExtensionInfo GetFileExtensionInfo()
        {
            return FileExtensionInfo.FromFiles(this.sourceFiles);
        }
    }
}
