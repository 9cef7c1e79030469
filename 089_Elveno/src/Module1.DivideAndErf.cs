using System;
using Lorrevex;
using Mpl.Run;

partial class Module1
{
#if CORE_DISPATCHERS // out of the build (README): only the CoreExports routines below compile
	/// <summary>
	/// Element-wise operation over a column vector: raw numeric storage with m_iarr null, with
	/// m_iarr set, or nested elements (HasPtrs) each handled by its own routine.
	/// </summary>
	internal static MatVal sr(MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
    AppException.Raise("must be vector", 1);
		}
		MatVal result;
		if (mx.HasPtrs)
		{
    result = ss(mx);
		}
		else if (mx.m_iarr == null)
		{
    result = su(mx);
		}
		else
		{
    result = st(mx);
		}
		return result;
	}

	/// <summary>
	/// Walks a nested vector: scalars go to sq, nested vectors recurse through sr, which re-checks
	/// that they are columns; anything else raises with argument index 1.
	/// </summary>
	internal static MatVal ss(MatVal x)
	{
		int r = x.Data.m_rows;
		int c = x.Data.m_cols;
		MatVal matVal = new MatVal(r, c);
		int i = 0;
		if (0 < c)
		{
			do
			{
				int j = 0;
				if (0 < r)
				{
					object temp0;
					do
					{
                        NumVal nv;
                        MatVal mv;
                        object tempx = x.GetAt(j, i);
						if ((object)(nv = tempx as NumVal) != null)
						{
							temp0 = sq(nv);
						}
						else
						{
							if ((object)(mv = tempx as MatVal) == null)
							{
								AppException.Raise("must be a scalar or a vector", 1);
								return matVal;
							}
							temp0 = sr(mv);
						}
                        matVal.SetAt(j, i, temp0);
						j++;
					}
                    while (j < r);
                }
				i++;
			}
            while (i < c);
        }
		return matVal;
	}

	internal static void mccsign(ref num_val res, ref num_val a)
	{
		res.ip = 0.0;
		// sign of 0 is 0; otherwise sign follows the real part, and the imaginary part breaks ties
		// when the real part is zero, e.g. -3i gives -1. The result is always real.
		if (a.rp == 0.0 && a.ip == 0.0)
		{
			res.rp = 0.0;
		}
		else
		{
            if (a.rp > 0.0 || (a.rp == 0.0 && a.ip > 0.0))
            {
                res.rp = 1.0;
            }
            else
            {
                res.rp = -1.0;
            }
		}
    }

	internal static MatVal sw(MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
    AppException.Raise("must be vector", 1);
		}
		MatVal result;
		if (mx.HasPtrs)
		{
    result = sx(mx);
		}
		else if (mx.m_iarr == null)
		{
    result = sz(mx);
		}
		else
		{
    result = sy(mx);
		}
		return result;
	}

	internal static MatVal sx(MatVal x)
	{
		int r = x.Data.m_rows;
		int c = x.Data.m_cols;
		MatVal matVal = new MatVal(r, c);
		int i = 0;
		if (0 < c)
		{
			do
			{
				int j = 0;
				if (0 < r)
				{
					object temp0;
					do
					{
                        NumVal nv;
                        MatVal mv;
                        object tempx = x.GetAt(j, i);
						if ((object)(nv = tempx as NumVal) != null)
						{
							temp0 = sv(nv);
						}
						else
						{
							if ((object)(mv = tempx as MatVal) == null)
							{
								AppException.Raise("must be a scalar or a vector", 1);
								return matVal;
							}
							temp0 = sw(mv);
						}
                        matVal.SetAt(j, i, temp0);
						j++;
					}
                    while (j < r);
                }
				i++;
			}
            while (i < c);
        }
		return matVal;
	}

	/// <summary>
	/// The two-operand entry points check the vector argument(s) are single columns and, for two
	/// vectors, equal row counts; uint.MaxValue as the index marks an error not tied to one
	/// argument.
	/// </summary>
	internal static MatVal ta(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
    AppException.Raise("must be vector", 1);
		}
		return tg(a, b);
	}

	internal static MatVal tb(NumVal a, MatVal b)
	{
		if (b.Data.m_cols != 1)
		{
    AppException.Raise("must be vector", 2);
		}
		return th(b, a);
	}

	internal static MatVal td(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
    AppException.Raise("must be vector", 1);
		}
		return tg(a, b);
	}

	internal static MatVal te(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
    AppException.Raise("must be vector", 2);
		}
		return th(a, b);
	}

	internal static MatVal tf(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
    AppException.Raise("must be vector", 1);
		}
		if (b.Data.m_cols != 1)
		{
    AppException.Raise("must be vector", 2);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
    AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return ti(a, b);
	}

	internal static MatVal tg(MatVal a, NumVal b)
	{
		MatVal result;
		if (a.HasPtrs)
		{
    result = tj(a, b);
		}
		else if (a.m_iarr == null)
		{
    // A non-zero imaginary part on the scalar selects the complex kernel; otherwise the real
    // kernel tu is used.
    result = ((b.Data.ip != 0.0) ? tk(a, ref b.Data) : tu(a, ref b.Data));
		}
		else
		{
    result = tl(a, ref b.Data);
		}
		return result;
	}

	internal static MatVal th(MatVal a, NumVal b)
	{
		MatVal result;
		if (a.HasPtrs)
		{
    result = tm(a, b);
		}
		else if (a.m_iarr == null)
		{
    result = ((b.Data.ip != 0.0) ? tn(a, ref b.Data) : tv(a, ref b.Data));
		}
		else
		{
    result = to(a, ref b.Data);
		}
		return result;
	}

	internal static MatVal ti(MatVal a, MatVal b)
	{
		MatVal result;
		if (!a.HasPtrs && !b.HasPtrs)
		{
			// Four storage combinations of the two operands each get a dedicated kernel; any
			// nested operand sends the whole pair to the element-wise walk.
			result = ((a.m_iarr != null) ? ((b.m_iarr != null) ? ts(a, b) : tr(a, b)) : ((b.m_iarr != null) ? tq(a, b) : tt(a, b)));
		}
		else
		{
    result = tp(a, b);
		}
		return result;
	}

	/// <summary>
	/// Nested walk for vector-with-scalar: each element is combined with b, recursing into
	/// sub-vectors; the result has the same shape as a.
	/// </summary>
	internal static MatVal tj(MatVal a, NumVal b)
	{
		int r = a.Data.m_rows;
		int c = a.Data.m_cols;
		MatVal matVal = new MatVal(r, c);
		int i = 0;
		if (0 < c)
		{
			do
			{
				int j = 0;
				if (0 < r)
				{
					object temp0;
					do
					{
                        NumVal nv;
                        MatVal mv;
                        object tempx = a.GetAt(j, i);
						if ((object)(nv = tempx as NumVal) != null)
						{
							NumVal nv2;
							MatVal mv2;
							if ((object)(nv2 = b as NumVal) != null)
							{
                                temp0 = tc(nv, nv2);
                            }
							else
							{
								if ((object)(mv2 = (object)b as MatVal) == null)
								{
									AppException.Raise("must be a scalar or a vector", 2);
									return matVal;
								}
								temp0 = te(mv2, nv);
							}
						}
						else if ((object)(mv = tempx as MatVal) != null)
						{
							NumVal nv3;
							MatVal mv3;
                            if ((object)(nv3 = b as NumVal) != null)
							{
                                temp0 = td(mv, nv3);
                            }
							else
							{
								if ((object)(mv3 = (object)b as MatVal) == null)
								{
									AppException.Raise("must be a scalar or a vector", 2);
									return matVal;
								}
								temp0 = tf(mv, mv3);
							}
						}
						else
						{
							AppException.Raise("must be a scalar or a vector", 1);
							return matVal;
						}
                        matVal.SetAt(j, i, temp0);
						j++;
					}
                    while (j < r);
                }
				i++;
			}
            while (i < c);
        }
		return matVal;
	}

	internal static MatVal tm(MatVal a, NumVal b)
	{
		int r = a.Data.m_rows;
		int c = a.Data.m_cols;
		MatVal matVal = new MatVal(r, c);
		int i = 0;
		if (0 < c)
		{
			do
			{
				int j = 0;
				if (0 < r)
				{
					object temp0;
					do
					{
                        NumVal nv;
                        MatVal mv;
                        object tempx = a.GetAt(j, i);
						if ((object)(nv = tempx as NumVal) != null)
						{
							NumVal nv2;
							MatVal mv2;
							if ((object)(nv2 = b as NumVal) != null)
							{
                                temp0 = tw(nv, nv2);
                            }
							else
							{
								if ((object)(mv2 = (object)b as MatVal) == null)
								{
									AppException.Raise("must be a scalar or a vector", 1);
									return matVal;
								}
								if (mv2.Data.m_cols != 1)
								{
									AppException.Raise("must be vector", 2);
									return matVal;
								}
								temp0 = tz(mv2, nv);
							}
						}
						else if ((object)(mv = tempx as MatVal) != null)
						{
							NumVal nv3;
							MatVal mv3;
                            if ((object)(nv3 = b as NumVal) != null)
							{
                                temp0 = te(mv, nv3);
                            }
							else
							{
								if ((object)(mv3 = (object)b as MatVal) == null)
								{
									AppException.Raise("must be a scalar or a vector", 1);
									return matVal;
								}
								temp0 = ty(mv, mv3);
							}
						}
						else
						{
							AppException.Raise("must be a scalar or a vector", 2);
							return matVal;
						}
                        matVal.SetAt(j, i, temp0);
						j++;
					}
                    while (j < r);
                }
				i++;
			}
            while (i < c);
        }
		return matVal;
	}

	/// <summary>
	/// Nested walk for two vectors of equal shape: elements at the same position are paired, and
	/// scalar/vector mixes broadcast the scalar into the sub-vector.
	/// </summary>
	internal static MatVal tp(MatVal a, MatVal b)
	{
		int r = a.Data.m_rows;
		int c = a.Data.m_cols;
		MatVal matVal = new MatVal(r, c);
		int i = 0;
		if (0 < c)
		{
			do
			{
				int j = 0;
				if (0 < r)
				{
					object temp0;
					do
					{
                        MatVal mv;
                        NumVal nv;
                        object tempx = b.GetAt(j, i);
						// Both elements are fetched before any type test so either operand's kind
						// can drive the dispatch.
						object temp2 = a.GetAt(j, i);
						if ((object)(nv = temp2 as NumVal) != null)
						{
							NumVal nv2;
							MatVal mv3;
							if ((object)(nv2 = tempx as NumVal) != null)
							{
                                temp0 = tc(nv, nv2);
                            }
							else
							{
								if ((object)(mv3 = tempx as MatVal) == null)
								{
									AppException.Raise("must be a scalar or a vector", 2);
									return matVal;
								}
								if (mv3.Data.m_cols != 1)
								{
									AppException.Raise("must be vector", 2);
									return matVal;
								}
								temp0 = th(mv3, nv);
							}
						}
						else if ((object)(mv = temp2 as MatVal) != null)
						{
							NumVal nv3;
							MatVal mv4;
							if ((object)(nv3 = tempx as NumVal) != null)
							{
								if (mv.Data.m_cols != 1)
								{
									AppException.Raise("must be vector", 1);
									return matVal;
								}
								temp0 = tg(mv, nv3);
							}
							else
							{
								if ((object)(mv4 = tempx as MatVal) == null)
								{
									AppException.Raise("must be a scalar or a vector", 2);
									return matVal;
								}
								temp0 = tf(mv, mv4);
							}
						}
						else
						{
							AppException.Raise("must be a scalar or a vector", 1);
							return matVal;
						}
                        matVal.SetAt(j, i, temp0);
						j++;
					}
                    while (j < r);
                }
				i++;
			}
            while (i < c);
        }
		return matVal;
	}

	internal static MatVal tx(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
    AppException.Raise("must be vector", 2);
		}
		return tz(a, b);
	}

	internal static MatVal ty(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
    AppException.Raise("must be vector", 1);
		}
		if (b.Data.m_cols != 1)
		{
    AppException.Raise("must be vector", 2);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
    AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return ua(a, b);
	}

	internal static MatVal tz(MatVal a, NumVal b)
	{
		MatVal result;
		if (a.HasPtrs)
		{
    result = ub(a, b);
		}
		else if (a.m_iarr == null)
		{
    result = ((b.Data.ip != 0.0) ? uc(a, ref b.Data) : tu(a, ref b.Data));
		}
		else
		{
    result = ud(a, ref b.Data);
		}
		return result;
	}

	internal static MatVal ua(MatVal a, MatVal b)
	{
		MatVal result;
		if (!a.HasPtrs && !b.HasPtrs)
		{
			result = ((a.m_iarr != null) ? ((b.m_iarr != null) ? uh(a, b) : ug(a, b)) : ((b.m_iarr != null) ? uf(a, b) : ui(a, b)));
		}
		else
		{
    result = ue(a, b);
		}
		return result;
	}

	internal static MatVal ub(MatVal a, NumVal b)
	{
		int r = a.Data.m_rows;
		int c = a.Data.m_cols;
		MatVal matVal = new MatVal(r, c);
		int i = 0;
		if (0 < c)
		{
			do
			{
				int j = 0;
				if (0 < r)
				{
					object temp0;
					do
					{
                        NumVal nv;
                        MatVal mv;
                        object tempx = a.GetAt(j, i);
						if ((object)(nv = tempx as NumVal) != null)
						{
							NumVal nv2;
							MatVal mv2;
							if ((object)(nv2 = b as NumVal) != null)
							{
                                temp0 = uj(nv, nv2);
                            }
							else
							{
								if ((object)(mv2 = (object)b as MatVal) == null)
								{
									AppException.Raise("must be a scalar or a vector", 1);
									return matVal;
								}
								temp0 = te(mv2, nv);
							}
						}
						else if ((object)(mv = tempx as MatVal) != null)
						{
							NumVal nv3;
							MatVal mv3;
                            if ((object)(nv3 = b as NumVal) != null)
							{
                                temp0 = tx(mv, nv3);
                            }
							else
							{
								if ((object)(mv3 = (object)b as MatVal) == null)
								{
									AppException.Raise("must be a scalar or a vector", 1);
									return matVal;
								}
								temp0 = uk(mv, mv3);
							}
						}
						else
						{
							AppException.Raise("must be a scalar or a vector", 2);
							return matVal;
						}
                        matVal.SetAt(j, i, temp0);
						j++;
					}
                    while (j < r);
                }
				i++;
			}
            while (i < c);
        }
		return matVal;
	}

	internal static MatVal ue(MatVal a, MatVal b)
	{
		int r = a.Data.m_rows;
		int c = a.Data.m_cols;
		MatVal matVal = new MatVal(r, c);
		int i = 0;
		if (0 < c)
		{
			do
			{
				int j = 0;
				if (0 < r)
				{
					object temp0;
					do
					{
                        NumVal nv;
                        MatVal mv;
                        object tempx = b.GetAt(j, i);
						object temp2 = a.GetAt(j, i);
						if ((object)(nv = temp2 as NumVal) != null)
						{
							NumVal nv2;
							MatVal mv3;
							if ((object)(nv2 = tempx as NumVal) != null)
							{
                                temp0 = tw(nv, nv2);
                            }
							else
							{
								if ((object)(mv3 = tempx as MatVal) == null)
								{
									AppException.Raise("must be a scalar or a vector", 1);
									return matVal;
								}
								temp0 = tx(mv3, nv);
							}
						}
						else if ((object)(mv = temp2 as MatVal) != null)
						{
							NumVal nv3;
							MatVal mv4;
							if ((object)(nv3 = tempx as NumVal) != null)
							{
                                temp0 = te(mv, nv3);
                            }
							else
							{
								if ((object)(mv4 = tempx as MatVal) == null)
								{
									AppException.Raise("must be a scalar or a vector", 1);
									return matVal;
								}
								temp0 = ty(mv, mv4);
							}
						}
						else
						{
							AppException.Raise("must be a scalar or a vector", 2);
							return matVal;
						}
                        matVal.SetAt(j, i, temp0);
						j++;
					}
                    while (j < r);
                }
				i++;
			}
            while (i < c);
        }
		return matVal;
	}

	internal static MatVal uk(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
    AppException.Raise("must be vector", 1);
		}
		if (b.Data.m_cols != 1)
		{
    AppException.Raise("must be vector", 2);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
    AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return ul(a, b);
	}

	internal static MatVal ul(MatVal a, MatVal b)
	{
		MatVal result;
		if (!a.HasPtrs && !b.HasPtrs)
		{
			result = ((a.m_iarr != null) ? ((b.m_iarr != null) ? up(a, b) : uo(a, b)) : ((b.m_iarr != null) ? un(a, b) : tt(a, b)));
		}
		else
		{
    result = um(a, b);
		}
		return result;
	}

	internal static MatVal um(MatVal a, MatVal b)
	{
		int r = a.Data.m_rows;
		int c = a.Data.m_cols;
		MatVal matVal = new MatVal(r, c);
		int i = 0;
		if (0 < c)
		{
			do
			{
				int j = 0;
				if (0 < r)
				{
					object temp0;
					do
					{
                        MatVal mv;
                        NumVal nv;
                        object tempx = b.GetAt(j, i);
						object temp2 = a.GetAt(j, i);
						if ((object)(nv = temp2 as NumVal) != null)
						{
							NumVal nv2;
							MatVal mv3;
							if ((object)(nv2 = tempx as NumVal) != null)
							{
                                temp0 = uj(nv, nv2);
                            }
							else
							{
								if ((object)(mv3 = tempx as MatVal) == null)
								{
									AppException.Raise("must be a scalar or a vector", 1);
									return matVal;
								}
								if (mv3.Data.m_cols != 1)
								{
									AppException.Raise("must be vector", 2);
									return matVal;
								}
								temp0 = th(mv3, nv);
							}
						}
						else if ((object)(mv = temp2 as MatVal) != null)
						{
							NumVal nv3;
							MatVal mv4;
							if ((object)(nv3 = tempx as NumVal) != null)
							{
								if (mv.Data.m_cols != 1)
								{
									AppException.Raise("must be vector", 2);
									return matVal;
								}
								temp0 = tz(mv, nv3);
							}
							else
							{
								if ((object)(mv4 = tempx as MatVal) == null)
								{
									AppException.Raise("must be a scalar or a vector", 1);
									return matVal;
								}
								temp0 = uk(mv, mv4);
							}
						}
						else
						{
							AppException.Raise("must be a scalar or a vector", 2);
							return matVal;
						}
                        matVal.SetAt(j, i, temp0);
						j++;
					}
                    while (j < r);
                }
				i++;
			}
            while (i < c);
        }
		return matVal;
	}

