// Stand-in for the portfolio engine's interface library: the environment, its notifiers and the ids they are keyed by.
using System;
using System.Collections.Generic;

namespace PMAdapterInterface.environment
{
  public delegate void ChangesHandler(object data);

  /// <summary>
  /// Work modes as flags. EOD and Configuration are names of Backtesting, OPTIMIZATION of
  /// Autotrading; All and Any are every mode.
  /// </summary>
  [Flags]
  public enum Mode
  {
    Backtesting = 1,
    LiveTrading = 2,
    Autotrading = 4,
    EOD = Backtesting,
    Configuration = Backtesting,
    OPTIMIZATION = Autotrading,
    All = Backtesting | LiveTrading | Autotrading,
    Any = All,
  }

  /// <summary>Categories of the changes notifier and the data mediator.</summary>
  public enum ChangesCategory
  {
    WSP,
    Dirty,
    WorkspaceName,
    DefaultSymbol,
    CurrentMode,
    ChangeCurMode2BackTest,
    SwitchRTModeOn,
    SwitchRTModeOff,
    SwitchableRTIsOn,
    SwitchableRTIsOff,
    GridSelectionChanged,
    TreeSelectionChanged,
    GridContentChanged,
    StrategyGridContentChanged,
    GridErroneousRowsSelected,
    StrategiesCollectionChanged,
    StrategyNameChanged,
    SignalsCollectionChanged,
    SignalNameChanged,
    NewEvaluationNeeded,
    DataRangeTypeChanged,
  }

  /// <summary>Ids of the event generators.</summary>
  public enum EventsID
  {
    WorkMode,
    SALEStart,
    SALEStop,
    CalculateDataRange,
    ShowMaxProgressValue,
    HideMaxProgressValue,
    PortfolioRiskBacktestChanged,
    DataRange_Type_Changed,
    WSP_Changed,
    WSP_Loaded,
    ClosePosTradesHistoryGridCellsChanging,
  }

  public interface IChangesNotifier
  {
    void Subscribe(ChangesCategory category, ChangesHandler handler);
    void UnSubscribe(ChangesCategory category, ChangesHandler handler);
    /// <summary>Calls every handler subscribed to the category with data.</summary>
    void Notify(ChangesCategory category, object data);
  }

  /// <summary>
  /// Keeps the selection shared by the grid and the tree and tells both views about it and about
  /// content changes.
  /// </summary>
  public interface IDataMediator : IChangesNotifier
  {
    /// <summary>True while the mediator itself pushes a selection into the views.</summary>
    bool AreSelectionsLocked { get; }
    /// <summary>Ranges in each strategy's own row numbering.</summary>
    void SelectSymbols(IList<GridRangeOwned> ranges);
    void SelectStrategyWithSymbols(IList<int> strategies);
    void SelectStrategySymbols(int strategy);
    void SelectColumn(int column);
    /// <summary>Selects signals (a signal node of the tree); the engine's signal commands act on them.</summary>
    void SelectSignals(IList<SignalPosition> signals);
  }

  public interface IEventsGenerator
  {
    event ChangesHandler Changes;
    void Generate(object data = null);
    /// <summary>Raises Changes later, from the message loop.</summary>
    void GenerateAsync(object data);
  }

  public interface IEventsGenerators
  {
    IEventsGenerator GetGenerator(EventsID id);
  }

  /// <summary>What a dynamic command works on.</summary>
  public interface ICurrentContext
  {
  }

  public interface IEnvironment
  {
    IChangesNotifier ChangesNotifier { get; }
    IDataMediator DataMediator { get; }
    IEventsGenerators EventsGenerators { get; }
    Mode CurrentMode { get; set; }
    /// <summary>True in live (real-time) trading or autotrading.</summary>
    bool IsCurrentModeATorRT { get; }
    /// <summary>The selected ranges, per strategy.</summary>
    IList<GridRangeOwned> CurrentSymbols { get; }
    /// <summary>Strategies whose whole symbol list is selected.</summary>
    IList<int> CurrentSymbolList { get; }
    /// <summary>The selected signals.</summary>
    IList<SignalPosition> CurrentSignals { get; }
  }
}
