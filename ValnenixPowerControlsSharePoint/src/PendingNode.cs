/*
 * Holds a search item together with its scope information, and fetches the item's entry id only
 * when it is first asked for, then keeps it.
 */
using Valnenix.PowerControls.Types;

namespace Valnenix.PowerControls.SharePoint
{
    internal class PendingNode
    {
        private ScopeInformation myScopeInformation;
        private SearchItemInfo mySearchItemInfo;
        private IEntryId<IPowerControlsObject> myEntryID;

        /// <summary>
        /// Neither argument is checked here; a null searchItemInfo only fails once EntryID is read.
        /// </summary>
        internal PendingNode(ScopeInformation scopeInformation, SearchItemInfo searchItemInfo)
        {
            myScopeInformation = scopeInformation;
            mySearchItemInfo = searchItemInfo;
            myEntryID = null;
        }

        internal SearchItemInfo SearchItemInfo
        {
            get
            {
                return mySearchItemInfo;
            }
        }

        internal ScopeInformation ScopeInformation
        {
            get
            {
                return myScopeInformation;
            }
        }

        internal IEntryId<IPowerControlsObject> EntryID
        {
            get
            {
                // Later reads reuse the stored id, but a null result from GetEntryId is fetched
                // again on the next read.
                if (myEntryID == null)
                {
                    myEntryID = mySearchItemInfo.PowerControlsObject.GetEntryId();
                }

                return myEntryID;
            }
        }
    }
}
