using System.Windows.Forms;
using DormeMex.commands;
using DormeMex.views;
using PMAdapterInterface.environment;
using SourceGrid;
using SourceGrid.Cells.Controllers;

namespace DormeMex.controllers
{
	/// <summary>
	/// Controller of a strategy's header row: a click selects the strategy with all its symbols.
	/// </summary>
	internal class HeaderController : ControllerBase
	{
		private readonly GridView gridView;

		public HeaderController(IEnvironment _environment, ICommandsCollection _commands, GridView _gridView)
		{
			gridView = _gridView;
		}

		public override void OnMouseDown(CellContext sender, MouseEventArgs e)
		{
			base.OnMouseDown(sender, e);
			// A drag on the header's edge resizes a column and selects nothing.
			if (Resizable.ResizeWidth.IsWidthResizing)
				return;
			// The header sits one row above the strategy's first row.
			gridView.SelectStrategyByFirstRow(sender.Position.Row + 1);
		}
	}
}
