// Stand-in for the portfolio common library: the environment that carries the program's notifications, events and selection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PMAdapterInterface;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;

namespace PortfolioCommon
{
  /// <summary>The selected ranges, per strategy.</summary>
  public class CurrentSymbols : List<GridRangeOwned>
  {
    public CurrentSymbols()
    {
    }

    public CurrentSymbols(IEnumerable<GridRangeOwned> other) : base(other)
    {
    }
  }

  /// <summary>Strategies whose whole symbol list is selected.</summary>
  public class CurrentSymbolList : List<int>
  {
    public CurrentSymbolList()
    {
    }

    public CurrentSymbolList(IEnumerable<int> other) : base(other)
    {
    }
  }

  /// <summary>
  /// One table of subscribers serves ChangesNotifier and DataMediator, so a notification reaches its
  /// subscribers whichever of the two they used. Joins made here:
  /// a CurrentMode notification (data: the Mode) and ChangeCurMode2BackTest set CurrentMode;
  /// a change of CurrentMode raises SwitchRTModeOn and SwitchableRTIsOn (live or autotrading) or
  /// SwitchRTModeOff and SwitchableRTIsOff (backtesting), with the Mode as data, and the WorkMode event;
  /// the WSP_Changed and WSP_Loaded events reach WSP, DataRange_Type_Changed reaches
  /// DataRangeTypeChanged, PortfolioRiskBacktestChanged reaches WSP as a change.
  /// </summary>
  public class Environment : IEnvironment, IDisposable
  {
    readonly Mediator mediator;
    readonly Generators generators;
    Mode mode = Mode.Backtesting;

    public Environment()
    {
      mediator = new Mediator(this);
      generators = new Generators(SynchronizationContext.Current);
      mediator.Subscribe(ChangesCategory.CurrentMode, data => CurrentMode = (Mode)data);
      mediator.Subscribe(ChangesCategory.ChangeCurMode2BackTest, data => CurrentMode = Mode.Backtesting);
      Join(EventsID.WSP_Changed, data => mediator.Notify(ChangesCategory.WSP, data));
      Join(EventsID.WSP_Loaded, data => mediator.Notify(ChangesCategory.WSP, data));
      Join(EventsID.DataRange_Type_Changed, data => mediator.Notify(ChangesCategory.DataRangeTypeChanged, data));
      Join(EventsID.PortfolioRiskBacktestChanged, data => mediator.Notify(ChangesCategory.WSP, null));
    }

    void Join(EventsID id, ChangesHandler handler)
    {
      generators.GetGenerator(id).Changes += handler;
    }

    /// <summary>The main window's handle.</summary>
    public virtual IntPtr MainHwnd
    {
      get { return IntPtr.Zero; }
    }

    public string WspName { get; set; }

    public IPortfolioManager PortfolioManager { get; set; }

    public IChangesNotifier ChangesNotifier
    {
      get { return mediator; }
    }

    public IDataMediator DataMediator
    {
      get { return mediator; }
    }

    public IEventsGenerators EventsGenerators
    {
      get { return generators; }
    }

    public Mode CurrentMode
    {
      get { return mode; }
      set
      {
        if (mode == value)
          return;
        mode = value;
        var on = IsCurrentModeATorRT;
        mediator.Notify(on ? ChangesCategory.SwitchRTModeOn : ChangesCategory.SwitchRTModeOff, value);
        mediator.Notify(on ? ChangesCategory.SwitchableRTIsOn : ChangesCategory.SwitchableRTIsOff, value);
        generators.GetGenerator(EventsID.WorkMode).Generate(value);
      }
    }

    public bool IsCurrentModeATorRT
    {
      get { return (mode & (Mode.LiveTrading | Mode.Autotrading)) != 0; }
    }

    public IList<GridRangeOwned> CurrentSymbols
    {
      get { return mediator.Symbols; }
    }

    public IList<int> CurrentSymbolList
    {
      get { return mediator.SymbolList; }
    }

    public IList<SignalPosition> CurrentSignals
    {
      get { return mediator.Signals; }
    }

    /// <summary>Drops every subscriber; events posted for later are not delivered.</summary>
    public void Dispose()
    {
      mediator.Clear();
      generators.Clear();
    }
  }

  class Notifier : IChangesNotifier
  {
    readonly Dictionary<ChangesCategory, List<ChangesHandler>> handlers = new Dictionary<ChangesCategory, List<ChangesHandler>>();

    public void Subscribe(ChangesCategory category, ChangesHandler handler)
    {
      lock (handlers)
      {
        List<ChangesHandler> list;
        if (!handlers.TryGetValue(category, out list))
          handlers[category] = list = new List<ChangesHandler>();
        list.Add(handler);
      }
    }

    public void UnSubscribe(ChangesCategory category, ChangesHandler handler)
    {
      lock (handlers)
      {
        List<ChangesHandler> list;
        if (handlers.TryGetValue(category, out list))
          list.Remove(handler);
      }
    }

