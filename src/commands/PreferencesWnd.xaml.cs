/*
 * A command that opens the WPF preferences window as a modal dialog. Enabled and UpdateState are
 * overridden to report true regardless of mode.
 */
using System.Windows;
using System.Windows.Interop;
using DormeMex.windows;
using DormeMex.commands;

namespace DormeMex.commands
{
    #region * ViewPreferencesCommand *

    sealed class ViewPreferencesCommand : UIBaseCommand
    {
        public ViewPreferencesCommand(UICommandContext _context) :
            base(UICommandID.Preferences, _context) { m_Enabled_Always = true; m_enabled = true; }

        public override bool Enabled
        {
            get 
            {
                return  true;
            }
        }
        public override bool UpdateState()
        {
            return true;
        }

        public override void Do()
        {
            var wnd = new PreferencesWnd();
            if (System.Windows.Forms.Application.OpenForms.Count > 0)
            {
                // The first open WinForms form becomes the WPF window's owner through its handle,
                // so the dialog centers on it. With no form open, the dialog shows unowned.
                new WindowInteropHelper(wnd).Owner = System.Windows.Forms.Application.OpenForms[0].Handle;
                wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            wnd.ShowDialog();
        }
    }
    #endregion
}
