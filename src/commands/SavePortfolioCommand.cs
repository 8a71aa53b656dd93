/*
 * A save command whose enabled state follows unsaved changes. It starts disabled and listens to
 * the WSP and Dirty categories. Any event that is not workspace info marks data as changed, and a
 * workspace load clears the flag. UpdateState copies the flag into the enabled state.
 */
using System;
using PMAdapterInterface.environment;

namespace DormeMex.commands
{
    class SavePortfolioCommand : UIBaseCommand
    {
        private readonly UICommandContext context;

        public SavePortfolioCommand(UICommandContext _context) :
            base(UICommandID.SavePortfolio, _context)
        {
            context = _context;
            m_enabled = false;
            m_data_changed = false;
            AddChangeCategory(ChangesCategory.WSP);
            AddChangeCategory(ChangesCategory.Dirty);
        }

        public override void Do()
        {
            // A failed save leaves the flag set, so Save stays enabled.
            m_data_changed = !context.UIEnvironment.WorkspaceManager.SaveWorkspace();
            do_update();
        }

        protected override void OnChangeEvent(object data)
        {            
            WSPEventInfo wspEvent = data as WSPEventInfo;
            if (wspEvent != null)
            {
                if (wspEvent.IsWSPLoaded) 
                {
                    m_data_changed = false;
                }

                base.OnChangeEvent(data);
                return;
            }

            m_data_changed = true;
            base.OnChangeEvent(data);
        }

        public override Boolean UpdateState()
        {
            m_enabled = m_data_changed;
            return true;
        }

        private bool m_data_changed;

        /// <summary>
        /// Lets another command, such as Save As, clear the flag after that command has saved.
        /// </summary>
        public void DisableSave()
        {
            m_data_changed = false;
            do_update();
        }
    }
}
