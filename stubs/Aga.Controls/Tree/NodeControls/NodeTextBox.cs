// Stand-in for the tree control library's text node control: draws the node's text and edits it
// in place.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Aga.Controls.Tree.NodeControls
{
    /// <summary>
    /// Shows the bound property as text, highlighted when the node is selected. BeginEdit opens a
    /// text box over the current node's text: Enter or leaving it applies the text, Escape drops it.
    /// </summary>
    public class NodeTextBox : NodeControl
    {
        const TextFormatFlags Format = TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
        TextBox editor;
        TreeNodeAdv editNode;

        /// <summary>Typing in the tree selects the next node whose text starts with the typed letters.</summary>
        public bool IncrementalSearchEnabled { get; set; }

        /// <summary>Raised before the editor opens; setting Cancel keeps it closed.</summary>
        public event CancelEventHandler EditorShowing;

        internal string TextOf(TreeNodeAdv node)
        {
            object value = GetValue(node);
            return value == null ? string.Empty : value.ToString();
        }

        internal override Size MeasureSize(TreeNodeAdv node)
        {
            Size size = TextRenderer.MeasureText(TextOf(node), Tree.Font, Size.Empty, Format);
            return new Size(size.Width + 2, Tree.RowHeight);
        }

        internal override void Draw(TreeNodeAdv node, Graphics g, Rectangle bounds)
        {
            Color fore = Tree.ForeColor;
            if (node.selected)
            {
                Color back = Tree.Focused ? SystemColors.Highlight : SystemColors.Control;
                using (var brush = new SolidBrush(back))
                    g.FillRectangle(brush, bounds);
                fore = Tree.Focused ? SystemColors.HighlightText : SystemColors.ControlText;
            }
            TextRenderer.DrawText(g, TextOf(node), Tree.Font, bounds, fore, Format);
        }

        /// <summary>Opens the editor on the tree's current node, unless EditorShowing cancels it.</summary>
        public void BeginEdit()
        {
            TreeNodeAdv node = Tree == null ? null : Tree.CurrentNode;
            if (node == null || editor != null)
                return;
            var args = new CancelEventArgs();
            if (EditorShowing != null)
                EditorShowing(this, args);
            if (args.Cancel)
                return;

            Tree.ScrollIntoView(node);
            Rectangle bounds = Tree.PartBounds(node, this);
            if (bounds.IsEmpty)
                return;
            editNode = node;
            editor = new TextBox { Font = Tree.Font, Text = GetEditText(node) };
            editor.Bounds = new Rectangle(bounds.X, bounds.Y, Math.Max(bounds.Width + 20, 100), bounds.Height);
            editor.KeyDown += Editor_KeyDown;
            editor.LostFocus += delegate { EndEdit(true); };
            Tree.Controls.Add(editor);
            editor.Focus();
            editor.SelectAll();
        }

        void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter && e.KeyCode != Keys.Escape)
                return;
            e.Handled = e.SuppressKeyPress = true;
            EndEdit(e.KeyCode == Keys.Enter);
        }

        void EndEdit(bool apply)
        {
            if (editor == null)
                return;
            TextBox box = editor;
            TreeNodeAdv node = editNode;
            editor = null;
            editNode = null;
            Tree.Controls.Remove(box);
            Tree.Focus();
            if (apply && box.Text != GetEditText(node))
                ApplyChanges(node, box.Text);
            box.Dispose();
            Tree.Invalidate();
        }

        /// <summary>The text the editor opens with: the bound property's value.</summary>
        protected virtual string GetEditText(TreeNodeAdv node)
        {
            return TextOf(node);
        }

        /// <summary>Writes a changed text back; by default into the bound property.</summary>
        protected virtual void ApplyChanges(TreeNodeAdv node, string text)
        {
            SetValue(node, text);
        }
    }
}
