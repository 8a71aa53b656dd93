/*
 * Collapses each node in the selection of the TreeNodeAdv passed to Do. A null or empty selection
 * leaves the tree unchanged.
 */
using DormeMex.Strings;
using System.Linq;

namespace DormeMex.commands
{
    sealed class TreeCollapseAllCommand : UIBaseCommand
    {
        public TreeCollapseAllCommand(UICommandContext _context) :
            base(UICommandID.TreeCollapseAll, _context) { m_enabled = true; }

        public override void Do(object _e)
        {
            var selectedNodes = ((Aga.Controls.Tree.TreeNodeAdv)_e).SelectedNodes;
            if (selectedNodes != null && selectedNodes.Any())
            {
                foreach (Aga.Controls.Tree.TreeNodeAdv node in selectedNodes)
                {
                    node.Collapse();
                }
            }
        }
    }
}
