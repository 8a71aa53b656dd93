/*
 * An always-enabled command that shows the data range window from the UI environment.
 */
using DormeMex.Strings;

namespace DormeMex.commands
{
    sealed class ViewDataRangeCommand : UIBaseCommand
    {
        public ViewDataRangeCommand(UICommandContext _context) :
            base(UICommandID.ViewDataRange, _context) { m_enabled = true; }

        public override void Do()
        {
            UIEnvironment.DataRangeWindow.Show();
        }
    }
}
