// Stand-in for the grid control library's Grid: a Windows Forms control that paints rows of cells,
// keeps fixed rows on top, scrolls the other rows by whole rows and the columns by pixels, selects
// cells with the mouse and keyboard, passes cell events to controllers and opens cell editors.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using SourceGrid.Cells.Virtual;

namespace SourceGrid
{
  public class Grid : Panel
  {
    readonly HScrollBar hScroll = new HScrollBar { Visible = false, TabStop = false };
    readonly ToolTip toolTip = new ToolTip();
    readonly Timer tipTimer = new Timer();
    string tipText;
    int fixedRows;
    bool vOn, hOn, dragged;
    Position hot = Position.Empty, pressed = Position.Empty;
    Control editorControl;

    public Grid()
    {
      SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
               ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
      TabStop = true;
      BackColor = SystemColors.Window;
      Rows = new RowInfoCollection(this);
      Columns = new ColumnInfoCollection(this);
      Selection = new Selection(this);
      VScrollBar = new VScrollBar { Visible = false, TabStop = false, SmallChange = 1 };
      VScrollBar.ValueChanged += (s, e) => Scrolled();
      hScroll.ValueChanged += (s, e) => Scrolled();
      hScroll.SmallChange = 20;
      Controls.Add(VScrollBar);
      Controls.Add(hScroll);
      tipTimer.Interval = toolTip.InitialDelay;
      tipTimer.Tick += (s, e) => ShowTip();
    }

    public RowInfoCollection Rows { get; }
    public ColumnInfoCollection Columns { get; }
    public Selection Selection { get; }
    /// <summary>Controllers that every cell passes its events to, after its own.</summary>
    public ControllerContainer Controller { get; } = new ControllerContainer();
    /// <summary>Scrolls the rows below the fixed ones: Value is the number of rows scrolled out.</summary>
    public VScrollBar VScrollBar { get; }
    /// <summary>The narrowest a column can be made.</summary>
    public int MinimumWidth { get; set; }
    /// <summary>Read by derived grids: offer Enter, Escape and Tab to the KeyDown handlers first.</summary>
    public bool OverrideCommonCmdKey { get; set; }

    public int RowsCount
    {
      get { return Rows.Count; }
    }

    public int ColumnsCount
    {
      get { return Columns.Count; }
      set { Columns.SetCount(value); }
    }

    /// <summary>Rows at the top that stay in place when the others scroll.</summary>
    public int FixedRows
    {
      get { return fixedRows; }
      set { fixedRows = value; PerformLayout(); Invalidate(); }
    }

    internal int DefaultRowHeight
    {
      get { return Font.Height + 9; }
    }

    /// <summary>The cell covering the position; a cell spanning columns is found from every column it covers.</summary>
    public Cell this[int row, int column]
    {
      get { return CellAt(row, column, out _); }
      set
      {
        Rows[row].Cells[column] = value;
        if (value != null)
          value.Grid = this;
        // The program redraws by replacing cells: an open edit of the replaced cell goes on over
        // the new cell, showing its value, or closes (nothing stored) when the new cell has no editor.
        if (Editor != null && EditPosition == new Position(row, column))
          Editor.Replaced(value);
        Invalidate();
      }
    }

    internal Cell CellAt(int row, int column, out int start)
    {
      var cells = Rows[row].Cells;
      for (start = 0; start < cells.Length;)
      {
        var cell = cells[start];
        var span = cell == null ? 1 : cell.ColumnSpan;
        if (column < start + span)
          return cell;
        start += span;
      }
      return null;
    }

    internal bool IsValid(Position p)
    {
      return p.Row >= 0 && p.Row < RowsCount && p.Column >= 0 && p.Column < ColumnsCount;
    }

    /// <summary>The position of the cell covering p: its first column.</summary>
    internal Position Origin(Position p)
    {
      CellAt(p.Row, p.Column, out var start);
      return new Position(p.Row, Math.Min(start, p.Column));
    }

