/*
 * Keeps the load and unload bookkeeping for a mixed native and managed module, and supplies
 * numeric helpers for the Lorrevex value types. InitializeModule raises ModuleInitCount, then runs
 * InitializeModuleParts. The failure message sits in a GCHandle slot that SetModuleName rewrites
 * before each stage, so a failure reports the stage that was running. On failure, ReleaseOnFailure
 * undoes the count before a ModuleLoadException is thrown. OnUnloadEvent does the same rollback on
 * unload, and the startup-scope counter decides whether the exit lists are allocated. The numeric
 * helpers test whether values are integral or real, pack coordinate arrays, and map points through
 * user coordinate functions.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

using Mpl;
using Mpl.Run;
using CrtImplementationDetails;
using DoubleArray = System.Double[];

using Array = System.Collections.ArrayList;

#pragma warning disable 109


internal partial class Module1
{
	[FixedAddressValueType]
	internal static Progress InitProgress;
	/// <summary>
	/// Set atomically by OnUnloadEvent, so that its body runs at most once until
	/// ResetUnloadEventFired clears it.
	/// </summary>
	[FixedAddressValueType]
	internal static int UnloadEventFired;
	[FixedAddressValueType]
	internal static Progress ExitProgress;
	/// <summary>
	/// OnUnloadEvent does nothing while this is zero.
	/// </summary>
	[FixedAddressValueType]
	internal static int UnloadRegistered;
	[FixedAddressValueType]
	internal static Progress UnloadProgress;
	[FixedAddressValueType]
	internal static bool AppExitPending;
	[FixedAddressValueType]
	internal static Progress ShutdownProgress;
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;
	/// <summary>
	/// Raw GCHandle pointer for the startup-scope marker; null means no marker is recorded.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* StoredValueHandle;
	/// <summary>
	/// Nesting depth of EnterStartupScope calls; the marker is cleared when it drops back to zero.
	/// </summary>
	[FixedAddressValueType]
	internal static int StartupDepth;
	/// <summary>
	/// Capacity recorded for the app-domain exit list when _initatexit_app_domain allocates it.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* DecodePointer(void* _Ptr);

	/// <summary>
	/// The begin pointer of each exit list is stored encoded through this call, so it must be
	/// decoded before use.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* EncodePointer(void* _Ptr);

	/// <summary>
	/// TryGetReal uses this to reject NaN real parts.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int _isnan(double p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _invalid_parameter_noinfo_noreturn();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void delete(void* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void Internal_delete(sbyte* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* @new(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DeleteArray(void* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int isdigit(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int _stricmp(sbyte* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int atoi(sbyte* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxDetectRethrow(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* _getFiberPtrId();

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void abort();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void** __current_exception_context();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void terminate();

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void** __current_exception();

	/// <summary>
	/// Wraps X, Y and Z each as a rows-by-cols real matrix with no imaginary part and a leading
	/// dimension of rows. It places them at linear slots 0, 1 and 2 of a three-element container,
	/// then nests that container as the single element of an outer one-element value.
	/// </summary>
	internal static unsafe Lorrevex.MatVal Pack3Array(DoubleArray X, DoubleArray Y, DoubleArray Z, int rows, int cols)
	{
		Lorrevex.MatVal val = new Lorrevex.MatVal(X, null, rows, cols, rows);
		Lorrevex.MatVal val2 = new Lorrevex.MatVal(Y, null, rows, cols, rows);
		Lorrevex.MatVal val3 = new Lorrevex.MatVal(Z, null, rows, cols, rows);
		Lorrevex.MatVal val4 = new Lorrevex.MatVal(3);
		val4.SetLinear(0, val);
		val4.SetLinear(1, val2);
		val4.SetLinear(2, val3);
		Lorrevex.MatVal val5 = new Lorrevex.MatVal(1);
		val5.mcd_set_1(0, val4);
		return val5;
	}

	/// <summary>
	/// Returns 2 above the int range, 3 below it, 1 for a non-integer and 0 for an integer in
	/// range. The second-to-last test rejects every nonzero value with magnitude below one, so
	/// 0.99999999999 gives 1. Otherwise the value is compared with floor(x + 0.1), allowing an
	/// error of 1E-10: 2.99999999999 gives 0, and -2.5 gives |-2.5 - (-3)| = 0.5, so 1.
	/// </summary>
	internal static int ClassifyIntegerRange(double A_0)
	{
        return (A_0 > 2147483647.0) ? 2 : ((A_0 < -2147483648.0) ? 3 : ((Math.Floor(Math.Abs(A_0)) == 0.0 && A_0 != 0.0) ? 1 : ((Math.Abs(A_0 - Math.Floor(0.1 + A_0)) > 1E-10) ? 1 : 0)));
    }

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryGetInt(object v, int* ret)
	{
		// Non-numeric objects and any value with a nonzero imaginary part fail at once.
		Lorrevex.NumVal val = v as Lorrevex.NumVal;
		if (val == null || val.Data.ip != 0.0)
		{
			return false;
		}
		double a_ = val.Data.rp;
		// NaN must be tested here, because every comparison in ClassifyIntegerRange is false for
		// NaN and it would return 0.
		if (double.IsNaN(a_) || ClassifyIntegerRange(a_) != 0)
		{
			return false;
		}
		// A null ret turns the call into a pure test, with no conversion.
		if (ret != null)
		{
			*ret = Lorrevex.NumVal.asInt(v);
		}
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool TryGetReal(object v, double* ret)
	{
		Lorrevex.NumVal val = v as Lorrevex.NumVal;
		// Relies on the value's own IsReal flag, and also rejects a NaN real part.
		if (val == null || val.IsReal == 0 || _isnan(val.Data.rp) != 0)
		{
			return false;
		}
		if (ret != null)
		{
			*ret = val.asReal();
		}
		return true;
	}

	internal static void RaiseError(string A_0, uint A_1)
	{
		AppException.Raise(A_0, A_1);
	}

	internal static unsafe void ReleaseAaStub(std.ContainerBase* this_)
	{
	}

	internal static unsafe void ReleaseBufferType(std.StringValue._Bxty* this_)
	{
	}

	/// <summary>
	/// Always reports 2147483647, whatever the container.
	/// </summary>
	internal static unsafe uint MaxAllocationSize(std.ContainerProxy* this_)
	{
		return 2147483647u;
	}

	internal static unsafe sbyte* AllocateArray(std.CharAllocator* this_, uint _Count)
	{
		// A zero count yields null without allocating. Counts of 4096 or more use the aligned
		// path, so 10 goes to @new(10) and 5000 goes to AllocateAligned(5000).
		void* ptr = ((_Count == 0) ? null : ((_Count >= 4096) ? AllocateAligned(_Count) : @new(_Count)));
		return (sbyte*)ptr;
	}

	internal unsafe static void* AllocateAligned(uint _Bytes)
	{
		// Allocates 35 extra bytes: up to 31 to reach a 32-byte boundary plus 4 to hold the raw
		// pointer.
		uint num = _Bytes + 35;
		uint num3;
		// The sum wraps only when _Bytes is within 35 of the uint maximum, and such a request is
		// sent to ThrowBadArrayNewLength.
		if (num <= _Bytes)
		{
			ThrowBadArrayNewLength();
		}
		uint num2 = (uint)@new(num);
		if (num2 != 0)
		{
			// Rounds raw + 35 down to a multiple of 32, which leaves at least 4 bytes before the
			// result. For example, raw 0x1004 becomes 0x1020, and the raw pointer is written at
			// 0x101C.
			num3 = (uint)(num2 + 35u & 0xFFFFFFE0uL);
			*(uint*)(num3 - 4) = num2;
			return (void*)num3;
		}
		// Reached only when @new returned null.
		_invalid_parameter_noinfo_noreturn();
		return null;
	}

	/// <summary>
	/// Calls fmap3 with the point as three separate numeric arguments. The result must be a real
	/// vector, and its three elements starting at m_offset become the outputs; otherwise the error
	/// names parameter param_no.
	/// </summary>
	internal unsafe static void MapCoordinates3(double x, double y, double z, Function fmap3, double* XX, double* YY, double* ZZ, int param_no) {
		object[] array = new object[]
		{
			new Lorrevex.NumVal(x),
			new Lorrevex.NumVal(y),
			new Lorrevex.NumVal(z)
		};
		Lorrevex.MatVal val = Invoke.Call(fmap3, array[0], array[1], array[2]) as Lorrevex.MatVal;
		if (val != null && val.IsRealVector)
		{
			*XX = val.m_rarr[val.m_offset];
			*YY = val.m_rarr[val.m_offset + 1];
			*ZZ = val.m_rarr[val.m_offset + 2];
		}
		else
		{
			RaiseError("function must return a 3 element real vector", (uint)param_no);
		}
	}

	internal unsafe static void MapCoordinates(double x, double y, double z, Function fmap, double* XX, double* YY, double* ZZ, int param_no)
	{
		// With no mapping function the point passes through unchanged.
		if (fmap == null)
		{
			*XX = x;
			*YY = y;
			*ZZ = z;
		}
		else
		{
			// For the two built-in maps the components are rotated before the call: (x, y, z)
			// becomes (z, x, y), so (1, 2, 3) is passed as (3, 1, 2).
			if (fmap == Fmap(1) || fmap == Fmap(2))
			{
				double num = x;
				x = z;
				z = y;
				y = num;
			}
			// A Purity of 3 selects the three-argument call form. Any other value sends a single
			// three-element vector and applies the same check to the result.
			if (fmap.Purity == 3)
			{
				MapCoordinates3(x, y, z, fmap, XX, YY, ZZ, param_no);
			}
			else
			{
				DoubleArray array = new double[]
				{
					x,
					y,
					z
				};
				Lorrevex.MatVal val = new Lorrevex.MatVal(array);
				Lorrevex.MatVal val2 = Invoke.Call(fmap, val) as Lorrevex.MatVal;
				if (val2 != null && val2.IsRealVector)
				{
					*XX = val2.m_rarr[val2.m_offset];
					*YY = val2.m_rarr[val2.m_offset + 1];
					*ZZ = val2.m_rarr[val2.m_offset + 2];
				}
				else
				{
					RaiseError("function must return a 3 element real vector", (uint)param_no);
				}
			}
		}
	}

	internal unsafe static std.ContainerProxy* AssignContainer(std.ContainerProxy* this_, std.ContainerProxy* _Right)
	{
		// The self-assignment guard keeps TidyContainer from running on the container that is
		// about to be copied.
		if (this_ == _Right)
		{
			return this_;
		}
		TidyContainer(this_);
		CopyContainer(this_, _Right);
		return this_;
	}

	/// <summary>
	/// Codes 1 and 2 select the built-in spherical and cylindrical maps. Any other code gives null,
	/// which MapCoordinates treats as the identity.
	/// </summary>
	internal static Function Fmap(short fmap)
	{
		return fmap switch
		{
			1 => EvsaToLoader.sph2xyz, 
			2 => EvsaToLoader.cyl2xyz, 
			_ => null, 
		};
	}

	/// <summary>
	/// Every input goes through ProcessSurface in order, sharing one surface pointer and one output
	/// list. The list starts with capacity inputs.Length, but its final length depends on what
	/// ProcessSurface appends, and empty input gives an empty array.
	/// </summary>
	internal unsafe static object[] ProcessSurfaceList(object executive, object[] inputs, short* surface)
	{
		Array array = new Array(inputs.Length);
		int num = 0;
		int num2 = inputs.Length;
		if (0 < num2)
		{
			do
			{
				ProcessSurface(executive, inputs[num], surface, array);
				num++;
			}
			while (num < num2);
		}
		return array.ToArray();
	}

	/// <summary>
	/// Carries both the original load failure and the exception raised while rolling it back.
	/// </summary>
	internal static void ThrowNestedLoadFailure(Exception innerException, Exception nestedException)
	{
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowLoadFailure(string errorMessage)
	{
		throw new ModuleLoadException(errorMessage);
	}

	internal static void ThrowLoadFailure(string errorMessage, Exception innerException)
	{
		throw new ModuleLoadException(errorMessage, innerException);
	}

	internal static void RegisterUnloadHandler(EventHandler handler)
	{
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Reads the 16 bytes in GUID layout: a 4-byte field, 2-byte fields at offsets 4 and 6, then
	/// single bytes at offsets 8 through 15.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Guid GuidFromNative(_GUID* guid)
	{
		return new Guid((uint)(*(int*)guid), *(ushort*)((byte*)guid + 4), *(ushort*)((byte*)guid + 6), *(byte*)((byte*)guid + 8), *(byte*)((byte*)guid + 9), *(byte*)((byte*)guid + 10), *(byte*)((byte*)guid + 11), *(byte*)((byte*)guid + 12), *(byte*)((byte*)guid + 13), *(byte*)((byte*)guid + 14), *(byte*)((byte*)guid + 15));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		// Values 0 and 1 return false; every other value returns true.
		uint num = __scrt_native_dllmain_reason;
		return num switch
		{
			0u => false, 
			1u => false, 
			_ => true, 
		};
	}

	/// <summary>
	/// Returns 0 whatever the cookie.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static int KeepAliveCookie(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool CanRunNativeStartup()
	{
		// True if managed startup is needed and not done. Also true if native startup is needed
		// and not done while the native startup state is still uninitialized.
		return (CheckManagedStartup() && !ManagedStartupDone) || (CheckNativeStartup() && !NativeStartupDone && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsLoadComplete()
	{
		return LoadComplete;
	}

	/// <summary>
	/// This and the following Reset and Clear methods each return one lifecycle field to its
	/// starting value.
	/// </summary>
	internal static void ResetUnloadRegistered()
	{
		UnloadRegistered = 0;
	}

	internal static void ResetUnloadEventFired()
	{
		UnloadEventFired = 0;
	}

	internal static void ClearAppExitPending()
	{
		AppExitPending = false;
	}

	internal static void ResetShutdownProgress()
	{
		ShutdownProgress = Progress.NotStarted;
	}

	internal static void ResetUnloadProgress()
	{
		UnloadProgress = Progress.NotStarted;
	}

	internal static void ResetInitProgress()
	{
		InitProgress = Progress.NotStarted;
	}

	internal static void ResetExitProgress()
	{
		ExitProgress = Progress.NotStarted;
	}

	[SecuritySafeCritical]
	internal unsafe static void OnAppDomainInitFailed(LanguageSupport* A_0)
	{
		// The message is set first, so a failure inside RunDefaultAppDomainInit is reported with
		// it.
		SetModuleName((GcStringRoot*)A_0, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		RunDefaultAppDomainInit();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void RegisterUnloadEvents(LanguageSupport* A_0)
	{
		// Same pattern: the message names the stage before OnUnloadEvent is registered.
		SetModuleName((GcStringRoot*)A_0, "The C++ module failed to load during registration for the unload events.\n");
		RegisterUnloadHandler(OnUnloadEvent);
	}

	[SecurityCritical]
	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	[SecurityCritical]
	internal unsafe static int RunExitCallbacks(void* cookie)
	{
		// Exit callbacks run first. _cexit runs only if the CRT was initialized, and the native
		// state is reset after it, so later startup checks see an uninitialized module.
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

	[SecurityCritical]
	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void OnUnloadEvent(object A_0, EventArgs A_1)
	{
		// The exchange lets only the first unload event through, even if several fire. The count
		// is decremented before the exit callback runs, and only the caller that brings it to zero
		// releases the startup lock.
		if (UnloadRegistered != 0 && Interlocked.Exchange(ref UnloadEventFired, 1) == 0)
		{
			bool flag = Interlocked.Decrement(ref ModuleInitCount) == 0;
			RunAppExitCallback();
			if (flag)
			{
				ReleaseStartupLockIfHeld();
			}
		}
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void ReleaseOnFailure(LanguageSupport* A_0, Exception innerException)
	{
		// Mirrors OnUnloadEvent's rollback. Any exception raised here is wrapped together with the
		// original failure, including non-Exception throws caught by the bare catch.
		try
		{
			bool flag = Interlocked.Decrement(ref ModuleInitCount) == 0;
			RunAppExitCallback();
			if (flag)
			{
				ReleaseStartupLockIfHeld();
			}
		}
		catch (Exception nestedException)
		{
			ThrowNestedLoadFailure(innerException, nestedException);
		}
		catch
		{
			ThrowNestedLoadFailure(innerException, null);
		}
	}

	[SecurityCritical]
	internal unsafe static LanguageSupport* PinLanguageSupport(LanguageSupport* A_0)
	{
		// The handle is stored in the first word of the struct; GetModuleName and SetModuleName
		// reuse it afterwards.
		AllocHandle((GcStringRoot*)A_0);
		return A_0;
	}

	[SecurityCritical]
	internal unsafe static void FreeLanguageSupportHandle(LanguageSupport* A_0)
	{
		FreeHandle((GcStringRoot*)A_0);
	}

	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void InitializeModule(LanguageSupport* A_0)
	{
		// Records whether ModuleInitCount was raised, so a failure before the increment does not
		// decrement it.
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetModuleName((GcStringRoot*)A_0, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			// Placing the increment and the flag in a finally block of a constrained region keeps
			// an asynchronous abort from separating them.
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref ModuleInitCount);
				flag = true;
			}
			// Stages in here can replace the message, and a failure reports whichever message was
			// set last.
			InitializeModuleParts(A_0);
		}
		catch (Exception ex)
		{
			if (flag)
			{
				ReleaseOnFailure(A_0, ex);
			}
			// ThrowLoadFailure always throws, so the rollback must come before it.
			ThrowLoadFailure(GetModuleName((GcStringRoot*)A_0), ex);
		}
		catch
		{
			if (flag)
			{
				ReleaseOnFailure(A_0, null);
			}
			ThrowLoadFailure(GetModuleName((GcStringRoot*)A_0), null);
		}
	}

	[SecuritySafeCritical]
	internal unsafe static string GetModuleName(GcStringRoot* A_0)
	{
		// The first 4 bytes hold a GCHandle as an int, which is turned back into a handle to read
		// its target.
		IntPtr intPtr = new IntPtr(*(int*)A_0);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (string)gCHandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static GcStringRoot* SetModuleName(GcStringRoot* A_0, string message)
	{
		IntPtr intPtr = new IntPtr(*(int*)A_0);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = message;
		return A_0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeHandle(GcStringRoot* A_0)
	{
		IntPtr intPtr = new IntPtr(*(int*)A_0);
		GCHandle gCHandle = (GCHandle)intPtr;
		// The slot is zeroed after freeing so the freed handle is not read again through this
		// struct.
		gCHandle.Free();
		*(int*)A_0 = 0;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static GcStringRoot* AllocHandle(GcStringRoot* A_0)
	{
		// Allocates a handle with a null target; SetModuleName fills it in later.
		IntPtr value = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)A_0 = value.ToInt32();
		return A_0;
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[SecurityPermission(SecurityAction.Assert, UnmanagedCode = true)]
	internal unsafe static int CxxExceptionFilter(_EXCEPTION_POINTERS* pExPtrs)
	{
		// The first field of the exception pointers is the exception record. Records whose first
		// field does not equal the fixed code return 0 and are left to other handlers.
		EHExceptionRecord* p_ExceptionRecord = *(EHExceptionRecord**)pExPtrs;
		if (*(int*)p_ExceptionRecord != -529697949)
		{
			return 0;
		}
		*__current_exception() = p_ExceptionRecord;
		// A matching record and its context, taken from the second field, are stored as the
		// current exception before terminate is called.
		void* ptr = *((void**)pExPtrs + 1);
		*__current_exception_context() = ptr;
		terminate();
		return 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static ValueType GetStoredValue()
	{
		// Returns the GCHandle itself boxed as a ValueType, not its target, or null when no handle
		// is stored.
		ValueType result;
		if (StoredValueHandle != null)
		{
			IntPtr value = new IntPtr(StoredValueHandle);
			result = GCHandle.FromIntPtr(value);
		}
		else
		{
			result = null;
		}
		return result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void SetStoredValue(object value)
	{
		// The handle is cleared before StoreValue, so any value stored earlier is no longer
		// referenced here.
		StoredValueHandle = null;
		StoreValue(value);
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasStoredValue()
	{
		return LookupStoredValue() != null;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void EnterStartupScope()
	{
		// The first entry creates the marker and resets the depth, so depth becomes 1. Later
		// nested entries only increment it: two enters give 2, and two matching exits bring it
		// back to 0 and clear the marker.
		if (!HasStoredValue())
		{
			SetStoredValue(new object());
			StartupDepth = 0;
		}
		StartupDepth = StartupDepth + 1;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ExitStartupScope()
	{
		StartupDepth = StartupDepth - 1;
		if (StartupDepth == 0)
		{
			ClearStoredValue();
		}
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterStartupScope()
	{
		// Reports success only if a marker exists after entering.
		EnterStartupScope();
		return HasStoredValue();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseStartupScope()
	{
		ExitStartupScope();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static int _initatexit_m()
	{
		bool flag = true;
		int result = 0;
		// Only on a successful scope entry: allocates 128 bytes of unmanaged memory and records a
		// size of 32. Begin and end are set to the same encoded pointer, so the list starts empty,
		// and the method returns 1; otherwise it returns 0.
		if (TryEnterStartupScope() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			__onexitbegin_m = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_m = __onexitbegin_m;
			__exit_list_size_m = 32u;
			result = 1;
		}
		return result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static int _initatexit_app_domain()
	{
		bool flag = true;
		// Same allocation as _initatexit_m, but this method returns 1 whether or not the scope
		// entry succeeded.
		if (TryEnterStartupScope() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		ModuleHandle thisModuleHandle = GetThisModuleHandle();
		RuntimeMethodHandle runtimeMethodHandle = thisModuleHandle.ResolveMethodHandle((int)methodToken);
		IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
#pragma warning disable 436

namespace Mpl
{
	internal struct Global
	{
		/// <summary>
		/// Created once in the static constructor; current is not assigned in this code.
		/// </summary>
		public static Encoding utf8;

		public static Encoding current;

		static Global()
		{
			utf8 = new UTF8Encoding();
		}
	}
}

namespace std
{
	/// <summary>
	/// Native layout with a fixed size of 24 bytes.
	/// </summary>
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	internal struct ContainerProxy
	{
		[SpecialName]
		public unsafe static void CopyFrom(ContainerProxy* A_0, ContainerProxy* A_1)
		{
			// A null destination is skipped; otherwise the contents are moved through
			// MoveContainer.
			if (A_0 != null)
			{
				Module1.MoveContainer(A_0, A_1);
			}
		}
	}

}
