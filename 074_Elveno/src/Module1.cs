/*
 * Provides native bindings and argument checks for numeric operations that take NumVal scalars and
 * MatVal matrices. Pinned static fields and extern declarations tie the class to unmanaged code
 * for pointer encoding, memory, exceptions and process exit. Small predicates such as fv, fw, gg
 * and gh test whether a boxed value is a usable real, an integral scalar, a non-nested matrix or a
 * real matrix, and il and im turn a failed test into an error raised through ft with the
 * argument's position. The three- and four-argument dispatchers validate each argument in turn,
 * then pick one handler for each allowed mix of scalars and matrices and send any other mix to an
 * error.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using Efi;
using Lorrevex;
using Mpl.Run;

internal partial class Module1
{
    /// <summary>
    /// FixedAddressValueType keeps this static at one address for as long as it exists, so
    /// unmanaged code can hold a pointer to it; the same applies to every pinned field below.
    /// </summary>
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress InitProgress;

    [FixedAddressValueType]
    internal static int uninitialized;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress ExitProgress;

    [FixedAddressValueType]
    internal static int initialized;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress UnloadProgress;

    [FixedAddressValueType]
    internal static bool isDefaultDomain;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress ShutdownProgress;

    [FixedAddressValueType]
    internal unsafe static delegate*<void>* __onexitend_app_domain;

    [FixedAddressValueType]
    internal unsafe static void* lockHandle;

    [FixedAddressValueType]
    internal static int lockRefCount;

    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    [FixedAddressValueType]
    internal unsafe static delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// Win32 DecodePointer reverses EncodePointer, giving back the raw pointer that was encoded in
    /// this process; the reliability contract lets it be called inside constrained execution
    /// regions.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [SecurityCritical]
    public unsafe static extern void* DecodePointer(void* _Ptr);

    /// <summary>
    /// A pointer stored in encoded form must go through DecodePointer before it is dereferenced or
    /// called.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    public unsafe static extern void* EncodePointer(void* _Ptr);

    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    /// <summary>
    /// Declared with MethodImplOptions.Unmanaged and no DllImport, so its body is native code
    /// rather than a platform-invoke stub; other declarations built this way work the same.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal unsafe static extern void delete(void* p0, uint p1);

    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

    /// <summary>
    /// The @ prefix lets the keyword new serve as the method name.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal unsafe static extern void* @new(uint p0);

    /// <summary>
    /// Overloaded with the one-argument bfs further down; C# picks between them by argument count.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal unsafe static extern void bfs(void* p0, uint p1);

    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal unsafe static extern void __std_exception_destroy(__std_exception_data* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void bft(fpu.control* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void bfu(fpu.guard.post_fpu_wait* p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern double runif();

    /// <summary>
    /// _isnan returns nonzero for a NaN argument, which fv uses to reject NaN reals.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int _isnan(double p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern double rnorm();

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal unsafe static extern void bgm(ImcAllocator* p0);

    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern double bgn(double* p0, int p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal unsafe static extern void* bgp(uint p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal unsafe static extern void bfs(void* p0);

    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void** __current_exception_context();

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void terminate();

    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal unsafe static extern void** __current_exception();

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe static extern void* _getFiberPtrId();

    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void Sleep(uint p0);

    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void abort();

    /// <summary>
    /// __security_init_cookie sets up the value that compiler-inserted stack buffer checks compare
    /// against.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern void __security_init_cookie();

    /// <summary>
    /// Passes the message and an argument position to AppException.Raise; callers here pass 1 to 4
    /// for a specific argument, or uint.MaxValue when no single argument is at fault.
    /// </summary>
    internal static void ft(string message, uint argument)
    {
        AppException.Raise(message, argument);
    }

    /// <summary>
    /// Returns 1 when val and tst agree within about 4.4e-16, else 0. Below 1.0, which includes
    /// zero and every negative tst, the absolute difference is compared, so there is no division by
    /// zero or by a tiny tst. From 1.0 up the difference is scaled by tst, so the allowed gap grows
    /// with magnitude: tst = 1000 allows a gap of up to about 4.4e-13, while tst = 0.5 allows only
    /// 4.4e-16.
    /// </summary>
    internal static int fuzzy_eq(double val, double tst)
    {
        if (tst < 1.0)
        {
            if (Math.Abs(val - tst) < 4.440892098500626e-16)
            {
                return 1;
            }
            return 0;
        }
        if (Math.Abs(val - tst) / tst < 4.440892098500626e-16)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Classifies a double for conversion to int: 2 above int.MaxValue, 3 below int.MinValue, 1 for
    /// a value that is not integral, and 0 for an integral value in range.
    /// </summary>
    internal static int fu(double value)
    {
        if (value > 2147483647.0)
        {
            return 2;
        }
        if (value < -2147483648.0)
        {
            return 3;
        }
        // Rejects nonzero values smaller than 1 in magnitude, such as 1e-12, which the tolerance
        // test below would otherwise accept as 0 because Floor(1e-12 + 0.1) is 0 and the gap is
        // under 1e-10.
        if ((int)Math.Floor(Math.Abs(value)) == 0 && value != 0.0)
        {
            return 1;
        }
        // Adding 0.1 before Floor lets values just below a whole number count: 2.99999999999 gives
        // Floor(3.09999999999) = 3, a gap of 1e-11, so the result is 0. For 2.5, Floor(2.6) = 2
        // leaves a gap of 0.5, so the result is 1. For -3.0, Floor(-2.9) = -3 gives a gap of 0.
        if (Math.Abs(value - Math.Floor(value + 0.1)) > 1e-10)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Succeeds only for a NumVal whose IsReal flag is nonzero and whose real part is not NaN. The
    /// result of asReal is written through ret only when ret is not null, so a caller can pass null
    /// just to test the value. On failure ret is left untouched.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool fv(object v, double* ret)
    {
        // A null v or any non-NumVal object yields null here and fails at the next check.
        NumVal numVal = v as NumVal;
        if (numVal == null)
        {
            return false;
        }
        if (numVal.IsReal == 0)
        {
            return false;
        }
        if (_isnan(numVal.Data.rp) != 0)
        {
            return false;
        }
        if (ret != null)
        {
            *ret = numVal.asReal();
        }
        return true;
    }

    /// <summary>
    /// Accepts a NumVal whose imaginary part is exactly 0 and whose real part fu classifies as 0,
    /// meaning integral and within int range; it then writes NumVal.asInt(v) through ret when ret
    /// is not null. Unlike fv, it tests Data.ip directly rather than the IsReal flag.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool fw(object v, int* ret)
    {
        NumVal numVal = v as NumVal;
        if (numVal == null)
        {
            return false;
        }
        if (numVal.Data.ip != 0.0)
        {
            return false;
        }
        double rp = numVal.Data.rp;
        // Any nonzero code from fu rejects the value: 2.5 gives 1, 3e9 gives 2 and -3e9 gives 3,
        // and each of these returns false.
        if (fu(rp) != 0)
        {
            return false;
        }
        if (ret != null)
        {
            *ret = NumVal.asInt(v);
        }
        return true;
    }

    /// <summary>
    /// Tests value against an interval read straight from the bytes of range: a double lower bound
    /// at offset 0, a double upper bound at offset 8, and one-byte flags at offsets 16 and 17,
    /// where nonzero means that end is inclusive. The struct's layout must keep these offsets for
    /// the reads to land on the right fields.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool gf(Efi.Error.af* range, double value)
    {
        byte* bytes = (byte*)range;
        double lower = *(double*)bytes;
        double upper = *(double*)(bytes + 8);
        bool lowerInclusive = bytes[16] != 0;
        bool upperInclusive = bytes[17] != 0;
        // Example with lower 0 inclusive and upper 1 exclusive: 0 and 0.5 pass, while 1 fails the
        // upper test and -0.1 fails the lower test.
        if (lowerInclusive ? value >= lower : value > lower)
        {
            return upperInclusive ? value <= upper : value < upper;
        }
        return false;
    }

    /// <summary>
    /// Accepts a MatVal only when HasPtrs is false, which is the same test the dispatchers use to
    /// refuse nested matrices. ret is assigned only on success and otherwise keeps whatever the
    /// caller passed in.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool gg(object v, ref MatVal ret)
    {
        MatVal matVal = v as MatVal;
        if (matVal == null)
        {
            return false;
        }
        if (matVal.HasPtrs)
        {
            return false;
        }
        ret = matVal;
        return true;
    }

    /// <summary>
    /// Accepts any MatVal whose IsRealMatrix is true, without looking at HasPtrs; ret is left
    /// unchanged on failure.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool gh(object v, ref MatVal ret)
    {
        MatVal matVal = v as MatVal;
        if (matVal == null)
        {
            return false;
        }
        if (!matVal.IsRealMatrix)
        {
            return false;
        }
        ret = matVal;
        return true;
    }

    /// <summary>
    /// Treats allocator as an array of 32-bit ints and fills slots 24 to 28, which begin 96 bytes
    /// in. Slot 24 receives the address of slot 24 itself, because 96 bytes is 24 ints, and slot 25
    /// receives the allocator's own address. Addresses are stored as int, so they hold whole
    /// pointers only in a 32-bit process.
    /// </summary>
    internal unsafe static ImcAllocator* gi(ImcAllocator* allocator)
    {
        int* fields = (int*)allocator;
        fields[24] = (int)((byte*)allocator + 96);
        fields[25] = (int)allocator;
        // The current value at fj is saved in slot 26 before fj is overwritten from fm on the next
        // line, so these two steps cannot swap.
        fields[26] = *fj;
        fields[28] = 0;
        *fj = *fm;
        // The old value at fl is copied into slot 27 before fl is pointed at this allocator, so
        // the earlier value stays reachable from the new one.
        fields[27] = *(int*)fl;
        *(int*)fl = (int)allocator;
        return allocator;
    }

    /// <summary>
    /// Reinterprets context as an ImcAllocator pointer and hands it to bgm. Because bgm uses the
    /// thiscall convention, the pointer travels as its implicit instance argument.
    /// </summary>
    internal unsafe static void ik(EfiCallContext* context)
    {
        bgm((ImcAllocator*)context);
    }

    /// <summary>
    /// Returns v as a MatVal when gg accepts it, which means a non-nested matrix. Otherwise ft
    /// reports msg against position param, and null is returned if ft comes back.
    /// </summary>
    internal static MatVal il(object v, uint param, string msg, ref Efi.Error.s test)
    {
        MatVal ret = null;
        if (!gg(v, ref ret))
        {
            ft(msg, param);
        }
        return ret;
    }

    /// <summary>
    /// Works like il but uses gh, so it demands a real matrix and does not check for nesting.
    /// </summary>
    internal static MatVal im(object v, uint param, string msg, ref Efi.Error.s test)
    {
        MatVal ret = null;
        if (!gh(v, ref ret))
        {
            ft(msg, param);
        }
        return ret;
    }

    /// <summary>
    /// Validates three arguments, each of which must be a NumVal or a non-nested MatVal, then calls
    /// one of lo, lp, lq or lr according to which argument, if any, is the matrix.
    /// </summary>
    internal static object iq(object first, object second, object third)
    {
        NumVal numVal = first as NumVal;
        NumVal numVal2 = second as NumVal;
        NumVal numVal3 = third as NumVal;
        MatVal matVal = null;
        MatVal matVal2 = null;
        MatVal matVal3 = null;
        // Nesting is checked for all three arguments before any type check, so a nested matrix in
        // position 3 is reported ahead of a non-numeric value in position 1.
        if (numVal == null)
        {
            matVal = first as MatVal;
            if (matVal != null && matVal.HasPtrs)
            {
                ft("may not be nested", 1u);
            }
        }
        if (numVal2 == null)
        {
            matVal2 = second as MatVal;
            if (matVal2 != null && matVal2.HasPtrs)
            {
                ft("may not be nested", 2u);
            }
        }
        if (numVal3 == null)
        {
            matVal3 = third as MatVal;
            if (matVal3 != null && matVal3.HasPtrs)
            {
                ft("may not be nested", 3u);
            }
        }
        // A value that is neither NumVal nor MatVal, including null, leaves both of its locals
        // null and fails here.
        if (numVal == null && matVal == null)
        {
            ft("must be a scalar or a matrix", 1u);
        }
        if (numVal2 == null && matVal2 == null)
        {
            ft("must be a scalar or a matrix", 2u);
        }
        if (numVal3 == null && matVal3 == null)
        {
            ft("must be a scalar or a matrix", 3u);
        }
        // Accepted shapes: all scalars go to lo, a matrix first goes to lp, a matrix second goes
        // to lq, and a matrix third goes to lr. Any case with two or three matrices, such as
        // (matrix, matrix, scalar), falls through to the illegal context error.
        if (numVal != null && numVal2 != null && numVal3 != null)
        {
            return lo(numVal, numVal2, numVal3);
        }
        if (matVal != null && numVal2 != null && numVal3 != null)
        {
            return lp(matVal, numVal2, numVal3);
        }
        if (numVal != null)
        {
            if (matVal2 != null && numVal3 != null)
            {
                return lq(numVal, matVal2, numVal3);
            }
            if (numVal2 != null && matVal3 != null)
            {
                return lr(numVal, numVal2, matVal3);
            }
        }
        // uint.MaxValue marks an error that is not tied to one argument; the null return is
        // reached only if ft returns.
        ft("illegal context", uint.MaxValue);
        return null;
    }

    /// <summary>
    /// Applies the same validation order and shape rules as iq, with ls, lt, lu and lv as the
    /// handlers for the all-scalar, first-matrix, second-matrix and third-matrix cases.
    /// </summary>
    internal static object ir(object first, object second, object third)
    {
        NumVal numVal = first as NumVal;
        NumVal numVal2 = second as NumVal;
        NumVal numVal3 = third as NumVal;
        MatVal matVal = null;
        MatVal matVal2 = null;
        MatVal matVal3 = null;
        if (numVal == null)
        {
            matVal = first as MatVal;
            if (matVal != null && matVal.HasPtrs)
            {
                ft("may not be nested", 1u);
            }
        }
        if (numVal2 == null)
        {
            matVal2 = second as MatVal;
            if (matVal2 != null && matVal2.HasPtrs)
            {
                ft("may not be nested", 2u);
            }
        }
        if (numVal3 == null)
        {
            matVal3 = third as MatVal;
            if (matVal3 != null && matVal3.HasPtrs)
            {
                ft("may not be nested", 3u);
            }
        }
        if (numVal == null && matVal == null)
        {
            ft("must be a scalar or a matrix", 1u);
        }
        if (numVal2 == null && matVal2 == null)
        {
            ft("must be a scalar or a matrix", 2u);
        }
        if (numVal3 == null && matVal3 == null)
        {
            ft("must be a scalar or a matrix", 3u);
        }
        if (numVal != null && numVal2 != null && numVal3 != null)
        {
            return ls(numVal, numVal2, numVal3);
        }
        if (matVal != null && numVal2 != null && numVal3 != null)
        {
            return lt(matVal, numVal2, numVal3);
        }
        if (numVal != null)
        {
            if (matVal2 != null && numVal3 != null)
            {
                return lu(numVal, matVal2, numVal3);
            }
            if (numVal2 != null && matVal3 != null)
            {
                return lv(numVal, numVal2, matVal3);
            }
        }
        // Reached for mixes such as (scalar, matrix, matrix), which no branch above covers.
        ft("illegal context", uint.MaxValue);
        return null;
    }

    /// <summary>
    /// Shares iq's checks; lw handles three scalars, lx a leading matrix, ly a middle matrix and lz
    /// a trailing one.
    /// </summary>
    internal static object it(object first, object second, object third)
    {
        NumVal numVal = first as NumVal;
        NumVal numVal2 = second as NumVal;
        NumVal numVal3 = third as NumVal;
        MatVal matVal = null;
        MatVal matVal2 = null;
        MatVal matVal3 = null;
        if (numVal == null)
        {
            matVal = first as MatVal;
            if (matVal != null && matVal.HasPtrs)
            {
                ft("may not be nested", 1u);
            }
        }
        if (numVal2 == null)
        {
            matVal2 = second as MatVal;
            if (matVal2 != null && matVal2.HasPtrs)
            {
                ft("may not be nested", 2u);
            }
        }
        if (numVal3 == null)
        {
            matVal3 = third as MatVal;
            if (matVal3 != null && matVal3.HasPtrs)
            {
                ft("may not be nested", 3u);
            }
        }
        if (numVal == null && matVal == null)
        {
            ft("must be a scalar or a matrix", 1u);
        }
        if (numVal2 == null && matVal2 == null)
        {
            ft("must be a scalar or a matrix", 2u);
        }
        if (numVal3 == null && matVal3 == null)
        {
            ft("must be a scalar or a matrix", 3u);
        }
        if (numVal != null && numVal2 != null && numVal3 != null)
        {
            return lw(numVal, numVal2, numVal3);
        }
        if (matVal != null && numVal2 != null && numVal3 != null)
        {
            return lx(matVal, numVal2, numVal3);
        }
        if (numVal != null)
        {
            if (matVal2 != null && numVal3 != null)
            {
                return ly(numVal, matVal2, numVal3);
            }
            if (numVal2 != null && matVal3 != null)
            {
                return lz(numVal, numVal2, matVal3);
            }
        }
        ft("illegal context", uint.MaxValue);
        return null;
    }

    /// <summary>
    /// Another three-way dispatcher of the same form. For example, iu(2, 3, matrix) passes every
    /// check and reaches md, while iu(matrix, 2, 3) reaches mb.
    /// </summary>
    internal static object iu(object first, object second, object third)
    {
        NumVal numVal = first as NumVal;
        NumVal numVal2 = second as NumVal;
        NumVal numVal3 = third as NumVal;
        MatVal matVal = null;
        MatVal matVal2 = null;
        MatVal matVal3 = null;
        if (numVal == null)
        {
            matVal = first as MatVal;
            if (matVal != null && matVal.HasPtrs)
            {
                ft("may not be nested", 1u);
            }
        }
        if (numVal2 == null)
        {
            matVal2 = second as MatVal;
            if (matVal2 != null && matVal2.HasPtrs)
            {
                ft("may not be nested", 2u);
            }
        }
        if (numVal3 == null)
        {
            matVal3 = third as MatVal;
            if (matVal3 != null && matVal3.HasPtrs)
            {
                ft("may not be nested", 3u);
            }
        }
        if (numVal == null && matVal == null)
        {
            ft("must be a scalar or a matrix", 1u);
        }
        if (numVal2 == null && matVal2 == null)
        {
            ft("must be a scalar or a matrix", 2u);
        }
        if (numVal3 == null && matVal3 == null)
        {
            ft("must be a scalar or a matrix", 3u);
        }
        // Because the scalar tests come first, ma runs only when no argument is a matrix.
        if (numVal != null && numVal2 != null && numVal3 != null)
        {
            return ma(numVal, numVal2, numVal3);
        }
        if (matVal != null && numVal2 != null && numVal3 != null)
        {
            return mb(matVal, numVal2, numVal3);
        }
        if (numVal != null)
        {
            if (matVal2 != null && numVal3 != null)
            {
                return mc(numVal, matVal2, numVal3);
            }
            if (numVal2 != null && matVal3 != null)
            {
                return md(numVal, numVal2, matVal3);
            }
        }
        ft("illegal context", uint.MaxValue);
        return null;
    }

    /// <summary>
    /// Same structure as iq, with me, mf, mg and mh as the handlers in the usual order of no
    /// matrix, then a matrix in position 1, 2 or 3.
    /// </summary>
    internal static object iv(object first, object second, object third)
    {
        NumVal numVal = first as NumVal;
        NumVal numVal2 = second as NumVal;
        NumVal numVal3 = third as NumVal;
        MatVal matVal = null;
        MatVal matVal2 = null;
        MatVal matVal3 = null;
        if (numVal == null)
        {
            matVal = first as MatVal;
            if (matVal != null && matVal.HasPtrs)
            {
                ft("may not be nested", 1u);
            }
        }
        if (numVal2 == null)
        {
            matVal2 = second as MatVal;
            if (matVal2 != null && matVal2.HasPtrs)
            {
                ft("may not be nested", 2u);
            }
        }
        if (numVal3 == null)
        {
            matVal3 = third as MatVal;
            if (matVal3 != null && matVal3.HasPtrs)
            {
                ft("may not be nested", 3u);
            }
        }
        if (numVal == null && matVal == null)
        {
            ft("must be a scalar or a matrix", 1u);
        }
        if (numVal2 == null && matVal2 == null)
        {
            ft("must be a scalar or a matrix", 2u);
        }
        if (numVal3 == null && matVal3 == null)
        {
            ft("must be a scalar or a matrix", 3u);
        }
        if (numVal != null && numVal2 != null && numVal3 != null)
        {
            return me(numVal, numVal2, numVal3);
        }
        if (matVal != null && numVal2 != null && numVal3 != null)
        {
            return mf(matVal, numVal2, numVal3);
        }
        if (numVal != null)
        {
            if (matVal2 != null && numVal3 != null)
            {
                return mg(numVal, matVal2, numVal3);
            }
            if (numVal2 != null && matVal3 != null)
            {
                return mh(numVal, numVal2, matVal3);
            }
        }
        ft("illegal context", uint.MaxValue);
        return null;
    }

    /// <summary>
    /// Four-argument form in which only the first or fourth argument may be a matrix. The second
    /// and third must pass lm, and the NumVal boxes it fills become the scalars used below.
    /// </summary>
    internal static object iw(object first, object second, object third, object fourth)
    {
        MatVal matVal = null;
        MatVal matVal2 = null;
        NumVal numVal = first as NumVal;
        NumVal box = null;
        Efi.Error.p res = default(Efi.Error.p);
        // Positions 2 and 3 are validated first, so an error there is reported ahead of any
        // problem in positions 1 or 4.
        if (!lm(second, ref res, ref box))
        {
            ft("must be scalar", 2u);
        }
        NumVal numVal2 = box;
        NumVal box2 = null;
        Efi.Error.p res2 = default(Efi.Error.p);
        if (!lm(third, ref res2, ref box2))
        {
            ft("must be scalar", 3u);
        }
        NumVal numVal3 = box2;
        NumVal numVal4 = fourth as NumVal;
        matVal = first as MatVal;
        matVal2 = fourth as MatVal;
        // Nesting is tested only for positions 1 and 4, the only places a MatVal is accepted here.
        if (matVal != null && matVal.HasPtrs)
        {
            ft("may not be nested", 1u);
        }
        if (matVal2 != null && matVal2.HasPtrs)
        {
            ft("may not be nested", 4u);
        }
        // Accepted shapes: all scalars go to mi, a matrix first goes to mj, and a matrix fourth
        // goes to mk.
        if (numVal != null && numVal2 != null && numVal3 != null && numVal4 != null)
        {
            return mi(numVal, numVal2, numVal3, numVal4);
        }
        if (matVal != null && numVal2 != null && numVal3 != null && numVal4 != null)
        {
            return mj(matVal, numVal2, numVal3, numVal4);
        }
        if (numVal != null && numVal2 != null && numVal3 != null && matVal2 != null)
        {
            return mk(numVal, numVal2, numVal3, matVal2);
        }
        // Unlike the three-argument dispatchers, type errors here are chosen only after dispatch
        // fails. Two matrices blame position 1 with "must be scalar", and a first argument that is
        // neither scalar nor matrix also blames position 1. Otherwise position 4 is blamed, as
        // when it holds a string.
        if (matVal != null && matVal2 != null)
        {
            ft("must be scalar", 1u);
        }
        if (numVal == null && matVal == null)
        {
            ft("must be a scalar or a matrix", 1u);
        }
        ft("must be a scalar or a matrix", 4u);
        return null;
    }

    /// <summary>
    /// Follows iq's pattern and routes the four accepted shapes to ml, mm, mn and mo.
    /// </summary>
    internal static object ix(object first, object second, object third)
    {
        NumVal numVal = first as NumVal;
        NumVal numVal2 = second as NumVal;
        NumVal numVal3 = third as NumVal;
        MatVal matVal = null;
        MatVal matVal2 = null;
        MatVal matVal3 = null;
        if (numVal == null)
        {
            matVal = first as MatVal;
            if (matVal != null && matVal.HasPtrs)
            {
                ft("may not be nested", 1u);
            }
        }
        if (numVal2 == null)
        {
            matVal2 = second as MatVal;
            if (matVal2 != null && matVal2.HasPtrs)
            {
                ft("may not be nested", 2u);
            }
        }
        if (numVal3 == null)
        {
            matVal3 = third as MatVal;
            if (matVal3 != null && matVal3.HasPtrs)
            {
                ft("may not be nested", 3u);
            }
        }
        if (numVal == null && matVal == null)
        {
            ft("must be a scalar or a matrix", 1u);
        }
        if (numVal2 == null && matVal2 == null)
        {
            ft("must be a scalar or a matrix", 2u);
        }
        if (numVal3 == null && matVal3 == null)
        {
            ft("must be a scalar or a matrix", 3u);
        }
        if (numVal != null && numVal2 != null && numVal3 != null)
        {
            return ml(numVal, numVal2, numVal3);
        }
        if (matVal != null && numVal2 != null && numVal3 != null)
        {
            return mm(matVal, numVal2, numVal3);
        }
        if (numVal != null)
        {
            if (matVal2 != null && numVal3 != null)
            {
                return mn(numVal, matVal2, numVal3);
            }
            if (numVal2 != null && matVal3 != null)
            {
                return mo(numVal, numVal2, matVal3);
            }
        }
        ft("illegal context", uint.MaxValue);
        return null;
    }

    /// <summary>
    /// Follows the same pattern, with mp for three scalars and mq, mr and ms for a matrix in the
    /// first, second or third place.
    /// </summary>
    internal static object iy(object first, object second, object third)
    {
        NumVal numVal = first as NumVal;
        NumVal numVal2 = second as NumVal;
        NumVal numVal3 = third as NumVal;
        MatVal matVal = null;
        MatVal matVal2 = null;
        MatVal matVal3 = null;
        if (numVal == null)
        {
            matVal = first as MatVal;
            if (matVal != null && matVal.HasPtrs)
            {
                ft("may not be nested", 1u);
            }
        }
        if (numVal2 == null)
        {
            matVal2 = second as MatVal;
            if (matVal2 != null && matVal2.HasPtrs)
            {
                ft("may not be nested", 2u);
            }
        }
        if (numVal3 == null)
        {
            matVal3 = third as MatVal;
            if (matVal3 != null && matVal3.HasPtrs)
            {
                ft("may not be nested", 3u);
            }
        }
        if (numVal == null && matVal == null)
        {
            ft("must be a scalar or a matrix", 1u);
        }
        if (numVal2 == null && matVal2 == null)
        {
            ft("must be a scalar or a matrix", 2u);
        }
        if (numVal3 == null && matVal3 == null)
        {
            ft("must be a scalar or a matrix", 3u);
        }
        if (numVal != null && numVal2 != null && numVal3 != null)
        {
            return mp(numVal, numVal2, numVal3);
        }
        if (matVal != null && numVal2 != null && numVal3 != null)
        {
            return mq(matVal, numVal2, numVal3);
        }
        if (numVal != null)
        {
            if (matVal2 != null && numVal3 != null)
            {
                return mr(numVal, matVal2, numVal3);
            }
            if (numVal2 != null && matVal3 != null)
            {
                return ms(numVal, numVal2, matVal3);
            }
        }
        // A nested or non-numeric argument is reported earlier, so this line handles only
        // well-formed arguments combined in a shape that is not allowed.
        ft("illegal context", uint.MaxValue);
        return null;
    }

    /// <summary>
    /// Last dispatcher of the three-argument form; its handlers are mt for all scalars and mu, mv
    /// and mw for a single matrix in positions 1, 2 and 3.
    /// </summary>
    internal static object iz(object first, object second, object third)
    {
        NumVal numVal = first as NumVal;
        NumVal numVal2 = second as NumVal;
        NumVal numVal3 = third as NumVal;
        MatVal matVal = null;
        MatVal matVal2 = null;
        MatVal matVal3 = null;
        if (numVal == null)
        {
            matVal = first as MatVal;
            if (matVal != null && matVal.HasPtrs)
            {
                ft("may not be nested", 1u);
            }
        }
        if (numVal2 == null)
        {
            matVal2 = second as MatVal;
            if (matVal2 != null && matVal2.HasPtrs)
            {
                ft("may not be nested", 2u);
            }
        }
        if (numVal3 == null)
        {
            matVal3 = third as MatVal;
            if (matVal3 != null && matVal3.HasPtrs)
            {
                ft("may not be nested", 3u);
            }
        }
        if (numVal == null && matVal == null)
        {
            ft("must be a scalar or a matrix", 1u);
        }
        if (numVal2 == null && matVal2 == null)
        {
            ft("must be a scalar or a matrix", 2u);
        }
        if (numVal3 == null && matVal3 == null)
        {
            ft("must be a scalar or a matrix", 3u);
        }
        if (numVal != null && numVal2 != null && numVal3 != null)
        {
            return mt(numVal, numVal2, numVal3);
        }
        if (matVal != null && numVal2 != null && numVal3 != null)
        {
            return mu(matVal, numVal2, numVal3);
        }
        if (numVal != null)
        {
            if (matVal2 != null && numVal3 != null)
            {
                return mv(numVal, matVal2, numVal3);
            }
            if (numVal2 != null && matVal3 != null)
            {
                return mw(numVal, numVal2, matVal3);
            }
        }
        // As in the other dispatchers, this error is reached only when more than one argument is a
        // matrix.
        ft("illegal context", uint.MaxValue);
        return null;
    }
}
