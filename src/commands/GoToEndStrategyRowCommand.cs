/*
 * Moves the grid view to its last strategy row. The view must be supplied through the GridView
 * setter before Do is invoked.
 */
using DormeMex.views;

namespace DormeMex.commands
{
    sealed class GoToEndStrategyRowCommand : UIBaseCommand
    {
        public GoToEndStrategyRowCommand(UICommandContext _context) :
            base(UICommandID.GoToEndStrategyRow, _context) { m_enabled = true; }

        public override void Do()
        {
            view.GoToEndStrategyRow();
        }

        private GridView view;
        public GridView GridView { set { view = value; } }
    }
}
