/*
 * A cell controller for the grid header. A mouse-down on a row-1 cell selects that column in the
 * grid view unless a column width resize is under way, and leaving any cell repaints it.
 */
using System.Windows.Forms;
using DormeMex.views;
using SourceGrid.Cells.Controllers;

namespace DormeMex.controllers {
	internal class MainHeaderController : SourceGrid.Cells.Controllers.ControllerBase 	{
		private GridView gridView;

		public MainHeaderController(GridView _gridView) {
			this.gridView = _gridView;
		}

		public override void OnMouseLeave(SourceGrid.CellContext sender, System.EventArgs e)
		{
			base.OnMouseLeave (sender, e);
			sender.Grid.InvalidateCell(sender.Position);
		}

		public override void OnMouseDown(SourceGrid.CellContext sender, System.Windows.Forms.MouseEventArgs e)	{
			base.OnMouseDown (sender, e);
			// Clicks in every row other than row 1 are ignored.
			if (sender.Position.Row != 1) {
				return;
			}

			// Don't select the column, if we're resizing it
			if (Resizable.ResizeWidth.IsWidthResizing)
				return; 
			
			this.gridView.SelectColumn(sender.Position.Column);
		}
	}
}
