/*
 * Maps functions over the entries of matrices whose entries are read as objects, each of them
 * either a number or a nested matrix. The one-operand mappers (qc, qf, qq, qt, ra, rd, rk, rn)
 * pair every entry with one operand. The two-matrix mappers (qi, qw, rg, rr) pair the entries of
 * two matrices at the same position. The unary mappers (qm, qo) take one entry at a time. Each of
 * these picks a helper from the runtime types involved and stores the result at the same row and
 * column of a new matrix of the input's shape. qn and qp instead walk the packed real and
 * imaginary arrays of a numeric matrix directly, calling BesselK0 or BesselK1 on each entry and
 * building a new packed matrix from the results.
 */
using Mpl.Run;
using System.Runtime.CompilerServices;

internal partial class Module1 {
    /// <summary>
    /// Builds a matrix of matrix's shape by combining each entry with operand. Two type tests pick
    /// the helper. A number entry goes to hb with a number operand, or to hd with a matrix operand.
    /// A matrix entry goes to hc or he in the same way. hd is given the operand first and the entry
    /// second, while hc and he are given the entry first.
    /// </summary>
    internal static Lorrevex.MatVal qc(Lorrevex.MatVal matrix, Lorrevex.NumVal operand) {
        int row, col;
        object result;
        Lorrevex.MatVal elementMatrix;
        Lorrevex.NumVal elementNumber;
        int cols;
        // The output gets these rows and cols. With 0 rows or 0 cols, one of the loops ends at
        // once and an empty matrix of that shape is returned.
        int rows = matrix.Data.m_rows;
        cols = matrix.Data.m_cols;
        Lorrevex.MatVal matrixOperandOfMatrix;
        Lorrevex.NumVal numberOperandOfMatrix;
        Lorrevex.MatVal matrixOperand;
        Lorrevex.NumVal numberOperand;
        object element;
        // The output is created before the loops so that every error path below can return it as
        // it stands, holding only the positions filled so far.
        Lorrevex.MatVal output = new Lorrevex.MatVal(rows, cols);
        // Columns are the outer loop and rows the inner one, so entries are visited column by
        // column. For a 2x2 matrix the order is (0,0), (1,0), (0,1), (1,1).
        for (col = 0; ; ) {
            if (!(col < cols)) {
                break;
            }
            for (row = 0; ; ) {
                if (!(row < rows)) {
                    break;
                }
                // GetAt returns an object, so its runtime type decides the branch. An entry that
                // is neither a number nor a matrix falls through to the final else and raises with
                // 1.
                element = matrix.GetAt(row, col);
                if ((elementNumber = (element as Lorrevex.NumVal)) != null) {
                    // operand is already typed as a number, so this test only checks that it is
                    // not null. With a null operand, both tests fail and the call raises with 2.
                    if ((numberOperand = operand) != null) {
                        result = hb(elementNumber, numberOperand);
                    }
                    else if ((matrixOperand = ((object)operand as Lorrevex.MatVal)) != null) {
                        result = hd(matrixOperand, elementNumber);
                    }
                    else {
                        // If Raise returns control, the method stops here and hands back the
                        // partly filled output.
                        AppException.Raise("must be a scalar or a vector", 2u);
                        return output;
                    }
                }
                else if ((elementMatrix = (element as Lorrevex.MatVal)) != null) {
                    if ((numberOperandOfMatrix = operand) != null) {
                        result = hc(elementMatrix, numberOperandOfMatrix);
                    }
                    else if ((matrixOperandOfMatrix = ((object)operand as Lorrevex.MatVal)) != null) {
                        result = he(elementMatrix, matrixOperandOfMatrix);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 2u);
                        return output;
                    }
                }
                else {
                    AppException.Raise("must be a scalar or a vector", 1u);
                    return output;
                }
                // Each result goes back to the position it was read from, so the output keeps the
                // layout of matrix.
                output.SetAt(row, col, result);
                row = row + 1;
            }
            col = col + 1;
        }
        return output;
    }

    /// <summary>
    /// Uses qc's dispatch scheme with another set of helpers: wk and xr for a number entry, and hd
    /// and wm for a matrix entry. Unlike qc, a matrix operand beside a number entry must have
    /// exactly one column, and this is checked before xr is called.
    /// </summary>
    internal static Lorrevex.MatVal qf(Lorrevex.MatVal matrix, Lorrevex.NumVal operand) {
        int row, col;
        object result;
        Lorrevex.MatVal elementMatrix, matrixOperand;
        Lorrevex.NumVal elementNumber;
        int cols;
        int rows = matrix.Data.m_rows;
        cols = matrix.Data.m_cols;
        Lorrevex.MatVal matrixOperandOfMatrix;
        Lorrevex.NumVal numberOperandOfMatrix, numberOperand;
        object element;
        // The output has the same rows and cols as matrix, filled column by column.
        Lorrevex.MatVal output = new Lorrevex.MatVal(rows, cols);
        for (col = 0; ; ) {
            if (!(col < cols)) {
                break;
            }
            for (row = 0; ; ) {
                if (!(row < rows)) {
                    break;
                }
                // The element is tested first as a number, then as a matrix. Any other object
                // reaches the last else.
                element = matrix.GetAt(row, col);
                if ((elementNumber = (element as Lorrevex.NumVal)) != null) {
                    if ((numberOperand = operand) != null) {
                        result = wk(elementNumber, numberOperand);
                    }
                    else if ((matrixOperand = ((object)operand as Lorrevex.MatVal)) != null) {
                        // This is the one-column rule. A 3x1 operand passes. A 1x3 operand raises
                        // "must be vector" and returns before xr is reached.
                        if (matrixOperand.Data.m_cols != 1) {
                            AppException.Raise("must be vector", 2u);
                            return output;
                        }
                        // xr is given the operand vector first and the number entry second.
                        result = xr(matrixOperand, elementNumber);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return output;
                    }
                }
                else if ((elementMatrix = (element as Lorrevex.MatVal)) != null) {
                    if ((numberOperandOfMatrix = operand) != null) {
                        // hd is given the matrix entry and the number operand here. qc passes the
                        // same argument types to hd, but there the operand fills the matrix slot.
                        result = hd(elementMatrix, numberOperandOfMatrix);
                    }
                    else if ((matrixOperandOfMatrix = ((object)operand as Lorrevex.MatVal)) != null) {
                        // A matrix entry with a matrix operand goes to wm without any column
                        // check.
                        result = wm(elementMatrix, matrixOperandOfMatrix);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return output;
                    }
                }
                else {
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return output;
                }
                // The result is stored at the position it was read from.
                output.SetAt(row, col, result);
                row = row + 1;
            }
            col = col + 1;
        }
        return output;
    }

    /// <summary>
    /// Combines two matrices entry by entry at matching positions. The shape and loop bounds come
    /// from left alone. The four type pairs pick hb (number, number), jz (number left, matrix
    /// right), jy (matrix left, number right) and he (matrix, matrix). In the two mixed cases the
    /// matrix side must have one column and is passed first.
    /// </summary>
    internal static Lorrevex.MatVal qi(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        int row, col;
        Lorrevex.MatVal leftMatrix;
        object result, rightElement;
        Lorrevex.MatVal rightMatrix;
        Lorrevex.NumVal leftNumber;
        int cols;
        // The sizes of right are not compared with left here. right is read at every position of
        // left.
        int rows = left.Data.m_rows;
        cols = left.Data.m_cols;
        Lorrevex.MatVal rightMatrixOfMatrix;
        Lorrevex.NumVal rightNumberOfMatrix, rightNumber;
        object leftElement;
        // The output has left's shape. It is returned partly filled if an error path returns.
        Lorrevex.MatVal output = new Lorrevex.MatVal(rows, cols);
        for (col = 0; ; ) {
            if (!(col < cols)) {
                break;
            }
            for (row = 0; ; ) {
                if (!(row < rows)) {
                    break;
                }
                // right is read before left at each position, and both reads come before any type
                // test.
                rightElement = right.GetAt(row, col);
                leftElement = left.GetAt(row, col);
                if ((leftNumber = (leftElement as Lorrevex.NumVal)) != null) {
                    if ((rightNumber = (rightElement as Lorrevex.NumVal)) != null) {
                        result = hb(leftNumber, rightNumber);
                    }
                    else if ((rightMatrix = (rightElement as Lorrevex.MatVal)) != null) {
                        // When the right entry is the matrix, its column count is checked and
                        // raises with 2. When the left entry is the matrix, the check further down
                        // raises with 1.
                        if (rightMatrix.Data.m_cols != 1) {
                            AppException.Raise("must be vector", 2u);
                            return output;
                        }
                        // jz is given the right-hand vector first and the left number second, so
                        // the argument order follows the types, not the sides.
                        result = jz(rightMatrix, leftNumber);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 2u);
                        return output;
                    }
                }
                else if ((leftMatrix = (leftElement as Lorrevex.MatVal)) != null) {
                    if ((rightNumberOfMatrix = (rightElement as Lorrevex.NumVal)) != null) {
                        // A left matrix entry must be a single column when its partner is a
                        // number. A 2x1 entry passes and a 2x2 entry raises.
                        if (leftMatrix.Data.m_cols != 1) {
                            AppException.Raise("must be vector", 1u);
                            return output;
                        }
                        result = jy(leftMatrix, rightNumberOfMatrix);
                    }
                    else if ((rightMatrixOfMatrix = (rightElement as Lorrevex.MatVal)) != null) {
                        // Two matrix entries go to he with no column check, unlike the mixed
                        // cases.
                        result = he(leftMatrix, rightMatrixOfMatrix);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 2u);
                        return output;
                    }
                }
                else {
                    AppException.Raise("must be a scalar or a vector", 1u);
                    return output;
                }
                // The result is stored at the shared position of left and right.
                output.SetAt(row, col, result);
                row = row + 1;
            }
            col = col + 1;
        }
        return output;
    }

    /// <summary>
    /// Applies a one-argument helper to each entry. hf handles a number entry. kb handles a matrix
    /// entry, which must be a one-column vector.
    /// </summary>
    internal static Lorrevex.MatVal qm(Lorrevex.MatVal matrix) {
        int row, col;
        Lorrevex.MatVal elementMatrix;
        int cols;
        int rows = matrix.Data.m_rows;
        cols = matrix.Data.m_cols;
        object result;
        Lorrevex.NumVal elementNumber;
        object element;
        // The output has matrix's shape. With 0 rows or 0 cols it is returned empty.
        Lorrevex.MatVal output = new Lorrevex.MatVal(rows, cols);
        for (col = 0; ; ) {
            if (!(col < cols)) {
                break;
            }
            for (row = 0; ; ) {
                if (!(row < rows)) {
                    break;
                }
                // The runtime type of the element picks hf, kb or the error.
                element = matrix.GetAt(row, col);
                if ((elementNumber = (element as Lorrevex.NumVal)) != null) {
                    result = hf(elementNumber);
                }
                else if ((elementMatrix = (element as Lorrevex.MatVal)) != null) {
                    // A 4x1 entry passes. A 2x2 entry raises "must be vector", and the partial
                    // output is returned if control comes back.
                    if (elementMatrix.Data.m_cols != 1) {
                        AppException.Raise("must be vector", 1u);
                        return output;
                    }
                    result = kb(elementMatrix);
                }
                else {
                    AppException.Raise("must be a scalar or a vector", 1u);
                    return output;
                }
                // Each result is stored at the position of the entry that produced it.
                output.SetAt(row, col, result);
                row = row + 1;
            }
            col = col + 1;
        }
        return output;
    }

    /// <summary>
    /// Applies BesselK0 to every complex entry of a numeric matrix and returns a new packed matrix of the
    /// same shape. The source may be a view into a larger array: it starts at m_offset and its
    /// columns sit m_anr apart, so the walk below skips the gap after each column.
    /// </summary>
    internal static Lorrevex.MatVal qn(Lorrevex.MatVal matrix) {
        int index, position;
        int rows = matrix.Data.m_rows;
        // count is the number of packed output entries. With 0 rows or 0 cols it is 0, the block
        // below is skipped, and an empty real array is returned.
        int count = matrix.Data.m_cols * rows;
        double[] imaginary;
        double imaginaryPart;
        int columnEnd;
        double realPart;
        // real is always allocated. imaginary stays null until some result has a nonzero imaginary
        // part.
        double[] real = new double[count];
        imaginary = null;
        // The loop below tests its exit only after handling an entry, so without this guard it
        // would read slot m_offset even for an empty matrix.
        if (count != 0) {
            uint imaginaryInfinite;
            double[] sourceImaginary;
            double[] sourceReal = matrix.m_rarr;
            // m_iarr is indexed without a null test, so a nonempty source must carry an imaginary
            // array.
            sourceImaginary = matrix.m_iarr;
            // position counts output entries in packed column order. columnEnd is the position at
            // which the current column ends. index is the source slot, starting at m_offset.
            position = 0;
            columnEnd = rows;
            index = matrix.m_offset;
            Lorrevex.num_val value, input;
            // input and value are reused for every entry. value is read back right after each
            // call.
            input = default(Lorrevex.num_val);
            value = default(Lorrevex.num_val);
            for (; ; ) {
                input.rp = sourceReal[index];
                input.ip = sourceImaginary[index];
                index = index + 1;
                // BesselK0 gets both structs by ref, and its result is taken from value.
                BesselK0(ref value, ref input);
                imaginaryPart = value.ip;
                // The test flags an infinite real or imaginary part, which raises "floating point
                // error". A NaN part is not caught, because double.IsInfinity is false for NaN.
                imaginaryInfinite = (!(double.IsInfinity(imaginaryPart))) ? 0 : (uint)1;
                realPart = value.rp;
                if ((imaginaryInfinite | ((!(double.IsInfinity(realPart))) ? 0 : (uint)1)) != 0) {
                    AppException.Raise("floating point error");
                }
                real[position] = realPart;
                // Allocation waits for the first nonzero imaginary part, and earlier positions
                // keep their default 0.0. When every result is real, a null imaginary array is
                // passed to the constructor.
                if (imaginaryPart != 0.0) {
                    if (imaginary == null) {
                        imaginary = new double[count];
                    }
                    imaginary[position] = imaginaryPart;
                }
                position = position + 1;
                // A worked stride with rows=2, cols=3, m_anr=4 and m_offset=5: slots 5 and 6 are
                // read, then index jumps from 7 to 9, slots 9 and 10 are read, index jumps from 11
                // to 13, slots 13 and 14 are read, and the loop stops when position reaches 6.
                // Column c thus starts at m_offset + c*m_anr.
                if (position >= columnEnd) {
                    if (position >= count) {
                        break;
                    }
                    columnEnd = columnEnd + rows;
                    // m_anr - rows is the gap between the end of one column and the start of the
                    // next. When m_anr equals rows it is 0 and the source is read contiguously.
                    index = index + (matrix.Data.m_anr - rows);
                }
            }
        }
        // Columns are taken from m_cols, so an empty matrix keeps its shape.
        return new Lorrevex.MatVal(real, imaginary, rows, matrix.Data.m_cols);
    }

    /// <summary>
    /// Uses qm's scheme with different helpers: hg for number entries and kc for matrix entries,
    /// which must have one column.
    /// </summary>
    internal static Lorrevex.MatVal qo(Lorrevex.MatVal matrix) {
        int row, col;
        Lorrevex.MatVal elementMatrix;
        int cols;
        int rows = matrix.Data.m_rows;
        cols = matrix.Data.m_cols;
        object result;
        Lorrevex.NumVal elementNumber;
        object element;
        // The output has matrix's shape and is filled column by column.
        Lorrevex.MatVal output = new Lorrevex.MatVal(rows, cols);
        for (col = 0; ; ) {
            if (!(col < cols)) {
                break;
            }
            for (row = 0; ; ) {
                if (!(row < rows)) {
                    break;
                }
                element = matrix.GetAt(row, col);
                if ((elementNumber = (element as Lorrevex.NumVal)) != null) {
                    result = hg(elementNumber);
                }
                else if ((elementMatrix = (element as Lorrevex.MatVal)) != null) {
                    // The one-column check comes before kc. A 1x5 entry raises, while a 5x1 entry
                    // is passed on.
                    if (elementMatrix.Data.m_cols != 1) {
                        AppException.Raise("must be vector", 1u);
                        return output;
                    }
                    result = kc(elementMatrix);
                }
                else {
                    AppException.Raise("must be a scalar or a vector", 1u);
                    return output;
                }
                // The result is stored where its entry was read.
                output.SetAt(row, col, result);
                row = row + 1;
            }
            col = col + 1;
        }
        return output;
    }

    /// <summary>
    /// Same strided walk as qn but applies BesselK1 to each complex entry; the same rules on offset,
    /// stride, lazy imaginary storage and the infinity check hold.
    /// </summary>
    internal static Lorrevex.MatVal qp(Lorrevex.MatVal matrix) {
        int index, position;
        int rows = matrix.Data.m_rows;
        // count is 0 for an empty matrix, and the guard below then skips the walk, as in qn.
        int count = matrix.Data.m_cols * rows;
        double[] imaginary;
        double imaginaryPart;
        int columnEnd;
        double realPart;
        double[] real = new double[count];
        imaginary = null;
        if (count != 0) {
            uint imaginaryInfinite;
            double[] sourceImaginary;
            double[] sourceReal = matrix.m_rarr;
            sourceImaginary = matrix.m_iarr;
            position = 0;
            columnEnd = rows;
            // The walk starts at m_offset, so a view into a larger array is read from its own
            // first entry.
            index = matrix.m_offset;
            Lorrevex.num_val value, input;
            input = default(Lorrevex.num_val);
            value = default(Lorrevex.num_val);
            for (; ; ) {
                input.rp = sourceReal[index];
                input.ip = sourceImaginary[index];
                index = index + 1;
                // Only the function called differs from qn. value is overwritten for each entry
                // and read back at once.
                BesselK1(ref value, ref input);
                imaginaryPart = value.ip;
                imaginaryInfinite = (!(double.IsInfinity(imaginaryPart))) ? 0 : (uint)1;
                realPart = value.rp;
                // An infinite part in either component raises "floating point error" before the
                // entry is stored.
                if ((imaginaryInfinite | ((!(double.IsInfinity(realPart))) ? 0 : (uint)1)) != 0) {
                    AppException.Raise("floating point error");
                }
                real[position] = realPart;
                if (imaginaryPart != 0.0) {
                    // As in qn, imaginary is created only at the first nonzero imaginary part and
                    // stays null for an all-real result.
                    if (imaginary == null) {
                        imaginary = new double[count];
                    }
                    imaginary[position] = imaginaryPart;
                }
                position = position + 1;
                if (position >= columnEnd) {
                    if (position >= count) {
                        break;
                    }
                    columnEnd = columnEnd + rows;
                    // Skips m_anr - rows slots to reach the next column. For rows=3 and m_anr=5
                    // that is 2 slots.
                    index = index + (matrix.Data.m_anr - rows);
                }
            }
        }
        // The column count is taken from m_cols.
        return new Lorrevex.MatVal(real, imaginary, rows, matrix.Data.m_cols);
    }

    /// <summary>
    /// Same dispatch as qc, with hh, hj, hi and hk in place of hb, hd, hc and he. When the entry is
    /// a number and the operand a matrix, hj is given the operand first.
    /// </summary>
    internal static Lorrevex.MatVal qq(Lorrevex.MatVal matrix, Lorrevex.NumVal operand) {
        int row, col;
        object result;
        Lorrevex.MatVal elementMatrix;
        Lorrevex.NumVal elementNumber;
        int cols;
        int rows = matrix.Data.m_rows;
        cols = matrix.Data.m_cols;
        Lorrevex.MatVal matrixOperandOfMatrix;
        Lorrevex.NumVal numberOperandOfMatrix;
        Lorrevex.MatVal matrixOperand;
        Lorrevex.NumVal numberOperand;
        object element;
        // The output has matrix's shape. An error path returns it with only the earlier positions
        // filled.
        Lorrevex.MatVal output = new Lorrevex.MatVal(rows, cols);
        for (col = 0; ; ) {
            if (!(col < cols)) {
                break;
            }
            for (row = 0; ; ) {
                if (!(row < rows)) {
                    break;
                }
                // The element's runtime type, then the operand's, selects one of four helpers.
                element = matrix.GetAt(row, col);
                if ((elementNumber = (element as Lorrevex.NumVal)) != null) {
                    if ((numberOperand = operand) != null) {
                        result = hh(elementNumber, numberOperand);
                    }
                    else if ((matrixOperand = ((object)operand as Lorrevex.MatVal)) != null) {
                        result = hj(matrixOperand, elementNumber);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 2u);
                        return output;
                    }
                }
                else if ((elementMatrix = (element as Lorrevex.MatVal)) != null) {
                    if ((numberOperandOfMatrix = operand) != null) {
                        // For a matrix entry and a number operand, hi is given the entry first.
                        result = hi(elementMatrix, numberOperandOfMatrix);
                    }
                    else if ((matrixOperandOfMatrix = ((object)operand as Lorrevex.MatVal)) != null) {
                        result = hk(elementMatrix, matrixOperandOfMatrix);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 2u);
                        return output;
                    }
                }
                else {
                    AppException.Raise("must be a scalar or a vector", 1u);
                    return output;
                }
                // The result is stored at the entry's own position.
                output.SetAt(row, col, result);
                row = row + 1;
            }
            col = col + 1;
        }
        return output;
    }

    /// <summary>
    /// Same layout as qf, with wn, xt, hj and wp. A matrix operand beside a number entry must have
    /// one column before xt is called.
    /// </summary>
    internal static Lorrevex.MatVal qt(Lorrevex.MatVal matrix, Lorrevex.NumVal operand) {
        int row, col;
        object result;
        Lorrevex.MatVal elementMatrix, matrixOperand;
        Lorrevex.NumVal elementNumber;
        int cols;
        int rows = matrix.Data.m_rows;
        cols = matrix.Data.m_cols;
        Lorrevex.MatVal matrixOperandOfMatrix;
        Lorrevex.NumVal numberOperandOfMatrix, numberOperand;
        object element;
        Lorrevex.MatVal output = new Lorrevex.MatVal(rows, cols);
        for (col = 0; ; ) {
            if (!(col < cols)) {
                break;
            }
            for (row = 0; ; ) {
                if (!(row < rows)) {
                    break;
                }
                element = matrix.GetAt(row, col);
                if ((elementNumber = (element as Lorrevex.NumVal)) != null) {
                    if ((numberOperand = operand) != null) {
                        result = wn(elementNumber, numberOperand);
                    }
                    else if ((matrixOperand = ((object)operand as Lorrevex.MatVal)) != null) {
                        // A 1-column operand passes. Any other column count raises "must be
                        // vector" and returns.
                        if (matrixOperand.Data.m_cols != 1) {
                            AppException.Raise("must be vector", 2u);
                            return output;
                        }
                        result = xt(matrixOperand, elementNumber);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return output;
                    }
                }
                else if ((elementMatrix = (element as Lorrevex.MatVal)) != null) {
                    if ((numberOperandOfMatrix = operand) != null) {
                        // hj is given the matrix entry and the number operand. qq passes the same
                        // argument types to hj with the operand in the matrix slot.
                        result = hj(elementMatrix, numberOperandOfMatrix);
                    }
                    else if ((matrixOperandOfMatrix = ((object)operand as Lorrevex.MatVal)) != null) {
                        result = wp(elementMatrix, matrixOperandOfMatrix);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return output;
                    }
                }
                else {
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return output;
                }
                // The result is stored at the position the entry came from.
                output.SetAt(row, col, result);
                row = row + 1;
            }
            col = col + 1;
        }
        return output;
    }

    /// <summary>
    /// Pairwise like qi, with left setting the shape. hh takes two numbers. ke takes the right
    /// vector first and the left number second. kd takes the left vector with the right number. hk
    /// takes two matrices.
    /// </summary>
    internal static Lorrevex.MatVal qw(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        int row, col;
        Lorrevex.MatVal leftMatrix;
        object result, rightElement;
        Lorrevex.MatVal rightMatrix;
        Lorrevex.NumVal leftNumber;
        int cols;
        int rows = left.Data.m_rows;
        cols = left.Data.m_cols;
        Lorrevex.MatVal rightMatrixOfMatrix;
        Lorrevex.NumVal rightNumberOfMatrix, rightNumber;
        object leftElement;
        Lorrevex.MatVal output = new Lorrevex.MatVal(rows, cols);
        for (col = 0; ; ) {
            if (!(col < cols)) {
                break;
            }
            for (row = 0; ; ) {
                if (!(row < rows)) {
                    break;
                }
                // Both entries at (row, col) are read before any type test. right is not
                // size-checked against left.
                rightElement = right.GetAt(row, col);
                leftElement = left.GetAt(row, col);
                if ((leftNumber = (leftElement as Lorrevex.NumVal)) != null) {
                    if ((rightNumber = (rightElement as Lorrevex.NumVal)) != null) {
                        result = hh(leftNumber, rightNumber);
                    }
                    else if ((rightMatrix = (rightElement as Lorrevex.MatVal)) != null) {
                        // A right matrix beside a left number must be one column, and the check
                        // raises with 2.
                        if (rightMatrix.Data.m_cols != 1) {
                            AppException.Raise("must be vector", 2u);
                            return output;
                        }
                        result = ke(rightMatrix, leftNumber);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 2u);
                        return output;
                    }
                }
                else if ((leftMatrix = (leftElement as Lorrevex.MatVal)) != null) {
                    if ((rightNumberOfMatrix = (rightElement as Lorrevex.NumVal)) != null) {
                        // A left matrix beside a right number must be one column, and the check
                        // raises with 1.
                        if (leftMatrix.Data.m_cols != 1) {
                            AppException.Raise("must be vector", 1u);
                            return output;
                        }
                        result = kd(leftMatrix, rightNumberOfMatrix);
                    }
                    else if ((rightMatrixOfMatrix = (rightElement as Lorrevex.MatVal)) != null) {
                        // Two matrices go to hk with no column check.
                        result = hk(leftMatrix, rightMatrixOfMatrix);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 2u);
                        return output;
                    }
                }
                else {
                    AppException.Raise("must be a scalar or a vector", 1u);
                    return output;
                }
                // The result is stored at the shared position.
                output.SetAt(row, col, result);
                row = row + 1;
            }
            col = col + 1;
        }
        return output;
    }

    /// <summary>
    /// Same dispatch as qc, with hl, hn, hm and ho. hn is given the operand first when the entry is
    /// a number.
    /// </summary>
    internal static Lorrevex.MatVal ra(Lorrevex.MatVal matrix, Lorrevex.NumVal operand) {
        int row, col;
        object result;
        Lorrevex.MatVal elementMatrix;
        Lorrevex.NumVal elementNumber;
        int cols;
        int rows = matrix.Data.m_rows;
        cols = matrix.Data.m_cols;
        Lorrevex.MatVal matrixOperandOfMatrix;
        Lorrevex.NumVal numberOperandOfMatrix;
        Lorrevex.MatVal matrixOperand;
        Lorrevex.NumVal numberOperand;
        object element;
        Lorrevex.MatVal output = new Lorrevex.MatVal(rows, cols);
        for (col = 0; ; ) {
            if (!(col < cols)) {
                break;
            }
            for (row = 0; ; ) {
                if (!(row < rows)) {
                    break;
                }
                // Each entry is read as an object, and its runtime type selects the branch.
                element = matrix.GetAt(row, col);
                if ((elementNumber = (element as Lorrevex.NumVal)) != null) {
                    if ((numberOperand = operand) != null) {
                        result = hl(elementNumber, numberOperand);
                    }
                    else if ((matrixOperand = ((object)operand as Lorrevex.MatVal)) != null) {
                        result = hn(matrixOperand, elementNumber);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 2u);
                        return output;
                    }
                }
                else if ((elementMatrix = (element as Lorrevex.MatVal)) != null) {
                    if ((numberOperandOfMatrix = operand) != null) {
                        // A matrix entry with a number operand goes to hm, entry first.
                        result = hm(elementMatrix, numberOperandOfMatrix);
                    }
                    else if ((matrixOperandOfMatrix = ((object)operand as Lorrevex.MatVal)) != null) {
                        result = ho(elementMatrix, matrixOperandOfMatrix);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 2u);
                        return output;
                    }
                }
                else {
                    AppException.Raise("must be a scalar or a vector", 1u);
                    return output;
                }
                // The result keeps the row and column of its entry.
                output.SetAt(row, col, result);
                row = row + 1;
            }
            col = col + 1;
        }
        return output;
    }

    /// <summary>
    /// Same layout as qf, with wq, xv, hn and ws. A matrix operand beside a number entry must have
    /// one column before xv is called.
    /// </summary>
    internal static Lorrevex.MatVal rd(Lorrevex.MatVal matrix, Lorrevex.NumVal operand) {
        int row, col;
        object result;
        Lorrevex.MatVal elementMatrix, matrixOperand;
        Lorrevex.NumVal elementNumber;
        int cols;
        int rows = matrix.Data.m_rows;
        cols = matrix.Data.m_cols;
        Lorrevex.MatVal matrixOperandOfMatrix;
        Lorrevex.NumVal numberOperandOfMatrix, numberOperand;
        object element;
        Lorrevex.MatVal output = new Lorrevex.MatVal(rows, cols);
        for (col = 0; ; ) {
            if (!(col < cols)) {
                break;
            }
            for (row = 0; ; ) {
                if (!(row < rows)) {
                    break;
                }
                element = matrix.GetAt(row, col);
                if ((elementNumber = (element as Lorrevex.NumVal)) != null) {
                    if ((numberOperand = operand) != null) {
                        result = wq(elementNumber, numberOperand);
                    }
                    else if ((matrixOperand = ((object)operand as Lorrevex.MatVal)) != null) {
                        // A 2x1 operand passes. A 2x2 operand raises "must be vector" and returns
                        // the partial output.
                        if (matrixOperand.Data.m_cols != 1) {
                            AppException.Raise("must be vector", 2u);
                            return output;
                        }
                        result = xv(matrixOperand, elementNumber);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return output;
                    }
                }
                else if ((elementMatrix = (element as Lorrevex.MatVal)) != null) {
                    if ((numberOperandOfMatrix = operand) != null) {
                        // hn is given the matrix entry and number operand here. In ra, the same
                        // argument types carry the operand as the matrix.
                        result = hn(elementMatrix, numberOperandOfMatrix);
                    }
                    else if ((matrixOperandOfMatrix = ((object)operand as Lorrevex.MatVal)) != null) {
                        result = ws(elementMatrix, matrixOperandOfMatrix);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return output;
                    }
                }
                else {
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return output;
                }
                // The result is stored in place, column by column.
                output.SetAt(row, col, result);
                row = row + 1;
            }
            col = col + 1;
        }
        return output;
    }

    /// <summary>
    /// Pairwise like qi, with the shape taken from left: hl for two numbers, kh with the right
    /// vector first, kg with the left vector first, and ho for two matrices.
    /// </summary>
    internal static Lorrevex.MatVal rg(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        int row, col;
        Lorrevex.MatVal leftMatrix;
        object result, rightElement;
        Lorrevex.MatVal rightMatrix;
        Lorrevex.NumVal leftNumber;
        int cols;
        int rows = left.Data.m_rows;
        cols = left.Data.m_cols;
        Lorrevex.MatVal rightMatrixOfMatrix;
        Lorrevex.NumVal rightNumberOfMatrix, rightNumber;
        object leftElement;
        Lorrevex.MatVal output = new Lorrevex.MatVal(rows, cols);
        for (col = 0; ; ) {
            if (!(col < cols)) {
                break;
            }
            for (row = 0; ; ) {
                if (!(row < rows)) {
                    break;
                }
                // right and left are both read at the same position before their types are tested.
                rightElement = right.GetAt(row, col);
                leftElement = left.GetAt(row, col);
                if ((leftNumber = (leftElement as Lorrevex.NumVal)) != null) {
                    if ((rightNumber = (rightElement as Lorrevex.NumVal)) != null) {
                        result = hl(leftNumber, rightNumber);
                    }
                    else if ((rightMatrix = (rightElement as Lorrevex.MatVal)) != null) {
                        // The right-side vector check raises with 2 when the column count is not
                        // 1.
                        if (rightMatrix.Data.m_cols != 1) {
                            AppException.Raise("must be vector", 2u);
                            return output;
                        }
                        result = kh(rightMatrix, leftNumber);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 2u);
                        return output;
                    }
                }
                else if ((leftMatrix = (leftElement as Lorrevex.MatVal)) != null) {
                    if ((rightNumberOfMatrix = (rightElement as Lorrevex.NumVal)) != null) {
                        // The left-side vector check raises with 1 when the column count is not 1.
                        if (leftMatrix.Data.m_cols != 1) {
                            AppException.Raise("must be vector", 1u);
                            return output;
                        }
                        result = kg(leftMatrix, rightNumberOfMatrix);
                    }
                    else if ((rightMatrixOfMatrix = (rightElement as Lorrevex.MatVal)) != null) {
                        result = ho(leftMatrix, rightMatrixOfMatrix);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 2u);
                        return output;
                    }
                }
                else {
                    AppException.Raise("must be a scalar or a vector", 1u);
                    return output;
                }
                // The result is stored at the shared position.
                output.SetAt(row, col, result);
                row = row + 1;
            }
            col = col + 1;
        }
        return output;
    }

    /// <summary>
    /// Same dispatch as qc, with hp, hr, hq and hs. hr is given the operand first when the entry is
    /// a number.
    /// </summary>
    internal static Lorrevex.MatVal rk(Lorrevex.MatVal matrix, Lorrevex.NumVal operand) {
        int row, col;
        object result;
        Lorrevex.MatVal elementMatrix;
        Lorrevex.NumVal elementNumber;
        int cols;
        int rows = matrix.Data.m_rows;
        cols = matrix.Data.m_cols;
        Lorrevex.MatVal matrixOperandOfMatrix;
        Lorrevex.NumVal numberOperandOfMatrix;
        Lorrevex.MatVal matrixOperand;
        Lorrevex.NumVal numberOperand;
        object element;
        Lorrevex.MatVal output = new Lorrevex.MatVal(rows, cols);
        for (col = 0; ; ) {
            if (!(col < cols)) {
                break;
            }
            for (row = 0; ; ) {
                if (!(row < rows)) {
                    break;
                }
                // The element's type is tested as a number, then as a matrix. Anything else raises
                // with 1.
                element = matrix.GetAt(row, col);
                if ((elementNumber = (element as Lorrevex.NumVal)) != null) {
                    if ((numberOperand = operand) != null) {
                        result = hp(elementNumber, numberOperand);
                    }
                    else if ((matrixOperand = ((object)operand as Lorrevex.MatVal)) != null) {
                        result = hr(matrixOperand, elementNumber);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 2u);
                        return output;
                    }
                }
                else if ((elementMatrix = (element as Lorrevex.MatVal)) != null) {
                    if ((numberOperandOfMatrix = operand) != null) {
                        // A matrix entry with a number operand goes to hq, entry first.
                        result = hq(elementMatrix, numberOperandOfMatrix);
                    }
                    else if ((matrixOperandOfMatrix = ((object)operand as Lorrevex.MatVal)) != null) {
                        result = hs(elementMatrix, matrixOperandOfMatrix);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 2u);
                        return output;
                    }
                }
                else {
                    AppException.Raise("must be a scalar or a vector", 1u);
                    return output;
                }
                // The result keeps its entry's position.
                output.SetAt(row, col, result);
                row = row + 1;
            }
            col = col + 1;
        }
        return output;
    }

    /// <summary>
    /// Same layout as qf, with wt, xx, hr and wv. A matrix operand beside a number entry must have
    /// one column before xx is called.
    /// </summary>
    internal static Lorrevex.MatVal rn(Lorrevex.MatVal matrix, Lorrevex.NumVal operand) {
        int row, col;
        object result;
        Lorrevex.MatVal elementMatrix, matrixOperand;
        Lorrevex.NumVal elementNumber;
        int cols;
        int rows = matrix.Data.m_rows;
        cols = matrix.Data.m_cols;
        Lorrevex.MatVal matrixOperandOfMatrix;
        Lorrevex.NumVal numberOperandOfMatrix, numberOperand;
        object element;
        Lorrevex.MatVal output = new Lorrevex.MatVal(rows, cols);
        for (col = 0; ; ) {
            if (!(col < cols)) {
                break;
            }
            for (row = 0; ; ) {
                if (!(row < rows)) {
                    break;
                }
                element = matrix.GetAt(row, col);
                if ((elementNumber = (element as Lorrevex.NumVal)) != null) {
                    if ((numberOperand = operand) != null) {
                        result = wt(elementNumber, numberOperand);
                    }
                    else if ((matrixOperand = ((object)operand as Lorrevex.MatVal)) != null) {
                        // A one-column operand goes on to xx. Any other shape raises "must be
                        // vector" and returns.
                        if (matrixOperand.Data.m_cols != 1) {
                            AppException.Raise("must be vector", 2u);
                            return output;
                        }
                        result = xx(matrixOperand, elementNumber);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return output;
                    }
                }
                else if ((elementMatrix = (element as Lorrevex.MatVal)) != null) {
                    if ((numberOperandOfMatrix = operand) != null) {
                        // hr is given the matrix entry and number operand. rk passes the same
                        // argument types to hr with the operand in the matrix slot.
                        result = hr(elementMatrix, numberOperandOfMatrix);
                    }
                    else if ((matrixOperandOfMatrix = ((object)operand as Lorrevex.MatVal)) != null) {
                        result = wv(elementMatrix, matrixOperandOfMatrix);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return output;
                    }
                }
                else {
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return output;
                }
                // The result is stored at the entry's position.
                output.SetAt(row, col, result);
                row = row + 1;
            }
            col = col + 1;
        }
        return output;
    }

    /// <summary>
    /// Pairwise like qi, with the shape taken from left: hp for two numbers, kk with the right
    /// vector first, kj with the left vector first, and hs for two matrices.
    /// </summary>
    internal static Lorrevex.MatVal rr(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        int row, col;
        Lorrevex.MatVal leftMatrix;
        object result, rightElement;
        Lorrevex.MatVal rightMatrix;
        Lorrevex.NumVal leftNumber;
        int cols;
        int rows = left.Data.m_rows;
        cols = left.Data.m_cols;
        Lorrevex.MatVal rightMatrixOfMatrix;
        Lorrevex.NumVal rightNumberOfMatrix, rightNumber;
        object leftElement;
        Lorrevex.MatVal output = new Lorrevex.MatVal(rows, cols);
        for (col = 0; ; ) {
            if (!(col < cols)) {
                break;
            }
            for (row = 0; ; ) {
                if (!(row < rows)) {
                    break;
                }
                // Both entries at (row, col) are read first. Sizes of right are not compared with
                // left.
                rightElement = right.GetAt(row, col);
                leftElement = left.GetAt(row, col);
                if ((leftNumber = (leftElement as Lorrevex.NumVal)) != null) {
                    if ((rightNumber = (rightElement as Lorrevex.NumVal)) != null) {
                        result = hp(leftNumber, rightNumber);
                    }
                    else if ((rightMatrix = (rightElement as Lorrevex.MatVal)) != null) {
                        // A right matrix beside a left number must have one column, and the check
                        // raises with 2.
                        if (rightMatrix.Data.m_cols != 1) {
                            AppException.Raise("must be vector", 2u);
                            return output;
                        }
                        result = kk(rightMatrix, leftNumber);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 2u);
                        return output;
                    }
                }
                else if ((leftMatrix = (leftElement as Lorrevex.MatVal)) != null) {
                    if ((rightNumberOfMatrix = (rightElement as Lorrevex.NumVal)) != null) {
                        // A left matrix beside a right number must have one column, and the check
                        // raises with 1.
                        if (leftMatrix.Data.m_cols != 1) {
                            AppException.Raise("must be vector", 1u);
                            return output;
                        }
                        result = kj(leftMatrix, rightNumberOfMatrix);
                    }
                    else if ((rightMatrixOfMatrix = (rightElement as Lorrevex.MatVal)) != null) {
                        // Two matrix entries go to hs with no column check.
                        result = hs(leftMatrix, rightMatrixOfMatrix);
                    }
                    else {
                        AppException.Raise("must be a scalar or a vector", 2u);
                        return output;
                    }
                }
                else {
                    AppException.Raise("must be a scalar or a vector", 1u);
                    return output;
                }
                // The result is stored at the shared position, and the finished output is returned
                // after both loops end.
                output.SetAt(row, col, result);
                row = row + 1;
            }
            col = col + 1;
        }
        return output;
    }
}
