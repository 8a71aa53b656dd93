using System;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using DormeMex.Properties;
using DormeMex.views;
using PMAdapterInterface.portfolio;

namespace DormeMex.Controls
{
	/// <summary>
	/// The tree's text: edits a strategy's name in place. The editor opens with the bare name (the
	/// node shows it with its broker); an edit that ends renames the strategy in the engine, unless
	/// the name is empty, unchanged, or taken by another strategy (then it warns).
	/// PortfolioManager must be set before any edit.
	/// </summary>
	public class PortfolioNodeTextBox : NodeTextBox
	{
		readonly TreeViewDragDrop tree;
		IPortfolioManager portfolioManager;

		public PortfolioNodeTextBox(TreeViewDragDrop _tree) {
			tree = _tree;
		}

		public IPortfolioManager PortfolioManager {
			set { portfolioManager = value; }
		}

		protected override string GetEditText(TreeNodeAdv node) {
			var strategy = StrategyOf(node);
			return strategy != null ? strategy.Name : base.GetEditText(node);
		}

		protected override void ApplyChanges(TreeNodeAdv node, string text) {
			var strategy = StrategyOf(node);
			text = text.Trim();
			if (strategy == null || text.Length == 0 || text == strategy.Name)
				return;
			if (portfolioManager.Strategies.Any(s => s != strategy && s.Name == text)) {
				Warn();
				return;
			}
			try {
				strategy.Name = text;
			}
			catch (Exception e) when (e is ArgumentException || e is InvalidOperationException) {
				Warn();
				return;
			}
			((PortfolioNodeStrategy)node.Tag).Update(strategy);
		}

		void Warn() {
			ProductPathInfo.ProductPathInfo.MessageBox(tree, Resources.renameStrategyWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Strategy nodes are the tree's top-level nodes, in the portfolio's order.
		/// </summary>
		IPortfolioStrategy StrategyOf(TreeNodeAdv node) {
			if (portfolioManager == null || PortfolioNode.NodeType((Node)node.Tag) != PortfolioNode.ModelType.Strategy)
				return null;
			int index = node.Index;
			return index < portfolioManager.Strategies.Count ? portfolioManager.Strategies[index] : null;
		}
	}
}
