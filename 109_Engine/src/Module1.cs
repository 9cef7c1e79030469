/*
 * Declares the native entry points the engine calls, turns managed exception chains into
 * AppException results, walks Lorrevex type chains, and keeps module startup and shutdown
 * bookkeeping. Managed objects handed to native code live as GCHandle values in the first 64-bit
 * slot of a native struct, and the helpers that allocate, read, retarget and free those roots all
 * work through that slot. InitializeLanguageSupport increments ModuleInitCount. At a failed load,
 * ResetModuleLoaderOnFailure decrements it; at process exit, ProcessExitUnloadCallback does. Each
 * then runs _app_exit_callback and releases the startup lock when the count reaches zero.
 * Fixed-address statics hold the progress states, exit lists and TLS count these paths share.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

using Engine;
using std;
using System.IO;
using Mpl.Run;

/// <summary>  The C/C++ Language Support member of the module. </summary>
internal unsafe static partial class Module1
{
    /// <summary>
    /// Progress of vtable initialization; ResetInitializedVtables puts it back to NotStarted.
    /// FixedAddressValueType keeps each of these statics at one address for the life of the app
    /// domain, so native code may hold pointers to them.
    /// </summary>
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State initializedVtables;
    /// <summary>
    /// Cleared to false by ResetIsDefaultDomain.
    /// </summary>
    [FixedAddressValueType]
    internal static bool isDefaultDomain;
    /// <summary>
    /// Progress of native initialization, returned to NotStarted by ResetInitializedNative.
    /// </summary>
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State initializedNative;
    /// <summary>
    /// Per-process initialization progress, returned to NotStarted by ResetInitializedPerProcess.
    /// </summary>
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State initializedPerProcess;
    /// <summary>
    /// Set to 1 atomically by ProcessExitUnloadCallback; the Interlocked.Exchange there lets only
    /// the first caller that finds 0 run the exit cleanup, and ResetUninitialized re-arms it.
    /// </summary>
    [FixedAddressValueType]
    internal static int uninitialized;
    /// <summary>
    /// Must be nonzero for ProcessExitUnloadCallback to do any work; ResetInitialized sets it back
    /// to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int initialized;
    /// <summary>
    /// Per-app-domain initialization progress, returned to NotStarted by
    /// ResetInitializedPerAppDomain.
    /// </summary>
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State initializedPerAppDomain;
    /// <summary>
    /// Capacity of the app-domain exit list in entries; _initatexit_app_domain sets it to 32
    /// because its 256-byte block holds 32 eight-byte function pointers.
    /// </summary>
    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;
    /// <summary>
    /// Start of the app-domain exit list, kept in the encoded form returned by EncodePointer, so it
    /// must pass through DecodePointer before it can be dereferenced.
    /// </summary>
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitbegin_app_domain;
    /// <summary>
    /// End of the used part of the exit list; set equal to the start by _initatexit_app_domain,
    /// which marks the list as empty.
    /// </summary>
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// Outstanding TLS references; AddTlsReference resets it to 0 before the first increment and
    /// RemoveTlsReference clears the stored value when it drops back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int tlsReferenceCount;
    /// <summary>
    /// Raw GCHandle value for the TLS slot, or null when none is held; GetTlsHandle turns it back
    /// into a boxed GCHandle and InitializeTls clears it.
    /// </summary>
    [FixedAddressValueType]
    internal static void* tlsHandle;

    /// <summary>
    /// Inverse of EncodePointer: a pointer encoded in this process decodes back to the original.
    /// The reliability contract lets it be called inside constrained execution regions.
    /// </summary>
    [
    DllImport("KERNEL32.dll")
    , ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)
    , SecurityCritical
    , SuppressUnmanagedCodeSecurity
    ]
    public static extern void* DecodePointer(void* Ptr);

    /// <summary>
    /// Imported from the C runtime library with the Cdecl convention, unlike the two kernel imports
    /// around it.
    /// </summary>
    [
    DllImport("MSVCR100.dll", CallingConvention=CallingConvention.Cdecl)
    , ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)
    , SecurityCritical
    , SuppressUnmanagedCodeSecurity
    ]
    public static extern void* _encoded_null();

    /// <summary>
    /// Used by _initatexit_m and _initatexit_app_domain so that exit-list start pointers are held
    /// only in encoded form.
    /// </summary>
    [
    DllImport("KERNEL32.dll")
    , ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)
    , SecurityCritical
    , SuppressUnmanagedCodeSecurity
    ]
    public static extern void* EncodePointer(void* Ptr);

    // Hex

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool acf(Hex.Module* p0);

    /// <summary>
    /// Like the other imports in this block, this uses Cdecl with SetLastError=true, so
    /// Marshal.GetLastWin32Error can read the error code the call left behind.
    /// </summary>
    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern aa* acg(Hex.Module* p0, aa* p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Hex.Environment* ach(Hex.Module* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void aci(Hex.Module* p0, void* p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint acj(Hex.Error* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint ack(Hex.Error* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern k* acl(Hex.Error* p0, k* p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Hex.Environment* acm(Hex.Environment* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void acn(Hex.Environment* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Hex.Environment* aco(ModuleEnv* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Hex.Error* acp(Hex.Error* p0, Hex.Error* p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void acq(Hex.Error* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void acr(Hex.Signature* p0);

    // C++::std

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern w* acs(w* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* act(w* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* acu(w* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* acv(w* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void acw(w* p0, sbyte* p1, sbyte* p2, sbyte* p3);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* acx(w* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void acy(w* p0, sbyte* p1, sbyte* p2);

    /// <summary>
    /// Overload of acy with a fourth sbyte* argument; C# chooses between the two by argument count.
    /// </summary>
    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void acy(w* p0, sbyte* p1, sbyte* p2, sbyte* p3);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void acz(w* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern al* ada(al* p0);

    /// <summary>
    /// The bool argument is marshaled as a single byte (U1) to match a one-byte native bool rather
    /// than the four-byte Win32 BOOL that is the default.
    /// </summary>
    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern am* adb(am* p0, w* p1, [MarshalAs(UnmanagedType.U1)] bool p2, int p3);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern long ade(w* p0, sbyte* p1, long p2);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern sbyte adf(al* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern long adg(ios_base* p0, long p1);

    /// <summary>
    /// Overload of adg without the long argument.
    /// </summary>
    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern long adg(ios_base* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void adh(_Container_base0* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Hex.Signature* adi(Hex.Signature* p0, k p1, k p2);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern am* adj(al* p0);

    /// <summary>
    /// The U1 return attribute makes only one byte of the native result count as the bool.
    /// </summary>
    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool adk(ios_base* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool adl();

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int adm(ios_base* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void adn(am* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int ado(w* p0, sbyte p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern w* adp(al* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void adq(al* p0, int p1, [MarshalAs(UnmanagedType.U1)] bool p2);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern am* adr(am* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern am* ads(k p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool adt();

    /// <summary>
    /// The bool argument again crosses as one byte.
    /// </summary>
    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Hex.Heap* adu(ulong p0, [MarshalAs(UnmanagedType.U1)] bool p1);

    // Engine

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Hex.Module* adv(Hex.Module* p0, k p1, k p2);

    // C runtime

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void adw(sbyte* p0);

    /// <summary>
    /// Called by _Move. memmove copies correctly even when source and destination overlap, and it
    /// returns its first argument.
    /// </summary>
    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void* memmove(void* p0, void* p1, ulong p2);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void adx(sbyte* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void* @new(ulong p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern std.exception* ady(std.exception* p0, sbyte** p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void adz(std.exception* p0);

    /// <summary>
    /// Overload of ady taking a second std.exception* instead of a sbyte**.
    /// </summary>
    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern std.exception* ady(std.exception* p0, std.exception* p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxDetectRethrow(void* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    /// <summary>
    /// Takes the exception object and its throw descriptor; in the C runtime this raises a C++
    /// exception and does not return normally.
    /// </summary>
    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void aea(am* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void aeb(al* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void aec(w* p0, int p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void aed(w* p0, int p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void* aee(ulong p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* aef(w* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* aeg(w* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* aeh(w* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void aei(void* p0);

    /// <summary>
    /// One-argument delete, called by deallocate and DeleteLabelRoot; the two-argument managed
    /// delete further down does nothing.
    /// </summary>
    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void delete(void* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void aej(w* p0);

    /// <summary>
    /// Called by both detach overloads, in each case only with a non-null pointer.
    /// </summary>
    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint aek(Attachment* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void ael(ModuleEnv* p0, void* p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void aem(ModuleEnv* p0, void* p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern am* adc(am* p0, uint p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern ao* aen(ao* p0, w* p1, int p2);

    /// <summary>
    /// The bool result crosses as one byte.
    /// </summary>
    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool parse_int(sbyte* p0, uint p1, int* p2);

    // interpreter

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Engine.Unmanaged.interned_label_set* aeo(Hex.Interpreter* p0, sbyte* p1, sbyte* p2, sbyte* p3);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool aeq(Attachment* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern ap* aer(ap* p0, char* p1, da p2, sbyte* p3);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Hex.Interpreter* aes(Hex.Names* p0, Engine.Unmanaged.label_root* p1, ModuleEnv* p2);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern ModuleEnv* aet(ModuleEnv* p0, Engine.Unmanaged.label_root* p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Engine.Unmanaged.label_root* aeu();

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Hex.Names* aev();

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void aew(ModuleEnv* p0, char* p1, char* p2, void* p3, char* p4);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void aex(ModuleEnv* p0, char* p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool LoadAndRegisterUserEfis(char* p0, char** p1, char** p2);

    // Windows

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int CloseHandle(void* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void aey(ao* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void* LocalFree(void* p0);

    /// <summary>
    /// Releases a BSTR obtained from SysAllocString; passing null does nothing.
    /// </summary>
    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void SysFreeString(char* p0);

    /// <summary>
    /// Gives the BSTR length in characters, without the terminator, read from the length prefix
    /// rather than found by scanning.
    /// </summary>
    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint SysStringLen(char* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* aez(char* p0);

    /// <summary>
    /// Copies a null-terminated wide string into a new BSTR that the caller must release with
    /// SysFreeString.
    /// </summary>
    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern char* SysAllocString(char* p0);

    // Microsoft C runtime

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _com_issue_error(int p0);

    // Standard C runtime

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int atoi(sbyte* p0);

    /// <summary>
    /// Returns a pointer to the first match or null when the character is absent; searching for 0
    /// finds the terminator.
    /// </summary>
    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* strchr(sbyte* p0, int p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint afa(Hex.Module* p0, uint p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern am* afb(am* p0, Hex.Error* p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Hex.Interpreter* afc();

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void afd(utl.TimeIt* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern utl.TimeIt* afe(utl.TimeIt* p0, k p1, [MarshalAs(UnmanagedType.U1)] bool p2);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint aff();

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern k* afg(Hex.Signature* p0, k* p1);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Hex.Value* afh(Hex.Value* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void afi(Hex.Value* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Hex.Value* BindingErrorValue();

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void* _getFiberPtrId();

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _amsg_exit(int p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    /// <summary>
    /// Called by UninitializeDefaultDomain only when CrtInitialized is set; it runs C runtime exit
    /// processing without ending the process.
    /// </summary>
    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [DllImport("", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();

    #region internal

    /// <summary>
    /// A null pointer is a no-op; otherwise the attachment goes to aek.
    /// </summary>
    internal static void detach(Attachment* pa)
    {
        if (pa != null) aek(pa);
    }

    /// <summary>
    /// The root's first 64 bits hold a GCHandle value. Free releases the handle so its target can
    /// be collected, and zeroing the slot marks the root empty. The root must hold a live handle,
    /// since converting zero back to a GCHandle throws InvalidOperationException, so a second
    /// release of the same root fails.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void ReleaseEnvironmentRoot(at* root)
    {
        GCHandle h = (GCHandle)new IntPtr(*(long*)root);
        h.Free();
        *(long*)root = 0L;
    }

    /// <summary>
    /// Only the pointer is used; the allocator and the element count are ignored and the block goes
    /// to the one-argument delete.
    /// </summary>
    internal static void deallocate(std.ax* allocator, Hex.Value** _Ptr, ulong __unnamed001)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Reads the first pointer-sized field of *pa as an Attachment*; when that field is null
    /// nothing is called.
    /// </summary>
    internal static void detach(bc* pa)
    {
        Attachment* pa2 = *(Attachment**)pa;
        if (pa2 != null) {
            aek(pa2);
        }
    }

    /// <summary>
    /// Walks the InnerException chain from the outermost exception inward. Example: a
    /// TargetInvocationException wrapping an AppException that wraps a DepException returns true on
    /// the third step; a chain without one runs out at null and returns false, as does a null ex.
    /// </summary>
    internal static bool HasDepException(Exception ex)
    {
        for (; ex != null; ex = ex.InnerException) {
            if (ex is depman.DepException) return true;
        }
        return false;
    }

    /// <summary>
    /// Empty body; calling it has no effect.
    /// </summary>
    internal static void BoolFunction(std._Bool_struct* b)
    {
    }

    /// <summary>
    /// Forwards to memmove with _First1 as destination, so overlapping ranges are allowed, and
    /// returns _First1 because memmove returns its destination.
    /// </summary>
    internal static sbyte* _Move(sbyte* _First1, sbyte* _First2, ulong _Count)
    {
        return (sbyte*)memmove((void*)_First1, (void*)_First2, _Count);
    }

    /// <summary>
    /// The first 64 bits of the _bstr_t are its data pointer. When nonzero it is passed to wv and
    /// the field is zeroed, so a repeated call finds 0 and does nothing.
    /// </summary>
    internal static void FreeData(_bstr_t* _Pthis)
    {
        ulong data = (ulong)(*(long*)_Pthis);
        if (data != 0ul) {
            wv(data);
            *(long*)_Pthis = 0L;
        }
    }

    /// <summary>
    /// wu runs with 0 first; the result is then the struct's first field reinterpreted as char**.
    /// </summary>
    internal static char** GetAddress(_bstr_t* _Pthis)
    {
        wu(_Pthis, 0L);
        return *(char***)_Pthis;
    }

    /// <summary>
    /// Reinterprets p as std.dl* and passes it to xo; no data is converted.
    /// </summary>
    internal static void DestroyBase(std.di* p)
    {
        xo((std.dl*)p);
    }

    /// <summary>
    /// Creates a dynamic module in the current app domain. Without a path the assembly is Run-only
    /// and exists only in memory. With a path, the directory part becomes the save directory and
    /// the file part the module file, so a RunAndSave assembly can later be written there. Example:
    /// null name, path out\calc.dll and counter lh at 3 give assembly McdAssembly3, saved under out
    /// with module file calc.dll, and lh becomes 4.
    /// </summary>
    internal static ModuleBuilder CreateModuleBuilder(char* name, char* path)
    {
        AssemblyName an = new AssemblyName();
        string moduleName;

        // A null name becomes McdAssembly followed by the counter's current value, and the counter
        // then advances, so successive unnamed calls get successive numbers.
        an.Name = name == null ? string.Format("McdAssembly{0}", lh++) : new string(name);

        // Run access means the assembly cannot be saved; its single module takes the assembly
        // name.
        if (path == null)
            return AppDomain.CurrentDomain.DefineDynamicAssembly(an, AssemblyBuilderAccess.Run).DefineDynamicModule(an.Name);

        string assemblyFile = new string(path);
        string assemblyDir = Path.GetDirectoryName(assemblyFile);
        moduleName = Path.GetFileName(assemblyFile);
        // The save directory goes to DefineDynamicAssembly, and the module file name is the one
        // used when the assembly is saved.
        return AppDomain.CurrentDomain.DefineDynamicAssembly(an, AssemblyBuilderAccess.RunAndSave, assemblyDir).DefineDynamicModule(an.Name, moduleName);
    }

    /// <summary>
    /// Allocates a normal GCHandle so the ModuleBuilder stays alive while native code holds only
    /// the returned pointer; that handle stays allocated until it is converted back with
    /// GCHandle.FromIntPtr and freed.
    /// </summary>
    internal static void* CreateModuleBuilderHandle(char* name, char* path)
    {
        return GCHandle.ToIntPtr(GCHandle.Alloc(CreateModuleBuilder(name, path))).ToPointer();
    }

    /// <summary>
    /// Runs the static constructor of the type named name plus ".values" directly; for example Calc
    /// looks up Calc.values. If that type has no static constructor, TypeInitializer is null and
    /// the call throws NullReferenceException.
    /// </summary>
    internal static void MaterializeValues(char* name)
    {
        Engine.Reflection.FindType(new string(name) + ".values").TypeInitializer.Invoke(null, (object[])null);
    }

    /// <summary>
    /// xf runs in every case. Bit 0 of _Ind decides whether the storage itself is also released: 1
    /// or 3 frees it, 0 or 2 keeps it. The same address is returned either way and must not be
    /// dereferenced after a call that freed it.
    /// </summary>
    internal static void* DeleteLabelRoot(Engine.Unmanaged.label_root* _PCur, uint _Ind)
    {
        xf(_PCur);
        if ((_Ind & 1) != 0)
            delete((void*)_PCur);
        return (void*)_PCur;
    }

    /// <summary>
    /// Reinterprets the node address as the address of its first pointer-sized field; no offset is
    /// added.
    /// </summary>
    internal static std.dn._Node** NodeLink(std.dn._Node* _Pnode)
    {
        return (std.dn._Node**)_Pnode;
    }

    /// <summary>
    /// Same reinterpretation for std.dq nodes.
    /// </summary>
    internal static std.dq._Node** NodeLink(std.dq._Node* _Pnode)
    {
        return (std.dq._Node**)_Pnode;
    }

    /// <summary>
    /// A type without a dimension product gives false both here and in IsDeclaredEmpty, so the two
    /// are not opposites: a type can be neither.
    /// </summary>
    internal static bool IsDeclaredNonEmpty(Lorrevex.Type type)
    {
        Lorrevex.Type.Product product = type.GetDimensionTypeProduct();

        return product != null && !product.IsDimensionless;
    }

    /// <summary>
    /// True only when a product exists and is dimensionless.
    /// </summary>
    internal static bool IsDeclaredEmpty(Lorrevex.Type type)
    {
        Lorrevex.Type.Product product = type.GetDimensionTypeProduct();

        return product != null ? product.IsDimensionless : false;
    }

    /// <summary>  Counts the number of arguments that remain after expansion of implicit arguments of an ApplicationType. </summary>

    internal static ulong NumEffArgs(Lorrevex.Type type, ulong* pNumExpArgs, ulong* pNumImpArgs)
    {
        *pNumImpArgs = 0;
        *pNumExpArgs = 0;

        // A type whose root is not '>' leaves both counts at 0 and returns 0.
        if (type.Root == '>') {

            Lorrevex.Type.Application app;

            do {
                // Each '>' node is treated as an Application whose Operands[0] is an argument and
                // whose Operands[1] is the rest of the chain.
                app = type as Lorrevex.Type.Application;

                // An argument counts as implicit only while no explicit one has been counted;
                // after the first explicit argument, later implicit ones count as explicit.
                // Example: implicit, implicit, explicit, implicit gives 2 implicit and 2 explicit,
                // total 4.
                if (*pNumExpArgs == 0 && app.Operands[0].IsImplicitArgument)
                  ++(*pNumImpArgs);
                else
                  ++(*pNumExpArgs);
                type = app.Operands[1];

            } while (type.Root == '>');
        }
        // The sum equals the number of '>' nodes walked; the final non-arrow type is not counted.
        return *pNumExpArgs + *pNumImpArgs;
    }

    /// <summary>  Finds the result type of an application sequences that has n effective arguments. </summary>

    internal static Lorrevex.Type YieldAppResult(Lorrevex.Type type, ulong n)
    {
        // n is a zero-based index over the arguments of the chain.
        if (type.Root == '>') {
            do {
                Lorrevex.Type.Application app = type as Lorrevex.Type.Application;
                // Returns Operands[0] of the node reached after n steps, that is, the argument at
                // index n. Example: for A>B>C>D with n=2 the walk passes A and B, then returns C
                // through MapToUnderlyingType.
                if (n == 0) return MapToUnderlyingType(app.Operands[0]); // found result type
                n = n - 1;
                type = app.Operands[1];
            } while (type.Root == '>');
        }
        // Reached when n is at least the number of '>' nodes or the type is not an arrow, so the
        // final non-arrow type is never returned; n=3 for A>B>C>D gives null.
        return null;
    }

    /// <summary>  Strips a StaticType type constructor from its argument. </summary>

    internal static Lorrevex.Type MapToUnderlyingType(Lorrevex.Type t)
    {
        // Follows child [1] through every consecutive 'M' node. The stripped type is returned only
        // when what remains has root 'V'; otherwise t comes back unchanged. Example: M(M(V))
        // yields the V node, M(X) yields t itself, and a t whose root is not 'M' is returned as
        // is.
        Lorrevex.Type tu = t;
        int root = t.Root;

        if (root == 'M') {
            do {
                tu = tu[1];
                root = tu.Root;
            } while (root == 'M');
        }
        return root != 'V' ? t : tu;
    }

    /// <summary>
    /// Builds the failure result: a one-entry dictionary whose "%errors" key maps to a list holding
    /// the single AppException condensed from the whole exception chain.
    /// </summary>
    internal static IDictionary MakeResError(Exception pexc)
    {
        ListDictionary errhead;
        ArrayList errlist;

        AppException rexcmsz = UnwrapException(pexc);
        errhead = new ListDictionary();
        errlist = new ArrayList(1);
        errlist.Add(rexcmsz);
        errhead.Add("%errors", errlist);
        return errhead;
    }

    internal static IDictionary MakeResError(string text, Exception exc, ulong argNo, uint handle)
    {
        ArrayList errlist;
        ListDictionary errhead;

        // argNo is narrowed to uint in the default unchecked context, so 0x100000002 becomes 2.
        AppException excmszn = new AppException(text, exc, (uint)argNo, handle);
        errhead = new ListDictionary();
        errlist = new ArrayList(1);
        errlist.Add(excmszn);
        errhead.Add("%errors", errlist);
        return errhead;
    }

    /// <summary>  Converts any Exception to an AppException. An AppException is re-wrapped with the outer AppException when one is provided. </summary>

    internal static AppException UnwrapException(Exception e, AppException outermostAppException, bool wrapperRethrow)
    {

        // With an outer AppException, ae is merged into it. Without one, an AppException is copied
        // without its inner chain, and other exceptions are mapped to short texts.
        AppException ae = e as AppException;

        if (ae != null) {
            if (outermostAppException != null) {
                string message = null;
                uint handle, argNo;
                AppException inner;

                inner = outermostAppException;
                message = ae.Message;
                argNo = ae.Argument;
                handle = ae.Handle;
                // When ae's message equals the message of its own innermost exception, the message
                // is taken from the outer exception's innermost exception instead.
                if (message.Equals(ae.GetBaseException().Message)) {
                    message = outermostAppException.GetBaseException().Message;
                }
                // Generic reflection wrapper texts are swapped for the outer exception's own
                // message, so a failure inside an invoked method, or in a type initializer whose
                // name starts with Efi., keeps its specific text.
                if (message.Equals("Exception has been thrown by the target of an invocation.") || message.StartsWith("The type initializer for 'Efi.")) {
                    message = outermostAppException.Message;
                }
                // With argument 0xffffffff, wrapperRethrow set and an outer handle of 0, the outer
                // argument number is taken over and no inner exception is attached.
                if (argNo == 0xffffffff) {
                    if (wrapperRethrow && outermostAppException.Handle == 0) {
                        argNo = outermostAppException.Argument;
                        inner = null;
                    } else {
                        // Do not overwrite a specific message by a vague message if no Handle
                        if (handle == 0) {
                            return outermostAppException;
                        }

                        // Compares the upper 16 bits of the two handles. Example: 0x00030001 and
                        // 0x00030007 share 0x00030000, so the outer exception is kept; 0x00040001
                        // against 0x00030007 falls through to a new AppException.
                        uint moduleStem = handle & 0xffff0000;
                        if (moduleStem != 0 && moduleStem == (outermostAppException.Handle & 0xffff0000)) {
                            return outermostAppException;
                        }
                    }
                }
                // The result keeps ae's argument and handle unless they were replaced above, and
                // chains the outer exception as inner unless that was cleared.
                return new AppException(message, inner, argNo, handle);
            }
            else
            {
                // Copies message, argument and handle but drops the inner chain.
                return new AppException(ae.Message, (Exception)null, ae.Argument, ae.Handle);
            }
        }
        // A non-AppException is dropped in favor of an existing outer AppException.
        if (outermostAppException != null) {
            return outermostAppException;
        }
        // Known runtime failures map to fixed short texts; anything else becomes system_error, a
        // tab, then the original message.
        if (e is IndexOutOfRangeException) {
            return new AppException("index out of bounds");
        }
        if (e is DivideByZeroException) {
            return new AppException("divide by zero");
        }
        if (e is OverflowException) {
            return new AppException("overflow");
        }

        if (e is StackOverflowException) {
            return new AppException("stack overflow");
        }

        if (e is OutOfMemoryException) {
            return new AppException("out of memory");
        }
        return new AppException(string.Format("system_error\t{0}", e.Message));
    }

    internal static AppException UnwrapException(Exception exception)
    {
        AppException bigAE;
        Exception exc;
        AppException ae;
        string message;

        // Every exception except the innermost is pushed, outermost first, so popping visits them
        // from the innermost wrapper outward.
        Stack exceptions = new Stack();
        if (exception.InnerException != null) {
            for (; exception.InnerException != null; exception = exception.InnerException) {
                exceptions.Push(exception);
            }
        }
        // The innermost exception is converted with no outer context, which yields a new
        // AppException in every branch.
        bigAE = UnwrapException(exception, null, false);
        uint handle, argNo;
        AppException inner;
        // first takes the role of wrapperRethrow: it stays true until a wrapper replaces the
        // result.
        bool first = true;
        if (exceptions.Count > 0) {
            do {
                exc = exceptions.Pop() as Exception;
                ae = exc as AppException;
                if (ae != null) {
                    if (bigAE != null) {
                        inner = bigAE;
                        message = ae.Message;
                        argNo = ae.Argument;
                        handle = ae.Handle;
                        if (message.Equals(ae.GetBaseException().Message)) {
                            message = bigAE.GetBaseException().Message;
                        }
                        if (message.Equals("Exception has been thrown by the target of an invocation.") || message.StartsWith("The type initializer for 'Efi.")) {
                            message = bigAE.Message;
                        }
                        if (argNo == 0xffffffff) {
                            if (first && bigAE.Handle == 0) {
                                argNo = bigAE.Argument;
                                inner = null;
                            } else {
                                if (handle == 0) {
                                    // This continue, like the one after the handle-stem check,
                                    // keeps the current result and skips the wrapper.
                                    continue;
                                }
                                uint moduleStem = handle & 0xffff0000;
                                if (moduleStem != 0 && moduleStem == (bigAE.Handle & 0xffff0000)) {
                                    continue;
                                }
                            }
                        }
                        // Example: an outer AppException "ctx" with argument 0xffffffff and handle
                        // 0 wraps AppException "bad" with argument 3 and handle 0. On the pop,
                        // "ctx" differs from the base message "bad", first is true and the current
                        // handle is 0. The result is AppException("ctx", null, 3, 0).
                        ae = new AppException(message, inner, argNo, handle);
                    }
                    else
                    {
                        ae = new AppException(ae.Message, (Exception)null, ae.Argument, ae.Handle);
                    }
                } else {
                    // A wrapper that is not an AppException, such as TargetInvocationException,
                    // leaves the result unchanged once one exists.
                    if (bigAE != null) {
                        continue;
                    }
                    if (exc is IndexOutOfRangeException) {
                        ae = new AppException("index out of bounds");
                    } else if (exc is DivideByZeroException) {
                        ae = new AppException("divide by zero");
                    } else if (exc is OverflowException) {
                        ae = new AppException("overflow");
                    } else if (exc is StackOverflowException) {
                        ae = new AppException("stack overflow");
                    } else if (exc is OutOfMemoryException) {
                        ae = new AppException("out of memory");
                    } else {
                        ae = new AppException(string.Format("system_error\t{0}", exc.Message));
                    }
                }
                // Adopting a new result clears first, so later wrappers with argument 0xffffffff
                // no longer take over the argument number.
                if ((object)ae != (object)bigAE) {
                    bigAE = ae;
                    first = false;
                }
            } while (exceptions.Count > 0);
        }
        return bigAE;
    }

    /// <summary>  Save a string label into a resolved labels dictionary. </summary>

    internal static void SaveResLabels(IDictionary resolved_labels, string key, utl_mgd.LabelSet labels)
    {
        // An empty label set is stored only under a new key, so it never replaces existing labels;
        // a non-empty set always overwrites.
        if (!resolved_labels.Contains(key) || !labels.Empty())
            resolved_labels[key] = labels.ToVector();
    }

    #endregion internal

    #region C/C++ stand-ins for engine classes

    /// <summary>
    /// Throws on every call with a message naming the call and HexEnv; the other HexEnv members in
    /// this region behave the same way.
    /// </summary>
    internal static void Accept(HexEnv* t, Hex.Environment.Visitor* v)
    {
        throw new Exception("Accept called on engine::HexEnv");
    }

    internal static void AcceptVisitor(HexEnv* t, Hex.Environment.Visitor* v)
    {
        throw new Exception("Accept called on engine::HexEnv");
    }

    internal static uint GetSignatures(HexEnv* t)
    {
        throw new Exception("GetSignatures called on engine::HexEnv");
    }

    internal static uint GetSignatures(HexEnv* t, k id, std.cs* sigs)
    {
        throw new Exception("GetSignatures called on engine::HexEnv");
    }

    /// <summary>
    /// A Lorrevex.MatVal counts as a matrix outright; anything else is judged by whether its
    /// ToString text starts with "(SMat" or "(SRaw". A null o throws NullReferenceException at
    /// ToString.
    /// </summary>
    internal static bool IsMatrix(object o)
    {
        if (o is Lorrevex.MatVal) return true;

        string s = o.ToString();
        if (!(s.StartsWith("(SMat") || s.StartsWith("(SRaw")))
            return false;

        return true;
    }

    internal static bool SetValue(HexEnv* t, Hex.Signature* sig, Hex.Value* value)
    {
        throw new Exception("SetValue called on engine::HexEnv");
    }

    internal static bool AddValue(HexEnv* t, Hex.Signature* sig, Hex.Value* value)
    {
        throw new Exception("AddValue called on engine::HexEnv");
    }

    internal static bool AddValue(HexEnv* t, Hex.Signature* ps)
    {
        throw new Exception("AddValue called on engine::HexEnv");
    }

    /// <summary>
    /// Same slot layout as ReleaseEnvironmentRoot: free the handle held in the first 64 bits, then
    /// zero the slot.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void ReleaseObjectRoot(ar* root)
    {
        GCHandle h = (GCHandle)new IntPtr(*(long*)root);
        h.Free();
        *(long*)root = 0L;
    }

    /// <summary>
    /// Returns the handle's target without freeing it; the root keeps ownership.
    /// </summary>
    [SecuritySafeCritical]
    internal static object ManagedPointer(ar* p)
    {
        GCHandle h = (GCHandle)new IntPtr(*(long*)p);
        return h.Target;
    }

    /// <summary>
    /// The cast throws InvalidCastException when the target is not a depman.Environment; a null
    /// target gives null.
    /// </summary>
    [SecuritySafeCritical]
    internal static depman.Environment ManagedPointer(at* p)
    {
        GCHandle h = (GCHandle)new IntPtr(*(long*)p);
        return (depman.Environment)h.Target;
    }

    #endregion C/C++ stand-ins for engine classes

    #region Module startup and shutdown

    /// <summary>
    /// Does nothing; the one-argument extern delete is the one that frees memory.
    /// </summary>
    internal static void delete(void* pv, void* __formal001)
    {
    }

    /// <summary>
    /// True when the dllmain reason is uint.MaxValue or the vcclrit reason is anything but
    /// uint.MaxValue; otherwise only dllmain reasons 0 and 1 give false. Example: dllmain reason 2
    /// with vcclrit at MaxValue gives true, reason 1 gives false.
    /// </summary>
    internal static bool IsSafeForManagedCode()
    {
        if (__native_dllmain_reason == uint.MaxValue) {
            return true;
        }
        if (__native_vcclrit_reason != uint.MaxValue) {
            return true;
        }
        return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
    }

    /// <summary> Helper for throwing an exception indicating that a nested failure occured while attempting to load a Module and handle the failure. </summary>

    internal static void ThrowModuleLoadExceptionHandlerFailure(Exception innerException, Exception nestedException)
    {
        // Carries both the original load failure and the failure raised while cleaning up after
        // it; nestedException may be null, as the bare catch in ResetModuleLoaderOnFailure passes.
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary> Helper for throwing a module load exception. </summary>

    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    /// <summary> Helper for throwing a module load exception with an inner exception. </summary>

    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary> Registers the handler for the appropriate event. </summary>

    internal static void AddProcessExitCleanup(EventHandler handler)
    {
        // Hands the handler to the ModuleUninitializer singleton; RegisterProcessExitCleanup
        // passes ProcessExitUnloadCallback through here.
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [SecuritySafeCritical]
    internal static int DoNothing(void* cookie)
    {
        // The cookie is ignored, and the result is 0 on every call.
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [SecuritySafeCritical]
    internal static bool NeedsInitialization()
    {
        // Initialization is needed when one check holds and ManagedStartupDone is unset, or when
        // the other holds, NativeStartupDone is unset and native startup has not begun.
        return (CheckManagedStartup() && !ManagedStartupDone) || (CheckNativeStartup() && !NativeStartupDone && __native_startup_state == __enative_startup_state.__uninitialized);
    }

    internal static bool GetStartupFlag()
    {
        // Reports LoadComplete as is.
        return LoadComplete;
    }

    /// <summary>
    /// Each Reset helper here returns one static to its starting value: 0, false or NotStarted.
    /// </summary>
    internal static void ResetInitialized()
    {
        initialized = 0;
    }

    internal static void ResetUninitialized()
    {
        uninitialized = 0;
    }

    internal static void ResetIsDefaultDomain()
    {
        isDefaultDomain = false;
    }

    internal static void ResetInitializedVtables()
    {
        initializedVtables = CrtImplementationDetails.Progress.State.NotStarted;
    }

    internal static void ResetInitializedPerProcess()
    {
        initializedPerProcess = CrtImplementationDetails.Progress.State.NotStarted;
    }

    internal static void ResetInitializedPerAppDomain()
    {
        initializedPerAppDomain = CrtImplementationDetails.Progress.State.NotStarted;
    }

    internal static void ResetInitializedNative()
    {
        initializedNative = CrtImplementationDetails.Progress.State.NotStarted;
    }

    [SecurityCritical]
    internal static void InitializeDefaultAppDomain(CrtImplementationDetails.LanguageSupport* m)
    {
        // The message is stored before the work starts, so a failure after this point is reported
        // with this text when it is read back through GetErrorMessage, as
        // InitializeLanguageSupport does.
        SetErrorMessage((StringRoot*)m, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        RunDefaultAppDomainInit();
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void RegisterProcessExitCleanup(CrtImplementationDetails.LanguageSupport* m)
    {
        // Same staging: the message is set before the handler is registered.
        SetErrorMessage((StringRoot*)m, "The C++ module failed to load during registration for the unload events.\n");
        AddProcessExitCleanup(new EventHandler(ProcessExitUnloadCallback));
    }

    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        // Runs the app exit callbacks; shared by ProcessExitUnloadCallback and
        // ResetModuleLoaderOnFailure.
        _app_exit_callback();
    }

    [SecurityCritical]
    internal static int UninitializeDefaultDomain(void* cookie)
    {
        // App domain exit callbacks run first. _cexit and the reset of the native startup state
        // happen only when CrtInitialized says this domain owns native startup.
        _exit_callback();

        // ManagedStartupDone and NativeStartupDone are cleared whether or not CrtInitialized was
        // set, and the return value is 0 in every case.
        ManagedStartupDone = false;
        if (CrtInitialized)
        {
            _cexit();
            // Going back to __uninitialized lets NeedsInitialization ask for native startup again.
            __native_startup_state = __enative_startup_state.__uninitialized;
            CrtInitialized = false;
        }

        NativeStartupDone = false;
        return 0;
    }

    // Delegate callback for ProcessExit
    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal static void ProcessExitUnloadCallback(object source, EventArgs arguments)
    {
        // Interlocked.Exchange returns the previous value, so of several concurrent callers only
        // the one that finds 0 runs the cleanup; with initialized at 0 nothing happens.
        if (initialized != 0 && Interlocked.Exchange(ref uninitialized, 1) == 0)
        {
            // The decrement result is taken before the app exit callbacks run; only when the
            // counter reaches zero is ReleaseStartupLockIfHeld called afterwards.
            bool terminatingThreadDecremented = ( Interlocked.Decrement(ref ModuleInitCount) == 0 );
            RunAppExitCallback();
            if (terminatingThreadDecremented)
            {
                ReleaseStartupLockIfHeld();
            }
        }
    }

    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal static void ResetModuleLoaderOnFailure(CrtImplementationDetails.LanguageSupport* m, Exception innerException)
    {
        try
        {
            // Mirrors ProcessExitUnloadCallback. It is called only when InitializeLanguageSupport
            // has already incremented ModuleInitCount, so the decrement balances that increment.
            bool terminatingThreadDecremented = ( Interlocked.Decrement(ref ModuleInitCount) == 0 );
            RunAppExitCallback();
            if (terminatingThreadDecremented)
            {
                ReleaseStartupLockIfHeld();
            }
        }
        catch (Exception e)
        {
            // A failure during cleanup is rethrown as ModuleLoadExceptionHandlerException carrying
            // both the load failure and the cleanup failure.
            ThrowModuleLoadExceptionHandlerFailure( innerException, e );
        }
        catch
        {
            // The bare catch covers thrown objects that the Exception clause does not, passing
            // null as the nested exception.
            ThrowModuleLoadExceptionHandlerFailure( innerException, null );
        }
    }

    [SecurityCritical]
    internal static CrtImplementationDetails.LanguageSupport* LoadNativeModuleImpl_ctor(CrtImplementationDetails.LanguageSupport* m)
    {
        // Gives m its error-message handle; LoadNativeModuleImpl_dtor frees it, and it must be
        // freed only once.
        AllocateErrorHandle((StringRoot*)m);
        return m;
    }

    [SecurityCritical]
    internal static void LoadNativeModuleImpl_dtor(CrtImplementationDetails.LanguageSupport* m)
    {
        // Frees the handle set up by LoadNativeModuleImpl_ctor and zeroes the slot.
        FreeErrorHandle((StringRoot*)m);
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void InitializeLanguageSupport(CrtImplementationDetails.LanguageSupport* m)
    {
        // Records whether the increment happened, so a failure before it does not decrement
        // ModuleInitCount.
        bool incrementedThreadCount = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetErrorMessage((StringRoot*)m, "The C++ module failed to load.\n");
            // The increment sits in the finally of an empty try inside a constrained region; such
            // finally blocks are not cut short by a thread abort, so the counter and the flag
            // change together.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref ModuleInitCount);
                incrementedThreadCount = true;
            }
            // A failure here is reported with the error message current at that point, which
            // starts as the generic one set above.
            InitializeModuleParts(m);
        }
        catch (Exception e)
        {
            if (incrementedThreadCount)
            {
                // Undoes the increment. If the cleanup itself fails,
                // ModuleLoadExceptionHandlerException is thrown and the line below is not reached.
                ResetModuleLoaderOnFailure( m, e );
            }
            // The ModuleLoadException takes the current staged message, with the original
            // exception as inner.
            ThrowModuleLoadException( GetErrorMessage((StringRoot*)m), e );
        }
        catch
        {
            if (incrementedThreadCount)
            {
                ResetModuleLoaderOnFailure( m, null );
            }
            ThrowModuleLoadException( GetErrorMessage((StringRoot*)m), (Exception)null );
        }
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static StringRoot* AllocateErrorHandle(StringRoot* m)
    {
        // A normal handle with a null target; SetErrorMessage later changes the target in place
        // without allocating another handle.
        IntPtr handle = (IntPtr)GCHandle.Alloc(null);
        *(void**)m = handle.ToPointer();
        return m;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void FreeErrorHandle(StringRoot* m)
    {
        // Same release pattern as the other roots: free, then zero the slot.
        GCHandle h = (GCHandle)new IntPtr(*(long*)m);
        h.Free();
        *(long*)m = 0L;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static StringRoot* SetErrorMessage(StringRoot* m, string t)
    {
        GCHandle h = (GCHandle)new IntPtr(*(long*)m);
        // Retargets the existing handle. AllocateErrorHandle must have run first, since a zero
        // slot cannot be converted to a GCHandle.
        h.Target = t;
        return m;
    }

    [SecuritySafeCritical]
    internal static string GetErrorMessage(StringRoot* m)
    {
        GCHandle h = (GCHandle)new IntPtr(*(long*)m);
        // Gives null until SetErrorMessage has stored a string.
        return (string)h.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static ValueType GetTlsHandle()
    {
        // Returns the handle boxed as a GCHandle, or null when tlsHandle is null.
        if (tlsHandle != null)
            return (ValueType)GCHandle.FromIntPtr(new IntPtr(tlsHandle));
        return null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void InitializeTls(object value)
    {
        // tlsHandle is cleared before StoreValue stores the new value.
        tlsHandle = null;
        StoreValue(value);
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static bool IsTlsInitialized()
    {
        // Storage counts as initialized when LookupStoredValue finds a non-null value.
        return LookupStoredValue() != null;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void AddTlsReference()
    {
        // On first use a placeholder object is stored and the count is reset, so the increment
        // below leaves it at 1. Later calls only increment: three adds give 3, and three removes
        // bring it back to 0.
        if (!IsTlsInitialized())
        {
            InitializeTls(new object());
            tlsReferenceCount = 0;
        }
        tlsReferenceCount++;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void RemoveTlsReference()
    {
        // When the count drops to zero, ClearStoredValue runs. Calls must balance AddTlsReference,
        // or ClearStoredValue runs early or never.
        tlsReferenceCount--;
        if (tlsReferenceCount == 0)
            ClearStoredValue();
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static bool TryAddTlsReference()
    {
        AddTlsReference();
        // Reports whether storage exists after the reference was added; _initatexit_m and
        // _initatexit_app_domain act only on true.
        return IsTlsInitialized();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ReleaseTlsReference()
    {
        RemoveTlsReference();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static int _initatexit_m()
    {
        bool Boolean_1 = true;
        int netfx_retval = 0;
        // The exit list is allocated only when a TLS reference was taken; otherwise the fields
        // stay as they were and 0 is returned.
        if (TryAddTlsReference() == Boolean_1)
        {
            // AllocHGlobal returns unmanaged memory the GC does not move; 256 bytes hold 32
            // eight-byte entries, the size recorded below. It throws OutOfMemoryException if the
            // block cannot be obtained.
            IntPtr temp = Marshal.AllocHGlobal(256);
            __onexitbegin_m = (delegate*<void>*)EncodePointer(temp.ToPointer());
            // An end equal to the start means the list holds no entries yet.
            __onexitend_m = __onexitbegin_m;
            __exit_list_size_m = 32ul;
            netfx_retval = 1;
        }
        return netfx_retval;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static int _initatexit_app_domain()
    {
        bool Boolean_1 = true;
        // Unlike _initatexit_m, this returns 1 even when no TLS reference was taken and no list
        // was allocated.
        if (TryAddTlsReference() == Boolean_1)
        {
            IntPtr temp = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(temp.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32ul;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle ThisModuleHandle()
    {
        // The module that defines CrtImplementationDetails.ThisModule; ResolveMethodToken looks
        // tokens up in its metadata.
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static delegate*<void*> ResolveMethodToken(delegate*<void*> methodToken)
    {
        IntPtr FunctionPointer;
        RuntimeMethodHandle FunctionHandle;
        ModuleHandle mh = ThisModuleHandle();
        // The pointer value is treated as a metadata token and narrowed to int, so a token such as
        // 0x06000012 is looked up only in this module's metadata.
        FunctionHandle = mh.ResolveMethodHandle((int)(nint)methodToken);
        // GetFunctionPointer gives the method's native entry point, which may be a stub that
        // compiles the method on its first call.
        FunctionPointer = FunctionHandle.GetFunctionPointer();
        return (delegate*<void*>)FunctionPointer.ToPointer();
    }

    #endregion Module startup and shutdown
}
