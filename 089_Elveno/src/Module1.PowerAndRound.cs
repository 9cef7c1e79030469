using System;
using Lorrevex;
using Mpl.Run;

partial class Module1
{
#if CORE_DISPATCHERS // out of the build (README): only the CoreExports routines below compile
	/// <summary>
	/// Applies the operation to a matrix and a scalar. Matrices that hold nested elements take the
	/// element-by-element path. Flat matrices go to a kernel chosen by the storage (m_iarr) and by
	/// whether the scalar's imaginary part is zero.
	/// </summary>
	internal static MatVal adu(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return adz(a, b);
		}
		else
		{
			if ((a.m_iarr == null))
			{
				if ((b.Data.ip == 0.0))
				{
					return aei(a, ref b.Data);
				}
				else
				{
					return aea(a, ref b.Data);
				}
			}
			else
			{
				return aeb(a, ref b.Data);
			}
		}
	}

	/// <summary>
	/// Applies the operation to two matrices. Only when both are flat is a storage-specific kernel
	/// chosen. If either one holds nested elements, aec is used.
	/// </summary>
	internal static MatVal adv(MatVal a, MatVal b)
	{
		if (((a.HasPtrs == false) && (b.HasPtrs == false)))
		{
			if ((a.m_iarr == null))
			{
				if ((b.m_iarr == null))
				{
					return aeg(a, b);
				}
				else
				{
					return aed(a, b);
				}
			}
			else
			{
				if ((b.m_iarr == null))
				{
					return aee(a, b);
				}
				else
				{
					return aef(a, b);
				}
			}
		}
		return aec(a, b);
	}

	/// <summary>
	/// Walks a column by column. Each element may be a scalar or a nested matrix and is combined
	/// with b. The do-while loops are guarded, so a matrix with zero rows or zero columns gives an
	/// empty result of the same shape.
	/// </summary>
	internal static MatVal adw(MatVal a, NumVal b)
	{
		int r = a.Data.m_rows;
		int col = a.Data.m_cols;
		MatVal retval = new MatVal(r, col);
		int j = 0;
		if ((j < col))
		{
			do
			{
				int i = 0;
				if ((i < r))
				{
					do
					{
						object temp1;
						Object temp2;
						NumVal temp3;
						MatVal temp4;
						NumVal temp5;
						MatVal temp6;
						temp1 = a.GetAt(i, j);
						temp3 = (temp1 as NumVal);
						if (((object)temp3 != null))
						{
							temp5 = ((object)b as NumVal);
							if (((object)temp5 != null))
							{
								temp2 = adp(temp3, temp5);
							}
							else
							{
								temp6 = ((object)b as MatVal);
								if (((object)temp6 == null))
								{
									// The number passed with the error is the position of the
									// offending operand: 1 for the left, 2 for the right. If Raise
									// returns, the partly filled result is handed back.
									AppException.Raise("must be a scalar or a vector", 2);
									return retval;
								}
								temp2 = adr(temp6, temp3);
							}
						}
						else
						{
							temp4 = (temp1 as MatVal);
							if (((object)temp4 == null))
							{
								AppException.Raise("must be a scalar or a vector", 1);
								return retval;
							}
							temp5 = ((object)b as NumVal);
							if (((object)temp5 != null))
							{
								temp2 = adq(temp4, temp5);
							}
							else
							{
								temp6 = ((object)b as MatVal);
								if (((object)temp6 == null))
								{
									AppException.Raise("must be a scalar or a vector", 2);
									return retval;
								}
								temp2 = ads(temp4, temp6);
							}
						}
						retval.SetAt(i, j, temp2);
						i = (i + 1);
					}
					while ((i < r));
				}
				j = (j + 1);
			}
			while ((j < col));
		}
		return retval;
	}

	/// <summary>
	/// Same walk as adw, but nested matrices paired with a scalar must be single-column vectors.
	/// </summary>
	internal static MatVal adz(MatVal a, NumVal b)
	{
		int r = a.Data.m_rows;
		int col = a.Data.m_cols;
		MatVal retval = new MatVal(r, col);
		int j = 0;
		if ((j < col))
		{
			do
			{
				int i = 0;
				if ((i < r))
				{
					do
					{
						object temp1;
						Object temp2;
						NumVal temp3;
						MatVal temp4;
						NumVal temp5;
						MatVal temp7;
						temp1 = a.GetAt(i, j);
						temp3 = (temp1 as NumVal);
						if (((object)temp3 != null))
						{
							temp5 = ((object)b as NumVal);
							if (((object)temp5 != null))
							{
								temp2 = aej(temp3, temp5);
							}
							else
							{
								temp7 = ((object)b as MatVal);
								if (((object)temp7 == null))
								{
									AppException.Raise("must be a scalar or a vector", 1);
									return retval;
								}
								if ((temp7.Data.m_cols != 1))
								{
									AppException.Raise("must be vector", 2);
									return retval;
								}
								temp2 = aem(temp7, temp3);
							}
						}
						else
						{
							temp4 = (temp1 as MatVal);
							if (((object)temp4 == null))
							{
								AppException.Raise("must be a scalar or a vector", 2);
								return retval;
							}
							temp5 = ((object)b as NumVal);
							if (((object)temp5 != null))
							{
								temp2 = adr(temp4, temp5);
							}
							else
							{
								temp7 = ((object)b as MatVal);
								if (((object)temp7 == null))
								{
									AppException.Raise("must be a scalar or a vector", 1);
									return retval;
								}
								temp2 = ael(temp4, temp7);
							}
						}
						retval.SetAt(i, j, temp2);
						i = (i + 1);
					}
					while ((i < r));
				}
				j = (j + 1);
			}
			while ((j < col));
		}
		return retval;
	}

	/// <summary>
	/// Combines a and b element by element at the same (i, j), so b must be at least as large as a
	/// in both dimensions. Scalar and nested entries may be mixed in any pairing.
	/// </summary>
	internal static MatVal aec(MatVal a, MatVal b)
	{
		int r = a.Data.m_rows;
		int col = a.Data.m_cols;
		MatVal retval = new MatVal(r, col);
		int j = 0;
		if ((j < col))
		{
			do
			{
				int i = 0;
				if ((i < r))
				{
					do
					{
						object temp1;
						Object temp2;
						object temp3;
						NumVal temp4;
						NumVal temp5;
						MatVal temp6;
						MatVal temp8;
						temp2 = b.GetAt(i, j);
						temp3 = a.GetAt(i, j);
						temp4 = (temp3 as NumVal);
						if (((object)temp4 != null))
						{
							temp5 = (temp2 as NumVal);
							if (((object)temp5 != null))
							{
								temp1 = adp(temp4, temp5);
							}
							else
							{
								temp6 = (temp2 as MatVal);
								if (((object)temp6 == null))
								{
									AppException.Raise("must be a scalar or a vector", 2);
									return retval;
								}
								// A nested entry combined with a scalar has to be a column vector.
								if ((temp6.Data.m_cols != 1))
								{
									AppException.Raise("must be vector", 2);
									return retval;
								}
								temp1 = adu(temp6, temp4);
							}
						}
						else
						{
							temp8 = (temp3 as MatVal);
							if (((object)temp8 == null))
							{
								AppException.Raise("must be a scalar or a vector", 1);
								return retval;
							}
							temp5 = (temp2 as NumVal);
							if (((object)temp5 != null))
							{
								if ((temp8.Data.m_cols != 1))
								{
									AppException.Raise("must be vector", 1);
									return retval;
								}
								temp1 = adt(temp8, temp5);
							}
							else
							{
								temp6 = (temp2 as MatVal);
								if (((object)temp6 == null))
								{
									AppException.Raise("must be a scalar or a vector", 2);
									return retval;
								}
								temp1 = ads(temp8, temp6);
							}
						}
						retval.SetAt(i, j, temp1);
						i = (i + 1);
					}
					while ((i < r));
				}
				j = (j + 1);
			}
			while ((j < col));
		}
		return retval;
	}

	/// <summary>
	/// Checks that a is a column vector before handing it to aem.
	/// </summary>
	internal static MatVal aek(MatVal a, NumVal b)
	{
		if ((a.Data.m_cols != 1))
		{
			AppException.Raise("must be vector", 2);
		}
		return aem(a, b);
	}

	/// <summary>
	/// Both operands must be column vectors of equal length. A length mismatch is reported with
	/// uint.MaxValue, because no single operand is at fault.
	/// </summary>
	internal static MatVal ael(MatVal a, MatVal b)
	{
		if ((a.Data.m_cols != 1))
		{
			AppException.Raise("must be vector", 1);
		}
		if ((b.Data.m_cols != 1))
		{
			AppException.Raise("must be vector", 2);
		}
		if ((a.Data.m_rows != b.Data.m_rows))
		{
			AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return aen(a, b);
	}

	internal static MatVal aem(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return aeo(a, b);
		}
		else
		{
			if ((a.m_iarr == null))
			{
				if ((b.Data.ip == 0.0))
				{
					return aeh(a, ref b.Data);
				}
				else
				{
					return aep(a, ref b.Data);
				}
			}
			else
			{
				return aeq(a, ref b.Data);
			}
		}
	}

	internal static MatVal aen(MatVal a, MatVal b)
	{
		if (((a.HasPtrs == false) && (b.HasPtrs == false)))
		{
			if ((a.m_iarr == null))
			{
				if ((b.m_iarr == null))
				{
					return aev(a, b);
				}
				else
				{
					return aes(a, b);
				}
			}
			else
			{
				if ((b.m_iarr == null))
				{
					return aet(a, b);
				}
				else
				{
					return aeu(a, b);
				}
			}
		}
		return aer(a, b);
	}

	/// <summary>
	/// Handles matrices with nested elements for aem, recursing through aek and aex, so the
	/// column-vector checks are applied again at every level of nesting.
	/// </summary>
	internal static MatVal aeo(MatVal a, NumVal b)
	{
		int r = a.Data.m_rows;
		int col = a.Data.m_cols;
		MatVal retval = new MatVal(r, col);
		int j = 0;
		if ((j < col))
		{
			do
			{
				int i = 0;
				if ((i < r))
				{
					do
					{
						object temp1;
						Object temp2;
						NumVal temp3;
						MatVal temp4;
						NumVal temp5;
						MatVal temp6;
						temp1 = a.GetAt(i, j);
						temp3 = (temp1 as NumVal);
						if (((object)temp3 != null))
						{
							temp5 = ((object)b as NumVal);
							if (((object)temp5 != null))
							{
								temp2 = aew(temp3, temp5);
							}
							else
							{
								temp6 = ((object)b as MatVal);
								if (((object)temp6 == null))
								{
									AppException.Raise("must be a scalar or a vector", 1);
									return retval;
								}
								temp2 = adr(temp6, temp3);
							}
						}
						else
						{
							temp4 = (temp1 as MatVal);
							if (((object)temp4 == null))
							{
								AppException.Raise("must be a scalar or a vector", 2);
								return retval;
							}
							temp5 = ((object)b as NumVal);
							if (((object)temp5 != null))
							{
								temp2 = aek(temp4, temp5);
							}
							else
							{
								temp6 = ((object)b as MatVal);
								if (((object)temp6 == null))
								{
									AppException.Raise("must be a scalar or a vector", 1);
									return retval;
								}
								temp2 = aex(temp4, temp6);
							}
						}
						retval.SetAt(i, j, temp2);
						i = (i + 1);
					}
					while ((i < r));
				}
				j = (j + 1);
			}
			while ((j < col));
		}
		return retval;
	}

	internal static MatVal aer(MatVal a, MatVal b)
	{
		int r = a.Data.m_rows;
		int col = a.Data.m_cols;
		MatVal retval = new MatVal(r, col);
		int j = 0;
		if ((j < col))
		{
			do
			{
				int i = 0;
				if ((i < r))
				{
					do
					{
						object temp1;
						object temp2;
						object temp3;
						NumVal temp4;
						NumVal temp5;
						MatVal temp6;
						MatVal temp8;
						temp2 = b.GetAt(i, j);
						temp3 = a.GetAt(i, j);
						temp4 = (temp3 as NumVal);
						if (((object)temp4 != null))
						{
							temp5 = (temp2 as NumVal);
							if (((object)temp5 != null))
							{
								temp1 = aej(temp4, temp5);
							}
							else
							{
								temp6 = (temp2 as MatVal);
								if (((object)temp6 == null))
								{
									AppException.Raise("must be a scalar or a vector", 1);
									return retval;
								}
								temp1 = aek(temp6, temp4);
							}
						}
						else
						{
							temp8 = (temp3 as MatVal);
							if (((object)temp8 == null))
							{
								AppException.Raise("must be a scalar or a vector", 2);
								return retval;
							}
							temp5 = (temp2 as NumVal);
							if (((object)temp5 != null))
							{
								temp1 = adr(temp8, temp5);
							}
							else
							{
								temp6 = (temp2 as MatVal);
								if (((object)temp6 == null))
								{
									AppException.Raise("must be a scalar or a vector", 1);
									return retval;
								}
								temp1 = ael(temp8, temp6);
							}
						}
						retval.SetAt(i, j, temp1);
						i = (i + 1);
					}
					while ((i < r));
				}
				j = (j + 1);
			}
			while ((j < col));
		}
		return retval;
	}

	/// <summary>
	/// The same vector and length checks as ael, feeding aey.
	/// </summary>
	internal static MatVal aex(MatVal a, MatVal b)
	{
		if ((a.Data.m_cols != 1))
		{
			AppException.Raise("must be vector", 1);
		}
		if ((b.Data.m_cols != 1))
		{
			AppException.Raise("must be vector", 2);
		}
		if ((a.Data.m_rows != b.Data.m_rows))
		{
			AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return aey(a, b);
	}

	internal static MatVal aey(MatVal a, MatVal b)
	{
		if (((a.HasPtrs == false) && (b.HasPtrs == false)))
		{
			if ((a.m_iarr == null))
			{
				if ((b.m_iarr == null))
				{
					return aeg(a, b);
				}
				else
				{
					return afa(a, b);
				}
			}
			else
			{
				if ((b.m_iarr == null))
				{
					return afb(a, b);
				}
				else
				{
					return afc(a, b);
				}
			}
		}
		return aez(a, b);
	}

	/// <summary>
	/// Nested walk for aey. When a nested pair is met, it recurses through aex, so every level is
	/// checked again.
	/// </summary>
	internal static MatVal aez(MatVal a, MatVal b)
	{
		int r = a.Data.m_rows;
		int col = a.Data.m_cols;
		MatVal retval = new MatVal(r, col);
		int j = 0;
		if ((j < col))
		{
			do
			{
				int i = 0;
				if ((i < r))
				{
					do
					{
						object temp1;
						Object temp2;
						object temp3;
						NumVal temp4;
						NumVal temp5;
						MatVal temp6;
						MatVal temp8;
						temp2 = b.GetAt(i, j);
						temp3 = a.GetAt(i, j);
						temp4 = (temp3 as NumVal);
						if (((object)temp4 != null))
						{
							temp5 = (temp2 as NumVal);
							if (((object)temp5 != null))
							{
								temp1 = aew(temp4, temp5);
							}
							else
							{
								temp6 = (temp2 as MatVal);
								if (((object)temp6 == null))
								{
									AppException.Raise("must be a scalar or a vector", 1);
									return retval;
								}
								if ((temp6.Data.m_cols != 1))
								{
									AppException.Raise("must be vector", 2);
									return retval;
								}
								temp1 = adu(temp6, temp4);
							}
						}
						else
						{
							temp8 = (temp3 as MatVal);
							if (((object)temp8 == null))
							{
								AppException.Raise("must be a scalar or a vector", 2);
								return retval;
							}
							temp5 = (temp2 as NumVal);
							if (((object)temp5 != null))
							{
								if ((temp8.Data.m_cols != 1))
								{
									AppException.Raise("must be vector", 2);
									return retval;
								}
								temp1 = aem(temp8, temp5);
							}
							else
							{
								temp6 = (temp2 as MatVal);
								if (((object)temp6 == null))
								{
									AppException.Raise("must be a scalar or a vector", 1);
									return retval;
								}
								temp1 = aex(temp8, temp6);
							}
						}
						retval.SetAt(i, j, temp1);
						i = (i + 1);
					}
					while ((i < r));
				}
				j = (j + 1);
			}
			while ((j < col));
		}
		return retval;
	}

	/// <summary>
	/// Reads one hex digit (0-9, a-f or A-F, either case) into *ans. It returns false for any other
	/// character, and then leaves *ans untouched.
	/// </summary>
	internal static unsafe bool wctoi(char c, int @base, int* ans)
	{
		switch (c)
		{
			case '0':
			{
				*ans = 0;
				break;
			}
			case '1':
			{
				*ans = 1;
				break;
			}
			case '2':
			{
				*ans = 2;
				break;
			}
			case '3':
			{
				*ans = 3;
				break;
			}
			case '4':
			{
				*ans = 4;
				break;
			}
			case '5':
			{
				*ans = 5;
				break;
			}
			case '6':
			{
				*ans = 6;
				break;
			}
			case '7':
			{
				*ans = 7;
				break;
			}
			case '8':
			{
				*ans = 8;
				break;
			}
			case '9':
			{
				*ans = 9;
				break;
			}
			case 'A':
			case 'a':
			{
				*ans = 10;
				break;
			}
			case 'B':
			case 'b':
			{
				*ans = 11;
				break;
			}
			case 'C':
			case 'c':
			{
				*ans = 12;
				break;
			}
			case 'D':
			case 'd':
			{
				*ans = 13;
				break;
			}
			case 'E':
			case 'e':
			{
				*ans = 14;
				break;
			}
			case 'F':
			case 'f':
			{
				*ans = 15;
				break;
			}
			default:
			{
				return false;
			}
		}
		// A digit that is valid hex but not below @base is rejected, for example '9' in base 8.
		// *ans has already been written in that case.
		if ((@base < (*ans + 1)))
		{
			return false;
		}
		else
		{
			return true;
		}
	}

#endif
	/// <summary>
	/// Real base raised to an integer power; the imaginary part is always 0. Small exponents and
	/// every negative base use afh. Only non-negative bases with n &gt;= 32 go to Math.Pow.
	/// </summary>
	internal static void afd(ref num_val res, double a, int n)
	{
		res.ip = 0.0;
		double temp1;
		if (((n < 32) || (a < 0.0)))
		{
			temp1 = afh(a, n);
		}
		else
		{
			temp1 = Math.Pow(a, n);
		}
		res.rp = temp1;
	}

	/// <summary>
	/// Raises the pure imaginary number imag*i to the integer power n. The magnitude comes from
	/// afh, and the factor i^n picks which part gets it and with what sign.
	/// </summary>
	internal static void afe(ref num_val res, double imag, int n)
	{
		double temp = afh(imag, n);
		// In C#, n % 4 takes the sign of n, so it runs from -3 to 3. Adding 3 maps it to 0..6, and
		// cases that differ by 4 give the same power of i. For n = -1, the case is 2, giving
		// -i/imag. For n = 2, the case is 5, giving -imag^2.
		switch (((n % 4) + 3))
		{
			case 0:
			case 4:
			{
				res.ip = temp;
				res.rp = 0.0;
				break;
			}
			case 1:
			case 5:
			{
				res.rp = -temp;
				res.ip = 0.0;
				break;
			}
			case 2:
			case 6:
			{
				res.ip = -temp;
				res.rp = 0.0;
				break;
			}
			case 3:
			{
				res.rp = temp;
				res.ip = 0.0;
				break;
			}
		}
	}

	/// <summary>
	/// Raises the complex number a to the integer power b by square-and-multiply. res starts at 1 +
	/// 0i, so b = 0 gives 1 without entering the loop.
	/// </summary>
	internal static void aff(ref num_val res, ref num_val a, int b)
	{
		double temp;
		num_val odum = new num_val();
		num_val oread = new num_val();
		res.rp = 1.0;
		res.ip = 0.0;
		if ((b != 0))
		{
			num_val x = new num_val(a.rp, a.ip);
			bool invert;
			invert = false;
			if ((b < 0))
			{
				invert = true;
				b = -b;
			}
			for ( ; ; )
			{
				if (((b & 1) != 0))
				{
					// The new imaginary part is held in temp, because the next line overwrites
					// res.rp, which this product still needs.
					temp = ((res.rp * x.ip) + (res.ip * x.rp));
					res.rp = ((res.rp * x.rp) - (res.ip * x.ip));
					res.ip = temp;
				}
				b = (b >> 1);
				if ((b == 0))
				{
					break;
				}
				// x is squared from the copy in oread, so that x.rp is not read after it has been
				// replaced.
				temp = ((x.rp * 2.0) * x.ip);
				oread.rp = x.rp;
				oread.ip = x.ip;
				x.rp = ((oread.rp * oread.rp) - (oread.ip * oread.ip));
				x.ip = temp;
			}
			// A negative power is the reciprocal of the positive one. res is copied into oread
			// first because mcdiv writes its result into res.
			if (invert)
			{
				odum.rp = 1.0;
				odum.ip = 0.0;
				oread.rp = res.rp;
				oread.ip = res.ip;
				mcdiv(ref res, ref odum, ref oread);
			}
		}
	}

	/// <summary>
	/// Complex power a^b computed as exp(b * log a). Each intermediate is copied into its own
	/// variable so that no call gets the same variable as both input and output.
	/// </summary>
	internal static void afg(ref num_val res, ref num_val a, ref num_val b)
	{
		num_val temp2 = new num_val();
		num_val temp1 = new num_val();
		num_val odum = new num_val();
		num_val dum = new num_val();
		mclog(ref temp2, ref a);
		odum.rp = temp2.rp;
		odum.ip = temp2.ip;
		mcmult(ref temp1, ref odum, ref b);
		dum.rp = temp1.rp;
		dum.ip = temp1.ip;
		mcexp(ref res, ref dum);
	}

	/// <summary>
	/// Raises a real number to an integer power by square-and-multiply, using about log2|_Y|
	/// multiplications. For 3^5, the bits of 101 give P = 3, then 3 * 81 = 243. _Y = 0 returns 1. A
	/// negative _Y returns the reciprocal, which is infinity when _X is 0.
	/// </summary>
	internal static double afh(double _X, int _Y)
	{
		double P;
		uint n;
		if ((_Y >= 0))
		{
			n = (uint)_Y;
		}
		else
		{
			// For int.MinValue the negation wraps back to int.MinValue, but the cast to uint still
			// gives 2147483648, which is the correct magnitude.
			n = (uint)(- _Y);
		}
		P = 1.0;
		for ( ; ; )
		{
			if (((n & 1) != 0))
			{
				P = (P * _X);
			}
			n = (n >> 1);
			// Breaking before the squaring saves one multiply and avoids squaring a value that is
			// not needed, which could overflow.
			if ((n == 0))
			{
				break;
			}
			_X = (_X * _X);
		}
		if ((_Y < 0))
		{
			P = (1.0 / P);
		}
		return P;
	}
#if CORE_DISPATCHERS

	/// <summary>
	/// Element-wise unary operation. Nested matrices recurse through afm, and flat ones use a
	/// kernel chosen by their storage.
	/// </summary>
	internal static MatVal afi(MatVal a)
	{
		if (a.HasPtrs)
		{
			return afm(a);
		}
		else
		{
			if ((a.m_iarr == null))
			{
				return afq(a);
			}
			else
			{
				return afn(a);
			}
		}
	}

	internal static MatVal afj(MatVal a)
	{
		if (a.HasPtrs)
		{
			return afo(a);
		}
		else
		{
			if ((a.m_iarr == null))
			{
				return afr(a);
			}
			else
			{
				return afp(a);
			}
		}
	}

	internal static MatVal afm(MatVal x)
	{
		int r = x.Data.m_rows;
		int col = x.Data.m_cols;
		MatVal retval = new MatVal(r, col);
		int j = 0;
		if ((j < col))
		{
			do
			{
				int i = 0;
				if ((i < r))
				{
					do
					{
						object temp1;
						Object temp2;
						NumVal temp3;
						MatVal temp4;
						temp1 = x.GetAt(i, j);
						temp3 = (temp1 as NumVal);
						if (((object)temp3 != null))
						{
							temp2 = afk(temp3);
						}
						else
						{
							// A nested entry is dispatched again by its own layout, so nesting to
							// any depth is handled.
							temp4 = (temp1 as MatVal);
							if (((object)temp4 == null))
							{
								AppException.Raise("must be a scalar or a matrix", 1);
								return retval;
							}
							if ((temp4.HasPtrs))
							{
								temp2 = afm(temp4);
							}
							else
							{
								if ((temp4.m_iarr == null))
								{
									temp2 = afq(temp4);
								}
								else
								{
									temp2 = afn(temp4);
								}
							}
						}
						retval.SetAt(i, j, temp2);
						i = (i + 1);
					}
					while ((i < r));
				}
				j = (j + 1);
			}
			while ((j < col));
		}
		return retval;
	}

	internal static MatVal afo(MatVal x)
	{
		int r = x.Data.m_rows;
		int col = x.Data.m_cols;
		MatVal retval = new MatVal(r, col);
		int j = 0;
		if ((j < col))
		{
			do
			{
				int i = 0;
				if ((i < r))
				{
					do
					{
						object temp1;
						Object temp2;
						NumVal temp3;
						MatVal temp4;
						temp1 = x.GetAt(i, j);
						temp3 = (temp1 as NumVal);
						if (((object)temp3 != null))
						{
							temp2 = afl(temp3);
						}
						else
						{
							temp4 = (temp1 as MatVal);
							if (((object)temp4 == null))
							{
								AppException.Raise("must be a scalar or a matrix", 1);
								return retval;
							}
							if ((temp4.HasPtrs))
							{
								temp2 = afo(temp4);
							}
							else
							{
								if ((temp4.m_iarr == null))
								{
									temp2 = afr(temp4);
								}
								else
								{
									temp2 = afp(temp4);
								}
							}
						}
						retval.SetAt(i, j, temp2);
						i = (i + 1);
					}
					while ((i < r));
				}
				j = (j + 1);
			}
			while ((j < col));
		}
		return retval;
	}

	/// <summary>
	/// Rounds half away from zero, so 2.5 gives 3 and -2.5 gives -3. The sign is taken off first
	/// and put back on the result.
	/// </summary>
	internal static double mcround(double x)
	{
		int n;
		if ((x < 0.0))
		{
			n = (- 1);
			x = (- x);
		}
		else
		{
			n = 1;
		}
		x = (x + 0.5);
		double temp2;
		// After adding 0.5, any magnitude below 1 must have started below 0.5, so it rounds to
		// zero.
		if ((x < 1.0))
		{
			temp2 = 0.0;
		}
		else
		{
			// 4.503599627370495E+15 is 2^52. Every double at or above it is already a whole
			// number, so Floor is skipped.
			if ((x > 4.503599627370495E+15))
			{
				temp2 = x;
			}
			else
			{
				temp2 = Math.Floor(x);
			}
		}
		return (n * temp2);
	}

	/// <summary>
	/// Rounds to a number of decimal places. With place = 2, 1.2345 becomes 123.45, rounds to 123,
	/// then gives 1.23. With place = -2, 1234 becomes 12.34, rounds to 12, then gives 1200.
	/// </summary>
	internal static double mcround(double r, int place)
	{
		int sign;
		sign = 1;
		if ((r < 0.0))
		{
			sign = (- 1);
			r = (- r);
		}
		if ((place == 0))
		{
			return (mcround(r) * sign);
		}
		if ((place > 0))
		{
			double temp1;
			// Values past 2^52 have no fractional digits, so they come back unchanged. This also
			// keeps the scaling by 10^place from overflowing them.
			if ((r > 4.503599627370495E+15))
			{
				return (sign * r);
			}
			temp1 = afh(10.0, place);
			return ((mcround((temp1 * r)) / temp1) * sign);
		}
		else
		{
			double temp2;
			temp2 = afh(10.0, - place);
			return (((mcround((r / temp2)) * temp2) * sign));
		}
	}

	/// <summary>
	/// Rounds to the nearest multiple of sig. The sign of sig is ignored.
	/// </summary>
	internal static double mcRound(double r, double sig)
	{
		int sign;
		sig = Math.Abs(sig);
		sign = 1;
		if ((r < 0.0))
		{
			sign = (- 1);
			r = (- r);
		}
		double temp1;
		// A step below 1 is turned into its reciprocal and multiplied, instead of dividing by the
		// step. For sig = 0.1, 1.26 * 10 = 12.6 rounds to 13, giving 1.3.
		if ((sig < 1.0))
		{
			sig = (1.0 / sig);
			temp1 = (mcround((r * sig)) / sig);
		}
		else
		{
			temp1 = (mcround((r / sig)) * sig);
		}
		return (sign * temp1);
	}

	/// <summary>
	/// The wrappers below only check that the vector operand has a single column, then forward to
	/// the shared kernels. The argument order is swapped where the scalar comes first, so the
	/// vector is always passed first.
	/// </summary>
	internal static MatVal afs(MatVal a, NumVal b)
	{
		if ((a.Data.m_cols != 1))
		{
			AppException.Raise("must be vector", 1);
		}
		return age(a, b);
	}

	internal static MatVal aft(NumVal a, MatVal b)
	{
		if ((b.Data.m_cols != 1))
		{
			AppException.Raise("must be vector", 2);
		}
		return agf(b, a);
	}

	internal static MatVal afu(MatVal a, NumVal b)
	{
		if ((a.Data.m_cols != 1))
		{
			AppException.Raise("must be vector", 1);
		}
		return agh(a, b);
	}

	internal static MatVal afv(NumVal a, MatVal b)
	{
		if ((b.Data.m_cols != 1))
		{
			AppException.Raise("must be vector", 2);
		}
		return agi(b, a);
	}

	internal static MatVal afx(MatVal a, NumVal b)
	{
		if ((a.Data.m_cols != 1))
		{
			AppException.Raise("must be vector", 1);
		}
		return age(a, b);
	}

	internal static MatVal afy(MatVal a, NumVal b)
	{
		if ((a.Data.m_cols != 1))
		{
			AppException.Raise("must be vector", 2);
		}
		return agf(a, b);
	}

	/// <summary>
	/// Both operands must be column vectors with the same number of rows before the element-wise
	/// kernel runs.
	/// </summary>
	internal static MatVal afz(MatVal a, MatVal b)
	{
		if ((a.Data.m_cols != 1))
		{
			AppException.Raise("must be vector", 1);
		}
		if ((b.Data.m_cols != 1))
		{
			AppException.Raise("must be vector", 2);
		}
		if ((a.Data.m_rows != b.Data.m_rows))
		{
			AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return agg(a, b);
	}

	internal static MatVal agb(MatVal a, NumVal b)
	{
		if ((a.Data.m_cols != 1))
		{
			AppException.Raise("must be vector", 1);
		}
		return agh(a, b);
	}

	internal static MatVal agc(MatVal a, NumVal b)
	{
		if ((a.Data.m_cols != 1))
		{
			AppException.Raise("must be vector", 2);
		}
		return agi(a, b);
	}

	internal static MatVal agd(MatVal a, MatVal b)
	{
		if ((a.Data.m_cols != 1))
		{
			AppException.Raise("must be vector", 1);
		}
		if ((b.Data.m_cols != 1))
		{
			AppException.Raise("must be vector", 2);
		}
		if ((a.Data.m_rows != b.Data.m_rows))
		{
			AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return agj(a, b);
	}

	internal static MatVal age(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return agk(a, b);
		}
		else
		{
			if ((a.m_iarr == null))
			{
				if ((b.Data.ip == 0.0))
				{
					return ahf(a, ref b.Data);
				}
				else
				{
					return agl(a, ref b.Data);
				}
			}
			else
			{
				return agm(a, ref b.Data);
			}
		}
	}

	internal static MatVal agf(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return agn(a, b);
		}
		else
		{
			if ((a.m_iarr == null))
			{
				if ((b.Data.ip == 0.0))
				{
					return ahi(a, ref b.Data);
				}
				else
				{
					return ago(a, ref b.Data);
				}
			}
			else
			{
				return agp(a, ref b.Data);
			}
		}
	}

	internal static MatVal agg(MatVal a, MatVal b)
	{
		if (((a.HasPtrs == false) && (b.HasPtrs == false)))
		{
			if ((a.m_iarr == null))
			{
				if ((b.m_iarr == null))
				{
					return ahe(a, b);
				}
				else
				{
					return agr(a, b);
				}
			}
			else
			{
				if ((b.m_iarr == null))
				{
					return ags(a, b);
				}
				else
				{
					return agt(a, b);
				}
			}
		}
		return agq(a, b);
	}

	internal static MatVal agh(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return agu(a, b);
		}
		else
		{
			if ((a.m_iarr == null))
			{
				if ((b.Data.ip == 0.0))
				{
					return ahh(a, ref b.Data);
				}
				else
				{
					return agv(a, ref b.Data);
				}
			}
			else
			{
				return agw(a, ref b.Data);
			}
		}
	}

	internal static MatVal agi(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return agx(a, b);
		}
		else
		{
			if ((a.m_iarr == null))
			{
				if ((b.Data.ip == 0.0))
				{
					return ahj(a, ref b.Data);
				}
				else
				{
					return agy(a, ref b.Data);
				}
			}
			else
			{
				return agz(a, ref b.Data);
			}
		}
	}
#endif
}
