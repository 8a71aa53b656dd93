/*
 * A command that starts inline editing on a tree text-box editor and is disabled in AT or RT mode.
 * The editor must be assigned through Editor before Do is called.
 */
using DormeMex.Controls;
using Aga.Controls.Tree.NodeControls;

namespace DormeMex.commands
{
    sealed class BeginRenameStrategyCommand : DisabledForATRTModeCommand
    {
        private PortfolioNodeTextBox editor;
        public BeginRenameStrategyCommand(UICommandContext _context) : 
            base(UICommandID.BeginRenameStrategy, _context) {}
        public PortfolioNodeTextBox Editor {set {editor = value;}}

        public override void Do(object _e)
        {
            editor.BeginEdit();
        }
    }
}
