/*
 * Keeps a TreeViewAdv model in step with one portfolio strategy. Each strategy is a top-level
 * node, found by the mapper from the range's ID, with two children: the symbol list at index 0 and
 * the signal collection at index 1. Under the symbol list, each data row with a non-empty first
 * column becomes a tradeable-symbol node, whose children are the row's non-empty cells from column
 * 1 on; each named signal becomes a signal node. Every level is reconciled the same way: walk the
 * data in order, reuse the node at the next slot or insert one, store the data index in its Tag,
 * then remove the leftover nodes at the end.
 */
using System;
using Aga.Controls.Tree;
using DormeMex.Properties;
using PMAdapterInterface;
using PMAdapterInterface.portfolio;

namespace DormeMex.views
{
    internal class StrategyTreeView
    {
        private readonly Aga.Controls.Tree.TreeViewAdv tree;
        private readonly TreeModel model;
        private readonly TreeViewVsDataMapper mapper;
        private readonly IPortfolioStrategy strategyData;

        private Aga.Controls.Tree.Node strategyNode;
        private Aga.Controls.Tree.Node symbolsListNode;
        private Aga.Controls.Tree.Node signalsNode;

        public StrategyTreeView(IPortfolioStrategy _strategyData, Aga.Controls.Tree.TreeViewAdv _tree, TreeViewVsDataMapper _mapper)
        {
            tree = _tree;
            mapper = _mapper;
            strategyData = _strategyData;
            model = (TreeModel)tree.Model;
        }

        /// <summary>
        /// UpdateStrategyNode runs first because it sets strategyNode, whose child 1 is then
        /// refreshed as the signal list.
        /// </summary>
        public void Draw(GridRangeOwned _owned)
        {
            tree.BeginUpdate();

            UpdateStrategyNode(_owned);
            UpdateTrSymbols(_owned);
            UpdateSignalsNodes(strategyNode.Nodes[1]);

            tree.EndUpdate();
        }

        private void UpdateTrSymbols(GridRangeOwned _owned)
        {
            ISymbolsGrid dataGrid = strategyData.Grid;

            int dataRowsCount = dataGrid.RowCount;
            
            // Nested inside Draw's update block; the finally keeps the begin and end calls paired
            // if reconciliation throws.
            tree.BeginUpdate();

            try
            {
                UpdateTrSymbolsNodes(model.Nodes[mapper.StrategyNodeIdByStrategyId(_owned.ID)].Nodes[0], dataRowsCount, _owned);
            }
            finally
            {
                tree.EndUpdate();
            }
        }

        /// <summary>
        /// Returns the view index of the row's tradeable-symbol node, or -1 when column 0 of the
        /// row is empty, so the caller does not advance.
        /// </summary>
        private int UpdateTrSymbolTree(int rowNum, int prevViewIndex, GridRangeOwned _range)
        {
            int trSymbolIndex = prevViewIndex + 1;

            if(IsStrategyDataRowEmpty(strategyData.Grid, rowNum))
            {
                // The strategy node is looked up through the mapper, as for a filled row.
                symbolsListNode = model.Nodes[mapper.StrategyNodeIdByStrategyId(_range.ID)].Nodes[0];

                // A node at the slot this row would use that is still tagged with this row number
                // (set in UpdateTrSymbolNode) is removed, so a row that became empty loses its
                // node.
                if(trSymbolIndex < symbolsListNode.Nodes.Count && (int)symbolsListNode.Nodes[trSymbolIndex].Tag == rowNum)
                {
                    symbolsListNode.Nodes.RemoveAt(trSymbolIndex);
                }

                return -1;
            }

            Aga.Controls.Tree.Node trSymbolNode = UpdateTrSymbolNode(rowNum, prevViewIndex, _range);

            ISymbolsGrid dataGrid = strategyData.Grid;
            GridRC diRC = new GridRC { Row = rowNum };

            int dataColumnsCount = dataGrid.ColumnCount;

            UpdateInfSymbolsNodes(diRC, dataGrid, dataColumnsCount, trSymbolNode);

            return trSymbolNode.Index;
        }

