/*
 * Creates a dock window filled by a single GridPortfolio control, gives it its name, tab text and
 * icon, and registers the main form's global hot keys. The Grid property then exposes that
 * control.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DormeMex.Controls;
using DormeMex.Properties;

namespace DormeMex.windows
{
	/// <summary>
	/// Dock window of the symbol grid; GridView fills and drives the grid.
	/// </summary>
	public class GridWindow : DockContentSpec
	{
		private readonly GridPortfolio grid;

		public GridWindow(MainForm _mainForm)
		{
			Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
			grid = new GridPortfolio { Dock = DockStyle.Fill, Name = "grid" };
			Controls.Add(grid);
			Name = "GridWindow";
			TabText = Text = "Symbol List";
			Icon = Icon.FromHandle(ResourceImagesManager.Tab_InstrumentList.GetHicon());
			InitGlobalHotKeys(_mainForm);
		}

		/// <summary>
		/// Returns the control built in the constructor; the readonly field means it is never
		/// replaced.
		/// </summary>
		public GridPortfolio Grid { get { return grid; } }
	}
}
