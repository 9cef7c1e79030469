/*
 * Applies a binary operation built on mcdelta to scalars, column vectors and nested matrices. When
 * HasPtrs is set on a matrix, its cells are read column by column through GetAt. Each cell is a
 * NumVal or a nested MatVal, and it is routed to a scalar routine (sk or sy), to the vector checks
 * (si, sj, sx) or to unshown helpers, so nesting recurses through these calls. Flat matrices go to
 * one of four dense kernels, picked by which operands carry an imaginary array, and the result
 * unit is set afterwards. sk passes b before a to mcdelta, while sy passes a first and takes the
 * unit from b alone.
 */
#pragma warning disable CS0109 // does not hide inherited member; new keyword is not required

using System;

internal partial class Module1
{

	/// <summary>
	/// Builds a result of a's shape by walking a's cells column by column; each cell is combined
	/// with b through sk, sj, rl or si, chosen by the pair of runtime types.
	/// </summary>
	internal static Lorrevex.MatVal ry(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		int i, ii;
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		for (ii = 0; ii < cols; ++ii)
		{
			for (i = 0; i < rows; ++i)
			{
				object v1 = a.GetAt(i, ii);
				object val;
				if ((v1 is Lorrevex.NumVal va))
				{
					// Casting b to object lets it be type-tested like the cell; a null b fails
					// both tests and falls to the ro(2UL) report.
					if (((object)b is Lorrevex.NumVal vb))
					{
						val = sk(va, vb);
					}
					else if (((object)b is Lorrevex.MatVal vx2))
					{
						// The operands swap here: the matrix from b goes first to sj, which is why
						// sj passes its error index through sl.
						val = sj(vx2, va);
					}
					else
					{
						sh(ro(2UL));
						// If the report returns, the result comes back with only the cells before
						// this one filled.
						return result;
					}
				}
				else if ((v1 is Lorrevex.MatVal vx))
				{
					if (((object)b is Lorrevex.NumVal vn))
					{
						val = rl(vx, vn);
					}
					else if (((object)b is Lorrevex.MatVal v2))
					{
						val = si(vx, v2);
					}
					else
					{
						sh(ro(2UL));
						return result;
					}
				}
				else
				{
					// A cell that is neither a NumVal nor a MatVal, null included, is reported as
					// argument 1 through ro(1UL).
					sh(ro(1UL));
					return result;
				}
				result.SetAt(i, ii, val);
			}
		}
		return result;
	}

	/// <summary>
	/// Uses the same cell walk and type dispatch as ry, but the pairs go to rn, rl, rm and rk, and
	/// faults are reported through ri(rj(...)).
	/// </summary>
	internal static Lorrevex.MatVal sb(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		int i, ii;
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		for (ii = 0; ii < cols; ++ii)
		{
			for (i = 0; i < rows; ++i)
			{
				object v1 = a.GetAt(i, ii);
				object val;
				if ((v1 is Lorrevex.NumVal va))
				{
					if (((object)b is Lorrevex.NumVal vb))
					{
						val = rn(va, vb);
					}
					else if (((object)b is Lorrevex.MatVal vx2))
					{
						val = rl(vx2, va);
					}
					else
					{
						ri(rj(2UL));
						return result;
					}
				}
				else if ((v1 is Lorrevex.MatVal vx))
				{
					if (((object)b is Lorrevex.NumVal vn))
					{
						val = rm(vx, vn);
					}
					else if (((object)b is Lorrevex.MatVal v2))
					{
						val = rk(vx, v2);
					}
					else
					{
						ri(rj(2UL));
						return result;
					}
				}
				else
				{
					ri(rj(1UL));
					return result;
				}
				result.SetAt(i, ii, val);
			}
		}
		return result;
	}

	internal static void sh(ulong i)
	{
		bp("must be a scalar or a vector", i);
	}

	/// <summary>
	/// Both operands must be single-column with equal row counts. The checks tag argument 1 or 2,
	/// or ulong.MaxValue for a size mismatch, before sm does the work.
	/// </summary>
	internal static Lorrevex.MatVal si(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
			bp("must be vector", 1UL);
		if (b.Data.m_cols != 1)
			bp("must be vector", 2UL);
		if (a.Data.m_rows != b.Data.m_rows)
			bp("array size mismatch", ulong.MaxValue);
		return sm(a, b);
	}

	internal static Lorrevex.MatVal sj(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		// a arrives as the caller's second operand, so its index is flipped: sl(1UL) gives 3 - 1 =
		// 2.
		if (a.Data.m_cols != 1)
		{
			ulong w = sl(1UL);
			bp("must be vector", w);
		}
		return sn(a, b);
	}

