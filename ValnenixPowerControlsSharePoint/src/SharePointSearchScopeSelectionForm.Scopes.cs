using System.Collections.Generic;
using System.Windows.Forms;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.SharePoint;

namespace Valnenix.PowerControls.SharePoint
{
	public partial class SharePointSearchScopeSelectionForm
	{
		/// <summary>
		/// Gives each provider the objects ticked under its store's node (the store itself when it,
		/// or the root, is ticked), keeps the earlier scope items that were never loaded into the
		/// tree, and closes the dialog with OK.
		/// </summary>
		private void UpdateScopes()
		{
			TreeNode root = tvScope.Nodes[0];
			foreach (ScopeInformation provider in myScopeProviders)
			{
				List<SearchItemInfo> scope = new List<SearchItemInfo>();
				foreach (TreeNode node in root.Nodes)
				{
					PowerControlsTreeNode storeNode = node as PowerControlsTreeNode;
					if (storeNode == null || !SharePointSearcher.PCObjectsAreTheSame(storeNode.PcObject, provider.SearchProvider as IPowerControlsObject))
					{
						continue;
					}
					TreeNodeInfo info = storeNode.Tag as TreeNodeInfo;
					int sourceNumber = info != null ? info.StoreIndex : 0;
					if (root.Checked || storeNode.Checked)
					{
						scope.Add(new SearchItemInfo(storeNode.PcObject, sourceNumber));
					}
					scope.AddRange(GetScopeForDataStoreNode(storeNode.Nodes, storeNode.PcObject, sourceNumber));
				}
				foreach (PendingNode pending in myPendingCheckedNodes)
				{
					if (pending.ScopeInformation.SearchProvider == provider.SearchProvider)
					{
						scope.Add(pending.SearchItemInfo);
					}
				}
				provider.SearchProvider.Scope = scope;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
