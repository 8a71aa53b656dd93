using System.Collections.ObjectModel;
using DormeMex.Strings;
using PortfolioCommon;

namespace DormeMex.ViewModel
{
	/// <summary>
	/// The appearance settings that the Preferences dialog edits: the progress grids of real-time
	/// backtesting and of autotrading, and the orders, logs and positions grids under one group.
	/// Each operation goes to every group and subgroup.
	/// </summary>
	public class AppearanceVM
	{
		public static readonly string RegistryPath = @"Software\AlviZo\Appearance";

		public AppearanceVM()
		{
			var opt = new GroupUISettings(ResourceStr.OPTAppearance);
			opt.AddChildren(new BaseGroupUISettings[] { new OPTOrdersUISettingsVM(), new OPTLogsUISettingsVM(), new OPTPositionsUISettingsVM() });
			Groups = new ObservableCollection<BaseGroupUISettings>
			{
				new RTUISettingsVM(ResourceStr.RTBackTestAppearance, GlobalSettings.Instance.RTBackTest_Grid),
				new RTUISettingsVM(ResourceStr.AutoTradingAppearance, GlobalSettings.Instance.AutoTrading_Grid),
				opt
			};
		}

		public ObservableCollection<BaseGroupUISettings> Groups { get; private set; }

		public void ApplyAndSave()
		{
			foreach (var group in BaseGroupUISettings.GetFlatList(Groups))
				group.ApplyAndSave(true);
		}

		public void Revert()
		{
			foreach (var group in BaseGroupUISettings.GetFlatList(Groups))
				group.Revert(true, true);
		}

		public void InitToDefault()
		{
			foreach (var group in BaseGroupUISettings.GetFlatList(Groups))
				group.InitToDefault(true, true);
		}
	}
}
