/*
 * Represents a complex number with a dimension: it stores a real part and an imaginary part, and
 * takes its dimension from DimVal. It builds values, compares them, tests them for integers and
 * formats them as text. Equality and ordering go through FuzzyEquals and the LT/GT/LE/GE helpers,
 * which allow a relative tolerance unless RuntimeOptions.strict_comparisons is set. The ordered
 * NumVal comparisons compare the real parts when both values are real, the imaginary parts when
 * both are pure imaginary, and raise "incomparable" otherwise. isInt tries an exact bit-level test
 * first and then falls back to a fuzzy rounding check. The static constructor builds the shared
 * constants such as Zero, One and the NaN values once.
 */
using System;
using System.Globalization;
using Mpl.Run;

namespace Lorrevex
{
    /// <summary>
    ///  Holds numeric values, complex and real.  Limited to machine
    ///  precision.
    /// </summary>
    [Serializable]
    public sealed class NumVal : DimVal
    {
        // 2^52:  the limit below which all floats are exact (i.e. not subject
        // to rounding error)
        public const double normalize_exponent = 4503599627370496.0;
        /// <summary>
        /// 2^-52, the gap between 1.0 and the next larger double.
        /// </summary>
        public const double machine_eps = 2.220446049250313e-16;

        // Default value of "fuzz".
        public const double default_fuzz = 5E-13;

        /// <summary>
        /// Holds the two parts as rp (real) and ip (imaginary); the dimension is kept separately in
        /// the inherited m_dim.
        /// </summary>
        public num_val Data;
        public static NumVal Zero;
        public static NumVal ZeroId;
        public static NumVal ZeroPoly;
        public static NumVal One;
        public static NotAVal NoValue;
        public static NumVal mcNaN;
        public static double Inf = Double.PositiveInfinity;
        public static double McdNaN = Double.PositiveInfinity;//  from Mathcad code
        public static double NaN = Double.NaN;
        public static double NoNoNaN;

        /// <summary>
        /// Builds the shared values in this order. Zero carries Dim.mcd_zero, ZeroId and One carry
        /// Dim.identity, and ZeroPoly has no dimension set. mcNaN has a NaN real part with
        /// Dim.mcd_zero, and NoNoNaN is a NaN carrying a fixed payload built by LoadNaN.
        /// </summary>
        static NumVal()
        {
            Zero = new NumVal(0.0, 0.0, Dim.mcd_zero);
            ZeroId = new NumVal(0.0, 0.0, Dim.identity);
            ZeroPoly = new NumVal(0);
            One = new NumVal(1.0, 0.0, Dim.identity);
            mcNaN = new NumVal(NaN, 0.0, Dim.mcd_zero);
            NoNoNaN = LoadNaN(0x12345678);
            NoValue = NotAVal.singleton;
        }

        // Empty constructor

        public NumVal()
        {
        }

        /// <summary>
        /// Sets only the real part and leaves the dimension unset, unlike IntDv, which attaches
        /// Dim.identity.
        /// </summary>
        public NumVal(int i)
        {
            this.Data.rp = i;
        }

        public NumVal(NumVal n)
        {
            this.Data = n.Data;
        }

        /// <summary>
        /// Copies the parts from n but uses the dimension d instead of n's; SetDim relies on this.
        /// </summary>
        public NumVal(NumVal n, Dim d)
        {
            this.Data = n.Data;
            m_dim = d;
        }

        public NumVal(double r)
        {
            this.Data.rp = r;
        }

        public NumVal(double r, double i)
        {
            this.Data.rp = r;
            this.Data.ip = i;
        }

        public NumVal(double r, double i, Dim d)
        {
            this.Data.rp = r;
            this.Data.ip = i;
            m_dim = d;
        }

        // constructors
        public static NumVal NumDv(double r, double i)
        {
            return new NumVal(r, i, Dim.identity);
        }

        public static NumVal IntDv(int i)
        {
            return new NumVal(i, 0.0, Dim.identity);
        }

        public static NumVal RealDv(double r)
        {
            return new NumVal(r, 0.0, Dim.identity);
        }

        /// <summary>
        /// A polymorphic value reports Dim.identity whatever its stored dimension; otherwise m_dim
        /// is returned as is.
        /// </summary>
        public override Dim PhysicalDimension
        {
            get
            {
                return IsPolymorphic ? Dim.identity : m_dim;
            }
        }

