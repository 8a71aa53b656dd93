/*
 * Defines three context menus for the instrument grids. Each is built entirely in its constructor
 * by adding captioned items bound to UICommandIDs, with delimiters between groups. The tradeable
 * menu and the multi-select menu have the same layout except for the format item:
 * FormatInstrumentsWithAdding in one, FormatSymbolsWithoutAdding in the other. The informational
 * menu has no move up and move down group. In all three, the paste item is the only one added
 * through AddMenuItemForceUpdate.
 */
namespace DormeMex.menus
{    
    /// <summary>
    /// Контекстное меню для таблицы инструментов.
    /// </summary>
    class GridTrSymbolPopupMenu : ContextMenuBase
    {
        public GridTrSymbolPopupMenu(PMAdapterInterface.environment.IEnvironment _environment, commands.ICommandsCollection _commands) :
            base(_environment, _commands)
        {
            // Items appear in call order. Every id used in these three menus is one of those
            // UICommandsFactory wraps in its constructor, so that factory's GetCommand finds each
            // of them.
            AddMenuItem(Strings.ResourceStr.FormatInstrumentMenuItem, commands.UICommandID.FormatInstrumentsWithAdding);
            AddMenuItem(Strings.ResourceStr.RemoveInstrumentMenuItem,commands.UICommandID.ClearInstrument);
            AddMenuItem(Strings.ResourceStr.CopyMenuItem, commands.UICommandID.CopyGridSymbolsToClipboard);
            AddMenuItemForceUpdate(Strings.ResourceStr.PasteMenuItem, commands.UICommandID.PasteGridSymbolsFromClipboard);
            AddDelimiter();
            AddMenuItem(Strings.ResourceStr.MoveUpMenuItem, commands.UICommandID.MoveTradeableSymbolUp);
            AddMenuItem(Strings.ResourceStr.MoveDownMenuItem, commands.UICommandID.MoveTradeableSymbolDown);
            AddDelimiter();
            AddMenuItem(Strings.ResourceStr.DeleteRowMenuItem,commands.UICommandID.DeleteRow);
        }
    }

    /// <summary>
    /// Контекстное меню для таблицы оповещающих инструментов.
    /// </summary>
    class GridInfSymbolPopupMenu : ContextMenuBase
    {
        /// <summary>
        /// Leaves out the move items; only the tradeable and multi-select menus offer
        /// MoveTradeableSymbolUp and MoveTradeableSymbolDown.
        /// </summary>
        public GridInfSymbolPopupMenu(PMAdapterInterface.environment.IEnvironment _environment, commands.ICommandsCollection _commands) :
            base(_environment, _commands)
        {
            AddMenuItem(Strings.ResourceStr.FormatInstrumentMenuItem, commands.UICommandID.FormatInstrumentsWithAdding);
            AddMenuItem(Strings.ResourceStr.RemoveInstrumentMenuItem,commands.UICommandID.ClearInstrument);
            AddMenuItem(Strings.ResourceStr.CopyMenuItem, commands.UICommandID.CopyGridSymbolsToClipboard);
            AddMenuItemForceUpdate(Strings.ResourceStr.PasteMenuItem, commands.UICommandID.PasteGridSymbolsFromClipboard);
            AddDelimiter();
            AddMenuItem(Strings.ResourceStr.DeleteRowMenuItem,commands.UICommandID.DeleteRow);
        }
    }

    /// <summary>
    /// Контекстное меню для таблицы инструментов для мультивыделения
    /// </summary>
    class GridSymbolMultiSelectPopupMenu : ContextMenuBase
    {
        public GridSymbolMultiSelectPopupMenu(PMAdapterInterface.environment.IEnvironment _environment, commands.ICommandsCollection _commands) :
            base(_environment, _commands)
        {
            // Uses FormatSymbolsWithoutAdding here, while both single-row menus use
            // FormatInstrumentsWithAdding.
            AddMenuItem(Strings.ResourceStr.FormatInstrumentMenuItem, commands.UICommandID.FormatSymbolsWithoutAdding);
            AddMenuItem(Strings.ResourceStr.RemoveInstrumentMenuItem, commands.UICommandID.ClearInstrument);
            AddMenuItem(Strings.ResourceStr.CopyMenuItem, commands.UICommandID.CopyGridSymbolsToClipboard);
            AddMenuItemForceUpdate(Strings.ResourceStr.PasteMenuItem, commands.UICommandID.PasteGridSymbolsFromClipboard);
            AddDelimiter();
            AddMenuItem(Strings.ResourceStr.MoveUpMenuItem, commands.UICommandID.MoveTradeableSymbolUp);
            AddMenuItem(Strings.ResourceStr.MoveDownMenuItem, commands.UICommandID.MoveTradeableSymbolDown);
            AddDelimiter();
            AddMenuItem(Strings.ResourceStr.DeleteRowMenuItem, commands.UICommandID.DeleteRow);
        }
    }
}
