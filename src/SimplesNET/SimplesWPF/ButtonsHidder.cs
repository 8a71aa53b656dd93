/*
 * Attaches to a WPF window and, when its native handle first exists (SourceInitialized), edits
 * Win32 style bits and the system menu. It can remove the minimize and maximize buttons and gray
 * the matching menu commands, and it can drop the caption icon. It then forces the frame to
 * redraw. Instances are created only through CreateHidder. The window's event holds the handler,
 * which keeps the instance alive, so callers may discard the return value.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace SimplesNET.SimplesWPF
{
  class ButtonsHidder
  {
    #region native fields
    /// <summary>
    /// These are Win32 values for window styles, SetWindowPos flags, icon messages and system-menu
    /// commands. They are passed directly to the imported user32 functions.
    /// </summary>
    private const int GWL_STYLE = -16,
                      GWL_EXSTYLE = -20

                    , WS_MAXIMIZEBOX = 0x10000 //maximize button
                    , WS_MINIMIZEBOX = 0x20000 //minimize button
                    , WS_THICKFRAME = 0x40000 //sizing border 
                    , WS_EX_DLGMODALFRAME = 0x1 //dialog modal frame

                    , SWP_NOSIZE = 0x1
                    , SWP_NOMOVE = 0x2
                    , SWP_NOZORDER = 0x4
                    , SWP_FRAMECHANGED = 0x20

                    , WS_CAPTION = 0xC00000 /* WS_BORDER | WS_DLGFRAME  */
                    , WS_VISIBLE = 0x10000000
                    , WS_CLIPSIBLINGS = 0x4000000
                    , WS_CLIPCHILDREN = 0x2000000
                    , WS_SYSMENU = 0x80000
                    , WS_OVERLAPPED = 0x00000000

                    , WM_SETICON = 0x0080
                    , ICON_SMALL = 0
                    , ICON_BIG = 1

                    , SC_MAXIMIZE = 0xF030
                    , SC_MINIMIZE = 0xF020
                    , SC_RESTORE = 0xF120
                    , SC_SIZE = 0xF000

                    , MF_ENABLED = 0x0
                    , MF_GRAYED = 0x1;

    [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
    private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

    [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
    private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern int SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
    private static extern bool SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter, int x, int y, int width, int height, UInt32 flags);

    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

    [DllImport("user32.dll", EntryPoint = "EnableMenuItem")]
    private static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);
    #endregion native fields

    ButtonsHidder() { }
		/// <summary>
		/// The subscription must be made before the window's handle is created. If
		/// SourceInitialized has already fired, the handler never runs and the window is left
		/// unchanged.
		/// </summary>
		ButtonsHidder(System.Windows.Window _owner)
    {
      owner = _owner;
      owner.SourceInitialized += Owner_SourceInitialized;
    }

    #region create
    /// <summary>
    /// Hides both the buttons and the icon.
    /// </summary>
    public static ButtonsHidder CreateHidder(System.Windows.Window owner)
    {
      return CreateHidder(owner, true, true);
    }

    public static ButtonsHidder CreateHidder(System.Windows.Window owner, bool bHideDialogIcon, bool bHideButtons)
    {
      // The object initializer sets the flags after the constructor has subscribed but before the
      // event can fire, so the handler sees the final values.
      return new ButtonsHidder(owner)
      {
        HideDialogIcon = bHideDialogIcon,
        HideButtons = bHideButtons,
      };
    }
    #endregion create

    #region fields
    System.Windows.Window owner = null;

    bool HideDialogIcon = false;
    bool HideButtons = false;
    #endregion fields

    void Owner_SourceInitialized(object sender, EventArgs e)
    {
      // When both flags are off, the window is left untouched. This also skips the NoResize menu
      // handling below.
      if (!HideButtons && !HideDialogIcon)
        return;

			var hwnd = new WindowInteropHelper(owner).Handle;
      if (hwnd == IntPtr.Zero)
        return;

      // Passing false returns the window's own system menu, so the gray-outs below apply to this
      // window.
      IntPtr menu = GetSystemMenu(hwnd, false); 
      int style;
      if (HideButtons)
      {
        style = GetWindowLong(hwnd, GWL_STYLE);
        // Clearing both style bits removes the buttons, and graying the menu commands also blocks
        // those actions from the system menu.
        SetWindowLong(hwnd, GWL_STYLE, style & ~WS_MAXIMIZEBOX & ~WS_MINIMIZEBOX);
        EnableMenuItem(menu, SC_MAXIMIZE, MF_GRAYED);
        EnableMenuItem(menu, SC_MINIMIZE, MF_GRAYED);
        EnableMenuItem(menu, SC_RESTORE, MF_GRAYED);
      }

      // This applies even when HideButtons is false, so a non-resizable window also loses the Size
      // command.
      if (owner.ResizeMode == ResizeMode.NoResize)
      {
        EnableMenuItem(menu, SC_SIZE, MF_GRAYED);
      }

      int tempStyle = -1;
      if (HideDialogIcon)
      {
        // The modal-frame extended style, together with clearing both the small and big icons,
        // removes the caption icon.
        tempStyle = GetWindowLong (hwnd, GWL_EXSTYLE);
        SetWindowLong(hwnd, GWL_EXSTYLE, tempStyle | WS_EX_DLGMODALFRAME);
        SendMessage(hwnd, WM_SETICON, (IntPtr)ICON_SMALL, IntPtr.Zero);
        SendMessage(hwnd, WM_SETICON, (IntPtr)ICON_BIG, IntPtr.Zero);
      }

      // Style changes made with SetWindowLong take effect only after SetWindowPos with
      // SWP_FRAMECHANGED. The no-size, no-move and no-z-order flags make the zero coordinates
      // ignored.
      SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, 
        (UInt32)(SWP_NOZORDER | SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER | SWP_FRAMECHANGED));
    }
  }
}
