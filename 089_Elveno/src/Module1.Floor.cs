/*
 * Implements floor-style numeric helpers and the routing that applies per-element routines across
 * matrices whose cells may be numbers or nested matrices. The unary walkers (uw, uy, vf, vl, wn,
 * wz) visit every cell column by column. Each calls a scalar routine on NumVal cells and a vector
 * routine on MatVal cells, and stores the results in a new matrix of the same shape. Vector
 * routines such as ve and vw check for a single column, then pick a walker or a routine chosen by
 * whether m_iarr is null. Binary routines follow the same pattern: wrappers check vector shape and
 * argument order, dispatchers like wh and wj choose by HasPtrs, m_iarr and the scalar's imaginary
 * part, and pairwise walkers recurse back into the wrappers for nested cells. The double helpers
 * floor with a tolerance of one machine epsilon relative to the value, or floor to a multiple of a
 * step after nudging the input upward.
 */
using System;
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using Lorrevex;

internal partial class Module1
{
    // applies a scalar routine to every element of a nested array
    internal static MatVal uw(MatVal x)
    {
        NumVal v;
        MatVal r;
        int i, j;
        int nr, nc;
        object u;
        System.Object a;
        MatVal res;

        // allocate result
        nr = x.Data.m_rows;
        nc = x.Data.m_cols;
        res = new MatVal(nr, nc);

        // iterate through columns
        for (j = 0; j < nc; j++) {
            // iterate through rows
            for (i = 0; i < nr; i++) {
                // Cells are visited column-major (j outer, i inner). A NumVal cell goes to us and
                // a MatVal cell to ut, and whatever they return is stored at the same (i, j), so
                // res has x's shape even when its cells hold matrices.
                a = x.GetAt(i, j);
                v = a as NumVal;
                if (v != null) {
                    u = us(v);
                }
                else {
                    r = a as MatVal;
                    if (r == null) {
                        // Any other cell type raises with code 1; if Raise returns, the partly
                        // filled res is returned as it stands.
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        return res;
                    }
                    u = ut(r);
                }
                res.SetAt(i, j, u);
            }
        }

        return res;
    }
    // applies a scalar routine to every element of a nested array
    internal static MatVal uy(MatVal x)
    {
        NumVal v;
        MatVal r;
        int i, j;
        int nr, nc;
        object u;
        System.Object a;
        MatVal res;

        // allocate result
        nr = x.Data.m_rows;
        nc = x.Data.m_cols;
        res = new MatVal(nr, nc);

        // iterate through columns
        for (j = 0; j < nc; j++) {
            // iterate through rows
            for (i = 0; i < nr; i++) {
                // Same walk as uw, with uu for numeric cells and uv for nested ones.
                a = x.GetAt(i, j);
                v = a as NumVal;
                if (v != null) {
                    u = uu(v);
                }
                else {
                    r = a as MatVal;
                    if (r == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        return res;
                    }
                    u = uv(r);
                }
                res.SetAt(i, j, u);
            }
        }

        return res;
    }
    internal static MatVal ve(MatVal mx)
    {
        // Only single-column matrices are accepted; the check runs before any dispatch.
        if (mx.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 1);

        // Vectors holding nested cells go to vf, which calls back into ve for each nested cell, so
        // any depth of nesting is covered by this ve/vf recursion. Flat vectors go to vh when
        // m_iarr is null and to vg otherwise.
        if (mx.HasPtrs)
            return vf(mx);
        if (mx.m_iarr == null)
            return vh(mx);
        return vg(mx);
    }
    // applies a scalar routine to every element of a nested array
    internal static MatVal vf(MatVal x)
    {
        NumVal v;
        MatVal r;
        int i, j;
        int nr, nc;
        object u;
        System.Object a;
        MatVal res;

        // allocate result
        nr = x.Data.m_rows;
        nc = x.Data.m_cols;
        res = new MatVal(nr, nc);

        // iterate through columns
        for (j = 0; j < nc; j++) {
            // iterate through rows
            for (i = 0; i < nr; i++) {
                // Mirror of uw using vd for numbers and ve for nested cells; ve rejects nested
                // cells that are not single columns.
                a = x.GetAt(i, j);
                v = a as NumVal;
                if (v != null) {
                    u = vd(v);
                }
                else {
                    r = a as MatVal;
                    if (r == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        return res;
                    }
                    u = ve(r);
                }
                res.SetAt(i, j, u);
            }
        }

        return res;
    }
    internal static MatVal vk(MatVal mx)
    {
        // Same column check and three-way split as ve, routing to vl, vn or vm.
        if (mx.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 1);

        // Pointer-holding vectors go to vl, which calls vk again for each nested cell.
        if (mx.HasPtrs)
            return vl(mx);
        if (mx.m_iarr == null)
            return vn(mx);
        return vm(mx);
    }
    // applies a scalar routine to every element of a nested array
    internal static MatVal vl(MatVal x)
    {
        NumVal v;
        MatVal r;
        int i, j;
        int nr, nc;
        object u;
        System.Object a;
        MatVal res;

        // allocate result
        nr = x.Data.m_rows;
        nc = x.Data.m_cols;
        res = new MatVal(nr, nc);

        // iterate through columns
        for (j = 0; j < nc; j++) {
            // iterate through rows
            for (i = 0; i < nr; i++) {
                // vj handles numeric cells and vk nested ones.
                a = x.GetAt(i, j);
                v = a as NumVal;
                if (v != null) {
                    u = vj(v);
                }
                else {
                    r = a as MatVal;
                    if (r == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        return res;
                    }
                    u = vk(r);
                }
                res.SetAt(i, j, u);
            }
        }

        return res;
    }
    // function to determine if can round safely
    internal static int vo(double a)
    {
        // check for overflow in int
        if (a > 2147483647.0)
            return 2;
        // Return codes: 2 above int.MaxValue, 3 below int.MinValue, 1 when a is not close enough
        // to an integer, 0 otherwise. The range checks run first, so values out of int range get 2
        // or 3 even if they are whole numbers.
        if (a < -2147483648.0)
            return 3;
        // check if abs(a) near to int
        if ((int)Math.Floor(Math.Abs(a)) == 0 && a != 0.0)
            return 1;
        // The test above returns 1 for any nonzero value of magnitude below 1, e.g. 0.5 or -1e-12,
        // so 0 is the only such value accepted. Here a is compared with floor(a + 0.1): a = 2.5
        // gives a gap of 0.5 and returns 1; a = 2.99999999999 gives floor(3.09999999999) = 3 and a
        // gap of 1e-11, so it returns 0.
        if (Math.Abs(a - Math.Floor(a + 0.1)) > 1E-10)
            return 1;

        // ok
        return 0;
    }
    // floor of real and imaginary parts with a relative tolerance
    internal static void mcfloorFuzzy(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
    {
        double rd, id, id1, id2, tol;

        // a.rp is read before res.rp is written and a.ip before res.ip, so the same variable may
        // be passed as both res and a.
        rd = a.rp;
        id = Math.Floor(rd);
        // The tolerance is |x| times machine epsilon (2^-52), so it scales with the value; for x =
        // 0 it is 0 and the plain floor is kept.
        tol = Math.Abs(rd) * 2.220446049250313E-16;
        id1 = id + 1.0;
        // If the next integer up lies within tolerance, x counts as that integer: x =
        // 2.9999999999999996 has tol ≈ 6.7e-16 and a gap of about 4.4e-16, so the result is 3, not
        // 2. Otherwise the integer below the floor is tested the same way.
        if (Math.Abs(id1 - rd) < tol)
            id = id1;
        else {
            id2 = id - 1.0;
            if (Math.Abs(id2 - rd) < tol)
                id = id2;
        }
        res.rp = id;

        // The imaginary part gets the same correction independently; an input with ip = 0 yields
        // res.ip = 0.
        rd = a.ip;
        id = Math.Floor(rd);
        tol = Math.Abs(rd) * 2.220446049250313E-16;
        id1 = id + 1.0;
        if (Math.Abs(id1 - rd) < tol)
            id = id1;
        else {
            id2 = id - 1.0;
            if (Math.Abs(id2 - rd) < tol)
                id = id2;
        }
        res.ip = id;
    }
    // dispatch routine for normal floor vs floorFuzzy
    internal static void mcfloor(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
    {
        // The global strict_comparisons option selects exact Math.Floor on both parts; with it
        // off, mcfloorFuzzy is used, so results just below integers depend on that setting.
        if (Lorrevex.RuntimeOptions.strict_comparisons) {
            res.rp = Math.Floor(a.rp);
            res.ip = Math.Floor(a.ip);
        }
        else
            mcfloorFuzzy(ref res, ref a);
    }
    // floor to a multiple of sig with a fuzzy factor
    internal static double mcFloorFuzzy(double r, double sig)
    {
        // declarations
        double resd, moded;

        // decide on sign of fuzzy
        double fuzzy;
        // Both factors move r upward by about one part in 2^52: a negative r shrinks in magnitude
        // and a non-negative one grows, so a value a rounding error below a multiple of sig tends
        // to land on it.
        if (r < 0.0)
            fuzzy = 0.9999999999999998;
        else
            fuzzy = 1.0000000000000002;

        // compute modulus
        resd = fuzzy * r;
        // C# % keeps the dividend's sign, so a negative remainder is shifted into [0, |sig|)
        // before subtracting. The result is the largest multiple of |sig| not above the nudged
        // value. For r = 7, sig = 3 this gives 6. For r = -7, sig = 3, resd ≈ -6.9999999999999986
        // and the remainder ≈ -1 becomes ≈ 2, giving about -9. The sign of sig is ignored; sig = 0
        // makes the remainder NaN, so the result is NaN.
        moded = resd % Math.Abs(sig);
        if (moded < 0.0)
            moded += Math.Abs(sig);

        // return floor
        return resd - moded;
    }
    internal static double vp(double y)
    {
        // declarations
        double m;
        double a, b, tol;

        m = Math.Floor(y);
        // Same epsilon-relative floor that mcfloorFuzzy applies to one part, for a plain double.
        // It does not consult strict_comparisons, so callers always get the tolerant result.
        tol = Math.Abs(y) * 2.220446049250313E-16;
        a = m + 1.0;
        if (Math.Abs(a - y) < tol)
            m = a;
        else {
            b = m - 1.0;
            if (Math.Abs(b - y) < tol)
                m = b;
        }
        return m;
    }
    internal static double vq(double x, double y)
    {
        // declarations
        double fuzzy, resd, moded;

        // decide on fuzzy factor
        if (x < 0.0)
            fuzzy = 0.9999999999999998;
        else
            fuzzy = 1.0000000000000002;

        // compute modulus
        resd = fuzzy * x;
        // Same computation as mcFloorFuzzy; only |y| matters, so x = 7 with y = -3 still gives 6.
        moded = resd % Math.Abs(y);
        if (moded < 0.0)
            moded += Math.Abs(y);

        return resd - moded;
    }
    internal static MatVal vr(MatVal a, NumVal b)
    {
        // Checks that a is a single column, then passes the pair to wh unchanged.
        if (a.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 1);

        return wh(a, b);
    }
    internal static MatVal vs(NumVal a, MatVal b)
    {
        // The scalar arrives first, but wi is called matrix-first, so wi always gets (matrix,
        // scalar) whichever side the scalar was on.
        if (b.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 2);

        return wi(b, a);
    }
    internal static MatVal vt(MatVal a, NumVal b)
    {
        // Column check, then forwards to wk.
        if (a.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 1);

        return wk(a, b);
    }
    internal static MatVal vu(NumVal a, MatVal b)
    {
        // Scalar-first form of vt's partner: checks b and calls wl with the matrix first.
        if (b.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 2);

        return wl(b, a);
    }
    internal static MatVal vw(MatVal mx)
    {
        // Same column check and split as ve: nested cells go to wn, which calls back here for each
        // of them; a null m_iarr goes to xl, otherwise wo.
        if (mx.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 1);

        if (mx.HasPtrs)
            return wn(mx);
        if (mx.m_iarr == null)
            return xl(mx);
        return wo(mx);
    }
    internal static MatVal vy(MatVal a, NumVal b)
    {
        // Same check and forwarding as vr; wp calls this for a nested cell paired with the scalar,
        // re-entering wh.
        if (a.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 1);

        return wh(a, b);
    }
    internal static MatVal vz(MatVal a, NumVal b)
    {
        // Checks a is a column and forwards (a, b) to wi in that order.
        if (a.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 2);

        return wi(a, b);
    }
    internal static MatVal wa(MatVal a, MatVal b)
    {
        // Both operands must be single columns with equal row counts before wj pairs them; a 3-row
        // and a 4-row vector raise "array size mismatch" with uint.MaxValue as the code.
        if (a.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 1);

        if (b.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 2);

        if (a.Data.m_rows != b.Data.m_rows)
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);

        return wj(a, b);
    }
    internal static MatVal wc(MatVal mx)
    {
        // Column check, then nested cells go to wz, a null m_iarr to xo, and the rest to xa.
        if (mx.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 1);

        if (mx.HasPtrs)
            return wz(mx);
        if (mx.m_iarr == null)
            return xo(mx);
        return xa(mx);
    }
    internal static MatVal we(MatVal a, NumVal b)
    {
        // Column check, then forwards to wk.
        if (a.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 1);

        return wk(a, b);
    }
    internal static MatVal wf(MatVal a, NumVal b)
    {
        // Column check, then forwards (a, b) to wl.
        if (a.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 2);

        return wl(a, b);
    }
    internal static MatVal wg(MatVal a, MatVal b)
    {
        // Same two-column and equal-length checks as wa, then wm pairs the vectors.
        if (a.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 1);

        if (b.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 2);

        if (a.Data.m_rows != b.Data.m_rows)
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);

        return wm(a, b);
    }
    internal static MatVal wh(MatVal a, NumVal b)
    {
        // A matrix with nested cells goes to wp. A flat one with null m_iarr goes to xn when the
        // scalar's imaginary part is exactly 0.0, else to wq; any other flat matrix goes to wr.
        // b.Data is passed by ref, so those routines read the scalar's num_val in place. wh does
        // not check the column count, so its callers do.
        if (a.HasPtrs)
            return wp(a, b);
        if (a.m_iarr == null) {
            if (b.Data.ip == 0.0)
                return xn(a, ref b.Data);
            return wq(a, ref b.Data);
        }
        return wr(a, ref b.Data);
    }
    internal static MatVal wi(MatVal a, NumVal b)
    {
        // Same three-way split as wh, targeting ws, xr, wt and wu.
        if (a.HasPtrs)
            return ws(a, b);
        if (a.m_iarr == null) {
            if (b.Data.ip == 0.0)
                return xr(a, ref b.Data);
            return wt(a, ref b.Data);
        }
        return wu(a, ref b.Data);
    }
    internal static MatVal wj(MatVal a, MatVal b)
    {
        // A nested cell in either operand sends both to wv. Otherwise the four combinations of
        // m_iarr being null on a and b select xm, ww, wx or wy.
        if ((!(a.HasPtrs || b.HasPtrs)))
        {
            if (a.m_iarr == null) {
                if (b.m_iarr == null)
                    return xm(a, b);
                return ww(a, b);
            }
            if (b.m_iarr == null)
                return wx(a, b);
            return wy(a, b);
        }
        return wv(a, b);
    }
    internal static MatVal wk(MatVal a, NumVal b)
    {
        // Same split as wh, targeting xb, xq, xc and xd.
        if (a.HasPtrs)
            return xb(a, b);
        if (a.m_iarr == null) {
            if (b.Data.ip == 0.0)
                return xq(a, ref b.Data);
            return xc(a, ref b.Data);
        }
        return xd(a, ref b.Data);
    }
    internal static MatVal wl(MatVal a, NumVal b)
    {
        // Same split as wh, targeting xe, xs, xf and xg.
        if (a.HasPtrs)
            return xe(a, b);
        if (a.m_iarr == null) {
            if (b.Data.ip == 0.0)
                return xs(a, ref b.Data);
            return xf(a, ref b.Data);
        }
        return xg(a, ref b.Data);
    }
    internal static MatVal wm(MatVal a, MatVal b)
    {
        // Same split as wj, targeting xh for nested operands and xp, xi, xj or xk for flat ones.
        if ((!(a.HasPtrs || b.HasPtrs)))
        {
            if (a.m_iarr == null) {
                if (b.m_iarr == null)
                    return xp(a, b);
                return xi(a, b);
            }
            if (b.m_iarr == null)
                return xj(a, b);
            return xk(a, b);
        }
        return xh(a, b);
    }
    // applies a scalar routine to every element of a nested array
    internal static MatVal wn(MatVal x)
    {
        NumVal v;
        MatVal r;
        int i, j;
        int nr, nc;
        object u;
        System.Object a;
        MatVal res;

        // allocate result
        nr = x.Data.m_rows;
        nc = x.Data.m_cols;
        res = new MatVal(nr, nc);

        // iterate through columns
        for (j = 0; j < nc; j++) {
            // iterate through rows
            for (i = 0; i < nr; i++) {
                // vv handles numeric cells and vw nested ones; vw raises for any nested cell with
                // more than one column.
                a = x.GetAt(i, j);
                v = a as NumVal;
                if (v != null) {
                    u = vv(v);
                }
                else {
                    r = a as MatVal;
                    if (r == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        return res;
                    }
                    u = vw(r);
                }
                res.SetAt(i, j, u);
            }
        }

        return res;
    }
    // element-by-element routine for a nested array and a repeated scalar
    internal static MatVal wp(MatVal a, NumVal b)
    {
        NumVal v;
        NumVal n;
        MatVal r;
        MatVal m;
        int i, j;
        int nr, nc;
        object u;
        System.Object cr;
        // b is held as an object so each cell can run the same NumVal/MatVal tests as the
        // two-array walkers.
        System.Object other = b;
        MatVal res;

        // allocate result
        nr = a.Data.m_rows;
        nc = a.Data.m_cols;
        res = new MatVal(nr, nc);

        // iterate through columns
        for (j = 0; j < nc; j++) {
            // iterate through rows
            for (i = 0; i < nr; i++) {
                // Every cell of a pairs with the same scalar. A numeric cell goes to vx(v, b). A
                // nested cell goes to vy(r, b), which checks the column shape and re-enters wh, so
                // nesting is followed to any depth.
                cr = a.GetAt(i, j);
                v = cr as NumVal;
                if (v != null) {
                    n = other as NumVal;
                    if (n != null) {
                        u = vx(v, n);
                    }
                    else {
                        m = other as MatVal;
                        if (m == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                            return res;
                        }
                        u = vz(m, v);
                    }
                }
                else {
                    r = cr as MatVal;
                    if (r == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        return res;
                    }
                    n = other as NumVal;
                    if (n != null) {
                        u = vy(r, n);
                    }
                    else {
                        m = other as MatVal;
                        if (m == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                            return res;
                        }
                        u = wa(r, m);
                    }
                }
                res.SetAt(i, j, u);
            }
        }

        return res;
    }
    // element-by-element routine for a nested array and a repeated scalar
    internal static MatVal ws(MatVal a, NumVal b)
    {
        NumVal v;
        NumVal n;
        MatVal r;
        MatVal m;
        int i, j;
        int nr, nc;
        object u;
        System.Object cr;
        System.Object other = b;
        MatVal res;

        // allocate result
        nr = a.Data.m_rows;
        nc = a.Data.m_cols;
        res = new MatVal(nr, nc);

        // iterate through columns
        for (j = 0; j < nc; j++) {
            // iterate through rows
            for (i = 0; i < nr; i++) {
                // Like wp but for wi's family: numeric cells use xu, nested cells go through vz,
                // which re-enters wi.
                cr = a.GetAt(i, j);
                v = cr as NumVal;
                if (v != null) {
                    n = other as NumVal;
                    if (n != null) {
                        u = xu(v, n);
                    }
                    else {
                        m = other as MatVal;
                        if (m == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                            return res;
                        }
                        // The column check must happen here, because ya is reached directly rather
                        // than through a checking wrapper.
                        if (m.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                            return res;
                        }
                        u = ya(m, v);
                    }
                }
                else {
                    r = cr as MatVal;
                    if (r == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                        return res;
                    }
                    n = other as NumVal;
                    if (n != null) {
                        u = vz(r, n);
                    }
                    else {
                        m = other as MatVal;
                        if (m == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                            return res;
                        }
                        u = xw(r, m);
                    }
                }
                res.SetAt(i, j, u);
            }
        }

        return res;
    }
    // element-by-element routine for two nested arrays
    internal static MatVal wv(MatVal a, MatVal b)
    {
        NumVal t;
        NumVal n;
        MatVal r;
        MatVal m;
        int i, j;
        int nr, nc;
        object u;
        System.Object cr;
        System.Object cv;
        MatVal res;

        // allocate result
        nr = a.Data.m_rows;
        nc = a.Data.m_cols;
        res = new MatVal(nr, nc);

        // iterate through columns
        for (j = 0; j < nc; j++) {
            // iterate through rows
            for (i = 0; i < nr; i++) {
                // Cells are paired by position, and the loop bounds come from a alone, so b is
                // read at a's (i, j) positions.
                cv = b.GetAt(i, j);
                cr = a.GetAt(i, j);
                t = cr as NumVal;
                // Numeric with numeric uses vx. A numeric a-cell with a vector b-cell calls wi(m,
                // t) with the vector first. A vector a-cell with a numeric b-cell goes to wh, and
                // two vectors go through wa, which also checks that their lengths match.
                if (t != null) {
                    n = cv as NumVal;
                    if (n != null) {
                        u = vx(t, n);
                    }
                    else {
                        m = cv as MatVal;
                        if (m == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                            return res;
                        }
                        if (m.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                            return res;
                        }
                        u = wi(m, t);
                    }
                }
                else {
                    r = cr as MatVal;
                    if (r == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        return res;
                    }
                    n = cv as NumVal;
                    if (n != null) {
                        // wh itself does not test the column count, so the shape is checked here
                        // before calling it.
                        if (r.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 1);
                            return res;
                        }
                        u = wh(r, n);
                    }
                    else {
                        m = cv as MatVal;
                        if (m == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                            return res;
                        }
                        u = wa(r, m);
                    }
                }
                res.SetAt(i, j, u);
            }
        }

