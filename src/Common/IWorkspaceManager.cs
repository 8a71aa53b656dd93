/*
 * Workspace lifecycle operations: save, save as, create (new or loaded), close, and exit the
 * application.
 */
namespace DormeMex.Common
{
    public interface IWorkspaceManager
    {
        bool SaveWorkspace();
        bool SaveWorkspaceAs();
        void CreateWorkspace(WspCreateType _createType);
        void CloseWorkspace();
        void ExitApp();
    }
}
