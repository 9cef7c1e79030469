/*
 * Declares two value types whose sizes are fixed by StructLayout rather than by their fields, and
 * tags them with Microsoft.VisualC attributes.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
#pragma warning disable 1591

/// <summary>
/// Size = 36 pads the struct to 36 bytes, although its only field is a 4-byte int.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct _s__RTTIBaseClassDescriptor2 
{
  int ka;
}

namespace std
{
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[MiscellaneousBits(65)]
	[NativeCppClass]
  	[DebugInfoInPDB]
	internal struct _Bool_struct 
    {
        int kw;
	}

	
}
