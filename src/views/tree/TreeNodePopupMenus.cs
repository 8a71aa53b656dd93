/*
 * Each node kind's menu is filled in its constructor from AddDefaultItem, AddItem, AddDelimiter
 * and the shared groups below. The menus that pass a second command ID to the base pass the same
 * command as their remove item. The symbol list and signal list menus pass none.
 */
using DormeMex.commands;
using DormeMex.menus;
using DormeMex.Strings;

namespace DormeMex.views.tree
{
  /// <summary>
  /// Base of the tree's node menus. Items re-read their command's state on every popup, since most
  /// commands depend on the selection. The first item of each menu is its default (double click).
  /// </summary>
  abstract class TreeNodePopupMenu : TreePopupMenuBase
  {
    protected TreeNodePopupMenu(ICommandsCollection _commands) : base(_commands)
    {
    }

    protected TreeNodePopupMenu(ICommandsCollection _commands, UICommandID _onDeleteCommand) : base(_commands, _onDeleteCommand)
    {
    }

    protected void AddItem(string _name, UICommandID _id)
    {
      AddMenuItemForceUpdate(_name, _id);
    }

    protected void AddDefaultItem(string _name, UICommandID _id)
    {
      // Each menu calls this once, for its first item, so the default command is always the top
      // entry.
      AddMenuItemForceUpdate(_name, _id, true);
    }

    /// <summary>
    /// The delimiter comes first, so the move pair forms its own group wherever a menu calls this.
    /// Each kind passes its own up and down commands.
    /// </summary>
    protected void AddMoveItems(UICommandID _up, UICommandID _down)
    {
      AddDelimiter();
      AddItem(ResourceStr.MoveUpMenuItem, _up);
      AddItem(ResourceStr.MoveDownMenuItem, _down);
    }

    /// <summary>
    /// Only the strategy and signal menus add this group.
    /// </summary>
    protected void AddCheckItems()
    {
      AddDelimiter();
      AddItem(ResourceStr.CheckSelected, UICommandID.Check);
      AddItem(ResourceStr.UnCheckSelected, UICommandID.UnCheck);
      AddItem(ResourceStr.CheckInverse, UICommandID.CheckInverse);
    }

    /// <summary>
    /// Added by the strategy, symbol list, tradeable symbol and signal list menus; the
    /// informational symbol and signal menus have no expand group.
    /// </summary>
    protected void AddExpandItems()
    {
      AddDelimiter();
      AddItem(ResourceStr.ExpandMenuItem, UICommandID.TreeExpandAll);
      AddItem(ResourceStr.CollapseMenuItem, UICommandID.TreeCollapseAll);
    }
  }

  class StrategyPopupMenu : TreeNodePopupMenu
  {
    /// <summary>
    /// Yields five groups split by delimiters: properties and add signals; rename, clone and
    /// delete; move; check; expand.
    /// </summary>
    public StrategyPopupMenu(ICommandsCollection _commands) : base(_commands, UICommandID.RemoveStrategy)
    {
      AddDefaultItem(ResourceStr.ShowPropertiesMenuItem, UICommandID.ShowStrategyProperties);
      AddItem(ResourceStr.AddSignalsMenuItem, UICommandID.AddSignals);
      AddDelimiter();
      AddItem(ResourceStr.RenameStrategyMenuItem, UICommandID.BeginRenameStrategy);
      AddItem(ResourceStr.CloneStrategyMenuItem, UICommandID.CloneStrategy);
      AddItem(ResourceStr.DeleteStrategyMenuItem, UICommandID.RemoveStrategy);
      AddMoveItems(UICommandID.MoveStrategyUp, UICommandID.MoveStrategyDown);
      AddCheckItems();
      AddExpandItems();
    }
  }

  class SymbolListPopupMenu : TreeNodePopupMenu
  {
    public SymbolListPopupMenu(ICommandsCollection _commands) : base(_commands)
    {
      AddDefaultItem(ResourceStr.InsertInstrumentsMenuItem, UICommandID.InsertTradeableSymbol);
      AddItem(ResourceStr.ImportInstrumentListMenuItem, UICommandID.ImportInstrumentList);
      AddItem(ResourceStr.ExportSymbolListMenuItem, UICommandID.ExportInstrumentList);
      AddExpandItems();
    }
  }

  class TrSymbolPopupMenu : TreeNodePopupMenu
  {
    /// <summary>
    /// Holds the only item that inserts an informational symbol. The tradeable and informational
    /// menus share the format and remove captions but run different commands.
    /// </summary>
    public TrSymbolPopupMenu(ICommandsCollection _commands) : base(_commands, UICommandID.RemoveTradeableInstrument)
    {
      AddDefaultItem(ResourceStr.FormatInstrumentMenuItem, UICommandID.FormatTradeableInstrument);
      AddItem(ResourceStr.InsertInformationInstrumentMenuItem, UICommandID.InsertInformationalSymbol);
      AddItem(ResourceStr.RemoveInstrumentMenuItem, UICommandID.RemoveTradeableInstrument);
      AddMoveItems(UICommandID.MoveTradeableSymbolUp, UICommandID.MoveTradeableSymbolDown);
      AddExpandItems();
    }
  }

  class InfSymbolPopupMenu : TreeNodePopupMenu
  {
    public InfSymbolPopupMenu(ICommandsCollection _commands) : base(_commands, UICommandID.ClearInstrument)
    {
      // Same captions as the tradeable menu, but formatting runs FormatInstrumentsWithAdding and
      // removal runs ClearInstrument.
      AddDefaultItem(ResourceStr.FormatInstrumentMenuItem, UICommandID.FormatInstrumentsWithAdding);
      AddItem(ResourceStr.RemoveInstrumentMenuItem, UICommandID.ClearInstrument);
      AddMoveItems(UICommandID.MoveInformationSymbolUp, UICommandID.MoveInformationSymbolDown);
    }
  }

  class SignalListPopupMenu : TreeNodePopupMenu
  {
    public SignalListPopupMenu(ICommandsCollection _commands) : base(_commands)
    {
      // AddSignals is the default item here but only the second item in the strategy menu.
      AddDefaultItem(ResourceStr.AddSignalsMenuItem, UICommandID.AddSignals);
      AddItem(ResourceStr.ShowSignalsMenuItem, UICommandID.ShowStrategySignals);
      AddExpandItems();
    }
  }

  class SignalPopupMenu : TreeNodePopupMenu
  {
    public SignalPopupMenu(ICommandsCollection _commands) : base(_commands, UICommandID.RemoveSignal)
    {
      AddDefaultItem(ResourceStr.FormatSignalMenuItem, UICommandID.FormatSignal);
      AddItem(ResourceStr.OpenSignalMenuItem, UICommandID.OpenSignal);
      AddItem(ResourceStr.RemoveSignalMenuItem, UICommandID.RemoveSignal);
      AddMoveItems(UICommandID.MoveSignalUp, UICommandID.MoveSignalDown);
      AddCheckItems();
    }
  }
}
