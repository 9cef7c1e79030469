// Native types of the C++/CLI image that the decompiled Module1 and the DiffEq classes name but no
// file holds: size-only structs (as 008_e/src/Efi/Native.cs renders them), the solver classes of the
// native half (handled by pointer only), the CBLAS enums and the CRT start-up Progress enum.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct PdaeSolver1d
{
    private long _value;

    internal enum eApproxSpatialDeriv { Approx1, Approx2, Approx3, Approx4 }

    internal enum eBoundaryConditions { None, Dirichlet, Neumann, Both }

    internal enum eNextStep { Done, Continue }
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct Radau5Base { private long _value; }

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct RadauWrapperBase { private long _value; }

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct holdOnToFuncWrap { private long _value; }

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct pdeOptions { private int _value; }

[StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass]
internal struct NotCopyable { private byte _value; }

[StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass]
internal struct _MCADGetPrototypeTag { private byte _value; }

/// <summary>GCHandle slots and buffers of the native half (pointer-sized).</summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct aw { private long _value; }

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct bl { private long _value; }

/// <summary>The GCHandle slot that holds the message reported if the module's start-up fails.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct StringRoot { private long _value; }

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct bj { private long _value; }

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct o { private long _value; }

/// <summary>The managed object a native ODE wrapper keeps alive through a GCHandle.</summary>
internal class ODEFuncWrap
{
}

internal enum CBLAS_LAYOUT { CblasRowMajor = 101, CblasColMajor = 102 }

internal enum CBLAS_TRANSPOSE { CblasNoTrans = 111, CblasTrans = 112, CblasConjTrans = 113 }

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass]
    internal struct ax { private byte _value; }

    [StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass]
    internal struct az { private byte _value; }

    [StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass]
    internal struct ba { private byte _value; }

    [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
    internal struct bk { private long _value; }

    [StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass]
    internal struct bm { private byte _value; }
}

namespace CrtImplementationDetails
{
    /// <summary>The CRT's start-up progress of the module (fields of Module1).</summary>
    internal enum Progress
    {
        NotStarted,
        Started,
        Finished
    }
}

namespace Efi.Error
{
    /// <summary>Error slots handed by reference to the argument checks; they leave them as they are.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct ab { private long _value; }

    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct w { private long _value; }

    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct z { private long _value; }
}

namespace Efi.gc
{
    [StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass]
    internal struct Value { private byte _value; }
}

/// <summary>The ODEPACK method a solve runs: the stiff/non-stiff switch, BDF, Adams, or the highest order.</summary>
internal enum ODEPACK_ALGO { ODEPACK_MAX_ORDER_ALGO, LSODA, LSODE, LSODE_ADAMS }
