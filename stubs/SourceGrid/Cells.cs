// Stand-in for the grid control's cells: a cell's value, look (view), editor and controllers, and
// how a cell is measured and painted.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevAge.ComponentModel;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using Alignment = DevAge.Drawing.ContentAlignment;

namespace SourceGrid.Cells
{
  public class Cell
  {
    object value;
    int columnSpan = 1;

    public Cell(object value) : this(value, null)
    {
    }

    /// <param name="editor">edits the cell; null leaves it read-only</param>
    public Cell(object value, EditorBase editor)
    {
      this.value = value;
      Editor = editor;
    }

    /// <summary>The grid the cell was last put in; it is repainted when the cell changes.</summary>
    internal Grid Grid;
    internal EditorBase Editor;

    public object Value
    {
      get { return value; }
      set { this.value = value; Grid?.Invalidate(); }
    }

    public string DisplayText
    {
      get { return value == null ? "" : value.ToString(); }
    }

    public Image Image { get; set; }
    public object Tag { get; set; }
    public string ToolTipText { get; set; }
    public Views.Cell View { get; set; } = Views.Cell.Default;
    public ControllerContainer Controller { get; } = new ControllerContainer();

    public void AddController(ControllerBase controller)
    {
      Controller.AddController(controller);
    }

    /// <summary>Columns the cell covers from its own; cells under it are neither drawn nor reached.</summary>
    public int ColumnSpan
    {
      get { return columnSpan; }
      set { columnSpan = Math.Max(1, value); Grid?.Invalidate(); }
    }
  }

  /// <summary>A header cell: header look, never selected or focused.</summary>
  public class ColumnHeader : Cell
  {
    public ColumnHeader(object value) : base(value)
    {
      View = Views.ColumnHeader.Default;
      AddController(Unselectable.Default);
    }

    /// <summary>Clicking this header does not sort the rows: the program turns sorting off, and this grid has none.</summary>
    public bool AutomaticSortEnabled { get; set; }
  }
}

namespace SourceGrid.Cells.Views
{
  /// <summary>How cells look; one view is shared by many cells.</summary>
  public class Cell
  {
    internal static readonly Cell Default = new Cell();

    /// <summary>Null uses the grid's font.</summary>
    public Font Font { get; set; }
    public Color ForeColor { get; set; } = SystemColors.WindowText;
    /// <summary>Fills the cell when there is no Background.</summary>
    public Color BackColor { get; set; } = SystemColors.Window;
    public DevAge.Drawing.VisualElements.VisualElementBase Background { get; set; }
    public Alignment TextAlignment { get; set; } = Alignment.MiddleLeft;
    public Alignment ImageAlignment { get; set; } = Alignment.MiddleLeft;
  }

  public class ColumnHeader : Cell
  {
    internal static new readonly ColumnHeader Default = new ColumnHeader();

    public ColumnHeader()
    {
      Background = new DevAge.Drawing.VisualElements.ColumnHeader();
      TextAlignment = Alignment.MiddleCenter;
      ImageAlignment = Alignment.MiddleCenter;
    }
  }
}

namespace SourceGrid.Cells.Virtual
{
  /// <summary>Measures and paints any cell from its value, image and view.</summary>
  internal static class CellPainter
  {
    const int Pad = 3, Gap = 3;
    const TextFormatFlags Flags = TextFormatFlags.NoPadding | TextFormatFlags.SingleLine;

    internal static Size Measure(Cell cell, Font gridFont)
    {
      var size = ContentSize(cell, cell.View.Font ?? gridFont);
      return new Size(size.Width + 2 * Pad, size.Height + 2 * Pad);
    }

    static Size ContentSize(Cell cell, Font font)
    {
      var size = TextRenderer.MeasureText(cell.DisplayText, font, Size.Empty, Flags);
      if (cell.Image != null)
        size = new Size(size.Width + cell.Image.Width + Gap, Math.Max(size.Height, cell.Image.Height));
      return size;
    }

    /// <param name="hot">the mouse is over the cell</param>
    /// <param name="focused">the cell is the grid's active cell</param>
    internal static void Draw(Graphics g, Cell cell, Rectangle r, Font gridFont, bool hot, bool selected, bool focused)
    {
      var view = cell.View ?? Views.Cell.Default;
      if (view.Background != null)
        view.Background.Draw(g, r, hot);
      else
        using (var brush = new SolidBrush(view.BackColor))
          g.FillRectangle(brush, r);
      if (!(view.Background is DevAge.Drawing.VisualElements.ColumnHeader))
        using (var pen = new Pen(SystemColors.ControlLight))
          g.DrawLines(pen, new[] { new Point(r.Left, r.Bottom - 1), new Point(r.Right - 1, r.Bottom - 1), new Point(r.Right - 1, r.Top) });

      var font = view.Font ?? gridFont;
      var inner = Rectangle.Inflate(r, -Pad, -Pad);
      var text = cell.DisplayText;
      var textSize = TextRenderer.MeasureText(text, font, Size.Empty, Flags);
      var image = cell.Image;
      if (image != null && text.Length > 0 && view.ImageAlignment == view.TextAlignment)
      {
        // Image and text side by side, aligned as one block.
        var block = Align(inner, ContentSize(cell, font), view.TextAlignment);
        g.DrawImage(image, block.X, block.Y + (block.Height - image.Height) / 2, image.Width, image.Height);
        block.X += image.Width + Gap;
        block.Width -= image.Width + Gap;
        DrawText(g, text, font, Align(block, textSize, Alignment.MiddleLeft), view.ForeColor);
      }
      else
      {
        if (image != null)
          g.DrawImage(image, Align(inner, image.Size, view.ImageAlignment));
        DrawText(g, text, font, Align(inner, textSize, view.TextAlignment), view.ForeColor);
      }

      if (selected)
        using (var brush = new SolidBrush(Color.FromArgb(70, SystemColors.Highlight)))
          g.FillRectangle(brush, r);
      if (focused)
        using (var pen = new Pen(SystemColors.Highlight, 2))
          g.DrawRectangle(pen, r.X + 1, r.Y + 1, r.Width - 3, r.Height - 3);
    }

    static void DrawText(Graphics g, string text, Font font, Rectangle r, Color color)
    {
      TextRenderer.DrawText(g, text, font, r, color, Flags | TextFormatFlags.EndEllipsis);
    }

    /// <summary>A rectangle of the given size placed in area by the alignment, never wider or taller than area.</summary>
    static Rectangle Align(Rectangle area, Size size, Alignment alignment)
    {
      int w = Math.Min(size.Width, area.Width), h = Math.Min(size.Height, area.Height);
      int column = (int)alignment % 3, row = (int)alignment / 3;
      return new Rectangle(area.X + (area.Width - w) * column / 2, area.Y + (area.Height - h) * row / 2, w, h);
    }
  }
}

namespace SourceGrid.Cells.Models
{
  internal static class ValueModel
  {
    /// <summary>
    /// Writes an edited value into the cell at the context. The controllers see it first through
    /// OnValueChanging and may replace it.
    /// </summary>
    internal static void SetValue(CellContext context, object value)
    {
      var e = new ValueChangeEventArgs(value);
      context.Grid.Raise(context.Position, (c, x) => c.OnValueChanging(x, e));
      var cell = context.Cell;
      if (cell != null)
        cell.Value = e.Value;
    }
  }
}