	internal static Lorrevex.NumVal sk(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal result = new Lorrevex.NumVal();
		// The unit comes from rt over both operands' units, and mcdelta receives b before a, the
		// reverse of sy.
		result.m_dim = rt(a.m_dim, b.m_dim);
		mcdelta(ref result.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val v = ref result.Data;
		// An infinite part in either component raises, even when the other part is finite.
		if ((Convert.ToUInt32((double.IsInfinity(v.ip) ? 1 : 0)) | Convert.ToUInt32((double.IsInfinity(v.rp) ? 1 : 0))) != 0U)
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Swaps argument indices 1 and 2 (3 - 1 = 2, 3 - 2 = 1), so a report names the operand as the
	/// caller saw it.
	/// </summary>
	internal static ulong sl(ulong i)
	{
		return 3UL - i;
	}

	internal static Lorrevex.MatVal sm(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		// The dense kernels run only when neither matrix holds pointer cells; otherwise so walks
		// the cells.
		if ((a.HasPtrs == false) && (b.HasPtrs == false))
		{
			Lorrevex.MatVal result;
			Lorrevex.Dim rdim = rt(a.m_dim, b.m_dim);
			// A null m_iarr marks a real matrix, so the two null tests pick one of four kernels;
			// for example, a real a with a complex b takes DeltaRealComplexMatricesSwapped.
			if (a.m_iarr == null)
			{
				if (b.m_iarr == null)
				{
					result = DeltaRealRealMatricesSwapped(a, b);
				}
				else
				{
					result = DeltaRealComplexMatricesSwapped(a, b);
				}
			}
			else if (b.m_iarr == null)
			{
				result = DeltaComplexRealMatricesSwapped(a, b);
			}
			else
			{
				result = DeltaComplexComplexMatricesSwapped(a, b);
			}
			// The unit is set after the kernel returns, so it replaces whatever unit the kernel
			// left on the result.
			result.m_dim = rdim;
			return result;
		}
		else
		{
			return so(a, b);
		}
	}

	internal static Lorrevex.MatVal sn(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.HasPtrs)
		{
			return ss(a, b);
		}
		else
		{
			Lorrevex.MatVal result;
			Lorrevex.Dim bdim = b.m_dim;
			Lorrevex.Dim adim = a.m_dim;
			if (!object.ReferenceEquals(adim, Lorrevex.Dim.identity))
			{
				Lorrevex.Dim tmp = Lorrevex.Dim.Id(adim, 1U);
			}
			Lorrevex.Dim rdim;
			// The identity unit is kept by reference; any other unit of b goes through Dim.Id with
			// 2U.
			if (object.ReferenceEquals(bdim, Lorrevex.Dim.identity))
			{
				rdim = bdim;
			}
			else
			{
				rdim = Lorrevex.Dim.Id(bdim, 2U);
			}
			if (a.m_iarr == null)
			{
				// A scalar with a zero imaginary part takes the real-only path DeltaRealMatrixRealScalar, even when a is
				// real.
				if (b.Data.ip == 0d)
				{
					result = DeltaRealMatrixRealScalar(a, ref b.Data);
				}
				else
				{
					result = DeltaRealMatrixComplexScalarSwapped(a, ref b.Data);
				}
			}
			else
			{
				result = DeltaComplexMatrixScalarSwapped(a, ref b.Data);
			}
			result.m_dim = rdim;
			return result;
		}
	}

	/// <summary>
	/// Pairs the cells of a and b at the same row and column, with the loop bounds taken from a, so
	/// b needs at least a's rows and columns; each pair is dispatched as in ry.
	/// </summary>
	internal static Lorrevex.MatVal so(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		int i, ii;
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		for (ii = 0; ii < cols; ++ii)
		{
			for (i = 0; i < rows; ++i)
			{
				object v2 = b.GetAt(i, ii);
				object v1 = a.GetAt(i, ii);
				object val;
				if ((v1 is Lorrevex.NumVal va))
				{
					if ((v2 is Lorrevex.NumVal vb))
					{
						val = sk(va, vb);
					}
					else if ((v2 is Lorrevex.MatVal vx2))
					{
						val = sj(vx2, va);
					}
					else
					{
						sh(ro(2UL));
						return result;
					}
				}
				else if ((v1 is Lorrevex.MatVal vx))
				{
					if ((v2 is Lorrevex.NumVal vn))
					{
						val = rl(vx, vn);
					}
					else if ((v2 is Lorrevex.MatVal v3))
					{
						val = si(vx, v3);
					}
					else
					{
						sh(ro(2UL));
						return result;
					}
				}
				else
				{
					sh(ro(1UL));
					return result;
				}
				result.SetAt(i, ii, val);
			}
		}
		return result;
	}

	/// <summary>
	/// Uses the same walk as ry, but scalar pairs go to sy and vector pairs to sj or sx. Faults go
	/// through sw(sl(...)), so a bad cell of a is reported as argument 2.
	/// </summary>
	internal static Lorrevex.MatVal ss(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		int i, ii;
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		for (ii = 0; ii < cols; ++ii)
		{
			for (i = 0; i < rows; ++i)
			{
				object v1 = a.GetAt(i, ii);
				object val;
				if ((v1 is Lorrevex.NumVal va))
				{
					if (((object)b is Lorrevex.NumVal vb))
					{
						val = sy(va, vb);
					}
					else if (((object)b is Lorrevex.MatVal vx2))
					{
						val = rl(vx2, va);
					}
					else
					{
						sw(sl(2UL));
						return result;
					}
				}
				else if ((v1 is Lorrevex.MatVal vx))
				{
					if (((object)b is Lorrevex.NumVal vn))
					{
						val = sj(vx, vn);
					}
					else if (((object)b is Lorrevex.MatVal v2))
					{
						val = sx(vx, v2);
					}
					else
					{
						sw(sl(2UL));
						return result;
					}
				}
				else
				{
					sw(sl(1UL));
					return result;
				}
				result.SetAt(i, ii, val);
			}
		}
		return result;
	}

	internal static void sw(ulong i)
	{
		bp("must be a scalar or a vector", i);
	}

	/// <summary>
	/// Applies the same column-vector and row-count checks as si, then hands off to sz.
	/// </summary>
	internal static Lorrevex.MatVal sx(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
			bp("must be vector", 1UL);
		if (b.Data.m_cols != 1)
			bp("must be vector", 2UL);
		if (a.Data.m_rows != b.Data.m_rows)
			bp("array size mismatch", ulong.MaxValue);
		return sz(a, b);
	}

	internal static Lorrevex.NumVal sy(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal result = new Lorrevex.NumVal();
		Lorrevex.Dim bdim = b.m_dim;
		Lorrevex.Dim adim = a.m_dim;
		if (!object.ReferenceEquals(adim, Lorrevex.Dim.identity))
		{
			Lorrevex.Dim tmp = Lorrevex.Dim.Id(adim, 1U);
		}
		Lorrevex.Dim rdim;
		// The result unit follows b alone, and mcdelta then receives a before b.
		if (object.ReferenceEquals(bdim, Lorrevex.Dim.identity))
		{
			rdim = bdim;
		}
		else
		{
			rdim = Lorrevex.Dim.Id(bdim, 2U);
		}
		result.m_dim = rdim;
		mcdelta(ref result.Data, ref a.Data, ref b.Data);
		ref readonly Lorrevex.num_val v = ref result.Data;
		if ((Convert.ToUInt32((double.IsInfinity(v.ip) ? 1 : 0)) | Convert.ToUInt32((double.IsInfinity(v.rp) ? 1 : 0))) != 0U)
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Same dispatch as sm, but the unit is taken from b the way sy takes it, and DeltaRealRealMatrices, DeltaRealComplexMatricesSwappedInner, DeltaComplexRealMatricesSwappedInner and DeltaComplexComplexMatricesSwappedInner
	/// do the flat work.
	/// </summary>
	internal static Lorrevex.MatVal sz(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		// If either matrix has pointer cells, ta walks the cells instead of the dense kernels.
		if ((a.HasPtrs == false) && (b.HasPtrs == false))
		{
			Lorrevex.MatVal result;
			Lorrevex.Dim bdim = b.m_dim;
			Lorrevex.Dim adim = a.m_dim;
			if (!object.ReferenceEquals(adim, Lorrevex.Dim.identity))
			{
				Lorrevex.Dim tmp = Lorrevex.Dim.Id(adim, 1U);
			}
			Lorrevex.Dim rdim;
			if (object.ReferenceEquals(bdim, Lorrevex.Dim.identity))
			{
				rdim = bdim;
			}
			else
			{
				rdim = Lorrevex.Dim.Id(bdim, 2U);
			}
			if (a.m_iarr == null)
			{
				if (b.m_iarr == null)
				{
					result = DeltaRealRealMatrices(a, b);
				}
				else
				{
					result = DeltaRealComplexMatricesSwappedInner(a, b);
				}
			}
			else if (b.m_iarr == null)
			{
				result = DeltaComplexRealMatricesSwappedInner(a, b);
			}
			else
			{
				result = DeltaComplexComplexMatricesSwappedInner(a, b);
			}
			result.m_dim = rdim;
			return result;
		}
		else
		{
			return ta(a, b);
		}
	}

	/// <summary>
	/// Pairs cells as so does, reading b at a's row and column, but dispatches through sy, rl, sj
	/// and sx and reports faults via sw(sl(...)).
	/// </summary>
	internal static Lorrevex.MatVal ta(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		int i, ii;
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		for (ii = 0; ii < cols; ++ii)
		{
			for (i = 0; i < rows; ++i)
			{
				object v2 = b.GetAt(i, ii);
				object v1 = a.GetAt(i, ii);
				object val;
				if ((v1 is Lorrevex.NumVal va))
				{
					if ((v2 is Lorrevex.NumVal vb))
					{
						val = sy(va, vb);
					}
					else if ((v2 is Lorrevex.MatVal vx2))
					{
						val = rl(vx2, va);
					}
					else
					{
						sw(sl(2UL));
						return result;
					}
				}
				else if ((v1 is Lorrevex.MatVal vx))
				{
					if ((v2 is Lorrevex.NumVal vn))
					{
						val = sj(vx, vn);
					}
					else if ((v2 is Lorrevex.MatVal v3))
					{
						val = sx(vx, v3);
					}
					else
					{
						sw(sl(2UL));
						return result;
					}
				}
				else
				{
					sw(sl(1UL));
					return result;
				}
				result.SetAt(i, ii, val);
			}
		}
		return result;
	}

#pragma warning restore CS0109


}
