/*
 * Declares fixed-size value types flagged as native C++ classes, each holding only one private
 * long. Their StructLayout sizes set how many bytes each takes. The two Assign methods accept
 * pointers and have empty bodies.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace std
{
	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	[NativeCppClass]
	internal struct NativeRecordA
	{
		[SpecialName]
		public static unsafe void Assign(NativeRecordA* target, NativeRecordA* source)
		{
		}
	}

	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	[NativeCppClass]
	internal struct NativeRecordB
	{
		[SpecialName]
		public static unsafe void Assign(NativeRecordB* target, NativeRecordB* source)
		{
		}
	}

	/// <summary>
	/// Size = 16 makes the struct 16 bytes although its field holds only 8.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	[MiscellaneousBits(65)]
	[NativeCppClass]
	[DebugInfoInPDB]
	internal struct _Fac_node
	{
		private long data;
	}

	[StructLayout(LayoutKind.Sequential, Size = 24)]
	[MiscellaneousBits(64)]
	[NativeCppClass]
	[DebugInfoInPDB]
	internal struct bad_cast
	{
		private long data;
	}
}

/// <summary>
/// Declared in the global namespace rather than in std, with exactly the size of its single long
/// field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[MiscellaneousBits(65)]
[NativeCppClass]
[DebugInfoInPDB]
internal struct ICLRRuntimeHost
{
	private long data;
}
