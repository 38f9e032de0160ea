using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Valnenix.Controls;
using Valnenix.PowerControls.Types;

namespace Valnenix.PowerControls.Controls
{
    /// <summary>
    /// Makes the list provider that shows an object's rows in the grid.
    /// </summary>
    public interface IListProviderFactory
    {
        IListProvider Create(IPowerControlsObject pcObject);
        IListProvider Create(int storeIndex);
    }

    /// <summary>
    /// Picks the tree image of an object.
    /// </summary>
    public interface IImageListIndexProvider
    {
        int GetListImageIndex(IPowerControlsObject pcObject);
    }

    /// <summary>
    /// Implemented by list providers that remember which opened store their rows come from.
    /// </summary>
    public interface IStoreIndex
    {
        int StoreIndex { get; set; }
    }

    /// <summary>
    /// The Tag of the PowerControls tree nodes: the number of the store the node belongs to.
    /// </summary>
    public class TreeNodeInfo
    {
        public TreeNodeInfo(int storeIndex)
        {
            StoreIndex = storeIndex;
        }

        public int StoreIndex { get; private set; }
    }

    /// <summary>
    /// Positions in the SQL program's tree image list (sources root, database, table, folder,
    /// server). The list holds no image of its own for a database that cannot be read, so that
    /// one shows the database image.
    /// </summary>
    public enum TreeViewImages
    {
        SourcesRoot = 0,
        Database = 1,
        Table = 2,
        OpenFolder = 3,
        DbServer = 4,
        BrokenDatabase = Database
    }

    /// <summary>
    /// A tree node showing one object of the model. Its children are the object's child
    /// containers, loaded when the node is first expanded; its list provider shows the object's
    /// rows in the grid.
    /// </summary>
    public class PowerControlsTreeNode : ValnenixTreeNode
    {
        /// <summary>
        /// The kinds of children shown in the tree (containers; items and rows go to the grid).
        /// </summary>
        public const PowerControlsObjectTypes TreeChildTypes =
            PowerControlsObjectTypes.Sites | PowerControlsObjectTypes.Lists | PowerControlsObjectTypes.Folders;

        private readonly IListProviderFactory myListProviderFactory;
        private readonly IImageListIndexProvider myImageListIndexProvider;
        private IListProvider myListProvider;

        public PowerControlsTreeNode(IPowerControlsObject pcObject, IListProviderFactory listProviderFactory, IImageListIndexProvider imageListIndexProvider, string name)
            : base(pcObject.DisplayName)
        {
            PcObject = pcObject;
            myListProviderFactory = listProviderFactory;
            myImageListIndexProvider = imageListIndexProvider;
            Name = string.IsNullOrEmpty(name) ? pcObject.Key : name;
            CheckChildCountsWhenLoading = true;
            if (imageListIndexProvider != null)
            {
                ImageIndex = imageListIndexProvider.GetListImageIndex(pcObject);
                SelectedImageIndex = ImageIndex;
            }
        }

        public IPowerControlsObject PcObject { get; private set; }

        /// <summary>
        /// When false the node does not ask its object for a child count before it is expanded
        /// (counting is slow on a live server), and shows itself as expandable.
        /// </summary>
        public bool CheckChildCountsWhenLoading { get; set; }

        /// <summary>
        /// The provider of the object's rows, made on first use and told the node's store
        /// number.
        /// </summary>
        public IListProvider ListProvider
        {
            get
            {
                if (myListProvider == null && myListProviderFactory != null)
                {
                    myListProvider = myListProviderFactory.Create(PcObject);
                }
                IStoreIndex storeIndex = myListProvider as IStoreIndex;
                TreeNodeInfo info = Tag as TreeNodeInfo;
                if (storeIndex != null && info != null)
                {
                    storeIndex.StoreIndex = info.StoreIndex;
                }
                return myListProvider;
            }
        }

        public override int GetChildCount()
        {
            if (ChildrenLoaded)
            {
                return base.GetChildCount();
            }
            if (!CheckChildCountsWhenLoading)
            {
                return 1;
            }
            return PcObject.GetChildCount(TreeChildTypes);
        }

        public override void LoadChildren()
        {
            ICollection<IPowerControlsObject> children = PcObject.GetChildren(TreeChildTypes);
            AddChildren(new ReadOnlyCollection<IPowerControlsObject>(children == null ? new List<IPowerControlsObject>() : children.ToList()));
        }

        /// <summary>
        /// Adds a node for each child object not shown yet (the objects of a store share its key,
        /// so a child is known by key, name and entry id); each takes this node's store number
        /// and child-count setting.
        /// </summary>
        protected virtual void AddChildren(ReadOnlyCollection<IPowerControlsObject> children)
        {
            foreach (IPowerControlsObject child in children)
            {
                if (Nodes.OfType<PowerControlsTreeNode>().Any(n => n.PcObject.Key == child.Key && n.PcObject.DisplayName == child.DisplayName && Equals(n.PcObject.GetEntryId(), child.GetEntryId())))
                {
                    continue;
                }
                PowerControlsTreeNode node = new PowerControlsTreeNode(child, myListProviderFactory, myImageListIndexProvider, string.Empty);
                node.Tag = Tag;
                node.CheckChildCountsWhenLoading = CheckChildCountsWhenLoading;
                AddNode(node);
            }
        }

        /// <summary>
        /// The name of the store this node belongs to (the node just under the root), after
        /// the root's NodePrefix when withPrefix is set.
        /// </summary>
        public string GetDataStoreDisplayName(bool withPrefix)
        {
            PowerControlsTreeNode store = this;
            while (store.Parent is PowerControlsTreeNode)
            {
                store = (PowerControlsTreeNode)store.Parent;
            }
            PowerControlsRootNode root = store.Parent as PowerControlsRootNode;
            string name = store.PcObject.DisplayName;
            return withPrefix && root != null ? root.NodePrefix + name : name;
        }
    }

    /// <summary>
    /// The top node of a tree ("Sources", "Targets"). Each store node added under it gets the
    /// next store number as its Tag, from 1 (the programs show "Source 1" and keep open item
    /// windows by a number of 1 or more).
    /// </summary>
    public class PowerControlsRootNode : ValnenixTreeNode
    {
        private int myNextStoreIndex = 1;

        public PowerControlsRootNode(string text, IListProvider listProvider)
            : base(text)
        {
            ListProvider = listProvider;
            NodePrefix = string.Empty;
        }

        public IListProvider ListProvider { get; private set; }

        /// <summary>
        /// The text put before the name of a store of this tree ("Source", "Target").
        /// </summary>
        public string NodePrefix { get; set; }

        public override void AddNode(TreeNode node)
        {
            NumberStore(node);
            base.AddNode(node);
        }

        public override void InsertNode(int index, TreeNode node)
        {
            NumberStore(node);
            base.InsertNode(index, node);
        }

        private void NumberStore(TreeNode node)
        {
            if (node.Tag == null)
            {
                node.Tag = new TreeNodeInfo(myNextStoreIndex++);
            }
        }
    }

    public static class TreeNodeExtensions
    {
        /// <summary>
        /// The node's path below its root node ("store\site\list"); a root node gives its own
        /// text.
        /// </summary>
        public static string GetFullDataStoreName(this TreeNode node)
        {
            List<string> names = new List<string>();
            for (TreeNode current = node; current != null && !(current is PowerControlsRootNode); current = current.Parent)
            {
                names.Insert(0, current.Text);
            }
            return names.Count > 0 ? string.Join("\\", names) : node.Text;
        }
    }
}
