/*
 * Shows every strategy's symbol table as one scrolling SourceGrid table, with a two-row column
 * header on top and each strategy's rows stacked below it. Portfolio, selection and name changes
 * come in as data-mediator notifications; they rebuild the per-strategy row map and redraw the
 * affected StrategyGridView objects. User selections are buffered and converted back into
 * strategy-relative ranges on mouse or key release, then published through the mediator. The
 * mediator's echo then drives the grid's own selection. Column widths are kept as fractions of the
 * client width, saved to the registry on focus loss and reapplied whenever the grid is resized.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevAge.ComponentModel;
using DormeMex.Common;
using DormeMex.Controls;
using DormeMex.commands;
using DormeMex.Strings;
using DormeMex.controllers;
using PMAdapterInterface;
using PMAdapterInterface.commands;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;
using PortfolioCommon;
using PortfolioCommon.dialogs;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Views;
using DevAge.Drawing;
using Range = SourceGrid.Range;
using Position = SourceGrid.Position;
using Unselectable = SourceGrid.Cells.Controllers.Unselectable;
using Resizable = SourceGrid.Cells.Controllers.Resizable;
using ProductPathInfo;
using DormeMex.Properties;

namespace DormeMex.views
{
  public class GridView : BaseView, IDisposable
  {
    public const int ColumnsCount = 10;
    readonly GridPortfolio grid;
    Cell headerView;
    /// <summary>
    /// Per-strategy views in portfolio order, rebuilt by RefreshStrategiesViews whenever strategies
    /// or their row counts change.
    /// </summary>
    readonly List<StrategyGridView> strategiesViews;
    /// <summary>
    /// First grid row of each strategy, plus one trailing sentinel entry; GetStrategyByPosition
    /// searches it, so it must stay sorted ascending.
    /// </summary>
    readonly List<int> strategiesViewsIndex;
    readonly CellsController cellsController;
    readonly HeaderController headersController;
    readonly MainHeaderController mainHeaderController;
    SelectSymbolTextButton selectSymbolTextButton;
    /// <summary>
    /// Set by UI selection events and cleared only after a successful commit, so several events
    /// between mouse or key releases publish once.
    /// </summary>
    bool wasSelectionChange;
    /// <summary>
    /// True while OnSelectSymbolTextButton is filling the cell, so the following OnCellEditEnded
    /// does not also issue a manual edit.
    /// </summary>
    bool editingByButton;
    readonly Color normalForeColor = Color.Blue;
    readonly Color missingSymbolForeColor = Color.Red;
    readonly Color errorRowColor = Color.Pink;
    /// <summary>
    /// The Odd views get a gradient background and the Even views keep the default one, giving
    /// alternating row shading; HighlightCell picks between them by row parity.
    /// </summary>
    readonly Cell normalSymbolViewEven = new Cell();
    readonly Cell normalSymbolViewOdd = new Cell();
    readonly Cell incompatibleDataRangeSymbolViewEven = new Cell();
    readonly Cell incompatibleDataRangeSymbolViewOdd = new Cell();
    readonly Cell errorRowSymbolView = new Cell();
    readonly Cell missingSymbolViewEven = new Cell();
    readonly Cell missingSymbolViewOdd = new Cell();
    readonly Cell errorRowAndMisssingSymbolView = new Cell();
    /// <summary>
    /// Ranges last painted as erroneous, kept so a null notification can repaint exactly those
    /// cells back to their normal look.
    /// </summary>
    IList<GridRangeOwned> prevErroneousRows;
    /// <summary>
    /// Raised while widths are set in code, so ColumnWidthChanged does not overwrite the saved
    /// fractions with intermediate widths.
    /// </summary>
    bool lock_ColumnWidthChanged = false;
    /// <summary>
    /// Saved column fractions; null or a wrong count makes TuneSizes fall back to automatic sizing.
    /// </summary>
    List<ColWidth> m_col_widths = null;

    public GridView(MainForm _mainForm, IPortfolioManager _portfolioManager, GridPortfolio _grid)
      : base(_mainForm, _portfolioManager)
    {
      grid = _grid;
      grid.ColumnsCount = ColumnsCount;
      strategiesViews = new List<StrategyGridView>();
      strategiesViewsIndex = new List<int>();
      grid.BorderStyle = BorderStyle.FixedSingle;

      // Cell views must be configured before any strategy is drawn, because HighlightCell assigns
      // these shared instances.
      InitCellViews();
      AdditioanalInitCommands();
      cellsController = new CellsController(mainForm.Environment, mainForm.MainController.Commands, this);
      grid.Controller.AddController(cellsController);
      headersController = new HeaderController(mainForm.Environment, mainForm.MainController.Commands, this);

      grid.Selection.SelectionChanged += OnSelectionChangeUIForSubscribe;
      grid.MouseUp += grid_MouseUp;
      grid.KeyUp += grid_KeyUp;
      grid.SizeChanged += GridOnSizeChanged;
      grid.Columns.ColumnWidthChanged += ColumnsOnColumnWidthChanged;

      // Must exist before FillMainHeader, because CreateHeader attaches it to every header cell.
      mainHeaderController = new MainHeaderController(this);
      FillMainHeader();
      // A whole-range ModifiedWide change for strategy 0 makes FillStrategiesViews redraw strategy
      // 0 and every strategy after it.
      var range = new GridRangeOwnedChanging(0, GridRange.Full, ChangeType.ModifiedWide);
      RefreshStrategiesViews();
      FillStrategiesViews(range);
      // Saved widths are loaded before TuneSizes so a stored layout is applied instead of the
      // automatic one.
      m_col_widths = LoadColWidths();
      TuneSizes();
      grid.LostFocus += GridOnLostFocus;
      
      enviroment.DataMediator.Subscribe(ChangesCategory.GridSelectionChanged, OnSelectionChangeHandlerForSubscribe);
      enviroment.DataMediator.Subscribe(ChangesCategory.GridContentChanged, GridContentChangeHandler);
      enviroment.DataMediator.Subscribe(ChangesCategory.StrategiesCollectionChanged, StrategiesCollectionChangeHandler);
      enviroment.DataMediator.Subscribe(ChangesCategory.GridErroneousRowsSelected, GridErroneousRowsHandler);
      enviroment.DataMediator.Subscribe(ChangesCategory.StrategyNameChanged, StrategyNameChangedHandler);
      enviroment.DataMediator.Subscribe(ChangesCategory.SignalNameChanged, StrategyNameChangedHandler);
      enviroment.DataMediator.Subscribe(ChangesCategory.DataRangeTypeChanged, DataRangeTypeChangeHandler);

      mainForm.Verifying += OnVerifying;
      // Publishes row 0, column 0 of strategy 0 as the starting selection.
      InitSelection();
    }

    private void GridOnLostFocus(object sender, EventArgs eventArgs)
    {
      // Column widths are persisted only when the grid loses focus, not on every resize.
      SaveColWidths();
    }

    private void ColumnsOnColumnWidthChanged(object sender, SourceGrid.ColumnInfoEventArgs columnInfoEventArgs)
    {
      // Only widths changed by the user are recorded; TuneSizes raises the lock while it sets
      // widths itself.
      if (!lock_ColumnWidthChanged)
      {
        m_col_widths = CalcColsWidths();
      }
    }

    internal int GetGridWidth()
    {
      return grid.Columns.Sum(c => c.Width);
    }

    /// <summary>
    /// Records each column's share of the total width; for example, widths 100 and 300 give
    /// fractions 0.25 and 0.75. ApplyColSizes rescales these fractions to any client width.
    /// </summary>
    private List<ColWidth> CalcColsWidths()
    {
      var n = grid.Columns.Count;
      var resList = new List<ColWidth>();
      var width = GetGridWidth();
      for (var ii = 0; ii < n; ii++)
      {
        var pcnt = (double)grid.Columns[ii].Width / width;
        resList.Add(new ColWidth { IsFixed = false, Width = grid.Columns[ii].Width, Pcnt = pcnt });
      }
      return resList;
    }

    private void GridOnSizeChanged(object sender, EventArgs eventArgs)
    {
      // Reapplies either the saved fractions or the automatic layout to the new client width.
      TuneSizes();
    }

    public void Dispose()
    {
      // Reverses the constructor's controller registration and mediator subscriptions before the
      // grid itself is disposed.
      grid.Controller.RemoveController(cellsController);
      grid.Selection.SelectionChanged -= OnSelectionChangeUIForSubscribe;
      enviroment.DataMediator.UnSubscribe(ChangesCategory.GridSelectionChanged, OnSelectionChangeHandlerForSubscribe);
      enviroment.DataMediator.UnSubscribe(ChangesCategory.GridContentChanged, GridContentChangeHandler);
      enviroment.DataMediator.UnSubscribe(ChangesCategory.StrategiesCollectionChanged, StrategiesCollectionChangeHandler);
      enviroment.DataMediator.UnSubscribe(ChangesCategory.GridErroneousRowsSelected, GridErroneousRowsHandler);
      enviroment.DataMediator.UnSubscribe(ChangesCategory.StrategyNameChanged, StrategyNameChangedHandler);
      enviroment.DataMediator.UnSubscribe(ChangesCategory.SignalNameChanged, StrategyNameChangedHandler);
      enviroment.DataMediator.UnSubscribe(ChangesCategory.DataRangeTypeChanged, DataRangeTypeChangeHandler);
      mainForm.Verifying -= OnVerifying;
      grid.Dispose();
    }

    /// <summary>
    /// Gives the hotkey commands a back-reference to this view so they can call its navigation and
    /// selection methods, then hands the grid the shared command set.
    /// </summary>
    void AdditioanalInitCommands()
    {
      ((GridSelectAllStrategySymbolsCommand) mainController.Commands.GetCommand(UICommandID.GridSelectAllStrategySymbols)).GridView = this;
      ((GoToFirstStrategyRowCommand) mainController.Commands.GetCommand(UICommandID.GoToFirstStrategyRow)).GridView = this;
      ((GoToEndStrategyRowCommand) mainController.Commands.GetCommand(UICommandID.GoToEndStrategyRow)).GridView = this;
      ((CopyByHotkeyCommand) mainController.Commands.GetCommand(UICommandID.CopyByHotkey)).GridView = this;
      ((PasteByHotkeyCommand) mainController.Commands.GetCommand(UICommandID.PasteByHotkey)).GridView = this;
      ((DeleteByHotkeyCommand) mainController.Commands.GetCommand(UICommandID.DeleteByHotkey)).GridView = this;
      grid.Commands = mainController.Commands;
    }

    void grid_KeyUp(object sender, KeyEventArgs e)
    {
      // Selection changes are published only when a key or mouse button is released, not on every
      // intermediate change.
      CommitSelectionChange();
    }

    void grid_MouseUp(object sender, MouseEventArgs e)
    {
      CommitSelectionChange();
    }

    protected void InitSelection()
    {
      var data = new List<GridRangeOwned>();
      var range = new GridRange(new GridRC(0, 0), new GridRC(0, 0));
      data.Add(new GridRangeOwned(0, range));
      enviroment.DataMediator.SelectSymbols(data);
    }

    /// <summary>
    /// Converts each selected screen range into per-strategy ranges. Rows become relative to the
    /// strategy's first row, and columns are left unchanged. For example, with strategies starting
    /// at rows 3 and 8, a selection of rows 5..9 yields rows 2..3 of strategy 0 and rows 0..1 of
    /// strategy 1.
    /// </summary>
    protected override void CommitSelectionChangeImpl()
    {
      if (!wasSelectionChange)
      {
        return;
      }

      var selectionRegion = grid.Selection.GetSelectionRegion();
      var data = new List<GridRangeOwned>();
      foreach (var selectionRange in selectionRegion)
      {
        var start = GetStrategyByPosition(selectionRange.Start.Row);
        if (start < 0)
        {
          // An unmappable start row abandons the whole commit and leaves the flag set, so the next
          // release retries.
          return;
        }
        var end = GetStrategyByPosition(selectionRange.End.Row);
        for (var i = start; i <= end; ++i)
        {
          // Clips the selection to this strategy's rows; ranges that do not touch the strategy are
          // skipped.
          var intersection = strategiesViews[i].Intersect(selectionRange);
          if (!intersection.IsEmpty())
          {
            var deltaBegin = strategiesViews[i].ViewRange.First;
            var range = new GridRange(new GridRC(intersection.Start.Row - deltaBegin, intersection.Start.Column),
                         new GridRC(intersection.End.Row - deltaBegin, intersection.End.Column));
            data.Add(new GridRangeOwned(i, range));
          }
        }
      }
      enviroment.DataMediator.SelectSymbols(data);

      // Cleared only after publishing, so an early return above keeps the change pending.
      wasSelectionChange = false;
    }

    public GridPortfolio Grid
    {
      get { return grid; }
    }

    void OnVerifying()
    {
    }

    /// <summary>
    /// Определяем является ли ячейка редактируемой или просто флагом
    /// </summary>
    /// <param name="pos"> позиция ячейки грида в экранном диапазоне</param>
    public Object SymbolCellType(Position pos)
    {
      // Header cells carry CellType.Header as their tag, set in CreateHeader; callers use the tag
      // to tell cell kinds apart.
      return grid[pos.Row, pos.Column].Tag;
    }

    void StrategyNameChangedHandler(Object data)
    {
      // Stays -1 for any other payload type, in which case nothing is redrawn.
      var strategyId = -1;

      if (data is StrategyChangeInfo)
      {
        strategyId = ((StrategyChangeInfo) data).First;
      }
      else if (data is SignalChangeInfo)
      {
        strategyId = ((SignalChangeInfo) data).StrategyId;
      }
      if (strategyId > -1)
      {
        // The id is used directly as an index into strategiesViews, so it must match the current
        // portfolio order.
        strategiesViews[strategyId].DrawName();
      }
    }

    void GridErroneousRowsHandler(Object data)
    {
      // A null payload clears the error highlight: the previous ranges are repainted with the
      // normal views, then forgotten.
      if (data == null)
      {
        //forse to unhighlight prev selection
        if (prevErroneousRows != null && prevErroneousRows.Count != 0)
        {
          foreach (var erroneousRow in prevErroneousRows)
          {
            strategiesViews[erroneousRow.ID].HighlightGridRange(erroneousRow.Range, HighlightCell);
          }
        }
        this.grid.Invalidate();//force grid to repaint
        prevErroneousRows = null;
        return;
      }
      var erroneousRows = (IList<GridRangeOwned>)data;
      // Remembered so the next null notification can undo exactly this highlight.
      prevErroneousRows = erroneousRows;
      foreach (var erroneousRow in erroneousRows)
      {
        strategiesViews[erroneousRow.ID].HighlightGridRange(erroneousRow.Range, HighlightErrorRowCell);
      }

      // Moves the cursor to column 0 of the first erroneous row. The row is the strategy's first
      // grid row plus the range's relative row.
      SetActivePos(new Position(strategiesViewsIndex[erroneousRows[0].ID] + erroneousRows[0].Range.From.Row, 0));
      this.grid.Invalidate();//force grid to repaint

      this.mainForm.GridWindow.Show();

      ProductPathInfo.ProductPathInfo.MessageBox("Each tradeable symbol must have a corresponding informational symbol.");
    }

    void DataRangeTypeChangeHandler(Object data)
    {
      // A data-range change can repaint every cell, so the selection is dropped and everything is
      // redrawn before the cells are checked.
      grid.Selection.ResetSelection(true);
      UpdateRange(new GridRangeOwnedChanging(0, GridRange.Full, ChangeType.ModifiedWide));

      for (var i = 0; i < strategiesViews.Count; ++i)
      {
        // At most one message box is shown, however many strategies contain incompatible cells.
        if (strategiesViews[i].HasDataRangeIncompatibleCell())
        {
          ProductPathInfo.ProductPathInfo.MessageBox(ResourceStr.InvalidBreakOnSessionBBQuery, MessageBoxButtons.OK, MessageBoxIcon.Hand);
          break;
        }
      }
    }

    void StrategiesCollectionChangeHandler(Object data)
    {
      // A null payload means an unspecified change, handled as a full reset and redraw.
      if (data == null)
      {
        grid.Selection.ResetSelection(true);
        UpdateRange(new GridRangeOwnedChanging(0, GridRange.Full, ChangeType.ModifiedWide));
        return;
      }
      var changedInfo = (StrategyChangeInfo)data;
      switch (changedInfo.ChangeType)
      {
        // Additions and deletions change row offsets, so the view map is rebuilt and drawing
        // starts at the affected strategy.
        case ChangeType.Added:
          RefreshStrategiesViews();
          UpdateRange(new GridRangeOwnedChanging(changedInfo.First, GridRange.Full, ChangeType.Added));
          break;
        case ChangeType.Deleted:
          RefreshStrategiesViews();
          UpdateRange(new GridRangeOwnedChanging(changedInfo.First, GridRange.Full, ChangeType.Deleted));
          break;
        case ChangeType.Moved:
          // A move redraws from the lower bound of the move onward.
          UpdateRange(new GridRangeOwnedChanging(changedInfo.LowerMoveBound, GridRange.Full, ChangeType.Moved));
          break;
      }
    }

    void GridContentChangeHandler(Object data)
    {
      var changedInfo = (GridRangeOwnedChanging)data;
      // Semi-open ranges and non-ModifiedWide changes can shift rows, so an old selection could
      // point at the wrong cells.
      if (changedInfo.First.Range.IsSemiOpen || changedInfo.ChangeType != ChangeType.ModifiedWide)
      {
        grid.Selection.ResetSelection(true);
      }
      UpdateRange(changedInfo);
    }

    /// <summary>
    /// The row map is rebuilt first because FillStrategiesViews relies on the current ViewRange
    /// values.
    /// </summary>
    private void UpdateRange(GridRangeOwnedChanging _changed)
    {
      RefreshStrategiesViews();
      FillStrategiesViews(_changed);
    }

    /// <summary>
    /// Rebuilds the grid selection from the environment's current state. If a symbol list is
    /// current, only the start cell of the strategy named by its first element is selected.
    /// Otherwise each current symbol range is selected. Both collections are copied before use.
    /// </summary>
    protected override void OnSelectionChangeHandler(Object data)
    {

      var symbolsGridOwned = new CurrentSymbols((CurrentSymbols)mainForm.Environment.CurrentSymbols);
      var selectedGridRanges = new List<GridRangeOwned>();
      var currentSymbolList = new CurrentSymbolList((CurrentSymbolList)mainForm.Environment.CurrentSymbolList);
      if (currentSymbolList.Count != 0)
      {
        selectedGridRanges.Add(new GridRangeOwned(currentSymbolList[0], GridRange.Start));
      }
      else
      {
        for (var i = 0; i < symbolsGridOwned.Count; ++i)
        {
          selectedGridRanges.Add(new GridRangeOwned(symbolsGridOwned[i].ID, symbolsGridOwned[i].Range));
        }
      }
      var oldPos = grid.Selection.ActivePosition;
      // Cleared so the new ranges replace the old selection rather than adding to it.
      grid.Selection.ResetSelection(false);
      if (selectedGridRanges.Count == 0)
      {
        return;
      }
      for (var i = 0; i < selectedGridRanges.Count; ++i)
      {
        var range = selectedGridRanges[i].Range;
        var r = DataRangeToViewRange(range, strategiesViewsIndex[selectedGridRanges[i].ID]);
        grid.Selection.SelectRange(r, true);
      }
      // Keeps the cursor on its old cell when that cell is still selected, otherwise moves it to
      // the start of the first range. This happens only when focus had been lost.
      if (grid.Focused && grid.Selection.ActivePosition == Position.Empty)
      {
        if (grid.Selection.IsSelectedCell(oldPos))
        {
          grid.Selection.Focus(oldPos, false);
        }
        else
        {
          grid.Selection.Focus(DataRangeToViewRange(selectedGridRanges[0].Range, strategiesViewsIndex[selectedGridRanges[0].ID]).Start, false);
        }
      }
      var firstRange = selectedGridRanges[0].Range;
      var firstViewRange = DataRangeToViewRange(firstRange, strategiesViewsIndex[selectedGridRanges[0].ID]);
      // Scrolls so the first selected range is visible.
      AdjustScrollPosition(firstViewRange.Start);
    }

    /// <summary>
    /// Shifts a strategy-relative range down by the strategy's first grid row; a To.Row of -1 (open
    /// to the end) is kept as -1. For example, rows 1..2 with strategyStartRow 8 become rows 9..10.
    /// </summary>
    static Range DataRangeToViewRange(GridRange srcRange, int strategyStartRow)
    {
      GridRange r;
      if (srcRange.To.Row == -1)
      {
        r = new GridRange(new GridRC(srcRange.From.Row + strategyStartRow, srcRange.From.Column), new GridRC(-1, srcRange.To.Column));
      }
      else
      {
        r = new GridRange(new GridRC(srcRange.From.Row + strategyStartRow, srcRange.From.Column),
                                new GridRC(srcRange.To.Row   + strategyStartRow, srcRange.To.Column));
      }
      return new Range(r.From.Row, r.From.Column, r.To.Row, r.To.Column);
    }

    /// <summary>
    /// Scrolls only when the row or column is not currently visible.
    /// </summary>
    void AdjustScrollPosition(Position pos)
    {
      var rows = grid.GetVisibleRows(false);
      var cols = grid.GetVisibleColumns(true);
      if (rows.IndexOf(pos.Row) < 0 || cols.IndexOf(pos.Column) < 0)
      {
        // Maximum - (LargeChange - 1) is the highest value a scroll bar can actually take. The row
        // offset is then mapped against that limit. For example, Maximum 50, LargeChange 11 and 60
        // rows give a limit of 40, so row 25 yields value 5. Negative results are clamped to 0.
        var vScrollBarMaximumChangeable = grid.VScrollBar.Maximum - (grid.VScrollBar.LargeChange - 1);
        var vScrollBarValue = pos.Row - (grid.RowsCount - vScrollBarMaximumChangeable);
        if (vScrollBarValue < 0)
        {
          vScrollBarValue = 0;
        }
        grid.VScrollBar.Value = vScrollBarValue;
      }
    }

    protected override void OnSelectionChangeUI(Object sender, EventArgs e)
    {
      Selection_SelectionChangedImpl((SourceGrid.RangeRegionChangedEventArgs)e);
    }

    private void Selection_SelectionChangedImpl(SourceGrid.RangeRegionChangedEventArgs e)
    {
      // While the mediator has locked selections, changes made by the grid are ignored. Otherwise
      // the mediator's own updates would be published back to it.
      if (enviroment.DataMediator.AreSelectionsLocked)
      {
        return;
      }
      // Repaint is needed so header highlighting follows the new selection.
      grid.Invalidate();//force repaint header
      wasSelectionChange = true;
    }

    public void OnValueChanging(SourceGrid.CellContext sender, DevAge.ComponentModel.ValueEventArgs e, bool _isEditingNow)
    {
      // When the grid has lost focus during an edit, the pending value is replaced with the cell's
      // current value, which discards the change.
      if (!grid.Focused)
      {
        if (_isEditingNow)
        {
          e.Value = sender.Value;
        }
      }
    }

    /// <summary>
    /// Обновление стратегий при изменении их кол-ва и размера
    /// </summary>
    public void RefreshStrategiesViews()
    {
      // A fresh button instance is shared by all strategy views built in this pass.
      selectSymbolTextButton = new SelectSymbolTextButton(this);
      // Every strategy block starts two rows after the previous block's last row; the first starts
      // at row 3. For example, strategies of 4 and 3 rows occupy 3..6 and 8..10, giving index [3,
      // 8, 12] with the sentinel 12.
      var currentRow = 1;
      strategiesViews.Clear();
      strategiesViewsIndex.Clear();
      for (var i = 0; i < portfolioManager.Strategies.Count; ++i)
      {
        currentRow += 2;
        var strategy = portfolioManager.Strategies[i];
        var sview = new StrategyGridView(strategy, this, selectSymbolTextButton, headersController) {ViewRange = {First = currentRow, Second = currentRow + strategy.Grid.RowCount - 1}};
        strategiesViews.Add(sview);
        strategiesViewsIndex.Add(sview.ViewRange.First);
        currentRow = sview.ViewRange.Second;
      }
      // The sentinel marks the end of the last strategy so GetStrategyByPosition can resolve rows
      // inside it.
      strategiesViewsIndex.Add(currentRow + 2);
      grid.Invalidate();
    }

    /// <summary>
    /// Определение стратегии по смещению строки внутри грида 
    /// </summary>
    /// <param name="pos">смещение</param>
    public int GetStrategyByPosition(int pos)
    {
      // Finds the first start row greater than pos and steps back one entry. With [3, 8, 12]: pos
      // 5 gives 0, pos 7 gives 0, pos 8 gives 1, and pos 0 gives 0. A row at or past the sentinel
      // finds nothing and yields -2, which callers treat as invalid.
      var res = strategiesViewsIndex.FindIndex(val => val > pos);
      return res == 0 ? 0 : res - 1;
    }

    /// <summary>
    /// Перерисовка изменённих в результате действий над гридом стратегий
    /// </summary>
    /// <param name="_owned"> диапазон грида, описывающий, какие стратегии перерисовывать</param>
    public void FillStrategiesViews(GridRangeOwnedChanging _owned)
    {
      grid.SuspendLayout();
      try
      {
        // When rows may have shifted, the named strategy and every later one are redrawn in full.
        // Otherwise only the given range of that strategy is redrawn.
        if (_owned.First.Range.IsSemiOpen || _owned.ChangeType != ChangeType.ModifiedWide)
        {
          var expanded = new GridRangeOwnedChanging(_owned.StrategyId, GridRange.Full, ChangeType.ModifiedWide);
          var stId = expanded.StrategyId;
          if (expanded.StrategyId < strategiesViews.Count)
          {
            strategiesViews[stId].Draw(expanded.First.Range);
            ++stId;
            var range = GridRange.Full;
            for (; stId < strategiesViews.Count; ++stId)
            {
              strategiesViews[stId].Draw(range);
            }
          }
        }
        else
        {
          strategiesViews[_owned.StrategyId].Draw(_owned.First.Range);
        }
        // Removes leftover grid rows below the last strategy, for example after a deletion
        // shortened the portfolio.
        var lastRow = strategiesViews[strategiesViews.Count - 1].ViewRange.Second;
        if (lastRow < grid.RowsCount - 1)
        {
          grid.Rows.RemoveRange(lastRow + 1, grid.RowsCount - lastRow - 1);
        }
      }
      finally
      {
        // Layout resumes even if drawing throws.
        grid.ResumeLayout();
      }
    }

    /// <summary>
    /// Создание хедера с подписями колонок
    /// </summary>
    void FillMainHeader()
    {
      // Header cells share headerView, so it must exist before CreateHeader is called.
      InitHeaderCellView();
      var row = grid.RowsCount;
      grid.Rows.Insert(row, false);
      grid[row, 0] = CreateHeader(Resources.tradeableSymbol);
      grid[row, 1] = CreateHeader(Resources.informationalSymbol);
      // The informational-symbol caption spans columns 1..9, and the tradeable-symbol caption sits
      // alone in column 0.
      grid[row, 1].ColumnSpan = 9;
      // Both header rows stay fixed while the strategies scroll.
      grid.FixedRows = 2;
      row = grid.RowsCount;
      grid.Rows.Insert(row, false);
      grid.Rows[row].Height += 1;
      // Per-column captions are the data caption followed by the 1-based column number. Column 0
      // gets a different image from the rest.
      grid[row, 0] = CreateHeader(Resources.data + 1, PortfolioCommon.Properties.ResourceImagesManager.symbol);

      for (var i = 1; i < ColumnsCount; ++i)
      {
        grid[row, i] = CreateHeader(Resources.data + (i + 1), ResourceImagesManager.symbolother);
      }
    }

    void InitHeaderCellView()
    {
      headerView = new SourceGrid.Cells.Views.ColumnHeader
                    {
                      Font = new Font(grid.Font, FontStyle.Regular),
                      Background = new DevAge.Drawing.VisualElements.ColumnHeader
                                     {
                                       Border =
                                         new RectangleBorder(
                                         new BorderLine(SystemColors.ControlDarkDark),
                                         new BorderLine(SystemColors.ControlDarkDark)),
                                       BackColor = Color.FromKnownColor(KnownColor.Control),
                                       BackgroundColorStyle =
                                         BackgroundColorStyle.Linear,
                                     },
                      ForeColor = Color.Black,
                      TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter,
                      ImageAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter,
                    };
    }

    void SetMinColumnWidth()
    {
      grid.MinimumWidth = 50;
    }

    /// <summary>
    /// Total height of all rows, used to predict whether a vertical scroll bar will be needed.
    /// </summary>
    int CalcHeight()
    {
      var sum = 0;
      var rows = grid.Rows.Count;
      for (var i = 0; i < rows; ++i)
      {
        sum += grid.Rows[i].Height;
      }
      return sum;
    }

    /// <summary>
    /// Подбор ширины колонок грида при увеличении/уменьшении кол-ва стратегий
    /// </summary>
    public void TuneSizes()
    {
      // Raised for the whole resize so the ColumnWidthChanged handler ignores widths set here; the
      // finally block always lowers it.
      lock_ColumnWidthChanged = true;
      try
      {
        if (m_col_widths == null || m_col_widths.Count != grid.Columns.Count)
        {
          AutoTuneSizes();
        }
        else
        {
          ApplyColSizes();
        }
      }
      finally
      {
        lock_ColumnWidthChanged = false;
      }
    }

    /// <summary>
    /// Each column gets its saved fraction of the client width, truncated, and the last column
    /// takes the remainder so the total matches exactly. For example, fractions 0.3, 0.3, 0.4 at
    /// width 301 give 90, 90, 121.
    /// </summary>
    private void ApplyColSizes()
    {
      var columns = grid.Columns;
      SetMinColumnWidth();
      var gridWidth = CalcGridClientWidth();
      var n = m_col_widths.Count;
      var left = 0;
      for (var ii = 0; ii < n; ii++)
      {
        var w = (int)(m_col_widths[ii].Pcnt * gridWidth);
        if (ii == n - 1)
        {
          w = gridWidth - left;
        }
        columns.SetWidth(ii, w);
        left += w;
      }
    }

    private string GetColsRegName()
    {
      return "InstrumentListCols";
    }

    private List<ColWidth> LoadColWidths()
    {
      try
      {
        // Any failure to read or parse the stored settings yields null, which makes TuneSizes use
        // automatic sizing.
        return RegistryUtils.LoadParam<ColSettings>(GetColsRegName(), null).Cols;
      }
      catch (Exception) { }
      return null;
    }

    private void SaveColWidths()
    {
      // Nothing is written until widths have been recorded at least once.
      if (m_col_widths != null && m_col_widths.Count > 0)
      {
        RegistryUtils.SaveParam(GetColsRegName(), new ColSettings(m_col_widths));
      }
    }

    private int CalcGridClientWidth()
    {
      // Two pixels are taken off the control width; the scroll bar width is also subtracted when a
      // scroll bar is or will be shown.
      var res = grid.Width - 2;
      // take into account vscroll visible not only if vscroll was already visible, but also if grid height is less than height needed to show all contents
      if (grid.VScrollBar.Visible || CalcHeight() > grid.Height)
      {
        res -= grid.VScrollBar.Width;
      }
      return res;
    }

    /// <summary>
    /// Column 0 keeps its content-based width, and the rest share the remaining width equally, with
    /// the last column taking the remainder. For example, width 500, column 0 at 95 and 10 columns
    /// give (500-2-95)/9 = 44 for columns 1..8, and 53 for the last.
    /// </summary>
    private void AutoTuneSizes()
    {
      var columns = grid.Columns;
      SetMinColumnWidth();
      var columnsCount = columns.Count;
      if (columnsCount == 0)
      {
        return;
      }
      columns.AutoSizeView();
      var sumWidth = columns.GetWidth(0);
      var gridWidth = CalcGridClientWidth();
      var restWidth = (gridWidth - 2 - sumWidth) / (columnsCount - 1);
      for (var i = 1; i < columnsCount; ++i)
      {
        var curWidth = restWidth;
        if (i == columnsCount - 1)
        {
          curWidth = gridWidth - sumWidth;
        }
        columns.SetWidth(i, curWidth);
        sumWidth += curWidth;
      }
    }

    /// <summary>
    /// Создание ячейки хедера 
    /// </summary>
    /// <param name="str">текст хедера</param>
    /// <returns>ячейка с заголовком хедера</returns>
    public SourceGrid.Cells.Cell CreateHeader(string str)
    {
      // The Header tag identifies header cells in SymbolCellType. Resizable.ResizeWidth lets the
      // user drag widths, which ColumnsOnColumnWidthChanged then records as fractions.
      SourceGrid.Cells.Cell cell = new SourceGrid.Cells.Cell(str) { Tag = CellType.Header };
      cell.View = headerView;
      cell.AddController(Unselectable.Default); //Unselectable controller and override display/edit behavior
      cell.AddController(Resizable.ResizeWidth);
      cell.AddController(mainHeaderController);

      return cell;
    }

    /// <summary>
    /// Создание ячейки хедера 
    /// </summary>
    /// <param name="str">текст хедера</param>
    /// <param name="_img">изображение  хедера</param>
    /// <returns>ячейка с заголовком и изображением хедера</returns>
    public SourceGrid.Cells.Cell CreateHeader(string str, Image _img)
    {
      SourceGrid.Cells.Cell cell = new SourceGrid.Cells.Cell(str) { Tag = CellType.Header };
      cell.View = headerView;
      cell.AddController(Unselectable.Default); //Unselectable controller and override display/edit behavior
      cell.AddController(Resizable.ResizeWidth);
      cell.AddController(mainHeaderController);
      // Same as the text-only overload, with the image drawn alongside the text.
      cell.SetImageAndText(_img, str, headerView.Font);
      return cell;
    }

    /// <summary>
    /// The first argument is used as the grid row, and its parity picks the odd or even shaded
    /// view. Invalid symbols use the missing-symbol views and incompatible data ranges use their
    /// own views; both have red text.
    /// </summary>
    public void HighlightCell(int c, int r, SymbolAttributes symbolAttribute)
    {
      if (symbolAttribute.Valid)
      {
        if (symbolAttribute.IncompatibleDataRange)
        {
          grid[c, r].View = c % 2 == 0 ? incompatibleDataRangeSymbolViewEven : incompatibleDataRangeSymbolViewOdd;
        }
        else
        {
          grid[c, r].View = c % 2 == 0 ? normalSymbolViewEven : normalSymbolViewOdd;
        }
      }
      else
      {
        grid[c, r].View = c % 2 == 0 ? missingSymbolViewEven : missingSymbolViewOdd;
      }
    }

    public void HighlightErrorRowCell(int c, int r, SymbolAttributes symbolAttribute)
    {
      // Cells currently drawn in blue (normal) get blue text on pink, and all others get red text
      // on pink. The cell must already carry one of the views set up in InitCellViews.
      grid[c, r].View = grid[c, r].View.ForeColor == normalForeColor ? errorRowSymbolView : errorRowAndMisssingSymbolView;
    }

    /// <summary>
    /// Инициализация визуальных характеристик ячеек
    /// </summary>
    void InitCellViews()
    {
      incompatibleDataRangeSymbolViewOdd.Background = new DevAge.Drawing.VisualElements.BackgroundLinearGradient(Color.FromArgb(255, 234, 232, 227), Color.FromArgb(255, 255, 255, 255), 90f);
      incompatibleDataRangeSymbolViewOdd.ForeColor = missingSymbolForeColor;
      incompatibleDataRangeSymbolViewEven.ForeColor = missingSymbolForeColor;
      normalSymbolViewOdd.Background = new DevAge.Drawing.VisualElements.BackgroundLinearGradient(Color.FromArgb(255, 234, 232, 227), Color.FromArgb(255, 255, 255, 255), 90f);
      missingSymbolViewOdd.Background = new DevAge.Drawing.VisualElements.BackgroundLinearGradient(Color.FromArgb(255, 234, 232, 227), Color.FromArgb(255, 255, 255, 255), 90f);
      normalSymbolViewOdd.ForeColor = normalForeColor;
      normalSymbolViewEven.ForeColor = normalForeColor;
      errorRowSymbolView.ForeColor = normalForeColor;
      errorRowSymbolView.BackColor = errorRowColor;
      missingSymbolViewOdd.ForeColor = missingSymbolForeColor;
      missingSymbolViewEven.ForeColor = missingSymbolForeColor;
      errorRowAndMisssingSymbolView.BackColor = errorRowColor;
      errorRowAndMisssingSymbolView.ForeColor = missingSymbolForeColor;
    }

    /// <summary>
    /// Выделение всей стратегии и всех символов в ней
    /// </summary>
    /// <param name="firstRowNum">-</param>
    public void SelectStrategyByFirstRow(int firstRowNum)
    {
      // The row is mapped to its strategy before the mediator is asked to select it.
      enviroment.DataMediator.SelectStrategyWithSymbols(new int[]{GetStrategyByPosition(firstRowNum)});
    }

    /// <summary>
    /// Выделение колонки
    /// </summary>
    /// <param name="num">номер колонки</param>
    public void SelectColumn(int num)
    {
      enviroment.DataMediator.SelectColumn(num);
    }

    /// <summary>
    /// Фиксация применения на грид всех изменений в тексте
    /// </summary>
    /// <param name="_pos">позиция грида на экране которая подлежит обновлению</param>
    public void OnCellEditEnded(Position _pos)
    {
      try
      {
        // Pending selection changes are published first, so the mediator's selection is up to date
        // before the edit command runs.
        CommitSelectionChange();              
        if (editingByButton)
        {
          // Edits made through the select-symbol button were already applied by the format
          // command, so they are not sent again.
          return;
        }

        var strat = GetStrategyByPosition(_pos.Row);
        if (strat < 0)
        {
          return;
        }

        // Converts the screen row into a row inside the strategy's own string table.
        var row = _pos.Row - strategiesViews[strat].ViewRange.First;
        var strings = portfolioManager.Strategies[strat].Grid.Strings;
        var gridString = grid[_pos.Row, _pos.Column].DisplayText;
        if (strings[row, _pos.Column] != gridString)
        {
          // Only a real text change issues a manual edit. The cell is then reset to the stored
          // string, so it shows whatever the command actually kept.
          mainForm.MainController.Commands.GetCommand(UICommandID.ManualEditSymbol).Do(gridString);
          grid[_pos.Row, _pos.Column].Value = strings[row, _pos.Column];
        }
      }
      finally
      {
        // Always cleared, so the button flag applies to one edit only.
        editingByButton = false;
      }
    }

    public bool OnSelectSymbolTextButtonEnabled
    {
      get { return FmtInstrWithAddingCommand.Enabled; }
    }

    /// <summary>
    /// Выделение символов стратегий с помощью нажатия клавиши
    /// </summary>
    /// <returns>готовый символ для вставки</returns>
    public string OnSelectSymbolTextButton()
    {
      // The flag makes the following OnCellEditEnded skip its own edit.
      editingByButton = true;
      FmtInstrWithAddingCommand.Do();
      // The returned text is read from the model at the first current symbol's start cell after
      // the format command ran.
      var activeSymbol = enviroment.CurrentSymbols[0];
      return portfolioManager.Strategies[activeSymbol.ID].Grid.Strings[activeSymbol.Range.From.Row, activeSymbol.Range.From.Column];
    }

    /// <summary>
    /// Получение команды форматирования символов
    /// </summary>
    ICommand FmtInstrWithAddingCommand
    {
      get { return mainController.Commands.GetCommand(UICommandID.FormatInstrumentsWithAdding); }
    }

    /// <summary>
    /// Выделение всей стратегии в которой находится последний активный символ
    /// </summary>
    public void SelelectAllStrategySymbols()
    {
      // Without a current symbol there is no strategy to select.
      if (enviroment.CurrentSymbols.Count == 0)
      {
        return;
      }
      enviroment.DataMediator.SelectStrategySymbols(enviroment.CurrentSymbols[0].ID);
    }

    /// <summary>
    /// Перемещение к первой строке стратегии
    /// </summary>
    public void GoToFirstStrategyRow()
    {
      var selectionRegion = grid.Selection.GetSelectionRegion();
      if (selectionRegion.Count == 0)
      {
        return;
      }
      var pos = grid.Selection.ActivePosition;
      if (pos == Position.Empty)
      {
        return;
      }
      var strategyPos = GetStrategyByPosition(pos.Row);
      if (strategyPos < 0)
      {
        return;
      }
      // Moves to the strategy's first grid row, keeping the column.
      SetActivePos(new Position(strategiesViewsIndex[strategyPos], pos.Column));
    }

    /// <summary>
    /// Focus does nothing useful when the position is unchanged, so that case only scrolls the cell
    /// into view.
    /// </summary>
    void SetActivePos(Position _newPos)
    {
      if (grid.Selection.ActivePosition != _newPos)
      {
        grid.Selection.Focus(_newPos, true);
      }
      else
      {
        AdjustScrollPosition(_newPos);
      }
    }

    /// <summary>
    /// Перемещение к последней строке стратегии
    /// </summary>
    public void GoToEndStrategyRow()
    {
      var selectionRegion = grid.Selection.GetSelectionRegion();
      if (selectionRegion.Count == 0)
      {
        return;
      }
      var pos = grid.Selection.ActivePosition;
      if (pos == Position.Empty)
      {
        return;
      }
      var strategyPos = GetStrategyByPosition(pos.Row);
      if (strategyPos < 0)
      {
        return;
      }
      // The last row is the start row plus row count minus one; for example, start 8 with 3 rows
      // gives row 10.
      SetActivePos(new Position(strategiesViewsIndex[strategyPos] + portfolioManager.Strategies[strategyPos].Grid.RowCount - 1, pos.Column));
    }
  }
}
