using System;
using System.Runtime.InteropServices;

namespace DraveRia
{
    /// <summary>
    /// Window queries on the desktop's windows (user32).
    /// </summary>
    public static class EnumDesktopActiveWindows
    {
        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(IntPtr hWnd);
    }
}
