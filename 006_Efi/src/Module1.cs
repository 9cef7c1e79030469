/*
 * Computes element-wise absolute value, arccosine, inverse hyperbolic cosine and inverse cotangent
 * over scalars and matrices of real or complex doubles, and declares native entry points from
 * kernel32, the C runtime and talnelin.dll. Each operation is layered the same way: a kernel
 * (mcabs, mcacos, mcacosh, mcacot) maps one complex num_val to another, and Scalar, Real and
 * Complex wrappers apply it to a NumVal or to column-major storage. A Matrix dispatcher sends
 * matrices holding objects to Nested, storage with no imaginary array to Real, and the rest to
 * Complex. Nested sends number elements to Scalar and column-vector elements back through Vector
 * into Matrix. The Scalar, Real and Complex functions raise "floating point error" when a result
 * part is infinite.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// FixedAddressValueType keeps each of these static value-type fields at one address for its
	/// whole lifetime, so a pointer taken to it stays valid.
	/// </summary>
	[FixedAddressValueType()]
	internal static int stateValue;

	[FixedAddressValueType()]
	internal static CrtImplementationDetails.Progress progressA;

	[FixedAddressValueType()]
	internal static CrtImplementationDetails.Progress progressB;

	[FixedAddressValueType()]
	internal static int levelValue;

	[FixedAddressValueType()]
	internal static bool flagValue;

	[FixedAddressValueType()]
	internal static CrtImplementationDetails.Progress progressC;

	[FixedAddressValueType()]
	internal static CrtImplementationDetails.Progress progressD;


	[FixedAddressValueType()]
	internal unsafe static delegate*<void>* __onexitend_app_domain;
	[FixedAddressValueType()]
	internal unsafe static void* exitHandle;
	[FixedAddressValueType()]
	internal static int exitState;
	[FixedAddressValueType()]
	internal static ulong __exit_list_size_app_domain;
	[FixedAddressValueType()]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// Kernel32 pointer-encoding pair: a value passed through EncodePointer is recovered by passing
	/// the result to DecodePointer in the same process.
	/// </summary>
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DllImport("KERNEL32.dll", ExactSpelling = false, EntryPoint = "DecodePointer", PreserveSig = true, SetLastError = false)]
	public unsafe extern static void* DecodePointer(void* _Ptr);
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("KERNEL32.dll", ExactSpelling = false, EntryPoint = "EncodePointer", PreserveSig = true, SetLastError = false)]
	public unsafe extern static void* EncodePointer(void* _Ptr);
	/// <summary>
	/// Native overload that takes a byte-string message. The calls below pass C# string literals,
	/// so they bind to the managed RaiseError(string, ulong) overload instead.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("talnelin.dll", EntryPoint = "RaiseError", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, SetLastError = true, PreserveSig = true, BestFitMapping = false, ThrowOnUnmappableChar = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe extern static void RaiseError(sbyte* message, ulong level);
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("msvcr120.dll", EntryPoint = "sinh", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, SetLastError = true, PreserveSig = true, BestFitMapping = false, ThrowOnUnmappableChar = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal extern static double sinh(double p0);
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("msvcr120.dll", EntryPoint = "cosh", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, SetLastError = true, PreserveSig = true, BestFitMapping = false, ThrowOnUnmappableChar = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal extern static double cosh(double p0);
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("msvcr120.dll", EntryPoint = "ldexp", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, SetLastError = true, PreserveSig = true, BestFitMapping = false, ThrowOnUnmappableChar = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal extern static double ldexp(double p0, int p1);
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("msvcr120.dll", EntryPoint = "tanh", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, SetLastError = true, PreserveSig = true, BestFitMapping = false, ThrowOnUnmappableChar = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal extern static double tanh(double p0);
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("msvcr120.dll", EntryPoint = "modf", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, SetLastError = true, PreserveSig = true, BestFitMapping = false, ThrowOnUnmappableChar = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe extern static double modf(double p0, double* p1);
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("talnelin.dll", EntryPoint = "avr", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, SetLastError = true, PreserveSig = true, BestFitMapping = false, ThrowOnUnmappableChar = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal extern static double avr(int p0);
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("msvcr120.dll", EntryPoint = "_isnan", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, SetLastError = true, PreserveSig = true, BestFitMapping = false, ThrowOnUnmappableChar = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal extern static int _isnan(double p0);
	[SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe extern static void* _getFiberPtrId();
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("msvcr120.dll", EntryPoint = "_cexit", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, SetLastError = true, PreserveSig = true, BestFitMapping = false, ThrowOnUnmappableChar = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal extern static void _cexit();
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("KERNEL32.dll", EntryPoint = "Sleep", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, SetLastError = true, PreserveSig = true, BestFitMapping = false, ThrowOnUnmappableChar = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal extern static void Sleep(uint p0);

	[SuppressUnmanagedCodeSecurity()]
	[DllImport("msvcr120.dll", EntryPoint = "abort", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, SetLastError = true, PreserveSig = true, BestFitMapping = false, ThrowOnUnmappableChar = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal extern static void abort();

	[SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe extern static void __security_init_cookie();
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("msvcr120.dll", EntryPoint = "__FrameUnwindFilter", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, SetLastError = true, PreserveSig = true, BestFitMapping = false, ThrowOnUnmappableChar = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe extern static int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	/// <summary>
	/// Writes the modulus |a| into r.rp and zeroes r.ip. A zero imaginary or real part returns the
	/// absolute value of the other part directly, with no square root.
	/// </summary>
	internal static void mcabs(ref Lorrevex.num_val r, ref Lorrevex.num_val a)
	{
		// The modulus is always real, so callers that test r.ip afterwards always find zero.
		r.ip = default(double);
		double im = a.ip;
		if (im == 0.0)
		{
			r.rp = Math.Abs(a.rp);
		}
		else
		{
			double re = a.rp;
			if (re == 0.0)
			{
				r.rp = Math.Abs(im);
			}
			else
			{
				double absIm;
				double absRe = Math.Abs(re);
				absIm = Math.Abs(im);
				double ratio;
				// Dividing by the larger magnitude keeps the squared term at or below 1, so re² +
				// im² is never formed and cannot overflow. Example: re = 3, im = 4 gives ratio
				// 0.75, sqrt(1.5625) = 1.25, times 4 = 5.
				if (absRe > absIm)
				{
					double quotient = im / re;
					r.rp = Math.Sqrt(quotient * quotient + 1.0) * absRe;
				}
				else
				{
					ratio = re / im;
					r.rp = Math.Sqrt(ratio * ratio + 1.0) * absIm;
				}
			}
		}
	}

	internal static void AbsElementError()
	{
		RaiseError("must be a scalar or a vector", 1);
	}

	/// <summary>
	/// A column count other than 1 raises "must be vector". AbsMatrix runs afterwards only if that
	/// raise returns.
	/// </summary>
	internal static Lorrevex.MatVal AbsVector(Lorrevex.MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			RaiseError("must be vector", 1);
		}
		return AbsMatrix(mx);
	}

	/// <summary>
	/// Applies mcabs to a single number and gives the result a dimension derived from the input's.
	/// </summary>
	internal static Lorrevex.NumVal AbsScalar(Lorrevex.NumVal a)
	{
		Lorrevex.NumVal result = new Lorrevex.NumVal();
        // An identity dimension is kept as it is; any other dimension is passed through Dim.Id
        // with 1 as its second argument. The matrix dispatchers use the same rule.
        result.m_dim = ((a.m_dim == Lorrevex.Dim.identity) ? a.m_dim : Lorrevex.Dim.Id(a.m_dim, 1u));
		mcabs(ref result.Data, ref a.Data);
		ref readonly Lorrevex.num_val num_val = ref result.Data;
		// Both parts are checked, although mcabs leaves ip at zero, so only an infinite modulus
		// triggers the raise.
		if (double.IsInfinity(num_val.ip) || double.IsInfinity(num_val.rp))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Matrices holding object elements go to AbsNested and keep whatever dimension it builds.
	/// Numeric storage goes to AbsReal when there is no imaginary array and to AbsComplex
	/// otherwise, and the derived dimension is then assigned to the new matrix.
	/// </summary>
	internal static Lorrevex.MatVal AbsMatrix(Lorrevex.MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return AbsNested(mx);
		}
		Lorrevex.Dim dim = mx.m_dim;
		Lorrevex.Dim resultDim = (dim == Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id(dim, 1u);
		Lorrevex.MatVal matVal = (mx.m_iarr == null) ? AbsReal(mx) : AbsComplex(mx);
        matVal.m_dim = resultDim;
		return matVal;
	}

	/// <summary>
	/// Builds a result of the same shape, filling it column by column. Each element is either a
	/// number, handled by AbsScalar, or a matrix, which must be a column vector.
	/// </summary>
	internal static Lorrevex.MatVal AbsNested(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		Lorrevex.MatVal matVal = new Lorrevex.MatVal(rows, cols);
		int i = 0;
		if (0 < cols)
		{
			object value;
			while (true)
			{
				int j = 0;
				if (0 < rows)
				{
					do
					{
						// GetAt and SetAt take (row, column). The outer loop advances the column
						// and the inner do-loop the row, so an empty row or column count leaves
						// the result unfilled.
						object element = x.GetAt(j, i);
						Lorrevex.NumVal numVal;
						if ((numVal = element as Lorrevex.NumVal) != null)
						{
							value = AbsScalar(numVal);
						}
						else
						{
							Lorrevex.MatVal matVal2;
							if ((matVal2 = element as Lorrevex.MatVal) == null)
							{
								// Any element that is neither NumVal nor MatVal raises "must be a
								// scalar or a vector". The return runs only if that raise comes
								// back, and then hands back the matrix filled so far.
								AbsElementError();
								return matVal;
							}
							// A matrix element goes through AbsVector into AbsMatrix, which comes
							// back here if that vector itself holds objects, so nesting is handled
							// recursively.
							value = AbsVector(matVal2);
						}
						matVal.SetAt(j, i, value);
						j++;
					}
					while (j < rows);
				}
				i++;
				if (i >= cols)
				{
					break;
				}
			}
		}
		return matVal;
	}

	/// <summary>
	/// Reads column-major storage that starts at m_offset with a leading dimension of m_anr. After
	/// each column of `rows` values it skips m_anr − rows padding slots. Example: rows 2, cols 3,
	/// m_anr 4, offset 0 reads slots 0,1, 4,5, 8,9 into result indices 0 to 5.
	/// </summary>
	internal static Lorrevex.MatVal AbsComplex(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] dIm = null;
		double[] array = new double[count];
		if (count != 0)
		{
			double imValue;
			double[] m_iarr = x.m_iarr;
			double[] m_rarr = x.m_rarr;
			int index = 0;
			int columnEnd = rows;
			int m_offset = x.m_offset;
			Lorrevex.num_val a = default(Lorrevex.num_val);
			Lorrevex.num_val arg = default(Lorrevex.num_val);
			while (true)
			{
				a.rp = m_rarr[m_offset];
				imValue = m_iarr[m_offset];
				m_offset++;
				a.ip = imValue;
				// mcabs always zeroes arg.ip, so dIm is never allocated here and the result matrix
				// is purely real.
				mcabs(ref arg, ref a);
				if (double.IsInfinity(arg.rp) || double.IsInfinity(arg.ip))
				{
					Mpl.Run.AppException.Raise("floating point error");
				}
				array[index] = arg.rp;
				double ip = arg.ip;
				if (ip != 0.0)
				{
					// The imaginary array is created only at the first nonzero imaginary result,
					// sized for every element. Earlier entries stay 0.0, and if no nonzero value
					// ever appears the result carries no imaginary array.
					if (dIm == null)
					{
						dIm = new double[count];
					}
					dIm[index] = ip;
				}
				index++;
				// columnEnd marks where the current source column ends in result indices. Reaching
				// it either finishes the loop or jumps the source offset past the padding to the
				// next column.
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd += rows;
					m_offset += x.Data.m_anr - rows;
				}
			}
		}
		// The column count is taken from the source, so a matrix with rows = 0 keeps its column
		// count and yields an empty result.
		return new Lorrevex.MatVal(array, dIm, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Real-only counterpart of AbsComplex, using the same strided column walk. Because it never
	/// creates an imaginary array, the result is always real.
	/// </summary>
	internal static Lorrevex.MatVal AbsReal(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] array = new double[count];
		if (count != 0)
		{
			double value;
			double[] m_rarr = x.m_rarr;
			int index = 0;
			int columnEnd = rows;
			int m_offset = x.m_offset;
			while (true)
			{
				value = m_rarr[m_offset];
				m_offset++;
				double absValue = Math.Abs(value);
				// Math.Abs of a finite double stays finite, so this raise fires only for infinite
				// inputs.
				if (double.IsInfinity(absValue))
				{
					Mpl.Run.AppException.Raise("floating point error");
				}
				array[index] = absValue;
				index++;
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd += rows;
					m_offset += x.Data.m_anr - rows;
				}
			}
		}
		return new Lorrevex.MatVal(array, null, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Forwards to the application exception with level narrowed to uint. Values above
	/// uint.MaxValue keep only their low 32 bits in the default unchecked context.
	/// </summary>
	internal static void RaiseError(string message, ulong level)
	{
		Mpl.Run.AppException.Raise(message, (uint)level);
	}

	/// <summary>
	/// Writes into r whatever mcasin produces for a, then replaces it with π/2 minus that value:
	/// the real part is subtracted from π/2 and the imaginary part is negated.
	/// </summary>
	internal static void mcacos(ref Lorrevex.num_val r, ref Lorrevex.num_val a)
	{
		mcasin(ref r, ref a);
		r.rp = 1.5707963267948966 - r.rp;
		r.ip = -r.ip;
	}

	internal static void AcosElementError()
	{
		RaiseError("must be a scalar or a vector", 1);
	}

	internal static Lorrevex.MatVal AcosVector(Lorrevex.MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			RaiseError("must be vector", 1);
		}
		return AcosMatrix(mx);
	}

	internal static Lorrevex.NumVal AcosScalar(Lorrevex.NumVal a)
	{
		Lorrevex.NumVal result = new Lorrevex.NumVal();
        result.m_dim = ((a.m_dim == Lorrevex.Dim.identity) ? a.m_dim : Lorrevex.Dim.Id(a.m_dim, 1u));
		mcacos(ref result.Data, ref a.Data);
		ref readonly Lorrevex.num_val num_val = ref result.Data;
		if (double.IsInfinity(num_val.ip) || double.IsInfinity(num_val.rp))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return result;
	}

	internal static Lorrevex.MatVal AcosMatrix(Lorrevex.MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return AcosNested(mx);
		}
		Lorrevex.Dim dim = mx.m_dim;
		Lorrevex.Dim resultDim = (dim == Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id(dim, 1u);
		// Same dispatch and dimension rule as AbsMatrix, applying the arccosine kernel.
		Lorrevex.MatVal matVal = (mx.m_iarr == null) ? AcosReal(mx) : AcosComplex(mx);
        matVal.m_dim = resultDim;
		return matVal;
	}

	/// <summary>
	/// Same column-by-column walk as AbsNested, with numbers going to AcosScalar and column vectors
	/// to AcosVector.
	/// </summary>
	internal static Lorrevex.MatVal AcosNested(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		Lorrevex.MatVal matVal = new Lorrevex.MatVal(rows, cols);
		int i = 0;
		if (0 < cols)
		{
			object value;
			while (true)
			{
				int j = 0;
				if (0 < rows)
				{
					do
					{
						object element = x.GetAt(j, i);
						Lorrevex.NumVal numVal;
						if ((numVal = element as Lorrevex.NumVal) != null)
						{
							value = AcosScalar(numVal);
						}
						else
						{
							Lorrevex.MatVal matVal2;
							if ((matVal2 = element as Lorrevex.MatVal) == null)
							{
								AcosElementError();
								return matVal;
							}
							value = AcosVector(matVal2);
						}
						matVal.SetAt(j, i, value);
						j++;
					}
					while (j < rows);
				}
				i++;
				if (i >= cols)
				{
					break;
				}
			}
		}
		return matVal;
	}

	/// <summary>
	/// Same strided walk as AbsComplex. Here mcacos can produce nonzero imaginary parts, so dIm may
	/// be created.
	/// </summary>
	internal static Lorrevex.MatVal AcosComplex(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] dIm = null;
		double[] array = new double[count];
		if (count != 0)
		{
			double imValue;
			double[] m_iarr = x.m_iarr;
			double[] m_rarr = x.m_rarr;
			int index = 0;
			int columnEnd = rows;
			int m_offset = x.m_offset;
			Lorrevex.num_val a = default(Lorrevex.num_val);
			Lorrevex.num_val arg = default(Lorrevex.num_val);
			while (true)
			{
				a.rp = m_rarr[m_offset];
				imValue = m_iarr[m_offset];
				m_offset++;
				a.ip = imValue;
				mcacos(ref arg, ref a);
				if (double.IsInfinity(arg.rp) || double.IsInfinity(arg.ip))
				{
					Mpl.Run.AppException.Raise("floating point error");
				}
				array[index] = arg.rp;
				double ip = arg.ip;
				if (ip != 0.0)
				{
					if (dIm == null)
					{
						dIm = new double[count];
					}
					dIm[index] = ip;
				}
				index++;
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd += rows;
					m_offset += x.Data.m_anr - rows;
				}
			}
		}
		return new Lorrevex.MatVal(array, dIm, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Real input is passed to mcacos as a complex number with a zero imaginary part, so elements
	/// can produce complex results. The imaginary array is created only when the first nonzero
	/// imaginary part appears.
	/// </summary>
	internal static Lorrevex.MatVal AcosReal(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] dIm = null;
		double[] array = new double[count];
		if (count != 0)
		{
			double reValue;
			double[] m_rarr = x.m_rarr;
			int index = 0;
			int columnEnd = rows;
			int m_offset = x.m_offset;
			Lorrevex.num_val a = default(Lorrevex.num_val);
			Lorrevex.num_val arg = default(Lorrevex.num_val);
			// Set once before the loop, because each iteration overwrites only arg.rp.
			arg.ip = 0.0;
			while (true)
			{
				reValue = m_rarr[m_offset];
				m_offset++;
				arg.rp = reValue;
				// Here the input sits in arg and the result in a, the reverse of the naming in
				// AcosComplex.
				mcacos(ref a, ref arg);
				if (double.IsInfinity(a.ip) || double.IsInfinity(a.rp))
				{
					Mpl.Run.AppException.Raise("floating point error");
				}
				array[index] = a.rp;
				double ip = a.ip;
				if (ip != 0.0)
				{
					if (dIm == null)
					{
						dIm = new double[count];
					}
					dIm[index] = ip;
				}
				index++;
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd += rows;
					m_offset += x.Data.m_anr - rows;
				}
			}
		}
		return new Lorrevex.MatVal(array, dIm, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Computes a complex inverse hyperbolic cosine. Results are split into cases for a real
	/// argument, a purely imaginary argument and a general argument, with separate formulas for
	/// magnitudes beyond 1e153, where squaring would overflow.
	/// </summary>
	internal static void mcacosh(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
	{
		double re = a.rp;
		double im = a.ip;
		double resRe;
		double resIm;
		if (im == 0.0)
		{
			// Example: re = −2 gives log(√3 + 2) ≈ 1.317 as the real part and π as the imaginary
			// part.
			if (re < -1.0)
			{
				// For re ≤ −1e153, re² would overflow, so sqrt(re² − 1) − re ≈ 2|re| is evaluated
				// as log(−re) + ln 2.
				resRe = ((re > -1E+153) ? Math.Log(Math.Sqrt(re * re - 1.0) - re) : (Math.Log(0.0 - re) + 0.69314718055994529));
				resIm = 3.1415926535897931;
			}
			else if (re >= -1.0 && re < 1.0)
			{
				resRe = 0.0;
				double diff = 1.0 - re;
				double sign = ((diff != 0.0) ? ((!(diff >= 0.0)) ? (-1.0) : 1.0) : 1.0);
				resIm = Math.Acos(re) * sign;
			}
			else
			{
				// Covers re ≥ 1, and any re that fails both earlier tests. Example: re = 1 gives
				// log(0 + 1) = 0. Large values use the same log + ln 2 form as the negative case.
				resRe = ((re < 1E+153) ? Math.Log(Math.Sqrt(re * re - 1.0) + re) : (Math.Log(re) + 0.69314718055994529));
				resIm = 0.0;
			}
		}
		else if (re == 0.0)
		{
			if (im > 1E+153)
			{
				resRe = Math.Log(im) + 0.69314718055994529;
				resIm = 1.5707963267948966;
			}
			else if (im < -1E+153)
			{
				resRe = Math.Log(0.0 - im) + 0.69314718055994529;
				resIm = -1.5707963267948966;
			}
			else
			{
				// hyp = sqrt(im² + 1), so sqrt(hyp² − 1) + hyp equals |im| + sqrt(im² + 1) up to
				// rounding. Example: im = 1 gives log(1 + √2) ≈ 0.881.
				double hyp = Math.Sqrt(im * im + 1.0);
				double signIm = ((!(im >= 0.0)) ? (-1.0) : 1.0);
				double negIm = 0.0 - im;
				double signNegIm = ((negIm == 0.0) ? 1.0 : ((!(negIm >= 0.0)) ? (-1.0) : 1.0));
				// For a nonzero finite im the two sign factors are equal, so their product with
				// the leading minus is +1 and the real part stays non-negative. The imaginary part
				// takes the sign of im times π/2.
				resRe = Math.Log(Math.Sqrt(hyp * hyp - 1.0) + hyp) * ((0.0 - signIm) * signNegIm);
				double signResult = ((!(im >= 0.0)) ? (-1.0) : 1.0);
				resIm = signResult * 1.5707963267948966;
			}
		}
		else
		{
			double absRe = Math.Abs(re);
			double plusDist;
			double minusDist;
			double halfPlus;
			double halfMinus;
			if (!(absRe > 1E+153) && !(Math.Abs(im) > 1E+153))
			{
				// plusDist and minusDist are |z + 1| and |z − 1|. Their half-sum, clamped to at
				// least 1, is the value whose inverse hyperbolic cosine becomes the real part.
				double rePlus = re + 1.0;
				double imSquared = im * im;
				plusDist = Math.Sqrt(rePlus * rePlus + imSquared);
				double reMinus = re - 1.0;
				minusDist = Math.Sqrt(reMinus * reMinus + imSquared);
				halfMinus = minusDist * 0.5;
				halfPlus = plusDist * 0.5;
				double sum = halfPlus + halfMinus;
				// Rounding can push the half-sum slightly below 1, which would make sum² − 1
				// negative and the square root NaN.
				if (sum < 1.0)
				{
					sum = 1.0;
				}
				double signIm = ((!(im >= 0.0)) ? (-1.0) : 1.0);
				double negIm = 0.0 - im;
				double signNegIm = ((negIm == 0.0) ? ((!(re >= 0.0)) ? (-1.0) : 1.0) : ((!(negIm >= 0.0)) ? (-1.0) : 1.0));
				// As in the purely imaginary case, the sign factor is +1 for finite nonzero im, so
				// the real part is non-negative.
				resRe = Math.Log(Math.Sqrt(sum * sum - 1.0) + sum) * ((0.0 - signIm) * signNegIm);
			}
			else
			{
				double absIm = Math.Abs(im);
				// Both distances are computed relative to the larger of |re| and |im|, so no
				// component is squared at full size. re or im is nonzero in whichever branch
				// divides by it.
				if (absRe > absIm)
				{
					double plusRatio = (re + 1.0) / re;
					double imRatio = im / re;
					double minusRatio = (re - 1.0) / re;
					double imRatioSquared = imRatio * imRatio;
					plusDist = Math.Sqrt(plusRatio * plusRatio + imRatioSquared) * absRe;
					minusDist = Math.Sqrt(minusRatio * minusRatio + imRatioSquared) * absRe;
				}
				else
				{
					double plusRatio = (re + 1.0) / im;
					double minusRatio = (re - 1.0) / im;
					plusDist = Math.Sqrt(plusRatio * plusRatio + 1.0) * absIm;
					minusDist = Math.Sqrt(minusRatio * minusRatio + 1.0) * absIm;
				}
				double signIm = ((!(im >= 0.0)) ? (-1.0) : 1.0);
				double negIm = 0.0 - im;
				double signNegIm = ((negIm == 0.0) ? ((!(re >= 0.0)) ? (-1.0) : 1.0) : ((!(negIm >= 0.0)) ? (-1.0) : 1.0));
				halfMinus = minusDist * 0.5;
				halfPlus = plusDist * 0.5;
				// For a half-sum this large, log(s + sqrt(s² − 1)) is effectively log(2s), written
				// as log(s) + ln 2.
				resRe = (Math.Log(halfPlus + halfMinus) + 0.69314718055994529) * ((0.0 - signIm) * signNegIm);
			}
			// The imaginary part is acos of the half-difference of the two distances, signed like
			// im. Example: z = 1 + i gives distances √5 and 1, cosArg ≈ 0.618, and a result of
			// about 1.061 + 0.905i.
			double cosArg = halfPlus - halfMinus;
			if (cosArg == 0.0)
			{
				// Cancellation can make the half-difference exactly zero. Since |z+1|² − |z−1|² =
				// 4·re, the half-difference also equals 2·re / (|z+1| + |z−1|), which keeps the
				// sign and size of re.
				cosArg = re * 2.0 / (minusDist + plusDist);
			}
			// Rounding can leave cosArg just outside [−1, 1], where Math.Acos returns NaN, so it
			// is clamped.
			if (cosArg > 1.0)
			{
				cosArg = 1.0;
			}
			else if (cosArg < -1.0)
			{
				cosArg = -1.0;
			}
			double signImag = ((!(im >= 0.0)) ? (-1.0) : 1.0);
			resIm = Math.Acos(cosArg) * signImag;
		}
		res.rp = resRe;
		res.ip = resIm;
	}

	internal static void AcoshElementError()
	{
		RaiseError("must be a scalar or a vector", 1);
	}

	internal static Lorrevex.MatVal AcoshVector(Lorrevex.MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			RaiseError("must be vector", 1);
		}
		return AcoshMatrix(mx);
	}

	/// <summary>
	/// Same shape as AbsScalar, applying mcacosh.
	/// </summary>
	internal static Lorrevex.NumVal AcoshScalar(Lorrevex.NumVal a)
	{
		Lorrevex.NumVal result = new Lorrevex.NumVal();
        result.m_dim = ((a.m_dim == Lorrevex.Dim.identity) ? a.m_dim : Lorrevex.Dim.Id(a.m_dim, 1u));
		mcacosh(ref result.Data, ref a.Data);
		ref readonly Lorrevex.num_val num_val = ref result.Data;
		if (double.IsInfinity(num_val.ip) || double.IsInfinity(num_val.rp))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return result;
	}

	internal static Lorrevex.MatVal AcoshMatrix(Lorrevex.MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return AcoshNested(mx);
		}
		Lorrevex.Dim dim = mx.m_dim;
		Lorrevex.Dim resultDim = (dim == Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id(dim, 1u);
		// Real input still goes through the complex kernel, so re < 1 yields complex entries in
		// the result.
		Lorrevex.MatVal matVal = (mx.m_iarr == null) ? AcoshReal(mx) : AcoshComplex(mx);
        matVal.m_dim = resultDim;
		return matVal;
	}

	/// <summary>
	/// Same column-by-column walk as AbsNested, with AcoshScalar and AcoshVector.
	/// </summary>
	internal static Lorrevex.MatVal AcoshNested(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		Lorrevex.MatVal matVal = new Lorrevex.MatVal(rows, cols);
		int i = 0;
		if (0 < cols)
		{
			object value;
			while (true)
			{
				int j = 0;
				if (0 < rows)
				{
					do
					{
						object element = x.GetAt(j, i);
						Lorrevex.NumVal numVal;
						if ((numVal = element as Lorrevex.NumVal) != null)
						{
							value = AcoshScalar(numVal);
						}
						else
						{
							Lorrevex.MatVal matVal2;
							if ((matVal2 = element as Lorrevex.MatVal) == null)
							{
								AcoshElementError();
								return matVal;
							}
							value = AcoshVector(matVal2);
						}
						matVal.SetAt(j, i, value);
						j++;
					}
					while (j < rows);
				}
				i++;
				if (i >= cols)
				{
					break;
				}
			}
		}
		return matVal;
	}

	/// <summary>
	/// Same strided walk as AbsComplex, applying mcacosh to each element.
	/// </summary>
	internal static Lorrevex.MatVal AcoshComplex(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] dIm = null;
		double[] array = new double[count];
		if (count != 0)
		{
			double imValue;
			double[] m_iarr = x.m_iarr;
			double[] m_rarr = x.m_rarr;
			int index = 0;
			int columnEnd = rows;
			int m_offset = x.m_offset;
			Lorrevex.num_val a = default(Lorrevex.num_val);
			Lorrevex.num_val arg = default(Lorrevex.num_val);
			while (true)
			{
				a.rp = m_rarr[m_offset];
				imValue = m_iarr[m_offset];
				m_offset++;
				a.ip = imValue;
				mcacosh(ref arg, ref a);
				if (double.IsInfinity(arg.rp) || double.IsInfinity(arg.ip))
				{
					Mpl.Run.AppException.Raise("floating point error");
				}
				array[index] = arg.rp;
				double ip = arg.ip;
				if (ip != 0.0)
				{
					if (dIm == null)
					{
						dIm = new double[count];
					}
					dIm[index] = ip;
				}
				index++;
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd += rows;
					m_offset += x.Data.m_anr - rows;
				}
			}
		}
		return new Lorrevex.MatVal(array, dIm, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Zero-imaginary inputs below 1 reach the imaginary branches of mcacosh, so dIm is created
	/// only when such values occur.
	/// </summary>
	internal static Lorrevex.MatVal AcoshReal(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] dIm = null;
		double[] array = new double[count];
		if (count != 0)
		{
			double reValue;
			double[] m_rarr = x.m_rarr;
			int index = 0;
			int columnEnd = rows;
			int m_offset = x.m_offset;
			Lorrevex.num_val a = default(Lorrevex.num_val);
			Lorrevex.num_val arg = default(Lorrevex.num_val);
			arg.ip = 0.0;
			while (true)
			{
				reValue = m_rarr[m_offset];
				m_offset++;
				arg.rp = reValue;
				// Input sits in arg and the result in a, as in AcosReal.
				mcacosh(ref a, ref arg);
				if (double.IsInfinity(a.ip) || double.IsInfinity(a.rp))
				{
					Mpl.Run.AppException.Raise("floating point error");
				}
				array[index] = a.rp;
				double ip = a.ip;
				if (ip != 0.0)
				{
					if (dIm == null)
					{
						dIm = new double[count];
					}
					dIm[index] = ip;
				}
				index++;
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd += rows;
					m_offset += x.Data.m_anr - rows;
				}
			}
		}
		return new Lorrevex.MatVal(array, dIm, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Writes into res whatever mcatan produces for a, then replaces it with π/2 minus that value,
	/// negating the imaginary part as mcacos does.
	/// </summary>
	internal static void mcacot(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
	{
		mcatan(ref res, ref a);
		res.rp = 1.5707963267948966 - res.rp;
		res.ip = -res.ip;
	}

	internal static void AcotElementError()
	{
		RaiseError("must be a scalar or a vector", 1);
	}

	internal static Lorrevex.MatVal AcotVector(Lorrevex.MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			RaiseError("must be vector", 1);
		}
		return AcotMatrix(mx);
	}

	/// <summary>
	/// Same shape as AbsScalar, applying mcacot.
	/// </summary>
	internal static Lorrevex.NumVal AcotScalar(Lorrevex.NumVal a)
	{
		Lorrevex.NumVal result = new Lorrevex.NumVal();
        result.m_dim = ((a.m_dim == Lorrevex.Dim.identity) ? a.m_dim : Lorrevex.Dim.Id(a.m_dim, 1u));
		mcacot(ref result.Data, ref a.Data);
		ref readonly Lorrevex.num_val num_val = ref result.Data;
		if (double.IsInfinity(num_val.ip) || double.IsInfinity(num_val.rp))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Same dispatch and dimension rule as AbsMatrix, routing numeric storage to AcotRealArray or
	/// AcotComplexArray depending on whether an imaginary array exists.
	/// </summary>
	internal static Lorrevex.MatVal AcotMatrix(Lorrevex.MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return AcotNested(mx);
		}
		Lorrevex.Dim dim = mx.m_dim;
		Lorrevex.Dim resultDim = (dim == Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id(dim, 1u);
		Lorrevex.MatVal matVal = (mx.m_iarr == null) ? AcotRealArray(mx) : AcotComplexArray(mx);
        matVal.m_dim = resultDim;
		return matVal;
	}
}
