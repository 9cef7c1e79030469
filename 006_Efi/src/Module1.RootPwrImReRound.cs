/*
 * Elementwise numeric kernels on scalar (NumVal) and matrix (MatVal) values. They cover complex
 * and real matrix negation, nth roots in both argument orders, complex power with fast paths for
 * integer exponents, and real/imaginary part extraction that recurses into matrices holding object
 * elements. They also cover rounding to decimal places or to a multiple, with argument validation
 * and unit (Dim) propagation. Dense matrices are read column by column from m_offset, skipping
 * m_anr - rows slots between columns, and written densely into new arrays. Errors go through
 * RaiseNativeError with the offending argument number: 1 or 2, or ulong.MaxValue for size,
 * singularity and overflow errors.
 */
#pragma warning disable CA1416 // Validate platform compatibility
#pragma warning disable CS0164 // This label has not been referenced
#pragma warning disable CS0219 // Variable is assigned but its value is never used
#pragma warning disable CS0414 // Field is assigned but its value is never used
#pragma warning disable CS0649 // Field is never assigned to, and will always have its default value
#pragma warning disable CS0109 // Member does not hide an inherited member; new keyword is not required
#pragma warning disable CS0168 // Variable is declared but never used

using System;
using System.Runtime.InteropServices;
using global::Microsoft.VisualBasic;
using global::Microsoft.VisualBasic.CompilerServices;
using global::Mpl;
using global::Mpl.Run;
using global::Lorrevex;
using System.Runtime.CompilerServices;

internal unsafe partial class Module1
{
	/// <summary>
	/// Pins the UTF-8 literal so bp gets a fixed sbyte pointer for the whole call; the pin ends
	/// when bp returns.
	/// </summary>
	private static void RaiseNativeError(ReadOnlySpan<byte> message, ulong argument)
	{
		fixed (byte* text = message)
		{
			bp((sbyte*)text, argument);
		}
	}

	/// <summary>
	/// Complex negation of x into a new dense rows×cols matrix. Reads are strided: after each
	/// column the source index jumps by m_anr - rows. For example, with rows=2, cols=2, m_anr=3 and
	/// offset 0, it reads source indices 0, 1, 3 and 4. The imaginary result array is created only
	/// when some negated element has a nonzero imaginary part, so an all-real result keeps imag
	/// null.
	/// </summary>
	internal static MatVal aet(MatVal x)
	{
		int source;
		int rows = x.Data.m_rows;
		int count = checked(x.Data.m_cols * rows);
		double[] imag;
		checked
		{
			// count - 1 + 1 is just count; an empty matrix gets a zero-length array and skips the
			// loop.
			double[] real = new double[count - 1 + 1];
			imag = null;
			if (count != 0)
			{
				double[] sourceReal = x.m_rarr;
				double[] sourceImag = x.m_iarr;
				uint target = 0U;
				int columnEnd = rows;
				source = x.m_offset;
				num_val input = default(num_val);
				num_val negated = default(num_val);
				while (true)
				{
					input.rp = sourceReal[source];
					double imagPart = sourceImag[source];
					source++;
					input.ip = imagPart;
					mcneg(ref negated, ref input);
					// An infinite real or imaginary part after negation raises "floating point
					// error" before the value is stored.
					uint imagInfinite = (double.IsInfinity(negated.ip) ? 1u : 0u);
					if (((double.IsInfinity(negated.rp) ? 1u : 0u) | imagInfinite) != 0)
					{
						AppException.Raise("floating point error");
					}
					real[target] = negated.rp;
					if (negated.ip != 0.0)
					{
						// Lazy allocation: earlier slots stay 0.0, which is correct because their
						// imaginary parts were zero.
						imag ??= new double[count - 1 + 1];
						imag[target] = negated.ip;
					}
					target = checked(target + 1U);
					// columnEnd is the output index where the current column ends; the stride skip
					// happens only at that boundary, and the loop stops once all count elements
					// are written.
					if (target < columnEnd)
					{
						continue;
					}
					if (target >= count)
					{
						break;
					}
					columnEnd = checked(columnEnd + rows);
					source += checked(x.Data.m_anr - rows);
				}
			}
			return new MatVal(real, imag, rows, x.Data.m_cols);
		}
	}

	/// <summary>
	/// Real-only counterpart of aet: negates the strided real data into a dense real matrix and
	/// raises on an infinite result.
	/// </summary>
	internal static MatVal aeu(MatVal x)
	{
		int rows = x.Data.m_rows;
		int count = checked(x.Data.m_cols * rows);
		checked
		{
			double[] array = new double[count - 1 + 1];
			if (count != 0)
			{
				double[] sourceReal = x.m_rarr;
				uint target = 0U;
				int columnEnd = rows;
				int source = x.m_offset;
				while (true)
				{
					double value = sourceReal[source];
					source++;
					double negated = -value;
					if (double.IsInfinity(negated))
					{
						AppException.Raise("floating point error");
					}
					array[target] = negated;
					target = checked(target + 1U);
					if (target < columnEnd)
					{
						continue;
					}
					if (target >= count)
					{
						break;
					}
					columnEnd = checked(columnEnd + rows);
					source += checked(x.Data.m_anr - rows);
				}
			}
			return new MatVal(array, null, rows, x.Data.m_cols);
		}
	}

