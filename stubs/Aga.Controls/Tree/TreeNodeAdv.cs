// Stand-in for the tree control library's view nodes and the small types around them.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// A node as the view shows it: one per model node, with its expand state. Tag is the model
    /// node. The view's root has no parent and Index -1.
    /// </summary>
    public class TreeNodeAdv
    {
        readonly TreeViewAdv tree;
        internal readonly List<TreeNodeAdv> children = new List<TreeNodeAdv>();
        internal bool selected;
        bool expanded;

        internal TreeNodeAdv(TreeViewAdv tree, TreeNodeAdv parent, object tag)
        {
            this.tree = tree;
            Parent = parent;
            Tag = tag;
            Children = children.AsReadOnly();
        }

        public object Tag { get; internal set; }

        public TreeNodeAdv Parent { get; private set; }

        public ReadOnlyCollection<TreeNodeAdv> Children { get; private set; }

        public int Index
        {
            get { return Parent == null ? -1 : Parent.children.IndexOf(this); }
        }

        /// <summary>0 for the root, 1 for top-level nodes.</summary>
        public int Level
        {
            get { return Parent == null ? 0 : Parent.Level + 1; }
        }

        public bool IsExpanded
        {
            get { return expanded; }
            set
            {
                if (expanded == value)
                    return;
                expanded = value;
                tree.OnExpandedChanged(this);
            }
        }

        public void Expand()
        {
            IsExpanded = true;
        }

        public void Collapse()
        {
            IsExpanded = false;
        }

        /// <summary>Expands this node and every node below it.</summary>
        public void ExpandAll()
        {
            tree.BeginUpdate();
            try
            {
                Expand();
                foreach (TreeNodeAdv child in children)
                    child.ExpandAll();
            }
            finally
            {
                tree.EndUpdate();
            }
        }

        /// <summary>
        /// A copy of the nodes selected in this node's tree, in the order they were selected, so it
        /// stays valid while the caller expands, collapses or checks them.
        /// </summary>
        public ReadOnlyCollection<TreeNodeAdv> SelectedNodes
        {
            get { return tree.SelectionCopy(); }
        }
    }

    public enum TreeSelectionMode
    {
        Single,
        /// <summary>Ctrl+click adds or removes a node, Shift+click or Shift+arrow selects a range.</summary>
        Multi
    }

    /// <summary>Where a drop falls relative to the node under the mouse.</summary>
    public enum NodePosition
    {
        Inside,
        Before,
        After
    }

    public struct DropPosition
    {
        internal DropPosition(TreeNodeAdv node, NodePosition position)
        {
            Node = node;
            Position = position;
        }

        /// <summary>The node under the mouse during a drag, or null.</summary>
        public TreeNodeAdv Node { get; private set; }

        public NodePosition Position { get; private set; }
    }

    public class TreeNodeAdvMouseEventArgs : MouseEventArgs
    {
        public TreeNodeAdvMouseEventArgs(MouseEventArgs args, TreeNodeAdv node)
            : base(args.Button, args.Clicks, args.X, args.Y, args.Delta)
        {
            Node = node;
        }

        /// <summary>The node under the mouse, or null.</summary>
        public TreeNodeAdv Node { get; private set; }
    }

    /// <summary>Gives the tool tip shown while the mouse rests on a node.</summary>
    public interface IToolTipProvider
    {
        string GetToolTip(TreeNodeAdv node);
    }

    /// <summary>
    /// A column of the tree. This tree shows no column headers: node controls with or without a
    /// column are laid out one after another along the row.
    /// </summary>
    public class TreeColumn
    {
    }
}
