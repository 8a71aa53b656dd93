// Stand-in for the WPF controls library's message box: shown as WPF's own MessageBox.
using System.Windows;

namespace WPFControls
{
    // Values match WPF's MessageBoxButton, MessageBoxImage and MessageBoxResult.
    public enum CustomMessageBoxButtons { YesNo = 4 }
    public enum CustomMessageBoxImage { Question = 32 }
    public enum CustomMessageBoxResult { None = 0, Yes = 6, No = 7 }

    public static class CustomMessageBox
    {
        public static CustomMessageBoxResult Show(string text, string caption, CustomMessageBoxButtons buttons,
            CustomMessageBoxImage image, CustomMessageBoxResult defaultResult, Window owner)
        {
            return (CustomMessageBoxResult)(owner != null
                ? MessageBox.Show(owner, text, caption, (MessageBoxButton)buttons, (MessageBoxImage)image, (MessageBoxResult)defaultResult)
                : MessageBox.Show(text, caption, (MessageBoxButton)buttons, (MessageBoxImage)image, (MessageBoxResult)defaultResult));
        }
    }
}
