/*
 * Registers an always-enabled command under the EndRenameStrategy id and keeps the context's
 * portfolio manager for its Do(object) override.
 */
using PMAdapterInterface.portfolio;
using PMAdapterInterface.strategy;

namespace DormeMex.commands
{
    sealed class EndRenameStrategyCommand : UIBaseCommand
    {
        private IPortfolioManager portfolioManager;
        public EndRenameStrategyCommand(UICommandContext _context) :
            base(UICommandID.EndRenameStrategy, _context) 
        {
            portfolioManager = _context.PortfolioManager;
            m_enabled = true; 
        }

        public override void Do(object _e)
        {
            
        }
    }
}
