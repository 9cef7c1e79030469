/*
 * Builds a new matrix by visiting every cell of an input matrix in column-major order, combining
 * each cell either with one scalar operand or with the cell at the same (i, j) in a second matrix.
 * A cell may itself be a number or a nested matrix, so each walk tests the cell and the other
 * operand with as-casts and picks one of four helpers. For a mixed number/matrix pair the helper
 * gets the matrix first and the number second, whichever side each came from. The result always
 * has the first matrix's rows and columns. When an operand is neither type, the walk makes its
 * error calls and returns the partly filled result at once. Scalar walks and two-matrix walks
 * share their mixed-pair helpers in pairs; for example aqy and aqu both call th and alu.
 */
using Lorrevex;

internal partial class Module1
{
    /// <summary>
    /// Combines each cell of matrix with the one scalar. A non-null scalar always passes the NumVal
    /// test, so number cells go to azj and matrix cells go to alr. A null scalar fails both casts
    /// and ends the walk at the first cell, through the error branch that matches that cell's type.
    /// </summary>
    internal static MatVal aqr(MatVal matrix, NumVal scalar)
    {
        int i = 0;
        int j = 0;
        // The dimensions are read once, from the input matrix, and the result is created at that
        // size before any cell is read.
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        var result = new MatVal(rows, cols);
        // The column index is the outer loop, so a 2×3 matrix is visited
        // (0,0),(1,0),(0,1),(1,1),(0,2),(1,2). With 0 rows or 0 columns the bound is -1, no cell
        // is visited, and the empty result is returned.
        for (j = 0; j <= cols - 1; j++)
        {
            for (i = 0; i <= rows - 1; i++)
            {
                // The cell may be a number, a nested matrix or null. A null cell fails both casts
                // below and takes the single code-1 error call.
                object item = matrix[i, j];
                object value;
                NumVal numItem = item as NumVal;
                if (numItem != null)
                {
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        // Number cell with a number scalar: the cell goes first and the scalar
                        // second.
                        value = azj(numItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // Error calls are made in the order code 2, code 2, code 1. Cells
                            // written before this point stay in result; later cells keep whatever
                            // the MatVal constructor set. For example, a 2×3 walk that fails at
                            // (0,2) returns with 4 of its 6 cells written.
                            axt(aow(2u));
                            axt(aow(2u));
                            axt(aow(1u));
                            return result;
                        }
                        // The arguments are swapped here: the matrix scalar goes first and the
                        // number cell second, which matches the matrix-then-number order used by
                        // every mixed helper in this file.
                        value = tl(matScalar, numItem);
                    }
                }
                else
                {
                    MatVal matItem = item as MatVal;
                    if (matItem == null)
                    {
                        // The cell is neither a number nor a matrix, so only the code-1 call is
                        // made and the scalar is never examined.
                        axt(aow(1u));
                        return result;
                    }
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        value = alr(matItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // This branch makes one code-2 call fewer than the number-cell branch:
                            // code 2, then code 1.
                            axt(aow(2u));
                            axt(aow(1u));
                            return result;
                        }
                        value = azi(matItem, matScalar);
                    }
                }
                // A cell is written only after its helper returns, so any cell whose helper was
                // reached is filled.
                result[i, j] = value;
            }
        }
        return result;
    }

    /// <summary>
    /// Pairs left and right cell by cell at the same (i, j). The size comes from left only, so
    /// right must have at least as many rows and columns as left. Right cells beyond left's bounds
    /// are never read.
    /// </summary>
    internal static MatVal aqu(MatVal left, MatVal right)
    {
        int i = 0;
        int j = 0;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        var result = new MatVal(rows, cols);
        for (j = 0; j <= cols - 1; j++)
        {
            for (i = 0; i <= rows - 1; i++)
            {
                // The right cell is fetched before the left one, but the type tests below look at
                // the left cell first.
                object rightItem = right[i, j];
                object leftItem = left[i, j];
                object value;
                NumVal numLeft = leftItem as NumVal;
                if (numLeft != null)
                {
                    NumVal numRight = rightItem as NumVal;
                    if (numRight != null)
                    {
                        // Both cells are numbers: alv gets them in left, right order.
                        value = alv(numLeft, numRight);
                    }
                    else
                    {
                        MatVal matRight = rightItem as MatVal;
                        if (matRight == null)
                        {
                            // The left cell is a number and the right cell is neither type. The
                            // calls run in the order code 2, code 2, code 1, and the partly filled
                            // result is returned.
                            akw(tp(2u));
                            akw(tp(2u));
                            akw(tp(1u));
                            return result;
                        }
                        // alu takes the matrix first, so here the right cell's matrix comes ahead
                        // of the left cell's number. aqy calls the same helper for a matrix cell
                        // paired with its scalar.
                        value = alu(matRight, numLeft);
                    }
                }
                else
                {
                    MatVal matLeft = leftItem as MatVal;
                    if (matLeft == null)
                    {
                        // The left cell is neither type (null included). This exits with the
                        // code-1 call even though the right cell was already read; the right
                        // cell's type never matters here.
                        akw(tp(1u));
                        return result;
                    }
                    NumVal numRight = rightItem as NumVal;
                    if (numRight != null)
                    {
                        // th gets the left matrix and the right number. aqy calls th too, for a
                        // number cell with a matrix scalar, again with the matrix first.
                        value = th(matLeft, numRight);
                    }
                    else
                    {
                        MatVal matRight = rightItem as MatVal;
                        if (matRight == null)
                        {
                            akw(tp(2u));
                            akw(tp(1u));
                            return result;
                        }
                        // Both cells are nested matrices, so alt gets them in left, right order.
                        value = alt(matLeft, matRight);
                    }
                }
                result[i, j] = value;
            }
        }
        return result;
    }

    /// <summary>
    /// Scalar walk whose mixed branches call th and alu, the same helpers aqu uses. A non-null
    /// scalar sends number cells to azh and matrix cells to alu.
    /// </summary>
    internal static MatVal aqy(MatVal matrix, NumVal scalar)
    {
        int i = 0;
        int j = 0;
        // Only the input matrix's size is used. A 3×1 input yields a 3×1 result whose cells are
        // filled in row order 0, 1, 2.
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        var result = new MatVal(rows, cols);
        for (j = 0; j <= cols - 1; j++)
        {
            for (i = 0; i <= rows - 1; i++)
            {
                // A null or foreign cell is caught at the else branch below, not here.
                object item = matrix[i, j];
                object value;
                NumVal numItem = item as NumVal;
                if (numItem != null)
                {
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        // Number with number: the cell goes first, the scalar second.
                        value = azh(numItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // The scalar failed both casts: calls with codes 2, 2, 1 through axs,
                            // then an early return.
                            axs(aov(2u));
                            axs(aov(2u));
                            axs(aov(1u));
                            return result;
                        }
                        // The matrix scalar goes ahead of the number cell, so th sees the same
                        // argument order it gets from aqu.
                        value = th(matScalar, numItem);
                    }
                }
                else
                {
                    MatVal matItem = item as MatVal;
                    if (matItem == null)
                    {
                        // A cell that is neither type ends the walk with one code-1 call.
                        axs(aov(1u));
                        return result;
                    }
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        // The matrix cell goes first and the number scalar second.
                        value = alu(matItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // A matrix cell with an unusable scalar: codes 2 then 1.
                            axs(aov(2u));
                            axs(aov(1u));
                            return result;
                        }
                        // Two matrices in cell, scalar order.
                        value = azg(matItem, matScalar);
                    }
                }
                result[i, j] = value;
            }
        }
        // Returned only after every cell has been written, unless an error branch returned
        // earlier.
        return result;
    }

    /// <summary>
    /// Two-matrix walk that shares alx and td with arf. Left sets the size; right is read at the
    /// same indices.
    /// </summary>
    internal static MatVal arb(MatVal left, MatVal right)
    {
        int i = 0;
        int j = 0;
        // If left is 0×n or n×0, nothing is read from right, so right's shape is never touched.
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        var result = new MatVal(rows, cols);
        for (j = 0; j <= cols - 1; j++)
        {
            for (i = 0; i <= rows - 1; i++)
            {
                // Both cells are fetched for every position, before either is tested.
                object rightItem = right[i, j];
                object leftItem = left[i, j];
                object value;
                NumVal numLeft = leftItem as NumVal;
                if (numLeft != null)
                {
                    NumVal numRight = rightItem as NumVal;
                    if (numRight != null)
                    {
                        // Number pair, passed in left, right order.
                        value = aly(numLeft, numRight);
                    }
                    else
                    {
                        MatVal matRight = rightItem as MatVal;
                        if (matRight == null)
                        {
                            // Codes 2, 2, 1 through akx when the right cell is neither type and
                            // the left cell is a number.
                            akx(tq(2u));
                            akx(tq(2u));
                            akx(tq(1u));
                            return result;
                        }
                        // Mixed pair, with the matrix first: the right matrix, then the left
                        // number.
                        value = alx(matRight, numLeft);
                    }
                }
                else
                {
                    MatVal matLeft = leftItem as MatVal;
                    if (matLeft == null)
                    {
                        // The left cell is neither type: one code-1 call, then return.
                        akx(tq(1u));
                        return result;
                    }
                    NumVal numRight = rightItem as NumVal;
                    if (numRight != null)
                    {
                        // Left matrix, right number, passed in that order to td.
                        value = td(matLeft, numRight);
                    }
                    else
                    {
                        MatVal matRight = rightItem as MatVal;
                        if (matRight == null)
                        {
                            // The left cell is a matrix and the right is neither: codes 2 then 1.
                            akx(tq(2u));
                            akx(tq(1u));
                            return result;
                        }
                        // Both cells are matrices.
                        value = alw(matLeft, matRight);
                    }
                }
                result[i, j] = value;
            }
        }
        return result;
    }

    /// <summary>
    /// Scalar counterpart of arb that uses td and alx for its mixed branches. A non-null scalar
    /// leads to azf for number cells and to alx for matrix cells.
    /// </summary>
    internal static MatVal arf(MatVal matrix, NumVal scalar)
    {
        int i = 0;
        int j = 0;
        // The result takes these dimensions even when the walk stops early.
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        var result = new MatVal(rows, cols);
        for (j = 0; j <= cols - 1; j++)
        {
            for (i = 0; i <= rows - 1; i++)
            {
                object item = matrix[i, j];
                object value;
                NumVal numItem = item as NumVal;
                if (numItem != null)
                {
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        // Number cell, number scalar, in that order.
                        value = azf(numItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // The scalar is neither type: codes 2, 2, 1 via axr.
                            axr(aou(2u));
                            axr(aou(2u));
                            axr(aou(1u));
                            return result;
                        }
                        // The matrix scalar comes first, the number cell second.
                        value = td(matScalar, numItem);
                    }
                }
                else
                {
                    MatVal matItem = item as MatVal;
                    if (matItem == null)
                    {
                        // A null or foreign cell: a single code-1 call.
                        axr(aou(1u));
                        return result;
                    }
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        // Matrix cell first, number scalar second; arb passes the same kinds of
                        // argument to alx.
                        value = alx(matItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // Codes 2 then 1 for a matrix cell whose scalar is neither type.
                            axr(aou(2u));
                            axr(aou(1u));
                            return result;
                        }
                        // Matrix cell with a matrix scalar.
                        value = aze(matItem, matScalar);
                    }
                }
                result[i, j] = value;
            }
        }
        // Cells are written in column-major order, so an early return leaves whole trailing
        // columns unwritten.
        return result;
    }

    /// <summary>
    /// Two-matrix walk whose mixed helpers ama and sz are shared with arm.
    /// </summary>
    internal static MatVal ari(MatVal left, MatVal right)
    {
        int i = 0;
        int j = 0;
        // Right is indexed with left's row and column counts, so a right matrix with fewer rows
        // would be read out of its range.
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        var result = new MatVal(rows, cols);
        for (j = 0; j <= cols - 1; j++)
        {
            for (i = 0; i <= rows - 1; i++)
            {
                object rightItem = right[i, j];
                object leftItem = left[i, j];
                object value;
                NumVal numLeft = leftItem as NumVal;
                if (numLeft != null)
                {
                    NumVal numRight = rightItem as NumVal;
                    if (numRight != null)
                    {
                        // Number pair, in left, right order.
                        value = amb(numLeft, numRight);
                    }
                    else
                    {
                        MatVal matRight = rightItem as MatVal;
                        if (matRight == null)
                        {
                            // The right cell fails both casts: codes 2, 2, 1 via aky.
                            aky(tr(2u));
                            aky(tr(2u));
                            aky(tr(1u));
                            return result;
                        }
                        // The right matrix goes first and the left number second.
                        value = ama(matRight, numLeft);
                    }
                }
                else
                {
                    MatVal matLeft = leftItem as MatVal;
                    if (matLeft == null)
                    {
                        // The left cell is neither type: code 1.
                        aky(tr(1u));
                        return result;
                    }
                    NumVal numRight = rightItem as NumVal;
                    if (numRight != null)
                    {
                        // Left matrix, right number.
                        value = sz(matLeft, numRight);
                    }
                    else
                    {
                        MatVal matRight = rightItem as MatVal;
                        if (matRight == null)
                        {
                            // Codes 2 then 1 when the right cell fails beside a left matrix.
                            aky(tr(2u));
                            aky(tr(1u));
                            return result;
                        }
                        // Both cells are matrices.
                        value = alz(matLeft, matRight);
                    }
                }
                result[i, j] = value;
            }
        }
        return result;
    }

    /// <summary>
    /// Scalar walk using sz and ama for its mixed pairs, as ari does. azd handles a number cell
    /// with a number scalar.
    /// </summary>
    internal static MatVal arm(MatVal matrix, NumVal scalar)
    {
        int i = 0;
        int j = 0;
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        var result = new MatVal(rows, cols);
        for (j = 0; j <= cols - 1; j++)
        {
            for (i = 0; i <= rows - 1; i++)
            {
                object item = matrix[i, j];
                object value;
                NumVal numItem = item as NumVal;
                if (numItem != null)
                {
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        // Number cell first, number scalar second.
                        value = azd(numItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // Codes 2, 2, 1 via axq, then the partial result is returned.
                            axq(aot(2u));
                            axq(aot(2u));
                            axq(aot(1u));
                            return result;
                        }
                        // The matrix scalar goes ahead of the number cell.
                        value = sz(matScalar, numItem);
                    }
                }
                else
                {
                    MatVal matItem = item as MatVal;
                    if (matItem == null)
                    {
                        // A cell that is neither type ends the walk with code 1.
                        axq(aot(1u));
                        return result;
                    }
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        // The matrix cell goes first, then the number scalar.
                        value = ama(matItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // Codes 2 then 1.
                            axq(aot(2u));
                            axq(aot(1u));
                            return result;
                        }
                        // Matrix cell with matrix scalar.
                        value = azc(matItem, matScalar);
                    }
                }
                result[i, j] = value;
            }
        }
        return result;
    }

    /// <summary>
    /// Two-matrix walk sharing amd and sv with art.
    /// </summary>
    internal static MatVal arp(MatVal left, MatVal right)
    {
        int i = 0;
        int j = 0;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        var result = new MatVal(rows, cols);
        for (j = 0; j <= cols - 1; j++)
        {
            for (i = 0; i <= rows - 1; i++)
            {
                object rightItem = right[i, j];
                object leftItem = left[i, j];
                object value;
                NumVal numLeft = leftItem as NumVal;
                if (numLeft != null)
                {
                    NumVal numRight = rightItem as NumVal;
                    if (numRight != null)
                    {
                        // Number pair: ame gets left then right.
                        value = ame(numLeft, numRight);
                    }
                    else
                    {
                        MatVal matRight = rightItem as MatVal;
                        if (matRight == null)
                        {
                            // Codes 2, 2, 1 via akz.
                            akz(ts(2u));
                            akz(ts(2u));
                            akz(ts(1u));
                            return result;
                        }
                        // The right matrix goes first, the left number second.
                        value = amd(matRight, numLeft);
                    }
                }
                else
                {
                    MatVal matLeft = leftItem as MatVal;
                    if (matLeft == null)
                    {
                        // The left cell is neither type: code 1, and the right cell is left
                        // unexamined.
                        akz(ts(1u));
                        return result;
                    }
                    NumVal numRight = rightItem as NumVal;
                    if (numRight != null)
                    {
                        // Left matrix, then right number.
                        value = sv(matLeft, numRight);
                    }
                    else
                    {
                        MatVal matRight = rightItem as MatVal;
                        if (matRight == null)
                        {
                            // Codes 2 then 1.
                            akz(ts(2u));
                            akz(ts(1u));
                            return result;
                        }
                        // Matrix pair, in left, right order.
                        value = amc(matLeft, matRight);
                    }
                }
                result[i, j] = value;
            }
        }
        return result;
    }

    /// <summary>
    /// Scalar walk that uses sv and amd, as arp does. azb takes a number cell and a number scalar.
    /// </summary>
    internal static MatVal art(MatVal matrix, NumVal scalar)
    {
        int i = 0;
        int j = 0;
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        var result = new MatVal(rows, cols);
        for (j = 0; j <= cols - 1; j++)
        {
            for (i = 0; i <= rows - 1; i++)
            {
                object item = matrix[i, j];
                object value;
                NumVal numItem = item as NumVal;
                if (numItem != null)
                {
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        // Cell first, scalar second.
                        value = azb(numItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // The scalar is neither type: codes 2, 2, 1 via axp.
                            axp(aos(2u));
                            axp(aos(2u));
                            axp(aos(1u));
                            return result;
                        }
                        // Matrix scalar first, number cell second.
                        value = sv(matScalar, numItem);
                    }
                }
                else
                {
                    MatVal matItem = item as MatVal;
                    if (matItem == null)
                    {
                        // A null or foreign cell: code 1.
                        axp(aos(1u));
                        return result;
                    }
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        // Matrix cell first, number scalar second.
                        value = amd(matItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // Codes 2 then 1.
                            axp(aos(2u));
                            axp(aos(1u));
                            return result;
                        }
                        // Matrix cell, matrix scalar.
                        value = aza(matItem, matScalar);
                    }
                }
                result[i, j] = value;
            }
        }
        return result;
    }

    /// <summary>
    /// Two-matrix walk sharing amg and sr with asa.
    /// </summary>
    internal static MatVal arw(MatVal left, MatVal right)
    {
        int i = 0;
        int j = 0;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        var result = new MatVal(rows, cols);
        for (j = 0; j <= cols - 1; j++)
        {
            for (i = 0; i <= rows - 1; i++)
            {
                object rightItem = right[i, j];
                object leftItem = left[i, j];
                object value;
                NumVal numLeft = leftItem as NumVal;
                if (numLeft != null)
                {
                    NumVal numRight = rightItem as NumVal;
                    if (numRight != null)
                    {
                        // Number pair, in left, right order.
                        value = amh(numLeft, numRight);
                    }
                    else
                    {
                        MatVal matRight = rightItem as MatVal;
                        if (matRight == null)
                        {
                            // Codes 2, 2, 1 via ala.
                            ala(tt(2u));
                            ala(tt(2u));
                            ala(tt(1u));
                            return result;
                        }
                        // The right matrix goes ahead of the left number.
                        value = amg(matRight, numLeft);
                    }
                }
                else
                {
                    MatVal matLeft = leftItem as MatVal;
                    if (matLeft == null)
                    {
                        // The left cell is neither type: one code-1 call.
                        ala(tt(1u));
                        return result;
                    }
                    NumVal numRight = rightItem as NumVal;
                    if (numRight != null)
                    {
                        // Left matrix, right number.
                        value = sr(matLeft, numRight);
                    }
                    else
                    {
                        MatVal matRight = rightItem as MatVal;
                        if (matRight == null)
                        {
                            // Codes 2 then 1.
                            ala(tt(2u));
                            ala(tt(1u));
                            return result;
                        }
                        // Both cells are matrices.
                        value = amf(matLeft, matRight);
                    }
                }
                result[i, j] = value;
            }
        }
        return result;
    }

    /// <summary>
    /// Scalar walk using sr and amg, the mixed helpers of arw. ayz takes a number cell with a
    /// number scalar.
    /// </summary>
    internal static MatVal asa(MatVal matrix, NumVal scalar)
    {
        int i = 0;
        int j = 0;
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        var result = new MatVal(rows, cols);
        for (j = 0; j <= cols - 1; j++)
        {
            for (i = 0; i <= rows - 1; i++)
            {
                object item = matrix[i, j];
                object value;
                NumVal numItem = item as NumVal;
                if (numItem != null)
                {
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        // Cell, then scalar.
                        value = ayz(numItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // Codes 2, 2, 1 via axo.
                            axo(aor(2u));
                            axo(aor(2u));
                            axo(aor(1u));
                            return result;
                        }
                        // The matrix scalar goes first, the number cell second.
                        value = sr(matScalar, numItem);
                    }
                }
                else
                {
                    MatVal matItem = item as MatVal;
                    if (matItem == null)
                    {
                        // Code 1 for a null or foreign cell.
                        axo(aor(1u));
                        return result;
                    }
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        // Matrix cell, then number scalar.
                        value = amg(matItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // Codes 2 then 1.
                            axo(aor(2u));
                            axo(aor(1u));
                            return result;
                        }
                        // Matrix cell, matrix scalar.
                        value = ayy(matItem, matScalar);
                    }
                }
                result[i, j] = value;
            }
        }
        return result;
    }

    /// <summary>
    /// Two-matrix walk sharing amj and sn with ash.
    /// </summary>
    internal static MatVal asd(MatVal left, MatVal right)
    {
        int i = 0;
        int j = 0;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        var result = new MatVal(rows, cols);
        for (j = 0; j <= cols - 1; j++)
        {
            for (i = 0; i <= rows - 1; i++)
            {
                object rightItem = right[i, j];
                object leftItem = left[i, j];
                object value;
                NumVal numLeft = leftItem as NumVal;
                if (numLeft != null)
                {
                    NumVal numRight = rightItem as NumVal;
                    if (numRight != null)
                    {
                        // Number pair.
                        value = amk(numLeft, numRight);
                    }
                    else
                    {
                        MatVal matRight = rightItem as MatVal;
                        if (matRight == null)
                        {
                            // Codes 2, 2, 1 via alb.
                            alb(tu(2u));
                            alb(tu(2u));
                            alb(tu(1u));
                            return result;
                        }
                        // The right matrix goes first, the left number second.
                        value = amj(matRight, numLeft);
                    }
                }
                else
                {
                    MatVal matLeft = leftItem as MatVal;
                    if (matLeft == null)
                    {
                        // The left cell is neither type: code 1.
                        alb(tu(1u));
                        return result;
                    }
                    NumVal numRight = rightItem as NumVal;
                    if (numRight != null)
                    {
                        // Left matrix, right number.
                        value = sn(matLeft, numRight);
                    }
                    else
                    {
                        MatVal matRight = rightItem as MatVal;
                        if (matRight == null)
                        {
                            // Codes 2 then 1.
                            alb(tu(2u));
                            alb(tu(1u));
                            return result;
                        }
                        // Matrix pair.
                        value = ami(matLeft, matRight);
                    }
                }
                result[i, j] = value;
            }
        }
        return result;
    }

    /// <summary>
    /// Scalar walk using sn and amj, as asd does. ayx takes a number cell with a number scalar.
    /// </summary>
    internal static MatVal ash(MatVal matrix, NumVal scalar)
    {
        int i = 0;
        int j = 0;
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        var result = new MatVal(rows, cols);
        for (j = 0; j <= cols - 1; j++)
        {
            for (i = 0; i <= rows - 1; i++)
            {
                object item = matrix[i, j];
                object value;
                NumVal numItem = item as NumVal;
                if (numItem != null)
                {
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        // Cell, then scalar.
                        value = ayx(numItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // Codes 2, 2, 1 via axn.
                            axn(aoq(2u));
                            axn(aoq(2u));
                            axn(aoq(1u));
                            return result;
                        }
                        // The matrix scalar goes ahead of the number cell.
                        value = sn(matScalar, numItem);
                    }
                }
                else
                {
                    MatVal matItem = item as MatVal;
                    if (matItem == null)
                    {
                        // Code 1 for a cell that is neither type.
                        axn(aoq(1u));
                        return result;
                    }
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        // Matrix cell, then number scalar.
                        value = amj(matItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // Codes 2 then 1.
                            axn(aoq(2u));
                            axn(aoq(1u));
                            return result;
                        }
                        // Matrix cell, matrix scalar.
                        value = ayw(matItem, matScalar);
                    }
                }
                result[i, j] = value;
            }
        }
        return result;
    }

    /// <summary>
    /// Two-matrix walk sharing amm and sj with aso.
    /// </summary>
    internal static MatVal ask(MatVal left, MatVal right)
    {
        int i = 0;
        int j = 0;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        var result = new MatVal(rows, cols);
        for (j = 0; j <= cols - 1; j++)
        {
            for (i = 0; i <= rows - 1; i++)
            {
                object rightItem = right[i, j];
                object leftItem = left[i, j];
                object value;
                NumVal numLeft = leftItem as NumVal;
                if (numLeft != null)
                {
                    NumVal numRight = rightItem as NumVal;
                    if (numRight != null)
                    {
                        // Number pair.
                        value = amn(numLeft, numRight);
                    }
                    else
                    {
                        MatVal matRight = rightItem as MatVal;
                        if (matRight == null)
                        {
                            // Codes 2, 2, 1 via alc.
                            alc(tv(2u));
                            alc(tv(2u));
                            alc(tv(1u));
                            return result;
                        }
                        // The right matrix goes first, the left number second.
                        value = amm(matRight, numLeft);
                    }
                }
                else
                {
                    MatVal matLeft = leftItem as MatVal;
                    if (matLeft == null)
                    {
                        // The left cell is neither type: code 1.
                        alc(tv(1u));
                        return result;
                    }
                    NumVal numRight = rightItem as NumVal;
                    if (numRight != null)
                    {
                        // Left matrix, right number.
                        value = sj(matLeft, numRight);
                    }
                    else
                    {
                        MatVal matRight = rightItem as MatVal;
                        if (matRight == null)
                        {
                            // Codes 2 then 1.
                            alc(tv(2u));
                            alc(tv(1u));
                            return result;
                        }
                        // Matrix pair.
                        value = aml(matLeft, matRight);
                    }
                }
                result[i, j] = value;
            }
        }
        return result;
    }

    /// <summary>
    /// Scalar walk using sj and amm, the mixed helpers of ask. ayv takes a number cell with a
    /// number scalar.
    /// </summary>
    internal static MatVal aso(MatVal matrix, NumVal scalar)
    {
        int i = 0;
        int j = 0;
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        var result = new MatVal(rows, cols);
        for (j = 0; j <= cols - 1; j++)
        {
            for (i = 0; i <= rows - 1; i++)
            {
                object item = matrix[i, j];
                object value;
                NumVal numItem = item as NumVal;
                if (numItem != null)
                {
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        // Cell, then scalar.
                        value = ayv(numItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // Codes 2, 2, 1 via axm.
                            axm(aop(2u));
                            axm(aop(2u));
                            axm(aop(1u));
                            return result;
                        }
                        // The matrix scalar goes ahead of the number cell.
                        value = sj(matScalar, numItem);
                    }
                }
                else
                {
                    MatVal matItem = item as MatVal;
                    if (matItem == null)
                    {
                        // Code 1 for a null or foreign cell.
                        axm(aop(1u));
                        return result;
                    }
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        // Matrix cell, then number scalar.
                        value = amm(matItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // Codes 2 then 1.
                            axm(aop(2u));
                            axm(aop(1u));
                            return result;
                        }
                        // Matrix cell, matrix scalar.
                        value = ayu(matItem, matScalar);
                    }
                }
                result[i, j] = value;
            }
        }
        return result;
    }

    /// <summary>
    /// Two-matrix walk sharing amp and sf with asv.
    /// </summary>
    internal static MatVal asr(MatVal left, MatVal right)
    {
        int i = 0;
        int j = 0;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        var result = new MatVal(rows, cols);
        for (j = 0; j <= cols - 1; j++)
        {
            for (i = 0; i <= rows - 1; i++)
            {
                object rightItem = right[i, j];
                object leftItem = left[i, j];
                object value;
                NumVal numLeft = leftItem as NumVal;
                if (numLeft != null)
                {
                    NumVal numRight = rightItem as NumVal;
                    if (numRight != null)
                    {
                        // Number pair.
                        value = amq(numLeft, numRight);
                    }
                    else
                    {
                        MatVal matRight = rightItem as MatVal;
                        if (matRight == null)
                        {
                            // Codes 2, 2, 1 via ald.
                            ald(tw(2u));
                            ald(tw(2u));
                            ald(tw(1u));
                            return result;
                        }
                        // The right matrix goes first, the left number second.
                        value = amp(matRight, numLeft);
                    }
                }
                else
                {
                    MatVal matLeft = leftItem as MatVal;
                    if (matLeft == null)
                    {
                        // The left cell is neither type: code 1.
                        ald(tw(1u));
                        return result;
                    }
                    NumVal numRight = rightItem as NumVal;
                    if (numRight != null)
                    {
                        // Left matrix, right number.
                        value = sf(matLeft, numRight);
                    }
                    else
                    {
                        MatVal matRight = rightItem as MatVal;
                        if (matRight == null)
                        {
                            // Codes 2 then 1.
                            ald(tw(2u));
                            ald(tw(1u));
                            return result;
                        }
                        // Matrix pair.
                        value = amo(matLeft, matRight);
                    }
                }
                result[i, j] = value;
            }
        }
        return result;
    }

    /// <summary>
    /// Scalar walk using sf and amp, as asr does. ayt takes a number cell with a number scalar.
    /// </summary>
    internal static MatVal asv(MatVal matrix, NumVal scalar)
    {
        int i = 0;
        int j = 0;
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        var result = new MatVal(rows, cols);
        for (j = 0; j <= cols - 1; j++)
        {
            for (i = 0; i <= rows - 1; i++)
            {
                object item = matrix[i, j];
                object value;
                NumVal numItem = item as NumVal;
                if (numItem != null)
                {
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        // Cell, then scalar.
                        value = ayt(numItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // Codes 2, 2, 1 via axl.
                            axl(aoo(2u));
                            axl(aoo(2u));
                            axl(aoo(1u));
                            return result;
                        }
                        // The matrix scalar goes ahead of the number cell.
                        value = sf(matScalar, numItem);
                    }
                }
                else
                {
                    MatVal matItem = item as MatVal;
                    if (matItem == null)
                    {
                        // Code 1 for a cell that is neither type.
                        axl(aoo(1u));
                        return result;
                    }
                    NumVal numScalar = (object)scalar as NumVal;
                    if (numScalar != null)
                    {
                        // Matrix cell, then number scalar.
                        value = amp(matItem, numScalar);
                    }
                    else
                    {
                        MatVal matScalar = (object)scalar as MatVal;
                        if (matScalar == null)
                        {
                            // Codes 2 then 1.
                            axl(aoo(2u));
                            axl(aoo(1u));
                            return result;
                        }
                        // Matrix cell, matrix scalar.
                        value = ays(matItem, matScalar);
                    }
                }
                result[i, j] = value;
            }
        }
        // Reached only when every cell passed the type tests, so every position of the result has
        // been written.
        return result;
    }
}
