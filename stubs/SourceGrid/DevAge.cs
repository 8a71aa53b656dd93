// Stand-in for the DevAge helper library that comes with the grid control: value event arguments,
// alignments, borders and backgrounds that the grid's views draw, and the text box with a button
// that the grid's editor shows.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevAge.ComponentModel
{
  /// <summary>A value on its way into a cell; handlers may replace it.</summary>
  public class ValueEventArgs : EventArgs
  {
    public ValueEventArgs(object value)
    {
      Value = value;
    }

    public object Value { get; set; }
  }

  /// <summary>A value about to be stored into a cell; handlers may replace it.</summary>
  public class ValueChangeEventArgs : ValueEventArgs
  {
    public ValueChangeEventArgs(object value) : base(value)
    {
    }
  }
}

namespace DevAge.Drawing
{
  /// <summary>Where content sits in a cell: row (top, middle, bottom) times column (left, center, right).</summary>
  public enum ContentAlignment
  {
    TopLeft, TopCenter, TopRight,
    MiddleLeft, MiddleCenter, MiddleRight,
    BottomLeft, BottomCenter, BottomRight
  }

  public enum BackgroundColorStyle
  {
    Solid,
    Linear
  }

  public class BorderLine
  {
    public BorderLine(Color color)
    {
      Color = color;
    }

    internal Color Color { get; }
  }

  /// <summary>
  /// The lines of a cell: each cell draws its bottom (horizontal) and right (vertical) line, so
  /// neighbouring cells share one line.
  /// </summary>
  public class RectangleBorder
  {
    readonly BorderLine horizontal, vertical;

    public RectangleBorder(BorderLine horizontal, BorderLine vertical)
    {
      this.horizontal = horizontal;
      this.vertical = vertical;
    }

    internal void Draw(Graphics g, Rectangle r)
    {
      using (var pen = new Pen(horizontal.Color))
        g.DrawLine(pen, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
      using (var pen = new Pen(vertical.Color))
        g.DrawLine(pen, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
    }
  }
}

namespace DevAge.Drawing.VisualElements
{
  /// <summary>A background that a view paints behind a cell's content.</summary>
  public abstract class VisualElementBase
  {
    /// <param name="hot">the mouse is over the cell</param>
    internal abstract void Draw(Graphics g, Rectangle r, bool hot);
  }

  public class BackgroundLinearGradient : VisualElementBase
  {
    readonly Color first, second;
    readonly float angle;

    public BackgroundLinearGradient(Color first, Color second, float angle)
    {
      this.first = first;
      this.second = second;
      this.angle = angle;
    }

    internal override void Draw(Graphics g, Rectangle r, bool hot)
    {
      using (var brush = new LinearGradientBrush(r, first, second, angle))
        g.FillRectangle(brush, r);
    }
  }

  /// <summary>A header's look: solid or shaded from light at the top, lighter under the mouse, with its border.</summary>
  public class ColumnHeader : VisualElementBase
  {
    public RectangleBorder Border { get; set; } =
      new RectangleBorder(new BorderLine(SystemColors.ControlDark), new BorderLine(SystemColors.ControlDark));
    public Color BackColor { get; set; } = SystemColors.Control;
    public BackgroundColorStyle BackgroundColorStyle { get; set; } = BackgroundColorStyle.Linear;

    internal override void Draw(Graphics g, Rectangle r, bool hot)
    {
      var back = hot ? ControlPaint.Light(BackColor) : BackColor;
      using (Brush brush = BackgroundColorStyle == BackgroundColorStyle.Linear
               ? new LinearGradientBrush(r, ControlPaint.LightLight(back), back, 90f)
               : (Brush)new SolidBrush(back))
        g.FillRectangle(brush, r);
      Border?.Draw(g, r);
    }
  }
}

namespace DevAge.Windows.Forms
{
  /// <summary>A borderless text box with a "..." button on its right; the button raises DialogOpen.</summary>
  public class DevAgeTextBoxButton : UserControl
  {
    public DevAgeTextBoxButton()
    {
      TextBox = new TextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None };
      var button = new Button { Text = "...", Dock = DockStyle.Right, Width = 22, TabStop = false };
      button.Click += (s, e) => DialogOpen?.Invoke(this, EventArgs.Empty);
      Controls.Add(TextBox);
      Controls.Add(button);
      BackColor = SystemColors.Window;
    }

    public event EventHandler DialogOpen;

    public TextBox TextBox { get; }

    /// <summary>The text shown; set from any value through its text.</summary>
    public object Value
    {
      get { return TextBox.Text; }
      set { TextBox.Text = value == null ? "" : value.ToString(); }
    }

    /// <summary>Offered the command keys first (the grid's editor: Enter, Escape, Up, Down); true when taken.</summary>
    internal Func<Keys, bool> CommandKey;

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      return (CommandKey != null && CommandKey(keyData)) || base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);
      TextBox.Focus();
    }
  }
}
