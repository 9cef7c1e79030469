internal partial class Module1 {
    private enum OperandFailure {
        None,
        PairedWithScalar,
        PairedWithArray,
        Element
    }

#if false // another copy of RaiseError(string, ulong); the one built is in Module1.cs
    /// <summary>
    /// Appends a NUL and pins the ASCII bytes so the pointer handed to bp stays valid and
    /// terminated for the whole call; non-ASCII characters in message are not kept as written.
    /// </summary>
    private static unsafe void RaiseError(string message, ulong argument) {
        byte[] text = System.Text.Encoding.ASCII.GetBytes(message + "\0");
        fixed (byte* pointer = text) {
            bp((sbyte*)pointer, argument);
        }
    }
#endif

    /// <summary>
    /// Column vectors only: a matrix with more than one column is reported against argument 1
    /// before any element is evaluated.
    /// </summary>
    internal static Lorrevex.MatVal AsinhVector(Lorrevex.MatVal vector) {
        if (vector.Data.m_cols != 1) {
            RaiseError("must be vector", 1ul);
        }
        return AsinhArray(vector);
    }

    internal static Lorrevex.NumVal AsinhScalar(Lorrevex.NumVal value) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim dim = value.m_dim;
        // The shared dimensionless instance is kept by reference; any other dimension goes through
        // Dim.Id before being attached to the result.
        result.m_dim = ReferenceEquals(dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id(dim, 1u);
        mcasinh(ref result.Data, ref value.Data);
        // Infinity in either part is an error, while NaN passes through unchanged.
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    internal static Lorrevex.MatVal AsinhArray(Lorrevex.MatVal matrix) {
        // Arrays holding references to other values take the element-by-element path; flat numeric
        // storage is handled in bulk.
        if (matrix.HasPtrs) {
            return AsinhNestedArray(matrix);
        }
        Lorrevex.Dim dim = matrix.m_dim;
        Lorrevex.Dim resultDim = ReferenceEquals(dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id(dim, 1u);
        // A null imaginary array marks purely real storage, and the real path never reads m_iarr.
        Lorrevex.MatVal result = matrix.m_iarr == null ? AsinhRealArray(matrix) : AsinhComplexArray(matrix);
        // The dimension is attached after the bulk computation because the new matrix is built
        // without one.
        result.m_dim = resultDim;
        return result;
    }

    internal static Lorrevex.MatVal AsinhNestedArray(Lorrevex.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = matrix.GetAt(row, col);
                object value;
                if (element is Lorrevex.NumVal number) {
                    value = AsinhScalar(number);
                } else if (element is Lorrevex.MatVal nested) {
                    value = AsinhVector(nested);
                } else {
                    // Any element that is neither a number nor a matrix stops the walk, and result
                    // is returned partly filled.
                    hx();
                    return result;
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }

    internal static Lorrevex.MatVal AsinhComplexArray(Lorrevex.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        // The output is dense, column-major, rows * cols long, and it starts from zeros.
        int count = cols * rows;
        double[] real = new double[count];
        double[] imaginary = null;
        if (count != 0) {
            double[] sourceReal = matrix.m_rarr;
            double[] sourceImaginary = matrix.m_iarr;
            Lorrevex.num_val argument = default(Lorrevex.num_val);
            Lorrevex.num_val value = default(Lorrevex.num_val);
            int target = 0;
            for (int col = 0; col < cols; col++) {
                // Source columns are m_anr apart starting at m_offset, so the input may be a view
                // into larger storage. With offset 2 and m_anr 5, column 1, row 0 reads index 7,
                // while target is 1 * rows.
                int source = matrix.m_offset + col * matrix.Data.m_anr;
                for (int row = 0; row < rows; row++, source++, target++) {
                    argument.rp = sourceReal[source];
                    argument.ip = sourceImaginary[source];
                    mcasinh(ref value, ref argument);
                    if (double.IsInfinity(value.rp) || double.IsInfinity(value.ip)) {
                        Mpl.Run.AppException.Raise("floating point error");
                    }
                    real[target] = value.rp;
                    // The imaginary array is created only when the first nonzero imaginary part
                    // appears, and earlier slots stay zero. An all-real result keeps it null,
                    // which marks it as real storage.
                    if (value.ip != 0d) {
                        if (imaginary == null) {
                            imaginary = new double[count];
                        }
                        imaginary[target] = value.ip;
                    }
                }
            }
        }
        // The column count is passed directly, so zero rows gives an empty result.
        return new Lorrevex.MatVal(real, imaginary, rows, cols);
    }

    internal static Lorrevex.MatVal AsinhRealArray(Lorrevex.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        int count = cols * rows;
        double[] real = new double[count];
        double[] imaginary = null;
        if (count != 0) {
            double[] sourceReal = matrix.m_rarr;
            Lorrevex.num_val argument = default(Lorrevex.num_val);
            Lorrevex.num_val value = default(Lorrevex.num_val);
            // The imaginary part of the argument is set once, because the loop only overwrites rp.
            argument.ip = 0d;
            int target = 0;
            for (int col = 0; col < cols; col++) {
                int source = matrix.m_offset + col * matrix.Data.m_anr;
                for (int row = 0; row < rows; row++, source++, target++) {
                    argument.rp = sourceReal[source];
                    mcasinh(ref value, ref argument);
                    if (double.IsInfinity(value.ip) || double.IsInfinity(value.rp)) {
                        Mpl.Run.AppException.Raise("floating point error");
                    }
                    real[target] = value.rp;
                    if (value.ip != 0d) {
                        if (imaginary == null) {
                            imaginary = new double[count];
                        }
                        imaginary[target] = value.ip;
                    }
                }
            }
        }
        return new Lorrevex.MatVal(real, imaginary, rows, cols);
    }

    /// <summary>
    /// The result is written into r, so r and a may be the same storage only because a's parts are
    /// copied to locals first.
    /// </summary>
    internal static void mcatan(ref Lorrevex.num_val r, ref Lorrevex.num_val a) {
        double real = a.rp;
        double imag = a.ip;
        // A purely real argument never reaches the complex formulas, and the imaginary part of the
        // result is exactly zero.
        if (imag == 0d) {
            r.rp = System.Math.Atan(real);
            r.ip = 0d;
            return;
        }
        // On the imaginary axis the closed form avoids the general formula; y = 1 and y = -1 are
        // singular and raise a domain error.
        if (real == 0d) {
            if (imag != 1d && imag != -1d) {
                // Above 1 in magnitude the real part jumps to ±pi/2 with the sign of imag; inside
                // (-1, 1) it is 0.
                if (System.Math.Abs(imag) > 1d) {
                    r.rp = imag > 0d ? 1.5707963267948966 : -1.5707963267948966;
                } else {
                    r.rp = 0d;
                }
                // Half the log of |(1 + y) / (1 - y)|. For y = 3 this is |4 / -2| = 2, giving
                // 0.3466 with real part pi/2; for y = 0.5 it is 3, giving 0.5493 with real part 0.
                r.ip = System.Math.Log(System.Math.Abs((imag + 1d) / (1d - imag))) * 0.5;
                return;
            }
            RaiseError("domain error", ulong.MaxValue);
        }
        // The bound keeps denominator squared finite: with both parts near 1e76 the denominator is
        // about 2e152 and its square about 4e304, still below the double maximum of about 1.8e308.
        if (!(System.Math.Abs(real) > 1e+76) && !(System.Math.Abs(imag) > 1e+76)) {
            double realSquared = real * real;
            double denominator = 1d - realSquared - imag * imag;
            r.rp = RealAtan2(real * 2d, denominator) * 0.5;
            double shifted = imag + 1d;
            // Uses (imag + 1) squared plus real squared as the scale, so the imaginary part
            // follows the sign of imag.
            r.ip = -System.Math.Log(System.Math.Sqrt(real * 4d * real + denominator * denominator) / (shifted * shifted + realSquared)) * 0.5;
        } else {
            r.rp = real > 0d ? 1.5707963267948966 : -1.5707963267948966;
            r.ip = 0d;
        }
    }

    internal static void ReportAtanElement() {
        RaiseError("must be a scalar or a vector", 1ul);
    }

    /// <summary>
    /// Column vectors only; argument 1 is reported when the input has more than one column.
    /// </summary>
    internal static Lorrevex.MatVal AtanVector(Lorrevex.MatVal vector) {
        if (vector.Data.m_cols != 1) {
            RaiseError("must be vector", 1ul);
        }
        return AtanArray(vector);
    }

    internal static Lorrevex.NumVal AtanScalar(Lorrevex.NumVal value) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim dim = value.m_dim;
        result.m_dim = ReferenceEquals(dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id(dim, 1u);
        mcatan(ref result.Data, ref value.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    internal static Lorrevex.MatVal AtanArray(Lorrevex.MatVal matrix) {
        if (matrix.HasPtrs) {
            return AtanNestedArray(matrix);
        }
        Lorrevex.Dim dim = matrix.m_dim;
        Lorrevex.Dim resultDim = ReferenceEquals(dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id(dim, 1u);
        Lorrevex.MatVal result = matrix.m_iarr == null ? AtanRealArray(matrix) : AtanComplexArray(matrix);
        result.m_dim = resultDim;
        return result;
    }

    internal static Lorrevex.MatVal AtanNestedArray(Lorrevex.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = matrix.GetAt(row, col);
                object value;
                if (element is Lorrevex.NumVal number) {
                    value = AtanScalar(number);
                } else if (element is Lorrevex.MatVal nested) {
                    value = AtanVector(nested);
                } else {
                    // The element walk stops here, and result is returned partly filled.
                    ReportAtanElement();
                    return result;
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }

    internal static Lorrevex.MatVal AtanComplexArray(Lorrevex.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        int count = cols * rows;
        double[] real = new double[count];
        double[] imaginary = null;
        if (count != 0) {
            double[] sourceReal = matrix.m_rarr;
            double[] sourceImaginary = matrix.m_iarr;
            Lorrevex.num_val argument = default(Lorrevex.num_val);
            Lorrevex.num_val value = default(Lorrevex.num_val);
            int target = 0;
            for (int col = 0; col < cols; col++) {
                int source = matrix.m_offset + col * matrix.Data.m_anr;
                for (int row = 0; row < rows; row++, source++, target++) {
                    argument.rp = sourceReal[source];
                    argument.ip = sourceImaginary[source];
                    mcatan(ref value, ref argument);
                    if (double.IsInfinity(value.rp) || double.IsInfinity(value.ip)) {
                        Mpl.Run.AppException.Raise("floating point error");
                    }
                    real[target] = value.rp;
                    if (value.ip != 0d) {
                        if (imaginary == null) {
                            imaginary = new double[count];
                        }
                        imaginary[target] = value.ip;
                    }
                }
            }
        }
        return new Lorrevex.MatVal(real, imaginary, rows, cols);
    }

    internal static Lorrevex.MatVal AtanRealArray(Lorrevex.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        int count = cols * rows;
        double[] real = new double[count];
        if (count != 0) {
            double[] sourceReal = matrix.m_rarr;
            Lorrevex.num_val argument = default(Lorrevex.num_val);
            Lorrevex.num_val value = default(Lorrevex.num_val);
            argument.ip = 0d;
            int target = 0;
            for (int col = 0; col < cols; col++) {
                int source = matrix.m_offset + col * matrix.Data.m_anr;
                for (int row = 0; row < rows; row++, source++, target++) {
                    argument.rp = sourceReal[source];
                    mcatan(ref value, ref argument);
                    // A real argument makes mcatan set ip to exactly 0, so only the real part is
                    // checked and the result is always stored as real.
                    if (double.IsInfinity(value.rp)) {
                        Mpl.Run.AppException.Raise("floating point error");
                    }
                    real[target] = value.rp;
                }
            }
        }
        return new Lorrevex.MatVal(real, null, rows, cols);
    }

    /// <summary>
    /// Both parts must be real, and the imaginary part of a is checked before that of b, so a
    /// complex first argument is always the one reported. The origin (0, 0) has no angle and is a
    /// domain error.
    /// </summary>
    internal static void mcatan2(ref Lorrevex.num_val res, ref Lorrevex.num_val a, ref Lorrevex.num_val b) {
        if (a.ip != 0d) {
            RaiseError("must be real", 1ul);
        }
        if (b.ip != 0d) {
            RaiseError("must be real", 2ul);
        }
        double y = a.rp;
        if (y == 0d && b.rp == 0d) {
            RaiseError("domain error", ulong.MaxValue);
        }
        // The y value, a.rp, goes second to RealAtan2 and the x value, b.rp, goes first.
        res.rp = RealAtan2(b.rp, y);
        res.ip = 0d;
    }

    internal static void ReportAtan2Element(ulong argument) {
        RaiseError("must be a scalar or a vector", argument);
    }

    /// <summary>
    /// Identity mapping, paired with SwapArgumentIndex so call sites read alike whether or not the
    /// operands were exchanged.
    /// </summary>
    internal static ulong KeepArgumentIndex(ulong argument) {
        return argument;
    }

    /// <summary>
    /// Both operands must be single-column and have equal row counts; each shape fault is reported
    /// against its own argument, and a size mismatch against no single argument.
    /// </summary>
    internal static Lorrevex.MatVal Atan2Vectors(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            RaiseError("must be vector", 1ul);
        }
        if (right.Data.m_cols != 1) {
            RaiseError("must be vector", 2ul);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            RaiseError("array size mismatch", ulong.MaxValue);
        }
        return Atan2Arrays(left, right);
    }

    /// <summary>
    /// The vector arrived in the second position, so a shape fault is reported as argument 3 - 1 =
    /// 2.
    /// </summary>
    internal static Lorrevex.MatVal Atan2ScalarVector(Lorrevex.MatVal vector, Lorrevex.NumVal scalar) {
        if (vector.Data.m_cols != 1) {
            ulong argument = SwapArgumentIndex(1ul);
            RaiseError("must be vector", argument);
        }
        return Atan2ScalarArray(vector, scalar);
    }

    internal static Lorrevex.MatVal Atan2VectorScalar(Lorrevex.MatVal vector, Lorrevex.NumVal scalar) {
        if (vector.Data.m_cols != 1) {
            ulong argument = KeepArgumentIndex(1ul);
            RaiseError("must be vector", argument);
        }
        return Atan2ArrayScalar(vector, scalar);
    }

    /// <summary>
    /// Units must agree, and Dim.Eq is skipped when both operands share one Dim instance. The angle
    /// is always dimensionless.
    /// </summary>
    internal static Lorrevex.NumVal Atan2Scalars(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim rightDim = right.m_dim;
        Lorrevex.Dim leftDim = left.m_dim;
        if (!ReferenceEquals(leftDim, rightDim)) {
            Lorrevex.Dim.Eq(leftDim, rightDim);
        }
        result.m_dim = Lorrevex.Dim.identity;
        mcatan2(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    /// <summary>
    /// Maps argument 1 to 2 and 2 to 1 for operands that were exchanged; other inputs have no
    /// meaning here, for example 3 gives 0.
    /// </summary>
    internal static ulong SwapArgumentIndex(ulong argument) {
        return 3ul - argument;
    }

    internal static Lorrevex.MatVal Atan2Arrays(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        // Bulk helpers are chosen by which operands carry imaginary storage; any referenced
        // element sends both operands to the nested walk.
        if (!left.HasPtrs && !right.HasPtrs) {
            Lorrevex.Dim rightDim = right.m_dim;
            Lorrevex.Dim leftDim = left.m_dim;
            if (!ReferenceEquals(leftDim, rightDim)) {
                Lorrevex.Dim.Eq(leftDim, rightDim);
            }
            Lorrevex.Dim resultDim = Lorrevex.Dim.identity;
            Lorrevex.MatVal result;
            if (left.m_iarr == null) {
                result = right.m_iarr == null ? Atan2RealRealMatrices(left, right) : Atan2RealComplexMatrices(left, right);
            } else {
                result = right.m_iarr == null ? Atan2ComplexRealMatrices(left, right) : Atan2ComplexComplexMatrices(left, right);
            }
            result.m_dim = resultDim;
            return result;
        }
        return Atan2NestedArrays(left, right);
    }

    internal static Lorrevex.MatVal Atan2ScalarArray(Lorrevex.MatVal array, Lorrevex.NumVal scalar) {
        if (array.HasPtrs) {
            return Atan2ScalarNestedArray(array, scalar);
        }
        Lorrevex.Dim scalarDim = scalar.m_dim;
        Lorrevex.Dim arrayDim = array.m_dim;
        if (!ReferenceEquals(scalarDim, arrayDim)) {
            Lorrevex.Dim.Eq(scalarDim, arrayDim);
        }
        Lorrevex.Dim resultDim = Lorrevex.Dim.identity;
        Lorrevex.MatVal result;
        if (array.m_iarr == null) {
            // With real array storage, the scalar's imaginary part picks the helper; complex
            // storage always uses Atan2ScalarComplexMatrix.
            result = scalar.Data.ip == 0d ? Atan2RealScalarRealMatrix(array, ref scalar.Data) : Atan2ComplexScalarRealMatrix(array, ref scalar.Data);
        } else {
            result = Atan2ScalarComplexMatrix(array, ref scalar.Data);
        }
        result.m_dim = resultDim;
        return result;
    }

    internal static Lorrevex.MatVal Atan2ArrayScalar(Lorrevex.MatVal array, Lorrevex.NumVal scalar) {
        if (array.HasPtrs) {
            return Atan2NestedArrayScalar(array, scalar);
        }
        Lorrevex.Dim scalarDim = scalar.m_dim;
        Lorrevex.Dim arrayDim = array.m_dim;
        if (!ReferenceEquals(arrayDim, scalarDim)) {
            Lorrevex.Dim.Eq(arrayDim, scalarDim);
        }
        Lorrevex.Dim resultDim = Lorrevex.Dim.identity;
        Lorrevex.MatVal result;
        if (array.m_iarr == null) {
            result = scalar.Data.ip == 0d ? Atan2RealMatrixRealScalar(array, ref scalar.Data) : Atan2RealMatrixComplexScalar(array, ref scalar.Data);
        } else {
            result = Atan2ComplexMatrixScalar(array, ref scalar.Data);
        }
        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// Walks both operands by the left's shape, and row and column reads on right assume matching
    /// size. A scalar paired with a vector passes the vector first to Atan2ScalarVector.
    /// </summary>
    internal static Lorrevex.MatVal Atan2NestedArrays(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        OperandFailure failure = OperandFailure.None;
        // break leaves only the inner loop, and this condition ends the outer loop once failure is
        // set.
        for (int col = 0; col < cols && failure == OperandFailure.None; col++) {
            for (int row = 0; row < rows; row++) {
                object rightElement = right.GetAt(row, col);
                object leftElement = left.GetAt(row, col);
                object value;
                if (leftElement is Lorrevex.NumVal leftNumber) {
                    if (rightElement is Lorrevex.NumVal rightNumber) {
                        value = Atan2Scalars(leftNumber, rightNumber);
                    } else if (rightElement is Lorrevex.MatVal rightArray) {
                        value = Atan2ScalarVector(rightArray, leftNumber);
                    } else {
                        failure = OperandFailure.PairedWithScalar;
                        break;
                    }
                } else if (leftElement is Lorrevex.MatVal leftArray) {
                    if (rightElement is Lorrevex.NumVal rightNumber) {
                        value = Atan2VectorScalar(leftArray, rightNumber);
                    } else if (rightElement is Lorrevex.MatVal rightArray) {
                        value = Atan2Vectors(leftArray, rightArray);
                    } else {
                        failure = OperandFailure.PairedWithArray;
                        break;
                    }
                } else {
                    failure = OperandFailure.Element;
                    break;
                }
                result.SetAt(row, col, value);
            }
        }
        // The checks run from the most specific failure kind to the most general: PairedWithScalar
        // reaches all three reports, PairedWithArray the last two, and Element only the argument-1
        // report.
        if (failure == OperandFailure.PairedWithScalar) {
            ReportAtan2Element(KeepArgumentIndex(2ul));
        }
        if (failure == OperandFailure.PairedWithScalar || failure == OperandFailure.PairedWithArray) {
            ReportAtan2Element(KeepArgumentIndex(2ul));
        }
        if (failure != OperandFailure.None) {
            ReportAtan2Element(KeepArgumentIndex(1ul));
        }
        return result;
    }

    /// <summary>
    /// Same walk with the scalar as the other operand. Argument numbers are passed through
    /// SwapArgumentIndex because the operand order was exchanged.
    /// </summary>
    internal static Lorrevex.MatVal Atan2ScalarNestedArray(Lorrevex.MatVal array, Lorrevex.NumVal scalar) {
        int rows = array.Data.m_rows;
        int cols = array.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        OperandFailure failure = OperandFailure.None;
        object other = scalar;
        for (int col = 0; col < cols && failure == OperandFailure.None; col++) {
            for (int row = 0; row < rows; row++) {
                object element = array.GetAt(row, col);
                object value;
                if (element is Lorrevex.NumVal number) {
                    if (other is Lorrevex.NumVal otherNumber) {
                        value = Atan2ScalarsReversed(number, otherNumber);
                    } else if (other is Lorrevex.MatVal otherArray) {
                        value = Atan2VectorScalarReversed(otherArray, number);
                    } else {
                        failure = OperandFailure.PairedWithScalar;
                        break;
                    }
                } else if (element is Lorrevex.MatVal nested) {
                    if (other is Lorrevex.NumVal otherNumber) {
                        value = Atan2ScalarVector(nested, otherNumber);
                    } else if (other is Lorrevex.MatVal otherArray) {
                        value = Atan2VectorsReversed(nested, otherArray);
                    } else {
                        failure = OperandFailure.PairedWithArray;
                        break;
                    }
                } else {
                    failure = OperandFailure.Element;
                    break;
                }
                result.SetAt(row, col, value);
            }
        }
        // The reports use the exchanged numbering, so 2 is reported as 1 and 1 as 2.
        if (failure == OperandFailure.PairedWithScalar) {
            ReportSwappedAtan2Element(SwapArgumentIndex(2ul));
        }
        if (failure == OperandFailure.PairedWithScalar || failure == OperandFailure.PairedWithArray) {
            ReportSwappedAtan2Element(SwapArgumentIndex(2ul));
        }
        if (failure != OperandFailure.None) {
            ReportSwappedAtan2Element(SwapArgumentIndex(1ul));
        }
        return result;
    }

    internal static Lorrevex.MatVal Atan2NestedArrayScalar(Lorrevex.MatVal array, Lorrevex.NumVal scalar) {
        int rows = array.Data.m_rows;
        int cols = array.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        OperandFailure failure = OperandFailure.None;
        object other = scalar;
        for (int col = 0; col < cols && failure == OperandFailure.None; col++) {
            for (int row = 0; row < rows; row++) {
                object element = array.GetAt(row, col);
                object value;
                if (element is Lorrevex.NumVal number) {
                    if (other is Lorrevex.NumVal otherNumber) {
                        value = Atan2Scalars(number, otherNumber);
                    } else if (other is Lorrevex.MatVal otherArray) {
                        value = Atan2ScalarVector(otherArray, number);
                    } else {
                        failure = OperandFailure.PairedWithScalar;
                        break;
                    }
                } else if (element is Lorrevex.MatVal nested) {
                    if (other is Lorrevex.NumVal otherNumber) {
                        value = Atan2VectorScalar(nested, otherNumber);
                    } else if (other is Lorrevex.MatVal otherArray) {
                        value = Atan2Vectors(nested, otherArray);
                    } else {
                        failure = OperandFailure.PairedWithArray;
                        break;
                    }
                } else {
                    failure = OperandFailure.Element;
                    break;
                }
                result.SetAt(row, col, value);
            }
        }
        if (failure == OperandFailure.PairedWithScalar) {
            ReportAtan2Element(KeepArgumentIndex(2ul));
        }
        if (failure == OperandFailure.PairedWithScalar || failure == OperandFailure.PairedWithArray) {
            ReportAtan2Element(KeepArgumentIndex(2ul));
        }
        if (failure != OperandFailure.None) {
            ReportAtan2Element(KeepArgumentIndex(1ul));
        }
        return result;
    }

    internal static void ReportSwappedAtan2Element(ulong argument) {
        RaiseError("must be a scalar or a vector", argument);
    }

    /// <summary>
    /// Same checks as Atan2Vectors, but the result comes from Atan2ArraysReversed.
    /// </summary>
    internal static Lorrevex.MatVal Atan2VectorsReversed(Lorrevex.MatVal first, Lorrevex.MatVal second) {
        if (first.Data.m_cols != 1) {
            RaiseError("must be vector", 1ul);
        }
        if (second.Data.m_cols != 1) {
            RaiseError("must be vector", 2ul);
        }
        if (first.Data.m_rows != second.Data.m_rows) {
            RaiseError("array size mismatch", ulong.MaxValue);
        }
        return Atan2ArraysReversed(first, second);
    }

    internal static Lorrevex.MatVal Atan2VectorScalarReversed(Lorrevex.MatVal vector, Lorrevex.NumVal scalar) {
        if (vector.Data.m_cols != 1) {
            ulong argument = MirrorArgumentIndex(1ul);
            RaiseError("must be vector", argument);
        }
        return Atan2ArrayScalarReversed(vector, scalar);
    }

    /// <summary>
    /// Calls mcatan2 with the operands exchanged, so second supplies y and first supplies x; any
    /// "must be real" report therefore names the operands in that exchanged order.
    /// </summary>
    internal static Lorrevex.NumVal Atan2ScalarsReversed(Lorrevex.NumVal first, Lorrevex.NumVal second) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim secondDim = second.m_dim;
        Lorrevex.Dim firstDim = first.m_dim;
        if (!ReferenceEquals(secondDim, firstDim)) {
            Lorrevex.Dim.Eq(secondDim, firstDim);
        }
        result.m_dim = Lorrevex.Dim.identity;
        mcatan2(ref result.Data, ref second.Data, ref first.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    /// <summary>
    /// Same mapping as SwapArgumentIndex: 1 becomes 2 and 2 becomes 1.
    /// </summary>
    internal static ulong MirrorArgumentIndex(ulong argument) {
        return 3ul - argument;
    }

    /// <summary>
    /// The exchanged counterpart of Atan2Arrays; units are compared as second against first.
    /// </summary>
    internal static Lorrevex.MatVal Atan2ArraysReversed(Lorrevex.MatVal first, Lorrevex.MatVal second) {
        if (!first.HasPtrs && !second.HasPtrs) {
            Lorrevex.Dim secondDim = second.m_dim;
            Lorrevex.Dim firstDim = first.m_dim;
            if (!ReferenceEquals(secondDim, firstDim)) {
                Lorrevex.Dim.Eq(secondDim, firstDim);
            }
            Lorrevex.Dim resultDim = Lorrevex.Dim.identity;
            Lorrevex.MatVal result;
            if (first.m_iarr == null) {
                result = second.m_iarr == null ? Atan2RealRealMatricesSwapped(first, second) : Atan2RealComplexMatricesSwapped(first, second);
            } else {
                result = second.m_iarr == null ? Atan2ComplexRealMatricesSwapped(first, second) : Atan2ComplexComplexMatricesSwapped(first, second);
            }
            result.m_dim = resultDim;
            return result;
        }
        return Atan2NestedArraysReversed(first, second);
    }

    internal static Lorrevex.MatVal Atan2ArrayScalarReversed(Lorrevex.MatVal array, Lorrevex.NumVal scalar) {
        if (array.HasPtrs) {
            return Atan2NestedArrayScalarReversed(array, scalar);
        }
        Lorrevex.Dim scalarDim = scalar.m_dim;
        Lorrevex.Dim arrayDim = array.m_dim;
        if (!ReferenceEquals(arrayDim, scalarDim)) {
            Lorrevex.Dim.Eq(arrayDim, scalarDim);
        }
        Lorrevex.Dim resultDim = Lorrevex.Dim.identity;
        Lorrevex.MatVal result;
        if (array.m_iarr == null) {
            result = scalar.Data.ip == 0d ? Atan2RealMatrixRealScalar(array, ref scalar.Data) : Atan2RealMatrixComplexScalarSwapped(array, ref scalar.Data);
        } else {
            result = Atan2ComplexMatrixScalarSwapped(array, ref scalar.Data);
        }
        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// Mirrors Atan2NestedArrays with the reversed helpers, and shape faults are reported under the
    /// exchanged numbering.
    /// </summary>
    internal static Lorrevex.MatVal Atan2NestedArraysReversed(Lorrevex.MatVal first, Lorrevex.MatVal second) {
        int rows = first.Data.m_rows;
        int cols = first.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        OperandFailure failure = OperandFailure.None;
        for (int col = 0; col < cols && failure == OperandFailure.None; col++) {
            for (int row = 0; row < rows; row++) {
                object secondElement = second.GetAt(row, col);
                object firstElement = first.GetAt(row, col);
                object value;
                if (firstElement is Lorrevex.NumVal firstNumber) {
                    if (secondElement is Lorrevex.NumVal secondNumber) {
                        value = Atan2ScalarsReversed(firstNumber, secondNumber);
                    } else if (secondElement is Lorrevex.MatVal secondArray) {
                        value = Atan2VectorScalarReversed(secondArray, firstNumber);
                    } else {
                        failure = OperandFailure.PairedWithScalar;
                        break;
                    }
                } else if (firstElement is Lorrevex.MatVal firstArray) {
                    if (secondElement is Lorrevex.NumVal secondNumber) {
                        value = Atan2ScalarVector(firstArray, secondNumber);
                    } else if (secondElement is Lorrevex.MatVal secondArray) {
                        value = Atan2VectorsReversed(firstArray, secondArray);
                    } else {
                        failure = OperandFailure.PairedWithArray;
                        break;
                    }
                } else {
                    failure = OperandFailure.Element;
                    break;
                }
                result.SetAt(row, col, value);
            }
        }
        if (failure == OperandFailure.PairedWithScalar) {
            ReportSwappedAtan2Element(SwapArgumentIndex(2ul));
        }
        if (failure == OperandFailure.PairedWithScalar || failure == OperandFailure.PairedWithArray) {
            ReportSwappedAtan2Element(SwapArgumentIndex(2ul));
        }
        if (failure != OperandFailure.None) {
            ReportSwappedAtan2Element(SwapArgumentIndex(1ul));
        }
        return result;
    }

    /// <summary>
    /// Combines reversed and inner helpers per element; the reports use MirrorArgumentIndex, so
    /// argument 2 is reported as 1 and argument 1 as 2.
    /// </summary>
    internal static Lorrevex.MatVal Atan2NestedArrayScalarReversed(Lorrevex.MatVal array, Lorrevex.NumVal scalar) {
        int rows = array.Data.m_rows;
        int cols = array.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        OperandFailure failure = OperandFailure.None;
        object other = scalar;
        for (int col = 0; col < cols && failure == OperandFailure.None; col++) {
            for (int row = 0; row < rows; row++) {
                object element = array.GetAt(row, col);
                object value;
                if (element is Lorrevex.NumVal number) {
                    if (other is Lorrevex.NumVal otherNumber) {
                        value = Atan2ScalarsInner(number, otherNumber);
                    } else if (other is Lorrevex.MatVal otherArray) {
                        value = Atan2ScalarVector(otherArray, number);
                    } else {
                        failure = OperandFailure.PairedWithScalar;
                        break;
                    }
                } else if (element is Lorrevex.MatVal nested) {
                    if (other is Lorrevex.NumVal otherNumber) {
                        value = Atan2VectorScalarReversed(nested, otherNumber);
                    } else if (other is Lorrevex.MatVal otherArray) {
                        value = Atan2VectorsInner(nested, otherArray);
                    } else {
                        failure = OperandFailure.PairedWithArray;
                        break;
                    }
                } else {
                    failure = OperandFailure.Element;
                    break;
                }
                result.SetAt(row, col, value);
            }
        }
        if (failure == OperandFailure.PairedWithScalar) {
            ReportInnerAtan2Element(MirrorArgumentIndex(2ul));
        }
        if (failure == OperandFailure.PairedWithScalar || failure == OperandFailure.PairedWithArray) {
            ReportInnerAtan2Element(MirrorArgumentIndex(2ul));
        }
        if (failure != OperandFailure.None) {
            ReportInnerAtan2Element(MirrorArgumentIndex(1ul));
        }
        return result;
    }

    internal static void ReportInnerAtan2Element(ulong argument) {
        RaiseError("must be a scalar or a vector", argument);
    }

    /// <summary>
    /// Same shape checks as Atan2Vectors; the bulk work is then handed to kf.
    /// </summary>
    internal static Lorrevex.MatVal Atan2VectorsInner(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            RaiseError("must be vector", 1ul);
        }
        if (right.Data.m_cols != 1) {
            RaiseError("must be vector", 2ul);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            RaiseError("array size mismatch", ulong.MaxValue);
        }
        return UnitlessMatrixMatrix(left, right);
    }

    /// <summary>
    /// Non-exchanged order: left supplies y and right supplies x. Units must agree, and the result
    /// is dimensionless.
    /// </summary>
    internal static Lorrevex.NumVal Atan2ScalarsInner(Lorrevex.NumVal left, Lorrevex.NumVal right) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim rightDim = right.m_dim;
        Lorrevex.Dim leftDim = left.m_dim;
        if (!ReferenceEquals(leftDim, rightDim)) {
            Lorrevex.Dim.Eq(leftDim, rightDim);
        }
        result.m_dim = Lorrevex.Dim.identity;
        mcatan2(ref result.Data, ref left.Data, ref right.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
}
