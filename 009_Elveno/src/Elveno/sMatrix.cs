/*
 * Declares an internal struct, laid out sequentially and padded to a fixed 40 bytes, around one
 * long field.
 */
using System;
using System.Runtime.InteropServices;
#pragma warning disable 169 , 414

namespace Elveno {
	[StructLayout(LayoutKind.Sequential, Size=40)]
	internal struct sMatrix {
		long	ed;///< Buffer dimensions
	}

}
