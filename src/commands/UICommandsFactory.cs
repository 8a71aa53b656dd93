/*
 * Creates the application's UI commands and hands them out by UICommandID. The constructor builds
 * one UICommandContext that holds the environment, the portfolio manager, the UI environment and
 * this collection. It then constructs the fixed commands with that context without keeping them,
 * wraps a list of row-directed ids in UIBaseWrapCommand objects stored in a dictionary, and
 * refreshes last. GetCommand and AddCommand read and write that dictionary. Refresh updates the
 * portfolio manager's commands and then each stored one. Dynamic commands are passed on to the
 * portfolio manager instead of being stored.
 */
using System.Collections.Generic;
using PMAdapterInterface.portfolio;

namespace DormeMex.commands
{
    public class UICommandsFactory : ICommandsCollection
    {
        /// <summary>
        /// Built once in the constructor and passed to every command created here, so they all
        /// receive the same context object.
        /// </summary>
        readonly UICommandContext context;
        /// <summary>
        /// Keyed by UICommandID with one entry per id; a later assignment for the same id replaces
        /// the earlier command. The constructor puts only the row-directed wrappers here, not the
        /// commands it constructs directly.
        /// </summary>
        readonly Dictionary<UICommandID, PortfolioCommon.BaseCommand> m_wrappedCommands = new Dictionary<UICommandID, PortfolioCommon.BaseCommand>();

        public UICommandsFactory(PMAdapterInterface.environment.IEnvironment     _environment,
            PMAdapterInterface.portfolio.    IPortfolioManager _portfolioManager,
            DormeMex.Common.             IUIEnvironment _UIEnvironment)
        {
            // The context receives this collection before the constructor finishes. The map
            // already exists from its field initializer at that point but has no entries, so a
            // lookup here during construction finds only what has been added so far.
            context = new UICommandContext(_environment, _portfolioManager, _UIEnvironment, this);
            // This constructor does not store the instances it builds from here on. Each one
            // receives the shared context, and the true and false calls produce two separate
            // commands of the same type.
            new CheckcedStrategiesCommand_UI(context, true);
            new CheckcedStrategiesCommand_UI(context, false);
            // Вставить стратегию
            new AddStrategyCommand_UI(context);
            //Бэктест
            new BackTestCommand_UI(context);
            // Идентификация параметров
            new OptimizationCommand_UI(context);
            //Real-time Бэктест
            new RTBackTestCommand_UI(context);
            // Живая торговля
            new AutoTradeCommand_UI(context);
            //Закончить Realtime
            new FinishRTCommand_UI(context);

            #region Меню 'File'
            //New
            new NewPortfolioCommand(context);
            //Save
            new SavePortfolioCommand(context);
            //Save As
            new SavePortfolioAsCommand(context);
            //Load
            new LoadPortfolioCommand(context);
            //Preferences
            new ViewPreferencesCommand(context);
            //Exit
            new ExitAppCommand(context);
            #endregion

            #region Меню 'View'
            //Data range
            new ViewDataRangeCommand(context);
            // Strategy tree
            new ViewStrategyTreeCommand(context);
            // Symbol list
            new ViewSymbolListCommand(context);
            // Portfolio Settings
            new ViewPortfolioSettingsCommand(context);
            // Auto-Trader Optimized Parameters
            new ViewATOPTCommand(context);
            //Strategy details
            new ViewStrategyDetailsCommand(context);
            //Portfolio graph
            new ViewPortfolioGraphCommand(context);
            //Portfolio graph settings
            new ViewPortfolioGraphSettingsCommand(context);
            //Realtime progress
            new ViewRTProgressCommand(context);
            #endregion

            #region Меню 'Help'
            new HelpAboutCommand(context);
            #endregion

            #region Пустые команды
            // Пустая команда
            new EmptyCommand(context);
            #endregion

            #region Деревья дополнительных меню

            // Начать переименование стратегии
            new BeginRenameStrategyCommand(context);

            // Закончить переименование стратегии
            new EndRenameStrategyCommand(context);

            // Развернуть все
            new TreeExpandAllCommand(context);

            // Свернуть все
            new TreeCollapseAllCommand(context);
            #endregion

            #region Работа с таблицей инструментов
            // Выделить все инструменты в таблице
            new GridSelectAllStrategySymbolsCommand(context);
            // Перейти к первой записи в таблице
            new GoToFirstStrategyRowCommand(context);
            // Перейти к последней записи в таблице
            new GoToEndStrategyRowCommand(context);
            // Команда копирования по хоткеям
            new CopyByHotkeyCommand(context);
            // Команда вставки по хоткеям
            new PasteByHotkeyCommand(context);
            new DeleteByHotkeyCommand(context);
            #endregion

            #region Работа с деревом стратегий
            // Выделить все узлы дерева
            new TreeCheckedCommand(true, context);
            // Сбросить все узлы дерева
            new TreeCheckedCommand(false, context);
            // Инвертировать узлы дерева
            new TreeCheckedCommand(null, context);
            #endregion

            // Each listed id gets its own UIBaseWrapCommand built with the shared context. An id
            // listed twice would just overwrite its earlier wrapper.
            FillRowDirectedCommands(
				UICommandID.FormatSymbolsWithoutAdding,
				UICommandID.FormatInstrumentsWithAdding,
				UICommandID.ManualEditSymbol,
				UICommandID.InsertTradeableSymbol,
				UICommandID.FormatTradeableInstrument,
				UICommandID.InsertInformationalSymbol,
				UICommandID.DeleteRow,
				UICommandID.RemoveStrategy,
				UICommandID.MoveStrategyDown,
				UICommandID.MoveStrategyUp,
				UICommandID.ShowStrategyProperties,
				UICommandID.ShowStrategySignals,
				UICommandID.CloneStrategy,
				UICommandID.MoveTradeableSymbolDown,
				UICommandID.MoveTradeableSymbolUp,
				UICommandID.MoveInformationSymbolUp,
				UICommandID.MoveInformationSymbolDown,
				UICommandID.RemoveTradeableInstrument,
				UICommandID.ClearInstrument,
				UICommandID.CopyGridSymbolsToClipboard,
				UICommandID.PasteGridSymbolsFromClipboard,
				UICommandID.ShowPerformanceReport,
				UICommandID.ShowOptimizationReport,
				UICommandID.ShowClassicOptimizationReport,
				UICommandID.ShowWFOOptimizationReport,
				UICommandID.ImportInstrumentList,
				UICommandID.ExportInstrumentList,
				UICommandID.AddSignals,
				UICommandID.RemoveSignal,
				UICommandID.FormatSignal,
				UICommandID.MoveSignalUp,
				UICommandID.MoveSignalDown,
				UICommandID.CopySignal,
				UICommandID.PasteToSignalList,
				UICommandID.CopySignalList,
                UICommandID.CopySymbolList,
                UICommandID.PasteToStrategy,
                UICommandID.CopySymbolsRow,
                UICommandID.PasteToSymbolList,
                UICommandID.PasteToTradeableSymbol,
			    UICommandID.OpenSignal
			    );

			// Runs after the fill so the wrappers just stored are refreshed too, since Refresh
			// only walks the map.
			Refresh(_portfolioManager);
		}

