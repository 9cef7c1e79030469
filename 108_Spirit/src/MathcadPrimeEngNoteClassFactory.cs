namespace Spirit
{
    using Valbeza.MathcadPrime.EngNotebook.Automation;
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Licensed class factory: only CreateInstanceLic with a key that passes
    /// ValidateEngNotebookLicKey can produce an object.
    /// </summary>
    internal class MathcadPrimeEngNoteClassFactory : IClassFactory2
    {
        /// <summary>
        /// Creation without a license key is refused: the main window is closed
        /// and the call fails with RPC_S_SERVER_UNAVAILABLE.
        /// </summary>
        /// <param name="pUnkOuter"></param>
        /// <param name="riid">GUId of class required</param>
        /// <param name="ppvObject"></param>
        /// <returns></returns>
        public int CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject)
        {
            ppvObject = IntPtr.Zero;

            MathcadPrimeComServerManager.Instance.ClosePrimeWindow();
            // ThrowExceptionForHR always throws for this failure code, so the return below is
            // never reached.
            Marshal.ThrowExceptionForHR(unchecked((int)0x800706BA)); // RPC_S_SERVER_UNAVAILABLE

            return 1;
        }

        /// <summary>
        /// COM server locks for extended periods
        /// </summary>
        /// <param name="fLock"></param>
        /// <returns></returns>
        public int LockServer(bool fLock)
        {
            return 0;
        }

        /// <summary>
        /// Licensed object has to support this interface
        /// </summary>
        /// <param name="pLicInfo"></param>
        /// <returns></returns>
        public int GetLicInfo(out LICINFO pLicInfo)
        {
            //Initialize the structure
            pLicInfo = new LICINFO();
            // cbLicInfo must hold the structure's own size for the native side to accept it.
            pLicInfo.cbLicInfo = Marshal.SizeOf(typeof(LICINFO));
            pLicInfo.fRuntimeKeyAvail = 0;
            pLicInfo.fLicVerified = 1;
            return 0;
        }

        public int RequestLicKey(int dwReserved, out string pbstrKey)
        {
            // This hands out the hex form generated in GenerateRuntimeKey. It is null if no key
            // was generated.
            pbstrKey = MathcadPrimeComServerManager.Instance.RuntimeKeyHex;
            return 0;
        }

        public int CreateInstanceLic(Object pUnkOuter, Object pUnkReserved, ref Guid riid, [MarshalAs(UnmanagedType.BStr), In] String bstrKey, out IntPtr ppvObject)
        {
            ppvObject = IntPtr.Zero;

            // The licence check runs before the aggregation and interface checks, so an unlicensed
            // call always closes the main window.
            if (!MathcadPrimeComServerManager.Instance.ValidateEngNotebookLicKey(bstrKey))
            {
                MathcadPrimeComServerManager.Instance.ClosePrimeWindow();
                Marshal.ThrowExceptionForHR(ComInteropEnums.HResult.CLASS_E_NOTLICENSED);
                return 1;
            }

            // Aggregation is not supported
            if (pUnkOuter != null)
            {
                Marshal.ThrowExceptionForHR(ComInteropEnums.HResult.CLASS_E_NOAGGREGATION);
            }

            // Every accepted riid receives the same IMathcadPrimeApplication pointer, whichever of
            // these interfaces was asked for. Any other riid fails with E_NOINTERFACE.
            if (riid == Guid.Parse("B8309798-F88F-4223-A778-BC6602C4C4FE") ||   // IMathcadPrimeApplication
                riid == Guid.Parse("B30A4FCB-B130-4BF9-8741-8557A7B8E5EC") ||
                riid == Guid.Parse("B8FBBC10-E23B-4A8B-B813-2302D4540EC5") ||
                riid == Guid.Parse("B7ACC083-B2A1-4DEB-9856-78AFB28685DA") ||//IMathcadPrime
                riid == Guid.Parse("00000000-0000-0000-C000-000000000046") ||                          // IUnknown
                riid == Guid.Parse("00020400-0000-0000-C000-000000000046"))                           // Dispatch interface
            {
                //Create the instance of MathcadPrime and pass it back to OLE.
#pragma warning disable SYSLIB1096
                ppvObject = Marshal.GetComInterfaceForObject(new Valbeza.MathcadPrime.EngNotebook.Automation.Application(
                    new Spirit.AutomationServiceEngNote.CMathcadPrimeApplication()), typeof(IMathcadPrimeApplication));
#pragma warning restore SYSLIB1096 // The class could be decorated with the 'GeneratedComClassAttribute' attribute.
            }
            else
            {
                Marshal.ThrowExceptionForHR(ComInteropEnums.HResult.E_NOINTERFACE);
            }

            return 0;
        }
    }
}
