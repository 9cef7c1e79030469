internal partial class Module1 {

    /// <summary>
    /// Combines two matrices cell by cell into a new matrix with a's row and column counts. Each
    /// cell of b is paired with the cell of a at the same position, and each pair is routed by its
    /// runtime types: number with number goes to fr, number with a single-column matrix goes to iw,
    /// a single-column matrix with a number goes to iv, and matrix with matrix goes to fu. Any
    /// other cell type raises "must be a scalar or a vector".
    /// </summary>
    internal static Lorrevex.MatVal my(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        // The shape comes from a alone. b is only read through GetAt at the same positions, so
        // each result cell depends on exactly one cell of a and one cell of b.
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        // Columns form the outer loop and rows the inner one, so cells are visited in column-major
        // order. For a 2x2 matrix the order is (0,0), (1,0), (0,1), (1,1). A raise part way
        // through leaves every later cell unvisited.
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object second = b.GetAt(row, col);
                object first = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal firstNum = first as Lorrevex.NumVal;
                if (firstNum != null) {
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        value = fr(firstNum, secondNum);
                    } else {
                        Lorrevex.MatVal secondVec = second as Lorrevex.MatVal;
                        // A second cell that is not numeric must be a MatVal. If Raise returns
                        // rather than throwing, the early return hands back result with only the
                        // cells before this one filled; the rest keep whatever new MatVal(rows,
                        // cols) put there.
                        if (secondVec == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u); return result; }
                        // Only the column count is tested, so a nested matrix with any number of
                        // rows and exactly one column passes. A 5x1 cell goes on to iw, while a
                        // 1x5 cell raises "must be vector".
                        if (secondVec.Data.m_cols != 1) { Mpl.Run.AppException.Raise("must be vector", 2u); return result; }
                        // The nested vector is passed first and the scalar cell second, the
                        // reverse of their order in the pair.
                        value = iw(secondVec, firstNum);
                    }
                } else {
                    Lorrevex.MatVal firstVec = first as Lorrevex.MatVal;
                    if (firstVec == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u); return result; }
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        // The single-column test on the first cell applies only when the second
                        // cell is a number. When both cells are nested matrices, neither column
                        // count is checked in this method.
                        if (firstVec.Data.m_cols != 1) { Mpl.Run.AppException.Raise("must be vector", 1u); return result; }
                        value = iv(firstVec, secondNum);
                    } else {
                        Lorrevex.MatVal secondMat = second as Lorrevex.MatVal;
                        if (secondMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u); return result; }
                        // Both nested matrices go to fu in pair order, with no size or column
                        // check here.
                        value = fu(firstVec, secondMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Maps every cell of a against the one numeric value b and returns a new matrix of a's shape,
    /// visited column by column. When b is set, a number cell is paired with b through fv, and a
    /// nested matrix cell goes to fw with the matrix first. A cell that is neither a NumVal nor a
    /// MatVal raises "must be a scalar or a vector". Unlike the two-matrix maps, no column-count
    /// test is made on nested cells.
    /// </summary>
    internal static Lorrevex.MatVal nc(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        // b is held as object so that the same as-casts used on a's cells can test it. Because b
        // is declared NumVal, the number test on it fails only when b is null, and then every cell
        // ends in the "must be a scalar or a vector" raise.
        object second = b;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object first = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal firstNum = first as Lorrevex.NumVal;
                if (firstNum != null) {
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        value = fv(firstNum, secondNum);
                    } else {
                        Lorrevex.MatVal secondMat = second as Lorrevex.MatVal;
                        if (secondMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u); return result; }
                        value = fx(secondMat, firstNum);
                    }
                } else {
                    Lorrevex.MatVal firstMat = first as Lorrevex.MatVal;
                    if (firstMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u); return result; }
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        value = fw(firstMat, secondNum);
                    } else {
                        Lorrevex.MatVal secondMat = second as Lorrevex.MatVal;
                        if (secondMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u); return result; }
                        value = fy(firstMat, secondMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Follows the same single-scalar pattern as nc but uses a different set of helpers. When b is
    /// set, a number cell is paired with b through vs, and a nested matrix cell goes to fx with the
    /// matrix first. No column-count test is made on nested matrix cells on that route. Cells that
    /// are neither type raise "must be a scalar or a vector".
    /// </summary>
    internal static Lorrevex.MatVal nf(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        object second = b;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object first = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal firstNum = first as Lorrevex.NumVal;
                if (firstNum != null) {
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        value = vs(firstNum, secondNum);
                    } else {
                        Lorrevex.MatVal secondVec = second as Lorrevex.MatVal;
                        if (secondVec == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u); return result; }
                        // The single-column test applies only on this route, where the number is
                        // in a's cell and the nested matrix is the second operand.
                        if (secondVec.Data.m_cols != 1) { Mpl.Run.AppException.Raise("must be vector", 2u); return result; }
                        value = xf(secondVec, firstNum);
                    }
                } else {
                    Lorrevex.MatVal firstMat = first as Lorrevex.MatVal;
                    if (firstMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u); return result; }
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        value = fx(firstMat, secondNum);
                    } else {
                        Lorrevex.MatVal secondMat = second as Lorrevex.MatVal;
                        if (secondMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u); return result; }
                        value = vu(firstMat, secondMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// A two-matrix cell map with the same routing, single-column checks and column-major order as
    /// my, but with other helpers. Number pairs go to fv, the helper nc also uses for a number cell
    /// with its scalar. A number with a vector goes to iz, a vector with a number goes to iy, and a
    /// pair of matrices goes to fy.
    /// </summary>
    internal static Lorrevex.MatVal ni(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object second = b.GetAt(row, col);
                object first = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal firstNum = first as Lorrevex.NumVal;
                if (firstNum != null) {
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        value = fv(firstNum, secondNum);
                    } else {
                        Lorrevex.MatVal secondVec = second as Lorrevex.MatVal;
                        if (secondVec == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u); return result; }
                        if (secondVec.Data.m_cols != 1) { Mpl.Run.AppException.Raise("must be vector", 2u); return result; }
                        // As in my, the vector is passed first and the scalar cell second.
                        value = iz(secondVec, firstNum);
                    }
                } else {
                    Lorrevex.MatVal firstVec = first as Lorrevex.MatVal;
                    if (firstVec == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u); return result; }
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        // A multi-column first cell is rejected only when the second cell is a
                        // number; a pair of nested matrices reaches fy unchecked.
                        if (firstVec.Data.m_cols != 1) { Mpl.Run.AppException.Raise("must be vector", 1u); return result; }
                        value = iy(firstVec, secondNum);
                    } else {
                        Lorrevex.MatVal secondMat = second as Lorrevex.MatVal;
                        if (secondMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u); return result; }
                        value = fy(firstVec, secondMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Maps each cell of x on its own into a new matrix of the same shape, visited column by
    /// column. A number cell goes to fz, and a nested MatVal must have exactly one column and goes
    /// to jb. Anything else raises "must be a scalar or a vector". For example, a 1x2 x holding 4
    /// and a 3x1 vector gets fz's result at (0,0) and jb's at (0,1).
    /// </summary>
    internal static Lorrevex.MatVal nm(Lorrevex.MatVal x) {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = x.GetAt(row, col);
                object value;
                Lorrevex.NumVal num = element as Lorrevex.NumVal;
                if (num != null) {
                    value = fz(num);
                } else {
                    Lorrevex.MatVal vec = element as Lorrevex.MatVal;
                    if (vec == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u); return result; }
                    // A nested matrix with more than one column raises "must be vector" at its
                    // position. Cells already visited keep their values in result.
                    if (vec.Data.m_cols != 1) { Mpl.Run.AppException.Raise("must be vector", 1u); return result; }
                    value = jb(vec);
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Applies BesselY0 to every element of a plain numeric matrix and returns a new matrix of the same
    /// shape. Unlike the cell-by-cell helpers, it reads the backing real and imaginary arrays
    /// directly and never looks at nested cells.
    /// </summary>
    internal static Lorrevex.MatVal nn(Lorrevex.MatVal x) {
        // rows is also the column length of the dense result, whatever the distance between column
        // starts in the source.
        int rows = x.Data.m_rows;
        // count is the number of elements visited and stored. When it is zero, because there are
        // no rows or no columns, the loop is skipped and an empty real array with a null imaginary
        // array goes to the constructor.
        int count = x.Data.m_cols * rows;
        double[] realParts = new double[count];
        // The imaginary array stays null until some output has a nonzero imaginary part, so an
        // all-real result carries no imaginary storage.
        double[] imagParts = null;
        if (count != 0) {
            // Both backing arrays are indexed at every visited position. For any nonempty x,
            // m_iarr must therefore exist and cover the same positions as m_rarr.
            double[] sourceReal = x.m_rarr;
            double[] sourceImag = x.m_iarr;
            // source walks the backing arrays starting at m_offset, and index walks the dense
            // output starting at 0. The two advance together within a column and drift apart only
            // at column boundaries.
            int source = x.m_offset;
            // columnEnd is the output index at which the current column is complete: rows, then
            // 2*rows, and so on.
            int columnEnd = rows;
            int index = 0;
            // One input and one output num_val are reused for every element and passed to BesselY0
            // by reference, so no allocation happens per element.
            Lorrevex.num_val input = default(Lorrevex.num_val);
            Lorrevex.num_val output = default(Lorrevex.num_val);
            while (true) {
                input.rp = sourceReal[source];
                input.ip = sourceImag[source];
                source++;
                BesselY0(ref output, ref input);
                double imag = output.ip;
                double real = output.rp;
                // An infinite real or imaginary part raises "floating point error". No return
                // follows the raise, so if Raise returns, the infinite value is still stored and
                // the walk goes on.
                if (double.IsInfinity(real) || double.IsInfinity(imag)) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                realParts[index] = real;
                // The test uses !=, so an imaginary part of zero or negative zero is never
                // written. With outputs 1+0i then 2+3i, the array is created at index 1, and index
                // 0 keeps its default 0.
                if (imag != 0d) {
                    if (imagParts == null) {
                        imagParts = new double[count];
                    }
                    imagParts[index] = imag;
                }
                index++;
                // Reaching columnEnd means a whole column has been read. The count test comes
                // first, so the walk stops before moving source past the last column.
                if (index >= columnEnd) {
                    if (index >= count) {
                        break;
                    }
                    columnEnd += rows;
                    // After reading rows elements, source sits rows past the start of the column,
                    // and adding m_anr - rows moves it to m_anr past that start, the next column.
                    // For example, with rows 2, m_anr 4 and m_offset 1, positions 1 and 2, then 5
                    // and 6, then 9 and 10 are read and stored at output indices 0 to 5.
                    source += x.Data.m_anr - rows;
                }
            }
        }
        // The result is packed densely with rows as its leading dimension, whatever the stride of
        // the source. The column count is taken from the source.
        return new Lorrevex.MatVal(realParts, imagParts, rows, x.Data.m_cols);
    }

    /// <summary>
    /// A per-cell map with the same shape and checks as nm. A number cell goes to ga, and a
    /// single-column nested matrix goes to jc. Anything else raises "must be a scalar or a vector",
    /// and a nested matrix with more than one column raises "must be vector".
    /// </summary>
    internal static Lorrevex.MatVal no(Lorrevex.MatVal x) {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = x.GetAt(row, col);
                object value;
                Lorrevex.NumVal num = element as Lorrevex.NumVal;
                if (num != null) {
                    value = ga(num);
                } else {
                    Lorrevex.MatVal vec = element as Lorrevex.MatVal;
                    if (vec == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u); return result; }
                    if (vec.Data.m_cols != 1) { Mpl.Run.AppException.Raise("must be vector", 1u); return result; }
                    value = jc(vec);
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same strided walk as nn, but each element goes through BesselY1. The lazy imaginary array and the
    /// infinity check work the same way.
    /// </summary>
    internal static Lorrevex.MatVal np(Lorrevex.MatVal x) {
        int rows = x.Data.m_rows;
        // As in nn, zero rows or zero columns make count zero, so the walk is skipped and an empty
        // real result is returned.
        int count = x.Data.m_cols * rows;
        double[] realParts = new double[count];
        double[] imagParts = null;
        if (count != 0) {
            double[] sourceReal = x.m_rarr;
            double[] sourceImag = x.m_iarr;
            // Reading starts at m_offset, so x may be a view into a larger backing array. Only its
            // rows by m_cols block is visited.
            int source = x.m_offset;
            int columnEnd = rows;
            int index = 0;
            Lorrevex.num_val input = default(Lorrevex.num_val);
            Lorrevex.num_val output = default(Lorrevex.num_val);
            while (true) {
                input.rp = sourceReal[source];
                input.ip = sourceImag[source];
                source++;
                // The same output struct is overwritten on every call. Its parts are copied into
                // locals before anything else touches it.
                BesselY1(ref output, ref input);
                double imag = output.ip;
                double real = output.rp;
                // Only infinities are reported. A NaN from BesselY1 passes through into the result.
                if (double.IsInfinity(real) || double.IsInfinity(imag)) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                realParts[index] = real;
                // The imaginary array is allocated on the first nonzero imaginary output. Earlier
                // indices stay zero, which matches their real-only results.
                if (imag != 0d) {
                    if (imagParts == null) {
                        imagParts = new double[count];
                    }
                    imagParts[index] = imag;
                }
                index++;
                if (index >= columnEnd) {
                    if (index >= count) {
                        break;
                    }
                    columnEnd += rows;
                    // The skip of m_anr - rows jumps over backing entries between columns. When
                    // m_anr equals rows, the skip is zero and the walk is one contiguous run.
                    source += x.Data.m_anr - rows;
                }
            }
        }
        return new Lorrevex.MatVal(realParts, imagParts, rows, x.Data.m_cols);
    }

    /// <summary>
    /// Maps every cell of a against the single numeric value b into a new matrix of a's shape. When
    /// b is set, a number cell pairs with b through gb, and a nested matrix cell goes to gc with
    /// the matrix first, without a column-count test. A null b or a cell of another type raises
    /// "must be a scalar or a vector".
    /// </summary>
    internal static Lorrevex.MatVal nq(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        // As in nc, b is tested with the same as-casts as a's cells. With a non-null b, its number
        // test always succeeds.
        object second = b;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object first = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal firstNum = first as Lorrevex.NumVal;
                if (firstNum != null) {
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        value = gb(firstNum, secondNum);
                    } else {
                        Lorrevex.MatVal secondMat = second as Lorrevex.MatVal;
                        if (secondMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u); return result; }
                        value = gd(secondMat, firstNum);
                    }
                } else {
                    Lorrevex.MatVal firstMat = first as Lorrevex.MatVal;
                    if (firstMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u); return result; }
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        value = gc(firstMat, secondNum);
                    } else {
                        Lorrevex.MatVal secondMat = second as Lorrevex.MatVal;
                        if (secondMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u); return result; }
                        value = ge(firstMat, secondMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Follows the same single-scalar pattern with other helpers. When b is set, a number cell
    /// pairs with b through vv, and a nested matrix cell goes to gd with the matrix first, without
    /// a column-count test. Any other cell type raises "must be a scalar or a vector".
    /// </summary>
    internal static Lorrevex.MatVal nt(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        object second = b;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object first = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal firstNum = first as Lorrevex.NumVal;
                if (firstNum != null) {
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        value = vv(firstNum, secondNum);
                    } else {
                        Lorrevex.MatVal secondVec = second as Lorrevex.MatVal;
                        if (secondVec == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u); return result; }
                        if (secondVec.Data.m_cols != 1) { Mpl.Run.AppException.Raise("must be vector", 2u); return result; }
                        value = xh(secondVec, firstNum);
                    }
                } else {
                    Lorrevex.MatVal firstMat = first as Lorrevex.MatVal;
                    if (firstMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u); return result; }
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        // gd receives the nested matrix first and the scalar second, in the same
                        // argument order the other scalar maps use for their matrix route.
                        value = gd(firstMat, secondNum);
                    } else {
                        Lorrevex.MatVal secondMat = second as Lorrevex.MatVal;
                        if (secondMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u); return result; }
                        value = vx(firstMat, secondMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// A two-matrix cell map with my's routing, checks and column-major order. Number pairs go to
    /// gb, the helper nq applies to a number cell and its scalar. A number with a vector goes to
    /// je, a vector with a number goes to jd, and a pair of matrices goes to ge.
    /// </summary>
    internal static Lorrevex.MatVal nw(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object second = b.GetAt(row, col);
                object first = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal firstNum = first as Lorrevex.NumVal;
                if (firstNum != null) {
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        value = gb(firstNum, secondNum);
                    } else {
                        Lorrevex.MatVal secondVec = second as Lorrevex.MatVal;
                        if (secondVec == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u); return result; }
                        // The second cell must have exactly one column here. A 4x1 cell reaches
                        // je, while a 2x2 cell raises "must be vector".
                        if (secondVec.Data.m_cols != 1) { Mpl.Run.AppException.Raise("must be vector", 2u); return result; }
                        value = je(secondVec, firstNum);
                    }
                } else {
                    Lorrevex.MatVal firstVec = first as Lorrevex.MatVal;
                    if (firstVec == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u); return result; }
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        // This check runs only after the second cell is known to be a number, so a
                        // pair of multi-column matrices still reaches ge.
                        if (firstVec.Data.m_cols != 1) { Mpl.Run.AppException.Raise("must be vector", 1u); return result; }
                        value = jd(firstVec, secondNum);
                    } else {
                        Lorrevex.MatVal secondMat = second as Lorrevex.MatVal;
                        if (secondMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u); return result; }
                        value = ge(firstVec, secondMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Maps every cell of a against the one numeric value b into a new matrix of a's shape. When b
    /// is set, a number cell pairs with b through gf, and a nested matrix cell goes to gg with the
    /// matrix first, without a column-count test. A null b or a cell of another type raises "must
    /// be a scalar or a vector".
    /// </summary>
    internal static Lorrevex.MatVal oa(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        object second = b;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object first = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal firstNum = first as Lorrevex.NumVal;
                if (firstNum != null) {
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        value = gf(firstNum, secondNum);
                    } else {
                        Lorrevex.MatVal secondMat = second as Lorrevex.MatVal;
                        if (secondMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u); return result; }
                        value = gh(secondMat, firstNum);
                    }
                } else {
                    Lorrevex.MatVal firstMat = first as Lorrevex.MatVal;
                    if (firstMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u); return result; }
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        value = gg(firstMat, secondNum);
                    } else {
                        Lorrevex.MatVal secondMat = second as Lorrevex.MatVal;
                        if (secondMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u); return result; }
                        value = gi(firstMat, secondMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Follows the same single-scalar pattern with other helpers. When b is set, a number cell
    /// pairs with b through vy, and a nested matrix cell goes to gh with the matrix first. Cells
    /// are visited column by column, and the first bad cell ends the walk.
    /// </summary>
    internal static Lorrevex.MatVal od(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        object second = b;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object first = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal firstNum = first as Lorrevex.NumVal;
                if (firstNum != null) {
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        value = vy(firstNum, secondNum);
                    } else {
                        Lorrevex.MatVal secondVec = second as Lorrevex.MatVal;
                        if (secondVec == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u); return result; }
                        if (secondVec.Data.m_cols != 1) { Mpl.Run.AppException.Raise("must be vector", 2u); return result; }
                        value = xj(secondVec, firstNum);
                    }
                } else {
                    Lorrevex.MatVal firstMat = first as Lorrevex.MatVal;
                    if (firstMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u); return result; }
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        value = gh(firstMat, secondNum);
                    } else {
                        Lorrevex.MatVal secondMat = second as Lorrevex.MatVal;
                        if (secondMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u); return result; }
                        value = wa(firstMat, secondMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// A two-matrix cell map with my's routing, checks and column-major order. Number pairs go to
    /// gf, the helper oa uses for a number cell and its scalar. A number with a vector goes to jh,
    /// a vector with a number goes to jg, and a pair of matrices goes to gi.
    /// </summary>
    internal static Lorrevex.MatVal og(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object second = b.GetAt(row, col);
                object first = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal firstNum = first as Lorrevex.NumVal;
                if (firstNum != null) {
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        value = gf(firstNum, secondNum);
                    } else {
                        Lorrevex.MatVal secondVec = second as Lorrevex.MatVal;
                        if (secondVec == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u); return result; }
                        if (secondVec.Data.m_cols != 1) { Mpl.Run.AppException.Raise("must be vector", 2u); return result; }
                        // The vector comes first and the scalar cell second, matching the order
                        // used by the other number-with-vector routes.
                        value = jh(secondVec, firstNum);
                    }
                } else {
                    Lorrevex.MatVal firstVec = first as Lorrevex.MatVal;
                    if (firstVec == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u); return result; }
                    Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
                    if (secondNum != null) {
                        // As in my, this column check guards only the vector-with-number route.
                        if (firstVec.Data.m_cols != 1) { Mpl.Run.AppException.Raise("must be vector", 1u); return result; }
                        value = jg(firstVec, secondNum);
                    } else {
                        Lorrevex.MatVal secondMat = second as Lorrevex.MatVal;
                        if (secondMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u); return result; }
                        value = gi(firstVec, secondMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// A per-cell map with nm's shape and checks. A number cell goes to gj, and a single-column
    /// nested matrix goes to jj. Any other cell type raises "must be a scalar or a vector", and a
    /// multi-column nested matrix raises "must be vector".
    /// </summary>
    internal static Lorrevex.MatVal ok(Lorrevex.MatVal x) {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = x.GetAt(row, col);
                object value;
                Lorrevex.NumVal num = element as Lorrevex.NumVal;
                if (num != null) {
                    value = gj(num);
                } else {
                    Lorrevex.MatVal vec = element as Lorrevex.MatVal;
                    if (vec == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u); return result; }
                    // A nested 1x1 matrix passes this test, because it has one column, and goes to
                    // jj rather than gj.
                    if (vec.Data.m_cols != 1) { Mpl.Run.AppException.Raise("must be vector", 1u); return result; }
                    value = jj(vec);
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same strided walk as nn, but each element goes through BesselI0Scaled. The lazy imaginary array and the
    /// infinity check work the same way.
    /// </summary>
    internal static Lorrevex.MatVal ol(Lorrevex.MatVal x) {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        // The real array is always allocated at full size, even for an empty x. Only the imaginary
        // array is conditional.
        double[] realParts = new double[count];
        double[] imagParts = null;
        if (count != 0) {
            double[] sourceReal = x.m_rarr;
            double[] sourceImag = x.m_iarr;
            // The walk reads backing storage directly, so the element type tests done by the cell
            // maps are skipped here.
            int source = x.m_offset;
            int columnEnd = rows;
            int index = 0;
            Lorrevex.num_val input = default(Lorrevex.num_val);
            Lorrevex.num_val output = default(Lorrevex.num_val);
            while (true) {
                input.rp = sourceReal[source];
                input.ip = sourceImag[source];
                source++;
                BesselI0Scaled(ref output, ref input);
                double imag = output.ip;
                double real = output.rp;
                // Only infinities are reported. A NaN from BesselI0Scaled passes through into the result.
                if (double.IsInfinity(real) || double.IsInfinity(imag)) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                realParts[index] = real;
                // If every output has a zero imaginary part, imagParts stays null and the
                // constructor gets a real-only result.
                if (imag != 0d) {
                    if (imagParts == null) {
                        imagParts = new double[count];
                    }
                    imagParts[index] = imag;
                }
                index++;
                if (index >= columnEnd) {
                    // The walk ends only at a column boundary, after exactly count elements; a
                    // single-column x ends at the first boundary.
                    if (index >= count) {
                        break;
                    }
                    columnEnd += rows;
                    // After the last element of a column, source moves on to the first element of
                    // the next column, m_anr past the previous column's start.
                    source += x.Data.m_anr - rows;
                }
            }
        }
        return new Lorrevex.MatVal(realParts, imagParts, rows, x.Data.m_cols);
    }

    /// <summary>
    /// A per-cell map with nm's shape and checks. A number cell goes to gk, and a single-column
    /// nested matrix goes to jk. Any other cell type raises "must be a scalar or a vector", and a
    /// multi-column nested matrix raises "must be vector". Cells are visited in column-major order.
    /// </summary>
    internal static Lorrevex.MatVal om(Lorrevex.MatVal x) {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = x.GetAt(row, col);
                object value;
                Lorrevex.NumVal num = element as Lorrevex.NumVal;
                if (num != null) {
                    value = gk(num);
                } else {
                    Lorrevex.MatVal vec = element as Lorrevex.MatVal;
                    if (vec == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u); return result; }
                    // If Raise returns, the early return gives back result with only the cells
                    // visited before this one filled.
                    if (vec.Data.m_cols != 1) { Mpl.Run.AppException.Raise("must be vector", 1u); return result; }
                    value = jk(vec);
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
}
