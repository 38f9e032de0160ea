using System.Windows.Forms;

namespace Valnenix.Controls
{
    /// <summary>
    /// A tree node whose children are loaded when it is first expanded. Until then a node that
    /// reports children holds one placeholder child, so the tree shows it as expandable.
    /// </summary>
    public class ValnenixTreeNode : TreeNode
    {
        internal const string PlaceholderName = "__ValnenixTreeNodePlaceholder";

        private bool myChildrenLoaded;

        public ValnenixTreeNode()
        {
        }

        public ValnenixTreeNode(string text)
            : base(text)
        {
        }

        /// <summary>
        /// True once LoadChildren has run for the current contents.
        /// </summary>
        public bool ChildrenLoaded
        {
            get { return myChildrenLoaded; }
        }

        /// <summary>
        /// The number of children the node has (loaded or not); used for the expand sign.
        /// </summary>
        public virtual int GetChildCount()
        {
            return myChildrenLoaded ? Nodes.Count : CountRealNodes();
        }

        /// <summary>
        /// Adds the node's children; the base node has none to add.
        /// </summary>
        public virtual void LoadChildren()
        {
        }

        public virtual void AddNode(TreeNode node)
        {
            RemovePlaceholder();
            Nodes.Add(node);
            PreparePlaceholder(node);
        }

        public virtual void InsertNode(int index, TreeNode node)
        {
            RemovePlaceholder();
            Nodes.Insert(index, node);
            PreparePlaceholder(node);
        }

        public void RemoveNode(TreeNode node)
        {
            Nodes.Remove(node);
        }

        /// <summary>
        /// Drops the loaded children and loads them again (at once when the node is expanded,
        /// else on its next expansion).
        /// </summary>
        public virtual void Refresh()
        {
            bool wasExpanded = IsExpanded;
            Nodes.Clear();
            myChildrenLoaded = false;
            if (wasExpanded)
            {
                EnsureChildrenLoaded();
                Expand();
            }
            else
            {
                AddPlaceholderIfNeeded();
            }
        }

        /// <summary>
        /// Loads the children once: removes the placeholder and calls LoadChildren.
        /// </summary>
        internal void EnsureChildrenLoaded()
        {
            if (myChildrenLoaded)
            {
                return;
            }
            RemovePlaceholder();
            myChildrenLoaded = true;
            try
            {
                LoadChildren();
            }
            catch
            {
                // Children loaded before the failure stay; with none, the node can be expanded
                // (and loaded) again.
                if (Nodes.Count == 0)
                {
                    myChildrenLoaded = false;
                    AddPlaceholderIfNeeded();
                }
                throw;
            }
        }

        /// <summary>
        /// Gives a node that is not loaded yet its placeholder child when it reports children.
        /// </summary>
        internal void AddPlaceholderIfNeeded()
        {
            if (!myChildrenLoaded && Nodes.Count == 0 && GetChildCount() > 0)
            {
                Nodes.Add(new TreeNode { Name = PlaceholderName });
            }
        }

        private static void PreparePlaceholder(TreeNode node)
        {
            ValnenixTreeNode child = node as ValnenixTreeNode;
            if (child != null)
            {
                child.AddPlaceholderIfNeeded();
            }
        }

        private void RemovePlaceholder()
        {
            TreeNode[] placeholders = Nodes.Find(PlaceholderName, false);
            foreach (TreeNode placeholder in placeholders)
            {
                Nodes.Remove(placeholder);
            }
        }

        private int CountRealNodes()
        {
            return Nodes.Count - Nodes.Find(PlaceholderName, false).Length;
        }
    }
}
