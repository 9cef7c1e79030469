/*
 * Pairs a matrix with a scalar or with another matrix and hands each case to a specialized helper,
 * chosen by the operands' storage: the HasPtrs flag, whether m_iarr is null, and for scalars
 * whether the ip field is zero. Matrices with HasPtrs hold boxed elements that are either NumVal
 * or MatVal, so walker methods visit them column by column and recurse into nested matrices
 * through the same entry points. Before delegating, most of these walkers require single-column
 * operands and equal row counts, and they report bad shapes through Mpl.Run.AppException.Raise.
 * Two plain numeric helpers sit alongside: a three-valued step function on doubles and a guard
 * that handles a zero input before calling mclog.
 */
using MatVal = Lorrevex.MatVal;
using NumVal = Lorrevex.NumVal;
using num_val = Lorrevex.num_val;

internal partial class Module1 {
    /// <summary>
    /// Entry point for a matrix and a scalar: boxed-element matrices go to the walker ye, and flat
    /// matrices go to one of three helpers.
    /// </summary>
    internal static MatVal ya (MatVal a, NumVal b)
    {
        MatVal result;
        // HasPtrs is checked first because the flat helpers below take b.Data by ref and never
        // look at individual boxed elements, so a boxed matrix must not reach them.
        if ((a.HasPtrs))
        {
            return ye(a, b);
        }
        else
        {
            // A null m_iarr picks between xn and yf, which are split again by the scalar's ip
            // field. A non-null m_iarr always goes to yg, whatever ip holds.
            if ((a.m_iarr == null))
            {
                MatVal inner;
                // Example: a scalar whose ip is 0 goes to xn, and one whose ip is 2.0 goes to yf.
                // Both receive b.Data by ref.
                if ((b.Data.ip == 0))
                {
                    inner = xn(a, ref b.Data);
                }
                else
                {
                    inner = yf(a, ref b.Data);
                }
                result = inner;
            }
            else
            {
                result = yg(a, ref b.Data);
            }
        }
        return result;
    }
    /// <summary>
    /// Matrix-matrix entry point. Only when neither operand has HasPtrs does it pick one of four
    /// flat helpers by the two m_iarr null tests; otherwise yh walks the elements.
    /// </summary>
    internal static MatVal yb (MatVal a, MatVal b)
    {
        MatVal result;
        // If even one side holds boxed elements the whole pair goes to yh, because the flat
        // helpers cannot read boxed cells.
        if ((!(a.HasPtrs) && !(b.HasPtrs)))
        {
            // The nested tests form a 2x2 table. A null on a and on b gives ys, a null on a only
            // gives yi, a null on b only gives yj, and neither null gives yk.
            if ((a.m_iarr == null))
            {
                MatVal inner;
                if ((b.m_iarr == null))
                {
                    inner = ys(a, b);
                }
                else
                {
                    inner = yi(a, b);
                }
                result = inner;
            }
            else
            {
                MatVal inner;
                if ((b.m_iarr == null))
                {
                    inner = yj(a, b);
                }
                else
                {
                    inner = yk(a, b);
                }
                result = inner;
            }
        }
        else
        {
            // yh takes its shape from a alone and reads b at the same (i, j) positions, with no
            // size comparison in this method.
            result = yh(a, b);
        }
        return result;
    }
    /// <summary>
    /// Same dispatch shape as ya, but through a different set of helpers: yl for boxed matrices, xq
    /// or ym for a null m_iarr depending on ip, and yn otherwise.
    /// </summary>
    internal static MatVal yc (MatVal a, NumVal b)
    {
        MatVal result;
        // Boxed matrices return straight from this branch. Every other case falls through to the
        // shared return of result.
        if ((a.HasPtrs))
        {
            return yl(a, b);
        }
        else
        {
            if ((a.m_iarr == null))
            {
                MatVal inner;
                if ((b.Data.ip == 0))
                {
                    inner = xq(a, ref b.Data);
                }
                else
                {
                    inner = ym(a, ref b.Data);
                }
                result = inner;
            }
            else
            {
                result = yn(a, ref b.Data);
            }
        }
        return result;
    }
    /// <summary>
    /// Matrix-matrix counterpart of yb using the helpers yt, yp, yq and yr, with yo for the boxed
    /// case.
    /// </summary>
    internal static MatVal yd (MatVal a, MatVal b)
    {
        MatVal result;
        // Both operands must be free of boxed elements for the 2x2 m_iarr table to apply. One
        // boxed operand is enough to send the pair to yo.
        if ((!(a.HasPtrs) && !(b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                MatVal inner;
                if ((b.m_iarr == null))
                {
                    inner = yt(a, b);
                }
                else
                {
                    inner = yp(a, b);
                }
                result = inner;
            }
            else
            {
                MatVal inner;
                if ((b.m_iarr == null))
                {
                    inner = yq(a, b);
                }
                else
                {
                    inner = yr(a, b);
                }
                result = inner;
            }
        }
        else
        {
            // yo walks a's cells and pairs each with b's cell at the same index.
            result = yo(a, b);
        }
        return result;
    }
    /// <summary>
    /// Walks a boxed matrix and combines every cell with the scalar b, building a new matrix of a's
    /// shape. It is reached from ya when a.HasPtrs is true.
    /// </summary>
    internal static MatVal ye (MatVal a, NumVal b)
    {
        int i;
        int j;
        int mx_rows;
        int mx_cols;
        object r;
        object element;
        NumVal elementNum;
        MatVal elementMat;
        NumVal otherNum;
        MatVal otherMat;
        int fault = 0;
        // The result takes a's dimensions. With 0 rows or 0 columns the loop bounds become -1, no
        // cell is visited, and an empty matrix of that shape is returned.
        mx_rows = a.Data.m_rows;
        mx_cols = a.Data.m_cols;
        MatVal result;
        result = new MatVal(mx_rows, mx_cols);
        // The outer loop runs over columns and the inner loop over rows, so cells are visited in
        // column-major order. A break only leaves the row loop, so the fault == 0 test in the
        // column loop's condition is what stops the scan after a failure.
        for (j = 0; ((j <= (mx_cols - 1)) && (fault == 0)); j = (j + 1))
        {
            for (i = 0; (i <= (mx_rows - 1)); i = (i + 1))
            {
                element = a.GetAt(i, j);
                // A numeric cell and a numeric b go to yu. A nested matrix cell with a numeric b
                // goes to xv, which receives the matrix first.
                elementNum = (element as NumVal);
                if ((elementNum != null))
                {
                    otherNum = (b as NumVal);
                    if ((otherNum != null))
                    {
                        r = yu(elementNum, otherNum);
                    }
                    else
                    {
                        // b is declared NumVal, so it is converted through object before the
                        // MatVal test. If that test yields null, fault 1 is recorded and the scan
                        // stops.
                        otherMat = ((object)b as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 1;
                            break;
                        }
                        r = vz(otherMat, elementNum);
                    }
                }
                else
                {
                    // A cell that is neither NumVal nor MatVal sets fault 3. This code is checked
                    // before b is examined.
                    elementMat = (element as MatVal);
                    if ((elementMat == null))
                    {
                        fault = 3;
                        break;
                    }
                    otherNum = (b as NumVal);
                    if ((otherNum != null))
                    {
                        r = xv(elementMat, otherNum);
                    }
                    else
                    {
                        otherMat = ((object)b as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 2;
                            break;
                        }
                        r = yv(elementMat, otherMat);
                    }
                }
                // Each computed value is stored at the same (i, j) it was read from, so the result
                // matches a's layout cell for cell.
                result.SetAt(i, j, r);
            }
        }
        // The nested <= tests pick the first Raise call reached: codes 1 and 2 both raise "must be
        // a scalar or a vector" with 1, and code 3 raises it with 2.
        if ((fault != 0))
        {
            if ((fault <= 1))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            }
            if ((fault <= 2))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
        }
        return result;
    }
    /// <summary>
    /// Element-wise walk over two matrices, reached from yb when either has boxed elements. Each
    /// result cell combines a's and b's cells at the same index.
    /// </summary>
    internal static MatVal yh (MatVal a, MatVal b)
    {
        int i;
        int j;
        int mx_rows;
        int mx_cols;
        object r;
        object element;
        object other;
        NumVal elementNum;
        MatVal elementMat;
        NumVal otherNum;
        MatVal otherMat;
        int fault = 0;
        // Rows and columns come only from a. b is read by GetAt at every (i, j) of a, so b is
        // assumed to cover at least a's shape.
        mx_rows = a.Data.m_rows;
        mx_cols = a.Data.m_cols;
        MatVal result;
        result = new MatVal(mx_rows, mx_cols);
        for (j = 0; ((j <= (mx_cols - 1)) && (fault == 0)); j = (j + 1))
        {
            for (i = 0; (i <= (mx_rows - 1)); i = (i + 1))
            {
                other = b.GetAt(i, j);
                element = a.GetAt(i, j);
                elementNum = (element as NumVal);
                if ((elementNum != null))
                {
                    otherNum = (other as NumVal);
                    if ((otherNum != null))
                    {
                        // The four combinations map as follows: number with number goes to xu,
                        // number in a with matrix in b goes to xv(otherMat, elementNum), matrix
                        // with number goes to vz, and matrix with matrix goes to xw. In both mixed
                        // cases the matrix is passed first.
                        r = xu(elementNum, otherNum);
                    }
                    else
                    {
                        otherMat = (other as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 1;
                            break;
                        }
                        // The matrix from b comes first here and a's number second, so the helper
                        // always gets (matrix, number) whichever side held the matrix.
                        r = xv(otherMat, elementNum);
                    }
                }
                else
                {
                    elementMat = (element as MatVal);
                    if ((elementMat == null))
                    {
                        fault = 3;
                        break;
                    }
                    otherNum = (other as NumVal);
                    if ((otherNum != null))
                    {
                        r = vz(elementMat, otherNum);
                    }
                    else
                    {
                        otherMat = (other as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 2;
                            break;
                        }
                        r = xw(elementMat, otherMat);
                    }
                }
                // Values are stored in column-major visiting order, and a failing cell leaves its
                // position and any later ones unset before the fault is reported.
                result.SetAt(i, j, r);
            }
        }
        // The codes map as in ye. A non-matrix other cell gives fault 1 or 2 and raises with 1,
        // and an a cell of neither type gives fault 3 and raises with 2.
        if ((fault != 0))
        {
            if ((fault <= 1))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            }
            if ((fault <= 2))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
        }
        return result;
    }
    /// <summary>
    /// Boxed-matrix walker for yc. Cells are paired with the scalar b and routed to yw, wf, xy or
    /// yx, with the same fault codes as ye.
    /// </summary>
    internal static MatVal yl (MatVal a, NumVal b)
    {
        int i;
        int j;
        int mx_rows;
        int mx_cols;
        object r;
        object element;
        NumVal elementNum;
        MatVal elementMat;
        NumVal otherNum;
        MatVal otherMat;
        int fault = 0;
        mx_rows = a.Data.m_rows;
        mx_cols = a.Data.m_cols;
        MatVal result;
        result = new MatVal(mx_rows, mx_cols);
        for (j = 0; ((j <= (mx_cols - 1)) && (fault == 0)); j = (j + 1))
        {
            for (i = 0; (i <= (mx_rows - 1)); i = (i + 1))
            {
                element = a.GetAt(i, j);
                elementNum = (element as NumVal);
                if ((elementNum != null))
                {
                    otherNum = (b as NumVal);
                    if ((otherNum != null))
                    {
                        // A number with the scalar goes to yw. A nested matrix with the scalar
                        // goes to xy, and the b-as-matrix path goes to wf with the matrix first.
                        r = yw(elementNum, otherNum);
                    }
                    else
                    {
                        otherMat = ((object)b as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 1;
                            break;
                        }
                        r = wf(otherMat, elementNum);
                    }
                }
                else
                {
                    elementMat = (element as MatVal);
                    if ((elementMat == null))
                    {
                        fault = 3;
                        break;
                    }
                    otherNum = (b as NumVal);
                    if ((otherNum != null))
                    {
                        r = xy(elementMat, otherNum);
                    }
                    else
                    {
                        otherMat = ((object)b as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 2;
                            break;
                        }
                        // yx first checks that both operands are single columns with equal row
                        // counts, then dispatches through yz, so matrix-in-matrix cells are
                        // shape-checked here.
                        r = yx(elementMat, otherMat);
                    }
                }
                result.SetAt(i, j, r);
            }
        }
        if ((fault != 0))
        {
            if ((fault <= 1))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            }
            if ((fault <= 2))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
        }
        return result;
    }
    /// <summary>
    /// Element-wise walk over two matrices, reached from yd when either operand is boxed. It
    /// follows the same pattern as yh but calls xx, xy, wf and xz.
    /// </summary>
    internal static MatVal yo (MatVal a, MatVal b)
    {
        int i;
        int j;
        int mx_rows;
        int mx_cols;
        object r;
        object element;
        object other;
        NumVal elementNum;
        MatVal elementMat;
        NumVal otherNum;
        MatVal otherMat;
        int fault = 0;
        mx_rows = a.Data.m_rows;
        mx_cols = a.Data.m_cols;
        MatVal result;
        result = new MatVal(mx_rows, mx_cols);
        for (j = 0; ((j <= (mx_cols - 1)) && (fault == 0)); j = (j + 1))
        {
            for (i = 0; (i <= (mx_rows - 1)); i = (i + 1))
            {
                other = b.GetAt(i, j);
                element = a.GetAt(i, j);
                elementNum = (element as NumVal);
                if ((elementNum != null))
                {
                    otherNum = (other as NumVal);
                    if ((otherNum != null))
                    {
                        // Two numeric cells go to xx. In the mixed cases the matrix cell is again
                        // passed first: xy(otherMat, elementNum) and wf(elementMat, otherNum).
                        r = xx(elementNum, otherNum);
                    }
                    else
                    {
                        otherMat = (other as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 1;
                            break;
                        }
                        r = xy(otherMat, elementNum);
                    }
                }
                else
                {
                    elementMat = (element as MatVal);
                    if ((elementMat == null))
                    {
                        fault = 3;
                        break;
                    }
                    otherNum = (other as NumVal);
                    if ((otherNum != null))
                    {
                        r = wf(elementMat, otherNum);
                    }
                    else
                    {
                        otherMat = (other as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 2;
                            break;
                        }
                        // Matrix cells on both sides go to xz with no shape check in this method,
                        // unlike za and ze, which route such pairs through yv and yx.
                        r = xz(elementMat, otherMat);
                    }
                }
                result.SetAt(i, j, r);
            }
        }
        if ((fault != 0))
        {
            if ((fault <= 1))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            }
            if ((fault <= 2))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
        }
        return result;
    }
    /// <summary>
    /// Checks that both matrices are single columns of equal length, then delegates to yy. ye and
    /// za use it for matrix-with-matrix cells.
    /// </summary>
    internal static MatVal yv (MatVal a, MatVal b)
    {
        // The second argument to Raise follows the operand under test: 1 for a, 2 for b. Example:
        // a 3x2 a fails here before b is looked at.
        if ((a.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        if ((b.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 2);
        }
        // Only row counts are compared because both operands are already known to have one column.
        // A 3x1 a with a 4x1 b raises "array size mismatch".
        if ((a.Data.m_rows != b.Data.m_rows))
        {
            Mpl.Run.AppException.Raise("array size mismatch", 4294967295);
        }
        return yy(a, b);
    }
    /// <summary>
    /// Same checks as yv, followed by yz. yl and ze use it for matrix-with-matrix cells.
    /// </summary>
    internal static MatVal yx (MatVal a, MatVal b)
    {
        if ((a.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        if ((b.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 2);
        }
        if ((a.Data.m_rows != b.Data.m_rows))
        {
            Mpl.Run.AppException.Raise("array size mismatch", 4294967295);
        }
        return yz(a, b);
    }
    /// <summary>
    /// Dispatch for two column vectors that have already passed yv's checks. It uses the same 2x2
    /// m_iarr table as yb, over xm, zb, zc and zd.
    /// </summary>
    internal static MatVal yy (MatVal a, MatVal b)
    {
        MatVal result;
        if ((!(a.HasPtrs) && !(b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                MatVal inner;
                if ((b.m_iarr == null))
                {
                    inner = xm(a, b);
                }
                else
                {
                    inner = zb(a, b);
                }
                result = inner;
            }
            else
            {
                MatVal inner;
                if ((b.m_iarr == null))
                {
                    inner = zc(a, b);
                }
                else
                {
                    inner = zd(a, b);
                }
                result = inner;
            }
        }
        else
        {
            // Boxed column vectors go to za, which recurses back through ya and yv for nested
            // cells.
            result = za(a, b);
        }
        return result;
    }
    /// <summary>
    /// Dispatch for column vectors that have already passed yx's checks. Flat pairs go to xp, zf,
    /// zg or zh, and boxed ones go to ze.
    /// </summary>
    internal static MatVal yz (MatVal a, MatVal b)
    {
        MatVal result;
        if ((!(a.HasPtrs) && !(b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                MatVal inner;
                if ((b.m_iarr == null))
                {
                    inner = xp(a, b);
                }
                else
                {
                    inner = zf(a, b);
                }
                result = inner;
            }
            else
            {
                MatVal inner;
                if ((b.m_iarr == null))
                {
                    inner = zg(a, b);
                }
                else
                {
                    inner = zh(a, b);
                }
                result = inner;
            }
        }
        else
        {
            result = ze(a, b);
        }
        return result;
    }
    /// <summary>
    /// Walks two boxed column vectors cell by cell, reached from yy. Nested matrices are sent back
    /// through ya or yv, so a tree of nested matrices is handled by mutual recursion.
    /// </summary>
    internal static MatVal za (MatVal a, MatVal b)
    {
        int i;
        int j;
        int mx_rows;
        int mx_cols;
        object r;
        object element;
        object other;
        NumVal elementNum;
        MatVal elementMat;
        NumVal otherNum;
        MatVal otherMat;
        int fault = 0;
        mx_rows = a.Data.m_rows;
        mx_cols = a.Data.m_cols;
        MatVal result;
        result = new MatVal(mx_rows, mx_cols);
        for (j = 0; ((j <= (mx_cols - 1)) && (fault == 0)); j = (j + 1))
        {
            for (i = 0; (i <= (mx_rows - 1)); i = (i + 1))
            {
                other = b.GetAt(i, j);
                element = a.GetAt(i, j);
                elementNum = (element as NumVal);
                if ((elementNum != null))
                {
                    otherNum = (other as NumVal);
                    if ((otherNum != null))
                    {
                        // Two numeric cells use yu, the same scalar helper that ye uses.
                        r = yu(elementNum, otherNum);
                    }
                    else
                    {
                        // The matrix test comes before the shape test: a non-matrix cell gives
                        // fault 2, and a matrix cell with more than one column gives fault 1.
                        otherMat = (other as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 2;
                            break;
                        }
                        // A number paired with a nested matrix is only allowed when that matrix is
                        // a single column. Example: a 2x2 nested cell sets fault 1, and the scan
                        // stops.
                        if ((otherMat.Data.m_cols != 1))
                        {
                            fault = 1;
                            break;
                        }
                        r = wi(otherMat, elementNum);
                    }
                }
                else
                {
                    elementMat = (element as MatVal);
                    if ((elementMat == null))
                    {
                        fault = 5;
                        break;
                    }
                    otherNum = (other as NumVal);
                    if ((otherNum != null))
                    {
                        // When a's cell is a matrix and b's cell is a number, the matrix must be a
                        // column before the pair recurses through ya, which may itself walk deeper
                        // boxed levels.
                        if ((elementMat.Data.m_cols != 1))
                        {
                            fault = 3;
                            break;
                        }
                        r = ya(elementMat, otherNum);
                    }
                    else
                    {
                        otherMat = (other as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 4;
                            break;
                        }
                        // Two nested matrices go through yv, which checks the column and row rules
                        // for that inner level before calling yy again.
                        r = yv(elementMat, otherMat);
                    }
                }
                result.SetAt(i, j, r);
            }
        }
        // Five codes map to messages: 1 and 3 give "must be vector" with 2, 2 and 4 give "must be
        // a scalar or a vector" with 1, and 5 (a cell of neither type) gives it with 2.
        if ((fault != 0))
        {
            if ((fault <= 1))
            {
                Mpl.Run.AppException.Raise("must be vector", 2);
            }
            if ((fault <= 2))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            }
            if ((fault <= 3))
            {
                Mpl.Run.AppException.Raise("must be vector", 2);
            }
            if ((fault <= 4))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
        }
        return result;
    }
    /// <summary>
    /// Mirror of za for the yc/yz chain. Nested cells recurse through yc and yx, and scalar pairs
    /// use yw.
    /// </summary>
    internal static MatVal ze (MatVal a, MatVal b)
    {
        int i;
        int j;
        int mx_rows;
        int mx_cols;
        object r;
        object element;
        object other;
        NumVal elementNum;
        MatVal elementMat;
        NumVal otherNum;
        MatVal otherMat;
        int fault = 0;
        mx_rows = a.Data.m_rows;
        mx_cols = a.Data.m_cols;
        MatVal result;
        result = new MatVal(mx_rows, mx_cols);
        for (j = 0; ((j <= (mx_cols - 1)) && (fault == 0)); j = (j + 1))
        {
            for (i = 0; (i <= (mx_rows - 1)); i = (i + 1))
            {
                other = b.GetAt(i, j);
                element = a.GetAt(i, j);
                elementNum = (element as NumVal);
                if ((elementNum != null))
                {
                    otherNum = (other as NumVal);
                    if ((otherNum != null))
                    {
                        r = yw(elementNum, otherNum);
                    }
                    else
                    {
                        otherMat = (other as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 2;
                            break;
                        }
                        if ((otherMat.Data.m_cols != 1))
                        {
                            fault = 1;
                            break;
                        }
                        // A number paired with a nested column vector goes to wl with the matrix
                        // first, once that matrix has passed the single-column check.
                        r = wl(otherMat, elementNum);
                    }
                }
                else
                {
                    elementMat = (element as MatVal);
                    if ((elementMat == null))
                    {
                        fault = 5;
                        break;
                    }
                    otherNum = (other as NumVal);
                    if ((otherNum != null))
                    {
                        if ((elementMat.Data.m_cols != 1))
                        {
                            fault = 3;
                            break;
                        }
                        // Nested column vectors paired with a number recurse through yc, which may
                        // return to yl when that inner matrix is itself boxed.
                        r = yc(elementMat, otherNum);
                    }
                    else
                    {
                        otherMat = (other as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 4;
                            break;
                        }
                        // yx validates this inner pair's shape before yz dispatches it.
                        r = yx(elementMat, otherMat);
                    }
                }
                result.SetAt(i, j, r);
            }
        }
        // The code-to-message table is identical to za's.
        if ((fault != 0))
        {
            if ((fault <= 1))
            {
                Mpl.Run.AppException.Raise("must be vector", 2);
            }
            if ((fault <= 2))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            }
            if ((fault <= 3))
            {
                Mpl.Run.AppException.Raise("must be vector", 2);
            }
            if ((fault <= 4))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
        }
        return result;
    }
    /// <summary>
    /// Three-valued step on a double: positive input gives 1, negative gives 0, and anything else
    /// gives 0.5.
    /// </summary>
    internal static double zi (double y)
    {
        // Example: zi(3.2) = 1 and zi(-0.1) = 0. The boundary value 0 falls through both tests to
        // the final branch.
        if (y > 0)
        {
            return 1;
        }
        else
        {
            if (y < 0)
            {
                return 0;
            }
            else
            {
                // This branch is reached when neither comparison holds, which covers 0, -0.0 and
                // NaN, since every ordered comparison with NaN is false.
                return 0.5;
            }
        }
    }
    /// <summary>
    /// Requires a single-column matrix, then dispatches on storage: boxed matrices go to zl, a null
    /// m_iarr goes to zn, and otherwise zm is used.
    /// </summary>
    internal static MatVal zk (MatVal mx)
    {
        // The column check runs before any dispatch, so every level of a nested structure reached
        // through zl is checked again when it re-enters here.
        if ((mx.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        MatVal result;
        if ((mx.HasPtrs))
        {
            // Boxed input returns directly from zl. The other paths share the final return.
            return zl(mx);
        }
        else
        {
            if ((mx.m_iarr == null))
            {
                MatVal inner;
                inner = zn(mx);
                result = inner;
            }
            else
            {
                result = zm(mx);
            }
        }
        return result;
    }
    /// <summary>
    /// Walks a boxed matrix, mapping numeric cells through zj and nested matrices back through zk.
    /// The output keeps the input's shape.
    /// </summary>
    internal static MatVal zl (MatVal x)
    {
        int i;
        int j;
        int nr;
        int nc;
        object vRet;
        object element;
        NumVal elementNum;
        MatVal elementMat;
        int fault = 0;
        nr = x.Data.m_rows;
        nc = x.Data.m_cols;
        MatVal result;
        result = new MatVal(nr, nc);
        for (j = 0; ((j <= (nc - 1)) && (fault == 0)); j = (j + 1))
        {
            for (i = 0; (i <= (nr - 1)); i = (i + 1))
            {
                element = x.GetAt(i, j);
                elementNum = (element as NumVal);
                if ((elementNum != null))
                {
                    vRet = zj(elementNum);
                }
                else
                {
                    elementMat = (element as MatVal);
                    if ((elementMat == null))
                    {
                        fault = 1;
                        break;
                    }
                    // The recursion into zk applies the single-column rule to the nested matrix,
                    // so each nested cell must itself be a column vector.
                    vRet = zk(elementMat);
                }
                result.SetAt(i, j, vRet);
            }
        }
        // Only one fault code exists here: a cell that is neither NumVal nor MatVal.
        if ((fault != 0))
        {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
        }
        return result;
    }
    /// <summary>
    /// Writes into r from a. When both a.ip and a.rp are zero, r is set directly to (-1E+307, 0)
    /// without calling mclog.
    /// </summary>
    internal static void zo (ref num_val r, ref num_val a)
    {
        // Both fields must equal zero. Example: a = (0, 0) returns (-1E+307, 0), while a = (0, 1)
        // goes to mclog. Since -0.0 == 0 is true, a negative zero also takes the direct path.
        if (((a.ip == 0) && (a.rp == 0)))
        {
            r.rp = -1E+307;
            r.ip = 0;
        }
        else
        {
            // All other inputs are passed by ref to mclog, which fills r.
            mclog(ref r, ref a);
        }
    }
    /// <summary>
    /// Column-vector check on a, reported with 1, followed by zz.
    /// </summary>
    internal static MatVal zp (MatVal a, NumVal b)
    {
        if ((a.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        return zz(a, b);
    }
    /// <summary>
    /// Takes the scalar first and the matrix second, checks the matrix with 2, then calls aaa with
    /// the matrix first.
    /// </summary>
    internal static MatVal zq (NumVal a, MatVal b)
    {
        if ((b.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 2);
        }
        return aaa(b, a);
    }
    /// <summary>
    /// Single-column check, then dispatch by storage to aac for boxed matrices, aaq for a null
    /// m_iarr, or aad otherwise.
    /// </summary>
    internal static MatVal zs (MatVal mx)
    {
        if ((mx.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        MatVal result;
        if ((mx.HasPtrs))
        {
            return aac(mx);
        }
        else
        {
            if ((mx.m_iarr == null))
            {
                MatVal inner;
                inner = aaq(mx);
                result = inner;
            }
            else
            {
                result = aad(mx);
            }
        }
        return result;
    }
    /// <summary>
    /// Same shape as zs but with the helpers aae, aar and aaf.
    /// </summary>
    internal static MatVal zu (MatVal mx)
    {
        if ((mx.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        MatVal result;
        if ((mx.HasPtrs))
        {
            return aae(mx);
        }
        else
        {
            if ((mx.m_iarr == null))
            {
                MatVal inner;
                inner = aar(mx);
                result = inner;
            }
            else
            {
                result = aaf(mx);
            }
        }
        return result;
    }
    /// <summary>
    /// Identical in behaviour to zp: a is checked with 1, then zz is called.
    /// </summary>
    internal static MatVal zw (MatVal a, NumVal b)
    {
        if ((a.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        return zz(a, b);
    }
    /// <summary>
    /// Checks a with code 2 before calling aaa. aag and aaj send a matrix that came from the b side
    /// through here.
    /// </summary>
    internal static MatVal zx (MatVal a, NumVal b)
    {
        if ((a.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 2);
        }
        return aaa(a, b);
    }
    /// <summary>
    /// Checks that both operands are single columns of equal length, then hands the pair to aab.
    /// </summary>
    internal static MatVal zy (MatVal a, MatVal b)
    {
        if ((a.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        if ((b.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 2);
        }
        if ((a.Data.m_rows != b.Data.m_rows))
        {
            Mpl.Run.AppException.Raise("array size mismatch", 4294967295);
        }
        return aab(a, b);
    }
    /// <summary>
    /// Scalar dispatch for the zz path: aag for boxed matrices, aat or aah by the ip field when
    /// m_iarr is null, and aai otherwise.
    /// </summary>
    internal static MatVal zz (MatVal a, NumVal b)
    {
        MatVal result;
        if ((a.HasPtrs))
        {
            return aag(a, b);
        }
        else
        {
            if ((a.m_iarr == null))
            {
                MatVal inner;
                // Example: with m_iarr null, a scalar whose ip is 0 goes to aat, and one whose ip
                // is nonzero goes to aah.
                if ((b.Data.ip == 0))
                {
                    inner = aat(a, ref b.Data);
                }
                else
                {
                    inner = aah(a, ref b.Data);
                }
                result = inner;
            }
            else
            {
                result = aai(a, ref b.Data);
            }
        }
        return result;
    }
    /// <summary>
    /// Matches zz's structure with aaj, aau, aak and aal. zq, zx and aam call it with the matrix
    /// first.
    /// </summary>
    internal static MatVal aaa (MatVal a, NumVal b)
    {
        MatVal result;
        if ((a.HasPtrs))
        {
            return aaj(a, b);
        }
        else
        {
            if ((a.m_iarr == null))
            {
                MatVal inner;
                if ((b.Data.ip == 0))
                {
                    inner = aau(a, ref b.Data);
                }
                else
                {
                    inner = aak(a, ref b.Data);
                }
                result = inner;
            }
            else
            {
                result = aal(a, ref b.Data);
            }
        }
        return result;
    }
    /// <summary>
    /// Pair dispatch reached from zy once the shapes are validated. The 2x2 m_iarr table selects
    /// aas, aan, aao or aap, and boxed operands go to aam.
    /// </summary>
    internal static MatVal aab (MatVal a, MatVal b)
    {
        MatVal result;
        if ((!(a.HasPtrs) && !(b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                MatVal inner;
                if ((b.m_iarr == null))
                {
                    inner = aas(a, b);
                }
                else
                {
                    inner = aan(a, b);
                }
                result = inner;
            }
            else
            {
                MatVal inner;
                if ((b.m_iarr == null))
                {
                    inner = aao(a, b);
                }
                else
                {
                    inner = aap(a, b);
                }
                result = inner;
            }
        }
        else
        {
            result = aam(a, b);
        }
        return result;
    }
    /// <summary>
    /// Boxed walker for zs: numeric cells go through zr, and nested matrices recurse through zs,
    /// which repeats the column check.
    /// </summary>
    internal static MatVal aac (MatVal x)
    {
        int i;
        int j;
        int nr;
        int nc;
        object vRet;
        object element;
        NumVal elementNum;
        MatVal elementMat;
        int fault = 0;
        nr = x.Data.m_rows;
        nc = x.Data.m_cols;
        MatVal result;
        result = new MatVal(nr, nc);
        for (j = 0; ((j <= (nc - 1)) && (fault == 0)); j = (j + 1))
        {
            for (i = 0; (i <= (nr - 1)); i = (i + 1))
            {
                element = x.GetAt(i, j);
                elementNum = (element as NumVal);
                if ((elementNum != null))
                {
                    vRet = zr(elementNum);
                }
                else
                {
                    elementMat = (element as MatVal);
                    if ((elementMat == null))
                    {
                        fault = 1;
                        break;
                    }
                    vRet = zs(elementMat);
                }
                result.SetAt(i, j, vRet);
            }
        }
        if ((fault != 0))
        {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
        }
        return result;
    }
    /// <summary>
    /// Boxed walker for zu: numeric cells go through zt, and nested matrices recurse through zu.
    /// </summary>
    internal static MatVal aae (MatVal x)
    {
        int i;
        int j;
        int nr;
        int nc;
        object vRet;
        object element;
        NumVal elementNum;
        MatVal elementMat;
        int fault = 0;
        nr = x.Data.m_rows;
        nc = x.Data.m_cols;
        MatVal result;
        result = new MatVal(nr, nc);
        for (j = 0; ((j <= (nc - 1)) && (fault == 0)); j = (j + 1))
        {
            for (i = 0; (i <= (nr - 1)); i = (i + 1))
            {
                element = x.GetAt(i, j);
                elementNum = (element as NumVal);
                if ((elementNum != null))
                {
                    vRet = zt(elementNum);
                }
                else
                {
                    elementMat = (element as MatVal);
                    if ((elementMat == null))
                    {
                        fault = 1;
                        break;
                    }
                    vRet = zu(elementMat);
                }
                result.SetAt(i, j, vRet);
            }
        }
        if ((fault != 0))
        {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
        }
        return result;
    }
    /// <summary>
    /// Boxed walker for zz, combining each cell of a with the scalar b. Numeric pairs go to zv,
    /// mixed pairs go to zx or zw, and matrix pairs go to zy.
    /// </summary>
    internal static MatVal aag (MatVal a, NumVal b)
    {
        int i;
        int j;
        int mx_rows;
        int mx_cols;
        object r;
        object element;
        NumVal elementNum;
        MatVal elementMat;
        NumVal otherNum;
        MatVal otherMat;
        int fault = 0;
        mx_rows = a.Data.m_rows;
        mx_cols = a.Data.m_cols;
        MatVal result;
        result = new MatVal(mx_rows, mx_cols);
        for (j = 0; ((j <= (mx_cols - 1)) && (fault == 0)); j = (j + 1))
        {
            for (i = 0; (i <= (mx_rows - 1)); i = (i + 1))
            {
                element = a.GetAt(i, j);
                elementNum = (element as NumVal);
                if ((elementNum != null))
                {
                    otherNum = (b as NumVal);
                    if ((otherNum != null))
                    {
                        r = zv(elementNum, otherNum);
                    }
                    else
                    {
                        otherMat = ((object)b as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 1;
                            break;
                        }
                        // zx checks the matrix and raises with 2 if it is not a column, then calls
                        // aaa with the matrix first.
                        r = zx(otherMat, elementNum);
                    }
                }
                else
                {
                    elementMat = (element as MatVal);
                    if ((elementMat == null))
                    {
                        fault = 3;
                        break;
                    }
                    otherNum = (b as NumVal);
                    if ((otherNum != null))
                    {
                        r = zw(elementMat, otherNum);
                    }
                    else
                    {
                        otherMat = ((object)b as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 2;
                            break;
                        }
                        r = zy(elementMat, otherMat);
                    }
                }
                result.SetAt(i, j, r);
            }
        }
        // The messages here use swapped numbers compared with ye: codes 1 and 2 raise with 2, and
        // code 3 (a cell of neither type) raises with 1.
        if ((fault != 0))
        {
            if ((fault <= 1))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
            }
            if ((fault <= 2))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
        }
        return result;
    }
    /// <summary>
    /// Boxed walker for aaa. Numeric pairs go to aav; the matrix-from-b path is column-checked and
    /// then sent to aay; nested cells with the scalar go through zx; and two matrices go to aax.
    /// </summary>
    internal static MatVal aaj (MatVal a, NumVal b)
    {
        int i;
        int j;
        int mx_rows;
        int mx_cols;
        object r;
        object element;
        NumVal elementNum;
        MatVal elementMat;
        NumVal otherNum;
        MatVal otherMat;
        int fault = 0;
        mx_rows = a.Data.m_rows;
        mx_cols = a.Data.m_cols;
        MatVal result;
        result = new MatVal(mx_rows, mx_cols);
        for (j = 0; ((j <= (mx_cols - 1)) && (fault == 0)); j = (j + 1))
        {
            for (i = 0; (i <= (mx_rows - 1)); i = (i + 1))
            {
                element = a.GetAt(i, j);
                elementNum = (element as NumVal);
                if ((elementNum != null))
                {
                    otherNum = (b as NumVal);
                    if ((otherNum != null))
                    {
                        r = aav(elementNum, otherNum);
                    }
                    else
                    {
                        otherMat = ((object)b as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 2;
                            break;
                        }
                        // Codes are set in a fixed order: 2 when b cannot be viewed as a matrix,
                        // then 1 when it can but has more than one column.
                        if ((otherMat.Data.m_cols != 1))
                        {
                            fault = 1;
                            break;
                        }
                        r = aay(otherMat, elementNum);
                    }
                }
                else
                {
                    elementMat = (element as MatVal);
                    if ((elementMat == null))
                    {
                        fault = 4;
                        break;
                    }
                    otherNum = (b as NumVal);
                    if ((otherNum != null))
                    {
                        r = zx(elementMat, otherNum);
                    }
                    else
                    {
                        otherMat = ((object)b as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 3;
                            break;
                        }
                        r = aax(elementMat, otherMat);
                    }
                }
                result.SetAt(i, j, r);
            }
        }
        // Code 1 gives "must be vector" with 2, codes 2 and 3 give "must be a scalar or a vector"
        // with 1, and code 4 gives it with 2.
        if ((fault != 0))
        {
            if ((fault <= 1))
            {
                Mpl.Run.AppException.Raise("must be vector", 2);
            }
            if ((fault <= 2))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            }
            if ((fault <= 3))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
        }
        return result;
    }
    /// <summary>
    /// Two-matrix boxed walker reached from aab. Cells pair by index, nested matrices recurse
    /// through aaa, zz or zy, and the shape comes from a alone.
    /// </summary>
    internal static MatVal aam (MatVal a, MatVal b)
    {
        int i;
        int j;
        int mx_rows;
        int mx_cols;
        object r;
        object element;
        object other;
        NumVal elementNum;
        MatVal elementMat;
        NumVal otherNum;
        MatVal otherMat;
        int fault = 0;
        mx_rows = a.Data.m_rows;
        mx_cols = a.Data.m_cols;
        MatVal result;
        result = new MatVal(mx_rows, mx_cols);
        for (j = 0; ((j <= (mx_cols - 1)) && (fault == 0)); j = (j + 1))
        {
            for (i = 0; (i <= (mx_rows - 1)); i = (i + 1))
            {
                other = b.GetAt(i, j);
                element = a.GetAt(i, j);
                elementNum = (element as NumVal);
                if ((elementNum != null))
                {
                    otherNum = (other as NumVal);
                    if ((otherNum != null))
                    {
                        r = zv(elementNum, otherNum);
                    }
                    else
                    {
                        otherMat = (other as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 2;
                            break;
                        }
                        if ((otherMat.Data.m_cols != 1))
                        {
                            fault = 1;
                            break;
                        }
                        // A column-vector cell of b with a numeric cell of a goes to aaa with the
                        // matrix first.
                        r = aaa(otherMat, elementNum);
                    }
                }
                else
                {
                    elementMat = (element as MatVal);
                    if ((elementMat == null))
                    {
                        fault = 5;
                        break;
                    }
                    otherNum = (other as NumVal);
                    if ((otherNum != null))
                    {
                        // A nested matrix in a paired with a number in b must be a single column;
                        // otherwise code 3 is set before zz is called.
                        if ((elementMat.Data.m_cols != 1))
                        {
                            fault = 3;
                            break;
                        }
                        r = zz(elementMat, otherNum);
                    }
                    else
                    {
                        otherMat = (other as MatVal);
                        if ((otherMat == null))
                        {
                            fault = 4;
                            break;
                        }
                        r = zy(elementMat, otherMat);
                    }
                }
                result.SetAt(i, j, r);
            }
        }
        // Codes 1 and 3 raise "must be vector" with 2 and 1 respectively. Codes 2 and 4 raise
        // "must be a scalar or a vector" with 2, and code 5 raises it with 1.
        if ((fault != 0))
        {
            if ((fault <= 1))
            {
                Mpl.Run.AppException.Raise("must be vector", 2);
            }
            if ((fault <= 2))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
            }
            if ((fault <= 3))
            {
                Mpl.Run.AppException.Raise("must be vector", 1);
            }
            if ((fault <= 4))
            {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
        }
        return result;
    }
    /// <summary>
    /// Checks that a is a column vector, reporting with 2, and then calls aay with the same
    /// arguments.
    /// </summary>
    internal static MatVal aaw (MatVal a, NumVal b)
    {
        if ((a.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 2);
        }
        return aay(a, b);
    }
}
