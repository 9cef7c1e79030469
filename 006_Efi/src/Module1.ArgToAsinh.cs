/*
 * Computes complex inverse-trigonometric values (argument, inverse secant, inverse hyperbolic
 * secant, inverse sine and inverse hyperbolic sine) for single values, and for the first four maps
 * them over matrices. A matrix goes first to an entry method that checks HasPtrs. Boxed-item
 * matrices are then walked cell by cell: numbers go to a scalar wrapper, and nested matrices must
 * have a single column before they re-enter the entry method. Numeric matrices go to a real-only
 * or a complex strided loop, chosen by whether m_iarr is null, and each loop writes a dense
 * column-major result whose imaginary array is created only when a nonzero imaginary part appears.
 * Any infinite result part raises "floating point error", and gq separately combines two boxed
 * matrices cell by cell.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using Mpl.Run;

internal unsafe partial class Module1
{
	/// <summary>
	/// Combines a and b cell by cell over a's rows and columns, choosing the pairwise routine by
	/// the runtime kinds of the two items: number with number goes to go, number with matrix to fd
	/// with the matrix first, matrix with number to fz, and matrix with matrix to gn. b is read at
	/// the same indices, so its shape must cover a's.
	/// </summary>
	internal static Lorrevex.MatVal gq(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object right = b.GetAt(row, col);
				object left = a.GetAt(row, col);
				object element;
				if (left is Lorrevex.NumVal leftNumber)
				{
					if (right is Lorrevex.NumVal rightNumber)
					{
						element = go(leftNumber, rightNumber);
					}
					else
					{
						if (!(right is Lorrevex.MatVal rightMatrix))
						{
							// gb receives 2uL when the right item is of an unsupported kind and
							// 1uL when the left one is; the early return leaves the remaining
							// cells of result unset.
							gm(gb(2uL));
							return result;
						}
						element = fd(rightMatrix, leftNumber);
					}
				}
				else if (left is Lorrevex.MatVal leftMatrix)
				{
					if (right is Lorrevex.NumVal rightNumber)
					{
						element = fz(leftMatrix, rightNumber);
					}
					else if (right is Lorrevex.MatVal rightMatrix)
					{
						element = gn(leftMatrix, rightMatrix);
					}
					else
					{
						gm(gb(2uL));
						return result;
					}
				}
				else
				{
					gm(gb(1uL));
					return result;
				}
				result.SetAt(row, col, element);
			}
		}
		return result;
	}

	/// <summary>
	/// Writes the phase angle of a into res as a purely real value. A zero input first passes a
	/// message to bp with 1uL. Because ip is always set to 0, the matrix loops for this function
	/// never create an imaginary array.
	/// </summary>
	internal static void mcarg(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
	{
		double re = a.rp;
		if (re == 0.0 && a.ip == 0.0)
		{
			fixed (byte* message = "must be nonzero"u8)
			{
				bp((sbyte*)message, 1uL);
			}
		}
		// RealAtan2 receives the imaginary part first, in the (y, x) order of an atan2-style argument.
		res.rp = RealAtan2(a.ip, re);
		res.ip = 0.0;
	}

	/// <summary>
	/// Passes the shared shape message to bp with 1uL; gz calls it when an item is neither a NumVal
	/// nor a MatVal.
	/// </summary>
	internal static void gv()
	{
		fixed (byte* message = "must be a scalar or a vector"u8)
		{
			bp((sbyte*)message, 1uL);
		}
	}

	/// <summary>
	/// Lets a nested matrix item through only when it has exactly one column, then runs it through
	/// the same arg pipeline via gy; the failing branch itself has no return.
	/// </summary>
	internal static Lorrevex.MatVal gw(Lorrevex.MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			fixed (byte* message = "must be vector"u8)
			{
				bp((sbyte*)message, 1uL);
			}
		}
		return gy(mx);
	}

	/// <summary>
	/// Wraps mcarg for one boxed number. The dimension is always Dim.identity, unlike the asec,
	/// asech and asin wrappers, which derive it from the input; an infinite part raises "floating
	/// point error".
	/// </summary>
	internal static Lorrevex.NumVal gx(Lorrevex.NumVal a)
	{
		Lorrevex.NumVal result = new Lorrevex.NumVal();
		result.m_dim = Lorrevex.Dim.identity;
		mcarg(ref result.Data, ref a.Data);
		Lorrevex.num_val data = result.Data;
		if (double.IsInfinity(data.ip) || double.IsInfinity(data.rp))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Entry point for arg over a matrix: boxed-item matrices go to gz, numeric ones go to hb when
	/// there is no imaginary array and to ha otherwise, and the numeric result is then stamped with
	/// Dim.identity.
	/// </summary>
	internal static Lorrevex.MatVal gy(Lorrevex.MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return gz(mx);
		}
		Lorrevex.Dim dim = Lorrevex.Dim.identity;
		Lorrevex.MatVal result;
		if (mx.m_iarr == null)
		{
			result = hb(mx);
		}
		else
		{
			result = ha(mx);
		}
		result.m_dim = dim;
		return result;
	}

	/// <summary>
	/// Walks the boxed items in column-major order, building a result of the same shape; a number
	/// goes through gx, a nested matrix through gw, and any other item calls gv and returns the
	/// partly filled result.
	/// </summary>
	internal static Lorrevex.MatVal gz(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object item = x.GetAt(row, col);
				object element;
				if (item is Lorrevex.NumVal number)
				{
					element = gx(number);
				}
				else
				{
					if (!(item is Lorrevex.MatVal matrix))
					{
						gv();
						return result;
					}
					element = gw(matrix);
				}
				result.SetAt(row, col, element);
			}
		}
		return result;
	}

	/// <summary>
	/// Applies mcarg to each element of a complex numeric matrix, reading the strided backing
	/// arrays and writing a dense column-major array of rows × cols values.
	/// </summary>
	internal static Lorrevex.MatVal ha(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		// Stays null until a nonzero imaginary result appears; mcarg always sets ip to 0, so here
		// it stays null and the result is real.
		double[] imaginary = null;
		double[] real = new double[count];
		// The do-while below reads at least one element before testing, so an empty matrix must
		// skip it entirely.
		if (count != 0)
		{
			double[] rarr = x.m_rarr;
			double[] iarr = x.m_iarr;
			int index = 0;
			int columnEnd = rows;
			// Index into the backing arrays, starting at m_offset; index counts output slots and
			// columnEnd marks where the current column ends in the output.
			int source = x.m_offset;
			Lorrevex.num_val value = default(Lorrevex.num_val);
			Lorrevex.num_val result = default(Lorrevex.num_val);
			do
			{
				value.rp = rarr[source];
				value.ip = iarr[source];
				source++;
				mcarg(ref result, ref value);
				if (double.IsInfinity(result.ip) || double.IsInfinity(result.rp))
				{
					AppException.Raise("floating point error");
				}
				real[index] = result.rp;
				double resultIp = result.ip;
				if (resultIp != 0.0)
				{
					if (imaginary == null)
					{
						imaginary = new double[count];
					}
					imaginary[index] = resultIp;
				}
				index++;
				// At a column boundary the source skips m_anr − rows slots, so m_anr acts as the
				// column stride. Example: rows 2, cols 3, m_anr 4, m_offset 0 reads slots 0, 1, 4,
				// 5, 8, 9 into output slots 0 to 5.
				if (index >= columnEnd)
				{
					// Tested only at column ends, since count is a whole number of columns.
					if (index >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
			while (true);
		}
		// The column count is taken from x, so an input with no rows keeps its columns.
		return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Real-only counterpart of ha for arg; it never creates an imaginary array.
	/// </summary>
	internal static Lorrevex.MatVal hb(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] real = new double[count];
		if (count != 0)
		{
			double[] rarr = x.m_rarr;
			int index = 0;
			int columnEnd = rows;
			int source = x.m_offset;
			Lorrevex.num_val value = default(Lorrevex.num_val);
			Lorrevex.num_val result = default(Lorrevex.num_val);
			// Set once before the loop because each pass refreshes only rp.
			value.ip = 0.0;
			do
			{
				value.rp = rarr[source];
				source++;
				mcarg(ref result, ref value);
				// Only rp is tested, since mcarg leaves ip at 0.
				if (double.IsInfinity(result.rp))
				{
					AppException.Raise("floating point error");
				}
				real[index] = result.rp;
				index++;
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
			while (true);
		}
		return new Lorrevex.MatVal(real, null, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Computes the inverse secant as acos(1/a): mcdiv forms the reciprocal, which mcacos maps into
	/// c. A zero input first passes "singularity" to bp with ulong.MaxValue rather than the 1uL
	/// used by the shape messages.
	/// </summary>
	internal static void mcasec(ref Lorrevex.num_val c, ref Lorrevex.num_val a)
	{
		Lorrevex.num_val reciprocal = default(Lorrevex.num_val);
		if (a.ip == 0.0 && a.rp == 0.0)
		{
			fixed (byte* message = "singularity"u8)
			{
				bp((sbyte*)message, ulong.MaxValue);
			}
		}
		Lorrevex.num_val one = new Lorrevex.num_val(1.0);
		mcdiv(ref reciprocal, ref one, ref a);
		mcacos(ref c, ref reciprocal);
	}

	/// <summary>
	/// Shape message for the asec walk; hg calls it on an item that is neither a NumVal nor a
	/// MatVal.
	/// </summary>
	internal static void hc()
	{
		fixed (byte* message = "must be a scalar or a vector"u8)
		{
			bp((sbyte*)message, 1uL);
		}
	}

	/// <summary>
	/// Requires a single-column nested matrix before it recurses into hf.
	/// </summary>
	internal static Lorrevex.MatVal hd(Lorrevex.MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			fixed (byte* message = "must be vector"u8)
			{
				bp((sbyte*)message, 1uL);
			}
		}
		return hf(mx);
	}

	/// <summary>
	/// Wraps mcasec for one boxed number. The input dimension is kept when it is the Dim.identity
	/// instance (compared by reference) and otherwise passed through Dim.Id with 1u. An infinite
	/// part in the result raises an error.
	/// </summary>
	internal static Lorrevex.NumVal he(Lorrevex.NumVal a)
	{
		Lorrevex.NumVal result = new Lorrevex.NumVal();
		Lorrevex.Dim dim = a.m_dim;
		if (!ReferenceEquals(dim, Lorrevex.Dim.identity))
		{
			dim = Lorrevex.Dim.Id(dim, 1u);
		}
		result.m_dim = dim;
		mcasec(ref result.Data, ref a.Data);
		Lorrevex.num_val data = result.Data;
		if (double.IsInfinity(data.rp) || double.IsInfinity(data.ip))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Entry point for asec over a matrix, choosing the walk, the real loop or the complex loop as
	/// gy does, but deriving the result's dimension from the input as he does.
	/// </summary>
	internal static Lorrevex.MatVal hf(Lorrevex.MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return hg(mx);
		}
		Lorrevex.Dim dim = mx.m_dim;
		if (!ReferenceEquals(dim, Lorrevex.Dim.identity))
		{
			dim = Lorrevex.Dim.Id(dim, 1u);
		}
		Lorrevex.MatVal result;
		if (mx.m_iarr == null)
		{
			result = hi(mx);
		}
		else
		{
			result = hh(mx);
		}
		result.m_dim = dim;
		return result;
	}

	/// <summary>
	/// Item-by-item asec walk mirroring gz, using he, hd and hc.
	/// </summary>
	internal static Lorrevex.MatVal hg(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object item = x.GetAt(row, col);
				object element;
				if (item is Lorrevex.NumVal number)
				{
					element = he(number);
				}
				else
				{
					if (!(item is Lorrevex.MatVal matrix))
					{
						hc();
						return result;
					}
					element = hd(matrix);
				}
				result.SetAt(row, col, element);
			}
		}
		return result;
	}

	/// <summary>
	/// Complex asec loop with the same strided walk as ha.
	/// </summary>
	internal static Lorrevex.MatVal hh(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] imaginary = null;
		double[] real = new double[count];
		if (count != 0)
		{
			double[] rarr = x.m_rarr;
			double[] iarr = x.m_iarr;
			int index = 0;
			int columnEnd = rows;
			int source = x.m_offset;
			Lorrevex.num_val value = default(Lorrevex.num_val);
			Lorrevex.num_val result = default(Lorrevex.num_val);
			do
			{
				value.rp = rarr[source];
				value.ip = iarr[source];
				source++;
				mcasec(ref result, ref value);
				if (double.IsInfinity(result.ip) || double.IsInfinity(result.rp))
				{
					AppException.Raise("floating point error");
				}
				real[index] = result.rp;
				double resultIp = result.ip;
				// The imaginary array is created at the first nonzero imaginary part. Earlier
				// slots stay at the array's default 0, and if no such part appears the result is
				// real.
				if (resultIp != 0.0)
				{
					if (imaginary == null)
					{
						imaginary = new double[count];
					}
					imaginary[index] = resultIp;
				}
				index++;
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
			while (true);
		}
		return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Real-only input, but unlike hb the imaginary parts are kept: the inverse secant of a real x
	/// with |x| &lt; 1 is not real, so 0.5 yields acos(2).
	/// </summary>
	internal static Lorrevex.MatVal hi(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] imaginary = null;
		double[] real = new double[count];
		if (count != 0)
		{
			double[] rarr = x.m_rarr;
			int index = 0;
			int columnEnd = rows;
			int source = x.m_offset;
			Lorrevex.num_val value = default(Lorrevex.num_val);
			Lorrevex.num_val result = default(Lorrevex.num_val);
			// Fixed at 0 once, since only rp changes per element.
			value.ip = 0.0;
			do
			{
				value.rp = rarr[source];
				source++;
				mcasec(ref result, ref value);
				if (double.IsInfinity(result.ip) || double.IsInfinity(result.rp))
				{
					AppException.Raise("floating point error");
				}
				real[index] = result.rp;
				double resultIp = result.ip;
				if (resultIp != 0.0)
				{
					if (imaginary == null)
					{
						imaginary = new double[count];
					}
					imaginary[index] = resultIp;
				}
				index++;
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
			while (true);
		}
		return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Computes the inverse hyperbolic secant as acosh(1/a), forming the reciprocal with mcdiv;
	/// zero is reported through bp with "singularity", as in mcasec.
	/// </summary>
	internal static void mcasech(ref Lorrevex.num_val c, ref Lorrevex.num_val a)
	{
		Lorrevex.num_val reciprocal = default(Lorrevex.num_val);
		if (a.ip == 0.0 && a.rp == 0.0)
		{
			fixed (byte* message = "singularity"u8)
			{
				bp((sbyte*)message, ulong.MaxValue);
			}
		}
		Lorrevex.num_val one = new Lorrevex.num_val(1.0);
		mcdiv(ref reciprocal, ref one, ref a);
		mcacosh(ref c, ref reciprocal);
	}

	/// <summary>
	/// Shape message for the asech walk, called from hn.
	/// </summary>
	internal static void hj()
	{
		fixed (byte* message = "must be a scalar or a vector"u8)
		{
			bp((sbyte*)message, 1uL);
		}
	}

	/// <summary>
	/// Single-column check for nested matrices before recursing into hm.
	/// </summary>
	internal static Lorrevex.MatVal hk(Lorrevex.MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			fixed (byte* message = "must be vector"u8)
			{
				bp((sbyte*)message, 1uL);
			}
		}
		return hm(mx);
	}

	/// <summary>
	/// Wraps mcasech for one boxed number, deriving the dimension and checking for infinity as he
	/// does.
	/// </summary>
	internal static Lorrevex.NumVal hl(Lorrevex.NumVal a)
	{
		Lorrevex.NumVal result = new Lorrevex.NumVal();
		Lorrevex.Dim dim = a.m_dim;
		if (!ReferenceEquals(dim, Lorrevex.Dim.identity))
		{
			dim = Lorrevex.Dim.Id(dim, 1u);
		}
		result.m_dim = dim;
		mcasech(ref result.Data, ref a.Data);
		Lorrevex.num_val data = result.Data;
		if (double.IsInfinity(data.rp) || double.IsInfinity(data.ip))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Entry point for asech over a matrix, dispatching to hn, hp or ho.
	/// </summary>
	internal static Lorrevex.MatVal hm(Lorrevex.MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return hn(mx);
		}
		Lorrevex.Dim dim = mx.m_dim;
		if (!ReferenceEquals(dim, Lorrevex.Dim.identity))
		{
			dim = Lorrevex.Dim.Id(dim, 1u);
		}
		Lorrevex.MatVal result;
		if (mx.m_iarr == null)
		{
			result = hp(mx);
		}
		else
		{
			result = ho(mx);
		}
		result.m_dim = dim;
		return result;
	}

	/// <summary>
	/// Item-by-item asech walk using hl, hk and hj.
	/// </summary>
	internal static Lorrevex.MatVal hn(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object item = x.GetAt(row, col);
				object element;
				if (item is Lorrevex.NumVal number)
				{
					element = hl(number);
				}
				else
				{
					if (!(item is Lorrevex.MatVal matrix))
					{
						hj();
						return result;
					}
					element = hk(matrix);
				}
				result.SetAt(row, col, element);
			}
		}
		return result;
	}

	/// <summary>
	/// Complex asech loop over the strided arrays, creating the imaginary array only when it is
	/// needed.
	/// </summary>
	internal static Lorrevex.MatVal ho(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] imaginary = null;
		double[] real = new double[count];
		if (count != 0)
		{
			double[] rarr = x.m_rarr;
			double[] iarr = x.m_iarr;
			int index = 0;
			int columnEnd = rows;
			int source = x.m_offset;
			Lorrevex.num_val value = default(Lorrevex.num_val);
			Lorrevex.num_val result = default(Lorrevex.num_val);
			do
			{
				value.rp = rarr[source];
				value.ip = iarr[source];
				source++;
				mcasech(ref result, ref value);
				if (double.IsInfinity(result.ip) || double.IsInfinity(result.rp))
				{
					AppException.Raise("floating point error");
				}
				real[index] = result.rp;
				double resultIp = result.ip;
				if (resultIp != 0.0)
				{
					if (imaginary == null)
					{
						imaginary = new double[count];
					}
					imaginary[index] = resultIp;
				}
				index++;
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
			while (true);
		}
		return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Real-only asech loop. asech of a real value outside (0, 1] is not real, so the imaginary
	/// array can still be created.
	/// </summary>
	internal static Lorrevex.MatVal hp(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] imaginary = null;
		double[] real = new double[count];
		if (count != 0)
		{
			double[] rarr = x.m_rarr;
			int index = 0;
			int columnEnd = rows;
			int source = x.m_offset;
			Lorrevex.num_val value = default(Lorrevex.num_val);
			Lorrevex.num_val result = default(Lorrevex.num_val);
			value.ip = 0.0;
			do
			{
				value.rp = rarr[source];
				source++;
				mcasech(ref result, ref value);
				if (double.IsInfinity(result.ip) || double.IsInfinity(result.rp))
				{
					AppException.Raise("floating point error");
				}
				real[index] = result.rp;
				double resultIp = result.ip;
				if (resultIp != 0.0)
				{
					if (imaginary == null)
					{
						imaginary = new double[count];
					}
					imaginary[index] = resultIp;
				}
				index++;
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
			while (true);
		}
		return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Complex inverse sine. The input is split into four cases: zero, the real axis, the imaginary
	/// axis, and the general case. The axis cases use closed forms, with large-magnitude variants
	/// that avoid squaring.
	/// </summary>
	internal static void mcasin(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
	{
		double re = a.rp;
		double im = a.ip;
		double imaginary = 0.0;
		double real = 0.0;
		// Zero maps exactly to zero without entering the general formulas.
		if (re == 0.0 && im == 0.0)
		{
			real = 0.0;
			imaginary = 0.0;
		}
		else if (im == 0.0)
		{
			if (Math.Abs(re) <= 1.0)
			{
				real = Math.Asin(re);
				imaginary = 0.0;
			}
			else if (re >= 1.0 && re < 1E+153)
			{
				real = Math.PI / 2.0;
				imaginary = -Math.Log(Math.Sqrt(re * re - 1.0) + re);
			}
			else if (re >= 1E+153)
			{
				real = Math.PI / 2.0;
				imaginary = -0.6931471805599453 - Math.Log(re);
			}
			else if (re > -1E+153 && re < -1.0)
			{
				real = -Math.PI / 2.0;
				imaginary = Math.Log(Math.Sqrt(re * re - 1.0) - re);
			}
			else if (re <= -1E+153)
			{
				real = -Math.PI / 2.0;
				imaginary = Math.Log(-re) + 0.6931471805599453;
			}
		}
		else if (re == 0.0)
		{
			real = 0.0;
			if (im >= 0.0 && im < 1E+153)
			{
				imaginary = Math.Log(Math.Sqrt(im * im + 1.0) + im);
			}
			else if (im >= 1E+153)
			{
				imaginary = Math.Log(im) + 0.6931471805599453;
			}
			else if (im < 0.0 && im > -1E+153)
			{
				imaginary = -Math.Log(Math.Sqrt(im * im + 1.0) - im);
			}
			else
			{
				imaginary = -Math.Log(-im) - 0.6931471805599453;
			}
		}
		else
		{
			double absRe = Math.Abs(re);
			double upper;
			double lower;
			double sinValue;
			double sum;
			// upper and lower are |z+1| and |z−1|. The real part is asin of half their difference,
			// and the imaginary part is acosh of half their sum α, written as
			// ln(sqrt((α−2)(α+2))+α) − ln 2.
			if (!(absRe > 1E+07) && !(Math.Abs(im) > 1E+07))
			{
				double rePlus = re + 1.0;
				double imSquared = im * im;
				upper = Math.Sqrt(rePlus * rePlus + imSquared);
				double reMinus = re - 1.0;
				lower = Math.Sqrt(reMinus * reMinus + imSquared);
				sinValue = upper * 0.5 - lower * 0.5;
				sum = lower + upper;
				double alpha = sum;
				// By the triangle inequality α ≥ 2 exactly. Rounding can leave it slightly below,
				// which would make the square root's argument negative, so it is clamped.
				if (alpha < 2.0)
				{
					alpha = 2.0;
				}
				// im is nonzero here, so sign is −1 for im > 0 and 1 for im < 0, and the imaginary
				// part takes the sign of im; the test on re is not reached here.
				int sign = ((-im == 0.0) ? ((!(re >= 0.0)) ? (-1) : 1) : ((!(-im >= 0.0)) ? (-1) : 1));
				imaginary = (Math.Log(Math.Sqrt((alpha - 2.0) * (alpha + 2.0)) + alpha) - 0.6931471805599453) * -sign;
			}
			else
			{
				// Above 1e7 in either part, each modulus is computed as the larger magnitude times
				// the square root of scaled terms, so no raw square is formed.
				double absIm = Math.Abs(im);
				if (absRe > absIm)
				{
					double plusRatio = (re + 1.0) / re;
					double ratio = im / re;
					double minusRatio = (re - 1.0) / re;
					double ratioSquared = ratio * ratio;
					upper = Math.Sqrt(plusRatio * plusRatio + ratioSquared) * absRe;
					lower = Math.Sqrt(minusRatio * minusRatio + ratioSquared) * absRe;
				}
				else
				{
					double plusRatio = (re + 1.0) / im;
					double minusRatio = (re - 1.0) / im;
					upper = Math.Sqrt(plusRatio * plusRatio + 1.0) * absIm;
					lower = Math.Sqrt(minusRatio * minusRatio + 1.0) * absIm;
				}
				sinValue = upper * 0.5 - lower * 0.5;
				double negatedIm = -im;
				int sign = ((negatedIm == 0.0) ? ((!(re >= 0.0)) ? (-1) : 1) : ((!(negatedIm >= 0.0)) ? (-1) : 1));
				sum = lower + upper;
				// For large α, acosh(α/2) is taken as ln α; the omitted term shrinks like 1/α².
				imaginary = Math.Log(sum) * -sign;
			}
			// Since |z+1|² − |z−1|² = 4·re, half the difference equals 2·re/sum, which survives
			// when the two moduli round to the same value. Example: z = 1e−20 + 1i gives √2 for
			// both, and the fallback yields ≈ 7.07e−21.
			if (sinValue == 0.0)
			{
				sinValue = re * 2.0 / sum;
			}
			// Rounding can push the value just past ±1, where Math.Asin would return NaN.
			if (sinValue > 1.0)
			{
				sinValue = 1.0;
			}
			else if (sinValue < -1.0)
			{
				sinValue = -1.0;
			}
			real = Math.Asin(sinValue);
		}
		res.rp = real;
		res.ip = imaginary;
	}

	/// <summary>
	/// Shape message for the asin walk, called from hu.
	/// </summary>
	internal static void hq()
	{
		fixed (byte* message = "must be a scalar or a vector"u8)
		{
			bp((sbyte*)message, 1uL);
		}
	}

	/// <summary>
	/// Single-column check for nested matrices before recursing into ht.
	/// </summary>
	internal static Lorrevex.MatVal hr(Lorrevex.MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			fixed (byte* message = "must be vector"u8)
			{
				bp((sbyte*)message, 1uL);
			}
		}
		return ht(mx);
	}

	/// <summary>
	/// Wraps mcasin for one boxed number, deriving the dimension and raising on infinite parts as
	/// he does.
	/// </summary>
	internal static Lorrevex.NumVal hs(Lorrevex.NumVal a)
	{
		Lorrevex.NumVal result = new Lorrevex.NumVal();
		Lorrevex.Dim dim = a.m_dim;
		if (!ReferenceEquals(dim, Lorrevex.Dim.identity))
		{
			dim = Lorrevex.Dim.Id(dim, 1u);
		}
		result.m_dim = dim;
		mcasin(ref result.Data, ref a.Data);
		Lorrevex.num_val data = result.Data;
		if (double.IsInfinity(data.ip) || double.IsInfinity(data.rp))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Entry point for asin over a matrix, dispatching to hu, hw or hv.
	/// </summary>
	internal static Lorrevex.MatVal ht(Lorrevex.MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return hu(mx);
		}
		Lorrevex.Dim dim = mx.m_dim;
		if (!ReferenceEquals(dim, Lorrevex.Dim.identity))
		{
			dim = Lorrevex.Dim.Id(dim, 1u);
		}
		Lorrevex.MatVal result;
		if (mx.m_iarr == null)
		{
			result = hw(mx);
		}
		else
		{
			result = hv(mx);
		}
		result.m_dim = dim;
		return result;
	}

	/// <summary>
	/// Item-by-item asin walk using hs, hr and hq.
	/// </summary>
	internal static Lorrevex.MatVal hu(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object item = x.GetAt(row, col);
				object element;
				if (item is Lorrevex.NumVal number)
				{
					element = hs(number);
				}
				else
				{
					if (!(item is Lorrevex.MatVal matrix))
					{
						hq();
						return result;
					}
					element = hr(matrix);
				}
				result.SetAt(row, col, element);
			}
		}
		return result;
	}

	/// <summary>
	/// Complex asin loop over the strided arrays, with the same column skip by m_anr − rows.
	/// </summary>
	internal static Lorrevex.MatVal hv(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] imaginary = null;
		double[] real = new double[count];
		if (count != 0)
		{
			double[] rarr = x.m_rarr;
			double[] iarr = x.m_iarr;
			int index = 0;
			int columnEnd = rows;
			int source = x.m_offset;
			Lorrevex.num_val value = default(Lorrevex.num_val);
			Lorrevex.num_val result = default(Lorrevex.num_val);
			do
			{
				value.rp = rarr[source];
				value.ip = iarr[source];
				source++;
				mcasin(ref result, ref value);
				if (double.IsInfinity(result.ip) || double.IsInfinity(result.rp))
				{
					AppException.Raise("floating point error");
				}
				real[index] = result.rp;
				double resultIp = result.ip;
				if (resultIp != 0.0)
				{
					if (imaginary == null)
					{
						imaginary = new double[count];
					}
					imaginary[index] = resultIp;
				}
				index++;
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
			while (true);
		}
		return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Real-only input, but the imaginary parts are kept, because asin of a real value beyond ±1 is
	/// complex; for example, 2 gives π/2 − 1.3170i.
	/// </summary>
	internal static Lorrevex.MatVal hw(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] imaginary = null;
		double[] real = new double[count];
		if (count != 0)
		{
			double[] rarr = x.m_rarr;
			int index = 0;
			int columnEnd = rows;
			int source = x.m_offset;
			Lorrevex.num_val value = default(Lorrevex.num_val);
			Lorrevex.num_val result = default(Lorrevex.num_val);
			value.ip = 0.0;
			do
			{
				value.rp = rarr[source];
				source++;
				mcasin(ref result, ref value);
				if (double.IsInfinity(result.ip) || double.IsInfinity(result.rp))
				{
					AppException.Raise("floating point error");
				}
				real[index] = result.rp;
				double resultIp = result.ip;
				if (resultIp != 0.0)
				{
					if (imaginary == null)
					{
						imaginary = new double[count];
					}
					imaginary[index] = resultIp;
				}
				index++;
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
			while (true);
		}
		return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Complex inverse hyperbolic sine, organised in the same four cases as mcasin with the roles
	/// of the real and imaginary parts exchanged.
	/// </summary>
	internal static void mcasinh(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
	{
		double re = a.rp;
		double im = a.ip;
		double real = 0.0;
		double imaginary = 0.0;
		if (re == 0.0 && im == 0.0)
		{
			real = 0.0;
			imaginary = 0.0;
		}
		else if (im == 0.0)
		{
			imaginary = 0.0;
			// Beyond ±1e153, sqrt(re²+1)+|re| is replaced by 2·|re| to avoid overflow, giving
			// ln|re| + ln 2 with the sign of re.
			if (re > 1E+153 || re < -1E+153)
			{
				if (re >= 0.0)
				{
					real = Math.Log(re) + 0.6931471805599453;
				}
				else
				{
					real = -(Math.Log(-re) + 0.6931471805599453);
				}
			}
			else if (re >= 0.0)
			{
				// Negative inputs use odd symmetry, taking −ln(sqrt(re²+1) − re) so that the log
				// argument adds two positives.
				real = Math.Log(Math.Sqrt(re * re + 1.0) + re);
			}
			else
			{
				real = -Math.Log(Math.Sqrt(re * re + 1.0) - re);
			}
		}
		else if (re == 0.0)
		{
			// On the imaginary axis asinh(iy) = i·asin(y). Beyond ±1 the real part becomes
			// ln(sqrt(y²−1)+|y|) with the sign of y, and the imaginary part becomes ±π/2.
			if (im < -1.0)
			{
				if (im > -1E+153)
				{
					real = -Math.Log(Math.Sqrt(im * im - 1.0) - im);
					imaginary = -Math.PI / 2.0;
				}
				else
				{
					real = -Math.Log(-im) - 0.6931471805599453;
					imaginary = -Math.PI / 2.0;
				}
			}
			else if (im >= -1.0 && im <= 1.0)
			{
				real = 0.0;
				imaginary = Math.Asin(im);
			}
			else if (im < 1E+153)
			{
				real = Math.Log(Math.Sqrt(im * im - 1.0) + im);
				imaginary = Math.PI / 2.0;
			}
			else
			{
				real = Math.Log(im) + 0.6931471805599453;
				imaginary = Math.PI / 2.0;
			}
		}
		else
		{
			double absRe = Math.Abs(re);
			double upper;
			double lower;
			double upperHalf;
			double lowerHalf;
			// This threshold is 1e153 rather than mcasin's 1e7. upper is |z + i| and lower is |z −
			// i|; the real part is acosh of their half-sum with the sign of re, and the imaginary
			// part is asin of their half-difference.
			if (!(absRe > 1E+153) && !(Math.Abs(im) > 1E+153))
			{
				double modulusSquared = im * im + re * re;
				double twiceIm = im * 2.0;
				// re² + im² + 2·im + 1 equals re² + (im+1)², the squared distance to −i.
				upper = Math.Sqrt(twiceIm + modulusSquared + 1.0);
				lower = Math.Sqrt(modulusSquared - twiceIm + 1.0);
				lowerHalf = lower * 0.5;
				upperHalf = upper * 0.5;
				double alpha = upperHalf + lowerHalf;
				// The half-sum is at least 1 exactly. Clamping stops rounding from making alpha² −
				// 1 negative.
				if (alpha < 1.0)
				{
					alpha = 1.0;
				}
				int sign = ((!(re >= 0.0)) ? (-1) : 1);
				real = Math.Log(Math.Sqrt(alpha * alpha - 1.0) + alpha) * sign;
			}
			else
			{
				// Large inputs are scaled by the larger magnitude. ln 2 is added back to ln of the
				// half-sum, which gives ln(upper + lower), the large-argument form of acosh.
				double absIm = Math.Abs(im);
				if (absRe > absIm)
				{
					double plusRatio = (im + 1.0) / re;
					double minusRatio = (im - 1.0) / re;
					upper = Math.Sqrt(plusRatio * plusRatio + 1.0) * absRe;
					lower = Math.Sqrt(minusRatio * minusRatio + 1.0) * absRe;
				}
				else
				{
					double ratio = re / im;
					double plusRatio = (im + 1.0) / im;
					double minusRatio = (im - 1.0) / im;
					double ratioSquared = ratio * ratio;
					upper = Math.Sqrt(plusRatio * plusRatio + ratioSquared) * absIm;
					lower = Math.Sqrt(minusRatio * minusRatio + ratioSquared) * absIm;
				}
				int sign = ((!(re >= 0.0)) ? (-1) : 1);
				lowerHalf = lower * 0.5;
				upperHalf = upper * 0.5;
				real = (Math.Log(upperHalf + lowerHalf) + 0.6931471805599453) * sign;
			}
			double sinValue = upperHalf - lowerHalf;
			// Since |z+i|² − |z−i|² = 4·im, the half-difference equals 2·im/(lower + upper), which
			// recovers a value that cancelled to zero.
			if (sinValue == 0.0)
			{
				sinValue = im * 2.0 / (lower + upper);
			}
			// Clamped so that Math.Asin never receives a value just outside [−1, 1].
			if (sinValue > 1.0)
			{
				sinValue = 1.0;
			}
			else if (sinValue < -1.0)
			{
				sinValue = -1.0;
			}
			imaginary = Math.Asin(sinValue);
		}
		res.rp = real;
		res.ip = imaginary;
	}

	/// <summary>
	/// Passes the shared shape message to bp with 1uL, as gv, hc, hj and hq do.
	/// </summary>
	internal static void hx()
	{
		fixed (byte* message = "must be a scalar or a vector"u8)
		{
			bp((sbyte*)message, 1uL);
		}
	}
}