		/// <summary>
		/// Обновить команды.
		/// </summary>
		public void	Refresh(IPortfolioManager   _portfolioManager )
		{
			// The portfolio manager's command set is refreshed first, then each entry of the local
			// map in dictionary enumeration order.
			_portfolioManager.Commands.Refresh();
			// обновит строчечные команды
			foreach(KeyValuePair<UICommandID,PortfolioCommon.BaseCommand> c in m_wrappedCommands)
			{
				c.Value.Refresh();
			}
		}

        /// <summary>
        /// Accepts any number of ids through params; a call with none adds nothing.
        /// </summary>
        private void FillRowDirectedCommands(params UICommandID[] ids)
		{
			foreach (var id in ids)
		        m_wrappedCommands[id] = new UIBaseWrapCommand(id, context);
		}

		/// <summary>
		/// Exposes the shared context to code in the same assembly.
		/// </summary>
		internal UICommandContext Context{ get { return context; } }

		#region	ICommandsCollection

		/// <summary>
		/// Uses the dictionary indexer directly, so an id that was never wrapped or added throws
		/// KeyNotFoundException instead of returning null.
		/// </summary>
		public PMAdapterInterface.commands.ICommand GetCommand(DormeMex.commands.UICommandID id)
		{			
			return m_wrappedCommands[id];
		}

		/// <summary>
		/// Создать динамическую команду.
		/// </summary>
		/// <param name="id">ID команды.</param>
		/// <param name="_context">Контекст.</param>
        public PMAdapterInterface.commands.IDynamicCommand CreateDynamicCommand(UICommandID id, PMAdapterInterface.environment.ICurrentContext _context)
        {
			// Goes to the portfolio manager in the shared context, not to the map. Dynamic
			// commands are not stored in this collection and the local loop in Refresh does not
			// reach them.
			return context.PortfolioManager.Commands.CreateDynamicCommand(id, _context);
        }

		/// <summary>
		/// Добавить новые UI-команды.
		/// ВНИМАНИЕ! Если команда с таким id уже существует, то в коллекции она будет перезаписана.
		/// </summary>
		/// <param name="_id">ID команды</param>
		/// <param name="_command">Команда</param>
		public void AddCommand(UICommandID _id, PortfolioCommon.BaseCommand _command)
		{
			m_wrappedCommands[_id] = _command;
		}
		#endregion
    }
}
