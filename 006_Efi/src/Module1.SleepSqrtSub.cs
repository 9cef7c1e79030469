/*
 * Implements three groups of operations: an element-wise pause that sleeps for each element's real
 * part in seconds and returns the value unchanged, an element-wise complex square root, and a
 * family of subtraction dispatchers for scalars and matrices, plus a small string-argument reader.
 * Each of the pause and root operations has a scalar entry, a vector-checking entry and a matrix
 * entry. The matrix entry sends cell matrices (HasPtrs) to a walk that calls the scalar or vector
 * entry back for every cell, and otherwise picks a dense complex loop or a dense real loop by
 * whether the imaginary array exists. Dense loops read column-major storage from m_offset with
 * column stride m_anr and write compact arrays of m_rows × m_cols, creating the imaginary array
 * only on the first nonzero imaginary part. Results get their unit from Dim, and any infinite
 * result part raises "floating point error".
 */
using Lorrevex;
using Mpl.Run;

internal partial class Module1
{
	/// <summary>
	/// A value with more than one column is passed to bp with position 1 before amq does the pause.
	/// </summary>
	internal static MatVal amo(MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			bp("must be vector", 1ul);
		}
		MatVal result = amq(mx);
		return result;
	}

	/// <summary>
	/// Pauses the thread for a's real part in seconds, then returns a's number unchanged with its
	/// unit replaced. Example: rp = 1.5 sleeps 1500 ms, while rp = 0.0004 truncates to 0 ms and
	/// does not pause.
	/// </summary>
	internal static NumVal amp(NumVal a)
	{
		NumVal res = new NumVal();
		Dim d = a.m_dim;
		((Lorrevex.DimVal)(object)res).m_dim = (d == Dim.identity ? d : Dim.Id(d, 1u));
		System.Threading.Thread.Sleep((int)(1000.0 * a.Data.rp));
		res.Data = a.Data;
		// The data is copied unchanged, so this raises only for an input whose real or imaginary
		// part is already infinite.
		uint num = (uint)(System.Double.IsInfinity(res.Data.ip) ? 1 : 0);
		if ((System.Double.IsInfinity(res.Data.rp) ? 1 : 0) != 0 || num != 0)
		{
			AppException.Raise("floating point error");
		}
		return res;
	}

	internal static MatVal amq(MatVal mx)
	{
		// Cell matrices go to amr, which sets units cell by cell, so the unit computed below is
		// applied only to dense results.
		if (mx.HasPtrs)
		{
			return amr(mx);
		}
		MatVal result;
		Dim d = mx.m_dim;
		Dim d2 = (d == Dim.identity ? d : Dim.Id(d, 1u));
		if (mx.m_iarr != null)
		{
			result = ams(mx);
		}
		else
		{
			result = amt(mx);
		}
        result.m_dim = d2;
		return result;
	}

	/// <summary>
	/// Walks columns in the outer loop and rows in the inner one, replacing each scalar cell
	/// through amp and each matrix cell through amo, which demands a column vector. A cell of any
	/// other type makes it call SleepNotScalarOrVector and return the result with the remaining
	/// cells as new MatVal(m_rows, m_cols) left them.
	/// </summary>
	internal static MatVal amr(MatVal x)
	{
		int m_rows = x.Data.m_rows;
		int m_cols = x.Data.m_cols;
		MatVal result = new MatVal(m_rows, m_cols);
		int num = 0;
		if (0 < m_cols)
		{
			int num2;
			while (true)
			{
				num2 = 0;
				if (0 < m_rows)
				{
					do
					{
						object obj = x.GetAt(num2, num);
						if (obj is NumVal num3)
						{
							obj = amp(num3);
						}
						else
						{
							if (!(obj is MatVal mx))
							{
								SleepNotScalarOrVector();
								return result;
							}
							obj = amo(mx);
						}
						result.SetAt(num2, num, obj);
					}
					while (++num2 < m_rows);
				}
				if (++num >= m_cols)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Dense complex pause: each element sleeps on its own truncated length, so the total delay is
	/// the sum, e.g. real parts 0.5 and 1.25 give 500 + 1250 = 1750 ms; values are then copied into
	/// compact arrays.
	/// </summary>
	internal static MatVal ams(MatVal x)
	{
		int m_rows = x.Data.m_rows;
		int num = x.Data.m_cols * m_rows;
		double[] array = null;
		double[] array2 = new double[num];
		if (num != 0)
		{
			double[] m_rarr = x.m_rarr;
			double[] m_iarr = x.m_iarr;
			int num3 = m_rows;
			num_val num_val2 = default(num_val);
			int num2;
			num2 = 0;
			int i;
			// i walks the source storage, num2 counts output elements and num3 marks where the
			// current column ends. Example with m_rows = 2, m_anr = 5, m_offset = 0: i visits 0
			// and 1, then the skip adds 3 and the loop increment adds 1, so column two starts at
			// 5.
			for (i = x.m_offset; true; i++)
			{
				num_val2.rp = m_rarr[i];
				num_val2.ip = m_iarr[i];
				System.Threading.Thread.Sleep((int)(1000.0 * num_val2.rp));
				num_val num_val3 = num_val2;
				double rp = num_val3.rp;
				double ip = num_val3.ip;
				uint num4 = (uint)(System.Double.IsInfinity(ip) ? 1 : 0);
				if ((System.Double.IsInfinity(rp) ? 1 : 0) != 0 || num4 != 0)
				{
					AppException.Raise("floating point error");
				}
				array2[num2] = rp;
				// The imaginary array is made on the first nonzero imaginary part, so a complex
				// input whose imaginary parts are all zero comes back with null imaginary storage.
				if (ip != 0.0)
				{
					if (array == null)
					{
						array = new double[num];
					}
					array[num2] = ip;
				}
				if (++num2 < num3)
				{
					continue;
				}
				// This is the only exit, reached after rows × cols elements; the num != 0 guard
				// keeps an empty matrix out, since the body reads an element before any test.
				if (num2 >= num)
				{
					break;
				}
				num3 += m_rows;
				i += x.Data.m_anr - m_rows;
			}
		}
		return new MatVal(array2, array, m_rows, x.Data.m_cols);
	}

	/// <summary>
	/// Real-only pause over dense storage with the same stride walk as ams; the result never gets
	/// an imaginary array.
	/// </summary>
	internal static MatVal amt(MatVal x)
	{
		int m_rows = x.Data.m_rows;
		int num = x.Data.m_cols * m_rows;
		double[] array = new double[num];
		if (num != 0)
		{
			double[] rarr = x.m_rarr;
			num_val num_val = default(num_val);
			num_val num_val2 = default(num_val);
			num_val2.ip = 0.0;
			int num3 = m_rows;
			int num2;
			num2 = 0;
			int i;
			for (i = x.m_offset; true; i++)
			{
				double rarr2 = rarr[i];
				num_val2.rp = rarr2;
				System.Threading.Thread.Sleep((int)(1000.0 * rarr2));
				num_val = num_val2;
				double rp = num_val.rp;
				if (System.Double.IsInfinity(rp))
				{
					AppException.Raise("floating point error");
				}
				array[num2] = rp;
				if (++num2 < num3)
				{
					continue;
				}
				if (num2 >= num)
				{
					break;
				}
				num3 += m_rows;
				i += x.Data.m_anr - m_rows;
			}
		}
		return new MatVal(array, null, m_rows, x.Data.m_cols);
	}

	/// <summary>
	/// Writes into res the complex square root of a whose real part is nonnegative, handling purely
	/// real, purely imaginary and general inputs separately.
	/// </summary>
	internal static void mcsqrt(ref num_val res, ref num_val a)
	{
		double num = a.ip;
		if (num != 0.0)
		{
			if (a.rp != 0.0)
			{
				mcabs(ref res, ref a);
				double num3 = System.Math.Sqrt(res.rp);
				// This is half of the angle returned by RealAtan2 from the absolute parts. It is computed
				// for the first quadrant and mapped back by the swap and sign steps below.
				double num4 = RealAtan2(System.Math.Abs(a.ip), System.Math.Abs(a.rp)) * 0.5;
				bool num5 = a.rp < 0.0;
				bool flag = a.ip < 0.0;
				res.rp = System.Math.Cos(num4) * num3;
				double num6 = (res.ip = System.Math.Sin(num4) * num3);
				if (num5)
				{
					double rp = res.rp;
					res.rp = num6;
					res.ip = rp;
				}
				if (flag)
				{
					res.ip = 0.0 - res.ip;
				}
			}
			else
			{
				// Purely imaginary input: both parts have size sqrt(|ip| / 2), e.g. 8i gives 2+2i
				// because (2+2i)² = 8i, and -8i gives 2-2i.
				double num6 = System.Math.Sqrt(System.Math.Abs(num) * 0.5);
				res.rp = num6;
				res.ip = ((!(a.ip < 0.0)) ? num6 : (0.0 - num6));
			}
		}
		else
		{
			// Purely real input: a negative value gives a purely imaginary root, e.g. -9 gives
			// 0+3i; zero and positive values give a real root.
			double rp = a.rp;
			if (rp < 0.0)
			{
				res.rp = 0.0;
				res.ip = System.Math.Sqrt(0.0 - a.rp);
			}
			else
			{
				res.rp = System.Math.Sqrt(rp);
				res.ip = 0.0;
			}
		}
	}

	internal static void amu()
	{
		bp("must be a scalar or a vector", 1ul);
	}

	/// <summary>
	/// Same single-column check as amo, followed by the square root in amx.
	/// </summary>
	internal static MatVal amv(MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			bp("must be vector", 1ul);
		}
		MatVal result = amx(mx);
		return result;
	}

	/// <summary>
	/// Square root of one scalar through mcsqrt; the unit becomes Dim.Pwr(d, 0.5) and an infinite
	/// result part raises.
	/// </summary>
	internal static NumVal amw(NumVal a)
	{
		NumVal numVal = new NumVal();
		Dim d = a.m_dim;
		((Lorrevex.DimVal)(object)numVal).m_dim = Dim.Pwr(d, 0.5);
		mcsqrt(ref numVal.Data, ref a.Data);
		uint num = (uint)(System.Double.IsInfinity(numVal.Data.ip) ? 1 : 0);
		if ((System.Double.IsInfinity(numVal.Data.rp) ? 1 : 0) != 0 || num != 0)
		{
			AppException.Raise("floating point error");
		}
		return numVal;
	}

	/// <summary>
	/// Cell matrices go to amy; dense ones go to amz when an imaginary array exists and to ana
	/// otherwise, and then take the unit raised to the power 0.5.
	/// </summary>
	internal static MatVal amx(MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return amy(mx);
		}
		MatVal result;
		Dim d = Dim.Pwr(mx.m_dim, 0.5);
		if (mx.m_iarr != null)
		{
			result = amz(mx);
		}
		else
		{
			result = ana(mx);
		}
        result.m_dim = d;
		return result;
	}

	/// <summary>
	/// Same cell walk as amr, using amw for scalar cells, amv for matrix cells and amu for any
	/// other cell type before returning the partly filled result.
	/// </summary>
	internal static MatVal amy(MatVal x)
	{
		int m_rows = x.Data.m_rows;
		int m_cols = x.Data.m_cols;
		MatVal result = new MatVal(m_rows, m_cols);
		int num = 0;
		if (0 < m_cols)
		{
			int num2;
			while (true)
			{
				num2 = 0;
				if (0 < m_rows)
				{
					do
					{
						object obj = x.GetAt(num2, num);
						if (obj is NumVal a)
						{
							obj = amw(a);
						}
						else
						{
							if (!(obj is MatVal mx))
							{
								amu();
								return result;
							}
							obj = amv(mx);
						}
						result.SetAt(num2, num, obj);
					}
					while (++num2 < m_rows);
				}
				if (++num >= m_cols)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Dense complex square root with the same stride walk as ams; the imaginary output is created
	/// only when some root has a nonzero imaginary part.
	/// </summary>
	internal static MatVal amz(MatVal x)
	{
		int m_rows = x.Data.m_rows;
		int num = x.Data.m_cols * m_rows;
		double[] iarr = null;
		double[] array = new double[num];
		if (num != 0)
		{
			double[] m_rarr = x.m_rarr;
			double[] m_iarr = x.m_iarr;
			int num3 = m_rows;
			num_val num_val = default(num_val);
			num_val num_val2 = default(num_val);
			int num2;
			num2 = 0;
			int i;
			for (i = x.m_offset; true; i++)
			{
				num_val.rp = m_rarr[i];
				num_val.ip = m_iarr[i];
				mcsqrt(ref num_val2, ref num_val);
				uint num5 = (uint)(System.Double.IsInfinity(num_val2.ip) ? 1 : 0);
				if ((System.Double.IsInfinity(num_val2.rp) ? 1 : 0) != 0 || num5 != 0)
				{
					AppException.Raise("floating point error");
				}
				array[num2] = num_val2.rp;
				double ip = num_val2.ip;
				if (ip != 0.0)
				{
					if (iarr == null)
					{
						iarr = new double[num];
					}
					iarr[num2] = ip;
				}
				if (++num2 < num3)
				{
					continue;
				}
				if (num2 >= num)
				{
					break;
				}
				num3 += m_rows;
				i += x.Data.m_anr - m_rows;
			}
		}
		return new MatVal(array, iarr, m_rows, x.Data.m_cols);
	}

	/// <summary>
	/// Real input can still give complex output: a negative element such as -4 has root 0+2i, and
	/// that is what makes the imaginary array appear.
	/// </summary>
	internal static MatVal ana(MatVal x)
	{
		int m_rows = x.Data.m_rows;
		int num = x.Data.m_cols * m_rows;
		double[] array = null;
		double[] array2 = new double[num];
		if (num != 0)
		{
			double[] m_rarr = x.m_rarr;
			num_val num_val = default(num_val);
			num_val num_val2 = default(num_val);
			num_val2.ip = 0.0;
			int num3 = m_rows;
			int num2;
			num2 = 0;
			int i;
			for (i = x.m_offset; true; i++)
			{
				num_val2.rp = m_rarr[i];
				mcsqrt(ref num_val, ref num_val2);
				uint num4 = (uint)(System.Double.IsInfinity(num_val.rp) ? 1 : 0);
				if ((System.Double.IsInfinity(num_val.ip) ? 1 : 0) != 0 || num4 != 0)
				{
					AppException.Raise("floating point error");
				}
				array2[num2] = num_val.rp;
				double ip = num_val.ip;
				if (ip != 0.0)
				{
					if (array == null)
					{
						array = new double[num];
					}
					array[num2] = ip;
				}
				if (++num2 < num3)
				{
					continue;
				}
				if (num2 >= num)
				{
					break;
				}
				num3 += m_rows;
				i += x.Data.m_anr - m_rows;
			}
		}
		return new MatVal(array2, array, m_rows, x.Data.m_cols);
	}

	/// <summary>
	/// Returns true and sets ret when v is a string or a DimVal whose IsString is non-null; null v
	/// returns false without touching ret.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool anb(object v, ref string ret)
	{
		if (v == null)
		{
			return false;
		}
		// A non-string v is cast to DimVal, so a value of any other type makes the cast throw
		// InvalidCastException.
		string text = v as string ?? ((Lorrevex.DimVal)v).IsString;
		if ((object)text != null)
		{
			ret = text;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reads v as a string and calls bp with msg and position param when it is not one; ret stays
	/// null in that case if bp returns.
	/// </summary>
	internal static string anc(object v, uint param, string msg, ref Efi.Error.StringArgError test)
	{
		string ret = null;
		if (!anb(v, ref ret))
		{
			bp(msg, param);
		}
		return ret;
	}

	/// <summary>
	/// Sets r to a - b part by part; when the real difference is NaN, e.g. infinity minus infinity,
	/// the imaginary part is set to 0 instead of being subtracted.
	/// </summary>
	internal static void mcsub(ref num_val r, ref num_val a, ref num_val b)
	{
		double rp = (r.rp = a.rp - b.rp);
		r.ip = ((!(rp != rp)) ? (a.ip - b.ip) : 0.0);
	}

	internal static void ane(ulong i)
	{
		bp("must be a scalar or a matrix", i);
	}

	/// <summary>
	/// Returns the position unchanged, so ano and anu report argument positions as given, unlike
	/// aoa.
	/// </summary>
	internal static ulong anf(ulong i)
	{
		return i;
	}

	/// <summary>
	/// Subtracts only matrices of equal shape; ank relies on this check.
	/// </summary>
	internal static MatVal ang(MatVal a, MatVal b)
	{
		if (a.Data.m_rows == b.Data.m_rows && a.Data.m_cols == b.Data.m_cols)
		{
			return ank(a, b);
		}
		// A shape mismatch is reported with position ulong.MaxValue, and null is returned if bp
		// returns.
		bp("array size mismatch", ulong.MaxValue);
		return null;
	}

	/// <summary>
	/// Matrix a with scalar b: cell matrices go to anl, and dense ones go to a helper chosen by
	/// whether a has an imaginary array and whether b's imaginary part is zero. The unit is kept
	/// when both units are equal and taken from Dim.Eq otherwise.
	/// </summary>
	internal static MatVal anh(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return anl(a, b);
		}
		MatVal result;
		Dim d = b.m_dim;
		Dim d2 = a.m_dim;
		Dim d3 = (d == d2) ? d : Dim.Eq(d, d2);
		if (a.m_iarr == null)
		{
			result = ((b.Data.ip == 0.0) ? SubtractRealScalarRealMatrix(a, ref b.Data) : SubtractComplexScalarRealMatrix(a, ref b.Data));
		}
		else
		{
			result = SubtractScalarComplexMatrix(a, ref b.Data);
		}
        result.m_dim = d3;
		return result;
	}

	/// <summary>
	/// Matrix a with scalar b, with cell matrices sent to ano and the same unit and helper choice
	/// as anh.
	/// </summary>
	internal static MatVal ani(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return ano(a, b);
		}
		MatVal result;
		Dim d = b.m_dim;
		Dim d3 = a.m_dim;
		Dim d4 = (d3 == d) ? d3 : Dim.Eq(d3, d);
		if (a.m_iarr == null)
		{
			result = ((b.Data.ip == 0.0) ? SubtractRealMatrixRealScalar(a, ref b.Data) : SubtractRealMatrixComplexScalar(a, ref b.Data));
		}
		else
		{
			result = SubtractComplexMatrixScalar(a, ref b.Data);
		}
        result.m_dim = d4;
		return result;
	}

	/// <summary>
	/// Scalar a - b through mcsub, e.g. anj(5, 2) gives 3; the unit comes from Dim.Eq when the
	/// units differ, and an infinite part raises.
	/// </summary>
	internal static NumVal anj(NumVal a, NumVal b)
	{
		NumVal numVal = new NumVal();
		Dim d = b.m_dim;
		Dim d2 = a.m_dim;
		((Lorrevex.DimVal)(object)numVal).m_dim = (d2 == d) ? d2 : Dim.Eq(d2, d);
		mcsub(ref numVal.Data, ref a.Data, ref b.Data);
		uint num = (uint)(System.Double.IsInfinity(numVal.Data.ip) ? 1 : 0);
		if ((System.Double.IsInfinity(numVal.Data.rp) ? 1 : 0) != 0 || num != 0)
		{
			AppException.Raise("floating point error");
		}
		return numVal;
	}

	/// <summary>
	/// Cell matrices on either side go to anu; dense pairs pick one of four helpers by which
	/// operands have imaginary arrays.
	/// </summary>
	internal static MatVal ank(MatVal a, MatVal b)
	{
		if (a.HasPtrs || b.HasPtrs)
		{
			return anu(a, b);
		}
		MatVal result;
		Dim d = b.m_dim;
		Dim d2 = a.m_dim;
		Dim d3 = (d2 == d) ? d2 : Dim.Eq(d2, d);
		if (a.m_iarr == null)
		{
			result = ((b.m_iarr == null) ? SubtractRealRealMatrices(a, b) : SubtractRealComplexMatrices(a, b));
		}
		else
		{
			result = ((b.m_iarr == null) ? SubtractComplexRealMatrices(a, b) : SubtractComplexComplexMatrices(a, b));
		}
        result.m_dim = d3;
		return result;
	}

	/// <summary>
	/// Applies b to every cell of a: a scalar cell goes to aod, which gives b minus the cell, and a
	/// matrix cell goes to anh. Any other cell type is reported through anz with positions mapped
	/// by aoa, and the partly filled result is returned.
	/// </summary>
	internal static MatVal anl(MatVal a, NumVal b)
	{
		int m_rows = a.Data.m_rows;
		int m_cols = a.Data.m_cols;
		MatVal result = new MatVal(m_rows, m_cols);
		int num = 0;
		if (0 < m_cols)
		{
			int num2;
			while (true)
			{
				num2 = 0;
				if (0 < m_rows)
				{
					do
					{
						object obj = a.GetAt(num2, num);
						if (obj is NumVal num3)
						{
							if ((object)b is NumVal num4)
							{
								obj = aod(num3, num4);
							}
							else if ((object)b is MatVal mx)
							{
								obj = aoc(mx, num3);
							}
							else
							{
								// aoa(2) is 1 and aoa(1) is 2, so these calls report positions 1,
								// 1 and 2.
								anz(aoa(2ul));
								anz(aoa(2ul));
								anz(aoa(1ul));
								return result;
							}
						}
						else
						{
							if (!(obj is MatVal a2))
							{
								anz(aoa(1ul));
								return result;
							}
							if ((object)b is NumVal b2)
							{
								obj = anh(a2, b2);
							}
							else if ((object)b is MatVal mx2)
							{
								obj = aob(a2, mx2);
							}
							else
							{
								anz(aoa(2ul));
								anz(aoa(1ul));
								return result;
							}
						}
						result.SetAt(num2, num, obj);
					}
					while (++num2 < m_rows);
				}
				if (++num >= m_cols)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Like anl, but a scalar cell goes to anj, giving the cell minus b, and a matrix cell goes to
	/// ani; errors go through ane with positions left unchanged by anf.
	/// </summary>
	internal static MatVal ano(MatVal a, NumVal b)
	{
		int m_rows = a.Data.m_rows;
		int m_cols = a.Data.m_cols;
		MatVal result = new MatVal(m_rows, m_cols);
		int num = 0;
		if (0 < m_cols)
		{
			int num2;
			while (true)
			{
				num2 = 0;
				if (0 < m_rows)
				{
					do
					{
						object obj = a.GetAt(num2, num);
						if (obj is NumVal num3)
						{
							if ((object)b is NumVal a2)
							{
								obj = anj(num3, a2);
							}
							else if ((object)b is MatVal a3)
							{
								obj = anh(a3, num3);
							}
							else
							{
								ane(anf(2ul));
								ane(anf(2ul));
								ane(anf(1ul));
								return result;
							}
						}
						else
						{
							if (!(obj is MatVal mx))
							{
								ane(anf(1ul));
								return result;
							}
							if ((object)b is NumVal b2)
							{
								obj = ani(mx, b2);
							}
							else if ((object)b is MatVal b3)
							{
								obj = ang(mx, b3);
							}
							else
							{
								ane(anf(2ul));
								ane(anf(1ul));
								return result;
							}
						}
						result.SetAt(num2, num, obj);
					}
					while (++num2 < m_rows);
				}
				if (++num >= m_cols)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Pairs the cells of a and b at the same row and column, sized by a, so b must have at least
	/// a's shape, which ang checks before ank reaches here. Scalar pairs use anj (a's cell minus
	/// b's), and the other pairs go to anh, ani or ang.
	/// </summary>
	internal static MatVal anu(MatVal a, MatVal b)
	{
		int m_rows = a.Data.m_rows;
		int m_cols = a.Data.m_cols;
		MatVal result = new MatVal(m_rows, m_cols);
		int num = 0;
		if (0 < m_cols)
		{
			int num2;
			while (true)
			{
				num2 = 0;
				if (0 < m_rows)
				{
					do
					{
						object obj = b.GetAt(num2, num);
						object obj2 = a.GetAt(num2, num);
						if (obj2 is NumVal num3)
						{
							if (obj is NumVal num4)
							{
								obj = anj(num3, num4);
							}
							else if (obj is MatVal mx)
							{
								obj = anh(mx, num3);
							}
							else
							{
								ane(anf(2ul));
								ane(anf(2ul));
								ane(anf(1ul));
								return result;
							}
						}
						else
						{
							if (!(obj2 is MatVal a2))
							{
								ane(anf(1ul));
								return result;
							}
							if (obj is NumVal b2)
							{
								obj = ani(a2, b2);
							}
							else if (obj is MatVal mx2)
							{
								obj = ang(a2, mx2);
							}
							else
							{
								ane(anf(2ul));
								ane(anf(1ul));
								return result;
							}
						}
						result.SetAt(num2, num, obj);
					}
					while (++num2 < m_rows);
				}
				if (++num >= m_cols)
				{
					break;
				}
			}
		}
		return result;
	}

	internal static void anz(ulong i)
	{
		bp("must be a scalar or a matrix", i);
	}

	/// <summary>
	/// Maps argument position 1 to 2 and position 2 to 1; anl and aoi use it where ano and anu use
	/// anf.
	/// </summary>
	internal static ulong aoa(ulong i)
	{
		return 3 - i;
	}

	/// <summary>
	/// Same shape check as ang, leading to aoe.
	/// </summary>
	internal static MatVal aob(MatVal a, MatVal b)
	{
		if (a.Data.m_rows == b.Data.m_rows && a.Data.m_cols == b.Data.m_cols)
		{
			return aoe(a, b);
		}
		bp("array size mismatch", ulong.MaxValue);
		return null;
	}

	/// <summary>
	/// Matrix a with scalar b, with cell matrices sent to aof; the helpers for a complex scalar or
	/// a complex matrix differ from those in ani.
	/// </summary>
	internal static MatVal aoc(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return aof(a, b);
		}
		MatVal result;
		Dim d = b.m_dim;
		Dim d2 = a.m_dim;
		Dim d3 = (d2 == d) ? d2 : Dim.Eq(d2, d);
		if (a.m_iarr == null)
		{
			result = ((b.Data.ip == 0.0) ? SubtractRealMatrixRealScalar(a, ref b.Data) : SubtractRealMatrixComplexScalarSwapped(a, ref b.Data));
		}
		else
		{
			result = SubtractComplexMatrixScalarSwapped(a, ref b.Data);
		}
        result.m_dim = d3;
		return result;
	}

	/// <summary>
	/// Scalar subtraction with reversed operands: mcsub receives b and then a, so aod(2, 5) gives
	/// 3.
	/// </summary>
	internal static NumVal aod(NumVal a, NumVal b)
	{
		NumVal numVal = new NumVal();
		Dim d = b.m_dim;
		Dim d2 = a.m_dim;
		((Lorrevex.DimVal)(object)numVal).m_dim = (d == d2) ? d : Dim.Eq(d, d2);
		mcsub(ref numVal.Data, ref b.Data, ref a.Data);
		uint num = (uint)(System.Double.IsInfinity(numVal.Data.ip) ? 1 : 0);
		if ((System.Double.IsInfinity(numVal.Data.rp) ? 1 : 0) != 0 || num != 0)
		{
			AppException.Raise("floating point error");
		}
		return numVal;
	}

	/// <summary>
	/// Cell matrices on either side go to aoi; dense pairs pick one of four helpers as in ank, and
	/// the unit comes from Dim.Eq when the units differ.
	/// </summary>
	internal static MatVal aoe(MatVal a, MatVal b)
	{
		if (a.HasPtrs || b.HasPtrs)
		{
			return aoi(a, b);
		}
		MatVal result;
		Dim d = b.m_dim;
		Dim d2 = a.m_dim;
		Dim d3 = (d == d2) ? d : Dim.Eq(d, d2);
		if (a.m_iarr == null)
		{
			result = ((b.m_iarr == null) ? SubtractRealRealMatricesSwapped(a, b) : SubtractRealComplexMatricesSwapped(a, b));
		}
		else
		{
			result = ((b.m_iarr == null) ? SubtractComplexRealMatricesSwapped(a, b) : SubtractComplexComplexMatricesSwapped(a, b));
		}
        result.m_dim = d3;
		return result;
	}

	/// <summary>
	/// Like anl, but a scalar cell goes to aoq, giving the cell minus b, and a matrix cell goes to
	/// aoc; errors go through aon with positions mapped by aoo.
	/// </summary>
	internal static MatVal aof(MatVal a, NumVal b)
	{
		int m_rows = a.Data.m_rows;
		int m_cols = a.Data.m_cols;
		MatVal result = new MatVal(m_rows, m_cols);
		int num = 0;
		if (0 < m_cols)
		{
			int num2;
			while (true)
			{
				num2 = 0;
				if (0 < m_rows)
				{
					do
					{
						object obj = a.GetAt(num2, num);
						if (obj is NumVal num3)
						{
							if ((object)b is NumVal a2)
							{
								obj = aoq(num3, a2);
							}
							else if ((object)b is MatVal a3)
							{
								obj = anh(a3, num3);
							}
							else
							{
								aon(aoo(2ul));
								aon(aoo(2ul));
								aon(aoo(1ul));
								return result;
							}
						}
						else
						{
							if (!(obj is MatVal mx))
							{
								aon(aoo(1ul));
								return result;
							}
							if ((object)b is NumVal b2)
							{
								obj = aoc(mx, b2);
							}
							else if ((object)b is MatVal b3)
							{
								obj = aop(mx, b3);
							}
							else
							{
								aon(aoo(2ul));
								aon(aoo(1ul));
								return result;
							}
						}
						result.SetAt(num2, num, obj);
					}
					while (++num2 < m_rows);
				}
				if (++num >= m_cols)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Same-position walk over a and b like anu, but scalar pairs use aod, so each such result cell
	/// is b's cell minus a's; other type mixes report through anz with positions mapped by aoa.
	/// </summary>
	internal static MatVal aoi(MatVal a, MatVal b)
	{
		int m_rows = a.Data.m_rows;
		int m_cols = a.Data.m_cols;
		MatVal result = new MatVal(m_rows, m_cols);
		int num = 0;
		if (0 < m_cols)
		{
			int num2;
			while (true)
			{
				num2 = 0;
				if (0 < m_rows)
				{
					do
					{
						object obj = b.GetAt(num2, num);
						object obj2 = a.GetAt(num2, num);
						if (obj2 is NumVal num3)
						{
							if (obj is NumVal num4)
							{
								obj = aod(num3, num4);
							}
							else if (obj is MatVal mx)
							{
								obj = aoc(mx, num3);
							}
							else
							{
								anz(aoa(2ul));
								anz(aoa(2ul));
								anz(aoa(1ul));
								return result;
							}
						}
						else
						{
							if (!(obj2 is MatVal a2))
							{
								anz(aoa(1ul));
								return result;
							}
							if (obj is NumVal b2)
							{
								obj = anh(a2, b2);
							}
							else if (obj is MatVal mx2)
							{
								obj = aob(a2, mx2);
							}
							else
							{
								anz(aoa(2ul));
								anz(aoa(1ul));
								return result;
							}
						}
						result.SetAt(num2, num, obj);
					}
					while (++num2 < m_rows);
				}
				if (++num >= m_cols)
				{
					break;
				}
			}
		}
		return result;
	}

	internal static void aon(ulong i)
	{
		bp("must be a scalar or a matrix", i);
	}

	/// <summary>
	/// Same mapping as aoa: 1 becomes 2 and 2 becomes 1.
	/// </summary>
	internal static ulong aoo(ulong i)
	{
		return 3 - i;
	}

	/// <summary>
	/// Same shape check as ang, leading to aor.
	/// </summary>
	internal static MatVal aop(MatVal a, MatVal b)
	{
		if (a.Data.m_rows == b.Data.m_rows && a.Data.m_cols == b.Data.m_cols)
		{
			return aor(a, b);
		}
		bp("array size mismatch", ulong.MaxValue);
		return null;
	}

	/// <summary>
	/// Same as anj: a - b through mcsub, e.g. aoq(5, 2) gives 3, with the unit from Dim.Eq when the
	/// units differ.
	/// </summary>
	internal static NumVal aoq(NumVal a, NumVal b)
	{
		NumVal numVal = new NumVal();
		Dim d = b.m_dim;
		Dim d2 = a.m_dim;
		((Lorrevex.DimVal)(object)numVal).m_dim = (d2 == d) ? d2 : Dim.Eq(d2, d);
		mcsub(ref numVal.Data, ref a.Data, ref b.Data);
		uint num = (uint)(System.Double.IsInfinity(numVal.Data.ip) ? 1 : 0);
		if ((System.Double.IsInfinity(numVal.Data.rp) ? 1 : 0) != 0 || num != 0)
		{
			AppException.Raise("floating point error");
		}
		return numVal;
	}

	/// <summary>
	/// Cell matrices on either side go to aos; a real pair uses the same helper as ank, while the
	/// complex cases use their own helpers.
	/// </summary>
	internal static MatVal aor(MatVal a, MatVal b)
	{
		if (a.HasPtrs || b.HasPtrs)
		{
			return aos(a, b);
		}
		MatVal result;
		Dim d = b.m_dim;
		Dim d2 = a.m_dim;
		Dim d3 = (d2 == d) ? d2 : Dim.Eq(d2, d);
		if (a.m_iarr == null)
		{
			result = ((b.m_iarr == null) ? SubtractRealRealMatrices(a, b) : SubtractRealComplexMatricesSwappedInner(a, b));
		}
		else
		{
			result = ((b.m_iarr == null) ? SubtractComplexRealMatricesSwappedInner(a, b) : SubtractComplexComplexMatricesSwappedInner(a, b));
		}
        result.m_dim = d3;
		return result;
	}
}
