/*
 * Imports the standard COM IPersistStream interface by its IID, so a managed object can be loaded
 * from and saved to an IStream.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.CompilerServices;
using MathcadConverter.Components;

namespace Mathcad.Components
{
    [ComImport]
    [Guid("00000109-0000-0000-c000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPersistStream : IPersist
    {
        Guid Clsid { get; }

        /// <summary>
        /// PreserveSig hands the getter's int to COM callers as the raw result, rather than as a
        /// converted return value.
        /// </summary>
        int IsDirty { [PreserveSig] get; }

        void Load([In] IStream stream);

        void Save([In] IStream stream, 
                  [In, MarshalAs(UnmanagedType.Bool)] bool fClearDirty);

        long MaxSize { get; }
    }
}
