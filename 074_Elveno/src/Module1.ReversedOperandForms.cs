/*
 * Element-wise binary operations over Lorrevex matrices whose elements can be NumVal scalars or
 * nested MatVal values. The five loop methods walk the first matrix column by column. For each
 * element they pick a helper by the runtime types of the element and the other operand, and write
 * the result into a new matrix shaped like the first operand. The three-method groups further down
 * are those helpers: a matrix-matrix form that requires two column vectors of equal length, a
 * matrix-scalar form that requires a column vector, and a scalar-scalar form that passes the
 * second operand's data ahead of the first's and raises on an infinite result. Argument errors are
 * reported through ft as a message plus an argument index.
 */
using Mpl.Run;

internal partial class Module1
{
	/// <summary>
	/// Applies an operation between each element of a and the single value b, dispatching to alv,
	/// alu, th or alt by the runtime types. Errors are reported through akw with indices produced
	/// by tp.
	/// </summary>
	internal static Lorrevex.MatVal aht(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		// The result takes a's shape, so b never affects the output size. A 3x2 a gives a 3x2 c,
		// whatever b holds.
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal c = new Lorrevex.MatVal(rows, cols);
		// Traversal is column-major: the outer loop is the column and the inner loop is the row.
		// For a 2x2 matrix the visit order is (0,0), (1,0), (0,1), (1,1). This order decides which
		// element is filled last before an error return.
		for (int j = 0; j < cols; j++)
		{
			for (int j1 = 0; j1 < rows; j1++)
			{
				object lhs = a.GetAt(j1, j);
				object value;
				// Each element is tested first as a scalar and then as a nested matrix. Any other
				// object, including null, falls to the index-1 error branch.
				Lorrevex.NumVal lhsNum = lhs as Lorrevex.NumVal;
				if (lhsNum != null)
				{
					// b is declared as NumVal, so this cast yields a value whenever b is not null.
					Lorrevex.NumVal rhsNum = (object)b as Lorrevex.NumVal;
					if (rhsNum != null)
					{
						// Scalar element with scalar b: alv hands b's data to its numeric routine
						// before the element's data.
						value = alv(lhsNum, rhsNum);
					}
					else
					{
						// This MatVal test is reached only when b did not test as a NumVal. The
						// error branch below runs when b is neither.
						Lorrevex.MatVal rhsMat = (object)b as Lorrevex.MatVal;
						if (rhsMat == null)
						{
							// The reporting calls pass indices mapped through tp. If they return,
							// c is handed back holding only the elements visited before this one;
							// the rest are left as the constructor made them.
							akw(tp(2u));
							akw(tp(2u));
							akw(tp(1u));
							return c;
						}
						// Note the argument order. alu takes the matrix first and the scalar
						// element second, so the element lands in alu's second parameter.
						value = alu(rhsMat, lhsNum);
					}
				}
				else
				{
					// Nested matrix element: dispatch continues with the element as the left
					// operand.
					Lorrevex.MatVal lhsMat = lhs as Lorrevex.MatVal;
					if (lhsMat == null)
					{
						// Index 1 blames the first operand, because the element was neither a
						// NumVal nor a MatVal.
						akw(tp(1u));
						return c;
					}
					Lorrevex.NumVal rhsNum = (object)b as Lorrevex.NumVal;
					if (rhsNum != null)
					{
						// The matrix element is paired with scalar b through th, whose body is not
						// part of this class.
						value = th(lhsMat, rhsNum);
					}
					else
					{
						Lorrevex.MatVal rhsMat = (object)b as Lorrevex.MatVal;
						if (rhsMat == null)
						{
							// b failed both type tests here, so argument 2 is reported before
							// argument 1.
							akw(tp(2u));
							akw(tp(1u));
							return c;
						}
						value = alt(lhsMat, rhsMat);
					}
				}
				// Each result is stored at the same row and column it was read from, so c mirrors
				// a's layout.
				c.SetAt(j1, j, value);
			}
		}
		return c;
	}
	
