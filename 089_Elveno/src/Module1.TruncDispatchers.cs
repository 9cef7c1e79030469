/*
 * Routes operations on a MatVal and a NumVal, or on two MatVals, to separate routines chosen by
 * how each MatVal stores its data. Dispatchers such as apa, apc, aqq and arp first test HasPtrs.
 * They then test whether m_iarr is null and, for a scalar right operand, whether b.Data.ip is
 * exactly zero, and hand the operands to one routine. When HasPtrs is set they call a walker (apr,
 * apx, aqu, arb and others). The walker builds a result of a's shape, reads each cell with GetAt
 * and combines it by kind: scalar with scalar, scalar with matrix, or matrix with matrix. Matrix
 * cells go back into a dispatcher or into guards such as aqm and arm, which require one-column
 * operands of equal length, so nested matrices pass through the same chains again.
 */
using Lorrevex;

internal partial class Module1
    {
/// <summary>
/// Picks the routine for matrix a combined with scalar b. HasPtrs is tested first, so a matrix of
/// object elements always goes to the apr walker and never reaches the routines that take b.Data by
/// ref. A null m_iarr splits on b.Data.ip between aqg and aps. A non-null m_iarr goes to apt
/// whatever ip holds.
/// </summary>
internal static MatVal apa(MatVal a, NumVal b)
    {
    if (a.HasPtrs)
        {
        return apr(a, b);
        }
    if (a.m_iarr == null)
        {
        // The comparison is exact: 0d and -0d both compare equal and select aqg. Any other value,
        // NaN included, selects aps.
        if (b.Data.ip == 0d)
            {
            return aqg(a, ref b.Data);
            }
        return aps(a, ref b.Data);
        }
    return apt(a, ref b.Data);
    }
/// <summary>
/// Makes the same three-way choice as apa with its own targets: apu for object elements, aqi when
/// ip is zero, apv otherwise and apw when m_iarr is set. apx calls it with the cell matrix first
/// and the scalar second, so the matrix always comes first here even when the scalar was the left
/// operand.
/// </summary>
internal static MatVal apb(MatVal a, NumVal b)
    {
    if (a.HasPtrs)
        {
        return apu(a, b);
        }
    if (a.m_iarr == null)
        {
        if (b.Data.ip == 0d)
            {
            return aqi(a, ref b.Data);
            }
        return apv(a, ref b.Data);
        }
    return apw(a, ref b.Data);
    }
/// <summary>
/// Chooses the routine for two matrices. No shape check is made here; the apx walker and the four
/// storage routines receive a and b exactly as given.
/// </summary>
internal static MatVal apc(MatVal a, MatVal b)
    {
    // The non-short-circuit | evaluates both HasPtrs. If either operand holds object elements, apx
    // walks both of them cell by cell.
    if (a.HasPtrs|b.HasPtrs)
        {
        return apx(a,b);
        }
    // The four combinations of null and non-null m_iarr each map to one routine. Both null gives
    // aqf, only b set gives apy, only a set gives apz and both set gives aqa.
    if (a.m_iarr == null)
        {
        if (b.m_iarr == null)
            {
            return aqf(a,b);
            }
        return apy(a,b);
        }
    if (b.m_iarr == null)
        {
        return apz(a,b);
        }
    return aqa(a,b);
    }
/// <summary>
/// Applies a one-operand routine to every cell of x. Scalar cells go to aol and matrix cells to
/// aom. Each return value is stored at the same position in a new MatVal with x's rows and columns.
/// </summary>
internal static MatVal apd(MatVal @x)
    {
    // The shape is read from x.Data. With zero rows or columns the loops never run, and the new
    // MatVal is returned as constructed.
    int rows = @x.Data.m_rows;
    int cols = @x.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    // Cells are visited column by column. For a 2x3 x the order is (0,0), (1,0), (0,1), (1,1),
    // (0,2), (1,2).
    for ( int col = 0; col < cols; col++ )
        {
        for ( int row = 0; row < rows; row++ )
            {
            object item = @x.GetAt(row, col);
            object value;
            NumVal num = item as NumVal;
            if ((object)num != null)
                {
                value = aol(num);
                }
            else
                {
                MatVal mat = item as MatVal;
                // A cell that is neither a NumVal nor a MatVal is rejected. If Raise returns, the
                // partly filled result goes back, and the cells not yet reached are left as the
                // constructor made them.
                if ((object)mat == null)
                    {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                    return result;
                    }
                value = aom(mat);
                }
            result.SetAt(row, col, value);
            }
        }
    return result;
    }
/// <summary>
/// Combines each cell of a with the scalar b and stores the outcome at the same position in a
/// result of a's shape. A scalar cell goes with b to aon and a matrix cell to aoo. The MatVal tests
/// on b lead to aop and aoq, with the matrix argument first for aop.
/// </summary>
internal static MatVal apf(MatVal a, NumVal b)
    {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    for ( int col = 0; col < cols; col++ )
        {
        for ( int row = 0; row < rows; row++ )
            {
            object item = a.GetAt(row, col);
            object value;
            NumVal num = item as NumVal;
            if ((object)num != null)
                {
                // Casting through object lets one pattern test the right operand for either kind.
                // b is declared NumVal, so it passes this test whenever it is non-null. A null b
                // fails both tests and reaches the Raise with 2u.
                NumVal rightNum = (object)b as NumVal;
                if ((object)rightNum != null)
                    {
                    value = aon(num, rightNum);
                    }
                else
                    {
                    MatVal rightMat = (object)b as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                        }
                    value = aop(rightMat, num);
                    }
                }
            else
                {
                MatVal mat = item as MatVal;
                if ((object)mat == null)
                    {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                    return result;
                    }
                NumVal rightNum = (object)b as NumVal;
                if ((object)rightNum != null)
                    {
                    value = aoo(mat, rightNum);
                    }
                else
                    {
                    MatVal rightMat = (object)b as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                        }
                    value = aoq(mat, rightMat);
                    }
                }
            // Each cell is written only after its routine has returned, so a Raise in any branch
            // leaves this and later cells unwritten.
            result.SetAt(row, col, value);
            }
        }
    return result;
    }
