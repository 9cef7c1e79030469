/*
 * Returns true for a 64-bit process; otherwise returns what AddonsLoaderHelper.IsWow64Process
 * writes for the current process, and any exception there leaves false.
 */
using System;
using System.Diagnostics;
namespace Spirit
{
    static class AddonsUtilities
    {
        public static bool Is64Bit()
        {
            if (IntPtr.Size == 8)
                return true;
            var result = false;
            try
            {
                var currentProcess = Process.GetCurrentProcess();
                AddonsLoaderHelper.IsWow64Process(currentProcess.Handle, out result);
            }
            catch
            {
            }
            return result;
        }
    }
}
