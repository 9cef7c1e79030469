/*
 * Module1 gathers the native entry points this module calls, helpers that check values passed in
 * as object and either return a typed result or raise an AppException, small routines that set up
 * native structures, and the machinery that loads and unloads the module. Initialize stores a
 * failure text in a message holder, counts the load in ModuleInitCount and runs
 * InitializeModuleParts. If that fails, Cleanup undoes the count and the stored text becomes the
 * ModuleLoadException message. DomainUnload and DefaultDomainExitCallback undo startup on exit. A
 * reference-counted Monitor lock and two at-exit pointer lists are kept in static fields that
 * these methods share.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Threading;
using std;
using CrtImplementationDetails;
using fpu;
using Lorrevex;
using Mpl.Run;
using boost.numeric;
using Efi;
using Efi.Error;
using Efi.gc;
using Efi.g;
using System.Runtime.InteropServices;
using System.Security;

#pragma warning disable 109

internal partial class Module1
{
#pragma warning disable 169

    /// <summary>
    /// Set to 1 by DomainUnload through Interlocked.Exchange, so only the first unload notification
    /// runs shutdown; ResetUninitializing puts it back to 0. FixedAddressValueType keeps this
    /// static at one address for its lifetime, so native code can hold a pointer to it.
    /// </summary>
    [FixedAddressValueType]
    internal static int isUninitializing;

    /// <summary>
    /// Stage tracker that ResetVtablesProgress sets back to Progress.NotStarted.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress vtablesProgress;

    [FixedAddressValueType]
    internal static Progress nativeProgress;

    /// <summary>
    /// DomainUnload does nothing while this is 0; ResetAppDomainInitialized clears it.
    /// </summary>
    [FixedAddressValueType]
    internal static int isAppDomainInitialized;

    [FixedAddressValueType]
    internal static bool isNativeStarted;

    [FixedAddressValueType]
    internal static Progress perProcessProgress;

    [FixedAddressValueType]
    internal static Progress perAppDomainProgress;

    /// <summary>
    /// End of the app-domain at-exit list, in encoded form. _initatexit_app_domain sets it equal to
    /// __onexitbegin_app_domain, which marks the list as empty.
    /// </summary>
    [FixedAddressValueType]
    internal unsafe static delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Raw GCHandle value behind the lock. GetLockHandle turns it back into a handle, and
    /// SetLockObject clears it before storing a new lock object.
    /// </summary>
    [FixedAddressValueType]
    internal unsafe static void* lockHandle;

    /// <summary>
    /// Count of InitializeLock calls not yet matched by TerminateLock. AddLockRef resets it to 0
    /// whenever it creates a new lock object.
    /// </summary>
    [FixedAddressValueType]
    internal static int lockRefCount;

    /// <summary>
    /// Capacity of the app-domain at-exit list in entries, set to 32 when the list is allocated.
    /// </summary>
    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;

    /// <summary>
    /// Start of the app-domain at-exit buffer, stored in the form EncodePointer returns. It must be
    /// passed through DecodePointer before it is dereferenced.
    /// </summary>
    [FixedAddressValueType]
    internal unsafe static delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// Windows DecodePointer reverses EncodePointer, giving back the original pointer from the
    /// encoded value kept in the at-exit fields.
    /// </summary>
    [DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.None, EntryPoint = "DecodePointer", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    public extern unsafe static void* DecodePointer(void* _Ptr);

    [DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.None, EntryPoint = "EncodePointer", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    public extern unsafe static void* EncodePointer(void* _Ptr);

    /// <summary>
    /// Unmanaged imports follow, with calling convention Cdecl and SetLastError set. Each is
    /// resolved through its DllImport attribute when first called.
    /// </summary>
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void _invalid_parameter_noinfo_noreturn();

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void delete(void* p0, ulong p1);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void RaiseNativeError(sbyte* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* @new(ulong p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void Deallocate(void* p0, ulong p1);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void __std_exception_destroy(__std_exception_data* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static guard* ConstructGuard(guard* p0, ushort p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DestroyGuard(guard* p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void free(void* p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void InitializeCriticalSection(_RTL_CRITICAL_SECTION* p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void LeaveCriticalSection(_RTL_CRITICAL_SECTION* p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void EnterCriticalSection(_RTL_CRITICAL_SECTION* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static ImcAllocator* ConstructAllocator(ImcAllocator* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DestroyAllocator(ImcAllocator* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* AllocateBytes(ImcAllocator* p0, ulong p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static uint ToUInt32(ulong p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static aString* CreateString(ImcAllocator* p0, char* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void ReleaseBytes(ImcAllocator* p0, ulong p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void SetValue(__l11.cd* p0, int p1, int p2, Anyval* p3);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static ak* ConstructIterator(ak* p0, aw* p1, ax* p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static ab* ConstructIterator(ab* p0, aw* p1, ax* p2);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static float ceilf(float p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void** __current_exception_context();

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void terminate();

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void** __current_exception();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* _getFiberPtrId();

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void _cexit();

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void Sleep(uint p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void abort();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void __security_init_cookie();

    /// <summary>
    /// Classifies a double as a 32-bit integer. It returns 2 above int.MaxValue and 3 below
    /// int.MinValue. It returns 1 for a non-zero value with magnitude under 1, or for any value
    /// more than 1e-10 from floor(value + 0.1), and 0 otherwise.
    /// </summary>
    internal unsafe static int CheckInteger(double value)
    {
        if (value > 2147483647.0)
        {
            return 2;
        }
        if (value < -2147483648.0)
        {
            return 3;
        }
        // Catches non-zero values whose magnitude is below 1 before the rounding test. For
        // example, 0.3 and -0.5 both floor to 0 here and return 1.
        if ((int)Math.Floor(Math.Abs(value)) == 0 && value != 0.0)
        {
            return 1;
        }
        // Adding 0.1 before flooring lets values just under an integer count as that integer. For
        // 2.99999999999, floor(3.09999999999) is 3 and the gap is 1e-11, so the result is 0. For
        // 2.5, floor(2.6) is 2 and the gap is 0.5, so the result is 1. For 2.95 the gap to 3 is
        // 0.05, which also gives 1.
        if (Math.Abs(value - Math.Floor(value + 0.1)) > 1E-10)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Returns true only when v is a NumVal. A null v gives false. The byte is inverted twice:
    /// found = 1 yields 0, and 0 == 0 is true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNumVal(object v)
    {
        byte found;
        if (v as NumVal != null)
        {
            found = 1;
        }
        else
        {
            found = 0;
        }
        byte result = found;
        return (byte)((result == 0) ? 1u : 0u) == 0;
    }

    /// <summary>
    /// Same double inversion as IsNumVal: true only when v is a MatVal, false for null or any other
    /// type.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsMatVal(object v)
    {
        byte found;
        if (v as MatVal != null)
        {
            found = 1;
        }
        else
        {
            found = 0;
        }
        byte result = found;
        return (byte)((result == 0) ? 1u : 0u) == 0;
    }

    /// <summary>
    /// Succeeds only when TryGetString gives a string of exactly one character, for example "x" but
    /// not "" or "xy". A null ret lets callers test without storing the character.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryGetChar(object v, char* ret)
    {
        string text = null;
        if (!TryGetString(v, ref text))
        {
            return false;
        }
        if (text.Length != 1)
        {
            return false;
        }
        if (ret != null)
        {
            *ret = text[0];
        }
        return true;
    }

    /// <summary>
    /// Accepts a string as it is. Any other non-null v is cast to DimVal and its IsString is used,
    /// and success needs a non-null result. ret is written only on success.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryGetString(object v, ref string ret)
    {
        if (v == null)
        {
            return false;
        }
        string text = v as string;
        if (text == null)
        {
            text = ((DimVal)v).IsString;
        }
        string result = text;
        if (result != null)
        {
            ret = result;
            return true;
        }
        return false;
    }

    /// <summary>
    /// ret changes only when v is a MatVal whose IsUniformScalar is true; otherwise the method
    /// returns false and ret keeps its prior value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryGetUniformScalar(object v, ref MatVal ret)
    {
        if (!(v is MatVal matVal))
        {
            return false;
        }
        if (!matVal.IsUniformScalar)
        {
            return false;
        }
        ret = matVal;
        return true;
    }

    /// <summary>
    /// Same pattern as TryGetUniformScalar, gated on IsRealMatrix instead.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryGetRealMatrix(object v, ref MatVal ret)
    {
        if (!(v is MatVal matVal))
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
    /// A real matrix passes only if CheckInteger returns 0 for every element; the first element
    /// that fails stops the scan. A matrix with zero rows or zero columns has nothing to scan and
    /// passes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryGetIntegerMatrix(object v, ref MatVal ret)
    {
        MatVal matrix = null;
        if (!TryGetRealMatrix(v, ref matrix))
        {
            return false;
        }
        uint row;
        uint col = 0u;
        if (0u < (uint)matrix.Cols)
        {
            while (true)
            {
                row = 0u;
                if (0u < (uint)matrix.Rows)
                {
                    do
                    {
                        // Elements are stored by column starting at m_offset, with Anr as the
                        // column stride. With m_offset 0 and Anr 2, a 2x2 matrix reads indices 0
                        // and 1 for column 0, then 2 and 3 for column 1.
                        double value = matrix.m_rarr[(int)((uint)matrix.m_offset + (uint)matrix.Anr * col + row)];
                        if (CheckInteger(value) != 0)
                        {
                            return false;
                        }
                        row++;
                    }
                    while (row < (uint)matrix.Rows);
                }
                col++;
                if (col >= (uint)matrix.Cols)
                {
                    break;
                }
            }
        }
        ret = matrix;
        return true;
    }

    /// <summary>
    /// The ulong argument is narrowed with an unchecked cast to uint before AppException.Raise gets
    /// it, so only its low 32 bits survive.
    /// </summary>
    internal static void RaiseError(string message, ulong argument)
    {
        AppException.Raise(message, (uint)argument);
    }

    /// <summary>
    /// Builds a managed string from the zero-terminated byte string at message, then passes it to
    /// the string overload.
    /// </summary>
    internal unsafe static void RaiseError(sbyte* message, ulong argument)
    {
        RaiseError(new string(message), argument);
    }

    /// <summary>
    /// Empty body: destroying an ap releases nothing.
    /// </summary>
    internal unsafe static void DestroyAp(ap* a)
    {
    }

    internal unsafe static void DestroyBxty(aq._Bxty* a)
    {
    }

    /// <summary>
    /// Calls RaiseError with msg and param when TryGetString fails; otherwise returns the string it
    /// produced. The Require methods below share this shape and differ only in which check they
    /// call.
    /// </summary>
    internal static string RequireString(object v, uint param, string msg, ref StringArgError test)
    {
        string ret = null;
        if (!TryGetString(v, ref ret))
        {
            RaiseError(msg, param);
        }
        return ret;
    }

    /// <summary>
    /// Gated on the result of iy; the matrix it fills in is what is returned.
    /// </summary>
    internal static MatVal RequireMatrix(object v, uint param, string msg, ref MatrixArgError test)
    {
        MatVal ret = null;
        if (!iy(v, ref ret))
        {
            RaiseError(msg, param);
        }
        return ret;
    }

    internal static MatVal RequireCheckedMatrix(object v, uint param, string msg, ref MatrixArgError test)
    {
        MatVal ret = null;
        if (!iz(v, ref ret))
        {
            RaiseError(msg, param);
        }
        return ret;
    }

    internal static MatVal RequireValidMatrix(object v, uint param, string msg, ref MatrixArgError test)
    {
        MatVal ret = null;
        if (!ja(v, ref ret))
        {
            RaiseError(msg, param);
        }
        return ret;
    }

    /// <summary>
    /// Uses TryGetUniformScalar, so a MatVal that fails IsUniformScalar leads to RaiseError(msg,
    /// param).
    /// </summary>
    internal static MatVal RequireUniformScalar(object v, uint param, string msg, ref MatrixArgError test)
    {
        MatVal ret = null;
        if (!TryGetUniformScalar(v, ref ret))
        {
            RaiseError(msg, param);
        }
        return ret;
    }

    internal static MatVal RequireRealMatrix(object v, uint param, string msg, ref MatrixArgError test)
    {
        MatVal ret = null;
        if (!TryGetRealMatrix(v, ref ret))
        {
            RaiseError(msg, param);
        }
        return ret;
    }

    /// <summary>
    /// Needs every element to pass CheckInteger, so for example a matrix holding 1.5 leads to
    /// RaiseError.
    /// </summary>
    internal static MatVal RequireIntegerMatrix(object v, uint param, string msg, ref MatrixArgError test)
    {
        MatVal ret = null;
        if (!TryGetIntegerMatrix(v, ref ret))
        {
            RaiseError(msg, param);
        }
        return ret;
    }

    /// <summary>
    /// Returns the fixed limit 9223372036854775807, which equals long.MaxValue.
    /// </summary>
    internal unsafe static ulong MaxSize(ad* a)
    {
        return 9223372036854775807uL;
    }

    /// <summary>
    /// Only the type of v is checked: any NumVal passes, and ret is left unchanged otherwise.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryGetNumVal(object v, ref NumberArgError test, ref NumVal ret)
    {
        if (!(v is NumVal numVal))
        {
            return false;
        }
        ret = numVal;
        return true;
    }

    /// <summary>
    /// Needs v to be non-null and its DimVal.IsReal to be non-zero before asReal is read. A null
    /// ret makes this a pure test.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryGetReal(object v, bb* test, double* ret)
    {
        double real;
        if (v != null && ((DimVal)v).IsReal != 0)
        {
            real = ((DimVal)v).asReal();
        }
        else
        {
            return false;
        }
        if (ret != null)
        {
            *ret = real;
        }
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryGetMatVal(object v, ref MatrixArgError test, ref MatVal ret)
    {
        if (!(v is MatVal matVal))
        {
            return false;
        }
        ret = matVal;
        return true;
    }

    internal unsafe static sbyte* Allocate(av* a, ulong _Count)
    {
        void* result;
        if (_Count == 0L)
        {
            result = null;
        }
        else if (_Count >= 4096)
        {
            result = ku(_Count);
        }
        else
        {
            result = @new(_Count);
        }
        return (sbyte*)result;
    }

    internal unsafe static void DestroyNotCopyable(NotCopyable* a)
    {
    }

    /// <summary>
    /// Passes the context's own address as the allocator, so its allocator is treated as starting
    /// at the first byte of EfiCallContext.
    /// </summary>
    internal unsafe static void DestroyCallContext(EfiCallContext* a)
    {
        DestroyAllocator((ImcAllocator*)a);
    }

    internal unsafe static void delete(void* pointer, ImcAllocator* allocator, Efi.gc.Value tag)
    {
    }

    internal unsafe static void delete(void* pointer, ImcAllocator* allocator, Efi.gc.Array tag)
    {
    }

    /// <summary>
    /// The element count is the first 32-bit int stored at the array_val's address.
    /// </summary>
    internal unsafe static int GetArrayCount(array_val* a)
    {
        return *(int*)a;
    }

    /// <summary>
    /// Calls mn with sz before the cast. The cast keeps only the low 32 bits, so for example
    /// 4294967301 (2^32 + 5) becomes 5.
    /// </summary>
    internal static int as_signed(ulong sz)
    {
        mn(sz);
        return (int)sz;
    }

    /// <summary>
    /// The pointer is the IntPtr form of a GCHandle made by CreatePinnedArrayMemory; the target is
    /// cast back with as, giving null if it is not a PinnedArrayMemory.
    /// </summary>
    internal unsafe static PinnedArrayMemory GetPinnedArrayMemory(void* pam)
    {
        IntPtr intPtr = new IntPtr(pam);
        GCHandle gCHandle = GCHandle.FromIntPtr(intPtr);
        return gCHandle.Target as PinnedArrayMemory;
    }

    internal unsafe static void* AllocatePinned(void* pam, ulong sz)
    {
        return GetPinnedArrayMemory(pam).alloc(sz);
    }

    /// <summary>
    /// The GCHandle keeps the new PinnedArrayMemory reachable while native code holds only the
    /// returned pointer. Each such pointer must later go to FreePinnedArrayMemory exactly once.
    /// </summary>
    internal unsafe static void* CreatePinnedArrayMemory()
    {
        IntPtr intPtr = GCHandle.ToIntPtr(GCHandle.Alloc(new PinnedArrayMemory()));
        return (void*)intPtr;
    }

    /// <summary>
    /// free_handles must run first, because once the GCHandle is freed the pointer can no longer be
    /// resolved to the object.
    /// </summary>
    internal unsafe static void FreePinnedArrayMemory(void* pam)
    {
        GetPinnedArrayMemory(pam).free_handles();
        IntPtr intPtr = new IntPtr(pam);
        GCHandle gCHandle = GCHandle.FromIntPtr(intPtr);
        gCHandle.Free();
    }

    internal unsafe static void DestroyAr(ar* a)
    {
        lz(a);
    }

    internal unsafe static void DestroyAu(au* a)
    {
        mb(a);
    }

    /// <summary>
    /// Writes 0f into the first four bytes of the at and returns the same pointer.
    /// </summary>
    internal unsafe static at* ConstructAt(at* a)
    {
        *(float*)a = 0f;
        return a;
    }

    /// <summary>
    /// Stores the node pointer in the first eight bytes of the iterator; _Plist is not stored.
    /// </summary>
    internal unsafe static ay* ConstructIterator(ay* a, aw* _Pnode, ax* _Plist)
    {
        *(long*)a = (long)_Pnode;
        return a;
    }

    internal unsafe static void DestroyBk(bk* a)
    {
    }

    internal unsafe static void DestroyBl(bl* a)
    {
    }

    internal unsafe static void DestroyBm(bm* a)
    {
    }

    /// <summary>
    /// 576460752303423487 equals long.MaxValue divided by 16, rounded down.
    /// </summary>
    internal unsafe static ulong MaxSize(au* a)
    {
        return 576460752303423487uL;
    }

    /// <summary>
    /// The guard's first eight bytes are read as a value; mu is called only when that value is
    /// non-zero.
    /// </summary>
    internal unsafe static void ReleaseClearGuard(aj._Clear_guard* a)
    {
        ulong num = *(ulong*)a;
        if (num != 0)
        {
            mu(num);
        }
    }

    /// <summary>
    /// 2305843009213693951 equals long.MaxValue divided by 4, rounded down.
    /// </summary>
    internal unsafe static ulong MaxSize(ar* a)
    {
        return 2305843009213693951uL;
    }

    /// <summary>
    /// Values up to uint.MaxValue (4294967295) give cInRange, and anything larger gives
    /// cPosOverflow. For example, 4294967296 overflows.
    /// </summary>
    internal static range_check_result CheckUInt32Range(ulong s)
    {
        range_check_result result;
        if (s > uint.MaxValue)
        {
            result = range_check_result.cPosOverflow;
        }
        else
        {
            result = range_check_result.cInRange;
        }
        return result;
    }

    /// <summary>
    /// Reports a second failure that happened while recovering from the first, keeping both as
    /// inner and nested exceptions.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
    {
        throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    internal static void RegisterModuleUninitializer(EventHandler handler)
    {
        ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Managed code is treated as unsafe to run only while __scrt_native_dllmain_reason is 0 or 1;
    /// any other value gives true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        switch (__scrt_native_dllmain_reason)
        {
            case 0u:
            case 1u:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Only keeps a boxed int alive through GC.KeepAlive and reports 0; the cookie is not read.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static int KeepAliveCallback(void* cookie)
    {
        GC.KeepAlive((object)int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True when managed startup is required but ManagedStartupDone is false, or when native
    /// startup is required, NativeStartupDone is false and the native startup state is still
    /// uninitialized.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    [SecuritySafeCritical]
    internal static bool NeedsInitialization()
    {
        byte b;
        if (CheckManagedStartup() && !ManagedStartupDone)
            b = 1;
        else
            b = (CheckNativeStartup() && !NativeStartupDone && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized) ? (byte)1 : (byte)0;
        return (byte)b != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool GetModuleFlag()
    {
        // Returns LoadComplete unchanged.
        return LoadComplete;
    }

    internal static void ResetAppDomainInitialized()
    {
        isAppDomainInitialized = 0;
    }

    internal static void ResetUninitializing()
    {
        isUninitializing = 0;
    }

    internal static void ResetNativeStarted()
    {
        isNativeStarted = false;
    }

    internal static void ResetPerProcessProgress()
    {
        perProcessProgress = Progress.NotStarted;
    }

    internal static void ResetVtablesProgress()
    {
        vtablesProgress = Progress.NotStarted;
    }

    internal static void ResetPerAppDomainProgress()
    {
        perAppDomainProgress = Progress.NotStarted;
    }

    internal static void ResetNativeProgress()
    {
        nativeProgress = Progress.NotStarted;
    }

    /// <summary>
    /// The message is set before the work so that, if RunDefaultAppDomainInit throws, the text
    /// later read through GetMessage names this stage.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static void InitializeDefaultAppDomain(LanguageSupport* a)
    {
        SetMessage((StringRoot*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        RunDefaultAppDomainInit();
    }

    /// <summary>
    /// Hooks DomainUnload into the module uninitializer, after first setting a stage-specific
    /// failure message in the holder.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void InitializeUninitializer(LanguageSupport* a)
    {
        SetMessage((StringRoot*)a, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(DomainUnload);
    }

    [SecurityCritical]
    internal static void CallAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs the exit callback and then clears the startup flags, so NeedsInitialization will again
    /// report work for a later load.
    /// </summary>
    [SecurityCritical]
    internal unsafe static int DefaultDomainExitCallback(void* cookie)
    {
        _exit_callback();
        ManagedStartupDone = false;
        if (CrtInitialized)
        {
            _cexit();
            // The native runtime is only torn down when CrtInitialized shows this module started
            // it. The state is then reset so a later load can start it again.
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            CrtInitialized = false;
        }
        NativeStartupDone = false;
        return 0;
    }

    [SecurityCritical]
    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void DomainUnload(object sender, EventArgs args)
    {
        // The Exchange lets only the first unload notification run the shutdown, even if several
        // arrive. The last holder of ModuleInitCount also runs ReleaseStartupLockIfHeld.
        if (isAppDomainInitialized != 0 && Interlocked.Exchange(ref isUninitializing, 1) == 0)
        {
            // The count is read before the exit callback runs, so the decision to call
            // ReleaseStartupLockIfHeld does not depend on what the callback changes.
            int num = Interlocked.Decrement(ref ModuleInitCount);
            bool flag = num == 0;
            // The app exit callback runs whether or not this was the last counted load; only the
            // lock release depends on the count.
            CallAppExitCallback();
            if (flag)
            {
                ReleaseStartupLockIfHeld();
            }
        }
    }

    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal unsafe static void Cleanup(LanguageSupport* a, Exception innerException)
    {
        // Undoes the ModuleInitCount increment made by Initialize after a failed load. A failure
        // during this cleanup is rethrown wrapped together with the original load failure, so
        // neither is lost.
        try
        {
            // Mirrors DomainUnload's count-and-release steps, but without the isUninitializing
            // guard, since this runs right after a failed load rather than on unload.
            int num = Interlocked.Decrement(ref ModuleInitCount);
            bool flag = ((num == 0) ? 1 : 0) != 0;
            CallAppExitCallback();
            if (flag)
            {
                ReleaseStartupLockIfHeld();
            }
            return;
        }
        catch (Exception nestedException)
        {
            ThrowNestedModuleLoadException(innerException, nestedException);
            return;
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    /// <summary>
    /// The LanguageSupport begins with a StringRoot, so its message holder is built in place at the
    /// same address.
    /// </summary>
    [SecurityCritical]
    internal unsafe static LanguageSupport* ConstructLanguageSupport(LanguageSupport* a)
    {
        ConstructMessageHolder((StringRoot*)a);
        return a;
    }

    [SecurityCritical]
    internal unsafe static void DestroyLanguageSupport(LanguageSupport* a)
    {
        DestroyMessageHolder((StringRoot*)a);
    }

    /// <summary>
    /// Runs the whole module startup. Any failure is turned into a ModuleLoadException that carries
    /// the most recent message set in the holder.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void Initialize(LanguageSupport* a)
    {
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetMessage((StringRoot*)a, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // Doing the increment and setting flag inside a finally of a constrained region keeps
            // them from being split by an asynchronous abort. The catch blocks then call Cleanup
            // only when the count was actually raised.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref ModuleInitCount);
                flag = true;
            }
            InitializeModuleParts(a);
        }
        catch (Exception innerException)
        {
            if (flag)
            {
                Cleanup(a, innerException);
            }
            ThrowModuleLoadException(GetMessage((StringRoot*)a), innerException);
        }
        catch
        {
            if (flag)
            {
                Cleanup(a, null);
            }
            ThrowModuleLoadException(GetMessage((StringRoot*)a), null);
        }
    }

    /// <summary>
    /// The first pointer-sized word of the StringRoot holds a GCHandle, and its target is returned
    /// as the message. ConstructMessageHolder must have run first.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static string GetMessage(StringRoot* a)
    {
        IntPtr intPtr = new IntPtr(*(void**)a);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (string)gCHandle.Target;
    }

    /// <summary>
    /// Replaces the handle's target in place, so every later GetMessage sees the newest stage text.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static StringRoot* SetMessage(StringRoot* a, string t)
    {
        IntPtr intPtr = new IntPtr(*(void**)a);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return a;
    }

    /// <summary>
    /// Frees the handle and zeroes the stored word, so the holder must not be read again without
    /// ConstructMessageHolder.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void DestroyMessageHolder(StringRoot* a)
    {
        IntPtr intPtr = new IntPtr(*(void**)a);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)a = 0L;
    }

    /// <summary>
    /// Allocates a GCHandle with a null target and stores its value in the holder's first eight
    /// bytes; until SetMessage runs, GetMessage returns null.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static StringRoot* ConstructMessageHolder(StringRoot* a)
    {
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)intPtr;
        return a;
    }

    /// <summary>
    /// Returns the GCHandle boxed as a ValueType when lockHandle is set, and null otherwise.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static ValueType GetLockHandle()
    {
        if (lockHandle != null)
        {
            IntPtr intPtr = new IntPtr(lockHandle);
            return (ValueType)GCHandle.FromIntPtr(intPtr);
        }
        return null;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void SetLockObject(object value)
    {
        lockHandle = null;
        StoreValue(value);
    }

    /// <summary>
    /// The lock exists when LookupStoredValue returns a non-null object.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLockCreated()
    {
        byte b;
        if (LookupStoredValue() == null)
        {
            b = 0;
        }
        else
        {
            b = 1;
        }
        return (byte)b != 0;
    }

    /// <summary>
    /// The first call creates a fresh lock object and resets the count, so the count ends at 1.
    /// Later calls only increment it, for example to 2 and 3.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void AddLockRef()
    {
        if (!IsLockCreated())
        {
            SetLockObject(new object());
            lockRefCount = 0;
        }
        lockRefCount++;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ReleaseLockRef()
    {
        // The lock object is released by ClearStoredValue only when the last reference goes.
        lockRefCount--;
        if (lockRefCount == 0)
        {
            ClearStoredValue();
        }
    }

    /// <summary>
    /// Blocks on the stored lock object. Monitor.Enter throws ArgumentNullException if no lock
    /// object has been created, which is why TryEnterLock checks IsLockCreated first.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void EnterLock()
    {
        Monitor.Enter(LookupStoredValue());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ExitLock()
    {
        Monitor.Exit(LookupStoredValue());
    }

    /// <summary>
    /// Returns false without blocking when no lock exists; otherwise it enters the lock and returns
    /// true. Each true result must be matched by an exit.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterLock()
    {
        bool flag = false;
        if (IsLockCreated())
        {
            EnterLock();
            flag = true;
        }
        return flag;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitLock()
    {
        bool flag = false;
        if (IsLockCreated())
        {
            ExitLock();
            flag = true;
        }
        return flag;
    }

    /// <summary>
    /// Adds a reference and reports whether the lock object now exists; the _initatexit methods
    /// below set up their lists only when this is true.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool InitializeLock()
    {
        AddLockRef();
        return IsLockCreated();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void TerminateLock()
    {
        ReleaseLockRef();
    }

    /// <summary>
    /// Allocates 256 bytes, which hold 32 eight-byte function pointers, hence the capacity of 32.
    /// Begin and end are set equal, so the list starts empty. Returns 1 on success and 0 if the
    /// lock was not created.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static int _initatexit_m()
    {
        bool flag = true;
        int result = 0;
        if (InitializeLock() == flag)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(256);
            __onexitbegin_m = (delegate*<void>*)EncodePointer(((nint)intPtr).ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size_m = 32uL;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Same setup as _initatexit_m for the app-domain list, except that it returns 1 even when the
    /// lock was not created and nothing was allocated.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static int _initatexit_app_domain()
    {
        bool flag = true;
        if (InitializeLock() == flag)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(((nint)intPtr).ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32uL;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetModuleHandle()
    {
        return typeof(ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// The pointer's value is used as a metadata token, resolved to a method handle in this module,
    /// and its native function pointer is returned.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
        IntPtr intPtr = GetModuleHandle().ResolveMethodHandle((int)(IntPtr)methodToken).GetFunctionPointer();
        return (delegate*<void*>)((nint)intPtr).ToPointer();
    }
}
