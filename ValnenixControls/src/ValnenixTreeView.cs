using System;
using System.Drawing;
using System.Windows.Forms;

namespace Valnenix.Controls
{
    /// <summary>
    /// Tree view of ValnenixTreeNodes: loads children on first expansion, asks its owner for a
    /// node's context menu, and drags nodes out or takes drops onto nodes.
    /// </summary>
    public class ValnenixTreeView : TreeView
    {
        /// <summary>
        /// Clipboard format under which dragged objects travel.
        /// </summary>
        public const string DragDataFormat = "System.Object";

        private ValnenixTreeNode myContextNode;
        private TreeNode myMenuNode;

        public ValnenixTreeView()
        {
            AllowDoubleClickEvent = true;
        }

        public event EventHandler<TreeViewContextMenuNeededEventArgs> ContextMenuNeeded;
        public event EventHandler<TreeViewContextItemClickedEventArgs> ContextItemClicked;
        public event EventHandler<ExceptionOccurredEventArgs> ExceptionOccurred;
        public event EventHandler<ItemDraggingEventArgs> ItemDragging;
        public event EventHandler<ItemDroppedEventArgs> ItemDropped;

        /// <summary>
        /// When false, double-clicking a node neither expands it nor raises the double-click
        /// events.
        /// </summary>
        public bool AllowDoubleClickEvent { get; set; }

        /// <summary>
        /// When true, nodes can be dragged out of this tree.
        /// </summary>
        public bool DragSource { get; set; }

        /// <summary>
        /// The node whose context menu is open, or whose menu item's command runs.
        /// </summary>
        public ValnenixTreeNode ContextNode
        {
            get { return myContextNode; }
        }

        /// <summary>
        /// Adds a node under parent, or at the top of the tree when parent is null.
        /// </summary>
        public void AddNode(TreeNode node, TreeNode parent)
        {
            ValnenixTreeNode valnenixParent = parent as ValnenixTreeNode;
            if (valnenixParent != null)
            {
                valnenixParent.AddNode(node);
            }
            else if (parent != null)
            {
                parent.Nodes.Add(node);
            }
            else
            {
                Nodes.Add(node);
                ValnenixTreeNode added = node as ValnenixTreeNode;
                if (added != null)
                {
                    added.AddPlaceholderIfNeeded();
                }
            }
        }

        /// <summary>
        /// Tells the tree that node (and what is under it) is about to leave it.
        /// </summary>
        public void NodeRemoved(TreeNode node)
        {
            if (myContextNode != null && IsSameOrBelow(myContextNode, node))
            {
                myContextNode = null;
            }
            if (myMenuNode != null && IsSameOrBelow(myMenuNode, node))
            {
                myMenuNode = null;
            }
        }

