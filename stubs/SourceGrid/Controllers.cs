// Stand-in for the grid control's cell controllers: the mouse, key, focus, value and edit events a
// cell passes on, and the stock controllers for unselectable cells and resizable columns.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevAge.ComponentModel;

namespace SourceGrid.Cells.Controllers
{
  /// <summary>
  /// Receives a cell's events. A cell's own controllers run first, in the order they were added,
  /// then the grid's. Mouse positions are in grid client coordinates; while a button is held the
  /// moves and the release go to the cell where it was pressed.
  /// </summary>
  public class ControllerBase
  {
    public virtual void OnMouseDown(CellContext sender, MouseEventArgs e) { }
    public virtual void OnMouseUp(CellContext sender, MouseEventArgs e) { }
    public virtual void OnMouseMove(CellContext sender, MouseEventArgs e) { }
    public virtual void OnMouseEnter(CellContext sender, EventArgs e) { }
    public virtual void OnMouseLeave(CellContext sender, EventArgs e) { }
    /// <summary>Left button pressed and released on the same cell without dragging.</summary>
    public virtual void OnClick(CellContext sender, EventArgs e) { }
    public virtual void OnDoubleClick(CellContext sender, EventArgs e) { }
    /// <summary>Keys pressed on the active cell while the grid itself has the focus.</summary>
    public virtual void OnKeyDown(CellContext sender, KeyEventArgs e) { }
    public virtual void OnKeyUp(CellContext sender, KeyEventArgs e) { }
    /// <summary>The cell is about to become the active cell; Cancel keeps it from being focused or selected by the user.</summary>
    public virtual void OnFocusEntering(CellContext sender, CancelEventArgs e) { }
    /// <summary>An edited value is about to be stored; setting e.Value changes what is stored.</summary>
    public virtual void OnValueChanging(CellContext sender, ValueChangeEventArgs e) { }
    public virtual void OnEditEnded(CellContext sender, EventArgs e) { }
  }

  public class ControllerContainer
  {
    internal readonly List<ControllerBase> Items = new List<ControllerBase>();

    public void AddController(ControllerBase controller)
    {
      Items.Add(controller);
    }

    public void RemoveController(ControllerBase controller)
    {
      Items.Remove(controller);
    }
  }

  /// <summary>The cell can't be focused or selected by the user.</summary>
  public class Unselectable : ControllerBase
  {
    public static readonly Unselectable Default = new Unselectable();

    public override void OnFocusEntering(CellContext sender, CancelEventArgs e)
    {
      e.Cancel = true;
    }
  }

  /// <summary>Dragging the right edge of the cell resizes its (last) column.</summary>
  public class Resizable : ControllerBase
  {
    public static readonly Resizable ResizeWidth = new Resizable();
    const int Edge = 4;
    int column = -1, startX, startWidth;

    /// <summary>A column is being resized by the mouse.</summary>
    public bool IsWidthResizing
    {
      get { return column >= 0; }
    }

    static bool NearEdge(CellContext sender, int x)
    {
      var r = sender.Grid.GetCellRectangle(sender.Position);
      return x >= r.Right - Edge && x <= r.Right;
    }

    public override void OnMouseDown(CellContext sender, MouseEventArgs e)
    {
      if (e.Button != MouseButtons.Left || !NearEdge(sender, e.X))
        return;
      column = sender.Position.Column + sender.Cell.ColumnSpan - 1;
      startX = e.X;
      startWidth = sender.Grid.Columns.GetWidth(column);
    }

    public override void OnMouseMove(CellContext sender, MouseEventArgs e)
    {
      if (IsWidthResizing)
        sender.Grid.Columns.SetWidth(column, startWidth + e.X - startX);
      else
        sender.Grid.Cursor = NearEdge(sender, e.X) ? Cursors.VSplit : Cursors.Default;
    }

    public override void OnMouseUp(CellContext sender, MouseEventArgs e)
    {
      column = -1;
    }

    public override void OnMouseLeave(CellContext sender, EventArgs e)
    {
      if (!IsWidthResizing)
        sender.Grid.Cursor = Cursors.Default;
    }
  }
}
