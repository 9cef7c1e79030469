internal partial class Module1
{		/* procedure mainGroup_53 */
	/// <summary>
	/// The FixedAddressValueType attribute keeps this static value-type field at one fixed address
	/// for as long as it exists, so code can hold a pointer to it without the runtime moving it.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static global::CrtImplementationDetails.Progress.State be;
	/// <summary>
	/// Combines two matrices. When neither operand has HasPtrs set, it picks one of four helpers by
	/// whether each operand's m_iarr is null, then stamps the dimension computed up front onto the
	/// result. When either operand has HasPtrs set, both operands go to aaw unchanged and no
	/// dimension is stamped here.
	/// </summary>
	internal static global::Lorrevex.MatVal xu(global::Lorrevex.MatVal a, global::Lorrevex.MatVal b)
	{
		// Both flags must be false for this path. If only one operand has HasPtrs set, the whole
		// call still goes to aaw.
		if ((a.HasPtrs == false) && (b.HasPtrs == false))
		{	/*if5*/
			global::Lorrevex.MatVal _functionResult_ = default(global::Lorrevex.MatVal);
			global::Lorrevex.Dim d0;
			global::Lorrevex.Dim dmax;
			d0 = a.m_dim;
			dmax = b.m_dim;
			// dmax starts as b's dimension and is replaced by what lh returns for the pair (a's
			// dimension, b's dimension). The value is kept only to be written onto the result
			// after the helper runs.
			dmax = lh(d0, dmax);
			// The four branches cover each null/non-null pairing of m_iarr. For example, a.m_iarr
			// null and b.m_iarr non-null selects aax, while both non-null selects aaz. Every
			// branch assigns the result, so the default value is never returned.
			if (a.m_iarr == null)
			{	/*if6*/
				if ((b).m_iarr == null)
				{
					_functionResult_ = acf(a, b);
				}
				else
				{
					_functionResult_ = aax(a, b);
				}
			}	/*if6*/
			else
			{
				if ((b).m_iarr == null)
				{
					_functionResult_ = aay(a, b);
				}
				else
				{
					_functionResult_ = aaz(a, b);
				}
			}	/*if6*/
			// The dimension is written onto the result after the helper returns. It therefore
			// replaces whatever m_dim the helper set, so the returned value always carries the
			// dimension worked out before dispatch.
			dmax = ((object)(_functionResult_.m_dim = dmax)) as global::Lorrevex.Dim;
			return _functionResult_;
		}	/*if5*/
		else
		{
			// Operands with HasPtrs set skip both the dimension step and the m_iarr dispatch.
			return aaw(a, b);
		}	/*if5*/
	}	/* mainGroup_53 */
	/// <summary>
	/// Combines a matrix with a number. Without HasPtrs on a, it chooses a helper from a.m_iarr and
	/// from b's ip value and stamps a dimension derived from b alone. With HasPtrs set, both
	/// operands go to aba unchanged.
	/// </summary>
	internal static global::Lorrevex.MatVal xv(global::Lorrevex.MatVal a, global::Lorrevex.NumVal b)
	{
		if ((a.HasPtrs == false))
		{	/*if7*/
			global::Lorrevex.MatVal _functionResult_0 = default(global::Lorrevex.MatVal);
			global::Lorrevex.Dim t0;
			global::Lorrevex.Dim t1;
			global::Lorrevex.Dim dmax0;
			t0 = b.m_dim;
			t1 = a.m_dim;
			if ((((t1)!=Lorrevex.Dim.identity)))
			{	/*if8*/
				global::Lorrevex.Dim.Id(t1, 1);
			}	/*if8*/
			// The result dimension depends only on b. An identity dimension is kept as it is; any
			// other goes through Dim.Id with 2. a's dimension plays no part in dmax0.
			if ((((t0)==Lorrevex.Dim.identity)))
			{	/*if10*/
				dmax0 = t0;
			}	/*if10*/
			else
			{
				dmax0 = global::Lorrevex.Dim.Id(t0, 2);
			}	/*if10*/
			{	/*if11*/
				// _e3 records whether a has no m_iarr; only in that case does b's ip value affect
				// the choice of helper.
				bool _e3 = false;
				_e3 = a.m_iarr == null;
				if (_e3 == true)
				{	 /* cif11  */
					// The comparison with 0.0 is exact: -0.0 also selects ui, while NaN or any
					// nonzero value selects abb. b.Data is passed by reference, so any change a
					// helper makes to it is seen in b after the call.
					_functionResult_0 = ((b).Data.ip == 0.0) ? ui(a, ref b.Data) : abb(a, ref b.Data);
				}	/*if11*/
				else
				{
					// When a has an m_iarr, abc handles b whatever its ip value.
					_functionResult_0 = abc(a, ref b.Data);
				}	/*if11*/
			}
			// As in xu, the dimension is stamped after the helper, so it replaces any m_dim the
			// helper set.
			dmax0 = ((object)(_functionResult_0.m_dim = dmax0)) as global::Lorrevex.Dim;
			return _functionResult_0;
		}	/*if7*/
		else
		{
			return aba(a, b);
		}	/*if7*/
	}	/* mainGroup_53 */
	/// <summary>
	/// Follows the same pattern as xu: a HasPtrs check, then a dimension from li, then a four-way
	/// m_iarr dispatch over acg, abe, abf and abg. Any operand with HasPtrs goes to abd.
	/// </summary>
	internal static global::Lorrevex.MatVal xw(global::Lorrevex.MatVal a, global::Lorrevex.MatVal b)
	{
		if ((a.HasPtrs == false) && (b.HasPtrs == false))
		{	/*if12*/
			global::Lorrevex.MatVal _functionResult_1 = default(global::Lorrevex.MatVal);
			global::Lorrevex.Dim v0;
			global::Lorrevex.Dim dmax1;
			v0 = a.m_dim;
			dmax1 = b.m_dim;
			// The dimension comes from li here instead of lh. It is computed before dispatch and
			// written onto the result afterwards.
			dmax1 = li(v0, dmax1);
			if (a.m_iarr == null)
			{	/*if13*/
				if ((b).m_iarr == null)
				{
					_functionResult_1 = acg(a, b);
				}
				else
				{
					_functionResult_1 = abe(a, b);
				}
			}	/*if13*/
			else
			{
				if ((b).m_iarr == null)
				{
					_functionResult_1 = abf(a, b);
				}
				else
				{
					_functionResult_1 = abg(a, b);
				}
			}	/*if13*/
			// Overwrites the helper's m_dim with the value li returned.
			dmax1 = ((object)(_functionResult_1.m_dim = dmax1)) as global::Lorrevex.Dim;
			return _functionResult_1;
		}	/*if12*/
		else
		{
			return abd(a, b);
		}	/*if12*/
	}	/* mainGroup_53 */
	/// <summary>
	/// Follows the same pattern as xv, with the helpers uk, abi and abj. When a has HasPtrs set,
	/// both operands go to abh.
	/// </summary>
	internal static global::Lorrevex.MatVal xx(global::Lorrevex.MatVal a, global::Lorrevex.NumVal b)
	{
		if ((a.HasPtrs == false))
		{	/*if14*/
			global::Lorrevex.MatVal _functionResult_2 = default(global::Lorrevex.MatVal);
			global::Lorrevex.Dim t2;
			global::Lorrevex.Dim t3;
			global::Lorrevex.Dim dmax2;
			t2 = b.m_dim;
			t3 = a.m_dim;
			if ((((t3)!=Lorrevex.Dim.identity)))
			{	/*if15*/
				global::Lorrevex.Dim.Id(t3, 1);
			}	/*if15*/
			// As in xv, an identity dimension of b passes through unchanged, and any other goes
			// through Dim.Id with 2.
			if ((((t2)==Lorrevex.Dim.identity)))
			{	/*if17*/
				dmax2 = t2;
			}	/*if17*/
			else
			{
				dmax2 = global::Lorrevex.Dim.Id(t2, 2);
			}	/*if17*/
			{	/*if18*/
				bool _e7 = false;
				_e7 = a.m_iarr == null;
				if (_e7 == true)
				{	 /* cif18  */
					// An exactly zero ip on b, including -0.0, selects uk. Any other value selects
					// abi. Both receive b.Data by reference.
					_functionResult_2 = ((b).Data.ip == 0.0) ? uk(a, ref b.Data) : abi(a, ref b.Data);
				}	/*if18*/
				else
				{
					_functionResult_2 = abj(a, ref b.Data);
				}	/*if18*/
			}
			// The dimension derived from b replaces whatever the chosen helper left in m_dim.
			dmax2 = ((object)(_functionResult_2.m_dim = dmax2)) as global::Lorrevex.Dim;
			return _functionResult_2;
		}	/*if14*/
		else
		{
			return abh(a, b);
		}	/*if14*/
	}	/* mainGroup_53 */
	/// <summary>
	/// Follows the same pattern as xu, with lj computing the dimension and ach, abl, abm and abn as
	/// the four m_iarr cases. Any operand with HasPtrs goes to abk.
	/// </summary>
	internal static global::Lorrevex.MatVal xy(global::Lorrevex.MatVal a, global::Lorrevex.MatVal b)
	{
		if ((a.HasPtrs == false) && (b.HasPtrs == false))
		{	/*if19*/
			global::Lorrevex.MatVal _functionResult_3 = default(global::Lorrevex.MatVal);
			global::Lorrevex.Dim v1;
			global::Lorrevex.Dim dmax3;
			v1 = a.m_dim;
			dmax3 = b.m_dim;
			// dmax3 is what lj returns for (a's dimension, b's dimension); it is stamped onto the
			// result at the end.
			dmax3 = lj(v1, dmax3);
			if (a.m_iarr == null)
			{	/*if20*/
				if ((b).m_iarr == null)
				{
					_functionResult_3 = ach(a, b);
				}
				else
				{
					_functionResult_3 = abl(a, b);
				}
			}	/*if20*/
			else
			{
				if ((b).m_iarr == null)
				{
					_functionResult_3 = abm(a, b);
				}
				else
				{
					_functionResult_3 = abn(a, b);
				}
			}	/*if20*/
			// Stamped after dispatch, so it always wins over the helper's own m_dim.
			dmax3 = ((object)(_functionResult_3.m_dim = dmax3)) as global::Lorrevex.Dim;
			return _functionResult_3;
		}	/*if19*/
		else
		{
			return abk(a, b);
		}	/*if19*/
	}	/* mainGroup_53 */
	/// <summary>
	/// Follows the same pattern as xv, with um, abp and abq. When a has HasPtrs set, both operands
	/// go to abo.
	/// </summary>
	internal static global::Lorrevex.MatVal xz(global::Lorrevex.MatVal a, global::Lorrevex.NumVal b)
	{
		if ((a.HasPtrs == false))
		{	/*if21*/
			global::Lorrevex.MatVal _functionResult_4 = default(global::Lorrevex.MatVal);
			global::Lorrevex.Dim t4;
			global::Lorrevex.Dim t5;
			global::Lorrevex.Dim dmax4;
			t4 = b.m_dim;
			t5 = a.m_dim;
			if ((((t5)!=Lorrevex.Dim.identity)))
			{	/*if22*/
				global::Lorrevex.Dim.Id(t5, 1);
			}	/*if22*/
			if ((((t4)==Lorrevex.Dim.identity)))
			{	/*if24*/
				dmax4 = t4;
			}	/*if24*/
			else
			{
				// A non-identity dimension of b is mapped through Dim.Id with 2, and that value
				// becomes the result's dimension.
				dmax4 = global::Lorrevex.Dim.Id(t4, 2);
			}	/*if24*/
			{	/*if25*/
				bool _e13 = false;
				_e13 = a.m_iarr == null;
				if (_e13 == true)
				{	 /* cif25  */
					// With a.m_iarr null, the exact test b.Data.ip == 0.0 chooses um, and
					// otherwise abp.
					_functionResult_4 = ((b).Data.ip == 0.0) ? um(a, ref b.Data) : abp(a, ref b.Data);
				}	/*if25*/
				else
				{
					_functionResult_4 = abq(a, ref b.Data);
				}	/*if25*/
			}
			dmax4 = ((object)(_functionResult_4.m_dim = dmax4)) as global::Lorrevex.Dim;
			return _functionResult_4;
		}	/*if21*/
		else
		{
			return abo(a, b);
		}	/*if21*/
	}	/* mainGroup_53 */
	/// <summary>
	/// Follows the same pattern as xu, with lk for the dimension and aci, abs, abt and abu for the
	/// four m_iarr cases. Any operand with HasPtrs goes to abr.
	/// </summary>
	internal static global::Lorrevex.MatVal ya(global::Lorrevex.MatVal a, global::Lorrevex.MatVal b)
	{
		if ((a.HasPtrs == false) && (b.HasPtrs == false))
		{	/*if26*/
			global::Lorrevex.MatVal _functionResult_5 = default(global::Lorrevex.MatVal);
			global::Lorrevex.Dim v2;
			global::Lorrevex.Dim dmax5;
			v2 = a.m_dim;
			dmax5 = b.m_dim;
			// dmax5 comes from lk over both operands' dimensions and is applied to the result once
			// the helper returns.
			dmax5 = lk(v2, dmax5);
			if (a.m_iarr == null)
			{	/*if27*/
				if ((b).m_iarr == null)
				{
					_functionResult_5 = aci(a, b);
				}
				else
				{
					_functionResult_5 = abs(a, b);
				}
			}	/*if27*/
			else
			{
				if ((b).m_iarr == null)
				{
					_functionResult_5 = abt(a, b);
				}
				else
				{
					_functionResult_5 = abu(a, b);
				}
			}	/*if27*/
			// Replaces the helper's m_dim with the value lk produced.
			dmax5 = ((object)(_functionResult_5.m_dim = dmax5)) as global::Lorrevex.Dim;
			return _functionResult_5;
		}	/*if26*/
		else
		{
			return abr(a, b);
		}	/*if26*/
	}	/* mainGroup_53 */
	/// <summary>
	/// Builds a matrix the size of a by combining each element of a with b. Each element may itself
	/// be a NumVal or a MatVal, and a different helper handles each of the four type pairings.
	/// Anything else in a, or a null b, leads to a Raise call.
	/// </summary>
	internal static global::Lorrevex.MatVal yb(global::Lorrevex.MatVal a, global::Lorrevex.NumVal b)
	{
		int v3;
		int v4;
		int c0;
		int c1;
		c0 = a.Data.m_rows;
		c1 = a.Data.m_cols;
		// The result matrix takes its rows and columns only from a. It is filled one element at a
		// time through SetAt.
		global::Lorrevex.MatVal v5 = new global::Lorrevex.MatVal(c0, c1);
		v4 = 0;
		// Each do-while is guarded so that a zero count runs no iteration. Columns form the outer
		// loop and rows the inner one, giving column-major order. For a 2x3 matrix a, the visiting
		// order is (0,0), (1,0), (0,1), (1,1), (0,2), (1,2).
		if (0 < c1)
		{
			do
			{	/* doFor2 */
				v3 = 0;
				if (0 < c0)
				{
					do
					{	/* doFor1 */
						object _vo1;
						// Elements are fetched as object, and their runtime type decides the
						// branch. A failed as-cast gives null, which the comparison with default
						// catches.
						object _vo0 = a.GetAt(v3, v4);
						global::Lorrevex.NumVal _v6 = _vo0 as global::Lorrevex.NumVal;
						if ((((_v6)!=default(global::Lorrevex.NumVal))))
						{
							// b is declared as NumVal, so this cast succeeds whenever b is not
							// null. A null b falls through to the MatVal test, which then fails.
							global::Lorrevex.NumVal _v7 = ((object)(b)) as global::Lorrevex.NumVal;
							if ((((_v7)!=default(global::Lorrevex.NumVal))))
							{
								_vo1 = acj(_v6, _v7);
							}	 /*if33*/
							else
							{
								global::Lorrevex.MatVal _v10 = ((object)(b)) as global::Lorrevex.MatVal;
								if ((((_v10)==default(global::Lorrevex.MatVal))))
								{
									// The second argument is 1 when the b side has neither
									// expected type and 2 when an element of a has neither.
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if36*/
								// The matrix operand goes first and the number second. Here that
								// puts b ahead of the element of a.
								_vo1 = fh(_v10, _v6);
							}	 /*if35*/
						}	 /*if32*/
						else
						{
							global::Lorrevex.MatVal _v16 = _vo0 as global::Lorrevex.MatVal;
							if ((((_v16)==default(global::Lorrevex.MatVal))))
							{
								// An element of a that is neither NumVal nor MatVal reaches this
								// call with code 2.
								global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
							}	/*if40*/
							global::Lorrevex.NumVal _v17 = ((object)(b)) as global::Lorrevex.NumVal;
							if ((((_v17)!=default(global::Lorrevex.NumVal))))
							{
								_vo1 = vk(_v16, _v17);
							}	 /*if42*/
							else
							{
								global::Lorrevex.MatVal _v18 = ((object)(b)) as global::Lorrevex.MatVal;
								if ((((_v18)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if47*/
								_vo1 = ack(_v16, _v18);
							}	/*if43*/
						}	/*if31*/
						// Whichever helper ran, its result is stored at the same row and column of
						// the new matrix.
						v5.SetAt(v3, v4, _vo1);
						v3 = v3 + 1;
					}	while (v3 < c0);	/*doFor1*/
				}	/*if29*/
				v4 = v4 + 1;
			}	while (v4 < c1);	/*doFor2*/
		}	/*if29*/
		return v5;
	}	/* mainGroup_53 */
	/// <summary>
	/// Combines a and b element by element at matching positions. The result has a's shape, and b
	/// is read at the same (row, column) indices, so b's own shape is never consulted here. Nested
	/// matrix elements are handled by helpers chosen from the runtime types of each pair.
	/// </summary>
	internal static global::Lorrevex.MatVal ye(global::Lorrevex.MatVal a, global::Lorrevex.MatVal b)
	{
		int b0;
		int b1;
		int c2;
		int c3;
		c2 = a.Data.m_rows;
		c3 = a.Data.m_cols;
		global::Lorrevex.MatVal v6 = new global::Lorrevex.MatVal(c2, c3);
		b1 = 0;
		if (0 < c3)
		{
			do
			{	/* doFor4 */
				b0 = 0;
				if (0 < c2)
				{
					do
					{	/* doFor3 */
						object _eo6;
						object _vo11;
						// Both elements are read before any type test. b's element is fetched
						// first but only tested after a's.
						object _vo10 = b.GetAt(b0, b1);
						object _vo12 = a.GetAt(b0, b1);
						global::Lorrevex.NumVal _v19 = _vo12 as global::Lorrevex.NumVal;
						if ((((_v19)!=default(global::Lorrevex.NumVal))))
						{
							global::Lorrevex.NumVal _v20 = _vo10 as global::Lorrevex.NumVal;
							if ((((_v20)!=default(global::Lorrevex.NumVal))))
							{
								// Both elements are numbers, so vj receives them in (a, b) order.
								_eo6 = vj(_v19, _v20);
							}	 /*if52*/
							else
							{
								global::Lorrevex.MatVal _v23 = _vo10 as global::Lorrevex.MatVal;
								if ((((_v23)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if55*/
								// vk receives b's matrix element first and a's number second,
								// which reverses the order of the loop's operands. yb uses vk for
								// a matrix from a and a number b.
								_eo6 = vk(_v23, _v19);
							}	 /*if54*/
						}	 /*if51*/
						else
						{
							global::Lorrevex.MatVal _v29 = _vo12 as global::Lorrevex.MatVal;
							if ((((_v29)==default(global::Lorrevex.MatVal))))
							{
								// As in yb, a bad element in a uses code 2, while a bad element in
								// b uses code 1.
								global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
							}	/*if59*/
							global::Lorrevex.NumVal _v30 = _vo10 as global::Lorrevex.NumVal;
							if ((((_v30)!=default(global::Lorrevex.NumVal))))
							{
								// fh receives the matrix from a first and the number from b
								// second. yb uses fh for the mirror case.
								_vo11 = fh(_v29, _v30);
							}	 /*if64*/
							else
							{
								global::Lorrevex.MatVal _v33 = _vo10 as global::Lorrevex.MatVal;
								if ((((_v33)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if66*/
								// Both elements are matrices, so vl receives them in (a, b) order.
								_vo11 = vl(_v29, _v33);
							}	/*if65*/
							_eo6 = _vo11;
						}	/*if50*/
						// _eo6 holds whichever branch result applies, including the nested-matrix
						// case copied from _vo11.
						v6.SetAt(b0, b1, _eo6);
						b0 = b0 + 1;
					}	while (b0 < c2);	/*doFor3*/
				}	/*if48*/
				b1 = b1 + 1;
			}	while (b1 < c3);	/*doFor4*/
		}	/*if48*/
		return v6;
	}	/* mainGroup_53 */
	/// <summary>
	/// Follows the same pattern as yb: elements of a combined with the number b. acl handles number
	/// pairs, fl takes b as a matrix ahead of a number, vn takes a matrix element with b, and acm
	/// takes two matrices.
	/// </summary>
	internal static global::Lorrevex.MatVal yi(global::Lorrevex.MatVal a, global::Lorrevex.NumVal b)
	{
		int v7;
		int v8;
		int c4;
		int c5;
		c4 = a.Data.m_rows;
		c5 = a.Data.m_cols;
		global::Lorrevex.MatVal v9 = new global::Lorrevex.MatVal(c4, c5);
		v8 = 0;
		if (0 < c5)
		{
			do
			{	/* doFor6 */
				v7 = 0;
				if (0 < c4)
				{
					do
					{	/* doFor5 */
						object _vo13;
						object _vo14 = a.GetAt(v7, v8);
						global::Lorrevex.NumVal _v34 = _vo14 as global::Lorrevex.NumVal;
						if ((((_v34)!=default(global::Lorrevex.NumVal))))
						{
							global::Lorrevex.NumVal _v35 = ((object)(b)) as global::Lorrevex.NumVal;
							if ((((_v35)!=default(global::Lorrevex.NumVal))))
							{
								// Both operands are numbers here, so acl receives them in
								// (element, b) order.
								_vo13 = acl(_v34, _v35);
							}	 /*if71*/
							else
							{
								global::Lorrevex.MatVal _v38 = ((object)(b)) as global::Lorrevex.MatVal;
								if ((((_v38)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if74*/
								// fl receives the matrix first, which here puts b before the
								// element of a.
								_vo13 = fl(_v38, _v34);
							}	 /*if73*/
						}	 /*if70*/
						else
						{
							global::Lorrevex.MatVal _v44 = _vo14 as global::Lorrevex.MatVal;
							if ((((_v44)==default(global::Lorrevex.MatVal))))
							{
								global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
							}	/*if78*/
							global::Lorrevex.NumVal _v45 = ((object)(b)) as global::Lorrevex.NumVal;
							if ((((_v45)!=default(global::Lorrevex.NumVal))))
							{
								// An element of a that is a matrix, paired with the number b, goes
								// to vn with the matrix first.
								_vo13 = vn(_v44, _v45);
							}	 /*if84*/
							else
							{
								global::Lorrevex.MatVal _v46 = ((object)(b)) as global::Lorrevex.MatVal;
								if ((((_v46)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if85*/
								_vo13 = acm(_v44, _v46);
							}	/*if83*/
						}	/*if69*/
						v9.SetAt(v7, v8, _vo13);
						v7 = v7 + 1;
					}	while (v7 < c4);	/*doFor5*/
				}	/*if67*/
				v8 = v8 + 1;
			}	while (v8 < c5);	/*doFor6*/
		}	/*if67*/
		return v9;
	}	/* mainGroup_53 */
	/// <summary>
	/// Follows the same pattern as ye: paired elements of a and b produce a result of a's shape,
	/// with vm, vn, fl and vo covering the four type pairings.
	/// </summary>
	internal static global::Lorrevex.MatVal yl(global::Lorrevex.MatVal a, global::Lorrevex.MatVal b)
	{
		int b2;
		int b3;
		int c6;
		int c7;
		c6 = a.Data.m_rows;
		c7 = a.Data.m_cols;
		global::Lorrevex.MatVal v10 = new global::Lorrevex.MatVal(c6, c7);
		b3 = 0;
		if (0 < c7)
		{
			do
			{	/* doFor8 */
				b2 = 0;
				if (0 < c6)
				{
					do
					{	/* doFor7 */
						object _eo7;
						object _vo19;
						object _vo18 = b.GetAt(b2, b3);
						object _vo20 = a.GetAt(b2, b3);
						global::Lorrevex.NumVal _v47 = _vo20 as global::Lorrevex.NumVal;
						if ((((_v47)!=default(global::Lorrevex.NumVal))))
						{
							global::Lorrevex.NumVal _v48 = _vo18 as global::Lorrevex.NumVal;
							if ((((_v48)!=default(global::Lorrevex.NumVal))))
							{
								// vm receives the two number elements in (a, b) order.
								_eo7 = vm(_v47, _v48);
							}	 /*if90*/
							else
							{
								global::Lorrevex.MatVal _v51 = _vo18 as global::Lorrevex.MatVal;
								if ((((_v51)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if93*/
								// vn gets b's matrix element ahead of a's number, reversing the
								// order of the loop's operands. yi uses vn for a matrix from a and
								// a number b.
								_eo7 = vn(_v51, _v47);
							}	 /*if92*/
						}	 /*if89*/
						else
						{
							global::Lorrevex.MatVal _v57 = _vo20 as global::Lorrevex.MatVal;
							if ((((_v57)==default(global::Lorrevex.MatVal))))
							{
								global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
							}	/*if97*/
							global::Lorrevex.NumVal _v58 = _vo18 as global::Lorrevex.NumVal;
							if ((((_v58)!=default(global::Lorrevex.NumVal))))
							{
								// fl receives a's matrix element and b's number in that order.
								_vo19 = fl(_v57, _v58);
							}	 /*if102*/
							else
							{
								global::Lorrevex.MatVal _v61 = _vo18 as global::Lorrevex.MatVal;
								if ((((_v61)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if104*/
								// Two matrix elements go to vo in (a, b) order.
								_vo19 = vo(_v57, _v61);
							}	/*if103*/
							_eo7 = _vo19;
						}	/*if88*/
						v10.SetAt(b2, b3, _eo7);
						b2 = b2 + 1;
					}	while (b2 < c6);	/*doFor7*/
				}	/*if86*/
				b3 = b3 + 1;
			}	while (b3 < c7);	/*doFor8*/
		}	/*if86*/
		return v10;
	}	/* mainGroup_53 */
	/// <summary>
	/// Follows the same pattern as yb, with acn for number pairs, ft with b as a matrix ahead of a
	/// number, vq for a matrix element with b, and aco for two matrices. The result has a's shape,
	/// filled in column-major order.
	/// </summary>
	internal static global::Lorrevex.MatVal yp(global::Lorrevex.MatVal a, global::Lorrevex.NumVal b)
	{
		int v11;
		int v12;
		int c8;
		int c9;
		c8 = a.Data.m_rows;
		c9 = a.Data.m_cols;
		global::Lorrevex.MatVal v13 = new global::Lorrevex.MatVal(c8, c9);
		v12 = 0;
		if (0 < c9)
		{
			do
			{	/* doFor10 */
				v11 = 0;
				if (0 < c8)
				{
					do
					{	/* doFor9 */
						object _vo21;
						object _vo22 = a.GetAt(v11, v12);
						global::Lorrevex.NumVal _v62 = _vo22 as global::Lorrevex.NumVal;
						if ((((_v62)!=default(global::Lorrevex.NumVal))))
						{
							global::Lorrevex.NumVal _v63 = ((object)(b)) as global::Lorrevex.NumVal;
							if ((((_v63)!=default(global::Lorrevex.NumVal))))
							{
								// Number element and number b go to acn in that order.
								_vo21 = acn(_v62, _v63);
							}	 /*if109*/
							else
							{
								global::Lorrevex.MatVal _v66 = ((object)(b)) as global::Lorrevex.MatVal;
								if ((((_v66)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if112*/
								// ft receives the matrix first, so b comes before the element of a
								// here.
								_vo21 = ft(_v66, _v62);
							}	 /*if111*/
						}	 /*if108*/
						else
						{
							global::Lorrevex.MatVal _v72 = _vo22 as global::Lorrevex.MatVal;
							if ((((_v72)==default(global::Lorrevex.MatVal))))
							{
								global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
							}	/*if116*/
							global::Lorrevex.NumVal _v73 = ((object)(b)) as global::Lorrevex.NumVal;
							if ((((_v73)!=default(global::Lorrevex.NumVal))))
							{
								// A matrix element of a and the number b go to vq, matrix first.
								_vo21 = vq(_v72, _v73);
							}	 /*if122*/
							else
							{
								global::Lorrevex.MatVal _v74 = ((object)(b)) as global::Lorrevex.MatVal;
								if ((((_v74)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if123*/
								_vo21 = aco(_v72, _v74);
							}	/*if121*/
						}	/*if107*/
						v13.SetAt(v11, v12, _vo21);
						v11 = v11 + 1;
					}	while (v11 < c8);	/*doFor9*/
				}	/*if105*/
				v12 = v12 + 1;
			}	while (v12 < c9);	/*doFor10*/
		}	/*if105*/
		return v13;
	}	/* mainGroup_53 */
	/// <summary>
	/// Follows the same pattern as ye, with vp, vq, ft and vr. b is read at a's indices only, and
	/// the result copies a's row and column counts.
	/// </summary>
	internal static global::Lorrevex.MatVal ys(global::Lorrevex.MatVal a, global::Lorrevex.MatVal b)
	{
		int b4;
		int b5;
		int c10;
		int c11;
		c10 = a.Data.m_rows;
		c11 = a.Data.m_cols;
		global::Lorrevex.MatVal v14 = new global::Lorrevex.MatVal(c10, c11);
		b5 = 0;
		if (0 < c11)
		{
			do
			{	/* doFor12 */
				b4 = 0;
				if (0 < c10)
				{
					do
					{	/* doFor11 */
						object _eo8;
						object _vo27;
						object _vo26 = b.GetAt(b4, b5);
						object _vo28 = a.GetAt(b4, b5);
						global::Lorrevex.NumVal _v75 = _vo28 as global::Lorrevex.NumVal;
						if ((((_v75)!=default(global::Lorrevex.NumVal))))
						{
							global::Lorrevex.NumVal _v76 = _vo26 as global::Lorrevex.NumVal;
							if ((((_v76)!=default(global::Lorrevex.NumVal))))
							{
								// Two numbers go to vp in (a, b) order.
								_eo8 = vp(_v75, _v76);
							}	 /*if128*/
							else
							{
								global::Lorrevex.MatVal _v79 = _vo26 as global::Lorrevex.MatVal;
								if ((((_v79)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if131*/
								// vq receives b's matrix element first and a's number second.
								_eo8 = vq(_v79, _v75);
							}	 /*if130*/
						}	 /*if127*/
						else
						{
							global::Lorrevex.MatVal _v85 = _vo28 as global::Lorrevex.MatVal;
							if ((((_v85)==default(global::Lorrevex.MatVal))))
							{
								global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
							}	/*if135*/
							global::Lorrevex.NumVal _v86 = _vo26 as global::Lorrevex.NumVal;
							if ((((_v86)!=default(global::Lorrevex.NumVal))))
							{
								// ft receives a's matrix and b's number, matrix first.
								_vo27 = ft(_v85, _v86);
							}	 /*if140*/
							else
							{
								global::Lorrevex.MatVal _v89 = _vo26 as global::Lorrevex.MatVal;
								if ((((_v89)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if142*/
								// Matching matrix elements are passed to vr in (a, b) order.
								_vo27 = vr(_v85, _v89);
							}	/*if141*/
							_eo8 = _vo27;
						}	/*if126*/
						v14.SetAt(b4, b5, _eo8);
						b4 = b4 + 1;
					}	while (b4 < c10);	/*doFor11*/
				}	/*if124*/
				b5 = b5 + 1;
			}	while (b5 < c11);	/*doFor12*/
		}	/*if124*/
		return v14;
	}	/* mainGroup_53 */
	/// <summary>
	/// Follows the same pattern as yb, with acp, fx, vt and acq as the helpers for the four
	/// pairings of element type and b's type.
	/// </summary>
	internal static global::Lorrevex.MatVal yw(global::Lorrevex.MatVal a, global::Lorrevex.NumVal b)
	{
		int v15;
		int v16;
		int c12;
		int c13;
		c12 = a.Data.m_rows;
		c13 = a.Data.m_cols;
		global::Lorrevex.MatVal v17 = new global::Lorrevex.MatVal(c12, c13);
		v16 = 0;
		if (0 < c13)
		{
			do
			{	/* doFor14 */
				v15 = 0;
				if (0 < c12)
				{
					do
					{	/* doFor13 */
						object _vo29;
						object _vo30 = a.GetAt(v15, v16);
						global::Lorrevex.NumVal _v90 = _vo30 as global::Lorrevex.NumVal;
						if ((((_v90)!=default(global::Lorrevex.NumVal))))
						{
							global::Lorrevex.NumVal _v91 = ((object)(b)) as global::Lorrevex.NumVal;
							if ((((_v91)!=default(global::Lorrevex.NumVal))))
							{
								// Number element paired with the number b goes to acp.
								_vo29 = acp(_v90, _v91);
							}	 /*if147*/
							else
							{
								global::Lorrevex.MatVal _v94 = ((object)(b)) as global::Lorrevex.MatVal;
								if ((((_v94)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if150*/
								// fx receives the matrix first, which here puts b ahead of the
								// element of a.
								_vo29 = fx(_v94, _v90);
							}	 /*if149*/
						}	 /*if146*/
						else
						{
							global::Lorrevex.MatVal _v100 = _vo30 as global::Lorrevex.MatVal;
							if ((((_v100)==default(global::Lorrevex.MatVal))))
							{
								global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
							}	/*if154*/
							global::Lorrevex.NumVal _v101 = ((object)(b)) as global::Lorrevex.NumVal;
							if ((((_v101)!=default(global::Lorrevex.NumVal))))
							{
								// Matrix element of a with the number b goes to vt, matrix first.
								_vo29 = vt(_v100, _v101);
							}	 /*if160*/
							else
							{
								global::Lorrevex.MatVal _v102 = ((object)(b)) as global::Lorrevex.MatVal;
								if ((((_v102)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if161*/
								_vo29 = acq(_v100, _v102);
							}	/*if159*/
						}	/*if145*/
						v17.SetAt(v15, v16, _vo29);
						v15 = v15 + 1;
					}	while (v15 < c12);	/*doFor13*/
				}	/*if143*/
				v16 = v16 + 1;
			}	while (v16 < c13);	/*doFor14*/
		}	/*if143*/
		return v17;
	}	/* mainGroup_53 */
	/// <summary>
	/// Follows the same pattern as ye, with vs, vt, fx and vu. The loop bounds come from a, so the
	/// result is always a's size.
	/// </summary>
	internal static global::Lorrevex.MatVal yz(global::Lorrevex.MatVal a, global::Lorrevex.MatVal b)
	{
		int b6;
		int b7;
		int c14;
		int c15;
		c14 = a.Data.m_rows;
		c15 = a.Data.m_cols;
		global::Lorrevex.MatVal v18 = new global::Lorrevex.MatVal(c14, c15);
		b7 = 0;
		if (0 < c15)
		{
			do
			{	/* doFor16 */
				b6 = 0;
				if (0 < c14)
				{
					do
					{	/* doFor15 */
						object _eo9;
						object _vo35;
						object _vo34 = b.GetAt(b6, b7);
						object _vo36 = a.GetAt(b6, b7);
						global::Lorrevex.NumVal _v103 = _vo36 as global::Lorrevex.NumVal;
						if ((((_v103)!=default(global::Lorrevex.NumVal))))
						{
							global::Lorrevex.NumVal _v104 = _vo34 as global::Lorrevex.NumVal;
							if ((((_v104)!=default(global::Lorrevex.NumVal))))
							{
								// Two numbers go to vs in (a, b) order.
								_eo9 = vs(_v103, _v104);
							}	 /*if166*/
							else
							{
								global::Lorrevex.MatVal _v107 = _vo34 as global::Lorrevex.MatVal;
								if ((((_v107)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if169*/
								// vt gets b's matrix element first and a's number element second.
								_eo9 = vt(_v107, _v103);
							}	 /*if168*/
						}	 /*if165*/
						else
						{
							global::Lorrevex.MatVal _v113 = _vo36 as global::Lorrevex.MatVal;
							if ((((_v113)==default(global::Lorrevex.MatVal))))
							{
								global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
							}	/*if173*/
							global::Lorrevex.NumVal _v114 = _vo34 as global::Lorrevex.NumVal;
							if ((((_v114)!=default(global::Lorrevex.NumVal))))
							{
								// fx gets a's matrix element and b's number.
								_vo35 = fx(_v113, _v114);
							}	 /*if178*/
							else
							{
								global::Lorrevex.MatVal _v117 = _vo34 as global::Lorrevex.MatVal;
								if ((((_v117)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if180*/
								// Two matrix elements go to vu in (a, b) order.
								_vo35 = vu(_v113, _v117);
							}	/*if179*/
							_eo9 = _vo35;
						}	/*if164*/
						v18.SetAt(b6, b7, _eo9);
						b6 = b6 + 1;
					}	while (b6 < c14);	/*doFor15*/
				}	/*if162*/
				b7 = b7 + 1;
			}	while (b7 < c15);	/*doFor16*/
		}	/*if162*/
		return v18;
	}	/* mainGroup_53 */
	/// <summary>
	/// Follows the same pattern as yb, with acr, gd, vw and acs covering the four type pairings. An
	/// empty a yields an empty result without calling any helper.
	/// </summary>
	internal static global::Lorrevex.MatVal zd(global::Lorrevex.MatVal a, global::Lorrevex.NumVal b)
	{
		int v19;
		int v20;
		int c16;
		int c17;
		c16 = a.Data.m_rows;
		c17 = a.Data.m_cols;
		global::Lorrevex.MatVal v21 = new global::Lorrevex.MatVal(c16, c17);
		v20 = 0;
		if (0 < c17)
		{
			do
			{	/* doFor18 */
				v19 = 0;
				if (0 < c16)
				{
					do
					{	/* doFor17 */
						object _vo37;
						object _vo38 = a.GetAt(v19, v20);
						global::Lorrevex.NumVal _v118 = _vo38 as global::Lorrevex.NumVal;
						if ((((_v118)!=default(global::Lorrevex.NumVal))))
						{
							global::Lorrevex.NumVal _v119 = ((object)(b)) as global::Lorrevex.NumVal;
							if ((((_v119)!=default(global::Lorrevex.NumVal))))
							{
								// Number element and number b go to acr.
								_vo37 = acr(_v118, _v119);
							}	 /*if185*/
							else
							{
								global::Lorrevex.MatVal _v122 = ((object)(b)) as global::Lorrevex.MatVal;
								if ((((_v122)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if188*/
								// gd receives b as the matrix ahead of the number element from a.
								_vo37 = gd(_v122, _v118);
							}	 /*if187*/
						}	 /*if184*/
						else
						{
							global::Lorrevex.MatVal _v128 = _vo38 as global::Lorrevex.MatVal;
							if ((((_v128)==default(global::Lorrevex.MatVal))))
							{
								global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
							}	/*if192*/
							global::Lorrevex.NumVal _v129 = ((object)(b)) as global::Lorrevex.NumVal;
							if ((((_v129)!=default(global::Lorrevex.NumVal))))
							{
								// Matrix element with number b goes to vw, matrix first.
								_vo37 = vw(_v128, _v129);
							}	 /*if198*/
							else
							{
								global::Lorrevex.MatVal _v130 = ((object)(b)) as global::Lorrevex.MatVal;
								if ((((_v130)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if199*/
								_vo37 = acs(_v128, _v130);
							}	/*if197*/
						}	/*if183*/
						v21.SetAt(v19, v20, _vo37);
						v19 = v19 + 1;
					}	while (v19 < c16);	/*doFor17*/
				}	/*if181*/
				v20 = v20 + 1;
			}	while (v20 < c17);	/*doFor18*/
		}	/*if181*/
		return v21;
	}	/* mainGroup_53 */
	/// <summary>
	/// Follows the same pattern as ye, with vv, vw, gd and vx. b is read at every (row, column) of
	/// a.
	/// </summary>
	internal static global::Lorrevex.MatVal zg(global::Lorrevex.MatVal a, global::Lorrevex.MatVal b)
	{
		int b8;
		int b9;
		int c18;
		int c19;
		c18 = a.Data.m_rows;
		c19 = a.Data.m_cols;
		global::Lorrevex.MatVal v22 = new global::Lorrevex.MatVal(c18, c19);
		b9 = 0;
		if (0 < c19)
		{
			do
			{	/* doFor20 */
				b8 = 0;
				if (0 < c18)
				{
					do
					{	/* doFor19 */
						object _eo10;
						object _vo43;
						object _vo42 = b.GetAt(b8, b9);
						object _vo44 = a.GetAt(b8, b9);
						global::Lorrevex.NumVal _v131 = _vo44 as global::Lorrevex.NumVal;
						if ((((_v131)!=default(global::Lorrevex.NumVal))))
						{
							global::Lorrevex.NumVal _v132 = _vo42 as global::Lorrevex.NumVal;
							if ((((_v132)!=default(global::Lorrevex.NumVal))))
							{
								// Two numbers go to vv in (a, b) order.
								_eo10 = vv(_v131, _v132);
							}	 /*if204*/
							else
							{
								global::Lorrevex.MatVal _v135 = _vo42 as global::Lorrevex.MatVal;
								if ((((_v135)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if207*/
								// vw gets b's matrix element ahead of a's number.
								_eo10 = vw(_v135, _v131);
							}	 /*if206*/
						}	 /*if203*/
						else
						{
							global::Lorrevex.MatVal _v141 = _vo44 as global::Lorrevex.MatVal;
							if ((((_v141)==default(global::Lorrevex.MatVal))))
							{
								global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
							}	/*if211*/
							global::Lorrevex.NumVal _v142 = _vo42 as global::Lorrevex.NumVal;
							if ((((_v142)!=default(global::Lorrevex.NumVal))))
							{
								// gd gets a's matrix element and b's number, matrix first.
								_vo43 = gd(_v141, _v142);
							}	 /*if216*/
							else
							{
								global::Lorrevex.MatVal _v145 = _vo42 as global::Lorrevex.MatVal;
								if ((((_v145)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if218*/
								// Matching matrix elements go to vx in (a, b) order.
								_vo43 = vx(_v141, _v145);
							}	/*if217*/
							_eo10 = _vo43;
						}	/*if202*/
						v22.SetAt(b8, b9, _eo10);
						b8 = b8 + 1;
					}	while (b8 < c18);	/*doFor19*/
				}	/*if200*/
				b9 = b9 + 1;
			}	while (b9 < c19);	/*doFor20*/
		}	/*if200*/
		return v22;
	}	/* mainGroup_53 */
	/// <summary>
	/// Follows the same pattern as yb, with act, gh, vz and acu. Codes 1 and 2 mark a bad b and a
	/// bad element of a, respectively.
	/// </summary>
	internal static global::Lorrevex.MatVal zk(global::Lorrevex.MatVal a, global::Lorrevex.NumVal b)
	{
		int v23;
		int v24;
		int c20;
		int c21;
		c20 = a.Data.m_rows;
		c21 = a.Data.m_cols;
		global::Lorrevex.MatVal v25 = new global::Lorrevex.MatVal(c20, c21);
		v24 = 0;
		if (0 < c21)
		{
			do
			{	/* doFor22 */
				v23 = 0;
				if (0 < c20)
				{
					do
					{	/* doFor21 */
						object _vo45;
						object _vo46 = a.GetAt(v23, v24);
						global::Lorrevex.NumVal _v146 = _vo46 as global::Lorrevex.NumVal;
						if ((((_v146)!=default(global::Lorrevex.NumVal))))
						{
							global::Lorrevex.NumVal _v147 = ((object)(b)) as global::Lorrevex.NumVal;
							if ((((_v147)!=default(global::Lorrevex.NumVal))))
							{
								// Number element and number b go to act.
								_vo45 = act(_v146, _v147);
							}	 /*if223*/
							else
							{
								global::Lorrevex.MatVal _v150 = ((object)(b)) as global::Lorrevex.MatVal;
								if ((((_v150)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if226*/
								// gh receives b as the matrix ahead of the number element from a.
								_vo45 = gh(_v150, _v146);
							}	 /*if225*/
						}	 /*if222*/
						else
						{
							global::Lorrevex.MatVal _v156 = _vo46 as global::Lorrevex.MatVal;
							if ((((_v156)==default(global::Lorrevex.MatVal))))
							{
								global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
							}	/*if230*/
							global::Lorrevex.NumVal _v157 = ((object)(b)) as global::Lorrevex.NumVal;
							if ((((_v157)!=default(global::Lorrevex.NumVal))))
							{
								// A matrix element of a with the number b goes to vz, matrix
								// first.
								_vo45 = vz(_v156, _v157);
							}	 /*if236*/
							else
							{
								global::Lorrevex.MatVal _v158 = ((object)(b)) as global::Lorrevex.MatVal;
								if ((((_v158)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if237*/
								_vo45 = acu(_v156, _v158);
							}	/*if235*/
						}	/*if221*/
						v25.SetAt(v23, v24, _vo45);
						v23 = v23 + 1;
					}	while (v23 < c20);	/*doFor21*/
				}	/*if219*/
				v24 = v24 + 1;
			}	while (v24 < c21);	/*doFor22*/
		}	/*if219*/
		return v25;
	}	/* mainGroup_53 */
	/// <summary>
	/// Follows the same pattern as ye, with vy, vz, gh and wa. Each helper result is stored at the
	/// same position in a new matrix sized from a.
	/// </summary>
	internal static global::Lorrevex.MatVal zn(global::Lorrevex.MatVal a, global::Lorrevex.MatVal b)
	{
		int b10;
		int b11;
		int c22;
		int c23;
		c22 = a.Data.m_rows;
		c23 = a.Data.m_cols;
		global::Lorrevex.MatVal v26 = new global::Lorrevex.MatVal(c22, c23);
		b11 = 0;
		if (0 < c23)
		{
			do
			{	/* doFor24 */
				b10 = 0;
				if (0 < c22)
				{
					do
					{	/* doFor23 */
						object _eo11;
						object _vo51;
						object _vo50 = b.GetAt(b10, b11);
						object _vo52 = a.GetAt(b10, b11);
						global::Lorrevex.NumVal _v159 = _vo52 as global::Lorrevex.NumVal;
						if ((((_v159)!=default(global::Lorrevex.NumVal))))
						{
							global::Lorrevex.NumVal _v160 = _vo50 as global::Lorrevex.NumVal;
							if ((((_v160)!=default(global::Lorrevex.NumVal))))
							{
								// Two numbers go to vy in (a, b) order.
								_eo11 = vy(_v159, _v160);
							}	 /*if242*/
							else
							{
								global::Lorrevex.MatVal _v163 = _vo50 as global::Lorrevex.MatVal;
								if ((((_v163)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if245*/
								// vz gets b's matrix element first and a's number second, the
								// reverse of the loop's operand order.
								_eo11 = vz(_v163, _v159);
							}	 /*if244*/
						}	 /*if241*/
						else
						{
							global::Lorrevex.MatVal _v169 = _vo52 as global::Lorrevex.MatVal;
							if ((((_v169)==default(global::Lorrevex.MatVal))))
							{
								global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
							}	/*if249*/
							global::Lorrevex.NumVal _v170 = _vo50 as global::Lorrevex.NumVal;
							if ((((_v170)!=default(global::Lorrevex.NumVal))))
							{
								// gh receives a's matrix element and b's number, matrix first.
								_vo51 = gh(_v169, _v170);
							}	 /*if254*/
							else
							{
								global::Lorrevex.MatVal _v173 = _vo50 as global::Lorrevex.MatVal;
								if ((((_v173)==default(global::Lorrevex.MatVal))))
								{
									global::Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
								}	/*if256*/
								// Two matrix elements go to wa in (a, b) order.
								_vo51 = wa(_v169, _v173);
							}	/*if255*/
							_eo11 = _vo51;
						}	/*if240*/
						v26.SetAt(b10, b11, _eo11);
						b10 = b10 + 1;
					}	while (b10 < c22);	/*doFor23*/
				}	/*if238*/
				b11 = b11 + 1;
			}	while (b11 < c23);	/*doFor24*/
		}	/*if238*/
		return v26;
	}	/* mainGroup_53 */
}
