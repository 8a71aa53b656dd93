using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using DormeMex.commands;
using DormeMex.Controls;
using PMAdapterInterface;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;

namespace DormeMex.views.tree
{
  /// <summary>
  /// Holds one actor per kind of tree node and carries the selection between the tree and the
  /// environment: actors hand the tree's selection over, and a selection made elsewhere (the grid)
  /// is shown in the tree.
  /// </summary>
  public class TreeViewActorHolder
  {
    readonly MainForm mainForm;
    readonly TreeViewVsDataMapper mapper = new TreeViewVsDataMapper();
    readonly Dictionary<PortfolioNode.ModelType, TreeViewActorBase> actors = new Dictionary<PortfolioNode.ModelType, TreeViewActorBase>();
    /// <summary>
    /// True while an actor hands the selection to the environment, so its echo is not shown back.
    /// </summary>
    bool pushingSelection;
    /// <summary>
    /// True while the tree follows the environment; such a selection replaces any other.
    /// </summary>
    bool followingEnvironment;

    public TreeViewActorHolder(MainForm _mainForm)
    {
      mainForm = _mainForm;
      Add(new StrategyActor(this));
      Add(new SymbolListActor(this));
      Add(new TrSymbolActor(this));
      Add(new InfSymbolActor(this));
      Add(new SignalListActor(this));
      Add(new SignalActor(this));
      Add(new EmptyActor(this));
    }

    void Add(TreeViewActorBase _actor)
    {
      actors[_actor.NodeType] = _actor;
    }

    internal TreeViewDragDrop Tree { get { return mainForm.TreeWindow.Tree; } }

    internal IEnvironment Environment { get { return mainForm.Environment; } }

    internal IPortfolioManager PortfolioManager { get { return mainForm.PortfolioManager; } }

    internal ICommandsCollection Commands { get { return mainForm.MainController.Commands; } }

    internal TreeViewVsDataMapper Mapper { get { return mapper; } }

    /// <summary>
    /// A null node gets the actor of the empty area, which does nothing.
    /// </summary>
    internal TreeViewActorBase GetActorForNode(Node _node)
    {
      return actors[PortfolioNode.NodeType(_node)];
    }

    /// <summary>
    /// A plain click, or a selection made by code, replaces the selection and any node may have it.
    /// With Ctrl or Shift the node joins the selection, so it must be of the kind already selected:
    /// the actor of the last selected node then acts on all of them.
    /// </summary>
    public bool CanSelect(TreeNodeAdv _node)
    {
      if (followingEnvironment || (Control.ModifierKeys & (Keys.Control | Keys.Shift)) == Keys.None)
        return true;
      var start = Tree.SelectionStart;
      return start == null || PortfolioNode.NodeType((Node)start.Tag) == PortfolioNode.NodeType((Node)_node.Tag);
    }

    /// <summary>
    /// Selects the node that shows the environment's selection: the first strategy of
    /// CurrentSymbolList, or else the first range of CurrentSymbols, or else the first of
    /// CurrentSignals. Nodes inside collapsed branches are not revealed; their nearest visible
    /// ancestor is selected instead.
    /// </summary>
    public void OnEnvironmentSelectionChange(object data)
    {
      if (pushingSelection)
        return;
      TreeNodeAdv node = null;
      if (Environment.CurrentSymbolList.Count != 0)
        node = StrategyViewNode(Environment.CurrentSymbolList[0]);
      else if (Environment.CurrentSymbols.Count != 0)
        node = SymbolViewNode(Environment.CurrentSymbols[0]);
      else if (Environment.CurrentSignals.Count != 0)
        node = SignalViewNode(Environment.CurrentSignals[0]);
      if (node == null || Tree.SelectedNode == node)
        return;
      followingEnvironment = true;
      try
      {
        Tree.SelectedNode = node;
      }
      finally
      {
        followingEnvironment = false;
      }
    }

    /// <summary>
    /// Runs a selection call on the environment's DataMediator without showing its echo.
    /// </summary>
    internal void PushSelection(Action<IDataMediator> _select)
    {
      pushingSelection = true;
      try
      {
        _select(Environment.DataMediator);
      }
      finally
      {
        pushingSelection = false;
      }
    }

    /// <summary>
    /// The ID of the strategy whose branch holds the node.
    /// </summary>
    internal int StrategyIdOf(TreeNodeAdv _node)
    {
      while (_node.Level > 1)
        _node = _node.Parent;
      return mapper.StrategyIdByStrategyNodeId(_node.Index);
    }

    internal TreeNodeAdv StrategyViewNode(int _strategyId)
    {
      int index = mapper.StrategyNodeIdByStrategyId(_strategyId);
      var nodes = Tree.Root.Children;
      return index >= 0 && index < nodes.Count ? nodes[index] : null;
    }

    /// <summary>
    /// A range within one row maps to the node of its first cell (its row's tradeable symbol when
    /// that cell is empty), a range over several rows to the strategy's symbol list.
    /// </summary>
    TreeNodeAdv SymbolViewNode(GridRangeOwned _symbols)
    {
      var node = StrategyViewNode(_symbols.ID);
      if (node == null || !node.IsExpanded || node.Children.Count == 0)
        return node;
      node = node.Children[0];
      var range = _symbols.Range;
      var row = range.To.Row == range.From.Row ? VisibleChild(node, range.From.Row) : null;
      if (row == null)
        return node;
      if (range.From.Column == 0)
        return row;
      return VisibleChild(row, range.From.Column) ?? row;
    }

    TreeNodeAdv SignalViewNode(SignalPosition _signal)
    {
      var node = StrategyViewNode(_signal.StrategyID);
      if (node == null || !node.IsExpanded || node.Children.Count < 2)
        return node;
      node = node.Children[1];
      return VisibleChild(node, _signal.Index) ?? node;
    }

    /// <summary>
    /// Symbol nodes are tagged with their row or column, signal nodes with their index; empty
    /// cells and unnamed signals have no node.
    /// </summary>
    static TreeNodeAdv VisibleChild(TreeNodeAdv _parent, int _tag)
    {
      if (!_parent.IsExpanded)
        return null;
      return _parent.Children.FirstOrDefault(c => ((Node)c.Tag).Tag as int? == _tag);
    }
  }
}
