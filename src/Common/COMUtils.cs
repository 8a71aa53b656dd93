using System.Runtime.InteropServices;

namespace DormeMex.common
{
    public static class COMUtils
    {
        /// <summary>
        /// Releases a COM object's runtime wrapper; null and managed objects are left alone.
        /// </summary>
        public static void ReleaseComRef(object comObject)
        {
            if (comObject != null && Marshal.IsComObject(comObject))
                Marshal.ReleaseComObject(comObject);
        }
    }
}