        /// <summary>
        /// Loads node's children if they are not loaded yet. A failure is reported through the
        /// tree's ExceptionOccurred event (when a tree is given); the result tells whether the
        /// node holds loaded children (all, or those loaded before the failure).
        /// </summary>
        public static bool LoadChildNodes(ValnenixTreeNode node, ValnenixTreeView tree, object state)
        {
            try
            {
                if (tree != null)
                {
                    tree.BeginUpdate();
                }
                node.EnsureChildrenLoaded();
                foreach (TreeNode child in node.Nodes)
                {
                    ValnenixTreeNode valnenixChild = child as ValnenixTreeNode;
                    if (valnenixChild != null)
                    {
                        valnenixChild.AddPlaceholderIfNeeded();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                if (tree == null)
                {
                    throw;
                }
                tree.OnExceptionOccurred(new ExceptionOccurredEventArgs(node, TreeViewOperation.LoadNodes, ex));
                return node.ChildrenLoaded;
            }
            finally
            {
                if (tree != null)
                {
                    tree.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Raises BeforeExpand, then (unless a handler cancelled) loads the node's children.
        /// </summary>
        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);
            ValnenixTreeNode node = e.Node as ValnenixTreeNode;
            if (!e.Cancel && node != null && !node.ChildrenLoaded)
            {
                using (new CursorScope(this))
                {
                    if (!LoadChildNodes(node, this, null))
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            if (AllowDoubleClickEvent)
            {
                base.OnNodeMouseDoubleClick(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right)
            {
                TreeNode node = GetNodeAt(e.Location);
                if (node != null)
                {
                    ShowContextMenu(node, e.Location);
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if ((e.KeyCode == Keys.Apps || (e.KeyCode == Keys.F10 && e.Shift)) && SelectedNode != null)
            {
                Rectangle bounds = SelectedNode.Bounds;
                ShowContextMenu(SelectedNode, new Point(bounds.Left, bounds.Bottom));
                e.Handled = true;
            }
        }

        /// <summary>
        /// Asks the owner for node's menu (ContextMenuNeeded) and shows the menu the handler put
        /// on the node; a click on one of its items is passed on as ContextItemClicked.
        /// </summary>
        public void ShowContextMenu(TreeNode node, Point location)
        {
            myContextNode = node as ValnenixTreeNode;
            myMenuNode = node;
            node.ContextMenuStrip = null;
            OnContextMenuNeeded(new TreeViewContextMenuNeededEventArgs(node));
            ContextMenuStrip menu = node.ContextMenuStrip;
            // The tree shows the menu itself; left on the node, the framework would show it
            // again on the node's next right-click.
            node.ContextMenuStrip = null;
            if (menu == null)
            {
                myContextNode = null;
                return;
            }
            WatchItems(menu.Items);
            menu.Closed -= Menu_Closed;
            menu.Closed += Menu_Closed;
            menu.Show(this, location);
        }

        protected virtual void OnContextMenuNeeded(TreeViewContextMenuNeededEventArgs e)
        {
            EventHandler<TreeViewContextMenuNeededEventArgs> handler = ContextMenuNeeded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnContextItemClicked(TreeViewContextItemClickedEventArgs e)
        {
            EventHandler<TreeViewContextItemClickedEventArgs> handler = ContextItemClicked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected internal virtual void OnExceptionOccurred(ExceptionOccurredEventArgs e)
        {
            EventHandler<ExceptionOccurredEventArgs> handler = ExceptionOccurred;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void WatchItems(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                item.Click -= MenuItem_Click;
                item.Click += MenuItem_Click;
                ToolStripDropDownItem dropDownItem = item as ToolStripDropDownItem;
                if (dropDownItem != null && dropDownItem.HasDropDownItems)
                {
                    WatchItems(dropDownItem.DropDownItems);
                }
            }
        }

        private void MenuItem_Click(object sender, EventArgs e)
        {
            TreeNode node = myMenuNode;
            ToolStripItem item = (ToolStripItem)sender;
            ToolStripDropDownItem dropDownItem = item as ToolStripDropDownItem;
            if (node == null || (dropDownItem != null && dropDownItem.HasDropDownItems))
            {
                return;
            }
            OnContextItemClicked(new TreeViewContextItemClickedEventArgs(node, item));
            myContextNode = null;
        }

        /// <summary>
        /// A menu closed by a click keeps the context node until the item's command has run (the
        /// menu closes before the click is raised); closed otherwise, it leaves none.
        /// </summary>
        private void Menu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked)
            {
                myContextNode = null;
            }
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            if (DragSource && e.Item is TreeNode)
            {
                DataObject data = new DataObject();
                data.SetData(DragDataFormat, false, e.Item);
                DoDragDrop(data, DragDropEffects.Copy);
            }
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            object sourceData = GetSourceData(e.Data);
            TreeNode destination = GetNodeAt(PointToClient(new Point(e.X, e.Y)));
            if (sourceData == null || destination == null || ReferenceEquals(sourceData, destination))
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            e.Effect = DragDropEffects.Copy;
            EventHandler<ItemDraggingEventArgs> handler = ItemDragging;
            if (handler != null)
            {
                handler(this, new ItemDraggingEventArgs(sourceData, destination));
            }
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            object sourceData = GetSourceData(e.Data);
            ValnenixTreeNode target = GetNodeAt(PointToClient(new Point(e.X, e.Y))) as ValnenixTreeNode;
            if (sourceData == null || target == null)
            {
                return;
            }
            EventHandler<ItemDroppedEventArgs> handler = ItemDropped;
            if (handler != null)
            {
                handler(this, new ItemDroppedEventArgs(sourceData, target));
            }
        }

        private static object GetSourceData(IDataObject data)
        {
            if (data == null || !data.GetDataPresent(DragDataFormat, false))
            {
                return null;
            }
            return data.GetData(DragDataFormat, false);
        }

        private static bool IsSameOrBelow(TreeNode node, TreeNode ancestor)
        {
            for (TreeNode current = node; current != null; current = current.Parent)
            {
                if (ReferenceEquals(current, ancestor))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shows the wait cursor on the tree while children load.
        /// </summary>
        private sealed class CursorScope : IDisposable
        {
            private readonly Control myControl;
            private readonly Cursor myPrevious;

            public CursorScope(Control control)
            {
                myControl = control;
                myPrevious = control.Cursor;
                control.Cursor = Cursors.WaitCursor;
            }

            public void Dispose()
            {
                myControl.Cursor = myPrevious;
            }
        }
    }
}
