using Microsoft.VisualC;
using Lorrevex;
using Mpl;
using Mpl.Run;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Threading;

internal partial class Module1
{
#if CORE_DISPATCHERS // out of the build (README): only the CoreExports routines below compile
	[FixedAddressValueType]
	internal static int uninitialized;

	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State vtablesState;

	[FixedAddressValueType]
	internal static bool isDefaultDomain;

	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State nativeState;

	[FixedAddressValueType]
	internal static int initialized;

	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State perProcessState;

	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State perAppDomainState;

	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	[FixedAddressValueType]
	internal static CrtImplementationDetails.HandleRoot moduleRoot;

	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern unsafe void* _getFiberPtrId();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr120.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void _amsg_exit(int p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void __security_init_cookie();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void Sleep(uint p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("AppPlatform.dll?RuntimeOptions?1", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void ReportLoadFailure(string p0, Exception p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("AppPlatform.dll?RuntimeOptions?1", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void ReportLoadFailure(string p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("AppPlatform.dll?RuntimeOptions?1", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void NativeHook();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("AppPlatform.dll?RuntimeOptions?1", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void ReportNestedFailure(Exception p0, Exception p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("AppPlatform.dll?RuntimeOptions?1", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void AddUnloadHandler(EventHandler p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr120.dll?AppStart?1", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void _cexit();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr120.dll?AppStart?1", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("std.dll?AppStart?1", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe void NativeBufferOp(sbyte* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("std.dll?AppStart?1", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern double ceil(double p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("std.dll?AppStart?1", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern double sinh(double p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("std.dll?AppStart?1", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern double cosh(double p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("std.dll?AppStart?1", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern double ldexp(double p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("std.dll?AppStart?1", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern double tanh(double p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("std.dll?AppStart?1", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern double modf(double p0, double* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("std.dll?AppStart?1", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern double NativeIntToDouble(int p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("std.dll?AppStart?1", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern int _isnan(double p0);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsLoaderStateSafe()
	{
		// When no DllMain reason is recorded, or the vcclrit reason is set, initialization is not
		// running under the loader lock. Otherwise it is only safe outside process attach (1) and
		// process detach (0).
		bool dllMainReasonSet = __native_dllmain_reason != uint.MaxValue;
		if (!dllMainReasonSet)
		{
			return true;
		}
		bool vcclritReasonSet = __native_vcclrit_reason != uint.MaxValue;
		if (vcclritReasonSet)
		{
			return true;
		}
		return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
	}

	internal unsafe static int KeepAliveCallback(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsInitialization()
	{
		// Init is needed when the first check has not completed. It is also needed when the second
		// check has not completed and native startup is still at its default state.
		return (CheckManagedStartup() && !ManagedStartupDone) || (CheckNativeStartup() && !NativeStartupDone && __native_startup_state == default(__enative_startup_state));
	}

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
		perProcessState = CrtImplementationDetails.Progress.State.Uninitialized;
	}

	internal static void ResetNativeState()
	{
		nativeState = CrtImplementationDetails.Progress.State.Uninitialized;
	}

	internal static void ResetPerAppDomainState()
	{
		perAppDomainState = CrtImplementationDetails.Progress.State.Uninitialized;
	}

	internal static void ResetVtablesState()
	{
		vtablesState = CrtImplementationDetails.Progress.State.Uninitialized;
	}

	internal unsafe static void InitializeDefaultDomain(CrtImplementationDetails.LanguageSupport* support)
	{
		SetMessage((StringRoot*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		RunDefaultAppDomainInit();
	}

	[DebuggerStepThrough]
	internal unsafe static void InitializeUnloadHandler(CrtImplementationDetails.LanguageSupport* support)
	{
		SetMessage((StringRoot*)support, "The C++ module failed to load during registration for the unload events.\n");
		AddUnloadHandler(OnDomainUnload);
	}

	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	internal unsafe static int UninitializeDefaultDomain(void* cookie)
	{
		_exit_callback();
		// Clears the state flags after the exit callbacks. _cexit and the startup-state reset only
		// run when CrtInitialized shows native startup happened.
		ManagedStartupDone = false;
		if (CrtInitialized)
		{
			_cexit();
			__native_startup_state = default(__enative_startup_state);
			CrtInitialized = false;
		}
		NativeStartupDone = false;
		return 0;
	}

	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void OnDomainUnload(object source, EventArgs arguments)
	{
		// Runs only after initialization finished, and only once per domain; the Exchange on
		// uninitialized guards the second call. The exit callback always runs.
		// ReleaseStartupLockIfHeld runs only when the reference count ModuleInitCount drops to
		// zero.
		if (initialized != 0 && Interlocked.Exchange(ref uninitialized, 1) == 0)
		{
			bool lastReference = Interlocked.Decrement(ref ModuleInitCount) == 0;
			_app_exit_callback();
			if (lastReference)
			{
				ReleaseStartupLockIfHeld();
			}
		}
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void Cleanup(CrtImplementationDetails.LanguageSupport* support, Exception innerException)
	{
		try
		{
			// Undoes the increment done in Initialize. A failure during cleanup is reported
			// together with the original exception so neither one is lost.
			bool lastReference = Interlocked.Decrement(ref ModuleInitCount) == 0;
			RunAppExitCallback();
			if (lastReference)
			{
				ReleaseStartupLockIfHeld();
			}
		}
		catch (Exception exception)
		{
			ReportNestedFailure(innerException, exception);
		}
	}

	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void Initialize(CrtImplementationDetails.LanguageSupport* support)
	{
		bool counted = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetMessage((StringRoot*)support, "The C++ module failed to load.\n");
			// The increment sits in a finally block so it cannot be interrupted by an asynchronous
			// exception. counted then exactly tells whether Cleanup has to decrement.
			RuntimeHelpers.PrepareConstrainedRegions();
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
		catch (Exception innerException)
		{
			if (counted)
			{
				Cleanup(support, innerException);
			}
			// Reports whatever SetMessage stored last, so each startup stage names itself before
			// it runs.
			ReportLoadFailure(GetMessage((StringRoot*)support), innerException);
		}
	}

	internal unsafe static CrtImplementationDetails.LanguageSupport* Construct(CrtImplementationDetails.LanguageSupport* support)
	{
		AllocHandle((StringRoot*)support);
		return support;
	}

	internal unsafe static void Destruct(CrtImplementationDetails.LanguageSupport* support)
	{
		FreeHandle((StringRoot*)support);
	}

	[DebuggerStepThrough]
	internal unsafe static StringRoot* AllocHandle(StringRoot* slot)
	{
		// Stores a GCHandle in the first 4 bytes of the slot, cast to int. SetMessage, GetMessage
		// and FreeHandle all read it back from there. FreeHandle zeroes the slot after freeing.
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(int*)slot = (int)handle.ToPointer();
		return slot;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeHandle(StringRoot* slot)
	{
		IntPtr pointer = new IntPtr(*(int*)slot);
		GCHandle handle = (GCHandle)pointer;
		handle.Free();
		*(int*)slot = 0;
	}

	[DebuggerStepThrough]
	internal unsafe static StringRoot* SetMessage(StringRoot* slot, string t)
	{
		IntPtr pointer = new IntPtr(*(int*)slot);
		GCHandle handle = (GCHandle)pointer;
		handle.Target = t;
		return slot;
	}

	internal unsafe static string GetMessage(StringRoot* slot)
	{
		IntPtr pointer = new IntPtr(*(int*)slot);
		GCHandle handle = (GCHandle)pointer;
		return (string)handle.Target;
	}

	internal unsafe static void RegisterDomainExit()
	{
		_atexit_m_appdomain(&AppDomainExitHandler);
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EnsureReady()
	{
		if (!ey())
		{
			ex();
		}
		return ey();
	}

	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		bool expected = true;
		int result = 0;
		if (EnsureReady() == expected)
		{
			// Allocates 128 bytes of native memory to hold 32 function pointers of 4 bytes each,
			// so the begin and end pointers start equal, meaning the list is empty. It returns 0
			// when the runtime is not ready.
			IntPtr block = Marshal.AllocHGlobal(128);
			__onexitbegin_m = (delegate*<void>*)block.ToPointer();
			__onexitend_m = __onexitbegin_m;
			__exit_list_size_m = 32u;
			result = 1;
		}
		return result;
	}

	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		bool expected = true;
		if (EnsureReady() == expected)
		{
			IntPtr block = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)block.ToPointer();
			__onexitend_app_domain = __onexitbegin_app_domain;
			// Unlike _initatexit_m, this returns 1 even when nothing was allocated.
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal unsafe static ValueType GetHandleValue(CrtImplementationDetails.HandleRoot* slot)
	{
		// A zero slot means no handle, so it returns null instead of a GCHandle.
		uint value = (uint)(*(int*)slot);
		if (value != 0)
		{
			IntPtr pointer = new IntPtr(value);
			return GCHandle.FromIntPtr(pointer);
		}
		return null;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
	}

	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethod(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = GetThisModuleHandle();
		// Treats the pointer value as a metadata token and resolves it inside this module to a
		// callable address.
		RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)methodToken);
		IntPtr functionPointer = methodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}

#endif
	internal static void mcabs(ref num_val result, ref num_val value)
	{
		// Computes |z| with the scaled form max * sqrt(1 + (min/max)^2), so the squares cannot
		// overflow or underflow. For example, 3+4i gives 4 * sqrt(1 + 0.5625) = 5. A zero part
		// takes the shortcut.
		result.ip = 0.0;
		if (value.ip == 0.0)
		{
			result.rp = Math.Abs(value.rp);
			return;
		}
		if (value.rp == 0.0)
		{
			result.rp = Math.Abs(value.ip);
			return;
		}
		double absReal = Math.Abs(value.rp);
		double absImag = Math.Abs(value.ip);
		double ratio;
		if (absReal > absImag)
		{
			ratio = value.ip / value.rp;
			result.rp = Math.Sqrt(ratio * ratio + 1.0) * absReal;
			return;
		}
		ratio = value.rp / value.ip;
		result.rp = Math.Sqrt(ratio * ratio + 1.0) * absImag;
	}
#if CORE_DISPATCHERS

	internal static MatVal MapVector1(MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 1u);
		}
		MatVal result;
		if (mx.HasPtrs)
		{
			result = MapCells1(mx);
		}
		else
		{
			MatVal mapped;
			if (mx.m_iarr == null)
			{
				mapped = fo(mx);
			}
			else
			{
				mapped = fn(mx);
			}
			result = mapped;
		}
		return result;
	}

	internal static MatVal MapCells1(MatVal x)
	{
		// Builds a result of the same shape, visiting cells column by column. A number maps to a
		// number, and a nested matrix maps recursively as a vector. Any other cell type throws, so
		// the early return only runs if Raise comes back.
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object cell = x.GetAt(row, col);
				NumVal number = cell as NumVal;
				object mapped;
				if (number != null)
				{
					mapped = fk(number);
				}
				else
				{
					MatVal nested = cell as MatVal;
					if (nested == null)
					{
						AppException.Raise("must be a scalar or a vector", 1u);
						return result;
					}
					mapped = MapVector1(nested);
				}
				result.SetAt(row, col, mapped);
			}
		}
		return result;
	}

	internal static void ComplexAcos(ref num_val result, ref num_val value)
	{
		// acos(z) = pi/2 - asin(z). Negating the imaginary part of the asin result gives exactly
		// that subtraction for a complex value.
		mcasin(ref result, ref value);
		result.rp = 1.5707963267948966 - result.rp;
		result.ip = -result.ip;
	}

	internal static MatVal MapVector2(MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 1u);
		}
		MatVal result;
		if (mx.HasPtrs)
		{
			result = MapCells2(mx);
		}
		else
		{
			MatVal mapped;
			if (mx.m_iarr == null)
			{
				mapped = fu(mx);
			}
			else
			{
				mapped = ft(mx);
			}
			result = mapped;
		}
		return result;
	}

	internal static MatVal MapCells2(MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object cell = x.GetAt(row, col);
				NumVal number = cell as NumVal;
				object mapped;
				if (number != null)
				{
					mapped = fq(number);
				}
				else
				{
					MatVal nested = cell as MatVal;
					if (nested == null)
					{
						AppException.Raise("must be a scalar or a vector", 1u);
						return result;
					}
					mapped = MapVector2(nested);
				}
				result.SetAt(row, col, mapped);
			}
		}
		return result;
	}

	internal static void mcacosh(ref num_val res, ref num_val value)
	{
		double rp = value.rp;
		double ip = value.ip;
		double realPart;
		double imagPart;
		if (ip == 0.0)
		{
			if (rp < -1.0)
			{
				if (rp > -1E+153)
				{
					// Uses acosh of |x| with real x below -1, via log(sqrt(x*x-1) - x). The
					// imaginary part is pi. Beyond 1e153 the square would overflow, so it switches
					// to log(-x) + ln 2. For example, x = -1e200 gives about 460.5 + 0.693.
					realPart = Math.Log(Math.Sqrt(rp * rp - 1.0) - rp);
				}
				else
				{
					realPart = Math.Log(0.0 - rp) + 0.6931471805599453;
				}
				imagPart = 3.141592653589793;
			}
			else if (rp >= -1.0 && rp < 1.0)
			{
				// With x in [-1, 1) the result is purely imaginary, i.e. acos(x). SignOf(1 - x, 0)
				// is +1 throughout this range, since 1 - x is always positive.
				realPart = 0.0;
				imagPart = SignOf(1.0 - rp, 0.0) * Math.Acos(rp);
			}
			else
			{
				if (rp < 1E+153)
				{
					// Covers x >= 1, and also NaN, since NaN fails every comparison above. Past
					// 1e153, x*x would overflow, so acosh(x) is taken as log(x) + ln 2, which
					// equals log(2x). For example, x = 2 gives log(sqrt(3) + 2), about 1.317.
					realPart = Math.Log(Math.Sqrt(rp * rp - 1.0) + rp);
				}
				else
				{
					realPart = Math.Log(rp) + 0.6931471805599453;
				}
				imagPart = 0.0;
			}
		}
		else
		{
			if (rp == 0.0)
			{
				// Handles a purely imaginary input. The real part is asinh(|y|), with a sign set
				// by the SignOf products, and the imaginary part is ±pi/2. For |y| > 1e153, y*y
				// would overflow, so it uses log(|y|) + ln 2.
				if (ip > 1E+153)
				{
					realPart = Math.Log(ip) + 0.6931471805599453;
					imagPart = 1.5707963267948966;
				}
				else if (ip < -1E+153)
				{
					realPart = Math.Log(0.0 - ip) + 0.6931471805599453;
					imagPart = -1.5707963267948966;
				}
				else
				{
					double modulus = Math.Sqrt(ip * ip + 1.0);
					double sign = SignOf(ip, 1.0);
					realPart = -(Math.Log(Math.Sqrt(modulus * modulus - 1.0) + modulus) * (SignOf(0.0 - ip, 0.0) * sign));
					imagPart = sign * 1.5707963267948966;
				}
			}
			else
			{
				// Uses the half-sum/half-difference method. The sum of the distances to +1 and -1,
				// halved, gives cosh(re), and the halved difference gives cos(im). The sum is
				// clamped to at least 1 so rounding cannot send sqrt(sum*sum-1) negative. For
				// example, z = 0+... or z = 1+1i gives distances sqrt(5) and 1.
				double absReal = Math.Abs(rp);
				double distancePlus;
				double distanceMinus;
				double halfPlus;
				double halfMinus;
				if (!(absReal > 1E+153) && !(Math.Abs(ip) > 1E+153))
				{
					double shiftedPlus = rp + 1.0;
					double imagSquared = ip * ip;
					distancePlus = Math.Sqrt(shiftedPlus * shiftedPlus + imagSquared);
					double shiftedMinus = rp - 1.0;
					distanceMinus = Math.Sqrt(shiftedMinus * shiftedMinus + imagSquared);
					halfMinus = distanceMinus * 0.5;
					halfPlus = distancePlus * 0.5;
					double sum = halfPlus + halfMinus;
					if (sum < 1.0)
					{
						sum = 1.0;
					}
					realPart = -(Math.Log(Math.Sqrt(sum * sum - 1.0) + sum) * (SignOf(ip, 1.0 - rp) * SignOf(0.0 - ip, rp)));
				}
				else
				{
					// When either part exceeds 1e153, the distances are scaled by the larger
					// magnitude so the squares cannot overflow. Log(half-sum) + ln 2 then stands
					// in for acosh, since the sqrt term is about equal to the sum.
					double absImag = Math.Abs(ip);
					if (absReal > absImag)
					{
						double plusRatio = (rp + 1.0) / rp;
						double imagRatio = ip / rp;
						double minusRatio = (rp - 1.0) / rp;
						double ratioSquared = imagRatio * imagRatio;
						distancePlus = Math.Sqrt(plusRatio * plusRatio + ratioSquared) * absReal;
						distanceMinus = Math.Sqrt(minusRatio * minusRatio + ratioSquared) * absReal;
					}
					else
					{
						double plusRatio = (rp + 1.0) / ip;
						double minusRatio = (rp - 1.0) / ip;
						distancePlus = Math.Sqrt(plusRatio * plusRatio + 1.0) * absImag;
						distanceMinus = Math.Sqrt(minusRatio * minusRatio + 1.0) * absImag;
					}
					halfMinus = distanceMinus * 0.5;
					halfPlus = distancePlus * 0.5;
					realPart = -(SignOf(ip, 1.0 - rp) * SignOf(0.0 - ip, rp) * (Math.Log(halfPlus + halfMinus) + 0.6931471805599453));
				}
				// When the half-difference cancels to 0, it is recomputed as 2x/(d- + d+), which
				// is algebraically equal but does not cancel. The value is then clamped to [-1,
				// 1], because rounding can step just outside and Acos would then return NaN.
				double cosine = halfPlus - halfMinus;
				if (cosine == 0.0)
				{
					cosine = rp * 2.0 / (distanceMinus + distancePlus);
				}
				if (cosine > 1.0)
				{
					cosine = 1.0;
				}
				else if (cosine < -1.0)
				{
					cosine = -1.0;
				}
				// The sign of the imaginary part follows the sign of y, with +0 counted as
				// positive.
				double imagSign = (ip >= 0.0) ? 1.0 : -1.0;
				imagPart = Math.Acos(cosine) * imagSign;
			}
		}
		res.rp = realPart;
		res.ip = imagPart;
	}

	internal static MatVal MapVector3(MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 1u);
		}
		MatVal result;
		if (mx.HasPtrs)
		{
			result = MapCells3(mx);
		}
		else
		{
			MatVal mapped;
			if (mx.m_iarr == null)
			{
				mapped = fz(mx);
			}
			else
			{
				mapped = fy(mx);
			}
			result = mapped;
		}
		return result;
	}

	internal static MatVal MapCells3(MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object cell = x.GetAt(row, col);
				NumVal number = cell as NumVal;
				object mapped;
				if (number != null)
				{
					mapped = fv(number);
				}
				else
				{
					MatVal nested = cell as MatVal;
					if (nested == null)
					{
						AppException.Raise("must be a scalar or a vector", 1u);
						return result;
					}
					mapped = MapVector3(nested);
				}
				result.SetAt(row, col, mapped);
			}
		}
		return result;
	}

	internal static double SignOf(double value, double fallback)
	{
		if (value == 0.0)
		{
			int fallbackSign;
			if (fallback >= 0.0)
			{
				fallbackSign = 1;
			}
			else
			{
				fallbackSign = -1;
			}
			return fallbackSign;
		}
		int sign;
		if (value >= 0.0)
		{
			sign = 1;
		}
		else
		{
			sign = -1;
		}
		return sign;
	}

	internal static void ComplexAcot(ref num_val result, ref num_val value)
	{
		// acot(z) = pi/2 - atan(z). The result lies in the atan branch shifted by pi/2, not in the
		// (-pi/2, pi/2] convention.
		mcatan(ref result, ref value);
		result.rp = 1.5707963267948966 - result.rp;
		result.ip = -result.ip;
	}

	internal static MatVal MapVector4(MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 1u);
		}
		MatVal result;
		if (mx.HasPtrs)
		{
			result = MapCells4(mx);
		}
		else
		{
			MatVal mapped;
			if (mx.m_iarr == null)
			{
				mapped = gg(mx);
			}
			else
			{
				mapped = gf(mx);
			}
			result = mapped;
		}
		return result;
	}

	internal static MatVal MapCells4(MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object cell = x.GetAt(row, col);
				NumVal number = cell as NumVal;
				object mapped;
				if (number != null)
				{
					mapped = gc(number);
				}
				else
				{
					MatVal nested = cell as MatVal;
					if (nested == null)
					{
						AppException.Raise("must be a scalar or a vector", 1u);
						return result;
					}
					mapped = MapVector4(nested);
				}
				result.SetAt(row, col, mapped);
			}
		}
		return result;
	}

	internal static MatVal MapVector5(MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 1u);
		}
		MatVal result;
		if (mx.HasPtrs)
		{
			result = MapCells5(mx);
		}
		else
		{
			MatVal mapped;
			if (mx.m_iarr == null)
			{
				mapped = gl(mx);
			}
			else
			{
				mapped = gk(mx);
			}
			result = mapped;
		}
		return result;
	}

	internal static MatVal MapCells5(MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object cell = x.GetAt(row, col);
				NumVal number = cell as NumVal;
				object mapped;
				if (number != null)
				{
					mapped = gh(number);
				}
				else
				{
					MatVal nested = cell as MatVal;
					if (nested == null)
					{
						AppException.Raise("must be a scalar or a vector", 1u);
						return result;
					}
					mapped = MapVector5(nested);
				}
				result.SetAt(row, col, mapped);
			}
		}
		return result;
	}

	internal static MatVal MapVector6(MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 1u);
		}
		MatVal result;
		if (mx.HasPtrs)
		{
			result = MapCells6(mx);
		}
		else
		{
			MatVal mapped;
			if (mx.m_iarr == null)
			{
				mapped = gq(mx);
			}
			else
			{
				mapped = gp(mx);
			}
			result = mapped;
		}
		return result;
	}

	internal static MatVal MapCells6(MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object cell = x.GetAt(row, col);
				NumVal number = cell as NumVal;
				object mapped;
				if (number != null)
				{
					mapped = gm(number);
				}
				else
				{
					MatVal nested = cell as MatVal;
					if (nested == null)
					{
						AppException.Raise("must be a scalar or a vector", 1u);
						return result;
					}
					mapped = MapVector6(nested);
				}
				result.SetAt(row, col, mapped);
			}
		}
		return result;
	}
#endif
}