        return res;
    }
    // applies a scalar routine to every element of a nested array
    internal static MatVal wz(MatVal x)
    {
        NumVal v;
        MatVal r;
        int i, j;
        int nr, nc;
        object u;
        System.Object a;
        MatVal res;

        // allocate result
        nr = x.Data.m_rows;
        nc = x.Data.m_cols;
        res = new MatVal(nr, nc);

        // iterate through columns
        for (j = 0; j < nc; j++) {
            // iterate through rows
            for (i = 0; i < nr; i++) {
                // wb handles numeric cells and wc nested ones; wc recurses back into wz for deeper
                // nesting.
                a = x.GetAt(i, j);
                v = a as NumVal;
                if (v != null) {
                    u = wb(v);
                }
                else {
                    r = a as MatVal;
                    if (r == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        return res;
                    }
                    u = wc(r);
                }
                res.SetAt(i, j, u);
            }
        }

        return res;
    }
    // element-by-element routine for a nested array and a repeated scalar
    internal static MatVal xb(MatVal a, NumVal b)
    {
        NumVal v;
        NumVal n;
        MatVal r;
        MatVal m;
        int i, j;
        int nr, nc;
        object u;
        System.Object cr;
        System.Object other = b;
        MatVal res;

        // allocate result
        nr = a.Data.m_rows;
        nc = a.Data.m_cols;
        res = new MatVal(nr, nc);

        // iterate through columns
        for (j = 0; j < nc; j++) {
            // iterate through rows
            for (i = 0; i < nr; i++) {
                // Like wp, but numeric cells use wd and nested cells go through we, which
                // re-enters wk.
                cr = a.GetAt(i, j);
                v = cr as NumVal;
                if (v != null) {
                    n = other as NumVal;
                    if (n != null) {
                        u = wd(v, n);
                    }
                    else {
                        m = other as MatVal;
                        if (m == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                            return res;
                        }
                        u = wf(m, v);
                    }
                }
                else {
                    r = cr as MatVal;
                    if (r == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        return res;
                    }
                    n = other as NumVal;
                    if (n != null) {
                        u = we(r, n);
                    }
                    else {
                        m = other as MatVal;
                        if (m == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                            return res;
                        }
                        u = wg(r, m);
                    }
                }
                res.SetAt(i, j, u);
            }
        }

        return res;
    }
    // element-by-element routine for a nested array and a repeated scalar
    internal static MatVal xe(MatVal a, NumVal b)
    {
        NumVal v;
        NumVal n;
        MatVal r;
        MatVal m;
        int i, j;
        int nr, nc;
        object u;
        System.Object cr;
        System.Object other = b;
        MatVal res;

        // allocate result
        nr = a.Data.m_rows;
        nc = a.Data.m_cols;
        res = new MatVal(nr, nc);

        // iterate through columns
        for (j = 0; j < nc; j++) {
            // iterate through rows
            for (i = 0; i < nr; i++) {
                // Like ws, but numeric cells use xx and nested cells go through wf, which
                // re-enters wl; yc is reached only after the column check below.
                cr = a.GetAt(i, j);
                v = cr as NumVal;
                if (v != null) {
                    n = other as NumVal;
                    if (n != null) {
                        u = xx(v, n);
                    }
                    else {
                        m = other as MatVal;
                        if (m == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                            return res;
                        }
                        if (m.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                            return res;
                        }
                        u = yc(m, v);
                    }
                }
                else {
                    r = cr as MatVal;
                    if (r == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                        return res;
                    }
                    n = other as NumVal;
                    if (n != null) {
                        u = wf(r, n);
                    }
                    else {
                        m = other as MatVal;
                        if (m == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                            return res;
                        }
                        u = xz(r, m);
                    }
                }
                res.SetAt(i, j, u);
            }
        }

        return res;
    }
    // element-by-element routine for two nested arrays
    internal static MatVal xh(MatVal a, MatVal b)
    {
        NumVal t;
        NumVal n;
        MatVal r;
        MatVal m;
        int i, j;
        int nr, nc;
        object u;
        System.Object cr;
        System.Object cv;
        MatVal res;

        // allocate result
        nr = a.Data.m_rows;
        nc = a.Data.m_cols;
        res = new MatVal(nr, nc);

        // iterate through columns
        for (j = 0; j < nc; j++) {
            // iterate through rows
            for (i = 0; i < nr; i++) {
                // Same pairing as wv, with wd for two numbers, wl for a numeric a-cell with a
                // vector, wk for a vector with a number, and wg for two vectors.
                cv = b.GetAt(i, j);
                cr = a.GetAt(i, j);
                t = cr as NumVal;
                if (t != null) {
                    n = cv as NumVal;
                    if (n != null) {
                        u = wd(t, n);
                    }
                    else {
                        m = cv as MatVal;
                        if (m == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                            return res;
                        }
                        if (m.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                            return res;
                        }
                        u = wl(m, t);
                    }
                }
                else {
                    r = cr as MatVal;
                    if (r == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        return res;
                    }
                    n = cv as NumVal;
                    if (n != null) {
                        if (r.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 1);
                            return res;
                        }
                        u = wk(r, n);
                    }
                    else {
                        m = cv as MatVal;
                        if (m == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                            return res;
                        }
                        u = wg(r, m);
                    }
                }
                res.SetAt(i, j, u);
            }
        }

        return res;
    }
    internal static double xt(double x, double y)
    {
        // declarations
        double sig;
        double moded, resd, fuzzy;

        // The argument roles are reversed relative to vq: |x| is the step and y is the value
        // floored. So xt(3, 7) is 6 and xt(3, -7) is about -9.
        sig = Math.Abs(x);

        // decide on fuzzy factor
        if (y < 0.0)
            fuzzy = 0.9999999999999998;
        else
            fuzzy = 1.0000000000000002;

        // compute modulus
        resd = fuzzy * y;
        moded = resd % sig;
        if (moded < 0.0)
            moded += sig;

        return resd - moded;
    }
    internal static MatVal xv(MatVal a, NumVal b)
    {
        // Column check, then forwards to ya.
        if (a.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 2);

        return ya(a, b);
    }
    internal static MatVal xw(MatVal a, MatVal b)
    {
        // Both operands must be single columns of equal length before yb pairs them.
        if (a.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 1);

        if (b.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 2);

        if (a.Data.m_rows != b.Data.m_rows)
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);

        return yb(a, b);
    }
    internal static MatVal xy(MatVal a, NumVal b)
    {
        // Column check, then forwards to yc.
        if (a.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 2);

        return yc(a, b);
    }
    internal static MatVal xz(MatVal a, MatVal b)
    {
        // Same two-column and equal-length checks as xw, then yd pairs the vectors.
        if (a.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 1);

        if (b.Data.m_cols != 1)
            Mpl.Run.AppException.Raise("must be vector", 2);

        if (a.Data.m_rows != b.Data.m_rows)
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);

        return yd(a, b);
    }
}
