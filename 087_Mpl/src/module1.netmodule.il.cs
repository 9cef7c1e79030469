/*
 * Runs startup and shutdown bookkeeping for a module that mixes native and managed code, and
 * checks numeric values that native finance routines take. Initialize raises ModuleInitCount and
 * runs the module parts. On failure it undoes the count through Cleanup and throws with the
 * message kept in a GC-handle string root, which each phase overwrites before it runs.
 * DomainUnload and Cleanup both lower the count, and whichever takes it to zero calls
 * ReleaseStartupLockIfHeld. TryGetReal and TryGetInt check a NumVal before its value is used, and
 * AllocComplex takes 16-byte complex values from an allocator whose top moves downward.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// FixedAddressValueType keeps each of these statics at one address, so a pointer to it stays
    /// valid. DomainUnload swaps this one to 1, so only the first unload that finds 0 runs its
    /// body; ResetUninitialized sets it back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int uninitialized;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State vtablesState;

    [FixedAddressValueType]
    internal static bool isDefaultDomain;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State nativeState;

    /// <summary>
    /// DomainUnload does nothing while this is 0, so an unload before initialization is recorded
    /// skips both the ModuleInitCount decrement and the exit callback.
    /// </summary>
    [FixedAddressValueType]
    internal static int initialized;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State perProcessState;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State perAppDomainState;

    /// <summary>
    /// Start of the per-domain exit list that _initatexit_app_domain allocates; end equals start
    /// while the list is empty.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Capacity of that list in entries: 32 four-byte pointers fill its 128-byte block.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.HandleRoot moduleRoot;

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _getFiberPtrId();

    /// <summary>
    /// C runtime imports use Cdecl, and SetLastError makes the runtime save the Win32 error code
    /// after each call.
    /// </summary>
    [DllImport("msvcr120.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_amsg_exit", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void _amsg_exit(int p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static extern void __security_init_cookie();

    [SuppressUnmanagedCodeSecurity]
    [DllImport("KERNEL32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "Sleep", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void Sleep(uint p0);

    /// <summary>
    /// Both ThrowModuleLoadException overloads bind to the same native entry point; Initialize
    /// calls the two-argument one, passing null when the thrown object is not an Exception.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("Efi.Finance.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ThrowModuleLoadException", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void ThrowModuleLoadException(string p0, Exception p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("Efi.Finance.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ThrowModuleLoadException", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ThrowModuleLoadException(string p0);

    [DllImport("Efi.Finance.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ReportModuleLoadFailure", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ReportModuleLoadFailure();

    /// <summary>
    /// Cleanup calls this when its own teardown throws, passing the original load failure first and
    /// the new exception second.
    /// </summary>
    [DllImport("Efi.Finance.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ThrowNestedModuleLoadException", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ThrowNestedModuleLoadException(Exception p0, Exception p1);

    /// <summary>
    /// Receives the EventHandler that RegisterUnloadEvents builds around DomainUnload.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("Efi.Finance.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RegisterModuleUninitializer", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void RegisterModuleUninitializer(EventHandler p0);

    [DllImport("msvcr120.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_cexit", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void _cexit();

    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr120.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__FrameUnwindFilter", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    /// <summary>
    /// cnper and the other finance declarations below that lack DllImport are declared with
    /// Unmanaged and PreserveSig; doubles and uints pass by value, and aRealVec arguments go as raw
    /// pointers that the caller keeps valid for the call.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static extern double cnper(double p0, double p1, double p2);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static extern unsafe double fvc(double p0, Efi.aRealVec* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static extern double nom(double p0, double p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static extern double fv(double p0, uint p1, double p2, double p3, uint p4);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static extern double crate(uint p0, double p1, double p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern double eff(double p0, uint p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static extern unsafe double fvadj(double p0, Efi.aRealVec* p1);

    /// <summary>
    /// Returns nonzero for NaN; TryGetReal rejects any real part for which it does.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr120.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_isnan", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int _isnan(double p0);

    [DllImport("msvcr120.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_ftime64", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void _ftime64(__timeb64* p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static extern double ppmt(double p0, uint p1, uint p2, double p3, double p4, uint p5);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static extern double ipmt(double p0, uint p1, uint p2, double p3, double p4, uint p5);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern double nper(double p0, double p1, double p2, double p3, uint p4);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern double pmt(double p0, uint p1, double p2, double p3, uint p4);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static extern unsafe double mirr(Efi.aRealVec* p0, double p1, double p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe double pvc(double p0, Efi.aRealVec* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe double npv(double p0, Efi.aRealVec* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static extern double cumint(double p0, uint p1, double p2, uint p3, uint p4, uint p5);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern double pv(double p0, uint p1, double p2, double p3, uint p4);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static extern double cumprn(double p0, uint p1, double p2, uint p3, uint p4, uint p5);

    /// <summary>
    /// ThisCall passes the first argument, the allocator pointer, as the instance;
    /// ReleaseCallContext reaches ReleaseAllocator and AllocComplex reaches GrowAllocator.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("Efi.Finance.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ReleaseAllocator", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ReleaseAllocator(Efi.ImcAllocator* p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("Efi.Finance.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GrowAllocator", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    public static extern unsafe void GrowAllocator(Efi.ImcAllocator* p0, uint p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("Efi.Finance.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FreeSized", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    public static extern unsafe void FreeSized(sbyte* p0, uint p1);

    /// <summary>
    /// Returns true when __native_dllmain_reason is still uint.MaxValue, or when
    /// __native_vcclrit_reason is not uint.MaxValue; otherwise true only if the DllMain reason is
    /// neither 1 nor 0. For example, reason 1 with the vcclrit reason at uint.MaxValue gives false,
    /// and reason 2 gives true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool CheckDllMainReason()
    {
        int dllMainSet;
        if (__native_dllmain_reason == uint.MaxValue)
        {
            dllMainSet = 0;
        }
        else
        {
            dllMainSet = 1;
        }
        if ((byte)dllMainSet == 0)
        {
            return true;
        }
        int vcclritSet = (__native_vcclrit_reason != uint.MaxValue) ? 1 : 0;
        if ((byte)vcclritSet != 0)
        {
            return true;
        }
        int result;
        if ((byte)((__native_dllmain_reason == 1u) ? 1 : 0) == 0 && (byte)((__native_dllmain_reason == 0u) ? 1 : 0) == 0)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return (byte)result != 0;
    }

    /// <summary>
    /// Ignores the cookie and always returns 0; the KeepAlive call only touches a boxed constant.
    /// </summary>
    internal unsafe static int KeepAliveCallback(void* cookie)
    {
        System.GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True if managed startup is required but not done, or if native startup is required, not done
    /// and its state is still __uninitialized; &amp;&amp; binds tighter than ||, so the state test
    /// applies only to the native branch.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInitializationNeeded()
    {
        int result;
        if (CheckManagedStartup() && !ManagedStartupDone || CheckNativeStartup() && !NativeStartupDone && __native_startup_state == __enative_startup_state.__uninitialized)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return (byte)result != 0;
    }

    /// <summary>
    /// This and the six Reset methods after it return the shared flags to their starting values:
    /// counters to 0, isDefaultDomain to false, and every Progress state to Pending.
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

    internal static void ResetPerProcessState()
    {
        perProcessState = CrtImplementationDetails.Progress.State.Pending;
    }

    internal static void ResetNativeState()
    {
        nativeState = CrtImplementationDetails.Progress.State.Pending;
    }

    internal static void ResetPerAppDomainState()
    {
        perAppDomainState = CrtImplementationDetails.Progress.State.Pending;
    }

    internal static void ResetVtablesState()
    {
        vtablesState = CrtImplementationDetails.Progress.State.Pending;
    }

    /// <summary>
    /// Storing the phase message before the call means that a catch that reads the string root, as
    /// Initialize's does, reports this phase if RunDefaultAppDomainInit throws.
    /// </summary>
    internal unsafe static void InitializeDefaultAppDomain(CrtImplementationDetails.LanguageSupport* _this)
    {
        SetStringRoot((StringRoot*)_this, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        RunDefaultAppDomainInit();
        return;
    }

    /// <summary>
    /// Same pattern: the message is set first, then DomainUnload is wrapped in an EventHandler and
    /// passed to RegisterModuleUninitializer.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static void RegisterUnloadEvents(CrtImplementationDetails.LanguageSupport* _this)
    {
        SetStringRoot((StringRoot*)_this, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new EventHandler(DomainUnload));
        return;
    }

    internal static void CallAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs registered exit handlers, then clears the flags. _cexit runs, and native startup is
    /// reset to uninitialized, only when CrtInitialized is set, so a second call does not repeat
    /// the native teardown.
    /// </summary>
    internal unsafe static int NativeExitCallback(void* cookie)
    {
        _exit_callback();
        ManagedStartupDone = false;
        if (CrtInitialized)
        {
            _cexit();
            // With the state back at __uninitialized and NativeStartupDone cleared below,
            // IsInitializationNeeded can report native startup as needed again.
            __native_startup_state = __enative_startup_state.__uninitialized;
            CrtInitialized = false;
        }
        NativeStartupDone = false;
        return 0;
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethod]
    internal static void DomainUnload(object source, EventArgs arguments)
    {
        // Interlocked.Exchange sets uninitialized to 1 and returns its old value, so among
        // repeated or concurrent calls only the one that found 0 runs the body.
        if (initialized != 0 && Interlocked.Exchange(ref uninitialized, 1) == 0)
        {
            // ModuleInitCount counts live domains; the one that drops it to zero also runs the
            // process-wide teardown in ReleaseStartupLockIfHeld.
            bool lastDomain = Interlocked.Decrement(ref ModuleInitCount) == 0;
            // Every domain that gets this far runs the app exit callback, and the last domain runs
            // it before the process-wide release.
            _app_exit_callback();
            if ((byte)(lastDomain ? 1 : 0) != 0)
            {
                ReleaseStartupLockIfHeld();
            }
        }
        return;
    }

    /// <summary>
    /// Undoes Initialize's ModuleInitCount increment after a failed load, with the same last-domain
    /// rule as DomainUnload but without the uninitialized guard. Any exception from this teardown
    /// goes to ThrowNestedModuleLoadException; the second catch covers thrown objects that are not
    /// Exception.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal unsafe static void Cleanup(CrtImplementationDetails.LanguageSupport* _this, Exception innerException)
    {
        try
        {
            bool lastDomain = Interlocked.Decrement(ref ModuleInitCount) == 0;
            CallAppExitCallback();
            if ((byte)(lastDomain ? 1 : 0) != 0)
            {
                ReleaseStartupLockIfHeld();
            }
        }
        catch (Exception ex)
        {
            ThrowNestedModuleLoadException(innerException, ex);
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
        return;
    }

    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static void Initialize(CrtImplementationDetails.LanguageSupport* _this)
    {
        // Records whether ModuleInitCount was raised, so a failure calls Cleanup only when there
        // is an increment to undo.
        bool incremented = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetStringRoot((StringRoot*)_this, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The empty try with the increment in its finally, inside a constrained region, keeps
            // the increment and the setting of incremented from being split by an asynchronous
            // abort.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref ModuleInitCount);
                incremented = true;
            }
            // If this throws, the catches below read whatever message the latest phase stored in
            // the string root.
            InitializeModuleParts(_this);
        }
        catch (Exception ex)
        {
            if (incremented)
            {
                Cleanup(_this, ex);
            }
            // Cleanup runs before the throw so that the count is restored first.
            ThrowModuleLoadException(GetStringRoot((StringRoot*)_this), ex);
        }
        catch
        {
            if (incremented)
            {
                Cleanup(_this, null);
            }
            ThrowModuleLoadException(GetStringRoot((StringRoot*)_this), null);
        }
        return;
    }

    /// <summary>
    /// The string root sits at the start of the LanguageSupport, so _this is cast, its handle
    /// allocated, and the same pointer returned.
    /// </summary>
    internal unsafe static CrtImplementationDetails.LanguageSupport* CreateLanguageSupport(CrtImplementationDetails.LanguageSupport* _this)
    {
        AllocStringRoot((StringRoot*)_this);
        return _this;
    }

    internal unsafe static void DestroyLanguageSupport(CrtImplementationDetails.LanguageSupport* _this)
    {
        FreeStringRoot((StringRoot*)_this);
        return;
    }

    /// <summary>
    /// Allocates a GC handle with no target and stores its value as a 32-bit int in the first four
    /// bytes of the root. SetStringRoot and GetStringRoot read that value back, so they work only
    /// between this call and FreeStringRoot, which sets the slot to 0.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static StringRoot* AllocStringRoot(StringRoot* _this)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *((int*)_this) = (int)value.ToPointer();
        return _this;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeStringRoot(StringRoot* _this)
    {
        IntPtr handlePtr = new IntPtr(*((int*)_this));
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *((int*)_this) = 0;
        return;
    }

    [DebuggerStepThrough]
    internal unsafe static StringRoot* SetStringRoot(StringRoot* _this, string s)
    {
        IntPtr handlePtr = new IntPtr(*((int*)_this));
        GCHandle handle = (GCHandle)handlePtr;
        // Replacing the target lets one handle carry each phase message in turn, with no new
        // handle per message.
        handle.Target = s;
        return _this;
    }

    internal unsafe static string GetStringRoot(StringRoot* _this)
    {
        IntPtr handlePtr = new IntPtr(*((int*)_this));
        GCHandle handle = (GCHandle)handlePtr;
        return (string)handle.Target;
    }

    internal unsafe static void RegisterAppDomainExit()
    {
        // Passes the address of AppDomainExitHandler to _atexit_m_appdomain as a function pointer.
        _atexit_m_appdomain(&AppDomainExitHandler);
        return;
    }

    /// <summary>
    /// Calls ef only when eg first returns false, then returns a fresh eg result instead of
    /// assuming ef succeeded.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    [DebuggerStepThrough]
    internal static bool IsModuleReady()
    {
        if (!eg())
        {
            ef();
        }
        return eg();
    }

    [DebuggerStepThrough]
    internal unsafe static int _initatexit_m()
    {
        // For a ready module, allocates an unmanaged 128-byte block for the exit list: 128 bytes
        // hold 32 four-byte function pointers, hence the size 32, and begin equals end so the list
        // starts empty. Returns 1 on success and 0 when the module is not ready, leaving the
        // fields untouched.
        int result = 0;
        if (IsModuleReady())
        {
            IntPtr buffer = Marshal.AllocHGlobal(128);
            __onexitbegin_m = (delegate*<void>*)buffer.ToPointer();
            __onexitend_m = __onexitbegin_m;
            __exit_list_size_m = 32u;
            result = 1;
        }
        return result;
    }

    [DebuggerStepThrough]
    internal unsafe static int _initatexit_app_domain()
    {
        // Unlike _initatexit_m, this returns 1 whether or not the list was allocated.
        bool flag = IsModuleReady();
        if (flag)
        {
            IntPtr buffer = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)buffer.ToPointer();
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    /// <summary>
    /// Reads a 32-bit handle value from the first four bytes of the HandleRoot; 0 gives null, and
    /// any other value is widened through uint and returned as a boxed GCHandle.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static ValueType GetHandle(CrtImplementationDetails.HandleRoot* _this)
    {
        if (*((int*)_this) != 0)
        {
            IntPtr handlePtr = new IntPtr((int)((uint)(*((int*)_this))));
            return GCHandle.FromIntPtr(handlePtr);
        }
        return null;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Treats the pointer's value as a metadata method token, resolves it in this module and
    /// returns that method's native entry point; the int cast keeps only the low 32 bits.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
        ModuleHandle moduleHandle = GetThisModuleHandle();
        IntPtr functionPointer = default(IntPtr);
        functionPointer = moduleHandle.ResolveMethodHandle((int)methodToken).GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }

    /// <summary>
    /// Returns 2 above int.MaxValue, 3 below int.MinValue, 1 for a non-integer in range and 0 for
    /// an integer in range. The first test catches small fractions such as 0.5, whose floor is 0
    /// while the value is not. The +0.1 counts values just under an integer as integral:
    /// 2.99999999999 floors to 3, differs by 1e-11 and gives 0, while 2.95 differs by 0.05 and
    /// gives 1.
    /// </summary>
    internal static int ClassifyIntegral(double a)
    {
        if (!(a > 2147483647.0))
        {
            if (!(a < -2147483648.0))
            {
                if ((int)Math.Floor(Math.Abs(a)) == 0 && a != 0.0)
                {
                    return 1;
                }
                if (Math.Abs(a - Math.Floor(a + 0.1)) > 1E-10)
                {
                    return 1;
                }
                return 0;
            }
            return 3;
        }
        return 2;
    }

    /// <summary>
    /// True only for a NumVal whose IsReal is nonzero and whose real part is not NaN. The value
    /// from asReal is written only when ret is non-null, so a null ret just tests. Any other
    /// object, including null, gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryGetReal(object v, double* ret)
    {
        Lorrevex.NumVal numVal = v as Lorrevex.NumVal;
        if (numVal != null)
        {
            if (numVal.IsReal != 0)
            {
                if (_isnan(numVal.Data.rp) == 0)
                {
                    if (ret != null)
                    {
                        *ret = numVal.asReal();
                    }
                    return true;
                }
                return false;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// True only for a NumVal whose imaginary part is exactly 0.0 and whose real part
    /// ClassifyIntegral rates 0; for example 3.0 passes, while 3.5 and 3e10 fail. The value comes
    /// from NumVal.asInt and is written only when ret is non-null.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryGetInt(object v, int* ret)
    {
        Lorrevex.NumVal numVal = v as Lorrevex.NumVal;
        if (numVal != null)
        {
            if (numVal.Data.ip == 0.0)
            {
                if (ClassifyIntegral(numVal.Data.rp) == 0)
                {
                    if (ret != null)
                    {
                        *ret = Lorrevex.NumVal.asInt(v);
                    }
                    return true;
                }
                return false;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// The cast hands the start of the call context to ReleaseAllocator as its allocator.
    /// </summary>
    internal unsafe static void ReleaseCallContext(Efi.EfiCallContext* call)
    {
        ReleaseAllocator((Efi.ImcAllocator*)call);
        return;
    }

    /// <summary>
    /// Ignores all its arguments; AllocComplex calls it on its failure path, so nothing is released
    /// there.
    /// </summary>
    internal unsafe static void NoOpDelete(void* pointer, Efi.ImcAllocator* allocator, int flags)
    {
        return;
    }

    /// <summary>
    /// Allocates a 16-byte complex, two doubles, by moving the 32-bit top at offset 96 down by 16.
    /// If the new top falls below the limit at offset 100 in an unsigned compare, GrowAllocator is
    /// asked for 16 bytes. For example, top 4096 and limit 4088 give 4080, which is below the
    /// limit, so the allocator grows.
    /// </summary>
    internal unsafe static Efi.aComplex* AllocComplex(Efi.ImcAllocator* _this, double* re, double* im)
    {
        Efi.ImcAllocator* top = (Efi.ImcAllocator*)((byte*)_this + 96);
        *(int*)top = *(int*)top - 16;
        if ((uint)(*(int*)top) < (uint)(*(int*)((byte*)_this + 100)))
        {
            GrowAllocator(_this, 16u);
        }
        // The top is read again after any growth, so the slot's current value becomes the pointer.
        Efi.Managed.mcComplex* ptr = (Efi.Managed.mcComplex*)(*(int*)top);
        bool done = false;
        Efi.Managed.mcComplex* result;
        try
        {
            if (ptr != null)
            {
                // The real part goes to the first double and the imaginary part to the second, 8
                // bytes later; a null top returns null instead.
                double real = *re;
                double imag = *im;
                *((double*)ptr) = real;
                *((double*)ptr + 1) = imag;
                result = ptr;
                done = true;
            }
            else
            {
                result = null;
                done = true;
            }
        }
        finally
        {
            // Both normal paths set done, so NoOpDelete runs only if an exception leaves the try.
            if (!done)
            {
                NoOpDelete(ptr, _this, 0);
            }
        }
        return (Efi.aComplex*)result;
    }
}
