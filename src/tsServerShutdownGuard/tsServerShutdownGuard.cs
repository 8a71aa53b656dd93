/*
 * Detects another running instance by opening a named event made of the product name followed by
 * FLASH_WINDOW_EVENT. If the event exists, it is signaled and the check reports false.
 */
using System.Threading;
using System.Windows.Forms;
using PMAdapterInterface.environment;
using ProductPathInfo;



namespace tsServerShutdownGuard
{
    class tsServerShutdownGuard
    {
        private const string FLASH_WINDOW_EVENT = "flash-E62E9977-50DD-4d88-A486-37B69FFDBE9F";
        public static bool CheckTsServerIsDown()
        {
            try
            {
                using (EventWaitHandle _theEvent = EventWaitHandle.OpenExisting(ProductPathInfo.ProductPathInfo.ProductName + FLASH_WINDOW_EVENT))
                {
                    _theEvent.Set();
                    return false;
                }
            }
            catch (WaitHandleCannotBeOpenedException)
            { // mean that tsServer is down
                return true;
            }
        }
    }
}