	/// <summary>
	/// Same dispatch shape as aht, but it routes to tj, th, ti and tg and reports errors through li
	/// with indices from lj.
	/// </summary>
	internal static Lorrevex.MatVal ahw(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal c = new Lorrevex.MatVal(rows, cols);
		for (int j = 0; j < cols; j++)
		{
			for (int j1 = 0; j1 < rows; j1++)
			{
				object lhs = a.GetAt(j1, j);
				object value;
				Lorrevex.NumVal lhsNum = lhs as Lorrevex.NumVal;
				if (lhsNum != null)
				{
					Lorrevex.NumVal rhsNum = (object)b as Lorrevex.NumVal;
					if (rhsNum != null)
					{
						value = tj(lhsNum, rhsNum);
					}
					else
					{
						Lorrevex.MatVal rhsMat = (object)b as Lorrevex.MatVal;
						if (rhsMat == null)
						{
							li(lj(2u));
							li(lj(2u));
							li(lj(1u));
							return c;
						}
						// The matrix b comes first and the scalar element second, mirroring the
						// swap in aht.
						value = th(rhsMat, lhsNum);
					}
				}
				else
				{
					Lorrevex.MatVal lhsMat = lhs as Lorrevex.MatVal;
					if (lhsMat == null)
					{
						li(lj(1u));
						return c;
					}
					Lorrevex.NumVal rhsNum = (object)b as Lorrevex.NumVal;
					if (rhsNum != null)
					{
						value = ti(lhsMat, rhsNum);
					}
					else
					{
						Lorrevex.MatVal rhsMat = (object)b as Lorrevex.MatVal;
						if (rhsMat == null)
						{
							li(lj(2u));
							li(lj(1u));
							return c;
						}
						value = tg(lhsMat, rhsMat);
					}
				}
				c.SetAt(j1, j, value);
			}
		}
		return c;
	}
	
	/// <summary>
	/// Pairs a and b element by element at matching positions. The loops run over a's dimensions
	/// only, so b has to supply an element at every (row, column) that a has. The helpers are tn,
	/// tl, tm and tk, and errors go through lk and ll.
	/// </summary>
	internal static Lorrevex.MatVal ahz(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal c = new Lorrevex.MatVal(rows, cols);
		for (int j = 0; j < cols; j++)
		{
			for (int j1 = 0; j1 < rows; j1++)
			{
				// b's element is read before a's at the same indices. If b is smaller than a, this
				// GetAt call is the first one to meet the missing position.
				object rhs = b.GetAt(j1, j);
				object lhs = a.GetAt(j1, j);
				object value;
				Lorrevex.NumVal lhsNum = lhs as Lorrevex.NumVal;
				if (lhsNum != null)
				{
					// Unlike the scalar-b loops, the right-hand side is re-read per element, so
					// each pair can take a different branch.
					Lorrevex.NumVal rhsNum = rhs as Lorrevex.NumVal;
					if (rhsNum != null)
					{
						value = tn(lhsNum, rhsNum);
					}
					else
					{
						Lorrevex.MatVal rhsMat = rhs as Lorrevex.MatVal;
						if (rhsMat == null)
						{
							lk(ll(2u));
							lk(ll(2u));
							lk(ll(1u));
							return c;
						}
						// A scalar left element paired with a matrix right element goes to tl with
						// the matrix first.
						value = tl(rhsMat, lhsNum);
					}
				}
				else
				{
					Lorrevex.MatVal lhsMat = lhs as Lorrevex.MatVal;
					if (lhsMat == null)
					{
						lk(ll(1u));
						return c;
					}
					Lorrevex.NumVal rhsNum = rhs as Lorrevex.NumVal;
					if (rhsNum != null)
					{
						value = tm(lhsMat, rhsNum);
					}
					else
					{
						Lorrevex.MatVal rhsMat = rhs as Lorrevex.MatVal;
						if (rhsMat == null)
						{
							lk(ll(2u));
							lk(ll(1u));
							return c;
						}
						value = tk(lhsMat, rhsMat);
					}
				}
				c.SetAt(j1, j, value);
			}
		}
		return c;
	}
	
