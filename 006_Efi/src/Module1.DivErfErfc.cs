/*
 * Provides complex division, the error function and its complement for real and complex values,
 * and their element-wise application over matrices. mcdiv splits real, purely imaginary and
 * general divisors, and the complex mcerfc builds on it with mcadd, mcmult and mcexp. The complex
 * mcerfc picks a continued fraction, a power series or an asymptotic series by the size of its
 * argument. ti and tk require one column and pass to tm and tn, which send flat matrices to a real
 * or complex kernel and pointer matrices to to or tq for a recursive cell walk. tj, tl, tp and tr
 * raise "floating point error" on an infinite part.
 */
#pragma warning disable CS0109 // does not hide inherited member; new keyword is not required

using System;

internal partial class Module1
{

	/// <summary>
	/// The bool is marshalled as one byte; the result is true only when the imaginary part is zero
	/// and IsInteger accepts the real part.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool tf(ref Lorrevex.num_val z)
	{
		return z.ip == 0d && IsInteger(z.rp);
	}
	/// <summary>
	/// Sets res to a / b. res may be the same variable as a, as mcerfc does with roo, because each
	/// branch reads a.rp before writing res.rp and writes res.ip last.
	/// </summary>
	internal static void mcdiv(ref Lorrevex.num_val res, ref Lorrevex.num_val a, ref Lorrevex.num_val b)
	{
		double sav;
		double e, m;

		double c1 = b.ip;
		if (c1 == 0d)
		{
			/* real number */

			double c = a.rp;
			// A zero numerator gives 0 + 0i without dividing, so 0 / 0 yields zero rather than
			// NaN.
			if ((c == 0d) & (a.ip == 0d))
			{
				res.rp = 0d;
				res.ip = 0d;
			}
			else
			{
				res.rp = c / b.rp;
				res.ip = a.ip / b.rp;
			}
		}
		else
		{
			double c = b.rp;
			double ar = a.rp;

			if (c == 0d)
			{
				/* imaginary number */
				res.rp = a.ip / c1;
				res.ip = -ar / b.ip;
			}
			else
			{
				/* complex number */
				if (System.Math.Abs(c) < System.Math.Abs(c1))
				{
					m = c1 / c;
					sav = c1 * m + c;
					res.rp = (a.ip * m + ar) / sav;
					res.ip = (a.ip - ar * m) / sav;
				}
				else
				{
					e = c / c1;
					sav = c * e + c1;
					res.rp = (ar * e + a.ip) / sav;
					res.ip = (a.ip * e - ar) / sav;
				}
			}
		}
	}

