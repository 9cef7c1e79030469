/*
 * Validates and routes numeric operations that take three arguments (a few forms take four), each
 * either a scalar NumVal or a MatVal. ju checks every argument for nesting and for type, then
 * picks qa, qb, qc or qd depending on which single position, if any, holds a matrix. The scalar
 * wrappers allocate a fresh NumVal, let a helper fill its Data from the inputs' Data, and raise
 * "floating point error" when the result's rp or ip is infinite. The matrix wrappers accept only a
 * one-column matrix and report that matrix's own argument position otherwise, then return the
 * helper's MatVal as is. The small uint methods either report "must be a scalar or a vector" for a
 * given position or return that position unchanged.
 */
using Lorrevex;

internal partial class Module1
{
    /// <summary>
    /// Takes plain objects, and each `as` cast yields null for anything that is not the requested
    /// type, including a null argument. So a null or non-numeric argument ends in the "must be a
    /// scalar or a matrix" report for its position.
    /// </summary>
    internal static object ju(object argA, object argB, object argC) {
        NumVal a = argA as NumVal;
        NumVal b = argB as NumVal;
        NumVal c = argC as NumVal;
        // matA, matB and matC stay null for any argument already recognised as a NumVal. Later
        // tests can then tell three cases apart for every position: scalar, matrix, or neither.
        MatVal matC, matB, matA = null;
        matB = null;
        matC = null;
        // All three nesting checks run before any type check. A nested matrix in position 3 is
        // therefore reported ahead of, for example, a string in position 1.
        if (a == null) {
            matA = argA as MatVal;
            // A matrix whose HasPtrs is set is refused, and the report carries the 1-based
            // argument position, here 1.
            if (matA != null && matA.HasPtrs) {
                ft("may not be nested", 1);
            }
        }
        if (b == null) {
            matB = argB as MatVal;
            if (matB != null && matB.HasPtrs) {
                ft("may not be nested", 2);
            }
        }
        if (c == null) {
            matC = argC as MatVal;
            if (matC != null && matC.HasPtrs) {
                ft("may not be nested", 3);
            }
        }
        // An argument that is neither a NumVal nor a MatVal is reported by its position, 1 to 3,
        // in argument order.
        if (a == null && matA == null) {
            ft("must be a scalar or a matrix", 1);
        }
        if (b == null && matB == null) {
            ft("must be a scalar or a matrix", 2);
        }
        if (c == null && matC == null) {
            ft("must be a scalar or a matrix", 3);
        }
        // Dispatch allows at most one matrix. All scalars go to qa, a matrix first goes to qb, a
        // matrix second goes to qc, and a matrix third goes to qd.
        if (a != null && b != null && c != null) {
            return qa(a, b, c);
        }
        else if (matA != null && b != null && c != null) {
            return qb(matA, b, c);
        }
        else if (a != null) {
            if (matB != null && c != null) {
                return qc(a, matB, c);
            }
            else if (b != null && matC != null) {
                return qd(a, b, matC);
            }
        }
        // Any remaining mix ends here, such as matrices in positions 1 and 2, or all three
        // matrices. uint.MaxValue is passed where the other reports pass a position, so this
        // report names no single argument.
        ft("illegal context", uint.MaxValue);
        return null;
    }
    /// <summary>
    /// Fixed-position form of the shape report, always naming the first argument.
    /// </summary>
    internal static void jv() {
        ft("must be a scalar or a vector", 1);
    }

    /// <summary>
    /// From here on the methods come in pairs: a void one that reports "must be a scalar or a
    /// vector" for the position i it receives, and a uint one that returns i unchanged. Every pair
    /// has these same two bodies and differs only by name.
    /// </summary>
    internal static void jw(uint i) {
        ft("must be a scalar or a vector", i);
    }

    /// <summary>
    /// Returns its argument untouched with no range check; for example, jx(2) is 2 and jx(0) is 0.
    /// </summary>
    internal static uint jx(uint i) {
        return i;
    }