        /// <summary>
        /// Tests the imaginary part with exact equality, so even 1e-300i counts as not pure real.
        /// The True.singleton-or-null result pairs with McdBool, which maps null to Zero and
        /// anything else to One.
        /// </summary>
        public object IsPureReal
        {
            // CHANGED FROM Mcd:
            // Return the Immutable True object if the imaginary part is
            // exactly zero, null if not.
            get
            {
                return (Data.ip == 0.0) ? True.singleton : null;
            }
        }

        public object IsPureImag
        {
            // CHANGED FROM Mcd:
            // Return the Immutable True object if the real part is exactly
            // zero, null if not.
            get
            {
                return Data.rp == 0.0 ? True.singleton : null;
            }
        }

        public double Real
        {
            get
            {
                return Data.rp;
            }
            set
            {
                Data.rp = value;
            }
        }

        public double Imag
        {
            get
            {
                return Data.ip;
            }
            set
            {
                Data.ip = value;
            }
        }

        /// <summary>
        /// Each Set overload returns this so calls can be chained; the forms taking one value also
        /// clear the imaginary part.
        /// </summary>
        public NumVal Set(double r)
        {
            Data.rp = r;
            Data.ip = 0.0;
            return this;
        }

        public NumVal Set(double r, double i)
        {
            Data.rp = r;
            Data.ip = i;
            return this;
        }

        public NumVal Set(int i)
        {
            Data.rp = i;
            Data.ip = 0.0;
            return this;
        }

        /// <summary>
        /// Compares both parts with == and ignores dimension; a NaN part never matches, and 0.0
        /// matches -0.0.
        /// </summary>
        public static bool ExactEquals(NumVal x, NumVal y)
        {
            return (x.Data.rp == y.Data.rp && x.Data.ip == y.Data.ip);
        }

        public static bool FuzzyEquals(double x, double y)
        {
            return FuzzyEquals(x, y, default_fuzz);
        }

        /// <summary>
        /// The difference must be smaller than fuzz times the magnitude of the sum. With fuzz
        /// 5e-13, x = 1 and y = 1 + 1e-13 give 1e-13 &lt; 1e-12, so true. A nonzero value never
        /// matches 0.0, and x = -y fails unless both are zero, because the sum is then 0.
        /// </summary>
        public static bool FuzzyEquals(double x, double y, double fuzz)
        {
            if (x == y)
            {
                return true;
            }
            return Math.Abs(x - y) < fuzz * Math.Abs(x + y);
        }

        public static bool FuzzyEquals(NumVal x, NumVal y)
        {
            return FuzzyEquals(x, y, default_fuzz);
        }

        /// <summary>
        /// Pairs that are both purely real use the scalar relative test. Otherwise the summed
        /// absolute differences of both parts are checked against fuzz times the summed absolute
        /// part sums. For example, 1+1i and 1+(1+1e-13)i pass because 1e-13 &lt; 5e-13 * 4.
        /// </summary>
        public static bool FuzzyEquals(NumVal x, NumVal y, double fuzz)
        {
            if (x.Data.ip == 0.0 && y.Data.ip == 0.0)
            {
                if (x.Data.rp == y.Data.rp)
                {
                    return true;
                }
                return Math.Abs(x.Data.rp - y.Data.rp) < fuzz * Math.Abs(x.Data.rp + y.Data.rp);
            }
            if ((x.Data.rp == y.Data.rp && x.Data.ip == y.Data.ip))
            {
                return true;
            }
            return Math.Abs(x.Data.rp - y.Data.rp) + Math.Abs(x.Data.ip - y.Data.ip) < fuzz * (Math.Abs(x.Data.rp + y.Data.rp) + Math.Abs(x.Data.ip + y.Data.ip));
        }