    public void InvalidateCell(Position position)
    {
      if (IsValid(position))
        Invalidate(GetCellRectangle(position));
    }

    // ---- geometry ----

    Size ViewSize
    {
      get { return new Size(ClientSize.Width - (vOn ? VScrollBar.Width : 0), ClientSize.Height - (hOn ? hScroll.Height : 0)); }
    }

    int FixedCount
    {
      get { return Math.Min(fixedRows, RowsCount); }
    }

    /// <summary>The rows on screen with their tops: the fixed rows, then the rest from the scroll position.</summary>
    IEnumerable<(int row, int top)> ScreenRows()
    {
      int y = 0, height = ViewSize.Height;
      for (var r = 0; r < FixedCount && y < height; y += Rows[r++].Height)
        yield return (r, y);
      for (var r = FixedCount + VScrollBar.Value; r < RowsCount && y < height; y += Rows[r++].Height)
        yield return (r, y);
    }

    IEnumerable<(int column, int left)> ScreenColumns()
    {
      var x = -hScroll.Value;
      for (var c = 0; c < ColumnsCount && x < ViewSize.Width; x += Columns[c++].Width)
        if (x + Columns[c].Width > 0)
          yield return (c, x);
    }

    int RowTop(int row)
    {
      var y = 0;
      for (var r = 0; r < Math.Min(row, FixedCount); r++)
        y += Rows[r].Height;
      if (row < FixedCount)
        return y;
      var first = FixedCount + VScrollBar.Value;
      for (var r = first; r < row; r++)
        y += Rows[r].Height;
      for (var r = row; r < first; r++)
        y -= Rows[r].Height;
      return y;
    }

    int ColumnLeft(int column)
    {
      return Columns.Take(column).Sum(c => c.Width) - hScroll.Value;
    }

    /// <summary>The cell's rectangle in client coordinates (covering all its spanned columns).</summary>
    internal Rectangle GetCellRectangle(Position p)
    {
      var cell = CellAt(p.Row, p.Column, out var start);
      start = Math.Min(start, p.Column);
      var end = Math.Min(start + (cell == null ? 1 : cell.ColumnSpan), ColumnsCount);
      var width = Columns.Skip(start).Take(end - start).Sum(c => c.Width);
      return new Rectangle(ColumnLeft(start), RowTop(p.Row), width, Rows[p.Row].Height);
    }

    /// <summary>The position of the cell under a client point, Position.Empty outside the cells.</summary>
    internal Position PositionAt(Point p)
    {
      if (p.X < 0 || p.Y < 0 || p.X >= ViewSize.Width || p.Y >= ViewSize.Height)
        return Position.Empty;
      foreach (var (row, top) in ScreenRows())
      {
        if (p.Y >= top + Rows[row].Height)
          continue;
        foreach (var (column, left) in ScreenColumns())
          if (p.X < left + Columns[column].Width)
            return Origin(new Position(row, column));
        break;
      }
      return Position.Empty;
    }

    /// <param name="returnsPartial">true includes rows only partly on screen</param>
    public List<int> GetVisibleRows(bool returnsPartial)
    {
      return ScreenRows().Where(t => returnsPartial || t.top + Rows[t.row].Height <= ViewSize.Height).Select(t => t.row).ToList();
    }

    /// <param name="returnsPartial">true includes columns only partly on screen</param>
    public List<int> GetVisibleColumns(bool returnsPartial)
    {
      return ScreenColumns().Where(t => returnsPartial || (t.left >= 0 && t.left + Columns[t.column].Width <= ViewSize.Width))
        .Select(t => t.column).ToList();
    }

    // ---- layout and scrolling ----

