/*
 * Builds the SqlLib connection string builder for a set of source files. It picks a backup builder
 * or an MDF builder from the file set type the preprocessor detected. Both kinds then get the same
 * shared settings: source files, primary file, temp path, key file and password, and a log play
 * mode.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Unity;
using Valnenix.Data.Sql;
using Valnenix.Data.SqlLib;
using Valnenix.Logging;
using Valnenix.PowerControls.IocTools;
using DependencyInjection = Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Sql.Enumerations;
using Valnenix.PowerControls.Sql.Properties;

namespace Valnenix.PowerControls.Sql.ProcessManager
{
    class ConnectionStringBuilderFactory
    {
        private readonly ILog logger;

        public ConnectionStringBuilderFactory()
        {
            logger = LogManager.GetLogger(typeof (ConnectionStringBuilderFactory));
        }

        /// <summary>
        /// Both inputs are required. The key file path and password are passed through unchanged,
        /// including null.
        /// </summary>
        public virtual DbConnectionStringBuilder CreateConnectionStringBuilder(
            SourceFilesPreprocessorResult preprocessorResult,
            IEnumerable<string> sourceFiles, string tempPath,
            string keyFilePath = null, string keyPassword = null)
        {
            const string method = "ConnectionStringBuilderFactory::PrepareConnectionStringBuilder";

            // A null input is logged at verbose level and raised as a NullReferenceException.
            if (preprocessorResult == null)
            {
                logger.Verbose(method + " preprocessorResult is null.");
                throw new NullReferenceException();
            }

            if (sourceFiles == null)
            {
                logger.Verbose(method + " sourceFiles is null.");
                throw new NullReferenceException();
            }

            SqlLibConnectionStringBuilder connectionStringBuilder;

            if (preprocessorResult.FileSetType == FileSetType.Bak)
            {
                var bakSqlLibConnectionStringBuilder = new BakSqlLibConnectionStringBuilder();
                // The key generator comes from the shared container at call time, so the container
                // must be set up before this runs.
                var connectionKeyGenerator = DependencyInjection.Container.Instance.Resolve<IConnectionKeyGenerator>();
                bakSqlLibConnectionStringBuilder.LogPlayFileName
                    = connectionKeyGenerator.CreateShaFromFileList(sourceFiles);
                var retryTimeStr = Settings.Default.RetryTimes;

                if (!string.IsNullOrEmpty(retryTimeStr))
                {
                    // The setting is pipe-separated, so "5|10|30" becomes "5", "10", "30". When it
                    // is null or empty, RetryTimes keeps the builder's own value.
                    bakSqlLibConnectionStringBuilder.RetryTimes
                        = retryTimeStr.Split('|').ToList();
                }

                connectionStringBuilder = bakSqlLibConnectionStringBuilder;
            }
            else
            {
                // Every file set type other than Bak takes this branch.
                connectionStringBuilder = new MdfSqlLibConnectionStringBuilder
                {
                    DatabaseGuid = preprocessorResult.DatabaseGuid.ToString(),
                    ValidateFileSet = preprocessorResult.ValidateMdfFileSet
                };
            }

            connectionStringBuilder.AddBackupFiles(sourceFiles);
            connectionStringBuilder.PrimaryFile = preprocessorResult.PrimaryFile;
            connectionStringBuilder.TempPath = tempPath;
            connectionStringBuilder.KeyFilePath = keyFilePath;
            connectionStringBuilder.KeyPassword = keyPassword;

            // With PlayLogs true, logs are replayed to the end of the file set; otherwise no
            // replay is asked for.
            if (preprocessorResult.PlayLogs)
            {
                connectionStringBuilder.LogPlayMode = SqlLibLogPlayMode.UntilEndOfFileSet;
            }
            else
            {
                connectionStringBuilder.LogPlayMode = SqlLibLogPlayMode.None;
            }

            return connectionStringBuilder;
        }
    }
}
