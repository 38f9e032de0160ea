using System.Collections.Generic;
using System.Windows.Forms;
using Valnenix.Controls;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.Types;

namespace Valnenix.PowerControls.SharePoint
{
    public partial class SharePointSearchForm
    {
        /// <summary>
        /// The search providers of the tree the node is in: each opened store that searches. The
        /// scope of each starts as the node when the node is in that store, as the whole store when
        /// the node is the tree's root, and empty otherwise.
        /// </summary>
        private List<ScopeInformation> FindProviders(ValnenixTreeNode node)
        {
            List<ScopeInformation> providers = new List<ScopeInformation>();

            TreeNode root = node;
            PowerControlsTreeNode selectedStoreNode = null;
            while (root.Parent != null)
            {
                if (root is PowerControlsTreeNode)
                {
                    selectedStoreNode = (PowerControlsTreeNode)root;
                }
                root = root.Parent;
            }

            foreach (TreeNode child in root.Nodes)
            {
                PowerControlsTreeNode storeNode = child as PowerControlsTreeNode;
                ISearchProvider provider = storeNode != null ? storeNode.PcObject as ISearchProvider : null;
                if (provider == null)
                {
                    continue;
                }

                TreeNodeInfo info = storeNode.Tag as TreeNodeInfo;
                int sourceNumber = info != null ? info.StoreIndex : 0;
                List<SearchItemInfo> scope = new List<SearchItemInfo>();
                if (selectedStoreNode == null)
                {
                    scope.Add(new SearchItemInfo(storeNode.PcObject, sourceNumber));
                }
                else if (selectedStoreNode == storeNode)
                {
                    scope.Add(new SearchItemInfo(((PowerControlsTreeNode)node).PcObject, sourceNumber));
                }
                provider.Scope = scope;
                providers.Add(new ScopeInformation(provider, storeNode.FullPath));
            }
            return providers;
        }
    }
}
