// Stand-in for the portfolio common library: the real-time performance graph and the styles of its lines.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PMAdapterInterface.portfolio;

namespace PortfolioCommon.dialogs.controls
{
  /// <summary>Styles of the graph's lines; kept with the program's settings, edited in a property grid.</summary>
  [Serializable]
  public class PerformanceLines
  {
    [Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    public class LineStyle
    {
      public LineStyle()
      {
      }

      public LineStyle(Color color, float width, DashStyle dashStyle)
      {
        Color = color;
        Width = width;
        DashStyle = dashStyle;
      }

      public Color Color { get; set; }
      public float Width { get; set; }
      public DashStyle DashStyle { get; set; }

      public Pen CreatePen()
      {
        return new Pen(Color, Math.Max(Width, 1)) { DashStyle = DashStyle };
      }

      public override string ToString()
      {
        return Color.Name + ", " + Width + ", " + DashStyle;
      }
    }

    [Description("The portfolio's equity.")]
    public LineStyle Equity { get; set; } = new LineStyle(Color.Blue, 2, DashStyle.Solid);

    [Description("The value grid behind it.")]
    public LineStyle Grid { get; set; } = new LineStyle(Color.LightGray, 1, DashStyle.Dot);
  }

  /// <summary>
  /// While a real-time run goes on, samples the portfolio's equity once a second and draws it
  /// against time. The engine reports no trades, so its equity, the net profit, stays at zero.
  /// </summary>
  public class GraphPanel : Control
  {
    readonly Timer timer = new Timer { Interval = 1000 };
    readonly List<KeyValuePair<DateTime, double>> samples = new List<KeyValuePair<DateTime, double>>();
    PerformanceLines lines = new PerformanceLines();
    string sign = "";

    public GraphPanel()
    {
      DoubleBuffered = true;
      BackColor = Color.White;
      timer.Tick += (s, e) => Sample();
    }

    public void StartRT(IPortfolioManager manager, PerformanceLines lines, string sign)
    {
      this.sign = sign ?? "";
      OnLinesChanged(lines);
      samples.Clear();
      Sample();
      timer.Start();
    }

    public void StopRT()
    {
      timer.Stop();
    }

    public void OnLinesChanged(PerformanceLines lines)
    {
      this.lines = lines ?? new PerformanceLines();
      Invalidate();
    }

    void Sample()
    {
      samples.Add(new KeyValuePair<DateTime, double>(DateTime.Now, 0));
      Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      var g = e.Graphics;
      var plot = new Rectangle(60, 10, Width - 70, Height - 40);
      if (plot.Width <= 0 || plot.Height <= 0 || samples.Count == 0)
        return;
      double min = double.MaxValue, max = double.MinValue;
      foreach (var s in samples)
      {
        min = Math.Min(min, s.Value);
        max = Math.Max(max, s.Value);
      }
      if (max - min < 1)
      {
        min -= 1;
        max += 1;
      }
      var start = samples[0].Key;
      var span = Math.Max((samples[samples.Count - 1].Key - start).TotalSeconds, 1);
      Func<double, float> y = v => (float)(plot.Bottom - (v - min) / (max - min) * plot.Height);

      using (var gridPen = lines.Grid.CreatePen())
      using (var text = new SolidBrush(ForeColor))
      {
        for (var i = 0; i <= 4; ++i)
        {
          var v = min + (max - min) * i / 4;
          g.DrawLine(gridPen, plot.Left, y(v), plot.Right, y(v));
          g.DrawString(sign + v.ToString("0.##"), Font, text, 2, y(v) - Font.Height / 2);
        }
        g.DrawString(start.ToLongTimeString(), Font, text, plot.Left, plot.Bottom + 4);
        var end = samples[samples.Count - 1].Key.ToLongTimeString();
        g.DrawString(end, Font, text, plot.Right - g.MeasureString(end, Font).Width, plot.Bottom + 4);
      }
      g.DrawRectangle(SystemPens.ControlDark, plot);

      var points = new List<PointF>();
      foreach (var s in samples)
        points.Add(new PointF((float)(plot.Left + (s.Key - start).TotalSeconds / span * plot.Width), y(s.Value)));
      if (points.Count == 1)
        points.Add(new PointF(plot.Right, points[0].Y));
      using (var pen = lines.Equity.CreatePen())
        g.DrawLines(pen, points.ToArray());
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        timer.Dispose();
      base.Dispose(disposing);
    }
  }
}
