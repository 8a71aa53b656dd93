/*
 * Defines the two ways a workspace is created (new or loaded) and a workspace that saves, loads
 * from a path and exposes its portfolio manager.
 */
using PMAdapterInterface.portfolio;

namespace DormeMex
{

    public enum WspCreateType
    {
        New,
        Load
    }

    public interface IWorkspace
    {
        bool Save();
        bool SaveAs();
        void Load(string path);
        IPortfolioManager PortfolioManager { get; }
    }
}
