using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Aga.Controls.Tree;
using DormeMex.commands;
using DormeMex.Controls;
using DormeMex.menus;
using PMAdapterInterface;

namespace DormeMex.views.tree
{
  /// <summary>
  /// What the tree does with one kind of node: hands the selected nodes to the environment, shows
  /// the menu, runs its default command and Delete, copies and pastes, and takes part in drag and
  /// drop. The base refuses every drag; copy and paste do nothing unless a kind has commands for
  /// them.
  /// </summary>
  abstract class TreeViewActorBase
  {
    protected readonly TreeViewActorHolder holder;
    protected readonly ICommandsCollection commands;
    readonly PortfolioNode.ModelType nodeType;
    /// <summary>
    /// Null for the empty area, which has no menu.
    /// </summary>
    protected TreePopupMenuBase menu;

    protected TreeViewActorBase(TreeViewActorHolder _holder, PortfolioNode.ModelType _nodeType, ICommandsCollection _commands)
    {
      holder = _holder;
      nodeType = _nodeType;
      commands = _commands;
    }

    public PortfolioNode.ModelType NodeType { get { return nodeType; } }

    /// <summary>
    /// Hands the selected nodes of this kind to the environment, so the grid and the commands follow.
    /// </summary>
    public abstract void Select();

    public void OnDeleteKey()
    {
      if (menu != null)
        menu.OnDeleteKey();
    }

    public void ExecuteDefaultCmd(TreeViewDragDrop _tree, TreeNodeAdv _node)
    {
      if (menu != null)
        menu.ExecuteDefaultCmd(_tree, _node);
    }

    public void ShowMenu(TreeViewDragDrop _tree, Point _point, TreeNodeAdv _node)
    {
      if (menu != null)
        menu.Show(_tree, _point, _node);
    }

    public virtual void TryCopy()
    {
    }

    public virtual void TryPaste()
    {
    }

    #region Drag and drop

    /// <summary>
    /// Whether the drag begun by TryBeginDragDrop can still end in a drop.
    /// </summary>
    public bool Enabled { get; protected set; }

    public virtual void TryBeginDragDrop(Node _node)
    {
      Enabled = false;
    }

    /// <summary>
    /// Whether the dragged node could be dropped among the children of _parent; hovering over such
    /// a collapsed node expands it.
    /// </summary>
    public virtual bool CanBeChildOf(PortfolioNode _parent)
    {
      return false;
    }

    /// <summary>
    /// Where the node under the mouse lies from the dragged node, or None when it is no place for
    /// it.
    /// </summary>
    public virtual DropDirection GetDirection(TreeNodeAdv _node)
    {
      return DropDirection.None;
    }

    /// <summary>
    /// Where a drop at _position by a node lying in _direction moves the dragged node; None when
    /// it would not move.
    /// </summary>
    public virtual DropDirection CalcDropDirection(NodePosition _position, DropDirection _direction)
    {
      return DropDirection.None;
    }

    public virtual void EndDragDrop(TreeNodeAdv _node, NodePosition _position)
    {
    }

    #endregion

    protected void TryDo(UICommandID _id)
    {
      var command = commands.GetCommand(_id);
      if (command.Enabled)
        command.Do();
    }

    /// <summary>
    /// The selected nodes of this kind, in the order they were selected.
    /// </summary>
    protected List<TreeNodeAdv> SelectedNodes()
    {
      var last = holder.Tree.SelectedNode;
      if (last == null)
        return new List<TreeNodeAdv>();
      return last.SelectedNodes.Where(n => PortfolioNode.NodeType((Node)n.Tag) == nodeType).ToList();
    }

    /// <summary>
    /// Selects, with all their symbols, the strategies that hold the selected nodes.
    /// </summary>
    protected void SelectStrategies()
    {
      var ids = SelectedNodes().Select(holder.StrategyIdOf).Distinct().ToList();
      if (ids.Count != 0)
        holder.PushSelection(m => m.SelectStrategyWithSymbols(ids));
    }

    /// <summary>
    /// Selects the grid ranges that the selected nodes show, each in its strategy's rows.
    /// </summary>
    protected void SelectRanges(Func<TreeNodeAdv, GridRange> _range)
    {
      var ranges = SelectedNodes().Select(n => new GridRangeOwned(holder.StrategyIdOf(n), _range(n))).ToList();
      if (ranges.Count != 0)
        holder.PushSelection(m => m.SelectSymbols(ranges));
    }

    /// <summary>
    /// The grid row or column that a symbol node stands for, or a signal node's index.
    /// </summary>
    protected static int Tag(TreeNodeAdv _node)
    {
      return (int)((Node)_node.Tag).Tag;
    }
  }
}