	internal unsafe static void mcerfc(ref Lorrevex.num_val res, double* unit, ref Lorrevex.num_val y)
	{
		*unit = 0d;

		// A real argument uses the real overload and leaves *unit at 0; a complex one is first
		// reflected so its real part is not negative, and z² is formed once for every method.
		if (y.ip == 0d)
		{
			res.rp = mcerfc(y.rp);
			res.ip = 0d;
		}
		else
		{
			double t1, t2, cs, limit;
			double hh;
			int i, n, k, l;
			bool ySignSwapped;
			Lorrevex.num_val zsq = default, p = default, yy = default, term, num, den, roo, zsq2, temp, temp1, temp2;

			if (y.rp < 0d)
			{
				yy.rp = -y.rp;
				yy.ip = -y.ip;
				ySignSwapped = true;
			}
			else
			{
				yy.rp = y.rp;
				yy.ip = y.ip;
				ySignSwapped = false;
			}

			mcmult(ref zsq, ref yy, ref yy);

			t1 = yy.rp;
			t2 = yy.ip;
			cs = t2 * t2 + t1 * t1;

			// For the continued fraction (Re z > 1 and |z|² > 1.5), evaluation runs from k = 120
			// down with p = k / (2(z + p)), then p = 1 / (z + p). The result is exp(−z²) times p,
			// scaled, and *unit is not changed.
			if (t1 > 1d && cs > 1.5)
			{
				/* continued fraction */
				p.rp = 1d;
				p.ip = 0d;
				num = default;
				num.ip = 0d;

				for (k = 120; k > 0; --k)
				{
					num.rp = k;
					den = default;
					mcadd(ref den, ref yy, ref p);
					den.rp *= 2d;
					den.ip *= 2d;
					mcdiv(ref p, ref num, ref den);
				}

				temp = default;
				mcadd(ref temp, ref yy, ref p);
				num.rp = 1d;
				mcdiv(ref p, ref num, ref temp);

				zsq.rp = -zsq.rp;
				zsq.ip = -zsq.ip;
				temp2 = default;
				mcexp(ref temp2, ref zsq);
				temp2.rp *= 0.5641895835477563;
				temp2.ip *= 0.5641895835477563;
				mcmult(ref res, ref temp2, ref p);
			}
			else if (cs <= 36d)
			{
				/* power series */
				term = default;
				// For the power series (|z|² ≤ 36), each term is scaled by −(k − 2)/(k·n) and
				// multiplied by z², with k = 3, 5, … and n = 1, 2, …, so the first term added is
				// −z³/3. The series stops once both parts of a term fall within 1e-16 of p's
				// parts.
				p.rp = t1;
				term.rp = t1;
				p.ip = t2;
				term.ip = t2;
				n = 1;
				k = 3;

				for (; ; )
				{
					hh = -(k - 2d) / (k * n);
					term.rp *= hh;
					term.ip *= hh;

					mcmult(ref term, ref term, ref zsq);

					if (System.Math.Abs(term.rp) <= System.Math.Abs(p.rp) * 1e-16 && System.Math.Abs(term.ip) <= System.Math.Abs(p.ip) * 1e-16)
					{
						break;
					}

					mcadd(ref p, ref p, ref term);
					++n;
					k += 2;

				}

				res.rp = p.rp * 1.128379167095513;
				res.ip = p.ip * 1.128379167095513;

				*unit = 1d - *unit;
				// *unit has become 1 (it starts at 0), and res takes the negated scaled series.
				res.rp = -res.rp;
				res.ip = -res.ip;

			}
			else
			{
				/* asymptotic expansion */
				zsq2 = default;
				// The asymptotic branch is reached only when |z|² > 36 and Re z ≤ 1, since a
				// larger real part takes the continued fraction first.
				zsq2.rp = zsq.rp * 2d;
				zsq2.ip = zsq.ip * 2d;

				roo = default;
				roo.rp = 1.0d;
				roo.ip = 0d;

				p.rp = 1.0d;
				p.ip = 0d;

				l = 1;
				limit = cs * 2d;

				// Each step multiplies roo by i = −1, −3, … and divides by 2z². The loop ends on
				// the 1e-16 test or when l (1, 3, 5, …) reaches 2|z|², so |z|² = 40 adds at most
				// 40 terms.
				if (1d < limit)
				{
					i = -1;
					do
					{

						hh = i;

						roo.rp *= hh;
						roo.ip *= hh;

						mcdiv(ref roo, ref roo, ref zsq2);

						if (System.Math.Abs(roo.rp) <= System.Math.Abs(p.rp) * 1e-16 && System.Math.Abs(roo.ip) <= System.Math.Abs(p.ip) * 1e-16)
						{
							break;
						}

						mcadd(ref p, ref p, ref roo);
						l += 2;
						i -= 2;
					} while (l < limit);
				}

				temp1 = default;
				temp1.rp = yy.rp * 1.772453850905516;
				temp1.ip = yy.ip * 1.772453850905516;

				temp = default;
				mcdiv(ref temp, ref p, ref temp1);

				if (cs < 1e-16)
				{
					res.rp = temp.rp;
					res.ip = temp.ip;
				}
				else
				{
					zsq.rp = -zsq.rp;
					zsq.ip = -zsq.ip;
					temp2 = default;
					mcexp(ref temp2, ref zsq);
					mcmult(ref res, ref temp2, ref temp);
				}

				*unit = *unit + 1d;
			}

			// Undoing the reflection maps *unit to 2 − *unit and negates res; after the power
			// series, *unit goes from 1 to 2 − 1 = 1.
			if (ySignSwapped)
			{
				*unit = 2d - *unit;
				res.rp = -res.rp;
				res.ip = -res.ip;
			}
		}
	}


