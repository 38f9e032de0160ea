/*
 * Records the outcome of a SharePointContentDatabaseSelector: the new target data store, the
 * directory and leaf names, the target site-collection URL, and whether the target already exists.
 * The constructor reads each of these from the selector once and stores it in a readonly field.
 * The getters return those stored values, so later changes to the selector's properties do not
 * show through this object.
 */
using System.Windows.Forms;
using Valnenix.PowerControls.SharePoint;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls;
using Valnenix.Data.SharePoint;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.SharePoint.RBS.Framework.RBSCommon;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.PowerControls.SharePoint.RBS.Framework.RBSPluginSystem;
using Valnenix.Diagnostics;
using Valnenix.Branding.PCSPBrandConfig;

namespace Valnenix.PowerControls.SharePoint
{
    /// <summary>
    /// Main form for content extractor app. 
    /// </summary>
    public partial class SharePointMainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Simple type to record info about SharePoint database selection.
        /// </summary>
        private class DbSelectorResult
        {
            /// <summary>
            /// These fields are set only in the constructor and never change after that.
            /// </summary>
            private readonly SharePointWSDataStore newTargetDataStore;
            private readonly string dirName;
            private readonly string leafName;
            private readonly string targetSiteCollectionUrl;
            private readonly bool targetAlreadyExists;

            /// <summary>
            /// The selector must not be null, because each of its five properties is read here. A
            /// null selector fails with a NullReferenceException.
            /// </summary>
            public DbSelectorResult(SharePointContentDatabaseSelector selector)
            {
                this.newTargetDataStore = selector.NewTargetDataStore;
                this.dirName = selector.DirName;
                this.leafName = selector.LeafName;
                this.targetSiteCollectionUrl = selector.TargetSiteCollectionUrl;
                this.targetAlreadyExists = selector.TargetAlreadyExists;
            }

            public SharePointWSDataStore NewTargetDataStore
            {
                get
                {
                    return newTargetDataStore;
                }
            }

            public string DirName
            {
                get
                {
                    return dirName;
                }
            }

            public string LeafName
            {
                get
                {
                    return leafName;
                }
            }

            public string TargetSiteCollectionUrl
            {
                get
                {
                    return targetSiteCollectionUrl;
                }
            }

            /// <summary>
            /// This flag is read from the selector along with the other four values, so it reflects
            /// the selector's state when this object was constructed.
            /// </summary>
            public bool TargetAlreadyExists
            {
                get
                {
                    return targetAlreadyExists;
                }
            }
        }
    }
}