/// <summary>
/// Walker pairing aqk with scalar cells and aop with matrix cells. When a cell must be combined
/// with a matrix right operand, that matrix has to be one column. For scalar cells the check is
/// made here before aqq; for matrix cells aqm makes it and also requires equal row counts.
/// </summary>
internal static MatVal api(MatVal a, NumVal b)
    {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    for ( int col = 0; col < cols; col++ )
        {
        for ( int row = 0; row < rows; row++ )
            {
            object item = a.GetAt(row, col);
            object value;
            NumVal num = item as NumVal;
            if ((object)num != null)
                {
                NumVal rightNum = (object)b as NumVal;
                if ((object)rightNum != null)
                    {
                    value = aqk(num, rightNum);
                    }
                else
                    {
                    MatVal rightMat = (object)b as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                        }
                    // The right matrix must have exactly one column before aqq. A 3x1 passes, and
                    // a 1x3 raises "must be vector".
                    if (rightMat.Data.m_cols != 1)
                        {
                        Mpl.Run.AppException.Raise("must be vector", 2u);
                        return result;
                        }
                    value = aqq(rightMat, num);
                    }
                }
            else
                {
                MatVal mat = item as MatVal;
                if ((object)mat == null)
                    {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                    }
                NumVal rightNum = (object)b as NumVal;
                if ((object)rightNum != null)
                    {
                    value = aop(mat, rightNum);
                    }
                else
                    {
                    MatVal rightMat = (object)b as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                        }
                    value = aqm(mat, rightMat);
                    }
                }
            result.SetAt(row, col, value);
            }
        }
    return result;
    }
