// Stand-in for the grid control's building blocks: positions and ranges of cells, rows, columns,
// the selection, the cell context handed to controllers and editors, and their event arguments.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SourceGrid.Cells;
using SourceGrid.Cells.Virtual;

namespace SourceGrid
{
  public struct Position
  {
    public static readonly Position Empty = new Position(-1, -1);

    public Position(int row, int column)
    {
      Row = row;
      Column = column;
    }

    public int Row { get; }
    public int Column { get; }

    public static bool operator ==(Position a, Position b) { return a.Row == b.Row && a.Column == b.Column; }
    public static bool operator !=(Position a, Position b) { return !(a == b); }
    public override bool Equals(object obj) { return obj is Position && (Position)obj == this; }
    public override int GetHashCode() { return Row * 397 ^ Column; }
  }

  /// <summary>Cells from Start to End, both inclusive; empty when End lies above or left of Start.</summary>
  public struct Range
  {
    public Range(int startRow, int startColumn, int endRow, int endColumn)
    {
      Start = new Position(startRow, startColumn);
      End = new Position(endRow, endColumn);
    }

    /// <summary>The range spanned by two corners given in any order.</summary>
    internal static Range Of(Position a, Position b)
    {
      return new Range(Math.Min(a.Row, b.Row), Math.Min(a.Column, b.Column), Math.Max(a.Row, b.Row), Math.Max(a.Column, b.Column));
    }

    public Position Start { get; }
    public Position End { get; }

    public bool IsEmpty()
    {
      return End.Row < Start.Row || End.Column < Start.Column;
    }

    public Range Intersect(Range other)
    {
      return new Range(Math.Max(Start.Row, other.Start.Row), Math.Max(Start.Column, other.Start.Column),
                       Math.Min(End.Row, other.End.Row), Math.Min(End.Column, other.End.Column));
    }

    internal bool Contains(Position p)
    {
      return p.Row >= Start.Row && p.Row <= End.Row && p.Column >= Start.Column && p.Column <= End.Column;
    }
  }

  /// <summary>What starts an edit of a cell.</summary>
  [Flags]
  public enum EditableMode
  {
    None = 0,
    /// <summary>The cell becomes the active cell (by a click, the keyboard or Selection.Focus).</summary>
    Focus = 1,
    SingleClick = 2,
    DoubleClick = 4,
    F2Key = 8
  }

  public class RangeRegionChangedEventArgs : EventArgs
  {
  }

  public class ColumnInfoEventArgs : EventArgs
  {
    public ColumnInfoEventArgs(ColumnInfo column)
    {
      Column = column;
    }

    public ColumnInfo Column { get; }
  }

  /// <summary>A cell of a grid, as its controllers and editor see it.</summary>
  public class CellContext
  {
    internal CellContext(Grid grid, Position position)
    {
      Grid = grid;
      Position = position;
    }

    public Grid Grid { get; }
    public Position Position { get; }

    /// <summary>The cell now at Position (cells are replaced while the program redraws).</summary>
    internal Cell Cell
    {
      get { return Grid.IsValid(Position) ? Grid[Position.Row, Position.Column] : null; }
    }

    public object Value
    {
      get { return Cell?.Value; }
    }

    public bool IsEditing()
    {
      return Grid.Editor != null && Grid.EditPosition == Position;
    }

    /// <param name="cancel">true drops the editor's value, false stores it into the cell</param>
    public void EndEdit(bool cancel)
    {
      if (IsEditing())
        Grid.Editor.EndEdit(cancel);
    }
  }

  public class RowInfo
  {
    readonly Grid grid;
    int height;

    internal RowInfo(Grid grid, int columns)
    {
      this.grid = grid;
      height = grid.DefaultRowHeight;
      Cells = new Cell[columns];
    }

    internal Cell[] Cells;

    public int Height
    {
      get { return height; }
      set { height = Math.Max(0, value); grid.PerformLayout(); }
    }
  }

  public class RowInfoCollection
  {
    readonly Grid grid;
    readonly List<RowInfo> rows = new List<RowInfo>();

