/*
 * Opaque value type that reserves 64 bytes for a native C++ object and has no members to read.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime.ConstrainedExecution;
using Microsoft.Win32.SafeHandles;
using System.Runtime.CompilerServices;
using System.Runtime;

[StructLayout(LayoutKind.Sequential, Size=64)]
[NativeCppClass]
struct EHExceptionRecord
{
	/// <summary>
	/// Only 8 bytes are named here, and Size pads the struct to 64.
	/// </summary>
	private long _data;
}