	/// <summary>
	/// The degree N must be real, greater than zero and give a zero uj result, otherwise argument 2
	/// is reported. For an odd degree and a real negative base it returns the real root instead of
	/// the complex principal one: base -8, N 3 gives -(8^(1/3)) = -2. All other cases compute
	/// base^(1/N) through mcpwr.
	/// </summary>
	internal static void mcnthroot(ref num_val result, ref num_val @base, ref num_val N)
	{
		double degree = N.rp;
		if (0.0 >= degree || uj(degree) != 0 || N.ip != 0.0)
		{
			RaiseNativeError("must be positive integer"u8, 2uL);
		}
		else
		{
			if ((int)degree % 2 != 0 && @base.ip == 0.0)
			{
				double real = @base.rp;
				if (real < 0.0)
				{
					result.rp = -Math.Pow(-real, 1.0 / degree);
					result.ip = 0.0;
					return;
				}
			}
			num_val exponent = new(1.0 / degree);
			mcpwr(ref result, ref @base, ref exponent);
		}
	}

	/// <summary>
	/// nthroot with the base first. With two scalars it computes directly: the result is unitless
	/// when the base is, otherwise it takes Dim.Root of the base's units by the degree. Any matrix
	/// argument must be a single column, and the work is then delegated to MatVal.vectorize with
	/// NthManaged.NthFunction. Error argument 1 refers to the base and 2 to the degree.
	/// </summary>
	internal static object aev(object a, object b)
	{
		NumVal number = a as NumVal;
		if (number != null)
		{
			NumVal degree = b as NumVal;
			if (degree != null)
			{
				NumVal result = new();
				mcnthroot(ref result.Data, ref number.Data, ref degree.Data);
				Dim dim = number.m_dim;
				// The return value is discarded; the call runs only for its checks on the degree's
				// units, with argument number 2.
				Dim.Id(degree.m_dim, 2u);
				result.m_dim = dim == Dim.identity ? dim : Dim.Root(dim, degree.Data.rp);
				return result;
			}
			MatVal degrees = b as MatVal;
			if (degrees != null)
			{
				if (degrees.Data.m_cols != 1)
				{
					RaiseNativeError("must be vector"u8, 2uL);
				}
				object[] args = [a, b];
				return MatVal.vectorize(NthManaged.NthFunction, args);
			}
			RaiseNativeError("must be a scalar or a vector"u8, 2uL);
		}
		MatVal numbers = a as MatVal;
		if (numbers != null)
		{
			if (numbers.Data.m_cols != 1)
			{
				RaiseNativeError("must be vector"u8, 1uL);
			}
			if (b is NumVal)
			{
				object[] args2 = [a, b];
				return MatVal.vectorize(NthManaged.NthFunction, args2);
			}
			MatVal degrees = b as MatVal;
			if (degrees != null)
			{
				if (degrees.Data.m_cols != 1)
				{
					RaiseNativeError("must be vector"u8, 2uL);
				}
				object[] args3 = [a, b];
				return MatVal.vectorize(NthManaged.NthFunction, args3);
			}
			RaiseNativeError("must be a scalar or a vector"u8, 2uL);
		}
		RaiseNativeError("must be a scalar or a vector"u8, 1uL);
		return null;
	}

	/// <summary>
	/// Same algorithm as mcnthroot with the operands swapped, so an invalid degree is reported as
	/// argument 1.
	/// </summary>
	internal static void mcrootn(ref num_val result, ref num_val N, ref num_val @base)
	{
		double degree = N.rp;
		if (0.0 >= degree || uj(degree) != 0 || N.ip != 0.0)
		{
			RaiseNativeError("must be positive integer"u8, 1uL);
		}
		else
		{
			if ((int)degree % 2 != 0 && @base.ip == 0.0)
			{
				double real = @base.rp;
				if (real < 0.0)
				{
					result.rp = -Math.Pow(-real, 1.0 / degree);
					result.ip = 0.0;
					return;
				}
			}
			num_val exponent = new(1.0 / degree);
			mcpwr(ref result, ref @base, ref exponent);
		}
	}

