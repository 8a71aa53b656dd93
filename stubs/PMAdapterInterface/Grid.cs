// Stand-in for the portfolio engine's interface library: grid coordinates and ranges of a strategy's symbol grid.
namespace PMAdapterInterface
{
  /// <summary>A cell of a strategy's symbol grid; -1 in a bound of a range means "to the end".</summary>
  public struct GridRC
  {
    public int Row;
    public int Column;

    public GridRC(int row, int column)
    {
      Row = row;
      Column = column;
    }
  }

  /// <summary>
  /// Inclusive range of cells. A To.Row of -1 leaves the range open to the last row (semi-open), a
  /// To.Column of -1 open to the last column.
  /// </summary>
  public struct GridRange
  {
    public GridRC From;
    public GridRC To;

    public GridRange(GridRC from, GridRC to)
    {
      From = from;
      To = to;
    }

    /// <summary>The whole grid: from the first cell, open to the last row and column.</summary>
    public static GridRange Full
    {
      get { return new GridRange(new GridRC(0, 0), new GridRC(-1, -1)); }
    }

    /// <summary>The first cell only.</summary>
    public static GridRange Start
    {
      get { return new GridRange(new GridRC(0, 0), new GridRC(0, 0)); }
    }

    public bool IsSemiOpen
    {
      get { return To.Row == -1; }
    }

    public bool Contains(GridRC rc)
    {
      return rc.Row >= From.Row && (To.Row == -1 || rc.Row <= To.Row)
        && rc.Column >= From.Column && (To.Column == -1 || rc.Column <= To.Column);
    }
  }

  /// <summary>A range in the grid of strategy ID.</summary>
  public struct GridRangeOwned
  {
    public int ID;
    public GridRange Range;

    public GridRangeOwned(int id, GridRange range)
    {
      ID = id;
      Range = range;
    }
  }

  /// <summary>A changed range of one strategy's grid and how it changed.</summary>
  public class GridRangeOwnedChanging
  {
    public GridRangeOwnedChanging(int strategyId, GridRange range, ChangeType changeType)
    {
      First = new GridRangeOwned(strategyId, range);
      ChangeType = changeType;
    }

    public GridRangeOwned First { get; private set; }
    public ChangeType ChangeType { get; private set; }

    public int StrategyId
    {
      get { return First.ID; }
    }
  }

  /// <summary>What is known about the symbol in a cell.</summary>
  public struct SymbolAttributes
  {
    /// <summary>All true is a plain, valid symbol (the grid restores that look with it).</summary>
    public SymbolAttributes(bool valid, bool tradeable, bool dataRangeCompatible)
    {
      Valid = valid;
      IncompatibleDataRange = !dataRangeCompatible;
      Tradeable = tradeable;
    }

    /// <summary>The symbol is known (or the cell is empty).</summary>
    public bool Valid { get; private set; }
    /// <summary>The symbol's data cannot serve the current data range settings.</summary>
    public bool IncompatibleDataRange { get; private set; }
    /// <summary>The cell is in the tradeable column.</summary>
    public bool Tradeable { get; private set; }
  }
}
