// Stand-in for the portfolio engine's interface library: what the change notifications carry.
using System;

namespace PMAdapterInterface
{
  /// <summary>
  /// How a collection or grid changed. The grid reads Added/Deleted/Moved, the tree reads
  /// Insert/Remove/Replace: they are the same values, so one notification serves both.
  /// </summary>
  public enum ChangeType
  {
    Added,
    Deleted,
    Moved,
    ModifiedWide,
    Insert = Added,
    Remove = Deleted,
    Replace = Moved,
  }

  /// <summary>
  /// A strategy added or deleted at First, or moved from First to Second.
  /// </summary>
  public class StrategyChangeInfo
  {
    public StrategyChangeInfo(ChangeType changeType, int first, int second)
    {
      ChangeType = changeType;
      First = first;
      Second = second;
    }

    public StrategyChangeInfo(ChangeType changeType, int first) : this(changeType, first, first)
    {
    }

    public ChangeType ChangeType { get; private set; }
    public int First { get; private set; }
    public int Second { get; private set; }

    /// <summary>The first index a move touches; every strategy from here on has moved.</summary>
    public int LowerMoveBound
    {
      get { return Math.Min(First, Second); }
    }
  }

  /// <summary>A signal's place: its strategy and its index in the strategy's signals.</summary>
  public struct SignalPosition
  {
    public int StrategyID;
    public int Index;

    public SignalPosition(int strategyId, int index)
    {
      StrategyID = strategyId;
      Index = index;
    }
  }

  /// <summary>A signal (or the signals) of a strategy changed.</summary>
  public class SignalChangeInfo
  {
    public SignalChangeInfo(int strategyId, int signalIndex)
    {
      First = new SignalPosition(strategyId, signalIndex);
    }

    public SignalPosition First { get; private set; }

    public int StrategyId
    {
      get { return First.StrategyID; }
    }
  }

  /// <summary>The strategy the trading views follow; setting Current tells the subscribers.</summary>
  public sealed class CurrentStrategyContext
  {
    public class StrategyCtx
    {
      public int id;

      public StrategyCtx(int _id)
      {
        id = _id;
      }
    }

    public static readonly CurrentStrategyContext Instance = new CurrentStrategyContext();

    StrategyCtx current;

    public event Action<StrategyCtx> EChanged;

    public StrategyCtx Current
    {
      get { return current; }
      set
      {
        current = value;
        EChanged?.Invoke(value);
      }
    }
  }
}
