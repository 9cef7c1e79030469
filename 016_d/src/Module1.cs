/*
 * Connects managed code to native memory, the C runtime and the knitro.dll solver API. A
 * ModelEvaluator, a ModelAnalyzer or a load-error string is kept reachable from a native struct by
 * storing a GCHandle value in the struct's first eight bytes. That handle is created with a null
 * target, then retargeted and read, and finally freed and zeroed. Solver inputs pass through
 * checks that turn bad shapes into raised errors, and solver status codes map to success or a
 * named error. LoadModule records a stage message and counts itself in ModuleInitCount; on failure
 * it undoes the count and throws a ModuleLoadException carrying the last message, and
 * OnProcessExit later does the matching teardown, guarded so one caller runs it.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using Mpl.Run;

internal unsafe partial class Module1
{
    /// <summary>
    /// The bad_alloc is handed on through its std.exception view, and RaiseBadArrayLength funnels
    /// into here too, so both allocation failures end on the same call.
    /// </summary>
    internal static void RaiseBadAlloc(std.bad_alloc* exception)
    {
        db((std.exception*)exception);
    }
    internal static void RaiseBadArrayLength(std.bad_array_new_length* exception)
    {
        // bad_array_new_length is cast to bad_alloc so it takes the same path as a plain
        // allocation failure.
        RaiseBadAlloc((std.bad_alloc*)exception);
    }
    /// <summary>
    /// The ulong code is narrowed to uint, which keeps its low 32 bits; every caller in this class
    /// passes ulong.MaxValue, which becomes uint.MaxValue, 4294967295.
    /// </summary>
    internal static void RaiseError(string message, ulong code)
    {
        AppException.Raise(message, (uint)code);
    }
    internal static void NoOp(NotCopyable* a)
    {
    }
    /// <summary>
    /// Replaces the buffer held in the handle's first pointer slot with a fresh one of count
    /// doubles. The old buffer is released first, so any earlier pointer into it is invalid after
    /// the call. A count of 0 leaves the slot null.
    /// </summary>
    internal static void AllocateDoubleArray(ArrayHandle* handle, int count)
    {
        ReleaseMemory(*(void**)handle);
        double* buffer;
        if (count != 0)
        {
            ulong length = (ulong)count;
            ulong size;
            // 2305843009213693951 is ulong.MaxValue / 8, the largest length whose byte size still
            // fits, so count 1000 gives 8000 bytes. Longer lengths saturate to ulong.MaxValue
            // instead of wrapping to a small size; this includes any negative count, which
            // converts to a value near 2^64.
            if (length <= 2305843009213693951ul)
            {
                size = length * 8ul;
            }
            else
            {
                size = ulong.MaxValue;
            }
            buffer = (double*)AllocateMemory(size);
        }
        else
        {
            buffer = null;
        }
        *(double**)handle = buffer;
    }
    /// <summary>
    /// Reads the GCHandle stored as a 64-bit value at the start of the handle and returns its
    /// target as a ModelEvaluator. The slot must come from CreateEvaluatorHandle and not yet be
    /// freed, because GCHandle.FromIntPtr rejects a zero pointer. A target of another type makes
    /// the cast throw, and a null target comes back as null.
    /// </summary>
    [SecuritySafeCriticalAttribute]
    internal static ModelEvaluator GetEvaluator(EvaluatorHandle* handle)
    {
        nint ptr = new IntPtr(*(long*)handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(ptr);
        return (ModelEvaluator)gcHandle.Target;
    }
    /// <summary>
    /// Swaps the target of the existing GCHandle instead of allocating a new one, so the value in
    /// the native struct stays the same while the evaluator it keeps alive changes; the same
    /// pointer is returned for chaining.
    /// </summary>
    [SecurityCriticalAttribute]
    [DebuggerStepThroughAttribute]
    internal static EvaluatorHandle* SetEvaluator(EvaluatorHandle* handle, ModelEvaluator evaluator)
    {
        nint ptr = new IntPtr(*(long*)handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(ptr);
        gcHandle.Target = evaluator;
        return handle;
    }
    /// <summary>
    /// Frees the GCHandle so the evaluator can be collected, then zeroes the slot. A second call
    /// reads zero and GCHandle.FromIntPtr throws, so each created handle must be freed exactly
    /// once.
    /// </summary>
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static void FreeEvaluatorHandle(EvaluatorHandle* handle)
    {
        nint ptr = new IntPtr(*(long*)handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(ptr);
        gcHandle.Free();
        *(long*)handle = 0L;
    }
    /// <summary>
    /// Allocates a GCHandle with no target and stores its value in the slot. This must run before
    /// Set, Get or Free on the same handle, and the handle stays allocated until
    /// FreeEvaluatorHandle.
    /// </summary>
    [SecuritySafeCriticalAttribute]
    [DebuggerStepThroughAttribute]
    internal static EvaluatorHandle* CreateEvaluatorHandle(EvaluatorHandle* handle)
    {
        nint ptr = (nint)GCHandle.Alloc(null);
        *(void**)handle = ptr.ToPointer();
        return handle;
    }
    /// <summary>
    /// Builds an int from two words from NextRandomWord: the first is shifted left 16 and the
    /// second left 1, and the two are added with int wraparound. The sum is then scaled by
    /// 4.656612873077393e-10. The loop draws again while the sum is 0, so the result is never
    /// exactly zero.
    /// </summary>
    internal static double runif2()
    {
        int value;
        do
        {
            uint high = NextRandomWord(da) << 16;
            value = ((int)NextRandomWord(da) << 1) + (int)high;
        }
        while (value == 0);
        return value * 4.656612873077393e-10;
    }
    /// <summary>
    /// Normalises an initial guess to an object array. An array of exactly count elements comes
    /// back as the same instance, and a non-array value, null included, is wrapped in a one-element
    /// array. For count 3, an array of three is returned unchanged while 2.5 becomes { 2.5 }.
    /// </summary>
    internal static object[] ValidateInitialGuess(int count, object value)
    {
        object[] values = value as object[];
        if (values != null)
        {
            if (values.Length == count)
            {
                return values;
            }
            RaiseError("slvBadIguess", ulong.MaxValue);
        }
        object[] wrapped = new object[1];
        wrapped[0] = value;
        return wrapped;
    }
    /// <summary>
    /// An array of one to three elements is returned as is, while an empty array or one of four or
    /// more raises slvBadObjValue. Any non-array value is wrapped alone, so a scalar objective
    /// becomes { value }.
    /// </summary>
    internal static object[] ValidateObjValue(object value)
    {
        object[] values = value as object[];
        if (values != null)
        {
            int length = values.Length;
            if (length < 4 && length > 0)
            {
                return values;
            }
            RaiseError("slvBadObjValue", ulong.MaxValue);
        }
        object[] wrapped = new object[1];
        wrapped[0] = value;
        return wrapped;
    }
    /// <summary>
    /// Rewrites in place each NumVal whose dimension is the very mcd_zero instance, tested by
    /// reference rather than by equality, with a copy carrying Dimension.identity. Other entries,
    /// including nulls and non-NumVal values, are left as they are.
    /// </summary>
    internal static void ReplaceZeroDims(object[] values)
    {
        for (int index = 0; index < values.Length; index++)
        {
            Lorrevex.NumVal number = values[index] as Lorrevex.NumVal;
            if (number is not null && ReferenceEquals(((Lorrevex.DimVal)number).m_dim, Lorrevex.Dimension.mcd_zero))
            {
                values[index] = new Lorrevex.NumVal(number, Lorrevex.Dimension.identity);
            }
        }
    }
    /// <summary>
    /// Returns 1 for status 0 and for -100 through -103. Status -503 raises "out of memory" and
    /// -300 raises slvObjUnbounded; every other status reaches the slvNoSoln raise. For example,
    /// -101 returns 1 and -200 raises slvNoSoln.
    /// </summary>
    internal static int CheckSolverStatus(KnitroSolver* solver, int status)
    {
        if (status == 0 || (status >= -103 && status <= -100))
        {
            return 1;
        }
        if (status == -503)
        {
            RaiseError("out of memory", ulong.MaxValue);
        }
        else if (status == -300)
        {
            RaiseError("slvObjUnbounded", ulong.MaxValue);
        }
        RaiseError("slvNoSoln", ulong.MaxValue);
        return 0;
    }
    /// <summary>
    /// Uses the same slot scheme as the evaluator helpers, with ModelAnalyzer as the target type. A
    /// handle whose target is an evaluator must not be read here, because the cast would throw.
    /// </summary>
    [SecuritySafeCriticalAttribute]
    internal static ModelAnalyzer GetAnalyzer(AnalyzerHandle* handle)
    {
        nint ptr = new IntPtr(*(long*)handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(ptr);
        return (ModelAnalyzer)gcHandle.Target;
    }
    /// <summary>
    /// Retargets the existing GCHandle, so the value stored in the native struct does not change.
    /// </summary>
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static AnalyzerHandle* SetAnalyzer(AnalyzerHandle* handle, ModelAnalyzer analyzer)
    {
        nint ptr = new IntPtr(*(long*)handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(ptr);
        gcHandle.Target = analyzer;
        return handle;
    }
    /// <summary>
    /// Zeroing after Free marks the slot as released; reading it again fails in
    /// GCHandle.FromIntPtr.
    /// </summary>
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static void FreeAnalyzerHandle(AnalyzerHandle* handle)
    {
        nint ptr = new IntPtr(*(long*)handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(ptr);
        gcHandle.Free();
        *(long*)handle = 0L;
    }
    /// <summary>
    /// Must run before SetAnalyzer, GetAnalyzer and FreeAnalyzerHandle on this handle, since they
    /// all read the stored handle value.
    /// </summary>
    [DebuggerStepThroughAttribute]
    [SecuritySafeCriticalAttribute]
    internal static AnalyzerHandle* CreateAnalyzerHandle(AnalyzerHandle* handle)
    {
        nint ptr = (nint)GCHandle.Alloc(null);
        *(void**)handle = ptr.ToPointer();
        return handle;
    }
    /// <summary>
    /// Carries both the exception that stopped the load and the one raised during cleanup. The
    /// nested one is null when cleanup threw something that is not an Exception.
    /// </summary>
    internal static void ThrowNestedLoadError(Exception innerException, Exception nestedException)
    {
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }
    internal static void ThrowLoadError(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }
    /// <summary>
    /// LoadModule calls this with the message last stored by SetErrorMessage, so the exception
    /// names the stage that failed and keeps the original cause.
    /// </summary>
    internal static void ThrowLoadErrorWithCause(string errorMessage, Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }
    /// <summary>
    /// RegisterUnloadEvents registers OnProcessExit through here.
    /// </summary>
    internal static void RegisterUnloadHandler(EventHandler handler)
    {
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }
    /// <summary>
    /// Returns false only when the stored reason is 0 or 1; any other value counts as safe.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        var state = __scrt_native_dllmain_reason;
        switch (state)
        {
            case 0:
            case 1:
                return false;
        }
        return true;
    }
    /// <summary>
    /// Returns 0 for any cookie; the argument is never read.
    /// </summary>
    [SecuritySafeCriticalAttribute]
    internal static int InitCookieStub(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }
    [SecuritySafeCriticalAttribute]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNativeStartupPending()
    {
        bool result = false;
        // Startup is still pending if the first check holds and ManagedStartupDone is not set, or
        // if the second check holds, NativeStartupDone is not set, and native startup is still
        // uninitialized.
        if ((CheckManagedStartup() && !ManagedStartupDone) || (CheckNativeStartup() && !NativeStartupDone && __scrt_current_native_startup_state == __scrt_native_startup_state.__scrt_native_startup_uninitialized))
        {
            result = true;
        }
        return result;
    }
    /// <summary>
    /// Reports the LoadComplete flag as it stands, without the startup-state checks that
    /// IsNativeStartupPending makes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNativeReady()
    {
        return LoadComplete;
    }
    /// <summary>
    /// Each Reset method puts one field back to its starting value. With InitState back at 0,
    /// OnProcessExit skips its work. Clearing ShutdownFlag lets the next OnProcessExit run its body
    /// again.
    /// </summary>
    internal static void ResetInitState()
    {
        InitState = 0;
    }
    internal static void ResetShutdownFlag()
    {
        ShutdownFlag = 0;
    }
    internal static void ResetExitRequested()
    {
        IsShuttingDown = false;
    }
    /// <summary>
    /// The four Progress fields are cleared to default(Progress) one at a time, so each can be
    /// reset on its own.
    /// </summary>
    internal static void ResetReportedProgress()
    {
        ReportedProgress = default(CrtImplementationDetails.Progress);
    }
    internal static void ResetPendingProgress()
    {
        PendingProgress = default(CrtImplementationDetails.Progress);
    }
    internal static void ResetFinalProgress()
    {
        FinalProgress = default(CrtImplementationDetails.Progress);
    }
    internal static void ResetCurrentProgress()
    {
        CurrentProgress = default(CrtImplementationDetails.Progress);
    }
    /// <summary>
    /// The error message is set before the step, so if RunDefaultAppDomainInit throws, the load
    /// error reports this stage.
    /// </summary>
    [SecuritySafeCriticalAttribute]
    internal static void InitializeDefaultAppDomain(CrtImplementationDetails.LanguageSupport* context)
    {
        SetErrorMessage((RuntimeHandle*)context, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        RunDefaultAppDomainInit();
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static void RegisterUnloadEvents(CrtImplementationDetails.LanguageSupport* context)
    {
        // The message is stored first, so a failure inside AddHandler is reported as a
        // registration failure.
        SetErrorMessage((RuntimeHandle*)context, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUnloadHandler(new EventHandler(OnProcessExit));
    }
    [SecurityCriticalAttribute]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }
    [SecurityCriticalAttribute]
    internal static int OnExitCallback(void* cookie)
    {
        // Teardown runs in this order: the exit callback runs, then ManagedStartupDone is cleared.
        // _cexit runs only if the C runtime was marked initialized, and then native startup is set
        // back to uninitialized so IsNativeStartupPending can report it pending again.
        // NativeStartupDone is cleared in every case, and the result is 0.
        _exit_callback();
        ManagedStartupDone = false;
        if (CrtInitialized)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.__scrt_native_startup_uninitialized;
            CrtInitialized = false;
        }
        NativeStartupDone = false;
        return 0;
    }
    [SecurityCriticalAttribute]
    [PrePrepareMethodAttribute]
    [ReliabilityContractAttribute(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void OnProcessExit(object sender, EventArgs args)
    {
        // InitState must be nonzero, and Interlocked.Exchange lets through only the caller that
        // flips ShutdownFlag from 0 to 1. Later calls see 1 and return without touching
        // ModuleInitCount.
        if (InitState != 0 && Interlocked.Exchange(ref ShutdownFlag, 1) == 0)
        {
            // The decrement pairs with the increment in LoadModule. Only the caller that brings
            // the count to zero runs ReleaseStartupLockIfHeld.
            bool isLastLogicalAppDomain = Interlocked.Decrement(ref ModuleInitCount) == 0;
            RunAppExitCallback();
            if (isLastLogicalAppDomain)
            {
                ReleaseStartupLockIfHeld();
            }
        }
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    [ReliabilityContractAttribute(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void CleanupOnFailure(CrtImplementationDetails.LanguageSupport* context, Exception innerException)
    {
        // Undoes the LoadModule increment and runs the app exit callback. If either step throws,
        // the load error becomes a nested-load exception that keeps both causes.
        try
        {
            bool isLastLogicalAppDomain = Interlocked.Decrement(ref ModuleInitCount) == 0;
            RunAppExitCallback();
            if (isLastLogicalAppDomain)
            {
                ReleaseStartupLockIfHeld();
            }
        }
        catch (Exception nestedException)
        {
            ThrowNestedLoadError(innerException, nestedException);
        }
        catch
        {
            ThrowNestedLoadError(innerException, null);
        }
    }
    [SecurityCriticalAttribute]
    internal static CrtImplementationDetails.LanguageSupport* AllocRuntimeHandle(CrtImplementationDetails.LanguageSupport* context)
    {
        // The LanguageSupport struct begins with the error-message handle slot. So this must run
        // before LoadModule, whose first SetErrorMessage reads that slot.
        AllocErrorHandle((RuntimeHandle*)context);
        return context;
    }
    [SecurityCriticalAttribute]
    internal static void FreeRuntimeHandle(CrtImplementationDetails.LanguageSupport* context)
    {
        // Releases the message handle, and FreeErrorHandle zeroes the slot afterwards.
        FreeErrorHandle((RuntimeHandle*)context);
    }
    [ReliabilityContractAttribute(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static void LoadModule(CrtImplementationDetails.LanguageSupport* context)
    {
        bool registered = false;
        // Preparing constrained regions makes the empty try with work in finally run the increment
        // and set registered together, so no asynchronous abort lands between them.
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // This generic message stays in effect unless a later stage stores its own.
            SetErrorMessage((RuntimeHandle*)context, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref ModuleInitCount);
                registered = true;
            }
            // If a step in here throws, the reported message is whichever stage message was set
            // last, such as the default-appdomain or unload-registration text.
            InitializeModuleParts(context);
        }
        catch (Exception innerException)
        {
            // Cleanup is skipped when the increment never happened, which keeps ModuleInitCount
            // balanced.
            if (registered)
            {
                CleanupOnFailure(context, innerException);
            }
            ThrowLoadErrorWithCause(GetErrorMessage((RuntimeHandle*)context), innerException);
        }
        catch
        {
            if (registered)
            {
                CleanupOnFailure(context, null);
            }
            ThrowLoadErrorWithCause(GetErrorMessage((RuntimeHandle*)context), null);
        }
    }
    /// <summary>
    /// Returns the string kept alive by the error handle, or null if no message has been stored
    /// since AllocErrorHandle.
    /// </summary>
    [SecuritySafeCriticalAttribute]
    internal static string GetErrorMessage(RuntimeHandle* handle)
    {
        nint ptr = new IntPtr(*(long*)handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(ptr);
        return (string)(gcHandle.Target);
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static RuntimeHandle* SetErrorMessage(RuntimeHandle* handle, string message)
    {
        nint ptr = new IntPtr(*(long*)handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(ptr);
        // Retargets the existing handle rather than allocating, so each new stage message
        // overwrites the previous one in the same slot.
        gcHandle.Target = message;
        return handle;
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static void FreeErrorHandle(RuntimeHandle* handle)
    {
        nint ptr = new IntPtr(*(long*)handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(ptr);
        gcHandle.Free();
        *(long*)handle = 0L;
    }
    /// <summary>
    /// Allocates the handle with a null target, so GetErrorMessage returns null until
    /// SetErrorMessage runs.
    /// </summary>
    [SecuritySafeCriticalAttribute]
    [DebuggerStepThroughAttribute]
    internal static RuntimeHandle* AllocErrorHandle(RuntimeHandle* handle)
    {
        nint ptr = (nint)GCHandle.Alloc(null);
        *(void**)handle = ptr.ToPointer();
        return handle;
    }
    [SecurityCriticalAttribute]
    [DebuggerStepThroughAttribute]
    internal static ValueType GetManagedHandle()
    {
        // ManagedHandle holds a raw GCHandle value. When it is set, the value is returned boxed as
        // a GCHandle; when it is null, the method returns null rather than a default handle.
        if (ManagedHandle != null)
        {
            nint ptr = new IntPtr(ManagedHandle);
            return GCHandle.FromIntPtr(ptr);
        }
        return null;
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static void SetManagedHandle(object value)
    {
        // The stored pointer is cleared before StoreValue stores the new object.
        ManagedHandle = null;
        StoreValue(value);
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasManagedObject()
    {
        // Whether an object is present is decided by LookupStoredValue, not by the ManagedHandle
        // field.
        if (LookupStoredValue() == null)
        {
            return false;
        }
        return true;
    }
    [SecurityCriticalAttribute]
    [DebuggerStepThroughAttribute]
    internal static void EnterLockScope()
    {
        // With no stored object, the first Enter creates one and restarts the depth at 0, so the
        // count begins at 1. Two Enters and one Exit leave depth 1 with the object kept, and the
        // second Exit brings the depth to 0 and clears the object.
        if (!HasManagedObject())
        {
            SetManagedHandle(new object());
            LockDepth = 0;
        }
        LockDepth = LockDepth + 1;
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static void ExitLockScope()
    {
        // Each ExitLockScope must match an earlier EnterLockScope. The stored object is cleared
        // only when the depth reaches exactly 0.
        LockDepth = LockDepth - 1;
        if (LockDepth == 0)
        {
            ClearStoredValue();
        }
    }
    /// <summary>
    /// Both Enter and Exit lock on the object returned by LookupStoredValue, so they must see the
    /// same object.
    /// </summary>
    [SecurityCriticalAttribute]
    [DebuggerStepThroughAttribute]
    internal static void EnterMonitor()
    {
        Monitor.Enter(LookupStoredValue());
    }
    [SecurityCriticalAttribute]
    [DebuggerStepThroughAttribute]
    internal static void ExitMonitor()
    {
        Monitor.Exit(LookupStoredValue());
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterMonitor()
    {
        bool result = false;
        // Enters the monitor only when an object is stored, so Monitor.Enter never receives null.
        // The result tells the caller whether a matching TryExitMonitor is owed.
        if (HasManagedObject())
        {
            EnterMonitor();
            result = true;
        }
        return result;
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitMonitor()
    {
        bool result = false;
        // Exits only when an object is stored and returns whether Monitor.Exit ran. The calling
        // thread must own the monitor, or Monitor.Exit throws.
        if (HasManagedObject())
        {
            ExitMonitor();
            result = true;
        }
        return result;
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IncrementAndCheckLock()
    {
        // Enters one lock-scope level and reports whether an object is stored afterwards; a
        // matching ReleaseLock lowers the depth again.
        EnterLockScope();
        return HasManagedObject();
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static void ReleaseLock()
    {
        ExitLockScope();
    }
    [SecurityCriticalAttribute]
    [DebuggerStepThroughAttribute]
    internal static int _initatexit_m()
    {
        bool bSuccess = true;
        int mode = 0;
        // On success the list is set up and 1 is returned; otherwise 0 is returned and the list
        // fields are left unchanged. The lock scope entered here is not released in this method,
        // so LockDepth stays one higher after return.
        if (IncrementAndCheckLock() == bSuccess)
        {
            // 256 bytes hold 32 eight-byte function pointers, which matches __exit_list_size_m.
            nint ptr = Marshal.AllocHGlobal(256);
            // The list start is stored encoded, and __onexitend_m starts equal to __onexitbegin_m,
            // meaning no entries yet.
            __onexitbegin_m = (delegate*<void>*)EncodePointer(ptr.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size_m = 32ul;
            mode = 1;
        }
        return mode;
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static int _initatexit_app_domain()
    {
        bool bSuccess = true;
        if (IncrementAndCheckLock() == bSuccess)
        {
            // Performs the same setup as _initatexit_m, but for the app-domain list, and it
            // returns 1 whether or not the list was set up.
            nint ptr = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(ptr.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32ul;
        }
        return 1;
    }
    [DebuggerStepThroughAttribute]
    internal static ModuleHandle GetThisModuleHandle()
    {
        // The module that declares ThisModule is the one whose metadata tokens
        // ResolveFunctionPointer resolves.
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
        nint ptr;
        // The pointer's value is read as a metadata token for a method in this module, and that
        // method's native entry point is returned as a function pointer.
        RuntimeMethodHandle methodHandle = GetThisModuleHandle().ResolveMethodHandle((int)(nint)methodToken);
        ptr = methodHandle.GetFunctionPointer();
        return (delegate*<void*>)ptr.ToPointer();
    }
    /// <summary>
    /// OnProcessExit sets this from 0 to 1 with Interlocked.Exchange, so its exit work runs once
    /// until ResetShutdownFlag clears it. FixedAddressValueType keeps this field and the ones below
    /// at a fixed address, so taking their address stays valid.
    /// </summary>
    [FixedAddressValueType]
    internal static int ShutdownFlag = 0;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress PendingProgress;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress CurrentProgress;
    /// <summary>
    /// OnProcessExit does nothing while this is 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int InitState = 0;
    [FixedAddressValueType]
    internal static bool IsShuttingDown = false;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress ReportedProgress;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress FinalProgress;
    /// <summary>
    /// End of the app-domain exit list. It starts equal to __onexitbegin_app_domain, which means
    /// the list holds no entries.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain = null;
    /// <summary>
    /// Raw GCHandle value read by GetManagedHandle; SetManagedHandle sets it to null before storing
    /// a new object.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* ManagedHandle = null;
    /// <summary>
    /// Nesting count for EnterLockScope and ExitLockScope; the stored object is cleared when the
    /// count returns to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int LockDepth = 0;
    /// <summary>
    /// Capacity of the app-domain exit list in entries, set to 32 by _initatexit_app_domain.
    /// </summary>
    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain = 0;
    /// <summary>
    /// Start of the app-domain list, stored as an EncodePointer value, so it has to pass through
    /// DecodePointer before it is dereferenced.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain = null;
    /// <summary>
    /// DecodePointer reverses EncodePointer, and the exit-list start pointers are kept in encoded
    /// form.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = @"DecodePointer")]
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContractAttribute(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCriticalAttribute]
    public static extern unsafe void* DecodePointer(void* _Ptr);
    [DllImport("KERNEL32.dll", EntryPoint = @"EncodePointer")]
    [ReliabilityContractAttribute(Consistency.WillNotCorruptState, Cer.Success)]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCriticalAttribute]
    public static extern unsafe void* EncodePointer(void* _Ptr);
    [DllImport("c++", EntryPoint = @"__stdcall.catchret.func.static.$sqrt", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern double sqrt(double p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* p0, ulong p1);
    [DllImport("c++", EntryPoint = @"__stdcall.catchret.func.static.$fabs", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern double fabs(double p0);
    [DllImport("c++", EntryPoint = @"__std_exception_copy", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void FreeMemory(void* p0, ulong p1);
    [DllImport("c++", EntryPoint = @"__std_exception_destroy", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);
    [DllImport("c++", EntryPoint = @"DeleteCriticalSection", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);
    [DllImport("c++", EntryPoint = @"_CxxThrowException", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);
    /// <summary>
    /// AllocateDoubleArray passes the byte size here, saturated to ulong.MaxValue for lengths too
    /// large to multiply by 8.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void* AllocateMemory(ulong p0);
    /// <summary>
    /// InitializeCriticalSection must run before EnterCriticalSection and LeaveCriticalSection, and
    /// DeleteCriticalSection ends use of the section.
    /// </summary>
    [DllImport("c++", EntryPoint = @"InitializeCriticalSection", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void InitializeCriticalSection(_RTL_CRITICAL_SECTION* p0);
    [DllImport("c++", EntryPoint = @"LeaveCriticalSection", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void LeaveCriticalSection(_RTL_CRITICAL_SECTION* p0);
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void* AllocateBytes(ulong p0);
    [DllImport("c++", EntryPoint = @"EnterCriticalSection", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void EnterCriticalSection(_RTL_CRITICAL_SECTION* p0);
    /// <summary>
    /// AllocateDoubleArray passes the previous buffer here; that pointer is null after an earlier
    /// call with count 0.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void ReleaseMemory(void* p0);
    /// <summary>
    /// runif2 calls this twice per attempt, passing the address of da.
    /// </summary>
    [DllImport("c++", EntryPoint = @"__crtCorExitProcess", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint NextRandomWord(uint* p0);
    /// <summary>
    /// Each KN_ function returns an int status and takes as its first argument the solver context
    /// made by KN_new.
    /// </summary>
    [DllImport("knitro.dll", EntryPoint = @"KN_solve", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int KN_solve(KN_context* p0);
    [DllImport("knitro.dll", EntryPoint = @"KN_set_con_lobnds_all", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int KN_set_con_lobnds_all(KN_context* p0, double* p1);
    [DllImport("knitro.dll", EntryPoint = @"KN_set_double_param", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int KN_set_double_param(KN_context* p0, int p1, double p2);
    [DllImport("knitro.dll", EntryPoint = @"KN_add_vars", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int KN_add_vars(KN_context* p0, int p1, int* p2);
    [DllImport("knitro.dll", EntryPoint = @"KN_set_cb_gradopt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int KN_set_cb_gradopt(KN_context* p0, CB_context* p1, int p2);
    [DllImport("knitro.dll", EntryPoint = @"KN_set_con_upbnds_all", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int KN_set_con_upbnds_all(KN_context* p0, double* p1);
    /// <summary>
    /// Takes the address of the caller's context pointer so the new context can be written back
    /// through it; KN_free takes the same kind of address.
    /// </summary>
    [DllImport("knitro.dll", EntryPoint = @"KN_new", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int KN_new(KN_context** p0);
    [DllImport("knitro.dll", EntryPoint = @"KN_get_abs_opt_error", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int KN_get_abs_opt_error(KN_context* p0, double* p1);
    [DllImport("knitro.dll", EntryPoint = @"KN_set_cb_user_params", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int KN_set_cb_user_params(KN_context* p0, CB_context* p1, void* p2);
    [DllImport("knitro.dll", EntryPoint = @"KN_set_int_param", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int KN_set_int_param(KN_context* p0, int p1, int p2);
    [DllImport("knitro.dll", EntryPoint = @"KN_add_con_linear_struct_one", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int KN_add_con_linear_struct_one(KN_context* p0, long p1, int p2, int* p3, double* p4);
    [DllImport("knitro.dll", EntryPoint = @"KN_add_con_constant", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int KN_add_con_constant(KN_context* p0, int p1, double p2);
    [DllImport("knitro.dll", EntryPoint = @"KN_add_cons", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int KN_add_cons(KN_context* p0, int p1, int* p2);
    [DllImport("knitro.dll", EntryPoint = @"KN_set_var_scalings_all", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int KN_set_var_scalings_all(KN_context* p0, double* p1, double* p2);
    [DllImport("knitro.dll", EntryPoint = @"KN_add_obj_linear_struct", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int KN_add_obj_linear_struct(KN_context* p0, int p1, int* p2, double* p3);
    [DllImport("knitro.dll", EntryPoint = @"KN_get_solution", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int KN_get_solution(KN_context* p0, int* p1, double* p2, double* p3, double* p4);
    [DllImport("knitro.dll", EntryPoint = @"KN_free", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int KN_free(KN_context** p0);
    [DllImport("knitro.dll", EntryPoint = @"KN_set_obj_scaling", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int KN_set_obj_scaling(KN_context* p0, double p1);
    [DllImport("knitro.dll", EntryPoint = @"KN_set_var_primal_init_values_all", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int KN_set_var_primal_init_values_all(KN_context* p0, double* p1);
    [DllImport("knitro.dll", EntryPoint = @"KN_set_con_scalings_all", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int KN_set_con_scalings_all(KN_context* p0, double* p1);
    [DllImport("knitro.dll", EntryPoint = @"KN_set_obj_goal", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int KN_set_obj_goal(KN_context* p0, int p1);
    [DllImport("knitro.dll", EntryPoint = @"KN_add_obj_constant", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int KN_add_obj_constant(KN_context* p0, double p1);
    [DllImport("c++", EntryPoint = @"__FrameUnwindFilter", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);
    [DllImport("c++", EntryPoint = @"__current_exception_context", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void** __current_exception_context();
    [DllImport("c++", EntryPoint = @"terminate", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void terminate();
    [DllImport("c++", EntryPoint = @"__current_exception", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void** __current_exception();
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void* _getFiberPtrId();
    /// <summary>
    /// OnExitCallback calls this only while CrtInitialized is set, and then clears that flag.
    /// </summary>
    [DllImport("c++", EntryPoint = @"_cexit", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void _cexit();
    [DllImport("c++", EntryPoint = @"__crtSleep", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void Sleep(uint p0);
    [DllImport("c++", EntryPoint = @"abort", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void abort();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();
}
