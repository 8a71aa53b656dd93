/*
 * A base for commands that register the CurrentMode change category. On each state update they
 * enable themselves only outside AT or RT mode, and always return true.
 */
using PMAdapterInterface.environment;

namespace DormeMex.commands
{
    abstract class DisabledForATRTModeCommand : UIBaseCommand
    {
        protected DisabledForATRTModeCommand(UICommandID _id, UICommandContext _context) :
            base(_id, _context)
        {
            m_enabled = true;
            AddChangeCategory(ChangesCategory.CurrentMode);
        }

        public override System.Boolean UpdateState()
        {
            m_enabled = !m_environment.IsCurrentModeATorRT;
            return true;
        }
    }
}
