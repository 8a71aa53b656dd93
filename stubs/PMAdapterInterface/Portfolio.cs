// Stand-in for the portfolio engine's interface library: the portfolio, its strategies, symbol grids, signals and settings.
using System;
using System.Collections.Generic;
using PMAdapterInterface.commands;
using PMAdapterInterface.constraint;
using PMAdapterInterface.portfolio.data;
using PMAdapterInterface.strategy;

namespace PMAdapterInterface.portfolio
{
  public interface IPortfolioManager
  {
    IReadOnlyList<IPortfolioStrategy> Strategies { get; }
    IPortfolioCommands Commands { get; }
    IPortfolioProperties PortfolioProperties { get; }
    /// <summary>The data range settings shared by every symbol.</summary>
    ISymbolsProperties SymbolsCommonSettings { get; }
    IDefaultSymbolInfo DefaultSymbolInfo { get; }
    /// <summary>Switches the data server to mode (the program's own enum, read by its number).</summary>
    bool Apply_data_server_mode(Enum mode);
  }

  public interface IPortfolioStrategy
  {
    string Name { get; set; }
    bool Enabled { get; set; }
    IStrategyProperties Properties { get; }
    ISymbolsGrid Grid { get; }
    ISignalsCollection Signals { get; }
  }

  /// <summary>Cell values addressed by GridRC or by row and column.</summary>
  public interface IGridCells<T>
  {
    T this[GridRC rc] { get; }
    T this[int row, int column] { get; }
  }

  /// <summary>Symbols of a strategy: the tradeable one in column 0, informational ones after it.</summary>
  public interface ISymbolsGrid
  {
    int RowCount { get; }
    int ColumnCount { get; }
    IGridCells<string> Strings { get; }
    IGridCells<SymbolAttributes> Attributes { get; }
  }

  public interface ISignal
  {
    string Name { get; }
    bool Enabled { get; set; }
  }

  public interface ISignalsCollection : IReadOnlyList<ISignal>
  {
  }

  public interface IPortfolioProperties
  {
    ICurrencyValue Currency { get; }
  }

  public enum IntervalType
  {
    Back,
    DateRange,
  }

  public enum TimeZoneMode
  {
    Local,
    Exchange,
  }

  /// <summary>Count bars or days back from From.</summary>
  public struct SBackInterval
  {
    public enum BackType
    {
      Bars,
      Days,
    }

    public SBackInterval(BackType bt, DateTime from, int count)
    {
      BT = bt;
      From = from;
      Count = count;
    }

    public BackType BT { get; private set; }
    public DateTime From { get; private set; }
    public int Count { get; private set; }
  }

  public struct SDateInterval
  {
    public SDateInterval(DateTime from, DateTime to)
    {
      From = from;
      To = to;
    }

    public DateTime From { get; private set; }
    public DateTime To { get; private set; }
  }

  /// <summary>Data range settings.</summary>
  public interface ISymbolsProperties
  {
    IntervalType IntervalType { get; set; }
    SBackInterval BackInterval { get; set; }
    SDateInterval DateInterval { get; set; }
    TimeZoneMode TimeZone { get; set; }
    /// <summary>True when the back interval's From is a fixed date, false when it follows now.</summary>
    bool AnchorBackInterval { get; set; }
    /// <summary>True when the date range's To is a fixed date, false when it follows now.</summary>
    bool AnchorDateInterval { get; set; }
    /// <summary>The data server mode (the program's own enum).</summary>
    Enum ServerMode { get; set; }
  }

  public static class _PortfolioExt
  {
    public static string ReadeableName(this IPortfolioStrategy strategy)
    {
      return strategy.Name;
    }

    public static string ReadeableName(this ISignal signal)
    {
      return signal.Name;
    }
  }
}

namespace PMAdapterInterface.portfolio.data
{
  public interface IDefaultSymbolInfo
  {
    ISymbolDefaults Defaults { get; }
  }

  public interface ISymbolDefaults
  {
    /// <summary>Name of the data source.</summary>
    string DataFeed { get; }
  }
}

namespace PMAdapterInterface.constraint
{
  /// <summary>A currency chosen from a fixed list.</summary>
  public interface ICurrencyValue
  {
    IEnumerable<string> Items { get; }
    string Value { get; set; }
    /// <summary>The currency's sign, e.g. "$".</summary>
    string ValueSign { get; }
    event EventHandler Changed;
  }
}

namespace PMAdapterInterface.strategy
{
  public interface IStrategyProperties
  {
    string Broker { get; }
  }
}