#endif
	internal static void mcdiv(ref num_val res, ref num_val a, ref num_val b)
	{
		// Divisor purely real: divide each part by b.rp; a zero numerator returns 0 even when b.rp
		// is 0, avoiding NaN from 0/0.
		if (b.ip == 0.0)
		{
			if (a.rp == 0.0 && a.ip == 0.0)
			{
				res.rp = 0.0;
				res.ip = 0.0;
			}
			else
			{
				res.rp = a.rp / b.rp;
				res.ip = a.ip / b.rp;
			}
		}
		else if (b.rp == 0.0)
		{
			res.rp = a.ip / b.ip;
			res.ip = -(a.rp / b.ip);
		}
		else if (Math.Abs(b.rp) < Math.Abs(b.ip))
		{
			// Here num = b.ip/b.rp, so num2 = b.rp + b.ip^2/b.rp = |b|^2/b.rp; e.g. a = 1, b =
			// 1+2i gives num = 2, num2 = 5, result 0.2-0.4i.
			double num = b.ip / b.rp;
			double num2 = b.ip * num + b.rp;
			res.rp = (a.ip * num + a.rp) / num2;
			res.ip = (a.ip - a.rp * num) / num2;
		}
		else
		{
			// Here num = b.rp/b.ip, so num2 = |b|^2/b.ip; e.g. a = 1, b = 2+i gives num = 2, num2
			// = 5, result 0.4-0.2i.
			double num = b.rp / b.ip;
			double num2 = b.rp * num + b.ip;
			res.rp = (a.rp * num + a.ip) / num2;
			res.ip = (a.ip * num - a.rp) / num2;
		}
	}
