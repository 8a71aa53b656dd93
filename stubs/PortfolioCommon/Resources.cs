// Stand-in for the portfolio common library: its strings and images, and putting an image with text in a grid cell.
using System.Drawing;
using SourceGrid.Cells;

namespace PortfolioCommon.Properties
{
  public static class Resources
  {
    public static string MainForm_toolStripMenuRecentPortfolio_DropDownOpening__Empty_
    {
      get { return "(Empty)"; }
    }
  }

  /// <summary>Images: blank placeholders.</summary>
  public static class ResourceImagesManager
  {
    public static Bitmap strategy { get; } = new Bitmap(16, 16);
    public static Bitmap symbol { get; } = new Bitmap(16, 16);
  }
}

namespace PortfolioCommon
{
  public static class _SourceGridExt_
  {
    /// <summary>Shows image next to text in the cell, the image scaled to the height of font's lines.</summary>
    public static void SetImageAndText(this Cell cell, Image image, string text, Font font)
    {
      if (image != null && image.Height != font.Height)
        image = new Bitmap(image, image.Width * font.Height / image.Height, font.Height);
      cell.Image = image;
      cell.Value = text;
    }
  }
}
