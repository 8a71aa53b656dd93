/*
 * Shows the real-time progress window. Enabled is computed on each read and is true only while AT
 * or RT mode is current.
 */
using System;
using DormeMex.Strings;

namespace DormeMex.commands
{
    sealed class ViewRTProgressCommand : UIBaseCommand
    {
        public ViewRTProgressCommand(UICommandContext _context) :
            base(UICommandID.ViewRTProgress, _context) { m_enabled = false; }

        public override Boolean Enabled
        {
            get
            {
                return m_environment.IsCurrentModeATorRT;
            }
        }

        public override void Do()
        {
            UIEnvironment.RTPorogressWindow.Show();
        }
    }
}
