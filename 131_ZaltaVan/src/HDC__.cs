/*
 * Opaque 4-byte value type that serves as the pointee type for native device-context pointers.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct HDC__
{
  private int unused;
}
