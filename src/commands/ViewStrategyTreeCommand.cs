/*
 * An always-enabled command that shows the strategy tree window from the UI environment.
 */
using DormeMex.Strings;

namespace DormeMex.commands
{
    sealed class ViewStrategyTreeCommand : UIBaseCommand
    {
        public ViewStrategyTreeCommand(UICommandContext _context) :
            base(UICommandID.ViewStrategyTree, _context) { m_enabled = true; }

        public override void Do()
        {
            UIEnvironment.TreeWindow.Show();
        }
    }
}
