// Stand-in for the SimplesNet helpers library: scaling of pixel sizes to the screen's DPI.
using System;
using System.Drawing;

namespace SimplesNet
{
    public static class DisplaySetting
    {
        const float DefaultDpi = 96f;
        static readonly Lazy<SizeF> dpi = new Lazy<SizeF>(() =>
        {
            using (var g = Graphics.FromHwnd(IntPtr.Zero))
                return new SizeF(g.DpiX, g.DpiY);
        });

        public static bool isDefaultDPI()
        {
            return dpi.Value.Width == DefaultDpi && dpi.Value.Height == DefaultDpi;
        }

        /// <summary>A size in pixels at 96 DPI, scaled to the screen's horizontal DPI.</summary>
        public static int ScaleValueX(int value)
        {
            return (int)Math.Round(value * dpi.Value.Width / DefaultDpi);
        }

        public static int ScaleValueY(int value)
        {
            return (int)Math.Round(value * dpi.Value.Height / DefaultDpi);
        }
    }
}