        /// <summary>
        /// prevViewIndex advances only for filled rows, which keeps the nodes contiguous. Example:
        /// rows "A", "", "B" put A at index 0 and B at index 1 with Tag 2, then any nodes from
        /// index 2 on are removed.
        /// </summary>
        private void UpdateTrSymbolsNodes(Aga.Controls.Tree.Node parent, int rowsCount, GridRangeOwned _owned)
        {
            int prevViewIndex = -1;

            int result = prevViewIndex;

            for(int i = 0; i < rowsCount; i++)
            {
	            result = UpdateTrSymbolTree(i, prevViewIndex, _owned);

	            if(result > -1)
                {
                    prevViewIndex = result;
                }
            }

            RemoveDeprecatedNodes(parent, prevViewIndex + 1, parent.Nodes.Count - 1);
        }

        /// <summary>
        /// Column 0 holds the tradeable symbol itself, so informational symbols start at column 1;
        /// empty cells are skipped and any children after the last filled one are removed.
        /// </summary>
        private static void UpdateInfSymbolsNodes(GridRC dataRC, ISymbolsGrid dataGrid, int dataColumnsCount, Aga.Controls.Tree.Node parent)
        {
            int prevViewIndex = -1;

            int result = prevViewIndex;

            for(dataRC.Column = 1; dataRC.Column < dataColumnsCount; dataRC.Column++)
            {
                result = UpdateInfSymbolNode(parent, dataRC, prevViewIndex, dataGrid);

                if(result > -1)
                {
                  	prevViewIndex = result;
                }
            }

            RemoveDeprecatedNodes(parent, prevViewIndex + 1, parent.Nodes.Count - 1);
        }

        /// <summary>
        /// A signal's Tag is its position in the signals collection, which differs from its view
        /// index once an unnamed signal has been skipped.
        /// </summary>
        private void UpdateSignalsNodes(Aga.Controls.Tree.Node parent)
        {
            int prevViewIndex = -1;
            int result = prevViewIndex;

            ISignalsCollection signals = strategyData.Signals;

            for(int i = 0; i < signals.Count; i++)
            {
                result = UpdateSignalNode(parent, i, prevViewIndex, signals[i]);

                if(result > -1)
                {
                    prevViewIndex = result;
                }
            }

            RemoveDeprecatedNodes(parent, prevViewIndex + 1, parent.Nodes.Count - 1);
        }

        /// <summary>
        /// Unnamed signals get no node. An existing node at the slot is reused, cast to
        /// PortfolioNodeSignal, and given the signal's readable name and enabled state; otherwise a
        /// new node is built from the signal and inserted.
        /// </summary>
        private int UpdateSignalNode(Aga.Controls.Tree.Node parent, int signalId, int prevViewIndex, ISignal signal)
        {
            if(string.IsNullOrEmpty(signal.Name))
            {
                return -1;
            }

            PortfolioNodeSignal signalNode;

            int signlalViewIndex = prevViewIndex + 1;

            if(parent.Nodes == null || (signlalViewIndex > parent.Nodes.Count - 1))
            {
                signalNode = new PortfolioNodeSignal(signal);
                parent.Nodes.Insert(signlalViewIndex, signalNode);
            }
            else
            {
                signalNode = (PortfolioNodeSignal)parent.Nodes[signlalViewIndex];

                signalNode.Text = signal.ReadeableName();
                signalNode.SetChecked(signal.Enabled);
            }

            signalNode.Tag = signalId;

            return signalNode.Index;
        }

        public void OnInsert(int index)
        {
            InsertStrategyNode(index);
        }

        /// <summary>
        /// Creates the strategy node with its two fixed children; the rest of the class reaches
        /// them as Nodes[0] and Nodes[1], so their order must not change.
        /// </summary>
        private void InsertStrategyNode(int index)
        {
            strategyNode = new PortfolioNodeStrategy(strategyData);

            model.Nodes.Insert(index, strategyNode);
            model.Nodes[index].Tag = "asdge";

            symbolsListNode = new PortfolioNodeSymbolList();
            strategyNode.Nodes.Insert(0, symbolsListNode);
            
            signalsNode = new PortfolioNodeSignalColl();
            strategyNode.Nodes.Insert(1, signalsNode);
        }

        /// <summary>
        /// Removes every child from index from through the last one; nothing happens when from is
        /// already past the end.
        /// </summary>
        private static void RemoveDeprecatedNodes(Aga.Controls.Tree.Node parent, int from, int to)
        {
            if(from < parent.Nodes.Count)
            {
                RemoveChildNodesRange(parent, from, parent.Nodes.Count - 1);
            }
        }

