// Stand-in for the engine's trade manager: its grid settings and its orders filters (this stand-in places no orders).
using System;
using SimplesNet.GridUISettings;

namespace PowerLanguage.TradeManager
{
    /// <summary>The trade manager's settings shared by all its views: one appearance registry per grid.</summary>
    public sealed class GlobalSettings
    {
        const string RegistryPath = @"Software\TradeManager\";

        public static GlobalSettings Instance { get; } = new GlobalSettings();

        GlobalSettings() { }

        public GridSettingsRegistry OPTOrders_Grid { get; } = new GridSettingsRegistry(RegistryPath + "Orders",
            ("Generated FilledCanceled Account Profile Instrument Resolution OrderName StrategyName Workspace BuyAction SellAction " +
             "SavedState PreSubmittedState SubmittedState CancelledState FilledState RejectedState SentState PreCancelledState " +
             "PartiallyFilledState PreChangedState IgnoredState MarketCategory StopCategory LimitCategory StopLimitCategory " +
             "MarketRangeCategory UnspecifiedTIF DAYTIF GTCTIF GTDTIF IOCTIF FOKTIF AONTIF Quantity FlatQuantityFilled " +
             "PositiveQuantityFilled FlatQuantityLeft PositiveQuantityLeft Stop Limit Filled BrokerOrderID OCOID").Split(' '));

        public GridSettingsRegistry OPTLogs_Grid { get; } = new GridSettingsRegistry(RegistryPath + "Logs", "Information", "Warning", "Error");

        public GridSettingsRegistry OPTPosition_Grid { get; } = new GridSettingsRegistry(RegistryPath + "Positions",
            ("Profile Account Instrument FlatPosition LongPosition ShortPosition FlatQuantity PositiveQuantity NegativeQuantity " +
             "AveragePrice FlatOpenPL PositiveOpenPL NegativeOpenPL").Split(' '));
    }

    public class TradeManager : IDisposable
    {
        /// <summary>There is no broker connection or order store behind this stand-in; both flags are accepted as is.</summary>
        public TradeManager(bool connect, bool loadOrders) { }

        public Orders Orders { get; } = new Orders();

        public void Dispose() { }
    }

    /// <summary>The orders list's filters; FiltersChanged follows every change of them.</summary>
    public class Orders
    {
        public Orders()
        {
            StrategyIDFltr = new StrategyIDFilter(this);
            IntervalFltr = new IntervalFilter(this);
        }

        public event EventHandler FiltersChanged;

        public StrategyIDFilter StrategyIDFltr { get; }
        public IntervalFilter IntervalFltr { get; }

        internal void OnFiltersChanged()
        {
            FiltersChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class StrategyIDFilter
    {
        readonly Orders owner;
        int currentValue;

        internal StrategyIDFilter(Orders owner) { this.owner = owner; }

        /// <summary>Whether an emptied filter goes back to its default instead of staying empty.</summary>
        public bool ResetEmptyFilter2Default { get; set; } = true;

        public int CurrentValue
        {
            get { return currentValue; }
            set { currentValue = value; owner.OnFiltersChanged(); }
        }
    }

    public class IntervalFilter
    {
        readonly Orders owner;
        DateTime to = DateTime.MaxValue;

        internal IntervalFilter(Orders owner) { this.owner = owner; }

        public DateTime To
        {
            get { return to; }
            set { to = value; owner.OnFiltersChanged(); }
        }
    }
}
