using System;

namespace Valbeza
{
    /// <summary>
    /// The Windows version the program runs on (any other system counts as none of them).
    /// </summary>
    public static class SystemInfo
    {
        static bool IsWindowsNt => Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>Windows 8.1 is NT 6.3.</summary>
        public static bool IsWindows8Point1orGreater()
        {
            return IsWindowsNt && Environment.OSVersion.Version >= new Version(6, 3);
        }

        /// <summary>Windows XP is NT 5.1.</summary>
        public static bool OsBeforeXp()
        {
            return IsWindowsNt && Environment.OSVersion.Version < new Version(5, 1);
        }
    }
}
