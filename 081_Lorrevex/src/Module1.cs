/*
 * Connects managed values from the Lorrevex runtime to native numerical solvers, and holds the
 * startup, shutdown and locking support for a mixed managed and native C++ module. Native entry
 * points are declared as unmanaged externs: the PDE and Radau solvers, linear algebra, allocators,
 * critical sections and C++ exception helpers. The managed helpers check arguments (TryGet*,
 * Require*, check_real), translate option values and size native buffers before those calls.
 * Managed objects reachable from native memory live in slots holding a GCHandle: Allocate* creates
 * the handle, Get* reads it, Set* retargets it and Free* releases it. Module load goes through
 * InitializeLanguageSupport, which raises ModuleInitCount and reports failures with the message in
 * the support slot. DomainUnload and Cleanup lower that count and run the exit callbacks, and the
 * _initatexit methods set up a reference-counted lock and encoded exit-callback tables.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Threading;

internal unsafe partial class Module1
{
    /// <summary>
    /// Reverses EncodePointer: a table start stored in encoded form, such as
    /// __onexitbegin_app_domain, has to pass through this before it is dereferenced.
    /// </summary>
    [DllImport("KERNEL32.dll", SetLastError = false, ThrowOnUnmappableChar = false)]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* DecodePointer(void* _Ptr);

    /// <summary>
    /// Both _initatexit methods store the exit-table start only in this encoded form, never as the
    /// raw address from AllocHGlobal.
    /// </summary>
    [DllImport("KERNEL32.dll", SetLastError = false, ThrowOnUnmappableChar = false)]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* EncodePointer(void* _Ptr);

    /// <summary>
    /// FixedAddressValueType keeps each of these statics at one fixed address. DomainUnload sets
    /// this field to 1 with Interlocked.Exchange, so only the first unload call runs the exit path;
    /// ResetUnloading puts it back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int unloading;

    /// <summary>
    /// One of four stage progress markers; each ResetStageNProgress method sets its matching field
    /// back to NotStarted.
    /// </summary>
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress stage1Progress;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress stage2Progress;

    /// <summary>
    /// DomainUnload does nothing while this is 0; ResetInitialized clears it.
    /// </summary>
    [FixedAddressValueType]
    internal static int initialized;

    /// <summary>
    /// Cleared by ResetDomainFlag.
    /// </summary>
    [FixedAddressValueType]
    internal static bool domainFlag;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress stage3Progress;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress stage4Progress;

    /// <summary>
    /// _initatexit_app_domain sets this equal to the begin pointer, so a new table holds no
    /// entries.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Holds a raw GCHandle value. GetLockHandle turns it back into a boxed GCHandle when it is
    /// non-null, and SetLockObject nulls it before storing a new lock object.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* lockHandle;

    /// <summary>
    /// Counts InitializeLock calls minus ReleaseLock calls; AddLockRef restarts it at 0 whenever it
    /// has to create a new lock object.
    /// </summary>
    [FixedAddressValueType]
    internal static int lockRefCount;

    /// <summary>
    /// Capacity of the app-domain table in entries; _initatexit_app_domain sets it to 32 to match
    /// the 256-byte block.
    /// </summary>
    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;

    /// <summary>
    /// Start of the app-domain exit table, kept encoded by EncodePointer.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// From here on each declaration carries MethodImplOptions.Unmanaged, so the call goes straight
    /// to native code with no managed body, and every pointer argument must stay valid for the
    /// whole call.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _invalid_parameter_noinfo_noreturn();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void pzextr(Efi.EfiCallContext* context, int index, double x, double* estimates, double* extrapolated, double* errors, int count);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* throwInfo);

    /// <summary>
    /// ResizeBuffer pairs this with the one-argument FreeArray: it frees the old block through
    /// FreeArray and gets the new one here.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void* AllocateArray(ulong size);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void delete(void* pointer, ulong size);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __std_exception_copy(__std_exception_data* source, __std_exception_data* destination);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void RaiseMessage(sbyte* message);

    /// <summary>
    /// The Allocate* helpers use this for blocks under 4096 bytes; larger blocks go through
    /// AllocateAligned.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void* @new(ulong size);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void FreeArray(void* pointer, ulong size);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void FreeArray(void* pointer);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __std_exception_destroy(__std_exception_data* data);

    /// <summary>
    /// The allocator externs work on an ImcAllocator; DestroyCallContext reaches AllocatorDestroy
    /// by treating a call context as one.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void* AllocatorAllocate(Efi.ImcAllocator* allocator, ulong size);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void MCADToNRdvector(double* vector, int low, int high, Efi.aMatrix* matrix, _MCADGetPrototypeTag* tag);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool pure_real(Efi.aMatrix* matrix);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void NRdvectorToMCAD(double* vector, int low, int high, Efi.aMatrix* matrix);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void AllocatorRelease(Efi.ImcAllocator* allocator, ulong size);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Efi.ImcAllocator* AllocatorConstruct(Efi.ImcAllocator* allocator);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void AllocatorDestroy(Efi.ImcAllocator* allocator);

    /// <summary>
    /// A critical section has to be set up with InitializeCriticalSection before Enter or Leave is
    /// used on it, and it ends with DeleteCriticalSection.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void LeaveCriticalSection(_RTL_CRITICAL_SECTION* section);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void EnterCriticalSection(_RTL_CRITICAL_SECTION* section);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void* memmove(void* destination, void* source, ulong count);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Efi.aRealMatrix* relax(Efi.EfiCallContext* context, Efi.aRealMatrix* first, Efi.aRealMatrix* second, Efi.aRealMatrix* third, Efi.aRealMatrix* fourth, Efi.aRealMatrix* fifth, Efi.aRealMatrix* sixth, Efi.aRealMatrix* seventh, double factor);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Efi.aRealMatrix* multigrid(Efi.EfiCallContext* context, Efi.aRealMatrix* matrix, uint cycles);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void MCADToNRdmatrix(double** target, int rowLow, int rowHigh, int colLow, int colHigh, Efi.aMatrix* matrix, _MCADGetPrototypeTag* tag);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void ludcmp(Efi.EfiCallContext* context, double** matrix, int size, int* index, double* sign);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void lubksb(double** matrix, int size, int* index, double* vector);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxDetectRethrow(void* exception);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __CxxUnregisterExceptionObject(void* frame, int state);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxExceptionFilter(void* exception, void* type, int adjustments, void* buildObject);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxRegisterExceptionObject(void* exception, void* frame);

    /// <summary>
    /// Standard CBLAS routine: for n elements it sets y to alpha times x plus y, stepping incX
    /// through x and incY through y.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void cblas_daxpy(int n, double alpha, double* x, int incX, double* y, int incY);

    /// <summary>
    /// Standard CBLAS routine: it sets y to alpha times A (or its transpose, per transpose) times
    /// x, plus beta times y; lda is the leading dimension of a in the given layout.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void cblas_dgemv(CBLAS_LAYOUT layout, CBLAS_TRANSPOSE transpose, int m, int n, double alpha, double* a, int lda, double* x, int incX, double beta, double* y, int incY);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* section);

    /// <summary>
    /// Each Pdae* extern takes the PdaeSolver1d pointer first. Most setters and getters return an
    /// int status, while the flag getter, the step getter and the first four count getters write
    /// through a pointer and return nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void PdaeGetFlag(PdaeSolver1d* solver, bool* value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeGetArray1(PdaeSolver1d* solver, double** values);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeGetArray2(PdaeSolver1d* solver, double** values);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeGetArray3(PdaeSolver1d* solver, double** values);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeGetArray4(PdaeSolver1d* solver, double** values);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeGetValue1(PdaeSolver1d* solver, double* value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeGetValue2(PdaeSolver1d* solver, double* value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void PdaeGetNextStep(PdaeSolver1d* solver, PdaeSolver1d.eNextStep* step);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void PdaeGetCount1(PdaeSolver1d* solver, int* count);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void PdaeGetCount2(PdaeSolver1d* solver, int* count);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void PdaeGetCount3(PdaeSolver1d* solver, int* count);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void PdaeGetCount4(PdaeSolver1d* solver, int* count);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeGetCount5(PdaeSolver1d* solver, int* count);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeGetResults(PdaeSolver1d* solver, double* time, double** values, double*** table, int* rows, int* cols);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetInt1(PdaeSolver1d* solver, int value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetInt2(PdaeSolver1d* solver, int value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetInt3(PdaeSolver1d* solver, int value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetInt4(PdaeSolver1d* solver, int value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetIntPair1(PdaeSolver1d* solver, int first, int second);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetIntPair2(PdaeSolver1d* solver, int first, int second);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetInt5(PdaeSolver1d* solver, int value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetIntPair3(PdaeSolver1d* solver, int first, int second);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetIndexedReal(PdaeSolver1d* solver, int index, double value);

    /// <summary>
    /// SetBoundaryConditions below calls this once per matrix row, passing side 0 and the row as
    /// index.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetBoundaryConditions(PdaeSolver1d* solver, int side, int index, PdaeSolver1d.eBoundaryConditions left, PdaeSolver1d.eBoundaryConditions right);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetReal1(PdaeSolver1d* solver, double value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetReal2(PdaeSolver1d* solver, double value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetReal3(PdaeSolver1d* solver, double value);

    /// <summary>
    /// translate_spatial_approx produces the value passed in here.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetSpatialApprox(PdaeSolver1d* solver, PdaeSolver1d.eApproxSpatialDeriv approx);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetReals1(PdaeSolver1d* solver, double* values);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetReal4(PdaeSolver1d* solver, double value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetReals2(PdaeSolver1d* solver, double* values);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetReals3(PdaeSolver1d* solver, double* values);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetReals4(PdaeSolver1d* solver, double* values);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetReals5(PdaeSolver1d* solver, double* values);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void PdaeSetFlag(PdaeSolver1d* solver, [MarshalAs(UnmanagedType.U1)] bool value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeSetReal5(PdaeSolver1d* solver, double value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern PdaeSolver1d* PdaeConstruct(PdaeSolver1d* solver);

    /// <summary>
    /// Counterpart of PdaeConstruct for the same solver memory.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void PdaeDestroy(PdaeSolver1d* solver);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int PdaeRun(PdaeSolver1d* solver);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void InitializeCriticalSection(_RTL_CRITICAL_SECTION* section);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void RaiseError(sbyte* message, ulong code);

    /// <summary>
    /// The Radau* externs follow the Pdae* pattern for a Radau5Base: RadauConstruct and
    /// RadauDestroy bracket its use, and every setter and getter takes the solver pointer first.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void RadauDestroy(Radau5Base* solver);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern Radau5Base* RadauConstruct(Radau5Base* solver);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauRun(Radau5Base* solver);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauSetFlag(Radau5Base* solver, [MarshalAs(UnmanagedType.U1)] bool value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauSetEntry(Radau5Base* solver, int row, int col, double value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauSetIndexedReal1(Radau5Base* solver, int index, double value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauSetReal1(Radau5Base* solver, double value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauSetReal2(Radau5Base* solver, double value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauSetIndexedReal2(Radau5Base* solver, int index, double value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauGetArray(Radau5Base* solver, double** values);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void RadauGetCount(Radau5Base* solver, int* count);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauGetReal(Radau5Base* solver, double* value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauGetRealPair(Radau5Base* solver, double* first, double* second);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauGetValuesAt(Radau5Base* solver, double x, double** values);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauSetInt1(Radau5Base* solver, int value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauSetReal3(Radau5Base* solver, double value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauSetIndexedReal3(Radau5Base* solver, int index, double value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauSetIndexedReal4(Radau5Base* solver, int index, double value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauSetInt2(Radau5Base* solver, int value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauSetInt3(Radau5Base* solver, int value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int RadauSetInt4(Radau5Base* solver, int value);

    /// <summary>
    /// Every argument, scalars included, is passed by pointer, and the double result comes back
    /// directly.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern double contr5_(int* index, double* x, double* cont, int* length);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* pointers);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void** __current_exception_context();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void** __current_exception();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void* _getFiberPtrId();

    /// <summary>
    /// DomainExitCallback calls this only while CrtInitialized is set.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint milliseconds);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void abort();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    /// <summary>
    /// The ulong code is narrowed to uint before it is raised, so callers passing ulong.MaxValue
    /// hand 4294967295 to AppException.Raise, while is_num's code 9 passes through unchanged.
    /// Callers still return a value after this call, so they go on if Raise returns.
    /// </summary>
    internal static void RaiseError(string message, ulong code)
    {
        Mpl.Run.AppException.Raise(message, (uint)code);
    }

    internal static void DisposeNotCopyable(NotCopyable* value)
    {
    }

    /// <summary>
    /// Classifies a double for conversion to int: it returns 2 above int.MaxValue, 3 below
    /// int.MinValue, 1 when the value is not close enough to a whole number, and 0 otherwise. For
    /// example, 3e9 gives 2, -3e9 gives 3, 7.0 gives 0 and 0 gives 0.
    /// </summary>
    internal static int CheckIntegerValue(double value)
    {
        if (value > 2.147483647e+09)
        {
            return 2;
        }

        if (value < -2.147483648e+09)
        {
            return 3;
        }

        // A nonzero value with magnitude under 1, such as 0.5 or -0.5, is reported as 1 here,
        // before the general test.
        if ((int)Math.Floor(Math.Abs(value)) == 0 && value != 0d)
        {
            return 1;
        }

        // Adding 0.1 before Floor pulls values just under a whole number up to it: 2.99999999999
        // gives Floor(3.09999999999) = 3 and a difference near 1e-11, so 0. Values just above a
        // whole number pass too, since 3.00000000001 floors to 3. But 2.5 gives Floor(2.6) = 2 and
        // a difference of 0.5, and 2.95 gives Floor(3.05) = 3 and a difference of 0.05, so both
        // return 1.
        if (Math.Abs(value - Math.Floor(value + 0.1)) > 1e-10)
        {
            return 1;
        }

        return 0;
    }

    internal static unsafe void delete(void* pointer, Efi.ImcAllocator* allocator, Efi.gc.Value value)
    {
    }

    /// <summary>
    /// Reinterprets the context pointer as the allocator at its start, so the context has to begin
    /// with an ImcAllocator; nothing else in the context is touched here.
    /// </summary>
    internal static unsafe void DestroyCallContext(Efi.EfiCallContext* context)
    {
        AllocatorDestroy((Efi.ImcAllocator*)context);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryGetReal(object v, Efi.Error.z* test, double* ret)
    {
        double value;
        // A non-null v is cast straight to DimVal, so an object of another type throws
        // InvalidCastException instead of returning false. A null v or a DimVal whose IsReal is 0
        // returns false and leaves *ret alone.
        if (v != null && ((Lorrevex.DimVal)v).IsReal != 0)
        {
            value = ((Lorrevex.DimVal)v).asReal();
        }
        else
        {
            return false;
        }

        // ret may be null, in which case the method only reports whether v holds a real.
        if (ret != null)
        {
            *ret = value;
        }

        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryGetNumber(object v, ref Efi.Error.w test, ref Lorrevex.NumVal ret)
    {
        // Unlike is_num, this accepts a NumVal whatever its Data.ip; ret keeps its earlier value
        // when v is not a NumVal.
        Lorrevex.NumVal number = v as Lorrevex.NumVal;
        if (number is null)
        {
            return false;
        }

        ret = number;
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNumber(object v)
    {
        return v is Lorrevex.NumVal;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryGetMixedRealMatrix(object v, ref Lorrevex.MatVal ret)
    {
        // Both tests must pass, being a MatVal and having IsRealMatrixMixed; on either failure ret
        // keeps its earlier value.
        Lorrevex.MatVal matrix = v as Lorrevex.MatVal;
        if (matrix is null)
        {
            return false;
        }

        if (!matrix.IsRealMatrixMixed)
        {
            return false;
        }

        ret = matrix;
        return true;
    }

    [SecuritySafeCritical]
    internal static unsafe ODEFuncWrap GetFuncWrap(aw* slot)
    {
        IntPtr pointer = new IntPtr(*(long*)slot);
        GCHandle handle = (GCHandle)pointer;
        return (ODEFuncWrap)handle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe ODEFuncWrap GetFuncWrapTarget(aw* slot)
    {
        IntPtr pointer = new IntPtr(*(long*)slot);
        GCHandle handle = (GCHandle)pointer;
        return (ODEFuncWrap)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe aw* SetFuncWrap(aw* slot, ODEFuncWrap t)
    {
        IntPtr pointer = new IntPtr(*(long*)slot);
        GCHandle handle = (GCHandle)pointer;
        handle.Target = t;
        return slot;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeFuncWrap(aw* slot)
    {
        IntPtr pointer = new IntPtr(*(long*)slot);
        GCHandle handle = (GCHandle)pointer;
        handle.Free();
        *(long*)slot = 0;
    }

    /// <summary>
    /// The limit 2305843009213693951 is ulong.MaxValue / 8, the largest count whose byte size
    /// (count × 8) still fits in a ulong; any larger count goes to ThrowVectorTooLong before the
    /// multiplication.
    /// </summary>
    internal static unsafe holdOnToFuncWrap** AllocateFuncWrapArray(std.az* allocator, ulong _Count)
    {
        if (_Count > 2305843009213693951ul)
        {
            ThrowVectorTooLong();
        }

        ulong byteCount = _Count * 8ul;
        void* block;
        // A zero count yields null rather than a zero-length block. At 4096 bytes or more the
        // block comes from AllocateAligned: 600 entries are 4800 bytes and take that path, while
        // 100 entries are 800 bytes and use @new.
        if (byteCount == 0ul)
        {
            block = null;
        }
        else if (byteCount >= 4096ul)
        {
            block = AllocateAligned(byteCount);
        }
        else
        {
            block = @new(byteCount);
        }

        return (holdOnToFuncWrap**)block;
    }

    /// <summary>
    /// Reports the same count limit that AllocateFuncWrapArray enforces.
    /// </summary>
    internal static unsafe ulong FuncWrapArrayMaxSize(std.ax* allocator)
    {
        return 2305843009213693951ul;
    }

    internal static unsafe holdOnToFuncWrap*** CopyFuncWrapRange(holdOnToFuncWrap*** _First, holdOnToFuncWrap*** _Last, holdOnToFuncWrap*** _Dest)
    {
        // Forwards to MoveFuncWrapRange, so copying and moving a range take the same path here.
        return MoveFuncWrapRange(_First, _Last, _Dest);
    }

    /// <summary>
    /// Same limit, zero case and size split as AllocateFuncWrapArray, but typed as a table of entry
    /// pointers.
    /// </summary>
    internal static unsafe holdOnToFuncWrap*** AllocateFuncWrapTable(std.ba* allocator, ulong _Count)
    {
        if (_Count > 2305843009213693951ul)
        {
            ThrowVectorTooLong();
        }

        ulong byteCount = _Count * 8ul;
        void* block;
        if (byteCount == 0ul)
        {
            block = null;
        }
        else if (byteCount >= 4096ul)
        {
            block = AllocateAligned(byteCount);
        }
        else
        {
            block = @new(byteCount);
        }

        return (holdOnToFuncWrap***)block;
    }

    internal static unsafe holdOnToFuncWrap*** MoveFuncWrapRange(holdOnToFuncWrap*** _First, holdOnToFuncWrap*** _Last, holdOnToFuncWrap*** _Dest)
    {
        return lb(_First, _Last, _Dest);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryGetRealMatrix(object v, ref Lorrevex.MatVal ret)
    {
        // Same pattern as TryGetMixedRealMatrix, but the test is IsRealMatrix.
        Lorrevex.MatVal matrix = v as Lorrevex.MatVal;
        if (matrix is null)
        {
            return false;
        }

        if (!matrix.IsRealMatrix)
        {
            return false;
        }

        ret = matrix;
        return true;
    }

    internal static Lorrevex.MatVal RequireRealMatrix(object v, uint param, string msg, ref Efi.Error.ab test)
    {
        // matrix starts as null and TryGetRealMatrix leaves it unchanged on failure, so the result
        // is null if RaiseError returns instead of throwing.
        Lorrevex.MatVal matrix = null;
        if (!TryGetRealMatrix(v, ref matrix))
        {
            RaiseError(msg, param);
        }

        return matrix;
    }

    /// <summary>
    /// Has three outcomes: a NumVal whose Data.ip is 0 is returned; a value whose IsString text
    /// equals "NA" gives null; anything else raises "invalid bc_func matrix" with code 9. A NumVal
    /// with a nonzero Data.ip falls through to the DimVal cast, and obj must be non-null for
    /// IsString to be read.
    /// </summary>
    internal static Lorrevex.NumVal is_num(object obj)
    {
        Lorrevex.NumVal number = obj as Lorrevex.NumVal;
        if (number is not null && number.Data.ip == 0d)
        {
            return number;
        }

        string text = ((Lorrevex.DimVal)obj).IsString;
        if (text != null && text.Equals("NA"))
        {
            return null;
        }

        RaiseError("invalid bc_func matrix", 9ul);
        return null;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryGetMatrix(object v, ref Efi.Error.ab test, ref Lorrevex.MatVal ret)
    {
        // Any MatVal passes here, with no real or mixed check, unlike TryGetRealMatrix and
        // TryGetMixedRealMatrix.
        Lorrevex.MatVal matrix = v as Lorrevex.MatVal;
        if (matrix is null)
        {
            return false;
        }

        ret = matrix;
        return true;
    }

    /// <summary>
    /// The check is delegated to TryGetMixedRealMatrix, not TryGetMatrix. The result is null after the error is
    /// raised.
    /// </summary>
    internal static Lorrevex.MatVal RequireMatrix(object v, uint param, string msg, ref Efi.Error.ab test)
    {
        Lorrevex.MatVal matrix = null;
        if (!TryGetMixedRealMatrix(v, ref matrix))
        {
            RaiseError(msg, param);
        }

        return matrix;
    }

    /// <summary>
    /// Only the low 5 bits of the first int in options change: &amp; -32 clears them and v &amp; 31
    /// supplies the new bits, so a v above 31 wraps. Example: with the field at 679 and v = 40, 679
    /// &amp; -32 gives 672, 40 &amp; 31 gives 8, and the field becomes 680.
    /// </summary>
    internal static unsafe void SetPdeOptionField(pdeOptions* options, ushort v)
    {
        *(int*)options = *(int*)options & -32;
        *(int*)options = *(int*)options | v & 31;
    }

    /// <summary>
    /// A rows or cols of -1 places no requirement on that dimension; size_error_msg is raised only
    /// for a real matrix of the wrong size.
    /// </summary>
    internal static unsafe Lorrevex.MatVal check_real(object v, int rows, int cols, sbyte* size_error_msg)
    {
        Lorrevex.MatVal matrix = v as Lorrevex.MatVal;
        if (matrix is not null)
        {
            // An empty MatVal is accepted before the IsRealMatrix test, but only when rows is -1.
            if (matrix.Rows == 0 && rows == -1)
            {
                return matrix;
            }

            if (matrix.IsRealMatrix)
            {
                // Each dimension is compared only when it is not -1. For example, rows 3 against a
                // 4-row matrix raises the error, while rows -1 with cols 2 checks the columns
                // alone.
                if (rows != -1 && matrix.Rows != rows || cols != -1 && matrix.Cols != cols)
                {
                    RaiseError(size_error_msg, ulong.MaxValue);
                }

                return matrix;
            }
        }

        // A scalar NumVal is accepted wherever a 1×1 result fits, and is wrapped into a new
        // one-element MatVal built from Data.rp. A MatVal that is not real also reaches this point
        // and, not being a NumVal, falls through to the final error.
        Lorrevex.NumVal number = v as Lorrevex.NumVal;
        if (number is not null && (rows == -1 || rows == 1) && (cols == -1 || cols == 1))
        {
            double[] values = new double[1];
            values[0] = number.Data.rp;
            return new Lorrevex.MatVal(values);
        }

        // Returns null if RaiseError does not throw.
        RaiseError("PdeRealMatrixExpected", ulong.MaxValue);
        return null;
    }

    /// <summary>
    /// Maps 0 to Approx3, 1 to Approx1, 2 to Approx2 and 3 to Approx4. Any other value raises an
    /// error and, if that returns, also yields Approx4.
    /// </summary>
    internal static PdaeSolver1d.eApproxSpatialDeriv translate_spatial_approx(ushort spatial_approx)
    {
        switch (spatial_approx)
        {
            case 0:
                return PdaeSolver1d.eApproxSpatialDeriv.Approx3;
            case 1:
                return PdaeSolver1d.eApproxSpatialDeriv.Approx1;
            case 2:
                return PdaeSolver1d.eApproxSpatialDeriv.Approx2;
            case 3:
                // Case 3 breaks out to the shared Approx4 return below.
                break;
            default:
                RaiseError("pde: unknown spatial approx", ulong.MaxValue);
                break;
        }

        return PdaeSolver1d.eApproxSpatialDeriv.Approx4;
    }

    internal static unsafe void SetBoundaryConditions(bj* solverHolder, object vec)
    {
        Lorrevex.MatVal matrix = vec as Lorrevex.MatVal;
        // Only a MatVal with exactly two columns is accepted; with 0 rows the loop makes no solver
        // call.
        if (matrix is not null && matrix.Cols == 2)
        {
            for (int row = 0; row < matrix.Rows; row++)
            {
                // A row's second value sits Anr entries after its first in m_rarr, and both
                // positions are shifted by m_offset.
                double left = matrix.m_rarr[matrix.m_offset + row];
                int index = matrix.Anr + matrix.m_offset + row;
                double right = matrix.m_rarr[index];
                // 1e-10 is added before truncating to int so that a code stored as 1.99999999999
                // becomes 2, not 1. The solver pointer is read from the holder's first field on
                // every row.
                PdaeSetBoundaryConditions(*(PdaeSolver1d**)solverHolder, 0, row, (PdaeSolver1d.eBoundaryConditions)(int)(left + 1e-10), (PdaeSolver1d.eBoundaryConditions)(int)(right + 1e-10));
            }
        }
        else
        {
            RaiseError("expected n by 2 matrix", ulong.MaxValue);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool RadauWrapperReady(RadauWrapperBase* wrapper)
    {
        return true;
    }

    internal static unsafe void DestroyVector(std.bk* vector)
    {
        mv(vector);
    }

    /// <summary>
    /// The old block is freed first, so its contents are not kept and any pointer into it is stale
    /// afterwards.
    /// </summary>
    internal static unsafe void ResizeBuffer(o* buffer, int n)
    {
        FreeArray(*(void**)buffer);
        double* data;
        if (n != 0)
        {
            // n is converted to ulong, so a negative n becomes a huge count. Counts over
            // ulong.MaxValue / 8 request ulong.MaxValue bytes instead of overflowing the
            // multiplication. Example: n = 10 asks for 80 bytes, and n = 0 stores null.
            ulong count = (ulong)(n);
            ulong size;
            if (count <= 2305843009213693951ul)
            {
                size = count * 8;
            }
            else
            {
                size = unchecked((ulong)(-1));
            }
            data = (double*)(AllocateArray(size));
        }
        else
        {
            data = null;
        }
        *(double**)buffer = data;
    }

    [SecuritySafeCritical]
    internal static unsafe Mpl.Run.Function GetFunction(bl* slot)
    {
        // Same slot pattern as GetFuncWrap, with an Mpl.Run.Function target.
        IntPtr pointer = new IntPtr(*(long*)slot);
        GCHandle handle = (GCHandle)pointer;
        return (Mpl.Run.Function)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe bl* SetFunction(bl* slot, Mpl.Run.Function t)
    {
        IntPtr pointer = new IntPtr(*(long*)slot);
        GCHandle handle = (GCHandle)pointer;
        // Retargets the existing handle; the slot value itself does not change.
        handle.Target = t;
        return slot;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeFunction(bl* slot)
    {
        IntPtr pointer = new IntPtr(*(long*)slot);
        GCHandle handle = (GCHandle)pointer;
        // Frees the handle and zeroes the slot, as FreeFuncWrap does.
        handle.Free();
        *(long*)slot = 0;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe bl* AllocateFunctionHandle(bl* slot)
    {
        // Allocates a normal GCHandle with a null target and writes its value into the slot,
        // overwriting whatever the slot held. SetFunction then fills the target, and FreeFunction
        // releases it.
        IntPtr pointer = (nint)GCHandle.Alloc(null!);
        *(void**)slot = pointer.ToPointer();
        return slot;
    }

    internal static unsafe void DestroyRange(double* _First, double* _Last, std.bm* _Al)
    {
    }

    internal static unsafe ulong VectorMaxSize(std.bk* vector)
    {
        // Same limit as FuncWrapArrayMaxSize: the largest count of 8-byte elements whose byte size
        // fits in a ulong.
        return 2305843009213693951ul;
    }

    /// <summary>
    /// Same limit, zero case and 4096-byte split as AllocateFuncWrapArray, returning the block as
    /// doubles.
    /// </summary>
    internal static unsafe double* AllocateDoubles(std.bm* allocator, ulong _Count)
    {
        if (_Count > 2305843009213693951ul)
        {
            ThrowVectorTooLong();
        }

        ulong byteCount = _Count * 8ul;
        void* block;
        if (byteCount == 0ul)
        {
            block = null;
        }
        else if (byteCount >= 4096ul)
        {
            block = AllocateAligned(byteCount);
        }
        else
        {
            block = @new(byteCount);
        }

        return (double*)block;
    }

    internal static int stspjac_(int* neq, double* t, double* y, int* ml, int* mu, double* pd, int* nrowpd)
    {
        return 0;
    }

    internal static void ThrowNestedLoadException(Exception innerException, Exception nestedException)
    {
        // Cleanup uses this when the exit callbacks fail while a load is already failing, so both
        // exceptions are kept.
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowLoadException(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    internal static void ThrowLoadException(string errorMessage, Exception innerException)
    {
        // InitializeLanguageSupport throws this with the text last stored by SetMessage and the
        // exception it caught.
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    internal static void RegisterUnloadHandler(EventHandler handler)
    {
        // RegisterUnloadEvents passes DomainUnload through here.
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        // Returns false when __scrt_native_dllmain_reason is 0 or 1, and true for every other
        // value.
        uint reason = __scrt_native_dllmain_reason;
        switch (reason)
        {
            case 0:
            case 1:
                return false;
        }

        return true;
    }

    [SecuritySafeCritical]
    internal static int DomainCallbackNoOp(void* cookie)
    {
        // Ignores cookie and returns 0.
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsNativeInitialization()
    {
        // True when the managed check applies and managed startup is not done. Otherwise true only
        // when the native check applies, native startup is not done and the native state is still
        // uninitialized.
        return CheckManagedStartup() && !ManagedStartupDone
            || CheckNativeStartup() && !NativeStartupDone && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDomainInitialized()
    {
        return LoadComplete;
    }

    internal static void ResetInitialized()
    {
        // Each Reset method from here down sets one field back to its starting value and nothing
        // else.
        initialized = 0;
    }

    internal static void ResetUnloading()
    {
        unloading = 0;
    }

    internal static void ResetDomainFlag()
    {
        domainFlag = false;
    }

    internal static void ResetStage3Progress()
    {
        stage3Progress = CrtImplementationDetails.Progress.NotStarted;
    }

    internal static void ResetStage1Progress()
    {
        stage1Progress = CrtImplementationDetails.Progress.NotStarted;
    }

    internal static void ResetStage4Progress()
    {
        stage4Progress = CrtImplementationDetails.Progress.NotStarted;
    }

    internal static void ResetStage2Progress()
    {
        stage2Progress = CrtImplementationDetails.Progress.NotStarted;
    }

    [SecuritySafeCritical]
    internal static unsafe void InitializeDefaultDomain(CrtImplementationDetails.LanguageSupport* support)
    {
        // The message is set before RunDefaultAppDomainInit, so if that throws, the text
        // GetMessage reads from the support slot names this step.
        SetMessage((StringRoot*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        RunDefaultAppDomainInit();
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void RegisterUnloadEvents(CrtImplementationDetails.LanguageSupport* support)
    {
        // As in InitializeDefaultDomain, the message is stored first so a failure while
        // registering DomainUnload reports this step.
        SetMessage((StringRoot*)support, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUnloadHandler(new EventHandler(DomainUnload));
    }

    [SecurityCritical]
    internal static void RunAppExitCallbacks()
    {
        // DomainUnload and Cleanup call this right after lowering ModuleInitCount.
        _app_exit_callback();
    }

    /// <summary>
    /// Resets the native startup state to uninitialized only if CrtInitialized was set. This lets a
    /// later load initialize again.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int DomainExitCallback(void* cookie)
    {
        // _exit_callback runs before any startup flag is cleared.
        _exit_callback();
        ManagedStartupDone = false;
        if (CrtInitialized)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            CrtInitialized = false;
        }

        // NativeStartupDone is cleared whether or not the native side was initialized.
        NativeStartupDone = false;
        return 0;
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [PrePrepareMethod]
    internal static void DomainUnload(object sender, EventArgs args)
    {
        // Both tests must pass: initialized must be nonzero, and because Exchange returns the old
        // value of unloading, only the first caller sees 0; later calls do nothing.
        if (initialized != 0 && Interlocked.Exchange(ref unloading, 1) == 0)
        {
            // The count is decremented before the exit callbacks run. Only the caller that brings
            // it to zero goes on to call ReleaseStartupLockIfHeld.
            bool lastReference = Interlocked.Decrement(ref ModuleInitCount) == 0;
            RunAppExitCallbacks();
            if (lastReference)
            {
                ReleaseStartupLockIfHeld();
            }
        }
    }

    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal static unsafe void Cleanup(CrtImplementationDetails.LanguageSupport* support, Exception innerException)
    {
        // Same decrement and exit-callback steps as DomainUnload, without the unloading guard. Any
        // exception they raise is rethrown as a nested load exception holding both innerException
        // and the new one.
        try
        {
            bool lastReference = Interlocked.Decrement(ref ModuleInitCount) == 0;
            RunAppExitCallbacks();
            if (lastReference)
            {
                ReleaseStartupLockIfHeld();
            }
        }
        catch (Exception ex)
        {
            ThrowNestedLoadException(innerException, ex);
        }
    }

    [SecurityCritical]
    internal static unsafe CrtImplementationDetails.LanguageSupport* ConstructLanguageSupport(CrtImplementationDetails.LanguageSupport* support)
    {
        AllocateMessage((StringRoot*)support);
        return support;
    }

    [SecurityCritical]
    internal static unsafe void DestroyLanguageSupport(CrtImplementationDetails.LanguageSupport* support)
    {
        FreeMessage((StringRoot*)support);
    }

    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal static unsafe void InitializeLanguageSupport(CrtImplementationDetails.LanguageSupport* support)
    {
        // counted records whether ModuleInitCount was raised, so Cleanup, which lowers it, runs
        // only to match an increment.
        bool counted = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetMessage((StringRoot*)support, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The empty try with the increment in its finally makes raising the count and setting
            // counted one constrained region, which is not interrupted between the two steps.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref ModuleInitCount);
                counted = true;
            }

            InitializeModuleParts(support);
        }
        catch (Exception ex)
        {
            if (counted)
            {
                Cleanup(support, ex);
            }

            // The load exception carries whatever SetMessage stored last, so a failure inside
            // InitializeModuleParts reports the most recently set step message.
            ThrowLoadException(GetMessage((StringRoot*)support), ex);
        }
    }

    [SecuritySafeCritical]
    internal static unsafe string GetMessage(StringRoot* slot)
    {
        // Same GCHandle slot pattern for strings. AllocateMessage creates the handle, SetMessage
        // retargets it, this reads it, and FreeMessage frees it; ConstructLanguageSupport and
        // DestroyLanguageSupport wrap the first and last.
        IntPtr pointer = new IntPtr(*(long*)slot);
        GCHandle handle = (GCHandle)pointer;
        return (string)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe StringRoot* SetMessage(StringRoot* slot, string t)
    {
        IntPtr pointer = new IntPtr(*(long*)slot);
        GCHandle handle = (GCHandle)pointer;
        handle.Target = t;
        return slot;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeMessage(StringRoot* slot)
    {
        IntPtr pointer = new IntPtr(*(long*)slot);
        GCHandle handle = (GCHandle)pointer;
        handle.Free();
        *(long*)slot = 0;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe StringRoot* AllocateMessage(StringRoot* slot)
    {
        IntPtr pointer = (nint)GCHandle.Alloc(null!);
        *(void**)slot = pointer.ToPointer();
        return slot;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ValueType GetLockHandle()
    {
        // Returns a boxed GCHandle rebuilt from lockHandle, or null when lockHandle is null;
        // SetLockObject always nulls it.
        if (lockHandle != null)
        {
            IntPtr pointer = new IntPtr(lockHandle);
            return GCHandle.FromIntPtr(pointer);
        }

        return null!;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void SetLockObject(object value)
    {
        lockHandle = null;
        StoreValue(value);
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLockInitialized()
    {
        // True when LookupStoredValue has a non-null object, whatever lockRefCount holds.
        return LookupStoredValue() != null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void AddLockRef()
    {
        // The first call creates a new lock object and restarts the count, so the first
        // InitializeLock leaves lockRefCount at 1 and each later call adds 1.
        if (!IsLockInitialized())
        {
            SetLockObject(new object());
            lockRefCount = 0;
        }

        lockRefCount = lockRefCount + 1;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void ReleaseLockRef()
    {
        // When the count reaches zero, ClearStoredValue is called. Releasing more times than
        // references were added drives the count negative.
        lockRefCount = lockRefCount + -1;
        if (lockRefCount == 0)
        {
            ClearStoredValue();
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void EnterLock()
    {
        // If no lock object is stored, Monitor.Enter receives null and throws
        // ArgumentNullException; TryEnterLock is the form that checks first.
        Monitor.Enter(LookupStoredValue());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ExitLock()
    {
        // Must run on the thread that entered the lock, since Monitor.Exit throws for any other
        // thread.
        Monitor.Exit(LookupStoredValue());
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterLock()
    {
        // Returns false without locking when no lock object exists; a true result must be matched
        // by ExitLock or TryExitLock on the same thread.
        bool entered = default!;
        if (IsLockInitialized())
        {
            EnterLock();
            entered = true;
        }

        return entered;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitLock()
    {
        bool exited = default!;
        if (IsLockInitialized())
        {
            ExitLock();
            exited = true;
        }

        return exited;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool InitializeLock()
    {
        // Adds a reference and reports whether a lock object exists afterward; each call should be
        // matched by a ReleaseLock.
        AddLockRef();
        return IsLockInitialized();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ReleaseLock()
    {
        // Drops one reference; the lock object is cleared once the count reaches zero.
        ReleaseLockRef();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        bool expected = true;
        int result = 0;
        // Returns 1 only when InitializeLock succeeds; _initatexit_app_domain returns 1 in every
        // case.
        if (InitializeLock() == expected)
        {
            // 256 bytes hold 32 eight-byte function pointers, which is why the size is set to 32.
            // Begin equals end, so the table starts empty.
            IntPtr heap = Marshal.AllocHGlobal(256);
            __onexitbegin_m = (delegate*<void>*)EncodePointer(heap.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size_m = 32;
            result = 1;
        }

        return result;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe int _initatexit_app_domain()
    {
        bool expected = true;
        if (InitializeLock() == expected)
        {
            // Same table setup as _initatexit_m, but it fills the app-domain fields.
            IntPtr heap = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(heap.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32;
        }

        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        // The module that defines ThisModule; ResolveMethodPointer resolves its tokens against it.
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        IntPtr pointer;
        RuntimeMethodHandle method;
        ModuleHandle module = GetThisModuleHandle();
        // The incoming pointer is never called. Its value is narrowed to an int and resolved as a
        // method token in this module, and the method's native entry point is returned. A value
        // that is not a method token of this module makes ResolveMethodHandle throw.
        method = module.ResolveMethodHandle((int)(nint)methodToken);
        pointer = method.GetFunctionPointer();
        return (delegate*<void*>)pointer.ToPointer();
    }
}