	/// <summary>
	/// Root-first mirror of aev: a is the degree and b the number. It delegates vector cases to
	/// RootNManaged.RootNFunction, with the same single-column rule and unit derivation.
	/// </summary>
	internal static object aew(object a, object b)
	{
		NumVal degree = a as NumVal;
		if (degree != null)
		{
			NumVal number = b as NumVal;
			if (number != null)
			{
				NumVal result = new();
				mcrootn(ref result.Data, ref degree.Data, ref number.Data);
				Dim dim = number.m_dim;
				Dim.Id(degree.m_dim, 1u);
				result.m_dim = dim == Dim.identity ? dim : Dim.Root(dim, degree.Data.rp);
				return result;
			}
			MatVal numbers = b as MatVal;
			if (numbers != null)
			{
				if (numbers.Data.m_cols != 1)
				{
					RaiseNativeError("must be vector"u8, 2uL);
				}
				object[] args2 = [a, b];
				return MatVal.vectorize(RootNManaged.RootNFunction, args2);
			}
			RaiseNativeError("must be a scalar or a vector"u8, 2uL);
		}
		MatVal degrees = a as MatVal;
		if (degrees != null)
		{
			if (degrees.Data.m_cols != 1)
			{
				RaiseNativeError("must be vector"u8, 1uL);
			}
			if (b is NumVal)
			{
				object[] args = [a, b];
				return MatVal.vectorize(RootNManaged.RootNFunction, args);
			}
			MatVal numbers = b as MatVal;
			if (numbers != null)
			{
				if (numbers.Data.m_cols != 1)
				{
					RaiseNativeError("must be vector"u8, 2uL);
				}
				object[] args3 = [a, b];
				return MatVal.vectorize(RootNManaged.RootNFunction, args3);
			}
			RaiseNativeError("must be a scalar or a vector"u8, 2uL);
		}
		RaiseNativeError("must be a scalar or a vector"u8, 1uL);
		return null;
	}

	/// <summary>
	/// Converts one character to its digit value and returns true only if that value is below base.
	/// c - 48 measures from '0': 0–9 are digits, 17–22 ('A'–'F') and 49–54 ('a'–'f') map to 10–15.
	/// Any other character returns false without writing ans. Example: 'b' gives 98 - 48 = 50, so
	/// ans is 11; this is valid for base 16 but false for base 10.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool wctoi([MarshalAs(UnmanagedType.U2)] char c, int @base, int* ans)
	{
		switch (checked(c - 48))
		{
			case 0:
				*ans = 0;
				break;
			case 1:
				*ans = 1;
				break;
			case 2:
				*ans = 2;
				break;
			case 3:
				*ans = 3;
				break;
			case 4:
				*ans = 4;
				break;
			case 5:
				*ans = 5;
				break;
			case 6:
				*ans = 6;
				break;
			case 7:
				*ans = 7;
				break;
			case 8:
				*ans = 8;
				break;
			case 9:
				*ans = 9;
				break;
			case 17:
			case 49:
				*ans = 10;
				break;
			case 18:
			case 50:
				*ans = 11;
				break;
			case 19:
			case 51:
				*ans = 12;
				break;
			case 20:
			case 52:
				*ans = 13;
				break;
			case 21:
			case 53:
				*ans = 14;
				break;
			case 22:
			case 54:
				*ans = 15;
				break;
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 23:
			case 24:
			case 25:
			case 26:
			case 27:
			case 28:
			case 29:
			case 30:
			case 31:
			case 32:
			case 33:
			case 34:
			case 35:
			case 36:
			case 37:
			case 38:
			case 39:
			case 40:
			case 41:
			case 42:
			case 43:
			case 44:
			case 45:
			case 46:
			case 47:
			case 48:
			default:
				return false;
		}
		// Equivalent to ans < base; ans has already been written even when this returns false.
		return @base >= *ans + 1;
	}

	/// <summary>
	/// Real base to an integer power; the result is always real.
	/// </summary>
	internal static void aex(ref num_val res, double a, int n)
	{
		res.ip = 0.0;
		res.rp = Math.Pow(a, n);
	}

	/// <summary>
	/// Purely imaginary base: (imag·i)^n = imag^n · i^n, and i^n cycles with n mod 4. C# % keeps
	/// n's sign, so n % 4 + 3 lies in 0..6. Values 3 and 4 give +real and +imaginary (n%4 = 0 and
	/// 1), 5 and 1 give -real, 6 and 2 give -imaginary, and 0 (n%4 = -3) gives +imaginary. Example:
	/// imag 2, n -1 maps to case 2, giving -0.5i, which matches 1/(2i).
	/// </summary>
	internal static void aey(ref num_val res, double imag, int n)
	{
		switch (checked(n % 4 + 3))
		{
			case 6:
				res.ip = -Math.Pow(imag, n);
				res.rp = 0.0;
				break;
			default:
				res.ip = Math.Pow(imag, n);
				res.rp = 0.0;
				break;
			case 1:
			case 5:
				res.rp = -Math.Pow(imag, n);
				res.ip = 0.0;
				break;
			case 2:
				res.ip = -Math.Pow(imag, n);
				res.rp = 0.0;
				break;
			case 3:
				res.rp = Math.Pow(imag, n);
				res.ip = 0.0;
				break;
		}
	}

