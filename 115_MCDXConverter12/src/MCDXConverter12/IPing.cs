/*
 * IUnknown-only callback interface. With no IDispatch, scripts cannot implement or late-bind it.
 */
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [System.Runtime.InteropServices.Guid("BE664C5B-56D4-4CE9-85B7-4526C86BBE28")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IPing
    {
        void SendPing();
    }
}
