/*
 * Holds the helpers for a module that mixes native and managed code. The argument helpers turn
 * script values into MatVal, string or double, and raise an indexed error when a value does not
 * fit. The Allocate overloads size and allocate native buffers, and a few numeric utilities sit
 * alongside them. The module load sequence runs through CreateLanguageSupport, then
 * InitializeLanguageSupport, then DestroyLanguageSupport. Each load stage overwrites a
 * GCHandle-held message string, so a failure reports the stage it happened in. ModuleInitCount is
 * incremented on load and decremented by CleanupAfterLoadFailure or OnDomainUnload; whichever
 * decrement reaches zero releases the startup lock.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using CppImplementationDetails;
using Lorrevex;

internal partial class Module
{
	/// <summary>
	/// FixedAddressValueType keeps each of these static value fields at one address for the
	/// module's lifetime, so native code can keep pointers to them. exitHandled stays 0 until
	/// OnDomainUnload claims it with Interlocked.Exchange, which limits the unload work to one run.
	/// </summary>
	[FixedAddressValueType]
	internal static int exitHandled;

	/// <summary>
	/// Startup progress for the native side; ResetNativeProgress returns it to Progress.None.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress nativeProgress;

	/// <summary>
	/// Startup progress for the managed side; ResetManagedProgress returns it to Progress.None.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress managedProgress;

	/// <summary>
	/// OnDomainUnload does nothing while this is 0, so an unload event before domain setup finishes
	/// skips the exit callbacks.
	/// </summary>
	[FixedAddressValueType]
	internal static int domainInitialized;

	/// <summary>
	/// Cleared by ResetProcessEntered.
	/// </summary>
	[FixedAddressValueType]
	internal static bool processEntered;

	/// <summary>
	/// Cleared to Progress.None by ResetProcessProgress.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress processProgress;

	/// <summary>
	/// Cleared to Progress.None by ResetDomainProgress.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress domainProgress;

	/// <summary>
	/// _initatexit_app_domain sets this equal to the begin pointer, so a freshly created list has
	/// end == begin and holds no entries.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Raw GCHandle value read by GetLockHandle; null there means no handle exists and
	/// GetLockHandle returns null.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* lockHandle;

	/// <summary>
	/// Number of AddLockRef calls not yet matched by ReleaseLockRef; when it drops back to 0 the
	/// stored lock object is cleared.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockCount;

	/// <summary>
	/// Capacity of the app-domain exit list in entries; 32 after _initatexit_app_domain, which is
	/// the 256-byte buffer divided by 8-byte function pointers.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Stored as the result of EncodePointer, so it must go through DecodePointer before it is
	/// dereferenced.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// Windows API that reverses EncodePointer; the exit-list pointers in this class are kept in
	/// encoded form.
	/// </summary>
	[DllImport("KERNEL32.dll")]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	public unsafe static extern void* DecodePointer(void* _Ptr);

	/// <summary>
	/// Windows API that encodes a pointer; _initatexit_m and _initatexit_app_domain use it on their
	/// freshly allocated buffers before storing them.
	/// </summary>
	[DllImport("KERNEL32.dll")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* EncodePointer(void* _Ptr);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _invalid_parameter_noinfo_noreturn();

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void delete(void* p0, ulong p1);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void mu(sbyte* p0);

	/// <summary>
	/// Allocates p0 bytes; the Allocate overloads below call it only for nonzero byte counts under
	/// 4096 and pass larger ones to hi.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* @new(ulong p0);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* memmove(void* p0, void* p1, ulong p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void mv(void* p0, ulong p1);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __std_exception_destroy(__std_exception_data* p0);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern Efi.ImcAllocator* mw(Efi.ImcAllocator* p0);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void mx(Efi.ImcAllocator* p0);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxDetectRethrow(void* p0);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int _isnan(double p0);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* my(Efi.ImcAllocator* p0, ulong p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* mz(ulong p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern double** convert_dmatrix(Efi.EfiCallContext* p0, double* p1, int p2, int p3, int p4, int p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void convert_vector(Efi.aRealVec* p0, double** p1, int p2, int p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ConfidenceInterval* na(ConfidenceInterval* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void nb(ConfidenceInterval* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int nc(ConfidenceInterval* p0, double** p1, int p2, int p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int nd(ConfidenceInterval* p0, double p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int ne(ConfidenceInterval* p0, double p1, double* p2, double* p3, double p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void mv(void* p0);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void nf(Efi.ImcAllocator* p0, ulong p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern DataFit* nh(DataFit* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ni(DataFit* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int nj(DataFit* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int nk(DataFit* p0, double* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int nl(DataFit* p0, double* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int nm(DataFit* p0, double* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int nn(DataFit* p0, double* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int no(DataFit* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int np(DataFit* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int nq(DataFit* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void nr(DataFit* p0, int* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ns(DataFit* p0, int* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void nt(DataFit* p0, int* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int nu(DataFit* p0, double** p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int nv(DataFit* p0, double* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int nw(DataFit* p0, double* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int nx(DataFit* p0, double p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ny(DataFit* p0, double p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int nz(DataFit* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int oa(DataFit* p0, double* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int ob(DataFit* p0, double* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void oc(DataFit* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int od(DataFit* p0, int* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void convert_matrix(Efi.EfiCallContext* p0, Efi.aMatrix* p1, double*** p2, int p3, int p4, [MarshalAs(UnmanagedType.U1)] bool p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern double* get_real_vec(Efi.EfiCallContext* p0, Efi.aMatrix* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int oe(GrubbsOutlierTest* p0, double* p1, int p2, int p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int of(GrubbsOutlierTest* p0, double p1, int* p2, double* p3, double* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int og(GrubbsOutlierTest* p0, double p1, double* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int oh(GrubbsOutlierTest* p0, double* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern GrubbsOutlierTest* oi(GrubbsOutlierTest* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void oj(GrubbsOutlierTest* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern NIPALS* ok(NIPALS* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ol(NIPALS* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int om(NIPALS* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int oo(NIPALS* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void op(NIPALS* p0, double p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int oq(NIPALS* p0, double** p1, int p2, int p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void os(NIPALS* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int ot(NIPALS* p0, double** p1, double** p2, double** p3, int p4, int p5, int p6, int p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int ot(NIPALS* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int ou(NIPALS* p0, double** p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int ov(NIPALS* p0, double** p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int ow(NIPALS* p0, double* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int ox(NIPALS* p0, double* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int oy(NIPALS* p0, double** p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void oz(NIPALS* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern BetaSpline* pa(BetaSpline* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void pb(BetaSpline* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int pc(BetaSpline* p0, int p1, double* p2, double* p3, double* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int pd(BetaSpline* p0, int p1, double* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int pd(BetaSpline* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int pe(BetaSpline* p0, double* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void pf(BetaSpline* p0, int* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int pg(BetaSpline* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int ph(BetaSpline* p0, double* p1, double* p2, int p3, int p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int pi(BetaSpline* p0, double* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int pj(BetaSpline* p0, double p1);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void** __current_exception_context();

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void terminate();

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void** __current_exception();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* _getFiberPtrId();

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint milliseconds);

	[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void abort();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();

	/// <summary>
	/// Accepts either a plain string or a DimVal whose IsString yields text. Returns false for null
	/// or when IsString gives null. A non-null value that is neither string nor DimVal makes the
	/// cast throw InvalidCastException rather than return false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryGetString(object v, ref string ret)
	{
		if (v == null)
		{
			return false;
		}
		// The ?? means the DimVal cast is only attempted when v is not already a string.
		string text = v as string ?? ((DimVal)v).IsString;
		if (text != null)
		{
			ret = text;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Succeeds only for a MatVal whose IsUniformScalar is true; on failure ret is left untouched,
	/// so callers see whatever they initialised it to.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryGetUniformScalar(object v, ref MatVal ret)
	{
		MatVal matVal = v as MatVal;
		if (matVal == null)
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
	/// Same shape as TryGetUniformScalar but tests IsRealMatrix; RequireRealMatrix builds its error
	/// path on it.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryGetRealMatrix(object v, ref MatVal ret)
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
	/// Forwards to AppException.Raise, narrowing the parameter index to uint; for example 2uL
	/// arrives as 2, which reports the failing argument position.
	/// </summary>
	internal static void RaiseError(string A_0, ulong A_1)
	{
		global::Mpl.Run.AppException.Raise(A_0, (uint)A_1);
	}

	/// <summary>
	/// The call context pointer is passed to mx reinterpreted as an Efi.ImcAllocator*, so the
	/// context is handed over by its starting address.
	/// </summary>
	internal unsafe static void DestroyCallContext(Efi.EfiCallContext* a)
	{
		mx((Efi.ImcAllocator*)a);
	}

	internal unsafe static void Destroy(std.af* a)
	{
	}

	internal unsafe static void Destroy(std.ag* a)
	{
	}

	internal unsafe static void Destroy(std.ah._Bxty* a)
	{
	}

	internal unsafe static void Destroy(std.ai._Bxty* a)
	{
	}

	/// <summary>
	/// Like the other Require helpers, this wraps a try-style check. On failure it raises msg
	/// against argument number param. It returns null only if RaiseError were to return.
	/// </summary>
	internal static MatVal RequireMatValChecked(object v, uint param, string msg, ref Efi.Error.an test)
	{
		MatVal v2 = null;
		if (!fx(v, ref v2))
		{
			RaiseError(msg, param);
		}
		return v2;
	}

	/// <summary>
	/// Uses fy as the check and reports msg against argument param when it fails; markNaN_vec
	/// relies on it for its index vector.
	/// </summary>
	internal static MatVal RequireRealVector(object v, uint param, string msg, ref Efi.Error.an test)
	{
		MatVal v2 = null;
		if (!fy(v, ref v2))
		{
			RaiseError(msg, param);
		}
		return v2;
	}

	/// <summary>
	/// Same pattern as RequireMatValChecked, with TryGetRealMatrix as the check.
	/// </summary>
	internal static MatVal RequireRealMatrix(object v, uint param, string msg, ref Efi.Error.an test)
	{
		MatVal v2 = null;
		if (!TryGetRealMatrix(v, ref v2))
		{
			RaiseError(msg, param);
		}
		return v2;
	}

	/// <summary>
	/// Fixed upper bound for std.aa, one less than the std.z bound below.
	/// </summary>
	internal unsafe static ulong MaxSize(std.aa* a)
	{
		return 9223372036854775806uL;
	}

	internal unsafe static char* Allocate(std.aj* a, ulong _Count)
	{
		if (_Count > 9223372036854775807L)
		{
			fr();
		}
		ulong num = _Count * 2;
		void* result;
		// 4096 bytes is the split point: requests at or above it go to hi, smaller nonzero ones to
		// @new.
		if (num >= 4096)
		{
			result = hi(num);
		}
		else if (num != 0)
		{
			result = @new(num);
		}
		else
		{
			result = null;
		}
		return (char*)result;
	}

	internal unsafe static ulong MaxSize(std.z* a)
	{
		return 9223372036854775807uL;
	}

	/// <summary>
	/// Accepts only a non-null DimVal whose IsReal is nonzero. ret may be null, in which case the
	/// call acts purely as a type test. A non-DimVal object makes the cast throw.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryGetReal(object v, Efi.Error.ak* test, double* ret)
	{
		double num;
		if (v != null && ((DimVal)v).IsReal != 0)
		{
			num = ((DimVal)v).asReal();
		}
		else
		{
			return false;
		}
		if (ret != null)
		{
			*ret = num;
		}
		return true;
	}

	/// <summary>
	/// Writes NaN into V at each position listed in vindex, converted to zero-based by subtracting
	/// origin, and returns the same V it changed. For example, with origin 1 and vindex [1, 3],
	/// positions 0 and 2 become NaN. An empty vindex leaves V unchanged.
	/// </summary>
	internal static MatVal markNaN_vec(MatVal V, MatVal vindex, int origin)
	{
		int num = 0;
		string msg = "must be real vector";
		Efi.Error.an test = default(Efi.Error.an);
		// vindex is reported as argument 2 if it is not a real vector.
		vindex = RequireRealVector(vindex, 2u, msg, ref test);
		// One NumVal instance is created and stored at every marked position, so all marked
		// entries refer to the same object.
		NumVal v = new NumVal(NumVal.NaN);
		if (0 < vindex.Rows)
		{
			do
			{
				// The index value is truncated toward zero by the int cast before origin is
				// subtracted, so 2.9 with origin 1 marks position 1.
				V.mcd_upd_1((int)vindex.get_real(num) - origin, (object)v);
				num++;
			}
			while (num < vindex.Rows);
		}
		return V;
	}

	/// <summary>
	/// Delegates cleanup of the container to hr.
	/// </summary>
	internal unsafe static void Cleanup(std.az* a)
	{
		hr(a);
	}

	/// <summary>
	/// Delegates cleanup of the container to hv.
	/// </summary>
	internal unsafe static void Cleanup(std.ba* a)
	{
		hv(a);
	}

	/// <summary>
	/// Returns the container's own address typed as its allocator, so the allocator is taken to sit
	/// at offset zero.
	/// </summary>
	internal unsafe static std.bb* GetAllocator(std.az* a)
	{
		return (std.bb*)a;
	}

	internal unsafe static std.bc* GetAllocator(std.ba* a)
	{
		return (std.bc*)a;
	}

	internal unsafe static void DestroyRange(std.az* a, std.ac* _First, std.ac* _Last)
	{
	}

	internal unsafe static std.ac* Allocate(std.bb* a, ulong _Count)
	{
		if (_Count > 2305843009213693951L)
		{
			fr();
		}
		ulong num = _Count * 8;
		void* result;
		if (num >= 4096)
		{
			result = hi(num);
		}
		else if (num != 0)
		{
			result = @new(num);
		}
		else
		{
			result = null;
		}
		return (std.ac*)result;
	}

	internal unsafe static void DestroyRange(std.ba* a, int* _First, int* _Last)
	{
	}

	internal unsafe static int* Allocate(std.bc* a, ulong _Count)
	{
		if (_Count > 4611686018427387903L)
		{
			fr();
		}
		ulong num = _Count * 4;
		void* result;
		if (num >= 4096)
		{
			result = hi(num);
		}
		else if (num != 0)
		{
			result = @new(num);
		}
		else
		{
			result = null;
		}
		return (int*)result;
	}

	/// <summary>
	/// Only requires that v is a MatVal of any shape; a null or non-MatVal value raises msg for
	/// argument param.
	/// </summary>
	internal static MatVal RequireMatrix(object v, uint param, string msg, ref Efi.Error.an test)
	{
		MatVal matVal = v as MatVal;
		if (matVal == null)
		{
			RaiseError(msg, param);
		}
		return matVal;
	}

	internal unsafe static void Destroy(std.bd* a)
	{
	}

	/// <summary>
	/// Sorts the three pointed-to ints in place so that *_First &lt;= *_Mid &lt;= *_Last, using the
	/// built-in &lt; comparison. For example, 5,1,3 becomes 1,5,3 after the first swap. The second
	/// step then sees 3 &lt; 5 and gives 1,3,5, and the final check 3 &lt; 1 fails, so nothing more
	/// changes.
	/// </summary>
	internal unsafe static void MedianOfThree(int* _First, int* _Mid, int* _Last, std.be _Pred)
	{
		int* ptr = _Mid;
		int* ptr2 = _First;
		int num;
		if ((byte)((*ptr < *ptr2) ? 1u : 0u) != 0)
		{
			int num2 = *ptr;
			*ptr = *ptr2;
			*ptr2 = num2;
		}
		// After the first swap, *_First <= *_Mid. Only a smaller last value can break the order,
		// and it may then need to move past _First too.
		int num3 = *_Last;
		if ((byte)((num3 < *_Mid) ? 1u : 0u) != 0)
		{
			num = num3;
			*_Last = *_Mid;
			*_Mid = num;
			int* ptr3 = _First;
			if ((byte)((num < *ptr3) ? 1u : 0u) != 0)
			{
				*_Mid = *ptr3;
				*_First = num;
			}
		}
	}

	/// <summary>
	/// Same pattern as TryGetRealMatrix, with IsRealMatrixMixed as the test.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryGetRealMatrixMixed(object v, ref MatVal ret)
	{
		MatVal matVal = v as MatVal;
		if (matVal == null)
		{
			return false;
		}
		if (!matVal.IsRealMatrixMixed)
		{
			return false;
		}
		ret = matVal;
		return true;
	}

	internal unsafe static void delete(void* A_0, Efi.ImcAllocator* A_1, Efi.gc.Value A_2)
	{
	}

	internal unsafe static void Destroy(NotCopyable* a)
	{
	}

	/// <summary>
	/// Uses jc as the acceptance test and raises msg for argument param when it fails.
	/// </summary>
	internal static MatVal RequireCompatibleMatrix(object v, uint param, string msg, ref Efi.Error.an test)
	{
		MatVal result = null;
		if (!jc(v, ref result))
		{
			RaiseError(msg, param);
		}
		return result;
	}

	/// <summary>
	/// Evaluates f on x and beta through ev. The result must be a NumVal whose dimension equals
	/// ydim, checked by Dim.Eq against argument 2. Any other result type raises "argument function
	/// error" against argument 3.
	/// </summary>
	internal static void CheckCompatibility(global::Mpl.Run.Function f, object x, Dim ydim, MatVal beta)
	{
		object obj = ev(f, x, beta);
		NumVal numVal = obj as NumVal;
		if (numVal != null)
		{
			Dim.Eq(((DimVal)numVal).m_dim, ydim, 2u);
		}
		else
		{
			RaiseError("argument function error", 3uL);
		}
	}

	/// <summary>
	/// Builds n + d + 1 dimensions. Entry 0 is yd, entries 1..n divide yd by xd once more each, and
	/// entries n+1 onward are identity divided by xd, xd², and so on. For example, n = 2 and d = 2
	/// gives [yd, yd/xd, yd/xd², 1/xd, 1/xd²]. Index n+1 is always written, so d must be at least
	/// 1.
	/// </summary>
	internal static MatDim BuildMatDim(Dim xd, Dim yd, int n, int d)
	{
		Dim[] array = new Dim[n + d + 1];
		array[0] = yd;
		int num = 1;
		if (1 <= n)
		{
			do
			{
				Dim dim = Dim.Div(array[num - 1], xd);
				array[num] = dim;
				num++;
			}
			while (num <= n);
		}
		Dim dim2 = Dim.Div(Dim.identity, xd);
		int num2 = n + 1;
		array[num2] = dim2;
		// The first reciprocal is written unconditionally above; this loop adds the remaining d -
		// 1 entries, each dividing the previous one by xd.
		if (1 < d)
		{
			int num3 = num2;
			int num4 = d - 1;
			do
			{
				Dim dim3 = Dim.Div(array[num3], xd);
				int num5 = num3 + 1;
				array[num5] = dim3;
				num3 = num5;
				num4--;
			}
			while ((uint)num4 > 0u);
		}
		return global::Lorrevex.MatDim.make(default(global::Lorrevex.MatDim.RC), array, 3);
	}

	/// <summary>
	/// Like TryGetReal, but the value must also pass jw with the given test before it is stored in
	/// ret; when either check fails, false is returned and ret is left untouched.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryGetValidReal(object v, Efi.Error.bi* test, double* ret)
	{
		double num;
		if (v != null && ((DimVal)v).IsReal != 0)
		{
			num = ((DimVal)v).asReal();
		}
		else
		{
			return false;
		}
		if (!jw(test, num))
		{
			return false;
		}
		if (ret != null)
		{
			*ret = num;
		}
		return true;
	}

	/// <summary>
	/// Checks that a 6-element MatVal has the layout this module expects for a NIPALS result.
	/// Element 5 must be a single column of at least 3 numbers. Its first three values, truncated
	/// to int and each at least 1, are three sizes called here a, b and c. The other elements must
	/// match them: element 0 is b×c, element 4 is b×a, element 1 is a×c, and elements 2 and 3 are
	/// single columns with c rows. For example, a header of [2, 10, 4] needs shapes 10×4, 2×4, 4×1,
	/// 4×1 and 10×2.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsValidNipalsResult(MatVal dPtrRes)
	{
		if (dPtrRes.Rows != 6)
		{
			return false;
		}
		if (!(dPtrRes.mcd_get_1(0) is MatVal matVal))
		{
			return false;
		}
		if (!(dPtrRes.mcd_get_1(1) is MatVal matVal2))
		{
			return false;
		}
		if (!(dPtrRes.mcd_get_1(2) is MatVal matVal3))
		{
			return false;
		}
		if (matVal3.Cols > 1)
		{
			return false;
		}
		if (!(dPtrRes.mcd_get_1(3) is MatVal matVal4))
		{
			return false;
		}
		if (matVal4.Cols > 1)
		{
			return false;
		}
		if (!(dPtrRes.mcd_get_1(4) is MatVal matVal5))
		{
			return false;
		}
		if (!(dPtrRes.mcd_get_1(5) is MatVal matVal6))
		{
			return false;
		}
		// Rows * Cols < 3 rejects a header too short to hold the three sizes read next.
		if (matVal6.Cols > 1 || matVal6.Rows * matVal6.Cols < 3)
		{
			return false;
		}
		// The sizes are read directly from the backing array starting at m_offset, so the column's
		// values are taken to be contiguous there.
		int m_offset = matVal6.m_offset;
		double[] m_rarr = matVal6.m_rarr;
		int num = (int)m_rarr[m_offset];
		int num2 = (int)m_rarr[m_offset + 1];
		int num3 = (int)m_rarr[m_offset + 2];
		if (num >= 1 && num2 >= 1 && num3 >= 1)
		{
			if (matVal.Rows == num2 && matVal.Cols == num3)
			{
				if (matVal5.Rows == num2 && matVal5.Cols == num)
				{
					if (matVal2.Rows == num && matVal2.Cols == num3)
					{
						if (num3 == matVal4.Rows && num3 == matVal3.Rows)
						{
							return true;
						}
						return false;
					}
					return false;
				}
				return false;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Reports a non-matrix as argument 1 with "must be matrix", and a matrix with the wrong layout
	/// as argument 1 with "invalid nipals result"; the final return is reached only if RaiseError
	/// returns.
	/// </summary>
	internal static MatVal RequireNipalsResult(object o)
	{
		string msg = "must be matrix";
		Efi.Error.an test = default(Efi.Error.an);
		MatVal matVal = RequireMatrix(o, 1u, msg, ref test);
		if (IsValidNipalsResult(matVal))
		{
			return matVal;
		}
		RaiseError("invalid nipals result", 1uL);
		return null;
	}

	/// <summary>
	/// Accepts a string or a DimVal carrying text, by way of TryGetString, and raises msg for
	/// argument param otherwise.
	/// </summary>
	internal static string RequireString(object v, uint param, string msg, ref Efi.Error.am test)
	{
		string result = null;
		if (!TryGetString(v, ref result))
		{
			RaiseError(msg, param);
		}
		return result;
	}

	/// <summary>
	/// Used when cleanup after a failed load throws as well; the exception carries the original
	/// failure and the nested one.
	/// </summary>
	internal static void ThrowNestedModuleLoadException(System.Exception innerException, System.Exception nestedException)
	{
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, System.Exception innerException)
	{
		throw new ModuleLoadException(errorMessage, innerException);
	}

	/// <summary>
	/// Adds handler to the module uninitializer's handler list; RegisterUnloadEvents uses it to
	/// attach OnDomainUnload.
	/// </summary>
	internal static void RegisterModuleUninitializer(EventHandler handler)
	{
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Returns false while __scrt_native_dllmain_reason is 0 or 1, and true for any other value.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		uint num = __scrt_native_dllmain_reason;
		if (num == 0 || num == 1)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Keeps a boxed int.MaxValue reachable and reports 0; the cookie argument is not read.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static int KeepAliveCallback(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// True when managed startup is checked and not yet done, or when native startup is checked and
	/// not yet done while the native startup state is still 0.
	/// </summary>
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsInitialization()
	{
		int result;
		if ((CheckManagedStartup() && !ManagedStartupDone) || (CheckNativeStartup() && !NativeStartupDone && 0 == (int)__scrt_current_native_startup_state))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInitialized()
	{
		// Reports LoadComplete as it stands, without any further check.
		return LoadComplete;
	}

	internal static void ResetDomainInitialized()
	{
		domainInitialized = 0;
	}

	internal static void ResetExitHandled()
	{
		exitHandled = 0;
	}

	internal static void ResetProcessEntered()
	{
		processEntered = false;
	}

	internal static void ResetProcessProgress()
	{
		processProgress = Progress.None;
	}

	internal static void ResetNativeProgress()
	{
		nativeProgress = Progress.None;
	}

	internal static void ResetDomainProgress()
	{
		domainProgress = Progress.None;
	}

	internal static void ResetManagedProgress()
	{
		managedProgress = Progress.None;
	}

	/// <summary>
	/// Sets the failure message first, so that an exception thrown by RunDefaultAppDomainInit is
	/// reported as a default-appdomain failure.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static void InitializeDefaultDomain(LanguageSupport* a)
	{
		SetHandleString((StringRoot*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		RunDefaultAppDomainInit();
	}

	/// <summary>
	/// Records the unload-registration message before registering, so a failure in registration is
	/// reported with it.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void RegisterUnloadEvents(LanguageSupport* a)
	{
		SetHandleString((StringRoot*)a, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(OnDomainUnload);
	}

	[SecurityCritical]
	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs the exit callback and clears the managed and native startup flags. _cexit runs, and the
	/// native startup state is reset to uninitialized, only when CrtInitialized is set, so a second
	/// call skips them. The cookie argument is not read and the result is always 0.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int ExitCallback(void* cookie)
	{
		_exit_callback();
		ManagedStartupDone = false;
		if (CrtInitialized)
		{
			_cexit();
			__scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
			CrtInitialized = false;
		}
		NativeStartupDone = false;
		return 0;
	}

	/// <summary>
	/// Runs only after domain initialization and at most once. The Interlocked.Exchange on
	/// exitHandled lets the first caller through and turns away every later one.
	/// </summary>
	[SecurityCritical]
	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void OnDomainUnload(object A_0, EventArgs A_1)
	{
		if (domainInitialized != 0 && Interlocked.Exchange(ref exitHandled, 1) == 0)
		{
			// The decrement is captured before RunAppExitCallback, so the startup lock is released
			// after the callbacks only when this was the last counted load.
			bool flag = Interlocked.Decrement(ref ModuleInitCount) == 0;
			RunAppExitCallback();
			if (flag)
			{
				ReleaseStartupLockIfHeld();
			}
		}
	}

	/// <summary>
	/// Undoes the ModuleInitCount increment from a failed InitializeLanguageSupport and runs the
	/// exit callbacks. If this cleanup throws, the original failure and the new one are wrapped
	/// together by ThrowNestedModuleLoadException. The second catch covers thrown objects that are
	/// not System.Exception.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void CleanupAfterLoadFailure(LanguageSupport* a, System.Exception innerException)
	{
		try
		{
			bool flag = Interlocked.Decrement(ref ModuleInitCount) == 0;
			RunAppExitCallback();
			if (flag)
			{
				ReleaseStartupLockIfHeld();
			}
		}
		catch (System.Exception nestedException)
		{
			ThrowNestedModuleLoadException(innerException, nestedException);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	/// <summary>
	/// Allocates the GCHandle that stores the failure message; this must run before SetHandleString
	/// or GetHandleString touch the same LanguageSupport.
	/// </summary>
	[SecurityCritical]
	internal unsafe static LanguageSupport* CreateLanguageSupport(LanguageSupport* a)
	{
		AllocateHandle((StringRoot*)a);
		return a;
	}

	[SecurityCritical]
	internal unsafe static void DestroyLanguageSupport(LanguageSupport* a)
	{
		// Frees the message handle; any later Get or Set on the same LanguageSupport would read a
		// zeroed handle.
		FreeHandle((StringRoot*)a);
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void InitializeLanguageSupport(LanguageSupport* a)
	{
		// flag records whether ModuleInitCount was incremented, so the catch blocks only undo an
		// increment that actually happened.
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetHandleString((StringRoot*)a, "The C++ module failed to load.\n");
			// The increment and flag = true sit in the finally of a constrained region so they run
			// as a pair and cannot be split by an asynchronous abort between them.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref ModuleInitCount);
				flag = true;
			}
			// Later stages such as InitializeDefaultDomain and RegisterUnloadEvents overwrite the
			// message string, so GetHandleString in the catch blocks reports the last stage
			// reached.
			InitializeModuleParts(a);
		}
		catch (System.Exception innerException)
		{
			if (flag)
			{
				CleanupAfterLoadFailure(a, innerException);
			}
			ThrowModuleLoadException(GetHandleString((StringRoot*)a), innerException);
		}
		catch
		{
			if (flag)
			{
				CleanupAfterLoadFailure(a, null);
			}
			ThrowModuleLoadException(GetHandleString((StringRoot*)a), null);
		}
	}

	[SecuritySafeCritical]
	internal unsafe static string GetHandleString(StringRoot* a)
	{
		// The first 8 bytes of the StringRoot hold the GCHandle as a 64-bit integer; its Target is
		// cast to string.
		return (string)((GCHandle)new IntPtr(*(long*)a)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static StringRoot* SetHandleString(StringRoot* a, string t)
	{
		// Replaces the target of the existing handle without allocating a new one, so
		// AllocateHandle must have run first.
		GCHandle handle = (GCHandle)new IntPtr(*(long*)a);
		handle.Target = t;
		return a;
	}

	/// <summary>
	/// Frees the handle and writes 0 back, so the StringRoot no longer holds the freed value.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeHandle(StringRoot* a)
	{
		((GCHandle)new IntPtr(*(long*)a)).Free();
		*(long*)a = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static StringRoot* AllocateHandle(StringRoot* a)
	{
		// The handle starts with a null target; SetHandleString fills in the message afterwards.
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(long*)a = handle.ToInt64();
		return a;
	}

	/// <summary>
	/// Returns the stored lock handle boxed as a GCHandle, or null when lockHandle has not been
	/// set.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static ValueType GetLockHandle()
	{
		if (lockHandle != null)
		{
			return (ValueType)GCHandle.FromIntPtr(new IntPtr(lockHandle));
		}
		return null;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void SetLockObject(object value)
	{
		// lockHandle is cleared before the new object is stored through StoreValue.
		lockHandle = null;
		StoreValue(value);
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasLock()
	{
		int result;
		if (LookupStoredValue() == null)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void AddLockRef()
	{
		if (!HasLock())
		{
			SetLockObject(new object());
			lockCount = 0;
		}
		lockCount++;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ReleaseLockRef()
	{
		lockCount--;
		if (lockCount == 0)
		{
			ClearStoredValue();
		}
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool AcquireLock()
	{
		AddLockRef();
		return HasLock();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ReleaseLock()
	{
		ReleaseLockRef();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		bool flag = true;
		int result = 0;
		if (AcquireLock() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			__onexitbegin_m = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_m = __onexitbegin_m;
			__exit_list_size_m = 32uL;
			result = 1;
		}
		return result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static int _initatexit_app_domain()
	{
		bool flag = true;
		if (AcquireLock() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32uL;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetModuleHandle()
	{
		// Uses ThisModule's type to find the module whose metadata tokens ResolveFunctionPointer
		// resolves.
		return typeof(ThisModule).Module.ModuleHandle;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = GetModuleHandle();
		RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)(nint)methodToken);
		return (delegate*<void*>)methodHandle.GetFunctionPointer().ToPointer();
	}
}
