/*
 * Numbers the UI commands and defines a collection that returns a command by ID, builds
 * context-bound dynamic commands and refreshes itself against a portfolio manager.
 */
using PMAdapterInterface.commands;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;

namespace DormeMex.commands
{
    public enum UICommandID
    {
        /// <summary>
        /// Values 1 to 45 are set out of declaration order by explicit numbers. A member without a
        /// number takes the previous value plus one, so FormatTradeableInstrument is 5 and
        /// MoveInformationSymbolDown is 18. No member is 0, so default(UICommandID) matches no
        /// named command.
        /// </summary>
        FormatInstrumentsWithAdding = 2,
        FormatSymbolsWithoutAdding = 1,

        ManualEditSymbol = 3,

        /// <summary>
        /// Вставка новой строки с инструментом
        /// </summary>
        InsertTradeableSymbol,
        FormatTradeableInstrument,

        InsertInformationalSymbol,

        DeleteRow,

        AddStrategy,
        RemoveStrategy,
        MoveStrategyDown,
        MoveStrategyUp,
        ShowStrategyProperties,
        ShowStrategySignals,
        CloneStrategy,

        /// <summary>
        /// Here Down comes before Up in numeric order: MoveTradeableSymbolDown is 15 and
        /// MoveTradeableSymbolUp is 16, which fills the gap after CloneStrategy (14).
        /// </summary>
        MoveTradeableSymbolUp = 16,
        MoveTradeableSymbolDown = 15,
        MoveInformationSymbolUp = 17,
        MoveInformationSymbolDown,
        RemoveTradeableInstrument,
        ClearInstrument,

        // Trade Manager commands
        BackTest,
        RTBackTest,
        AutoTrade,
        Optimize,
        FinishRT,

        CopyGridSymbolsToClipboard,
        PasteGridSymbolsFromClipboard,

        ShowPerformanceReport,
        ShowOptimizationReport,
        ShowClassicOptimizationReport,
        ShowWFOOptimizationReport,  // wfo

        ShowRTProgress,
        ShowATProgress,

        ImportInstrumentList,
        ExportInstrumentList,

        AddSignals,
        SelectPMMSignals,
        FormatPMMSignal,
        /// <summary>
        /// RemovePMMSignal = 41 and RemoveSignal = 39 leave FormatSignal at 40. OpenSignal = 44 and
        /// MoveSignalUp = 42 make MoveSignalDown 43. With CopySignal = 45, each value from 1 to 45
        /// is used exactly once.
        /// </summary>
        RemovePMMSignal = 41,

        RemoveSignal = 39,
        FormatSignal,
        OpenSignal = 44,
        MoveSignalUp = 42,
        MoveSignalDown,
        CopySignal = 45,

        /// <summary>
        /// From here every member counts on from CopySignal, so PasteToSignalList is 46; inserting
        /// or reordering a member below shifts the values of every member after it.
        /// </summary>
        PasteToSignalList,
        CopySignalList,
        CopySymbolList,
        PasteToStrategy,

        CopySymbolsRow,
        PasteToSymbolList,
        PasteToTradeableSymbol,

        DragDropStrategy,
        DragDropSignalList,
        DragDropSymbolList,
        DragDropSignal,
        DragDropTradeableSymbol,
        DragDropInformationSymbol,

        CheckAllStrategies,
        UncheckAllStrategies,
        Check,
        UnCheck,
        CheckInverse,

        NewPortfolio,
        SavePortfolio,
        SavePortfolioAs,
        LoadPortfolio,

        Preferences,

        ExitApp,

        /// <summary>
        /// отобразить/скрыть окно "Диапазон данных"
        /// </summary>
        ViewDataRange,
        /// <summary>
        /// отобразить/скрыть окно "Дерево стратегий"
        /// </summary>
        ViewStrategyTree,
        /// <summary>
        /// отобразить/скрыть окно "Таблица данных"
        /// </summary>
        ViewSymbolList,
        /// <summary>
        /// отобразить/скрыть окно "Настройки портфеля"
        /// </summary>
        ViewPortfolioSettings,
        /// <summary>
        /// отобразить/скрыть окно "Прогресс исполнения автоторговли"
        /// </summary>
        ViewRTProgress,
        /// <summary>
        /// отобразить/скрыть окно "Прогресс оптимизации"
        /// </summary>
        ViewATOPT,
        /// <summary>
        /// отобразить/скрыть окно "Графики портфеля и инструментов"
        /// </summary>
        ViewPortfolioGraph,
        /// <summary>
        /// Графики портфеля и инструментов
        /// </summary>
        ViewPortfolioGraphSettings,
        /// <summary>
        /// отобразить/скрыть окно "Детальная информация по стратегии"
        /// </summary>
        ViewStrategyDetails,

        BeginRenameStrategy,
        EndRenameStrategy,
        TreeExpandAll,
        TreeCollapseAll,
        HelpAbout,
        Empty,

        GridSelectAllStrategySymbols,
        GoToFirstStrategyRow,
        GoToEndStrategyRow,

        CopyByHotkey,
        PasteByHotkey,
        DeleteByHotkey,
    }

    public interface ICommandsCollection
    {
        ICommand GetCommand(UICommandID id);

        /// <summary>
        /// Unlike GetCommand, this builds a command tied to the given current context.
        /// </summary>
        IDynamicCommand CreateDynamicCommand(UICommandID id, ICurrentContext _context);

        void Refresh(IPortfolioManager _portfolioManager);
    }
}
