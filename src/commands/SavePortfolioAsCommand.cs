using DormeMex.Strings;
using PMAdapterInterface.commands;

namespace DormeMex.commands
{
    /// <summary>
    /// Button : "Save Portfolio as".
    /// This command calls standart Save Dialog for choosing 
    /// short file name and folder to save current folder into.
    /// </summary>
    sealed class SavePortfolioAsCommand : UIBaseCommand
    {
        private readonly UICommandContext context;

        public SavePortfolioAsCommand(UICommandContext _context) :
            base(UICommandID.SavePortfolioAs, _context)
        {
            context = _context;
            m_enabled = true;
        }

        public override void Do()
        {
            if (context.UIEnvironment.WorkspaceManager.SaveWorkspaceAs())
            {
                // The data now matches the file, so Save is disabled. The cast requires the
                // factory to hold a SavePortfolioCommand under this id.
                ((SavePortfolioCommand)context.UICommandFactory.GetCommand(UICommandID.SavePortfolio)).DisableSave();
            }
        }
    }
}
