/*
 * Exposes the application's dockable windows and the workspace manager as read-only properties,
 * plus a Verify method, so callers can reach all of them through one interface.
 */
using DormeMex.windows;

namespace DormeMex.Common
{
    public interface IUIEnvironment
    {
        void Verify();

        TreeWindow TreeWindow { get; }
        GridWindow GridWindow { get; }
        DataRangeWindow DataRangeWindow { get; }
        PortfolioSettingsWindow PortfolioSettingsWindow { get; }
        IWorkspaceManager WorkspaceManager { get; }
        RTProgressWindow RTPorogressWindow { get; }
        ATOPT ATOPTWindow { get; }
        RTGraphForm RTGraphWindow { get; }
        GraphWnd GraphWnd { get; }
        RTGraphPropertiesWindow RTGraphPropertiesWindow { get; }
        StrategyDetails StrategyDetailsWindow { get; }
    }
}
