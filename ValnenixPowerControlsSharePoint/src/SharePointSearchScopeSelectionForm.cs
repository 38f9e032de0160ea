using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Diagnostics;
using Valnenix.PowerControls.Controls;
using Valnenix.General;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.SharePoint;
using WaitCursor = Valnenix.General.RAII.WaitCursor;

namespace Valnenix.PowerControls.SharePoint
{
	/// <summary>
	/// Class representing the content of the form used to select the scope to search when searching against SharePoint.
	/// </summary>
	public partial class SharePointSearchScopeSelectionForm : Form
	{
		#region Private members
		/// <summary>
		/// The set of class instances that provide search scope information.
		/// </summary>
		private List<ScopeInformation> myScopeProviders;

		/// <summary>
		/// The node in the management tree that was selected when the form was loaded.
		/// </summary>
		/// <remarks>
		/// This node will be used as the basis of the tree that is dispayed for scope selection.
		/// </remarks>
		private ValnenixTreeNode myStartingNode;

		private PowerControlsTreeNode myTreeWalker = null;
		private PowerControlsTreeNode myFirstCheckedNode = null;
		private List<PendingNode> myPendingCheckedNodes = null;
		private int myCheckedCount = 0;
		#endregion // Private members

		#region Construction
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="node">Parent node.</param>
		/// <param name="scopeProviders">Set of scope providers, i.e. each default search scope associated with SharePoint.</param>
		/// <param name="includeSubfolders">If true, the subfolders item will be ticked.</param>
		/// <param name="treeViewImageList">The image list to be used by the scope tree view. This
		/// list will be shared with the tree view on the Find items dialog and may be updated by
		/// other processes.</param>
		internal SharePointSearchScopeSelectionForm(ValnenixTreeNode node, List<ScopeInformation> scopeProviders, bool includeSubfolders, ImageList treeViewImageList)
			: base()
		{
			if (node == null)
				throw new ArgumentNullException("Argument 'node' cannot be null.");
			if (scopeProviders == null)
				throw new ArgumentNullException("Argument 'scopeProviders' cannot be null.");

			InitializeComponent();
			tvScope.ImageList = treeViewImageList;
			myCheckedCount = 0;
			myPendingCheckedNodes = new List<PendingNode>();
            myStartingNode = node;
            cbSearchSubfolders.Checked = includeSubfolders;
            // The list is copied, so later changes to the caller's list don't affect this form.
            myScopeProviders = new List<ScopeInformation>(scopeProviders);
			AcceleratorOrganiser ao = new AcceleratorOrganiser();
			ao.SetAcceleratedStringForControlText(lblTree, lblTree.Text);
			ao.SetAcceleratedStringForControlText(cbSearchSubfolders, cbSearchSubfolders.Text);
			ao.SetAcceleratedStringForControlText(btnClearAll, btnClearAll.Text);
            ValnenixDefaultDlg.Setup(this, btnOk, btnCancel, true, false, FormStartPosition.CenterParent);
		}
		#endregion // Construction

		#region event handlers
		/// <summary>
		/// This method call back is called when ever an item in the form was checked.
		/// </summary>
		/// <param name="sender">Tree view in question.</param>
		/// <param name="e">Tree node event args.</param>
		private void tvScope_AfterCheck(object sender, TreeViewEventArgs e)
		{
			if (e.Node.Checked)
			{
				// Unticking the root leaves its children ticked.
				if (e.Node.Parent == null)
				{
					// If node is parent, check all sub nodes.
					foreach (TreeNode currentNode in e.Node.Nodes)
					{
						// Only children that change state are set, so each one adds exactly one to
						// the count through its own AfterCheck.
						if (currentNode.Checked == false)
							currentNode.Checked = true;
					}
				}
				myCheckedCount++;
			}
			else
			{
				myCheckedCount--;
			}
			SetControlStates();
		}

		private void tvScope_AfterExpand(object sender, TreeViewEventArgs e)
		{
			// Once every saved scope item has been found, expanding a node needs no search.
			if (myPendingCheckedNodes.Count == 0)
				return;

			PowerControlsTreeNode spNode = e.Node as PowerControlsTreeNode;
			if (spNode != null)
			{
				CheckOffChildNodes(spNode);
			}
		}

		private void tvScope_ExceptionOccurred(object sender, ExceptionOccurredEventArgs e)
		{
			PowerControlsStaticFunctions.HandleTreeViewException(this, e.Node, e.Operation, e.Ex);
		}

