/*
 * Exposes static entry points that take loosely typed values, test at run time whether each one is
 * a Lorrevex.NumVal or a Lorrevex.MatVal, and pass the cast value to a matching Module1 routine
 * whose result is returned as object. Single-argument methods accept a scalar or a matrix with
 * exactly one column, and each kind goes to its own routine. Two-argument methods choose one of
 * four routines from the scalar/matrix combination of both arguments and make no column check. Any
 * other input, null included, ends in AppException.Raise, given 1u when the first argument is
 * rejected and 2u when the second is. The struct holds no state, so calls are independent and need
 * no order.
 */
using Mpl.Run;
using Elveno;
namespace Elveno {
    /// <summary>
    /// Declares no fields and only static methods, so an instance adds nothing over calling the
    /// methods on the type.
    /// </summary>
    public struct Bessel {
    /// <summary>
    /// A NumVal goes to Module1.fd, and a MatVal goes to Module1.ig once it is confirmed to have
    /// one column. Returning object lets either routine's result pass through without conversion.
    /// </summary>
    public static object EZJ0(object a)
    {
        // A null argument fails both is tests, so it never reaches a cast and ends at the final
        // raise.
        if (a is Lorrevex.NumVal) {
            // This cast cannot fail, because the is test just above matched the same type.
            var a1 = (Lorrevex.NumVal)a;
            return Module1.fd(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            // Only the column count is read: a 5x1 matrix passes, a 1x1 matrix passes and goes to
            // the vector routine rather than the scalar one, a 1x3 row and a 3x2 matrix are
            // rejected, and a matrix with m_cols 0 is rejected too.
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.ig(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        // This return runs only if AppException.Raise returns to the caller. It also gives the
        // compiler a value on the path that ends here.
        return null;
    }
    /// <summary>
    /// Same checks as EZJ0 but with different targets: scalars go to Module1.fe and single-column
    /// matrices go to Module1.ih.
    /// </summary>
    public static object EZJ1(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.fe(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.ih(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Picks one of four Module1 routines from both argument kinds: scalar/scalar to ff,
    /// scalar/matrix to ec, matrix/scalar to eb and matrix/matrix to fi. Matrices are passed on as
    /// they come, with no m_cols check. For example, EZJn(NumVal, MatVal) matches the outer scalar
    /// branch, then the inner matrix branch, and returns Module1.ec's result.
    /// </summary>
    public static object EZJn(object a, object b)
    {
        // The first argument is tested before the second, so when both are invalid the second is
        // never examined and only the 1u error is raised.
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.ff(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.ec(a1, b1);
            }
            // Reached when a is a scalar but b is null or of neither type; 2u points at the second
            // argument.
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.eb(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.fi(a1, b1);
            }
            // Same second-argument rejection as above, reached when the first argument is a
            // matrix.
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        // Reached only when the first argument is null or neither NumVal nor MatVal, whatever the
        // second argument is.
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Same four-way dispatch as EZJn: scalar/scalar to fj, scalar/matrix to ee, matrix/scalar to
    /// ed and matrix/matrix to fm. Swapping a scalar and a matrix between the arguments changes
    /// which routine runs, so argument order matters.
    /// </summary>
    public static object ZJn(object a, object b)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.fj(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.ee(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.ed(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.fm(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// A scalar goes to Module1.fn. A matrix must have exactly one column before it goes to
    /// Module1.iq, so a 4x1 input is accepted and a 4x2 input raises "must be vector".
    /// </summary>
    public static object ZJ0(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.fn(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.iq(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.fo and single-column matrices to Module1.ir. A MatVal with zero
    /// columns fails the m_cols test like any multi-column one.
    /// </summary>
    public static object ZJ1(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.fo(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.ir(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.fp and column vectors to Module1.it. Any other runtime type, null
    /// included, is rejected as the first argument.
    /// </summary>
    public static object EZY0(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.fp(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.it(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.fq and column vectors to Module1.iu. The column check runs before the
    /// call, so Module1.iu is reached with m_cols equal to 1 whenever Raise throws.
    /// </summary>
    public static object EZY1(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.fq(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.iu(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Four-way dispatch: scalar/scalar to fr, scalar/matrix to eg, matrix/scalar to ef,
    /// matrix/matrix to fu. Unlike the one-argument methods, no column count is checked here, so
    /// shape handling is left to the called routine.
    /// </summary>
    public static object EZYn(object a, object b)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.fr(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.eg(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.ef(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.fu(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Dispatches to fv, ei, eh or fy for scalar/scalar, scalar/matrix, matrix/scalar and
    /// matrix/matrix. A null second argument with a valid first argument is reported with 2u rather
    /// than 1u.
    /// </summary>
    public static object ZYn(object a, object b)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.fv(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.ei(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.eh(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.fy(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.fz and single-column matrices to Module1.jb. A 1x1 MatVal takes the
    /// matrix route even though it holds one number.
    /// </summary>
    public static object ZY0(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.fz(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.jb(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.ga and column vectors to Module1.jc. The NumVal test comes first, but
    /// the two types are checked separately, so the order only decides which is tried first.
    /// </summary>
    public static object ZY1(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.ga(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.jc(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Routes scalar/scalar to gb, scalar/matrix to ek, matrix/scalar to ej and matrix/matrix to
    /// ge. For example, Zjs(MatVal, NumVal) skips the scalar block, enters the matrix block,
    /// matches its first inner test and returns Module1.ej's result.
    /// </summary>
    public static object Zjs(object a, object b)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.gb(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.ek(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.ej(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.ge(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Routes to gf, em, el or gi by the same scalar/matrix combinations. Two matrices of any
    /// shapes go to Module1.gi without a size comparison here.
    /// </summary>
    public static object Zys(object a, object b)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.gf(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.em(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.el(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.gi(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.gj and column vectors to Module1.jj. A row vector such as 1x5 has
    /// m_cols 5 and is rejected, not transposed.
    /// </summary>
    public static object EZI0(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.gj(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.jj(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.gk and single-column matrices to Module1.jk. Rejections of any kind
    /// carry 1u, since there is only one argument.
    /// </summary>
    public static object EZI1(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.gk(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.jk(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Four-way dispatch to gl, eo, en and go for scalar/scalar, scalar/matrix, matrix/scalar and
    /// matrix/matrix. The first argument is never column-checked here, so a 2x2 MatVal is passed to
    /// en or go as is.
    /// </summary>
    public static object EZIn(object a, object b)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.gl(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.eo(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.en(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.go(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Dispatches to gp, eq, ep or gs by argument kinds. An invalid first argument stops the method
    /// before the second argument is looked at.
    /// </summary>
    public static object ZIn(object a, object b)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.gp(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.eq(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.ep(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.gs(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.gt and column vectors to Module1.jr. The returned object is whatever
    /// those routines produce, with no wrapping here.
    /// </summary>
    public static object ZI0(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.gt(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.jr(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.gu and single-column matrices to Module1.js. An empty column, with
    /// m_cols 1 and no rows, still passes the check shown here.
    /// </summary>
    public static object ZI1(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.gu(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.js(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.gv and column vectors to Module1.jt. Adding another accepted value
    /// type would need its own branch before the final raise.
    /// </summary>
    public static object EZK0(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.gv(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.jt(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.gw and single-column matrices to Module1.ju. Input of any other type
    /// raises "must be a scalar or a vector" with 1u.
    /// </summary>
    public static object EZK1(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.gw(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.ju(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Four-way dispatch: scalar/scalar to gx, scalar/matrix to es, matrix/scalar to er,
    /// matrix/matrix to ha. Each mixed case keeps its argument order when calling, so the matrix
    /// stays first in Module1.er and second in Module1.es.
    /// </summary>
    public static object EZKn(object a, object b)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.gx(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.es(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.er(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.ha(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Routes to hb, eu, et or he for scalar/scalar, scalar/matrix, matrix/scalar and
    /// matrix/matrix. No column count is checked for either argument.
    /// </summary>
    public static object ZKn(object a, object b)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.hb(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.eu(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.et(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.he(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.hf and column vectors to Module1.kb. A 3x1 input passes, and a 3x3
    /// input raises "must be vector" with 1u.
    /// </summary>
    public static object ZK0(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.hf(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.kb(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.hg and single-column matrices to Module1.kc, following the same order
    /// of checks as the other one-argument methods.
    /// </summary>
    public static object ZK1(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.hg(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.kc(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Four-way dispatch to hh, ew, ev and hk by the kinds of both arguments. A scalar first
    /// argument paired with a null second argument raises with 2u.
    /// </summary>
    public static object EZH1(object a, object b)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.hh(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.ew(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.ev(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.hk(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Routes scalar/scalar to hl, scalar/matrix to ey, matrix/scalar to ex and matrix/matrix to
    /// ho. As in the other two-argument methods, matrices of any shape are passed on.
    /// </summary>
    public static object ZH1(object a, object b)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.hl(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.ey(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.ex(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.ho(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Dispatches to hp, fa, ez or hs by argument kinds. For example, EZH2(NumVal, NumVal) matches
    /// both outer and inner scalar tests first and returns Module1.hp's result without touching the
    /// matrix branches.
    /// </summary>
    public static object EZH2(object a, object b)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.hp(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.fa(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.ez(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.hs(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Routes to ht, fc, fb or hw for scalar/scalar, scalar/matrix, matrix/scalar and
    /// matrix/matrix. The error for a bad second argument is raised inside whichever first-argument
    /// block matched.
    /// </summary>
    public static object ZH2(object a, object b)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.ht(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.fc(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (b is Lorrevex.NumVal) {
                var b1 = (Lorrevex.NumVal)b;
                return Module1.fb(a1, b1);
            }
            if (b is Lorrevex.MatVal) {
                var b1 = (Lorrevex.MatVal)b;
                return Module1.hw(a1, b1);
            }
            AppException.Raise("must be a scalar or a vector", 2u);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.hx and column vectors to Module1.kp. Null falls past both type tests
    /// to the final raise.
    /// </summary>
    public static object ZAi(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.hx(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.kp(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.hy and single-column matrices to Module1.kq. A MatVal with two or more
    /// columns raises "must be vector".
    /// </summary>
    public static object ZdAi(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.hy(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.kq(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.hz and column vectors to Module1.kr. The column test reads
    /// a1.Data.m_cols, so the row count does not affect acceptance.
    /// </summary>
    public static object EZAi(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.hz(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.kr(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.ia and single-column matrices to Module1.ks. Only NumVal and MatVal
    /// are accepted; any other runtime type raises with 1u.
    /// </summary>
    public static object EZdAi(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.ia(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.ks(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.ib and column vectors to Module1.kt. A 1x1 matrix is treated as a
    /// vector and goes to Module1.kt, not Module1.ib.
    /// </summary>
    public static object ZBi(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.ib(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.kt(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.ic and single-column matrices to Module1.ku. The cast after each is
    /// test only changes the static type, so the routine receives the argument object as passed.
    /// </summary>
    public static object ZdBi(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.ic(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.ku(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.id and column vectors to Module1.kv. A zero-column matrix fails the
    /// m_cols test and is rejected.
    /// </summary>
    public static object EZBi(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.id(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.kv(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    /// <summary>
    /// Scalars go to Module1.ie and single-column matrices to Module1.kw. Like every other method
    /// here, it reads no shared state, so results depend only on the argument and the called
    /// routine.
    /// </summary>
    public static object EZdBi(object a)
    {
        if (a is Lorrevex.NumVal) {
            var a1 = (Lorrevex.NumVal)a;
            return Module1.ie(a1);
        }
        if (a is Lorrevex.MatVal) {
            var a1 = (Lorrevex.MatVal)a;
            if (a1.Data.m_cols != 1)
                AppException.Raise("must be vector", 1u);
            return Module1.kw(a1);
        }
        AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }
    }
}
