/*
 * Each image property passes a fixed resource base name to Get, which appends the scale suffix
 * chosen once for the run and looks the result up in the program's resources. Nothing is cached
 * here, so every property read goes back to the resource manager.
 */
using System;
using System.Drawing;
using System.Linq;

namespace DormeMex.Properties
{
    /// <summary>
    /// The program's images by base name. Each image is stored once per screen scale (suffixes
    /// 100 to 350, in percent); the largest variant not above the screen's scale is picked, so a
    /// 96 DPI screen gets the 100 variant and a 144 DPI screen the 150 one.
    /// </summary>
    internal static class ResourceImagesManager
    {
        /// <summary>
        /// Must stay in ascending order: Scale takes the last entry that fits, and that entry is
        /// the largest only because of this order.
        /// </summary>
        static readonly int[] Scales = { 100, 125, 150, 175, 200, 225, 250, 300, 350 };

        /// <summary>
        /// A ScaleValueX(100) of 160 gives 150, and one above 350 gives 350. One below 100 makes
        /// LastOrDefault yield 0, which Math.Max lifts to 100. The value is computed once, when the
        /// type is first used.
        /// </summary>
        static readonly int Scale = Math.Max(Scales[0], Scales.LastOrDefault(s => s <= SimplesNet.DisplaySetting.ScaleValueX(100)));

        static Bitmap Get(string name)
        {
            // The key is the name and the number joined, so Save at scale 125 asks for Save125,
            // and a name ending in an underscore gives keys like OptimizationReport_24_125. A
            // missing key makes GetObject return null, and the cast passes that null on.
            return (Bitmap)Resources.ResourceManager.GetObject(name + Scale, Resources.Culture);
        }

        public static Bitmap AnchorIconPin => Get("AnchorIconPin");
        public static Bitmap AnchorUnpin => Get("AnchorUnpin");
        public static Bitmap autotrade => Get("autotrade");
        public static Bitmap autotradestop => Get("autotradestop");
        public static Bitmap BackTest => Get("BackTest");
        public static Bitmap BackTest_live => Get("BackTest_live");
        public static Bitmap BackTest_stop => Get("BackTest_stop");
        public static Bitmap datarange_tab => Get("datarange_tab");
        public static Bitmap Load => Get("Load");
        public static Bitmap New => Get("New");
        public static Bitmap OptimizationReport_24 => Get("OptimizationReport_24_");
        public static Bitmap Optimize => Get("Optimize");
        public static Bitmap PerfomanceReport_24 => Get("PerfomanceReport_24_");
        public static Bitmap properties_tab => Get("properties_tab");
        public static Bitmap Save => Get("Save");
        public static Bitmap signal => Get("signal");
        public static Bitmap signals => Get("signals");
        public static Bitmap symbollist => Get("symbollist");
        public static Bitmap symbolother => Get("symbolother");
        public static Bitmap Tab_ForwardPerformanceGraph => Get("Tab_ForwardPerformanceGraph_");
        public static Bitmap Tab_FPG_GraphProperties => Get("Tab_FPG_GraphProperties_");
        public static Bitmap Tab_InstrumentList => Get("Tab_InstrumentList_");
        public static Bitmap Tab_PortfolioRTTrading => Get("Tab_PortfolioRTTrading_");
        public static Bitmap Tab_Tracker => Get("Tab_Tracker_");
        public static Bitmap TriangleDown => Get("triangle_down");
        public static Bitmap WFOReport_24 => Get("WFOReport_24_");
    }
}
