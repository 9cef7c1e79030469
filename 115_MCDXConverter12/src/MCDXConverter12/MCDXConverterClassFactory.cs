using System;
using System.Runtime.InteropServices;
using static MCDXConverter12.McdxConverterHelper;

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
                Marshal.ThrowExceptionForHR(HRESULT.CLASS_E_NOAGGREGATION);
            }
            if (riid == new Guid("B99EC59F-0307-4AAC-A686-63673632CE91") ||  // managed interface must match the GUID specified on the interface definition
                riid == new Guid("B595640E-357A-44DF-8EEC-54755248EEEE") ||  // managed interface must match the GUID specified on the interface definition
                riid == new Guid(ComInteropIds.IID_IDispatch) ||
                riid == new Guid(ComInteropIds.IID_IUnknown))
            {
                ppvObject = Marshal.GetComInterfaceForObject(new CMcdxConverter(), typeof(IMcdxConverter));  // explicitly use the type of the converter GUID based interface 
                                                                                                            // or GetComInterfaceForObject might return E_NOINTERAFCE
            }
            else
            {
                Marshal.ThrowExceptionForHR(HRESULT.E_NOINTERFACE);
            }
            return HRESULT.S_OK;
        }

        /// <summary>
        /// Lock counts are ignored; process lifetime is governed by the COM helper run loop.
        /// </summary>
        public int LockServer(bool fLock)
        {
            return HRESULT.S_OK;
        }
    }
}