	/* mcerfc */
	internal static double mcerfc(double x)
	{
		// Works on |x|: above 1.5 it uses a backward continued fraction, and otherwise a series
		// whose terms grow by 2x²/(2n + 1) until adding one no longer changes a. Then x ≤ 0 is
		// mapped through 2 − a.
		double a, abx, sq, retval;
		int i, n;

		abx = System.Math.Abs(x);
		sq = abx * abx;

		if (abx > 1.5)
		{
			a = 1.0;
			// Each pass unrolls five levels with i = 112, 107, …, 2, so the numerators 115 down to
			// 1 are all used.
			for (i = 112; i + 3 > 0; i -= 5)
			{
				a = (i - 1) / ((i / (((i + 1) / (((i + 2) / (((i + 3) / ((a + abx) * 2d) + abx) * 2d) + abx) * 2d) + abx) * 2d) + abx) * 2d);
			}
			a = System.Math.Exp(-sq) * 0.5641895835477563 * (1.0 / (a + abx));
		}
		else
		{
			n = 1;
			a = abx;

			for (double b = a, c = b; ; b = a)
			{
				double H_save;

				c = c * 2d * sq / (n * 2 + 1);
				H_save = c;

				a = H_save + b;

				if (b == a)
				{
					break;
				}
				++n;
			}

			a = 1 - System.Math.Exp(-sq) * 1.128379167095513 * a;
		}

		// At x = 0 the series adds nothing, a = 1 − 0 = 1, and the 2 − a branch also gives 1.
		retval = (x > 0d) ? a : (2 - a);
		return retval;
	}


	/* mcerf */
	internal static double mcerf(double x)
	{
		// Uses the same split as the real mcerfc, but ten levels unroll per pass (numerators 120
		// down to 1), and the sign of x is restored by negation, so x = 0 gives −0.0.
		double a, abx, sq, retval;
		int i, n;

		abx = System.Math.Abs(x);
		sq = abx * abx;

		if (abx > 1.5)
		{
			a = 1.0;
			for (i = 112; i + 8 > 0; i -= 10)
			{
				a = (i - 1) / ((i / (((i + 1) / (((i + 2) / (((i + 3) / (((i + 4) / (((i + 5) / (((i + 6) / (((i + 7) / (((i + 8) / ((a + abx) * 2d) + abx) * 2d) + abx) * 2d) + abx) * 2d) + abx) * 2d) + abx) * 2d) + abx) * 2d) + abx) * 2d) + abx) * 2d) + abx) * 2d);
			}
			a = 1 - System.Math.Exp(-sq) * 0.5641895835477563 * (1.0 / (a + abx));
		}
		else
		{
			n = 1;
			a = abx;

			for (double b = a, c = b; ; b = a)
			{
				double H_save;

				c = c * 2d * sq / (n * 2 + 1);
				H_save = c;

				a = H_save + b;

				if (b == a)
				{
					break;
				}
				++n;
			}

			a = System.Math.Exp(-sq) * 1.128379167095513 * a;
		}
		retval = (x > 0d) ? a : -a;
		return retval;
	}

	/// <summary>
	/// This is the report used by to for a cell that is neither a NumVal nor a MatVal; th plays the
	/// same role for tq.
	/// </summary>
	internal static void tg()
	{
		bp("must be a scalar or a vector", 1UL);
	}

	internal static void th()
	{
		bp("must be a scalar or a vector", 1UL);
	}

	/// <summary>
	/// Only single-column matrices reach tm; any other shape is passed to bp with index 1.
	/// </summary>
	internal static Lorrevex.MatVal ti(Lorrevex.MatVal mx)
	{
		if (mx.Data.m_cols != 1)
			bp("must be vector", 1UL);
		return tm(mx);
	}

	/// <summary>
	/// The identity unit is kept by reference and any other unit goes through Dim.Id with 1U; the
	/// two-argument mcerfc overload then fills the value.
	/// </summary>
	internal static Lorrevex.NumVal tj(Lorrevex.NumVal a)
	{
		Lorrevex.NumVal result = new Lorrevex.NumVal();
		Lorrevex.Dim adim = a.m_dim;
		Lorrevex.Dim rdim;
		if (object.ReferenceEquals(adim, Lorrevex.Dim.identity))
		{
			rdim = adim;
		}
		else
		{
			rdim = Lorrevex.Dim.Id(adim, 1U);
		}
		result.m_dim = rdim;
		mcerfc(ref result.Data, ref a.Data);
		ref readonly Lorrevex.num_val v = ref result.Data;
		if ((Convert.ToUInt32((double.IsInfinity(v.ip) ? 1 : 0)) | Convert.ToUInt32((double.IsInfinity(v.rp) ? 1 : 0))) != 0U)
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return result;
	}