    protected override void OnLayout(LayoutEventArgs levent)
    {
      base.OnLayout(levent);
      int fixedHeight = Enumerable.Range(0, FixedCount).Sum(r => Rows[r].Height);
      int rowsHeight = Enumerable.Range(0, RowsCount).Sum(r => Rows[r].Height);
      int totalWidth = Columns.Sum(c => c.Width);
      int w = ClientSize.Width, h = ClientSize.Height;
      bool vNeed = rowsHeight > h;
      bool hNeed = totalWidth > w - (vNeed ? VScrollBar.Width : 0);
      vNeed = rowsHeight > h - (hNeed ? hScroll.Height : 0);
      hNeed = totalWidth > w - (vNeed ? VScrollBar.Width : 0);
      vOn = vNeed;
      hOn = hNeed;
      var view = ViewSize;

      // LargeChange: the rows that fit below the fixed ones, counted from the last. Maximum is the
      // number of scrolling rows, so the last reachable Value (Maximum - LargeChange + 1) leaves a
      // row's room under the last row.
      int fit = 0, y = fixedHeight;
      for (var r = RowsCount - 1; r >= FixedCount && y + Rows[r].Height <= view.Height; r--, fit++)
        y += Rows[r].Height;
      VScrollBar.Bounds = new Rectangle(view.Width, 0, VScrollBar.Width, view.Height);
      VScrollBar.Maximum = vNeed ? RowsCount - FixedCount : 0;
      VScrollBar.LargeChange = Math.Max(1, fit);
      VScrollBar.Value = Math.Min(VScrollBar.Value, Math.Max(0, VScrollBar.Maximum - VScrollBar.LargeChange + 1));
      VScrollBar.Visible = vNeed;

      hScroll.Bounds = new Rectangle(0, view.Height, view.Width, hScroll.Height);
      hScroll.Maximum = hNeed ? totalWidth : 0;
      hScroll.LargeChange = Math.Max(1, view.Width);
      hScroll.Value = Math.Min(hScroll.Value, Math.Max(0, totalWidth - view.Width));
      hScroll.Visible = hNeed;
      PlaceEditor();
      Invalidate();
    }

    void Scrolled()
    {
      PlaceEditor();
      Invalidate();
    }

    /// <summary>Keeps the open editor over its cell; an edit whose row is gone is cancelled.</summary>
    void PlaceEditor()
    {
      if (Editor == null)
        return;
      if (IsValid(EditPosition))
        editorControl.Bounds = GetCellRectangle(EditPosition);
      else
        EndEdit(true);
    }

    internal void ScrollIntoView(Position p)
    {
      if (p.Row >= FixedCount && vOn)
      {
        if (p.Row < FixedCount + VScrollBar.Value)
          VScrollBar.Value = p.Row - FixedCount;
        var last = VScrollBar.Maximum - VScrollBar.LargeChange + 1;
        while (RowTop(p.Row) + Rows[p.Row].Height > ViewSize.Height && VScrollBar.Value < last)
          VScrollBar.Value++;
      }
      if (hOn)
      {
        var r = GetCellRectangle(p);
        var value = hScroll.Value;
        if (r.Right > ViewSize.Width)
          value += r.Right - ViewSize.Width;
        if (r.Left < 0 || r.Width > ViewSize.Width)
          value = r.Left + hScroll.Value;
        hScroll.Value = Math.Max(0, Math.Min(value, hScroll.Maximum - hScroll.LargeChange + 1));
      }
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);
      if (vOn)
        VScrollBar.Value = Math.Max(0, Math.Min(VScrollBar.Value - Math.Sign(e.Delta) * 3, VScrollBar.Maximum - VScrollBar.LargeChange + 1));
    }