        /// <summary>
        /// Walks backwards so each removal leaves the indices still to be removed unchanged.
        /// </summary>
        private static void RemoveChildNodesRange(Aga.Controls.Tree.Node _parent, int from, int to)
        {
            for(int i = to; i >= from; i--)
            {
                _parent.Nodes.RemoveAt(i);
            }
        }

        /// <summary>
        /// A mapped index past the end of the top-level nodes means the strategy has no node yet,
        /// so one is inserted there; otherwise the existing node and its two children are picked
        /// up. Either way the node is then updated from the strategy data.
        /// </summary>
        private void UpdateStrategyNode(GridRangeOwned _owned)
        {
            int nodeIndex = mapper.StrategyNodeIdByStrategyId(_owned.ID);

            if(model.Nodes == null || nodeIndex > model.Nodes.Count - 1)
            {
                InsertStrategyNode(nodeIndex);
            }
            else
            {
                strategyNode = model.Nodes[nodeIndex];

                symbolsListNode = strategyNode.Nodes[0];
                signalsNode = strategyNode.Nodes[1];
            }
            
            ((PortfolioNodeStrategy)model.Nodes[nodeIndex]).Update(strategyData);
        }

        /// <summary>
        /// When the redrawn range starts at column 0, the tradeable symbol's text is refreshed, or
        /// a node is inserted if the slot is past the end; for other ranges the node already at the
        /// slot is reused as it is. The node's Tag becomes the data row number.
        /// </summary>
        private Aga.Controls.Tree.Node UpdateTrSymbolNode(int rowNum, int prevViewIndex, GridRangeOwned _owned)
        {
            Aga.Controls.Tree.Node trSymbolNode;

            int trSymbolIndex = prevViewIndex + 1;

            if(_owned.Range.From.Column == 0)
            {
                symbolsListNode = model.Nodes[mapper.StrategyNodeIdByStrategyId(_owned.ID)].Nodes[0];
                string symbol = strategyData.Grid.Strings[rowNum, 0];

                if(symbolsListNode.Nodes == null || (trSymbolIndex > symbolsListNode.Nodes.Count - 1))
                {
                    trSymbolNode = new PortfolioNodeTradeableSymbol(symbol);
                    symbolsListNode.Nodes.Insert(trSymbolIndex, trSymbolNode);
                }
                else
                {
                    trSymbolNode = symbolsListNode.Nodes[trSymbolIndex];
                    trSymbolNode.Text = symbol;
                }
            }
            else
            {
                trSymbolNode = symbolsListNode.Nodes[trSymbolIndex];
            }
            
            trSymbolNode.Tag = rowNum;

            return trSymbolNode;
        }

        /// <summary>
        /// A row counts as empty when its column 0 string is null or empty, whatever the other
        /// columns hold.
        /// </summary>
        private static bool IsStrategyDataRowEmpty(ISymbolsGrid _grid, int _rowNum)
        {
            return String.IsNullOrEmpty(_grid.Strings[_rowNum, 0]);
        }

        /// <summary>
        /// Returns -1 for an empty cell so no node is made; otherwise reuses or inserts the node at
        /// the next slot, sets its text and tags it with the column index.
        /// </summary>
        private static int UpdateInfSymbolNode(Aga.Controls.Tree.Node _trSymbolNode, GridRC infSymbolRC, int prevViewIndex, ISymbolsGrid dataGrid)
        {
            string infSymbol = dataGrid.Strings[infSymbolRC];

            if(String.IsNullOrEmpty(infSymbol))
            {
                return -1;
            }

            Aga.Controls.Tree.Node infSymbolNode;

            int infSymbolIndex = prevViewIndex + 1;

            if(_trSymbolNode.Nodes == null || (infSymbolIndex > _trSymbolNode.Nodes.Count - 1))
            {
                infSymbolNode = new PortfolioNodeInfoSymbol(infSymbol);
                _trSymbolNode.Nodes.Insert(infSymbolIndex, infSymbolNode);
            }
            else
            {
                infSymbolNode = _trSymbolNode.Nodes[infSymbolIndex];
                infSymbolNode.Text = infSymbol;
            }

            infSymbolNode.Tag = infSymbolRC.Column;

            return infSymbolNode.Index;
        }
    }
}
