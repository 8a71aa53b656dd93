/*
 * One class serves both check-all and uncheck-all: the constructor flag picks the command id. Do
 * makes every strategy's Enabled match that id, toggling only the strategies that differ. Enabled
 * is computed on each read and is false in AT or RT mode.
 */
using DormeMex.Common;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;
using DormeMex.views;
using System;

namespace DormeMex.commands
{
    sealed class CheckcedStrategiesCommand_UI : UIBaseCommand
    {
        private readonly IPortfolioManager portfolioManager;

        public CheckcedStrategiesCommand_UI(UICommandContext _context, Boolean isCheck) :
            base(isCheck ? UICommandID.CheckAllStrategies : UICommandID.UncheckAllStrategies, _context)
        {
            m_enabled = true;
            portfolioManager = _context.PortfolioManager;         
        }

        public override void Do()
        {
            for (int i = 0; i < portfolioManager.Strategies.Count; i++)
            {
                // Strategies already in the target state are left untouched.
                if (portfolioManager.Strategies[i].Enabled != (id == UICommandID.CheckAllStrategies))
                {
                    portfolioManager.Strategies[i].Enabled = !portfolioManager.Strategies[i].Enabled;
                }
            }
        }

        public override Boolean Enabled
        {
            get { return !m_environment.IsCurrentModeATorRT; }
        }        
    }
}
