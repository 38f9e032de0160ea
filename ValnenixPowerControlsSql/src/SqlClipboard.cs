/*
 * Holds one table object in process memory for copy and paste, and tells listeners when it is set
 * or emptied. GetInstance builds the single shared instance under a static lock on the first call
 * and gives it a logger; later calls return the same object. AddClipboardData accepts only
 * DatabaseTable objects, stores the object and its runtime type, then raises DataAdded. Clear
 * nulls both and raises DataCleared. The read-only properties expose the stored object, its type
 * and whether anything is held.
 */
#region

using System;
using Valnenix.Logging;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.SQL;

#endregion

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    ///     Singleton memory based Clipboard. Currently used to Copy and Paste database tables
    /// </summary>
    public class SqlClipboard
    {
        #region Members

        /// <summary>
        /// Created lazily by GetInstance and null until the first call.
        /// </summary>
        private static SqlClipboard theInstance = null;

        /// <summary>
        /// Guards the null check and creation in GetInstance, so two threads calling at once
        /// receive the same instance.
        /// </summary>
        private static readonly object ourExclusivityLock = new object();

        #endregion

        #region Private Fields

        private object clipboardData;
        private Type dataType;
        private ILog _logger;

        #endregion

        #region Constructor

        /// <summary>
        /// Private, so instances come only from GetInstance.
        /// </summary>
        private SqlClipboard(ILog logger)
        {
            _logger = logger;
        }

        #endregion

        #region Public Factory Methods

        public static SqlClipboard GetInstance()
        {
            lock (ourExclusivityLock)
            {
                if (SqlClipboard.theInstance == null)
                {
                    SqlClipboard.theInstance = new SqlClipboard(LogManager.GetLogger(typeof(SqlClipboard)));
                }

                return SqlClipboard.theInstance;
            }
        }

        #endregion

        #region Events

        public event EventHandler<DataAddedEventArgs> DataAdded;
        public event EventHandler<EventArgs> DataCleared;

        #endregion
        
        #region Public Methods

        public void AddClipboardData(IPowerControlsObject dataToAdd)
        {
            // Null is rejected before the type test, so nothing stored changes and no event fires.
            if (dataToAdd == null)
            {
                throw new ArgumentNullException("dataToAdd");
            }
            else if (dataToAdd is DatabaseTable)
            {
                //Assign the database table to the clipboard
                this.clipboardData = dataToAdd;
                // The runtime type is stored, so a subclass of DatabaseTable is reported as that
                // subclass.
                this.dataType = dataToAdd.GetType();

                var eventArgs = new DataAddedEventArgs(dataToAdd);

                //Signal an Data added event
                this.OnDataAdded(eventArgs);
            }
            else
            {
                // Any other type is logged and then rejected, and the previous clipboard contents
                // stay as they were.
                var errorString = string.Format("SqlClipboard does not support data of type {0}",
                    dataToAdd.GetType().ToString());

                _logger.Error(errorString);

                throw new ArgumentException(errorString);
            }
        }

        /// <summary>
        /// DataCleared is raised even when nothing was held.
        /// </summary>
        public void Clear()
        {
            this.clipboardData = null;
            this.dataType = null;

            //Signal an data cleared event
            this.OnDataCleared(new EventArgs());
        }

        protected virtual void OnDataAdded(DataAddedEventArgs args)
        {
            // Handlers run synchronously on the caller's thread; with no subscribers nothing
            // happens.
            if (this.DataAdded != null)
            {
                this.DataAdded(this, args);
            }
        }

        protected virtual void OnDataCleared(EventArgs args)
        {
            if (this.DataCleared != null)
            {
                this.DataCleared(this, args);
            }
        }

        #endregion

        #region UPDATE

        public object ClipboardData
        {
            get { return this.clipboardData; }
        }

        public Type DataType
        {
            get { return this.dataType; }
        }

        public bool HasData
        {
            // False before any add and after Clear; DataType is null in the same cases.
            get { return this.clipboardData != null; }
        }

        #endregion UPDATE
    }
}
