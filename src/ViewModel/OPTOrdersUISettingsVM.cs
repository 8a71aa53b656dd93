/*
 * Supplies the appearance settings page for the OPT orders grid. The base class receives the
 * orders-appearance title and the OPTOrders_Grid registry from the global settings instance. The
 * constructor then fills ColumnsUI with one ColumnUISettings per registry key. Each one pairs a
 * localized caption from ResourceStr with the Settings entry looked up by the key string. The list
 * is fixed in code, so the page offers exactly these rows in this order.
 */
using System.Collections.ObjectModel;
using DormeMex.Strings;

namespace DormeMex.ViewModel
{
    /// <summary>
    /// RTUISettingsVM is told its name and registry by the caller, but this view model chooses both
    /// itself. Every instance is therefore bound to whatever GlobalSettings.Instance.OPTOrders_Grid
    /// returns.
    /// </summary>
    public class OPTOrdersUISettingsVM : BaseGridUISettings
    {
        /// <summary>
        /// Конструктор. Указываются заголовки, которые будут отображаться в настройках UI.
        /// Создаются ВСЕ ColumnUISettings хардкодом
        /// </summary>
        public OPTOrdersUISettingsVM() : base(ResourceStr.OrdersAppearance, PowerLanguage.TradeManager.GlobalSettings.Instance.OPTOrders_Grid)
        {
            // The 44 entries run in groups by key. First come nine general keys from Generated to
            // Workspace, then BuyAction and SellAction, then eleven keys ending in State and five
            // ending in Category. Next are seven ending in TIF, then Quantity, and filled and left
            // quantities, each in a Flat and a Positive form. Stop, Limit, Filled, BrokerOrderID
            // and OCOID close the list. The key string and the caption are separate: changing a
            // caption leaves the stored setting alone, while changing a key points the row at a
            // different setting.
            ColumnsUI = new ObservableCollection<ColumnUISettings>
                            {
                                new ColumnUISettings(ResourceStr.Generated,        Settings["Generated"]),
                                new ColumnUISettings(ResourceStr.FilledCanceled,   Settings["FilledCanceled"]),
                                new ColumnUISettings(ResourceStr.Account,          Settings["Account"]),
                                new ColumnUISettings(ResourceStr.Profile,          Settings["Profile"]),
                                new ColumnUISettings(ResourceStr.Instrument,       Settings["Instrument"]),
                                new ColumnUISettings(ResourceStr.Resolution,       Settings["Resolution"]),
                                new ColumnUISettings(ResourceStr.OrderName,        Settings["OrderName"]),
                                new ColumnUISettings(ResourceStr.StrategyName,     Settings["StrategyName"]),
                                new ColumnUISettings(ResourceStr.Workspace,        Settings["Workspace"]),
                                new ColumnUISettings(ResourceStr.BuyAction,        Settings["BuyAction"]),
                                new ColumnUISettings(ResourceStr.SellAction,       Settings["SellAction"]),
                                new ColumnUISettings(ResourceStr.SavedState,       Settings["SavedState"]),
                                new ColumnUISettings(ResourceStr.PreSubmittedState,Settings["PreSubmittedState"]),
                                new ColumnUISettings(ResourceStr.SubmittedState,   Settings["SubmittedState"]),
                                new ColumnUISettings(ResourceStr.CancelledState,   Settings["CancelledState"]),
                                new ColumnUISettings(ResourceStr.FilledState,      Settings["FilledState"]),
                                new ColumnUISettings(ResourceStr.RejectedState,    Settings["RejectedState"]),
                                new ColumnUISettings(ResourceStr.SentState,        Settings["SentState"]),
                                new ColumnUISettings(ResourceStr.PreCancelledState,Settings["PreCancelledState"]),
                                new ColumnUISettings(ResourceStr.PartiallyFilledState,Settings["PartiallyFilledState"]),
                                new ColumnUISettings(ResourceStr.PreChangedState,  Settings["PreChangedState"]),
                                new ColumnUISettings(ResourceStr.IgnoredState,     Settings["IgnoredState"]),
                                new ColumnUISettings(ResourceStr.MarketCategory,   Settings["MarketCategory"]),
                                new ColumnUISettings(ResourceStr.StopCategory,     Settings["StopCategory"]),
                                new ColumnUISettings(ResourceStr.LimitCategory,    Settings["LimitCategory"]),
                                new ColumnUISettings(ResourceStr.StopLimitCategory,Settings["StopLimitCategory"]),
                                new ColumnUISettings(ResourceStr.MarketRangeCategory,Settings["MarketRangeCategory"]),
                                new ColumnUISettings(ResourceStr.UnspecifiedTIF,   Settings["UnspecifiedTIF"]),
                                new ColumnUISettings(ResourceStr.DAYTIF,           Settings["DAYTIF"]),
                                new ColumnUISettings(ResourceStr.GTCTIF,           Settings["GTCTIF"]),
                                new ColumnUISettings(ResourceStr.GTDTIF,           Settings["GTDTIF"]),
                                new ColumnUISettings(ResourceStr.IOCTIF,           Settings["IOCTIF"]),
                                new ColumnUISettings(ResourceStr.FOKTIF,           Settings["FOKTIF"]),
                                new ColumnUISettings(ResourceStr.AONTIF,           Settings["AONTIF"]),
                                new ColumnUISettings(ResourceStr.Quantity,         Settings["Quantity"]),
                                new ColumnUISettings(ResourceStr.FlatQuantityFilled,Settings["FlatQuantityFilled"]),
                                new ColumnUISettings(ResourceStr.PositiveQuantityFilled,Settings["PositiveQuantityFilled"]),
                                new ColumnUISettings(ResourceStr.FlatQuantityLeft, Settings["FlatQuantityLeft"]),
                                new ColumnUISettings(ResourceStr.PositiveQuantityLeft,Settings["PositiveQuantityLeft"]),
                                new ColumnUISettings(ResourceStr.Stop,             Settings["Stop"]),
                                new ColumnUISettings(ResourceStr.Limit,            Settings["Limit"]),
                                new ColumnUISettings(ResourceStr.Filled,           Settings["Filled"]),
                                new ColumnUISettings(ResourceStr.BrokerOrderID,    Settings["BrokerOrderID"]),
                                new ColumnUISettings(ResourceStr.OCOID,            Settings["OCOID"])
                            };
        }

        /// <summary>
        /// Overridden from the base with a protected setter, and assigned only in the constructor
        /// here. After construction the collection object stays the same. Callers change its
        /// contents through its own add and remove methods, which ObservableCollection reports as
        /// change events.
        /// </summary>
        public override ObservableCollection<ColumnUISettings> ColumnsUI { get; protected set; }
    }
}
