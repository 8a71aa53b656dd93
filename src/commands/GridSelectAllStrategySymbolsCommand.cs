/*
 * Selects all strategy symbols in the grid view. The view must be supplied through the GridView
 * setter before Do is invoked, since Do reads it directly.
 */
using DormeMex.views;

namespace DormeMex.commands
{
    sealed class GridSelectAllStrategySymbolsCommand : UIBaseCommand
    {
        public GridSelectAllStrategySymbolsCommand(UICommandContext _context) :
            base(UICommandID.GridSelectAllStrategySymbols, _context) { m_enabled = true; }

        public override void Do() 
        {
            view.SelelectAllStrategySymbols();
        }

        private GridView view;
        public GridView GridView { set { view = value; } }
    }
}
