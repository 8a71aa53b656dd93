/*
 * A hotkey copy that routes by focus. When the grid has focus, it runs the grid-symbols copy
 * command, but only if that command is enabled. Otherwise it asks the tree view to copy its node.
 * Both views must be set before Do runs.
 */
using PMAdapterInterface.commands;
using PortfolioCommon;
using DormeMex.views;

namespace DormeMex.commands
{
    sealed class CopyByHotkeyCommand : UIBaseCommand
    {
        private readonly UICommandsFactory commands;
        private GridView gridView;
        private TreeView treeView;
        public CopyByHotkeyCommand(UICommandContext _context) : base(UICommandID.CopyByHotkey, _context)
        {
            m_enabled = true;
            commands = _context.UICommandFactory;
        }

        public override void Do()
        {
            if (gridView.Grid.Focused)
            {
                var command = commands.GetCommand(UICommandID.CopyGridSymbolsToClipboard);
                if (command.Enabled)
                {
                    command.Do();
                }
            }
            else
            {
                treeView.NodeCopy();
            }
        }

        public GridView GridView { set { gridView = value; } }
        public TreeView TreeView { set { treeView = value; } }
    }
}
