/*
 * Opaque 8-byte value type that serves as the pointee type for native OLE site pointers.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
public struct POleSite
{
  private long _reserved;
}
