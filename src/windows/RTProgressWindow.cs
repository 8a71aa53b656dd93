using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DormeMex.Properties;
using DormeMex.Strings;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;
using PortfolioCommon;
using SimplesNet.GridUISettings;

namespace DormeMex.windows
{
	/// <summary>
	/// Dock window of a real-time backtest or autotrading run: one row per tradeable symbol of the
	/// enabled strategies, in the columns of the run's progress grid (ViewModel/RTUISettingsVM) and
	/// drawn with that grid's appearance settings. The engine fills the values while it runs.
	/// </summary>
	public class RTProgressWindow : DockContentSpec
	{
		private readonly ListView list;

		public RTProgressWindow(MainForm _mainForm)
		{
			Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
			list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true, Name = "list" };
			foreach (string column in new[] { ResourceStr.Instrument, "Position", "Open P/L", "Net Profit", "Risk Capital", "Equity", ResourceStr.CustomText })
				list.Columns.Add(column, 100);
			Controls.Add(list);
			Name = "RTProgressWindow";
			TabText = Text = ResourceStr.RTProgressMenu;
			Icon = Icon.FromHandle(ResourceImagesManager.Tab_PortfolioRTTrading.GetHicon());
			InitGlobalHotKeys(_mainForm);
		}

		public void StartRT(Mode mode, IPortfolioManager manager)
		{
			TabText = Text = mode == Mode.Autotrading ? ResourceStr.ATProgressMenu : ResourceStr.RTProgressMenu;
			GridSettingsRegistry settings = mode == Mode.Autotrading ? GlobalSettings.Instance.AutoTrading_Grid : GlobalSettings.Instance.RTBackTest_Grid;
			list.Font = new Font(settings.FontNameData, settings.FontSizeData, settings.FontBoldData ? FontStyle.Bold : FontStyle.Regular);
			list.ForeColor = settings["Instrument"].ForeColor;
			list.BackColor = settings["Instrument"].BackColor;
			list.Items.Clear();
			foreach (IPortfolioStrategy strategy in manager.Strategies)
			{
				if (!strategy.Enabled)
					continue;
				for (int row = 0; row < strategy.Grid.RowCount; row++)
				{
					string symbol = strategy.Grid.Strings[row, 0];
					if (!string.IsNullOrEmpty(symbol))
						list.Items.Add(new ListViewItem(new[] { symbol, "", "", "", "", "", "" }));
				}
			}
		}

		public void StopRT()
		{
			list.Items.Clear();
		}
	}
}
