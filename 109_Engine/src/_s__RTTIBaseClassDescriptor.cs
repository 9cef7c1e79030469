/*
 * Opaque value type that reserves 36 bytes for a native C++ object.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime.ConstrainedExecution;
using Microsoft.Win32.SafeHandles;

/// <summary>
/// UnsafeValueType flags the struct as holding a buffer that could be overrun.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=36)]
[NativeCppClass]
[UnsafeValueType]
struct _s__RTTIBaseClassDescriptor
{
	/// <summary>
	/// This 4-byte field is padded to 36 bytes by Size.
	/// </summary>
	private int _data;
}