/// <summary>
/// Walks a and b together, pairing cells at the same row and column, and combines each pair by
/// kind. Two scalars go to aon, a scalar with a matrix goes to aoy or aox, and two matrices go to
/// aoq. Only a's dimensions drive the loops, so b is read at every index of a, and nothing here
/// checks that b has the same shape.
/// </summary>
internal static MatVal apl(MatVal a, MatVal b)
    {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    for ( int col = 0; col < cols; col++ )
        {
        for ( int row = 0; row < rows; row++ )
            {
            // b's cell is read before a's; both come from the same (row, col).
            object right = b.GetAt(row, col);
            object left = a.GetAt(row, col);
            object value;
            NumVal leftNum = left as NumVal;
            if ((object)leftNum != null)
                {
                NumVal rightNum = right as NumVal;
                if ((object)rightNum != null)
                    {
                    value = aon(leftNum, rightNum);
                    }
                else
                    {
                    MatVal rightMat = right as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                        }
                    // In a mixed pair the matrix side must be a column vector. aoy and aox both
                    // take the matrix first whichever side it came from. The Raise code is 2u when
                    // the matrix came from b and 1u when it came from a.
                    if (rightMat.Data.m_cols != 1)
                        {
                        Mpl.Run.AppException.Raise("must be vector", 2u);
                        return result;
                        }
                    value = aoy(rightMat, leftNum);
                    }
                }
            else
                {
                MatVal leftMat = left as MatVal;
                if ((object)leftMat == null)
                    {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                    return result;
                    }
                NumVal rightNum = right as NumVal;
                if ((object)rightNum != null)
                    {
                    if (leftMat.Data.m_cols != 1)
                        {
                        Mpl.Run.AppException.Raise("must be vector", 1u);
                        return result;
                        }
                    value = aox(leftMat, rightNum);
                    }
                else
                    {
                    MatVal rightMat = right as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                        }
                    value = aoq(leftMat, rightMat);
                    }
                }
            result.SetAt(row, col, value);
            }
        }
    return result;
    }
/// <summary>
/// Same per-cell walk as apd, with aor for scalar cells and aos for matrix cells. Any other kind of
/// cell raises.
/// </summary>
internal static MatVal app(MatVal @x)
    {
    int rows = @x.Data.m_rows;
    int cols = @x.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    for ( int col = 0; col < cols; col++ )
        {
        for ( int row = 0; row < rows; row++ )
            {
            object item = @x.GetAt(row, col);
            object value;
            NumVal num = item as NumVal;
            if ((object)num != null)
                {
                value = aor(num);
                }
            else
                {
                MatVal mat = item as MatVal;
                if ((object)mat == null)
                    {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                    return result;
                    }
                value = aos(mat);
                }
            result.SetAt(row, col, value);
            }
        }
    return result;
    }
/// <summary>
/// Walker that apa uses when a holds object elements. Scalar cells meet b in aot, and matrix cells
/// go to aou with the matrix first. The results keep a's layout cell for cell.
/// </summary>
internal static MatVal apr(MatVal a, NumVal b)
    {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    for ( int col = 0; col < cols; col++ )
        {
        for ( int row = 0; row < rows; row++ )
            {
            object item = a.GetAt(row, col);
            object value;
            NumVal num = item as NumVal;
            if ((object)num != null)
                {
                NumVal rightNum = (object)b as NumVal;
                if ((object)rightNum != null)
                    {
                    value = aot(num, rightNum);
                    }
                else
                    {
                    MatVal rightMat = (object)b as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                        }
                    value = aov(rightMat, num);
                    }
                }
            else
                {
                MatVal mat = item as MatVal;
                if ((object)mat == null)
                    {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                    return result;
                    }
                NumVal rightNum = (object)b as NumVal;
                if ((object)rightNum != null)
                    {
                    value = aou(mat, rightNum);
                    }
                else
                    {
                    MatVal rightMat = (object)b as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                        }
                    value = aow(mat, rightMat);
                    }
                }
            result.SetAt(row, col, value);
            }
        }
    return result;
    }
