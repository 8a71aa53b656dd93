using System;
using System.Windows.Forms;
using DevAge.ComponentModel;
using DormeMex.commands;
using DormeMex.menus;
using DormeMex.views;
using PMAdapterInterface.environment;
using SourceGrid;

namespace DormeMex.controllers
{
	/// <summary>
	/// Joins the symbol cells to the grid view: an ended edit and a value change go to the view, and
	/// a right click opens the symbol menu that fits the selection.
	/// </summary>
	internal class CellsController : SourceGrid.Cells.Controllers.ControllerBase
	{
		private readonly IEnvironment environment;
		private readonly GridView gridView;
		private readonly GridTrSymbolPopupMenu trSymbolMenu;
		private readonly GridInfSymbolPopupMenu infSymbolMenu;
		private readonly GridSymbolMultiSelectPopupMenu multiSelectMenu;

		public CellsController(IEnvironment _environment, ICommandsCollection _commands, GridView _gridView)
		{
			environment = _environment;
			gridView = _gridView;
			trSymbolMenu = new GridTrSymbolPopupMenu(_environment, _commands);
			infSymbolMenu = new GridInfSymbolPopupMenu(_environment, _commands);
			multiSelectMenu = new GridSymbolMultiSelectPopupMenu(_environment, _commands);
		}

		public override void OnEditEnded(CellContext sender, EventArgs e)
		{
			base.OnEditEnded(sender, e);
			gridView.OnCellEditEnded(sender.Position);
		}

		public override void OnValueChanging(CellContext sender, ValueChangeEventArgs e)
		{
			base.OnValueChanging(sender, e);
			gridView.OnValueChanging(sender, e, sender.IsEditing());
		}

		/// <summary>
		/// The menu opens after the grid's own MouseUp has handed the selection to the environment,
		/// so it is chosen by, and its commands act on, what is selected now.
		/// </summary>
		public override void OnMouseUp(CellContext sender, MouseEventArgs e)
		{
			base.OnMouseUp(sender, e);
			if (e.Button != MouseButtons.Right || CellType.Header.Equals(gridView.SymbolCellType(sender.Position)))
				return;
			Control grid = sender.Grid;
			grid.BeginInvoke((Action)(() => SelectedMenu().Show(grid, e.Location)));
		}

		private ContextMenu SelectedMenu()
		{
			var symbols = environment.CurrentSymbols;
			if (symbols.Count != 1 || symbols[0].Range.From.Row != symbols[0].Range.To.Row || symbols[0].Range.From.Column != symbols[0].Range.To.Column)
				return multiSelectMenu;
			return symbols[0].Range.From.Column == 0 ? (ContextMenu)trSymbolMenu : infSymbolMenu;
		}
	}
}
