/*
 * Holds a store index, a target-store flag and a SharePoint open-item form together, so they can
 * be passed around as one value. The constructor checks the index and the form, and after that
 * only the form can be replaced.
 */
namespace Valnenix.PowerControls.SharePoint
{
    using Valnenix.Diagnostics;
    using System;
    using Valnenix.PowerControls;
    using Valnenix.PowerControls.Types;

    internal class OpenItemInfo
    {
        private bool targetStore;
        private SharePointOpenItemForm openItemForm;
        /// <summary>
        /// The default of -1 never survives construction, because the constructor only accepts an
        /// index of 1 or greater.
        /// </summary>
        private int storeIndex = -1;

        public OpenItemInfo(int storeIndex, bool targetStore, SharePointOpenItemForm openItemForm)
        {
            if (storeIndex <= 0)
            {
                throw new ArgumentOutOfRangeException("storeIndex must be 1 or greater");
            }
            if (openItemForm == null)
            {
                throw new ArgumentNullException("openItemForm");
            }
            this.storeIndex = storeIndex;
            this.targetStore = targetStore;
            this.openItemForm = openItemForm;
        }

        public int StoreIndex { get { return this.storeIndex; } }
        public bool TargetStore { get { return this.targetStore; } }
        public SharePointOpenItemForm OpenItemForm { get { return this.openItemForm; } set { this.openItemForm = value; } }
    }
}
