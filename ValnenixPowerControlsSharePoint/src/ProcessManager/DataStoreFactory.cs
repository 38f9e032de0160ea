/*
 * Opens a PowerControls data store for a SharePoint connection by checking the connection string
 * builder's type and passing the request, along with this factory's progress information, to
 * SharePointDataStoreFactory.
 */
using System;
using System.Data.Common;
using Valnenix.Controls;
using Valnenix.Data;
using Valnenix.Data.SharePoint;
using Valnenix.Diagnostics;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.SharePoint;

namespace Valnenix.PowerControls.SharePoint.ProcessManager
{
    public class DataStoreFactory : ISupportAsyncOperationInfo
    {
        /// <summary>
        /// Backs the AsyncOperationInfo property; Open passes the current value to the inner
        /// factory on every call.
        /// </summary>
        private AsyncOperationProgressProvider myAsyncOperationProvider = new AsyncOperationProgressProvider();

        public DataStoreFactory()
        {
        }

        #region ISupportAsyncOperationProgress Members
        public AsyncOperationInfo AsyncOperationInfo
        {
            get { return myAsyncOperationProvider.AsyncOperationInfo; }
            set { myAsyncOperationProvider.AsyncOperationInfo = value; }
        }
        #endregion

        public IPowerControlsDataStore Open(DbConnectionStringBuilder connectionStringBuilder)
        {
            // Opens without evaluators by passing null to the full overload.
            return Open(connectionStringBuilder, null);
        }

        public IPowerControlsDataStore Open(DbConnectionStringBuilder connectionStringBuilder, EvaluatorContainer evaluators)
        {
            const string METHOD_NAME = "DataStoreFactory.Open";

            Logger.MethodStart(METHOD_NAME);

            if (connectionStringBuilder == null)
            {
                Logger.Write("connectionStringBuilder == null", System.Diagnostics.TraceLevel.Error);
                throw new ArgumentNullException("connectionStringBuilder");
            }

            // Only these two SharePoint builder types are accepted; any other builder ends in
            // ArgumentException.
            if (connectionStringBuilder is SPSqlLibConnectionStringBuilder ||
                connectionStringBuilder is SharePointWSConnectionStringBuilder)
            {
                SharePointDataStoreFactory factory =
                    new SharePointDataStoreFactory();
                // Set before Open so the inner factory works with the same AsyncOperationInfo as
                // this one.
                factory.AsyncOperationInfo = AsyncOperationInfo;

                IPowerControlsDataStore pcDataStore = factory.Open(connectionStringBuilder, evaluators);

                Logger.MethodEnd(METHOD_NAME);
                return pcDataStore;
            }
            else
            {
                throw new ArgumentException(
                    "connectionStringBuilder must be SharePointWSConnectionStringBuilder or SPSqlLibConnectionStringBuilder",
                    "connectionStringBuilder");
            }
        }
    }
}
