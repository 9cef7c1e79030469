/*
 * Routes each public entry point to one fixed-arity overload by checking which trailing optional
 * arguments are null. The number at the end of each target name equals the count of arguments it
 * is passed. Every argument and result is typed as object, so nothing is converted or checked
 * here, and the chosen overload gets the values exactly as given. Some entries only tell "all
 * trailing optionals null" from "any one given". Others drop one trailing argument at a time,
 * giving three possible targets.
 */
namespace Efi
{
    public partial struct Wavelets
    {
        /// <summary>
        /// The two-argument form is taken only when both c and f are null; if just one of them is
        /// null, dlfather4 still runs and receives that null.
        /// </summary>
        public static object dlfather(object a, object b, object c, object f)
        {
            if (c == null && f == null)
            {
                return dlfather2(a, b);
            }
            return dlfather4(a, b, c, f);
        }
        /// <summary>
        /// All three of f, i and j must be null to reach dlfather2d3; setting any one of them sends
        /// all six arguments on, nulls included.
        /// </summary>
        public static object dlfather2d(object a, object b, object c, object f, object i, object j)
        {
            if (f == null && i == null && j == null)
            {
                return dlfather2d3(a, b, c);
            }
            return dlfather2d6(a, b, c, f, i, j);
        }
        public static object dlmother(object a, object b, object c, object f)
        {
            if (c == null && f == null)
            {
                return dlmother2(a, b);
            }
            return dlmother4(a, b, c, f);
        }
        /// <summary>
        /// The split is on i, j and m together, so a single non-null trailing argument is enough to
        /// select the seven-argument form.
        /// </summary>
        public static object dlmother2d(object a, object b, object c, object f, object i, object j, object m)
        {
            if (i == null && j == null && m == null)
            {
                return dlmother2d4(a, b, c, f);
            }
            return dlmother2d7(a, b, c, f, i, j, m);
        }
        /// <summary>
        /// Example: with j and m both null the five-argument form runs, and with only m null the
        /// six-argument form runs. A call with j null but m set fails both checks and reaches
        /// dlwavelet7 still carrying the null j.
        /// </summary>
        public static object dlwavelet(object a, object b, object c, object f, object i, object j, object m)
        {
            if (j == null && m == null)
            {
                return dlwavelet5(a, b, c, f, i);
            }
            if (m == null)
            {
                return dlwavelet6(a, b, c, f, i, j);
            }
            return dlwavelet7(a, b, c, f, i, j, m);
        }
        /// <summary>
        /// Trailing arguments drop one at a time: r and t both null give eight arguments, only t
        /// null gives nine, and otherwise all ten pass through.
        /// </summary>
        public static object dlwavelet2d(object a, object b, object c, object f, object i, object j, object m, object n, object r, object t)
        {
            if (r == null && t == null)
            {
                return dlwavelet2d8(a, b, c, f, i, j, m, n);
            }
            if (t == null)
            {
                return dlwavelet2d9(a, b, c, f, i, j, m, n, r);
            }
            return dlwavelet2d10(a, b, c, f, i, j, m, n, r, t);
        }
        /// <summary>
        /// With f null but i set, neither check matches, so dwt5 receives the null f alongside i.
        /// </summary>
        public static object dwt(object a, object b, object c, object f, object i)
        {
            if (f == null && i == null)
            {
                return dwt3(a, b, c);
            }
            if (i == null)
            {
                return dwt4(a, b, c, f);
            }
            return dwt5(a, b, c, f, i);
        }
        /// <summary>
        /// Repeats the dlwavelet split on j and m, so the same argument patterns select the five-,
        /// six- or seven-argument form.
        /// </summary>
        public static object wavelet(object a, object b, object c, object f, object i, object j, object m)
        {
            if (j == null && m == null)
            {
                return wavelet5(a, b, c, f, i);
            }
            if (m == null)
            {
                return wavelet6(a, b, c, f, i, j);
            }
            return wavelet7(a, b, c, f, i, j, m);
        }
        /// <summary>
        /// As with dlfather and mother, the short form is used only when c and f are both null.
        /// </summary>
        public static object father(object a, object b, object c, object f)
        {
            if (c == null && f == null)
            {
                return father2(a, b);
            }
            return father4(a, b, c, f);
        }
        public static object wavelet2d(object a, object b, object c, object f, object i, object j, object m, object n, object r, object t)
        {
            if (r == null && t == null)
            {
                return wavelet2d8(a, b, c, f, i, j, m, n);
            }
            if (t == null)
            {
                return wavelet2d9(a, b, c, f, i, j, m, n, r);
            }
            return wavelet2d10(a, b, c, f, i, j, m, n, r, t);
        }
        public static object father2d(object a, object b, object c, object f, object i, object j)
        {
            if (f == null && i == null && j == null)
            {
                return father2d3(a, b, c);
            }
            return father2d6(a, b, c, f, i, j);
        }
        /// <summary>
        /// Mirrors dwt's dispatch so a forward call and its inverse split the
        /// same optional arguments in the same way.
        /// </summary>
        public static object idwt(object a, object b, object c, object f, object i)
        {
            if (f == null && i == null)
            {
                return idwt3(a, b, c);
            }
            if (i == null)
            {
                return idwt4(a, b, c, f);
            }
            return idwt5(a, b, c, f, i);
        }
        /// <summary>
        /// Follows the same three-way split on f and i as wpt.
        /// </summary>
        public static object iwpt(object a, object b, object c, object f, object i)
        {
            if (f == null && i == null)
            {
                return iwpt3(a, b, c);
            }
            if (i == null)
            {
                return iwpt4(a, b, c, f);
            }
            return iwpt5(a, b, c, f, i);
        }
        public static object mother(object a, object b, object c, object f)
        {
            if (c == null && f == null)
            {
                return mother2(a, b);
            }
            return mother4(a, b, c, f);
        }
        public static object mother2d(object a, object b, object c, object f, object i, object j, object m)
        {
            if (i == null && j == null && m == null)
            {
                return mother2d4(a, b, c, f);
            }
            return mother2d7(a, b, c, f, i, j, m);
        }
        public static object waveterp(object a, object b, object c, object f, object i, object j, object m)
        {
            if (j == null && m == null)
            {
                return waveterp5(a, b, c, f, i);
            }
            if (m == null)
            {
                return waveterp6(a, b, c, f, i, j);
            }
            return waveterp7(a, b, c, f, i, j, m);
        }
        /// <summary>
        /// Here the optional tail is n and r, the last two of nine parameters, so the longest
        /// target takes nine arguments rather than ten.
        /// </summary>
        public static object waveterp2d(object a, object b, object c, object f, object i, object j, object m, object n, object r)
        {
            if (n == null && r == null)
            {
                return waveterp2d7(a, b, c, f, i, j, m);
            }
            if (r == null)
            {
                return waveterp2d8(a, b, c, f, i, j, m, n);
            }
            return waveterp2d9(a, b, c, f, i, j, m, n, r);
        }
        public static object wpt(object a, object b, object c, object f, object i)
        {
            if (f == null && i == null)
            {
                return wpt3(a, b, c);
            }
            if (i == null)
            {
                return wpt4(a, b, c, f);
            }
            return wpt5(a, b, c, f, i);
        }
    }
}
