/*
 * Holds shared numeric helpers for the traces: sentinel values, tolerant comparison and rounding,
 * conversion of engine values to doubles, and lambda evaluation that turns any exception into
 * VAL_NEG_MARKER. It also validates values and axis limits and clips axis bounds against outliers
 * using the median. MARKER, a large finite value, stands for missing limits and break points, and
 * NEG_MARKER for failed evaluations.
 */
using Lorrevex;
using Mpl.Run;
using System;

namespace Efi
{
	/****************************************
     * Name: Util
     * Desc: static util methods
     ***************************************/
	static class Util
	{
		public static readonly double MARKER = 2e+307;
		public static readonly double NEG_MARKER = -MARKER;
		public static readonly NumVal VAL_NEG_MARKER = new NumVal (NEG_MARKER);

		internal static bool FuzzyEquals (double val, double tst)
		{
			// The tolerance is relative when tst is at least 1 and absolute otherwise; for
			// example, tst = 1e6 and val = 1e6 + 1e-5 differ relatively by 1e-11 and compare
			// equal.
			return tst >= 1.0 ? (Math.Abs (val - tst) / tst < 1E-10) : (Math.Abs (val - tst) < 1E-10);
		}

		internal static bool SameSign (double a, double b)
		{
			// Zero counts as matching either sign, so SameSign(0, -3) is true.
			return a == 0.0 || b == 0.0 ? true : (a > 0.0 && b > 0.0 || a < 0.0 && b < 0.0);
		}

		internal static double Round (double val, double delta)
		{
			// Values within delta/2 of an integer snap onto it: Round(2.96, 0.1) gives floor 2,
			// then 3 - 2.96 = 0.04 < 0.05, so the result is 3. Round(2.5, 0.1) stays 2.5.
			double round = Math.Floor (val);
			if (val != round)
			{
				if (val - round < delta / 2.0)
				{
					return round;
				}
				else if ((round += 1.0) - val < delta / 2.0)
				{
					return round;
				}
			}
			return val;
		}

		internal static double ToDouble (object obj)
		{
			return ToDouble (obj, -1);
		}

		internal static double ToDouble (object obj, int paramno)
		{
			// Null and non-real values become MARKER, except that with paramno ≥ 0 a non-real
			// value raises "must be scalar" for that parameter.
			if (obj == null)
			{
				return Util.MARKER;
			}
			NumVal val = obj as NumVal;
			if (val == null || val.IsReal != 1)
			{
				if (paramno >= 0)
				{
					AppException.Raise ("must be scalar", (System.UInt32)paramno);
				}
				else
				{
					return Util.MARKER;
				}
			}
			return val.Real;
		}

		internal static object Evaluate (Function lambda)
		{
			// Any exception from the lambda becomes VAL_NEG_MARKER, and the two overloads below do
			// the same.
			try
			{
				return lambda.Call_0<object> ();
			}
			catch
			{
				return Util.VAL_NEG_MARKER;
			}
		}

		internal static object Evaluate (Function lambda, object arg)
		{
			try
			{
				return lambda.Call (arg);
			}
			catch
			{
				return Util.VAL_NEG_MARKER;
			}
		}

		internal static object Evaluate (Function lambda, object [] args)
		{
			try
			{
				return lambda.Apply (args);
			}
			catch
			{
				return Util.VAL_NEG_MARKER;
			}
		}

		internal static double Evaluate (Function lambda, double arg)
		{
			// A null or non-real result becomes MARKER, and a thrown call yields VAL_NEG_MARKER
			// before conversion.
			return ToDouble (Evaluate (lambda, new NumVal (arg)));
		}

		internal static bool IsPureReal (NumVal num)
		{
			double imag = num.Imag;
			// A complex number counts as real when its imaginary part is at most 1e-10 of its
			// modulus, so 1 + 1e-12i passes.
			if (imag == 0.0)
			{
				return true;
			}
			else
			{
				num_val val = new num_val (0.0);
				CoreExports.mcabs (ref val, ref num.Data);
				double abs = val.rp;
				return Math.Abs (imag) / abs <= 1E-10;
			}
		}