/// <summary>
/// Walker for apb's object-element case. Scalar cells pair with b in aqn and matrix cells go to
/// aov. The two-matrix branch goes through aqp, which requires one-column operands of equal length.
/// </summary>
internal static MatVal apu(MatVal a, NumVal b)
    {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    for ( int col = 0; col < cols; col++ )
        {
        for ( int row = 0; row < rows; row++ )
            {
            object item = a.GetAt(row, col);
            object value;
            NumVal num = item as NumVal;
            if ((object)num != null)
                {
                NumVal rightNum = (object)b as NumVal;
                if ((object)rightNum != null)
                    {
                    value = aqn(num, rightNum);
                    }
                else
                    {
                    MatVal rightMat = (object)b as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                        }
                    // A scalar cell reaches aqs with a matrix right operand only if that matrix
                    // has exactly one column.
                    if (rightMat.Data.m_cols != 1)
                        {
                        Mpl.Run.AppException.Raise("must be vector", 2u);
                        return result;
                        }
                    value = aqs(rightMat, num);
                    }
                }
            else
                {
                MatVal mat = item as MatVal;
                if ((object)mat == null)
                    {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                    }
                NumVal rightNum = (object)b as NumVal;
                if ((object)rightNum != null)
                    {
                    value = aov(mat, rightNum);
                    }
                else
                    {
                    MatVal rightMat = (object)b as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                        }
                    value = aqp(mat, rightMat);
                    }
                }
            result.SetAt(row, col, value);
            }
        }
    return result;
    }
/// <summary>
/// Pairwise walker that apc uses when either matrix holds object elements. Two scalar cells go to
/// aot and two matrix cells to aow. In a mixed pair the matrix cell must be one column and goes
/// with the scalar to apb or apa. Those dispatch again, so a column that itself holds object
/// elements is walked by apu or apr in turn.
/// </summary>
internal static MatVal apx(MatVal a, MatVal b)
    {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    for ( int col = 0; col < cols; col++ )
        {
        for ( int row = 0; row < rows; row++ )
            {
            object right = b.GetAt(row, col);
            object left = a.GetAt(row, col);
            object value;
            NumVal leftNum = left as NumVal;
            if ((object)leftNum != null)
                {
                NumVal rightNum = right as NumVal;
                if ((object)rightNum != null)
                    {
                    value = aot(leftNum, rightNum);
                    }
                else
                    {
                    MatVal rightMat = right as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                        }
                    if (rightMat.Data.m_cols != 1)
                        {
                        Mpl.Run.AppException.Raise("must be vector", 2u);
                        return result;
                        }
                    // apb is used when the matrix came from the right and apa when it came from
                    // the left. Both take the matrix first, so the choice of dispatcher is what
                    // keeps the side apart.
                    value = apb(rightMat, leftNum);
                    }
                }
            else
                {
                MatVal leftMat = left as MatVal;
                if ((object)leftMat == null)
                    {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                    return result;
                    }
                NumVal rightNum = right as NumVal;
                if ((object)rightNum != null)
                    {
                    if (leftMat.Data.m_cols != 1)
                        {
                        Mpl.Run.AppException.Raise("must be vector", 1u);
                        return result;
                        }
                    // A 2x1 left cell paired with a scalar right cell is passed here as apa(2x1,
                    // scalar). A 2x2 left cell raises with code 1u first.
                    value = apa(leftMat, rightNum);
                    }
                else
                    {
                    MatVal rightMat = right as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                        }
                    value = aow(leftMat, rightMat);
                    }
                }
            result.SetAt(row, col, value);
            }
        }
    return result;
    }
/// <summary>
/// Applies mcFloor to the magnitude of y and then restores y's sign, so for any y other than zero,
/// aqj(x, -y) equals -aqj(x, y). y is passed to mcFloor first and x second, the reverse of this
/// method's parameter order.
/// </summary>
internal static double aqj(double x, double y)
    {
    double val;
    // Only a strictly negative y takes the mirrored branch. For example, y = -2.5 gives
    // -mcFloor(2.5, x) and y = 2.5 gives mcFloor(2.5, x). y = 0 and y = -0.0 both fail y<0 and
    // take the plain branch, and so does NaN, which reaches mcFloor unchanged.
    switch ( y<0 )
        {
    case true :
    val=-mcFloor(-y,x);
    break;
    default:
    val=mcFloor(y,x);
    break;
        }
        return val;
    }
