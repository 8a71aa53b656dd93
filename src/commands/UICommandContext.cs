/*
 * Extends the shared command context with the UI environment and the UI command factory, both
 * fixed at construction and exposed read-only. UIBaseCommand uses the factory to register each
 * command, and commands reach windows through the UI environment.
 */
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;
using PortfolioCommon;
using DormeMex.Common;

namespace DormeMex.commands
{
    sealed class UICommandContext : CommandContext
    {
        private readonly IUIEnvironment uIEnvironment;
        private readonly UICommandsFactory uICommandsFactory;
        public UICommandContext(IEnvironment _environment, IPortfolioManager _portfolioManager, IUIEnvironment _UIEnvironment, UICommandsFactory _uICommandsFactory) : base(_environment, _portfolioManager)
        {
            uIEnvironment = _UIEnvironment;        
            uICommandsFactory = _uICommandsFactory;
        }

        public IUIEnvironment UIEnvironment
        {
            get { return uIEnvironment; }
        }

        public UICommandsFactory UICommandFactory
        {
            get { return uICommandsFactory; }
        }
    }
}
