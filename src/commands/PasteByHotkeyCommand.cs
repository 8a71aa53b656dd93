/*
 * A hotkey paste that routes by focus. When the grid has focus, it runs the grid-symbols paste
 * command, but only if that command is enabled. Otherwise it asks the tree view to paste a node.
 * Both views must be set before Do runs.
 */
using PMAdapterInterface.commands;
using PortfolioCommon;
using DormeMex.views;

namespace DormeMex.commands
{
    sealed class PasteByHotkeyCommand : UIBaseCommand
    {
        private readonly UICommandsFactory commands;
        private GridView gridView;
        private TreeView treeView;
        public PasteByHotkeyCommand(UICommandContext _context) : base(UICommandID.PasteByHotkey, _context)
        {
            m_enabled = true;
            commands = _context.UICommandFactory;
        }

        public override void Do()
        {
            if (gridView.Grid.Focused)
            {
                var command = commands.GetCommand(UICommandID.PasteGridSymbolsFromClipboard);
                if (command.Enabled)
                {
                    command.Do();
                }
            }
            else
            {
                treeView.NodePaste();
            }
        }

        public GridView GridView { set { gridView = value; } }
        public TreeView TreeView { set { treeView = value; } }
    }
}
