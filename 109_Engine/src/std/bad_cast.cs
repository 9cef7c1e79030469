/*
 * Opaque value type in the std namespace that reserves 24 bytes for a native C++ object.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime.ConstrainedExecution;
using Microsoft.Win32.SafeHandles;
using System.Runtime.CompilerServices;
using System.Runtime;

namespace std
{
	[StructLayout(LayoutKind.Sequential, Size=24)]
	[NativeCppClass]
	struct bad_cast
	{
		/// <summary>
		/// This 8-byte field is padded to 24 bytes by Size.
		/// </summary>
		private long _data;
	}
}
