/*
 * Builds the appearance settings for a real-time grid whose title and settings registry are both
 * given by the caller, so the same class can serve different grids. The constructor hands both to
 * the base class, then fills ColumnsUI with 16 fixed rows. Each row pairs a ResourceStr caption
 * with the Settings entry stored under the matching key.
 */
using System.Collections.ObjectModel;
using DormeMex.Strings;
using SimplesNet.GridUISettings;

namespace DormeMex.ViewModel
{
    public class RTUISettingsVM : BaseGridUISettings
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса "RTUIViewModel".
        /// </summary>
        public RTUISettingsVM(string name, GridSettingsRegistry settings)
            : base(name, settings)
        {
            // Most values come as Flat, Positive and Negative triples. Position uses Flat, Long
            // and Short instead, and RiskCapital has only Flat and Positive. Instrument and
            // CustomText stand alone. Any registry passed in is read at all 16 keys during
            // construction.
            ColumnsUI = new ObservableCollection<ColumnUISettings>
                            {
                                new ColumnUISettings(ResourceStr.Instrument, Settings["Instrument"]),
                                new ColumnUISettings(ResourceStr.FlatPosition, Settings["FlatPosition"]),
                                new ColumnUISettings(ResourceStr.LongPosition, Settings["LongPosition"]),
                                new ColumnUISettings(ResourceStr.ShortPosition, Settings["ShortPosition"]),
                                new ColumnUISettings(ResourceStr.FlatOpenPL, Settings["FlatOpenPL"]),
                                new ColumnUISettings(ResourceStr.PositiveOpenPL, Settings["PositiveOpenPL"]),
                                new ColumnUISettings(ResourceStr.NegativeOpenPL, Settings["NegativeOpenPL"]),
                                new ColumnUISettings(ResourceStr.FlatNetProfit, Settings["FlatNetProfit"]),
                                new ColumnUISettings(ResourceStr.PositiveNetProfit, Settings["PositiveNetProfit"]),
                                new ColumnUISettings(ResourceStr.NegativeNetProfit, Settings["NegativeNetProfit"]),
                                new ColumnUISettings(ResourceStr.FlatRiskCapital, Settings["FlatRiskCapital"]),
                                new ColumnUISettings(ResourceStr.PositiveRiskCapital, Settings["PositiveRiskCapital"]),
                                new ColumnUISettings(ResourceStr.FlatEquity, Settings["FlatEquity"]),
                                new ColumnUISettings(ResourceStr.PositiveEquity, Settings["PositiveEquity"]),
                                new ColumnUISettings(ResourceStr.NegativeEquity, Settings["NegativeEquity"]),
                                new ColumnUISettings(ResourceStr.CustomText, Settings["CustomText"])
                            };
        }

        public override ObservableCollection<ColumnUISettings> ColumnsUI { get; protected set; }
    }
}
