// Stand-in for the tree control library's node controls: the parts (check box, icon, text) drawn
// in each row, each showing the model node's property named by DataPropertyName.
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Aga.Controls.Tree.NodeControls
{
    public class NodeControlValueEventArgs : EventArgs
    {
        internal NodeControlValueEventArgs(TreeNodeAdv node, object value)
        {
            Node = node;
            Value = value;
        }

        public TreeNodeAdv Node { get; private set; }

        public object Value { get; set; }
    }

    public abstract class NodeControl
    {
        /// <summary>The tree this control was added to (through NodeControls).</summary>
        internal TreeViewAdv Tree;

        /// <summary>Name of the property of the model node (TreeNodeAdv.Tag) that this control shows.</summary>
        public string DataPropertyName { get; set; }

        /// <summary>Space left free before the control, in pixels.</summary>
        public int LeftMargin { get; set; }

        public TreeColumn ParentColumn { get; set; }

        /// <summary>Asked per node before drawing; the value starts as true and must stay a bool.</summary>
        public event EventHandler<NodeControlValueEventArgs> IsVisibleValueNeeded;

        internal bool IsVisible(TreeNodeAdv node)
        {
            if (IsVisibleValueNeeded == null)
                return true;
            var args = new NodeControlValueEventArgs(node, true);
            IsVisibleValueNeeded(this, args);
            return (bool)args.Value;
        }

        PropertyInfo Property(TreeNodeAdv node)
        {
            if (node.Tag == null || string.IsNullOrEmpty(DataPropertyName))
                return null;
            return node.Tag.GetType().GetProperty(DataPropertyName);
        }

        /// <summary>The bound property's value, or null when the node has no such property.</summary>
        protected object GetValue(TreeNodeAdv node)
        {
            PropertyInfo p = Property(node);
            return p == null ? null : p.GetValue(node.Tag, null);
        }

        protected void SetValue(TreeNodeAdv node, object value)
        {
            PropertyInfo p = Property(node);
            if (p != null && p.CanWrite)
                p.SetValue(node.Tag, value, null);
        }

        internal abstract Size MeasureSize(TreeNodeAdv node);

        internal abstract void Draw(TreeNodeAdv node, Graphics g, Rectangle bounds);

        /// <summary>A left press on this control in the node's row; true when the control used it.</summary>
        internal virtual bool MouseDown(TreeNodeAdv node)
        {
            return false;
        }
    }

    /// <summary>A check box bound to a bool property; a click on it inverts the value.</summary>
    public class NodeCheckBox : NodeControl
    {
        const int BoxSize = 13;

        internal override Size MeasureSize(TreeNodeAdv node)
        {
            return new Size(BoxSize, BoxSize);
        }

        internal override void Draw(TreeNodeAdv node, Graphics g, Rectangle bounds)
        {
            bool isChecked = GetValue(node) as bool? ?? false;
            ControlPaint.DrawCheckBox(g, bounds, isChecked ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
        }

        internal override bool MouseDown(TreeNodeAdv node)
        {
            bool isChecked = GetValue(node) as bool? ?? false;
            SetValue(node, !isChecked);
            Tree.Invalidate();
            return true;
        }
    }

    /// <summary>Draws the image held by the bound property.</summary>
    public class NodeIcon : NodeControl
    {
        internal override Size MeasureSize(TreeNodeAdv node)
        {
            var image = GetValue(node) as Image;
            return image == null ? Size.Empty : image.Size;
        }

        internal override void Draw(TreeNodeAdv node, Graphics g, Rectangle bounds)
        {
            var image = GetValue(node) as Image;
            if (image != null)
                g.DrawImage(image, bounds);
        }
    }
}
