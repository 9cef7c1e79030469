/*
 * Declares P/Invoke signatures for ole32.dll functions that register a class factory with COM and
 * return a cookie, revoke that registration by its cookie, and resume class objects registered as
 * suspended.
 */
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    internal class ComNativeExternalApi
    {
        [DllImport("ole32.dll")]
        public static extern int CoRegisterClassObject(
            [MarshalAs(UnmanagedType.LPStruct)] System.Guid rclsid,
            [MarshalAs(UnmanagedType.Interface)] object pUnkn,
            ComInteropEnums.CLSCTX dwClsContext,
            ComInteropEnums.REGCLS flags,
            out uint lpdwRegister);

        [DllImport("ole32.dll")]
        public static extern int CoRevokeClassObject(uint dwRegister);

        [DllImport("ole32.dll")]
        public static extern int CoResumeClassObjects();
    }
}
