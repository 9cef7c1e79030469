/*
 * Opaque value type that reserves 16 bytes for a native C++ object.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime.ConstrainedExecution;
using Microsoft.Win32.SafeHandles;
using System.Runtime.CompilerServices;
using System.Runtime;

[StructLayout(LayoutKind.Sequential, Size=16)]
[NativeCppClass]
struct __std_exception_data
{
	/// <summary>
	/// This 8-byte field is padded to 16 bytes by Size.
	/// </summary>
	private long _data;
}
