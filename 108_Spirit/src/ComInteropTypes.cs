using System;
using System.Runtime.InteropServices;

namespace Spirit
{
    /// <summary>
    /// The COM constants the class factories and their registration pass to ole32.
    /// </summary>
    internal static class ComInteropEnums
    {
        [Flags]
        public enum CLSCTX : uint
        {
            CLSCTX_INPROC_SERVER = 0x1,
            CLSCTX_INPROC_HANDLER = 0x2,
            CLSCTX_LOCAL_SERVER = 0x4,
            CLSCTX_REMOTE_SERVER = 0x10
        }

        [Flags]
        public enum REGCLS : uint
        {
            REGCLS_SINGLEUSE = 0,
            REGCLS_MULTIPLEUSE = 1,
            REGCLS_MULTI_SEPARATE = 2,
            REGCLS_SUSPENDED = 4,
            REGCLS_SURROGATE = 8
        }

        public static class HResult
        {
            public const int E_NOINTERFACE = unchecked((int)0x80004002);
            public const int CLASS_E_NOAGGREGATION = unchecked((int)0x80040110);
            public const int CLASS_E_NOTLICENSED = unchecked((int)0x80040112);
        }
    }

    /// <summary>
    /// COM's IClassFactory: creates the objects of a registered class.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("00000001-0000-0000-C000-000000000046")]
    internal interface IClassFactory
    {
        [PreserveSig]
        int CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject);

        [PreserveSig]
        int LockServer(bool fLock);
    }

    /// <summary>
    /// COM's IClassFactory2: a class factory that creates its objects only for a licence key.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("B196B28F-BAB4-101A-B69C-00AA00341D07")]
    internal interface IClassFactory2 : IClassFactory
    {
        [PreserveSig]
        new int CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject);

        [PreserveSig]
        new int LockServer(bool fLock);

        [PreserveSig]
        int GetLicInfo(out LICINFO pLicInfo);

        [PreserveSig]
        int RequestLicKey(int dwReserved, [MarshalAs(UnmanagedType.BStr)] out string pbstrKey);

        [PreserveSig]
        int CreateInstanceLic([MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter, [MarshalAs(UnmanagedType.IUnknown)] object pUnkReserved,
            ref Guid riid, [MarshalAs(UnmanagedType.BStr)] string bstrKey, out IntPtr ppvObject);
    }

    /// <summary>
    /// COM's LICINFO: what a licensed class factory tells of its licence.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct LICINFO
    {
        public int cbLicInfo;
        public int fRuntimeKeyAvail;
        public int fLicVerified;
    }
}
