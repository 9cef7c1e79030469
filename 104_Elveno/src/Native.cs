// Native types of the 32-bit C++/CLI image that Module1 names and no file holds: size-only structs
// handled by pointer only (the array views are six 4-byte words: stride, type flags, rows, columns,
// real and imaginary data, as Module1.CreateMatrixView writes them), and the function-pointer
// holders that the Invoke* helpers read.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Efi
{
    /// <summary>
    /// Size pads the struct to 144 bytes, though it declares only one int field. The private field
    /// leaves managed code nothing to read, so it can only point at the struct, copy it or take
    /// sizeof.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 144), NativeCppClass]
    internal struct EfiCallContext { private int _value; }

    /// <summary>
    /// 128 bytes under the same pattern: opaque, so the only use is by address.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 128), NativeCppClass]
    internal struct ImcAllocator { private int _value; }

    /// <summary>
    /// Size makes sizeof(aMatrix) 24, so pointer arithmetic over consecutive views steps 24 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
    internal struct aMatrix { private int _value; }

    /// <summary>
    /// Same 24-byte opaque layout as aMatrix, kept as a distinct type so the real and complex
    /// pointers cannot be mixed without a cast.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
    internal struct aRealMatrix { private int _value; }

    /// <summary>
    /// 24 bytes, like the matrix views.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
    internal struct aVector { private int _value; }

    [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
    internal struct aRealVec { private int _value; }

    /// <summary>
    /// 24 bytes; no accessible member, so it is handled only whole or by pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
    internal struct Anyval { private int _value; }
}

namespace Native
{
    internal partial struct NativeCell
    {
        /// <summary>
        /// A nested type of one byte, the smallest size a struct can have.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass]
        internal struct _Size_type_nosscl { private byte _value; }
    }
}

/// <summary>
/// 24 bytes, the same size as the array views above.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
internal struct array_val { private int _value; }

/// <summary>
/// 24 bytes, opaque.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
internal struct WaveletPacketTable { private int _value; }

/// <summary>
/// One byte, like the nested one-byte struct above.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass]
internal struct Wavelet { private byte _value; }

/// <summary>A node of a packet tree: 24 bytes, its leaf flag at byte 16.</summary>
[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
internal struct _node { private int _value; }

/// <summary>
/// A 4-byte opaque struct; it declares no accessible member, so managed code can only copy it or
/// point at it. The structs that follow share this layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct ae { private int _value; }

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct ap { private int _value; }

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct aq { private int _value; }

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct ar { private int _value; }

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct ax { private int _value; }

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct bd { private int _value; }

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct bf { private int _value; }

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct bh { private int _value; }

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct bm { private int _value; }

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct bn { private int _value; }

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct bo { private int _value; }

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct br { private int _value; }

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct bu { private int _value; }

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct bv { private int _value; }
