/*
 * A hotkey delete that acts only while the grid has focus, running the clear-instrument command if
 * that command is enabled. With focus elsewhere, Do takes no action. GridView must be set first,
 * because Do reads it unconditionally.
 */
using PMAdapterInterface.commands;
using PortfolioCommon;
using DormeMex.views;

namespace DormeMex.commands
{
    sealed class DeleteByHotkeyCommand : UIBaseCommand
    {
        private readonly UICommandsFactory commands;
        private GridView gridView;
        private TreeView treeView;
        public DeleteByHotkeyCommand(UICommandContext _context) : base(UICommandID.DeleteByHotkey, _context)
        {
            m_enabled = true;
            commands = _context.UICommandFactory;
        }

        public override void Do()
        {
            if (gridView.Grid.Focused)
            {
                var command = commands.GetCommand(UICommandID.ClearInstrument);
                if (command.Enabled)
                {
                    command.Do();
                }
            }
        }

        public GridView GridView { set { gridView = value; } }
        public TreeView TreeView { set { treeView = value; } }
    }
}
