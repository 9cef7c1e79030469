/*
 * Opaque native-class value types: two sixteen-byte GUID layouts and one eight-byte object.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct _GUID
{
    /// <summary>
    /// The explicit Size makes the struct sixteen bytes, although this field holds only four.
    /// </summary>
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct __s_GUID
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct NativeObject
{
    private long _storage;
}
