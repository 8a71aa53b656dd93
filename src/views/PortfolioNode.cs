/*
 * Provides the tree nodes for the portfolio view. PortfolioNode stores an icon and a ModelType
 * fixed at construction, and each subclass supplies them for a strategy, a signal list, a signal,
 * a symbol list or a symbol. Strategy and signal nodes also keep the portfolio object they show
 * and write their check state back to its Enabled flag. IsCheckable reports true only for those
 * two types.
 */
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;
using DormeMex.Strings;
using PortfolioCommon.Properties;

namespace DormeMex.views
{
    class PortfolioNode : Node
    {
        private readonly Bitmap icon;
        private readonly ModelType modelType;

        protected PortfolioNode(string text, Bitmap _icon, ModelType _type) : base(text)
        {
            icon = _icon;
            modelType = _type;
        }

        public Bitmap Icon
        {
            get { return icon; }
        }       

        public ModelType ModelNodeType
        {
            get { return modelType; }
        }

        public bool IsCheckable
        {
            get
            {
                // Every other ModelType, including Empty, falls through to false.
                switch (ModelNodeType)
                {
                    case ModelType.Strategy:
                    case ModelType.Signal:
                        return true;
                }
                return false;
            }
        }

        public enum ModelType
        {
            Strategy,
            SymbolList,
            TrSymbol,
            InfSymbol,
            SignalList,
            Signal,
            Empty
        }

        public static ModelType NodeType(Node _node)
        {
            // A null node maps to Empty. Any non-null node must be a PortfolioNode, otherwise the
            // cast throws InvalidCastException.
            if (_node == null)
                return ModelType.Empty;
            return ((PortfolioNode)_node).ModelNodeType;
        }
    }

    class PortfolioNodeStrategy : PortfolioNode
    {
        private PMAdapterInterface.portfolio.IPortfolioStrategy m_strategyData;

        /// <summary>
        /// The base gets empty text because the label depends on the strategy data, which Update
        /// stores and turns into Text straight after.
        /// </summary>
        public PortfolioNodeStrategy(PMAdapterInterface.portfolio.IPortfolioStrategy strategyData) :
            base(string.Empty, ResourceImagesManager.strategy, ModelType.Strategy)
        {
            Update(strategyData);
        }

        public void Update(PMAdapterInterface.portfolio.IPortfolioStrategy strategyData)
        {
            m_strategyData = strategyData;
            // For example, Name "Alpha" with Properties.Broker "B1" gives the text "Alpha (Broker:
            // B1)".
            Text = ReadeableName;
            IsChecked = m_strategyData.Enabled;
        }

        public string ReadeableName
        {
            get { return string.Format("{0} (Broker: {1})", Name, m_strategyData.Properties.Broker); }
        }

        public string Name
        {
            get { return m_strategyData.Name; }
        }

        public override CheckState CheckState
        {
            get { return base.CheckState; }
            set
            {
                base.CheckState = value;
                // Reads IsChecked after the base setter has applied the value, so Enabled follows
                // whatever state the base ended up in.
                m_strategyData.Enabled = IsChecked;
            }
        }
    }

    class PortfolioNodeSignalColl : PortfolioNode
    {
        public PortfolioNodeSignalColl() :
            base(ResourceStr.SignalsNodeName, Properties.ResourceImagesManager.signals, ModelType.SignalList)
        {
        }
    }

    class PortfolioNodeSignal : PortfolioNode
    {
        private PMAdapterInterface.portfolio.ISignal m_signalData;

        public PortfolioNodeSignal(PMAdapterInterface.portfolio.ISignal signal) :
            base(PMAdapterInterface.portfolio._PortfolioExt.ReadeableName(signal), Properties.ResourceImagesManager.signal, ModelType.Signal)
        {
            m_signalData = signal;
            IsChecked = signal.Enabled;
        }

        public override CheckState CheckState
        {
            get { return base.CheckState; }
            set
            {
                // An InvalidOperationException from either assignment is swallowed. If it comes
                // from Enabled, the node goes back to the signal's state.
                try
                {
                    base.CheckState = value;
                    // Only Checked counts as enabled; Unchecked and Indeterminate both disable the
                    // signal.
                    m_signalData.Enabled = (value == CheckState.Checked);
                }
                catch (System.InvalidOperationException)
                {
                    SetChecked(m_signalData.Enabled);
                }
            }
        }

        public void SetChecked(bool enabled)
        {
            // Assigns the base property directly and skips this class's override, so Enabled is
            // not written back. The catch in the override relies on this to restore the node
            // without another write.
            base.CheckState = enabled ? CheckState.Checked : CheckState.Unchecked;
        }
    }

    class PortfolioNodeSymbolList : PortfolioNode
    {
        public PortfolioNodeSymbolList() :
            base(ResourceStr.InstrumentsNodeName, DormeMex.Properties.ResourceImagesManager.symbollist, ModelType.SymbolList)
        {
        }
    }

    class PortfolioNodeTradeableSymbol : PortfolioNode
    {
        /// <summary>
        /// Clones the bitmap, so this node holds its own copy instead of the object the resource
        /// property returned.
        /// </summary>
        public PortfolioNodeTradeableSymbol(string text) :
            base(text, (Bitmap)ResourceImagesManager.symbol.Clone(), ModelType.TrSymbol)
        {
        }
    }

    class PortfolioNodeInfoSymbol : PortfolioNode
    {
        public PortfolioNodeInfoSymbol(string text) :
            base(text, DormeMex.Properties.ResourceImagesManager.symbolother, ModelType.InfSymbol)
        {
        }
    }
}
