/*
 * An always-enabled command that shows the symbol grid window from the UI environment.
 */
using DormeMex.Strings;

namespace DormeMex.commands
{
    sealed class ViewSymbolListCommand : UIBaseCommand
    {
        public ViewSymbolListCommand(UICommandContext _context) :
            base(UICommandID.ViewSymbolList, _context) { m_enabled = true; }

        public override void Do()
        {
            UIEnvironment.GridWindow.Show();
        }
    }
}
