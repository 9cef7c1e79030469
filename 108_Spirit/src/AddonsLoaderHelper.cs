using System;
using System.Runtime.InteropServices;

namespace Spirit
{
    /// <summary>
    /// The kernel32 calls that load an add-on library and find its exports.
    /// </summary>
    internal static class AddonsLoaderHelper
    {
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        [DllImport("kernel32", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWow64Process(IntPtr hProcess, [MarshalAs(UnmanagedType.Bool)] out bool wow64Process);
    }

    /// <summary>
    /// Values of the registry's LoadAddOnsOnDemand setting: add-ons load always, never, or not when
    /// the program runs as a COM server.
    /// </summary>
    internal enum AddonsControlMode
    {
        AddOnsLoadControlOn = 0,
        AddOnsLoadControlOff = 1,
        AddOnsLoadControlComInstanceOnly = 2
    }
}
