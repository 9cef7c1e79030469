internal partial class Module1 {
#if false // another copy of RaiseError(string, ulong); the one built is in Module1.cs
    /// <summary>
    /// Marshals the message to an ANSI buffer for bp. The buffer is freed in finally, so it is
    /// released even when bp throws, which is how the errors raised here unwind.
    /// </summary>
    private static unsafe void RaiseError(string message, ulong argument) {
        global::System.IntPtr text = global::System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(message);
        try {
            bp((sbyte*) text, argument);
        }

        finally {
            global::System.Runtime.InteropServices.Marshal.FreeHGlobal(text);
        }
    }
#endif

    /// <summary>
    /// Element-wise dispatch over two matrices. It uses the flat kernels when neither operand holds
    /// nested elements, and otherwise works per element. The result is always unitless.
    /// </summary>
    internal static Lorrevex.MatVal UnitlessMatrixMatrix(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if ((!a.HasPtrs && !b.HasPtrs)) {
            Lorrevex.MatVal result;
            Lorrevex.Dim leftDim;
            Lorrevex.Dim rightDim;
            rightDim = b.m_dim;
            leftDim = a.m_dim;
            // The reference check skips the unit comparison when both operands share the same Dim
            // object. Dim.Eq is called only for its check, and its return value is ignored.
            if ((leftDim != rightDim)) {
                Lorrevex.Dim.Eq(leftDim, rightDim);
            }

            Lorrevex.Dim dim = Lorrevex.Dim.identity;
            // A null m_iarr marks a purely real matrix. Each real/complex pairing has its own
            // kernel.
            if ((a.m_iarr == null)) {
                if ((b.m_iarr == null)) {
                    result = Atan2RealRealMatrices(a, b);
                }

                else {
                    result = Atan2RealComplexMatricesSwappedInner(a, b);
                }

            }

            else {
                if ((b.m_iarr == null)) {
                    result = Atan2ComplexRealMatricesSwappedInner(a, b);
                }

                else {
                    result = Atan2ComplexComplexMatricesSwappedInner(a, b);
                }

            }

            result.m_dim = dim;
            return result;
        }

        return UnitlessNestedMatrixMatrix(a, b);
    }

    /// <summary>
    /// Walks nested matrices in column-major order. Each cell may hold a scalar or a vector, and
    /// the pair is sent to the matching scalar/vector routine. If a cell holds anything else, the
    /// error names the offending argument (1 or 2). The partly filled result is returned only in
    /// case the error handler does not throw.
    /// </summary>
    internal static Lorrevex.MatVal UnitlessNestedMatrixMatrix(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; (col < cols); col = (col + 1)) {
            for (int row = 0; (row < rows); row = (row + 1)) {
                // b is read before a. Keep this order if a read can raise, so the same error is
                // reported first.
                object right = b.GetAt(row, col);
                object left = a.GetAt(row, col);
                object element;
                Lorrevex.NumVal leftNum = (left as Lorrevex.NumVal);
                if ((leftNum is not null)) {
                    Lorrevex.NumVal rightNum = (right as Lorrevex.NumVal);
                    if ((rightNum is not null)) {
                        element = Atan2ScalarsInner(leftNum, rightNum);
                    }

                    else {
                        Lorrevex.MatVal rightMat = (right as Lorrevex.MatVal);
                        if ((rightMat is null)) {
                            ReportInnerAtan2Element(MirrorArgumentIndex(2ul));
                            return result;
                        }

                        element = Atan2ScalarVector(rightMat, leftNum);
                    }

                }

                else {
                    Lorrevex.MatVal leftMat = (left as Lorrevex.MatVal);
                    if ((leftMat is null)) {
                        ReportInnerAtan2Element(MirrorArgumentIndex(1ul));
                        return result;
                    }

                    Lorrevex.NumVal rightNum = (right as Lorrevex.NumVal);
                    if ((rightNum is not null)) {
                        element = Atan2VectorScalarReversed(leftMat, rightNum);
                    }

                    else {
                        Lorrevex.MatVal rightMat = (right as Lorrevex.MatVal);
                        if ((rightMat is null)) {
                            ReportInnerAtan2Element(MirrorArgumentIndex(2ul));
                            return result;
                        }

                        element = Atan2VectorsInner(leftMat, rightMat);
                    }

                }

                result.SetAt(row, col, element);
            }

        }

        return result;
    }

    /// <summary>
    /// Computes atanh(z) = ½·[ln(1+z) − ln(1−z)] for a complex z, writing into res. On the real
    /// axis the result is real for |re| &lt; 1, gets an imaginary part of ∓π/2 for |re| &gt; 1, and
    /// the points ±1 raise a singularity error.
    /// </summary>
    internal static void mcatanh(ref Lorrevex.num_val res, ref Lorrevex.num_val a) {
        double re = a.rp;
        double im = a.ip;
        double resultRe;
        double resultIm;
        if ((im == 0d)) {
            // Magnitudes at or beyond 1e153 skip the log formula. Such inputs fall through to the
            // same ∓π/2 branch as the singular points, with a real part of 0.
            bool inRange = ((-1e+153d < re) && (re < 1e+153d));
            if ((inRange && (re != 1d) && (re != -1d))) {
                // Taking the absolute values lets one formula serve both sides of ±1. For example,
                // re = 3 gives ½(ln 4 − ln 2) = ½ ln 2 ≈ 0.3466.
                resultRe = ((global::System.Math.Log(global::System.Math.Abs((re + 1d))) - global::System.Math.Log(global::System.Math.Abs((re - 1d)))) * 5e-1d);
                // Outside (−1, 1), ln(1 − re) is the log of a negative number. It adds an
                // imaginary part of π/2, with its sign set by the sign of re. For example, re = 3
                // gives an imaginary part of −π/2.
                if (((re > 1d) || (re < -1d))) {
                    double outerSign;
                    // re cannot be 0 here, since this branch needs |re| > 1. This check only
                    // mirrors the sign helper used in the branch below.
                    if ((re == 0d)) {
                        outerSign = 1d;
                    }

                    else {
                        outerSign = ((re >= 0d) ? 1d : -1d);
                    }

                    resultIm = ((-outerSign) * 1.5707963267948966d);
                }

                else {
                    resultIm = 0d;
                }

            }

            else {
                // Only an exact ±1 inside the range is reported as a singularity. Out-of-range
                // magnitudes return the limiting value without an error.
                if (inRange) {
                    // The argument index ulong.MaxValue is used wherever an error names no single
                    // argument.
                    RaiseError("singularity", ulong.MaxValue);
                }

                resultRe = 0d;
                double sign;
                // re is never 0 here either, because it is ±1 or beyond ±1e153. For example, re =
                // 1 gives −π/2 and re = −1 gives +π/2.
                if ((re == 0d)) {
                    sign = 1d;
                }

                else {
                    sign = ((re >= 0d) ? 1d : -1d);
                }

                resultIm = ((-sign) * 1.5707963267948966d);
            }

        }

        else {
            // On the imaginary axis, atanh(i·y) = i·atan(y), so no logs are needed.
            if ((re == 0d)) {
                resultRe = 0d;
                resultIm = global::System.Math.Atan(im);
            }

            else {
                double absRe = global::System.Math.Abs(re);
                double rePlusOne;
                // Below 1e153 the squares cannot overflow, because (1e153)² = 1e306 is still under
                // the double maximum. So ln|1+z|² − ln|1−z|² is computed directly.
                if (((!(absRe > 1e+153d)) && (!(global::System.Math.Abs(im) > 1e+153d)))) {
                    rePlusOne = (re + 1d);
                    double imSquared = (im * im);
                    double reMinusOne = (re - 1d);
                    resultRe = (global::System.Math.Log(((rePlusOne * rePlusOne) + imSquared)) - global::System.Math.Log(((reMinusOne * reMinusOne) + imSquared)));
                }

                else {
                    // For larger inputs, both moduli are divided by the larger of |re| and |im|
                    // before squaring. The common factor cancels in the log difference, so the
                    // squares stay finite. In this branch |re| is the larger one.
                    if ((absRe > global::System.Math.Abs(im))) {
                        rePlusOne = (re + 1d);
                        double scaledPlus = (rePlusOne / re);
                        double scaledIm = (im / re);
                        double scaledMinus = ((re - 1d) / re);
                        double scaledImSquared = (scaledIm * scaledIm);
                        resultRe = (global::System.Math.Log(((scaledPlus * scaledPlus) + scaledImSquared)) - global::System.Math.Log(((scaledMinus * scaledMinus) + scaledImSquared)));
                    }

                    else {
                        // Here |im| is the larger one. After dividing by im, the im²/im² term is
                        // exactly 1.
                        rePlusOne = (re + 1d);
                        double scaledPlus = (rePlusOne / im);
                        double scaledMinus = ((re - 1d) / im);
                        resultRe = (global::System.Math.Log(((scaledPlus * scaledPlus) + 1d)) - global::System.Math.Log(((scaledMinus * scaledMinus) + 1d)));
                    }

                }

                // The squared moduli give ln|·|², so a factor of ¼ here matches the ½ in the
                // real-axis formula.
                resultRe = (resultRe * 2.5e-1d);
                // The imaginary part is ½[arg(1+z) − arg(1−z)]. arg(1−z) = atan2(−im, 1−re) =
                // −atan2(im, 1−re), so both halves are added. This assumes RealAtan2 takes its arguments
                // in atan2 order (y, x).
                double lowerAngle = (RealAtan2(im, (1d - re)) * 5e-1d);
                resultIm = ((RealAtan2(im, rePlusOne) * 5e-1d) + lowerAngle);
            }

        }

        res.rp = resultRe;
        res.ip = resultIm;
    }

    internal static void AtanhNotScalarOrVector() {
        RaiseError("must be a scalar or a vector", 1ul);
    }

    /// <summary>
    /// A vector here means exactly one column. Any row count passes, including zero.
    /// </summary>
    internal static Lorrevex.MatVal AtanhVector(Lorrevex.MatVal mx) {
        if ((mx.Data.m_cols != 1)) {
            RaiseError("must be vector", 1ul);
        }

        return AtanhMatrix(mx);
    }

    /// <summary>
    /// Units are kept as is when the input is dimensionless. Otherwise the result's unit comes from
    /// Dim.Id on the source unit, with argument index 1.
    /// </summary>
    internal static Lorrevex.NumVal AtanhScalar(Lorrevex.NumVal a) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim sourceDim = a.m_dim;
        Lorrevex.Dim dim;
        if ((sourceDim == Dim.identity)) {
            dim = sourceDim;
        }

        else {
            dim = Lorrevex.Dim.Id(sourceDim, 1u);
        }

        result.m_dim = dim;
        mcatanh(ref result.Data, ref a.Data);
        ref readonly Lorrevex.num_val value = ref result.Data;
        // An infinite result in either component is reported as a floating-point error rather than
        // returned.
        if ((global::System.Double.IsInfinity(value.ip) || global::System.Double.IsInfinity(value.rp))) {
            global::Mpl.Run.AppException.Raise("floating point error");
        }

        return result;
    }

    /// <summary>
    /// Nested matrices go cell by cell. Flat ones pick the real or complex kernel from whether
    /// m_iarr is null.
    /// </summary>
    internal static Lorrevex.MatVal AtanhMatrix(Lorrevex.MatVal mx) {
        if (mx.HasPtrs) {
            return AtanhNestedMatrix(mx);
        }

        Lorrevex.MatVal result;
        Lorrevex.Dim sourceDim = mx.m_dim;
        Lorrevex.Dim dim;
        if ((sourceDim == Dim.identity)) {
            dim = sourceDim;
        }

        else {
            dim = Lorrevex.Dim.Id(sourceDim, 1u);
        }

        if ((mx.m_iarr == null)) {
            result = AtanhRealArray(mx);
        }

        else {
            result = AtanhComplexArray(mx);
        }

        result.m_dim = dim;
        return result;
    }

    internal static Lorrevex.MatVal AtanhNestedMatrix(Lorrevex.MatVal x) {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; (col < cols); col = (col + 1)) {
            for (int row = 0; (row < rows); row = (row + 1)) {
                object item = x.GetAt(row, col);
                object element;
                Lorrevex.NumVal number = (item as Lorrevex.NumVal);
                if ((number is not null)) {
                    element = AtanhScalar(number);
                }

                else {
                    Lorrevex.MatVal matrix = (item as Lorrevex.MatVal);
                    if ((matrix is null)) {
                        AtanhNotScalarOrVector();
                        return result;
                    }

                    element = AtanhVector(matrix);
                }

                result.SetAt(row, col, element);
            }

        }

        return result;
    }

    /// <summary>
    /// Flat kernel over a strided, column-major view. The view starts at m_offset, and m_anr is the
    /// stored column height. After each column of `rows` elements, the loop skips m_anr − rows
    /// slots. For example, a 2×2 view of storage with m_anr = 3 reads offsets 0, 1, 3, 4.
    /// </summary>
    internal static Lorrevex.MatVal AtanhComplexArray(Lorrevex.MatVal x) {
        int rows = x.Data.m_rows;
        int count = (x.Data.m_cols * rows);
        double[] imaginary;
        double[] real = new double[count];
        imaginary = null;
        // An empty matrix returns a zero-length real array, and the loop is skipped.
        if ((count != 0)) {
            double[] sourceReal = x.m_rarr;
            double[] sourceImaginary = x.m_iarr;
            int index = 0;
            int columnEnd = rows;
            int offset = x.m_offset;
            Lorrevex.num_val value = default(Lorrevex.num_val);
            Lorrevex.num_val converted = default(Lorrevex.num_val);
            while (true) {
                value.rp = sourceReal[offset];
                double sourceIm = sourceImaginary[offset];
                offset = (offset + 1);
                value.ip = sourceIm;
                mcatanh(ref converted, ref value);
                if ((global::System.Double.IsInfinity(converted.ip) || global::System.Double.IsInfinity(converted.rp))) {
                    global::Mpl.Run.AppException.Raise("floating point error");
                }

                real[index] = converted.rp;
                double im = converted.ip;
                // The imaginary array is allocated only when some result has a nonzero imaginary
                // part. A null array keeps the result marked as real.
                if ((im != 0d)) {
                    if ((imaginary == null)) {
                        imaginary = new double[count];
                    }

                    imaginary[index] = im;
                }

                index = (index + 1);
                if ((index >= columnEnd)) {
                    if ((index >= count)) {
                        break;
                    }

                    columnEnd = (columnEnd + rows);
                    offset = (offset + (x.Data.m_anr - rows));
                }

            }

        }

        // The column count is taken from the source, so this also holds when rows is 0.
        return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
    }

    /// <summary>
    /// The same strided walk as the complex kernel. Real inputs outside [−1, 1] still give complex
    /// results, so an imaginary array may be created here too.
    /// </summary>
    internal static Lorrevex.MatVal AtanhRealArray(Lorrevex.MatVal x) {
        int rows = x.Data.m_rows;
        int count = (x.Data.m_cols * rows);
        double[] imaginary;
        double[] real = new double[count];
        imaginary = null;
        if ((count != 0)) {
            double[] sourceReal = x.m_rarr;
            int index = 0;
            int columnEnd = rows;
            int offset = x.m_offset;
            Lorrevex.num_val value = default(Lorrevex.num_val);
            Lorrevex.num_val converted = default(Lorrevex.num_val);
            value.ip = 0d;
            while (true) {
                double sourceRe = sourceReal[offset];
                offset = (offset + 1);
                value.rp = sourceRe;
                mcatanh(ref converted, ref value);
                if ((global::System.Double.IsInfinity(converted.ip) || global::System.Double.IsInfinity(converted.rp))) {
                    global::Mpl.Run.AppException.Raise("floating point error");
                }

                real[index] = converted.rp;
                double im = converted.ip;
                if ((im != 0d)) {
                    if ((imaginary == null)) {
                        imaginary = new double[count];
                    }

                    imaginary[index] = im;
                }

                index = (index + 1);
                if ((index >= columnEnd)) {
                    if ((index >= count)) {
                        break;
                    }

                    columnEnd = (columnEnd + rows);
                    offset = (offset + (x.Data.m_anr - rows));
                }

            }

        }

        return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
    }

    /// <summary>
    /// A ceiling that tolerates rounding noise. If r lies within one ulp-scale (|r|·2⁻⁵² ≈
    /// |r|·2.22e−16) of the integer above or below the plain ceiling, that integer is used instead.
    /// </summary>
    internal static double mcceilFuzzy(double r) {
        double ceiling = global::System.Math.Ceiling(r);
        double result;
        double above = (ceiling + 1d);
        // The tolerance grows with |r|. For |r| < 1 it is below 2.22e−16, so at most the usual
        // ceiling applies near zero.
        double tolerance = (global::System.Math.Abs(r) * 2.220446049250313e-16);
        if ((global::System.Math.Abs((above - r)) < tolerance)) {
            ceiling = above;
        }

        else {
            double below = (ceiling - 1d);
            if ((global::System.Math.Abs((below - r)) < tolerance)) {
                ceiling = below;
            }

        }

        // A result of −0.0 (for example, ceiling of −0.5) is normalized to +0.0.
        if ((ceiling == 0d)) {
            result = 0d;
        }

        else {
            result = ceiling;
        }

        return result;
    }

    /// <summary>
    /// The ceiling is applied to each part independently. The complex value is treated as a pair of
    /// reals.
    /// </summary>
    internal static void mcceilStrict(ref Lorrevex.num_val res, ref Lorrevex.num_val a) {
        res.rp = global::System.Math.Ceiling(a.rp);
        res.ip = global::System.Math.Ceiling(a.ip);
    }

    internal static void mcceilFuzzy(ref Lorrevex.num_val res, ref Lorrevex.num_val a) {
        res.rp = mcceilFuzzy(a.rp);
        res.ip = mcceilFuzzy(a.ip);
    }

    /// <summary>
    /// Ceiling to a multiple of a step: ceil(x, s) = −floor(−x, s). The step must be real and
    /// nonzero, and violations are reported against argument 2.
    /// </summary>
    internal static void mcCeilStrict(ref Lorrevex.num_val res, ref Lorrevex.num_val a, ref Lorrevex.num_val b) {
        if ((b.ip != 0d)) {
            RaiseError("must be real", 2ul);
        }

        double step = b.rp;
        if ((step == 0d)) {
            RaiseError("must be nonzero", 2ul);
        }

        double real = a.rp;
        res.rp = (-mcFloor(-real, step));
        // The imaginary part uses the same real step. For example, a = 2.3+1.1i with s = 0.5 gives
        // 2.5+1.5i.
        double imaginaryStep = b.rp;
        double imaginary = a.ip;
        res.ip = (-mcFloor(-imaginary, imaginaryStep));
    }

    /// <summary>
    /// The same as mcCeilStrict, but it goes through the tolerant floor.
    /// </summary>
    internal static void mcCeilFuzzy(ref Lorrevex.num_val res, ref Lorrevex.num_val a, ref Lorrevex.num_val b) {
        if ((b.ip != 0d)) {
            RaiseError("must be real", 2ul);
        }

        double step = b.rp;
        if ((step == 0d)) {
            RaiseError("must be nonzero", 2ul);
        }

        double real = a.rp;
        res.rp = (-mcFloorFuzzy(-real, step));
        double imaginaryStep = b.rp;
        double imaginary = a.ip;
        res.ip = (-mcFloorFuzzy(-imaginary, imaginaryStep));
    }

    internal static void CeilFuzzyNotScalarOrVector(ulong i) {
        RaiseError("must be a scalar or a vector", i);
    }

    /// <summary>
    /// Identity mapping for argument indices when the operands are in their natural order.
    /// </summary>
    internal static ulong CeilFuzzyArgumentIndex(ulong i) {
        return i;
    }

    internal static void CeilFuzzyNotScalarOrVectorFirst() {
        RaiseError("must be a scalar or a vector", 1ul);
    }

    internal static void CeilNotScalarOrVector(ulong i) {
        RaiseError("must be a scalar or a vector", i);
    }

    internal static ulong CeilArgumentIndex(ulong i) {
        return i;
    }

    internal static void CeilNotScalarOrVectorFirst() {
        RaiseError("must be a scalar or a vector", 1ul);
    }

    /// <summary>
    /// Both operands must be single-column and have equal row counts. A length mismatch names no
    /// single argument.
    /// </summary>
    internal static Lorrevex.MatVal CeilFuzzyVectorVector(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if ((a.Data.m_cols != 1)) {
            RaiseError("must be vector", 1ul);
        }

        if ((b.Data.m_cols != 1)) {
            RaiseError("must be vector", 2ul);
        }

        if ((a.Data.m_rows != b.Data.m_rows)) {
            RaiseError("array size mismatch", ulong.MaxValue);
        }

        return CeilFuzzyMatrixMatrix(a, b);
    }

    /// <summary>
    /// The vector travels first here, but it is the user's second argument, so the error index is
    /// swapped.
    /// </summary>
    internal static Lorrevex.MatVal CeilFuzzyScalarVector(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        if ((a.Data.m_cols != 1)) {
            ulong argument = CeilFuzzySwappedArgumentIndex(1ul);
            RaiseError("must be vector", argument);
        }

        return CeilFuzzyScalarMatrix(a, b);
    }

    internal static Lorrevex.MatVal CeilFuzzyVectorScalar(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        if ((a.Data.m_cols != 1)) {
            ulong argument = CeilFuzzyArgumentIndex(1ul);
            RaiseError("must be vector", argument);
        }

        return CeilFuzzyMatrixScalar(a, b);
    }

    internal static Lorrevex.NumVal CeilFuzzyScalarScalar(Lorrevex.NumVal a, Lorrevex.NumVal b) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim leftDim;
        Lorrevex.Dim dim;
        Lorrevex.Dim rightDim = b.m_dim;
        leftDim = a.m_dim;
        if ((leftDim == rightDim)) {
            dim = leftDim;
        }

        else {
            dim = Lorrevex.Dim.Eq(leftDim, rightDim);
        }

        result.m_dim = dim;
        mcCeilFuzzy(ref result.Data, ref a.Data, ref b.Data);
        ref readonly Lorrevex.num_val value = ref result.Data;
        if ((global::System.Double.IsInfinity(value.rp) || global::System.Double.IsInfinity(value.ip))) {
            global::Mpl.Run.AppException.Raise("floating point error");
        }

        return result;
    }

    internal static Lorrevex.MatVal CeilFuzzyUnaryVector(Lorrevex.MatVal mx) {
        if ((mx.Data.m_cols != 1)) {
            RaiseError("must be vector", 1ul);
        }

        return CeilFuzzyUnaryMatrix(mx);
    }

    internal static Lorrevex.NumVal CeilFuzzyUnaryScalar(Lorrevex.NumVal a) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim sourceDim = a.m_dim;
        Lorrevex.Dim dim;
        if ((sourceDim == Dim.identity)) {
            dim = sourceDim;
        }

        else {
            dim = Lorrevex.Dim.Id(sourceDim, 1u);
        }

        result.m_dim = dim;
        mcceilFuzzy(ref result.Data, ref a.Data);
        ref readonly Lorrevex.num_val value = ref result.Data;
        if ((global::System.Double.IsInfinity(value.ip) || global::System.Double.IsInfinity(value.rp))) {
            global::Mpl.Run.AppException.Raise("floating point error");
        }

        return result;
    }

    internal static Lorrevex.MatVal CeilVectorVector(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if ((a.Data.m_cols != 1)) {
            RaiseError("must be vector", 1ul);
        }

        if ((b.Data.m_cols != 1)) {
            RaiseError("must be vector", 2ul);
        }

        if ((a.Data.m_rows != b.Data.m_rows)) {
            RaiseError("array size mismatch", ulong.MaxValue);
        }

        return CeilMatrixMatrix(a, b);
    }

    internal static Lorrevex.MatVal CeilScalarVector(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        if ((a.Data.m_cols != 1)) {
            ulong argument = CeilSwappedArgumentIndex(1ul);
            RaiseError("must be vector", argument);
        }

        return CeilScalarMatrix(a, b);
    }

    internal static Lorrevex.MatVal CeilVectorScalar(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        if ((a.Data.m_cols != 1)) {
            ulong argument = CeilArgumentIndex(1ul);
            RaiseError("must be vector", argument);
        }

        return CeilMatrixScalar(a, b);
    }

    /// <summary>
    /// The units of the two operands must match. The result takes that unit, and the
    /// RuntimeOptions.strict_comparisons setting chooses between exact and tolerant ceiling.
    /// </summary>
    internal static Lorrevex.NumVal CeilScalarScalar(Lorrevex.NumVal a, Lorrevex.NumVal b) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim leftDim;
        Lorrevex.Dim dim;
        Lorrevex.Dim rightDim = b.m_dim;
        leftDim = a.m_dim;
        if ((leftDim == rightDim)) {
            dim = leftDim;
        }

        else {
            dim = Lorrevex.Dim.Eq(leftDim, rightDim);
        }

        result.m_dim = dim;
        // This setting is read on every call, so it can change between calls.
        if ((global::Lorrevex.RuntimeOptions.strict_comparisons)) {
            mcCeilStrict(ref result.Data, ref a.Data, ref b.Data);
        }

        else {
            mcCeilFuzzy(ref result.Data, ref a.Data, ref b.Data);
        }

        ref readonly Lorrevex.num_val value = ref result.Data;
        if ((global::System.Double.IsInfinity(value.rp) || global::System.Double.IsInfinity(value.ip))) {
            global::Mpl.Run.AppException.Raise("floating point error");
        }

        return result;
    }

    internal static Lorrevex.MatVal CeilUnaryVector(Lorrevex.MatVal mx) {
        if ((mx.Data.m_cols != 1)) {
            RaiseError("must be vector", 1ul);
        }

        return CeilUnaryMatrix(mx);
    }

    /// <summary>
    /// Unary ceiling, with units handled as in AtanhScalar.
    /// </summary>
    internal static Lorrevex.NumVal CeilUnaryScalar(Lorrevex.NumVal a) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim sourceDim = a.m_dim;
        Lorrevex.Dim dim;
        if ((sourceDim == Dim.identity)) {
            dim = sourceDim;
        }

        else {
            dim = Lorrevex.Dim.Id(sourceDim, 1u);
        }

        result.m_dim = dim;
        if ((global::Lorrevex.RuntimeOptions.strict_comparisons)) {
            mcceilStrict(ref result.Data, ref a.Data);
        }

        else {
            mcceilFuzzy(ref result.Data, ref a.Data);
        }

        ref readonly Lorrevex.num_val value = ref result.Data;
        if ((global::System.Double.IsInfinity(value.ip) || global::System.Double.IsInfinity(value.rp))) {
            global::Mpl.Run.AppException.Raise("floating point error");
        }

        return result;
    }

    /// <summary>
    /// Scalar/vector callers pass the operands swapped. This maps a position back to the user's
    /// argument number: 1 becomes 2 and 2 becomes 1.
    /// </summary>
    internal static ulong CeilSwappedArgumentIndex(ulong i) {
        return (3ul - i);
    }

    internal static ulong CeilFuzzySwappedArgumentIndex(ulong i) {
        return (3ul - i);
    }

    internal static Lorrevex.MatVal CeilFuzzyMatrixMatrix(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if ((!a.HasPtrs && !b.HasPtrs)) {
            Lorrevex.MatVal result;
            Lorrevex.Dim leftDim;
            Lorrevex.Dim dim;
            Lorrevex.Dim rightDim = b.m_dim;
            leftDim = a.m_dim;
            if ((leftDim == rightDim)) {
                dim = leftDim;
            }

            else {
                dim = Lorrevex.Dim.Eq(leftDim, rightDim);
            }

            if ((a.m_iarr == null)) {
                if ((b.m_iarr == null)) {
                    result = CeilFuzzyRealRealMatrices(a, b);
                }

                else {
                    result = CeilFuzzyRealComplexMatrices(a, b);
                }

            }

            else {
                if ((b.m_iarr == null)) {
                    result = CeilFuzzyComplexRealMatrices(a, b);
                }

                else {
                    result = CeilFuzzyComplexComplexMatrices(a, b);
                }

            }

            result.m_dim = dim;
            return result;
        }

        return CeilFuzzyNestedMatrixMatrix(a, b);
    }

    internal static Lorrevex.MatVal CeilFuzzyScalarMatrix(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        if ((a.HasPtrs)) {
            return CeilFuzzyNestedScalarMatrix(a, b);
        }

        Lorrevex.MatVal result;
        Lorrevex.Dim scalarDim = b.m_dim;
        Lorrevex.Dim dim;
        Lorrevex.Dim matrixDim = a.m_dim;
        if ((scalarDim == matrixDim)) {
            dim = scalarDim;
        }

        else {
            dim = Lorrevex.Dim.Eq(scalarDim, matrixDim);
        }

        if ((a.m_iarr == null)) {
            // A scalar with a zero imaginary part uses the real-only kernel, so a real matrix is
            // not widened.
            if ((b.Data.ip == 0d)) {
                result = CeilFuzzyRealScalarRealMatrix(a, ref b.Data);
            }

            else {
                result = CeilFuzzyComplexScalarRealMatrix(a, ref b.Data);
            }

        }

        else {
            result = CeilFuzzyScalarComplexMatrix(a, ref b.Data);
        }

        result.m_dim = dim;
        return result;
    }

    internal static Lorrevex.MatVal CeilFuzzyMatrixScalar(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        if ((a.HasPtrs)) {
            return CeilFuzzyNestedMatrixScalar(a, b);
        }

        Lorrevex.MatVal result;
        Lorrevex.Dim matrixDim;
        Lorrevex.Dim dim;
        Lorrevex.Dim scalarDim = b.m_dim;
        matrixDim = a.m_dim;
        if ((matrixDim == scalarDim)) {
            dim = matrixDim;
        }

        else {
            dim = Lorrevex.Dim.Eq(matrixDim, scalarDim);
        }

        if ((a.m_iarr == null)) {
            if ((b.Data.ip == 0d)) {
                result = CeilFuzzyRealMatrixRealScalar(a, ref b.Data);
            }

            else {
                result = CeilFuzzyRealMatrixComplexScalar(a, ref b.Data);
            }

        }

        else {
            result = CeilFuzzyComplexMatrixScalar(a, ref b.Data);
        }

        result.m_dim = dim;
        return result;
    }

    internal static Lorrevex.MatVal CeilFuzzyUnaryMatrix(Lorrevex.MatVal mx) {
        if ((mx.HasPtrs)) {
            return CeilFuzzyUnaryNestedMatrix(mx);
        }

        Lorrevex.MatVal result;
        Lorrevex.Dim sourceDim = mx.m_dim;
        Lorrevex.Dim dim;
        if ((sourceDim == Dim.identity)) {
            dim = sourceDim;
        }

        else {
            dim = Lorrevex.Dim.Id(sourceDim, 1u);
        }

        if ((mx.m_iarr == null)) {
            result = CeilFuzzyUnaryRealMatrix(mx);
        }

        else {
            result = CeilFuzzyUnaryComplexMatrix(mx);
        }

        result.m_dim = dim;
        return result;
    }

    internal static Lorrevex.MatVal CeilMatrixMatrix(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if ((!a.HasPtrs && !b.HasPtrs)) {
            Lorrevex.MatVal result;
            Lorrevex.Dim leftDim;
            Lorrevex.Dim dim;
            Lorrevex.Dim rightDim = b.m_dim;
            leftDim = a.m_dim;
            if ((leftDim == rightDim)) {
                dim = leftDim;
            }

            else {
                dim = Lorrevex.Dim.Eq(leftDim, rightDim);
            }

            if ((a.m_iarr == null)) {
                if ((b.m_iarr == null)) {
                    result = CeilRealRealMatrices(a, b);
                }

                else {
                    result = CeilRealComplexMatrices(a, b);
                }

            }

            else {
                if ((b.m_iarr == null)) {
                    result = CeilComplexRealMatrices(a, b);
                }

                else {
                    result = CeilComplexComplexMatrices(a, b);
                }

            }

            result.m_dim = dim;
            return result;
        }

        return NestedBinaryB(a, b);
    }

    internal static Lorrevex.MatVal CeilScalarMatrix(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        if ((a.HasPtrs)) {
            return CeilNestedScalarMatrix(a, b);
        }

        Lorrevex.MatVal result;
        Lorrevex.Dim scalarDim = b.m_dim;
        Lorrevex.Dim dim;
        Lorrevex.Dim matrixDim = a.m_dim;
        if ((scalarDim == matrixDim)) {
            dim = scalarDim;
        }

        else {
            dim = Lorrevex.Dim.Eq(scalarDim, matrixDim);
        }

        if ((a.m_iarr == null)) {
            if ((b.Data.ip == 0d)) {
                result = CeilRealScalarRealMatrix(a, ref b.Data);
            }

            else {
                result = CeilComplexScalarRealMatrix(a, ref b.Data);
            }

        }

        else {
            result = CeilScalarComplexMatrix(a, ref b.Data);
        }

        result.m_dim = dim;
        return result;
    }

    internal static Lorrevex.MatVal CeilMatrixScalar(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        if ((a.HasPtrs)) {
            return CeilNestedMatrixScalar(a, b);
        }

        Lorrevex.MatVal result;
        Lorrevex.Dim matrixDim;
        Lorrevex.Dim dim;
        Lorrevex.Dim scalarDim = b.m_dim;
        matrixDim = a.m_dim;
        if ((matrixDim == scalarDim)) {
            dim = matrixDim;
        }

        else {
            dim = Lorrevex.Dim.Eq(matrixDim, scalarDim);
        }

        if ((a.m_iarr == null)) {
            if ((b.Data.ip == 0d)) {
                result = CeilRealMatrixRealScalar(a, ref b.Data);
            }

            else {
                result = CeilRealMatrixComplexScalar(a, ref b.Data);
            }

        }

        else {
            result = CeilComplexMatrixScalar(a, ref b.Data);
        }

        result.m_dim = dim;
        return result;
    }

    internal static Lorrevex.MatVal CeilUnaryMatrix(Lorrevex.MatVal mx) {
        if ((mx.HasPtrs)) {
            return CeilUnaryNestedMatrix(mx);
        }

        Lorrevex.MatVal result;
        Lorrevex.Dim sourceDim = mx.m_dim;
        Lorrevex.Dim dim;
        if ((sourceDim == Dim.identity)) {
            dim = sourceDim;
        }

        else {
            dim = Lorrevex.Dim.Id(sourceDim, 1u);
        }

        if ((mx.m_iarr == null)) {
            result = CeilUnaryRealMatrix(mx);
        }

        else {
            result = CeilUnaryComplexMatrix(mx);
        }

        result.m_dim = dim;
        return result;
    }

    /// <summary>
    /// The same per-cell dispatch as UnitlessNestedMatrixMatrix, but for tolerant ceiling. It
    /// assumes b has at least a's shape. Cells are read by a's row and column counts.
    /// </summary>
    internal static Lorrevex.MatVal CeilFuzzyNestedMatrixMatrix(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; (col < cols); col = (col + 1)) {
            for (int row = 0; (row < rows); row = (row + 1)) {
                object right = b.GetAt(row, col);
                object left = a.GetAt(row, col);
                object element;
                Lorrevex.NumVal leftNum = (left as Lorrevex.NumVal);
                if ((leftNum is not null)) {
                    Lorrevex.NumVal rightNum = (right as Lorrevex.NumVal);
                    if ((rightNum is not null)) {
                        element = CeilFuzzyScalarScalar(leftNum, rightNum);
                    }

                    else {
                        Lorrevex.MatVal rightMat = (right as Lorrevex.MatVal);
                        if ((rightMat is null)) {
                            CeilFuzzyNotScalarOrVector(CeilFuzzyArgumentIndex(2ul));
                            return result;
                        }

                        element = CeilFuzzyScalarVector(rightMat, leftNum);
                    }

                }

                else {
                    Lorrevex.MatVal leftMat = (left as Lorrevex.MatVal);
                    if ((leftMat is null)) {
                        CeilFuzzyNotScalarOrVector(CeilFuzzyArgumentIndex(1ul));
                        return result;
                    }

                    Lorrevex.NumVal rightNum = (right as Lorrevex.NumVal);
                    if ((rightNum is not null)) {
                        element = CeilFuzzyVectorScalar(leftMat, rightNum);
                    }

                    else {
                        Lorrevex.MatVal rightMat = (right as Lorrevex.MatVal);
                        if ((rightMat is null)) {
                            CeilFuzzyNotScalarOrVector(CeilFuzzyArgumentIndex(2ul));
                            return result;
                        }

                        element = CeilFuzzyVectorVector(leftMat, rightMat);
                    }

                }

                result.SetAt(row, col, element);
            }

        }

        return result;
    }

    /// <summary>
    /// The scalar is not nested, so only the cell decides the route. The scalar is always a NumVal
    /// here, which means the MatVal branches on it are never taken.
    /// </summary>
    internal static Lorrevex.MatVal CeilFuzzyNestedScalarMatrix(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; (col < cols); col = (col + 1)) {
            for (int row = 0; (row < rows); row = (row + 1)) {
                object item = a.GetAt(row, col);
                object scalar = b;
                object element;
                Lorrevex.NumVal itemNum = (item as Lorrevex.NumVal);
                if ((itemNum is not null)) {
                    Lorrevex.NumVal scalarNum = (scalar as Lorrevex.NumVal);
                    if ((scalarNum is not null)) {
                        element = CeilFuzzyScalarScalarSwapped(itemNum, scalarNum);
                    }

                    else {
                        Lorrevex.MatVal scalarMat = (scalar as Lorrevex.MatVal);
                        if ((scalarMat is null)) {
                            CeilFuzzyNotScalarOrVector(CeilFuzzySwappedArgumentIndex(2ul));
                            return result;
                        }

                        element = CeilFuzzyVectorScalar(scalarMat, itemNum);
                    }

                }

                else {
                    Lorrevex.MatVal itemMat = (item as Lorrevex.MatVal);
                    if ((itemMat is null)) {
                        CeilFuzzyNotScalarOrVector(CeilFuzzySwappedArgumentIndex(1ul));
                        return result;
                    }

                    Lorrevex.NumVal scalarNum = (scalar as Lorrevex.NumVal);
                    if ((scalarNum is not null)) {
                        element = CeilFuzzyScalarVector(itemMat, scalarNum);
                    }

                    else {
                        Lorrevex.MatVal scalarMat = (scalar as Lorrevex.MatVal);
                        if ((scalarMat is null)) {
                            CeilFuzzyNotScalarOrVector(CeilFuzzySwappedArgumentIndex(2ul));
                            return result;
                        }

                        element = CeilFuzzyVectorVectorSwapped(itemMat, scalarMat);
                    }

                }

                result.SetAt(row, col, element);
            }

        }

        return result;
    }

    /// <summary>
    /// Like the scalar-matrix case, with the operands kept in natural order, so error indices are
    /// not swapped.
    /// </summary>
    internal static Lorrevex.MatVal CeilFuzzyNestedMatrixScalar(Lorrevex.MatVal a, Lorrevex.NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; (col < cols); col = (col + 1)) {
            for (int row = 0; (row < rows); row = (row + 1)) {
                object item = a.GetAt(row, col);
                object scalar = b;
                object element;
                Lorrevex.NumVal itemNum = (item as Lorrevex.NumVal);
                if ((itemNum is not null)) {
                    Lorrevex.NumVal scalarNum = (scalar as Lorrevex.NumVal);
                    if ((scalarNum is not null)) {
                        element = CeilFuzzyScalarScalar(itemNum, scalarNum);
                    }

                    else {
                        Lorrevex.MatVal scalarMat = (scalar as Lorrevex.MatVal);
                        if ((scalarMat is null)) {
                            CeilFuzzyNotScalarOrVector(CeilFuzzyArgumentIndex(2ul));
                            return result;
                        }

                        element = CeilFuzzyScalarVector(scalarMat, itemNum);
                    }

                }

                else {
                    Lorrevex.MatVal itemMat = (item as Lorrevex.MatVal);
                    if ((itemMat is null)) {
                        CeilFuzzyNotScalarOrVector(CeilFuzzyArgumentIndex(1ul));
                        return result;
                    }

                    Lorrevex.NumVal scalarNum = (scalar as Lorrevex.NumVal);
                    if ((scalarNum is not null)) {
                        element = CeilFuzzyVectorScalar(itemMat, scalarNum);
                    }

                    else {
                        Lorrevex.MatVal scalarMat = (scalar as Lorrevex.MatVal);
                        if ((scalarMat is null)) {
                            CeilFuzzyNotScalarOrVector(CeilFuzzyArgumentIndex(2ul));
                            return result;
                        }

                        element = CeilFuzzyVectorVector(itemMat, scalarMat);
                    }

                }

                result.SetAt(row, col, element);
            }

        }

        return result;
    }
}
