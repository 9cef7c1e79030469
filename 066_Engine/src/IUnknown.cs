/*
 * An opaque eight-byte value type marked as a native C++ class, exposing no members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct IUnknown
{
    private long _storage;
}