		internal static void CheckDim (object val, int tag, ref Dim dim)
		{
			DimVal value = val as DimVal;
			if (value == null)
			{
				return;
			}
			dim = Dim.Eq(dim, value.m_dim);
		}

		internal static double CheckValue (object val, int tag, ref Dim dim)
		{
			// Matrices raise an error, while other non-numbers and non-real complex values return
			// NEG_MARKER. Dimensions are merged through CheckDim in every case that does not
			// raise.
			double retVal = NEG_MARKER;
			NumVal num = val as NumVal;
			if (num == null)
			{
				if (val is MatVal)
				{
					AppException.Raise ("must be scalar", (System.UInt32)tag);
				}
			}
			else if (Util.IsPureReal (num))
			{
				retVal = num.Real;
			}
			CheckDim (val, tag, ref dim);
			return retVal;
		}

		internal static double CheckLimit (object o, bool isAuto, ref Dim dim)
		{
			// An automatic limit returns MARKER, meaning no user limit. Otherwise o must be a
			// two-element array of value and tag.
			if (isAuto)
				return MARKER;

			object [] val = o as object [];
			if (val == null || val.Length != 2)
			{
				AppException.Raise ("unknown error");
			}
			int tag = (int)val [1];
			object value = val [0];
			double ret = Utl.as_real (value, (System.UInt32)tag);
			CheckDim (value, tag, ref dim);
			return ret;
		}

		internal static bool IsFinite (double x)
		{
			return !MatVal.IsPtrNan (ref x) && !Double.IsInfinity (x) && !Double.IsNaN (x);
		}

		internal static bool IsBad (double real, bool log)
		{
			// On a log axis zero and negative values are also bad.
			return (log && real <= 0.0) || real == Util.NEG_MARKER || !IsFinite (real);
		}

		internal static double Median (double [] values, int n)
		{
			// The first n entries are sorted in place. n = 4 averages indices 1 and 2, and n = 5
			// takes index 2 twice.
			Array.Sort (values, 0, n);
			return (values [(n + 1) / 2 - 1] + values [(n + 2) / 2 - 1]) / 2.0;
		}

		internal static void FixOutliers (double [] values, int n, ref double lowerBound, ref double upperBound)
		{
            double median = Util.MARKER;
            // The median is computed but discarded here.
            FixOutliers(values, n, ref lowerBound, ref upperBound, out median);
		}

		internal static void FixOutliers (double [] values, int n, ref double lowerBound, ref double upperBound, out double median)
		{
			double [] values_ = new double [n];
			median = Median (values, n);
			for (int i = 0; i < n; ++i)
			{
				values_ [i] = Math.Abs (values [i] - median);
			}
			const double magic1 = 25.0;
			double MAD = Median (values_, n);
			MAD *= magic1;
			// Median has already sorted values, so values[0] and values[n-1] are the minimum and
			// maximum.
			lowerBound = values [0];
			upperBound = values [n - 1];
			double lower_Bound = median - MAD;
			double upper_Bound = median + MAD;
			// The data range is kept when it exceeds the 25·MAD band around the median but the
			// band still covers more than 28% of it; otherwise it is clipped to the band. For
			// {1,2,3,4,10000}: median 3, MAD 1, band -22..28, and 50/9999 < 0.28 clips the bounds
			// to 1..28.
			if ((upperBound - lowerBound) > (upper_Bound - lower_Bound) &&
			  (upper_Bound - lower_Bound) / (upperBound - lowerBound) > .28)
			{
				return;
			}
			lowerBound = Math.Max (lower_Bound, lowerBound);
			upperBound = Math.Min (upper_Bound, upperBound);
		}
	}
}
