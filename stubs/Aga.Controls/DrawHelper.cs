// Stand-in for the tree control library's drawing helpers: the expand/collapse glyph.
using System.Drawing;

namespace Aga.Controls
{
    public static class DrawHelper
    {
        /// <summary>Draws a 9x9 box centred on the point, with a minus, and a plus when collapsed.</summary>
        public static void DrawPlusMinus(Graphics g, Point center, bool expanded, Color lineColor, Color backColor)
        {
            var box = new Rectangle(center.X - 4, center.Y - 4, 8, 8);
            using (var back = new SolidBrush(backColor))
                g.FillRectangle(back, box);
            using (var pen = new Pen(lineColor))
            {
                g.DrawRectangle(pen, box);
                g.DrawLine(Pens.Black, center.X - 2, center.Y, center.X + 2, center.Y);
                if (!expanded)
                    g.DrawLine(Pens.Black, center.X, center.Y - 2, center.X, center.Y + 2);
            }
        }
    }
}