	/// <summary>
	/// Same dispatch shape as aht, using the helper group als, alr and alq plus tl. Errors are
	/// reported through akv with indices from to.
	/// </summary>
	internal static Lorrevex.MatVal aid(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal c = new Lorrevex.MatVal(rows, cols);
		for (int j = 0; j < cols; j++)
		{
			for (int j1 = 0; j1 < rows; j1++)
			{
				object lhs = a.GetAt(j1, j);
				object value;
				Lorrevex.NumVal lhsNum = lhs as Lorrevex.NumVal;
				if (lhsNum != null)
				{
					Lorrevex.NumVal rhsNum = (object)b as Lorrevex.NumVal;
					if (rhsNum != null)
					{
						// Both scalars: als passes b's data before the element's to gm.
						value = als(lhsNum, rhsNum);
					}
					else
					{
						Lorrevex.MatVal rhsMat = (object)b as Lorrevex.MatVal;
						if (rhsMat == null)
						{
							akv(to(2u));
							akv(to(2u));
							akv(to(1u));
							return c;
						}
						// alr requires the matrix b to be a column vector before combining it with
						// the scalar element.
						value = alr(rhsMat, lhsNum);
					}
				}
				else
				{
					Lorrevex.MatVal lhsMat = lhs as Lorrevex.MatVal;
					if (lhsMat == null)
					{
						akv(to(1u));
						return c;
					}
					Lorrevex.NumVal rhsNum = (object)b as Lorrevex.NumVal;
					if (rhsNum != null)
					{
						value = tl(lhsMat, rhsNum);
					}
					else
					{
						Lorrevex.MatVal rhsMat = (object)b as Lorrevex.MatVal;
						if (rhsMat == null)
						{
							akv(to(2u));
							akv(to(1u));
							return c;
						}
						// alq requires both operands to be column vectors of equal length.
						value = alq(lhsMat, rhsMat);
					}
				}
				c.SetAt(j1, j, value);
			}
		}
		return c;
	}
	
	/// <summary>
	/// Runs the same tn, tl, tm and tk dispatch as ahz, but against one fixed scalar b instead of a
	/// second matrix. Each element of a is combined with that single value.
	/// </summary>
	internal static Lorrevex.MatVal aig(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Lorrevex.MatVal c = new Lorrevex.MatVal(rows, cols);
		for (int j = 0; j < cols; j++)
		{
			for (int j1 = 0; j1 < rows; j1++)
			{
				object lhs = a.GetAt(j1, j);
				object value;
				Lorrevex.NumVal lhsNum = lhs as Lorrevex.NumVal;
				if (lhsNum != null)
				{
					Lorrevex.NumVal rhsNum = (object)b as Lorrevex.NumVal;
					if (rhsNum != null)
					{
						value = tn(lhsNum, rhsNum);
					}
					else
					{
						Lorrevex.MatVal rhsMat = (object)b as Lorrevex.MatVal;
						if (rhsMat == null)
						{
							lk(ll(2u));
							lk(ll(2u));
							lk(ll(1u));
							return c;
						}
						value = tl(rhsMat, lhsNum);
					}
				}
				else
				{
					Lorrevex.MatVal lhsMat = lhs as Lorrevex.MatVal;
					if (lhsMat == null)
					{
						lk(ll(1u));
						return c;
					}
					Lorrevex.NumVal rhsNum = (object)b as Lorrevex.NumVal;
					if (rhsNum != null)
					{
						value = tm(lhsMat, rhsNum);
					}
					else
					{
						Lorrevex.MatVal rhsMat = (object)b as Lorrevex.MatVal;
						if (rhsMat == null)
						{
							lk(ll(2u));
							lk(ll(1u));
							return c;
						}
						value = tk(lhsMat, rhsMat);
					}
				}
				c.SetAt(j1, j, value);
			}
		}
		return c;
	}
	
