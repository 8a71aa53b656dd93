/*
 * Moves the grid view to its first strategy row. The view must be supplied through the GridView
 * setter before Do is invoked.
 */
using DormeMex.views;

namespace DormeMex.commands
{
    sealed class GoToFirstStrategyRowCommand : UIBaseCommand
    {
        public GoToFirstStrategyRowCommand(UICommandContext _context) :
            base(UICommandID.GoToFirstStrategyRow, _context) { m_enabled = true; }

        public override void Do()
        {
            view.GoToFirstStrategyRow();
        }

        private GridView view;
        public GridView GridView { set { view = value; } }
    }
}
