/*
 * Imports a COM stream-persistence interface whose Load and Save take an extra old flag, which
 * implementations pass on to string reading and writing.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Mathcad.Components
{
    [ComImport]
    [Guid("768C4265-0A1A-11E0-BB3B-11F8E2A8C36C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVSPersistStream
    {
        void Load([In] IStream pstm, [In] bool old);

        void Save([In] IStream pstm,
                  [In] bool fClearDirty,
                  [In] bool old);
    }
}