	/// <summary>
	/// Complex base to an integer power by binary exponentiation. square holds a^(2^k), and each
	/// set bit of the power multiplies it into res. For b = 5 (binary 101), res becomes a, square
	/// becomes a^4, and then res = a·a^4. A negative b computes a^|b| and then takes its reciprocal
	/// through mcdiv. b = 0 returns 1 + 0i.
	/// </summary>
	internal static void aez(ref num_val res, ref num_val a, int b)
	{
		res.rp = 1.0;
		res.ip = 0.0;
		int power = b;
		if (power != 0)
		{
			num_val square = new(a.rp, a.ip);
			bool inverse = false;
			if (power < 0)
			{
				inverse = true;
				// checked negation throws for int.MinValue; mcpwr never passes it because it
				// requires |exponent| < 2147483647.
				power = checked(-power);
			}
			while (true)
			{
				if ((power & 1) != 0)
				{
					double resReal = res.rp;
					double squareImag = square.ip;
					double resImag = res.ip;
					double squareReal = square.rp;
					double productImag = squareReal * resImag + squareImag * resReal;
					res.rp = squareReal * resReal - resImag * squareImag;
					res.ip = productImag;
				}
				// Exits before squaring, so no unused square is computed after the last bit.
				if (checked(power >>= 1) == 0)
				{
					break;
				}
				double real = square.rp;
				double imag = square.ip;
				double doubledImag = real * 2.0 * imag;
				square.rp = real * real - imag * imag;
				square.ip = doubledImag;
			}
			if (inverse)
			{
				num_val one = new(1.0);
				num_val divisor = new(res.rp, res.ip);
				mcdiv(ref res, ref one, ref divisor);
			}
		}
	}

	/// <summary>
	/// General complex power as exp(b · log a), using mclog, mcmult and mcexp in that order.
	/// </summary>
	internal static void afa(ref num_val res, ref num_val a, ref num_val b)
	{
		num_val logA = new();
		num_val product = new();
		mclog(ref logA, ref a);
		mcmult(ref product, ref logA, ref b);
		mcexp(ref res, ref product);
	}

	/// <summary>
	/// Complex power a^b. A real integer exponent within int range goes to aex, aey or aez
	/// depending on whether a is real, purely imaginary or general. A real non-integer exponent
	/// with a real base is handled directly for positive, zero and (exponent 0.5) negative bases.
	/// Everything else uses exp(b·log a).
	/// </summary>
	internal static void mcpwr(ref num_val res, ref num_val a, ref num_val b)
	{
		if (b.ip == 0.0)
		{
			double exponent = b.rp;
			// Both NaN and infinite exponents fail this test, so they fall through to the
			// non-integer branches.
			if (Math.Abs(exponent) < 2147483647.0 && (int)exponent == exponent)
			{
				int power = (int)exponent;
				double imag = a.ip;
				if (imag == 0.0)
				{
					aex(ref res, a.rp, power);
				}
				else if (a.rp == 0.0)
				{
					aey(ref res, imag, power);
				}
				else
				{
					aez(ref res, ref a, power);
				}
			}
			else if (a.ip == 0.0)
			{
				double real = a.rp;
				if (real > 0.0)
				{
					res.rp = Math.Pow(real, exponent);
					res.ip = 0.0;
				}
				else if (real == 0.0)
				{
					if (exponent > 0.0)
					{
						res.rp = 0.0;
						res.ip = 0.0;
					}
					else
					{
						if (exponent < 0.0)
						{
							RaiseNativeError("singularity"u8, ulong.MaxValue);
						}
						// True only for NaN; the NaN exponent is passed through as the result.
						if (exponent != exponent)
						{
							res.rp = exponent;
							res.ip = 0.0;
						}
					}
				}
				else if (exponent == 0.5)
				{
					// A negative base with exponent 0.5 gives a purely imaginary result: (-4)^0.5
					// = 2i.
					res.rp = 0.0;
					res.ip = Math.Sqrt(0.0 - a.rp);
				}
				else
				{
					afa(ref res, ref a, ref b);
				}
			}
			else
			{
				afa(ref res, ref a, ref b);
			}
		}
		else
		{
			afa(ref res, ref a, ref b);
		}
		// Applied after every path. Infinite parts also exceed 1e307 and raise "overflow"; NaN
		// parts do not.
		if (Math.Abs(res.rp) > 1E+307 || Math.Abs(res.ip) > 1E+307)
		{
			RaiseNativeError("overflow"u8, ulong.MaxValue);
		}
	}

	/// <summary>
	/// Raised for an element that is neither a NumVal nor a MatVal inside an object-holding matrix
	/// during imaginary-part extraction.
	/// </summary>
	internal static void afb()
	{
		RaiseNativeError("must be a scalar or a matrix"u8, 1uL);
	}

	/// <summary>
	/// Same error for real-part extraction.
	/// </summary>
	internal static void afc()
	{
		RaiseNativeError("must be a scalar or a matrix"u8, 1uL);
	}

