/*
 * Opaque 40-byte native C++ value type in the Engine namespace, with nothing readable from managed
 * code.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime.ConstrainedExecution;
using Microsoft.Win32.SafeHandles;
using System.Runtime.CompilerServices;
using System.Runtime;

namespace Engine
{
	[StructLayout(LayoutKind.Sequential, Size=40)]
	[NativeCppClass]
	struct AlgorithmMap
	{
		/// <summary>
		/// Size=40 extends the struct past this 8-byte field.
		/// </summary>
		private long _data;
	}
}
