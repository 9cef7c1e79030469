using System;

partial class Module1
{
    /// <summary>
    /// Guard in front of rs. A 3x1 a with a 3x1 b passes. A 3x2 a raises with argument 1, and a 3x1
    /// a with a 3x2 b raises with argument 2. sk calls this for cells where a and b both hold
    /// matrices, so a nested pair goes back through rs and, if it holds nested values too, through
    /// sk again.
    /// </summary>
    internal static Lorrevex.MatVal rd(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2);
        }
        // Row counts are compared only after both column checks, so a 3x1 a against a 4x1 b fails
        // here.
        if (a.Data.m_rows != b.Data.m_rows)
        {
            Mpl.Run.AppException.Raise("array size mismatch", 4294967295);
        }
        // When none of the checks raises, rs receives two column vectors of equal length.
        return rs(a, b);
    }
    /// <summary>
    /// Scalar pair operation. The result takes its dimension from b alone. Both real and imaginary
    /// parts are checked for overflow after RegularizedLowerIncompleteGamma fills them.
    /// </summary>
    internal static Lorrevex.NumVal re(Lorrevex.NumVal a, Lorrevex.NumVal b)
    {
        // Only m_dim and Data of the new value are filled in below; Data is written by the numeric
        // routine through its ref argument.
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        // Worked rule: when b's dimension is identity the result stays identity, otherwise it
        // becomes Dim.Id(b's dimension, 2); a's dimension has no part in the result.
        Lorrevex.Dim dim = b.m_dim;
        Lorrevex.Dim dim1 = dim;
        Lorrevex.Dim dim2 = a.m_dim;
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 1);
        }
        if (dim == Lorrevex.Dim.identity)
        {
            dim1 = dim;
        }
        else
        {
            dim1 = Lorrevex.Dim.Id(dim, 2);
        }
        result.m_dim = dim1;
        // a and b are passed by ref to their own Data fields, with a as the first input and b as
        // the second, the same order the walker so uses when it calls re for two scalar cells.
        RegularizedLowerIncompleteGamma(ref result.Data, ref a.Data, ref b.Data);
        // The non-short-circuit | evaluates both tests. A result of rp = +∞ with ip = 0 raises,
        // while a NaN in either part is not infinity and is returned unchanged.
        if (double.IsInfinity(result.Data.ip) | double.IsInfinity(result.Data.rp))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Guard in front of rt, with the same three checks and raise arguments as rd. The walker so
    /// calls it for cells where both a and b hold matrices, so nested pairs recurse through rt and
    /// so.
    /// </summary>
    internal static Lorrevex.MatVal rf(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2);
        }
        if (a.Data.m_rows != b.Data.m_rows)
        {
            Mpl.Run.AppException.Raise("array size mismatch", 4294967295);
        }
        // When no check raises, the two equal-length columns go to rt.
        return rt(a, b);
    }
    /// <summary>
    /// Same steps as re, but the combining routine is LaguerrePolynomial. The result dimension comes from b, and
    /// infinity in either part raises.
    /// </summary>
    internal static Lorrevex.NumVal rg(Lorrevex.NumVal a, Lorrevex.NumVal b)
    {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        // The same dimension rule as re applies: identity stays identity, anything else goes
        // through Dim.Id with 2.
        Lorrevex.Dim dim = b.m_dim;
        Lorrevex.Dim dim1 = dim;
        Lorrevex.Dim dim2 = a.m_dim;
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 1);
        }
        if (dim == Lorrevex.Dim.identity)
        {
            dim1 = dim;
        }
        else
        {
            dim1 = Lorrevex.Dim.Id(dim, 2);
        }
        result.m_dim = dim1;
        // LaguerrePolynomial writes result.Data in place, with a's data as the first input and b's
        // as the second.
        LaguerrePolynomial(ref result.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(result.Data.ip) | double.IsInfinity(result.Data.rp))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Guard in front of ru: both operands must be single-column and have equal row counts before
    /// the pair reaches ru.
    /// </summary>
    internal static Lorrevex.MatVal rh(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2);
        }
        if (a.Data.m_rows != b.Data.m_rows)
        {
            Mpl.Run.AppException.Raise("array size mismatch", 4294967295);
        }
        return ru(a, b);
    }
    /// <summary>
    /// Same steps as re, but the combining routine is LegendrePolynomial.
    /// </summary>
    internal static Lorrevex.NumVal ri(Lorrevex.NumVal a, Lorrevex.NumVal b)
    {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        // The result dimension comes from b; a's dimension is only read.
        Lorrevex.Dim dim = b.m_dim;
        Lorrevex.Dim dim1 = dim;
        Lorrevex.Dim dim2 = a.m_dim;
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 1);
        }
        if (dim == Lorrevex.Dim.identity)
        {
            dim1 = dim;
        }
        else
        {
            dim1 = Lorrevex.Dim.Id(dim, 2);
        }
        result.m_dim = dim1;
        // LegendrePolynomial fills result.Data from a.Data and b.Data in that order. The check
        // after it turns an infinite real or imaginary part into an error, but NaN passes through.
        LegendrePolynomial(ref result.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(result.Data.ip) | double.IsInfinity(result.Data.rp))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Guard in front of rv, with the same column and row checks as rd.
    /// </summary>
    internal static Lorrevex.MatVal rj(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2);
        }
        if (a.Data.m_rows != b.Data.m_rows)
        {
            Mpl.Run.AppException.Raise("array size mismatch", 4294967295);
        }
        return rv(a, b);
    }
    /// <summary>
    /// Same steps as re, but the combining routine is ChebyshevFirstKind.
    /// </summary>
    internal static Lorrevex.NumVal rk(Lorrevex.NumVal a, Lorrevex.NumVal b)
    {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        // b's dimension decides the result: identity stays identity, otherwise Dim.Id(b's
        // dimension, 2).
        Lorrevex.Dim dim = b.m_dim;
        Lorrevex.Dim dim1 = dim;
        Lorrevex.Dim dim2 = a.m_dim;
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 1);
        }
        if (dim == Lorrevex.Dim.identity)
        {
            dim1 = dim;
        }
        else
        {
            dim1 = Lorrevex.Dim.Id(dim, 2);
        }
        result.m_dim = dim1;
        // ChebyshevFirstKind writes its output through the ref to result.Data; the infinity test
        // below reads both parts of that output.
        ChebyshevFirstKind(ref result.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(result.Data.ip) | double.IsInfinity(result.Data.rp))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Guard in front of rw, with the same column and row checks as rd.
    /// </summary>
    internal static Lorrevex.MatVal rl(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2);
        }
        if (a.Data.m_rows != b.Data.m_rows)
        {
            Mpl.Run.AppException.Raise("array size mismatch", 4294967295);
        }
        return rw(a, b);
    }
    /// <summary>
    /// Same steps as re, but the combining routine is ChebyshevSecondKind.
    /// </summary>
    internal static Lorrevex.NumVal rm(Lorrevex.NumVal a, Lorrevex.NumVal b)
    {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        // As in re, only b's dimension reaches the result.
        Lorrevex.Dim dim = b.m_dim;
        Lorrevex.Dim dim1 = dim;
        Lorrevex.Dim dim2 = a.m_dim;
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 1);
        }
        if (dim == Lorrevex.Dim.identity)
        {
            dim1 = dim;
        }
        else
        {
            dim1 = Lorrevex.Dim.Id(dim, 2);
        }
        result.m_dim = dim1;
        // ChebyshevSecondKind fills result.Data from a's then b's data; an infinite part raises
        // and NaN does not.
        ChebyshevSecondKind(ref result.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(result.Data.ip) | double.IsInfinity(result.Data.rp))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Guard in front of rx, with the same column and row checks as rd.
    /// </summary>
    internal static Lorrevex.MatVal rn(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2);
        }
        if (a.Data.m_rows != b.Data.m_rows)
        {
            Mpl.Run.AppException.Raise("array size mismatch", 4294967295);
        }
        return rx(a, b);
    }
    /// <summary>
    /// Dispatcher of the ro family. If either input holds nested values, the pair goes whole to ry,
    /// which returns early, so the dimension step below is skipped for that path. Flat inputs take
    /// their dimension from b and are routed by which of a and b have a null m_iarr.
    /// </summary>
    internal static Lorrevex.MatVal ro(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        Lorrevex.MatVal matv;
        // HasPtrs on either side is enough; a flat a paired with a nested b still takes the
        // cell-by-cell path.
        if (a.HasPtrs || b.HasPtrs)
        {
            return ry(a, b);
        }
        Lorrevex.Dim dim = b.m_dim;
        Lorrevex.Dim dim1 = dim;
        Lorrevex.Dim dim2 = a.m_dim;
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 1);
        }
        if (dim == Lorrevex.Dim.identity)
        {
            dim1 = dim;
        }
        else
        {
            dim1 = Lorrevex.Dim.Id(dim, 2);
        }
        // Four cases: if both m_iarr are null the pair goes to lc, if only a's is null to rz, if
        // only b's is null to sa, and if neither is null to sb.
        if (a.m_iarr == null)
        {
            if (b.m_iarr == null)
            {
                matv = lc(a, b);
            }
            else
            {
                matv = rz(a, b);
            }
        }
        else
        {
            if (b.m_iarr == null)
            {
                matv = sa(a, b);
            }
            else
            {
                matv = sb(a, b);
            }
        }
        // m_dim is assigned after the routine returns, so whatever dimension that routine set is
        // replaced by the one derived from b.
        matv.m_dim = dim1;
        return matv;
    }
    /// <summary>
    /// Dispatcher of the rq family, built like ro. Nested inputs go to sc; flat inputs go to le,
    /// sd, se or sf by the same four m_iarr cases, and the result then receives b's derived
    /// dimension.
    /// </summary>
    internal static Lorrevex.MatVal rq(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        Lorrevex.MatVal matv;
        if (a.HasPtrs || b.HasPtrs)
        {
            return sc(a, b);
        }
        Lorrevex.Dim dim = b.m_dim;
        Lorrevex.Dim dim1 = dim;
        Lorrevex.Dim dim2 = a.m_dim;
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 1);
        }
        if (dim == Lorrevex.Dim.identity)
        {
            dim1 = dim;
        }
        else
        {
            dim1 = Lorrevex.Dim.Id(dim, 2);
        }
        // The mapping is: both null to le, only a null to sd, only b null to se, and neither null
        // to sf.
        if (a.m_iarr == null)
        {
            if (b.m_iarr == null)
            {
                matv = le(a, b);
            }
            else
            {
                matv = sd(a, b);
            }
        }
        else
        {
            if (b.m_iarr == null)
            {
                matv = se(a, b);
            }
            else
            {
                matv = sf(a, b);
            }
        }
        matv.m_dim = dim1;
        return matv;
    }
    /// <summary>
    /// Dispatcher of the rr family, built like ro. Nested inputs go to sg; flat inputs go to lh,
    /// sh, si or sj by the m_iarr cases.
    /// </summary>
    internal static Lorrevex.MatVal rr(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        Lorrevex.MatVal matv;
        if (a.HasPtrs || b.HasPtrs)
        {
            return sg(a, b);
        }
        Lorrevex.Dim dim = b.m_dim;
        Lorrevex.Dim dim1 = dim;
        Lorrevex.Dim dim2 = a.m_dim;
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 1);
        }
        if (dim == Lorrevex.Dim.identity)
        {
            dim1 = dim;
        }
        else
        {
            dim1 = Lorrevex.Dim.Id(dim, 2);
        }
        if (a.m_iarr == null)
        {
            if (b.m_iarr == null)
            {
                matv = lh(a, b);
            }
            else
            {
                matv = sh(a, b);
            }
        }
        else
        {
            if (b.m_iarr == null)
            {
                matv = si(a, b);
            }
            else
            {
                matv = sj(a, b);
            }
        }
        // This overwrite of m_dim happens only on the flat path; sg's result is returned as sg
        // builds it.
        matv.m_dim = dim1;
        return matv;
    }
    /// <summary>
    /// Dispatcher reached from the guard rd. Nested inputs go to sk, whose matrix-pair cells call
    /// rd again, so recursion ends when a level of cells is flat or scalar. Flat inputs go to lj,
    /// sl, sm or sn by the m_iarr cases.
    /// </summary>
    internal static Lorrevex.MatVal rs(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        Lorrevex.MatVal matv;
        if (a.HasPtrs || b.HasPtrs)
        {
            return sk(a, b);
        }
        Lorrevex.Dim dim = b.m_dim;
        Lorrevex.Dim dim1 = dim;
        Lorrevex.Dim dim2 = a.m_dim;
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 1);
        }
        if (dim == Lorrevex.Dim.identity)
        {
            dim1 = dim;
        }
        else
        {
            dim1 = Lorrevex.Dim.Id(dim, 2);
        }
        if (a.m_iarr == null)
        {
            if (b.m_iarr == null)
            {
                matv = lj(a, b);
            }
            else
            {
                matv = sl(a, b);
            }
        }
        else
        {
            if (b.m_iarr == null)
            {
                matv = sm(a, b);
            }
            else
            {
                matv = sn(a, b);
            }
        }
        // The dimension from b is set on whichever of the four routines produced the value.
        matv.m_dim = dim1;
        return matv;
    }
    /// <summary>
    /// Dispatcher reached from rf. Nested inputs go to so, which calls rf for matrix-pair cells and
    /// re for scalar pairs. Flat inputs go to ll, sp, sq or sr by the m_iarr cases.
    /// </summary>
    internal static Lorrevex.MatVal rt(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        Lorrevex.MatVal matv;
        if (a.HasPtrs || b.HasPtrs)
        {
            return so(a, b);
        }
        Lorrevex.Dim dim = b.m_dim;
        Lorrevex.Dim dim1 = dim;
        Lorrevex.Dim dim2 = a.m_dim;
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 1);
        }
        if (dim == Lorrevex.Dim.identity)
        {
            dim1 = dim;
        }
        else
        {
            dim1 = Lorrevex.Dim.Id(dim, 2);
        }
        // The mapping is: both null to ll, only a null to sp, only b null to sq, and neither null
        // to sr.
        if (a.m_iarr == null)
        {
            if (b.m_iarr == null)
            {
                matv = ll(a, b);
            }
            else
            {
                matv = sp(a, b);
            }
        }
        else
        {
            if (b.m_iarr == null)
            {
                matv = sq(a, b);
            }
            else
            {
                matv = sr(a, b);
            }
        }
        matv.m_dim = dim1;
        return matv;
    }
    /// <summary>
    /// Dispatcher reached from rh. Nested inputs go to ss; flat inputs go to ln, st, su or sv by
    /// which m_iarr fields are null.
    /// </summary>
    internal static Lorrevex.MatVal ru(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        Lorrevex.MatVal matv;
        if (a.HasPtrs || b.HasPtrs)
        {
            return ss(a, b);
        }
        Lorrevex.Dim dim = b.m_dim;
        Lorrevex.Dim dim1 = dim;
        Lorrevex.Dim dim2 = a.m_dim;
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 1);
        }
        if (dim == Lorrevex.Dim.identity)
        {
            dim1 = dim;
        }
        else
        {
            dim1 = Lorrevex.Dim.Id(dim, 2);
        }
        if (a.m_iarr == null)
        {
            if (b.m_iarr == null)
            {
                matv = ln(a, b);
            }
            else
            {
                matv = st(a, b);
            }
        }
        else
        {
            if (b.m_iarr == null)
            {
                matv = su(a, b);
            }
            else
            {
                matv = sv(a, b);
            }
        }
        matv.m_dim = dim1;
        return matv;
    }
    /// <summary>
    /// Dispatcher reached from rj. Nested inputs go to sw; flat inputs go to lp, sx, sy or sz by
    /// the m_iarr cases.
    /// </summary>
    internal static Lorrevex.MatVal rv(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        Lorrevex.MatVal matv;
        if (a.HasPtrs || b.HasPtrs)
        {
            return sw(a, b);
        }
        Lorrevex.Dim dim = b.m_dim;
        Lorrevex.Dim dim1 = dim;
        Lorrevex.Dim dim2 = a.m_dim;
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 1);
        }
        if (dim == Lorrevex.Dim.identity)
        {
            dim1 = dim;
        }
        else
        {
            dim1 = Lorrevex.Dim.Id(dim, 2);
        }
        if (a.m_iarr == null)
        {
            if (b.m_iarr == null)
            {
                matv = lp(a, b);
            }
            else
            {
                matv = sx(a, b);
            }
        }
        else
        {
            if (b.m_iarr == null)
            {
                matv = sy(a, b);
            }
            else
            {
                matv = sz(a, b);
            }
        }
        matv.m_dim = dim1;
        return matv;
    }
    /// <summary>
    /// Dispatcher reached from rl. Nested inputs go to ta; flat inputs go to lt, tb, tc or td by
    /// the m_iarr cases.
    /// </summary>
    internal static Lorrevex.MatVal rw(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        Lorrevex.MatVal matv;
        if (a.HasPtrs || b.HasPtrs)
        {
            return ta(a, b);
        }
        Lorrevex.Dim dim = b.m_dim;
        Lorrevex.Dim dim1 = dim;
        Lorrevex.Dim dim2 = a.m_dim;
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 1);
        }
        if (dim == Lorrevex.Dim.identity)
        {
            dim1 = dim;
        }
        else
        {
            dim1 = Lorrevex.Dim.Id(dim, 2);
        }
        if (a.m_iarr == null)
        {
            if (b.m_iarr == null)
            {
                matv = lt(a, b);
            }
            else
            {
                matv = tb(a, b);
            }
        }
        else
        {
            if (b.m_iarr == null)
            {
                matv = tc(a, b);
            }
            else
            {
                matv = td(a, b);
            }
        }
        matv.m_dim = dim1;
        return matv;
    }
    /// <summary>
    /// Dispatcher reached from rn. Nested inputs go to te; flat inputs go to lv, tf, tg or th by
    /// the m_iarr cases, then take b's derived dimension.
    /// </summary>
    internal static Lorrevex.MatVal rx(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        Lorrevex.MatVal matv;
        if (a.HasPtrs || b.HasPtrs)
        {
            return te(a, b);
        }
        Lorrevex.Dim dim = b.m_dim;
        Lorrevex.Dim dim1 = dim;
        Lorrevex.Dim dim2 = a.m_dim;
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 1);
        }
        if (dim == Lorrevex.Dim.identity)
        {
            dim1 = dim;
        }
        else
        {
            dim1 = Lorrevex.Dim.Id(dim, 2);
        }
        if (a.m_iarr == null)
        {
            if (b.m_iarr == null)
            {
                matv = lv(a, b);
            }
            else
            {
                matv = tf(a, b);
            }
        }
        else
        {
            if (b.m_iarr == null)
            {
                matv = tg(a, b);
            }
            else
            {
                matv = th(a, b);
            }
        }
        matv.m_dim = dim1;
        return matv;
    }
    /// <summary>
    /// Cell walker of the ro family. It makes a result with a's row and column counts and visits
    /// every position, columns in the outer loop and rows in the inner one, so a 2x2 a is read as
    /// (0,0), (1,0), (0,1), (1,1). b is indexed with a's counts. The routine is chosen by whether
    /// the a and b cells are scalars or matrices.
    /// </summary>
    internal static Lorrevex.MatVal ry(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int num;
        int num1;
        int datav;
        int mRows;
        object item;
        Lorrevex.NumVal mCols;
        Lorrevex.MatVal cols;
        Lorrevex.NumVal numV;
        Lorrevex.MatVal rows;
        System.Object obj;
        object matv1;
        mRows = a.Data.m_rows;
        datav = a.Data.m_cols;
        Lorrevex.MatVal matv2 = new Lorrevex.MatVal(mRows, datav);
        for (num1 = 0; num1 < datav; num1 = num1 + 1)
        {
            for (num = 0; num < mRows; num = num + 1)
            {
                // Both cells come back as plain objects, and the as-casts below decide which of
                // the four cell-pair cases applies.
                item = b.GetAt(num, num1);
                obj = a.GetAt(num, num1);
                mCols = obj as Lorrevex.NumVal;
                // Scalar a cell: with a scalar b cell the pair goes to qw(a, b); with a matrix b
                // cell, that matrix must be a single column.
                if (mCols != null)
                {
                    numV = item as Lorrevex.NumVal;
                    if (numV == null)
                    {
                        cols = item as Lorrevex.MatVal;
                        if (cols == null)
                        {
                            // A b cell that is neither a scalar nor a matrix raises with argument
                            // 1, while the matching check on an a cell below uses argument 2.
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        if (cols.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        // fk receives the vector first and the scalar second, the reverse of the
                        // cell order.
                        matv1 = fk(cols, mCols);
                    }
                    else
                    {
                        matv1 = qw(mCols, numV);
                    }
                }
                else
                {
                    // Matrix a cell: a matrix b cell goes straight to qx with no column check
                    // here. A scalar b cell needs a single-column a cell and goes to ni(a, b).
                    rows = obj as Lorrevex.MatVal;
                    if (rows == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    }
                    numV = item as Lorrevex.NumVal;
                    if (numV == null)
                    {
                        if (item as Lorrevex.MatVal == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        matv1 = qx(rows, item as Lorrevex.MatVal);
                    }
                    else
                    {
                        if (rows.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        matv1 = ni(rows, numV);
                    }
                }
                // Every branch assigns matv1 before this store, and the stored object is whatever
                // the chosen routine returned.
                matv2.SetAt(num, num1, matv1);
            }
        }
        return matv2;
    }
    /// <summary>
    /// Cell walker of the rq family, with the same walk, order and checks as ry. Two scalars go to
    /// qy, a scalar a with a vector b goes to fn (vector first), two matrices go to qz, and a
    /// vector a with a scalar b goes to nk.
    /// </summary>
    internal static Lorrevex.MatVal sc(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int num;
        int num1;
        int datav;
        int mRows;
        object item;
        Lorrevex.NumVal mCols;
        Lorrevex.MatVal cols;
        Lorrevex.NumVal numV;
        Lorrevex.MatVal rows;
        System.Object obj;
        object matv1;
        mRows = a.Data.m_rows;
        datav = a.Data.m_cols;
        Lorrevex.MatVal matv2 = new Lorrevex.MatVal(mRows, datav);
        for (num1 = 0; num1 < datav; num1 = num1 + 1)
        {
            for (num = 0; num < mRows; num = num + 1)
            {
                item = b.GetAt(num, num1);
                obj = a.GetAt(num, num1);
                mCols = obj as Lorrevex.NumVal;
                if (mCols != null)
                {
                    numV = item as Lorrevex.NumVal;
                    if (numV == null)
                    {
                        cols = item as Lorrevex.MatVal;
                        if (cols == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        if (cols.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        matv1 = fn(cols, mCols);
                    }
                    else
                    {
                        // Scalar-with-scalar cells produce a NumVal here, so the result matrix can
                        // hold a mix of scalars and matrices.
                        matv1 = qy(mCols, numV);
                    }
                }
                else
                {
                    rows = obj as Lorrevex.MatVal;
                    if (rows == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    }
                    numV = item as Lorrevex.NumVal;
                    if (numV == null)
                    {
                        if (item as Lorrevex.MatVal == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // qz gets both matrices without any shape check in this walker.
                        matv1 = qz(rows, item as Lorrevex.MatVal);
                    }
                    else
                    {
                        if (rows.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        matv1 = nk(rows, numV);
                    }
                }
                matv2.SetAt(num, num1, matv1);
            }
        }
        return matv2;
    }
    /// <summary>
    /// Cell walker of the rr family, the same as ry except for the routines: fr (vector then
    /// scalar), ra for two scalars, rb for two matrices, and nm for a vector a with a scalar b.
    /// </summary>
    internal static Lorrevex.MatVal sg(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int num;
        int num1;
        int datav;
        int mRows;
        object item;
        Lorrevex.NumVal mCols;
        Lorrevex.MatVal cols;
        Lorrevex.NumVal numV;
        Lorrevex.MatVal rows;
        System.Object obj;
        object matv1;
        mRows = a.Data.m_rows;
        datav = a.Data.m_cols;
        Lorrevex.MatVal matv2 = new Lorrevex.MatVal(mRows, datav);
        for (num1 = 0; num1 < datav; num1 = num1 + 1)
        {
            for (num = 0; num < mRows; num = num + 1)
            {
                item = b.GetAt(num, num1);
                obj = a.GetAt(num, num1);
                mCols = obj as Lorrevex.NumVal;
                if (mCols != null)
                {
                    numV = item as Lorrevex.NumVal;
                    if (numV == null)
                    {
                        cols = item as Lorrevex.MatVal;
                        if (cols == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        if (cols.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        matv1 = fr(cols, mCols);
                    }
                    else
                    {
                        // ra handles the scalar-scalar case and its NumVal is stored directly in
                        // the result cell.
                        matv1 = ra(mCols, numV);
                    }
                }
                else
                {
                    rows = obj as Lorrevex.MatVal;
                    if (rows == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    }
                    numV = item as Lorrevex.NumVal;
                    if (numV == null)
                    {
                        if (item as Lorrevex.MatVal == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        matv1 = rb(rows, item as Lorrevex.MatVal);
                    }
                    else
                    {
                        // A scalar b cell is only accepted when the a cell is a column; a 3x2 a
                        // cell raises with argument 2.
                        if (rows.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        matv1 = nm(rows, numV);
                    }
                }
                matv2.SetAt(num, num1, matv1);
            }
        }
        return matv2;
    }
    /// <summary>
    /// Cell walker reached from rs. Two scalars go to rc, a scalar a with a vector b goes to fu
    /// (vector first), and a vector a with a scalar b goes to no. Two matrix cells go to rd, which
    /// checks them and re-enters rs, so a nested level is walked by this same method.
    /// </summary>
    internal static Lorrevex.MatVal sk(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int num;
        int num1;
        int datav;
        int mRows;
        object item;
        Lorrevex.NumVal mCols;
        Lorrevex.MatVal cols;
        Lorrevex.NumVal numV;
        Lorrevex.MatVal rows;
        System.Object obj;
        object matv1;
        mRows = a.Data.m_rows;
        datav = a.Data.m_cols;
        Lorrevex.MatVal matv2 = new Lorrevex.MatVal(mRows, datav);
        for (num1 = 0; num1 < datav; num1 = num1 + 1)
        {
            for (num = 0; num < mRows; num = num + 1)
            {
                item = b.GetAt(num, num1);
                obj = a.GetAt(num, num1);
                mCols = obj as Lorrevex.NumVal;
                if (mCols != null)
                {
                    numV = item as Lorrevex.NumVal;
                    if (numV == null)
                    {
                        cols = item as Lorrevex.MatVal;
                        if (cols == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        if (cols.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        matv1 = fu(cols, mCols);
                    }
                    else
                    {
                        matv1 = rc(mCols, numV);
                    }
                }
                else
                {
                    rows = obj as Lorrevex.MatVal;
                    if (rows == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    }
                    numV = item as Lorrevex.NumVal;
                    if (numV == null)
                    {
                        if (item as Lorrevex.MatVal == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // rd repeats the column and length checks on the two cells, so a 2x1 cell
                        // paired with a 3x1 cell raises there rather than here.
                        matv1 = rd(rows, item as Lorrevex.MatVal);
                    }
                    else
                    {
                        if (rows.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        matv1 = no(rows, numV);
                    }
                }
                matv2.SetAt(num, num1, matv1);
            }
        }
        return matv2;
    }
    /// <summary>
    /// Cell walker reached from rt. Two scalars go to re (the incomplete-gamma scalar path), a
    /// scalar a with a vector b goes to fx (vector first), and a vector a with a scalar b goes to
    /// nq. Two matrix cells go to rf, which checks them and re-enters rt and so.
    /// </summary>
    internal static Lorrevex.MatVal so(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int num;
        int num1;
        int datav;
        int mRows;
        object item;
        Lorrevex.NumVal mCols;
        Lorrevex.MatVal cols;
        Lorrevex.NumVal numV;
        Lorrevex.MatVal rows;
        System.Object obj;
        object matv1;
        mRows = a.Data.m_rows;
        datav = a.Data.m_cols;
        Lorrevex.MatVal matv2 = new Lorrevex.MatVal(mRows, datav);
        for (num1 = 0; num1 < datav; num1 = num1 + 1)
        {
            for (num = 0; num < mRows; num = num + 1)
            {
                item = b.GetAt(num, num1);
                obj = a.GetAt(num, num1);
                mCols = obj as Lorrevex.NumVal;
                if (mCols != null)
                {
                    numV = item as Lorrevex.NumVal;
                    if (numV == null)
                    {
                        cols = item as Lorrevex.MatVal;
                        if (cols == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        if (cols.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        matv1 = fx(cols, mCols);
                    }
                    else
                    {
                        // re builds a fresh NumVal with b's derived dimension and raises if either
                        // part of the value is infinite, so one bad cell stops the whole walk.
                        matv1 = re(mCols, numV);
                    }
                }
                else
                {
                    rows = obj as Lorrevex.MatVal;
                    if (rows == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    }
                    numV = item as Lorrevex.NumVal;
                    if (numV == null)
                    {
                        if (item as Lorrevex.MatVal == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // The matrix pair is handed to rf, whose row-count check needs both cells
                        // to be columns of equal length.
                        matv1 = rf(rows, item as Lorrevex.MatVal);
                    }
                    else
                    {
                        if (rows.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        matv1 = nq(rows, numV);
                    }
                }
                // Cells are stored at the same row and column as they were read, so the result
                // keeps a's layout.
                matv2.SetAt(num, num1, matv1);
            }
        }
        return matv2;
    }
}
