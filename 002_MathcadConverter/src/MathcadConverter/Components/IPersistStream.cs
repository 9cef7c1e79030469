/*
 * Imports the COM IPersistStream interface, letting managed code load and save an object's state
 * through an IStream.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.CompilerServices;

namespace MathcadConverter.Components
{
  [ComImport]
  [Guid("00000109-0000-0000-c000-000000000046")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IPersistStream : IPersist
  {
    /// <summary>
    /// Redeclared so the vtable keeps the base interface's slot order.
    /// </summary>
    new Guid Clsid
    {
      get;
    }

    int IsDirty
    {
      // Returns the raw HRESULT, so a clean result is not thrown.
      [MethodImpl( MethodImplOptions.PreserveSig )]
      get;
    }

    void Load([In] IStream stream);

    void Save([In]IStream stream, [In, MarshalAs(UnmanagedType.Bool)] bool fClearDirty);

    long MaxSize
    {
      get;
    }
  }
}
