/*
 * Routes calls to special functions to typed numeric routines in Module1, based on whether each
 * argument is a Lorrevex.NumVal or a Lorrevex.MatVal. Most two-argument methods try NumVal before
 * MatVal for the first argument, then for the second, and map each of the four type pairs to its
 * own Module1 routine. Gamma, LnGamma and Psi_1 also accept a single argument, and a MatVal there
 * must have exactly one column. Fhyper, Ibeta, Jac and Mhyper do no type checks and pass their raw
 * objects on. The methods share no state and need no call order.
 */
using Mpl;

namespace Efi
{
    /// <summary>
    /// The struct has no fields, and every member is static, so callers use it only as a namespace
    /// for these entry points.
    /// </summary>
    public struct Special
    {
        /// <summary>
        /// Four-way dispatch on argument types: (NumVal, NumVal) goes to dw, (NumVal, MatVal) to
        /// cp, (MatVal, NumVal) to co and (MatVal, MatVal) to dz. A null argument fails every "as"
        /// cast, so it is treated like a value of the wrong type.
        /// </summary>
        public static object Bei(object a, object b)
        {
            Lorrevex.NumVal argNum = a as Lorrevex.NumVal;
            if (argNum != null)
            {
                Lorrevex.NumVal orderNum = b as Lorrevex.NumVal;
                if (orderNum != null) return Module1.dw(argNum, orderNum);
                Lorrevex.MatVal orderMat = b as Lorrevex.MatVal;
                if (orderMat != null) return Module1.cp(argNum, orderMat);
                // The number given to Raise marks the argument in question: 2u here because a
                // matched but b did not. The checks below use 1u when a itself has neither type.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            Lorrevex.MatVal argMat = a as Lorrevex.MatVal;
            if (argMat != null)
            {
                Lorrevex.NumVal orderNum = b as Lorrevex.NumVal;
                if (orderNum != null) return Module1.co(argMat, orderNum);
                Lorrevex.MatVal orderMat = b as Lorrevex.MatVal;
                if (orderMat != null) return Module1.dz(argMat, orderMat);
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            // Reached when a is neither a NumVal nor a MatVal, including when a is null.
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
            // Reached only if Raise returns; it also gives every path through the method a return
            // value.
            return null;
        }

        /// <summary>
        /// Same dispatch shape as Bei, with ea, cr, cq and ed for the four type pairs. Within each
        /// branch the second argument is tested as NumVal before MatVal.
        /// </summary>
        public static object Ber(object a, object b)
        {
            Lorrevex.NumVal argNum = a as Lorrevex.NumVal;
            if (argNum != null)
            {
                Lorrevex.NumVal orderNum = b as Lorrevex.NumVal;
                if (orderNum != null) return Module1.ea(argNum, orderNum);
                Lorrevex.MatVal orderMat = b as Lorrevex.MatVal;
                if (orderMat != null) return Module1.cr(argNum, orderMat);
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            Lorrevex.MatVal argMat = a as Lorrevex.MatVal;
            if (argMat != null)
            {
                Lorrevex.NumVal orderNum = b as Lorrevex.NumVal;
                if (orderNum != null) return Module1.cq(argMat, orderNum);
                Lorrevex.MatVal orderMat = b as Lorrevex.MatVal;
                if (orderMat != null) return Module1.ed(argMat, orderMat);
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
            return null;
        }

        /// <summary>
        /// All four arguments go to ck unchanged and unchecked, so any type or arity rules for them
        /// sit in ck.
        /// </summary>
        public static object Fhyper(object a, object b, object c, object d)
        {
            return Module1.ck(a, b, c, d);
        }

        /// <summary>
        /// A null b selects the one-argument form; otherwise the four-way dispatch below applies.
        /// For example, Gamma(x, null) with x a 3×1 MatVal calls fp, while a 3×2 MatVal is refused
        /// at the column check.
        /// </summary>
        public static object Gamma(object a, object b)
        {
            if (b == null)
            {
                Lorrevex.NumVal singleNum = a as Lorrevex.NumVal;
                if (singleNum != null) return Module1.ee(singleNum);
                Lorrevex.MatVal singleMat = a as Lorrevex.MatVal;
                if (singleMat != null)
                {
                    // Only column vectors pass: a 1×3 row has m_cols equal to 3 and is refused
                    // with code 1u, as is any matrix wider than one column.
                    if (singleMat.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 1u);
                    return Module1.fp(singleMat);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
            }
            // b is known to be non-null from here on, so a MatVal b goes to ct or ei, and anything
            // else triggers code 2u.
            Lorrevex.NumVal argNum = a as Lorrevex.NumVal;
            if (argNum != null)
            {
                Lorrevex.NumVal secondNum = b as Lorrevex.NumVal;
                if (secondNum != null) return Module1.ef(argNum, secondNum);
                Lorrevex.MatVal secondMat = b as Lorrevex.MatVal;
                if (secondMat != null) return Module1.ct(argNum, secondMat);
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            Lorrevex.MatVal argMat = a as Lorrevex.MatVal;
            if (argMat != null)
            {
                Lorrevex.NumVal secondNum = b as Lorrevex.NumVal;
                if (secondNum != null) return Module1.cs(argMat, secondNum);
                Lorrevex.MatVal secondMat = b as Lorrevex.MatVal;
                if (secondMat != null) return Module1.ei(argMat, secondMat);
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
            return null;
        }

        /// <summary>
        /// Follows the Bei pattern using ej, cv, cu and em. Unlike Gamma, a null b is not treated
        /// as a one-argument call and ends in the code 2u branch.
        /// </summary>
        public static object Her(object a, object b)
        {
            Lorrevex.NumVal argNum = a as Lorrevex.NumVal;
            if (argNum != null)
            {
                Lorrevex.NumVal secondNum = b as Lorrevex.NumVal;
                if (secondNum != null) return Module1.ej(argNum, secondNum);
                Lorrevex.MatVal secondMat = b as Lorrevex.MatVal;
                if (secondMat != null) return Module1.cv(argNum, secondMat);
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            Lorrevex.MatVal argMat = a as Lorrevex.MatVal;
            if (argMat != null)
            {
                Lorrevex.NumVal secondNum = b as Lorrevex.NumVal;
                if (secondNum != null) return Module1.cu(argMat, secondNum);
                Lorrevex.MatVal secondMat = b as Lorrevex.MatVal;
                if (secondMat != null) return Module1.em(argMat, secondMat);
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
            return null;
        }

        /// <summary>
        /// The three arguments go to cl with no checks here, so their types are not validated in
        /// this method.
        /// </summary>
        public static object Ibeta(object a, object b, object c)
        {
            return Module1.cl(a, b, c);
        }

        /// <summary>
        /// Four-way dispatch using en, cx, cw and eq. The MatVal paths here do not check the column
        /// count, unlike the single-argument forms.
        /// </summary>
        public static object Igamma(object a, object b)
        {
            Lorrevex.NumVal argNum = a as Lorrevex.NumVal;
            if (argNum != null)
            {
                Lorrevex.NumVal secondNum = b as Lorrevex.NumVal;
                if (secondNum != null) return Module1.en(argNum, secondNum);
                Lorrevex.MatVal secondMat = b as Lorrevex.MatVal;
                if (secondMat != null) return Module1.cx(argNum, secondMat);
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            Lorrevex.MatVal argMat = a as Lorrevex.MatVal;
            if (argMat != null)
            {
                Lorrevex.NumVal secondNum = b as Lorrevex.NumVal;
                if (secondNum != null) return Module1.cw(argMat, secondNum);
                Lorrevex.MatVal secondMat = b as Lorrevex.MatVal;
                if (secondMat != null) return Module1.eq(argMat, secondMat);
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
            return null;
        }

        /// <summary>
        /// Forwards four arguments straight to cm without testing their types.
        /// </summary>
        public static object Jac(object a, object b, object c, object d)
        {
            return Module1.cm(a, b, c, d);
        }

        /// <summary>
        /// Same pairwise dispatch using er, cz, cy and eu, with the same 1u and 2u codes for a bad
        /// first or second argument.
        /// </summary>
        public static object Lag(object a, object b)
        {
            Lorrevex.NumVal argNum = a as Lorrevex.NumVal;
            if (argNum != null)
            {
                Lorrevex.NumVal secondNum = b as Lorrevex.NumVal;
                if (secondNum != null) return Module1.er(argNum, secondNum);
                Lorrevex.MatVal secondMat = b as Lorrevex.MatVal;
                if (secondMat != null) return Module1.cz(argNum, secondMat);
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            Lorrevex.MatVal argMat = a as Lorrevex.MatVal;
            if (argMat != null)
            {
                Lorrevex.NumVal secondNum = b as Lorrevex.NumVal;
                if (secondNum != null) return Module1.cy(argMat, secondNum);
                Lorrevex.MatVal secondMat = b as Lorrevex.MatVal;
                if (secondMat != null) return Module1.eu(argMat, secondMat);
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
            return null;
        }

        /// <summary>
        /// Pairwise dispatch using ev, db, da and ey; a null or unsupported a falls through both
        /// branches to the final Raise.
        /// </summary>
        public static object Leg(object a, object b)
        {
            Lorrevex.NumVal argNum = a as Lorrevex.NumVal;
            if (argNum != null)
            {
                Lorrevex.NumVal secondNum = b as Lorrevex.NumVal;
                if (secondNum != null) return Module1.ev(argNum, secondNum);
                Lorrevex.MatVal secondMat = b as Lorrevex.MatVal;
                if (secondMat != null) return Module1.db(argNum, secondMat);
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            Lorrevex.MatVal argMat = a as Lorrevex.MatVal;
            if (argMat != null)
            {
                Lorrevex.NumVal secondNum = b as Lorrevex.NumVal;
                if (secondNum != null) return Module1.da(argMat, secondNum);
                Lorrevex.MatVal secondMat = b as Lorrevex.MatVal;
                if (secondMat != null) return Module1.ey(argMat, secondMat);
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
            return null;
        }

        /// <summary>
        /// One-argument counterpart to Gamma's single path: a NumVal goes to ez, and a MatVal with
        /// exactly one column goes to gf.
        /// </summary>
        public static object LnGamma(object a)
        {
            Lorrevex.NumVal argNum = a as Lorrevex.NumVal;
            if (argNum != null) return Module1.ez(argNum);
            Lorrevex.MatVal argMat = a as Lorrevex.MatVal;
            if (argMat != null)
            {
                // A MatVal with more than one column is refused before gf is reached, so gf
                // receives only single-column input.
                if (argMat.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 1u);
                return Module1.gf(argMat);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
            return null;
        }

        /// <summary>
        /// Holds the numeric work that Psi delegates to: a scalar goes to fa, and a one-column
        /// MatVal goes to gg.
        /// </summary>
        public static object Psi_1(object a)
        {
            Lorrevex.NumVal argNum = a as Lorrevex.NumVal;
            if (argNum != null) return Module1.fa(argNum);
            Lorrevex.MatVal argMat = a as Lorrevex.MatVal;
            if (argMat != null)
            {
                if (argMat.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 1u);
                return Module1.gg(argMat);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
            return null;
        }

        /// <summary>
        /// Accepts only a one-argument call numerically: a non-null b raises "symbolic operator
        /// only" with code 0u. Psi(x, null) returns the same result as Psi_1(x).
        /// </summary>
        public static object Psi(object a, object b)
        {
            if (b != null) Mpl.Run.AppException.Raise("symbolic operator only", 0u);
            return Psi_1(a);
        }

        /// <summary>
        /// Forwards three arguments to cn without any type dispatch.
        /// </summary>
        public static object Mhyper(object a, object b, object c)
        {
            return Module1.cn(a, b, c);
        }

        /// <summary>
        /// Pairwise dispatch using fb, dd, dc and fe; as elsewhere, the test order means a value
        /// that is a NumVal never reaches the MatVal branch.
        /// </summary>
        public static object Tcheb(object a, object b)
        {
            Lorrevex.NumVal argNum = a as Lorrevex.NumVal;
            if (argNum != null)
            {
                Lorrevex.NumVal secondNum = b as Lorrevex.NumVal;
                if (secondNum != null) return Module1.fb(argNum, secondNum);
                Lorrevex.MatVal secondMat = b as Lorrevex.MatVal;
                if (secondMat != null) return Module1.dd(argNum, secondMat);
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            Lorrevex.MatVal argMat = a as Lorrevex.MatVal;
            if (argMat != null)
            {
                Lorrevex.NumVal secondNum = b as Lorrevex.NumVal;
                if (secondNum != null) return Module1.dc(argMat, secondNum);
                Lorrevex.MatVal secondMat = b as Lorrevex.MatVal;
                if (secondMat != null) return Module1.fe(argMat, secondMat);
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
            return null;
        }

        /// <summary>
        /// Last of the four-way dispatchers, using ff, df, de and fi for the (NumVal, NumVal),
        /// (NumVal, MatVal), (MatVal, NumVal) and (MatVal, MatVal) pairs.
        /// </summary>
        public static object Ucheb(object a, object b)
        {
            Lorrevex.NumVal argNum = a as Lorrevex.NumVal;
            if (argNum != null)
            {
                Lorrevex.NumVal secondNum = b as Lorrevex.NumVal;
                if (secondNum != null) return Module1.ff(argNum, secondNum);
                Lorrevex.MatVal secondMat = b as Lorrevex.MatVal;
                if (secondMat != null) return Module1.df(argNum, secondMat);
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            Lorrevex.MatVal argMat = a as Lorrevex.MatVal;
            if (argMat != null)
            {
                Lorrevex.NumVal secondNum = b as Lorrevex.NumVal;
                if (secondNum != null) return Module1.de(argMat, secondNum);
                Lorrevex.MatVal secondMat = b as Lorrevex.MatVal;
                if (secondMat != null) return Module1.fi(argMat, secondMat);
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
            return null;
        }
    }
}
