/*
 * Declares fixed-size value types for native C++ data, plus one delegate type. Each struct uses
 * sequential layout with an explicit Size and holds a single private field that only sets its
 * alignment. The runtime reserves the full Size in bytes, so managed code can hold, copy or point
 * to these blocks but cannot read their contents through fields. The structs have no behaviour;
 * other code passes pointers to them, as FittingExports.root_secant does with EfiCallContext and
 * aComplex.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Size makes the block 36 bytes even though its only declared field is 8 bytes wide; the remaining
/// bytes have no managed field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=36), NativeCppClass, UnsafeValueType]
internal struct NativeBlock36
{
    private long _value;
}

/// <summary>
/// 0x2f is 47 bytes; the lone long field covers only the first 8 of them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=0x2f), NativeCppClass, UnsafeValueType]
internal struct NativeBlock47
{
    private long _value;
}

[StructLayout(LayoutKind.Sequential, Size=0x1c), NativeCppClass]
internal struct NativeBlock28
{
    private int _value;
}

[StructLayout(LayoutKind.Sequential, Size=20), NativeCppClass]
internal struct NativeBlock20
{
    private int _value;
}

[StructLayout(LayoutKind.Sequential, Size=0x1c), NativeCppClass]
internal struct NativeRecord28
{
    private int _value;
}

[StructLayout(LayoutKind.Sequential, Size=12), NativeCppClass]
internal struct NativeBlock12
{
    private int _value;
}

namespace Efi
{
    /// <summary>
    /// Public, and used by pointer in FittingExports.root_secant; CLSCompliant(false) marks it as
    /// outside the Common Language Specification.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=144), NativeCppClass, CLSCompliant(false), UnsafeValueType]
    public struct EfiCallContext
    {
        private long _value;
    }
}

namespace Efi
{
    [StructLayout(LayoutKind.Sequential, Size=0x80), NativeCppClass, CLSCompliant(false), UnsafeValueType]
    public struct ImcAllocator
    {
        private long _value;
    }
}

[StructLayout(LayoutKind.Sequential, Size=0x40), NativeCppClass]
internal struct EHExceptionRecord
{
    private long _value;
}

[StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass]
internal struct ICLRRuntimeHost
{
    private long _value;
}

[StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass]
internal struct ICorRuntimeHost
{
    private long _value;
}

[StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass]
internal struct IUnknown
{
    private long _value;
}

namespace Efi
{
    /// <summary>
    /// 16 bytes with one double field, which leaves room for two doubles; mcComplex below has the
    /// same shape.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=0x10), NativeCppClass, CLSCompliant(false)]
    public struct aComplex
    {
        private double _value;
    }

    [StructLayout(LayoutKind.Sequential, Size=40), NativeCppClass]
    internal struct aMatrix
    {
        private long _value;
    }

    [StructLayout(LayoutKind.Sequential, Size=40), NativeCppClass]
    internal struct aRealMatrix
    {
        private long _value;
    }

    [StructLayout(LayoutKind.Sequential, Size=40), NativeCppClass]
    internal struct aRealVec
    {
        private long _value;
    }

    [StructLayout(LayoutKind.Sequential, Size=40), NativeCppClass]
    internal struct aVector
    {
        private long _value;
    }

    [StructLayout(LayoutKind.Sequential, Size=40), NativeCppClass]
    internal struct sMatrix
    {
        private long _value;
    }
}

/// <summary>
/// The nested Lock type, named Mutex.Lock, is a separate 8-byte block and is not part of the
/// 40-byte outer layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=40), NativeCppClass]
internal struct Mutex
{
    private long _value;

    [StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass, CLSCompliant(false)]
    public struct Lock
    {
        private long _value;
    }
}

[StructLayout(LayoutKind.Sequential, Size=0x10), NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
    private long _value;
}

/// <summary>
/// 16 bytes with an int field, so 4-byte alignment; __s_GUID below has the same size and shape.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=0x10), NativeCppClass, UnsafeValueType]
internal struct _GUID
{
    private int _value;
}

[StructLayout(LayoutKind.Sequential, Size=40), NativeCppClass]
internal struct _RTL_CRITICAL_SECTION
{
    private long _value;
}

[StructLayout(LayoutKind.Sequential, Size=0x10), NativeCppClass, UnsafeValueType]
internal struct __s_GUID
{
    private int _value;
}

[StructLayout(LayoutKind.Sequential, Size=0x10), NativeCppClass]
internal struct __std_exception_data
{
    private long _value;
}

[StructLayout(LayoutKind.Sequential, Size=0x24), NativeCppClass, UnsafeValueType]
internal struct _s__CatchableType
{
    private int _value;
}

[StructLayout(LayoutKind.Sequential, Size=0x24), NativeCppClass, UnsafeValueType]
internal struct _s__RTTIBaseClassDescriptor
{
    private int _value;
}

[StructLayout(LayoutKind.Sequential, Size=20), NativeCppClass]
internal struct _s__RTTIClassHierarchyDescriptor
{
    private int _value;
}

[StructLayout(LayoutKind.Sequential, Size=0x24), NativeCppClass]
internal struct _s__RTTICompleteObjectLocator2
{
    private int _value;
}

[StructLayout(LayoutKind.Sequential, Size=0x1c), NativeCppClass]
internal struct _s__ThrowInfo
{
    private int _value;
}

[StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass]
internal struct NativeRef8
{
    private long _value;
}

[StructLayout(LayoutKind.Sequential, Size=4), NativeCppClass]
internal struct polyrootsOption
{
    private int _value;
}

/// <summary>
/// Unsafe delegate type taking a double, a pointer to doubles and an int, and returning an sbyte
/// pointer; SvdFitFactory creates instances bound to its compute methods.
/// </summary>
public unsafe delegate sbyte* svdfit_delegate(double x, double* afunc, int ma);

[StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass]
internal struct NativeValue8
{
    private long _value;
}

namespace CrtImplementationDetails
{
    [StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass]
    internal struct LanguageSupport
    {
        private long _value;
    }
}

namespace ExternalFunctions.Error
{
    /// <summary>
    /// Only 8 bytes, although the declared field is a 4-byte int.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass]
    internal struct ErrorCode
    {
        private int _value;
    }

    [StructLayout(LayoutKind.Sequential, Size=0x10), NativeCppClass]
    internal struct ErrorRecord
    {
        private long _value;
    }
}

namespace Efi.Managed
{
    [StructLayout(LayoutKind.Sequential, Size=0x10), NativeCppClass, CLSCompliant(false)]
    public struct mcComplex
    {
        private double _value;
    }
}
