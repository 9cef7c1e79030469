/*
 * Declares pinned static fields and native entry points, checkers that turn loosely typed argument
 * objects into a real number or a real matrix, and dispatchers that route arguments to typed
 * helper overloads. Each dispatcher first sorts its arguments into NumVal scalars or MatVal
 * matrices. It then rejects nested matrices and any other kind, and checks each argument's Dim
 * through Dim.Id. Finally it calls the helper overload that matches which argument, if any, is a
 * matrix, and attaches the last argument's checked Dim, or Dim.identity, to the result through dv.
 * The seven three-argument dispatchers share one structure and differ only in the helper family
 * they call.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using Lorrevex;
using Mpl.Run;

internal partial class Module1
{
	/// <summary>
	/// FixedAddressValueType keeps each of these static fields at one address for its whole
	/// lifetime, so native code may hold a pointer to the field without it moving under garbage
	/// collection.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State ProgressState1;
	[FixedAddressValueType]
	internal static bool isDefaultDomain;
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State ProgressState2;
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State ProgressState3;
	[FixedAddressValueType]
	internal static int uninitialized;
	[FixedAddressValueType]
	internal static int initialized;
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State ProgressState4;
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;
	/// <summary>
	/// These two fields are pointers to slots that each hold a delegate*&lt;void&gt;, a function
	/// pointer taking no arguments and returning nothing.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;
	[FixedAddressValueType]
	internal static int SharedCount;
	[FixedAddressValueType]
	internal static unsafe void* SharedHandle;
	/// <summary>
	/// EncodePointer and DecodePointer are inverse Win32 calls, so a pointer stored through
	/// EncodePointer has to pass through DecodePointer before it is used.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern unsafe void* DecodePointer(void* Ptr);
	/// <summary>
	/// Bound with the Cdecl calling convention, unlike the two KERNEL32 imports, which use the
	/// platform default.
	/// </summary>
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_encoded_null")]
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern unsafe void* _encoded_null();
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern unsafe void* EncodePointer(void* Ptr);
	/// <summary>
	/// MethodImplOptions.Unmanaged methods have no managed body: each binds to native code in the
	/// same module, and callers pass and receive raw pointers and primitives.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* @new(ulong p0);
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void delete(void* p0);
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReleaseNative(void* p0);
	/// <summary>
	/// PreserveSig is set on this and some other externs, so their native return value comes back
	/// to the caller unchanged.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern double runif();
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern double rnorm();
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Efi.ImcAllocator* ConstructAllocator(Efi.ImcAllocator* p0);
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyAllocator(Efi.ImcAllocator* p0);
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe double ReduceArray(double* p0, int p1);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* AllocateNative(ulong p0);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* _getFiberPtrId();
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _amsg_exit(int p0);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint p0);
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void terminate();
	/// <summary>
	/// Returns the argument's real value, or raises msg tagged with the caller-supplied parameter
	/// position when the argument is null or not real.
	/// </summary>
	internal static double RequireReal(object v, uint param, string msg)
	{
		// Stays 0.0 on the Raise path, so that value is what comes back if Raise returns.
		double result = default(double);
		// The null test comes first, so IsReal is never read through a null reference; any nonzero
		// IsReal counts as real.
		if (v != null && ((DimVal)v).IsReal != 0)
		{
			result = ((DimVal)v).asReal();
		}
		else
		{
			AppException.Raise(msg, param);
		}
		return result;
	}
	/// <summary>
	/// Returns the argument as a MatVal when it is a real matrix, otherwise raises msg with the
	/// given position.
	/// </summary>
	internal static MatVal RequireRealMatrix(object v, uint param, string msg)
	{
		// The as cast yields null both for a null argument and for any other type, so one null
		// test below covers both cases.
		MatVal matVal = v as MatVal;
		if (matVal == null || !matVal.IsRealMatrix)
		{
			AppException.Raise(msg, param);
		}
		return matVal;
	}
	/// <summary>
	/// Treats the call context's address as an allocator address, so the context must be usable
	/// wherever DestroyAllocator expects an ImcAllocator.
	/// </summary>
	internal unsafe static void ReleaseCallContext(Efi.EfiCallContext* a)
	{
		DestroyAllocator((Efi.ImcAllocator*)(void*)a);
	}
	/// <summary>
	/// Accepts three scalars, or exactly one matrix among three arguments, and calls the Dbeta
	/// overload that matches. For example, (scalar, matrix, scalar) goes to DbetaSecondMatrix,
	/// while (matrix, matrix, scalar) passes every check and then reaches the final raise.
	/// </summary>
	internal static object DispatchTernary1(object a, object b, object c)
	{
		// Each matrix view stays null when its argument is already a NumVal, so the branches below
		// can tell the two kinds apart by which local is set.
		MatVal matVal = null;
		MatVal matVal2 = null;
		MatVal matVal3 = null;
		NumVal numVal = a as NumVal;
		NumVal numVal2 = b as NumVal;
		NumVal numVal3 = c as NumVal;
		// All three nesting checks run before any type check. With (text, nested matrix, scalar),
		// the nesting error on argument 2 is raised before the type error on argument 1.
		if (numVal == null)
		{
			matVal = a as MatVal;
			if (matVal != null && matVal.HasPtrs)
			{
				AppException.Raise("may not be nested", 1u);
			}
		}
		if (numVal2 == null)
		{
			matVal2 = b as MatVal;
			if (matVal2 != null && matVal2.HasPtrs)
			{
				AppException.Raise("may not be nested", 2u);
			}
		}
		if (numVal3 == null)
		{
			matVal3 = c as MatVal;
			if (matVal3 != null && matVal3.HasPtrs)
			{
				AppException.Raise("may not be nested", 3u);
			}
		}
		// An argument that is neither a NumVal nor a MatVal, null included, is reported with its
		// 1-based position.
		if (numVal == null && matVal == null)
		{
			AppException.Raise("must be a scalar or a matrix", 1u);
		}
		if (numVal2 == null && matVal2 == null)
		{
			AppException.Raise("must be a scalar or a matrix", 2u);
		}
		if (numVal3 == null && matVal3 == null)
		{
			AppException.Raise("must be a scalar or a matrix", 3u);
		}
		// These casts read each argument's m_dim and rely on the checks above having rejected
		// anything that is not a NumVal or MatVal.
		Dim dim = ((DimVal)c).m_dim;
		Dim dim2 = ((DimVal)b).m_dim;
		Dim dim3 = ((DimVal)a).m_dim;
		// Dim.Id runs on the first two Dims only when they differ from Dim.identity, with the
		// argument position passed along; its result is not kept.
		if (dim3 != Dim.identity)
		{
			Dim.Id(dim3, 1u);
		}
		if (dim2 != Dim.identity)
		{
			Dim.Id(dim2, 2u);
		}
		Dim dim4;
		// Only the third argument's Dim shapes the result: identity passes through unchanged, and
		// any other Dim goes through Dim.Id with position 3 and the returned value is used.
		if (dim == Dim.identity)
		{
			dim4 = dim;
		}
		else
		{
			dim4 = Dim.Id(dim, 3u);
		}
		// Each branch requires the other two arguments to be scalars, so at most one matrix is
		// ever passed to a helper.
		if (numVal != null && numVal2 != null && numVal3 != null)
		{
			return DbetaScalars(numVal, numVal2, numVal3).dv(dim4);
		}
		if (matVal != null && numVal2 != null && numVal3 != null)
		{
			return DbetaFirstMatrix(matVal, numVal2, numVal3).dv(dim4);
		}
		if (numVal != null && matVal2 != null && numVal3 != null)
		{
			return DbetaSecondMatrix(numVal, matVal2, numVal3).dv(dim4);
		}
		if (numVal != null && numVal2 != null && matVal3 != null)
		{
			return DbetaThirdMatrix(numVal, numVal2, matVal3).dv(dim4);
		}
		// Two or three matrix arguments end up here, and uint.MaxValue stands in place of a
		// position because no single argument is at fault. The return null is reached only if
		// Raise returns.
		AppException.Raise("illegal context", uint.MaxValue);
		return null;
	}
	/// <summary>
	/// Same validation and branching as DispatchTernary1, but the four cases go to the Dbinom
	/// overloads.
	/// </summary>
	internal static object DispatchTernary2(object a, object b, object c)
	{
		MatVal matVal = null;
		MatVal matVal2 = null;
		MatVal matVal3 = null;
		NumVal numVal = a as NumVal;
		NumVal numVal2 = b as NumVal;
		NumVal numVal3 = c as NumVal;
		if (numVal == null)
		{
			matVal = a as MatVal;
			if (matVal != null && matVal.HasPtrs)
			{
				AppException.Raise("may not be nested", 1u);
			}
		}
		if (numVal2 == null)
		{
			matVal2 = b as MatVal;
			if (matVal2 != null && matVal2.HasPtrs)
			{
				AppException.Raise("may not be nested", 2u);
			}
		}
		if (numVal3 == null)
		{
			matVal3 = c as MatVal;
			if (matVal3 != null && matVal3.HasPtrs)
			{
				AppException.Raise("may not be nested", 3u);
			}
		}
		if (numVal == null && matVal == null)
		{
			AppException.Raise("must be a scalar or a matrix", 1u);
		}
		if (numVal2 == null && matVal2 == null)
		{
			AppException.Raise("must be a scalar or a matrix", 2u);
		}
		if (numVal3 == null && matVal3 == null)
		{
			AppException.Raise("must be a scalar or a matrix", 3u);
		}
		Dim dim = ((DimVal)c).m_dim;
		Dim dim2 = ((DimVal)b).m_dim;
		Dim dim3 = ((DimVal)a).m_dim;
		if (dim3 != Dim.identity)
		{
			Dim.Id(dim3, 1u);
		}
		if (dim2 != Dim.identity)
		{
			Dim.Id(dim2, 2u);
		}
		Dim dim4;
		if (dim == Dim.identity)
		{
			dim4 = dim;
		}
		else
		{
			dim4 = Dim.Id(dim, 3u);
		}
		// For example, (scalar, scalar, matrix) skips the first three branches and calls
		// DbinomThirdMatrix.
		if (numVal != null && numVal2 != null && numVal3 != null)
		{
			return DbinomScalars(numVal, numVal2, numVal3).dv(dim4);
		}
		if (matVal != null && numVal2 != null && numVal3 != null)
		{
			return DbinomFirstMatrix(matVal, numVal2, numVal3).dv(dim4);
		}
		if (numVal != null && matVal2 != null && numVal3 != null)
		{
			return DbinomSecondMatrix(numVal, matVal2, numVal3).dv(dim4);
		}
		if (numVal != null && numVal2 != null && matVal3 != null)
		{
			return DbinomThirdMatrix(numVal, numVal2, matVal3).dv(dim4);
		}
		AppException.Raise("illegal context", uint.MaxValue);
		return null;
	}
	/// <summary>
	/// Same validation and branching as DispatchTernary1, routed to the Dcauchy overloads; the
	/// result's Dim again comes only from the third argument.
	/// </summary>
	internal static object DispatchTernary3(object a, object b, object c)
	{
		MatVal matVal = null;
		MatVal matVal2 = null;
		MatVal matVal3 = null;
		NumVal numVal = a as NumVal;
		NumVal numVal2 = b as NumVal;
		NumVal numVal3 = c as NumVal;
		if (numVal == null)
		{
			matVal = a as MatVal;
			if (matVal != null && matVal.HasPtrs)
			{
				AppException.Raise("may not be nested", 1u);
			}
		}
		if (numVal2 == null)
		{
			matVal2 = b as MatVal;
			if (matVal2 != null && matVal2.HasPtrs)
			{
				AppException.Raise("may not be nested", 2u);
			}
		}
		if (numVal3 == null)
		{
			matVal3 = c as MatVal;
			if (matVal3 != null && matVal3.HasPtrs)
			{
				AppException.Raise("may not be nested", 3u);
			}
		}
		if (numVal == null && matVal == null)
		{
			AppException.Raise("must be a scalar or a matrix", 1u);
		}
		if (numVal2 == null && matVal2 == null)
		{
			AppException.Raise("must be a scalar or a matrix", 2u);
		}
		if (numVal3 == null && matVal3 == null)
		{
			AppException.Raise("must be a scalar or a matrix", 3u);
		}
		Dim dim = ((DimVal)c).m_dim;
		Dim dim2 = ((DimVal)b).m_dim;
		Dim dim3 = ((DimVal)a).m_dim;
		if (dim3 != Dim.identity)
		{
			Dim.Id(dim3, 1u);
		}
		if (dim2 != Dim.identity)
		{
			Dim.Id(dim2, 2u);
		}
		Dim dim4;
		if (dim == Dim.identity)
		{
			dim4 = dim;
		}
		else
		{
			dim4 = Dim.Id(dim, 3u);
		}
		if (numVal != null && numVal2 != null && numVal3 != null)
		{
			return DcauchyScalars(numVal, numVal2, numVal3).dv(dim4);
		}
		if (matVal != null && numVal2 != null && numVal3 != null)
		{
			return DcauchyFirstMatrix(matVal, numVal2, numVal3).dv(dim4);
		}
		if (numVal != null && matVal2 != null && numVal3 != null)
		{
			return DcauchySecondMatrix(numVal, matVal2, numVal3).dv(dim4);
		}
		if (numVal != null && numVal2 != null && matVal3 != null)
		{
			return DcauchyThirdMatrix(numVal, numVal2, matVal3).dv(dim4);
		}
		// Reached when more than one argument is a matrix; the raise carries uint.MaxValue instead
		// of an argument position.
		AppException.Raise("illegal context", uint.MaxValue);
		return null;
	}
	/// <summary>
	/// Same validation and branching as DispatchTernary1, routed to the DF overloads.
	/// </summary>
	internal static object DispatchTernary4(object a, object b, object c)
	{
		MatVal matVal = null;
		MatVal matVal2 = null;
		MatVal matVal3 = null;
		NumVal numVal = a as NumVal;
		NumVal numVal2 = b as NumVal;
		NumVal numVal3 = c as NumVal;
		if (numVal == null)
		{
			matVal = a as MatVal;
			if (matVal != null && matVal.HasPtrs)
			{
				AppException.Raise("may not be nested", 1u);
			}
		}
		if (numVal2 == null)
		{
			matVal2 = b as MatVal;
			if (matVal2 != null && matVal2.HasPtrs)
			{
				AppException.Raise("may not be nested", 2u);
			}
		}
		if (numVal3 == null)
		{
			matVal3 = c as MatVal;
			if (matVal3 != null && matVal3.HasPtrs)
			{
				AppException.Raise("may not be nested", 3u);
			}
		}
		if (numVal == null && matVal == null)
		{
			AppException.Raise("must be a scalar or a matrix", 1u);
		}
		if (numVal2 == null && matVal2 == null)
		{
			AppException.Raise("must be a scalar or a matrix", 2u);
		}
		if (numVal3 == null && matVal3 == null)
		{
			AppException.Raise("must be a scalar or a matrix", 3u);
		}
		Dim dim = ((DimVal)c).m_dim;
		Dim dim2 = ((DimVal)b).m_dim;
		Dim dim3 = ((DimVal)a).m_dim;
		if (dim3 != Dim.identity)
		{
			Dim.Id(dim3, 1u);
		}
		if (dim2 != Dim.identity)
		{
			Dim.Id(dim2, 2u);
		}
		Dim dim4;
		if (dim == Dim.identity)
		{
			dim4 = dim;
		}
		else
		{
			dim4 = Dim.Id(dim, 3u);
		}
		// The all-scalar case is tried first; only when it fails are the three single-matrix cases
		// checked in argument order.
		if (numVal != null && numVal2 != null && numVal3 != null)
		{
			return DFScalars(numVal, numVal2, numVal3).dv(dim4);
		}
		if (matVal != null && numVal2 != null && numVal3 != null)
		{
			return DFFirstMatrix(matVal, numVal2, numVal3).dv(dim4);
		}
		if (numVal != null && matVal2 != null && numVal3 != null)
		{
			return DFSecondMatrix(numVal, matVal2, numVal3).dv(dim4);
		}
		if (numVal != null && numVal2 != null && matVal3 != null)
		{
			return DFThirdMatrix(numVal, numVal2, matVal3).dv(dim4);
		}
		AppException.Raise("illegal context", uint.MaxValue);
		return null;
	}
	/// <summary>
	/// Takes four arguments. The middle two must be scalars, while the first and last may each be a
	/// scalar or a matrix, but not both matrices; the matching Dhypergeom overload is called, and
	/// the result carries the fourth argument's Dim.
	/// </summary>
	internal static object DispatchQuaternary(object a, object b, object c, object d)
	{
		NumVal numVal = a as NumVal;
		// One message string is shared by the checks on arguments 2 and 3.
		string text = "must be scalar";
		string text2 = text;
		NumVal numVal2 = b as NumVal;
		// Arguments 2 and 3 are checked before 1 and 4 and have no matrix form. A matrix in
		// position 2 therefore fails here with "must be scalar", not with a nesting or matrix
		// error.
		if (numVal2 == null)
		{
			AppException.Raise(text2, 2u);
		}
		string text3 = text;
		NumVal numVal3 = c as NumVal;
		if (numVal3 == null)
		{
			AppException.Raise(text3, 3u);
		}
		NumVal numVal4 = d as NumVal;
		// Unlike the ternary dispatchers, both matrix views are taken whether or not the argument
		// is a NumVal, and only arguments 1 and 4 are checked for nesting.
		MatVal matVal = a as MatVal;
		MatVal matVal2 = d as MatVal;
		if (matVal != null && matVal.HasPtrs)
		{
			AppException.Raise("may not be nested", 1u);
		}
		if (matVal2 != null && matVal2.HasPtrs)
		{
			AppException.Raise("may not be nested", 4u);
		}
		if (numVal == null && matVal == null)
		{
			AppException.Raise("must be a scalar or a matrix", 1u);
		}
		if (numVal4 == null && matVal2 == null)
		{
			AppException.Raise("must be a scalar or a matrix", 4u);
		}
		// All four Dims are read; the first three go through Dim.Id only for positions 1 to 3 and
		// their results are not kept, while the fourth decides the result's Dim.
		Dim dim = ((DimVal)d).m_dim;
		Dim dim2 = ((DimVal)c).m_dim;
		Dim dim3 = ((DimVal)b).m_dim;
		Dim dim4 = ((DimVal)a).m_dim;
		if (dim4 != Dim.identity)
		{
			Dim.Id(dim4, 1u);
		}
		if (dim3 != Dim.identity)
		{
			Dim.Id(dim3, 2u);
		}
		if (dim2 != Dim.identity)
		{
			Dim.Id(dim2, 3u);
		}
		Dim dim5;
		if (dim == Dim.identity)
		{
			dim5 = dim;
		}
		else
		{
			dim5 = Dim.Id(dim, 4u);
		}
		// Dispatch table: (scalar, scalar) in positions 1 and 4 goes to DhypergeomScalars,
		// (matrix, scalar) to DhypergeomFirstMatrix, and (scalar, matrix) to
		// DhypergeomFourthMatrix.
		if (numVal != null && numVal4 != null)
		{
			return Module1.DhypergeomScalars(numVal, numVal2, numVal3, numVal4).dv(dim5);
		}
		if (matVal != null && numVal4 != null)
		{
			return Module1.DhypergeomFirstMatrix(matVal, numVal2, numVal3, numVal4).dv(dim5);
		}
		if (numVal != null && matVal2 != null)
		{
			return Module1.DhypergeomFourthMatrix(numVal, numVal2, numVal3, matVal2).dv(dim5);
		}
		// Matrices in both positions 1 and 4 are reported against position 1 with the scalar
		// message, since only one matrix is accepted.
		if (matVal != null && matVal2 != null)
		{
			AppException.Raise("must be scalar", 1u);
		}
		// The closing raises only run if an earlier Raise returned; they report position 1 when it
		// is neither kind, otherwise position 4.
		if (numVal == null && matVal == null)
		{
			AppException.Raise("must be a scalar or a matrix", 1u);
		}
		AppException.Raise("must be a scalar or a matrix", 4u);
		return null;
	}
	/// <summary>
	/// Same validation and branching as DispatchTernary1, routed to the Dlnorm overloads.
	/// </summary>
	internal static object DispatchTernary5(object a, object b, object c)
	{
		MatVal matVal = null;
		MatVal matVal2 = null;
		MatVal matVal3 = null;
		NumVal numVal = a as NumVal;
		NumVal numVal2 = b as NumVal;
		NumVal numVal3 = c as NumVal;
		if (numVal == null)
		{
			matVal = a as MatVal;
			if (matVal != null && matVal.HasPtrs)
			{
				AppException.Raise("may not be nested", 1u);
			}
		}
		if (numVal2 == null)
		{
			matVal2 = b as MatVal;
			if (matVal2 != null && matVal2.HasPtrs)
			{
				AppException.Raise("may not be nested", 2u);
			}
		}
		if (numVal3 == null)
		{
			matVal3 = c as MatVal;
			if (matVal3 != null && matVal3.HasPtrs)
			{
				AppException.Raise("may not be nested", 3u);
			}
		}
		if (numVal == null && matVal == null)
		{
			AppException.Raise("must be a scalar or a matrix", 1u);
		}
		if (numVal2 == null && matVal2 == null)
		{
			AppException.Raise("must be a scalar or a matrix", 2u);
		}
		if (numVal3 == null && matVal3 == null)
		{
			AppException.Raise("must be a scalar or a matrix", 3u);
		}
		// As in the other ternary dispatchers, the casts are read in the order third, second,
		// first.
		Dim dim = ((DimVal)c).m_dim;
		Dim dim2 = ((DimVal)b).m_dim;
		Dim dim3 = ((DimVal)a).m_dim;
		if (dim3 != Dim.identity)
		{
			Dim.Id(dim3, 1u);
		}
		if (dim2 != Dim.identity)
		{
			Dim.Id(dim2, 2u);
		}
		Dim dim4;
		if (dim == Dim.identity)
		{
			dim4 = dim;
		}
		else
		{
			dim4 = Dim.Id(dim, 3u);
		}
		if (numVal != null && numVal2 != null && numVal3 != null)
		{
			return DlnormScalars(numVal, numVal2, numVal3).dv(dim4);
		}
		if (matVal != null && numVal2 != null && numVal3 != null)
		{
			return DlnormFirstMatrix(matVal, numVal2, numVal3).dv(dim4);
		}
		if (numVal != null && matVal2 != null && numVal3 != null)
		{
			return DlnormSecondMatrix(numVal, matVal2, numVal3).dv(dim4);
		}
		if (numVal != null && numVal2 != null && matVal3 != null)
		{
			return DlnormThirdMatrix(numVal, numVal2, matVal3).dv(dim4);
		}
		AppException.Raise("illegal context", uint.MaxValue);
		return null;
	}
	/// <summary>
	/// Same validation and branching as DispatchTernary1, routed to the Dlogis overloads.
	/// </summary>
	internal static object DispatchTernary6(object a, object b, object c)
	{
		MatVal matVal = null;
		MatVal matVal2 = null;
		MatVal matVal3 = null;
		NumVal numVal = a as NumVal;
		NumVal numVal2 = b as NumVal;
		NumVal numVal3 = c as NumVal;
		if (numVal == null)
		{
			matVal = a as MatVal;
			if (matVal != null && matVal.HasPtrs)
			{
				AppException.Raise("may not be nested", 1u);
			}
		}
		if (numVal2 == null)
		{
			matVal2 = b as MatVal;
			if (matVal2 != null && matVal2.HasPtrs)
			{
				AppException.Raise("may not be nested", 2u);
			}
		}
		if (numVal3 == null)
		{
			matVal3 = c as MatVal;
			if (matVal3 != null && matVal3.HasPtrs)
			{
				AppException.Raise("may not be nested", 3u);
			}
		}
		if (numVal == null && matVal == null)
		{
			AppException.Raise("must be a scalar or a matrix", 1u);
		}
		if (numVal2 == null && matVal2 == null)
		{
			AppException.Raise("must be a scalar or a matrix", 2u);
		}
		if (numVal3 == null && matVal3 == null)
		{
			AppException.Raise("must be a scalar or a matrix", 3u);
		}
		Dim dim = ((DimVal)c).m_dim;
		Dim dim2 = ((DimVal)b).m_dim;
		Dim dim3 = ((DimVal)a).m_dim;
		if (dim3 != Dim.identity)
		{
			Dim.Id(dim3, 1u);
		}
		if (dim2 != Dim.identity)
		{
			Dim.Id(dim2, 2u);
		}
		Dim dim4;
		if (dim == Dim.identity)
		{
			dim4 = dim;
		}
		else
		{
			dim4 = Dim.Id(dim, 3u);
		}
		if (numVal != null && numVal2 != null && numVal3 != null)
		{
			return DlogisScalars(numVal, numVal2, numVal3).dv(dim4);
		}
		if (matVal != null && numVal2 != null && numVal3 != null)
		{
			return DlogisFirstMatrix(matVal, numVal2, numVal3).dv(dim4);
		}
		if (numVal != null && matVal2 != null && numVal3 != null)
		{
			return DlogisSecondMatrix(numVal, matVal2, numVal3).dv(dim4);
		}
		if (numVal != null && numVal2 != null && matVal3 != null)
		{
			return DlogisThirdMatrix(numVal, numVal2, matVal3).dv(dim4);
		}
		// More than one matrix argument ends here with uint.MaxValue as the position.
		AppException.Raise("illegal context", uint.MaxValue);
		return null;
	}
	/// <summary>
	/// Same validation and branching as DispatchTernary1, routed to the Dnbinom overloads; any
	/// combination with two or three matrices raises "illegal context".
	/// </summary>
	internal static object DispatchTernary7(object a, object b, object c)
	{
		MatVal matVal = null;
		MatVal matVal2 = null;
		MatVal matVal3 = null;
		NumVal numVal = a as NumVal;
		NumVal numVal2 = b as NumVal;
		NumVal numVal3 = c as NumVal;
		if (numVal == null)
		{
			matVal = a as MatVal;
			if (matVal != null && matVal.HasPtrs)
			{
				AppException.Raise("may not be nested", 1u);
			}
		}
		if (numVal2 == null)
		{
			matVal2 = b as MatVal;
			if (matVal2 != null && matVal2.HasPtrs)
			{
				AppException.Raise("may not be nested", 2u);
			}
		}
		if (numVal3 == null)
		{
			matVal3 = c as MatVal;
			if (matVal3 != null && matVal3.HasPtrs)
			{
				AppException.Raise("may not be nested", 3u);
			}
		}
		if (numVal == null && matVal == null)
		{
			AppException.Raise("must be a scalar or a matrix", 1u);
		}
		if (numVal2 == null && matVal2 == null)
		{
			AppException.Raise("must be a scalar or a matrix", 2u);
		}
		if (numVal3 == null && matVal3 == null)
		{
			AppException.Raise("must be a scalar or a matrix", 3u);
		}
		Dim dim = ((DimVal)c).m_dim;
		Dim dim2 = ((DimVal)b).m_dim;
		Dim dim3 = ((DimVal)a).m_dim;
		if (dim3 != Dim.identity)
		{
			Dim.Id(dim3, 1u);
		}
		if (dim2 != Dim.identity)
		{
			Dim.Id(dim2, 2u);
		}
		Dim dim4;
		if (dim == Dim.identity)
		{
			dim4 = dim;
		}
		else
		{
			dim4 = Dim.Id(dim, 3u);
		}
		// Each helper's result has dv applied with the third argument's checked Dim, or identity,
		// before it is returned.
		if (numVal != null && numVal2 != null && numVal3 != null)
		{
			return DnbinomScalars(numVal, numVal2, numVal3).dv(dim4);
		}
		if (matVal != null && numVal2 != null && numVal3 != null)
		{
			return DnbinomFirstMatrix(matVal, numVal2, numVal3).dv(dim4);
		}
		if (numVal != null && matVal2 != null && numVal3 != null)
		{
			return DnbinomSecondMatrix(numVal, matVal2, numVal3).dv(dim4);
		}
		if (numVal != null && numVal2 != null && matVal3 != null)
		{
			return DnbinomThirdMatrix(numVal, numVal2, matVal3).dv(dim4);
		}
		AppException.Raise("illegal context", uint.MaxValue);
		return null;
	}
}
