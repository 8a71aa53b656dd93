// Stand-in for a DockPanelSuite theme package: a plain theme drawn with system colours that shows,
// tabs, docks, floats, auto-hides and closes DockContent windows.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using static WeifenLuo.WinFormsUI.Docking.DockPanelExtender;

namespace DockPanelTheme
{
    /// <summary>Give it to a DockPanel's Theme before any content is shown there.</summary>
    public class PlainTheme : ThemeBase
    {
        /// <summary>
        /// Only the extender's factories are set here; the parts draw with system colours instead
        /// of the colour palette that the themes packaged with DockPanelSuite use.
        /// </summary>
        public PlainTheme()
        {
            var parts = new Parts();
            Extender.AutoHideStripFactory = parts;
            Extender.AutoHideWindowFactory = parts;
            Extender.DockIndicatorFactory = parts;
            Extender.DockOutlineFactory = parts;
            Extender.DockPaneCaptionFactory = parts;
            Extender.DockPaneSplitterControlFactory = parts;
            Extender.DockPaneStripFactory = parts;
            Extender.DockWindowFactory = parts;
            Extender.PaneIndicatorFactory = parts;
            Extender.PanelIndicatorFactory = parts;
            Extender.WindowSplitterControlFactory = parts;
        }
    }

    class Parts : IAutoHideStripFactory, IAutoHideWindowFactory, IDockIndicatorFactory, IDockOutlineFactory,
        IDockPaneCaptionFactory, IDockPaneSplitterControlFactory, IDockPaneStripFactory, IDockWindowFactory,
        IPaneIndicatorFactory, IPanelIndicatorFactory, IWindowSplitterControlFactory
    {
        public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) => new AutoHideStrip(panel);
        public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) => new AutoHideWindow(panel);
        public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler handler) => new DockPanel.DockDragHandler.DockIndicator(handler);
        public DockOutlineBase CreateDockOutline() => new Outline();
        public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) => new Caption(pane);
        public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) => new DockPane.SplitterControlBase(pane);
        public DockPaneStripBase CreateDockPaneStrip(DockPane pane) => new Strip(pane);
        public DockWindow CreateDockWindow(DockPanel panel, DockState state) => new Window(panel, state);
        public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) => new PaneIndicator();
        public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle side, ThemeBase theme) => new PanelIndicator(side);
        public SplitterBase CreateSplitterControl(ISplitterHost host) => new SplitterBase();
    }

    class Window : DockWindow
    {
        public Window(DockPanel panel, DockState state) : base(panel, state) { }
    }

    /// <summary>
    /// The panel an auto-hidden window slides out in: the splitter on its inner edge, the active
    /// pane in the rest, the other panes out of sight.
    /// </summary>
    class AutoHideWindow : DockPanel.AutoHideWindowControl
    {
        public AutoHideWindow(DockPanel panel) : base(panel) { }

        protected override void OnLayout(LayoutEventArgs e)
        {
            var state = DockState;
            m_splitter.Dock = state == DockState.DockLeftAutoHide ? DockStyle.Right : state == DockState.DockRightAutoHide ? DockStyle.Left
                : state == DockState.DockTopAutoHide ? DockStyle.Bottom : DockStyle.Top;
            var shown = DisplayingRectangle;
            foreach (var pane in Controls.OfType<DockPane>())
                pane.Bounds = pane == ActivePane ? shown : new Rectangle(-shown.Width, shown.Y, shown.Width, shown.Height);
            base.OnLayout(e);
        }
    }

    static class Draw
    {
        public const TextFormatFlags Centered = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine;

        public static string TabText(IDockContent content) => content.DockHandler.TabText ?? content.DockHandler.Form.Text;

        public static void Cross(Graphics g, Rectangle r, Color color)
        {
            r.Inflate(-r.Width / 3, -r.Height / 3);
            using (var pen = new Pen(color, 2))
            {
                g.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
                g.DrawLine(pen, r.Left, r.Bottom, r.Right, r.Top);
            }
        }

        /// <summary>A drop target: a box with the part it docks to filled in.</summary>
        public static void Target(Graphics g, Rectangle r, DockStyle side, bool hot)
        {
            g.FillRectangle(hot ? SystemBrushes.Highlight : SystemBrushes.Window, r);
            g.DrawRectangle(SystemPens.ControlDarkDark, r.X, r.Y, r.Width - 1, r.Height - 1);
            var inner = Rectangle.Inflate(r, -5, -5);
            var part = side == DockStyle.Left ? new Rectangle(inner.X, inner.Y, inner.Width / 3, inner.Height)
                : side == DockStyle.Right ? new Rectangle(inner.Right - inner.Width / 3, inner.Y, inner.Width / 3, inner.Height)
                : side == DockStyle.Top ? new Rectangle(inner.X, inner.Y, inner.Width, inner.Height / 3)
                : side == DockStyle.Bottom ? new Rectangle(inner.X, inner.Bottom - inner.Height / 3, inner.Width, inner.Height / 3)
                : inner;
            g.DrawRectangle(SystemPens.ControlDark, inner);
            g.FillRectangle(hot ? SystemBrushes.HighlightText : SystemBrushes.ActiveCaption, part);
        }
    }

    /// <summary>A small button in a caption that draws itself and runs an action on click.</summary>
    class Glyph : Control
    {
        readonly Caption caption;
        readonly System.Action<Graphics, Rectangle> paint;

        public Glyph(Caption caption, System.Action<Graphics, Rectangle> paint, System.Action click)
        {
            this.caption = caption;
            this.paint = paint;
            Click += (s, e) => click();
            Cursor = Cursors.Default;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(ClientRectangle.Contains(PointToClient(MousePosition)) ? SystemColors.ControlLight : caption.Back);
            paint(e.Graphics, ClientRectangle);
        }

        protected override void OnMouseEnter(System.EventArgs e) { base.OnMouseEnter(e); Invalidate(); }
        protected override void OnMouseLeave(System.EventArgs e) { base.OnMouseLeave(e); Invalidate(); }
    }

    /// <summary>A tool window's title bar: its text, an auto-hide pin and a close button.</summary>
    class Caption : DockPaneCaptionBase
    {
        readonly Glyph close, pin;

        public Caption(DockPane pane) : base(pane)
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            close = new Glyph(this, (g, r) => Draw.Cross(g, r, TextColor), () => DockPane.CloseActiveContent());
            pin = new Glyph(this, DrawPin, () => DockPane.DockState = DockHelper.ToggleAutoHideState(DockPane.DockState));
            Controls.Add(close);
            Controls.Add(pin);
        }

        public Color Back => DockPane.IsActivated ? SystemColors.ActiveCaption : SystemColors.InactiveCaption;

        Color TextColor => DockPane.IsActivated ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText;

        void DrawPin(Graphics g, Rectangle r)
        {
            r.Inflate(-r.Width / 3, -r.Height / 4);
            using (var pen = new Pen(TextColor))
            {
                if (DockPane.IsAutoHide)
                {
                    // Lying pin: the window slides out and hides again.
                    g.DrawRectangle(pen, r.X + r.Width / 3, r.Y + r.Height / 4, r.Width * 2 / 3, r.Height / 2);
                    g.DrawLine(pen, r.X, r.Y + r.Height / 2, r.X + r.Width / 3, r.Y + r.Height / 2);
                }
                else
                {
                    g.DrawRectangle(pen, r.X + r.Width / 4, r.Y, r.Width / 2, r.Height * 2 / 3);
                    g.DrawLine(pen, r.X + r.Width / 2, r.Y + r.Height * 2 / 3, r.X + r.Width / 2, r.Bottom);
                }
            }
        }

        protected override int MeasureHeight() => Font.Height + 6;

        protected override void OnRefreshChanges()
        {
            PerformLayout();
            Invalidate(true);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            var content = DockPane.ActiveContent;
            int size = Height - 2;
            close.Bounds = new Rectangle(Width - size - 1, 1, size, size);
            // Visible reads false while the window is not shown yet: the layout keeps its own answer.
            bool closeShown = content != null && content.DockHandler.CloseButtonVisible;
            close.Visible = closeShown;
            close.Enabled = content != null && content.DockHandler.CloseButton;
            pin.Bounds = new Rectangle((closeShown ? close.Left : Width) - size - 1, 1, size, size);
            pin.Visible = !DockPane.IsFloat;
            base.OnLayout(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Back);
            var textBounds = new Rectangle(4, 0, (pin.Visible ? pin.Left : Width) - 4, Height);
            TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, textBounds, TextColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
        }
    }

    /// <summary>
    /// The tabs of a pane: documents on top with a close button at the right end, tool windows at
    /// the bottom, shown only when the pane holds more than one. Tabs shrink so all stay visible.
    /// </summary>
    class Strip : DockPaneStripBase
    {
        public Strip(DockPane pane) : base(pane)
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        bool IsDocument => Appearance == DockPane.AppearanceStyle.Document;

        Rectangle CloseBounds => IsDocument ? new Rectangle(Width - Height, 0, Height, Height) : Rectangle.Empty;

        protected override int MeasureHeight() => IsDocument || Tabs.Count > 1 ? Font.Height + 8 : 0;

        void Arrange()
        {
            int x = 2, room = (IsDocument ? CloseBounds.Left : Width) - 2 * x;
            var widths = Tabs.Select(t => TextRenderer.MeasureText(Draw.TabText(t.Content), Font).Width + 16).ToArray();
            int total = widths.Sum();
            for (int i = 0; i < widths.Length; i++)
            {
                // Tabs shrink to fit instead of scrolling as the packaged DockPanelSuite strips
                // do. With room 200 and measured widths 150 and 100 (total 250), the tabs get
                // 150*200/250 = 120 and 100*200/250 = 80.
                int width = total > room ? System.Math.Max(1, widths[i] * room / total) : widths[i];
                Tabs[i].Rectangle = new Rectangle(x, 0, width, Height);
                x += width;
            }
        }

        protected override Rectangle GetTabBounds(Tab tab)
        {
            Arrange();
            return tab.Rectangle ?? Rectangle.Empty;
        }

        protected override int HitTest(Point point)
        {
            Arrange();
            for (int i = 0; i < Tabs.Count; i++)
                if (Tabs[i].Rectangle.Value.Contains(point))
                    return i;
            return -1;
        }

        /// <summary>
        /// Left empty because Arrange already fits every tab inside the strip, so there is no
        /// scroll position to change. The packaged DockPanelSuite strips scroll here to bring the
        /// tab into view.
        /// </summary>
        protected override void EnsureTabVisible(IDockContent content)
        {
        }

        public override GraphicsPath GetOutline(int index)
        {
            var path = new GraphicsPath();
            path.AddRectangle(RectangleToScreen(GetTabBounds(Tabs[index])));
            return path;
        }

        protected override void OnRefreshChanges() => Invalidate();

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            var active = DockPane.ActiveContent;
            if (e.Button == MouseButtons.Left && CloseBounds.Contains(e.Location) && active != null && active.DockHandler.CloseButton)
                TryCloseTab(Tabs.IndexOf(active));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Arrange();
            var g = e.Graphics;
            g.Clear(SystemColors.Control);
            g.DrawLine(SystemPens.ControlDark, 0, IsDocument ? Height - 1 : 0, Width, IsDocument ? Height - 1 : 0);
            foreach (Tab tab in Tabs)
            {
                var r = tab.Rectangle.Value;
                bool active = tab.Content == DockPane.ActiveContent;
                if (active)
                {
                    g.FillRectangle(SystemBrushes.Window, r);
                    if (DockPane.IsActivated)
                        g.FillRectangle(SystemBrushes.Highlight, r.X, IsDocument ? r.Y : r.Bottom - 3, r.Width, 3);
                }
                g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                TextRenderer.DrawText(g, Draw.TabText(tab.Content), Font, r, SystemColors.ControlText, Draw.Centered);
            }
            if (IsDocument && DockPane.ActiveContent != null && DockPane.ActiveContent.DockHandler.CloseButtonVisible)
                Draw.Cross(g, CloseBounds, SystemColors.ControlText);
        }
    }

    /// <summary>The tabs of auto-hidden windows along the panel's edges; vertical on the left and right.</summary>
    class AutoHideStrip : AutoHideStripBase
    {
        static readonly DockState[] Sides = { DockState.DockTopAutoHide, DockState.DockBottomAutoHide, DockState.DockLeftAutoHide, DockState.DockRightAutoHide };

        public AutoHideStrip(DockPanel panel) : base(panel)
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            // The strip spans the whole panel and relies on its Region to let the dock windows
            // show through; Mono's X11 driver ignores regions of child windows, so the strip is
            // kept behind them instead (the panel's padding keeps its tab bands uncovered).
            panel.Layout += (s, e) =>
            {
                if (Parent != null && Parent.Controls.GetChildIndex(this) < Parent.Controls.Count - 1)
                    SendToBack();
            };
        }

        protected override int MeasureHeight() => Font.Height + 8;

        IEnumerable<(IDockContent content, Rectangle bounds, bool vertical)> Arrange()
        {
            foreach (var side in Sides)
            {
                var strip = GetTabStripRectangle(side);
                bool vertical = side == DockState.DockLeftAutoHide || side == DockState.DockRightAutoHide;
                int at = vertical ? strip.Top : strip.Left;
                foreach (Pane pane in GetPanes(side))
                {
                    foreach (Tab tab in pane.AutoHideTabs)
                    {
                        int length = TextRenderer.MeasureText(Draw.TabText(tab.Content), Font).Width + 16;
                        yield return (tab.Content, vertical ? new Rectangle(strip.X, at, strip.Width, length) : new Rectangle(at, strip.Y, length, strip.Height), vertical);
                        at += length;
                    }
                    at += 8;
                }
            }
        }

        protected override Rectangle GetTabBounds(Tab tab) => Arrange().FirstOrDefault(t => t.content == tab.Content).bounds;

        protected override IDockContent HitTest(Point point) => Arrange().FirstOrDefault(t => t.bounds.Contains(point)).content;

        protected override void OnRefreshChanges() => Invalidate();

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(SystemColors.Control);
            foreach (var tab in Arrange())
            {
                var r = tab.bounds;
                g.FillRectangle(tab.content == DockPanel.ActiveAutoHideContent ? SystemBrushes.Window : SystemBrushes.ControlLight, r);
                g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                if (!tab.vertical)
                {
                    TextRenderer.DrawText(g, Draw.TabText(tab.content), Font, r, SystemColors.ControlText, Draw.Centered);
                    continue;
                }
                var state = g.Save();
                g.TranslateTransform(r.Right, r.Top);
                g.RotateTransform(90);
                TextRenderer.DrawText(g, Draw.TabText(tab.content), Font, new Rectangle(0, 0, r.Height, r.Width), SystemColors.ControlText, Draw.Centered);
                g.Restore(state);
            }
        }
    }

    /// <summary>A frame over the place where a dragged window would land.</summary>
    class Outline : DockOutlineBase
    {
        DragForm frame;

        /// <summary>
        /// The outline is a hollow highlight frame: the region cuts out all but a 4-pixel border.
        /// DockPanelSuite's default outline shows a half-transparent filled form instead.
        /// </summary>
        protected override void OnShow()
        {
            var r = Target();
            if (r.IsEmpty)
            {
                OnClose();
                return;
            }
            if (frame == null || frame.IsDisposed)
                frame = new DragForm { BackColor = SystemColors.Highlight };
            frame.Bounds = r;
            var region = new Region(new Rectangle(Point.Empty, r.Size));
            region.Exclude(new Rectangle(4, 4, r.Width - 8, r.Height - 8));
            frame.Region = region;
            frame.Show(false);
        }

        protected override void OnClose()
        {
            frame?.Dispose();
            frame = null;
        }

        Rectangle Target()
        {
            if (DockTo == null)
                return FloatWindowBounds;
            Rectangle area;
            int share;
            if (DockTo is DockPane pane)
            {
                area = pane.RectangleToScreen(pane.ClientRectangle);
                share = 2;
            }
            else
            {
                var panel = (DockPanel)DockTo;
                area = panel.RectangleToScreen(FlagFullEdge ? panel.DockArea : panel.DocumentWindowBounds);
                share = 4;
            }
            switch (Dock)
            {
                case DockStyle.Left: return new Rectangle(area.X, area.Y, area.Width / share, area.Height);
                case DockStyle.Right: return new Rectangle(area.Right - area.Width / share, area.Y, area.Width / share, area.Height);
                case DockStyle.Top: return new Rectangle(area.X, area.Y, area.Width, area.Height / share);
                case DockStyle.Bottom: return new Rectangle(area.X, area.Bottom - area.Height / share, area.Width, area.Height / share);
                case DockStyle.Fill: return area;
                default: return Rectangle.Empty;
            }
        }
    }

    /// <summary>The cross of five drop targets shown over the pane under the mouse.</summary>
    class PaneIndicator : Control, DockPanel.IPaneIndicator
    {
        const int Cell = 28;
        static readonly (DockStyle side, Rectangle bounds)[] Cells =
        {
            (DockStyle.Top, new Rectangle(Cell, 0, Cell, Cell)), (DockStyle.Left, new Rectangle(0, Cell, Cell, Cell)),
            (DockStyle.Fill, new Rectangle(Cell, Cell, Cell, Cell)), (DockStyle.Right, new Rectangle(2 * Cell, Cell, Cell, Cell)),
            (DockStyle.Bottom, new Rectangle(Cell, 2 * Cell, Cell, Cell)),
        };
        DockStyle status;

        public PaneIndicator()
        {
            Size = new Size(3 * Cell, 3 * Cell);
            DisplayingGraphicsPath = new GraphicsPath();
            foreach (var c in Cells)
                DisplayingGraphicsPath.AddRectangle(c.bounds);
        }

        public GraphicsPath DisplayingGraphicsPath { get; }

        public DockStyle Status
        {
            get => status;
            set { status = value; Invalidate(); }
        }

        public DockStyle HitTest(Point point)
        {
            var p = PointToClient(point);
            return Visible ? Cells.FirstOrDefault(c => c.bounds.Contains(p)).side : DockStyle.None;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            foreach (var c in Cells)
                Draw.Target(e.Graphics, c.bounds, c.side, c.side == status);
        }
    }

    /// <summary>One drop target at an edge (or the middle) of the whole panel.</summary>
    class PanelIndicator : Control, DockPanel.IPanelIndicator
    {
        readonly DockStyle side;
        DockStyle status;

        public PanelIndicator(DockStyle side)
        {
            this.side = side;
            Size = new Size(28, 28);
        }

        public DockStyle Status
        {
            get => status;
            set { status = value; Invalidate(); }
        }

        public DockStyle HitTest(Point point) => Visible && ClientRectangle.Contains(PointToClient(point)) ? side : DockStyle.None;

        protected override void OnPaint(PaintEventArgs e) => Draw.Target(e.Graphics, ClientRectangle, side, status == side);
    }
}