    internal static void jy(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint jz(uint i) {
        return i;
    }

    internal static void ka(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint kb(uint i) {
        return i;
    }

    internal static void kc(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint kd(uint i) {
        return i;
    }

    internal static void ke(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint kf(uint i) {
        return i;
    }

    internal static void kg(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint kh(uint i) {
        return i;
    }

    internal static void ki(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint kj(uint i) {
        return i;
    }

    internal static void kk(uint i) {
        ft("must be a scalar or a vector", i);
    }

    /// <summary>
    /// Same identity body as jx. Any uint, including uint.MaxValue, comes back as given.
    /// </summary>
    internal static uint kl(uint i) {
        return i;
    }

    internal static void km(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint kn(uint i) {
        return i;
    }

    internal static void ko(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint kp(uint i) {
        return i;
    }

    internal static void kq(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint kr(uint i) {
        return i;
    }

    internal static void ks(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint kt(uint i) {
        return i;
    }

    internal static void ku(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint kv(uint i) {
        return i;
    }

    /// <summary>
    /// Same reporter body as jw: the message is fixed and only the position varies with i.
    /// </summary>
    internal static void kw(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint kx(uint i) {
        return i;
    }

    internal static void ky(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint kz(uint i) {
        return i;
    }

    internal static void la(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint lb(uint i) {
        return i;
    }

    internal static void lc(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint ld(uint i) {
        return i;
    }

    internal static void le(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint lf(uint i) {
        return i;
    }

    internal static void lg(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint lh(uint i) {
        return i;
    }

    internal static void li(uint i) {
        ft("must be a scalar or a vector", i);
    }

    internal static uint lj(uint i) {
        return i;
    }

    internal static void lk(uint i) {
        ft("must be a scalar or a vector", i);
    }

    /// <summary>
    /// Last identity of the run; like the others it performs no check and returns i as is.
    /// </summary>
    internal static uint ll(uint i) {
        return i;
    }

    /// <summary>
    /// The return value is marshalled as a single byte when the call crosses to unmanaged code, as
    /// UnmanagedType.U1 specifies.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool lm(object v, ref Efi.Error.p test, ref NumVal ret) {
        // Succeeds only for a NumVal, and ret then refers to the same object as v, not a copy. For
        // a MatVal, null or any other object it returns false, and ret keeps whatever the caller
        // passed in.
        NumVal a = v as NumVal;
        if (a == null) return false;
        ret = a;
        return true;
    }

    /// <summary>
    /// ret0 is a new object, so the helper writes its result into storage that none of the inputs
    /// share. The inputs' Data fields are passed by ref, so any write made through them lands in
    /// the caller's objects.
    /// </summary>
    internal static NumVal lo(NumVal z1, NumVal z2, NumVal z3) {
        NumVal ret0 = new NumVal();
        ih(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        // Only infinities are tested, so a NaN in rp or ip passes and is returned. If the helper
        // leaves rp at positive infinity, for example, Raise is called with "floating point
        // error".
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    /// <summary>
    /// The matrix must be a single column. A 3x1 matrix passes, while a 1x3 matrix has m_cols 3 and
    /// is reported at position 1, its place in the argument list.
    /// </summary>
    internal static MatVal lp(MatVal a, NumVal z1, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        // Scalars are handed over as their Data by ref and the matrix as the object. The helper's
        // MatVal is returned without the infinity test that the scalar forms apply.
        return wv(a,ref z1.Data,ref z2.Data);
    }

    /// <summary>
    /// Matrix in the middle slot, so a failed column check names position 2.
    /// </summary>
    internal static MatVal lq(NumVal z1, MatVal a, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",2);
        return ww(ref z1.Data,a,ref z2.Data);
    }

    /// <summary>
    /// Matrix last, so a wrong shape reports position 3. The helper receives the arguments in the
    /// same order, scalars first.
    /// </summary>
    internal static MatVal lr(NumVal z1, NumVal z2, MatVal a) {
        if (a.Data.m_cols != 1) ft("must be vector",3);
        return wx(ref z1.Data,ref z2.Data,a);
    }

    /// <summary>
    /// Same pattern as lo, with id as the helper: a fresh result, then the infinity check on both
    /// rp and ip.
    /// </summary>
    internal static NumVal ls(NumVal z1, NumVal z2, NumVal z3) {
        NumVal ret0 = new NumVal();
        id(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    /// <summary>
    /// Only m_cols is examined, so any row count passes as long as there is exactly one column.
    /// </summary>
    internal static MatVal lt(MatVal a, NumVal z1, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return wy(a,ref z1.Data,ref z2.Data);
    }

    internal static MatVal lu(NumVal z1, MatVal a, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",2);
        return wz(ref z1.Data,a,ref z2.Data);
    }

    internal static MatVal lv(NumVal z1, NumVal z2, MatVal a) {
        if (a.Data.m_cols != 1) ft("must be vector",3);
        return xa(ref z1.Data,ref z2.Data,a);
    }

    /// <summary>
    /// Scalar form with ic as the helper; the three inputs keep their order when passed by ref.
    /// </summary>
    internal static NumVal lw(NumVal z1, NumVal z2, NumVal z3) {
        NumVal ret0 = new NumVal();
        ic(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    /// <summary>
    /// Column check at position 1, then the matrix and both scalars' Data go to xb.
    /// </summary>
    internal static MatVal lx(MatVal a, NumVal z1, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return xb(a,ref z1.Data,ref z2.Data);
    }

    internal static MatVal ly(NumVal z1, MatVal a, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",2);
        return xc(ref z1.Data,a,ref z2.Data);
    }

    internal static MatVal lz(NumVal z1, NumVal z2, MatVal a) {
        if (a.Data.m_cols != 1) ft("must be vector",3);
        return xd(ref z1.Data,ref z2.Data,a);
    }

    /// <summary>
    /// Scalar form over ib; the result object is new on every call, so results from repeated calls
    /// never alias one another.
    /// </summary>
    internal static NumVal ma(NumVal z1, NumVal z2, NumVal z3) {
        NumVal ret0 = new NumVal();
        ib(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    /// <summary>
    /// A two-column matrix has m_cols 2 and is reported at position 1 before xe is reached.
    /// </summary>
    internal static MatVal mb(MatVal a, NumVal z1, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return xe(a,ref z1.Data,ref z2.Data);
    }

    internal static MatVal mc(NumVal z1, MatVal a, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",2);
        return xf(ref z1.Data,a,ref z2.Data);
    }

    internal static MatVal md(NumVal z1, NumVal z2, MatVal a) {
        if (a.Data.m_cols != 1) ft("must be vector",3);
        return xg(ref z1.Data,ref z2.Data,a);
    }

    /// <summary>
    /// Scalar form over ia with the same rp/ip infinity guard.
    /// </summary>
    internal static NumVal me(NumVal z1, NumVal z2, NumVal z3) {
        NumVal ret0 = new NumVal();
        ia(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    internal static MatVal mf(MatVal a, NumVal z1, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return xh(a,ref z1.Data,ref z2.Data);
    }

    internal static MatVal mg(NumVal z1, MatVal a, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",2);
        return xi(ref z1.Data,a,ref z2.Data);
    }

    internal static MatVal mh(NumVal z1, NumVal z2, MatVal a) {
        if (a.Data.m_cols != 1) ft("must be vector",3);
        return xj(ref z1.Data,ref z2.Data,a);
    }

    /// <summary>
    /// Four-scalar form: hz receives the result and four inputs, and the same infinity test applies
    /// to its output.
    /// </summary>
    internal static NumVal mi(NumVal z1, NumVal z2, NumVal z3, NumVal z4) {
        NumVal ret0 = new NumVal();
        hz(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data, ref z4.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    /// <summary>
    /// Matrix first of four arguments, so a shape error names position 1, and the three scalars
    /// follow it into xk.
    /// </summary>
    internal static MatVal mj(MatVal a, NumVal z1, NumVal z2, NumVal z3) {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return xk(a,ref z1.Data,ref z2.Data,ref z3.Data);
    }

    /// <summary>
    /// Matrix in the fourth slot, so a non-column matrix is reported at position 4, not 3.
    /// </summary>
    internal static MatVal mk(NumVal z1, NumVal z2, NumVal z3, MatVal a) {
        if (a.Data.m_cols != 1) ft("must be vector",4);
        return xl(ref z1.Data,ref z2.Data,ref z3.Data,a);
    }

    /// <summary>
    /// Scalar form over hw; an infinite ip alone is enough to trigger the error, even when rp is
    /// finite.
    /// </summary>
    internal static NumVal ml(NumVal z1, NumVal z2, NumVal z3) {
        NumVal ret0 = new NumVal();
        hw(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    /// <summary>
    /// The column test happens before xm is called, so xm is reached only after that check.
    /// </summary>
    internal static MatVal mm(MatVal a, NumVal z1, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return xm(a,ref z1.Data,ref z2.Data);
    }

    internal static MatVal mn(NumVal z1, MatVal a, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",2);
        return xn(ref z1.Data,a,ref z2.Data);
    }

    internal static MatVal mo(NumVal z1, NumVal z2, MatVal a) {
        if (a.Data.m_cols != 1) ft("must be vector",3);
        return xo(ref z1.Data,ref z2.Data,a);
    }

    /// <summary>
    /// Scalar form over ht, built like the others in this group.
    /// </summary>
    internal static NumVal mp(NumVal z1, NumVal z2, NumVal z3) {
        NumVal ret0 = new NumVal();
        ht(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    internal static MatVal mq(MatVal a, NumVal z1, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return xp(a,ref z1.Data,ref z2.Data);
    }

    internal static MatVal mr(NumVal z1, MatVal a, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",2);
        return xq(ref z1.Data,a,ref z2.Data);
    }

    internal static MatVal ms(NumVal z1, NumVal z2, MatVal a) {
        if (a.Data.m_cols != 1) ft("must be vector",3);
        return xr(ref z1.Data,ref z2.Data,a);
    }

    /// <summary>
    /// Scalar form over hs; the inputs are read through ref and are not replaced by this wrapper.
    /// </summary>
    internal static NumVal mt(NumVal z1, NumVal z2, NumVal z3) {
        NumVal ret0 = new NumVal();
        hs(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    internal static MatVal mu(MatVal a, NumVal z1, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return xs(a,ref z1.Data,ref z2.Data);
    }

    internal static MatVal mv(NumVal z1, MatVal a, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",2);
        return xt(ref z1.Data,a,ref z2.Data);
    }

    internal static MatVal mw(NumVal z1, NumVal z2, MatVal a) {
        if (a.Data.m_cols != 1) ft("must be vector",3);
        return xu(ref z1.Data,ref z2.Data,a);
    }

    /// <summary>
    /// Scalar form over hr, with the same rp/ip infinity guard.
    /// </summary>
    internal static NumVal my(NumVal z1, NumVal z2, NumVal z3) {
        NumVal ret0 = new NumVal();
        hr(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    internal static MatVal mz(MatVal a, NumVal z1, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return xv(a,ref z1.Data,ref z2.Data);
    }

    internal static MatVal na(NumVal z1, MatVal a, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",2);
        return xw(ref z1.Data,a,ref z2.Data);
    }

    internal static MatVal nb(NumVal z1, NumVal z2, MatVal a) {
        if (a.Data.m_cols != 1) ft("must be vector",3);
        return xx(ref z1.Data,ref z2.Data,a);
    }

    /// <summary>
    /// Scalar form over hp. A result of (1, infinity) raises the error because ip is infinite.
    /// </summary>
    internal static NumVal nc(NumVal z1, NumVal z2, NumVal z3) {
        NumVal ret0 = new NumVal();
        hp(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    internal static MatVal nd(MatVal a, NumVal z1, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return xy(a,ref z1.Data,ref z2.Data);
    }

    internal static MatVal ne(NumVal z1, MatVal a, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",2);
        return xz(ref z1.Data,a,ref z2.Data);
    }

    /// <summary>
    /// Matrix in position 3; the report position matches the parameter order (z1, z2, a).
    /// </summary>
    internal static MatVal nf(NumVal z1, NumVal z2, MatVal a)
    {
        if (a.Data.m_cols != 1) ft("must be vector",3);
        return ya(ref z1.Data,ref z2.Data,a);
    }

    /// <summary>
    /// Scalar form over hm, with the same guard before returning.
    /// </summary>
    internal static NumVal ng(NumVal z1, NumVal z2, NumVal z3) {
        NumVal ret0 = new NumVal();
        hm(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    internal static MatVal nh(MatVal a, NumVal z1, NumVal z2)
    {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return yb(a,ref z1.Data,ref z2.Data);
    }

    internal static MatVal ni(NumVal z1, MatVal a, NumVal z2)
    {
        if (a.Data.m_cols != 1) ft("must be vector",2);
        return yc(ref z1.Data,a,ref z2.Data);
    }

    internal static MatVal nj(NumVal z1, NumVal z2, MatVal a)
    {
        if (a.Data.m_cols != 1) ft("must be vector",3);
        return yd(ref z1.Data,ref z2.Data,a);
    }

    /// <summary>
    /// Scalar form over hk's neighbour hl; the error is raised from the result fields, never from
    /// the inputs.
    /// </summary>
    internal static NumVal nk(NumVal z1, NumVal z2, NumVal z3) {
        NumVal ret0 = new NumVal();
        hl(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    internal static MatVal nl(MatVal a, NumVal z1, NumVal z2)
    {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return ye(a,ref z1.Data,ref z2.Data);
    }

    internal static MatVal nm(NumVal z1, MatVal a, NumVal z2)
    {
        if (a.Data.m_cols != 1) ft("must be vector",2);
        return yf(ref z1.Data,a,ref z2.Data);
    }

    internal static MatVal nn(NumVal z1, NumVal z2, MatVal a)
    {
        if (a.Data.m_cols != 1) ft("must be vector",3);
        return yg(ref z1.Data,ref z2.Data,a);
    }

    /// <summary>
    /// Scalar form over hk.
    /// </summary>
    internal static NumVal no(NumVal z1, NumVal z2, NumVal z3) {
        NumVal ret0 = new NumVal();
        hk(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    internal static MatVal np(MatVal a, NumVal z1, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return yh(a,ref z1.Data,ref z2.Data);
    }

    internal static MatVal nq(NumVal z1, MatVal a, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",2);
        return yi(ref z1.Data,a,ref z2.Data);
    }

    internal static MatVal nr(NumVal z1, NumVal z2, MatVal a) {
        if (a.Data.m_cols != 1) ft("must be vector",3);
        return yj(ref z1.Data,ref z2.Data,a);
    }

    /// <summary>
    /// Scalar form over hj; the guard examines only the freshly filled result.
    /// </summary>
    internal static NumVal ns(NumVal z1, NumVal z2, NumVal z3) {
        NumVal ret0 = new NumVal();
        hj(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    internal static MatVal nt(MatVal a, NumVal z1, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return yk(a,ref z1.Data,ref z2.Data);
    }

    internal static MatVal nu(NumVal z1, MatVal a, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",2);
        return yl(ref z1.Data,a,ref z2.Data);
    }

    internal static MatVal nv(NumVal z1, NumVal z2, MatVal a) {
        if (a.Data.m_cols != 1) ft("must be vector",3);
        return ym(ref z1.Data,ref z2.Data,a);
    }

    /// <summary>
    /// Second four-scalar form, over hi; all four inputs go by ref, and the result is guarded for
    /// infinities like the three-input forms.
    /// </summary>
    internal static NumVal nw(NumVal z1, NumVal z2, NumVal z3, NumVal z4) {
        NumVal ret0 = new NumVal();
        hi(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data, ref z4.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    /// <summary>
    /// Matrix first of four, so a 2x2 matrix fails here with position 1.
    /// </summary>
    internal static MatVal nx(MatVal a, NumVal z1, NumVal z2, NumVal z3) {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return yn(a,ref z1.Data,ref z2.Data,ref z3.Data);
    }

    /// <summary>
    /// Matrix last of four; a failed check names position 4, matching mk.
    /// </summary>
    internal static MatVal ny(NumVal z1, NumVal z2, NumVal z3, MatVal a) {
        if (a.Data.m_cols != 1) ft("must be vector",4);
        return yo(ref z1.Data,ref z2.Data,ref z3.Data,a);
    }

    /// <summary>
    /// Scalar form over hf.
    /// </summary>
    internal static NumVal nz(NumVal z1, NumVal z2, NumVal z3) {
        NumVal ret0 = new NumVal();
        hf(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    internal static MatVal oa(MatVal a, NumVal z1, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return yp(a,ref z1.Data,ref z2.Data);
    }

    internal static MatVal ob(NumVal z1, MatVal a, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",2);
        return yq(ref z1.Data,a,ref z2.Data);
    }

    internal static MatVal oc(NumVal z1, NumVal z2, MatVal a) {
        if (a.Data.m_cols != 1) ft("must be vector",3);
        return yr(ref z1.Data,ref z2.Data,a);
    }

    /// <summary>
    /// Scalar form over hc, unchanged in shape from lo.
    /// </summary>
    internal static NumVal od(NumVal z1, NumVal z2, NumVal z3) {
        NumVal ret0 = new NumVal();
        hc(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    internal static MatVal oe(MatVal a, NumVal z1, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return ys(a,ref z1.Data,ref z2.Data);
    }

    internal static MatVal of(NumVal z1, MatVal a, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",2);
        return yt(ref z1.Data,a,ref z2.Data);
    }

    internal static MatVal og(NumVal z1, NumVal z2, MatVal a) {
        if (a.Data.m_cols != 1) ft("must be vector",3);
        return yu(ref z1.Data,ref z2.Data,a);
    }

    /// <summary>
    /// Scalar form over hb; a finite rp and ip let the new NumVal be returned.
    /// </summary>
    internal static NumVal oh(NumVal z1, NumVal z2, NumVal z3) {
        NumVal ret0 = new NumVal();
        hb(ref ret0.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        if (double.IsInfinity(ret0.Data.rp) || double.IsInfinity(ret0.Data.ip)) Mpl.Run.AppException.Raise("floating point error");
        return ret0;
    }

    /// <summary>
    /// Column check at position 1, then yv builds the result from the matrix and both scalars.
    /// </summary>
    internal static MatVal oi(MatVal a, NumVal z1, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",1);
        return yv(a,ref z1.Data,ref z2.Data);
    }

    internal static MatVal oj(NumVal z1, MatVal a, NumVal z2) {
        if (a.Data.m_cols != 1) ft("must be vector",2);
        return yw(ref z1.Data,a,ref z2.Data);
    }

    /// <summary>
    /// Last of the column-vector wrappers. Like the others it checks only m_cols, so the row count
    /// is not examined here.
    /// </summary>
    internal static MatVal ok(NumVal z1, NumVal z2, MatVal a) {
        if (a.Data.m_cols != 1) ft("must be vector",3);
        return yx(ref z1.Data,ref z2.Data,a);
    }
}