/// <summary>
/// Guard in front of aqq that requires a to have exactly one column. b is passed on unchanged. The
/// guard has no early return, so aqq runs after the check unless Raise leaves the method.
/// </summary>
internal static MatVal aql(MatVal a, NumVal b)
    {
    if (a.Data.m_cols != 1)
        {
        Mpl.Run.AppException.Raise("must be vector", 2u);
        }
    return aqq(a,b);
    }
/// <summary>
/// Checks before aqr that both operands are column vectors of the same length. The checks run in
/// order: a's columns, then b's columns, then the row counts. A 4x1 with a 4x1 passes, a 4x1 with a
/// 3x1 reaches the size-mismatch Raise, and a 4x2 first fails the column test for operand 1u.
/// </summary>
internal static MatVal aqm(MatVal a, MatVal b)
    {
    if (a.Data.m_cols != 1)
        {
        Mpl.Run.AppException.Raise("must be vector", 1u);
        }
    if (b.Data.m_cols != 1)
        {
        Mpl.Run.AppException.Raise("must be vector", 2u);
        }
    // Row counts are compared only after both column tests, so the mismatch message means two
    // columns of different lengths.
    if (a.Data.m_rows != b.Data.m_rows)
        {
        Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
    return aqr(a,b);
    }
/// <summary>
/// Same one-column guard as aql, placed in front of aqs instead of aqq.
/// </summary>
internal static MatVal aqo(MatVal a, NumVal b)
    {
    if (a.Data.m_cols != 1)
        {
        Mpl.Run.AppException.Raise("must be vector", 2u);
        }
    return aqs(a,b);
    }
/// <summary>
/// Same three checks as aqm in the same order, followed by aqt.
/// </summary>
internal static MatVal aqp(MatVal a, MatVal b)
    {
    if (a.Data.m_cols != 1)
        {
        Mpl.Run.AppException.Raise("must be vector", 1u);
        }
    if (b.Data.m_cols != 1)
        {
        Mpl.Run.AppException.Raise("must be vector", 2u);
        }
    if (a.Data.m_rows != b.Data.m_rows)
        {
        Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
    return aqt(a,b);
    }
/// <summary>
/// Dispatcher for a column and a scalar, built like apa. aqu walks object elements. With m_iarr
/// null, an ip of exactly 0d selects aqd and anything else selects aqv. A set m_iarr goes to aqw.
/// </summary>
internal static MatVal aqq(MatVal a, NumVal b)
    {
    if (a.HasPtrs)
        {
        return aqu(a, b);
        }
    if (a.m_iarr == null)
        {
        if (b.Data.ip == 0d)
            {
            return aqd(a, ref b.Data);
            }
        return aqv(a, ref b.Data);
        }
    return aqw(a, ref b.Data);
    }
/// <summary>
/// Pair dispatcher behind aqm. It uses aqx if either side holds object elements; otherwise it picks
/// arj, aqy, aqz or ara by which of a and b have m_iarr set.
/// </summary>
internal static MatVal aqr(MatVal a, MatVal b)
    {
    // Both flags are read because one side holding object elements is enough to force the
    // cell-by-cell walk.
    if (a.HasPtrs|b.HasPtrs)
        {
        return aqx(a,b);
        }
    if (a.m_iarr == null)
        {
        if (b.m_iarr == null)
            {
            return arj(a,b);
            }
        return aqy(a,b);
        }
    if (b.m_iarr == null)
        {
        return aqz(a,b);
        }
    return ara(a,b);
    }
/// <summary>
/// Dispatcher behind aqo and apu. Its zero-ip case shares aqg with apa; the other cases use arb,
/// arc and ard.
/// </summary>
internal static MatVal aqs(MatVal a, NumVal b)
    {
    if (a.HasPtrs)
        {
        return arb(a, b);
        }
    if (a.m_iarr == null)
        {
        if (b.Data.ip == 0d)
            {
            return aqg(a, ref b.Data);
            }
        return arc(a, ref b.Data);
        }
    return ard(a, ref b.Data);
    }
/// <summary>
/// Pair dispatcher behind aqp, choosing among are, ark, arf, arh and ari the same way aqr does.
/// </summary>
internal static MatVal aqt(MatVal a, MatVal b)
    {
    if (a.HasPtrs|b.HasPtrs)
        {
        return are(a,b);
        }
    if (a.m_iarr == null)
        {
        if (b.m_iarr == null)
            {
            return ark(a,b);
            }
        return arf(a,b);
        }
    if (b.m_iarr == null)
        {
        return arh(a,b);
        }
    return ari(a,b);
    }
/// <summary>
/// Walker for aqq's object-element case. Scalar cells go with b to arl. A matrix cell goes to aql,
/// which checks that it is one column and calls aqq again, so a nested column re-enters this same
/// dispatcher. Matrix right operands go through arm's column and length checks.
/// </summary>
internal static MatVal aqu(MatVal a, NumVal b)
    {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    for ( int col = 0; col < cols; col++ )
        {
        for ( int row = 0; row < rows; row++ )
            {
            object item = a.GetAt(row, col);
            object value;
            NumVal num = item as NumVal;
            if ((object)num != null)
                {
                NumVal rightNum = (object)b as NumVal;
                if ((object)rightNum != null)
                    {
                    value = arl(num, rightNum);
                    }
                else
                    {
                    MatVal rightMat = (object)b as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                        }
                    value = aop(rightMat, num);
                    }
                }
            else
                {
                MatVal mat = item as MatVal;
                if ((object)mat == null)
                    {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                    }
                NumVal rightNum = (object)b as NumVal;
                if ((object)rightNum != null)
                    {
                    value = aql(mat, rightNum);
                    }
                else
                    {
                    MatVal rightMat = (object)b as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                        }
                    value = arm(mat, rightMat);
                    }
                }
            result.SetAt(row, col, value);
            }
        }
    return result;
    }
