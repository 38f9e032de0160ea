/*
 * Holds one shared clipboard that stores either a single SharePoint object or a sequence of
 * SharePoint items, together with the runtime type of what was stored. Callers get the shared
 * instance from GetInstance, which creates it lazily under a static lock. The AddClipboardData
 * overloads check the input, replace the stored data and type, and raise DataAdded. Clear resets
 * both and raises DataCleared. Consumers read the ClipboardData, DataType and HasData properties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Valnenix.Diagnostics;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.SharePoint;

namespace Valnenix.PowerControls.SharePoint
{
    /// <summary>
    /// The private constructor means GetInstance is the only way to obtain an instance.
    /// </summary>
    public class SharePointClipboard
    {
        #region Constructors and Singleton Management

        /// <summary>
        /// Constructor.
        /// </summary>
        private SharePointClipboard()
        {
            clipboardData = null;
            dataType = null;
        }

        /// <summary>
        /// Creates the instance on the first call and returns the same object afterwards; the check
        /// and the creation both run inside the lock, so concurrent first calls still receive one
        /// instance.
        /// </summary>
        public static SharePointClipboard GetInstance()
        {
            const string msg = "SharePointClipboard::GetInstance";
            Logger.MethodStart(msg);

            lock (ourExclusivityLock)
            {
                if (theInstance == null)
                {
                    theInstance = new SharePointClipboard();
                }
                Logger.MethodEnd(msg);
                return theInstance;
            }
        }
        #endregion

        #region Public data management methods

        /// <summary>
        /// Accepts a list, folder, item or site; any other type is logged and rejected with
        /// ArgumentException, and the earlier contents and type stay as they were. On success the
        /// earlier contents are replaced, not appended to.
        /// </summary>
        public void AddClipboardData(IPowerControlsObject dataToAdd)
        {
            const string msg = "SharePointClipboard.AddClipboardData";

            Logger.MethodStart(msg, dataToAdd);

            #region Argument exceptions

            if (dataToAdd == null)
            {
                Logger.MethodEnd(msg);
                throw new ArgumentNullException("dataToAdd");
            }
            #endregion
            // The as-casts also match types derived from these four, so subclasses are accepted.
            if (dataToAdd as SharePointList != null ||
                dataToAdd as SharePointFolder != null ||
                dataToAdd as SharePointItem != null ||
                dataToAdd as SharePointSite != null
                )
            {
                //
                // Take a local copy.
                //
                clipboardData = dataToAdd;
                // Records the concrete runtime type, for example SharePointFolder, so readers can
                // tell what ClipboardData holds before casting it.
                dataType = dataToAdd.GetType();

                var args = new DataAddedEventArgs(dataToAdd);
                OnDataAdded(args);

            }
            else
            {
                string errorMsg = string.Format("SharePointClipboard does not support data of type {0}", dataToAdd.GetType().ToString());
                Logger.Write(errorMsg, TraceLevel.Error);
                Logger.MethodEnd(msg);
                throw new ArgumentException(errorMsg);
            }
            Logger.MethodEnd(msg);
        }

        /// <summary>
        /// Every element must be a SharePointItem; an empty sequence passes the check and is stored
        /// like any other.
        /// </summary>
        public void AddClipboardData(IEnumerable<IPowerControlsObject> dataToAdd)
        {
            const string msg = "SharePointClipboard.AddClipboardData";

            Logger.MethodStart(msg, dataToAdd);
            #region Argument exceptions

            if (dataToAdd == null)
            {
                Logger.MethodEnd(msg);
                throw new ArgumentNullException("dataToAdd");
            }
            #endregion

            bool encounteredBadType = false;
            object badObject = null;
            // Stops at the first element that is not a SharePointItem; a null element also fails
            // this test.
            foreach (IPowerControlsObject dataObject in dataToAdd)
            {
                if (dataObject as SharePointItem == null)
                {
                    encounteredBadType = true;
                    badObject = dataObject;
                    break;
                }
            }
            if (encounteredBadType)
            {
                string errorMsg = string.Format("SharePointClipboard does not support data of type {0}", badObject.GetType().ToString());
                Logger.Write(errorMsg, TraceLevel.Error);
                Logger.MethodEnd(msg);
                throw new ArgumentException(errorMsg);
            }
            else
            {
                //
                // Take a local copy.
                //
                clipboardData = dataToAdd;
                // This is the collection's own type, for example List<IPowerControlsObject>, not
                // the element type, which lets readers tell a multi-item clip from a single
                // object.
                dataType = dataToAdd.GetType();

                var args = new DataAddedEventArgs(dataToAdd);
                OnDataAdded(args);
                Logger.MethodEnd(msg);
            }
        }

        /// <summary>
        /// Raises DataCleared even when the clipboard was already empty.
        /// </summary>
        public void Clear()
        {
            clipboardData = null;
            dataType = null;
            OnDataCleared(new EventArgs());
        }
        #endregion
       
       #region Event firing methods

        /// <summary>
        /// Event firing method for when data is added to the clipboard.
        /// </summary>
        protected virtual void OnDataAdded(DataAddedEventArgs args)
        {
            // The null check skips raising the event when no handler is subscribed.
            if (DataAdded != null)
            {
                DataAdded(this, args);
            }
        }

        /// <summary>
        /// Event firing method when the data is cleared from the clipboard.
        /// </summary>
        protected virtual void OnDataCleared(EventArgs args)
        {
            if (DataCleared != null)
            {
                DataCleared(this, args);
            }
        }
        #endregion

       #region Event Declarations
        public event EventHandler<DataAddedEventArgs> DataAdded;

        public event EventHandler<EventArgs> DataCleared;
        #endregion
        
        #region Public Properties

        public object ClipboardData
        {
            get { return clipboardData; }
        }


        public Type DataType
        {
            get
            {
                return dataType;
            }
        }

        public bool HasData
        {
            get
            {
                // False before the first successful add and after Clear; a stored empty sequence
                // still counts as data.
                return clipboardData != null;
            }
        }
        #endregion

        /// <summary>
        /// Object used for exclusivity.
        /// </summary>
        private static object ourExclusivityLock = new object();

        /// <summary>
        /// The instance of our singleton object.
        /// </summary>
        private static SharePointClipboard theInstance = null;

        /// <summary>
        /// Null whenever clipboardData is null, because both fields are set and reset together.
        /// </summary>
        private Type dataType;

        private object clipboardData;
    }
}