	/// <summary>
	/// Imaginary part of a matrix. Object-holding matrices recurse through afh. A dense complex
	/// matrix copies its imaginary parts (afi), and a dense real matrix yields zeros (afl). The
	/// units are kept.
	/// </summary>
	internal static MatVal afd(MatVal mx)
	{
		MatVal matVal;
		if (mx.HasPtrs)
		{
			matVal = afh(mx);
		}
		else
		{
			Dim dim = mx.m_dim;
			matVal = ((mx.m_iarr == null) ? afl(mx) : afi(mx));
			matVal.m_dim = dim;
		}
		return matVal;
	}

	/// <summary>
	/// Imaginary part of a scalar as a real scalar with the same units.
	/// </summary>
	internal static NumVal afe(NumVal a)
	{
		NumVal numVal = new();
		numVal.m_dim = a.m_dim;
		ref num_val data = ref numVal.Data;
		data.rp = a.Data.ip;
		data.ip = 0.0;
		ref num_val value = ref numVal.Data;
		uint imagInfinite = (double.IsInfinity(value.ip) ? 1u : 0u);
		if (((double.IsInfinity(value.rp) ? 1u : 0u) | imagInfinite) != 0)
		{
			AppException.Raise("floating point error");
		}
		return numVal;
	}

	/// <summary>
	/// Real part of a matrix, with the same dispatch as afd: afj for object-holding matrices, afk
	/// for complex, afm for real.
	/// </summary>
	internal static MatVal aff(MatVal mx)
	{
		MatVal matVal;
		if (mx.HasPtrs)
		{
			matVal = afj(mx);
		}
		else
		{
			Dim dim = mx.m_dim;
			matVal = ((mx.m_iarr == null) ? afm(mx) : afk(mx));
			matVal.m_dim = dim;
		}
		return matVal;
	}

	/// <summary>
	/// Real part of a scalar as a real scalar with the same units.
	/// </summary>
	internal static NumVal afg(NumVal a)
	{
		NumVal numVal = new();
		numVal.m_dim = a.m_dim;
		ref num_val data = ref numVal.Data;
		data.rp = a.Data.rp;
		data.ip = 0.0;
		ref num_val value = ref numVal.Data;
		uint imagInfinite = (double.IsInfinity(value.ip) ? 1u : 0u);
		if (((double.IsInfinity(value.rp) ? 1u : 0u) | imagInfinite) != 0)
		{
			AppException.Raise("floating point error");
		}
		return numVal;
	}

	/// <summary>
	/// Walks the matrix column-major and maps each element: scalars through afe, nested matrices
	/// recursively through afd. On any other element it raises via afb and returns the partly
	/// filled matrix.
	/// </summary>
	internal static MatVal afh(MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		MatVal matVal = new(rows, cols);
		for (int column = 0; column < cols; column++)
		{
			for (int row = 0; row < rows; row++)
			{
				object element = x.GetAt(row, column);
				object value;
				if (element is NumVal number)
				{
					value = afe(number);
				}
				else if (element is MatVal nested)
				{
					value = afd(nested);
				}
				else
				{
					afb();
					return matVal;
				}
				matVal.SetAt(row, column, value);
			}
		}
		return matVal;
	}

	/// <summary>
	/// Strided column walk as in aet, storing each element's imaginary part into a dense real
	/// result.
	/// </summary>
	internal static MatVal afi(MatVal x)
	{
		int source;
		int rows = x.Data.m_rows;
		int count = checked(x.Data.m_cols * rows);
		double[] array;
		checked
		{
			array = new double[count - 1 + 1];
			if (count != 0)
			{
				double[] sourceReal = x.m_rarr;
				double[] sourceImag = x.m_iarr;
				uint target = 0u;
				int columnEnd = rows;
				source = x.m_offset;
				num_val part = default;
				num_val element = default;
				while (true)
				{
					element.rp = sourceReal[source];
					double imagPart = sourceImag[source];
					source++;
					element.ip = imagPart;
					part.rp = imagPart;
					part.ip = 0.0;
					uint imagInfinite = (double.IsInfinity(0.0) ? 1u : 0u);
					double value = part.rp;
					if (((double.IsInfinity(value) ? 1u : 0u) | imagInfinite) != 0)
					{
						AppException.Raise("floating point error");
					}
					array[target] = value;
					target = checked(target + 1u);
					if (target >= columnEnd)
					{
						if (target >= count)
						{
							break;
						}
						columnEnd += rows;
						source += checked(x.Data.m_anr - rows);
					}
				}
			}
			return new MatVal(array, null, rows, x.Data.m_cols);
		}
	}