		/// <summary>
		/// This method call back is called when ever the search sub folders check box was checked or unchecked.
		/// </summary>
		/// <param name="sender">Control sending the event.</param>
		/// <param name="e">Event args.</param>
		private void cbSearchSubfolders_CheckedChanged(object sender, EventArgs e)
		{
			SetControlStates();
		}

		private void btnClearAll_Click(object sender, EventArgs e)
		{
			// Clearing the ticks lowers the count only for nodes in the tree. The reset below also
			// drops the items still pending, which were counted but never shown.
			ClearChecks(tvScope.Nodes);
			myPendingCheckedNodes.Clear();
			myCheckedCount = 0;
			SetControlStates();
		}
		#endregion // event handlers

		private void ClearChecks(TreeNodeCollection treeNodeCollection)
		{
			foreach (TreeNode node in treeNodeCollection)
			{
				node.Checked = false;
				ClearChecks(node.Nodes);
			}
		}
		/// <summary>
		/// This method call back will be called automatically whenever the dialog gets loaded. It populates the
		/// hierarchical tree view where the user can pick or check what scope the search should be based on.
		/// </summary>
		/// <param name="sender">Control sending the event.</param>
		/// <param name="e">Event args.</param>
		private void SharePointSearchScopeSelectionForm_Load(object sender, EventArgs e)
		{
			// Populate the form.
			PopulateTree();
			SetControlStates();
		}

		/// <summary>
		/// Called to get the scope of the search, i.e. where to search from.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			UpdateScopes();
		}

		#region Clean up support
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion // Clean up support