    // ---- painting ----

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      var g = e.Graphics;
      g.SetClip(new Rectangle(Point.Empty, ViewSize));
      var columns = ScreenColumns().ToList();
      foreach (var (row, top) in ScreenRows())
      {
        var drawn = new HashSet<int>();
        foreach (var (column, _) in columns)
        {
          var cell = CellAt(row, column, out var start);
          if (cell == null || !drawn.Add(start))
            continue;
          var p = new Position(row, start);
          var r = GetCellRectangle(p);
          if (r.Width > 0 && r.Height > 0)
            CellPainter.Draw(g, cell, r, Font, p == hot, Selection.IsSelectedCell(p), p == Selection.ActivePosition);
        }
      }
    }

    // ---- controllers ----

    /// <summary>Passes an event to the controllers of the cell at p, then to the grid's.</summary>
    internal void Raise(Position p, Action<ControllerBase, CellContext> action)
    {
      var cell = IsValid(p) ? this[p.Row, p.Column] : null;
      if (cell == null)
        return;
      var context = new CellContext(this, p);
      foreach (var controller in cell.Controller.Items.Concat(Controller.Items).ToList())
        action(controller, context);
    }

    /// <summary>The cell exists and accepts the focus.</summary>
    internal bool CanEnter(Position p)
    {
      var e = new CancelEventArgs();
      Raise(p, (c, x) => c.OnFocusEntering(x, e));
      return IsValid(p) && this[p.Row, p.Column] != null && !e.Cancel;
    }

    // ---- editing ----

    internal EditorBase Editor { get; private set; }
    internal Position EditPosition { get; private set; } = Position.Empty;

    /// <summary>Opens the cell's editor when its EditableMode includes the trigger.</summary>
    internal void StartEdit(Position p, EditableMode trigger)
    {
      var editor = IsValid(p) ? this[p.Row, p.Column]?.Editor : null;
      if (editor == null || (editor.EditableMode & trigger) == 0 || (Editor != null && EditPosition == p))
        return;
      EndEdit(false);
      editor.BeginEdit(new CellContext(this, p));
    }

    internal void EndEdit(bool cancel)
    {
      Editor?.EndEdit(cancel);
    }

    internal void ShowEditor(EditorBase editor, Position p)
    {
      if (editorControl != null && editorControl != editor.Control)
        Controls.Remove(editorControl);
      editorControl = editor.Control;
      if (editorControl.Parent != this)
        Controls.Add(editorControl);
      Editor = editor;
      EditPosition = p;
    }

    internal void EditorClosed()
    {
      Editor = null;
      EditPosition = Position.Empty;
    }

    // ---- mouse ----

    void SetHot(Position p)
    {
      if (p == hot)
        return;
      var old = hot;
      hot = p;
      InvalidateCell(old);
      Raise(old, (c, x) => c.OnMouseLeave(x, EventArgs.Empty));
      InvalidateCell(p);
      Raise(p, (c, x) => c.OnMouseEnter(x, EventArgs.Empty));
      // The cell's tool tip shows after the usual delay while the mouse stays on the cell.
      tipTimer.Stop();
      toolTip.Hide(this);
      tipText = IsValid(p) ? this[p.Row, p.Column]?.ToolTipText : null;
      if (!string.IsNullOrEmpty(tipText))
        tipTimer.Start();
    }

    void ShowTip()
    {
      tipTimer.Stop();
      var p = PointToClient(Cursor.Position);
      toolTip.Show(tipText, this, p.X, p.Y + Cursor.Size.Height, toolTip.AutoPopDelay);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      // A click in the grid ends an open edit, storing it, with the grid focused.
      EndEdit(false);
      Focus();
      var p = PositionAt(e.Location);
      pressed = p;
      dragged = false;
      if (IsValid(p) && (e.Button == MouseButtons.Left || !Selection.IsSelectedCell(p)) && CanEnter(p))
      {
        if ((ModifierKeys & Keys.Shift) != 0 && IsValid(Selection.ActivePosition))
          Selection.ExtendTo(p);
        else if ((ModifierKeys & Keys.Control) != 0)
        {
          Selection.Focus(p, false, false);
          Selection.SelectRange(Range.Of(p, p), true);
        }
        else
          Selection.Focus(p, true, false);
      }
      Raise(p, (c, x) => c.OnMouseDown(x, e));
      base.OnMouseDown(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      var p = PositionAt(e.Location);
      if (e.Button == MouseButtons.None)
      {
        SetHot(p);
        Raise(p, (c, x) => c.OnMouseMove(x, e));
      }
      else if (IsValid(pressed))
      {
        Raise(pressed, (c, x) => c.OnMouseMove(x, e));
        if (e.Button == MouseButtons.Left && IsValid(p) && p != Selection.ExtendedTo && CanEnter(pressed))
        {
          dragged = true;
          Selection.ExtendTo(p);
        }
      }
      base.OnMouseMove(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      var p = pressed;
      pressed = Position.Empty;
      Raise(p, (c, x) => c.OnMouseUp(x, e));
      if (e.Button == MouseButtons.Left && !dragged && IsValid(p) && PositionAt(e.Location) == p)
      {
        Raise(p, (c, x) => c.OnClick(x, EventArgs.Empty));
        if (Selection.ActivePosition == p)
          StartEdit(p, EditableMode.SingleClick | EditableMode.Focus);
      }
      base.OnMouseUp(e);
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      var p = PositionAt(e.Location);
      Raise(p, (c, x) => c.OnDoubleClick(x, EventArgs.Empty));
      if (IsValid(p) && Selection.ActivePosition == p)
        StartEdit(p, EditableMode.DoubleClick);
      base.OnMouseDoubleClick(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      // Showing a tool tip makes a leave while the mouse stays on the grid; that one is ignored.
      if (!ClientRectangle.Contains(PointToClient(Cursor.Position)))
        SetHot(Position.Empty);
      base.OnMouseLeave(e);
    }

    // ---- keyboard ----

    protected override bool IsInputKey(Keys keyData)
    {
      switch (keyData & ~Keys.Shift)
      {
        case Keys.Up:
        case Keys.Down:
        case Keys.Left:
        case Keys.Right:
          return true;
      }
      return base.IsInputKey(keyData);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      var active = Selection.ActivePosition;
      if (!e.Handled)
        Raise(active, (c, x) => c.OnKeyDown(x, e));
      if (e.Handled || e.Control || e.Alt)
        return;
      switch (e.KeyCode)
      {
        case Keys.Up: MoveFocus(e.Shift ? Selection.ExtendedTo : active, -1, 0, e.Shift); break;
        case Keys.Down: MoveFocus(e.Shift ? Selection.ExtendedTo : active, 1, 0, e.Shift); break;
        case Keys.Left: MoveFocus(e.Shift ? Selection.ExtendedTo : active, 0, -1, e.Shift); break;
        case Keys.Right: MoveFocus(e.Shift ? Selection.ExtendedTo : active, 0, 1, e.Shift); break;
        case Keys.F2: StartEdit(active, EditableMode.F2Key); break;
        default: return;
      }
      e.Handled = true;
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
      base.OnKeyUp(e);
      if (!e.Handled)
        Raise(Selection.ActivePosition, (c, x) => c.OnKeyUp(x, e));
    }

    /// <summary>
    /// Steps from a cell to the next cell that accepts the focus in the direction, then focuses it
    /// (or, extending, selects up to it from the active cell).
    /// </summary>
    internal void MoveFocus(Position from, int dRow, int dColumn, bool extend)
    {
      if (!IsValid(from))
        return;
      var p = from;
      while (true)
      {
        p = new Position(p.Row + dRow, p.Column + dColumn);
        if (!IsValid(p))
          return;
        var origin = Origin(p);
        if (origin != Origin(from) && CanEnter(origin))
        {
          p = origin;
          break;
        }
      }
      if (extend)
        Selection.ExtendTo(p);
      else
        Selection.Focus(p, true);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        tipTimer.Dispose();
        toolTip.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
