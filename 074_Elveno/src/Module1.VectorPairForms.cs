internal partial class Module1 {
    /// <summary>
    /// Applies an operation between each element of matrix a and scalar b, column by column,
    /// recursing into nested matrices. The result has a's shape; on an error the partly filled
    /// result is returned, with cells not yet reached left as the constructor made them.
    /// </summary>
    internal static Lorrevex.MatVal avg(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        // The shape comes from a alone and is fixed before the loops, so result is rows by cols of
        // a even when the walk stops after the first cell.
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        // result is created before any cell is examined and is returned from every exit, so a
        // caller always gets a matrix of a's shape, filled or not.
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        // Columns form the outer loop and rows the inner one, so cells fill down each column in
        // turn. For a 2x2 a that fails at row 0, column 1, cells (0,0) and (1,0) are already set.
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                // GetAt yields an object, so the type tests below pick the routine cell by cell. A
                // null cell matches neither pattern and falls through to the argument 1 branch.
                object element = a.GetAt(row, col);
                object value;
                if (element is Lorrevex.NumVal number) {
                    // A null scalar is reported as argument 2 and stops the walk; the check sits
                    // inside each branch, so an empty matrix with a null b returns an empty result
                    // with no error.
                    if (b is null) {
                        axc(aof(2u));
                        return result;
                    }
                    // A number cell is paired with b through ayb. If ayb raises on overflow, the
                    // exception leaves this method too, and the partial result is not returned.
                    value = ayb(number, b);
                } else if (element is Lorrevex.MatVal matrix) {
                    if (b is null) {
                        axc(aof(2u));
                        return result;
                    }
                    // A nested matrix goes to anr with the same scalar b. Any deeper nesting is
                    // handled inside anr, not by this loop.
                    value = anr(matrix, b);
                } else {
                    // Any cell that is neither a number nor a matrix, null included, is blamed on
                    // argument 1, the matrix.
                    axc(aof(1u));
                    return result;
                }
                // SetAt runs only after value is computed, so the cell whose step failed is never
                // written.
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Element-wise operation between two matrices. Only a's dimensions drive the loops, so b must
    /// be at least as large as a; the shown code never compares the two shapes.
    /// </summary>
    internal static Lorrevex.MatVal avj(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        // result takes a's shape. When b is larger than a, its extra cells are never read: for a
        // 2x2 a and a 3x3 b, only b's top-left 2x2 block takes part.
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                // b is read before a, so if reading b fails, that failure shows up before any
                // problem in a is seen.
                object other = b.GetAt(row, col);
                object element = a.GetAt(row, col);
                object value;
                // The two cells give four typed cases: number with number, number with matrix,
                // matrix with number, and matrix with matrix. Each case calls a routine of its
                // own.
                if (element is Lorrevex.NumVal number) {
                    if (other is Lorrevex.NumVal otherNumber) {
                        // Both cells are numbers, so anv combines them in a-then-b order.
                        value = anv(number, otherNumber);
                    } else if (other is Lorrevex.MatVal otherMatrix) {
                        // The matrix from b is passed to anu first and a's number second. anu is
                        // also the routine avn uses for a nested matrix with its scalar, so this
                        // case runs through that same walk.
                        value = anu(otherMatrix, number);
                    } else {
                        // A b cell that is neither a number nor a matrix, null included, is
                        // reported as argument 2 and ends the walk with the partial result.
                        aln(ug(2u));
                        return result;
                    }
                } else if (element is Lorrevex.MatVal matrix) {
                    if (other is Lorrevex.NumVal secondNumber) {
                        // a's nested matrix meets b's number, so qp takes the matrix first, in the
                        // same order as the operands.
                        value = qp(matrix, secondNumber);
                    } else if (other is Lorrevex.MatVal secondMatrix) {
                        // Two nested matrices go to ant, which handles the inner pair with
                        // whatever shape rules it applies.
                        value = ant(matrix, secondMatrix);
                    } else {
                        aln(ug(2u));
                        return result;
                    }
                } else {
                    // a's cell is tested first in the branch order. When both cells are bad, the
                    // error therefore names argument 1, even though b's cell was already read.
                    aln(ug(1u));
                    return result;
                }
                // A cell is written only once its typed case has produced a value, as in avg.
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Same walk as avg with a different scalar operation and error reporter; a null b is argument
    /// 2, a bad element of a is argument 1.
    /// </summary>
    internal static Lorrevex.MatVal avn(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        // As in avg, result has a's shape and is the value returned on every error path.
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = a.GetAt(row, col);
                object value;
                if (element is Lorrevex.NumVal number) {
                    // The null test repeats in each branch, so an empty a with a null b returns an
                    // empty result and reports nothing.
                    if (b is null) {
                        axb(aoe(2u));
                        return result;
                    }
                    // Number cells use axz. If axz raises on an infinite part, the whole walk is
                    // abandoned.
                    value = axz(number, b);
                } else if (element is Lorrevex.MatVal matrix) {
                    if (b is null) {
                        axb(aoe(2u));
                        return result;
                    }
                    // A nested matrix is passed to anu with b. This is the same routine avj calls
                    // when a number in a faces a matrix in b.
                    value = anu(matrix, b);
                } else {
                    // A cell that is neither a number nor a matrix, null included, is reported as
                    // argument 1 through axb.
                    axb(aoe(1u));
                    return result;
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Two-matrix form pairing with avn; the loops are bounded by a's shape only, and a number in a
    /// facing a nested matrix in b again passes the matrix first.
    /// </summary>
    internal static Lorrevex.MatVal avq(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                // b's cell is read before a's, as in avj, so a failure while reading b comes
                // first.
                object other = b.GetAt(row, col);
                object element = a.GetAt(row, col);
                object value;
                if (element is Lorrevex.NumVal number) {
                    if (other is Lorrevex.NumVal otherNumber) {
                        // Two numbers are combined by any in a-then-b order.
                        value = any(number, otherNumber);
                    } else if (other is Lorrevex.MatVal otherMatrix) {
                        // b's matrix goes to anx first with a's number second. anx is also avu's
                        // routine for a nested matrix with a scalar.
                        value = anx(otherMatrix, number);
                    } else {
                        // A bad b cell is reported as argument 2 through alo, and the partial
                        // result is returned.
                        alo(uh(2u));
                        return result;
                    }
                } else if (element is Lorrevex.MatVal matrix) {
                    if (other is Lorrevex.NumVal secondNumber) {
                        // a's nested matrix meets b's number, and ql takes them in that order.
                        value = ql(matrix, secondNumber);
                    } else if (other is Lorrevex.MatVal secondMatrix) {
                        // Two nested matrices recurse through anw.
                        value = anw(matrix, secondMatrix);
                    } else {
                        alo(uh(2u));
                        return result;
                    }
                } else {
                    // A bad a cell is named as argument 1 even when b's cell is bad too, because
                    // a's type is tested first.
                    alo(uh(1u));
                    return result;
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Scalar form using axx for numbers and anx for nested matrices; anx is also the
    /// swapped-operand routine in avq.
    /// </summary>
    internal static Lorrevex.MatVal avu(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        // The walk matches avg and avn; only the routines and the reporter differ.
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = a.GetAt(row, col);
                object value;
                if (element is Lorrevex.NumVal number) {
                    // The null scalar is checked inside the number branch. A matrix whose cells
                    // are all of a bad type therefore reports argument 1, not 2.
                    if (b is null) {
                        axa(aod(2u));
                        return result;
                    }
                    // Number cells go to axx, which raises if either part of its result is
                    // infinite.
                    value = axx(number, b);
                } else if (element is Lorrevex.MatVal matrix) {
                    if (b is null) {
                        axa(aod(2u));
                        return result;
                    }
                    // Nested matrices go to anx with b, sharing the routine avq uses for its
                    // number-versus-matrix case.
                    value = anx(matrix, b);
                } else {
                    // Cells of any other type, null included, are reported through axa as argument
                    // 1.
                    axa(aod(1u));
                    return result;
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Two-matrix form using aob, aoa, qh and anz; errors stop at the first bad cell and return the
    /// partial result.
    /// </summary>
    internal static Lorrevex.MatVal avx(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                // b is read first here as well, keeping the same reading order as avj and avq.
                object other = b.GetAt(row, col);
                object element = a.GetAt(row, col);
                object value;
                if (element is Lorrevex.NumVal number) {
                    if (other is Lorrevex.NumVal otherNumber) {
                        // Two numbers are combined by aob.
                        value = aob(number, otherNumber);
                    } else if (other is Lorrevex.MatVal otherMatrix) {
                        // The matrix from b goes first to aoa. awb uses the same routine for its
                        // nested matrices.
                        value = aoa(otherMatrix, number);
                    } else {
                        // A b cell that is neither a number nor a matrix stops the walk as
                        // argument 2.
                        alp(ui(2u));
                        return result;
                    }
                } else if (element is Lorrevex.MatVal matrix) {
                    if (other is Lorrevex.NumVal secondNumber) {
                        // A matrix cell in a with a number in b goes to qh, matrix first.
                        value = qh(matrix, secondNumber);
                    } else if (other is Lorrevex.MatVal secondMatrix) {
                        // Two nested matrices recurse through anz.
                        value = anz(matrix, secondMatrix);
                    } else {
                        alp(ui(2u));
                        return result;
                    }
                } else {
                    // A bad a cell is reported as argument 1. This check is reached only after b's
                    // cell has been read.
                    alp(ui(1u));
                    return result;
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Scalar form using axv for numbers and aoa for nested matrices. aoa is also the matrix-first
    /// routine for swapped operands in avx.
    /// </summary>
    internal static Lorrevex.MatVal awb(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        // result has a's shape and is returned with only the cells reached so far filled.
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = a.GetAt(row, col);
                object value;
                if (element is Lorrevex.NumVal number) {
                    // A null b is reported only when a number or matrix cell is reached. An empty
                    // a never gets this far.
                    if (b is null) {
                        awz(aoc(2u));
                        return result;
                    }
                    // Number cells use axv, whose infinity check can raise and leave the walk
                    // without returning.
                    value = axv(number, b);
                } else if (element is Lorrevex.MatVal matrix) {
                    if (b is null) {
                        awz(aoc(2u));
                        return result;
                    }
                    // Nested matrices go to aoa with the scalar, the same routine avx uses when
                    // a's number faces b's matrix.
                    value = aoa(matrix, b);
                } else {
                    // Cells of any other type, null included, are blamed on argument 1 through
                    // awz.
                    awz(aoc(1u));
                    return result;
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Each of these reporters passes the same message and the argument position on to ft; keeping
    /// them as separate methods leaves each walk with a reporter of its own.
    /// </summary>
    internal static void awz(uint i) {
        // i is handed on to ft unchanged. The walks pass in whatever aoc, aod, aoe or aof returns
        // for position 1 or 2, not the bare position.
        ft("must be a scalar or a vector", i);
    }
    internal static void axa(uint i) {
        // avu reports through axa. Changing this body changes the message only for callers of axa.
        ft("must be a scalar or a vector", i);
    }
    internal static void axb(uint i) {
        // avn reports through axb.
        ft("must be a scalar or a vector", i);
    }
    internal static void axc(uint i) {
        // avg reports through axc.
        ft("must be a scalar or a vector", i);
    }
    internal static void axd(uint i) {
        // This reporter and those after it have the same body as awz. Each can be changed
        // separately without touching the others.
        ft("must be a scalar or a vector", i);
    }
    internal static void axe(uint i) {
        ft("must be a scalar or a vector", i);
    }
    internal static void axf(uint i) {
        ft("must be a scalar or a vector", i);
    }
    internal static void axg(uint i) {
        ft("must be a scalar or a vector", i);
    }
    internal static void axh(uint i) {
        ft("must be a scalar or a vector", i);
    }
    internal static void axi(uint i) {
        ft("must be a scalar or a vector", i);
    }
    internal static void axj(uint i) {
        ft("must be a scalar or a vector", i);
    }
    internal static void axk(uint i) {
        ft("must be a scalar or a vector", i);
    }
    internal static void axl(uint i) {
        ft("must be a scalar or a vector", i);
    }
    internal static void axm(uint i) {
        ft("must be a scalar or a vector", i);
    }
    internal static void axn(uint i) {
        ft("must be a scalar or a vector", i);
    }
    internal static void axo(uint i) {
        ft("must be a scalar or a vector", i);
    }
    internal static void axp(uint i) {
        ft("must be a scalar or a vector", i);
    }
    internal static void axq(uint i) {
        ft("must be a scalar or a vector", i);
    }
    internal static void axr(uint i) {
        ft("must be a scalar or a vector", i);
    }
    internal static void axs(uint i) {
        ft("must be a scalar or a vector", i);
    }
    internal static void axt(uint i) {
        ft("must be a scalar or a vector", i);
    }
    /// <summary>
    /// Vector pair check: both arguments must be single-column and have the same number of rows.
    /// For example, a 3x1 and a 3x1 pass, while a 3x1 and a 4x1 fail with the size error.
    /// </summary>
    internal static Lorrevex.MatVal axu(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        // Argument positions 1 and 2 go to ft so the message names the offending argument.
        if (left.Data.m_cols != 1) {
            // The checks do not stop one another. If ft returns, a 2x3 left and a 4x2 right reach
            // ft three times: left's columns, right's columns, then the row counts.
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        // uint.MaxValue stands in for an argument position, since the mismatch belongs to the pair
        // rather than to one argument.
        if (left.Data.m_rows != right.Data.m_rows) {
            // Once both have one column, equal row counts mean equal shapes, so a 3x1 and a 3x1
            // are treated as a matching pair.
            ft("array size mismatch", uint.MaxValue);
        }
        // The call is reached only if ft returns; whether it throws is decided inside ft, so this
        // line relies on ft to stop bad input.
        return azk(left, right);
    }
    /// <summary>
    /// Scalar operation on two complex numbers: ii writes into a fresh result through its ref
    /// parameter, and the result is then checked for overflow.
    /// </summary>
    internal static Lorrevex.NumVal axv(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        // result.Data, left.Data and right.Data go to ii by ref, so ii works on the fields
        // themselves, not copies. The output lands in result.
        ii(ref result.Data, ref left.Data, ref right.Data);
        // An infinite real or imaginary part is raised as an error, so overflow never reaches the
        // worksheet as a value. For example, 1e308 times 10 gives infinity and raises. NaN is not
        // infinity and is not caught by this test.
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            // The test runs after ii has finished. A raised error discards result, and the
            // infinite value is never returned.
            Mpl.Run.AppException.Raise("floating point error");
        }
        // Only results with both parts finite, or NaN, reach the caller.
        return result;
    }
    /// <summary>
    /// Same vector checks as axu, then azl; every pair below follows this pattern with its own
    /// routine.
    /// </summary>
    internal static Lorrevex.MatVal axw(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        // The column checks come before the row check, so a non-vector argument is reported before
        // any size mismatch.
        if (left.Data.m_cols != 1) {
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            ft("array size mismatch", uint.MaxValue);
        }
        // azl receives the pair only after all three checks, under the same reliance on ft as in
        // axu.
        return azl(left, right);
    }
    /// <summary>
    /// Same overflow-checked scalar pattern as axv, using ig.
    /// </summary>
    internal static Lorrevex.NumVal axx(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        // ig fills the fresh result through its ref parameter, and the inputs are passed by ref as
        // well.
        ig(ref result.Data, ref left.Data, ref right.Data);
        // Both parts are tested. An imaginary part of infinity raises even when the real part is
        // finite, for example 0 plus i times infinity.
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Vector pair check as in axu. An accepted pair goes to azm.
    /// </summary>
    internal static Lorrevex.MatVal axy(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            ft("array size mismatch", uint.MaxValue);
        }
        return azm(left, right);
    }
    /// <summary>
    /// Used by avn for number elements; ie computes the value, and an infinite part raises an
    /// error.
    /// </summary>
    internal static Lorrevex.NumVal axz(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        // ie writes into result, which was created new for this call, so no earlier value carries
        // over.
        ie(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Vector pair check; a pair that passes goes to azn.
    /// </summary>
    internal static Lorrevex.MatVal aya(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            ft("array size mismatch", uint.MaxValue);
        }
        return azn(left, right);
    }
    /// <summary>
    /// Used by avg for number elements, so overflow in any cell aborts the whole matrix operation
    /// through the raised exception.
    /// </summary>
    internal static Lorrevex.NumVal ayb(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        // hy computes the value avg places in each number cell.
        hy(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Vector pair check feeding azo. The mismatch report uses uint.MaxValue because it names
    /// neither argument.
    /// </summary>
    internal static Lorrevex.MatVal ayc(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            ft("array size mismatch", uint.MaxValue);
        }
        return azo(left, right);
    }
    /// <summary>
    /// Overflow-checked scalar form built on hx. An infinite real or imaginary part raises.
    /// </summary>
    internal static Lorrevex.NumVal ayd(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        hx(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Vector pair check feeding azp.
    /// </summary>
    internal static Lorrevex.MatVal aye(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            ft("array size mismatch", uint.MaxValue);
        }
        return azp(left, right);
    }
    /// <summary>
    /// Overflow-checked scalar form built on hv.
    /// </summary>
    internal static Lorrevex.NumVal ayf(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        hv(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Vector pair check feeding azq.
    /// </summary>
    internal static Lorrevex.MatVal ayg(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            ft("array size mismatch", uint.MaxValue);
        }
        return azq(left, right);
    }
    /// <summary>
    /// Overflow-checked scalar form built on hu.
    /// </summary>
    internal static Lorrevex.NumVal ayh(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        hu(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Vector pair check feeding azr.
    /// </summary>
    internal static Lorrevex.MatVal ayi(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            ft("array size mismatch", uint.MaxValue);
        }
        return azr(left, right);
    }
    /// <summary>
    /// Overflow-checked scalar form built on hq.
    /// </summary>
    internal static Lorrevex.NumVal ayj(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        hq(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Vector pair check feeding azs.
    /// </summary>
    internal static Lorrevex.MatVal ayk(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            ft("array size mismatch", uint.MaxValue);
        }
        return azs(left, right);
    }
    /// <summary>
    /// Overflow-checked scalar form built on ho.
    /// </summary>
    internal static Lorrevex.NumVal ayl(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        ho(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Vector pair check feeding azt.
    /// </summary>
    internal static Lorrevex.MatVal aym(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            ft("array size mismatch", uint.MaxValue);
        }
        return azt(left, right);
    }
    /// <summary>
    /// Overflow-checked scalar form built on hn.
    /// </summary>
    internal static Lorrevex.NumVal ayn(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        hn(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Vector pair check feeding azu.
    /// </summary>
    internal static Lorrevex.MatVal ayo(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            ft("array size mismatch", uint.MaxValue);
        }
        return azu(left, right);
    }
    /// <summary>
    /// Overflow-checked scalar form built on hh.
    /// </summary>
    internal static Lorrevex.NumVal ayp(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        hh(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Vector pair check feeding azv.
    /// </summary>
    internal static Lorrevex.MatVal ayq(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            ft("array size mismatch", uint.MaxValue);
        }
        return azv(left, right);
    }
    /// <summary>
    /// Overflow-checked scalar form built on hg.
    /// </summary>
    internal static Lorrevex.NumVal ayr(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        hg(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Vector pair check feeding azw.
    /// </summary>
    internal static Lorrevex.MatVal ays(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            ft("array size mismatch", uint.MaxValue);
        }
        return azw(left, right);
    }
    /// <summary>
    /// Overflow-checked scalar form built on he.
    /// </summary>
    internal static Lorrevex.NumVal ayt(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        he(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Vector pair check feeding azx.
    /// </summary>
    internal static Lorrevex.MatVal ayu(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            ft("array size mismatch", uint.MaxValue);
        }
        return azx(left, right);
    }
    /// <summary>
    /// Overflow-checked scalar form built on hd.
    /// </summary>
    internal static Lorrevex.NumVal ayv(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        hd(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Vector pair check feeding azy.
    /// </summary>
    internal static Lorrevex.MatVal ayw(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            ft("array size mismatch", uint.MaxValue);
        }
        return azy(left, right);
    }
    /// <summary>
    /// Overflow-checked scalar form built on gz.
    /// </summary>
    internal static Lorrevex.NumVal ayx(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        gz(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Vector pair check feeding azz.
    /// </summary>
    internal static Lorrevex.MatVal ayy(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            ft("array size mismatch", uint.MaxValue);
        }
        return azz(left, right);
    }
    /// <summary>
    /// Overflow-checked scalar form built on gx.
    /// </summary>
    internal static Lorrevex.NumVal ayz(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        gx(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Vector pair check feeding baa.
    /// </summary>
    internal static Lorrevex.MatVal aza(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            ft("array size mismatch", uint.MaxValue);
        }
        return baa(left, right);
    }
    /// <summary>
    /// Overflow-checked scalar form built on gw.
    /// </summary>
    internal static Lorrevex.NumVal azb(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        gw(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Vector pair check feeding bab, the last pair check in this class.
    /// </summary>
    internal static Lorrevex.MatVal azc(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            ft("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            ft("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            ft("array size mismatch", uint.MaxValue);
        }
        return bab(left, right);
    }
    /// <summary>
    /// Overflow-checked scalar form built on gq. NaN passes through, as in axv.
    /// </summary>
    internal static Lorrevex.NumVal azd(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        gq(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
}
