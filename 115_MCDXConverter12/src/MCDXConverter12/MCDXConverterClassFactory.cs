using System;
using System.Runtime.InteropServices;
using McdxConverterHelper;

namespace MCDXConverter12
{
    class MCDXConverterClassFactory : IClassFactory
    {
        /// <summary>
        /// Aggregation is refused; only the converter interfaces, IDispatch and IUnknown are
        /// accepted, and each call creates a new converter.
        /// </summary>
        public int CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject)
        {
            ppvObject = IntPtr.Zero;
            if (pUnkOuter != IntPtr.Zero)
            {
                Marshal.ThrowExceptionForHR(ComInteropConstants.CLASS_E_NOAGGREGATION);
            }
            if (riid == new Guid("B99EC59F-0307-4AAC-A686-63673632CE91") ||  // managed interface must match the GUID specified on the interface definition
                riid == new Guid("B595640E-357A-44DF-8EEC-54755248EEEE") ||  // managed interface must match the GUID specified on the interface definition
                riid == new Guid(ComInteropConstants.IID_IDispatch) ||
                riid == new Guid(ComInteropConstants.IID_IUnknown))
            {
                ppvObject = Marshal.GetComInterfaceForObject(new CMcdxConverter(), typeof(IMcdxConverter));  // explicitly use the type of the converter GUID based interface 
                                                                                                            // or GetComInterfaceForObject might return E_NOINTERAFCE
            }
            else
            {
                Marshal.ThrowExceptionForHR(ComInteropConstants.E_NOINTERFACE);
            }
            return ComInteropConstants.S_OK;
        }

        /// <summary>
        /// Lock counts are ignored; process lifetime is governed by the COM helper run loop.
        /// </summary>
        public int LockServer(bool fLock)
        {
            return ComInteropConstants.S_OK;
        }
    }
}