	/// <summary>
	/// Real-part counterpart of afh, using afg and aff.
	/// </summary>
	internal static MatVal afj(MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		MatVal matVal = new(rows, cols);
		for (int column = 0; column < cols; column++)
		{
			for (int row = 0; row < rows; row++)
			{
				object element = x.GetAt(row, column);
				object value;
				if (element is NumVal number)
				{
					value = afg(number);
				}
				else if (element is MatVal nested)
				{
					value = aff(nested);
				}
				else
				{
					afc();
					return matVal;
				}
				matVal.SetAt(row, column, value);
			}
		}
		return matVal;
	}

	/// <summary>
	/// Strided column walk storing each element's real part into a dense real result.
	/// </summary>
	internal static MatVal afk(MatVal x)
	{
		int source;
		int rows = x.Data.m_rows;
		int count = checked(x.Data.m_cols * rows);
		double[] array;
		checked
		{
			array = new double[count - 1 + 1];
			if (count != 0)
			{
				double[] sourceReal = x.m_rarr;
				double[] sourceImag = x.m_iarr;
				uint target = 0u;
				int columnEnd = rows;
				source = x.m_offset;
				num_val part = default;
				num_val element = default;
				while (true)
				{
					element.rp = sourceReal[source];
					double imagPart = sourceImag[source];
					source++;
					element.ip = imagPart;
					part.rp = element.rp;
					part.ip = 0.0;
					uint imagInfinite = (double.IsInfinity(0.0) ? 1u : 0u);
					double value = part.rp;
					if (((double.IsInfinity(value) ? 1u : 0u) | imagInfinite) != 0)
					{
						AppException.Raise("floating point error");
					}
					array[target] = value;
					target = checked(target + 1u);
					if (target >= columnEnd)
					{
						if (target >= count)
						{
							break;
						}
						columnEnd += rows;
						source += checked(x.Data.m_anr - rows);
					}
				}
			}
			return new MatVal(array, null, rows, x.Data.m_cols);
		}
	}

	/// <summary>
	/// Builds a zero-filled real matrix of x's shape; x's data is never read.
	/// </summary>
	internal static MatVal afl(MatVal x)
	{
		int target;
		int rows = x.Data.m_rows;
		int count = checked(x.Data.m_cols * rows);
		double[] array;
		checked
		{
			array = new double[count - 1 + 1];
			if (count != 0)
			{
				target = 0;
				int columnEnd = rows;
				while (true)
				{
					if (double.IsInfinity(0.0))
					{
						AppException.Raise("floating point error");
					}
					array[target] = 0.0;
					target++;
					if (target >= columnEnd)
					{
						if (target >= count)
						{
							break;
						}
						columnEnd += rows;
					}
				}
			}
			return new MatVal(array, null, rows, x.Data.m_cols);
		}
	}

	/// <summary>
	/// Strided copy of the real data into a dense real matrix; any infinite value raises.
	/// </summary>
	internal static MatVal afm(MatVal x)
	{
		int source;
		int rows = x.Data.m_rows;
		int count = checked(x.Data.m_cols * rows);
		double[] array;
		checked
		{
			array = new double[count - 1 + 1];
			if (count != 0)
			{
				double[] sourceReal = x.m_rarr;
				uint target = 0u;
				int columnEnd = rows;
				source = x.m_offset;
				while (true)
				{
					double value = sourceReal[source];
					source++;
					if (double.IsInfinity(value))
					{
						AppException.Raise("floating point error");
					}
					array[target] = value;
					target = checked(target + 1u);
					if (target >= columnEnd)
					{
						if (target >= count)
						{
							break;
						}
						columnEnd += rows;
						source += checked(x.Data.m_anr - rows);
					}
				}
			}
			return new MatVal(array, null, rows, x.Data.m_cols);
		}
	}

	/// <summary>
	/// Rounds half away from zero by working on |x|: add 0.5, then floor. -2.5 gives 3.0, then -3,
	/// and 0.4 gives 0.9, then 0. Above 2^52 every double is already an integer, so the floor is
	/// skipped.
	/// </summary>
	internal static double mcround(double x)
	{
		int sign;
		if (x < 0.0)
		{
			sign = -1;
			x = 0.0 - x;
		}
		else
		{
			sign = 1;
		}
		x += 0.5;
		double rounded = ((x < 1.0) ? 0.0 : ((x > 4.503599627370495E+15) ? x : Math.Floor(x)));
		return sign * rounded;
	}

	/// <summary>
	/// b is the number of decimal places and must be an integer. Places below -307 return 0 and
	/// above 307 return a unchanged, which keeps Math.Pow(10, place) finite; otherwise b is rounded
	/// and converted with a checked cast.
	/// </summary>
	internal static double mcround(double a, double b)
	{
		if (!IsInteger(b))
		{
			RaiseNativeError("must be integer"u8, 2uL);
		}
		if (b < -307.0)
		{
			return 0.0;
		}
		if (b > 307.0)
		{
			return a;
		}
		return mcround(a, checked((int)mcround(b)));
	}

