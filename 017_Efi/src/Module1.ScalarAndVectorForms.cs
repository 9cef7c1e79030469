/*
 * Validates and dispatches two-argument special-function operations over scalars and column
 * vectors, carrying units through each call. The scalar forms (ej, en, er, ev, fb, ff and the
 * unary ez and fa) work out the result unit first. Each then lets a Module1 numeric routine write
 * the result in place and raises "floating point error" if rp or ip comes back infinite. The
 * vector entry points first require a single column (and equal row counts when both are vectors),
 * then call one of the dispatchers from fj onward. Each dispatcher sends HasPtrs values straight
 * to a separate routine; otherwise it picks a worker by m_iarr nullness and, for a scalar, whether
 * b's ip is zero, then stamps the computed unit on the result.
 */
using Lorrevex;
using System.Runtime.CompilerServices;
using Mpl.Run;


internal partial class Module1
{
  /// <summary>
  /// Checks that both arguments are single-column and equally long before handing them to fs. For
  /// example, 3x1 with 3x1 passes; a 3x2 a raises "must be vector" tagged 1; 3x1 with 4x1 raises
  /// "array size mismatch" tagged uint.MaxValue, since the mismatch belongs to neither argument
  /// alone.
  /// </summary>
  internal static MatVal ei(MatVal a, MatVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 1u);
    if (b.Data.m_cols != 1u)
      AppException.Raise("must be vector", 2u);
    if (a.Data.m_rows != b.Data.m_rows)
      AppException.Raise("array size mismatch", uint.MaxValue);
    return Module1.fs(a, b);
  }

  /// <summary>
  /// The result unit comes only from b. An identity unit is kept as it is; any other unit becomes
  /// Dim.Id(b's unit, 2). a's unit is handed to Dim.Id with index 1 only when it is not identity,
  /// and that call's return value is not kept.
  /// </summary>
  internal static NumVal ej(NumVal a, NumVal b)
  {
    NumVal numVal = new NumVal();
    Dim m_dim1 = b.m_dim;
    Dim dim;
    if (a.m_dim != Dim.identity)
      Dim.Id(a.m_dim, 1U);
    // Identity units skip Dim.Id entirely, so a dimensionless b yields a dimensionless result with
    // no call made.
    if (m_dim1 == Dim.identity)
    {
      dim = m_dim1;
    }
    else
    {
      dim = Dim.Id(m_dim1, 2U);
    }
        numVal.m_dim = dim;
    // HermitePolynomial writes into numVal.Data in place, so the unit set just above is kept.
    Module1.HermitePolynomial(ref numVal.Data, ref a.Data, ref b.Data);
    // Both components of the written result are tested, so an infinite imaginary part fails just
    // as an infinite real part does.
    if (double.IsInfinity(numVal.Data.ip) || double.IsInfinity(numVal.Data.rp))
      AppException.Raise("floating point error");
    return numVal;
  }

  /// <summary>
  /// Vector a with scalar b, with a reported as argument 1. Only the column count is checked,
  /// because a scalar has no length to match; ft then chooses the worker.
  /// </summary>
  internal static MatVal ek(MatVal a, NumVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 1u);
    return Module1.ft(a, b);
  }

  /// <summary>
  /// Same shape check as ek, but a failure tags a as argument 2. This matches fu, which passes b's
  /// unit to Dim.Id with index 1 and derives the result unit from a with index 2. A two-column a
  /// fails here before fu runs.
  /// </summary>
  internal static MatVal el(MatVal a, NumVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 2u);
    return Module1.fu(a, b);
  }

  /// <summary>
  /// Two-vector form that routes to fv after the same column and row-count checks as ei.
  /// </summary>
  internal static MatVal em(MatVal a, MatVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 1u);
    if (b.Data.m_cols != 1u)
      AppException.Raise("must be vector", 2u);
    if (a.Data.m_rows != b.Data.m_rows)
      AppException.Raise("array size mismatch", uint.MaxValue);
    return Module1.fv(a, b);
  }

  /// <summary>
  /// Same unit and overflow handling as ej, with RegularizedLowerIncompleteGamma doing the arithmetic.
  /// </summary>
  internal static NumVal en(NumVal a, NumVal b)
  {
    NumVal numVal = new NumVal();
    Dim m_dim1 = b.m_dim;
    Dim dim;
    // a's unit check happens before b's, so if both are non-identity, Dim.Id sees index 1 first.
    if (a.m_dim != Dim.identity)
      Dim.Id(a.m_dim, 1U);
    if (m_dim1 == Dim.identity)
    {
      dim = m_dim1;
    }
    else
    {
      dim = Dim.Id(m_dim1, 2U);
    }
        numVal.m_dim = dim;
    // The result slot is passed first and filled by reference from a.Data and b.Data.
    Module1.RegularizedLowerIncompleteGamma(ref numVal.Data, ref a.Data, ref b.Data);
    if (double.IsInfinity(numVal.Data.ip) || double.IsInfinity(numVal.Data.rp))
      AppException.Raise("floating point error");
    return numVal;
  }

  /// <summary>
  /// Vector-first form for fw, with a reported as argument 1.
  /// </summary>
  internal static MatVal eo(MatVal a, NumVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 1u);
    return Module1.fw(a, b);
  }

  /// <summary>
  /// Reports a as argument 2 and routes to fx, whose unit logic takes the result unit from a rather
  /// than b.
  /// </summary>
  internal static MatVal ep(MatVal a, NumVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 2u);
    return Module1.fx(a, b);
  }

  /// <summary>
  /// Two-vector form for fy, with the same checks as ei.
  /// </summary>
  internal static MatVal eq(MatVal a, MatVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 1u);
    if (b.Data.m_cols != 1u)
      AppException.Raise("must be vector", 2u);
    if (a.Data.m_rows != b.Data.m_rows)
      AppException.Raise("array size mismatch", uint.MaxValue);
    return Module1.fy(a, b);
  }

  /// <summary>
  /// Same pattern as ej, with LaguerrePolynomial doing the arithmetic.
  /// </summary>
  internal static NumVal er(NumVal a, NumVal b)
  {
    NumVal numVal = new NumVal();
    Dim m_dim1 = b.m_dim;
    Dim dim;
    if (a.m_dim != Dim.identity)
      Dim.Id(a.m_dim, 1U);
    if (m_dim1 == Dim.identity)
    {
      dim = m_dim1;
    }
    else
    {
      dim = Dim.Id(m_dim1, 2U);
    }
        numVal.m_dim = dim;
    // Arguments are passed in the same order as in ej: result slot, then a, then b.
    Module1.LaguerrePolynomial(ref numVal.Data, ref a.Data, ref b.Data);
    if (double.IsInfinity(numVal.Data.ip) || double.IsInfinity(numVal.Data.rp))
      AppException.Raise("floating point error");
    return numVal;
  }

  /// <summary>
  /// Vector-first form for fz; only a's column count is checked.
  /// </summary>
  internal static MatVal es(MatVal a, NumVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 1u);
    return Module1.fz(a, b);
  }

  /// <summary>
  /// Vector-as-second-argument form for ga, tagging a shape failure with index 2.
  /// </summary>
  internal static MatVal et(MatVal a, NumVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 2u);
    return Module1.ga(a, b);
  }

  /// <summary>
  /// Two-vector form for gb; row counts must match exactly, so a 1x1 vector does not pair with a
  /// longer one.
  /// </summary>
  internal static MatVal eu(MatVal a, MatVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 1u);
    if (b.Data.m_cols != 1u)
      AppException.Raise("must be vector", 2u);
    if (a.Data.m_rows != b.Data.m_rows)
      AppException.Raise("array size mismatch", uint.MaxValue);
    return Module1.gb(a, b);
  }

  /// <summary>
  /// Same pattern as ej, with LegendrePolynomial doing the arithmetic.
  /// </summary>
  internal static NumVal ev(NumVal a, NumVal b)
  {
    NumVal numVal = new NumVal();
    Dim m_dim1 = b.m_dim;
    Dim dim;
    if (a.m_dim != Dim.identity)
      Dim.Id(a.m_dim, 1U);
    if (m_dim1 == Dim.identity)
    {
      dim = m_dim1;
    }
    else
    {
      dim = Dim.Id(m_dim1, 2U);
    }
        numVal.m_dim = dim;
    // The floating point check below reads the same numVal.Data that this call fills.
    Module1.LegendrePolynomial(ref numVal.Data, ref a.Data, ref b.Data);
    if (double.IsInfinity(numVal.Data.ip) || double.IsInfinity(numVal.Data.rp))
      AppException.Raise("floating point error");
    return numVal;
  }

  /// <summary>
  /// Vector-first form for gc.
  /// </summary>
  internal static MatVal ew(MatVal a, NumVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 1u);
    return Module1.gc(a, b);
  }

  /// <summary>
  /// Routes to gd with a reported as argument 2 on a shape failure.
  /// </summary>
  internal static MatVal ex(MatVal a, NumVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 2u);
    return Module1.gd(a, b);
  }

  /// <summary>
  /// Two-vector form for ge after the column and length checks.
  /// </summary>
  internal static MatVal ey(MatVal a, MatVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 1u);
    if (b.Data.m_cols != 1u)
      AppException.Raise("must be vector", 2u);
    if (a.Data.m_rows != b.Data.m_rows)
      AppException.Raise("array size mismatch", uint.MaxValue);
    return Module1.ge(a, b);
  }

  /// <summary>
  /// Unary scalar form. The result unit is a's own unit if that is identity, otherwise Dim.Id(a's
  /// unit, 1). LogGamma then fills numVal.Data from a.Data, and the overflow check runs on the
  /// result.
  /// </summary>
  internal static NumVal ez(NumVal a)
  {
    NumVal numVal = new NumVal();
    Dim m_dim = a.m_dim;
    Dim dim;
    if (m_dim == Dim.identity)
    {
      dim = m_dim;
    }
    else
    {
      dim = Dim.Id(m_dim, 1U);
    }
        numVal.m_dim = dim;
    Module1.LogGamma(ref numVal.Data, ref a.Data);
    if (double.IsInfinity(numVal.Data.ip) || double.IsInfinity(numVal.Data.rp))
      AppException.Raise("floating point error");
    return numVal;
  }

  /// <summary>
  /// Unary form with the same unit and overflow handling as ez, using Digamma.
  /// </summary>
  internal static NumVal fa(NumVal a)
  {
    NumVal numVal = new NumVal();
    Dim m_dim = a.m_dim;
    Dim dim;
    if (m_dim == Dim.identity)
    {
      dim = m_dim;
    }
    else
    {
      dim = Dim.Id(m_dim, 1U);
    }
        numVal.m_dim = dim;
    Module1.Digamma(ref numVal.Data, ref a.Data);
    if (double.IsInfinity(numVal.Data.ip) || double.IsInfinity(numVal.Data.rp))
      AppException.Raise("floating point error");
    return numVal;
  }

  /// <summary>
  /// Same pattern as ej, with ChebyshevFirstKind doing the arithmetic.
  /// </summary>
  internal static NumVal fb(NumVal a, NumVal b)
  {
    NumVal numVal = new NumVal();
    Dim m_dim1 = b.m_dim;
    Dim dim;
    if (a.m_dim != Dim.identity)
      Dim.Id(a.m_dim, 1U);
    if (m_dim1 == Dim.identity)
    {
      dim = m_dim1;
    }
    else
    {
      dim = Dim.Id(m_dim1, 2U);
    }
        numVal.m_dim = dim;
    Module1.ChebyshevFirstKind(ref numVal.Data, ref a.Data, ref b.Data);
    if (double.IsInfinity(numVal.Data.ip) || double.IsInfinity(numVal.Data.rp))
      AppException.Raise("floating point error");
    return numVal;
  }

  /// <summary>
  /// Vector-first form for gh; gh, not this method, handles the per-element work.
  /// </summary>
  internal static MatVal fc(MatVal a, NumVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 1u);
    return Module1.gh(a, b);
  }

  /// <summary>
  /// Routes to gi, tagging a as argument 2.
  /// </summary>
  internal static MatVal fd(MatVal a, NumVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 2u);
    return Module1.gi(a, b);
  }

  /// <summary>
  /// Two-vector form for gj.
  /// </summary>
  internal static MatVal fe(MatVal a, MatVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 1u);
    if (b.Data.m_cols != 1u)
      AppException.Raise("must be vector", 2u);
    if (a.Data.m_rows != b.Data.m_rows)
      AppException.Raise("array size mismatch", uint.MaxValue);
    return Module1.gj(a, b);
  }

  /// <summary>
  /// Same pattern as ej, with ChebyshevSecondKind doing the arithmetic.
  /// </summary>
  internal static NumVal ff(NumVal a, NumVal b)
  {
    NumVal numVal = new NumVal();
    Dim m_dim1 = b.m_dim;
    Dim dim;
    if (a.m_dim != Dim.identity)
      Dim.Id(a.m_dim, 1U);
    if (m_dim1 == Dim.identity)
    {
      dim = m_dim1;
    }
    else
    {
      dim = Dim.Id(m_dim1, 2U);
    }
        numVal.m_dim = dim;
    Module1.ChebyshevSecondKind(ref numVal.Data, ref a.Data, ref b.Data);
    if (double.IsInfinity(numVal.Data.ip) || double.IsInfinity(numVal.Data.rp))
      AppException.Raise("floating point error");
    return numVal;
  }

  /// <summary>
  /// Vector-first form for gk.
  /// </summary>
  internal static MatVal fg(MatVal a, NumVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 1u);
    return Module1.gk(a, b);
  }

  /// <summary>
  /// Routes to gl with a as argument 2.
  /// </summary>
  internal static MatVal fh(MatVal a, NumVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 2u);
    return Module1.gl(a, b);
  }

  /// <summary>
  /// Two-vector form for gm.
  /// </summary>
  internal static MatVal fi(MatVal a, MatVal b)
  {
    if (a.Data.m_cols != 1u)
      AppException.Raise("must be vector", 1u);
    if (b.Data.m_cols != 1u)
      AppException.Raise("must be vector", 2u);
    if (a.Data.m_rows != b.Data.m_rows)
      AppException.Raise("array size mismatch", uint.MaxValue);
    return Module1.gm(a, b);
  }

  /// <summary>
  /// Dispatcher for vector a and scalar b whose result unit is derived from b. a's unit goes
  /// through Dim.Id with index 1, but that call's return value is not kept.
  /// </summary>
  internal static MatVal fj(MatVal a, NumVal b)
  {
    // The HasPtrs branch returns before any unit work, so the unit stamping below does not apply
    // to it; hg receives b as a whole NumVal rather than its Data.
    if (a.HasPtrs)
      return Module1.hg(a, b);
    Dim m_dim1 = b.m_dim;
    Dim dim;
    if (a.m_dim != Dim.identity)
      Dim.Id(a.m_dim, 1U);
    if (m_dim1 == Dim.identity)
    {
      dim = m_dim1;
    }
    else
    {
      dim = Dim.Id(m_dim1, 2U);
    }
    MatVal matVal;
    // Three workers are possible. A non-null a.m_iarr always goes to hi. With a null m_iarr,
    // b.Data.ip exactly 0.0 goes to ld and any other ip, including a NaN, goes to hh.
    if (a.m_iarr == null)
      matVal = b.Data.ip != 0.0 ? Module1.hh(a, ref b.Data) : Module1.ld(a, ref b.Data);
    else
      matVal = Module1.hi(a, ref b.Data);
        // The unit is assigned to the returned MatVal after the worker runs, replacing whatever
        // unit it carried.
        matVal.m_dim = dim;
    return matVal;
  }

  /// <summary>
  /// Mirror of fj with the unit roles swapped: b's unit goes to Dim.Id with index 1 and is
  /// discarded, while the result unit derives from a with index 2. The workers are hj, hk, lx and
  /// hl, chosen the same way.
  /// </summary>
  internal static MatVal fk(MatVal a, NumVal b)
  {
    if (a.HasPtrs)
      return Module1.hj(a, b);
    Dim dim1 = b.m_dim;
    Dim m_dim1 = a.m_dim;
    if (dim1 != Dim.identity)
      Dim.Id(dim1, 1U);
    Dim dim2;
    if (m_dim1 == Dim.identity)
    {
      dim2 = m_dim1;
    }
    else
    {
      dim2 = Dim.Id(m_dim1, 2U);
    }
    MatVal matVal;
    if (a.m_iarr == null)
      matVal = b.Data.ip != 0.0 ? Module1.hk(a, ref b.Data) : Module1.lx(a, ref b.Data);
    else
      matVal = Module1.hl(a, ref b.Data);
        matVal.m_dim = dim2;
    return matVal;
  }

  /// <summary>
  /// Two-matrix dispatcher. If either side has HasPtrs, hm takes both unchanged; otherwise the two
  /// m_iarr null tests pick one of four workers.
  /// </summary>
  internal static MatVal fl(MatVal a, MatVal b)
  {
    if (a.HasPtrs || b.HasPtrs)
      return Module1.hm(a, b);
    Dim m_dim1 = b.m_dim;
    Dim dim;
    if (a.m_dim != Dim.identity)
      Dim.Id(a.m_dim, 1U);
    if (m_dim1 == Dim.identity)
    {
      dim = m_dim1;
    }
    else
    {
      dim = Dim.Id(m_dim1, 2U);
    }
    MatVal matVal;
    // null/null goes to lc, null/non-null to hn, non-null/null to ho, and non-null/non-null to hp.
    if (a.m_iarr == null)
      matVal = b.m_iarr != null ? Module1.hn(a, b) : Module1.lc(a, b);
    else
      matVal = b.m_iarr != null ? Module1.hp(a, b) : Module1.ho(a, b);
        matVal.m_dim = dim;
    return matVal;
  }

  /// <summary>
  /// Same shape as fj, with hq for HasPtrs and hr, lf and hs as the workers.
  /// </summary>
  internal static MatVal fm(MatVal a, NumVal b)
  {
    if (a.HasPtrs)
      return Module1.hq(a, b);
    Dim m_dim1 = b.m_dim;
    Dim dim;
    if (a.m_dim != Dim.identity)
      Dim.Id(a.m_dim, 1U);
    if (m_dim1 == Dim.identity)
    {
      dim = m_dim1;
    }
    else
    {
      dim = Dim.Id(m_dim1, 2U);
    }
    MatVal matVal;
    if (a.m_iarr == null)
      matVal = b.Data.ip != 0.0 ? Module1.hr(a, ref b.Data) : Module1.lf(a, ref b.Data);
    else
      matVal = Module1.hs(a, ref b.Data);
        matVal.m_dim = dim;
    return matVal;
  }

  /// <summary>
  /// Same shape as fk: the result unit comes from a with index 2, and ht, hu, ly and hv are the
  /// routes.
  /// </summary>
  internal static MatVal fn(MatVal a, NumVal b)
  {
    if (a.HasPtrs)
      return Module1.ht(a, b);
    Dim dim1 = b.m_dim;
    Dim m_dim1 = a.m_dim;
    if (dim1 != Dim.identity)
      Dim.Id(dim1, 1U);
    Dim dim2;
    if (m_dim1 == Dim.identity)
    {
      dim2 = m_dim1;
    }
    else
    {
      dim2 = Dim.Id(m_dim1, 2U);
    }
    MatVal matVal;
    if (a.m_iarr == null)
      matVal = b.Data.ip != 0.0 ? Module1.hu(a, ref b.Data) : Module1.ly(a, ref b.Data);
    else
      matVal = Module1.hv(a, ref b.Data);
        matVal.m_dim = dim2;
    return matVal;
  }

  /// <summary>
  /// Same shape as fl, with hw for HasPtrs; the plain pairs go to le, hx, hy or hz.
  /// </summary>
  internal static MatVal fo(MatVal a, MatVal b)
  {
    if (a.HasPtrs || b.HasPtrs)
      return Module1.hw(a, b);
    Dim m_dim1 = b.m_dim;
    Dim dim;
    if (a.m_dim != Dim.identity)
      Dim.Id(a.m_dim, 1U);
    if (m_dim1 == Dim.identity)
    {
      dim = m_dim1;
    }
    else
    {
      dim = Dim.Id(m_dim1, 2U);
    }
    MatVal matVal;
    if (a.m_iarr == null)
      matVal = b.m_iarr != null ? Module1.hx(a, b) : Module1.le(a, b);
    else
      matVal = b.m_iarr != null ? Module1.hz(a, b) : Module1.hy(a, b);
        matVal.m_dim = dim;
    return matVal;
  }

  /// <summary>
  /// Unary matrix dispatcher. HasPtrs goes to ia; otherwise lg handles a null m_iarr and ib a
  /// non-null one. The unit is kept when it is identity and otherwise becomes Dim.Id(mx's unit, 1).
  /// </summary>
  internal static MatVal fp(MatVal mx)
  {
    if (mx.HasPtrs)
      return Module1.ia(mx);
    Dim m_dim = mx.m_dim;
    Dim dim;
    if (m_dim == Dim.identity)
    {
      dim = m_dim;
    }
    else
    {
      dim = Dim.Id(m_dim, 1U);
    }
    MatVal matVal;
    if (mx.m_iarr == null)
      matVal = Module1.lg(mx);
    else
      matVal = Module1.ib(mx);
        matVal.m_dim = dim;
    return matVal;
  }

  /// <summary>
  /// Same shape as fj, with ic, id, li and ie.
  /// </summary>
  internal static MatVal fq(MatVal a, NumVal b)
  {
    if (a.HasPtrs)
      return Module1.ic(a, b);
    Dim m_dim1 = b.m_dim;
    Dim dim;
    if (a.m_dim != Dim.identity)
      Dim.Id(a.m_dim, 1U);
    if (m_dim1 == Dim.identity)
    {
      dim = m_dim1;
    }
    else
    {
      dim = Dim.Id(m_dim1, 2U);
    }
    MatVal matVal;
    if (a.m_iarr == null)
      matVal = b.Data.ip != 0.0 ? Module1.id(a, ref b.Data) : Module1.li(a, ref b.Data);
    else
      matVal = Module1.ie(a, ref b.Data);
        matVal.m_dim = dim;
    return matVal;
  }

  /// <summary>
  /// Same shape as fk (unit from a), with ig, ih, lz and ii.
  /// </summary>
  internal static MatVal fr(MatVal a, NumVal b)
  {
    if (a.HasPtrs)
      return Module1.ig(a, b);
    Dim dim1 = b.m_dim;
    Dim m_dim1 = a.m_dim;
    if (dim1 != Dim.identity)
      Dim.Id(dim1, 1U);
    Dim dim2;
    if (m_dim1 == Dim.identity)
    {
      dim2 = m_dim1;
    }
    else
    {
      dim2 = Dim.Id(m_dim1, 2U);
    }
    MatVal matVal;
    if (a.m_iarr == null)
      matVal = b.Data.ip != 0.0 ? Module1.ih(a, ref b.Data) : Module1.lz(a, ref b.Data);
    else
      matVal = Module1.ii(a, ref b.Data);
        matVal.m_dim = dim2;
    return matVal;
  }

  /// <summary>
  /// Backs ei. A HasPtrs operand goes to ij; otherwise lh, ik, il or im is chosen by which m_iarr
  /// fields are null.
  /// </summary>
  internal static MatVal fs(MatVal a, MatVal b)
  {
    if (a.HasPtrs || b.HasPtrs)
      return Module1.ij(a, b);
    Dim m_dim1 = b.m_dim;
    Dim dim;
    if (a.m_dim != Dim.identity)
      Dim.Id(a.m_dim, 1U);
    if (m_dim1 == Dim.identity)
    {
      dim = m_dim1;
    }
    else
    {
      dim = Dim.Id(m_dim1, 2U);
    }
    MatVal matVal;
    if (a.m_iarr == null)
      matVal = b.m_iarr != null ? Module1.ik(a, b) : Module1.lh(a, b);
    else
      matVal = b.m_iarr != null ? Module1.im(a, b) : Module1.il(a, b);
        matVal.m_dim = dim;
    return matVal;
  }

  /// <summary>
  /// Backs ek, using io for HasPtrs and iq, lk and ir otherwise.
  /// </summary>
  internal static MatVal ft(MatVal a, NumVal b)
  {
    if (a.HasPtrs)
      return Module1.io(a, b);
    Dim m_dim1 = b.m_dim;
    Dim dim;
    if (a.m_dim != Dim.identity)
      Dim.Id(a.m_dim, 1U);
    if (m_dim1 == Dim.identity)
    {
      dim = m_dim1;
    }
    else
    {
      dim = Dim.Id(m_dim1, 2U);
    }
    MatVal matVal;
    if (a.m_iarr == null)
      matVal = b.Data.ip != 0.0 ? Module1.iq(a, ref b.Data) : Module1.lk(a, ref b.Data);
    else
      matVal = Module1.ir(a, ref b.Data);
        matVal.m_dim = dim;
    return matVal;
  }

  /// <summary>
  /// Backs el, taking the result unit from a with index 2; it uses it, iu, ma and iv.
  /// </summary>
  internal static MatVal fu(MatVal a, NumVal b)
  {
    if (a.HasPtrs)
      return Module1.it(a, b);
    Dim dim1 = b.m_dim;
    Dim m_dim1 = a.m_dim;
    if (dim1 != Dim.identity)
      Dim.Id(dim1, 1U);
    Dim dim2;
    if (m_dim1 == Dim.identity)
    {
      dim2 = m_dim1;
    }
    else
    {
      dim2 = Dim.Id(m_dim1, 2U);
    }
    MatVal matVal;
    if (a.m_iarr == null)
      matVal = b.Data.ip != 0.0 ? Module1.iu(a, ref b.Data) : Module1.ma(a, ref b.Data);
    else
      matVal = Module1.iv(a, ref b.Data);
        matVal.m_dim = dim2;
    return matVal;
  }

  /// <summary>
  /// Backs em, using iw for HasPtrs and lj, ix, iy or iz for the four null combinations.
  /// </summary>
  internal static MatVal fv(MatVal a, MatVal b)
  {
    if (a.HasPtrs || b.HasPtrs)
      return Module1.iw(a, b);
    Dim m_dim1 = b.m_dim;
    Dim dim;
    if (a.m_dim != Dim.identity)
      Dim.Id(a.m_dim, 1U);
    if (m_dim1 == Dim.identity)
    {
      dim = m_dim1;
    }
    else
    {
      dim = Dim.Id(m_dim1, 2U);
    }
    MatVal matVal;
    if (a.m_iarr == null)
      matVal = b.m_iarr != null ? Module1.ix(a, b) : Module1.lj(a, b);
    else
      matVal = b.m_iarr != null ? Module1.iz(a, b) : Module1.iy(a, b);
        matVal.m_dim = dim;
    return matVal;
  }

  /// <summary>
  /// Backs eo, with ja, jb, lm and jc.
  /// </summary>
  internal static MatVal fw(MatVal a, NumVal b)
  {
    if (a.HasPtrs)
      return Module1.ja(a, b);
    Dim m_dim1 = b.m_dim;
    Dim dim;
    if (a.m_dim != Dim.identity)
      Dim.Id(a.m_dim, 1U);
    if (m_dim1 == Dim.identity)
    {
      dim = m_dim1;
    }
    else
    {
      dim = Dim.Id(m_dim1, 2U);
    }
    MatVal matVal;
    if (a.m_iarr == null)
      matVal = b.Data.ip != 0.0 ? Module1.jb(a, ref b.Data) : Module1.lm(a, ref b.Data);
    else
      matVal = Module1.jc(a, ref b.Data);
        matVal.m_dim = dim;
    return matVal;
  }

  /// <summary>
  /// Backs ep, taking the result unit from a; it uses jd, je, mb and jf.
  /// </summary>
  internal static MatVal fx(MatVal a, NumVal b)
  {
    if (a.HasPtrs)
      return Module1.jd(a, b);
    Dim dim1 = b.m_dim;
    Dim m_dim1 = a.m_dim;
    if (dim1 != Dim.identity)
      Dim.Id(dim1, 1U);
    Dim dim2;
    if (m_dim1 == Dim.identity)
    {
      dim2 = m_dim1;
    }
    else
    {
      dim2 = Dim.Id(m_dim1, 2U);
    }
    MatVal matVal;
    if (a.m_iarr == null)
      matVal = b.Data.ip != 0.0 ? Module1.je(a, ref b.Data) : Module1.mb(a, ref b.Data);
    else
      matVal = Module1.jf(a, ref b.Data);
        matVal.m_dim = dim2;
    return matVal;
  }

  /// <summary>
  /// Backs eq, with jg for HasPtrs and ll, jh, ji or jj otherwise.
  /// </summary>
  internal static MatVal fy(MatVal a, MatVal b)
  {
    if (a.HasPtrs || b.HasPtrs)
      return Module1.jg(a, b);
    Dim m_dim1 = b.m_dim;
    Dim dim;
    if (a.m_dim != Dim.identity)
      Dim.Id(a.m_dim, 1U);
    if (m_dim1 == Dim.identity)
    {
      dim = m_dim1;
    }
    else
    {
      dim = Dim.Id(m_dim1, 2U);
    }
    MatVal matVal;
    if (a.m_iarr == null)
      matVal = b.m_iarr != null ? Module1.jh(a, b) : Module1.ll(a, b);
    else
      matVal = b.m_iarr != null ? Module1.jj(a, b) : Module1.ji(a, b);
        matVal.m_dim = dim;
    return matVal;
  }

  /// <summary>
  /// Backs es, with jk, jl, lo and jm.
  /// </summary>
  internal static MatVal fz(MatVal a, NumVal b)
  {
    if (a.HasPtrs)
      return Module1.jk(a, b);
    Dim m_dim1 = b.m_dim;
    Dim dim;
    if (a.m_dim != Dim.identity)
      Dim.Id(a.m_dim, 1U);
    if (m_dim1 == Dim.identity)
    {
      dim = m_dim1;
    }
    else
    {
      dim = Dim.Id(m_dim1, 2U);
    }
    MatVal matVal;
    if (a.m_iarr == null)
      matVal = b.Data.ip != 0.0 ? Module1.jl(a, ref b.Data) : Module1.lo(a, ref b.Data);
    else
      matVal = Module1.jm(a, ref b.Data);
        matVal.m_dim = dim;
    return matVal;
  }

  /// <summary>
  /// Backs et, taking the result unit from a with index 2; it uses jn, jo, mc and jp.
  /// </summary>
  internal static MatVal ga(MatVal a, NumVal b)
  {
    if (a.HasPtrs)
      return Module1.jn(a, b);
    Dim dim1 = b.m_dim;
    Dim m_dim1 = a.m_dim;
    if (dim1 != Dim.identity)
      Dim.Id(dim1, 1U);
    Dim dim2;
    if (m_dim1 == Dim.identity)
    {
      dim2 = m_dim1;
    }
    else
    {
      dim2 = Dim.Id(m_dim1, 2U);
    }
    MatVal matVal;
    if (a.m_iarr == null)
      matVal = b.Data.ip != 0.0 ? Module1.jo(a, ref b.Data) : Module1.mc(a, ref b.Data);
    else
      matVal = Module1.jp(a, ref b.Data);
        matVal.m_dim = dim2;
    return matVal;
  }
}
