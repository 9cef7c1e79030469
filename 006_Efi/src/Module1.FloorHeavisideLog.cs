/*
 * Applies element-wise numeric functions to scalars (NumVal) and matrices (MatVal): a unit step, a
 * natural logarithm, a logarithm that maps zero to -1E+307, a logarithm to a given base, and two
 * binary operations handed to mcFloor*, Floor* and FloorFuzzy* kernels. Each function is built in
 * layers. A num_val kernel works by reference. A NumVal wrapper sets the unit and raises "floating
 * point error" when a part is infinite. A matrix entry either sends flat data to a real or complex
 * kernel or, when HasPtrs is set, walks the cells and applies the scalar or column-vector form to
 * each one. Argument positions 1 and 2 are passed with each error, and SwappedArgIndex flips them
 * on paths where the matrix holds the bases.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Lorrevex;
using Mpl.Run;

internal partial class Module1
{
	/// <summary>
	/// Both operands must be single columns of equal height before FloorMatrices runs; a shape
	/// failure gives bp position 1 or 2, and a height mismatch gives it 18446744073709551615.
	/// </summary>
	internal unsafe static MatVal FloorVectors(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1U)
		{
			Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("must be vector")), 1UL);
		}
		if (b.Data.m_cols != 1U)
		{
			Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("must be vector")), 2UL);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("array size mismatch")), 18446744073709551615UL);
		}
		return Module1.FloorMatrices(a, b);
	}

	/// <summary>
	/// The result unit is a's when both units match, otherwise whatever Dim.Eq returns; the global
	/// RuntimeOptions.strict_comparisons flag is read on every call to choose the strict or fuzzy
	/// kernel.
	/// </summary>
	internal unsafe static NumVal FloorScalars(NumVal a, NumVal b)
	{
		NumVal numVal = new NumVal();
		numVal.m_dim = ((a.m_dim == b.m_dim) ? a.m_dim : Dim.Eq(a.m_dim, b.m_dim));
		if (RuntimeOptions.strict_comparisons)
		{
			Module1.mcFloorStrict(ref numVal.Data, ref a.Data, ref b.Data);
		}
		else
		{
			Module1.mcFloorFuzzy(ref numVal.Data, ref a.Data, ref b.Data);
		}
		num_val data = numVal.Data;
		// An infinite real or imaginary part in the result raises a floating point error instead
		// of being returned.
		if (double.IsInfinity(data.rp) || double.IsInfinity(data.ip))
		{
			AppException.Raise("floating point error");
		}
		return numVal;
	}

	/// <summary>
	/// Flat operands (neither HasPtrs) go to one of four FloorFuzzy* kernels, chosen by which sides
	/// have an imaginary array, since a null m_iarr marks a real matrix; the fuzzy kernels are used
	/// whatever RuntimeOptions.strict_comparisons says.
	/// </summary>
	internal unsafe static MatVal PairedMatrices(MatVal a, MatVal b)
	{
		if (!a.HasPtrs && !b.HasPtrs)
		{
			// The unit is settled first and written onto the kernel's result at the end; the
			// PairedNested path does not do this.
			Dim dim = ((a.m_dim == b.m_dim) ? a.m_dim : Dim.Eq(a.m_dim, b.m_dim));
			MatVal matVal;
			if (a.m_iarr == null)
			{
				MatVal matVal2;
				if (b.m_iarr == null)
				{
					matVal2 = Module1.FloorFuzzyRealRealMatrices(a, b);
				}
				else
				{
					matVal2 = Module1.FloorFuzzyRealComplexMatricesSwappedInner(a, b);
				}
				matVal = matVal2;
			}
			else
			{
				MatVal matVal3;
				if (b.m_iarr == null)
				{
					matVal3 = Module1.FloorFuzzyComplexRealMatricesSwappedInner(a, b);
				}
				else
				{
					matVal3 = Module1.FloorFuzzyComplexComplexMatricesSwappedInner(a, b);
				}
				matVal = matVal3;
			}
			matVal.m_dim = dim;
			return matVal;
		}
		return Module1.PairedNested(a, b);
	}

	/// <summary>
	/// Same four-way dispatch as PairedMatrices but to the Floor* kernels, with FloorNested as the
	/// fallback when either operand holds pointers.
	/// </summary>
	internal unsafe static MatVal FloorMatrices(MatVal a, MatVal b)
	{
		if (!a.HasPtrs && !b.HasPtrs)
		{
			Dim dim = ((a.m_dim == b.m_dim) ? a.m_dim : Dim.Eq(a.m_dim, b.m_dim));
			MatVal matVal;
			if (a.m_iarr == null)
			{
				MatVal matVal2;
				if (b.m_iarr == null)
				{
					matVal2 = Module1.FloorRealRealMatrices(a, b);
				}
				else
				{
					matVal2 = Module1.FloorRealComplexMatricesSwappedInner(a, b);
				}
				matVal = matVal2;
			}
			else
			{
				MatVal matVal3;
				if (b.m_iarr == null)
				{
					matVal3 = Module1.FloorComplexRealMatricesSwappedInner(a, b);
				}
				else
				{
					matVal3 = Module1.FloorComplexComplexMatricesSwappedInner(a, b);
				}
				matVal = matVal3;
			}
			matVal.m_dim = dim;
			return matVal;
		}
		return Module1.FloorNested(a, b);
	}

	/// <summary>
	/// Walks the cells in column-major order, using a's shape for the result and reading b at the
	/// same positions; scalar pairs go to xz, scalar-matrix pairs to ur with the matrix first,
	/// matrix-scalar pairs to wy and matrix pairs to xy.
	/// </summary>
	internal unsafe static MatVal PairedNested(MatVal a, MatVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		MatVal matVal = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object right = b.GetAt(row, col);
				object left = a.GetAt(row, col);
				object result;
				NumVal leftNum = left as NumVal;
				if (leftNum != null)
				{
					NumVal rightNum = right as NumVal;
					if (rightNum != null)
					{
						result = Module1.xz(leftNum, rightNum);
					}
					else
					{
						MatVal rightMat = right as MatVal;
						if (rightMat == null)
						{
							// A cell that is neither NumVal nor MatVal passes its position (2 for
							// b, 1 for a) through xa to xw, and the walk ends, returning the
							// result as filled so far.
							Module1.xw(Module1.xa(2UL));
							return matVal;
						}
						result = Module1.ur(rightMat, leftNum);
					}
				}
				else
				{
					MatVal leftMat = left as MatVal;
					if (leftMat == null)
					{
						Module1.xw(Module1.xa(1UL));
						return matVal;
					}
					NumVal rightNum = right as NumVal;
					if (rightNum != null)
					{
						result = Module1.wy(leftMat, rightNum);
					}
					else
					{
						MatVal rightMat = right as MatVal;
						if (rightMat == null)
						{
							Module1.xw(Module1.xa(2UL));
							return matVal;
						}
						result = Module1.xy(leftMat, rightMat);
					}
				}
				matVal.SetAt(row, col, result);
			}
		}
		return matVal;
	}

	/// <summary>
	/// Same cell walk as PairedNested, but scalar pairs use FloorScalars and matrix pairs
	/// FloorVectors, so nested matrix cells must be columns of equal height; mixed pairs go to ux
	/// (matrix first) and wv.
	/// </summary>
	internal unsafe static MatVal FloorNested(MatVal a, MatVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		MatVal matVal = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object right = b.GetAt(row, col);
				object left = a.GetAt(row, col);
				object result;
				NumVal leftNum = left as NumVal;
				if (leftNum != null)
				{
					NumVal rightNum = right as NumVal;
					if (rightNum != null)
					{
						result = Module1.FloorScalars(leftNum, rightNum);
					}
					else
					{
						MatVal rightMat = right as MatVal;
						if (rightMat == null)
						{
							Module1.xx(Module1.xb(2UL));
							return matVal;
						}
						result = Module1.ux(rightMat, leftNum);
					}
				}
				else
				{
					MatVal leftMat = left as MatVal;
					if (leftMat == null)
					{
						Module1.xx(Module1.xb(1UL));
						return matVal;
					}
					NumVal rightNum = right as NumVal;
					if (rightNum != null)
					{
						result = Module1.wv(leftMat, rightNum);
					}
					else
					{
						MatVal rightMat = right as MatVal;
						if (rightMat == null)
						{
							Module1.xx(Module1.xb(2UL));
							return matVal;
						}
						result = Module1.FloorVectors(leftMat, rightMat);
					}
				}
				matVal.SetAt(row, col, result);
			}
		}
		return matVal;
	}

	/// <summary>
	/// Writes a real step value: 1 for a positive real part, 0 for a negative one, else 0.5. The
	/// last case takes 0.0, -0.0 and NaN, because NaN fails both comparisons. A nonzero imaginary
	/// part is first handed to bp as argument 1.
	/// </summary>
	internal static unsafe void mcheaviside(ref num_val res, ref num_val a)
	{
		double rp = a.rp;
		if (a.ip != 0.0)
		{
			Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("must be real")), 1UL);
		}
		if (rp > 0.0)
		{
			res.rp = 1.0;
			res.ip = 0.0;
			return;
		}
		if (rp < 0.0)
		{
			res.rp = 0.0;
			res.ip = 0.0;
			return;
		}
		res.rp = 0.5;
		res.ip = 0.0;
	}

	internal unsafe static void HeavisideArgError()
	{
		Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("must be a scalar or a vector")), 1UL);
	}

	/// <summary>
	/// Only single-column matrices pass on to HeavisideMatrix; a wider one is reported as argument
	/// 1.
	/// </summary>
	internal unsafe static MatVal HeavisideVector(MatVal mx)
	{
		if (mx.Data.m_cols != 1U)
		{
			Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("must be vector")), 1UL);
		}
		return Module1.HeavisideMatrix(mx);
	}

	/// <summary>
	/// The result is Dim.identity whatever unit a carries.
	/// </summary>
	internal unsafe static NumVal HeavisideScalar(NumVal a)
	{
		NumVal numVal = new NumVal();
		numVal.m_dim = Dim.identity;
		Module1.mcheaviside(ref numVal.Data, ref a.Data);
		num_val data = numVal.Data;
		if (double.IsInfinity(data.rp) || double.IsInfinity(data.ip))
		{
			AppException.Raise("floating point error");
		}
		return numVal;
	}

	/// <summary>
	/// Only the flat path has its result stamped Dim.identity here; pointer-holding matrices are
	/// left to HeavisideNested.
	/// </summary>
	internal unsafe static MatVal HeavisideMatrix(MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return Module1.HeavisideNested(mx);
		}
		MatVal matVal;
		if (mx.m_iarr == null)
		{
			matVal = Module1.HeavisideReal(mx);
		}
		else
		{
			matVal = Module1.HeavisideComplex(mx);
		}
		matVal.m_dim = Dim.identity;
		return matVal;
	}

	/// <summary>
	/// Builds a result of the same shape, using the scalar form for NumVal cells and the column
	/// form for MatVal cells; any other cell calls HeavisideArgError and returns the partial
	/// result.
	/// </summary>
	internal unsafe static MatVal HeavisideNested(MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		MatVal matVal = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object element = x.GetAt(row, col);
				object result;
				NumVal numVal = element as NumVal;
				if (numVal != null)
				{
					result = Module1.HeavisideScalar(numVal);
				}
				else
				{
					MatVal matVal2 = element as MatVal;
					if (matVal2 == null)
					{
						Module1.HeavisideArgError();
						return matVal;
					}
					result = Module1.HeavisideVector(matVal2);
				}
				matVal.SetAt(row, col, result);
			}
		}
		return matVal;
	}

	/// <summary>
	/// Reads column-major storage that starts at m_offset with leading dimension m_anr and writes a
	/// packed rows-by-cols result. num2 is the packed index, num3 is the packed index where the
	/// current column ends, and num4 is the source index. Example: rows 2, cols 3, m_anr 5 and
	/// m_offset 1 read source 1,2, then 6,7, then 11,12.
	/// </summary>
	internal unsafe static MatVal HeavisideComplex(MatVal x)
	{
		int rows = x.Data.m_rows;
		int num = x.Data.m_cols * rows;
		double[] array = null;
		double[] array2 = new double[num];
		// With no elements the loop is skipped, because the loop reads an element before it tests
		// whether any are left.
		if (num != 0)
		{
			double[] rarr = x.m_rarr;
			double[] iarr = x.m_iarr;
			int num2 = 0;
			int num3 = rows;
			int num4 = x.m_offset;
			for (;;)
			{
				num_val data = default(num_val);
				data.rp = rarr[num4];
				double num5 = iarr[num4];
				num4++;
				data.ip = num5;
				num_val numVal = default(num_val);
				Module1.mcheaviside(ref numVal, ref data);
				if (double.IsInfinity(numVal.ip) || double.IsInfinity(numVal.rp))
				{
					AppException.Raise("floating point error");
				}
				// The imaginary output is allocated only at the first nonzero imaginary part;
				// while it stays null, the returned matrix is real under the m_iarr == null test
				// that the dispatchers use.
				array2[num2] = numVal.rp;
				double ip = numVal.ip;
				if (ip != 0.0)
				{
					if (array == null)
					{
						array = new double[num];
					}
					array[num2] = ip;
				}
				num2++;
				if (num2 >= num3)
				{
					if (num2 >= num)
					{
						break;
					}
					// At the end of a column, move the boundary on by rows and skip the m_anr -
					// rows stored entries between this column's end and the next column's start.
					num3 += rows;
					num4 += x.Data.m_anr - rows;
				}
			}
		}
		// The column count is taken from x, so an input with no rows keeps its columns.
		return new MatVal(array2, array, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Same strided walk as HeavisideComplex over the real array only, with the step rule written
	/// inline; the result is built without an imaginary array.
	/// </summary>
	internal unsafe static MatVal HeavisideReal(MatVal x)
	{
		int rows = x.Data.m_rows;
		int num = x.Data.m_cols * rows;
		double[] array = new double[num];
		if (num != 0)
		{
			double[] rarr = x.m_rarr;
			int num2 = 0;
			int num3 = rows;
			int num4 = x.m_offset;
			for (;;)
			{
				double num5 = rarr[num4];
				num4++;
				double num6;
				if (num5 > 0.0)
				{
					num6 = 1.0;
				}
				else if (num5 < 0.0)
				{
					num6 = 0.0;
				}
				else
				{
					num6 = 0.5;
				}
				if (double.IsInfinity(num6))
				{
					AppException.Raise("floating point error");
				}
				array[num2] = num6;
				num2++;
				if (num2 >= num3)
				{
					if (num2 >= num)
					{
						break;
					}
					num3 += rows;
					num4 += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(array, null, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Computes the log of a to base b. A zero a goes to bp as argument 1. The base must be real,
	/// greater than 0 and not 1, or it is reported as an invalid base on argument 2; a NaN base
	/// passes, since both tests are false for NaN.
	/// </summary>
	internal unsafe static void mclogb(ref num_val res, ref num_val a, ref num_val b)
	{
		if (a.ip == 0.0 && a.rp == 0.0)
		{
			Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("domain error")), 1UL);
		}
		if (b.ip == 0.0)
		{
			double rp = b.rp;
			if (!(rp <= 0.0) && rp != 1.0)
			{
				if (a.ip == 0.0)
				{
					double rp2 = a.rp;
					if (rp2 > 0.0)
					{
						// A real positive a stays real through a quotient of base-10 logs: a = 8,
						// b = 2 gives 0.90309 / 0.30103 = 3.
						res.rp = Math.Log10(rp2) / Math.Log10(b.rp);
						res.ip = 0.0;
						return;
					}
				}
				// Any other a takes the complex natural log and divides both parts by ln b; e.g. a
				// = -8, b = 2 gives a real part of ln 8 / ln 2 = 3.
				Module1.mclog(ref res, ref a);
				double num = Math.Log(b.rp);
				res.rp /= num;
				res.ip /= num;
				return;
			}
		}
		Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("Invalid base")), 2UL);
	}

	/// <summary>
	/// Unlike mclog, an exact zero does not reach bp; it yields the finite -1E+307 with a zero
	/// imaginary part, which also passes the callers' infinity checks.
	/// </summary>
	internal unsafe static void mclog0(ref num_val res, ref num_val a)
	{
		if (a.ip == 0.0 && a.rp == 0.0)
		{
			res.rp = -1E+307;
			res.ip = 0.0;
			return;
		}
		Module1.mclog(ref res, ref a);
	}

	/// <summary>
	/// Natural logarithm: ln|a| is the real part and RealAtan2(a.ip, a.rp) the imaginary part. A zero
	/// magnitude is reported as a domain error on argument 1.
	/// </summary>
	internal unsafe static void mclog(ref num_val res, ref num_val a)
	{
		// mcabs writes the magnitude into a scratch num_val, and only its real part is used.
		num_val num = default(num_val);
		Module1.mcabs(ref num, ref a);
		double rp = num.rp;
		if (rp == 0.0)
		{
			Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("domain error")), 1UL);
		}
		res.rp = Math.Log(rp);
		res.ip = Module1.RealAtan2(a.ip, a.rp);
	}

	/// <summary>
	/// Shared cell-type error for the logb walks; the position comes from ArgIndex or
	/// SwappedArgIndex.
	/// </summary>
	internal unsafe static void ScalarOrVectorError(ulong i)
	{
		Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("must be a scalar or a vector")), i);
	}

	/// <summary>
	/// Keeps an argument position unchanged; it is the counterpart of SwappedArgIndex on paths
	/// where the arguments keep their order.
	/// </summary>
	internal static ulong ArgIndex(ulong i)
	{
		return i;
	}

	internal unsafe static void LogArgError()
	{
		Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("must be a scalar or a vector")), 1UL);
	}

	internal unsafe static void Log0ArgError()
	{
		Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("must be a scalar or a vector")), 1UL);
	}

	/// <summary>
	/// a (values) is checked as argument 1 and b (bases) as argument 2, and both must be columns of
	/// equal height.
	/// </summary>
	internal unsafe static MatVal LogbVectors(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1U)
		{
			Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("must be vector")), 1UL);
		}
		if (b.Data.m_cols != 1U)
		{
			Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("must be vector")), 2UL);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("array size mismatch")), 18446744073709551615UL);
		}
		return Module1.LogbMatrices(a, b);
	}

	/// <summary>
	/// The matrix holds the bases and b is the value, so a wrong shape is reported through
	/// SwappedArgIndex(1), which is 2.
	/// </summary>
	internal unsafe static MatVal LogbVectorBase(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1U)
		{
			ulong num = Module1.SwappedArgIndex(1UL);
			Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("must be vector")), num);
		}
		return Module1.LogbMatrixBase(a, b);
	}

	/// <summary>
	/// The matrix holds the values and b is the base, so a wrong shape keeps position 1.
	/// </summary>
	internal unsafe static MatVal LogbVectorValue(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1U)
		{
			ulong num = Module1.ArgIndex(1UL);
			Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("must be vector")), num);
		}
		return Module1.LogbMatrixValue(a, b);
	}

	/// <summary>
	/// a is the value and b is the base, as in mclogb; DimensionlessResult gets the base's unit
	/// first.
	/// </summary>
	internal unsafe static NumVal LogbScalars(NumVal a, NumVal b)
	{
		NumVal numVal = new NumVal();
		numVal.m_dim = Module1.DimensionlessResult(b.m_dim, a.m_dim);
		Module1.mclogb(ref numVal.Data, ref a.Data, ref b.Data);
		num_val data = numVal.Data;
		if (double.IsInfinity(data.rp) || double.IsInfinity(data.ip))
		{
			AppException.Raise("floating point error");
		}
		return numVal;
	}

	internal unsafe static MatVal LogVector(MatVal mx)
	{
		if (mx.Data.m_cols != 1U)
		{
			Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("must be vector")), 1UL);
		}
		return Module1.LogMatrix(mx);
	}

	/// <summary>
	/// A dimensionless input keeps its unit; any other unit goes through Dim.Id with 1U.
	/// </summary>
	internal unsafe static NumVal LogScalar(NumVal a)
	{
		NumVal numVal = new NumVal();
		numVal.m_dim = ((a.m_dim == Dim.identity) ? a.m_dim : Dim.Id(a.m_dim, 1U));
		Module1.mclog(ref numVal.Data, ref a.Data);
		num_val data = numVal.Data;
		if (double.IsInfinity(data.rp) || double.IsInfinity(data.ip))
		{
			AppException.Raise("floating point error");
		}
		return numVal;
	}

	internal unsafe static MatVal Log0Vector(MatVal mx)
	{
		if (mx.Data.m_cols != 1U)
		{
			Module1.bp((sbyte*)((void*)Marshal.StringToHGlobalAnsi("must be vector")), 1UL);
		}
		return Module1.Log0Matrix(mx);
	}

	/// <summary>
	/// Same unit rule as LogScalar, but zero maps to -1E+307 through mclog0 instead of reaching bp.
	/// </summary>
	internal unsafe static NumVal Log0Scalar(NumVal a)
	{
		NumVal numVal = new NumVal();
		numVal.m_dim = ((a.m_dim == Dim.identity) ? a.m_dim : Dim.Id(a.m_dim, 1U));
		Module1.mclog0(ref numVal.Data, ref a.Data);
		num_val data = numVal.Data;
		if (double.IsInfinity(data.rp) || double.IsInfinity(data.ip))
		{
			AppException.Raise("floating point error");
		}
		return numVal;
	}

	/// <summary>
	/// Maps position 1 to 2 and 2 to 1 (3 - i), so errors on base-matrix paths still name the base
	/// as argument 2.
	/// </summary>
	internal static ulong SwappedArgIndex(ulong i)
	{
		return 3UL - i;
	}

	/// <summary>
	/// a holds the values and b the bases; flat operands choose among four kernels by their
	/// imaginary arrays, and pointer-holding ones go to LogbNested, where no unit is set at this
	/// level.
	/// </summary>
	internal unsafe static MatVal LogbMatrices(MatVal a, MatVal b)
	{
		if (!a.HasPtrs && !b.HasPtrs)
		{
			Dim dim = Module1.DimensionlessResult(b.m_dim, a.m_dim);
			MatVal matVal;
			if (a.m_iarr == null)
			{
				MatVal matVal2;
				if (b.m_iarr == null)
				{
					matVal2 = Module1.LogbRealRealMatrices(a, b);
				}
				else
				{
					matVal2 = Module1.LogbRealComplexMatrices(a, b);
				}
				matVal = matVal2;
			}
			else
			{
				MatVal matVal3;
				if (b.m_iarr == null)
				{
					matVal3 = Module1.LogbComplexRealMatrices(a, b);
				}
				else
				{
					matVal3 = Module1.LogbComplexComplexMatrices(a, b);
				}
				matVal = matVal3;
			}
			matVal.m_dim = dim;
			return matVal;
		}
		return Module1.LogbNested(a, b);
	}

	/// <summary>
	/// a is a matrix of bases and b is a scalar value. For a real matrix, a scalar with a zero
	/// imaginary part selects the all-real kernel; a complex matrix has one kernel whatever b is.
	/// </summary>
	internal unsafe static MatVal LogbMatrixBase(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return Module1.LogbNestedBase(a, b);
		}
		Dim dim = Module1.DimensionlessResult(a.m_dim, b.m_dim);
		MatVal matVal;
		if (a.m_iarr == null)
		{
			MatVal matVal2;
			if (b.Data.ip == 0.0)
			{
				matVal2 = Module1.LogbRealScalarRealMatrix(a, ref b.Data);
			}
			else
			{
				matVal2 = Module1.LogbComplexScalarRealMatrix(a, ref b.Data);
			}
			matVal = matVal2;
		}
		else
		{
			matVal = Module1.LogbScalarComplexMatrix(a, ref b.Data);
		}
		matVal.m_dim = dim;
		return matVal;
	}

	/// <summary>
	/// Mirror of LogbMatrixBase, with a holding the values and b the base; the unit call again puts
	/// the base first.
	/// </summary>
	internal unsafe static MatVal LogbMatrixValue(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return Module1.LogbNestedValue(a, b);
		}
		Dim dim = Module1.DimensionlessResult(b.m_dim, a.m_dim);
		MatVal matVal2;
		if (a.m_iarr == null)
		{
			MatVal matVal3;
			if (b.Data.ip == 0.0)
			{
				matVal3 = Module1.LogbRealMatrixRealScalar(a, ref b.Data);
			}
			else
			{
				matVal3 = Module1.LogbRealMatrixComplexScalar(a, ref b.Data);
			}
			matVal2 = matVal3;
		}
		else
		{
			matVal2 = Module1.LogbComplexMatrixScalar(a, ref b.Data);
		}
		matVal2.m_dim = dim;
		return matVal2;
	}

	/// <summary>
	/// Flat matrices go to the real or complex log kernel, and the unit rule from LogScalar is
	/// applied only on that path.
	/// </summary>
	internal unsafe static MatVal LogMatrix(MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return Module1.LogNested(mx);
		}
		Dim dim = ((mx.m_dim == Dim.identity) ? mx.m_dim : Dim.Id(mx.m_dim, 1U));
		MatVal matVal;
		if (mx.m_iarr == null)
		{
			matVal = Module1.LogRealMatrix(mx);
		}
		else
		{
			matVal = Module1.LogComplex(mx);
		}
		matVal.m_dim = dim;
		return matVal;
	}

	internal unsafe static MatVal Log0Matrix(MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return Module1.Log0Nested(mx);
		}
		Dim dim = ((mx.m_dim == Dim.identity) ? mx.m_dim : Dim.Id(mx.m_dim, 1U));
		MatVal matVal;
		if (mx.m_iarr == null)
		{
			matVal = Module1.Log0RealMatrix(mx);
		}
		else
		{
			matVal = Module1.Log0ComplexMatrix(mx);
		}
		matVal.m_dim = dim;
		return matVal;
	}

	/// <summary>
	/// The returned unit depends only on a: it is a unchanged when a is dimensionless, else
	/// Dim.Id(a, 2U). Every caller passes the base's unit as a and the value's unit as b.
	/// </summary>
	internal unsafe static Dim DimensionlessResult(Dim a, Dim b)
	{
		Dim result;
		if (b != Dim.identity)
		{
			Dim.Id(b, 1U);
		}
		result = ((a == Dim.identity) ? a : Dim.Id(a, 2U));
		return result;
	}

	/// <summary>
	/// Pairs the cells of a (values) with those of b (bases): scalar pairs use LogbScalars, a
	/// scalar value with a column of bases uses LogbVectorBase (column first), a column of values
	/// with a scalar base uses LogbVectorValue, and two columns use LogbVectors.
	/// </summary>
	internal unsafe static MatVal LogbNested(MatVal a, MatVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		MatVal matVal = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object right = b.GetAt(row, col);
				object left = a.GetAt(row, col);
				object result;
				NumVal leftNum = left as NumVal;
				if (leftNum != null)
				{
					NumVal rightNum = right as NumVal;
					if (rightNum != null)
					{
						result = Module1.LogbScalars(leftNum, rightNum);
					}
					else
					{
						MatVal rightMat = right as MatVal;
						if (rightMat == null)
						{
							Module1.ScalarOrVectorError(Module1.ArgIndex(2UL));
							return matVal;
						}
						result = Module1.LogbVectorBase(rightMat, leftNum);
					}
				}
				else
				{
					MatVal leftMat = left as MatVal;
					if (leftMat == null)
					{
						Module1.ScalarOrVectorError(Module1.ArgIndex(1UL));
						return matVal;
					}
					NumVal rightNum = right as NumVal;
					if (rightNum != null)
					{
						result = Module1.LogbVectorValue(leftMat, rightNum);
					}
					else
					{
						MatVal rightMat = right as MatVal;
						if (rightMat == null)
						{
							Module1.ScalarOrVectorError(Module1.ArgIndex(2UL));
							return matVal;
						}
						result = Module1.LogbVectors(leftMat, rightMat);
					}
				}
				matVal.SetAt(row, col, result);
			}
		}
		return matVal;
	}

	/// <summary>
	/// Walks a matrix of bases against one scalar value, boxed once into operand; NumVal cells go
	/// to LogbScalarsSwapped with the base first, and column cells go to LogbVectorBase. Positions
	/// are flipped, so a bad cell in a is reported as 2.
	/// </summary>
	internal unsafe static MatVal LogbNestedBase(MatVal a, NumVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		MatVal matVal = new MatVal(rows, cols);
		object operand = b;
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object element = a.GetAt(row, col);
				object result;
				NumVal elementNum = element as NumVal;
				if (elementNum != null)
				{
					NumVal operandNum = operand as NumVal;
					if (operandNum != null)
					{
						result = Module1.LogbScalarsSwapped(elementNum, operandNum);
					}
					else
					{
						MatVal operandMat = operand as MatVal;
						if (operandMat == null)
						{
							Module1.ScalarOrVectorError(Module1.SwappedArgIndex(2UL));
							return matVal;
						}
						result = Module1.LogbVectorValue(operandMat, elementNum);
					}
				}
				else
				{
					MatVal elementMat = element as MatVal;
					if (elementMat == null)
					{
						Module1.ScalarOrVectorError(Module1.SwappedArgIndex(1UL));
						return matVal;
					}
					NumVal operandNum = operand as NumVal;
					if (operandNum != null)
					{
						result = Module1.LogbVectorBase(elementMat, operandNum);
					}
					else
					{
						MatVal operandMat = operand as MatVal;
						if (operandMat == null)
						{
							Module1.ScalarOrVectorError(Module1.SwappedArgIndex(2UL));
							return matVal;
						}
						result = Module1.LogbVectorsSwapped(elementMat, operandMat);
					}
				}
				matVal.SetAt(row, col, result);
			}
		}
		return matVal;
	}

	/// <summary>
	/// Walks a matrix of values against a scalar base: NumVal cells use LogbScalars, column cells
	/// use LogbVectorValue, and error positions are not flipped.
	/// </summary>
	internal unsafe static MatVal LogbNestedValue(MatVal a, NumVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		MatVal matVal = new MatVal(rows, cols);
		object operand = b;
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object element = a.GetAt(row, col);
				object result;
				NumVal elementNum = element as NumVal;
				if (elementNum != null)
				{
					NumVal operandNum = operand as NumVal;
					if (operandNum != null)
					{
						result = Module1.LogbScalars(elementNum, operandNum);
					}
					else
					{
						MatVal operandMat = operand as MatVal;
						if (operandMat == null)
						{
							Module1.ScalarOrVectorError(Module1.ArgIndex(2UL));
							return matVal;
						}
						result = Module1.LogbVectorBase(operandMat, elementNum);
					}
				}
				else
				{
					MatVal elementMat = element as MatVal;
					if (elementMat == null)
					{
						Module1.ScalarOrVectorError(Module1.ArgIndex(1UL));
						return matVal;
					}
					NumVal operandNum = operand as NumVal;
					if (operandNum != null)
					{
						result = Module1.LogbVectorValue(elementMat, operandNum);
					}
					else
					{
						MatVal operandMat = operand as MatVal;
						if (operandMat == null)
						{
							Module1.ScalarOrVectorError(Module1.ArgIndex(2UL));
							return matVal;
						}
						result = Module1.LogbVectors(elementMat, operandMat);
					}
				}
				matVal.SetAt(row, col, result);
			}
		}
		return matVal;
	}

	/// <summary>
	/// Applies LogScalar to NumVal cells and LogVector to column cells; any other cell calls
	/// LogArgError and returns the partial result.
	/// </summary>
	internal unsafe static MatVal LogNested(MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		MatVal matVal = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object element = x.GetAt(row, col);
				object result;
				NumVal numVal = element as NumVal;
				if (numVal != null)
				{
					result = Module1.LogScalar(numVal);
				}
				else
				{
					MatVal matVal2 = element as MatVal;
					if (matVal2 == null)
					{
						Module1.LogArgError();
						return matVal;
					}
					result = Module1.LogVector(matVal2);
				}
				matVal.SetAt(row, col, result);
			}
		}
		return matVal;
	}

	/// <summary>
	/// Same strided column walk as HeavisideComplex, taking mclog of each element; the imaginary
	/// output stays null while every result has a zero imaginary part.
	/// </summary>
	internal unsafe static MatVal LogComplex(MatVal x)
	{
		int rows = x.Data.m_rows;
		int num = x.Data.m_cols * rows;
		double[] array = null;
		double[] array2 = new double[num];
		if (num != 0)
		{
			double[] rarr = x.m_rarr;
			double[] iarr = x.m_iarr;
			int num2 = 0;
			int num3 = rows;
			int num4 = x.m_offset;
			for (;;)
			{
				num_val data = default(num_val);
				data.rp = rarr[num4];
				double num5 = iarr[num4];
				num4++;
				data.ip = num5;
				num_val numVal = default(num_val);
				Module1.mclog(ref numVal, ref data);
				if (double.IsInfinity(numVal.ip) || double.IsInfinity(numVal.rp))
				{
					AppException.Raise("floating point error");
				}
				array2[num2] = numVal.rp;
				double ip = numVal.ip;
				if (ip != 0.0)
				{
					if (array == null)
					{
						array = new double[num];
					}
					array[num2] = ip;
				}
				num2++;
				if (num2 >= num3)
				{
					if (num2 >= num)
					{
						break;
					}
					num3 += rows;
					num4 += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(array2, array, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Like LogNested, but through Log0Scalar and Log0Vector, so zero cells become -1E+307 instead
	/// of a domain error.
	/// </summary>
	internal unsafe static MatVal Log0Nested(MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		MatVal matVal = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object element = x.GetAt(row, col);
				object result;
				NumVal numVal = element as NumVal;
				if (numVal != null)
				{
					result = Module1.Log0Scalar(numVal);
				}
				else
				{
					MatVal matVal2 = element as MatVal;
					if (matVal2 == null)
					{
						Module1.Log0ArgError();
						return matVal;
					}
					result = Module1.Log0Vector(matVal2);
				}
				matVal.SetAt(row, col, result);
			}
		}
		return matVal;
	}
}
