/*
 * P/Invoke declarations for three ole32 functions that control a process's class-object table.
 * Each returns the raw HRESULT as an int, and the caller must check it.
 */
using System;
using System.Runtime.InteropServices;

namespace Spirit
{
    internal class ComNativeExternalApi
    {
        /// <summary>
        /// Publishes a class factory under a CLSID for the given context and flags. The out cookie
        /// is what CoRevokeClassObject later needs to withdraw it.
        /// </summary>
        [DllImport("ole32.dll", EntryPoint = "CoRegisterClassObject")]
        public static extern int CoRegisterClassObject(
            [MarshalAs(UnmanagedType.LPStruct)] Guid rclsid,
            [MarshalAs(UnmanagedType.Interface)] object pUnkn,
            ComInteropEnums.CLSCTX dwClsContext,
            ComInteropEnums.REGCLS flags,
            out uint lpdwRegister);

        [DllImport("ole32.dll", EntryPoint = "CoRevokeClassObject")]
        public static extern int CoRevokeClassObject(uint dwRegister);

        [DllImport("ole32.dll", EntryPoint = "CoResumeClassObjects")]
        public static extern int CoResumeClassObjects();
    }
}
