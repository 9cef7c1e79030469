internal partial class Module1
{
	/// <summary>
	/// Validates that both operands are single-column with the same row count before handing off to
	/// ml. The second Raise argument is 1 when the first operand fails, 2 when the second fails,
	/// and uint.MaxValue when the lengths disagree. For example, a 3×1 and a 4×1 pass both column
	/// checks but fail the row comparison.
	/// </summary>
	internal static Lorrevex.MatVal mj(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1);
		}
		if (b.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return Module1.ml(a, b);
	}

	/// <summary>
	/// Routes a matrix-with-scalar operation by storage. HasPtrs is tested first, so such a matrix
	/// always goes to the element-wise loop mm whatever m_iarr holds. Otherwise a null m_iarr goes
	/// to mf when the scalar's ip is exactly 0.0 and to mn when it is not. A non-null m_iarr goes
	/// to mo regardless of ip. The scalar's Data is passed by ref, so the callee works on the
	/// struct inside b itself.
	/// </summary>
	internal static Lorrevex.MatVal mk(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.HasPtrs)
		{
			return Module1.mm(a, b);
		}
		if (a.m_iarr == null)
		{
			if (b.Data.ip == 0.0)
			{
				return Module1.mf(a, ref b.Data);
			}
			return Module1.mn(a, ref b.Data);
		}
		return Module1.mo(a, ref b.Data);
	}

	/// <summary>
	/// Four-way dispatch for two matrices when neither HasPtrs, keyed by which m_iarr fields are
	/// null, testing a before b. If either operand HasPtrs, the pair goes to mp, so a mixed pair is
	/// handled element by element.
	/// </summary>
	internal static Lorrevex.MatVal ml(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (!a.HasPtrs && !b.HasPtrs)
		{
			if (a.m_iarr == null)
			{
				if (b.m_iarr == null)
				{
					return Module1.mt(a, b);
				}
				return Module1.mq(a, b);
			}
			if (b.m_iarr == null)
			{
				return Module1.mr(a, b);
			}
			return Module1.ms(a, b);
		}
		return Module1.mp(a, b);
	}

	/// <summary>
	/// Builds a result with a's shape and fills it column by column: the outer loop runs over col,
	/// the inner over row. A scalar entry of a is combined with b via mu. A matrix entry goes via
	/// mi or mv, so nested vectors inside a are processed by recursion.
	/// </summary>
	internal static Lorrevex.MatVal mm(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		object value = null;
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		int col = 0;
		// Each loop guards before entering and breaks after the last index, so zero rows or zero
		// columns skip the body and return an empty matrix of a's shape.
		if (0 < cols)
		{
			while (true)
			{
				int row = 0;
				if (0 < rows)
				{
					while (true)
					{
						// GetAt returns object, so each entry is tested as NumVal first and MatVal
						// second. Any other kind raises with code 2, while a b of the wrong kind
						// raises with code 1.
						object element = a.GetAt(row, col);
						Lorrevex.NumVal scalar = element as Lorrevex.NumVal;
						if ((object)scalar != null)
						{
							Lorrevex.NumVal otherScalar = (object)b as Lorrevex.NumVal;
							if ((object)otherScalar != null)
							{
								value = Module1.mu(scalar, otherScalar);
							}
							else
							{
								Lorrevex.MatVal otherVector = (object)b as Lorrevex.MatVal;
								if ((object)otherVector != null)
								{
									// Here the argument order flips: b goes first and the scalar
									// entry second.
									value = Module1.lp(otherVector, scalar);
								}
								else
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
								}
							}
						}
						else
						{
							Lorrevex.MatVal vector = element as Lorrevex.MatVal;
							if ((object)vector != null)
							{
								Lorrevex.NumVal otherScalar = (object)b as Lorrevex.NumVal;
								if ((object)otherScalar != null)
								{
									// A matrix entry with scalar b goes to mi. With a matrix b it
									// goes to mv, which first insists both are single-column of
									// equal length.
									value = Module1.mi(vector, otherScalar);
								}
								else
								{
									Lorrevex.MatVal otherVector = (object)b as Lorrevex.MatVal;
									if ((object)otherVector != null)
									{
										value = Module1.mv(vector, otherVector);
									}
									else
									{
										Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
									}
								}
							}
							else
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
							}
						}
						// value is declared once outside the loops and reassigned for each entry
						// before it is stored here.
						result.SetAt(row, col, value);
						row++;
						if (row >= rows)
						{
							break;
						}
					}
				}
				col++;
				if (col >= cols)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Element-wise counterpart of ml, used when either operand HasPtrs. The result takes a's shape
	/// and b is read at the same (row, col); b's shape is not checked here. When reached through
	/// mj, both are single-column vectors of equal length. Two scalars combine via mh, scalar with
	/// vector via mi, vector with scalar via lp, and two vectors via mj, which can lead back here
	/// for deeper nesting.
	/// </summary>
	internal static Lorrevex.MatVal mp(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		object value = null;
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		int col = 0;
		if (0 < cols)
		{
			while (true)
			{
				int row = 0;
				if (0 < rows)
				{
					while (true)
					{
						object other = b.GetAt(row, col);
						object element = a.GetAt(row, col);
						Lorrevex.NumVal scalar = element as Lorrevex.NumVal;
						if ((object)scalar != null)
						{
							Lorrevex.NumVal otherScalar = other as Lorrevex.NumVal;
							if ((object)otherScalar != null)
							{
								value = Module1.mh(scalar, otherScalar);
							}
							else
							{
								Lorrevex.MatVal otherVector = other as Lorrevex.MatVal;
								if ((object)otherVector != null)
								{
									// Even though the scalar came from a, the vector is passed to
									// mi first, the same order mm uses for its vector-with-scalar
									// case.
									value = Module1.mi(otherVector, scalar);
								}
								else
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
								}
							}
						}
						else
						{
							Lorrevex.MatVal vector = element as Lorrevex.MatVal;
							if ((object)vector != null)
							{
								Lorrevex.NumVal otherScalar = other as Lorrevex.NumVal;
								if ((object)otherScalar != null)
								{
									value = Module1.lp(vector, otherScalar);
								}
								else
								{
									Lorrevex.MatVal otherVector = other as Lorrevex.MatVal;
									if ((object)otherVector != null)
									{
										value = Module1.mj(vector, otherVector);
									}
									else
									{
										Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
									}
								}
							}
							else
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
							}
						}
						result.SetAt(row, col, value);
						row++;
						if (row >= rows)
						{
							break;
						}
					}
				}
				col++;
				if (col >= cols)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Same three shape checks as mj, with the same codes, but continues into mw instead of ml.
	/// </summary>
	internal static Lorrevex.MatVal mv(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return Module1.mw(a, b);
	}

	/// <summary>
	/// Mirrors ml's routing. With no HasPtrs on either side it picks me, mz, na or nb by which
	/// m_iarr is null (a first, then b); otherwise it uses the element-wise loop my.
	/// </summary>
	internal static Lorrevex.MatVal mw(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (!a.HasPtrs && !b.HasPtrs)
		{
			if (a.m_iarr == null)
			{
				if (b.m_iarr == null)
				{
					return Module1.me(a, b);
				}
				return Module1.mz(a, b);
			}
			if (b.m_iarr == null)
			{
				return Module1.na(a, b);
			}
			return Module1.nb(a, b);
		}
		return Module1.my(a, b);
	}

	/// <summary>
	/// Element-wise loop for mw when either operand HasPtrs; the result is shaped like a and filled
	/// column-major. Unlike mp, the mixed scalar/vector cases recheck locally that the vector entry
	/// is single-column before calling ls or mk. Vector/vector pairs go through mv, whose checks
	/// and mw routing can bring nested pointer entries back into my.
	/// </summary>
	internal static Lorrevex.MatVal my(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		object value = null;
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		int col = 0;
		if (0 < cols)
		{
			while (true)
			{
				int row = 0;
				if (0 < rows)
				{
					while (true)
					{
						object other = b.GetAt(row, col);
						object element = a.GetAt(row, col);
						Lorrevex.NumVal scalar = element as Lorrevex.NumVal;
						if ((object)scalar != null)
						{
							Lorrevex.NumVal otherScalar = other as Lorrevex.NumVal;
							if ((object)otherScalar != null)
							{
								value = Module1.mu(scalar, otherScalar);
							}
							else
							{
								Lorrevex.MatVal otherVector = other as Lorrevex.MatVal;
								if ((object)otherVector != null)
								{
									if (otherVector.Data.m_cols != 1)
									{
										Mpl.Run.AppException.Raise("must be vector", 2u);
									}
									// The scalar from a is passed second, after b's vector entry,
									// so ls receives the vector first.
									value = Module1.ls(otherVector, scalar);
								}
								else
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
								}
							}
						}
						else
						{
							Lorrevex.MatVal vector = element as Lorrevex.MatVal;
							if ((object)vector != null)
							{
								Lorrevex.NumVal otherScalar = other as Lorrevex.NumVal;
								if ((object)otherScalar != null)
								{
									if (vector.Data.m_cols != 1)
									{
										Mpl.Run.AppException.Raise("must be vector", 2u);
									}
									// mk re-dispatches on the entry's own storage, so a vector
									// entry that itself HasPtrs goes through mm.
									value = Module1.mk(vector, otherScalar);
								}
								else
								{
									Lorrevex.MatVal otherVector = other as Lorrevex.MatVal;
									if ((object)otherVector != null)
									{
										value = Module1.mv(vector, otherVector);
									}
									else
									{
										Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
									}
								}
							}
							else
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
							}
						}
						result.SetAt(row, col, value);
						row++;
						if (row >= rows)
						{
							break;
						}
					}
				}
				col++;
				if (col >= cols)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Unary router: requires a single-column argument, then picks ng for a non-HasPtrs vector with
	/// null m_iarr, nf when m_iarr is set, and ne when it HasPtrs.
	/// </summary>
	internal static Lorrevex.MatVal nd(Lorrevex.MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		if (!mx.HasPtrs)
		{
			if (mx.m_iarr == null)
			{
				return Module1.ng(mx);
			}
			return Module1.nf(mx);
		}
		return Module1.ne(mx);
	}

	/// <summary>
	/// Applies the unary operation entry by entry: scalars go to nc and vector entries back to nd.
	/// nd and ne thus recurse together through nested vectors to whatever depth they go, until each
	/// leaf is a scalar. Here value is reset to null for every entry.
	/// </summary>
	internal static Lorrevex.MatVal ne(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		int col = 0;
		if (0 < cols)
		{
			while (true)
			{
				int row = 0;
				if (0 < rows)
				{
					while (true)
					{
						object element = x.GetAt(row, col);
						object value = null;
						Lorrevex.NumVal scalar = element as Lorrevex.NumVal;
						if ((object)scalar != null)
						{
							value = Module1.nc(scalar);
						}
						else
						{
							// A nested entry that is not single-column makes nd raise, so nesting
							// is accepted only as column vectors.
							Lorrevex.MatVal mx = element as Lorrevex.MatVal;
							if ((object)mx != null)
							{
								value = Module1.nd(mx);
							}
							else
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
							}
						}
						result.SetAt(row, col, value);
						row++;
						if (row >= rows)
						{
							break;
						}
					}
				}
				col++;
				if (col >= cols)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Starts from ceil(r) and tests the two neighbouring integers, ceil+1 first, against a
	/// tolerance proportional to |r| (about 2.2e-16 times |r|). A neighbour strictly closer to r
	/// than that replaces the ceiling. If ceil gives 3 for r = 2.5, the tolerance is about 5.6e-16;
	/// 4 is 1.5 away and 2 is 0.5 away, so 3 is kept. For r = 0 the tolerance is 0, and the strict
	/// &lt; rejects both neighbours.
	/// </summary>
	internal static double mcceilFuzzy(double r)
	{
		double num = Module1.ceil(r);
		double num2 = num + 1.0;
		double num3 = System.Math.Abs(r) * 2.220446049250313E-16;
		if (System.Math.Abs(num2 - r) < num3)
		{
			num = num2;
		}
		else
		{
			double num4 = num - 1.0;
			if (System.Math.Abs(num4 - r) < num3)
			{
				num = num4;
			}
		}
		double result;
		// Comparing with == treats -0.0 as equal to 0.0, so any negative zero reaching this point
		// is returned as positive 0.0.
		if (num == 0.0)
		{
			result = 0.0;
		}
		else
		{
			result = num;
		}
		return result;
	}

	/// <summary>
	/// Rounds the real part rp and the imaginary part ip separately.
	/// RuntimeOptions.strict_comparisons selects plain ceil; otherwise the tolerant mcceilFuzzy is
	/// used. Each part of a is read before its own result field is written, so passing the same
	/// num_val as res and a works in both branches.
	/// </summary>
	internal static void mcceil(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
	{
		if (Lorrevex.RuntimeOptions.strict_comparisons)
		{
			double num = a.rp;
			res.rp = Module1.ceil(num);
			double num2 = a.ip;
			res.ip = Module1.ceil(num2);
		}
		else
		{
			res.rp = Module1.mcceilFuzzy(a.rp);
			res.ip = Module1.mcceilFuzzy(a.ip);
		}
	}

	/// <summary>
	/// Rounds a up to a multiple of |b|. It negates a, then scales it by a factor just below 1 when
	/// a is positive or just above 1 otherwise, so in both cases a is nudged slightly downward and
	/// a value a hair above a multiple lands on it. C# % keeps the dividend's sign, so a negative
	/// num5 is shifted into [0, num2); subtracting it floors num4 to a multiple, and negating gives
	/// the ceiling. Example: a = 7, b = 3 gives num4 ≈ -6.9999999999999984 and num5 ≈
	/// 2.0000000000000016, result 9. With b = 0 the remainder and the result are NaN.
	/// </summary>
	internal static double mcCeilFuzzy(double a, double b)
	{
		double num = -a;
		double num2 = System.Math.Abs(b);
		double num3;
		if (num < 0.0)
		{
			num3 = 0.9999999999999998;
		}
		else
		{
			num3 = 1.0000000000000002;
		}
		double num4 = num3 * num;
		double num5 = num4 % num2;
		if (num5 < 0.0)
		{
			num5 += num2;
		}
		return -(num4 - num5);
	}

	/// <summary>
	/// Like mcceil's non-strict branch, but it uses the tolerant rounding for both parts without
	/// consulting strict_comparisons.
	/// </summary>
	internal static void nh(ref Lorrevex.num_val r, ref Lorrevex.num_val a)
	{
		r.rp = Module1.mcceilFuzzy(a.rp);
		r.ip = Module1.mcceilFuzzy(a.ip);
	}

	/// <summary>
	/// Accepts only a single-column a (code 1) and forwards it to ny with the scalar unchanged; np
	/// has the same body.
	/// </summary>
	internal static Lorrevex.MatVal ni(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		return Module1.ny(a, b);
	}

	/// <summary>
	/// Scalar-first form: checks b (code 2), then calls nz with the vector first and the scalar
	/// second, so nz sees the operands swapped relative to this call.
	/// </summary>
	internal static Lorrevex.MatVal nj(Lorrevex.NumVal a, Lorrevex.MatVal b)
	{
		if (b.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		return Module1.nz(b, a);
	}

	/// <summary>
	/// Single-column check on a, then ob; nv has the same body.
	/// </summary>
	internal static Lorrevex.MatVal nk(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		return Module1.ob(a, b);
	}

	/// <summary>
	/// Scalar-first form paired with oc, swapping the operands as nj does for nz.
	/// </summary>
	internal static Lorrevex.MatVal nl(Lorrevex.NumVal a, Lorrevex.MatVal b)
	{
		if (b.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		return Module1.oc(b, a);
	}

	/// <summary>
	/// Unary router like nd: single-column check, then pe, of, or the element loop oe, chosen by
	/// HasPtrs and m_iarr.
	/// </summary>
	internal static Lorrevex.MatVal nn(Lorrevex.MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		if (!mx.HasPtrs)
		{
			if (mx.m_iarr == null)
			{
				return Module1.pe(mx);
			}
			return Module1.of(mx);
		}
		return Module1.oe(mx);
	}

	internal static Lorrevex.MatVal np(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		return Module1.ny(a, b);
	}

	/// <summary>
	/// Forwards a vector and a scalar to nz after the single-column check, which reports code 2
	/// here.
	/// </summary>
	internal static Lorrevex.MatVal nq(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		return Module1.nz(a, b);
	}

	/// <summary>
	/// Pair check (both single-column, equal rows) in front of oa; om and og use it for
	/// vector/vector entries.
	/// </summary>
	internal static Lorrevex.MatVal nr(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return Module1.oa(a, b);
	}

	/// <summary>
	/// Unary router like nd and nn, choosing ph, ot, or the element loop os.
	/// </summary>
	internal static Lorrevex.MatVal nt(Lorrevex.MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		if (!mx.HasPtrs)
		{
			if (mx.m_iarr == null)
			{
				return Module1.ph(mx);
			}
			return Module1.ot(mx);
		}
		return Module1.os(mx);
	}

	internal static Lorrevex.MatVal nv(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		return Module1.ob(a, b);
	}

	/// <summary>
	/// Single-column check reporting code 2, then oc with the vector first.
	/// </summary>
	internal static Lorrevex.MatVal nw(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		return Module1.oc(a, b);
	}

	/// <summary>
	/// Pair check in front of od, used by ou for vector/vector entries.
	/// </summary>
	internal static Lorrevex.MatVal nx(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return Module1.od(a, b);
	}

	/// <summary>
	/// Same routing shape as mk: HasPtrs goes first to og. Otherwise a null m_iarr goes to pg when
	/// ip is exactly 0.0 and to oh when it is not, and a set m_iarr goes to oi.
	/// </summary>
	internal static Lorrevex.MatVal ny(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.HasPtrs)
		{
			return Module1.og(a, b);
		}
		if (a.m_iarr == null)
		{
			if (b.Data.ip == 0.0)
			{
				return Module1.pg(a, ref b.Data);
			}
			return Module1.oh(a, ref b.Data);
		}
		return Module1.oi(a, ref b.Data);
	}

	/// <summary>
	/// Same routing as ny, using oj, pk, ok and ol. An ip of -0.0 also takes the zero branch, since
	/// -0.0 == 0.0.
	/// </summary>
	internal static Lorrevex.MatVal nz(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.HasPtrs)
		{
			return Module1.oj(a, b);
		}
		if (a.m_iarr == null)
		{
			if (b.Data.ip == 0.0)
			{
				return Module1.pk(a, ref b.Data);
			}
			return Module1.ok(a, ref b.Data);
		}
		return Module1.ol(a, ref b.Data);
	}

	/// <summary>
	/// Two-matrix router like ml: pf, oo, op or oq by which m_iarr is null when neither HasPtrs,
	/// otherwise om.
	/// </summary>
	internal static Lorrevex.MatVal oa(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (!a.HasPtrs && !b.HasPtrs)
		{
			if (a.m_iarr == null)
			{
				if (b.m_iarr == null)
				{
					return Module1.pf(a, b);
				}
				return Module1.oo(a, b);
			}
			if (b.m_iarr == null)
			{
				return Module1.op(a, b);
			}
			return Module1.oq(a, b);
		}
		return Module1.om(a, b);
	}

	/// <summary>
	/// Matrix-with-scalar router to ou, pj, ov or ow on the same tests as ny.
	/// </summary>
	internal static Lorrevex.MatVal ob(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.HasPtrs)
		{
			return Module1.ou(a, b);
		}
		if (a.m_iarr == null)
		{
			if (b.Data.ip == 0.0)
			{
				return Module1.pj(a, ref b.Data);
			}
			return Module1.ov(a, ref b.Data);
		}
		return Module1.ow(a, ref b.Data);
	}

	/// <summary>
	/// Matrix-with-scalar router to ox, pl, oy or oz on the same tests as ny.
	/// </summary>
	internal static Lorrevex.MatVal oc(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.HasPtrs)
		{
			return Module1.ox(a, b);
		}
		if (a.m_iarr == null)
		{
			if (b.Data.ip == 0.0)
			{
				return Module1.pl(a, ref b.Data);
			}
			return Module1.oy(a, ref b.Data);
		}
		return Module1.oz(a, ref b.Data);
	}

	/// <summary>
	/// Two-matrix router to pi, pb, pc or pd when neither HasPtrs, otherwise pa.
	/// </summary>
	internal static Lorrevex.MatVal od(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (!a.HasPtrs && !b.HasPtrs)
		{
			if (a.m_iarr == null)
			{
				if (b.m_iarr == null)
				{
					return Module1.pi(a, b);
				}
				return Module1.pb(a, b);
			}
			if (b.m_iarr == null)
			{
				return Module1.pc(a, b);
			}
			return Module1.pd(a, b);
		}
		return Module1.pa(a, b);
	}

	/// <summary>
	/// Entry-by-entry unary loop for nn: scalars go through nm and vector entries back through nn,
	/// so the pair recurses through nested vectors.
	/// </summary>
	internal static Lorrevex.MatVal oe(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		int col = 0;
		if (0 < cols)
		{
			while (true)
			{
				int row = 0;
				if (0 < rows)
				{
					while (true)
					{
						object element = x.GetAt(row, col);
						object value = null;
						Lorrevex.NumVal scalar = element as Lorrevex.NumVal;
						if ((object)scalar != null)
						{
							value = Module1.nm(scalar);
						}
						else
						{
							Lorrevex.MatVal mx = element as Lorrevex.MatVal;
							if ((object)mx != null)
							{
								value = Module1.nn(mx);
							}
							else
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
							}
						}
						result.SetAt(row, col, value);
						row++;
						if (row >= rows)
						{
							break;
						}
					}
				}
				col++;
				if (col >= cols)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Element loop for ny when a HasPtrs; the result is shaped like a and filled column by column.
	/// Scalar entries combine with b via no. Vector entries go through np, which checks the column
	/// and re-enters ny, or through nr when b is a vector. A failing type test on a's entry reports
	/// code 1, on b code 2.
	/// </summary>
	internal static Lorrevex.MatVal og(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		object value = null;
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		int col = 0;
		if (0 < cols)
		{
			while (true)
			{
				int row = 0;
				if (0 < rows)
				{
					while (true)
					{
						object element = a.GetAt(row, col);
						Lorrevex.NumVal scalar = element as Lorrevex.NumVal;
						if ((object)scalar != null)
						{
							Lorrevex.NumVal otherScalar = (object)b as Lorrevex.NumVal;
							if ((object)otherScalar != null)
							{
								value = Module1.no(scalar, otherScalar);
							}
							else
							{
								Lorrevex.MatVal otherVector = (object)b as Lorrevex.MatVal;
								if ((object)otherVector != null)
								{
									// b is passed first and the scalar entry second, matching nq's
									// vector-then-scalar order.
									value = Module1.nq(otherVector, scalar);
								}
								else
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
								}
							}
						}
						else
						{
							Lorrevex.MatVal vector = element as Lorrevex.MatVal;
							if ((object)vector != null)
							{
								Lorrevex.NumVal otherScalar = (object)b as Lorrevex.NumVal;
								if ((object)otherScalar != null)
								{
									value = Module1.np(vector, otherScalar);
								}
								else
								{
									Lorrevex.MatVal otherVector = (object)b as Lorrevex.MatVal;
									if ((object)otherVector != null)
									{
										value = Module1.nr(vector, otherVector);
									}
									else
									{
										Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
									}
								}
							}
							else
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
							}
						}
						result.SetAt(row, col, value);
						row++;
						if (row >= rows)
						{
							break;
						}
					}
				}
				col++;
				if (col >= cols)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Element loop for nz when a HasPtrs. Scalar entries pair with b via pm. Vector entries with a
	/// scalar b go back through nq and nz, so nested pointer vectors recurse through this loop.
	/// </summary>
	internal static Lorrevex.MatVal oj(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		object value = null;
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		int col = 0;
		if (0 < cols)
		{
			while (true)
			{
				int row = 0;
				if (0 < rows)
				{
					while (true)
					{
						object element = a.GetAt(row, col);
						Lorrevex.NumVal scalar = element as Lorrevex.NumVal;
						if ((object)scalar != null)
						{
							Lorrevex.NumVal otherScalar = (object)b as Lorrevex.NumVal;
							if ((object)otherScalar != null)
							{
								value = Module1.pm(scalar, otherScalar);
							}
							else
							{
								Lorrevex.MatVal otherVector = (object)b as Lorrevex.MatVal;
								if ((object)otherVector != null)
								{
									// The single-column rule is enforced here, before the direct
									// call to ps.
									if (otherVector.Data.m_cols != 1)
									{
										Mpl.Run.AppException.Raise("must be vector", 2u);
									}
									value = Module1.ps(otherVector, scalar);
								}
								else
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
								}
							}
						}
						else
						{
							Lorrevex.MatVal vector = element as Lorrevex.MatVal;
							if ((object)vector != null)
							{
								Lorrevex.NumVal otherScalar = (object)b as Lorrevex.NumVal;
								if ((object)otherScalar != null)
								{
									value = Module1.nq(vector, otherScalar);
								}
								else
								{
									Lorrevex.MatVal otherVector = (object)b as Lorrevex.MatVal;
									if ((object)otherVector != null)
									{
										value = Module1.po(vector, otherVector);
									}
									else
									{
										Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
									}
								}
							}
							else
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
							}
						}
						result.SetAt(row, col, value);
						row++;
						if (row >= rows)
						{
							break;
						}
					}
				}
				col++;
				if (col >= cols)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Element loop for oa when either matrix HasPtrs. b is read at each (row, col) of a, and when
	/// reached through nr both are single-column with equal rows. Scalar pairs use no. Mixed pairs
	/// go through nz or ny after a local single-column check. Vector pairs go through nr, which can
	/// route back here through oa.
	/// </summary>
	internal static Lorrevex.MatVal om(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		object value = null;
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		int col = 0;
		if (0 < cols)
		{
			while (true)
			{
				int row = 0;
				if (0 < rows)
				{
					while (true)
					{
						object other = b.GetAt(row, col);
						object element = a.GetAt(row, col);
						Lorrevex.NumVal scalar = element as Lorrevex.NumVal;
						if ((object)scalar != null)
						{
							Lorrevex.NumVal otherScalar = other as Lorrevex.NumVal;
							if ((object)otherScalar != null)
							{
								value = Module1.no(scalar, otherScalar);
							}
							else
							{
								Lorrevex.MatVal otherVector = other as Lorrevex.MatVal;
								if ((object)otherVector != null)
								{
									if (otherVector.Data.m_cols != 1)
									{
										Mpl.Run.AppException.Raise("must be vector", 2u);
									}
									value = Module1.nz(otherVector, scalar);
								}
								else
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
								}
							}
						}
						else
						{
							Lorrevex.MatVal vector = element as Lorrevex.MatVal;
							if ((object)vector != null)
							{
								Lorrevex.NumVal otherScalar = other as Lorrevex.NumVal;
								if ((object)otherScalar != null)
								{
									if (vector.Data.m_cols != 1)
									{
										Mpl.Run.AppException.Raise("must be vector", 1u);
									}
									value = Module1.ny(vector, otherScalar);
								}
								else
								{
									Lorrevex.MatVal otherVector = other as Lorrevex.MatVal;
									if ((object)otherVector != null)
									{
										value = Module1.nr(vector, otherVector);
									}
									else
									{
										Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
									}
								}
							}
							else
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
							}
						}
						result.SetAt(row, col, value);
						row++;
						if (row >= rows)
						{
							break;
						}
					}
				}
				col++;
				if (col >= cols)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Unary entry loop for nt: scalars go via ns and vector entries via nt, recursing through
	/// nesting.
	/// </summary>
	internal static Lorrevex.MatVal os(Lorrevex.MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		int col = 0;
		if (0 < cols)
		{
			while (true)
			{
				int row = 0;
				if (0 < rows)
				{
					while (true)
					{
						object element = x.GetAt(row, col);
						object value = null;
						Lorrevex.NumVal scalar = element as Lorrevex.NumVal;
						if ((object)scalar != null)
						{
							value = Module1.ns(scalar);
						}
						else
						{
							Lorrevex.MatVal mx = element as Lorrevex.MatVal;
							if ((object)mx != null)
							{
								value = Module1.nt(mx);
							}
							else
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
							}
						}
						result.SetAt(row, col, value);
						row++;
						if (row >= rows)
						{
							break;
						}
					}
				}
				col++;
				if (col >= cols)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Element loop for ob when a HasPtrs. Scalar entries combine with b via nu. Vector entries go
	/// to nv, back into ob, when b is a scalar, or to nx when b is a vector. A failing type test on
	/// a's entry reports code 1, on b code 2.
	/// </summary>
	internal static Lorrevex.MatVal ou(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		object value = null;
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		int col = 0;
		if (0 < cols)
		{
			while (true)
			{
				int row = 0;
				if (0 < rows)
				{
					while (true)
					{
						object element = a.GetAt(row, col);
						Lorrevex.NumVal scalar = element as Lorrevex.NumVal;
						if ((object)scalar != null)
						{
							Lorrevex.NumVal otherScalar = (object)b as Lorrevex.NumVal;
							if ((object)otherScalar != null)
							{
								value = Module1.nu(scalar, otherScalar);
							}
							else
							{
								Lorrevex.MatVal otherVector = (object)b as Lorrevex.MatVal;
								if ((object)otherVector != null)
								{
									value = Module1.nw(otherVector, scalar);
								}
								else
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
								}
							}
						}
						else
						{
							Lorrevex.MatVal vector = element as Lorrevex.MatVal;
							if ((object)vector != null)
							{
								Lorrevex.NumVal otherScalar = (object)b as Lorrevex.NumVal;
								if ((object)otherScalar != null)
								{
									value = Module1.nv(vector, otherScalar);
								}
								else
								{
									Lorrevex.MatVal otherVector = (object)b as Lorrevex.MatVal;
									if ((object)otherVector != null)
									{
										value = Module1.nx(vector, otherVector);
									}
									else
									{
										Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
									}
								}
							}
							else
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
							}
						}
						result.SetAt(row, col, value);
						row++;
						if (row >= rows)
						{
							break;
						}
					}
				}
				col++;
				if (col >= cols)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Element loop for oc when a HasPtrs. Scalar entries combine with b via pp. Vector entries go
	/// through nw, back into oc, or through pr. A scalar entry with a vector b passes through pu
	/// after its own single-column check.
	/// </summary>
	internal static Lorrevex.MatVal ox(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		object value = null;
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		int col = 0;
		if (0 < cols)
		{
			while (true)
			{
				int row = 0;
				if (0 < rows)
				{
					while (true)
					{
						object element = a.GetAt(row, col);
						Lorrevex.NumVal scalar = element as Lorrevex.NumVal;
						if ((object)scalar != null)
						{
							Lorrevex.NumVal otherScalar = (object)b as Lorrevex.NumVal;
							if ((object)otherScalar != null)
							{
								value = Module1.pp(scalar, otherScalar);
							}
							else
							{
								Lorrevex.MatVal otherVector = (object)b as Lorrevex.MatVal;
								if ((object)otherVector != null)
								{
									if (otherVector.Data.m_cols != 1)
									{
										Mpl.Run.AppException.Raise("must be vector", 2u);
									}
									value = Module1.pu(otherVector, scalar);
								}
								else
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
								}
							}
						}
						else
						{
							Lorrevex.MatVal vector = element as Lorrevex.MatVal;
							if ((object)vector != null)
							{
								Lorrevex.NumVal otherScalar = (object)b as Lorrevex.NumVal;
								if ((object)otherScalar != null)
								{
									value = Module1.nw(vector, otherScalar);
								}
								else
								{
									Lorrevex.MatVal otherVector = (object)b as Lorrevex.MatVal;
									if ((object)otherVector != null)
									{
										value = Module1.pr(vector, otherVector);
									}
									else
									{
										Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
									}
								}
							}
							else
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
							}
						}
						result.SetAt(row, col, value);
						row++;
						if (row >= rows)
						{
							break;
						}
					}
				}
				col++;
				if (col >= cols)
				{
					break;
				}
			}
		}
		return result;
	}
}
