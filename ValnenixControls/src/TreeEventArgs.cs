/*
 * Event argument types for the tree's events, plus the TreeViewOperation enum used to say which
 * operation failed. Every class takes its values in the constructor and exposes them through
 * private setters, so handlers can read the values but cannot replace them. A context-menu handler
 * acts on the node it is given, by setting that node's menu.
 */
using System;
using System.Windows.Forms;

namespace Valnenix.Controls
{
    /// <summary>
    /// The tree operation during which an exception occurred. LoadingChildren and LoadNodes are
    /// two names of the same operation.
    /// </summary>
    public enum TreeViewOperation
    {
        Add,
        LoadNodes,
        /// <summary>
        /// Because both names share one value, a switch statement cannot have a separate case for
        /// each, and ToString on that value may return either name.
        /// </summary>
        LoadingChildren = LoadNodes,
        Paste,
        Refresh
    }

    public class TreeViewContextMenuNeededEventArgs : EventArgs
    {
        public TreeViewContextMenuNeededEventArgs(TreeNode node)
        {
            Node = node;
        }

        /// <summary>
        /// The node under the pointer; a handler sets its ContextMenuStrip to the menu to show.
        /// </summary>
        public TreeNode Node { get; private set; }
    }

    public class TreeViewContextItemClickedEventArgs : EventArgs
    {
        public TreeViewContextItemClickedEventArgs(TreeNode node, ToolStripItem menuItem)
        {
            Node = node;
            MenuItem = menuItem;
        }

        public TreeNode Node { get; private set; }
        public ToolStripItem MenuItem { get; private set; }
    }

    public class ExceptionOccurredEventArgs : EventArgs
    {
        public ExceptionOccurredEventArgs(ValnenixTreeNode node, TreeViewOperation operation, Exception ex)
        {
            Node = node;
            Operation = operation;
            Ex = ex;
        }

        public ValnenixTreeNode Node { get; private set; }
        public TreeViewOperation Operation { get; private set; }
        public Exception Ex { get; private set; }
    }

    /// <summary>
    /// DestinationNode is a plain TreeNode here, whereas ItemDroppedEventArgs carries a
    /// ValnenixTreeNode target.
    /// </summary>
    public class ItemDraggingEventArgs : EventArgs
    {
        public ItemDraggingEventArgs(object sourceData, TreeNode destinationNode)
        {
            SourceData = sourceData;
            DestinationNode = destinationNode;
        }

        /// <summary>
        /// SourceData is typed as object, so a handler must test its runtime type before using it.
        /// </summary>
        public object SourceData { get; private set; }
        public TreeNode DestinationNode { get; private set; }
    }

    public class ItemDroppedEventArgs : EventArgs
    {
        public ItemDroppedEventArgs(object sourceData, ValnenixTreeNode targetNode)
        {
            SourceData = sourceData;
            TargetNode = targetNode;
        }

        public object SourceData { get; private set; }
        public ValnenixTreeNode TargetNode { get; private set; }
    }
}
