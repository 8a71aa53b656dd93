// Stand-in for the tree control library's model: a tree of nodes that tells the view of each change.
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// Holds the top-level nodes. Inserting, removing or editing any node below it shows in every
    /// view that uses this model.
    /// </summary>
    public class TreeModel
    {
        internal readonly Node Root;

        public TreeModel()
        {
            Root = new Node(string.Empty) { model = this };
        }

        public Collection<Node> Nodes
        {
            get { return Root.Nodes; }
        }

        /// <summary>Raised with the node whose children changed.</summary>
        internal event Action<Node> StructureChanged;

        /// <summary>Raised with the node whose text or check state changed.</summary>
        internal event Action<Node> NodeChanged;

        internal void OnStructureChanged(Node node)
        {
            if (StructureChanged != null)
                StructureChanged(node);
        }

        internal void OnNodeChanged(Node node)
        {
            if (NodeChanged != null)
                NodeChanged(node);
        }
    }

    public class Node
    {
        internal TreeModel model;
        string text;
        CheckState checkState;

        public Node(string text)
        {
            this.text = text;
            Nodes = new NodeCollection(this);
        }

        internal Node Parent { get; private set; }

        public Collection<Node> Nodes { get; private set; }

        public object Tag { get; set; }

        public string Text
        {
            get { return text; }
            set
            {
                if (text == value)
                    return;
                text = value;
                NotifyChanged();
            }
        }

        /// <summary>Position among the parent's nodes, -1 when the node has no parent.</summary>
        public int Index
        {
            get { return Parent == null ? -1 : Parent.Nodes.IndexOf(this); }
        }

        public virtual CheckState CheckState
        {
            get { return checkState; }
            set
            {
                if (checkState == value)
                    return;
                checkState = value;
                NotifyChanged();
            }
        }

        /// <summary>Goes through CheckState, so an override of it sees every change.</summary>
        public bool IsChecked
        {
            get { return CheckState == CheckState.Checked; }
            set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        /// <summary>The model this node belongs to, found through its root; null while detached.</summary>
        TreeModel Model
        {
            get
            {
                Node n = this;
                while (n.Parent != null)
                    n = n.Parent;
                return n.model;
            }
        }

        void NotifyChanged()
        {
            TreeModel m = Model;
            if (m != null)
                m.OnNodeChanged(this);
        }

        void NotifyStructureChanged()
        {
            TreeModel m = Model;
            if (m != null)
                m.OnStructureChanged(this);
        }

        sealed class NodeCollection : Collection<Node>
        {
            readonly Node owner;

            public NodeCollection(Node owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, Node item)
            {
                item.Parent = owner;
                base.InsertItem(index, item);
                owner.NotifyStructureChanged();
            }

            protected override void SetItem(int index, Node item)
            {
                this[index].Parent = null;
                item.Parent = owner;
                base.SetItem(index, item);
                owner.NotifyStructureChanged();
            }

            protected override void RemoveItem(int index)
            {
                this[index].Parent = null;
                base.RemoveItem(index);
                owner.NotifyStructureChanged();
            }

            protected override void ClearItems()
            {
                foreach (Node n in this)
                    n.Parent = null;
                base.ClearItems();
                owner.NotifyStructureChanged();
            }
        }
    }
}
