/*
 * Asks the workspace manager to create a workspace in Load mode. The mode-restricted base keeps
 * this command disabled while AT or RT mode is current.
 */
using DormeMex.Strings;

namespace DormeMex.commands
{
    sealed class LoadPortfolioCommand : DisabledForATRTModeCommand
    {
        private readonly UICommandContext context;
        public LoadPortfolioCommand(UICommandContext _context) :
            base(UICommandID.LoadPortfolio, _context) { context = _context; }

        public override void Do()
        {
            context.UIEnvironment.WorkspaceManager.CreateWorkspace(WspCreateType.Load);
        }
    }
}
