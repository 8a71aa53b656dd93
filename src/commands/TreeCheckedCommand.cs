/*
 * One class covers check, uncheck and invert. A nullable flag picks the id: null gives
 * CheckInverse, true gives Check and false gives UnCheck. Do applies that id to the tag of each
 * selected node that is a checkable PortfolioNode and skips other nodes. Enabled is false in AT or
 * RT mode.
 */
using DormeMex.views;
using System.Linq;

using PortfolioCommon;

namespace DormeMex.commands
{
    sealed class TreeCheckedCommand : UIBaseCommand
    {
        public TreeCheckedCommand(bool? isChecked, UICommandContext _context)
            : base(!isChecked.HasValue ? UICommandID.CheckInverse :
                                isChecked.Value ? UICommandID.Check : UICommandID.UnCheck, _context) 
        { m_enabled = true; }

        public override void Do(object _e)
        {
            // The argument must be a non-null TreeNodeAdv; any other object fails here.
            var selectedNodes = ((Aga.Controls.Tree.TreeNodeAdv)_e).SelectedNodes;
            if (selectedNodes != null && selectedNodes.Any()) 
            {
                foreach (Aga.Controls.Tree.TreeNodeAdv node in selectedNodes)
                {   
                    var portfolioNode = node.Tag as PortfolioNode;
                    if (portfolioNode != null && portfolioNode.IsCheckable)
                    {
                        switch (id)
                        {
                            case UICommandID.Check: { portfolioNode.IsChecked = true; break; }
                            case UICommandID.UnCheck: { portfolioNode.IsChecked = false; break; }
                            // Each node flips on its own, so a selection of one checked and one
                            // unchecked node ends up swapped, not uniform.
                            case UICommandID.CheckInverse: { portfolioNode.IsChecked = !portfolioNode.IsChecked; break; }
                        }
                    }
                }
            }
        }

        public override bool Enabled
        {
            get 
            {
                return !m_environment.IsCurrentModeATorRT;
            }
        }
    }
}