/// <summary>
/// Pairwise walker for aqr over a's shape. Scalar pairs use aqk and matrix pairs go through aqm's
/// checks. A mixed pair goes to aql when the matrix is on the right and to aop when it is on the
/// left, and both receive the matrix first.
/// </summary>
internal static MatVal aqx(MatVal a, MatVal b)
    {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    for ( int col = 0; col < cols; col++ )
        {
        for ( int row = 0; row < rows; row++ )
            {
            object right = b.GetAt(row, col);
            object left = a.GetAt(row, col);
            object value;
            NumVal leftNum = left as NumVal;
            if ((object)leftNum != null)
                {
                NumVal rightNum = right as NumVal;
                if ((object)rightNum != null)
                    {
                    value = aqk(leftNum, rightNum);
                    }
                else
                    {
                    MatVal rightMat = right as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                        }
                    // Only aql's column check applies on this path; the scalar from a is passed on
                    // as the second argument.
                    value = aql(rightMat, leftNum);
                    }
                }
            else
                {
                MatVal leftMat = left as MatVal;
                if ((object)leftMat == null)
                    {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                    }
                NumVal rightNum = right as NumVal;
                if ((object)rightNum != null)
                    {
                    value = aop(leftMat, rightNum);
                    }
                else
                    {
                    MatVal rightMat = right as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                        }
                    value = aqm(leftMat, rightMat);
                    }
                }
            result.SetAt(row, col, value);
            }
        }
    return result;
    }
/// <summary>
/// Walker for aqs's object-element case. Scalar cells go to arn. Matrix cells go to aqo, which
/// checks for one column and re-enters aqs. Two matrices go through aro.
/// </summary>
internal static MatVal arb(MatVal a, NumVal b)
    {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    for ( int col = 0; col < cols; col++ )
        {
        for ( int row = 0; row < rows; row++ )
            {
            object item = a.GetAt(row, col);
            object value;
            NumVal num = item as NumVal;
            if ((object)num != null)
                {
                NumVal rightNum = (object)b as NumVal;
                if ((object)rightNum != null)
                    {
                    value = arn(num, rightNum);
                    }
                else
                    {
                    MatVal rightMat = (object)b as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                        }
                    value = aov(rightMat, num);
                    }
                }
            else
                {
                MatVal mat = item as MatVal;
                if ((object)mat == null)
                    {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                    }
                NumVal rightNum = (object)b as NumVal;
                if ((object)rightNum != null)
                    {
                    value = aqo(mat, rightNum);
                    }
                else
                    {
                    MatVal rightMat = (object)b as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                        }
                    value = aro(mat, rightMat);
                    }
                }
            result.SetAt(row, col, value);
            }
        }
    return result;
    }