#if CORE_DISPATCHERS

	internal static unsafe void mcerfc(ref num_val res, double* unit, ref num_val y)
	{
		*unit = 0.0;
		if (y.ip == 0.0)
		{
			// Purely real argument: defer to the real-valued routine and force a zero imaginary
			// part.
			res.rp = mcerfc(y.rp);
			res.ip = 0.0;
		}
		else
		{
			num_val num = default(num_val);
			bool flag;
			// Work in the right half-plane; erfc(-z) = 2 - erfc(z), which the flag applies at the
			// end by negating the result and reflecting *unit as 2 - *unit.
			if (y.rp < 0.0)
			{
				num.rp = -y.rp;
				num.ip = -y.ip;
				flag = true;
			}
			else
			{
				num.rp = y.rp;
				num.ip = y.ip;
				flag = false;
			}
			num_val num2 = default(num_val);
			num_val abs = default(num_val);
			// abs holds z squared, not a modulus; it is negated later to form exp(-z^2).
			mcmult(ref abs, ref num, ref num);
			double rp = num.rp;
			double ip = num.ip;
			double num3 = ip * ip + rp * rp;
			// Large |z| with Re z > 1 uses a continued fraction; num3 is |z|^2, so e.g. z =
			// 1.2+0.6i gives 1.80 and takes this branch.
			if (rp > 1.0 && num3 > 1.5)
			{
				num2.rp = 1.0;
				num2.ip = 0.0;
				num_val num4 = default(num_val);
				num4.ip = 0.0;
				// Fixed depth of 120 terms, evaluated bottom-up: each step sets num2 = k / (2(num2
				// + z)) for k = 120 down to 1.
				int num5 = 120;
				do
				{
					num4.rp = num5;
					num_val num6 = default(num_val);
					num6.rp = num2.rp + num.rp;
					num6.ip = num2.ip + num.ip;
					num6.rp *= 2.0;
					num6.ip *= 2.0;
					mcdiv(ref num2, ref num4, ref num6);
					num5--;
				}
				while (num5 > 0);
				num_val num7 = default(num_val);
				num7.rp = num2.rp + num.rp;
				num7.ip = num2.ip + num.ip;
				num4.rp = 1.0;
				// Final step of the fraction: num2 = 1 / (z + tail).
				mcdiv(ref num2, ref num4, ref num7);
				num_val c = default(num_val);
				abs.rp *= -1.0;
				abs.ip *= -1.0;
				mcexp(ref c, ref abs);
				// 0.5641895835477563 is 1/sqrt(pi), so the result is exp(-z^2)/sqrt(pi) times the
				// continued fraction.
				c.rp *= 0.5641895835477563;
				c.ip *= 0.5641895835477563;
				mcmult(ref res, ref c, ref num2);
			}
			else if (num3 <= 36.0)
			{
				num_val num8 = default(num_val);
				rp = num.rp;
				num2.rp = rp;
				num8.rp = rp;
				ip = num.ip;
				num2.ip = ip;
				num8.ip = ip;
				int num9 = 1;
				int i = 3;
				while (true)
				{
					// Ratio between successive terms z^(2n+1)/(n!(2n+1)) with i = 2n+1 and num9 =
					// n; combined with the multiply by z^2 below it advances one term.
					double num10 = -((i - 2.0) / (i * num9));
					num8.rp *= num10;
					num8.ip *= num10;
					mcmult(ref num8, ref num8, ref abs);
					// Stop once the new term is below 1e-16 of the partial sum in both parts; a
					// component whose sum is zero can only satisfy this when the term's component
					// is also zero.
					if (Math.Abs(num8.rp) <= Math.Abs(num2.rp) * 1E-16 && Math.Abs(num8.ip) <= Math.Abs(num2.ip) * 1E-16)
					{
						break;
					}
					num2.rp = num8.rp + num2.rp;
					num2.ip = num8.ip + num2.ip;
					num9++;
					i += 2;
				}
				// 1.128379167095513 is 2/sqrt(pi), the erf series prefactor.
				res.rp = num2.rp * 1.128379167095513;
				res.ip = num2.ip * 1.128379167095513;
				*unit = 1.0 - *unit;
				res.rp = -res.rp;
				res.ip = -res.ip;
			}
			else
			{
				// Remaining case is large |z| with Re z <= 1: asymptotic series 1 + sum (-1)^n
				// (2n-1)!! / (2z^2)^n.
				num_val num11 = default(num_val);
				num11.rp = abs.rp * 2.0;
				num11.ip = abs.ip * 2.0;
				num_val num12 = default(num_val);
				num12.rp = 1.0;
				num12.ip = 0.0;
				num2.rp = 1.0;
				num2.ip = 0.0;
				int num13 = 1;
				// Term count is capped near 2|z|^2 because the asymptotic series diverges; terms
				// stop shrinking around there.
				double num14 = num3 * 2.0;
				if (1.0 < num14)
				{
					int num15 = -1;
					do
					{
						// num15 runs -1, -3, -5, ..., so each term is the previous times
						// -(2n-1)/(2z^2).
						double num16 = num15;
						num12.rp *= num16;
						num12.ip *= num16;
						num_val num19 = num12;
						mcdiv(ref num12, ref num19, ref num11);
						if (Math.Abs(num12.rp) <= Math.Abs(num2.rp) * 1E-16 && Math.Abs(num12.ip) <= Math.Abs(num2.ip) * 1E-16)
						{
							break;
						}
						num2.rp = num12.rp + num2.rp;
						num2.ip = num12.ip + num2.ip;
						num13 += 2;
						num15 -= 2;
					}
					while (num13 < num14);
				}
				num_val num17 = default(num_val);
				num_val num18 = default(num_val);
				// 1.772453850905516 is sqrt(pi); num18 = series / (z sqrt(pi)).
				num17.rp = num.rp * 1.772453850905516;
				num17.ip = num.ip * 1.772453850905516;
				mcdiv(ref num18, ref num2, ref num17);
				// Guard for a vanishing |z|^2; the exp factor is then skipped and num18 used as
				// is.
				if (num3 < 1E-16)
				{
					res.rp = num18.rp;
					res.ip = num18.ip;
				}
				else
				{
					num_val c2 = default(num_val);
					abs.rp *= -1.0;
					abs.ip *= -1.0;
					mcexp(ref c2, ref abs);
					mcmult(ref res, ref c2, ref num18);
				}
				*unit += 1.0;
			}
			if (flag)
			{
				*unit = 2.0 - *unit;
				res.rp = -res.rp;
				res.ip = -res.ip;
			}
		}
	}

	internal static double mcerfc(double x)
	{
		double num = Math.Abs(x);
		double num2 = num * num;
		double result;
		// Real erfc: continued fraction above 1.5, series otherwise; both work on |x| and reflect
		// at the end.
		if (num > 1.5)
		{
			double num3 = 1.0;
			// Terms k = 115 down to 0 are folded five at a time, i.e. about 116 levels of num3 =
			// k/(2(num3+|x|)).
			int num4 = 112;
			do
			{
				for (int k = num4 + 3; k >= num4 - 1; k--)
				{
					num3 = k / ((num3 + num) * 2.0);
				}
				num4 -= 5;
			}
			while (num4 + 3 > 0);
			// erfc(|x|) = exp(-x^2)/sqrt(pi) / (|x| + fraction).
			num = Math.Exp(-num2) * 0.5641895835477563 * (1.0 / (num3 + num));
		}
		else
		{
			double num3 = num;
			double num5 = num;
			int num6 = 1;
			// At x = 0 the series is skipped, leaving num3 = 0 and erfc = 1.
			if (0.0 != num)
			{
				double d;
				do
				{
					d = num3;
					num5 = num5 * 2.0 * num2 / (num6 * 2.0 + 1.0);
					num3 = num5 + num3;
					num6++;
				}
				while (d != num3);
			}
			// The series gives exp(x^2)·erf·sqrt(pi)/2, so erfc = 1 - (2/sqrt(pi))exp(-x^2)·sum.
			num = 1.0 - Math.Exp(-num2) * 1.128379167095513 * num3;
		}
		if (x > 0.0)
		{
			result = num;
		}
		else
		{
			// Reflection erfc(-x) = 2 - erfc(x); x = 0 also lands here but num is 1, so the result
			// is 1.
			result = 2.0 - num;
		}
		return result;
	}

	internal static double mcerf(double x)
	{
		double num = Math.Abs(x);
		double num2 = num * num;
		double num3;
		double result;
		if (num > 1.5)
		{
			num3 = 1.0;
			// Same fraction as erfc but folded ten terms per pass, k = 120 down to 0.
			int num4 = 112;
			do
			{
				for (int k = num4 + 8; k >= num4 - 1; k--)
				{
					num3 = k / ((num3 + num) * 2.0);
				}
				num4 -= 10;
			}
			while (num4 + 8 > 0);
			num3 = 1.0 - Math.Exp(-num2) * 0.5641895835477563 * (1.0 / (num3 + num));
		}
		else
		{
			num3 = num;
			double num5 = num;
			int num6 = 1;
			if (0.0 != num)
			{
				double d;
				do
				{
					d = num3;
					num5 = num5 * 2.0 * num2 / (num6 * 2.0 + 1.0);
					num3 = num5 + num3;
					num6++;
				}
				while (d != num3);
			}
			num3 = Math.Exp(-num2) * 1.128379167095513 * num3;
		}
		if (x > 0.0)
		{
			result = num3;
		}
		else
		{
			// erf is odd; x = 0 yields -0.0 here.
			result = -num3;
		}
		return result;
	}

	internal static MatVal ut(MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
    AppException.Raise("must be vector", 1);
		}
		MatVal result;
		if (mx.HasPtrs)
		{
    result = uw(mx);
		}
		else if (mx.m_iarr == null)
		{
    result = va(mx);
		}
		else
		{
    result = ux(mx);
		}
		return result;
	}

	internal static MatVal uv(MatVal mx)
	{
		if (mx.Data.m_cols != 1)
		{
    AppException.Raise("must be vector", 1);
		}
		MatVal result;
		if (mx.HasPtrs)
		{
    result = uy(mx);
		}
		else if (mx.m_iarr == null)
		{
    result = vb(mx);
		}
		else
		{
    result = uz(mx);
		}
		return result;
	}
#endif
}
