// Stand-in for the product information library: the product's name, version and copyright, and message boxes captioned with the name.
using System.Windows.Forms;

namespace ProductPathInfo
{
    public static class ProductPathInfo
    {
        public const string ProductName = "AlviZo";
        public const string ProductVersion = "1.0";
        public const string ProductCopyright = "Copyright © AlviZo";

        public static DialogResult MessageBox(string text)
        {
            return MessageBox(null, text, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult MessageBox(string text, MessageBoxButtons buttons)
        {
            return MessageBox(null, text, buttons, MessageBoxIcon.None);
        }

        public static DialogResult MessageBox(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox(null, text, buttons, icon);
        }

        public static DialogResult MessageBox(IWin32Window owner, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return System.Windows.Forms.MessageBox.Show(owner, text, ProductName, buttons, icon);
        }
    }
}