	/// <summary>
	/// Rounds both parts of a to b.rp places; b must be real.
	/// </summary>
	internal static void mcround(ref num_val res, ref num_val a, ref num_val b)
	{
		if (b.ip != 0.0)
		{
			RaiseNativeError("must be real"u8, 2uL);
		}
		res.rp = mcround(a.rp, b.rp);
		res.ip = mcround(a.ip, b.rp);
	}

	/// <summary>
	/// Positive places scale up, round and scale down: 3.14159 with 2 gives 314.159, then 314, then
	/// 3.14. Negative places round to a multiple of 10^-place: 1234 with -2 gives 12.34, then 12,
	/// then 1200. The sign is removed first and restored at the end.
	/// </summary>
	internal static double mcround(double r, int place)
	{
		int sign = 1;
		if (r < 0.0)
		{
			sign = -1;
			r = 0.0 - r;
		}
		if (place == 0)
		{
			return mcround(r) * sign;
		}
		if (place > 0)
		{
			// Such magnitudes have no fractional digits, and scaling them could overflow.
			if (r > 4.503599627370495E+15)
			{
				return sign * r;
			}
			double d = Math.Pow(10.0, place);
			return mcround(d * r) / d * sign;
		}
		double d2 = Math.Pow(10.0, -place);
		return mcround(r / d2) * d2 * sign;
	}

	/// <summary>
	/// Rounds r to the nearest multiple of |sig|. Below 1 it multiplies by the reciprocal instead
	/// of dividing: sig 0.25 with r 1.3 gives 5.2, then 5, then 1.25. Otherwise 17 with 5 gives
	/// 3.4, then 3, then 15.
	/// </summary>
	internal static double mcRound(double r, double sig)
	{
		sig = Math.Abs(sig);
		int sign;
		if (r < 0.0)
		{
			sign = -1;
			r = 0.0 - r;
		}
		else
		{
			sign = 1;
		}
		double rounded;
		if (sig < 1.0)
		{
			sig = 1.0 / sig;
			rounded = mcround(r * sig) / sig;
		}
		else
		{
			rounded = mcround(r / sig) * sig;
		}
		return sign * rounded;
	}

	/// <summary>
	/// Rounds both parts to a multiple of the real, nonzero step b.rp; a zero or complex step
	/// raises for argument 2.
	/// </summary>
	internal static void mcRound(ref num_val r, ref num_val a, ref num_val b)
	{
		if (b.ip != 0.0)
		{
			RaiseNativeError("must be real"u8, 2uL);
		}
		double step = b.rp;
		if (step == 0.0)
		{
			RaiseNativeError("must be nonzero"u8, 2uL);
		}
		r.rp = mcRound(a.rp, step);
		r.ip = mcRound(a.ip, b.rp);
	}

	/// <summary>
	/// Both this and afp raise the same message for the given argument number.
	/// </summary>
	internal static void afn(ulong i)
	{
		RaiseNativeError("must be a scalar or a vector"u8, i);
	}

	/// <summary>
	/// Identity mapping of an argument number, used by aft; afq does the same for afx.
	/// </summary>
	internal static ulong afo(ulong i)
	{
		return i;
	}

	internal static void afp(ulong i)
	{
		RaiseNativeError("must be a scalar or a vector"u8, i);
	}

	internal static ulong afq(ulong i)
	{
		return i;
	}