        /// <summary>
        /// The dimensions must match through Dim.Eq_b before the numbers are compared, exactly or
        /// with default_fuzz depending on RuntimeOptions.strict_comparisons. A non-NumVal argument,
        /// including null, gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            NumVal n = obj as NumVal;
            if (n == null)
            {
                return false;
            }
            if (Dim.Eq_b(m_dim, n.m_dim))
            {
                if (RuntimeOptions.strict_comparisons)
                {
                    return ExactEquals(this, n);
                }
                return FuzzyEquals(this, n);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Like Equals, but it uses the caller's fuzz and is always fuzzy, without consulting
        /// strict_comparisons.
        /// </summary>
        public override bool nearly_equal(DimVal obj, double fuzz)
        {
            NumVal n = obj as NumVal;
            if (n == null)
            {
                return false;
            }
            return Dim.Eq_b(m_dim, n.m_dim) && FuzzyEquals(this, n, fuzz);
        }

        /// <summary>
        /// Strictly less, and in non-strict mode not within default_fuzz of each other: LT(1, 1 +
        /// 1e-13) is false because 1e-13 &lt; 5e-13 * 2.
        /// </summary>
        public static bool LT(double n1, double n2)
        {
            return n1 < n2 && (RuntimeOptions.strict_comparisons || !(n2 - n1 < default_fuzz * Math.Abs(n1 + n2)));
        }

        /// <summary>
        /// Mirror of LT: strictly greater and, when not strict, farther apart than the tolerance.
        /// </summary>
        public static bool GT(double n1, double n2)
        {
            return n1 > n2 && (RuntimeOptions.strict_comparisons || !(n1 - n2 < default_fuzz * Math.Abs(n1 + n2)));
        }

        /// <summary>
        /// Less or equal, or close enough in non-strict mode: LE(1 + 1e-13, 1) is true even though
        /// the first argument is larger.
        /// </summary>
        public static bool LE(double n1, double n2)
        {
            return n1 <= n2 || (!RuntimeOptions.strict_comparisons && n1 - n2 < default_fuzz * Math.Abs(n1 + n2));
        }

        public static bool GE(double n1, double n2)
        {
            return n1 >= n2 || (!RuntimeOptions.strict_comparisons && n2 - n1 < default_fuzz * Math.Abs(n1 + n2));
        }

        /// <summary>
        /// Dim.Eq runs on both dimensions before any part is examined. 0 against 2i shares a zero
        /// real part, so LT(0, 2) decides and gives true. 1+1i against 2 matches neither branch and
        /// raises "incomparable".
        /// </summary>
        public static bool LessThan(NumVal n1, NumVal n2)
        {
            Dim.Eq(n1.m_dim, n2.m_dim);
            if (n1.Data.ip == 0.0 && n2.Data.ip == 0.0)
            {
                return LT(n1.Data.rp, n2.Data.rp);
            }
            else if (n1.Data.rp == 0.0 && n2.Data.rp == 0.0)
            {
                return LT(n1.Data.ip, n2.Data.ip);
            }
            else
            {
                AppException.Raise("incomparable");
                return false;
            }
        }

        /// <summary>
        /// Same branch order as LessThan, using GT.
        /// </summary>
        public static bool GreaterThan(NumVal n1, NumVal n2)
        {
            Dim.Eq(n1.m_dim, n2.m_dim);
            if (n1.Data.ip == 0.0 && n2.Data.ip == 0.0)
            {
                return GT(n1.Data.rp, n2.Data.rp);
            }
            else if (n1.Data.rp == 0.0 && n2.Data.rp == 0.0)
            {
                return GT(n1.Data.ip, n2.Data.ip);
            }
            else
            {
                AppException.Raise("incomparable");
                return false;
            }
        }

        /// <summary>
        /// Same branch order as LessThan, using the tolerant LE.
        /// </summary>
        public static bool LessEqThan(NumVal n1, NumVal n2)
        {
            Dim.Eq(n1.m_dim, n2.m_dim);
            if (n1.Data.ip == 0.0 && n2.Data.ip == 0.0)
            {
                return LE(n1.Data.rp, n2.Data.rp);
            }
            else if (n1.Data.rp == 0.0 && n2.Data.rp == 0.0)
            {
                return LE(n1.Data.ip, n2.Data.ip);
            }
            else
            {
                AppException.Raise("incomparable");
                return false;
            }
        }

        /// <summary>
        /// Same branch order as LessThan, using the tolerant GE.
        /// </summary>
        public static bool GreaterEqThan(NumVal n1, NumVal n2)
        {
            Dim.Eq(n1.m_dim, n2.m_dim);
            if (n1.Data.ip == 0.0 && n2.Data.ip == 0.0)
            {
                return GE(n1.Data.rp, n2.Data.rp);
            }
            else if (n1.Data.rp == 0.0 && n2.Data.rp == 0.0)
            {
                return GE(n1.Data.ip, n2.Data.ip);
            }
            else
            {
                AppException.Raise("incomparable");
                return false;
            }
        }

        /// <summary>
        /// Combines the hashes of both parts with XOR; the dimension is not included.
        /// </summary>
        public override int GetHashCode()
        {
            return Data.rp.GetHashCode() ^ Data.ip.GetHashCode();
        }

        /// <summary>
        /// Returns 1 when the imaginary part is zero and truncating the real part to int leaves it
        /// unchanged: 3.0 gives 1 and 3.5 gives 0.
        /// </summary>
        public int IsInt
        {
            get
            {
                return (Data.ip == 0.0) && (int)Data.rp == Data.rp ? 1 : 0;
            }
        }

        /// <summary>
        /// Returns a new value with dimension d and leaves this one unchanged.
        /// </summary>
        public override DimVal SetDim(Dim d)
        {
            return new NumVal(this, d);
        }

        /// <summary>
        /// Range-checks r, rounds it, and accepts it if it lies within |r| times the fuzz of that
        /// integer. For example, r = 3.0000000000001 rounds to 3, and its difference of 1e-13 is
        /// below 3 * 2.27e-13, so the result is true. res is written before the test, so it holds
        /// the rounded value even when false is returned.
        /// </summary>
        private static bool isNearInt(ref int res, double r)
        {
            var fuzz = 2.2737367544323206e-13;
            var attenuation = Math.Abs(r) * fuzz;
            // Rounds to nearest with ties to even; NaN and values outside the int range are not
            // ints.
            if (!(r >= int.MinValue && r <= int.MaxValue))
            {
                return false;
            }
            res = Convert.ToInt32(r);
            if (Math.Abs(res - r) < attenuation)
            {
                return true;
            }
            return false;
        }

        //  Current function attempts to comply with Mcd.pas behaviour when data.ip==0.0
        //  but returns FALSE instead of raising an exception when data.ip<>0.0
        public override unsafe bool isInt(int* res)
        {
            // Adding 2^52 pushes any fraction out of the mantissa, so for a non-negative integer
            // below 2^31 the low 32 bits equal that integer. 5.0 becomes 2^52 + 5 with low bits 5,
            // which matches. 5.5 rounds to 2^52 + 6 and fails the match, and isNearInt then
            // rejects it because 0.5 exceeds the tolerance.
            if (Data.ip == 0.0)
            {
                double dd = Data.rp + normalize_exponent;
                // Reads the first 32 bits of dd, which on little-endian are the low mantissa bits.
                // Only non-negative integers below 2^31 pass the exact test; negatives and larger
                // values fall through to isNearInt.
                uint uu = *(uint*)&dd;

                // NOTE: uu has endian vs. union cNumVal issues, but we
                // are worried only about *identical* memory layout here
                if (Data.rp == uu && uu <= int.MaxValue)
                {
                    *res = (int)uu;
                    return true;
                }

                // we divert the case where the integer fits in a 'long' to
                // an error path with different fuzz.  The old, and new,
                // isInt will discard these potential ints as non-int, even
                // when asInt works on them.  That is ok, because it would not
                // be safe to convert them to int anyway...
                return isNearInt(ref *res, Data.rp);
            }
            else
            {
                return false;
            }
        }

        public override int IsReal
        {
            get
            {
                return Data.ip == 0.0 ? 1 : 0;
            }
        }

        /// <summary>
        /// Raises with the caller's message m and argument a when the imaginary part is nonzero;
        /// otherwise returns the real part.
        /// </summary>
        public override double asReal(string m, uint a)
        {
            if (Data.ip != 0.0)
            {
                AppException.Raise(m, a);
            }
            return Data.rp;
        }

        /// <summary>
        /// Maps any non-null object, not only True.singleton, to One.
        /// </summary>
        public static NumVal McdBool(object o)
        {
            return o == null ? Zero : One;
        }

        /// <summary>
        /// The integer a value holds, as DimVal.asInt; raises "must be integer" otherwise.
        /// </summary>
        public static int asInt(object o)
        {
            return ((DimVal)o).asInt();
        }

        public static NumVal OneIfNonZero(int o)
        {
            return o != 0 ? One : Zero;
        }

        /// <summary>
        /// The overloads without a culture use NumberFormatInfo.InvariantInfo; "g" is the default
        /// numeric format, and units are simplified only when asked.
        /// </summary>
        public string Format(string numeric_format, bool show_dimension, bool simplify)
        {
            return Format(NumberFormatInfo.InvariantInfo, numeric_format, show_dimension, simplify);
        }

        public string Format(IFormatProvider culture, string numeric_format, bool show_dimension, bool simplify)
        {
            //see DimVal.format
            string unitsString = null;

            double r = this.Data.rp;
            double i = this.Data.ip;
            // When units are shown for a dimensioned value, both parts are first divided by the
            // unit magnitude so they print in those units.
            if (show_dimension && Dim.IsDimensioned(m_dim))
            {
                Units u = GetUnits(simplify);
                r /= u.Magnitude;
                i /= u.Magnitude;
                unitsString = u.ToString();
            }
            // for some reason, regular Format chokes on our format, even though
            // it is standard
            string fr = string.Format("{{0:{0}}}", numeric_format);
            // The doubled braces escape, so with format "g" this line and fr build "{1:g}i" and
            // "{0:g}". Their indices refer to r and i in the final string.Format call.
            string fi = string.Format("{{1:{0}}}i", numeric_format);
            string fmi = string.Format("{0} - {1}", fr, fi);
            string fpi = string.Format("{0} + {1}", fr, fi);
            string f;
            // A zero imaginary part prints only the real part, and a zero real part prints only
            // the imaginary one. A negative imaginary part is negated so its sign appears as " -
            // ": r = 1, i = -2 with "g" gives "1 - 2i".
            if (i == 0.0)
            {
                f = fr;
            }
            else if (r == 0.0)
            {
                f = fi;
            }
            else if (i < 0.0)
            {
                i = -i;
                f = fmi;
            }
            else
            {
                f = fpi;
            }
            // Only this step uses culture, so the decimal separator follows it.
            string result = string.Format(culture, f, r, i);
            // The unit text is appended directly after the number, with no separator.
            return unitsString == null ? result : string.Format("{0}{1}", result, unitsString);
        }

        public string Format(bool show_dimension)
        {
            return Format("g", show_dimension, false);
        }

        public string Format(bool show_dimension, bool simplify)
        {
            return Format("g", show_dimension, simplify);
        }

        public string Format(string numeric_format, bool show_dimension)
        {
            return Format(numeric_format, show_dimension, false);
        }

        public string ToString(IFormatProvider culture, string numeric_format)
        {
            return Format(culture, numeric_format, false, false);
        }

        public string ToString(string numeric_format)
        {
            return Format(numeric_format, false, false);
        }

        public override string ToString(IFormatProvider culture)
        {
            return ToString(culture, "g");
        }

        public override string ToString()
        {
            return ToString("g");
        }

        /// <summary>
        /// Returns this when a dimension is set; otherwise returns a new value with the same parts
        /// and the dimension that Dim.FixDimension gives.
        /// </summary>
        public override DimVal asResult()
        {
            return m_dim != null ? this : new NumVal(Data.rp, Data.ip, Dim.FixDimension(m_dim));
        }

        // I am keeping this function because it is useful and we will see if it becomes flaky in later .net versions
        // weird function to handle proper NaNs and make sure they are not Puke() messages...
        public static double LoadNaN(int payload)
        {
            double d;
            unsafe
            {
                // Writes the double as two 32-bit words: on little-endian, k[0] is the low word
                // holding the payload, and k[1] fills the high word with a NaN pattern.
                int* k = (int*)&d;
                k[0] = payload;
                k[1] = 0x7FF80000;
                return d;
            }
        }

        // quicky carryover fix from Mathcad
        public static object NotNoValue(object o)
        {
            // Compares by reference against the NotAVal singleton and raises "invalid" for it; any
            // other object, including null, is returned unchanged.
            if (o == NoValue)
            {
                AppException.Raise("invalid");
            }
            return o;
        }

        /// <summary>
        /// Sets the real part only; the dimension is left unset.
        /// </summary>
        public static explicit operator NumVal(double d) { return new NumVal(d); }

        /// <summary>
        /// Divides both parts by scalar and reattaches n's dimension through dv, so (2+4i) / 2
        /// gives 1+2i. A zero scalar yields infinities or NaN by IEEE rules.
        /// </summary>
        public static NumVal operator /(NumVal n, double scalar)
        {
            return (NumVal)(new NumVal(n.Data.rp / scalar, n.Data.ip / scalar).dv(n.m_dim));
        }
    }
}
