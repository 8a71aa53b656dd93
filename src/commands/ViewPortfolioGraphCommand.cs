/*
 * Two commands whose Enabled is computed on each read and is true only in AT or RT mode. Both show
 * the graph window first. The first then shows the real-time graph window, and the second shows
 * the real-time graph properties window.
 */
using System;
using DormeMex.Strings;

namespace DormeMex.commands
{
    sealed class ViewPortfolioGraphCommand : UIBaseCommand
    {
        public ViewPortfolioGraphCommand(UICommandContext _context) :
            base(UICommandID.ViewPortfolioGraph, _context) { m_enabled = false; }

        public override Boolean Enabled
        {
            get { return m_environment.IsCurrentModeATorRT; }
        }

        public override void Do()
        {
            UIEnvironment.GraphWnd.Show();
            UIEnvironment.RTGraphWindow.Show();
        }
    }

    sealed class ViewPortfolioGraphSettingsCommand : UIBaseCommand
    {
        public ViewPortfolioGraphSettingsCommand(UICommandContext _context) :
            base(UICommandID.ViewPortfolioGraphSettings, _context) { m_enabled = false; }

        public override Boolean Enabled
        {
            get { return m_environment.IsCurrentModeATorRT; }
        }

        public override void Do()
        {            
            UIEnvironment.GraphWnd.Show();
            UIEnvironment.RTGraphPropertiesWindow.Show();                     
        }
    }
}
