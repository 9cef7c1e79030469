/*
 * Tracks module load and unload and supplies helpers for chains of cached action results kept in
 * native memory. LoadModule stores a failure message in a GCHandle slot and counts the module in
 * ModuleInitCount; on failure CleanupAfterFailure undoes the count before the message is reported,
 * and OnDomainUnload undoes it once at unload. A PositionBase owns a chain of 36-byte ActionChain
 * blocks that SetAction builds, ComputeChain fills node by node, FindResult and GetResult read and
 * InvalidateFromDepth cuts back. Other members read fixed offsets in native nodes, iterators and
 * containers, where pointers and handles are 32-bit ints.
 */
using depman;
using std;
using System;
using System.Collections;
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
	/// Set to 1 by the first OnDomainUnload that passes its guard, through Interlocked.Exchange, so
	/// the unload work runs at most once until ResetUninitialized puts it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int uninitialized;

	/// <summary>
	/// This progress state, like nativeState, perProcessState and perAppDomainState, goes back to
	/// its default value only through its matching Reset method.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State vtablesState;

	[FixedAddressValueType]
	internal static bool isDefaultDomain;

	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State nativeState;

	/// <summary>
	/// OnDomainUnload does nothing while this is 0, so ResetInitialized turns the unload handler
	/// into a no-op.
	/// </summary>
	[FixedAddressValueType]
	internal static int initialized;

	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State perProcessState;

	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State perAppDomainState;

	/// <summary>
	/// Capacity of the per-appdomain exit list in entries; _initatexit_app_domain sets 32, which
	/// fills its 128-byte block at 4 bytes per entry.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	[FixedAddressValueType]
	internal static CrtImplementationDetails.HandleRoot moduleRoot;

	/// <summary>
	/// Start of the per-appdomain exit list; _initatexit_app_domain sets the end pointer to the
	/// same address, so equal begin and end mean an empty list.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	[DllImport("msvcr80.dll", EntryPoint = "_getptd", CallingConvention = CallingConvention.Cdecl, PreserveSig = true)]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void* _getFiberPtrId();

	[DllImport("msvcr80.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_amsg_exit", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void _amsg_exit(int p0);

	[DllImport("msvcr80.dll", CallingConvention = CallingConvention.Cdecl, PreserveSig = true)]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void __security_init_cookie();

	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void Sleep(uint p0);

	/// <summary>
	/// LoadModule calls this overload with the message last stored by SetMessage and the caught
	/// exception, or null when the thrown object is not an Exception.
	/// </summary>
	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??$_CallReportFatalError@$0A@@@YAPAXPBD0@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void ReportModuleLoadFailure(string p0, Exception p1);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??$_CallReportFatalError@$0A@@@YAPAXPBD@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void ReportModuleLoadFailure(string p0);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?_doexit@@YG_N_N00@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void RunExit();

	/// <summary>
	/// CleanupAfterFailure raises through this when cleanup itself throws, passing the original
	/// load failure first and the cleanup exception second.
	/// </summary>
	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??$_callMCA_exception@$1??1exception@std@@QAE@XZ$00@@YAXPAVexception@std@@0@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void ThrowNestedException(Exception p0, Exception p1);

	/// <summary>
	/// RegisterUnloadEvents subscribes OnDomainUnload through this.
	/// </summary>
	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?add_DomainUnload@AppDomain@System@@QAEXP$AAVEventHandler@2@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void AddDomainUnload(EventHandler p0);

	/// <summary>
	/// Called from ExitCallback only while CrtInitialized is set.
	/// </summary>
	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?_exit_callback@@YGXXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void _cexit();

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?terminate@@$$J0YAXXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void terminate();

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__FrameUnwindFilter", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?c_str@exception@std@@QBEPBDXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static sbyte* StringCStr(z* p0);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?_Tidy@?$num_get@DV?$istreambuf_iterator@DU?$char_traits@D@std@@@std@@@std@@IAEXXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void TidyException(exception* p0);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??4exception@std@@QAEAAV01@ABV01@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static exception* AssignException(exception* p0, exception* p1);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?assign@?$basic_string@DU?$char_traits@D@std@@V?$allocator@D@2@@std@@QAEAAV12@ABV12@II@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static z* AssignString(z* p0, z* p1);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?what@exception@std@@UBEPBDXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static sbyte* ExceptionWhat(exception* p0);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?_Xran@std@@YAXXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static z* ConcatStrings(z* p0, z* p1, z* p2);

	/// <summary>
	/// SetAction and ComputeChain allocate 36-byte ActionChain blocks here and hand them to delete
	/// if building the block throws.
	/// </summary>
	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??2@YAPAXI@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void* @new(uint p0);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?_Tidy@?$baseppc_func@V?$_Cmutex@$00@std@@V0112@VCompute_Lock@depman@@U?$yes_computer_lock@VMonitorManager@System@@$7E$AAV123@VMonitorLock@234@VIntermediate_Object@234@PBUPosition@2@@tr1@std@@W4Release_Method@56789@@std@@QAEXXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void TidyString(z* p0);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?assign@?$basic_string@DU?$char_traits@D@std@@V?$allocator@D@2@@std@@QAEAAV12@PBD@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static z* AssignString(z* p0, sbyte* p1);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??3@YAXPAX@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void FreeMemory(void* p0);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??3@YAXPAXI@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void delete(void* p0);

	/// <summary>
	/// MoveElements passes the same byte count as both the destination size and the source size.
	/// </summary>
	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "memmove_s", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int memmove_s(void* p0, uint p1, void* p2, uint p3);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??4exception@std@@QAEAAV01@ABQBD@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static exception* AssignException(exception* p0, sbyte** p1);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxUnregisterExceptionObject", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void __CxxUnregisterExceptionObject(void* p0, int p1);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxQueryExceptionSize", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static int __CxxQueryExceptionSize();

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxDetectRethrow", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int __CxxDetectRethrow(void* p0);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?__CxxRegisterExceptionObject@@YAHPAXPAU_EXCEPTION_RECORD@@I@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int __CxxRegisterExceptionObject(void* p0, void* p1);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxExceptionFilter", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??1?$bad_cast@U?$char_traits@D@std@@@std@@UAE@XZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static exception* DestroyException(exception* p0);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?__uncaught_exception@std@@YA_NXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe extern static bool WideStringLess(bi* p0, bi* p1);

	[DllImport("msvcr80.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "_CxxThrowException", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?assign@?$basic_string@DU?$char_traits@D@std@@@std@@QAEAAV12@ABV12@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static bi* AssignWideString(bi* p0, bi* p1);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?c_str@?$basic_string@DU?$char_traits@D@std@@V?$allocator@D@2@@std@@QBEPBDXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static char* WideStringCStr(bi* p0);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?_Tidy_init@?$basic_string@DU?$char_traits@D@std@@@std@@AAEXXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void DestroyWideString(bi* p0);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?assign@?$basic_string@DU?$char_traits@D@std@@@std@@QAEAAV12@QBD@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static bi* AssignWideString(bi* p0, char* p1);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?str@stringbuf@std@@QBEABV?$basic_string@DU?$char_traits@D@std@@V?$allocator@D@2@@2@XZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static uint StringSize(z* p0);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?c_str@stringbuf@std@@QBEPBDXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static sbyte* StringData(z* p0);

	[DllImport("Microsoft.VisualC.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__RTDynamicCast", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void* __RTDynamicCast(void* p0, int p1, void* p2, void* p3, int p4);

	/// <summary>
	/// Returns true in three cases, checked in order: no DLL-main reason recorded (uint.MaxValue),
	/// any vcclrit reason recorded, or a DLL-main reason other than 0 or 1. For example, reason 1
	/// with vcclrit at uint.MaxValue gives false, while reason 2 gives true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsStartupValidation()
	{
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}
		if (__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		if (__native_dllmain_reason != 1u && __native_dllmain_reason != 0u)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Ignores cookie and always returns 0.
	/// </summary>
	internal unsafe static int KeepAliveCallback(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// Because &amp;&amp; binds tighter than ||, the result is true when managed startup is checked
	/// and not done, or when native startup is checked, not done and the native state is still
	/// uninitialized.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ShouldRunCleanup()
	{
		if (CheckManagedStartup() && !ManagedStartupDone || CheckNativeStartup() && !NativeStartupDone && __native_startup_state == __enative_startup_state.uninitialized)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// With initialized at 0, a later OnDomainUnload skips the count decrement and the exit
	/// callback.
	/// </summary>
	internal static void ResetInitialized()
	{
		initialized = 0;
	}

	/// <summary>
	/// Reopens the Interlocked.Exchange gate in OnDomainUnload so the unload work can run again.
	/// </summary>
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
		perProcessState = default(CrtImplementationDetails.Progress.State);
	}

	internal static void ResetNativeState()
	{
		nativeState = default(CrtImplementationDetails.Progress.State);
	}

	internal static void ResetPerAppDomainState()
	{
		perAppDomainState = default(CrtImplementationDetails.Progress.State);
	}

	internal static void ResetVtablesState()
	{
		vtablesState = default(CrtImplementationDetails.Progress.State);
	}

	/// <summary>
	/// The message is stored before RunDefaultAppDomainInit runs, so a GetMessage on the same block
	/// after that call throws returns the default-appdomain text.
	/// </summary>
	internal unsafe static void InitializeDefaultDomain(CrtImplementationDetails.LanguageSupport* a)
	{
		SetMessage((StringRoot*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		RunDefaultAppDomainInit();
	}

	[DebuggerStepThrough]
	internal unsafe static void RegisterUnloadEvents(CrtImplementationDetails.LanguageSupport* a)
	{
		SetMessage((StringRoot*)a, "The C++ module failed to load during registration for the unload events.\n");
		AddDomainUnload(OnDomainUnload);
	}

	/// <summary>
	/// CleanupAfterFailure goes through this wrapper, while OnDomainUnload calls _app_exit_callback
	/// directly.
	/// </summary>
	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// The exit callbacks run before the flags are cleared. The runtime exit and the reset of the
	/// startup state to uninitialized happen only when CrtInitialized was set, and that flag is then
	/// cleared so they run once.
	/// </summary>
	internal unsafe static int ExitCallback(void* cookie)
	{
		_exit_callback();
		// Cleared on every call, whether or not the runtime exit below runs.
		ManagedStartupDone = false;
		if (CrtInitialized)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.uninitialized;
			CrtInitialized = false;
		}
		// Also cleared on every call, after the runtime exit so that exit still sees the old
		// value.
		NativeStartupDone = false;
		return 0;
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	internal static void OnDomainUnload(object source, EventArgs arguments)
	{
		if (initialized != 0 && Interlocked.Exchange(ref uninitialized, 1) == 0)
		{
			// The decrement happens before the exit callback, but the lock is released after it.
			// With ModuleInitCount at 2 the count drops to 1 and the lock stays; with 1 it drops
			// to 0 and the lock is released.
			bool b = Interlocked.Decrement(ref ModuleInitCount) == 0;
			_app_exit_callback();
			if (b)
			{
				ReleaseStartupLockIfHeld();
			}
		}
	}

	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void CleanupAfterFailure(CrtImplementationDetails.LanguageSupport* a, Exception innerException)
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
		catch (Exception ex)
		{
			// A throw during cleanup is not swallowed: it is raised together with innerException,
			// the failure that started the cleanup.
			ThrowNestedException(innerException, ex);
		}
		catch
		{
			// A thrown object that is not an Exception has no value to pass, so null stands for
			// the cleanup error.
			ThrowNestedException(innerException, null);
		}
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void LoadModule(CrtImplementationDetails.LanguageSupport* a)
	{
		// Stays false until ModuleInitCount has been incremented, so a failure before that point
		// reports without decrementing.
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// Generic message, used when no later step replaces it.
			SetMessage((StringRoot*)a, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				// Increment and flag assignment sit together in the finally of a prepared
				// constrained region, so the catch blocks see the flag set whenever the count was
				// raised.
				Interlocked.Increment(ref ModuleInitCount);
				flag = true;
			}
			InitializeModuleParts(a);
		}
		catch (Exception ex)
		{
			if (flag)
			{
				CleanupAfterFailure(a, ex);
			}
			// GetMessage returns whatever was last stored on this block, so a SetMessage call on
			// the same block during initialization narrows the reported text.
			ReportModuleLoadFailure(GetMessage((StringRoot*)a), ex);
		}
		catch
		{
			if (flag)
			{
				CleanupAfterFailure(a, null);
			}
			ReportModuleLoadFailure(GetMessage((StringRoot*)a), (Exception)null);
		}
	}

	/// <summary>
	/// Must run before SetMessage or GetMessage touch the block, because they read the handle this
	/// stores; DestroyLanguageSupport is its counterpart.
	/// </summary>
	internal unsafe static CrtImplementationDetails.LanguageSupport* ConstructLanguageSupport(CrtImplementationDetails.LanguageSupport* a)
	{
		AllocMessageHandle((StringRoot*)a);
		return a;
	}

	internal unsafe static void DestroyLanguageSupport(CrtImplementationDetails.LanguageSupport* a)
	{
		FreeMessageHandle((StringRoot*)a);
	}

	[DebuggerStepThrough]
	internal unsafe static StringRoot* AllocMessageHandle(StringRoot* a)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)a = (int)intPtr;
		return a;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeMessageHandle(StringRoot* a)
	{
		IntPtr value = new IntPtr(*(int*)a);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Free();
		*(int*)a = 0;
	}

	[DebuggerStepThrough]
	internal unsafe static StringRoot* SetMessage(StringRoot* a, string t)
	{
		IntPtr value = new IntPtr(*(int*)a);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Target = t;
		return a;
	}

	/// <summary>
	/// Returns null if no message was ever stored, since the handle is allocated with a null
	/// target.
	/// </summary>
	internal unsafe static string GetMessage(StringRoot* a)
	{
		IntPtr value = new IntPtr(*(int*)a);
		GCHandle gCHandle = (GCHandle)value;
		return (string)gCHandle.Target;
	}

	/// <summary>
	/// Registers AppDomainExitHandler on the managed per-appdomain exit list.
	/// </summary>
	internal unsafe static void RegisterAtExit()
	{
		_atexit_m_appdomain((delegate*<void>)(&AppDomainExitHandler));
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EnsureDomainReady()
	{
		if (!ka())
		{
			jz();
		}
		return ka();
	}

	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		bool flag = true;
		int result = 0;
		if (EnsureDomainReady() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			__onexitbegin_m = (delegate*<void>*)intPtr.ToPointer();
			__onexitend_m = __onexitbegin_m;
			__exit_list_size_m = 32u;
			result = 1;
		}
		return result;
	}

	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		bool flag = true;
		if (EnsureDomainReady() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)intPtr.ToPointer();
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal unsafe static ValueType GetHandleValue(CrtImplementationDetails.HandleRoot* a)
	{
		uint num = (uint)(*(int*)a);
		if (num != 0)
		{
			nint value = new IntPtr(num);
			return (ValueType)GCHandle.FromIntPtr(value);
		}
		return null;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
	}

	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		IntPtr result = GetThisModuleHandle().ResolveMethodHandle((int)(void*)methodToken).GetFunctionPointer();
		return (delegate*<void*>)result.ToPointer();
	}

	/// <summary>
	/// The byte at offset 4 is set by ComputeChain just before EnterComputing, and the PositionBase
	/// pointer sits at offset 0; this pairs that EnterComputing with one LeaveComputing and does
	/// nothing when the flag was never set.
	/// </summary>
	internal unsafe static void ReleaseComputeLocation(compute_loc* a)
	{
		if (*(sbyte*)((nint)a + 4) != 0)
		{
			LeaveComputing((PositionBase*)(*(int*)a));
		}
	}

	/// <summary>
	/// ActionChain layout used here: Action handle at 8, CachingEnv handle at 12, result dictionary
	/// handle at 16, next node at 24, depth at 32. The walk stops with null at an undefine action
	/// or an env that needs checking, returns the first result containing name, and at the last
	/// node returns that node's result even without name. Example: A {x} to B {y}; "y" gives B's
	/// result, and "z" also gives B's result.
	/// </summary>
	internal unsafe static IDictionary FindResult(ActionChain* a, string name)
	{
		depman.Action action = (depman.Action)((GCHandle)(IntPtr)(*(int*)((nint)a + 8))).Target;
		while (!action.IsUndefine())
		{
			GCHandle value = (GCHandle)(IntPtr)(*(int*)((nint)a + 12));
			// A node whose env needs checking makes the whole lookup unusable, even if a later
			// node holds the name.
			if (((CachingEnv)value.Target).needs_check())
			{
				return null;
			}
			GCHandle value2 = (GCHandle)(IntPtr)(*(int*)((nint)a + 16));
			if (value2.Target != null && ((IDictionary)value2.Target).Contains((object)name))
			{
				return (IDictionary)value2.Target;
			}
			uint num = (uint)(*(int*)((nint)a + 24));
			// A 0 next pointer marks the end of the chain.
			if (num == 0)
			{
				return (IDictionary)value2.Target;
			}
			a = (ActionChain*)num;
			action = (depman.Action)((GCHandle)(IntPtr)(*(int*)((nint)a + 8))).Target;
		}
		return null;
	}

	/// <summary>
	/// Recursively follows next pointers and returns the last node's result, or null if any visited
	/// node has an undefine action or an env that needs checking.
	/// </summary>
	internal unsafe static IDictionary GetResult(ActionChain* a)
	{
		GCHandle value = (GCHandle)(IntPtr)(*(int*)((nint)a + 8));
		if (((depman.Action)value.Target).IsUndefine())
		{
			return null;
		}
		GCHandle value2 = (GCHandle)(IntPtr)(*(int*)((nint)a + 12));
		if (((CachingEnv)value2.Target).needs_check())
		{
			return null;
		}
		uint num = (uint)(*(int*)((nint)a + 24));
		if (num != 0)
		{
			return GetResult((ActionChain*)num);
		}
		GCHandle value3 = (GCHandle)(IntPtr)(*(int*)((nint)a + 16));
		return (IDictionary)value3.Target;
	}

	/// <summary>
	/// Computes at most one node. If the env reports a change, the successor chain and the cached
	/// result are dropped first; a cached result then ends the call; otherwise, when no successor
	/// exists, the action runs, its result is cached and a successor is linked for any next action.
	/// </summary>
	internal unsafe static void ComputeChain(ActionChain* a, compute_loc* b)
	{
		GCHandle value = (GCHandle)(IntPtr)(*(int*)((nint)a + 12));
		if (((CachingEnv)value.Target).check_changed())
		{
			ActionChain* ptr = (ActionChain*)(*(int*)((nint)a + 24));
			if (ptr != null)
			{
				// kp is called on the successor before delete frees its 36-byte block; the next
				// pointer is zeroed afterwards so no freed node stays reachable.
				kp(ptr);
				@delete(ptr);
			}
			*(int*)((nint)a + 24) = 0;
			ActionChain* ptr2 = (ActionChain*)((nint)a + 16);
			IntPtr value2 = new IntPtr(*(int*)ptr2);
			GCHandle gCHandle = (GCHandle)value2;
			gCHandle.Target = null;
		}
		ActionChain* ptr3 = (ActionChain*)((nint)a + 16);
		GCHandle value3 = (GCHandle)(IntPtr)(*(int*)ptr3);
		// A non-null cached result means this node is up to date.
		if (value3.Target != null)
		{
			return;
		}
		// With a null result but an existing successor nothing runs here. A null result with no
		// successor leaves the node eligible to run on the next call.
		if (*(int*)((nint)a + 24) == 0)
		{
			*(sbyte*)((nint)b + 4) = 1;
			EnterComputing((PositionBase*)(*(int*)b));
			GCHandle value4 = (GCHandle)(IntPtr)(*(int*)((nint)a + 12));
			CachingEnv env = (CachingEnv)value4.Target;
			depman.Action action = (depman.Action)((GCHandle)(IntPtr)(*(int*)((nint)a + 8))).Target;
			// The action receives this node's CachingEnv; its needs_check flag is cleared only
			// after Invoke returns, so a throwing action leaves it as it was.
			ActionResult actionResult = action.Invoke(env);
			GCHandle value5 = (GCHandle)(IntPtr)(*(int*)((nint)a + 12));
			((CachingEnv)value5.Target).set_needs_check(false);
			IDictionary result = actionResult.result;
			aj* ptr4 = (aj*)ptr3;
			IntPtr value6 = new IntPtr(*(int*)ptr4);
			GCHandle gCHandle2 = (GCHandle)value6;
			gCHandle2.Target = result;
			depman.Action next = actionResult.next;
			// The successor is built from this node's first two words, the next action and depth
			// plus one, e.g. depth 2 gives 3; it is linked but not computed here.
			if (next != null)
			{
				ActionChain* ptr5 = (ActionChain*)@new(36u);
				ActionChain* ptr6;
				try
				{
					if (ptr5 != null)
					{
						ptr6 = ko(ptr5, *(int*)a, *(int*)((nint)a + 4), next, (uint)(*(int*)((nint)a + 32) + 1));
					}
					else
					{
						ptr6 = null;
					}
				}
				catch
				{
					// The block from @new is freed before rethrowing so a failed construction does
					// not keep it.
					@delete(ptr5);
					throw;
				}
				*(int*)((nint)a + 24) = (int)ptr6;
			}
		}
	}

	/// <summary>
	/// Walks forward to the first node whose depth is at least the given depth, then frees
	/// everything after it and clears its cached result. Example: depths 0, 1, 2 with depth 1 keeps
	/// nodes 0 and 1, frees node 2 and clears node 1's result. If the chain ends first, nothing
	/// changes; a depth of 0 or less acts on the head.
	/// </summary>
	internal unsafe static void InvalidateFromDepth(ActionChain* a, int depth)
	{
		while (*(int*)((nint)a + 32) < depth)
		{
			uint num = (uint)(*(int*)((nint)a + 24));
			if (num == 0)
			{
				return;
			}
			a = (ActionChain*)num;
		}
		ActionChain* ptr = (ActionChain*)(*(int*)((nint)a + 24));
		if (ptr != null)
		{
			kp(ptr);
			@delete(ptr);
		}
		*(int*)((nint)a + 24) = 0;
		IntPtr value = new IntPtr(*(int*)((nint)a + 16));
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Target = null;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeHandle(ah* a)
	{
		IntPtr value = new IntPtr(*(int*)a);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Free();
		*(int*)a = 0;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeHandle(ai* a)
	{
		IntPtr value = new IntPtr(*(int*)a);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Free();
		*(int*)a = 0;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeHandle(aj* a)
	{
		IntPtr value = new IntPtr(*(int*)a);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Free();
		*(int*)a = 0;
	}

	/// <summary>
	/// The string object starts at offset 12 of the logic_error block; its C string is returned
	/// through StringCStr.
	/// </summary>
	internal unsafe static sbyte* LogicErrorMessage(logic_error* a)
	{
		return StringCStr((z*)((nint)a + 12));
	}

	internal unsafe static void ReleaseVector(bx* a)
	{
		ob((ce*)a);
	}

	internal unsafe static void DestroyStringElement(cb* a)
	{
		DestroyWideString((bi*)a);
	}

	/// <summary>
	/// The end iterator is the node pointer stored at offset 4 of the container; the Root and
	/// Rightmost accessors read offsets 4 and 8 inside that same node. The other End methods follow
	/// this pattern.
	/// </summary>
	internal unsafe static ae.iterator* AeEnd(ae* a, ae.iterator* b)
	{
		*(int*)b = *(int*)((nint)a + 4);
		return b;
	}

	internal unsafe static bo.iterator* BoEnd(bo* a, bo.iterator* b)
	{
		*(int*)b = *(int*)((nint)a + 4);
		return b;
	}

	/// <summary>
	/// Iterators compare equal only when they hold the same node pointer; the other IteratorEquals
	/// methods do the same.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BoIteratorEquals(bo.const_iterator* a, bo.const_iterator* _Right)
	{
		return *(int*)a == *(int*)_Right;
	}

	internal unsafe static bn.iterator* BnEnd(bn* a, bn.iterator* b)
	{
		*(int*)b = *(int*)((nint)a + 4);
		return b;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BnIteratorEquals(bn.const_iterator* a, bn.const_iterator* _Right)
	{
		return *(int*)a == *(int*)_Right;
	}

	internal unsafe static void PushBack(bx* a, cb* _Val)
	{
		nz((ce*)a, _Val);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CompareStrings(bs* a, bi* _Left, bi* _Right)
	{
		return WideStringLess(_Left, _Right);
	}

	/// <summary>
	/// Node layout shared by the node accessors: left link at 0, parent at 4, right at 8, value
	/// from 12.
	/// </summary>
	internal unsafe static bi* AmNodeValue(am._Node* _Pnode)
	{
		return (bi*)((nint)_Pnode + 12);
	}

	internal unsafe static Position** CjNodeValue(cj._Node* _Pnode)
	{
		return (Position**)((nint)_Pnode + 12);
	}

	/// <summary>
	/// Orders positions by the double at offset 48 of each Position block.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool PositionLess(bt* c, Position* a, Position* b)
	{
		return *(double*)((nint)a + 48) < *(double*)((nint)b + 48);
	}

	internal unsafe static cj._Node* BoIteratorNode(bo.const_iterator* a)
	{
		return (cj._Node*)(*(int*)a);
	}

	/// <summary>
	/// For this node kind the color byte is at 20 and the nil flag at 21, after the value; other
	/// node kinds put these bytes at 16 and 17, or at 44 and 45.
	/// </summary>
	internal unsafe static sbyte* ClNodeColor(cl._Node* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 20);
	}

	internal unsafe static sbyte* ClNodeIsNil(cl._Node* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 21);
	}

	internal unsafe static Position** ClNodeValue(cl._Node* _Pnode)
	{
		return (Position**)((nint)_Pnode + 12);
	}

	internal unsafe static cl._Node** ClNodeLeft(cl._Node* _Pnode)
	{
		return (cl._Node**)_Pnode;
	}

	internal unsafe static cl._Node** ClNodeParent(cl._Node* _Pnode)
	{
		return (cl._Node**)((nint)_Pnode + 4);
	}

	internal unsafe static cl._Node** ClNodeRight(cl._Node* _Pnode)
	{
		return (cl._Node**)((nint)_Pnode + 8);
	}

	/// <summary>
	/// Offset 8 of the node at offset 4 holds the rightmost node; Root reads offset 4 of the same
	/// node.
	/// </summary>
	internal unsafe static cl._Node** BnRightmost(bn* a)
	{
		return (cl._Node**)(*(int*)((nint)a + 4) + 8);
	}

	internal unsafe static cl._Node** BnRoot(bn* a)
	{
		return (cl._Node**)(*(int*)((nint)a + 4) + 4);
	}

	/// <summary>
	/// The count argument is not needed here: the node goes straight to delete.
	/// </summary>
	internal unsafe static void DeallocateClNode(cm* a, cl._Node* _Ptr, uint __unnamed001)
	{
		@delete(_Ptr);
	}

	internal unsafe static bn.iterator* StepBnIteratorA(bn.iterator* a)
	{
		ro((bn.const_iterator*)a);
		return a;
	}

	internal unsafe static cl._Node* BnIteratorNode(bn.const_iterator* a)
	{
		return (cl._Node*)(*(int*)a);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AeIteratorEquals(ae.const_iterator* a, ae.const_iterator* _Right)
	{
		return *(int*)a == *(int*)_Right;
	}

	internal unsafe static am._Node* AeIteratorNode(ae.const_iterator* a)
	{
		return (am._Node*)(*(int*)a);
	}

	internal unsafe static cn._Node** CnNodeLeft(cn._Node* _Pnode)
	{
		return (cn._Node**)_Pnode;
	}

	internal unsafe static cn._Node** CnNodeRight(cn._Node* _Pnode)
	{
		return (cn._Node**)((nint)_Pnode + 8);
	}

	internal unsafe static cn._Node** BpRoot(bp* a)
	{
		return (cn._Node**)(*(int*)((nint)a + 4) + 4);
	}

	internal unsafe static co._Node** CoNodeLeft(co._Node* _Pnode)
	{
		return (co._Node**)_Pnode;
	}

	internal unsafe static co._Node** CoNodeRight(co._Node* _Pnode)
	{
		return (co._Node**)((nint)_Pnode + 8);
	}

	internal unsafe static co._Node** BqRoot(bq* a)
	{
		return (co._Node**)(*(int*)((nint)a + 4) + 4);
	}

	internal unsafe static ak._Node** AkNodeLeft(ak._Node* _Pnode)
	{
		return (ak._Node**)_Pnode;
	}

	internal unsafe static ak._Node** AkNodeParent(ak._Node* _Pnode)
	{
		return (ak._Node**)((nint)_Pnode + 4);
	}

	internal unsafe static ak._Node** AkNodeRight(ak._Node* _Pnode)
	{
		return (ak._Node**)((nint)_Pnode + 8);
	}

	internal unsafe static ad.iterator* AdEnd(ad* a, ad.iterator* b)
	{
		*(int*)b = *(int*)((nint)a + 4);
		return b;
	}

	internal unsafe static void DeallocateAkNode(al* a, ak._Node* _Ptr, uint __unnamed001)
	{
		@delete(_Ptr);
	}

	internal unsafe static am._Node** AmNodeLeft(am._Node* _Pnode)
	{
		return (am._Node**)_Pnode;
	}

	internal unsafe static am._Node** AmNodeParent(am._Node* _Pnode)
	{
		return (am._Node**)((nint)_Pnode + 4);
	}

	internal unsafe static am._Node** AmNodeRight(am._Node* _Pnode)
	{
		return (am._Node**)((nint)_Pnode + 8);
	}

	internal unsafe static bi* AqValue(aq* _Val)
	{
		return (bi*)_Val;
	}

	internal unsafe static void DeallocateAmNode(an* a, am._Node* _Ptr, uint __unnamed001)
	{
		@delete(_Ptr);
	}

	internal unsafe static sbyte* CjNodeIsNil(cj._Node* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 21);
	}

	internal unsafe static cj._Node** CjNodeLeft(cj._Node* _Pnode)
	{
		return (cj._Node**)_Pnode;
	}

	internal unsafe static cj._Node** CjNodeParent(cj._Node* _Pnode)
	{
		return (cj._Node**)((nint)_Pnode + 4);
	}

	internal unsafe static cj._Node** CjNodeRight(cj._Node* _Pnode)
	{
		return (cj._Node**)((nint)_Pnode + 8);
	}

	internal unsafe static cj._Node** BoRightmost(bo* a)
	{
		return (cj._Node**)(*(int*)((nint)a + 4) + 8);
	}

	internal unsafe static cj._Node** BoRoot(bo* a)
	{
		return (cj._Node**)(*(int*)((nint)a + 4) + 4);
	}

	internal unsafe static Position** CcValue(cc* _Val)
	{
		return (Position**)_Val;
	}

	internal unsafe static void DeallocateCjNode(cq* a, cj._Node* _Ptr, uint __unnamed001)
	{
		@delete(_Ptr);
	}

	internal unsafe static bo.iterator* StepBoIteratorA(bo.iterator* a)
	{
		sa((bo.const_iterator*)a);
		return a;
	}

	internal unsafe static bo.iterator* StepBoIteratorB(bo.iterator* a)
	{
		rz((bo.const_iterator*)a);
		return a;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AdIteratorEquals(ad.const_iterator* a, ad.const_iterator* _Right)
	{
		return *(int*)a == *(int*)_Right;
	}

	internal unsafe static Position** CdValue(cd* _Val)
	{
		return (Position**)_Val;
	}

	internal unsafe static bn.iterator* StepBnIteratorB(bn.iterator* a)
	{
		sd((bn.const_iterator*)a);
		return a;
	}

	internal unsafe static sbyte* CnNodeColor(cn._Node* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 16);
	}

	internal unsafe static cn._Node** CnNodeParent(cn._Node* _Pnode)
	{
		return (cn._Node**)((nint)_Pnode + 4);
	}

	internal unsafe static void DeallocateCnNode(cu* a, cn._Node* _Ptr, uint __unnamed001)
	{
		@delete(_Ptr);
	}

	internal unsafe static sbyte* CoNodeColor(co._Node* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 16);
	}

	internal unsafe static co._Node** CoNodeParent(co._Node* _Pnode)
	{
		return (co._Node**)((nint)_Pnode + 4);
	}

	internal unsafe static void DeallocateCoNode(cv* a, co._Node* _Ptr, uint __unnamed001)
	{
		@delete(_Ptr);
	}

	/// <summary>
	/// Color at 44 and nil flag at 45 leave 32 bytes for the value that starts at 12.
	/// </summary>
	internal unsafe static sbyte* AkNodeColor(ak._Node* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 44);
	}

	internal unsafe static sbyte* AkNodeIsNil(ak._Node* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 45);
	}

	/// <summary>
	/// Erases until a node with a nonzero nil flag is reached: recurses into the right subtree,
	/// moves to the left child, destroys the value and frees the current node. Recursion follows
	/// only right links, while left links are walked in the loop.
	/// </summary>
	internal unsafe static void EraseAkSubtree(ad* a, ak._Node* _Rootnode)
	{
		ak._Node* ptr = _Rootnode;
		if (*(sbyte*)((nint)ptr + 45) == 0)
		{
			ad* ptr2 = (ad*)((nint)a + 1);
			do
			{
				// The right child is read from offset 8 and the left from offset 0 before the node
				// is freed, because the node cannot be read after delete.
				EraseAkSubtree(a, (ak._Node*)(*(int*)((nint)ptr + 8)));
				ptr = (ak._Node*)(*(int*)ptr);
				// The string value at offset 12 is destroyed before its node is freed.
				DestroyAkValue((al*)ptr2, _Rootnode);
				@delete(_Rootnode);
				_Rootnode = ptr;
			}
			while (*(sbyte*)((nint)ptr + 45) == 0);
		}
	}

	internal unsafe static ak._Node** AdRightmost(ad* a)
	{
		return (ak._Node**)(*(int*)((nint)a + 4) + 8);
	}

	internal unsafe static ak._Node** AdRoot(ad* a)
	{
		return (ak._Node**)(*(int*)((nint)a + 4) + 4);
	}

	internal unsafe static void DestroyAkValue(al* a, ak._Node* _Ptr)
	{
		ap* val = (ap*)((nint)_Ptr + 12);
		DestroyWideString((bi*)val);
	}

	internal unsafe static sbyte* AmNodeColor(am._Node* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 44);
	}

	internal unsafe static sbyte* AmNodeIsNil(am._Node* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 45);
	}

	internal unsafe static void EraseAmSubtree(ae* a, am._Node* _Rootnode)
	{
		am._Node* ptr = _Rootnode;
		if (*(sbyte*)((nint)ptr + 45) == 0)
		{
			ae* ptr2 = (ae*)((nint)a + 1);
			do
			{
				EraseAmSubtree(a, (am._Node*)(*(int*)((nint)ptr + 8)));
				ptr = (am._Node*)(*(int*)ptr);
				DestroyAmValue((an*)ptr2, _Rootnode);
				@delete(_Rootnode);
				_Rootnode = ptr;
			}
			while (*(sbyte*)((nint)ptr + 45) == 0);
		}
	}

	internal unsafe static am._Node** AeRightmost(ae* a)
	{
		return (am._Node**)(*(int*)((nint)a + 4) + 8);
	}

	internal unsafe static am._Node** AeRoot(ae* a)
	{
		return (am._Node**)(*(int*)((nint)a + 4) + 4);
	}

	internal unsafe static void DestroyAmValue(an* a, am._Node* _Ptr)
	{
		aq* val = (aq*)((nint)_Ptr + 12);
		DestroyWideString((bi*)val);
	}

	internal unsafe static sbyte* CjNodeColor(cj._Node* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 20);
	}

	/// <summary>
	/// Same erase order as EraseAkSubtree, but with no value to destroy: nodes are only freed.
	/// EraseClSubtree, EraseDgSubtree and EraseDiSubtree also use the nil flag at offset 21.
	/// </summary>
	internal unsafe static void EraseCjSubtree(bo* a, cj._Node* _Rootnode)
	{
		cj._Node* ptr = _Rootnode;
		if (*(sbyte*)((nint)ptr + 21) == 0)
		{
			do
			{
				EraseCjSubtree(a, (cj._Node*)(*(int*)((nint)ptr + 8)));
				ptr = (cj._Node*)(*(int*)ptr);
				@delete(_Rootnode);
				_Rootnode = ptr;
			}
			while (*(sbyte*)((nint)ptr + 21) == 0);
		}
	}

	internal unsafe static ad.iterator* StepAdIteratorA(ad.iterator* a)
	{
		sm((ad.const_iterator*)a);
		return a;
	}

	internal unsafe static ak._Node* AdIteratorNode(ad.const_iterator* a)
	{
		return (ak._Node*)(*(int*)a);
	}

	internal unsafe static ae.iterator* StepAeIteratorA(ae.iterator* a)
	{
		sn((ae.const_iterator*)a);
		return a;
	}

	internal unsafe static bi* AkNodeValue(ak._Node* _Pnode)
	{
		return (bi*)((nint)_Pnode + 12);
	}

	internal unsafe static void EraseClSubtree(bn* a, cl._Node* _Rootnode)
	{
		cl._Node* ptr = _Rootnode;
		if (*(sbyte*)((nint)ptr + 21) == 0)
		{
			do
			{
				EraseClSubtree(a, (cl._Node*)(*(int*)((nint)ptr + 8)));
				ptr = (cl._Node*)(*(int*)ptr);
				@delete(_Rootnode);
				_Rootnode = ptr;
			}
			while (*(sbyte*)((nint)ptr + 21) == 0);
		}
	}

	/// <summary>
	/// Same erase order, but this node kind keeps its nil flag at offset 17; EraseCoSubtree does
	/// the same.
	/// </summary>
	internal unsafe static void EraseCnSubtree(bp* a, cn._Node* _Rootnode)
	{
		cn._Node* ptr = _Rootnode;
		if (*(sbyte*)((nint)ptr + 17) == 0)
		{
			do
			{
				EraseCnSubtree(a, (cn._Node*)(*(int*)((nint)ptr + 8)));
				ptr = (cn._Node*)(*(int*)ptr);
				@delete(_Rootnode);
				_Rootnode = ptr;
			}
			while (*(sbyte*)((nint)ptr + 17) == 0);
		}
	}

	internal unsafe static void EraseCoSubtree(bq* a, co._Node* _Rootnode)
	{
		co._Node* ptr = _Rootnode;
		if (*(sbyte*)((nint)ptr + 17) == 0)
		{
			do
			{
				EraseCoSubtree(a, (co._Node*)(*(int*)((nint)ptr + 8)));
				ptr = (co._Node*)(*(int*)ptr);
				@delete(_Rootnode);
				_Rootnode = ptr;
			}
			while (*(sbyte*)((nint)ptr + 17) == 0);
		}
	}

	internal unsafe static bi* ApValue(ap* _Val)
	{
		return (bi*)_Val;
	}

	/// <summary>
	/// Moves 4-byte elements: the count is the byte distance shifted right by 2, and the return
	/// value points just past the last copied slot. Example: 3 elements give 12 bytes, copied to
	/// _Dest, returning _Dest + 12. An empty range copies nothing and returns _Dest.
	/// </summary>
	internal unsafe static cb** MoveElements(cb** _First, cb** _Last, cb** _Dest, ct* _Al)
	{
		uint num = (uint)(int)((nint)_Last - (nint)_First >> 2);
		int num2 = (int)num * 4;
		cb** ptr = (cb**)((nint)_Dest + num2);
		// memmove_s allows the source and destination ranges to overlap.
		if (num > 0)
		{
			memmove_s(_Dest, (uint)num2, _First, (uint)num2);
		}
		return ptr;
	}

	internal unsafe static void DestroyApValue(ap* a)
	{
		DestroyWideString((bi*)a);
	}

	internal unsafe static void DestroyAqValue(aq* a)
	{
		DestroyWideString((bi*)a);
	}

	internal unsafe static ad.iterator* StepAdIteratorB(ad.iterator* a)
	{
		tc((ad.const_iterator*)a);
		return a;
	}

	internal unsafe static ae.iterator* StepAeIteratorB(ae.iterator* a)
	{
		td((ae.const_iterator*)a);
		return a;
	}

	internal unsafe static void delete(void* a, void* b)
	{
	}

	internal unsafe static da.iterator* DaEnd(da* a, da.iterator* b)
	{
		*(int*)b = *(int*)((nint)a + 4);
		return b;
	}

	internal unsafe static db.iterator* DbEnd(db* a, db.iterator* b)
	{
		*(int*)b = *(int*)((nint)a + 4);
		return b;
	}

	internal unsafe static int* DgNodeValue(dg._Node* _Pnode)
	{
		return (int*)((nint)_Pnode + 12);
	}

	/// <summary>
	/// Compares the two ints by value, for the integer-keyed nodes whose value sits at offset 12.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IntLess(dc* a, int* _Left, int* _Right)
	{
		return *_Left < *_Right;
	}

	internal unsafe static Position** DiNodeValue(di._Node* _Pnode)
	{
		return (Position**)((nint)_Pnode + 12);
	}

	/// <summary>
	/// Orders by the pointer values themselves (address order), not by the Position contents.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool PositionPointerLess(dd* c, Position** a, Position** b)
	{
		return *(int*)a < *(int*)b;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool DbIteratorEquals(db.const_iterator* a, db.const_iterator* _Right)
	{
		return *(int*)a == *(int*)_Right;
	}

	internal unsafe static di._Node* DbIteratorNode(db.const_iterator* a)
	{
		return (di._Node*)(*(int*)a);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool DaIteratorEquals(da.const_iterator* a, da.const_iterator* _Right)
	{
		return *(int*)a == *(int*)_Right;
	}

	internal unsafe static dg._Node* DaIteratorNode(da.const_iterator* a)
	{
		return (dg._Node*)(*(int*)a);
	}

	internal unsafe static sbyte* DgNodeIsNil(dg._Node* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 21);
	}

	internal unsafe static dg._Node** DgNodeLeft(dg._Node* _Pnode)
	{
		return (dg._Node**)_Pnode;
	}

	internal unsafe static dg._Node** DgNodeParent(dg._Node* _Pnode)
	{
		return (dg._Node**)((nint)_Pnode + 4);
	}

	internal unsafe static dg._Node** DgNodeRight(dg._Node* _Pnode)
	{
		return (dg._Node**)((nint)_Pnode + 8);
	}

	internal unsafe static dg._Node** DaRightmost(da* a)
	{
		return (dg._Node**)(*(int*)((nint)a + 4) + 8);
	}

	internal unsafe static int* DfValue(df* _Val)
	{
		return (int*)_Val;
	}

	internal unsafe static void DeallocateDgNode(dl* a, dg._Node* _Ptr, uint __unnamed001)
	{
		@delete(_Ptr);
	}

	internal unsafe static sbyte* DiNodeIsNil(di._Node* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 21);
	}

	internal unsafe static di._Node** DiNodeLeft(di._Node* _Pnode)
	{
		return (di._Node**)_Pnode;
	}

	internal unsafe static di._Node** DiNodeParent(di._Node* _Pnode)
	{
		return (di._Node**)((nint)_Pnode + 4);
	}

	internal unsafe static di._Node** DiNodeRight(di._Node* _Pnode)
	{
		return (di._Node**)((nint)_Pnode + 8);
	}

	internal unsafe static di._Node** DbRightmost(db* a)
	{
		return (di._Node**)(*(int*)((nint)a + 4) + 8);
	}

	internal unsafe static Position** DeValue(de* _Val)
	{
		return (Position**)_Val;
	}

	internal unsafe static void DeallocateDiNode(dp* a, di._Node* _Ptr, uint __unnamed001)
	{
		@delete(_Ptr);
	}

	internal unsafe static db.iterator* StepDbIteratorA(db.iterator* a)
	{
		vw((db.const_iterator*)a);
		return a;
	}

	internal unsafe static db.iterator* StepDbIteratorB(db.iterator* a)
	{
		vv((db.const_iterator*)a);
		return a;
	}

	internal unsafe static da.iterator* StepDaIteratorA(da.iterator* a)
	{
		vy((da.const_iterator*)a);
		return a;
	}

	internal unsafe static da.iterator* StepDaIteratorB(da.iterator* a)
	{
		vx((da.const_iterator*)a);
		return a;
	}

	internal unsafe static sbyte* DgNodeColor(dg._Node* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 20);
	}

	internal unsafe static void EraseDgSubtree(da* a, dg._Node* _Rootnode)
	{
		dg._Node* ptr = _Rootnode;
		if (*(sbyte*)((nint)ptr + 21) == 0)
		{
			do
			{
				EraseDgSubtree(a, (dg._Node*)(*(int*)((nint)ptr + 8)));
				ptr = (dg._Node*)(*(int*)ptr);
				@delete(_Rootnode);
				_Rootnode = ptr;
			}
			while (*(sbyte*)((nint)ptr + 21) == 0);
		}
	}

	internal unsafe static dg._Node** DaRoot(da* a)
	{
		return (dg._Node**)(*(int*)((nint)a + 4) + 4);
	}

	internal unsafe static sbyte* DiNodeColor(di._Node* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 20);
	}

	internal unsafe static void EraseDiSubtree(db* a, di._Node* _Rootnode)
	{
		di._Node* ptr = _Rootnode;
		if (*(sbyte*)((nint)ptr + 21) == 0)
		{
			do
			{
				EraseDiSubtree(a, (di._Node*)(*(int*)((nint)ptr + 8)));
				ptr = (di._Node*)(*(int*)ptr);
				@delete(_Rootnode);
				_Rootnode = ptr;
			}
			while (*(sbyte*)((nint)ptr + 21) == 0);
		}
	}

	internal unsafe static di._Node** DbRoot(db* a)
	{
		return (di._Node**)(*(int*)((nint)a + 4) + 4);
	}

	/// <summary>
	/// Replaces the chain at offset 20. Any old chain's action definitions are first passed to wj
	/// with false, then the chain is freed and the slot zeroed. If a is non-null, a new depth-0
	/// node is built from the DepManager at offset 4 and the Position at offset 12, linked, and its
	/// definitions go to wj with true and a.IsUndefine(). Passing null only removes the old chain.
	/// </summary>
	internal unsafe static void SetAction(PositionBase* b, depman.Action a, [MarshalAs(UnmanagedType.U1)] bool bInvalidate)
	{
		uint num = (uint)(*(int*)((nint)b + 20));
		if (num != 0)
		{
			ActionChain* ptr = (ActionChain*)num;
			depman.Action action = (depman.Action)((GCHandle)(IntPtr)(*(int*)((nint)ptr + 8))).Target;
			// The old action's definitions are read while the chain is still allocated, before kp
			// and delete below.
			wj(b, action.GetDefs(), false, bInvalidate, false);
			ActionChain* ptr2 = (ActionChain*)(*(int*)((nint)b + 20));
			if (ptr2 != null)
			{
				kp(ptr2);
				@delete(ptr2);
			}
			*(int*)((nint)b + 20) = 0;
		}
		if (a != null)
		{
			ActionChain* obj = (ActionChain*)@new(36u);
			ActionChain* ptr3;
			try
			{
				if (obj != null)
				{
					ptr3 = ko(obj, *(int*)((nint)b + 4), *(int*)((nint)b + 12), a, 0u);
				}
				else
				{
					ptr3 = null;
				}
			}
			catch
			{
				@delete(obj);
				throw;
			}
			*(int*)((nint)b + 20) = (int)ptr3;
			ICollection defs = ((depman.Action)((GCHandle)(IntPtr)(*(int*)((nint)ptr3 + 8))).Target).GetDefs();
			// Definitions are read back from the stored node's handle; bInvalidate is passed
			// unchanged to both wj calls.
			wj(b, defs, true, bInvalidate, a.IsUndefine());
		}
	}

	/// <summary>
	/// Returns null when the position has no chain; otherwise FindResult's rules apply.
	/// </summary>
	internal unsafe static IDictionary LookupResult(PositionBase* a, string name)
	{
		uint num = (uint)(*(int*)((nint)a + 20));
		IDictionary iDictionary;
		if (num != 0)
		{
			iDictionary = FindResult((ActionChain*)num, name);
		}
		else
		{
			iDictionary = null;
		}
		return iDictionary;
	}

	/// <summary>
	/// The counter at offset 28 counts nested computations. NODE_COMPUTING is sent only on the
	/// change from 0 to 1, and only when the byte at 32 is set and a Notify target exists; the
	/// counter rises even when nothing is sent. Example: Enter, Enter, Leave, Leave sends one
	/// NODE_COMPUTING and one NODE_NOT_COMPUTING.
	/// </summary>
	internal unsafe static void EnterComputing(PositionBase* a)
	{
		if (*(sbyte*)((nint)a + 32) != 0)
		{
			GCHandle value = (GCHandle)(IntPtr)(*(int*)((nint)a + 8));
			if (value.Target != null && *(int*)((nint)a + 28) == 0)
			{
				GCHandle value2 = (GCHandle)(IntPtr)(*(int*)((nint)a + 8));
				((Notify)value2.Target).Invoke(*(int*)((nint)a + 16), Status.NODE_COMPUTING);
			}
		}
		*(int*)((nint)a + 28) = (*(int*)((nint)a + 28) + 1);
	}

	/// <summary>
	/// Decrements first, so NODE_NOT_COMPUTING goes out when the count reaches 0, under the same
	/// byte-32 and Notify checks as EnterComputing.
	/// </summary>
	internal unsafe static void LeaveComputing(PositionBase* a)
	{
		*(int*)((nint)a + 28) = *(int*)((nint)a + 28) + -1;
		if (*(sbyte*)((nint)a + 32) != 0)
		{
			GCHandle value = (GCHandle)(IntPtr)(*(int*)((nint)a + 8));
			if (value.Target != null && *(int*)((nint)a + 28) == 0)
			{
				GCHandle value2 = (GCHandle)(IntPtr)(*(int*)((nint)a + 8));
				((Notify)value2.Target).Invoke(*(int*)((nint)a + 16), Status.NODE_NOT_COMPUTING);
			}
		}
	}

	/// <summary>
	/// Unlike EnterComputing and LeaveComputing, this ignores the computing counter and notifies
	/// whenever the byte at 32 is set and a Notify target exists.
	/// </summary>
	internal unsafe static void NotifyInvalid(PositionBase* a)
	{
		if (*(sbyte*)((nint)a + 32) != 0)
		{
			GCHandle value = (GCHandle)(IntPtr)(*(int*)((nint)a + 8));
			if (value.Target != null)
			{
				GCHandle value2 = (GCHandle)(IntPtr)(*(int*)((nint)a + 8));
				((Notify)value2.Target).Invoke(*(int*)((nint)a + 16), Status.NODE_INVALID);
			}
		}
	}

	/// <summary>
	/// Sets up the layout the other PositionBase helpers read: DepManager at 4, Notify handle at 8,
	/// Position at 12, the id h passed to Notify at 16, chain at 20, env handle at 24, counter at
	/// 28, notify byte at 32 (set to 1) and a byte at 33 (set to 0). The chain slot is zeroed, not
	/// freed.
	/// </summary>
	internal unsafe static void InitializePositionBase(PositionBase* a, DepManager* d, Notify n, Position* p, int h)
	{
		*(int*)((nint)a + 4) = (int)d;
		// Only the targets of the handles at 24 and 8 are set, so both handles must already exist
		// in the block before this runs.
		IntPtr value = new IntPtr(*(int*)((nint)a + 24));
		GCHandle gCHandle = (GCHandle)value;
		PositionalEnv env = new PositionalEnv(d, p);
		gCHandle.Target = env;
		IntPtr value2 = new IntPtr(*(int*)((nint)a + 8));
		GCHandle gCHandle2 = (GCHandle)value2;
		gCHandle2.Target = n;
		*(int*)((nint)a + 12) = (int)p;
		*(int*)((nint)a + 16) = h;
		*(int*)((nint)a + 20) = 0;
		*(int*)((nint)a + 28) = 0;
		*(sbyte*)((nint)a + 32) = 1;
		*(sbyte*)((nint)a + 33) = 0;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeHandle(dq* a)
	{
		IntPtr value = new IntPtr(*(int*)a);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Free();
		*(int*)a = 0;
	}
}