		#region Designer generated code
		private System.ComponentModel.IContainer components = null;
		private ValnenixTreeView tvScope;
		private System.Windows.Forms.CheckBox cbSearchSubfolders;
		private System.Windows.Forms.Label itemsSelectedLabel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnClearAll;
		private System.Windows.Forms.Label lblTree;

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SharePointSearchScopeSelectionForm));
			this.cbSearchSubfolders = new System.Windows.Forms.CheckBox();
			this.itemsSelectedLabel = new System.Windows.Forms.Label();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnClearAll = new System.Windows.Forms.Button();
			this.tvScope = new Valnenix.Controls.ValnenixTreeView();
			this.lblTree = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// cbSearchSubfolders
			// 
			resources.ApplyResources(this.cbSearchSubfolders, "cbSearchSubfolders");
			this.cbSearchSubfolders.Name = "cbSearchSubfolders";
			this.cbSearchSubfolders.UseVisualStyleBackColor = true;
			this.cbSearchSubfolders.CheckedChanged += new System.EventHandler(this.cbSearchSubfolders_CheckedChanged);
			// 
			// itemsSelectedLabel
			// 
			resources.ApplyResources(this.itemsSelectedLabel, "itemsSelectedLabel");
			this.itemsSelectedLabel.Name = "itemsSelectedLabel";
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnClearAll
			// 
			resources.ApplyResources(this.btnClearAll, "btnClearAll");
			this.btnClearAll.Name = "btnClearAll";
			this.btnClearAll.UseVisualStyleBackColor = true;
			this.btnClearAll.Click += new System.EventHandler(this.btnClearAll_Click);
			// 
			// tvScope
			// 
			resources.ApplyResources(this.tvScope, "tvScope");
			this.tvScope.CheckBoxes = true;
			this.tvScope.DragSource = false;
			this.tvScope.Name = "tvScope";
			this.tvScope.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tvScope_AfterCheck);
			this.tvScope.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tvScope_AfterExpand);
			this.tvScope.ExceptionOccurred += new System.EventHandler<Valnenix.Controls.ExceptionOccurredEventArgs>(this.tvScope_ExceptionOccurred);
			// 
			// lblTree
			// 
			resources.ApplyResources(this.lblTree, "lblTree");
			this.lblTree.Name = "lblTree";
			// 
			// SharePointSearchScopeSelectionForm
			// 
			this.AcceptButton = this.btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.lblTree);
			this.Controls.Add(this.btnClearAll);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.itemsSelectedLabel);
			this.Controls.Add(this.cbSearchSubfolders);
			this.Controls.Add(this.tvScope);
			this.MinimizeBox = false;
			this.Name = "SharePointSearchScopeSelectionForm";
			this.Load += new System.EventHandler(this.SharePointSearchScopeSelectionForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion // Designer generated code

		#region Utilities
		/// <summary>
		/// Called to populate the tree view with a hierarchical list of items that can be used for searching purposes.
		/// </summary>
		private void PopulateTree()
		{
			// Find the top most node.
			TreeNode upMostNode = myStartingNode;
			// The scope tree is always rebuilt from the top of the management tree, not from the
			// selected node.
			while (upMostNode.Parent != null)
				upMostNode = upMostNode.Parent;

			// Clear up tree view widget.
            tvScope.Nodes.Clear();

			// Create root node.
            PowerControlsRootNode root = ControlsFactory.CreateRootNode(upMostNode.Text);
			tvScope.AddNode(root, null);

			// The pending list must be filled before the top-level nodes are built, because each
			// node is matched against it. Each scope item adds one to the count up front, so the
			// dialog shows the saved scope's size even for nodes that are never loaded.
			AddScopeNodesToPendingList();

			// Iterate hierarchically starting from the collection of under neath the tops most node.
			foreach (TreeNode topLevelNode in upMostNode.Nodes)
			{
				PowerControlsTreeNode currentNode = topLevelNode as PowerControlsTreeNode;
				IPowerControlsObject pcObject = currentNode.PcObject;
				PowerControlsTreeNode treeNode = ControlsFactory.CreateTreeNode(pcObject);
				treeNode.Tag = topLevelNode.Tag;

				for (int i=0; i<myPendingCheckedNodes.Count; i++)
				{
					if (SharePointSearcher.PCObjectsAreTheSame(myPendingCheckedNodes[i].SearchItemInfo.PowerControlsObject, pcObject))
					{
						// The node is ticked before root.AddNode, while it has no TreeView, so
						// AfterCheck is not raised. The count from its pending entry stands for it
						// and is not corrected here.
						treeNode.Checked = true;
						if (myFirstCheckedNode == null)
							myFirstCheckedNode = treeNode;
						// Only the first matching entry is removed. The break keeps the loop index
						// valid after RemoveAt.
						myPendingCheckedNodes.RemoveAt(i);
						break;
					}
				}

				try
				{
					root.AddNode(treeNode);
				}
				catch (Exception ex)
				{
					PowerControlsStaticFunctions.HandleTreeViewException(this, treeNode, TreeViewOperation.Add, ex);
					// The first failed add stops the remaining top-level nodes from being added.
					break;
				}

				// Expand node.
				treeNode.Expand();
			}
			// Top-level matches are already gone from the list, so this walk only looks for deeper
			// ones.
			ExpandTreeToShowCheckedNodes();
			if (myFirstCheckedNode != null)
				myFirstCheckedNode.EnsureVisible();
			root.Expand();
		}

		private void ExpandTreeToShowCheckedNodes()
		{
			using (new WaitCursor())
			{
				PowerControlsTreeNode treeWalker = GetFirstNode();
				// The walk ends early once every pending entry has been found.
				while (myPendingCheckedNodes.Count > 0 && treeWalker != null)
				{
					int index = myPendingCheckedNodes.FindIndex(node => SharePointSearcher.PCObjectsAreTheSame(node.SearchItemInfo.PowerControlsObject, treeWalker.PcObject));
					if (index != -1)
					{
						// Found a node.
						if (myFirstCheckedNode == null)
							myFirstCheckedNode = treeWalker;
						treeWalker.Checked = true;
						// Setting Checked on a node in the tree raises AfterCheck, which adds one.
						// This entry was already counted when it was queued, so one is taken back
						// to count it only once.
						myCheckedCount--;
						myPendingCheckedNodes.RemoveAt(index);

						// Expand all parents so that the checked nodes can be shown.
						for (PowerControlsTreeNode parent = (PowerControlsTreeNode)treeWalker.Parent; parent != null; parent = parent.Parent as PowerControlsTreeNode)
						{
							// Expand node.
							parent.Expand();
						}
					}
					treeWalker = GetNextNode();
				}
			}
		}

		private PowerControlsTreeNode GetFirstNode()
		{
			myTreeWalker = (PowerControlsTreeNode)tvScope.Nodes[0].FirstNode;
			return myTreeWalker;
		}

		/// <summary>
		/// Depth-first, parent-before-child walk from myTreeWalker. It only loads and descends into
		/// children of nodes that might lie on a pending path, and it returns null when the walk is
		/// finished.
		/// </summary>
		private PowerControlsTreeNode GetNextNode()
		{
			if (NodeMightBeInCheckedPath(myTreeWalker))
			{
				ValnenixTreeView.LoadChildNodes(myTreeWalker, tvScope, null);

				if (myTreeWalker.FirstNode != null)
				{
					myTreeWalker = (PowerControlsTreeNode)myTreeWalker.FirstNode;
					return myTreeWalker;
				}
			}
			if (myTreeWalker.NextNode != null)
			{
				myTreeWalker = (PowerControlsTreeNode)myTreeWalker.NextNode;
				return myTreeWalker;
			}

			// This climbs until an ancestor with a next sibling is found. If none exists, the
			// result is null.
			do
			{
				myTreeWalker = myTreeWalker.Parent as PowerControlsTreeNode;
			} while (myTreeWalker != null && myTreeWalker.NextNode == null);

			if (myTreeWalker != null)
				myTreeWalker = (PowerControlsTreeNode)myTreeWalker.NextNode;
			return myTreeWalker;
		}

		private bool NodeMightBeInCheckedPath(PowerControlsTreeNode treeNode)
		{
			foreach (PendingNode pendingNode in myPendingCheckedNodes)
			{
				// A substring match can also send the walk into unrelated nodes. That only costs
				// extra loading, because nodes are ticked only when PCObjectsAreTheSame matches.
				if (pendingNode.SearchItemInfo.PowerControlsObject.DisplayPath.IndexOf(treeNode.PcObject.DisplayName) != -1) // I know - this test is crude
					return true;
			}
			return false;
		}

		private void AddScopeNodesToPendingList()
		{
			foreach (ScopeInformation provider in myScopeProviders)
			{
				foreach (SearchItemInfo sii in provider.SearchProvider.Scope)
				{
					AddNodeToPendingList(provider, sii);
				}
			}
		}

		private void AddNodeToPendingList(ScopeInformation scopeInformation, SearchItemInfo sii)
		{
			const string methodName = "SharePointSearchScopeSelectionForm::CheckNode";
			Logger.MethodStart(methodName, sii);
			myCheckedCount++;
			myPendingCheckedNodes.Add(new PendingNode(scopeInformation, sii));
			Logger.MethodEnd(methodName, "Node not yet loaded, added to pending list.");
		}

		private void CheckOffChildNodes(PowerControlsTreeNode sptn)
		{
			foreach (TreeNode tn in sptn.Nodes)
			{
                PowerControlsTreeNode ptn = tn as PowerControlsTreeNode;
				if (ptn != null)
				{
					for (int i = 0; i < myPendingCheckedNodes.Count; i++)
					{
						if (SharePointSearcher.PCObjectsAreTheSame(ptn.PcObject, myPendingCheckedNodes[i].SearchItemInfo.PowerControlsObject))
						{
							ptn.Checked = true;
							myPendingCheckedNodes.RemoveAt(i);
							// Same correction as in ExpandTreeToShowCheckedNodes. The extra call
							// is needed because the AfterCheck handler last updated the label with
							// the count before this decrement.
							--myCheckedCount;
							SetControlStates();
							break;
						}
					}
				}
			}
		}

		private List<SearchItemInfo> GetScopeForDataStoreNode(TreeNodeCollection treeNodeCollection, IPowerControlsObject parentObject, int sourceNumber)
		{
			List<SearchItemInfo> output = new List<SearchItemInfo>();

			foreach (TreeNode node in treeNodeCollection)
			{
				PowerControlsTreeNode spNode = node as PowerControlsTreeNode;
				if (spNode != null)
				{
					if (spNode.Checked)
					{
						output.Add(new SearchItemInfo(spNode.PcObject, sourceNumber));
					}
					output.AddRange(GetScopeForDataStoreNode(spNode.Nodes, spNode.PcObject, sourceNumber));
				}
			}
			return output;
		}
		#endregion // Utilities

		#region Properties
		/// <summary>
		/// Read only property that indicates if sub folders should automatically be included in the search.
		/// </summary>
		internal bool IncludeSubFolders { get { return cbSearchSubfolders.Checked; } }
		#endregion 

		private void SetControlStates()
		{
			lblTree.Text = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_SCOPE_SELECT_TREE), myCheckedCount);
			btnOk.Enabled = myCheckedCount > 0;
			// If the root is ticked, it is the only ticked node here. Searching just the root only
			// makes sense when subfolders are included.
			if (myCheckedCount == 1 && tvScope.Nodes[0].Checked)
			{
				// Only the root is checked. Enable the Ok button only if search sub folders has been selected.
				btnOk.Enabled = cbSearchSubfolders.Checked;
			}
		}
	}
}
