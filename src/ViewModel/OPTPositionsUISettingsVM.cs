/*
 * Appearance view model for the positions grid. It takes its group name from
 * ResourceStr.PositionsAppearance, binds to the shared OPTPosition_Grid settings of
 * GlobalSettings.Instance, and lists the grid's columns.
 */
using System.Collections.ObjectModel;

using PowerLanguage.TradeManager;

using DormeMex.Strings;

namespace DormeMex.ViewModel
{
    public class OPTPositionsUISettingsVM : BaseGridUISettings
    {
        public override ObservableCollection<ColumnUISettings> ColumnsUI { get; protected set; }

        public OPTPositionsUISettingsVM()
            : base(ResourceStr.PositionsAppearance, GlobalSettings.Instance.OPTPosition_Grid)
        {
            // Settings is already set by the base constructor at this point. Each of the 13
            // entries pairs a localized caption with the column settings found in Settings by its
            // key string, and this list order is the order of ColumnsUI.
            ColumnsUI = new ObservableCollection<ColumnUISettings>{
                new ColumnUISettings(ResourceStr.Profile, Settings["Profile"]),
                new ColumnUISettings(ResourceStr.Account, Settings["Account"]),
                new ColumnUISettings(ResourceStr.Instrument, Settings["Instrument"]),
                new ColumnUISettings(ResourceStr.FlatPosition, Settings["FlatPosition"]),
                new ColumnUISettings(ResourceStr.LongPosition, Settings["LongPosition"]),
                new ColumnUISettings(ResourceStr.ShortPosition, Settings["ShortPosition"]),
                new ColumnUISettings(ResourceStr.FlatQuantity, Settings["FlatQuantity"]),
                new ColumnUISettings(ResourceStr.PositiveQuantity, Settings["PositiveQuantity"]),
                new ColumnUISettings(ResourceStr.NegativeQuantity, Settings["NegativeQuantity"]),
                new ColumnUISettings(ResourceStr.AveragePrice, Settings["AveragePrice"]),
                new ColumnUISettings(ResourceStr.FlatOpenPL, Settings["FlatOpenPL"]),
                new ColumnUISettings(ResourceStr.PositiveOpenPL, Settings["PositiveOpenPL"]),
                new ColumnUISettings(ResourceStr.NegativeOpenPL, Settings["NegativeOpenPL"]),
            };
        }

    }
}
