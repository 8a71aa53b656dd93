/*
 * A tree view that passes each mouse click on to the attached view and restricts selection. A node
 * must pass the actor holder's CanSelect, and a range selection may only span nodes on the same
 * level as its start node.
 */
using DormeMex.Controls;
using System.Windows.Forms;

namespace DormeMex.Controls
{
	public class TreeViewDragDrop : Aga.Controls.Tree.TreeViewAdv
	{
		views.TreeView _view;
		public views.TreeView _TreeView {
			set { this._view = value; }
		}

		views.tree.TreeViewActorHolder actors;
		public views.tree.TreeViewActorHolder Actors {
			set { this.actors = value; }
		}

		protected override void OnMouseClick(MouseEventArgs e) {
			base.OnMouseClick(e);
			this._view.OnNodeMouseClick(null, this.CreateMouseArgs(e));
		}

		public override bool IsSelectionAllowedForNode(Aga.Controls.Tree.TreeNodeAdv _node) {
			if (_node == null)
				return true;

			return this.actors.CanSelect(_node);
		}

		public override bool CanSelectFullRangeToNode(Aga.Controls.Tree.TreeNodeAdv _node) {
			if (_node == null)
				return true;

			// A null SelectionStart refuses any range.
			return SelectionStart != null && SelectionStart.Level == _node.Level;
		}
	}
}
