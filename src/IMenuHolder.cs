/*
 * Lets a holder fill a recent-items menu collection and raise ReloadMenu for its subscribers.
 */
using System.Windows.Forms;

namespace DormeMex
{
    public interface IMenuHolder
    {
        void processRecentMenu(ToolStripItemCollection recentMenu);
        event System.EventHandler ReloadMenu;
    }
}