    internal RowInfoCollection(Grid grid)
    {
      this.grid = grid;
    }

    public int Count
    {
      get { return rows.Count; }
    }

    public RowInfo this[int index]
    {
      get { return rows[index]; }
    }

    /// <summary>Inserts an empty row at index (rows are added first when index lies past the end).</summary>
    /// <param name="redraw">true repaints the grid at once, false at its next paint</param>
    public void Insert(int index, bool redraw)
    {
      while (rows.Count < index)
        rows.Add(new RowInfo(grid, grid.ColumnsCount));
      rows.Insert(index, new RowInfo(grid, grid.ColumnsCount));
      Changed(redraw);
    }

    public void Remove(int index)
    {
      rows.RemoveAt(index);
      Changed(false);
    }

    public void RemoveRange(int startIndex, int count)
    {
      rows.RemoveRange(startIndex, count);
      Changed(false);
    }

    /// <summary>Sets the row's height to fit its tallest cell.</summary>
    public void AutoSizeRow(int row)
    {
      var height = rows[row].Cells.Where(c => c != null).Select(c => CellPainter.Measure(c, grid.Font).Height)
        .DefaultIfEmpty(grid.DefaultRowHeight).Max();
      rows[row].Height = height;
    }

    internal void SetColumns(int count)
    {
      foreach (var row in rows)
        Array.Resize(ref row.Cells, count);
    }

    void Changed(bool redraw)
    {
      grid.PerformLayout();
      if (redraw)
        grid.Refresh();
      else
        grid.Invalidate();
    }
  }

  public class ColumnInfo
  {
    readonly ColumnInfoCollection columns;
    internal int width = 80;

    internal ColumnInfo(ColumnInfoCollection columns, int index)
    {
      this.columns = columns;
      Index = index;
    }

    internal int Index { get; }

    public int Width
    {
      get { return width; }
      set { columns.SetWidth(Index, value); }
    }
  }

  public class ColumnInfoCollection : IEnumerable<ColumnInfo>
  {
    readonly Grid grid;
    readonly List<ColumnInfo> columns = new List<ColumnInfo>();

    internal ColumnInfoCollection(Grid grid)
    {
      this.grid = grid;
    }

    /// <summary>Raised whenever a column's width changes, by the program or by the user.</summary>
    public event EventHandler<ColumnInfoEventArgs> ColumnWidthChanged;

    public int Count
    {
      get { return columns.Count; }
    }

    public ColumnInfo this[int index]
    {
      get { return columns[index]; }
    }

    public int GetWidth(int column)
    {
      return columns[column].width;
    }

    /// <summary>Sets the width, never below the grid's MinimumWidth.</summary>
    public void SetWidth(int column, int width)
    {
      var info = columns[column];
      width = Math.Max(width, grid.MinimumWidth);
      if (info.width == width)
        return;
      info.width = width;
      grid.PerformLayout();
      grid.Invalidate();
      ColumnWidthChanged?.Invoke(this, new ColumnInfoEventArgs(info));
    }

    /// <summary>Sizes every column to its widest cell; cells spanning several columns are left out.</summary>
    public void AutoSizeView()
    {
      for (var c = 0; c < columns.Count; c++)
      {
        var widest = 0;
        for (var r = 0; r < grid.RowsCount; r++)
        {
          var cell = grid.CellAt(r, c, out var start);
          if (cell != null && start == c && cell.ColumnSpan == 1)
            widest = Math.Max(widest, CellPainter.Measure(cell, grid.Font).Width);
        }
        if (widest > 0)
          SetWidth(c, widest);
      }
    }

    internal void SetCount(int count)
    {
      while (columns.Count < count)
        columns.Add(new ColumnInfo(this, columns.Count));
      if (columns.Count > count)
        columns.RemoveRange(count, columns.Count - count);
      grid.Rows.SetColumns(count);
      grid.PerformLayout();
    }

    public IEnumerator<ColumnInfo> GetEnumerator()
    {
      return columns.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }

  /// <summary>
  /// The selected ranges and the active (focused) cell. The active cell need not be selected.
  /// </summary>
  public class Selection
  {
    readonly Grid grid;
    readonly List<Range> ranges = new List<Range>();

    internal Selection(Grid grid)
    {
      this.grid = grid;
    }

    public event EventHandler<RangeRegionChangedEventArgs> SelectionChanged;

    public Position ActivePosition { get; private set; } = Position.Empty;

    /// <summary>The moving corner of a selection extended from the active cell (Shift, dragging).</summary>
    internal Position ExtendedTo = Position.Empty;

    public List<Range> GetSelectionRegion()
    {
      return new List<Range>(ranges);
    }

    public bool IsSelectedCell(Position position)
    {
      return ranges.Exists(r => r.Contains(position));
    }

    /// <param name="mantainFocus">true keeps the active cell, selected; false clears it too (ending its open edit, stored)</param>
    public void ResetSelection(bool mantainFocus)
    {
      if (!mantainFocus)
        grid.EndEdit(false);
      ranges.Clear();
      if (mantainFocus && grid.IsValid(ActivePosition))
        ranges.Add(Range.Of(ActivePosition, ActivePosition));
      else
        ActivePosition = Position.Empty;
      Changed();
    }

    /// <param name="select">true adds the range (as far as it lies in the grid), false takes it out</param>
    public void SelectRange(Range range, bool select)
    {
      if (select)
      {
        var inGrid = range.Intersect(new Range(0, 0, grid.RowsCount - 1, grid.ColumnsCount - 1));
        if (!inGrid.IsEmpty())
          ranges.Add(inGrid);
      }
      else
      {
        var remaining = new List<Range>();
        foreach (var r in ranges)
        {
          var cut = r.Intersect(range);
          if (cut.IsEmpty())
          {
            remaining.Add(r);
            continue;
          }
          // What remains above, below, left and right of the cut-out part.
          remaining.Add(new Range(r.Start.Row, r.Start.Column, cut.Start.Row - 1, r.End.Column));
          remaining.Add(new Range(cut.End.Row + 1, r.Start.Column, r.End.Row, r.End.Column));
          remaining.Add(new Range(cut.Start.Row, r.Start.Column, cut.End.Row, cut.Start.Column - 1));
          remaining.Add(new Range(cut.Start.Row, cut.End.Column + 1, cut.End.Row, r.End.Column));
        }
        ranges.Clear();
        ranges.AddRange(remaining.Where(r => !r.IsEmpty()));
      }
      Changed();
    }

    /// <summary>
    /// Makes the cell the active cell and scrolls it into view, unless it refuses the focus
    /// (OnFocusEntering). Starts its editor when the editor's mode includes Focus.
    /// </summary>
    /// <param name="resetSelection">true makes the cell the only selected one</param>
    public void Focus(Position position, bool resetSelection)
    {
      Focus(position, resetSelection, true);
    }

    internal void Focus(Position position, bool resetSelection, bool startEdit)
    {
      if (!grid.IsValid(position))
        return;
      position = grid.Origin(position);
      if (!grid.CanEnter(position))
        return;
      if (grid.EditPosition != position)
        grid.EndEdit(false);
      ActivePosition = ExtendedTo = position;
      if (resetSelection)
      {
        ranges.Clear();
        ranges.Add(Range.Of(position, position));
        Changed();
      }
      grid.ScrollIntoView(position);
      grid.Invalidate();
      if (startEdit)
        grid.StartEdit(position, EditableMode.Focus);
    }

    /// <summary>Selects the range from the active cell to the given cell alone, keeping the active cell.</summary>
    internal void ExtendTo(Position position)
    {
      if (!grid.IsValid(ActivePosition) || !grid.IsValid(position))
        return;
      ExtendedTo = position;
      ranges.Clear();
      ranges.Add(Range.Of(ActivePosition, position));
      grid.ScrollIntoView(position);
      Changed();
    }

    void Changed()
    {
      grid.Invalidate();
      SelectionChanged?.Invoke(this, new RangeRegionChangedEventArgs());
    }
  }
}
