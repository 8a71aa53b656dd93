using System.Linq;
using Aga.Controls.Tree;
using DormeMex.commands;
using DormeMex.Properties;
using PMAdapterInterface;

namespace DormeMex.views.tree
{
  /// <summary>
  /// Strategies: selecting one selects it with all its symbols; copy takes its symbol list, paste
  /// overwrites the strategy with what was copied and asks first; a drag moves it up or down
  /// through the engine's move commands.
  /// </summary>
  sealed class StrategyActor : TreeViewActorBase
  {
    /// <summary>
    /// The dragged strategy and the strategy last under the mouse; -1 when there is none.
    /// </summary>
    int dragged = -1;
    int target = -1;

    public StrategyActor(TreeViewActorHolder _holder) :
      base(_holder, PortfolioNode.ModelType.Strategy, _holder.Commands)
    {
      menu = new StrategyPopupMenu(commands);
    }

    public override void Select()
    {
      SelectStrategies();
    }

    public override void TryCopy()
    {
      TryDo(UICommandID.CopySymbolList);
    }

    public override void TryPaste()
    {
      var command = commands.GetCommand(UICommandID.PasteToStrategy);
      if (command.Enabled && ProductPathInfo.ProductPathInfo.MessageBox(holder.Tree, Resources.deleteStrategyWarning,
            System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.Yes)
        command.Do();
    }

    /// <summary>
    /// The drag can end in a drop only while the selected (dragged) strategy can move.
    /// </summary>
    public override void TryBeginDragDrop(Node _node)
    {
      dragged = holder.Mapper.StrategyIdByStrategyNodeId(_node.Index);
      target = -1;
      Enabled = commands.GetCommand(UICommandID.MoveStrategyUp).Enabled || commands.GetCommand(UICommandID.MoveStrategyDown).Enabled;
    }

    public override DropDirection GetDirection(TreeNodeAdv _node)
    {
      if (dragged < 0 || PortfolioNode.NodeType((Node)_node.Tag) != PortfolioNode.ModelType.Strategy)
        return DropDirection.None;
      target = holder.StrategyIdOf(_node);
      if (target == dragged)
        return DropDirection.None;
      return target < dragged ? DropDirection.Up : DropDirection.Down;
    }

    public override DropDirection CalcDropDirection(NodePosition _position, DropDirection _direction)
    {
      if (_direction == DropDirection.None || DropIndex(_position, _direction) == dragged)
        return DropDirection.None;
      return _direction;
    }

    /// <summary>
    /// Dropped before or inside a strategy above it, the dragged strategy takes that strategy's
    /// place, after it the place below; the other way round for a strategy below it.
    /// </summary>
    int DropIndex(NodePosition _position, DropDirection _direction)
    {
      if (_direction == DropDirection.Up)
        return _position == NodePosition.After ? target + 1 : target;
      return _position == NodePosition.Before ? target - 1 : target;
    }

    /// <summary>
    /// The move commands move the selected strategy one place, so the dragged strategy is
    /// selected before each step. It stays selected in the tree at its new place.
    /// </summary>
    public override void EndDragDrop(TreeNodeAdv _node, NodePosition _position)
    {
      var direction = _node == null ? DropDirection.None : CalcDropDirection(_position, GetDirection(_node));
      int at = dragged;
      dragged = -1;
      if (direction == DropDirection.None)
        return;
      int to = DropIndex(_position, direction);
      int step = direction == DropDirection.Up ? -1 : 1;
      var command = commands.GetCommand(direction == DropDirection.Up ? UICommandID.MoveStrategyUp : UICommandID.MoveStrategyDown);
      for (; at != to; at += step)
      {
        var strategy = new[] { at };
        holder.PushSelection(m => m.SelectStrategyWithSymbols(strategy));
        if (!command.Enabled)
          break;
        command.Do();
      }
      var moved = holder.StrategyViewNode(at);
      if (moved != null)
        holder.Tree.SelectedNode = moved;
    }
  }

  /// <summary>
  /// The "Symbols" node of a strategy: selecting it selects all the strategy's symbols.
  /// </summary>
  sealed class SymbolListActor : TreeViewActorBase
  {
    public SymbolListActor(TreeViewActorHolder _holder) : base(_holder, PortfolioNode.ModelType.SymbolList, _holder.Commands)
    {
      menu = new SymbolListPopupMenu(commands);
    }

