using System.Windows.Forms;

namespace DormeMex
{
    /// <summary>
    /// The application-wide message filter: every message goes on to its window.
    /// </summary>
    class AppMessageFilter : IMessageFilter
    {
        public bool PreFilterMessage(ref Message m)
        {
            return false;
        }
    }
}
