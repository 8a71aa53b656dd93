namespace DormeMex.views
{
  /// <summary>
  /// Maps strategy IDs to the indices of their nodes among the tree's top-level nodes and back.
  /// The tree keeps the strategies in the portfolio's order (strategies are inserted, removed and
  /// replaced at their own index), so both directions give the same number.
  /// </summary>
  public class TreeViewVsDataMapper
  {
    public int StrategyNodeIdByStrategyId(int _strategyId)
    {
      return _strategyId;
    }

    public int StrategyIdByStrategyNodeId(int _nodeId)
    {
      return _nodeId;
    }
  }
}