    /// <summary>
    /// One strategy's symbols at a time: the one of the last selected node.
    /// </summary>
    public override void Select()
    {
      var last = holder.Tree.SelectedNode;
      if (last == null)
        return;
      int strategy = holder.StrategyIdOf(last);
      holder.PushSelection(m => m.SelectStrategySymbols(strategy));
    }

    public override void TryCopy()
    {
      TryDo(UICommandID.CopySymbolList);
    }

    public override void TryPaste()
    {
      TryDo(UICommandID.PasteToSymbolList);
    }
  }

  /// <summary>
  /// A tradeable symbol, standing for its row: selecting it selects its cell in column 0.
  /// </summary>
  sealed class TrSymbolActor : TreeViewActorBase
  {
    public TrSymbolActor(TreeViewActorHolder _holder) : base(_holder, PortfolioNode.ModelType.TrSymbol, _holder.Commands)
    {
      menu = new TrSymbolPopupMenu(commands);
    }

    public override void Select()
    {
      SelectRanges(n => Cell(Tag(n), 0));
    }

    public override void TryCopy()
    {
      TryDo(UICommandID.CopySymbolsRow);
    }

    public override void TryPaste()
    {
      TryDo(UICommandID.PasteToTradeableSymbol);
    }

    internal static GridRange Cell(int _row, int _column)
    {
      var rc = new GridRC(_row, _column);
      return new GridRange(rc, rc);
    }
  }

  /// <summary>
  /// An informational symbol under its row's tradeable symbol: selecting it selects its cell, and
  /// copy and paste are the grid's.
  /// </summary>
  sealed class InfSymbolActor : TreeViewActorBase
  {
    public InfSymbolActor(TreeViewActorHolder _holder) : base(_holder, PortfolioNode.ModelType.InfSymbol, _holder.Commands)
    {
      menu = new InfSymbolPopupMenu(commands);
    }

    public override void Select()
    {
      SelectRanges(n => TrSymbolActor.Cell(Tag(n.Parent), Tag(n)));
    }

    public override void TryCopy()
    {
      TryDo(UICommandID.CopyGridSymbolsToClipboard);
    }

    public override void TryPaste()
    {
      TryDo(UICommandID.PasteGridSymbolsFromClipboard);
    }
  }

  /// <summary>
  /// The "Signals" node of a strategy: selecting it selects the strategy.
  /// </summary>
  sealed class SignalListActor : TreeViewActorBase
  {
    public SignalListActor(TreeViewActorHolder _holder) : base(_holder, PortfolioNode.ModelType.SignalList, _holder.Commands)
    {
      menu = new SignalListPopupMenu(commands);
    }

    public override void Select()
    {
      SelectStrategies();
    }

    public override void TryCopy()
    {
      TryDo(UICommandID.CopySignalList);
    }

    public override void TryPaste()
    {
      TryDo(UICommandID.PasteToSignalList);
    }
  }

  /// <summary>
  /// A signal: selecting it selects the signal, which the engine's signal commands act on. Paste
  /// adds the copied signals to its strategy's signals.
  /// </summary>
  sealed class SignalActor : TreeViewActorBase
  {
    public SignalActor(TreeViewActorHolder _holder) : base(_holder, PortfolioNode.ModelType.Signal, _holder.Commands)
    {
      menu = new SignalPopupMenu(commands);
    }

    public override void Select()
    {
      var signals = SelectedNodes().Select(n => new SignalPosition(holder.StrategyIdOf(n), Tag(n))).ToList();
      if (signals.Count != 0)
        holder.PushSelection(m => m.SelectSignals(signals));
    }

    public override void TryCopy()
    {
      TryDo(UICommandID.CopySignal);
    }

    public override void TryPaste()
    {
      TryDo(UICommandID.PasteToSignalList);
    }
  }

  /// <summary>
  /// The empty area of the tree: no menu, nothing to select, copy or paste.
  /// </summary>
  sealed class EmptyActor : TreeViewActorBase
  {
    public EmptyActor(TreeViewActorHolder _holder) : base(_holder, PortfolioNode.ModelType.Empty, _holder.Commands)
    {
    }

    public override void Select()
    {
    }
  }
}