	/// <summary>
	/// Reports the shared message "must be a scalar or a vector" for argument index i through ft.
	/// The i passed in has already been mapped by to at the call sites above.
	/// </summary>
	internal static void akv(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	/// <summary>
	/// Used by aht. Its body is identical to akv; only the index mapping at the call site (tp)
	/// differs.
	/// </summary>
	internal static void akw(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	/// <summary>
	/// akx through alp repeat the same one-line report and are not called from any method shown
	/// here.
	/// </summary>
	internal static void akx(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void aky(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void akz(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void ala(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void alb(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void alc(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void ald(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void ale(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void alf(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void alg(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void alh(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void ali(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void alj(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void alk(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void all(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void alm(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void aln(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void alo(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	internal static void alp(uint i)
	{
		ft("must be a scalar or a vector", i);
	}
	
	/// <summary>
	/// Matrix-matrix form: checks both operands and then delegates to aox. ft is called with
	/// literal indices 1 and 2, unlike the matrix-scalar forms, which map their index first.
	/// </summary>
	internal static Lorrevex.MatVal alq(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		// A vector here means exactly one column. A 3x1 matrix passes, while a 1x3 row vector is
		// reported against argument 1.
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		// A length mismatch is not blamed on either argument, so uint.MaxValue is passed as the
		// index. For example, 3x1 with 4x1 reaches this branch.
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		// aox is reached only if the checks above did not stop execution inside ft.
		return aox(a, b);
	}
	
	/// <summary>
	/// Matrix-scalar form: only the matrix's shape is checked, since a scalar has no shape. The
	/// matrix must still have one column.
	/// </summary>
	internal static Lorrevex.MatVal alr(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			// The argument index is mapped through aow instead of being passed as a literal 1.
			uint i = aow(1u);
			ft("must be vector", i);
		}
		return aoy(a, b);
	}
	
	/// <summary>
	/// Scalar-scalar form: a new NumVal receives the result of gm, which is given the result slot,
	/// then b's data, then a's data.
	/// </summary>
	internal static Lorrevex.NumVal als(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal c = new Lorrevex.NumVal();
		gm(ref c.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val d = ref (c.Data);
		// Only infinities in ip or rp raise "floating point error". A NaN result passes this test
		// and is returned.
		if (((double.IsInfinity(d.ip)) || (double.IsInfinity(d.rp))))
		{
			AppException.Raise("floating point error");
		}
		return c;
	}
	
	/// <summary>
	/// Column-vector and equal-length checks, as in alq, followed by aoz.
	/// </summary>
	internal static Lorrevex.MatVal alt(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		return aoz(a, b);
	}
	
	/// <summary>
	/// Column-vector check on the matrix with the index mapped by aov, then apa. aht calls this
	/// with the matrix and the scalar element swapped into these positions.
	/// </summary>
	internal static Lorrevex.MatVal alu(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			uint i = aov(1u);
			ft("must be vector", i);
		}
		return apa(a, b);
	}
	
	/// <summary>
	/// Same pattern as als, with gn as the numeric routine and b's data passed before a's.
	/// </summary>
	internal static Lorrevex.NumVal alv(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal c = new Lorrevex.NumVal();
		gn(ref c.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val d = ref (c.Data);
		if (((double.IsInfinity(d.ip)) || (double.IsInfinity(d.rp))))
		{
			AppException.Raise("floating point error");
		}
		return c;
	}
	
	/// <summary>
	/// Same checks as alq, delegating to apb.
	/// </summary>
	internal static Lorrevex.MatVal alw(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		return apb(a, b);
	}
	
	/// <summary>
	/// Index mapped by aou, then apc.
	/// </summary>
	internal static Lorrevex.MatVal alx(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			uint i = aou(1u);
			ft("must be vector", i);
		}
		return apc(a, b);
	}
	
	/// <summary>
	/// Scalar form over gp, with the same infinity check.
	/// </summary>
	internal static Lorrevex.NumVal aly(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal c = new Lorrevex.NumVal();
		gp(ref c.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val d = ref (c.Data);
		if (((double.IsInfinity(d.ip)) || (double.IsInfinity(d.rp))))
		{
			AppException.Raise("floating point error");
		}
		return c;
	}
	
	/// <summary>
	/// Same checks, delegating to apd.
	/// </summary>
	internal static Lorrevex.MatVal alz(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		return apd(a, b);
	}
	
	/// <summary>
	/// Index mapped by aot, then ape.
	/// </summary>
	internal static Lorrevex.MatVal ama(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			uint i = aot(1u);
			ft("must be vector", i);
		}
		return ape(a, b);
	}
	
	/// <summary>
	/// Scalar form over gq, passing b's data before a's.
	/// </summary>
	internal static Lorrevex.NumVal amb(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal c = new Lorrevex.NumVal();
		gq(ref c.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val d = ref (c.Data);
		if (((double.IsInfinity(d.ip)) || (double.IsInfinity(d.rp))))
		{
			AppException.Raise("floating point error");
		}
		return c;
	}
	
	/// <summary>
	/// Same checks, delegating to apf.
	/// </summary>
	internal static Lorrevex.MatVal amc(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		return apf(a, b);
	}
	
	/// <summary>
	/// Index mapped by aos, then apg.
	/// </summary>
	internal static Lorrevex.MatVal amd(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			uint i = aos(1u);
			ft("must be vector", i);
		}
		return apg(a, b);
	}
	
	/// <summary>
	/// Scalar form over gw.
	/// </summary>
	internal static Lorrevex.NumVal ame(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal c = new Lorrevex.NumVal();
		gw(ref c.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val d = ref (c.Data);
		if (((double.IsInfinity(d.ip)) || (double.IsInfinity(d.rp))))
		{
			AppException.Raise("floating point error");
		}
		return c;
	}
	
	/// <summary>
	/// Same checks, delegating to aph.
	/// </summary>
	internal static Lorrevex.MatVal amf(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		return aph(a, b);
	}
	
	/// <summary>
	/// Index mapped by aor, then api.
	/// </summary>
	internal static Lorrevex.MatVal amg(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			uint i = aor(1u);
			ft("must be vector", i);
		}
		return api(a, b);
	}
	
	/// <summary>
	/// Scalar form over gx.
	/// </summary>
	internal static Lorrevex.NumVal amh(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal c = new Lorrevex.NumVal();
		gx(ref c.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val d = ref (c.Data);
		if (((double.IsInfinity(d.ip)) || (double.IsInfinity(d.rp))))
		{
			AppException.Raise("floating point error");
		}
		return c;
	}
	
	/// <summary>
	/// Same checks, delegating to apj.
	/// </summary>
	internal static Lorrevex.MatVal ami(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		return apj(a, b);
	}
	
	/// <summary>
	/// Index mapped by aoq, then apk.
	/// </summary>
	internal static Lorrevex.MatVal amj(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			uint i = aoq(1u);
			ft("must be vector", i);
		}
		return apk(a, b);
	}
	
	/// <summary>
	/// Scalar form over gz.
	/// </summary>
	internal static Lorrevex.NumVal amk(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal c = new Lorrevex.NumVal();
		gz(ref c.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val d = ref (c.Data);
		if (((double.IsInfinity(d.ip)) || (double.IsInfinity(d.rp))))
		{
			AppException.Raise("floating point error");
		}
		return c;
	}
	
	/// <summary>
	/// Same checks, delegating to apl.
	/// </summary>
	internal static Lorrevex.MatVal aml(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		return apl(a, b);
	}
	
	/// <summary>
	/// Index mapped by aop, then apm.
	/// </summary>
	internal static Lorrevex.MatVal amm(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			uint i = aop(1u);
			ft("must be vector", i);
		}
		return apm(a, b);
	}
	
	/// <summary>
	/// Scalar form over hd.
	/// </summary>
	internal static Lorrevex.NumVal amn(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal c = new Lorrevex.NumVal();
		hd(ref c.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val d = ref (c.Data);
		if (((double.IsInfinity(d.ip)) || (double.IsInfinity(d.rp))))
		{
			AppException.Raise("floating point error");
		}
		return c;
	}
	
	/// <summary>
	/// Same checks, delegating to apn.
	/// </summary>
	internal static Lorrevex.MatVal amo(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		return apn(a, b);
	}
	
	/// <summary>
	/// Index mapped by aoo, then apo.
	/// </summary>
	internal static Lorrevex.MatVal amp(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			uint i = aoo(1u);
			ft("must be vector", i);
		}
		return apo(a, b);
	}
	
	/// <summary>
	/// Scalar form over he.
	/// </summary>
	internal static Lorrevex.NumVal amq(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal c = new Lorrevex.NumVal();
		he(ref c.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val d = ref (c.Data);
		if (((double.IsInfinity(d.ip)) || (double.IsInfinity(d.rp))))
		{
			AppException.Raise("floating point error");
		}
		return c;
	}
	
	/// <summary>
	/// Same checks, delegating to app.
	/// </summary>
	internal static Lorrevex.MatVal amr(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		return app(a, b);
	}
	
	/// <summary>
	/// Index mapped by aon, then apq.
	/// </summary>
	internal static Lorrevex.MatVal ams(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			uint i = aon(1u);
			ft("must be vector", i);
		}
		return apq(a, b);
	}
	
	/// <summary>
	/// Scalar form over hg.
	/// </summary>
	internal static Lorrevex.NumVal amt(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal c = new Lorrevex.NumVal();
		hg(ref c.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val d = ref (c.Data);
		if (((double.IsInfinity(d.ip)) || (double.IsInfinity(d.rp))))
		{
			AppException.Raise("floating point error");
		}
		return c;
	}
	
	/// <summary>
	/// Same checks, delegating to apr.
	/// </summary>
	internal static Lorrevex.MatVal amu(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		return apr(a, b);
	}
	
	/// <summary>
	/// Index mapped by aom, then aps.
	/// </summary>
	internal static Lorrevex.MatVal amv(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			uint i = aom(1u);
			ft("must be vector", i);
		}
		return aps(a, b);
	}
	
	/// <summary>
	/// Scalar form over hh.
	/// </summary>
	internal static Lorrevex.NumVal amw(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal c = new Lorrevex.NumVal();
		hh(ref c.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val d = ref (c.Data);
		if (((double.IsInfinity(d.ip)) || (double.IsInfinity(d.rp))))
		{
			AppException.Raise("floating point error");
		}
		return c;
	}
	
	/// <summary>
	/// Same checks, delegating to apt.
	/// </summary>
	internal static Lorrevex.MatVal amx(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		return apt(a, b);
	}
	
	/// <summary>
	/// Index mapped by aol, then apu.
	/// </summary>
	internal static Lorrevex.MatVal amy(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			uint i = aol(1u);
			ft("must be vector", i);
		}
		return apu(a, b);
	}
	
	/// <summary>
	/// Scalar form over hn.
	/// </summary>
	internal static Lorrevex.NumVal amz(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal c = new Lorrevex.NumVal();
		hn(ref c.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val d = ref (c.Data);
		if (((double.IsInfinity(d.ip)) || (double.IsInfinity(d.rp))))
		{
			AppException.Raise("floating point error");
		}
		return c;
	}
	
	/// <summary>
	/// Same checks, delegating to apv.
	/// </summary>
	internal static Lorrevex.MatVal ana(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		return apv(a, b);
	}
	
	/// <summary>
	/// Index mapped by aok, then apw.
	/// </summary>
	internal static Lorrevex.MatVal anb(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			uint i = aok(1u);
			ft("must be vector", i);
		}
		return apw(a, b);
	}
	
	/// <summary>
	/// Scalar form over ho.
	/// </summary>
	internal static Lorrevex.NumVal anc(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal c = new Lorrevex.NumVal();
		ho(ref c.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val d = ref (c.Data);
		if (((double.IsInfinity(d.ip)) || (double.IsInfinity(d.rp))))
		{
			AppException.Raise("floating point error");
		}
		return c;
	}
	
	/// <summary>
	/// Same checks, delegating to apx.
	/// </summary>
	internal static Lorrevex.MatVal ane(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		return apx(a, b);
	}
	
	/// <summary>
	/// Index mapped by aoj, then apy.
	/// </summary>
	internal static Lorrevex.MatVal anf(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			uint i = aoj(1u);
			ft("must be vector", i);
		}
		return apy(a, b);
	}
	
	/// <summary>
	/// Scalar form over hq.
	/// </summary>
	internal static Lorrevex.NumVal ang(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal c = new Lorrevex.NumVal();
		hq(ref c.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val d = ref (c.Data);
		if (((double.IsInfinity(d.ip)) || (double.IsInfinity(d.rp))))
		{
			AppException.Raise("floating point error");
		}
		return c;
	}
	
	/// <summary>
	/// Same checks, delegating to apz.
	/// </summary>
	internal static Lorrevex.MatVal anh(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		return apz(a, b);
	}
	
	/// <summary>
	/// Index mapped by aoi, then aqa.
	/// </summary>
	internal static Lorrevex.MatVal ani(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			uint i = aoi(1u);
			ft("must be vector", i);
		}
		return aqa(a, b);
	}
	
	/// <summary>
	/// Scalar form over hu.
	/// </summary>
	internal static Lorrevex.NumVal anj(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal c = new Lorrevex.NumVal();
		hu(ref c.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val d = ref (c.Data);
		if (((double.IsInfinity(d.ip)) || (double.IsInfinity(d.rp))))
		{
			AppException.Raise("floating point error");
		}
		return c;
	}
	
	/// <summary>
	/// Same checks, delegating to aqb.
	/// </summary>
	internal static Lorrevex.MatVal ank(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		return aqb(a, b);
	}
	
	/// <summary>
	/// Index mapped by aoh, then aqc.
	/// </summary>
	internal static Lorrevex.MatVal anl(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			uint i = aoh(1u);
			ft("must be vector", i);
		}
		return aqc(a, b);
	}
	
	/// <summary>
	/// Scalar form over hv.
	/// </summary>
	internal static Lorrevex.NumVal anm(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal c = new Lorrevex.NumVal();
		hv(ref c.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val d = ref (c.Data);
		if (((double.IsInfinity(d.ip)) || (double.IsInfinity(d.rp))))
		{
			AppException.Raise("floating point error");
		}
		return c;
	}
	
	/// <summary>
	/// Same checks, delegating to aqd.
	/// </summary>
	internal static Lorrevex.MatVal ann(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		return aqd(a, b);
	}
	
	/// <summary>
	/// Index mapped by aog, then aqe.
	/// </summary>
	internal static Lorrevex.MatVal ano(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			uint i = aog(1u);
			ft("must be vector", i);
		}
		return aqe(a, b);
	}
	
	/// <summary>
	/// Scalar form over hx.
	/// </summary>
	internal static Lorrevex.NumVal anp(Lorrevex.NumVal a, Lorrevex.NumVal b)
	{
		Lorrevex.NumVal c = new Lorrevex.NumVal();
		hx(ref c.Data, ref b.Data, ref a.Data);
		ref readonly Lorrevex.num_val d = ref (c.Data);
		if (((double.IsInfinity(d.ip)) || (double.IsInfinity(d.rp))))
		{
			AppException.Raise("floating point error");
		}
		return c;
	}
	
	/// <summary>
	/// Same checks, delegating to aqf.
	/// </summary>
	internal static Lorrevex.MatVal anq(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			ft("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			ft("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			ft("array size mismatch", uint.MaxValue);
		}
		return aqf(a, b);
	}
	
	/// <summary>
	/// Index mapped by aof, then aqg. This group has no scalar-scalar member after it.
	/// </summary>
	internal static Lorrevex.MatVal anr(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			uint i = aof(1u);
			ft("must be vector", i);
		}
		return aqg(a, b);
	}
}
