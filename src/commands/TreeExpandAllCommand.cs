/*
 * Runs ExpandAll on each node in the selection of the TreeNodeAdv passed to Do. A null or empty
 * selection leaves the tree unchanged.
 */
using DormeMex.Strings;
using System.Linq;

namespace DormeMex.commands
{
    sealed class TreeExpandAllCommand : UIBaseCommand
    {
        public TreeExpandAllCommand(UICommandContext _context) :
            base(UICommandID.TreeExpandAll, _context) { m_enabled = true; }

        public override void Do(object _e)
        {
            var selectedNodes = ((Aga.Controls.Tree.TreeNodeAdv)_e).SelectedNodes;
            if (selectedNodes != null && selectedNodes.Any()) 
            {
                foreach (Aga.Controls.Tree.TreeNodeAdv node in selectedNodes)
                {
                    node.ExpandAll();
                }
            }
        }
    }
}
