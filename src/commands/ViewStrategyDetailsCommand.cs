/*
 * Shows the strategy details window. Enabled is computed on each read and is true only while the
 * current mode is OPTIMIZATION, independent of the constructor flag.
 */
using System;
using DormeMex.Strings;
using PMAdapterInterface.environment;

namespace DormeMex.commands
{
    sealed class ViewStrategyDetailsCommand : UIBaseCommand
    {
        public ViewStrategyDetailsCommand(UICommandContext _context) :
            base(UICommandID.ViewStrategyDetails, _context) { m_enabled = false; }

        public override Boolean Enabled
        {
            get { return m_environment.CurrentMode == Mode.OPTIMIZATION; }
        }

        public override void Do()
        {
            UIEnvironment.StrategyDetailsWindow.Show();
        }
    }
}
