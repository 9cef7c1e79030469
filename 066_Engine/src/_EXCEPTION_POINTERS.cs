/*
 * An opaque sixteen-byte value type marked as a native C++ class, exposing no members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
    private long _storage;
}
