/*
 * Declares a COM-visible, IUnknown-based interface for a component that is initialized with an
 * executive object, can set an error flag, and evaluates input arrays into output arrays.
 */
using System;
using System.Runtime.InteropServices;
using Mathcad.Automation;
using System.Runtime.InteropServices.ComTypes;

namespace Mathcad.Components
{
    [ComVisible(true)]
    [Guid("768B5804-0A1A-11E0-8AF1-11F8E2A8C36C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMcxComponent
    {
        void Initialize([MarshalAs(UnmanagedType.IUnknown)] object executive);
        void McError(bool bSet);
        object[] Eval(object[] inputs, [MarshalAs(UnmanagedType.IUnknown)] object reserved);
    }
}
