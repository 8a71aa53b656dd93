/*
 * A toolbar command that picks the first default strategy name not already in the portfolio. It
 * passes that name to the wrapped business-layer command through Do(object).
 */
using DormeMex.Strings;
using PMAdapterInterface.portfolio;

namespace DormeMex.commands
{
    /// <summary>
    /// this command is associated with the button in the toolbar
    /// </summary>
    sealed class AddStrategyCommand_UI : UIBaseWrapCommand
    {
        private readonly IPortfolioManager portfolioManager;

        public AddStrategyCommand_UI(UICommandContext _context) : 
            base(UICommandID.AddStrategy, _context) 
        {
            m_enabled = true;
            portfolioManager = _context.PortfolioManager;
        }

        public override void Do()
        {
            int num = 1;
            string request = ResourceStr.Strategy + num;

            for (int i = 0; i < portfolioManager.Strategies.Count; i++)
            {
                if (portfolioManager.Strategies[i].Name == request)
                {
                    request = ResourceStr.Strategy + ++num;
                    // Setting i to -1 becomes 0 after i++, so every strategy is checked again
                    // against the new name. For example, if base+1 and base+2 both exist in any
                    // order, the result is base+3.
                    i = -1;
                }
            }

            Do(request);
        }
    }
}
