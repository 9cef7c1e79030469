internal partial class Module1
{
    /// <summary>
    /// Evaluates a four-argument function whose first and last arguments may each be a scalar or a
    /// single-column matrix, while the second and third must be scalars. It validates the
    /// arguments, checks their units, and then routes to dg, dh or di depending on which of a and d
    /// is a matrix. Whichever branch runs, its result gets d's unit through dv. No branch handles a
    /// and d both being matrices.
    /// </summary>
    internal static object ck(
      object a,
      object b,
      object c,
      object d)
    {
        Lorrevex.NumVal nums = a as Lorrevex.NumVal;
        // The same message is used for both middle arguments. The number passed with each Raise is
        // the 1-based position of the argument being reported.
        var str = "must be scalar";
        Lorrevex.NumVal numVal = b as Lorrevex.NumVal;
        if (numVal == null)
        {
            Mpl.Run.AppException.Raise(str, 2U);
        }
        Lorrevex.NumVal numVal2 = c as Lorrevex.NumVal;
        if (numVal2 == null)
        {
            Mpl.Run.AppException.Raise(str, 3U);
        }
        Lorrevex.NumVal numVal3 = d as Lorrevex.NumVal;
        // a and d are each probed as both NumVal and MatVal so the dispatch below can tell a
        // scalar from a matrix. A value of any other type leaves both probes null and is reported
        // in the final else branch.
        Lorrevex.MatVal matVal = a as Lorrevex.MatVal;
        Lorrevex.MatVal matVal1 = d as Lorrevex.MatVal;
        // A matrix whose HasPtrs is set is rejected, reported at position 1 for a or position 4
        // for d.
        if (matVal != null && matVal.HasPtrs)
        {
            Mpl.Run.AppException.Raise("may not be nested", 1U);
        }
        if (matVal1 != null && matVal1.HasPtrs)
        {
            Mpl.Run.AppException.Raise("may not be nested", 4U);
        }
        // These casts assume every argument derives from DimVal. Each argument is read only for
        // its m_dim unit.
        Lorrevex.Dim dim = ((Lorrevex.DimVal)d).m_dim;
        Lorrevex.Dim dim1 = ((Lorrevex.DimVal)c).m_dim;
        Lorrevex.Dim dim2 = ((Lorrevex.DimVal)b).m_dim;
        Lorrevex.Dim dim3 = ((Lorrevex.DimVal)a).m_dim;
        if (dim3 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim3, 1U);
        }
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 2U);
        }
        if (dim1 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim1, 3U);
        }
        // Sets the result unit: an identity unit on d is kept as is, and any other unit is passed
        // through Dim.Id with position 4. The unit is applied at the end with dv.
        Lorrevex.Dim dim4 = dim == Lorrevex.Dim.identity ? dim : Lorrevex.Dim.Id(dim, 4U);
        Lorrevex.DimVal result;
        // Example: both a and d scalars pick dg; a 5x1 MatVal a with a scalar d picks dh; a scalar
        // a with a 5x1 MatVal d picks di.
        if (nums != null && numVal3 != null)
        {
            result = dg(nums, numVal, numVal2, numVal3);
        }
        else if (matVal != null && numVal3 != null)
        {
            result = dh(matVal, numVal, numVal2, numVal3);
        }
        else if (nums != null && matVal1 != null)
        {
            result = di(nums, numVal, numVal2, matVal1);
        }
        else
        {
            // Reached when no branch matched. If both a and d are matrices, "must be scalar" is
            // reported at position 1. If a is neither a scalar nor a matrix, position 1 is
            // reported. Otherwise d is the unusable argument and position 4 is reported.
            if (matVal != null && matVal1 != null)
            {
                Mpl.Run.AppException.Raise("must be scalar", 1U);
            }
            if (nums == null && matVal == null)
            {
                Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1U);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 4U);
            // Ends this path without reaching dv, since result is never assigned here.
            return null;
        }

        return result.dv(dim4);
    }

    /// <summary>
    /// Evaluates a three-argument function where at most one argument may be a single-column matrix
    /// and the others are scalars. Each argument is probed as NumVal first and as MatVal only if
    /// that fails. Nested matrices and values of neither kind are rejected at their own position.
    /// Routing goes to dj, dk, dl or dm, and c's unit is applied to the result.
    /// </summary>
    internal static object cl(
      object a,
      object b,
      object c)
    {
        Lorrevex.NumVal nums = a as Lorrevex.NumVal;
        Lorrevex.NumVal numVal = b as Lorrevex.NumVal;
        Lorrevex.NumVal numVal1 = c as Lorrevex.NumVal;
        Lorrevex.MatVal matVal = null;
        Lorrevex.MatVal matVal1 = null;
        Lorrevex.MatVal matVal2 = null;
        // A scalar argument skips the MatVal probe, so its matVal slot stays null and the dispatch
        // below can test the pair.
        if (nums == null)
        {
            matVal = a as Lorrevex.MatVal;
            if (matVal != null && matVal.HasPtrs)
            {
                Mpl.Run.AppException.Raise("may not be nested", 1U);
            }
        }
        if (numVal == null)
        {
            matVal1 = b as Lorrevex.MatVal;
            if (matVal1 != null && matVal1.HasPtrs)
            {
                Mpl.Run.AppException.Raise("may not be nested", 2U);
            }
        }
        if (numVal1 == null)
        {
            matVal2 = c as Lorrevex.MatVal;
            if (matVal2 != null && matVal2.HasPtrs)
            {
                Mpl.Run.AppException.Raise("may not be nested", 3U);
            }
        }
        // Each of these checks reports, by its own position, an argument that is neither a scalar
        // nor a matrix.
        if (nums == null && matVal == null)
        {
            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1U);
        }
        if (numVal == null && matVal1 == null)
        {
            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2U);
        }
        if (numVal1 == null && matVal2 == null)
        {
            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 3U);
        }
        // Unit handling mirrors ck. The units of a and b go through Dim.Id at positions 1 and 2
        // with the result dropped. c's unit, unless it is the identity, goes through Dim.Id at
        // position 3 and becomes the result's unit.
        Lorrevex.Dim dim = ((Lorrevex.DimVal)c).m_dim;
        Lorrevex.Dim dim1 = ((Lorrevex.DimVal)b).m_dim;
        Lorrevex.Dim dim2 = ((Lorrevex.DimVal)a).m_dim;
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 1U);
        }
        if (dim1 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim1, 2U);
        }
        Lorrevex.Dim dim3 = dim == Lorrevex.Dim.identity ? dim : Lorrevex.Dim.Id(dim, 3U);
        Lorrevex.DimVal result;
        // Each branch admits at most one matrix. Example: scalar a, 4x1 MatVal b and scalar c go
        // to dl. Matrices in both a and b match no branch.
        if (nums != null && numVal != null && numVal1 != null)
        {
            result = dj(nums, numVal, numVal1);
        }
        else if (matVal != null && numVal != null && numVal1 != null)
        {
            result = dk(matVal, numVal, numVal1);
        }
        else if (nums != null && matVal1 != null && numVal1 != null)
        {
            result = dl(nums, matVal1, numVal1);
        }
        else if (nums != null && numVal != null && matVal2 != null)
        {
            result = dm(nums, numVal, matVal2);
        }
        else
        {
            // Two or three matrix arguments end here, with 0xFFFFFFFF passed instead of one of the
            // positions 1 to 3.
            Mpl.Run.AppException.Raise("illegal context", 0xFFFFFFFF);
            return null;
        }

        return result.dv(dim3);
    }

    /// <summary>
    /// Follows the same validation, unit and error-position rules as ck, but dispatches to dn, dp
    /// and dq, which are built on JacobiPolynomial.
    /// </summary>
    internal static object cm(
      object a,
      object b,
      object c,
      object d)
    {
        Lorrevex.NumVal nums = a as Lorrevex.NumVal;
        var str = "must be scalar";
        Lorrevex.NumVal numVal = b as Lorrevex.NumVal;
        if (numVal == null)
        {
            Mpl.Run.AppException.Raise(str, 2U);
        }
        Lorrevex.NumVal numVal2 = c as Lorrevex.NumVal;
        if (numVal2 == null)
        {
            Mpl.Run.AppException.Raise(str, 3U);
        }
        Lorrevex.NumVal numVal3 = d as Lorrevex.NumVal;
        Lorrevex.MatVal matVal = a as Lorrevex.MatVal;
        Lorrevex.MatVal matVal1 = d as Lorrevex.MatVal;
        if (matVal != null && matVal.HasPtrs)
        {
            Mpl.Run.AppException.Raise("may not be nested", 1U);
        }
        if (matVal1 != null && matVal1.HasPtrs)
        {
            Mpl.Run.AppException.Raise("may not be nested", 4U);
        }
        Lorrevex.Dim dim = ((Lorrevex.DimVal)d).m_dim;
        Lorrevex.Dim dim1 = ((Lorrevex.DimVal)c).m_dim;
        Lorrevex.Dim dim2 = ((Lorrevex.DimVal)b).m_dim;
        Lorrevex.Dim dim3 = ((Lorrevex.DimVal)a).m_dim;
        if (dim3 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim3, 1U);
        }
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 2U);
        }
        if (dim1 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim1, 3U);
        }
        Lorrevex.Dim dim4 = dim == Lorrevex.Dim.identity ? dim : Lorrevex.Dim.Id(dim, 4U);
        Lorrevex.DimVal result;
        // A scalar a and scalar d go to dn; a matrix a goes to dp; a matrix d goes to dq.
        if (nums != null && numVal3 != null)
        {
            result = dn(nums, numVal, numVal2, numVal3);
        }
        else if (matVal != null && numVal3 != null)
        {
            result = dp(matVal, numVal, numVal2, numVal3);
        }
        else if (nums != null && matVal1 != null)
        {
            result = dq(nums, numVal, numVal2, matVal1);
        }
        else
        {
            if (matVal != null && matVal1 != null)
            {
                Mpl.Run.AppException.Raise("must be scalar", 1U);
            }
            if (nums == null && matVal == null)
            {
                Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1U);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 4U);
            return null;
        }

        return result.dv(dim4);
    }

    /// <summary>
    /// Follows the same probing, unit and dispatch rules as cl, but routes to dr, ds, dt and du,
    /// which are built on Hypergeometric1F1.
    /// </summary>
    internal static object cn(
      object a,
      object b,
      object c)
    {
        Lorrevex.NumVal nums = a as Lorrevex.NumVal;
        Lorrevex.NumVal numVal = b as Lorrevex.NumVal;
        Lorrevex.NumVal numVal1 = c as Lorrevex.NumVal;
        Lorrevex.MatVal matVal = null;
        Lorrevex.MatVal matVal1 = null;
        Lorrevex.MatVal matVal2 = null;
        if (nums == null)
        {
            matVal = a as Lorrevex.MatVal;
            if (matVal != null && matVal.HasPtrs)
            {
                Mpl.Run.AppException.Raise("may not be nested", 1U);
            }
        }
        if (numVal == null)
        {
            matVal1 = b as Lorrevex.MatVal;
            if (matVal1 != null && matVal1.HasPtrs)
            {
                Mpl.Run.AppException.Raise("may not be nested", 2U);
            }
        }
        if (numVal1 == null)
        {
            matVal2 = c as Lorrevex.MatVal;
            if (matVal2 != null && matVal2.HasPtrs)
            {
                Mpl.Run.AppException.Raise("may not be nested", 3U);
            }
        }
        if (nums == null && matVal == null)
        {
            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1U);
        }
        if (numVal == null && matVal1 == null)
        {
            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2U);
        }
        if (numVal1 == null && matVal2 == null)
        {
            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 3U);
        }
        Lorrevex.Dim dim = ((Lorrevex.DimVal)c).m_dim;
        Lorrevex.Dim dim1 = ((Lorrevex.DimVal)b).m_dim;
        Lorrevex.Dim dim2 = ((Lorrevex.DimVal)a).m_dim;
        if (dim2 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim2, 1U);
        }
        if (dim1 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim1, 2U);
        }
        Lorrevex.Dim dim3 = dim == Lorrevex.Dim.identity ? dim : Lorrevex.Dim.Id(dim, 3U);
        Lorrevex.DimVal result;
        if (nums != null && numVal != null && numVal1 != null)
        {
            result = dr(nums, numVal, numVal1);
        }
        else if (matVal != null && numVal != null && numVal1 != null)
        {
            result = ds(matVal, numVal, numVal1);
        }
        else if (nums != null && matVal1 != null && numVal1 != null)
        {
            result = dt(nums, matVal1, numVal1);
        }
        else if (nums != null && numVal != null && matVal2 != null)
        {
            result = du(nums, numVal, matVal2);
        }
        else
        {
            // More than one matrix argument ends here, as in cl.
            Mpl.Run.AppException.Raise("illegal context", 0xFFFFFFFF);
            return null;
        }

        return result.dv(dim3);
    }

    /// <summary>
    /// Guards that the matrix a is a single column before handing it and the scalar to fj. For
    /// example, a 3x2 matrix raises "must be vector" at position 1.
    /// </summary>
    internal static Lorrevex.MatVal co(
      Lorrevex.MatVal a,
      Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        return fj(a, b);
    }

    /// <summary>
    /// Scalar-first counterpart of co. The vector check reports position 2, and fk receives the
    /// matrix first and the scalar second, the reverse of this method's parameter order.
    /// </summary>
    internal static Lorrevex.MatVal cp(
      Lorrevex.NumVal a,
      Lorrevex.MatVal b)
    {
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2U);
        }

        return fk(b, a);
    }

    /// <summary>
    /// From here to df, methods alternate between the co and cp shapes. Matrix-first methods check
    /// the matrix as position 1 and pass (matrix, scalar) on unchanged.
    /// </summary>
    internal static Lorrevex.MatVal cq(
      Lorrevex.MatVal a,
      Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        return fm(a, b);
    }

    /// <summary>
    /// Like cp, this checks the matrix as position 2 and swaps the arguments so fn gets the matrix
    /// first.
    /// </summary>
    internal static Lorrevex.MatVal cr(
      Lorrevex.NumVal a,
      Lorrevex.MatVal b)
    {
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2U);
        }

        return fn(b, a);
    }

    internal static Lorrevex.MatVal cs(
      Lorrevex.MatVal a,
      Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        return fq(a, b);
    }

    internal static Lorrevex.MatVal ct(
      Lorrevex.NumVal a,
      Lorrevex.MatVal b)
    {
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2U);
        }

        return fr(b, a);
    }

    internal static Lorrevex.MatVal cu(
      Lorrevex.MatVal a,
      Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        return ft(a, b);
    }

    /// <summary>
    /// Reports position 2 and passes the matrix first to fu, as in the other scalar-first methods.
    /// </summary>
    internal static Lorrevex.MatVal cv(
      Lorrevex.NumVal a,
      Lorrevex.MatVal b)
    {
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2U);
        }

        return fu(b, a);
    }

    internal static Lorrevex.MatVal cw(
      Lorrevex.MatVal a,
      Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        return fw(a, b);
    }

    internal static Lorrevex.MatVal cx(
      Lorrevex.NumVal a,
      Lorrevex.MatVal b)
    {
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2U);
        }

        return fx(b, a);
    }

    internal static Lorrevex.MatVal cy(
      Lorrevex.MatVal a,
      Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        return fz(a, b);
    }

    /// <summary>
    /// Scalar-first again: the column check reports position 2, and ga receives (b, a).
    /// </summary>
    internal static Lorrevex.MatVal cz(
      Lorrevex.NumVal a,
      Lorrevex.MatVal b)
    {
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2U);
        }

        return ga(b, a);
    }

    internal static Lorrevex.MatVal da(
      Lorrevex.MatVal a,
      Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        return gc(a, b);
    }

    internal static Lorrevex.MatVal db(
      Lorrevex.NumVal a,
      Lorrevex.MatVal b)
    {
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2U);
        }

        return gd(b, a);
    }

    internal static Lorrevex.MatVal dc(
      Lorrevex.MatVal a,
      Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        return gh(a, b);
    }

    /// <summary>
    /// Reports position 2 for a matrix with more than one column, then calls gi with the matrix
    /// first.
    /// </summary>
    internal static Lorrevex.MatVal dd(
      Lorrevex.NumVal a,
      Lorrevex.MatVal b)
    {
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2U);
        }

        return gi(b, a);
    }

    internal static Lorrevex.MatVal de(
      Lorrevex.MatVal a,
      Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        return gk(a, b);
    }

    internal static Lorrevex.MatVal df(
      Lorrevex.NumVal a,
      Lorrevex.MatVal b)
    {
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2U);
        }

        return gl(b, a);
    }

    /// <summary>
    /// Computes Hypergeometric2F1 of four scalars into a fresh NumVal, whose Data is passed by ref
    /// as the output slot. No unit is set here; ck applies d's unit through dv.
    /// </summary>
    internal static Lorrevex.NumVal dg(
      Lorrevex.NumVal z1,
      Lorrevex.NumVal z2,
      Lorrevex.NumVal z3,
      Lorrevex.NumVal z4)
    {
        var @new = new Lorrevex.NumVal();
        Hypergeometric2F1(ref @new.Data, ref z1.Data, ref z2.Data, ref z3.Data, ref z4.Data);
        // flag and flag2 are 1 when the imaginary or the real part is infinite. Example: rp =
        // +infinity and ip = 0 give flag2 = 1, so the error is raised. A NaN part is not infinite
        // and passes this check.
        var flag = !double.IsInfinity(@new.Data.ip) ? 0 : 1;
        var flag2 = !double.IsInfinity(@new.Data.rp) ? 0 : 1;
        if ((flag | flag2) != 0)
        {
            Mpl.Run.AppException.Raise("floating point error");
        }

        return @new;
    }

    /// <summary>
    /// Handles a matrix first argument, which must be a single column (position 1). gw receives the
    /// matrix and the three scalars' Data by ref.
    /// </summary>
    internal static Lorrevex.MatVal dh(
      Lorrevex.MatVal a,
      Lorrevex.NumVal z1,
      Lorrevex.NumVal z2,
      Lorrevex.NumVal z3)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        return gw(a, ref z1.Data, ref z2.Data, ref z3.Data);
    }

    /// <summary>
    /// Here the matrix is the fourth argument, so its vector check reports position 4 before gx
    /// runs.
    /// </summary>
    internal static Lorrevex.MatVal di(
      Lorrevex.NumVal z1,
      Lorrevex.NumVal z2,
      Lorrevex.NumVal z3,
      Lorrevex.MatVal a)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 4U);
        }

        return gx(ref z1.Data, ref z2.Data, ref z3.Data, a);
    }

    /// <summary>
    /// Computes RegularizedIncompleteBeta with the same infinity check as dg. cl applies c's unit
    /// to the result.
    /// </summary>
    internal static Lorrevex.NumVal dj(
      Lorrevex.NumVal z1,
      Lorrevex.NumVal z2,
      Lorrevex.NumVal z3)
    {
        var @new = new Lorrevex.NumVal();
        RegularizedIncompleteBeta(ref @new.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        var flag = !double.IsInfinity(@new.Data.ip) ? 0 : 1;
        var flag2 = !double.IsInfinity(@new.Data.rp) ? 0 : 1;
        if ((flag | flag2) != 0)
        {
            Mpl.Run.AppException.Raise("floating point error");
        }

        return @new;
    }

    /// <summary>
    /// Handles a matrix in the first position of cl. The column check reports position 1 before gy
    /// runs.
    /// </summary>
    internal static Lorrevex.MatVal dk(
      Lorrevex.MatVal a,
      Lorrevex.NumVal z1,
      Lorrevex.NumVal z2)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        return gy(a, ref z1.Data, ref z2.Data);
    }

    /// <summary>
    /// Handles a matrix in the middle position. gz keeps the original argument order with the
    /// matrix between the two scalars.
    /// </summary>
    internal static Lorrevex.MatVal dl(
      Lorrevex.NumVal z1,
      Lorrevex.MatVal a,
      Lorrevex.NumVal z2)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2U);
        }

        return gz(ref z1.Data, a, ref z2.Data);
    }

    /// <summary>
    /// Handles a matrix in the third position, reported as position 3. ha receives the matrix last.
    /// </summary>
    internal static Lorrevex.MatVal dm(
      Lorrevex.NumVal z1,
      Lorrevex.NumVal z2,
      Lorrevex.MatVal a)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 3U);
        }

        return ha(ref z1.Data, ref z2.Data, a);
    }

    /// <summary>
    /// Computes JacobiPolynomial of four scalars, checked for infinite parts like dg. cm applies
    /// d's unit afterwards.
    /// </summary>
    internal static Lorrevex.NumVal dn(
      Lorrevex.NumVal z1,
      Lorrevex.NumVal z2,
      Lorrevex.NumVal z3,
      Lorrevex.NumVal z4)
    {
        var @new = new Lorrevex.NumVal();
        JacobiPolynomial(ref @new.Data, ref z1.Data, ref z2.Data, ref z3.Data, ref z4.Data);
        var flag = !double.IsInfinity(@new.Data.ip) ? 0 : 1;
        var flag2 = !double.IsInfinity(@new.Data.rp) ? 0 : 1;
        if ((flag | flag2) != 0)
        {
            Mpl.Run.AppException.Raise("floating point error");
        }

        return @new;
    }

    /// <summary>
    /// Requires a matrix first argument with a single column, then passes it with the three scalars
    /// to hb.
    /// </summary>
    internal static Lorrevex.MatVal dp(
      Lorrevex.MatVal a,
      Lorrevex.NumVal z1,
      Lorrevex.NumVal z2,
      Lorrevex.NumVal z3)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        return hb(a, ref z1.Data, ref z2.Data, ref z3.Data);
    }

    /// <summary>
    /// Requires a matrix fourth argument with a single column, reported at position 4, then passes
    /// it to hc.
    /// </summary>
    internal static Lorrevex.MatVal dq(
      Lorrevex.NumVal z1,
      Lorrevex.NumVal z2,
      Lorrevex.NumVal z3,
      Lorrevex.MatVal a)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 4U);
        }

        return hc(ref z1.Data, ref z2.Data, ref z3.Data, a);
    }

    /// <summary>
    /// Computes Hypergeometric1F1 of three scalars with the same infinity check as dg. cn applies
    /// c's unit.
    /// </summary>
    internal static Lorrevex.NumVal dr(
      Lorrevex.NumVal z1,
      Lorrevex.NumVal z2,
      Lorrevex.NumVal z3)
    {
        var @new = new Lorrevex.NumVal();
        Hypergeometric1F1(ref @new.Data, ref z1.Data, ref z2.Data, ref z3.Data);
        var flag = !double.IsInfinity(@new.Data.ip) ? 0 : 1;
        var flag2 = !double.IsInfinity(@new.Data.rp) ? 0 : 1;
        if ((flag | flag2) != 0)
        {
            Mpl.Run.AppException.Raise("floating point error");
        }

        return @new;
    }

    /// <summary>
    /// Requires a single-column matrix first argument for hd. The three ds to du methods mirror dk
    /// to dm.
    /// </summary>
    internal static Lorrevex.MatVal ds(
      Lorrevex.MatVal a,
      Lorrevex.NumVal z1,
      Lorrevex.NumVal z2)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        return hd(a, ref z1.Data, ref z2.Data);
    }

    internal static Lorrevex.MatVal dt(
      Lorrevex.NumVal z1,
      Lorrevex.MatVal a,
      Lorrevex.NumVal z2)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2U);
        }

        return he(ref z1.Data, a, ref z2.Data);
    }

    /// <summary>
    /// Requires a single-column matrix third argument, reported at position 3, for hf.
    /// </summary>
    internal static Lorrevex.MatVal du(
      Lorrevex.NumVal z1,
      Lorrevex.NumVal z2,
      Lorrevex.MatVal a)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 3U);
        }

        return hf(ref z1.Data, ref z2.Data, a);
    }

    /// <summary>
    /// Unlike dg, this method sets the unit itself, before KelvinBei runs. a's non-identity unit
    /// goes through Dim.Id at position 1 with the result dropped. b's unit, passed through Dim.Id
    /// at position 2 unless it is the identity, becomes the result's unit.
    /// </summary>
    internal static Lorrevex.NumVal dw(
      Lorrevex.NumVal a,
      Lorrevex.NumVal b)
    {
        var @new = new Lorrevex.NumVal();
        var dim = b.m_dim;
        var dim1 = a.m_dim;
        if (dim1 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim1, 1U);
        }
        @new.m_dim = dim == Lorrevex.Dim.identity ? dim : Lorrevex.Dim.Id(dim, 2U);
        KelvinBei(ref @new.Data, ref a.Data, ref b.Data);
        var flag = !double.IsInfinity(@new.Data.ip) ? 0 : 1;
        var flag2 = !double.IsInfinity(@new.Data.rp) ? 0 : 1;
        if ((flag | flag2) != 0)
        {
            Mpl.Run.AppException.Raise("floating point error");
        }

        return @new;
    }

    /// <summary>
    /// Repeats co's check and passes the same (matrix, scalar) arguments to fj.
    /// </summary>
    internal static Lorrevex.MatVal dx(
      Lorrevex.MatVal a,
      Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        return fj(a, b);
    }

    /// <summary>
    /// Passes the matrix first to fk, as cp does, but takes it as this method's first parameter.
    /// The column check reports position 2.
    /// </summary>
    internal static Lorrevex.MatVal dy(
      Lorrevex.MatVal a,
      Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2U);
        }

        return fk(a, b);
    }

    /// <summary>
    /// Both arguments must be single columns with equal row counts before fl pairs them. Example: a
    /// 4x1 and a 3x1 matrix pass both column checks and then raise "array size mismatch".
    /// </summary>
    internal static Lorrevex.MatVal dz(
      Lorrevex.MatVal a,
      Lorrevex.MatVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2U);
        }

        if (a.Data.m_rows != b.Data.m_rows)
        {
            Mpl.Run.AppException.Raise("array size mismatch", 0xFFFFFFFF);
        }

        return fl(a, b);
    }

    /// <summary>
    /// Computes KelvinBer of two scalars, with the same unit handling and infinity check as dw.
    /// </summary>
    internal static Lorrevex.NumVal ea(
      Lorrevex.NumVal a,
      Lorrevex.NumVal b)
    {
        var @new = new Lorrevex.NumVal();
        var dim = b.m_dim;
        var dim1 = a.m_dim;
        if (dim1 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim1, 1U);
        }
        @new.m_dim = dim == Lorrevex.Dim.identity ? dim : Lorrevex.Dim.Id(dim, 2U);
        KelvinBer(ref @new.Data, ref a.Data, ref b.Data);
        var flag = !double.IsInfinity(@new.Data.ip) ? 0 : 1;
        var flag2 = !double.IsInfinity(@new.Data.rp) ? 0 : 1;
        if ((flag | flag2) != 0)
        {
            Mpl.Run.AppException.Raise("floating point error");
        }

        return @new;
    }

    internal static Lorrevex.MatVal eb(
      Lorrevex.MatVal a,
      Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        return fm(a, b);
    }

    /// <summary>
    /// Column check reported at position 2, then fn is called with (matrix, scalar), as cr does.
    /// </summary>
    internal static Lorrevex.MatVal ec(
      Lorrevex.MatVal a,
      Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2U);
        }

        return fn(a, b);
    }

    /// <summary>
    /// Applies the same two-vector rules as dz, with matching row counts required, and then calls
    /// fo.
    /// </summary>
    internal static Lorrevex.MatVal ed(
      Lorrevex.MatVal a,
      Lorrevex.MatVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2U);
        }

        if (a.Data.m_rows != b.Data.m_rows)
        {
            Mpl.Run.AppException.Raise("array size mismatch", 0xFFFFFFFF);
        }

        return fo(a, b);
    }

    /// <summary>
    /// Computes Gamma of one scalar. The result keeps a's unit when it is the identity; otherwise
    /// the unit comes from Dim.Id at position 1. Infinite real or imaginary parts raise the error.
    /// </summary>
    internal static Lorrevex.NumVal ee(Lorrevex.NumVal a)
    {
        var @new = new Lorrevex.NumVal();
        var dim = a.m_dim;
        @new.m_dim = dim == Lorrevex.Dim.identity ? dim : Lorrevex.Dim.Id(dim, 1U);
        Gamma(ref @new.Data, ref a.Data);
        var flag = !double.IsInfinity(@new.Data.ip) ? 0 : 1;
        var flag2 = !double.IsInfinity(@new.Data.rp) ? 0 : 1;
        if ((flag | flag2) != 0)
        {
            Mpl.Run.AppException.Raise("floating point error");
        }

        return @new;
    }

    /// <summary>
    /// Computes UpperIncompleteGamma of two scalars. As in dw, only b's unit is carried into the
    /// result, and a's unit is checked through Dim.Id at position 1 with the result dropped.
    /// </summary>
    internal static Lorrevex.NumVal ef(
      Lorrevex.NumVal a,
      Lorrevex.NumVal b)
    {
        var @new = new Lorrevex.NumVal();
        var dim = b.m_dim;
        var dim1 = a.m_dim;
        if (dim1 != Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim1, 1U);
        }
        @new.m_dim = dim == Lorrevex.Dim.identity ? dim : Lorrevex.Dim.Id(dim, 2U);
        UpperIncompleteGamma(ref @new.Data, ref a.Data, ref b.Data);
        var flag = !double.IsInfinity(@new.Data.ip) ? 0 : 1;
        var flag2 = !double.IsInfinity(@new.Data.rp) ? 0 : 1;
        if ((flag | flag2) != 0)
        {
            Mpl.Run.AppException.Raise("floating point error");
        }

        return @new;
    }

    /// <summary>
    /// Repeats cs's column check at position 1 and passes (matrix, scalar) to fq.
    /// </summary>
    internal static Lorrevex.MatVal eg(
      Lorrevex.MatVal a,
      Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }

        return fq(a, b);
    }

    /// <summary>
    /// Column check reported at position 2, then fr receives the matrix first, as in ct.
    /// </summary>
    internal static Lorrevex.MatVal eh(
      Lorrevex.MatVal a,
      Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2U);
        }

        return fr(a, b);
    }
}
