/*
 * An always-enabled command that shows the portfolio settings window from the UI environment.
 */
using DormeMex.Strings;

namespace DormeMex.commands
{
    sealed class ViewPortfolioSettingsCommand : UIBaseCommand
    {
        public ViewPortfolioSettingsCommand(UICommandContext _context) :
            base(UICommandID.ViewPortfolioSettings, _context) { m_enabled = true; }

        public override void Do()
        {
            UIEnvironment.PortfolioSettingsWindow.Show();
        }
    }
}
