/*
 * Computes coth, csc, csch, sign and the integer-equality delta over scalars, complex numbers and
 * matrices. Each function follows one chain: a num_val kernel does the math, a NumVal wrapper sets
 * the result dimension and raises "floating point error" on an infinite part, and a MatVal
 * dispatcher either walks cells one by one or runs a strided kernel over the real and imaginary
 * arrays. Argument checks go through ReportError with an argument of 1, 2 or ulong.MaxValue. Delta
 * takes two operands, and its result dimension always comes from the second one.
 */
using System;
using System.Text;
using Lorrevex;

internal partial class Module1
{
	/// <summary>
	/// Appends a NUL to the message, encodes it as ASCII and pins the bytes so bp receives a stable
	/// pointer for the length of the call. The argument goes to bp unchanged.
	/// </summary>
	private static unsafe void ReportError(string message, ulong argument)
	{
		byte[] text = Encoding.ASCII.GetBytes(message + "\0");
		fixed (byte* textPtr = text)
		{
			bp((sbyte*)textPtr, argument);
		}
	}

	/// <summary>
	/// Treats a.rp as the real part y and a.ip as the imaginary part x, and splits into purely
	/// real, general complex, purely imaginary and zero cases. For example, y = 1 and x = 0 takes
	/// the first branch and gives 1/tanh(1) with a zero imaginary part.
	/// </summary>
	internal static void mccoth(ref num_val res, ref num_val a)
	{
		double y = a.rp;
		double x = a.ip;
		if (y != 0d)
		{
			if (x == 0d)
			{
				res.rp = 1d / tanh(y);
				res.ip = 0d;
			}
			else
			{
				double u = System.Math.Cos(x);
				double s = sinh(y);
				double v = System.Math.Sin(x);
				double t = cosh(y);
				// w is the denominator shared by both parts. Each part is the matching numerator
				// divided by w.
				double w = v * v * t * t + u * u * s * s;
				res.rp = t * s / w;
				res.ip = -u * v / w;
			}
		}
		else if (x != 0d)
		{
			// For a purely imaginary input, coth(ix) = -i·cot(x), so only the imaginary part is
			// set. For x = π/4 it is about -1.
			res.rp = 0d;
			res.ip = -System.Math.Cos(x) / System.Math.Sin(x);
		}
		else
		{
			// An exact zero input is reported as a singularity. This branch writes nothing to res.
			ReportError("singularity", ulong.MaxValue);
		}
	}

	internal static void qe()
	{
		ReportError("must be a scalar or a vector", 1ul);
	}

