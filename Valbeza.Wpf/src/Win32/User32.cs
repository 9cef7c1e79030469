using System;
using System.Runtime.InteropServices;

namespace Valbeza.Win32
{
    /// <summary>
    /// The user32 calls that edit a window's system menu.
    /// </summary>
    public static class User32
    {
        public const uint SC_MINIMIZE = 0xF020;
        public const uint SC_MAXIMIZE = 0xF030;
        public const uint SC_RESTORE = 0xF120;

        [DllImport("user32.dll")]
        public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        public static extern bool DeleteMenu(IntPtr hMenu, uint uPosition, uint uFlags);
    }
}