	/// <summary>
	/// Vector-vector round to a multiple: both must be single columns with equal row counts before
	/// agb runs.
	/// </summary>
	internal static MatVal afr(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			RaiseNativeError("must be vector"u8, 1uL);
		}
		if (b.Data.m_cols != 1)
		{
			RaiseNativeError("must be vector"u8, 2uL);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			RaiseNativeError("array size mismatch"u8, ulong.MaxValue);
		}
		return agb(a, b);
	}

	/// <summary>
	/// aga(1) is 2, so a non-column matrix here is reported as argument 2.
	/// </summary>
	internal static MatVal afs(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ulong argument = aga(1uL);
			RaiseNativeError("must be vector"u8, argument);
		}
		return agc(a, b);
	}

	/// <summary>
	/// afo(1) is 1, so a non-column matrix here is reported as argument 1.
	/// </summary>
	internal static MatVal aft(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ulong argument = afo(1uL);
			RaiseNativeError("must be vector"u8, argument);
		}
		return agd(a, b);
	}

	/// <summary>
	/// Scalar round to a multiple. Equal units are kept, otherwise Dim.Eq combines them. A result
	/// with an infinite part raises.
	/// </summary>
	internal static NumVal afu(NumVal a, NumVal b)
	{
		NumVal numVal = new();
		Dim bDim = b.m_dim;
		Dim aDim = a.m_dim;
		numVal.m_dim = ((aDim == bDim) ? aDim : Dim.Eq(aDim, bDim));
		mcRound(ref numVal.Data, ref a.Data, ref b.Data);
		ref num_val data = ref numVal.Data;
		uint realInfinite = (double.IsInfinity(data.rp) ? 1u : 0u);
		if (((double.IsInfinity(data.ip) ? 1u : 0u) | realInfinite) != 0)
		{
			AppException.Raise("floating point error");
		}
		return numVal;
	}

	internal static MatVal afv(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			RaiseNativeError("must be vector"u8, 1uL);
		}
		if (b.Data.m_cols != 1)
		{
			RaiseNativeError("must be vector"u8, 2uL);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			RaiseNativeError("array size mismatch"u8, ulong.MaxValue);
		}
		return age(a, b);
	}

	/// <summary>
	/// afz(1) is 2, so the error names argument 2.
	/// </summary>
	internal static MatVal afw(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ulong argument = afz(1uL);
			RaiseNativeError("must be vector"u8, argument);
		}
		return agf(a, b);
	}

	/// <summary>
	/// afq(1) is 1, so the error names argument 1.
	/// </summary>
	internal static MatVal afx(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ulong argument = afq(1uL);
			RaiseNativeError("must be vector"u8, argument);
		}
		return agg(a, b);
	}

	/// <summary>
	/// Scalar round to places. a's units go through Dim.Id with argument 1 and the return value is
	/// dropped. The result takes b's units when they are identity, otherwise whatever Dim.Id(bDim,
	/// 2) returns.
	/// </summary>
	internal static NumVal afy(NumVal a, NumVal b)
	{
		NumVal numVal = new();
		Dim bDim = b.m_dim;
		Dim aDim = a.m_dim;
		if (aDim != Dim.identity)
		{
			Dim.Id(aDim, 1u);
		}
		if (bDim == Dim.identity)
		{
			numVal.m_dim = bDim;
		}
		else
		{
			numVal.m_dim = Dim.Id(bDim, 2u);
		}
		mcround(ref numVal.Data, ref a.Data, ref b.Data);
		ref num_val data = ref numVal.Data;
		uint realInfinite = (double.IsInfinity(data.rp) ? 1u : 0u);
		if (((double.IsInfinity(data.ip) ? 1u : 0u) | realInfinite) != 0)
		{
			AppException.Raise("floating point error");
		}
		return numVal;
	}

	/// <summary>
	/// 3 - i swaps argument numbers 1 and 2; aga does the same.
	/// </summary>
	internal static ulong afz(ulong i)
	{
		return 3uL - i;
	}

	internal static ulong aga(ulong i)
	{
		return 3uL - i;
	}

	/// <summary>
	/// For dense operands it chooses one of four kernels by which operands carry imaginary arrays,
	/// and sets the combined units afterwards. If either operand holds objects, it goes to agi.
	/// </summary>
	internal static MatVal agb(MatVal a, MatVal b)
	{
		if (!a.HasPtrs && !b.HasPtrs)
		{
			Dim bDim = b.m_dim;
			Dim aDim = a.m_dim;
			Dim dim = ((aDim == bDim) ? aDim : Dim.Eq(aDim, bDim));
			MatVal matVal = ((a.m_iarr != null) ? ((b.m_iarr != null) ? RoundToMultipleComplexComplexMatrices(a, b) : RoundToMultipleComplexRealMatrices(a, b)) : ((b.m_iarr != null) ? RoundToMultipleRealComplexMatrices(a, b) : RoundToMultipleRealRealMatrices(a, b)));
			matVal.m_dim = dim;
			return matVal;
		}
		return agi(a, b);
	}

	internal static MatVal agc(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return agm(a, b);
		}
		Dim bDim = b.m_dim;
		Dim aDim = a.m_dim;
		Dim dim = ((bDim == aDim) ? bDim : Dim.Eq(bDim, aDim));
		// A complex matrix uses one kernel whatever b is; a real matrix chooses by whether the
		// scalar has a nonzero imaginary part. Units here are combined with b's first.
		MatVal matVal = ((a.m_iarr != null) ? RoundToMultipleScalarComplexMatrix(a, ref b.Data) : ((!(b.Data.ip == 0.0)) ? RoundToMultipleComplexScalarRealMatrix(a, ref b.Data) : RoundToMultipleRealScalarRealMatrix(a, ref b.Data)));
		matVal.m_dim = dim;
		return matVal;
	}

	internal static MatVal agd(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return agp(a, b);
		}
		Dim bDim = b.m_dim;
		Dim aDim = a.m_dim;
		Dim dim = ((aDim == bDim) ? aDim : Dim.Eq(aDim, bDim));
		// Same selection as agc but with the matrix-first kernels, and units combined with a's
		// first.
		MatVal matVal = ((a.m_iarr != null) ? RoundToMultipleComplexMatrixScalar(a, ref b.Data) : ((!(b.Data.ip == 0.0)) ? RoundToMultipleRealMatrixComplexScalar(a, ref b.Data) : RoundToMultipleRealMatrixRealScalar(a, ref b.Data)));
		matVal.m_dim = dim;
		return matVal;
	}
}