/// <summary>
/// Pairwise walker for aqt. Scalar pairs go to aqn, a matrix right cell goes to aqo, a matrix left
/// cell goes to aov, and two matrix cells go to aqp, which applies the column and length checks
/// before dispatching again.
/// </summary>
internal static MatVal are(MatVal a, MatVal b)
    {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    for ( int col = 0; col < cols; col++ )
        {
        for ( int row = 0; row < rows; row++ )
            {
            object right = b.GetAt(row, col);
            object left = a.GetAt(row, col);
            object value;
            NumVal leftNum = left as NumVal;
            if ((object)leftNum != null)
                {
                NumVal rightNum = right as NumVal;
                if ((object)rightNum != null)
                    {
                    value = aqn(leftNum, rightNum);
                    }
                else
                    {
                    MatVal rightMat = right as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                        }
                    value = aqo(rightMat, leftNum);
                    }
                }
            else
                {
                MatVal leftMat = left as MatVal;
                if ((object)leftMat == null)
                    {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                    }
                NumVal rightNum = right as NumVal;
                if ((object)rightNum != null)
                    {
                    value = aov(leftMat, rightNum);
                    }
                else
                    {
                    MatVal rightMat = right as MatVal;
                    if ((object)rightMat == null)
                        {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                        }
                    value = aqp(leftMat, rightMat);
                    }
                }
            result.SetAt(row, col, value);
            }
        }
    return result;
    }
/// <summary>
/// Column and equal-length checks in front of arp, in the same order as aqm.
/// </summary>
internal static MatVal arm(MatVal a, MatVal b)
    {
    if (a.Data.m_cols != 1)
        {
        Mpl.Run.AppException.Raise("must be vector", 1u);
        }
    if (b.Data.m_cols != 1)
        {
        Mpl.Run.AppException.Raise("must be vector", 2u);
        }
    if (a.Data.m_rows != b.Data.m_rows)
        {
        Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
    return arp(a,b);
    }
/// <summary>
/// The same three checks as arm, in front of arq.
/// </summary>
internal static MatVal aro(MatVal a, MatVal b)
    {
    if (a.Data.m_cols != 1)
        {
        Mpl.Run.AppException.Raise("must be vector", 1u);
        }
    if (b.Data.m_cols != 1)
        {
        Mpl.Run.AppException.Raise("must be vector", 2u);
        }
    if (a.Data.m_rows != b.Data.m_rows)
        {
        Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
    return arq(a,b);
    }
/// <summary>
/// Pair dispatcher reached after arm. It uses arr for object elements; otherwise it picks aqc, ars,
/// art or aru by which sides have m_iarr set.
/// </summary>
internal static MatVal arp(MatVal a, MatVal b)
    {
    if (a.HasPtrs|b.HasPtrs)
        {
        return arr(a,b);
        }
    // With neither operand holding object elements, the storage form of a is tested before that of
    // b, giving four distinct targets.
    if (a.m_iarr == null)
        {
        if (b.m_iarr == null)
            {
            return aqc(a,b);
            }
        return ars(a,b);
        }
    if (b.m_iarr == null)
        {
        return art(a,b);
        }
    return aru(a,b);
    }
/// <summary>
/// Pair dispatcher reached after aro. Its both-null case uses aqf, the same routine apc selects for
/// that case, and its other cases go to arv, arw, arx and ary.
/// </summary>
internal static MatVal arq(MatVal a, MatVal b)
    {
    if (a.HasPtrs|b.HasPtrs)
        {
        return arv(a,b);
        }
    if (a.m_iarr == null)
        {
        if (b.m_iarr == null)
            {
            return aqf(a,b);
            }
        return arw(a,b);
        }
    if (b.m_iarr == null)
        {
        return arx(a,b);
        }
    return ary(a,b);
    }
    }
