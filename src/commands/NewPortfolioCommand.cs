/*
 * Asks the workspace manager to create a workspace in New mode. The mode-restricted base keeps
 * this command disabled while AT or RT mode is current.
 */
using DormeMex.Strings;

namespace DormeMex.commands
{
    sealed class NewPortfolioCommand : DisabledForATRTModeCommand
    {
        private readonly UICommandContext context;
        public NewPortfolioCommand(UICommandContext _context) :
            base(UICommandID.NewPortfolio, _context) { context = _context; }

        public override void Do()
        {
            context.UIEnvironment.WorkspaceManager.CreateWorkspace(WspCreateType.New);
        }
    }
}
