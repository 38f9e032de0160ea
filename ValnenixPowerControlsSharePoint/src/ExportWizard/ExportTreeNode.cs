using System.Collections.Generic;
using System.Collections.ObjectModel;

using Valnenix.Controls;
using Valnenix.Diagnostics;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.Types;

namespace Valnenix.PowerControls.SharePoint.ExportWizard
{
	/// <summary>
	/// Specialisation of PowerControlsTreeNode to cache references to resources that are frequently used.
	/// </summary>
	public class ExportTreeNode : PowerControlsTreeNode
	{
		/// <summary>
		/// Constructur
		/// </summary>
		/// <param name="obj">The associated PowerControlsObject</param>
		public ExportTreeNode(IPowerControlsObject obj) : base(obj, SharePointListProviderFactory.Instance, SharePointImageListIndexProvider.Instance, "")
		{
		}

		/// <summary>
		/// Return the derived child count
		/// </summary>
		/// <returns>Count of derived children, i.e. folders and never files</returns>
		public override int GetChildCount()
		{
			// The tree view only uses this to determine wheter to show the expand icon
			// Don't allow expanding on child folders to select
			if (this.Parent == null)
			{
				// Only the root node can report children, so only the root shows an expand icon
				// and selection stays one level deep.
				return base.GetChildCount();
			}
			// Child nodes always report no children, which hides their expand icon.
			return 0;
		}

		/// <summary>
		/// Load the child files and folders
		/// </summary>
		public override void LoadChildren()
		{
			// Don't allow expanding on child folders to select
			if (this.Parent == null)
			{
				// Children of child nodes are never loaded, matching GetChildCount.
				base.LoadChildren();
			}
		}

		/// <summary>
		/// Add the series of child nodes provided.
		/// </summary>
		/// <param name="children">List of children to add.</param>
		protected override void AddChildren(ReadOnlyCollection<IPowerControlsObject> children)
		{
			string methodName = "PowerControlsTreeNode.AddChildren";

			Logger.MethodStart(methodName, children);

			foreach (IPowerControlsObject pco in children)
			{
				ExportTreeNode tn = new ExportTreeNode(pco);
				// Each child carries its parent's Tag, so the value set on the root reaches every
				// loaded node.
				tn.Tag = this.Tag;
				this.AddNode(tn);
			}

			Logger.MethodEnd(methodName);
		}
	}
}
