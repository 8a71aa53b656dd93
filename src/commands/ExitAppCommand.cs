/*
 * An always-enabled command that keeps its context. On Do, it asks the UI environment's workspace
 * manager to exit the application.
 */
using DormeMex.Strings;

namespace DormeMex.commands
{
    sealed class ExitAppCommand : UIBaseCommand
    {
        private readonly UICommandContext context;
        public ExitAppCommand(UICommandContext _context) :
            base(UICommandID.ExitApp, _context)
        {
            context = _context;
            m_enabled = true;
        }

        public override void Do()
        {
            context.UIEnvironment.WorkspaceManager.ExitApp();
        }
    }
}
