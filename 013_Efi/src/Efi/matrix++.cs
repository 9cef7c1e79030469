/*
 * Converts between text or numeric parts and physical quantities: feet-inch-fraction strings to
 * metres, "h:mm:ss" to seconds, and degrees, minutes and seconds to radians, with inverses that
 * give the text or parts back. Affine's static constructor builds the patterns and dims these
 * conversions share. Matrix gathers matrix-language entry points that mostly check argument types
 * and shapes, raise AppException naming the failing argument's position, and pass the work to
 * Module1 routines or to EfiLookup; its lookup wrappers default the comparison mode to "eq". The
 * comparison_pred classes hold a target value, its dim and a tolerance, and evalElem sorts each
 * element by kind before calling the eval overload a subclass provides.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

using Efi;
using Mpl;
using Mpl.Run;
using Lorrevex;

namespace Efi
{
    //
    //  Affine class.  A class for narrow use
    //
    public struct Affine
    {
        /// <summary>
        /// Feet-inch patterns that FIF tries in order. The first pattern whose match spans the
        /// whole text wins, so the order decides which group layout is used.
        /// </summary>
        static Regex[] s_fif;
        /// <summary>
        /// Pattern for "h:mm:ss" text, with an optional sign, one or two minute digits, and seconds
        /// with optional decimals. It is unanchored, so HMS checks the match length itself.
        /// </summary>
        static Regex s_hms;
        /// <summary>
        /// Dims attached to the values HMS and FIF return, parsed once in the static constructor.
        /// </summary>
        static Dim s_Time;
        static Dim s_Length;

        /// <summary>
        /// Turns a feet-inch-fraction text, or numeric feet, inches and fractional inches, into a
        /// length in metres. Example: "5' 3 1/2" gives 5*12 + 3 + 1/2 = 63.5 inches, times 0.0254 =
        /// 1.6129 m, and FIF(5, 3, 0.5) gives the same.
        /// </summary>
        public static unsafe object FIF(object a, object b, object c)
        {
            GroupCollection gc;
            UInt64 i;
            double feet;
            double dinch;
            double dnumin;
            double ddenin;
            double feetininches;
            // These defaults stand for groups that do not match: no feet, no inches, a zero
            // numerator, and a denominator of 1, so that a missing fraction adds 0/1.
            double foot = 0.0;
            double inch = 0.0;
            double numin = 0.0;
            double denin = 1.0;
            bool neg = false;
            Match m = null;
            string fif;
            //
            //  If string or single parameter call parse
            //
            if (Module1.gp(a) && b == null && c == null)
            {
                fif = Module1.gq(a, uint.MaxValue, "must be string");
                // Regex.Match is unanchored and can stop early, because every part of the first
                // pattern is optional. For "3/4" that pattern takes "3" as inches and returns a
                // one-character match, so the length test fails and the bare-fraction pattern is
                // tried next. Equal lengths mean the match covers the whole text.
                for (i = 0; i < (ulong)s_fif.Length; i++)
                {
                    m = s_fif[i].Match(fif);
                    if (m.Value.Length == fif.Length)
                        break;
                }
                // The loop only runs to the end when no pattern covered the whole text.
                if (i == (ulong)s_fif.Length)
                    AppException.Raise("bad_fif_string", 1);

                // Only groups present in the winning match replace the defaults. The sign group
                // sets neg, which is applied to the whole length at the end.
                gc = m.Groups;
                parse(gc, "f", &foot);
                parse(gc, "i", &inch);
                parse(gc, "n", &numin);
                parse(gc, "d", &denin);
                parse(gc, "b", &neg);
            }
            else
            {
                // On the numeric path neg stays false, so each part keeps its own sign. denin
                // stays 1, so c is used directly as fractional inches.
                foot = Module1.gs(a, 1);
                if (b != null)
                    dinch = Module1.gs(b, 2);
                else
                    dinch = 0.0;
                inch = dinch;
                if (c != null)
                    dnumin = Module1.gs(c, 3);
                else
                    dnumin = 0.0;
                numin = dnumin;
            }

            // Feet are turned into inches and the whole inches and fraction are added. The next
            // line applies 0.0254 metres per inch.
            feetininches = foot * 12.0 + inch + (numin) / denin;
            feetininches *= 0.0254;

            if (neg)
                feet = -feetininches;
            else
                feet = feetininches;
            
            return new NumVal(feet, 0.0, s_Length);
        }

        /// <summary>
        /// The text FIF reads back: feet, whole inches and the rest to the nearest 1/64 inch,
        /// reduced, for example 1.6129 m gives "5' 3 1/2\"". A negative length takes one sign.
        /// </summary>
        public static object FIF_inverse(object a)
        {
            double len = Module1.gs(a, 1);
            // The work is done in whole 64ths of an inch of |len|. Example: 1.6129 m is 63.5 in,
            // or 4064 64ths. A foot is 768 64ths, so 4064/768 = 5 feet, 4064 % 768 / 64 = 3
            // inches, and 4064 % 64 = 32 is left over.
            long sixtyfourths = (long)Math.Round(Math.Abs(len) / 0.0254 * 64.0);
            long num = sixtyfourths % 64;
            long den = 64;
            // The leftover is halved while it is even, so 32/64 becomes 1/2. A zero leftover skips
            // the loop, and then no fraction is written.
            while (num != 0 && num % 2 == 0)
            {
                num /= 2;
                den /= 2;
            }
            // The sign comes from len, but every part comes from |len|. A negative length that
            // rounds to zero 64ths therefore still prints with a minus sign.
            string fif = String.Format(CultureInfo.InvariantCulture, "{0}{1}' {2}", len < 0.0 ? "-" : "", sixtyfourths / 768, sixtyfourths % 768 / 64);
            if (num != 0)
                fif += String.Format(CultureInfo.InvariantCulture, " {0}/{1}", num, den);
            return new StrVal(fif + "\"");
        }

        /// <summary>
        /// Builds a time from hours, minutes and seconds. A lone text argument is parsed as
        /// "h:mm:ss"; otherwise a, b and c are hours, minutes and seconds, each with its own sign.
        /// </summary>
        public static unsafe object HMS(object a, object b, object c)
        {
            double hours = 0.0;
            double minutes = 0.0;
            double seconds = 0.0;
            bool neg = false;
            // HMS takes the same two call shapes as FIF. One text argument with b and c null goes
            // through the pattern; anything else is read as numbers, each keeping its own sign.
            if (Module1.gp(a) && b == null && c == null)
            {
                string hms = Module1.gq(a, uint.MaxValue, "must be string");
                Match m = s_hms.Match(hms);
                // Because the pattern is unanchored, only a match as long as the text is accepted;
                // anything else raises "bad_hms_string".
                if (m.Value.Length != hms.Length)
                    AppException.Raise("bad_hms_string", 1);
                // The pattern limits minutes to two digits but does not hold them below 60, so
                // "1:75:00" reads as 3600 + 4500 = 8100 s. The sign group negates the whole total.
                GroupCollection gc = m.Groups;
                parse(gc, "h", &hours);
                parse(gc, "m", &minutes);
                parse(gc, "s", &seconds);
                parse(gc, "b", &neg);
            }
            else
            {
                hours = Module1.gs(a, 1);
                if (b != null)
                    minutes = Module1.gs(b, 2);
                if (c != null)
                    seconds = Module1.gs(c, 3);
            }
            // Everything is reduced to seconds: "1:02:05.5" gives 3600 + 120 + 5.5 = 3725.5.
            double time = hours * 3600.0 + minutes * 60.0 + seconds;
            return new NumVal(neg ? -time : time, 0.0, s_Time);
        }

        /// <summary>
        /// The "h:mm:ss" text HMS reads back, seconds to the microsecond: 3725.5 s gives "1:02:05.5".
        /// </summary>
        public static object HMS_inverse(object a)
        {
            double time = Module1.gs(a, 1);
            // Sexagesimal of the time in hours gives the hours, minutes and seconds of |time|. The
            // sign is written once, in front.
            double[] hms = Sexagesimal(time / 3600.0);
            // Minutes always get two digits. Seconds get two digits before the point and up to six
            // decimals, so 5.5 prints as "05.5".
            return new StrVal(String.Format(CultureInfo.InvariantCulture, "{0}{1}:{2:00}:{3:00.######}", time < 0.0 ? "-" : "", hms[0], hms[1], hms[2]));
        }

        /// <summary>
        /// Builds an angle in radians from degrees, minutes and seconds of arc, each with its own sign.
        /// </summary>
        public static object DMS(object a, object b, object c)
        {
            // The parts are summed in degrees before conversion: DMS(30, 30, 0) is 30.5 degrees,
            // about 0.5323 rad. A null b or c adds nothing, and the result is dimensionless.
            double degrees = Module1.gs(a, 1);
            if (b != null)
                degrees += Module1.gs(b, 2) / 60.0;
            if (c != null)
                degrees += Module1.gs(c, 3) / 3600.0;
            return new NumVal(degrees * Math.PI / 180.0, 0.0, Dim.identity);
        }

        /// <summary>
        /// The degrees, minutes and seconds DMS takes, as a vector whose parts all carry the
        /// angle's sign, seconds to the microsecond.
        /// </summary>
        public static object DMS_inverse(object a)
        {
            double angle = Module1.gs(a, 1);
            // Radians are turned back into degrees, and the magnitude is split into degrees,
            // minutes and seconds.
            double[] dms = Sexagesimal(angle * 180.0 / Math.PI);
            // Every part is negated so the vector feeds straight back into DMS. For example, -30.5
            // degrees gives [-30, -30, 0], and -30 + (-30)/60 returns -30.5.
            if (angle < 0.0)
                for (int i = 0; i < dms.Length; i++)
                    dms[i] = -dms[i];
            MatVal v = new MatVal(dms);
            v.m_dim = Dim.identity;
            return v;
        }

        /// <summary>
        /// Whole units, whole sixtieths and the rest in 3600ths of |x|, rounded to 1e-6 of a
        /// 3600th so that a value built from whole parts gives them back.
        /// </summary>
        static double[] Sexagesimal(double x)
        {
            // The split is done in 3600ths of a unit. Rounding to six decimals absorbs the error
            // in a product such as (3725.5/3600)*3600, which could otherwise land just under
            // 3725.5 and floor one step low. Traced: whole = 1, rest = 125.5, sixtieths = 2,
            // remainder 5.5.
            double rest = Math.Round(Math.Abs(x) * 3600.0, 6);
            double whole = Math.Floor(rest / 3600.0);
            rest -= whole * 3600.0;
            double sixtieths = Math.Floor(rest / 60.0);
            return new double[] { whole, sixtieths, rest - sixtieths * 60.0 };
        }

        /// <summary>
        /// The flag is set only when the group took part in the match: true for "-", false for "+".
        /// An absent sign group leaves the caller's value unchanged.
        /// </summary>
        unsafe static void parse(GroupCollection gc, String item, bool* pval)
        {
            Group g = gc[item];
            if (g.Success)
            {
                *pval = g.Value.Equals("-");
            }
        }

        /// <summary>
        /// Parsing uses the invariant culture, so the decimal point is always ".". An unmatched
        /// group leaves the caller's default in place, which is how denin stays 1 when there is no
        /// fraction.
        /// </summary>
        unsafe static void parse(GroupCollection gc, String item, double* pval)
        {
            NumberFormatInfo nfi = System.Globalization.NumberFormatInfo.InvariantInfo;

            Group g = gc[item];
            if (g.Success)
            {
                *pval = double.Parse(g.Value, nfi);
            }
        }

        static Affine()
        {
            Regex[] arr1Regex = new Regex[3];

            // Pattern 0 allows an optional sign, optional feet ending in ', optional whole inches,
            // an optional fraction set off by spaces or a hyphen, and an optional closing quote.
            arr1Regex[0] = new Regex(@"\s*(?<b>[+-])?((?<f>\d+)')?\s*(?<i>\d+)?((\s+|[-])?(?<n>\d+)/(?<d>\d+))?""?\s*");
            // Pattern 1 covers a bare fraction such as "3/4". Pattern 2 covers feet followed
            // directly by a fraction, such as "5' 1/2". Pattern 0 stops early on both: on the
            // second it ends at "5' 1".
            arr1Regex[1] = new Regex(@"\s*(?<b>[+-])?(?<n>\d+)/(?<d>\d+)""?\s*");
            arr1Regex[2] = new Regex(@"\s*(?<b>[+-])?(?<f>\d+)'\s*(?<n>\d+)/(?<d>\d+)""?\s*");

            s_fif = arr1Regex;

            s_hms = new Regex(@"\s*(?<b>[+-])?(?<h>\d+):(?<m>\d{1,2}):(?<s>(\d+(\.\d+)?))\s*");

            s_Time = Dim.Parse("V{Time 60000}");
            s_Length = Dim.Parse("V{Length 60000}");
        }
    }

    //
    //  EfiLookup
    //
    public partial struct EfiLookup
    {
        /// <summary>
        /// Forwards to VHlookup with the comparison mode fixed to "eq".
        /// </summary>
        public static object vhlookup(int o, double t, object z1, object z2, object A)
        {
            return VHlookup(o, t, z1, z2, A, "eq");
        }
    }

    //
    //  Matrix extension functions
    //
    public partial struct Matrix
    {
        public static object inv(object a)
        {
            // Only a square MatVal reaches Module1.Inv. A non-matrix raises "must be scalar
            // matrix", and a non-square matrix raises "must be square".
            MatVal m = a as MatVal;
            if (m != null)
            {
                if (m.Rows == m.Cols)
                    return Module1.Inv(m);
                Mpl.Run.AppException.Raise("must be square", 1);
            }
            Mpl.Run.AppException.Raise("must be scalar matrix", 1);
            return null;
        }

        //  rows
        public static object rows(object a)
        {
            // Anything that is not a MatVal counts as zero rows rather than raising an error. The
            // count is returned as a dimensionless number, and cols below works the same way.
            int rows = ((a is MatVal) ? ((MatVal)a).Rows : 0);
            return new NumVal(rows, 0.0, Dim.identity);
        }

        //  cols
        public static object cols(object a)
        {
            int cols = ((a is MatVal) ? ((MatVal)a).Cols : 0);
            return new NumVal(cols, 0.0, Dim.identity);
        }

        //  transpose
        public static object transpose(object a)
        {
            MatVal m = a as MatVal;
            if (m == null)
                AppException.Raise("must be matrix", 1);
            return m.Transpose();
        }

        //  augment
        public static object augment(object[] a)
        {
            // Places the arguments side by side in two passes: the first pass fixes the result
            // size and checks shapes, and the second copies into the result.
            int carg;

            int rows = 0;
            int cols = 0;
            MatVal m;
            int aLen = a.Length;

            for (carg = 0; carg < aLen; carg++)
            {
                object arg = a[carg];
                if ((m = (arg as MatVal)) != null)
                {
                    // The first matrix fixes the row count, and every later matrix must match it.
                    // For example, a 2x2 and a 2x3 give a 2x5 result.
                    if (rows == 0)
                        rows = m.Rows;
                    else if (rows != m.Rows)
                        AppException.Raise("array size mismatch", (uint)(carg + 1));
                    cols += m.Cols;
                }
                else if (arg is NumVal)
                {
                    // A scalar or text value is one column of a one-row result, so it can only sit
                    // beside one-row matrices. A scalar followed by a 3-row matrix fails the row
                    // check at that matrix.
                    if (rows > 1)
                        AppException.Raise("argument dimension mismatch", (uint)(carg + 1));
                    rows = 1;
                    cols++;
                }
                else if (((DimVal)arg).IsString != null)
                {
                    if (rows > 1)
                        AppException.Raise("argument dimension mismatch", (uint)(carg + 1));
                    rows = 1;
                    cols++;
                }
                else
                    AppException.Raise("must be string scalar or array", (uint)(carg + 1));
            }
            
            // With no arguments, rows and cols stay 0 and a 0 by 0 matrix is returned.
            MatVal ret = new MatVal(rows, cols);
            MatVal ta;
            int offset = 0;

            for (carg = 0; carg < aLen; carg++)
            {
                object arg = a[carg];
                if ((ta = (arg as MatVal)) != null)
                {
                    // Matrix blocks go in at the running column offset, and single values go into
                    // row 0 of the next column.
                    ret.setblock(0, offset, ta);
                    offset += ta.Cols;
                }
                else
                {
                    ret.SetAt(0, offset++, arg);
                }
            }

            return ret;
        }

        //  stack
        public static object stack(object[] a)
        {
            // Mirrors augment along rows. Matrices must share a column count, and each scalar or
            // text value adds one row, which only fits beside one-column matrices.
            int carg;

            int rows = 0;
            int cols = 0;
            MatVal m;
            int aLen = a.Length;

            for (carg = 0; carg < aLen; carg++)
            {
                object arg = a[carg];
                if ((m = (arg as MatVal)) != null)
                {
                    if (cols == 0)
                        cols = m.Cols;
                    else if (cols != m.Cols)
                        AppException.Raise("array size mismatch", (uint)(carg + 1));
                    rows += m.Rows;
                }
                else if (arg is NumVal)
                {
                    if (cols > 1)
                        AppException.Raise("argument dimension mismatch", (uint)(carg + 1));
                    cols = 1;
                    rows++;
                }
                else if (((DimVal)arg).IsString != null)
                {
                    if (cols > 1)
                        AppException.Raise("argument dimension mismatch", (uint)(carg + 1));
                    cols = 1;
                    rows++;
                }
                else
                    AppException.Raise("must be string scalar or array", (uint)(carg + 1));
            }
            
            MatVal ret = new MatVal(rows, cols);
            MatVal ta;
            int offset = 0;

            for (carg = 0; carg < aLen; carg++)
            {
                object arg = a[carg];
                if ((ta = (arg as MatVal)) != null)
                {
                    ret.setblock(offset, 0, ta);
                    offset += ta.Rows;
                }
                else
                {
                    // Single values are placed through SetLinear at the running row offset.
                    ret.SetLinear(offset++, arg);
                }
            }

            return ret;
        }

        //  copy a matrix and make a new one
        public static object cpMatrix(object a)
        {
            MatVal m = a as MatVal;
            if (m == null)
                AppException.Raise("must be matrix", 1);
            return new MatVal(m);
        }

        public static object abs(object a)
        {
            NumVal n;
            MatVal m;
            // Sends a scalar to Module1.abs_num and a matrix to Module1.abs_mat; any other
            // argument raises an error.
            if ((n = a as NumVal) != null)
            {
                return Module1.abs_num(n);
            }
            else if ((m = a as MatVal) != null)
            {
                return Module1.abs_mat(m);
            }
            else AppException.Raise("must be a scalar or a matrix", 1);

            return null;
        }

        public static object det(object a)
        {
            return abs(a);
        }

        public static object abs_f(object a)
        {
            // The strict variants: abs_f accepts only a scalar, and det_f below accepts only a
            // square matrix, which it passes to Module1.Det.
            NumVal n = a as NumVal;
            if (n == null)
                AppException.Raise("must be scalar", 1);
            return Module1.abs_num(n);
        }

        public static object det_f(object a)
        {
            MatVal m = a as MatVal;
            if (m == null)
                AppException.Raise("must be matrix", 1);
            if (m.Rows != m.Cols)
            {
                Mpl.Run.AppException.Raise("must be square", 1);
            }
            return Module1.Det(m);
        }

        public static object mult(object a, object b)
        {
            NumVal n, nb;
            MatVal m, mb;
            object ret = null;
            
            // Dispatches on both operand types to separate Module1 routines. For a scalar times a
            // matrix, the matrix is passed first.
            if ((n = a as NumVal) != null)
            {
                if ((nb = b as NumVal) != null)
                {
                    //  Scaler * Scaler
                    ret = Module1.hx(n, nb);
                }
                else if ((mb = b as MatVal) != null)
                {
                    //  Scaler * Matrix
                    ret = Module1.hz(mb, n);
                }
                else
                    AppException.Raise("must be a scalar or a matrix", 2);
            }
            else if ((m = a as MatVal) != null)
            {
                MatVal mret;
                if ((nb = b as NumVal) != null)
                {
                    //  Matrix * Scaler
                    ret = Module1.hy(m, nb);
                }
                else if ((mb = b as MatVal) != null)
                {
                    // When both matrices are uniform scalar matrices, the product's dim is
                    // computed here with Dim.Mult and passed to dv on the result of Module1.hd.
                    // Other matrix pairs go to Module1.he.
                    if (m.IsUniformScalar && mb.IsUniformScalar)
                    {
                        Dim d;

                        d = Dim.Mult(m.m_dim, mb.m_dim);
                        mret = (MatVal)Module1.hd(m, mb).dv(d);
                    }
                    else
                    {
                        //  Matrix * Matrix
                        mret = Module1.he(m, mb);
                    }
                    ret = mret;
                }
                else
                    AppException.Raise("must be a scalar or a matrix", 2);
            }
            else
                AppException.Raise("must be a scalar or a matrix", 1);

            return ret;
        }

        public static object pwr(object a, object b)
        {
            return Module1.hk(a, b);
        }
    
        public static object sqr(object a)
        {
            NumVal retNum;
            NumVal aNum;
            MatVal aMat;
            object ret = null;
            double rp;
            double ip;

            // A scalar is squared inline: (rp + i*ip)^2 = rp^2 - ip^2 + 2*rp*ip*i, so 3+4i gives
            // -7+24i. A purely real input keeps an imaginary part of exactly zero, and Dim.Pwr
            // squares the dim.
            if ((aNum = (a as NumVal)) != null)
            {
                retNum = new NumVal();
                rp = aNum.Data.rp;
                ip = aNum.Data.ip;
                if (ip == 0.0)
                {
                    retNum.Data.rp = rp * rp;
                    retNum.Data.ip = 0.0;
                }
                else
                {
                    retNum.Data.rp = rp * rp - ip * ip;
                    retNum.Data.ip = 2.0 * aNum.Data.rp * aNum.Data.ip;
                }
                retNum.m_dim = Dim.Pwr(aNum.m_dim, 2.0);

                // If either part overflows to infinity, "floating point error" is raised instead
                // of returning the infinite value.
                if (Double.IsInfinity(retNum.Data.rp) || Double.IsInfinity(retNum.Data.ip))
                    AppException.Raise("floating point error");
                ret = retNum;
            }
            else if ((aMat = a as MatVal) != null)
            {
                ret = Module1.hl(aMat);
            }
            else AppException.Raise("must be a scalar or a vector", 1);
                        
            return ret;
        }

        //  Divide
        public static object div(object a, object b)
        {
            object ret = null;
            MatVal mb = b as MatVal;
            NumVal n, nb;
            MatVal m, mb1;

            //  Special case, matrix denominator and square
            if (mb != null && mb.Rows == mb.Cols)
            {
                // A square matrix denominator is handled before any type dispatch, so dividing
                // anything by a square matrix becomes a times its inverse through mult. The
                // branches below only ever see non-square matrix denominators.
                return mult(a, Module1.Inv(mb));
            }

            // Scalar/scalar, scalar/non-square matrix, matrix/scalar and matrix/non-square matrix
            // each go to their own Module1 routine.
            if ((n = a as NumVal) != null)
            {
                if ((nb = b as NumVal) != null)
                {
                    //  Scaler / Scaler
                    ret = Module1.ia(n, nb);
                }
                else if ((m = b as MatVal) != null)
                {
                    //  Scaler / Matrix
                    ret = Module1.ic(m, n);
                }
                else
                    AppException.Raise("must be a scalar or a matrix", 2);
            }
            else if ((m = a as MatVal) != null)
            {
                if ((nb = b as NumVal) != null)
                {
                    //  Matrix / Scaler
                    ret = Module1.ib(m, nb);
                }
                else if ((mb1 = b as MatVal) != null)
                {
                    //  Matrix / Matrix
                    ret = Module1.id(m, mb1);
                }
                else
                    AppException.Raise("must be a scalar or a matrix", 2);
            }
            else
                AppException.Raise("must be a scalar or a matrix", 1);

            return ret;
        }

        //
        //  Sample skewness of all scalar and matrix elements
        //
        public static object skew(object[] tarr)
        {
            MatVal m;
            NumVal n;
            double tot_re = 0, tot_im = 0, nnum;
            double skew_re = 0, skew_im = 0;
            double sum_re = 0, sum_im = 0, sum2 = 0;
            double sq_re, sq_im, num, den, dev;
            int j;
            int row;
            int nsamp = 0;
            object arg;
            // cDim starts null. Dim.Eq receives each argument's dim and argument number, so all
            // samples are held to one dim.
            Dim cDim = null;

            // The first pass accepts only scalars and uniform scalar matrices. It sums real and
            // imaginary parts to get the mean and counts the samples.
            for (int i = 0; i < tarr.Length; ++i)
            {
                arg = tarr[i];
                m = arg as MatVal;
                n = arg as NumVal;
                if (m == null)
                {
                    if (n == null)
                    {
                        AppException.Raise("must be a scalar or a matrix", (uint)(i + 1));
                    }
                    else
                    {
                        cDim = Dim.Eq(cDim, n.m_dim, (uint)(i + 1));
                        tot_re += n.Data.rp;
                        tot_im += n.Data.ip;
                        nsamp++;
                    }
                }
                else
                {
                    if (!m.IsUniformScalar)
                    {
                        AppException.Raise("must be uniform scalar matrix", (uint)(i + 1));
                    }
                    cDim = Dim.Eq(cDim, m.m_dim, (uint)(i + 1));
                    for (row = 0; row < m.Data.m_rows; row++)
                        for (j = 0; j < m.Data.m_cols; j++)
                        {
                            NumVal nd = (NumVal)m.aref_2(row, j);
                            tot_re += nd.Data.rp;
                            tot_im += nd.Data.ip;
                            nsamp++;
                        }
                }
            }
            // At least three values are needed, because the result divides by (n - 1)(n - 2).
            if (nsamp < 3)
                AppException.Raise("not enough sample points", uint.MaxValue);
            nnum = nsamp;
            tot_re /= nnum;
            tot_im /= nnum;

            //  Accumulate the cubes of the deviations directly
            if (Math.Abs(tot_re) < 1e+102 && Math.Abs(tot_im) < 1e+102)
            {
                // In the direct branch, each deviation z = xc + i*yc adds |z|^2 to sum2, z to
                // sum_re and sum_im, and z^3 to skew. The cube is formed as z^2 (sq_re, sq_im)
                // times z.
                for (int i = 0; i < tarr.Length; ++i)
                {
                    double xc, yc;

                    arg = tarr[i];
                    m = arg as MatVal;
                    if (m == null)
                    {
                        // The first pass has already rejected other types, so a non-matrix here is
                        // taken as a NumVal.
                        n = arg as NumVal;
                        xc = n.Data.rp - tot_re;
                        yc = n.Data.ip - tot_im;
                        sum_re += xc;
                        sum_im += yc;
                        sum2 = xc * xc + sum2 + yc * yc;
                        sq_re = xc * xc - yc * yc;
                        sq_im = xc * 2.0 * yc;
                        skew_im = yc * sq_re + sq_im * xc + skew_im;
                        skew_re = skew_re - sq_im * yc + sq_re * xc;
                    }
                    else
                    {
                        int nrows = m.Rows, ncols = m.Cols;
                        bool iip = m.m_iarr != null;

                        for (int col = 0; col < ncols; ++col)
                            for (row = 0; row < nrows; row++)
                            {
                                // The backing arrays are read column by column at Anr*col +
                                // m_offset + row. With no imaginary array an element's imaginary
                                // part is zero, so its deviation is just minus the imaginary mean.
                                int elno = m.Anr * col + m.m_offset + row;
                                xc = m.m_rarr[elno] - tot_re;
                                if (iip)
                                    yc = m.m_iarr[elno] - tot_im;
                                else
                                    yc = - tot_im;  // zero imaginary part
                                sum_re += xc;
                                sum_im += yc;
                                sum2 = xc * xc + sum2 + yc * yc;
                                sq_re = xc * xc - yc * yc;
                                sq_im = xc * 2.0 * yc;
                                skew_im = yc * sq_re + sq_im * xc + skew_im;
                                skew_re = skew_re - sq_im * yc + sq_re * xc;
                            }
                    }

                }

                den = nnum - 1.0;
                // The sample variance subtracts the leftover sum of deviations: (sum |z|^2 - |sum
                // z|^2/n)/(n - 1).
                sum2 = (sum2 - (sum_im * sum_im + sum_re * sum_re) / nnum) / den;
                // num = n / ((n - 1)(n - 2) s^3). Example with 1, 2, 6: mean 3, deviations -2, -1,
                // 3, sum of cubes 18, variance 14/2 = 7, s^3 about 18.52, so skew = 1.5*18/18.52,
                // about 1.458.
                num = nnum / (Math.Sqrt(sum2) * ((nnum - 2.0) * den * sum2));
                skew_re *= num;
                skew_im *= num;
            }
            //  Large mean: scale the deviations by the standard deviation first
            else
            {
                // The large-mean branch first sums the deviations and their squared magnitudes, so
                // the standard deviation is known before any cube is formed.
                for (int i = 0; i < tarr.Length; ++i)
                {
                    double xc, yc;

                    arg = tarr[i];
                    m = arg as MatVal;
                    if (m == null)
                    {
                        n = arg as NumVal;
                        xc = n.Data.rp - tot_re;
                        sum_re += xc;
                        yc = n.Data.ip - tot_im;
                        sum2 = xc * xc + sum2 + yc * yc;
                    }
                    else
                    {
                        int nrows = m.Rows, ncols = m.Cols;
                        bool iip = m.m_iarr != null;

                        for (int col = 0; col < ncols; ++col)
                            for (row = 0; row < nrows; row++)
                            {
                                int elno = m.Anr * col + m.m_offset + row;
                                xc = m.m_rarr[elno] - tot_re;
                                sum_re += xc;
                                sum2 = xc * xc + sum2;
                                if (iip)
                                    yc = m.m_iarr[elno] - tot_im;
                                else
                                    yc = 0.0 - tot_im;  // zero imaginary part
                                sum2 = yc * yc + sum2;
                            }
                    }
                }

                den = nnum - 1.0;
                // dev = sqrt((sum |z|^2 - (sum of real deviations)^2/n)/(n - 1)).
                dev = Math.Sqrt((sum2 - sum_re * sum_re / nnum) / den);

                // The second pass divides each deviation by dev before cubing, so the cubes stay
                // near unit size.
                for (int i = 0; i < tarr.Length; ++i)
                {
                    double xc, yc;

                    arg = tarr[i];
                    m = arg as MatVal;
                    if (m == null)
                    {
                        n = arg as NumVal;
                        xc = (n.Data.rp - tot_re) / dev;
                        yc = (n.Data.ip - tot_im) / dev;
                        sq_re = xc * xc - yc * yc;
                        sq_im = xc * 2.0 * yc;
                        skew_im = yc * sq_re + sq_im * xc + skew_im;
                        skew_re = skew_re - sq_im * yc + sq_re * xc;
                    }
                    else
                    {
                        int nrows = m.Rows, ncols = m.Cols;
                        bool iip = m.m_iarr != null;

                        for (int col = 0; col < ncols; ++col)
                            for (row = 0; row < nrows; row++)
                            {
                                int elno = m.Anr * col + m.m_offset + row;
                                xc = (m.m_rarr[elno] - tot_re) / dev;
                                if (iip)
                                    yc = (m.m_iarr[elno] - tot_im) / dev;
                                else
                                    yc = -(tot_im / dev);  // zero imaginary part
                                sq_re = xc * xc - yc * yc;
                                sq_im = xc * 2.0 * yc;
                                skew_im = yc * sq_re + sq_im * xc + skew_im;
                                skew_re = skew_re - sq_im * yc + sq_re * xc;
                            }
                    }
                }

                // The deviations are already in units of dev, so the factor is n/((n - 1)(n - 2))
                // with no division by s^3.
                num = nnum / ((nnum - 2.0) * den);
                skew_re *= num;
                skew_im *= num;
            }

            // The result is complex and dimensionless.
            return new NumVal(skew_re, skew_im, Dim.identity);
        }

        //  matrix::kronecker(a, b);
        public static object kronecker(object a, object b)
        {
            int tr1, tr3;
            int tc1, tc3;
            int colno, rowno;
            int ncol, nrow;
            object a11;
            MatVal ret;
            // The operands come from Module1.ha, given argument positions 1 and 2.
            MatVal m1 = Module1.ha(a, 1);
            MatVal m2 = Module1.ha(b, 2);

            tr1 = m1.Rows;
            tc1 = m1.Cols;
            tr3 = m2.Rows;
            tc3 = m2.Cols;
            // The result is (r1*r2) by (c1*c2). Element (rowno, colno) of m1 times all of m2 fills
            // the block starting at (rowno*r2, colno*c2). For a 2x2 with a 3x1 the result is 6x2,
            // and m1[1,0]*m2[2,0] lands at (5, 0).
            ret = new MatVal(tr3 * tr1, tc3 * tc1);

            for (rowno = 0; rowno < tr1; rowno++)
                for (colno = 0; colno < tc1; colno++)
                {
                    a11 = m1.GetAt(rowno, colno);
                    for (nrow = 0; nrow < tr3; nrow++)
                        for (ncol = 0; ncol < tc3; ncol++)
                        {
                            // Each product goes through mult, so element pairs get the same type
                            // dispatch as a general multiply.
                            object a21 = m2.GetAt(nrow, ncol);
                            ret.SetAt(
                                nrow + rowno * tr3,
                                ncol + colno * tc3,
                                mult(a11, a21)
                                );
                        }
                }

            return ret;
        }

        //
        //  Match function
        //
        public static object Match(int o, double t, object z, object A, object mod)
        {
            // A missing mode defaults to an "eq" StrVal before forwarding. Lookup, Hlookup,
            // Vlookup and VHlookup below do the same.
            if (mod == null)
                mod = new StrVal("eq");
            return EfiLookup.Match(o, t, z, A, mod);
        }

        //
        //  Lookup function
        //
        public static object Lookup(int o, double t, object z, object A, object B, object mod)
        {
            if (mod == null)
                mod = new StrVal("eq");
            return EfiLookup.Lookup(o, t, z, A, B, mod);
        }

        //
        //  Hlookup function
        //
        public static object Hlookup(int o, double t, object z, object A, object row, object mod)
        {
            if (mod == null)
                mod = new StrVal("eq");
            return EfiLookup.Hlookup(o, t, z, A, row, mod);
        }

        //
        //  Vlookup function
        //
        public static object Vlookup(int o, double t, object z, object A, object col, object mod)
        {
            if (mod == null)
                mod = new StrVal("eq");
            return EfiLookup.Vlookup(o, t, z, A, col, mod);
        }

        //
        //  vhlookup function
        //
        public static object VHlookup(int o, double t, object z1, object z2, object A, object mod)
        {
            if (mod == null)
                mod = new StrVal("eq");
            return EfiLookup.VHlookup(o, t, z1, z2, A, mod);
        }
    }

    //
    //  Matrix function objects
    //
    class comparison_pred {
        /// <summary>
        /// m_target and m_eparam are only stored here, together with m_usrfn, by the user-function
        /// constructor.
        /// </summary>
        public object m_target;
        /// <summary>
        /// The dim of a numeric target. The eq, neq and ignore-imaginary checks require an
        /// element's dim to equal it.
        /// </summary>
        public Dim m_tdim;
        public double m_real;
        public double m_imag;
        /// <summary>
        /// Non-null for a text target. evalElem uses it to decide whether numeric or text elements
        /// can match at all.
        /// </summary>
        public string m_str;
        /// <summary>
        /// The absolute difference allowed in each part of a numeric comparison.
        /// </summary>
        public double m_tol;
        public int m_eparam;
        public Function m_usrfn;

        /// <summary>
        /// If Module1.gp with m_str returns false, z must be a NumVal whose two parts both pass
        /// Module1.kn. Its parts and dim then become the target; failing either test raises "must
        /// be scalar".
        /// </summary>
        public comparison_pred(object z, double tol)
        {
            m_tol = tol;
            if (!Module1.gp(z, ref m_str))
            {
                NumVal n;
                double d;
                n = (z as NumVal);
                if (n == null) AppException.Raise("must be scalar", 1);
                d = n.Data.rp;
                m_real = d;
                m_imag = n.Data.ip;
                m_tdim = n.m_dim;
                if (!Module1.kn(d) || !Module1.kn(m_imag))
                    AppException.Raise("must be scalar", 1);
            }
        }

        public comparison_pred(Function usrfn, int eparam, object target)
        {
            m_target = target;
            m_eparam = eparam;
            m_usrfn = usrfn;
        }

        /// <summary>
        /// Sets the target parts directly and leaves m_tdim null.
        /// </summary>
        public comparison_pred(double rp, double ip, double tol)
        {
            m_real = rp;
            m_imag = ip;
            m_tol = tol;
        }
        
        /// <summary>
        /// A real target with a dim and a zero imaginary part, the form eq_ignoreIp_pred uses.
        /// </summary>
        public comparison_pred(double rp, Dim dim, double tol)
        {
            m_tdim = dim;
            m_real = rp;
            m_imag = 0.0;
            m_tol = tol;
        }

        /// <summary>
        /// A zero target with no dim.
        /// </summary>
        public comparison_pred(double tol)
        {
            m_real = 0.0;
            m_imag = 0.0;
            m_tol = tol;
        }

        /// <summary>
        /// The base evaluations match nothing. Subclasses override the overloads their kind of
        /// target needs.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool eval(string a)
        {
            return false;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool eval(NumVal a)
        {
            return false;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool eval(object a)
        {
            return false;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool evalElem(object elem, Dim edim)
        {
            NumVal n;
            string s = null;

            // A user-function predicate sends every element to eval(object) with no type checks.
            if (m_usrfn != null)
                return eval(elem);

            // A number never matches a text target. Before the comparison the element's m_dim is
            // overwritten with edim, the array's dim, so eval's dim check sees the array's dim;
            // this changes the element object that was passed in.
            if ((n = elem as NumVal) != null)
            {
                if (m_str != null)
                    return false;
                //  array is homogenous, but dims should match, adjust the dims
                //  to make them do so
                n.m_dim = edim;
                return eval(n);
            }

            else if (Module1.gp(elem, ref s))
            {
                // A text element never matches a numeric target, and an element that is neither
                // number nor text gives false.
                if (m_str == null)          //  num comparison string element
                    return false;
                return eval(s);
            }
            else return false;
        }
    }

    /// <summary>
    /// Matches numbers that are equal within the tolerance and text that is equal exactly.
    /// </summary>
    class eq_pred : comparison_pred
    {
        public eq_pred(object z, double tol)
            : base(z, tol)
        {
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool eval(NumVal theNum)
        {
            double vrp, vip;
            double tol;

            // The result of Dim.Eq_b is compared with true, and any other result counts as a dim
            // mismatch.
            const bool noemsg = true;

            //  Dims have to match
            if (Dim.Eq_b(theNum.m_dim, m_tdim) != noemsg)
                return false;

            vrp = theNum.Data.rp;
            vip = theNum.Data.ip;

            //  Can't compare infinities and NaNs
            if (Module1.kn(vrp) && Module1.kn(vip))
            {
                //  Within tolerance
                tol = m_tol;
                // Both parts must be within m_tol, with the bound included. A target of 2 with
                // tolerance 1e-9 accepts 2 + 5e-10 but not 2 + 2e-9.
                if (Math.Abs(vrp - m_real) <= tol
                    && Math.Abs(vip - m_imag) <= tol)
                {
                    return true;
                }
            }
            //  If the numbers are not infinity and NaN we can compare them.
            return false;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool eval(string theStr)
        {
            // string.Equals(string) is an ordinal comparison, so strings must match character for
            // character, case included. evalElem only calls this when m_str is set.
            return m_str.Equals(theStr);
        }
    }

    /// <summary>
    /// Returns true for a dim mismatch or for an element whose parts fail Module1.kn. It returns
    /// false only when both differences are within the tolerance.
    /// </summary>
    class neq_pred : comparison_pred
    {
        public neq_pred(object z, double tol)
            : base(z, tol)
        {
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool eval(NumVal theNum)
        {
            double vrp, vip;
            double tol;

            const bool noemsg = true;

            //  Dims have to match
            if (Dim.Eq_b(theNum.m_dim, m_tdim) != noemsg)
                return true;

            vrp = theNum.Data.rp;
            vip = theNum.Data.ip;

            //  Can't compare infinities and NaNs
            if (Module1.kn(vrp) && Module1.kn(vip))
            {
                //  Within tolerance
                tol = m_tol;

                //  This weird order is to get the check for infinities and NaNs right
                if (!(Math.Abs(vrp - m_real) > tol) && !(Math.Abs(vip - m_imag) > tol))
                {
                    return false;
                }
            }

            //  If the numbers are not infinity and NaN we can compare them.
            return true;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool eval(string theStr)
        {
            // Any string that is not ordinally equal to the target counts as not equal.
            return (!m_str.Equals(theStr));
        }
    }

    /// <summary>
    /// Only real parts are compared, so 2 + 7i matches a target of 2 when the dims agree and the
    /// tolerance allows it.
    /// </summary>
    class eq_ignoreIp_pred : comparison_pred
    {
        public eq_ignoreIp_pred(double rp, Dim dim, double tol)
            : base(rp, dim, tol)
        {
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool eval(NumVal theNum)
        {
            double vrp;
            double tol;

            const bool noemsg = true;

            //  Dims have to match
            if (Dim.Eq_b(theNum.m_dim, m_tdim) != noemsg)
                return false;

            vrp = theNum.Data.rp;

            //  Can't compare infinities and NaNs
            if (Module1.kn(vrp))
            {
                //  Within tolerance
                tol = m_tol;
                // The real difference must be within m_tol, bound included; the imaginary part is
                // never read.
                if (Math.Abs(vrp - m_real) <= tol)
                {
                    return true;
                }
            }
            //  If the numbers are not infinity and NaN we can compare them.
            return false;
        }
    };


};
