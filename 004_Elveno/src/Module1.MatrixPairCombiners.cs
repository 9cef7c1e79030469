/*
 * Combines two matrix values in two tiers. The seven dispatchers adt through adz first check
 * HasPtrs on both operands. When neither has it, they choose one of four helpers according to
 * whether each operand's m_iarr is null, then overwrite the result's dim with one derived from the
 * right operand. When either operand has it, they fall back to a cell-by-cell combiner. The ten
 * cell-wise combiners walk the left operand's shape column by column, read the same position in
 * the right operand, and send each cell pair to a scalar-scalar, matrix-scalar, scalar-matrix or
 * matrix-matrix helper, calling AppException.Raise when a cell has an unexpected kind or shape.
 */
using Mpl.Run;

internal partial class Module1
{
    /// <summary>
    /// Combines left and right by one of two routes. When neither operand reports HasPtrs, one of
    /// tt, afd, afe or aff builds the result and its dim is then replaced by one taken from the
    /// right operand. Otherwise afc combines the operands cell by cell, and its result is returned
    /// as it is.
    /// </summary>
    internal static Lorrevex.MatVal adt(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        // The direct route needs both operands to lack HasPtrs, so one operand with HasPtrs is
        // enough to send the pair to afc at the end.
        if ((!left.HasPtrs) && (!right.HasPtrs))
        {
            Lorrevex.MatVal mat;
            Lorrevex.Dim rightDim;
            Lorrevex.Dim leftDim;
            Lorrevex.Dim resultDim;
            rightDim = right.m_dim;
            leftDim = left.m_dim;
            // Dim.identity is compared by reference, so only that shared instance skips Dim.Id. A
            // separate Dim object with the same content still goes through Dim.Id with argument
            // 1u.
            if (!object.ReferenceEquals(leftDim, Lorrevex.Dim.identity))
            {
                Lorrevex.Dim.Id(leftDim, 1u);
            }
            // Only the right operand sets the result dim. The shared identity instance is reused
            // as it is, and any other dim is replaced by what Dim.Id returns for it with argument
            // 2u.
            if (object.ReferenceEquals(rightDim, Lorrevex.Dim.identity))
            {
                resultDim = rightDim;
            }
            else
            {
                resultDim = Lorrevex.Dim.Id(rightDim, 2u);
            }
            // Each null/non-null combination of the two m_iarr arrays has its own helper: both
            // null goes to tt, only right's set to afd, only left's set to afe, and both set to
            // aff.
            if (left.m_iarr == null)
            {
                if (right.m_iarr == null)
                {
                    mat = Module1.tt(left, right);
                }
                else
                {
                    mat = Module1.afd(left, right);
                }
            }
            else
            {
                if (right.m_iarr == null)
                {
                    mat = Module1.afe(left, right);
                }
                else
                {
                    mat = Module1.aff(left, right);
                }
            }
            // This runs after the helper returns, so any dim the helper put on mat is overwritten
            // by the value computed above.
            mat.m_dim = resultDim;
            return mat;
        }
        // Reached when either operand has HasPtrs. The dim override above is not applied to afc's
        // result.
        return Module1.afc(left, right);
    }
    /// <summary>
    /// Same two-route scheme as adt, with different helpers. Without HasPtrs on either side, tz,
    /// afh, afi or afj builds the result and the right operand supplies its dim. If either side has
    /// HasPtrs, the cell-wise afg is used instead.
    /// </summary>
    internal static Lorrevex.MatVal adu(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        // If either operand has HasPtrs, the whole block is skipped and the pair goes to afg.
        if ((!left.HasPtrs) && (!right.HasPtrs))
        {
            Lorrevex.MatVal mat;
            Lorrevex.Dim rightDim;
            Lorrevex.Dim leftDim;
            Lorrevex.Dim resultDim;
            rightDim = right.m_dim;
            leftDim = left.m_dim;
            // Only the shared identity object, compared by reference, avoids the Dim.Id call with
            // 1u for the left dim.
            if (!object.ReferenceEquals(leftDim, Lorrevex.Dim.identity))
            {
                Lorrevex.Dim.Id(leftDim, 1u);
            }
            // A right operand whose dim is the identity instance passes it through unchanged. Any
            // other right dim becomes Dim.Id(rightDim, 2u).
            if (object.ReferenceEquals(rightDim, Lorrevex.Dim.identity))
            {
                resultDim = rightDim;
            }
            else
            {
                resultDim = Lorrevex.Dim.Id(rightDim, 2u);
            }
            // The helper is chosen by which m_iarr arrays are present: neither goes to tz, right
            // only to afh, left only to afi, and both to afj.
            if (left.m_iarr == null)
            {
                if (right.m_iarr == null)
                {
                    mat = Module1.tz(left, right);
                }
                else
                {
                    mat = Module1.afh(left, right);
                }
            }
            else
            {
                if (right.m_iarr == null)
                {
                    mat = Module1.afi(left, right);
                }
                else
                {
                    mat = Module1.afj(left, right);
                }
            }
            // The right-derived dim replaces whatever the chosen helper set on mat.
            mat.m_dim = resultDim;
            return mat;
        }
        // afg's result keeps its own dim, because the override only happens on the path above.
        return Module1.afg(left, right);
    }
    /// <summary>
    /// Two-route combiner: with no HasPtrs on either operand, ub, afl, afm or afn produce the
    /// result and the right operand's dim is stamped onto it. Otherwise the pair is combined cell
    /// by cell in afk.
    /// </summary>
    internal static Lorrevex.MatVal adv(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        // Both HasPtrs flags must be false to stay on the direct route.
        if ((!left.HasPtrs) && (!right.HasPtrs))
        {
            Lorrevex.MatVal mat;
            Lorrevex.Dim rightDim;
            Lorrevex.Dim leftDim;
            Lorrevex.Dim resultDim;
            rightDim = right.m_dim;
            leftDim = left.m_dim;
            // The reference test means that only Dim.identity itself skips the Dim.Id(leftDim, 1u)
            // call.
            if (!object.ReferenceEquals(leftDim, Lorrevex.Dim.identity))
            {
                Lorrevex.Dim.Id(leftDim, 1u);
            }
            // The result dim comes from the right operand alone: the identity instance is kept,
            // and any other dim is mapped through Dim.Id with 2u.
            if (object.ReferenceEquals(rightDim, Lorrevex.Dim.identity))
            {
                resultDim = rightDim;
            }
            else
            {
                resultDim = Lorrevex.Dim.Id(rightDim, 2u);
            }
            // The four m_iarr cases map as follows: neither present goes to ub, right only to afl,
            // left only to afm, and both to afn.
            if (left.m_iarr == null)
            {
                if (right.m_iarr == null)
                {
                    mat = Module1.ub(left, right);
                }
                else
                {
                    mat = Module1.afl(left, right);
                }
            }
            else
            {
                if (right.m_iarr == null)
                {
                    mat = Module1.afm(left, right);
                }
                else
                {
                    mat = Module1.afn(left, right);
                }
            }
            // Set last, so it overrides any dim the helper gave mat.
            mat.m_dim = resultDim;
            return mat;
        }
        // Cell-wise fallback for operands with HasPtrs. No dim override is applied here.
        return Module1.afk(left, right);
    }
    /// <summary>
    /// Combines left and right through uf, afp, afq or afr when neither has HasPtrs, then gives the
    /// result the right-derived dim. When either has HasPtrs, afo handles the pair and its result
    /// is returned unchanged.
    /// </summary>
    internal static Lorrevex.MatVal adw(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        // A single operand with HasPtrs sends the pair to afo.
        if ((!left.HasPtrs) && (!right.HasPtrs))
        {
            Lorrevex.MatVal mat;
            Lorrevex.Dim rightDim;
            Lorrevex.Dim leftDim;
            Lorrevex.Dim resultDim;
            rightDim = right.m_dim;
            leftDim = left.m_dim;
            // Dim.identity is matched by reference, not by content, before Dim.Id is called with
            // 1u.
            if (!object.ReferenceEquals(leftDim, Lorrevex.Dim.identity))
            {
                Lorrevex.Dim.Id(leftDim, 1u);
            }
            // The identity instance passes through as is. Otherwise the dim stored on the result
            // is Dim.Id(rightDim, 2u).
            if (object.ReferenceEquals(rightDim, Lorrevex.Dim.identity))
            {
                resultDim = rightDim;
            }
            else
            {
                resultDim = Lorrevex.Dim.Id(rightDim, 2u);
            }
            // Both m_iarr null goes to uf, right non-null only to afp, left non-null only to afq,
            // and both non-null to afr.
            if (left.m_iarr == null)
            {
                if (right.m_iarr == null)
                {
                    mat = Module1.uf(left, right);
                }
                else
                {
                    mat = Module1.afp(left, right);
                }
            }
            else
            {
                if (right.m_iarr == null)
                {
                    mat = Module1.afq(left, right);
                }
                else
                {
                    mat = Module1.afr(left, right);
                }
            }
            // Written after the helper call, so the helper's own dim is discarded in favour of the
            // right-derived one.
            mat.m_dim = resultDim;
            return mat;
        }
        // Reached when either HasPtrs is true. afo's result is returned without touching m_dim.
        return Module1.afo(left, right);
    }
    /// <summary>
    /// Two-route combiner using uh, aft, afu or afv when neither operand has HasPtrs, with the
    /// result dim taken from the right operand. When either has HasPtrs, afs combines cell by cell.
    /// </summary>
    internal static Lorrevex.MatVal adx(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        // If either operand has HasPtrs, the pair goes straight to afs at the end.
        if ((!left.HasPtrs) && (!right.HasPtrs))
        {
            Lorrevex.MatVal mat;
            Lorrevex.Dim rightDim;
            Lorrevex.Dim leftDim;
            Lorrevex.Dim resultDim;
            rightDim = right.m_dim;
            leftDim = left.m_dim;
            // Only the very Dim.identity object skips Dim.Id(leftDim, 1u); an equal copy does not.
            if (!object.ReferenceEquals(leftDim, Lorrevex.Dim.identity))
            {
                Lorrevex.Dim.Id(leftDim, 1u);
            }
            // An identity right dim is reused. Any other right dim is replaced by Dim.Id with
            // argument 2u.
            if (object.ReferenceEquals(rightDim, Lorrevex.Dim.identity))
            {
                resultDim = rightDim;
            }
            else
            {
                resultDim = Lorrevex.Dim.Id(rightDim, 2u);
            }
            // The branch follows the presence of m_iarr on each side: none goes to uh, right only
            // to aft, left only to afu, and both to afv.
            if (left.m_iarr == null)
            {
                if (right.m_iarr == null)
                {
                    mat = Module1.uh(left, right);
                }
                else
                {
                    mat = Module1.aft(left, right);
                }
            }
            else
            {
                if (right.m_iarr == null)
                {
                    mat = Module1.afu(left, right);
                }
                else
                {
                    mat = Module1.afv(left, right);
                }
            }
            // Overrides the helper's dim with the one derived from the right operand.
            mat.m_dim = resultDim;
            return mat;
        }
        // afs's output is returned with its own dim.
        return Module1.afs(left, right);
    }
    /// <summary>
    /// Uses uj, afx, afy or afz for operands without HasPtrs and sets the result dim from the right
    /// operand. Otherwise afw combines the cells one by one.
    /// </summary>
    internal static Lorrevex.MatVal ady(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        // The direct route requires both HasPtrs flags to be false.
        if ((!left.HasPtrs) && (!right.HasPtrs))
        {
            Lorrevex.MatVal mat;
            Lorrevex.Dim rightDim;
            Lorrevex.Dim leftDim;
            Lorrevex.Dim resultDim;
            rightDim = right.m_dim;
            leftDim = left.m_dim;
            // The identity dim is recognised by reference identity before Dim.Id is called with
            // 1u.
            if (!object.ReferenceEquals(leftDim, Lorrevex.Dim.identity))
            {
                Lorrevex.Dim.Id(leftDim, 1u);
            }
            // The result dim is the identity instance when the right dim is that instance, and
            // Dim.Id(rightDim, 2u) in every other case.
            if (object.ReferenceEquals(rightDim, Lorrevex.Dim.identity))
            {
                resultDim = rightDim;
            }
            else
            {
                resultDim = Lorrevex.Dim.Id(rightDim, 2u);
            }
            // Neither m_iarr goes to uj, right only to afx, left only to afy, and both to afz.
            if (left.m_iarr == null)
            {
                if (right.m_iarr == null)
                {
                    mat = Module1.uj(left, right);
                }
                else
                {
                    mat = Module1.afx(left, right);
                }
            }
            else
            {
                if (right.m_iarr == null)
                {
                    mat = Module1.afy(left, right);
                }
                else
                {
                    mat = Module1.afz(left, right);
                }
            }
            // Assigned after the helper returns, replacing any dim it set.
            mat.m_dim = resultDim;
            return mat;
        }
        // Fallback for operands with HasPtrs. afw's dim is left as afw set it.
        return Module1.afw(left, right);
    }
    /// <summary>
    /// With neither operand reporting HasPtrs, ul, agb, agc or agd builds the result, which then
    /// receives a dim derived from the right operand. Otherwise aga combines the operands cell by
    /// cell.
    /// </summary>
    internal static Lorrevex.MatVal adz(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        // One operand with HasPtrs is enough to skip to aga.
        if ((!left.HasPtrs) && (!right.HasPtrs))
        {
            Lorrevex.MatVal mat;
            Lorrevex.Dim rightDim;
            Lorrevex.Dim leftDim;
            Lorrevex.Dim resultDim;
            rightDim = right.m_dim;
            leftDim = left.m_dim;
            // The reference comparison lets only the shared Dim.identity bypass Dim.Id(leftDim,
            // 1u).
            if (!object.ReferenceEquals(leftDim, Lorrevex.Dim.identity))
            {
                Lorrevex.Dim.Id(leftDim, 1u);
            }
            // The right operand alone decides the result dim: identity stays identity, and
            // anything else goes through Dim.Id with 2u.
            if (object.ReferenceEquals(rightDim, Lorrevex.Dim.identity))
            {
                resultDim = rightDim;
            }
            else
            {
                resultDim = Lorrevex.Dim.Id(rightDim, 2u);
            }
            // Both m_iarr null goes to ul, right only to agb, left only to agc, and both to agd.
            if (left.m_iarr == null)
            {
                if (right.m_iarr == null)
                {
                    mat = Module1.ul(left, right);
                }
                else
                {
                    mat = Module1.agb(left, right);
                }
            }
            else
            {
                if (right.m_iarr == null)
                {
                    mat = Module1.agc(left, right);
                }
                else
                {
                    mat = Module1.agd(left, right);
                }
            }
            // The helper's dim is replaced by the right-derived one.
            mat.m_dim = resultDim;
            return mat;
        }
        // Reached when either HasPtrs is true. aga's result is returned unchanged.
        return Module1.aga(left, right);
    }
    /// <summary>
    /// Builds a new matrix shaped like left and fills each cell from the cells at the same position
    /// in left and right. Two NumVal cells go to acj. A NumVal left cell with a MatVal right cell
    /// goes to ij, and a MatVal left cell with a NumVal right cell goes to wz; in both cases the
    /// MatVal must have exactly one column. Two MatVal cells go to ack.
    /// </summary>
    internal static Lorrevex.MatVal aea(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        Lorrevex.MatVal cmat;
        int m_rows;
        int m_cols;
        int j;
        int i;
        object item;
        object leftItem;
        Lorrevex.MatVal mat;
        object rightItem;
        Lorrevex.NumVal leftNum;
        Lorrevex.NumVal rightNum;
        Lorrevex.NumVal scalar;
        // Rows and columns come from left only. right is read at the same (i, j), so it is
        // expected to cover left's shape, and any extra rows or columns of right are never
        // visited.
        m_rows = left.Data.m_rows;
        m_cols = left.Data.m_cols;
        cmat = new Lorrevex.MatVal(m_rows, m_cols);
        // Cells are walked column by column, j outer and i inner: for a 2x2 left the order is
        // (0,0), (1,0), (0,1), (1,1).
        for (j = 0; j < m_cols; j++)
        {
            for (i = 0; i < m_rows; i++)
            {
                rightItem = right.GetAt(i, j);
                leftItem = left.GetAt(i, j);
                leftNum = leftItem as Lorrevex.NumVal;
                if (leftNum != null)
                {
                    rightNum = rightItem as Lorrevex.NumVal;
                    if (rightNum != null)
                    {
                        item = Module1.acj(leftNum, rightNum);
                    }
                    else
                    {
                        mat = rightItem as Lorrevex.MatVal;
                        if (mat == null)
                        {
                            // A right cell that is neither NumVal nor MatVal is raised with code
                            // 1.
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // Next to a scalar, only a single-column MatVal is accepted: a 3x1 cell
                        // passes, while a 1x3 or 2x2 cell raises "must be vector" with code 2.
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        // The matrix is passed first and the scalar second, even though the scalar
                        // came from the left operand.
                        item = Module1.ij(mat, leftNum);
                    }
                }
                else
                {
                    mat = leftItem as Lorrevex.MatVal;
                    if (mat == null)
                    {
                        // A left cell that is neither NumVal nor MatVal is raised with code 2.
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    }
                    scalar = rightItem as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        item = Module1.wz(mat, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal rightMat = rightItem as Lorrevex.MatVal;
                        if (rightMat == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // Two MatVal cells reach ack with no column-count check, unlike the mixed
                        // cases.
                        item = Module1.ack(mat, rightMat);
                    }
                }
                // Each combined value is stored at the same (i, j) it was read from.
                cmat.SetAt(i, j, item);
            }
        }
        return cmat;
    }
    /// <summary>
    /// Same cell-wise scheme as aea, with acl for two scalars, im for scalar-left/matrix-right, xb
    /// for matrix-left/scalar-right and acm for two matrices. The result has left's row and column
    /// counts.
    /// </summary>
    internal static Lorrevex.MatVal aee(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        Lorrevex.MatVal cmat;
        int m_rows;
        int m_cols;
        int j;
        int i;
        object item;
        object leftItem;
        Lorrevex.MatVal mat;
        object rightItem;
        Lorrevex.NumVal leftNum;
        Lorrevex.NumVal rightNum;
        Lorrevex.NumVal scalar;
        // left alone sets the loop bounds, and right is indexed with left's (i, j).
        m_rows = left.Data.m_rows;
        m_cols = left.Data.m_cols;
        cmat = new Lorrevex.MatVal(m_rows, m_cols);
        // Column-major traversal: a 3x2 left visits (0,0), (1,0), (2,0) before moving on to column
        // 1.
        for (j = 0; j < m_cols; j++)
        {
            for (i = 0; i < m_rows; i++)
            {
                rightItem = right.GetAt(i, j);
                leftItem = left.GetAt(i, j);
                leftNum = leftItem as Lorrevex.NumVal;
                if (leftNum != null)
                {
                    rightNum = rightItem as Lorrevex.NumVal;
                    if (rightNum != null)
                    {
                        item = Module1.acl(leftNum, rightNum);
                    }
                    else
                    {
                        mat = rightItem as Lorrevex.MatVal;
                        if (mat == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // The right-hand MatVal must have exactly one column; m_cols of 0 or 2
                        // both raise with code 2.
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        // Arguments are ordered matrix first, then the left scalar.
                        item = Module1.im(mat, leftNum);
                    }
                }
                else
                {
                    mat = leftItem as Lorrevex.MatVal;
                    if (mat == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    }
                    scalar = rightItem as Lorrevex.NumVal;
                    // With a MatVal on the left, the right cell decides between the matrix-scalar
                    // helper xb and the matrix-matrix helper acm.
                    if (scalar != null)
                    {
                        // The left MatVal must have exactly one column to be paired with a scalar.
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        item = Module1.xb(mat, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal rightMat = rightItem as Lorrevex.MatVal;
                        if (rightMat == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // No shape check is made between the two MatVal cells before acm.
                        item = Module1.acm(mat, rightMat);
                    }
                }
                cmat.SetAt(i, j, item);
            }
        }
        // Every cell of the new matrix has been set by the loops above, one SetAt per (i, j).
        return cmat;
    }
    /// <summary>
    /// Cell-wise combiner of the aea kind: acn handles two NumVal cells, iw handles a NumVal left
    /// with a one-column MatVal right, xd handles a one-column MatVal left with a NumVal right, and
    /// aco handles two MatVal cells.
    /// </summary>
    internal static Lorrevex.MatVal aei(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        Lorrevex.MatVal cmat;
        int m_rows;
        int m_cols;
        int j;
        int i;
        object item;
        object leftItem;
        Lorrevex.MatVal mat;
        object rightItem;
        Lorrevex.NumVal leftNum;
        Lorrevex.NumVal rightNum;
        Lorrevex.NumVal scalar;
        // The new matrix takes left's dimensions. right is only read at positions inside them.
        m_rows = left.Data.m_rows;
        m_cols = left.Data.m_cols;
        cmat = new Lorrevex.MatVal(m_rows, m_cols);
        // The outer loop runs over columns, so all rows of column 0 are done before column 1.
        for (j = 0; j < m_cols; j++)
        {
            for (i = 0; i < m_rows; i++)
            {
                rightItem = right.GetAt(i, j);
                leftItem = left.GetAt(i, j);
                leftNum = leftItem as Lorrevex.NumVal;
                if (leftNum != null)
                {
                    rightNum = rightItem as Lorrevex.NumVal;
                    if (rightNum != null)
                    {
                        item = Module1.acn(leftNum, rightNum);
                    }
                    else
                    {
                        mat = rightItem as Lorrevex.MatVal;
                        if (mat == null)
                        {
                            // Code 1 is used when the right cell has an unexpected kind.
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        if (mat.Data.m_cols != 1)
                        {
                            // Here the code is 2 even though the checked value came from the right
                            // operand.
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        // iw receives the matrix first and the scalar second.
                        item = Module1.iw(mat, leftNum);
                    }
                }
                else
                {
                    mat = leftItem as Lorrevex.MatVal;
                    if (mat == null)
                    {
                        // Code 2 is used when the left cell has an unexpected kind.
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    }
                    scalar = rightItem as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        item = Module1.xd(mat, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal rightMat = rightItem as Lorrevex.MatVal;
                        if (rightMat == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // aco receives the two MatVal cells in left, right order, with no column
                        // check.
                        item = Module1.aco(mat, rightMat);
                    }
                }
                cmat.SetAt(i, j, item);
            }
        }
        return cmat;
    }
    /// <summary>
    /// Builds a left-shaped result cell by cell: acp for two scalars, iz for
    /// scalar-left/vector-right, xf for vector-left/scalar-right and acq for two matrices. A vector
    /// here means a MatVal with exactly one column.
    /// </summary>
    internal static Lorrevex.MatVal aem(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        Lorrevex.MatVal cmat;
        int m_rows;
        int m_cols;
        int j;
        int i;
        object item;
        object leftItem;
        Lorrevex.MatVal mat;
        object rightItem;
        Lorrevex.NumVal leftNum;
        Lorrevex.NumVal rightNum;
        Lorrevex.NumVal scalar;
        // Only left's Data supplies the row and column counts.
        m_rows = left.Data.m_rows;
        m_cols = left.Data.m_cols;
        cmat = new Lorrevex.MatVal(m_rows, m_cols);
        // Visit order is column-major, as in the other combiners here.
        for (j = 0; j < m_cols; j++)
        {
            for (i = 0; i < m_rows; i++)
            {
                rightItem = right.GetAt(i, j);
                leftItem = left.GetAt(i, j);
                leftNum = leftItem as Lorrevex.NumVal;
                if (leftNum != null)
                {
                    rightNum = rightItem as Lorrevex.NumVal;
                    if (rightNum != null)
                    {
                        item = Module1.acp(leftNum, rightNum);
                    }
                    else
                    {
                        mat = rightItem as Lorrevex.MatVal;
                        if (mat == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // A right MatVal next to a left scalar must have m_cols equal to 1,
                        // otherwise Raise is called with code 2.
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        // The matrix goes before the scalar in the call to iz.
                        item = Module1.iz(mat, leftNum);
                    }
                }
                else
                {
                    mat = leftItem as Lorrevex.MatVal;
                    if (mat == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    }
                    scalar = rightItem as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        // The left MatVal must be single-column before xf is used.
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        item = Module1.xf(mat, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal rightMat = rightItem as Lorrevex.MatVal;
                        if (rightMat == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // Two MatVal cells go to acq without a column check.
                        item = Module1.acq(mat, rightMat);
                    }
                }
                // The result is written at the position the inputs were read from.
                cmat.SetAt(i, j, item);
            }
        }
        return cmat;
    }
    /// <summary>
    /// Same cell-wise dispatch as aea, with acr, je, xh and acs as the four helpers for
    /// scalar-scalar, scalar-matrix, matrix-scalar and matrix-matrix pairs.
    /// </summary>
    internal static Lorrevex.MatVal aeq(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        Lorrevex.MatVal cmat;
        int m_rows;
        int m_cols;
        int j;
        int i;
        object item;
        object leftItem;
        Lorrevex.MatVal mat;
        object rightItem;
        Lorrevex.NumVal leftNum;
        Lorrevex.NumVal rightNum;
        Lorrevex.NumVal scalar;
        // Bounds come from left; right must hold a cell at each of left's (i, j) positions.
        m_rows = left.Data.m_rows;
        m_cols = left.Data.m_cols;
        cmat = new Lorrevex.MatVal(m_rows, m_cols);
        // j walks columns and i walks rows inside each column.
        for (j = 0; j < m_cols; j++)
        {
            for (i = 0; i < m_rows; i++)
            {
                rightItem = right.GetAt(i, j);
                leftItem = left.GetAt(i, j);
                leftNum = leftItem as Lorrevex.NumVal;
                if (leftNum != null)
                {
                    rightNum = rightItem as Lorrevex.NumVal;
                    if (rightNum != null)
                    {
                        item = Module1.acr(leftNum, rightNum);
                    }
                    else
                    {
                        mat = rightItem as Lorrevex.MatVal;
                        if (mat == null)
                        {
                            // A right cell that is neither a NumVal nor a MatVal is raised with
                            // code 1.
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        // je is called with the matrix first, then the scalar taken from left.
                        item = Module1.je(mat, leftNum);
                    }
                }
                else
                {
                    mat = leftItem as Lorrevex.MatVal;
                    if (mat == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    }
                    scalar = rightItem as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        // A multi-column left MatVal paired with a scalar raises with code 2.
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        item = Module1.xh(mat, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal rightMat = rightItem as Lorrevex.MatVal;
                        if (rightMat == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // The matrix-matrix case goes to acs with no column-count check.
                        item = Module1.acs(mat, rightMat);
                    }
                }
                cmat.SetAt(i, j, item);
            }
        }
        return cmat;
    }
    /// <summary>
    /// Cell-wise combiner: act for two NumVal cells, jh for NumVal left with a one-column MatVal
    /// right, xj for a one-column MatVal left with NumVal right, and acu for two MatVal cells. The
    /// result has left's shape.
    /// </summary>
    internal static Lorrevex.MatVal aeu(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        Lorrevex.MatVal cmat;
        int m_rows;
        int m_cols;
        int j;
        int i;
        object item;
        object leftItem;
        Lorrevex.MatVal mat;
        object rightItem;
        Lorrevex.NumVal leftNum;
        Lorrevex.NumVal rightNum;
        Lorrevex.NumVal scalar;
        // The shape is read from left.Data, and right is indexed with the same (i, j).
        m_rows = left.Data.m_rows;
        m_cols = left.Data.m_cols;
        cmat = new Lorrevex.MatVal(m_rows, m_cols);
        // Column-major iteration: a 1x3 left visits (0,0), (0,1), (0,2).
        for (j = 0; j < m_cols; j++)
        {
            for (i = 0; i < m_rows; i++)
            {
                rightItem = right.GetAt(i, j);
                leftItem = left.GetAt(i, j);
                leftNum = leftItem as Lorrevex.NumVal;
                if (leftNum != null)
                {
                    rightNum = rightItem as Lorrevex.NumVal;
                    if (rightNum != null)
                    {
                        item = Module1.act(leftNum, rightNum);
                    }
                    else
                    {
                        mat = rightItem as Lorrevex.MatVal;
                        if (mat == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // Only an m_cols of exactly 1 passes; any other column count raises with
                        // code 2.
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        // jh gets the matrix, then the scalar.
                        item = Module1.jh(mat, leftNum);
                    }
                }
                else
                {
                    mat = leftItem as Lorrevex.MatVal;
                    if (mat == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    }
                    scalar = rightItem as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        // The left MatVal must have a single column before it is combined with a
                        // scalar.
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        item = Module1.xj(mat, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal rightMat = rightItem as Lorrevex.MatVal;
                        if (rightMat == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // acu receives both MatVal cells, unchecked for shape here.
                        item = Module1.acu(mat, rightMat);
                    }
                }
                cmat.SetAt(i, j, item);
            }
        }
        return cmat;
    }
    /// <summary>
    /// Fills a new left-shaped matrix by dispatching each cell pair: acv for scalar-scalar, jm for
    /// scalar-vector, xl for vector-scalar and acw for matrix-matrix.
    /// </summary>
    internal static Lorrevex.MatVal aey(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        Lorrevex.MatVal cmat;
        int m_rows;
        int m_cols;
        int j;
        int i;
        object item;
        object leftItem;
        Lorrevex.MatVal mat;
        object rightItem;
        Lorrevex.NumVal leftNum;
        Lorrevex.NumVal rightNum;
        Lorrevex.NumVal scalar;
        // left defines the rows and columns, and cells of right outside them are not read.
        m_rows = left.Data.m_rows;
        m_cols = left.Data.m_cols;
        cmat = new Lorrevex.MatVal(m_rows, m_cols);
        // The traversal goes column by column.
        for (j = 0; j < m_cols; j++)
        {
            for (i = 0; i < m_rows; i++)
            {
                rightItem = right.GetAt(i, j);
                leftItem = left.GetAt(i, j);
                leftNum = leftItem as Lorrevex.NumVal;
                if (leftNum != null)
                {
                    rightNum = rightItem as Lorrevex.NumVal;
                    if (rightNum != null)
                    {
                        item = Module1.acv(leftNum, rightNum);
                    }
                    else
                    {
                        mat = rightItem as Lorrevex.MatVal;
                        if (mat == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // The right MatVal must be a single column when the left cell is a scalar.
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        // jm takes the matrix first, followed by the left scalar.
                        item = Module1.jm(mat, leftNum);
                    }
                }
                else
                {
                    mat = leftItem as Lorrevex.MatVal;
                    if (mat == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    }
                    scalar = rightItem as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        // A single-column left MatVal is required when the right cell is a NumVal.
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        item = Module1.xl(mat, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal rightMat = rightItem as Lorrevex.MatVal;
                        if (rightMat == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // Two MatVal cells go to acw with no column check.
                        item = Module1.acw(mat, rightMat);
                    }
                }
                cmat.SetAt(i, j, item);
            }
        }
        return cmat;
    }
    /// <summary>
    /// Cell-wise fallback used by adt: acx for two NumVal cells, jp for a scalar left with a
    /// one-column MatVal right, xn for a one-column MatVal left with a scalar right, and acy for
    /// two MatVal cells. The result takes left's shape.
    /// </summary>
    internal static Lorrevex.MatVal afc(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        Lorrevex.MatVal cmat;
        int m_rows;
        int m_cols;
        int j;
        int i;
        object item;
        object leftItem;
        Lorrevex.MatVal mat;
        object rightItem;
        Lorrevex.NumVal leftNum;
        Lorrevex.NumVal rightNum;
        Lorrevex.NumVal scalar;
        // Row and column counts come only from left.
        m_rows = left.Data.m_rows;
        m_cols = left.Data.m_cols;
        cmat = new Lorrevex.MatVal(m_rows, m_cols);
        // Cells are visited column-major, j outer and i inner.
        for (j = 0; j < m_cols; j++)
        {
            for (i = 0; i < m_rows; i++)
            {
                rightItem = right.GetAt(i, j);
                leftItem = left.GetAt(i, j);
                leftNum = leftItem as Lorrevex.NumVal;
                if (leftNum != null)
                {
                    rightNum = rightItem as Lorrevex.NumVal;
                    if (rightNum != null)
                    {
                        item = Module1.acx(leftNum, rightNum);
                    }
                    else
                    {
                        mat = rightItem as Lorrevex.MatVal;
                        if (mat == null)
                        {
                            // Code 1 marks a right cell of an unexpected kind.
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // A right MatVal that does not have exactly one column raises with code 2.
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        // The matrix is the first argument of jp and the scalar is the second.
                        item = Module1.jp(mat, leftNum);
                    }
                }
                else
                {
                    mat = leftItem as Lorrevex.MatVal;
                    if (mat == null)
                    {
                        // Code 2 marks a left cell of an unexpected kind.
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    }
                    scalar = rightItem as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        item = Module1.xn(mat, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal rightMat = rightItem as Lorrevex.MatVal;
                        if (rightMat == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // acy gets both MatVal cells without a column-count check.
                        item = Module1.acy(mat, rightMat);
                    }
                }
                cmat.SetAt(i, j, item);
            }
        }
        return cmat;
    }
    /// <summary>
    /// Cell-wise fallback used by adu: acz for scalar pairs, jw for scalar-left/vector-right, xp
    /// for vector-left/scalar-right and ada for matrix pairs, giving a result with left's shape.
    /// </summary>
    internal static Lorrevex.MatVal afg(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        Lorrevex.MatVal cmat;
        int m_rows;
        int m_cols;
        int j;
        int i;
        object item;
        object leftItem;
        Lorrevex.MatVal mat;
        object rightItem;
        Lorrevex.NumVal leftNum;
        Lorrevex.NumVal rightNum;
        Lorrevex.NumVal scalar;
        // The loop bounds come from left, and right is read at each of left's positions.
        m_rows = left.Data.m_rows;
        m_cols = left.Data.m_cols;
        cmat = new Lorrevex.MatVal(m_rows, m_cols);
        // Column-major walk: all rows of a column are done before the next column.
        for (j = 0; j < m_cols; j++)
        {
            for (i = 0; i < m_rows; i++)
            {
                rightItem = right.GetAt(i, j);
                leftItem = left.GetAt(i, j);
                leftNum = leftItem as Lorrevex.NumVal;
                if (leftNum != null)
                {
                    rightNum = rightItem as Lorrevex.NumVal;
                    if (rightNum != null)
                    {
                        item = Module1.acz(leftNum, rightNum);
                    }
                    else
                    {
                        mat = rightItem as Lorrevex.MatVal;
                        if (mat == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // The right MatVal must have m_cols of exactly 1, otherwise Raise is
                        // called with code 2.
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        // jw is passed the matrix, then the scalar from left.
                        item = Module1.jw(mat, leftNum);
                    }
                }
                else
                {
                    mat = leftItem as Lorrevex.MatVal;
                    if (mat == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    }
                    scalar = rightItem as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        // The left MatVal must be single-column to pair with the right scalar.
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        item = Module1.xp(mat, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal rightMat = rightItem as Lorrevex.MatVal;
                        if (rightMat == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // ada handles two MatVal cells, and no column check is made first.
                        item = Module1.ada(mat, rightMat);
                    }
                }
                cmat.SetAt(i, j, item);
            }
        }
        return cmat;
    }
    /// <summary>
    /// Cell-wise fallback used by adv: adb for two NumVal cells, jz for a NumVal left with a
    /// one-column MatVal right, xr for a one-column MatVal left with a NumVal right, and adc for
    /// two MatVal cells. The result is shaped like left.
    /// </summary>
    internal static Lorrevex.MatVal afk(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        Lorrevex.MatVal cmat;
        int m_rows;
        int m_cols;
        int j;
        int i;
        object item;
        object leftItem;
        Lorrevex.MatVal mat;
        object rightItem;
        Lorrevex.NumVal leftNum;
        Lorrevex.NumVal rightNum;
        Lorrevex.NumVal scalar;
        // left supplies the dimensions, and right is indexed at the same (i, j).
        m_rows = left.Data.m_rows;
        m_cols = left.Data.m_cols;
        cmat = new Lorrevex.MatVal(m_rows, m_cols);
        // The outer loop runs over columns and the inner loop over rows.
        for (j = 0; j < m_cols; j++)
        {
            for (i = 0; i < m_rows; i++)
            {
                rightItem = right.GetAt(i, j);
                leftItem = left.GetAt(i, j);
                leftNum = leftItem as Lorrevex.NumVal;
                if (leftNum != null)
                {
                    rightNum = rightItem as Lorrevex.NumVal;
                    if (rightNum != null)
                    {
                        item = Module1.adb(leftNum, rightNum);
                    }
                    else
                    {
                        mat = rightItem as Lorrevex.MatVal;
                        if (mat == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // Next to a left scalar, a right MatVal with other than one column raises
                        // with code 2.
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        // jz receives the matrix before the scalar.
                        item = Module1.jz(mat, leftNum);
                    }
                }
                else
                {
                    mat = leftItem as Lorrevex.MatVal;
                    if (mat == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    }
                    scalar = rightItem as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        // A left MatVal must be single-column when paired with a scalar.
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                        }
                        item = Module1.xr(mat, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal rightMat = rightItem as Lorrevex.MatVal;
                        if (rightMat == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        }
                        // adc receives the two MatVal cells with no shape check.
                        item = Module1.adc(mat, rightMat);
                    }
                }
                // The combined value goes into the same (i, j) of the result.
                cmat.SetAt(i, j, item);
            }
        }
        return cmat;
    }
}
