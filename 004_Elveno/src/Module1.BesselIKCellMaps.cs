/*
 * Applies element-wise maps to matrices in two styles. The packed maps (oo, pl, pn, pp, pr) read a
 * complex matrix's raw real and imaginary arrays in column-major order, skipping the stride gap
 * between columns. They pass each entry to one Bessel routine through two reused structs and raise
 * on an infinite result. They build a new matrix of the same shape whose imaginary array exists
 * only if some output has a nonzero imaginary part. The cell maps create an empty rows×cols result
 * and read each cell with GetAt. They send it, together with a scalar, a per-cell value of a
 * second matrix, or nothing, to a helper chosen by whether each operand is a NumVal or a MatVal,
 * and store the helper's object with SetAt.
 */
#pragma warning disable 109

internal partial class Module1 {
    /// <summary>
    /// Applies BesselI1Scaled to every entry of a plain complex matrix and returns a new packed matrix of the
    /// same shape. Columns are read with stride m_anr, and the output is written contiguously in
    /// column-major order.
    /// </summary>
    internal static Lorrevex.MatVal oo(Lorrevex.MatVal x) {
        // The output is always dense: count is rows times columns, whatever the stride of the
        // source, and every real slot is written once.
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        // Kept null until some entry's imaginary part is nonzero, so an input whose results are
        // all purely real yields a real-only matrix.
        double[] imaginary = null;
        double[] real = new double[count];
        // With zero rows or zero columns the walk is skipped and the result has the same shape, an
        // empty real array and a null imaginary array.
        if (count != 0) {
            // The raw arrays are indexed directly from m_offset, so source is a position in the
            // backing storage, while index is a position in the packed output.
            double[] sourceReal = x.m_rarr;
            double[] sourceImaginary = x.m_iarr;
            int index = 0;
            // columnEnd is the output index one past the last entry of the current column;
            // reaching it triggers the jump to the next source column.
            int columnEnd = rows;
            int source = x.m_offset;
            // These two structs are reused for every entry, and BesselI1Scaled overwrites result through the
            // ref parameter each time.
            Lorrevex.num_val result = default(Lorrevex.num_val);
            Lorrevex.num_val argument = default(Lorrevex.num_val);
            // Example walk with rows 2, cols 3, m_anr 4, m_offset 0: source reads 0,1, then jumps
            // by 4-2 to read 4,5, then 8,9, while index fills 0 to 5.
            while (true) {
                argument.rp = sourceReal[source];
                argument.ip = sourceImaginary[source];
                source = source + 1;
                // The routine reads the complex argument and writes the complex result, both
                // passed by ref.
                BesselI1Scaled(ref result, ref argument);
                double im = result.ip;
                double re = result.rp;
                // Only infinities are rejected here; double.IsInfinity is false for NaN, so a NaN
                // result is stored without an error.
                if (double.IsInfinity(re) || double.IsInfinity(im)) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                real[index] = re;
                // An exactly zero imaginary part is not stored, because a newly allocated array
                // already holds zeros.
                if (im != 0d) {
                    if (imaginary == null) {
                        // Sized to the full count on first need; earlier entries keep their
                        // default zero imaginary part.
                        imaginary = new double[count];
                    }
                    imaginary[index] = im;
                }
                index++;
                // The column-boundary test runs only after index has moved past the entry just
                // written, so index now counts the entries finished.
                if (index >= columnEnd) {
                    // The loop ends exactly after the last entry, before source is moved past the
                    // end of the final column.
                    if (index >= count) break;
                    columnEnd += rows;
                    // source has already advanced rows places within this column; adding m_anr
                    // minus rows puts it at the start of the next column. It adds nothing when
                    // m_anr equals rows.
                    source += x.Data.m_anr - rows;
                }
            }
        }
        // The result keeps the input's row and column counts, and its storage is the fresh real
        // array and the possibly null imaginary array.
        return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
    }
    /// <summary>
    /// Pairs each cell of a with the same b for every cell, and picks one of four helpers from
    /// whether the cell is a NumVal or a MatVal and whether b is a NumVal or a MatVal.
    /// </summary>
    internal static Lorrevex.MatVal op(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        // The result starts empty at a's shape and is filled column by column, row by row within
        // each column.
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                // A cell is an object, so each one is tested separately; one matrix can mix scalar
                // cells and matrix cells.
                object element = a.GetAt(row, col);
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null) {
                    // b is re-tested inside the loop for every cell; the cast through object lets
                    // the compiler accept the test against a type other than b's declared type.
                    Lorrevex.NumVal scalar = (object)b as Lorrevex.NumVal;
                    if (scalar != null) {
                        // Scalar cell with scalar b.
                        value = gl(number, scalar);
                    } else {
                        Lorrevex.MatVal vector = (object)b as Lorrevex.MatVal;
                        if (vector == null) {
                            // The number passed as the last argument is 2 when b fails the type
                            // test and 1 when the cell does, in this method.
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            // Stops filling at the first bad operand and returns the result with
                            // only the cells already visited set.
                            return result;
                        }
                        // The helpers take the MatVal first and the NumVal second, so the operand
                        // order of a and b is swapped in this call.
                        value = gn(vector, number);
                    }
                } else {
                    // Any cell that is not a NumVal must be a MatVal; any other object ends the
                    // walk.
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    Lorrevex.NumVal scalar = (object)b as Lorrevex.NumVal;
                    if (scalar != null) {
                        // Matrix cell with scalar b.
                        value = gm(matrix, scalar);
                    } else {
                        Lorrevex.MatVal vector = (object)b as Lorrevex.MatVal;
                        if (vector == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            return result;
                        }
                        // Matrix cell with matrix b; no column-count check is made on either one
                        // here.
                        value = go(matrix, vector);
                    }
                }
                // Every helper's result is stored as a plain object, so a cell of the result may
                // be a scalar or a matrix.
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Same per-cell dispatch as op with different helpers, but a matrix b paired with a scalar
    /// cell must have exactly one column; no column check is made when the cell is itself a matrix.
    /// </summary>
    internal static Lorrevex.MatVal ot(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object element = a.GetAt(row, col);
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null) {
                    Lorrevex.NumVal scalar = (object)b as Lorrevex.NumVal;
                    if (scalar != null) {
                        value = wb(number, scalar);
                    } else {
                        Lorrevex.MatVal vector = (object)b as Lorrevex.MatVal;
                        if (vector == null) {
                            // Here the numbers given to Raise are the other way around from op: 1
                            // when b fails and 2 when the cell fails.
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        // Only a single-column b passes; for example, a 3×1 b goes on to xl while
                        // a 3×2 b raises.
                        if (vector.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        // As in op, the MatVal operand comes first in the helper call.
                        value = xl(vector, number);
                    }
                } else {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null) {
                        // A cell that is neither NumVal nor MatVal raises with 2 in this method.
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                    Lorrevex.NumVal scalar = (object)b as Lorrevex.NumVal;
                    if (scalar != null) {
                        // gn is also called in op, there with the matrix b first and the scalar
                        // cell second; here with the matrix cell first and the scalar b second.
                        value = gn(matrix, scalar);
                    } else {
                        Lorrevex.MatVal vector = (object)b as Lorrevex.MatVal;
                        if (vector == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        // Matrix cell with matrix b; neither is checked for a single column.
                        value = wd(matrix, vector);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Reads b cell by cell as well, so each cell of a is paired with the cell of b at the same row
    /// and column, using only a's row and column counts.
    /// </summary>
    internal static Lorrevex.MatVal ow(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                // b is indexed with a's dimensions, so b must cover at least a's rows and columns
                // for every GetAt here to reach a cell.
                object other = b.GetAt(row, col);
                object element = a.GetAt(row, col);
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null) {
                    Lorrevex.NumVal scalar = other as Lorrevex.NumVal;
                    if (scalar != null) {
                        // Scalar with scalar uses gl, the same helper op uses for that case.
                        value = gl(number, scalar);
                    } else {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            return result;
                        }
                        // When only the b cell is a matrix it must be a single column; the failure
                        // is reported with 2.
                        if (vector.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        // The MatVal from b goes first and the scalar cell of a second.
                        value = jm(vector, number);
                    }
                } else {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    Lorrevex.NumVal scalar = other as Lorrevex.NumVal;
                    if (scalar != null) {
                        // When only the a cell is a matrix it must be a single column; the failure
                        // is reported with 1.
                        if (matrix.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 1u);
                            return result;
                        }
                        // jl and jm split the matrix-with-scalar case by which operand held the
                        // matrix.
                        value = jl(matrix, scalar);
                    } else {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            return result;
                        }
                        // Two matrix cells go to go, the same helper op uses for a matrix cell
                        // with a matrix b, with no column check.
                        value = go(matrix, vector);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Follows op's pattern of checks and Raise numbers with the helper set gp, gr, gq and gs.
    /// </summary>
    internal static Lorrevex.MatVal pa(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object element = a.GetAt(row, col);
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null) {
                    Lorrevex.NumVal scalar = (object)b as Lorrevex.NumVal;
                    if (scalar != null) {
                        // Scalar cell with scalar b.
                        value = gp(number, scalar);
                    } else {
                        Lorrevex.MatVal vector = (object)b as Lorrevex.MatVal;
                        if (vector == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            return result;
                        }
                        // Scalar cell with matrix b, b passed first; gr is also used by pd for a
                        // matrix cell with a scalar b.
                        value = gr(vector, number);
                    }
                } else {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    Lorrevex.NumVal scalar = (object)b as Lorrevex.NumVal;
                    if (scalar != null) {
                        // Matrix cell with scalar b.
                        value = gq(matrix, scalar);
                    } else {
                        Lorrevex.MatVal vector = (object)b as Lorrevex.MatVal;
                        if (vector == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            return result;
                        }
                        // Matrix cell with matrix b; gs also handles two matrix cells in pg.
                        value = gs(matrix, vector);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Follows ot's pattern, including the single-column check on a matrix b beside a scalar cell,
    /// with the helper set we, xn, gr and wg.
    /// </summary>
    internal static Lorrevex.MatVal pd(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object element = a.GetAt(row, col);
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null) {
                    Lorrevex.NumVal scalar = (object)b as Lorrevex.NumVal;
                    if (scalar != null) {
                        value = we(number, scalar);
                    } else {
                        Lorrevex.MatVal vector = (object)b as Lorrevex.MatVal;
                        if (vector == null) {
                            // As in ot, a b of neither type is reported with 1 in the scalar-cell
                            // branch.
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        // Only a one-column b reaches xn.
                        if (vector.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        // b goes first, the scalar cell second.
                        value = xn(vector, number);
                    }
                } else {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null) {
                        // A cell of neither type is reported with 2.
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                    Lorrevex.NumVal scalar = (object)b as Lorrevex.NumVal;
                    if (scalar != null) {
                        // Matrix cell with scalar b uses gr, matrix first.
                        value = gr(matrix, scalar);
                    } else {
                        Lorrevex.MatVal vector = (object)b as Lorrevex.MatVal;
                        if (vector == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        // Matrix cell with matrix b; no column checks.
                        value = wg(matrix, vector);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Follows ow's pairing of a and b cells at the same position, with the helper set gp, jp, jo
    /// and gs.
    /// </summary>
    internal static Lorrevex.MatVal pg(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                // b is read with a's row and column counts, as in ow.
                object other = b.GetAt(row, col);
                object element = a.GetAt(row, col);
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null) {
                    Lorrevex.NumVal scalar = other as Lorrevex.NumVal;
                    if (scalar != null) {
                        // Two scalar cells.
                        value = gp(number, scalar);
                    } else {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            return result;
                        }
                        // The b cell must be a single column when the a cell is a scalar.
                        if (vector.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        // b's matrix cell first, a's scalar cell second.
                        value = jp(vector, number);
                    }
                } else {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    Lorrevex.NumVal scalar = other as Lorrevex.NumVal;
                    if (scalar != null) {
                        // The a cell must be a single column when the b cell is a scalar; reported
                        // with 1.
                        if (matrix.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 1u);
                            return result;
                        }
                        // jo and jp split the mixed case by which side held the matrix.
                        value = jo(matrix, scalar);
                    } else {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            return result;
                        }
                        // Two matrix cells, no column check.
                        value = gs(matrix, vector);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Maps each cell of x on its own: scalar cells go to gt and single-column matrix cells to jr;
    /// anything else raises with 1.
    /// </summary>
    internal static Lorrevex.MatVal pk(Lorrevex.MatVal x) {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object element = x.GetAt(row, col);
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null) {
                    // Scalar cell.
                    value = gt(number);
                } else {
                    Lorrevex.MatVal vector = element as Lorrevex.MatVal;
                    if (vector == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    // A matrix cell with more than one column is rejected; for example, a 4×1 cell
                    // passes and a 1×4 cell does not.
                    if (vector.Data.m_cols != 1) {
                        Mpl.Run.AppException.Raise("must be vector", 1u);
                        return result;
                    }
                    // The helper's result replaces the column cell in the output.
                    value = jr(vector);
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Same strided walk as oo, with the same lazy imaginary array and infinity check, but each
    /// entry goes through BesselI0.
    /// </summary>
    internal static Lorrevex.MatVal pl(Lorrevex.MatVal x) {
        // Dense output of rows times columns; the source stride only affects where entries are
        // read from.
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] imaginary = null;
        double[] real = new double[count];
        if (count != 0) {
            double[] sourceReal = x.m_rarr;
            double[] sourceImaginary = x.m_iarr;
            int index = 0;
            int columnEnd = rows;
            int source = x.m_offset;
            // Both structs are reused across entries; the routine writes result through ref each
            // time.
            Lorrevex.num_val result = default(Lorrevex.num_val);
            Lorrevex.num_val argument = default(Lorrevex.num_val);
            // Same walk as oo: for rows 2, cols 3, m_anr 4 the source positions are 0,1,4,5,8,9
            // relative to m_offset.
            while (true) {
                argument.rp = sourceReal[source];
                argument.ip = sourceImaginary[source];
                source = source + 1;
                // BesselI0 reads argument and writes result by ref.
                BesselI0(ref result, ref argument);
                double im = result.ip;
                double re = result.rp;
                // NaN passes this test; only infinite real or imaginary parts raise.
                if (double.IsInfinity(re) || double.IsInfinity(im)) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                real[index] = re;
                // Zero imaginary parts are skipped so a fully real result keeps a null imaginary
                // array.
                if (im != 0d) {
                    if (imaginary == null) {
                        imaginary = new double[count];
                    }
                    imaginary[index] = im;
                }
                index++;
                // index has already advanced, so this fires right after the last entry of a
                // column.
                if (index >= columnEnd) {
                    if (index >= count) break;
                    columnEnd += rows;
                    // Jump over the m_anr minus rows storage slots between the end of one column
                    // and the start of the next.
                    source += x.Data.m_anr - rows;
                }
            }
        }
        // Same row and column counts as x.
        return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
    }
    /// <summary>
    /// Same per-cell unary pattern as pk with gu for scalar cells and js for single-column matrix
    /// cells.
    /// </summary>
    internal static Lorrevex.MatVal pm(Lorrevex.MatVal x) {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object element = x.GetAt(row, col);
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null) {
                    // Scalar cell.
                    value = gu(number);
                } else {
                    Lorrevex.MatVal vector = element as Lorrevex.MatVal;
                    if (vector == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    // Multi-column matrix cells raise with 1.
                    if (vector.Data.m_cols != 1) {
                        Mpl.Run.AppException.Raise("must be vector", 1u);
                        return result;
                    }
                    // Single-column matrix cell.
                    value = js(vector);
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Same strided walk as oo, but each entry goes through BesselI1.
    /// </summary>
    internal static Lorrevex.MatVal pn(Lorrevex.MatVal x) {
        // Empty inputs skip the walk and give an empty real-only matrix of the same shape.
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] imaginary = null;
        double[] real = new double[count];
        if (count != 0) {
            double[] sourceReal = x.m_rarr;
            double[] sourceImaginary = x.m_iarr;
            int index = 0;
            int columnEnd = rows;
            int source = x.m_offset;
            // Reused for every entry, as in oo.
            Lorrevex.num_val result = default(Lorrevex.num_val);
            Lorrevex.num_val argument = default(Lorrevex.num_val);
            while (true) {
                argument.rp = sourceReal[source];
                argument.ip = sourceImaginary[source];
                source = source + 1;
                // BesselI1 reads argument and writes result by ref.
                BesselI1(ref result, ref argument);
                double im = result.ip;
                double re = result.rp;
                // Infinite parts raise; NaN is not caught by this test.
                if (double.IsInfinity(re) || double.IsInfinity(im)) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                real[index] = re;
                // The imaginary array is allocated on the first nonzero imaginary part only.
                if (im != 0d) {
                    if (imaginary == null) {
                        imaginary = new double[count];
                    }
                    imaginary[index] = im;
                }
                index++;
                if (index >= columnEnd) {
                    // Break before the stride jump so source never moves past the last column.
                    if (index >= count) break;
                    columnEnd += rows;
                    // Advance to the next column's first storage slot.
                    source += x.Data.m_anr - rows;
                }
            }
        }
        return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
    }
    /// <summary>
    /// Same per-cell unary pattern as pk with gv for scalar cells and jt for single-column matrix
    /// cells.
    /// </summary>
    internal static Lorrevex.MatVal po(Lorrevex.MatVal x) {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object element = x.GetAt(row, col);
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null) {
                    // Scalar cell.
                    value = gv(number);
                } else {
                    Lorrevex.MatVal vector = element as Lorrevex.MatVal;
                    if (vector == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    // Only single-column matrix cells are accepted.
                    if (vector.Data.m_cols != 1) {
                        Mpl.Run.AppException.Raise("must be vector", 1u);
                        return result;
                    }
                    // Single-column matrix cell.
                    value = jt(vector);
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Same strided walk as oo, but each entry goes through BesselK0Scaled.
    /// </summary>
    internal static Lorrevex.MatVal pp(Lorrevex.MatVal x) {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] imaginary = null;
        double[] real = new double[count];
        // With no entries the walk is skipped.
        if (count != 0) {
            double[] sourceReal = x.m_rarr;
            double[] sourceImaginary = x.m_iarr;
            int index = 0;
            int columnEnd = rows;
            int source = x.m_offset;
            // result and argument are overwritten on every pass.
            Lorrevex.num_val result = default(Lorrevex.num_val);
            Lorrevex.num_val argument = default(Lorrevex.num_val);
            while (true) {
                argument.rp = sourceReal[source];
                argument.ip = sourceImaginary[source];
                source = source + 1;
                // BesselK0Scaled reads argument and writes result by ref.
                BesselK0Scaled(ref result, ref argument);
                double im = result.ip;
                double re = result.rp;
                // Only infinite parts raise; NaN values are stored.
                if (double.IsInfinity(re) || double.IsInfinity(im)) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                real[index] = re;
                // Purely real outputs never allocate the imaginary array.
                if (im != 0d) {
                    if (imaginary == null) {
                        imaginary = new double[count];
                    }
                    imaginary[index] = im;
                }
                index++;
                if (index >= columnEnd) {
                    // Stop after the final entry.
                    if (index >= count) break;
                    columnEnd += rows;
                    // Skip the gap between stored columns; zero when m_anr equals rows.
                    source += x.Data.m_anr - rows;
                }
            }
        }
        return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
    }
    /// <summary>
    /// Same per-cell unary pattern as pk with gw for scalar cells and ju for single-column matrix
    /// cells.
    /// </summary>
    internal static Lorrevex.MatVal pq(Lorrevex.MatVal x) {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object element = x.GetAt(row, col);
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null) {
                    // Scalar cell.
                    value = gw(number);
                } else {
                    Lorrevex.MatVal vector = element as Lorrevex.MatVal;
                    if (vector == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    // Multi-column matrix cells raise with 1.
                    if (vector.Data.m_cols != 1) {
                        Mpl.Run.AppException.Raise("must be vector", 1u);
                        return result;
                    }
                    // Single-column matrix cell.
                    value = ju(vector);
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Same strided walk as oo, but each entry goes through BesselK1Scaled.
    /// </summary>
    internal static Lorrevex.MatVal pr(Lorrevex.MatVal x) {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] imaginary = null;
        double[] real = new double[count];
        // Empty input returns an empty real-only matrix.
        if (count != 0) {
            double[] sourceReal = x.m_rarr;
            double[] sourceImaginary = x.m_iarr;
            int index = 0;
            int columnEnd = rows;
            int source = x.m_offset;
            // Reused structs, as in oo.
            Lorrevex.num_val result = default(Lorrevex.num_val);
            Lorrevex.num_val argument = default(Lorrevex.num_val);
            while (true) {
                argument.rp = sourceReal[source];
                argument.ip = sourceImaginary[source];
                source = source + 1;
                // BesselK1Scaled reads argument and writes result by ref.
                BesselK1Scaled(ref result, ref argument);
                double im = result.ip;
                double re = result.rp;
                // NaN is not rejected by this test, only infinities.
                if (double.IsInfinity(re) || double.IsInfinity(im)) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                real[index] = re;
                // The imaginary array is created on the first nonzero imaginary part.
                if (im != 0d) {
                    if (imaginary == null) {
                        imaginary = new double[count];
                    }
                    imaginary[index] = im;
                }
                index++;
                if (index >= columnEnd) {
                    // Ends the loop exactly after the last entry.
                    if (index >= count) break;
                    columnEnd += rows;
                    // Move from the end of one stored column to the start of the next.
                    source += x.Data.m_anr - rows;
                }
            }
        }
        // Output keeps x's shape.
        return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
    }
    /// <summary>
    /// Follows op's pattern of checks and Raise numbers with the helper set gx, gz, gy and ha.
    /// </summary>
    internal static Lorrevex.MatVal ps(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object element = a.GetAt(row, col);
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null) {
                    Lorrevex.NumVal scalar = (object)b as Lorrevex.NumVal;
                    if (scalar != null) {
                        // Scalar cell with scalar b.
                        value = gx(number, scalar);
                    } else {
                        Lorrevex.MatVal vector = (object)b as Lorrevex.MatVal;
                        if (vector == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            return result;
                        }
                        // Scalar cell with matrix b, b first; gz also serves pv's matrix cell with
                        // a scalar b.
                        value = gz(vector, number);
                    }
                } else {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    Lorrevex.NumVal scalar = (object)b as Lorrevex.NumVal;
                    if (scalar != null) {
                        // Matrix cell with scalar b.
                        value = gy(matrix, scalar);
                    } else {
                        Lorrevex.MatVal vector = (object)b as Lorrevex.MatVal;
                        if (vector == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            return result;
                        }
                        // Matrix cell with matrix b; ha also handles two matrix cells in py.
                        value = ha(matrix, vector);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Follows ot's pattern, including the single-column check on a matrix b beside a scalar cell,
    /// with the helper set wh, xp, gz and wj.
    /// </summary>
    internal static Lorrevex.MatVal pv(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object element = a.GetAt(row, col);
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null) {
                    Lorrevex.NumVal scalar = (object)b as Lorrevex.NumVal;
                    if (scalar != null) {
                        value = wh(number, scalar);
                    } else {
                        Lorrevex.MatVal vector = (object)b as Lorrevex.MatVal;
                        if (vector == null) {
                            // A b of neither type is reported with 1 in this branch, as in ot.
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        // Only a one-column b reaches xp.
                        if (vector.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        value = xp(vector, number);
                    }
                } else {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null) {
                        // A cell of neither type is reported with 2.
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                    Lorrevex.NumVal scalar = (object)b as Lorrevex.NumVal;
                    if (scalar != null) {
                        // Matrix cell with scalar b, matrix first.
                        value = gz(matrix, scalar);
                    } else {
                        Lorrevex.MatVal vector = (object)b as Lorrevex.MatVal;
                        if (vector == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        // Matrix cell with matrix b; no column checks.
                        value = wj(matrix, vector);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Follows ow's pairing of a and b cells at the same position, with the helper set gx, jw, jv
    /// and ha.
    /// </summary>
    internal static Lorrevex.MatVal py(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                // b is read with a's dimensions, as in ow.
                object other = b.GetAt(row, col);
                object element = a.GetAt(row, col);
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null) {
                    Lorrevex.NumVal scalar = other as Lorrevex.NumVal;
                    if (scalar != null) {
                        value = gx(number, scalar);
                    } else {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            return result;
                        }
                        // The b cell must be a single column beside a scalar a cell; reported with
                        // 2.
                        if (vector.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        // b's matrix cell first, a's scalar cell second.
                        value = jw(vector, number);
                    }
                } else {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    Lorrevex.NumVal scalar = other as Lorrevex.NumVal;
                    if (scalar != null) {
                        // The a cell must be a single column beside a scalar b cell; reported with
                        // 1.
                        if (matrix.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 1u);
                            return result;
                        }
                        // jv and jw split the mixed case by which side held the matrix.
                        value = jv(matrix, scalar);
                    } else {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            return result;
                        }
                        // Two matrix cells, no column check.
                        value = ha(matrix, vector);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
}