    /// <summary>Calls the handlers in the order they subscribed; one that subscribes meanwhile waits for the next time.</summary>
    public void Notify(ChangesCategory category, object data)
    {
      ChangesHandler[] list;
      lock (handlers)
      {
        List<ChangesHandler> subscribed;
        if (!handlers.TryGetValue(category, out subscribed))
          return;
        list = subscribed.ToArray();
      }
      foreach (var handler in list)
        handler(data);
    }

    public void Clear()
    {
      lock (handlers)
        handlers.Clear();
    }
  }

  /// <summary>
  /// Keeps the selection: symbols, whole symbol lists or signals. Each Select call replaces all of it
  /// and raises GridSelectionChanged, then TreeSelectionChanged, with the environment as data; the
  /// views read CurrentSymbols, CurrentSymbolList and CurrentSignals from it. While they are told,
  /// AreSelectionsLocked is true and further Select calls (a view echoing what it was given) are
  /// ignored.
  /// </summary>
  class Mediator : Notifier, IDataMediator
  {
    readonly Environment environment;
    public readonly CurrentSymbols Symbols = new CurrentSymbols();
    public readonly CurrentSymbolList SymbolList = new CurrentSymbolList();
    public readonly List<SignalPosition> Signals = new List<SignalPosition>();

    public Mediator(Environment environment)
    {
      this.environment = environment;
    }

    public bool AreSelectionsLocked { get; private set; }

    public void SelectSymbols(IList<GridRangeOwned> ranges)
    {
      Select(ranges.ToList(), new int[0]);
    }

    public void SelectSignals(IList<SignalPosition> signals)
    {
      Select(new GridRangeOwned[0], new int[0], signals.ToList());
    }

    /// <summary>The strategies themselves: their symbol lists and every cell of their grids.</summary>
    public void SelectStrategyWithSymbols(IList<int> strategies)
    {
      Select(strategies.Select(Whole).ToList(), strategies.ToList());
    }

    /// <summary>Every cell of the strategy's grid.</summary>
    public void SelectStrategySymbols(int strategy)
    {
      Select(new List<GridRangeOwned> { Whole(strategy) }, new int[0]);
    }

    /// <summary>The column in every strategy that has rows.</summary>
    public void SelectColumn(int column)
    {
      var strategies = environment.PortfolioManager.Strategies;
      var ranges = new List<GridRangeOwned>();
      for (var i = 0; i < strategies.Count; ++i)
      {
        var rows = strategies[i].Grid.RowCount;
        if (rows > 0)
          ranges.Add(new GridRangeOwned(i, new GridRange(new GridRC(0, column), new GridRC(rows - 1, column))));
      }
      Select(ranges, new int[0]);
    }

    GridRangeOwned Whole(int strategy)
    {
      var grid = environment.PortfolioManager.Strategies[strategy].Grid;
      var to = new GridRC(Math.Max(grid.RowCount - 1, 0), Math.Max(grid.ColumnCount - 1, 0));
      return new GridRangeOwned(strategy, new GridRange(new GridRC(0, 0), to));
    }

    void Select(IList<GridRangeOwned> symbols, IList<int> symbolList, IList<SignalPosition> signals = null)
    {
      if (AreSelectionsLocked)
        return;
      Symbols.Clear();
      Symbols.AddRange(symbols);
      SymbolList.Clear();
      SymbolList.AddRange(symbolList);
      Signals.Clear();
      if (signals != null)
        Signals.AddRange(signals);
      AreSelectionsLocked = true;
      try
      {
        Notify(ChangesCategory.GridSelectionChanged, environment);
        Notify(ChangesCategory.TreeSelectionChanged, environment);
      }
      finally
      {
        AreSelectionsLocked = false;
      }
    }
  }

  class Generator : IEventsGenerator
  {
    readonly SynchronizationContext uiContext;
    bool cleared;

    public Generator(SynchronizationContext uiContext)
    {
      this.uiContext = uiContext;
    }

    public event ChangesHandler Changes;

    public void Generate(object data = null)
    {
      Changes?.Invoke(data);
    }

    /// <summary>Posts to the thread that built the environment; without a message loop there, raises at once.</summary>
    public void GenerateAsync(object data)
    {
      if (uiContext == null)
        Generate(data);
      else
        uiContext.Post(state => { if (!cleared) Generate(data); }, null);
    }

    public void Clear()
    {
      cleared = true;
      Changes = null;
    }
  }

  class Generators : IEventsGenerators
  {
    readonly Dictionary<EventsID, Generator> generators = new Dictionary<EventsID, Generator>();
    readonly SynchronizationContext uiContext;

    public Generators(SynchronizationContext uiContext)
    {
      this.uiContext = uiContext;
    }

    public IEventsGenerator GetGenerator(EventsID id)
    {
      lock (generators)
      {
        Generator generator;
        if (!generators.TryGetValue(id, out generator))
          generators[id] = generator = new Generator(uiContext);
        return generator;
      }
    }

    public void Clear()
    {
      lock (generators)
      {
        foreach (var generator in generators.Values)
          generator.Clear();
      }
    }
  }
}