	/// <summary>
	/// A matrix cell that is itself a matrix must be a single column before its coth is taken
	/// through qh. Otherwise it is reported against argument 1.
	/// </summary>
	internal static MatVal qf(MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			ReportError("must be vector", 1ul);
		}
		return qh(mx);
	}

	/// <summary>
	/// Computes coth of one NumVal. The identity dimension is kept by reference, and any other
	/// dimension is passed through Dim.Id with 1.
	/// </summary>
	internal static NumVal qg(NumVal a)
	{
		NumVal res = new NumVal();
		Lorrevex.Dim dim1 = a.m_dim;
		Lorrevex.Dim dim2;
		if (object.ReferenceEquals(dim1, Lorrevex.Dim.identity))
		{
			dim2 = dim1;
		}
		else
		{
			dim2 = Lorrevex.Dim.Id(dim1, 1u);
		}
        res.m_dim = dim2;
		mccoth(ref res.Data, ref a.Data);
		num_val dat = res.Data;
		// mccoth can return an infinite part without reporting, for example when tanh is zero, so
		// this check turns that into the floating point error.
		if (double.IsInfinity(dat.rp) || double.IsInfinity(dat.ip))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return res;
	}

	/// <summary>
	/// Matrices whose cells are objects go to the per-cell path. Numeric matrices choose the real
	/// kernel when there is no imaginary array and the complex kernel otherwise, and both results
	/// get the dimension computed here.
	/// </summary>
	internal static MatVal qh(MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return qi(mx);
		}
		MatVal res2;
		Lorrevex.Dim dim1 = mx.m_dim;
		Lorrevex.Dim dim2;
		if (object.ReferenceEquals(dim1, Lorrevex.Dim.identity))
		{
			dim2 = dim1;
		}
		else
		{
			dim2 = Lorrevex.Dim.Id(dim1, 1u);
		}
		if (mx.m_iarr == null)
		{
			res2 = qk(mx);
		}
		else
		{
			res2 = qj(mx);
		}
        res2.m_dim = dim2;
		return res2;
	}

	/// <summary>
	/// Fills a new rows×cols matrix column by column. NumVal cells go through qg and MatVal cells
	/// through qf.
	/// </summary>
	internal static MatVal qi(MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		MatVal res = new MatVal(rows, cols);
		for (int j = 0; j < cols; j++)
		{
			for (int i = 0; i < rows; i++)
			{
				object obj0 = x.GetAt(i, j);
				object obj;
				NumVal val = obj0 as NumVal;
				if (val != null)
				{
					obj = qg(val);
				}
				else
				{
					MatVal val1 = obj0 as MatVal;
					if (val1 == null)
					{
						// A cell that is neither NumVal nor MatVal is reported, and the cells
						// filled so far are returned.
						qe();
						return res;
					}
					obj = qf(val1);
				}
				res.SetAt(i, j, obj);
			}
		}
		return res;
	}

	/// <summary>
	/// Reads the source with a stride. Each column is rows contiguous values starting at m_offset,
	/// and the next column starts m_anr positions after the previous one. With rows 2, cols 3,
	/// m_anr 4 and offset 1, it reads indices 1,2 then 5,6 then 9,10, and writes the results
	/// densely into positions 0 to 5.
	/// </summary>
	internal static MatVal qj(MatVal x)
	{
		int rows = x.Data.m_rows;
		int elms = x.Data.m_cols * rows;
		double[] rval = new double[elms];
		double[] ival = null;
		if (elms != 0)
		{
			double[] xr_arr = x.m_rarr;
			double[] xi_arr = x.m_iarr;
			int count = 0;
			int columnEnd = rows;
			int j = x.m_offset;
			num_val a = default(num_val);
			num_val y = default(num_val);
			while (true)
			{
				a.rp = xr_arr[j];
				double d = xi_arr[j];
				j++;
				a.ip = d;
				mccoth(ref y, ref a);
				if (double.IsInfinity(y.rp) || double.IsInfinity(y.ip))
				{
					Mpl.Run.AppException.Raise("floating point error");
				}
				rval[count] = y.rp;
				double yip = y.ip;
				// The imaginary array is created only when the first nonzero imaginary result
				// appears. If every result is real it stays null, and the returned matrix is real.
				if (yip != 0d)
				{
					if (ival == null)
					{
						ival = new double[elms];
					}
					ival[count] = yip;
				}
				count++;
				if (count >= columnEnd)
				{
					if (count >= elms)
					{
						break;
					}
					columnEnd += rows;
					// j has already moved past the column's rows values, so adding m_anr - rows
					// lands on the next column's start.
					j += x.Data.m_anr - rows;
				}
			}
		}
		// The column count is taken from x, so an input with no rows keeps its columns.
		return new MatVal(rval, ival, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Real-only coth, using the same strided walk as qj. A zero from tanh makes 1/tanh infinite,
	/// and that is raised as the floating point error rather than reported as a singularity.
	/// </summary>
	internal static MatVal qk(MatVal x)
	{
		int rows = x.Data.m_rows;
		int elms = x.Data.m_cols * rows;
		double[] rval = new double[elms];
		if (elms != 0)
		{
			double[] xr_arr = x.m_rarr;
			int count = 0;
			int columnEnd = rows;
			int j = x.m_offset;
			while (true)
			{
				double xrp = xr_arr[j];
				j++;
				double y = 1d / tanh(xrp);
				if (double.IsInfinity(y))
				{
					Mpl.Run.AppException.Raise("floating point error");
				}
				rval[count] = y;
				count++;
				if (count >= columnEnd)
				{
					if (count >= elms)
					{
						break;
					}
					columnEnd += rows;
					j += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(rval, null, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Complex csc. When the imaginary part's magnitude exceeds 706, the result is set to zero
	/// without computing anything.
	/// </summary>
	internal static void mccsc(ref num_val res, ref num_val a)
	{
		double y = a.ip;
		if (y != 0d && System.Math.Abs(y) > 706d)
		{
			res.rp = 0d;
			res.ip = 0d;
			return;
		}

		double y1 = a.rp;
		// A real part above 1e12 in magnitude is reported as lost significance, and the
		// computation still continues.
		if (y1 != 0d && System.Math.Abs(y1) > 1e+12)
		{
			ReportError("significance lost", ulong.MaxValue);
		}

		num_val absolute = default(num_val);
		// mcabs of the input is taken first. A zero real part in that result is reported as a
		// singularity.
		mcabs(ref absolute, ref a);
		if (absolute.rp == 0d)
		{
			ReportError("singularity", ulong.MaxValue);
		}

		double x = a.ip;
		// Multiplies by the conjugate of sin(xrp + i·xip) and divides by d, its squared magnitude,
		// giving the real and imaginary parts of the reciprocal.
		if (x != 0d)
		{
			double xrp = a.rp;
			double xip = x;
			double s = System.Math.Sin(xrp);
			double c = cosh(xip);
			double cc1 = System.Math.Cos(xrp);
			double cc2 = sinh(xip);
			double d = cc1 * cc1 * cc2 * cc2 + s * s * c * c;
			res.rp = c * s / d;
			res.ip = -cc1 * cc2 / d;
		}
		else
		{
			// A real input reduces to 1/sin. For example, π/2 gives 1.
			res.rp = 1d / System.Math.Sin(a.rp);
			res.ip = 0d;
		}
	}

	/// <summary>
	/// Real csc. The significance check runs before the zero check, and 1/sin is returned either
	/// way. Inputs near multiples of π other than zero are not reported and can give large finite
	/// values.
	/// </summary>
	internal static double mccsc(double y)
	{
		if (System.Math.Abs(y) > 1e+12)
		{
			ReportError("significance lost", ulong.MaxValue);
		}
		if (y == 0d)
		{
			ReportError("singularity", ulong.MaxValue);
		}
		return 1d / System.Math.Sin(y);
	}

	internal static void ql()
	{
		ReportError("must be a scalar or a vector", 1ul);
	}

	/// <summary>
	/// Mirrors qf for csc and continues into qo.
	/// </summary>
	internal static MatVal qm(MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			ReportError("must be vector", 1ul);
		}
		return qo(mx);
	}

	/// <summary>
	/// Mirrors qg, applying mccsc to the stored complex value.
	/// </summary>
	internal static NumVal qn(NumVal a)
	{
		NumVal res = new NumVal();
		Lorrevex.Dim dim1 = a.m_dim;
		Lorrevex.Dim dim2;
		if (object.ReferenceEquals(dim1, Lorrevex.Dim.identity))
		{
			dim2 = dim1;
		}
		else
		{
			dim2 = Lorrevex.Dim.Id(dim1, 1u);
		}
        res.m_dim = dim2;
		mccsc(ref res.Data, ref a.Data);
		num_val dat = res.Data;
		if (double.IsInfinity(dat.rp) || double.IsInfinity(dat.ip))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return res;
	}

	/// <summary>
	/// Dispatches like qh. The real kernel qr uses the scalar overload of mccsc, so it performs the
	/// significance and zero checks on each element.
	/// </summary>
	internal static MatVal qo(MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return qp(mx);
		}
		MatVal res2;
		Lorrevex.Dim dim1 = mx.m_dim;
		Lorrevex.Dim dim2;
		if (object.ReferenceEquals(dim1, Lorrevex.Dim.identity))
		{
			dim2 = dim1;
		}
		else
		{
			dim2 = Lorrevex.Dim.Id(dim1, 1u);
		}
		if (mx.m_iarr == null)
		{
			res2 = qr(mx);
		}
		else
		{
			res2 = qq(mx);
		}
        res2.m_dim = dim2;
		return res2;
	}

	/// <summary>
	/// Per-cell csc walk. A non-numeric cell is reported through ql, and the matrix is returned
	/// partly filled.
	/// </summary>
	internal static MatVal qp(MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		MatVal res = new MatVal(rows, cols);
		for (int j = 0; j < cols; j++)
		{
			for (int i = 0; i < rows; i++)
			{
				object obj0 = x.GetAt(i, j);
				object obj;
				NumVal val = obj0 as NumVal;
				if (val != null)
				{
					obj = qn(val);
				}
				else
				{
					MatVal val1 = obj0 as MatVal;
					if (val1 == null)
					{
						ql();
						return res;
					}
					obj = qm(val1);
				}
				res.SetAt(i, j, obj);
			}
		}
		return res;
	}

	/// <summary>
	/// Strided complex csc. The lazy imaginary array means results with no imaginary part produce a
	/// real matrix.
	/// </summary>
	internal static MatVal qq(MatVal x)
	{
		int rows = x.Data.m_rows;
		int elms = x.Data.m_cols * rows;
		double[] rval = new double[elms];
		double[] ival = null;
		if (elms != 0)
		{
			double[] xr_arr = x.m_rarr;
			double[] xi_arr = x.m_iarr;
			int count = 0;
			int columnEnd = rows;
			int j = x.m_offset;
			num_val a = default(num_val);
			num_val y = default(num_val);
			while (true)
			{
				a.rp = xr_arr[j];
				double d = xi_arr[j];
				j++;
				a.ip = d;
				mccsc(ref y, ref a);
				if (double.IsInfinity(y.rp) || double.IsInfinity(y.ip))
				{
					Mpl.Run.AppException.Raise("floating point error");
				}
				rval[count] = y.rp;
				double yip = y.ip;
				if (yip != 0d)
				{
					if (ival == null)
					{
						ival = new double[elms];
					}
					ival[count] = yip;
				}
				count++;
				if (count >= columnEnd)
				{
					if (count >= elms)
					{
						break;
					}
					columnEnd += rows;
					j += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(rval, ival, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Strided real csc over the same column layout as qq.
	/// </summary>
	internal static MatVal qr(MatVal x)
	{
		int rows = x.Data.m_rows;
		int elms = x.Data.m_cols * rows;
		double[] rval = new double[elms];
		if (elms != 0)
		{
			double[] xr_arr = x.m_rarr;
			int count = 0;
			int columnEnd = rows;
			int j = x.m_offset;
			while (true)
			{
				double xrp = xr_arr[j];
				j++;
				double y = mccsc(xrp);
				if (double.IsInfinity(y))
				{
					Mpl.Run.AppException.Raise("floating point error");
				}
				rval[count] = y;
				count++;
				if (count >= columnEnd)
				{
					if (count >= elms)
					{
						break;
					}
					columnEnd += rows;
					j += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(rval, null, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Complex csch, with y as the real part and x as the imaginary part. A real part beyond ±706
	/// yields zero at once, whatever x is.
	/// </summary>
	internal static void mccsch(ref num_val res, ref num_val a)
	{
		double y = a.rp;
		double x = a.ip;

		// The cutoff tests the real part here, whereas mccsc tests the imaginary part.
		if (y > 706d || y < -706d)
		{
			res.rp = 0d;
			res.ip = 0d;
		}
		else if (x == 0d)
		{
			if (y == 0d)
			{
				// Zero input is reported. After the report, execution still reaches the 1/sinh
				// line.
				ReportError("singularity", ulong.MaxValue);
			}
			res.rp = 1d / sinh(y);
			res.ip = 0d;
		}
		else if (y == 0d)
		{
			double x1 = System.Math.Sin(x);
			if (x1 == 0d)
			{
				ReportError("singularity", ulong.MaxValue);
			}
			// For a purely imaginary input, csch(ix) = -i/sin(x). For x = π/2 the result is -i.
			res.rp = 0d;
			res.ip = -1d / x1;
		}
		else
		{
			double cc1 = System.Math.Cos(x);
			double s1 = sinh(y);
			double s2 = System.Math.Sin(x);
			double cc2 = cosh(y);
			// c1 is the squared magnitude of sinh(y+ix). Dividing that value's conjugate by it
			// gives the reciprocal.
			double c1 = s2 * s2 * cc2 * cc2 + cc1 * cc1 * s1 * s1;
			res.rp = cc1 * s1 / c1;
			res.ip = -s2 * cc2 / c1;
		}
	}

	/// <summary>
	/// Real csch. Unlike mccsch, no magnitude cutoff is applied here, so large inputs depend on
	/// sinh directly.
	/// </summary>
	internal static double qs(double y)
	{
		if (y == 0d)
		{
			ReportError("singularity", ulong.MaxValue);
		}
		return 1d / sinh(y);
	}

	internal static void qt()
	{
		ReportError("must be a scalar or a vector", 1ul);
	}

	/// <summary>
	/// Requires a single-column matrix, reported against argument 1, before csch through qw.
	/// </summary>
	internal static MatVal qu(MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			ReportError("must be vector", 1ul);
		}
		return qw(mx);
	}

	/// <summary>
	/// Scalar csch with the same dimension rule and infinity check as qg.
	/// </summary>
	internal static NumVal qv(NumVal a)
	{
		NumVal res = new NumVal();
		Lorrevex.Dim dim1 = a.m_dim;
		Lorrevex.Dim dim2;
		if (object.ReferenceEquals(dim1, Lorrevex.Dim.identity))
		{
			dim2 = dim1;
		}
		else
		{
			dim2 = Lorrevex.Dim.Id(dim1, 1u);
		}
        res.m_dim = dim2;
		mccsch(ref res.Data, ref a.Data);
		num_val dat = res.Data;
		if (double.IsInfinity(dat.rp) || double.IsInfinity(dat.ip))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return res;
	}

	/// <summary>
	/// Routes object-cell matrices to qx. Otherwise it picks qz for real data and qy for complex
	/// data.
	/// </summary>
	internal static MatVal qw(MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return qx(mx);
		}
		MatVal res2;
		Lorrevex.Dim dim1 = mx.m_dim;
		Lorrevex.Dim dim2;
		if (object.ReferenceEquals(dim1, Lorrevex.Dim.identity))
		{
			dim2 = dim1;
		}
		else
		{
			dim2 = Lorrevex.Dim.Id(dim1, 1u);
		}
		if (mx.m_iarr == null)
		{
			res2 = qz(mx);
		}
		else
		{
			res2 = qy(mx);
		}
        res2.m_dim = dim2;
		return res2;
	}

	/// <summary>
	/// Per-cell csch walk. A non-numeric cell is reported through qt, and the partial result is
	/// returned.
	/// </summary>
	internal static MatVal qx(MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		MatVal res = new MatVal(rows, cols);
		for (int j = 0; j < cols; j++)
		{
			for (int i = 0; i < rows; i++)
			{
				object obj0 = x.GetAt(i, j);
				object obj;
				NumVal val = obj0 as NumVal;
				if (val != null)
				{
					obj = qv(val);
				}
				else
				{
					MatVal val1 = obj0 as MatVal;
					if (val1 == null)
					{
						qt();
						return res;
					}
					obj = qu(val1);
				}
				res.SetAt(i, j, obj);
			}
		}
		return res;
	}

	/// <summary>
	/// Strided complex csch, following the same traversal as qj.
	/// </summary>
	internal static MatVal qy(MatVal x)
	{
		int rows = x.Data.m_rows;
		int elms = x.Data.m_cols * rows;
		double[] rval = new double[elms];
		double[] ival = null;
		if (elms != 0)
		{
			double[] xr_arr = x.m_rarr;
			double[] xi_arr = x.m_iarr;
			int count = 0;
			int columnEnd = rows;
			int j = x.m_offset;
			num_val a = default(num_val);
			num_val y = default(num_val);
			while (true)
			{
				a.rp = xr_arr[j];
				double d = xi_arr[j];
				j++;
				a.ip = d;
				mccsch(ref y, ref a);
				if (double.IsInfinity(y.rp) || double.IsInfinity(y.ip))
				{
					Mpl.Run.AppException.Raise("floating point error");
				}
				rval[count] = y.rp;
				double yip = y.ip;
				if (yip != 0d)
				{
					if (ival == null)
					{
						ival = new double[elms];
					}
					ival[count] = yip;
				}
				count++;
				if (count >= columnEnd)
				{
					if (count >= elms)
					{
						break;
					}
					columnEnd += rows;
					j += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(rval, ival, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Strided real csch through qs, so each exact zero element is reported as a singularity.
	/// </summary>
	internal static MatVal qz(MatVal x)
	{
		int rows = x.Data.m_rows;
		int elms = x.Data.m_cols * rows;
		double[] rval = new double[elms];
		if (elms != 0)
		{
			double[] xr_arr = x.m_rarr;
			int count = 0;
			int columnEnd = rows;
			int j = x.m_offset;
			while (true)
			{
				double xrp = xr_arr[j];
				j++;
				double y = qs(xrp);
				if (double.IsInfinity(y))
				{
					Mpl.Run.AppException.Raise("floating point error");
				}
				rval[count] = y;
				count++;
				if (count >= columnEnd)
				{
					if (count >= elms)
					{
						break;
					}
					columnEnd += rows;
					j += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(rval, null, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Sign is taken from the real part, and the imaginary part breaks a tie only when the real
	/// part is zero. For example, 0+2i gives 1 and 0-2i gives -1. A NaN real part falls through to
	/// -1.
	/// </summary>
	internal static void mccsign(ref num_val res, ref num_val a)
	{
		res.ip = 0d;
		double y2 = a.rp;
		if (y2 == 0d && a.ip == 0d)
		{
			res.rp = 0d;
		}
		else if (y2 > 0d || (y2 == 0d && a.ip > 0d))
		{
			res.rp = 1d;
		}
		else
		{
			res.rp = -1d;
		}
	}

	internal static void ra()
	{
		ReportError("must be a scalar or a vector", 1ul);
	}

	internal static MatVal rb(MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			ReportError("must be vector", 1ul);
		}
		return rd(mx);
	}

	/// <summary>
	/// The sign result always gets the identity dimension, whatever a's dimension is.
	/// </summary>
	internal static NumVal rc(NumVal a)
	{
		NumVal res = new NumVal();
		Lorrevex.Dim dim = Lorrevex.Dim.identity;
        res.m_dim = dim;
		mccsign(ref res.Data, ref a.Data);
		num_val dat = res.Data;
		if (double.IsInfinity(dat.rp) || double.IsInfinity(dat.ip))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return res;
	}

	/// <summary>
	/// Sign of a matrix is dimensionless, so both numeric kernels get the identity dimension.
	/// </summary>
	internal static MatVal rd(MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return rf(mx);
		}
		MatVal res2;
		Lorrevex.Dim dim = Lorrevex.Dim.identity;
		if (mx.m_iarr == null)
		{
			res2 = rh(mx);
		}
		else
		{
			res2 = rg(mx);
		}
        res2.m_dim = dim;
		return res2;
	}

	internal static MatVal rf(MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		MatVal res = new MatVal(rows, cols);
		for (int j = 0; j < cols; j++)
		{
			for (int i = 0; i < rows; i++)
			{
				object obj0 = x.GetAt(i, j);
				object obj;
				NumVal val = obj0 as NumVal;
				if (val != null)
				{
					obj = rc(val);
				}
				else
				{
					MatVal val1 = obj0 as MatVal;
					if (val1 == null)
					{
						ra();
						return res;
					}
					obj = rb(val1);
				}
				res.SetAt(i, j, obj);
			}
		}
		return res;
	}

	/// <summary>
	/// mccsign always writes 0 to the imaginary part, so ival is never created and the result is
	/// real even for complex input.
	/// </summary>
	internal static MatVal rg(MatVal x)
	{
		int rows = x.Data.m_rows;
		int elms = x.Data.m_cols * rows;
		double[] rval = new double[elms];
		double[] ival = null;
		if (elms != 0)
		{
			double[] xr_arr = x.m_rarr;
			double[] xi_arr = x.m_iarr;
			int count = 0;
			int columnEnd = rows;
			int j = x.m_offset;
			num_val a = default(num_val);
			num_val y = default(num_val);
			while (true)
			{
				a.rp = xr_arr[j];
				double d = xi_arr[j];
				j++;
				a.ip = d;
				mccsign(ref y, ref a);
				if (double.IsInfinity(y.rp) || double.IsInfinity(y.ip))
				{
					Mpl.Run.AppException.Raise("floating point error");
				}
				rval[count] = y.rp;
				double yip = y.ip;
				if (yip != 0d)
				{
					if (ival == null)
					{
						ival = new double[elms];
					}
					ival[count] = yip;
				}
				count++;
				if (count >= columnEnd)
				{
					if (count >= elms)
					{
						break;
					}
					columnEnd += rows;
					j += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(rval, ival, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Real sign over the strided layout. The imaginary input is fixed at zero once, and only the
	/// real part changes per element.
	/// </summary>
	internal static MatVal rh(MatVal x)
	{
		int rows = x.Data.m_rows;
		int elms = x.Data.m_cols * rows;
		double[] rval = new double[elms];
		if (elms != 0)
		{
			double[] xr_arr = x.m_rarr;
			int count = 0;
			int columnEnd = rows;
			int j = x.m_offset;
			num_val a = default(num_val);
			num_val y = default(num_val);
			a.ip = 0d;
			while (true)
			{
				double xrp = xr_arr[j];
				j++;
				a.rp = xrp;
				mccsign(ref y, ref a);
				if (double.IsInfinity(y.rp))
				{
					Mpl.Run.AppException.Raise("floating point error");
				}
				rval[count] = y.rp;
				count++;
				if (count >= columnEnd)
				{
					if (count >= elms)
					{
						break;
					}
					columnEnd += rows;
					j += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(rval, null, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Each operand must pass tf, or it is reported with its position, 1 or 2. The result is 1 when
	/// the real parts are equal and 0 otherwise, and imaginary parts are not compared. For example,
	/// 3 and 3 give 1.
	/// </summary>
	internal static void mcdelta(ref num_val res, ref num_val a, ref num_val b)
	{
		if (!tf(ref a))
		{
			ReportError("must be integer", 1ul);
		}
		if (!tf(ref b))
		{
			ReportError("must be integer", 2ul);
		}
		int equal = a.rp == b.rp ? 1 : 0;
		res.rp = equal;
		res.ip = 0d;
	}

	internal static void ri(ulong i)
	{
		ReportError("must be a scalar or a vector", i);
	}

	/// <summary>
	/// Returns its argument unchanged, so a position passed through it keeps its original number.
	/// </summary>
	internal static ulong rj(ulong i)
	{
		return i;
	}

	/// <summary>
	/// Both operands must be single columns, reported as 1 and 2. Their row counts must match, and
	/// a mismatch is reported with ulong.MaxValue.
	/// </summary>
	internal static MatVal rk(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ReportError("must be vector", 1ul);
		}
		if (b.Data.m_cols != 1)
		{
			ReportError("must be vector", 2ul);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ReportError("array size mismatch", ulong.MaxValue);
		}
		return rq(a, b);
	}

	/// <summary>
	/// ru calls this with its second operand's matrix cell as a and its first operand's scalar as
	/// b. ro(1) therefore reports the failure as position 2.
	/// </summary>
	internal static MatVal rl(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ulong i = ro(1ul);
			ReportError("must be vector", i);
		}
		return rr(a, b);
	}

	internal static MatVal rm(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ulong i = rj(1ul);
			ReportError("must be vector", i);
		}
		return rs(a, b);
	}

	/// <summary>
	/// Scalar delta. The result dimension derives only from b, passed through Dim.Id with 2 unless
	/// it is the identity.
	/// </summary>
	internal static NumVal rn(NumVal a, NumVal b)
	{
		NumVal res = new NumVal();
		Lorrevex.Dim dim2 = b.m_dim;
		Lorrevex.Dim dim3;
		Lorrevex.Dim dim1 = a.m_dim;
		if (!object.ReferenceEquals(dim1, Lorrevex.Dim.identity))
		{
			Lorrevex.Dim.Id(dim1, 1u);
		}
		if (object.ReferenceEquals(dim2, Lorrevex.Dim.identity))
		{
			dim3 = dim2;
		}
		else
		{
			dim3 = Lorrevex.Dim.Id(dim2, 2u);
		}
        res.m_dim = dim3;
		mcdelta(ref res.Data, ref a.Data, ref b.Data);
		num_val dat = res.Data;
		if (double.IsInfinity(dat.rp) || double.IsInfinity(dat.ip))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return res;
	}

	/// <summary>
	/// Swaps the positions 1 and 2: ro(1) is 2 and ro(2) is 1.
	/// </summary>
	internal static ulong ro(ulong i)
	{
		return 3ul - i;
	}

	/// <summary>
	/// When neither matrix holds object cells, the result takes b's dimension. The pairing is then
	/// dispatched by which operands carry an imaginary array, giving real/real, real/complex,
	/// complex/real or complex/complex. Otherwise the work goes cell by cell through ru.
	/// </summary>
	internal static MatVal rq(MatVal a, MatVal b)
	{
		if (!a.HasPtrs && !b.HasPtrs)
		{
			MatVal res2;
			Lorrevex.Dim dim3 = b.m_dim;
			Lorrevex.Dim dim2;
			Lorrevex.Dim dim1 = a.m_dim;
			if (!object.ReferenceEquals(dim1, Lorrevex.Dim.identity))
			{
				Lorrevex.Dim.Id(dim1, 1u);
			}
			if (object.ReferenceEquals(dim3, Lorrevex.Dim.identity))
			{
				dim2 = dim3;
			}
			else
			{
				dim2 = Lorrevex.Dim.Id(dim3, 2u);
			}
			if (a.m_iarr == null)
			{
				if (b.m_iarr == null)
				{
					res2 = DeltaRealRealMatrices(a, b);
				}
				else
				{
					res2 = DeltaRealComplexMatrices(a, b);
				}
			}
			else if (b.m_iarr == null)
			{
				res2 = DeltaComplexRealMatrices(a, b);
			}
			else
			{
				res2 = DeltaComplexComplexMatrices(a, b);
			}
            res2.m_dim = dim2;
			return res2;
		}
		return ru(a, b);
	}

	/// <summary>
	/// a is the matrix operand, which came from the second position in ru, and its real/complex
	/// kind together with b's imaginary part selects the kernel. rt gives the result a's dimension,
	/// tagged 2.
	/// </summary>
	internal static MatVal rr(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return ry(a, b);
		}
		MatVal res2;
		Lorrevex.Dim dim = rt(a.m_dim, b.m_dim);
		if (a.m_iarr == null)
		{
			if (b.Data.ip == 0d)
			{
				res2 = DeltaRealScalarRealMatrix(a, ref b.Data);
			}
			else
			{
				res2 = DeltaComplexScalarRealMatrix(a, ref b.Data);
			}
		}
		else
		{
			res2 = DeltaScalarComplexMatrix(a, ref b.Data);
		}
        res2.m_dim = dim;
		return res2;
	}

	/// <summary>
	/// Matrix-then-scalar delta. The result dimension comes from the scalar b, and the kernel is
	/// chosen by a's imaginary array and b's imaginary part.
	/// </summary>
	internal static MatVal rs(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return sb(a, b);
		}
		MatVal res2;
		Lorrevex.Dim dim3 = b.m_dim;
		Lorrevex.Dim dim2;
		Lorrevex.Dim dim1 = a.m_dim;
		if (!object.ReferenceEquals(dim1, Lorrevex.Dim.identity))
		{
			Lorrevex.Dim.Id(dim1, 1u);
		}
		if (object.ReferenceEquals(dim3, Lorrevex.Dim.identity))
		{
			dim2 = dim3;
		}
		else
		{
			dim2 = Lorrevex.Dim.Id(dim3, 2u);
		}
		if (a.m_iarr == null)
		{
			if (b.Data.ip == 0d)
			{
				res2 = DeltaRealMatrixRealScalar(a, ref b.Data);
			}
			else
			{
				res2 = DeltaRealMatrixComplexScalar(a, ref b.Data);
			}
		}
		else
		{
			res2 = DeltaComplexMatrixScalar(a, ref b.Data);
		}
        res2.m_dim = dim2;
		return res2;
	}

	/// <summary>
	/// Returns a's dimension, passing it through Dim.Id with 2 unless it is the identity. b only
	/// goes through Dim.Id with 1.
	/// </summary>
	internal static Lorrevex.Dim rt(Lorrevex.Dim a, Lorrevex.Dim b)
	{
		if (!object.ReferenceEquals(b, Lorrevex.Dim.identity))
		{
			Lorrevex.Dim.Id(b, 1u);
		}
		if (object.ReferenceEquals(a, Lorrevex.Dim.identity))
		{
			return a;
		}
		return Lorrevex.Dim.Id(a, 2u);
	}

	/// <summary>
	/// Walks the cells of a's shape and reads b at the same positions. Each pair is dispatched by
	/// cell kinds: scalar/scalar to rn, scalar/matrix to rl with the operands swapped,
	/// matrix/scalar to rm, and matrix/matrix to rk.
	/// </summary>
	internal static MatVal ru(MatVal a, MatVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		MatVal res = new MatVal(rows, cols);
		for (int j = 0; j < cols; j++)
		{
			for (int i = 0; i < rows; i++)
			{
				object obj0 = b.GetAt(i, j);
				object o_at_x = a.GetAt(i, j);
				object o_at_y;
				NumVal val = o_at_x as NumVal;
				if (val != null)
				{
					NumVal val2 = obj0 as NumVal;
					if (val2 != null)
					{
						o_at_y = rn(val, val2);
					}
					else
					{
						MatVal val1 = obj0 as MatVal;
						if (val1 == null)
						{
							// A cell of b that is neither numeric kind is reported, and the partly
							// filled result is returned.
							ri(rj(2ul));
							ri(rj(2ul));
							ri(rj(1ul));
							return res;
						}
						o_at_y = rl(val1, val);
					}
				}
				else
				{
					MatVal val3 = o_at_x as MatVal;
					if (val3 == null)
					{
						// A cell of a that is neither numeric kind is reported as position 1
						// before b's cell is inspected.
						ri(rj(1ul));
						return res;
					}
					NumVal val1 = obj0 as NumVal;
					if (val1 != null)
					{
						o_at_y = rm(val3, val1);
					}
					else
					{
						MatVal val4 = obj0 as MatVal;
						if (val4 == null)
						{
							ri(rj(2ul));
							ri(rj(1ul));
							return res;
						}
						o_at_y = rk(val3, val4);
					}
				}
				res.SetAt(i, j, o_at_y);
			}
		}
		return res;
	}
}