	internal static Lorrevex.MatVal tk(Lorrevex.MatVal mx)
	{
		if (mx.Data.m_cols != 1)
			bp("must be vector", 1UL);
		return tn(mx);
	}

	/// <summary>
	/// Handles the unit and infinity exactly as tj does, using the two-argument mcerf overload.
	/// </summary>
	internal static Lorrevex.NumVal tl(Lorrevex.NumVal a)
	{
		Lorrevex.NumVal result = new Lorrevex.NumVal();
		Lorrevex.Dim adim = a.m_dim;
		Lorrevex.Dim rdim;
		if (object.ReferenceEquals(adim, Lorrevex.Dim.identity))
		{
			rdim = adim;
		}
		else
		{
			rdim = Lorrevex.Dim.Id(adim, 1U);
		}
		result.m_dim = rdim;
		mcerf(ref result.Data, ref a.Data);
		ref readonly Lorrevex.num_val v = ref result.Data;
		if ((Convert.ToUInt32((double.IsInfinity(v.rp) ? 1 : 0)) | Convert.ToUInt32((double.IsInfinity(v.ip) ? 1 : 0))) != 0U)
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Pointer matrices go to to for a recursive cell walk; flat ones go to ts when real (null
	/// m_iarr) or to tp when complex, and the unit is set afterwards.
	/// </summary>
	internal static Lorrevex.MatVal tm(Lorrevex.MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return to(mx);
		}
		else
		{
			Lorrevex.MatVal result;
			Lorrevex.Dim mdim = mx.m_dim;
			Lorrevex.Dim rdim;
			if (object.ReferenceEquals(mdim, Lorrevex.Dim.identity))
			{
				rdim = mdim;
			}
			else
			{
				rdim = Lorrevex.Dim.Id(mdim, 1U);
			}
			if (mx.m_iarr == null)
			{
				result = ts(mx);
			}
			else
			{
				result = tp(mx);
			}
			result.m_dim = rdim;
			return result;
		}
	}

	/// <summary>
	/// Uses the same split as tm, sending to tq, tt or tr.
	/// </summary>
	internal static Lorrevex.MatVal tn(Lorrevex.MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return tq(mx);
		}
		else
		{
			Lorrevex.MatVal result;
			Lorrevex.Dim mdim = mx.m_dim;
			Lorrevex.Dim rdim;
			if (object.ReferenceEquals(mdim, Lorrevex.Dim.identity))
			{
				rdim = mdim;
			}
			else
			{
				rdim = Lorrevex.Dim.Id(mdim, 1U);
			}
			if (mx.m_iarr == null)
			{
				result = tt(mx);
			}
			else
			{
				result = tr(mx);
			}
			result.m_dim = rdim;
			return result;
		}
	}

	/// <summary>
	/// Walks cells column by column, sending scalars through tj and nested matrices through ti; if
	/// tg returns, the partly filled result comes back.
	/// </summary>
	internal static Lorrevex.MatVal to(Lorrevex.MatVal x)
	{
		int r, c;
		int rs = x.Data.m_rows;
		int cs = x.Data.m_cols;
		Lorrevex.MatVal result = (new Lorrevex.MatVal(rs, cs));

		for (c = 0; c < cs; ++c)
		{
			for (r = 0; r < rs; ++r)
			{
				object val;

				object temp = x.GetAt(r, c);
				{
					Lorrevex.NumVal va = (temp as Lorrevex.NumVal);
					if (va != null)
					{
						val = tj(va);
					}
					else
					{
						Lorrevex.MatVal v1 = (temp as Lorrevex.MatVal);
						if (v1 != null)
						{
							val = ti(v1);
						}
						else
						{
							tg();
							return result;
						}
					}
				}

				result.SetAt(r, c, val);
			}
		}

		return result;
	}

	/// <summary>
	/// Reads the complex source column by column from m_offset into a dense rows × cols result. bi
	/// stays null until an element has a nonzero imaginary part, so a wholly real result carries no
	/// imaginary array.
	/// </summary>
	internal static Lorrevex.MatVal tp(Lorrevex.MatVal x)
	{
		int i = x.Data.m_rows;
		int k = x.Data.m_cols * i;

		double[] br = new double[k];
		double[] bi = null;

		// With zero rows or columns the loop is skipped, and a matrix of that shape with an empty
		// real array is returned.
		if (k != 0)
		{
			double[] mxr = x.m_rarr;
			double[] mxi = x.m_iarr;

			uint v1, v2;
			Lorrevex.num_val ival = default, result = default;

			/*
			  Data (mostly) goes down columns
			  From column to column there may be a gap
			 */
			int src = x.m_offset;
			int val = 0;
			int end = i;
			for (; ; )
			{
				ival.rp = mxr[src];
				double ipd = mxi[src++];
				ival.ip = ipd;
				mcerfc(ref result, ref ival);

				v1 = Convert.ToUInt32(double.IsInfinity(result.ip));
				v2 = Convert.ToUInt32(double.IsInfinity(result.rp));

				if ((v2 | v1) != 0)
					Mpl.Run.AppException.Raise("floating point error");

				br[val] = result.rp;
				double d = result.ip;
				if (d != 0)
				{
					bi ??= new double[k];
					bi[val] = d;
				}

				// After each column of i elements, src skips m_anr − i entries: with 2 rows, 2
				// columns, m_anr = 3 and offset 0, the sources read are 0, 1, 3 and 4.
				if (++val >= end)
				{
					if (val >= k)
						break;
					end += i;
					src += x.Data.m_anr - i;
				}

			}
		}
		return new Lorrevex.MatVal(br, bi, i, x.Data.m_cols);
	}

	/// <summary>
	/// Uses the same cell walk as to, through tl, tk and th.
	/// </summary>
	internal static Lorrevex.MatVal tq(Lorrevex.MatVal x)
	{
		int r, c;
		int rs = x.Data.m_rows;
		int cs = x.Data.m_cols;
		Lorrevex.MatVal result = (new Lorrevex.MatVal(rs, cs));

		for (c = 0; c < cs; ++c)
		{
			for (r = 0; r < rs; ++r)
			{
				object val;

				object temp = x.GetAt(r, c);
				{
					Lorrevex.NumVal va = (temp as Lorrevex.NumVal);
					if (va != null)
					{
						val = tl(va);
					}
					else
					{
						Lorrevex.MatVal v1 = (temp as Lorrevex.MatVal);
						if (v1 != null)
						{
							val = tk(v1);
						}
						else
						{
							th();
							return result;
						}
					}
				}

				result.SetAt(r, c, val);
			}
		}

		return result;
	}

	/// <summary>
	/// Uses the same strided walk and lazily created imaginary array as tp, applying the
	/// two-argument mcerf overload.
	/// </summary>
	internal static Lorrevex.MatVal tr(Lorrevex.MatVal x)
	{
		int i = x.Data.m_rows;
		int k = x.Data.m_cols * i;

		double[] br = new double[k];
		double[] bi = null;

		if (k != 0)
		{
			double[] mxr = x.m_rarr;
			double[] mxi = x.m_iarr;

			uint v1, v2;
			Lorrevex.num_val ival = default, result = default;

			/*
			  Data (mostly) goes down columns
			  From column to column there may be a gap
			 */
			int src = x.m_offset;
			int val = 0;
			int end = i;
			for (; ; )
			{
				ival.rp = mxr[src];
				double ipd = mxi[src++];
				ival.ip = ipd;
				mcerf(ref result, ref ival);

				v1 = Convert.ToUInt32(double.IsInfinity(result.rp));
				v2 = Convert.ToUInt32(double.IsInfinity(result.ip));

				if ((v2 | v1) != 0)
				{
					Mpl.Run.AppException.Raise("floating point error");
				}

				br[val] = result.rp;
				double d = result.ip;
				if (d != 0)
				{
					if (bi == null)
						bi = new double[k];
					bi[val] = d;
				}

				if (++val >= end)
				{
					if (val >= k)
						break;
					end += i;
					src += x.Data.m_anr - i;
				}

			}
		}
		return new Lorrevex.MatVal(br, bi, i, x.Data.m_cols);
	}

}
