internal partial class Module1
{
    /// <summary>
    /// Builds a new dense real matrix of the same rows and columns by applying mcerfc to each
    /// element of x's real array, raising "floating point error" on an infinite result. The output
    /// is packed contiguously in column-major order, while the source is read from m_offset with a
    /// column stride of m_anr, so x may be a view into larger storage. When count is zero the loop
    /// is skipped and an empty matrix is returned.
    /// </summary>
    internal static Lorrevex.MatVal ts(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] values = new double[count];
        if (count != 0)
        {
            double[] source = x.m_rarr;
            int target = 0;
            // columnEnd is the output index where the current column ends; when target reaches it,
            // the source position jumps over the gap to the next column.
            int columnEnd = rows;
            int position = x.m_offset;
            while (true)
            {
                double argument = source[position];
                position++;
                double value = mcerfc(argument);
                if (System.Double.IsInfinity(value))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                values[target] = value;
                target++;
                if (target >= columnEnd)
                {
                    // This count test sits inside the column-end test, so it runs once per column
                    // and stops after the last element without stepping position past the data.
                    if (target >= count)
                    {
                        break;
                    }
                    columnEnd += rows;
                    // Skips the m_anr - rows entries that lie between columns in the source
                    // storage. Example: rows 2, m_anr 3 and offset 0 read source positions 0, 1,
                    // then 3, 4, then 6, 7.
                    position += x.Data.m_anr - rows;
                }
            }
        }
        return new Lorrevex.MatVal(values, null, rows, x.Data.m_cols);
    }

    /// <summary>
    /// Uses the same column-strided walk and infinity check as ts, but passes each element through
    /// mcerf. Only the real array of x is read, and the result has no imaginary part.
    /// </summary>
    internal static Lorrevex.MatVal tt(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] values = new double[count];
        if (count != 0)
        {
            double[] source = x.m_rarr;
            int target = 0;
            int columnEnd = rows;
            int position = x.m_offset;
            while (true)
            {
                double argument = source[position];
                position++;
                double value = mcerf(argument);
                if (System.Double.IsInfinity(value))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                values[target] = value;
                target++;
                if (target >= columnEnd)
                {
                    if (target >= count)
                    {
                        break;
                    }
                    columnEnd += rows;
                    position += x.Data.m_anr - rows;
                }
            }
        }
        return new Lorrevex.MatVal(values, null, rows, x.Data.m_cols);
    }

    /// <summary>
    /// Writes e raised to a into res, treating a as complex (rp real, ip imaginary) by exp(x)(cos y
    /// + i sin y). A real part above the threshold is passed to bp as "overflow" with
    /// ulong.MaxValue before any other work; Math.Exp of a larger argument would exceed the double
    /// range.
    /// </summary>
    internal static void mcexp(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
    {
        double imaginary;
        double real = a.rp;
        if (real > 709.782712893384)
        {
            bp("overflow", 18446744073709551615u);
        }
        imaginary = a.ip;
        // A zero imaginary part takes the pure real path, so res.ip is exactly zero. This lets ua
        // leave its imaginary array unallocated when every result is real.
        if (imaginary == 0)
        {
            res.rp = System.Math.Exp(real);
            res.ip = 0;
        }
        else
        {
            // An imaginary magnitude above 1e12 is passed to bp as "significance lost" before Cos
            // and Sin are taken.
            if (System.Math.Abs(imaginary) > 1000000000000)
            {
                bp("significance lost", 18446744073709551615u);
            }

            // Example: a = 0 + πi gives magnitude 1, rp = cos π = -1 and ip = sin π, which is very
            // close to zero but not exactly zero.
            double magnitude = System.Math.Exp(real);
            res.rp = System.Math.Cos(imaginary) * magnitude;
            res.ip = System.Math.Sin(a.ip) * magnitude;
        }
    }

    /// <summary>
    /// Real-only counterpart of mcexp, used by ub per element: y is checked against the same
    /// overflow threshold before Math.Exp is returned.
    /// </summary>
    internal static double tu(double y)
    {
        if (y > 709.782712893384)
        {
            bp("overflow", 18446744073709551615u);
        }

        return System.Math.Exp(y);
    }

    /// <summary>
    /// Reports, as argument 1, a pointer-matrix cell that is neither a NumVal nor a MatVal; tz
    /// calls it.
    /// </summary>
    internal static void tv()
    {
        bp("must be a scalar or a vector", 1u);
    }

    /// <summary>
    /// Accepts only a single-column matrix found inside a pointer-matrix cell and reports any other
    /// shape to bp as argument 1. It then forwards to ty, so nested cells are handled recursively.
    /// </summary>
    internal static Lorrevex.MatVal tw(Lorrevex.MatVal mx)
    {
        if (mx.Data.m_cols != 1)
        {
            bp("must be vector", 1u);
        }

        return ty(mx);
    }

    /// <summary>
    /// Computes the exponential of one scalar. The result carries a dimension derived from a's:
    /// Dim.Id is called only when a's dimension is not the shared Dim.identity instance, which is
    /// otherwise reused as is. mcexp fills the number, and an infinite real or imaginary part
    /// raises "floating point error".
    /// </summary>
    internal static Lorrevex.NumVal tx(Lorrevex.NumVal a)
    {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim sourceDim = a.m_dim;
        Lorrevex.Dim resultDim = sourceDim;
        if (!System.Object.ReferenceEquals(sourceDim, Lorrevex.Dim.identity))
        {
            resultDim = Lorrevex.Dim.Id(sourceDim, 1u);
        }

        result.m_dim = resultDim;
        mcexp(ref result.Data, ref a.Data);
        if (System.Double.IsInfinity(result.Data.ip) || System.Double.IsInfinity(result.Data.rp))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }

        return result;
    }

    /// <summary>
    /// Entry point for the element-wise exponential of a matrix. Pointer matrices (HasPtrs) go cell
    /// by cell through tz. Otherwise the numeric storage goes to ub when there is no imaginary
    /// array and to ua when there is one, and the result gets the dimension computed here, in the
    /// same way as tx.
    /// </summary>
    internal static Lorrevex.MatVal ty(Lorrevex.MatVal mx)
    {
        if (mx.HasPtrs)
        {
            return tz(mx);
        }

        Lorrevex.MatVal result;
        Lorrevex.Dim sourceDim = mx.m_dim;
        Lorrevex.Dim resultDim = sourceDim;
        if (!System.Object.ReferenceEquals(sourceDim, Lorrevex.Dim.identity))
        {
            resultDim = Lorrevex.Dim.Id(sourceDim, 1u);
        }

        if (mx.m_iarr == null)
        {
            result = ub(mx);
        }
        else
        {
            result = ua(mx);
        }

        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// Walks a pointer matrix column by column and builds a new one of the same shape. Each NumVal
    /// cell goes to tx and each MatVal cell to tw; any other cell goes to tv, after which the
    /// result is returned as built so far.
    /// </summary>
    internal static Lorrevex.MatVal tz(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = x.GetAt(row, col);
                object value;
                if (element is Lorrevex.NumVal number)
                {
                    value = tx(number);
                }
                else if (element is Lorrevex.MatVal matrix)
                {
                    value = tw(matrix);
                }
                else
                {
                    tv();
                    return result;
                }
                result.SetAt(row, col, value);
            }
        }

        return result;
    }

    /// <summary>
    /// Complex version of ub: reads the real and imaginary parts at the same strided position,
    /// applies mcexp, and checks both result parts for infinity.
    /// </summary>
    internal static Lorrevex.MatVal ua(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] realValues = new double[count];
        // Stays null until some result has a nonzero imaginary part, so a matrix whose results are
        // all real comes back with no imaginary array. Entries before the first nonzero one keep
        // the array's default of zero.
        double[] imaginaryValues = null;
        if (count != 0)
        {
            double[] sourceReal = x.m_rarr;
            double[] sourceImaginary = x.m_iarr;
            int target = 0;
            int columnEnd = rows;
            int position = x.m_offset;
            Lorrevex.num_val argument = default(Lorrevex.num_val);
            Lorrevex.num_val value = default(Lorrevex.num_val);
            while (true)
            {
                argument.rp = sourceReal[position];
                argument.ip = sourceImaginary[position];
                position++;
                mcexp(ref value, ref argument);
                if (System.Double.IsInfinity(value.ip) || System.Double.IsInfinity(value.rp))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }

                realValues[target] = value.rp;
                if (value.ip != 0)
                {
                    if (imaginaryValues == null)
                    {
                        imaginaryValues = new double[count];
                    }
                    imaginaryValues[target] = value.ip;
                }
                target++;
                if (target >= columnEnd)
                {
                    if (target >= count)
                    {
                        break;
                    }
                    columnEnd += rows;
                    position += x.Data.m_anr - rows;
                }
            }
        }
        return new Lorrevex.MatVal(realValues, imaginaryValues, rows, x.Data.m_cols);
    }

    /// <summary>
    /// Real-only exponential over dense storage, using tu per element and the column-strided walk
    /// described for ts; the result has no imaginary part.
    /// </summary>
    internal static Lorrevex.MatVal ub(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] values = new double[count];
        if (count != 0)
        {
            double[] source = x.m_rarr;
            int target = 0;
            int columnEnd = rows;
            int position = x.m_offset;
            while (true)
            {
                double argument = source[position];
                position++;
                double value = tu(argument);
                if (System.Double.IsInfinity(value))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                values[target] = value;
                target++;
                if (target >= columnEnd)
                {
                    if (target >= count)
                    {
                        break;
                    }
                    columnEnd += rows;
                    position += x.Data.m_anr - rows;
                }
            }
        }
        return new Lorrevex.MatVal(values, null, rows, x.Data.m_cols);
    }

    /// <summary>
    /// Factorial of a complex value that must be real: a nonzero imaginary part is passed to bp as
    /// "must be real". Negative values, and values that uj classifies as 1 (not an integer), go to
    /// bp as "domain error". Values above 170 go to bp as "overflow", since 171! lies beyond the
    /// double range.
    /// </summary>
    internal static void mcfact(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
    {
        double real = a.rp;
        if (a.ip != 0)
        {
            bp("must be real", 1u);
        }

        int kind = uj(real);
        if (!(real < 0) && kind != 1)
        {
            if (real > 170)
            {
                bp("overflow", 18446744073709551615u);
            }

            // Adding 1.5e-10 before Math.Floor lets a value slightly under an integer, which uj
            // accepts, count as that integer. Example: 4.99999999999 becomes 5, giving 120.
            res.rp = MathNet.Numerics.SpecialFunctions.Factorial((int)System.Math.Floor(real + 1.5e-10));
            res.ip = 0;
        }
        else
        {
            bp("domain error", 1u);
        }
    }

    /// <summary>
    /// Real overload used by ui. It applies the same domain rule and rounding as the complex
    /// overload but has no 170 check of its own; ui tests the returned value for infinity. The 0
    /// return follows the bp call.
    /// </summary>
    internal static double mcfact(double x)
    {
        if (!(x < 0) && uj(x) != 1)
        {
            return MathNet.Numerics.SpecialFunctions.Factorial((int)System.Math.Floor(x + 1.5e-10));
        }

        bp("domain error", 1u);
        return 0;
    }

    /// <summary>
    /// Same report as tv, used by ug for an unsupported cell.
    /// </summary>
    internal static void uc()
    {
        bp("must be a scalar or a vector", 1u);
    }

    /// <summary>
    /// Single-column check for a nested cell before recursing into uf for the factorial.
    /// </summary>
    internal static Lorrevex.MatVal ud(Lorrevex.MatVal mx)
    {
        if (mx.Data.m_cols != 1)
        {
            bp("must be vector", 1u);
        }

        return uf(mx);
    }

    /// <summary>
    /// Scalar factorial wrapper: sets the result dimension as tx does, fills the value through
    /// mcfact, and raises "floating point error" on an infinite part.
    /// </summary>
    internal static Lorrevex.NumVal ue(Lorrevex.NumVal a)
    {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim sourceDim = a.m_dim;
        Lorrevex.Dim resultDim = sourceDim;
        if (!System.Object.ReferenceEquals(sourceDim, Lorrevex.Dim.identity))
        {
            resultDim = Lorrevex.Dim.Id(sourceDim, 1u);
        }

        result.m_dim = resultDim;
        mcfact(ref result.Data, ref a.Data);
        if (System.Double.IsInfinity(result.Data.ip) || System.Double.IsInfinity(result.Data.rp))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }

        return result;
    }

    /// <summary>
    /// Element-wise factorial of a matrix, dispatched like ty: ug for pointer matrices, ui for
    /// real-only storage, and uh when an imaginary array exists.
    /// </summary>
    internal static Lorrevex.MatVal uf(Lorrevex.MatVal mx)
    {
        if (mx.HasPtrs)
        {
            return ug(mx);
        }

        Lorrevex.MatVal result;
        Lorrevex.Dim sourceDim = mx.m_dim;
        Lorrevex.Dim resultDim = sourceDim;
        if (!System.Object.ReferenceEquals(sourceDim, Lorrevex.Dim.identity))
        {
            resultDim = Lorrevex.Dim.Id(sourceDim, 1u);
        }

        if (mx.m_iarr == null)
        {
            result = ui(mx);
        }
        else
        {
            result = uh(mx);
        }

        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// Cell-by-cell factorial of a pointer matrix, mirroring tz but using ue for scalars, ud for
    /// nested matrices and uc for other cells.
    /// </summary>
    internal static Lorrevex.MatVal ug(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = x.GetAt(row, col);
                object value;
                if (element is Lorrevex.NumVal number)
                {
                    value = ue(number);
                }
                else if (element is Lorrevex.MatVal matrix)
                {
                    value = ud(matrix);
                }
                else
                {
                    uc();
                    return result;
                }
                result.SetAt(row, col, value);
            }
        }

        return result;
    }

    /// <summary>
    /// Factorial over storage that has an imaginary array, pairing real and imaginary entries at
    /// each strided position for mcfact. The output imaginary array is allocated lazily, as in ua.
    /// </summary>
    internal static Lorrevex.MatVal uh(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] realValues = new double[count];
        double[] imaginaryValues = null;
        if (count != 0)
        {
            double[] sourceReal = x.m_rarr;
            double[] sourceImaginary = x.m_iarr;
            int target = 0;
            int columnEnd = rows;
            int position = x.m_offset;
            Lorrevex.num_val argument = default(Lorrevex.num_val);
            Lorrevex.num_val value = default(Lorrevex.num_val);
            while (true)
            {
                argument.rp = sourceReal[position];
                argument.ip = sourceImaginary[position];
                position++;
                mcfact(ref value, ref argument);
                if (System.Double.IsInfinity(value.ip) || System.Double.IsInfinity(value.rp))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }

                realValues[target] = value.rp;
                if (value.ip != 0)
                {
                    if (imaginaryValues == null)
                    {
                        imaginaryValues = new double[count];
                    }
                    imaginaryValues[target] = value.ip;
                }
                target++;
                if (target >= columnEnd)
                {
                    if (target >= count)
                    {
                        break;
                    }
                    columnEnd += rows;
                    position += x.Data.m_anr - rows;
                }
            }
        }
        return new Lorrevex.MatVal(realValues, imaginaryValues, rows, x.Data.m_cols);
    }

    /// <summary>
    /// Real factorial over dense storage, using the column-strided walk of ts and the double
    /// overload of mcfact.
    /// </summary>
    internal static Lorrevex.MatVal ui(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] values = new double[count];
        if (count != 0)
        {
            double[] source = x.m_rarr;
            int target = 0;
            int columnEnd = rows;
            int position = x.m_offset;
            while (true)
            {
                double argument = source[position];
                position++;
                double value = mcfact(argument);
                if (System.Double.IsInfinity(value))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                values[target] = value;
                target++;
                if (target >= columnEnd)
                {
                    if (target >= count)
                    {
                        break;
                    }
                    columnEnd += rows;
                    position += x.Data.m_anr - rows;
                }
            }
        }
        return new Lorrevex.MatVal(values, null, rows, x.Data.m_cols);
    }

    /// <summary>
    /// Classifies a double for the factorial: 2 above int.MaxValue, 3 below int.MinValue, 1 when it
    /// is not within 1e-10 of an integer, and 0 otherwise. Nonzero values with magnitude below 1
    /// are caught first, so 0.5 and -0.3 give 1 while 0 gives 0.
    /// </summary>
    internal static int uj(double A_0)
    {
        if (A_0 > 2.147483647E+9)
        {
            return 2;
        }

        if (A_0 < -2.147483648E+9)
        {
            return 3;
        }

        if (((int)System.Math.Floor(System.Math.Abs(A_0))) == 0 && A_0 != 0)
        {
            return 1;
        }

        // Compares A_0 with floor(A_0 + 0.1); the 0.1 shift makes a value slightly under an
        // integer compare against that integer. Examples: 3.00000000001 and 2.99999999999 both
        // give floor 3 and a difference of 1e-11, so 0; 2.5 gives floor 2 and a difference of 0.5,
        // so 1.
        if (System.Math.Abs(A_0 - System.Math.Floor(A_0 + 0.1)) > 1.000000E-10)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Floor with a relative tolerance of one machine epsilon times |r|: if r is that close to the
    /// integer above its floor, that integer is returned instead. Example: r = 2.9999999999999996
    /// floors to 2, but 3 - r is about 4.4e-16 against a tolerance near 6.7e-16, so 3 is returned.
    /// </summary>
    internal static double mcfloorFuzzy(double r)
    {
        double result = System.Math.Floor(r);
        double above = result + 1;
        double tolerance = System.Math.Abs(r) * 2.220446049250313e-16;
        if (System.Math.Abs(above - r) < tolerance)
        {
            result = above;
        }
        else
        {
            // The integer below the floor is tested under the same tolerance.
            double below = result - 1;
            if (System.Math.Abs(below - r) < tolerance)
            {
                result = below;
            }
        }

        return result;
    }

    /// <summary>
    /// Floors the real and imaginary parts independently with no tolerance; vb picks this when
    /// strict_comparisons is set.
    /// </summary>
    internal static void mcfloorStrict(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
    {
        res.rp = System.Math.Floor(a.rp);
        res.ip = System.Math.Floor(a.ip);
    }

    /// <summary>
    /// Applies the tolerant single-value floor to each part separately.
    /// </summary>
    internal static void mcfloorFuzzy(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
    {
        res.rp = mcfloorFuzzy(a.rp);
        res.ip = mcfloorFuzzy(a.ip);
    }

    /// <summary>
    /// Rounds r down to a multiple of |sig|; a zero sig is passed to bp as "must be nonzero" with
    /// argument index 2. For steps below 1 it multiplies by the reciprocal instead of dividing: sig
    /// 0.1 makes step 10, so r 0.37 gives floor(3.7)/10 = 0.3. For steps of 1 or more, r 7 with sig
    /// -3 gives floor(7/3)*3 = 6.
    /// </summary>
    internal static double mcFloor(double r, double sig)
    {
        if (0 == sig)
        {
            bp("must be nonzero", 2u);
        }

        double step = System.Math.Abs(sig);
        double result;
        if (step < 1)
        {
            step = 1 / step;
            result = System.Math.Floor(step * r) / step;
        }
        else
        {
            result = System.Math.Floor(r / step) * step;
        }

        return result;
    }

    /// <summary>
    /// Tolerant version of mcFloor. r is first nudged upward by a relative 2.2e-16 (times slightly
    /// under 1 when negative, slightly over 1 otherwise), so a value just below a multiple of the
    /// step lands on it. The step is not checked for zero here; the three-argument overload checks
    /// it before calling.
    /// </summary>
    internal static double mcFloorFuzzy(double r, double sig)
    {
        double factor;
        double step = System.Math.Abs(sig);
        if (r < 0)
        {
            factor = 0.9999999999999998;
        }
        else
        {
            factor = 1.0000000000000002;
        }

        double scaled = factor * r;
        // C# % keeps the sign of the dividend, so a negative remainder is shifted into [0, step)
        // and the subtraction still rounds downward. Example: r -2.5, step 1: the remainder -0.5
        // becomes 0.5, and the result is -3.
        double remainder = scaled % step;
        if (remainder < 0)
        {
            remainder = remainder + step;
        }

        return scaled - remainder;
    }

    /// <summary>
    /// Tolerant floor of a complex value to a multiple of b. The step b must be real and nonzero,
    /// or it is passed to bp as argument 2. Both parts of a are rounded with the same step.
    /// </summary>
    internal static void mcFloorFuzzy(ref Lorrevex.num_val res, ref Lorrevex.num_val a, ref Lorrevex.num_val b)
    {
        if (b.ip != 0)
        {
            bp("must be real", 2u);
        }

        double step = b.rp;
        if (0 == step)
        {
            bp("must be nonzero", 2u);
        }

        res.rp = mcFloorFuzzy(a.rp, step);
        res.ip = mcFloorFuzzy(a.ip, b.rp);
    }

    /// <summary>
    /// Strict counterpart that applies mcFloor to each part; these checks run before mcFloor
    /// repeats its own zero test.
    /// </summary>
    internal static void mcFloorStrict(ref Lorrevex.num_val res, ref Lorrevex.num_val a, ref Lorrevex.num_val b)
    {
        if (b.ip != 0)
        {
            bp("must be real", 2u);
        }

        double step = b.rp;
        if (0 == step)
        {
            bp("must be nonzero", 2u);
        }

        res.rp = mcFloor(a.rp, step);
        res.ip = mcFloor(a.ip, b.rp);
    }

    /// <summary>
    /// Passes the "must be a scalar or a vector" message to bp with the caller's argument index; vm
    /// uses it for unsupported cells.
    /// </summary>
    internal static void uk(ulong i)
    {
        bp("must be a scalar or a vector", i);
    }

    /// <summary>
    /// Returns the index unchanged; vm and us use it to form argument indices for uk and bp.
    /// </summary>
    internal static ulong ul(ulong i)
    {
        return i;
    }

    /// <summary>
    /// Fixed argument-index-1 form of the "must be a scalar or a vector" report.
    /// </summary>
    internal static void um()
    {
        bp("must be a scalar or a vector", 1u);
    }

    /// <summary>
    /// Same report as uk, taking the index from the caller.
    /// </summary>
    internal static void un(ulong i)
    {
        bp("must be a scalar or a vector", i);
    }

    /// <summary>
    /// Identity index mapping like ul, used by uy.
    /// </summary>
    internal static ulong uo(ulong i)
    {
        return i;
    }

    internal static void up()
    {
        bp("must be a scalar or a vector", 1u);
    }

    /// <summary>
    /// Tolerant two-argument floor for a pair of nested matrices. Each must have one column
    /// (reported as argument 1 or 2), and both must have the same row count, else "array size
    /// mismatch" goes to bp with ulong.MaxValue. ve then does the work.
    /// </summary>
    internal static Lorrevex.MatVal uq(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (a.Data.m_cols != 1)
        {
            bp("must be vector", 1u);
        }

        if (b.Data.m_cols != 1)
        {
            bp("must be vector", 2u);
        }

        if (a.Data.m_rows != b.Data.m_rows)
        {
            bp("array size mismatch", 18446744073709551615u);
        }

        return ve(a, b);
    }

    /// <summary>
    /// Handles a matrix cell paired with a scalar that was on its left, because vm calls this with
    /// the operands swapped. vd(1) is 3 - 1 = 2, so a bad shape is reported against the second
    /// argument, where the matrix came from. vf then treats b as the left operand.
    /// </summary>
    internal static Lorrevex.MatVal ur(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            ulong argumentIndex = vd(1);
            bp("must be vector", argumentIndex);
        }

        return vf(a, b);
    }

    /// <summary>
    /// Matrix-left, scalar-right case of the tolerant floor: a shape error names argument 1 through
    /// ul, then vg does the work.
    /// </summary>
    internal static Lorrevex.MatVal us(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            ulong argumentIndex = ul(1);
            bp("must be vector", argumentIndex);
        }

        return vg(a, b);
    }

    /// <summary>
    /// Tolerant floor of two scalars, whatever strict_comparisons says. The result dimension is a's
    /// when both share one Dim instance and Dim.Eq of the two otherwise; an infinite part raises
    /// "floating point error".
    /// </summary>
    internal static Lorrevex.NumVal ut(Lorrevex.NumVal a, Lorrevex.NumVal b)
    {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim rightDim = b.m_dim;
        Lorrevex.Dim leftDim = a.m_dim;
        Lorrevex.Dim resultDim = leftDim;
        if (!System.Object.ReferenceEquals(leftDim, rightDim))
        {
            resultDim = Lorrevex.Dim.Eq(leftDim, rightDim);
        }

        result.m_dim = resultDim;
        mcFloorFuzzy(ref result.Data, ref a.Data, ref b.Data);
        if (System.Double.IsInfinity(result.Data.ip) || System.Double.IsInfinity(result.Data.rp))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }

        return result;
    }

    /// <summary>
    /// Single-column check before the tolerant single-argument floor in vh.
    /// </summary>
    internal static Lorrevex.MatVal uu(Lorrevex.MatVal mx)
    {
        if (mx.Data.m_cols != 1)
        {
            bp("must be vector", 1u);
        }

        return vh(mx);
    }

    /// <summary>
    /// Single-argument floor of a scalar, always tolerant; the dimension is set as in tx and
    /// infinite parts are rejected.
    /// </summary>
    internal static Lorrevex.NumVal uv(Lorrevex.NumVal a)
    {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim sourceDim = a.m_dim;
        Lorrevex.Dim resultDim = sourceDim;
        if (!System.Object.ReferenceEquals(sourceDim, Lorrevex.Dim.identity))
        {
            resultDim = Lorrevex.Dim.Id(sourceDim, 1u);
        }

        result.m_dim = resultDim;
        mcfloorFuzzy(ref result.Data, ref a.Data);
        if (System.Double.IsInfinity(result.Data.ip) || System.Double.IsInfinity(result.Data.rp))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }

        return result;
    }

    /// <summary>
    /// Strict-capable counterpart of uq: same one-column and row-count checks, then vi.
    /// </summary>
    internal static Lorrevex.MatVal uw(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (a.Data.m_cols != 1)
        {
            bp("must be vector", 1u);
        }

        if (b.Data.m_cols != 1)
        {
            bp("must be vector", 2u);
        }

        if (a.Data.m_rows != b.Data.m_rows)
        {
            bp("array size mismatch", 18446744073709551615u);
        }

        return vi(a, b);
    }

    /// <summary>
    /// Scalar-left counterpart of ur on the vi path: vc(1) gives 2 as the matrix's argument index,
    /// then vj does the work.
    /// </summary>
    internal static Lorrevex.MatVal ux(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            ulong argumentIndex = vc(1);
            bp("must be vector", argumentIndex);
        }

        return vj(a, b);
    }

    /// <summary>
    /// Matrix-left, scalar-right counterpart of us on the strict-capable path, indexing through uo
    /// and handing off to vk.
    /// </summary>
    internal static Lorrevex.MatVal uy(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            ulong argumentIndex = uo(1);
            bp("must be vector", argumentIndex);
        }

        return vk(a, b);
    }

    /// <summary>
    /// Two-scalar floor that follows RuntimeOptions.strict_comparisons: when set, mcFloorStrict;
    /// otherwise mcFloorFuzzy. The dimension and infinity handling match ut.
    /// </summary>
    internal static Lorrevex.NumVal uz(Lorrevex.NumVal a, Lorrevex.NumVal b)
    {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim rightDim = b.m_dim;
        Lorrevex.Dim leftDim = a.m_dim;
        Lorrevex.Dim resultDim = leftDim;
        if (!System.Object.ReferenceEquals(leftDim, rightDim))
        {
            resultDim = Lorrevex.Dim.Eq(leftDim, rightDim);
        }

        result.m_dim = resultDim;
        if (Lorrevex.RuntimeOptions.strict_comparisons)
        {
            mcFloorStrict(ref result.Data, ref a.Data, ref b.Data);
        }
        else
        {
            mcFloorFuzzy(ref result.Data, ref a.Data, ref b.Data);
        }

        if (System.Double.IsInfinity(result.Data.ip) || System.Double.IsInfinity(result.Data.rp))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }

        return result;
    }

    /// <summary>
    /// Single-column check before the strict-capable single-argument floor in vl.
    /// </summary>
    internal static Lorrevex.MatVal va(Lorrevex.MatVal mx)
    {
        if (mx.Data.m_cols != 1)
        {
            bp("must be vector", 1u);
        }

        return vl(mx);
    }

    /// <summary>
    /// Single-argument scalar floor that chooses mcfloorStrict or mcfloorFuzzy by
    /// strict_comparisons, with dimension handling as in tx.
    /// </summary>
    internal static Lorrevex.NumVal vb(Lorrevex.NumVal a)
    {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim sourceDim = a.m_dim;
        Lorrevex.Dim resultDim = sourceDim;
        if (!System.Object.ReferenceEquals(sourceDim, Lorrevex.Dim.identity))
        {
            resultDim = Lorrevex.Dim.Id(sourceDim, 1u);
        }

        result.m_dim = resultDim;
        if (Lorrevex.RuntimeOptions.strict_comparisons)
        {
            mcfloorStrict(ref result.Data, ref a.Data);
        }
        else
        {
            mcfloorFuzzy(ref result.Data, ref a.Data);
        }

        if (System.Double.IsInfinity(result.Data.ip) || System.Double.IsInfinity(result.Data.rp))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }

        return result;
    }

    /// <summary>
    /// Maps 1 to 2 and 2 to 1, so that when operands are swapped an error still names the argument
    /// the value came from.
    /// </summary>
    internal static ulong vc(ulong i)
    {
        return 3ul - i;
    }

    internal static ulong vd(ulong i)
    {
        return 3ul - i;
    }

    /// <summary>
    /// Two-matrix tolerant floor. When neither operand has pointer cells, one of four kernels is
    /// chosen by which operands carry an imaginary array, and the result dimension comes from a and
    /// b as in ut. Otherwise vm combines the cells one by one.
    /// </summary>
    internal static Lorrevex.MatVal ve(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs)
        {
            Lorrevex.MatVal result;
            Lorrevex.Dim rightDim = b.m_dim;
            Lorrevex.Dim leftDim = a.m_dim;
            Lorrevex.Dim resultDim = leftDim;
            if (!System.Object.ReferenceEquals(leftDim, rightDim))
            {
                resultDim = Lorrevex.Dim.Eq(leftDim, rightDim);
            }

            if (a.m_iarr == null)
            {
                result = b.m_iarr == null ? FloorFuzzyRealRealMatrices(a, b) : FloorFuzzyRealComplexMatrices(a, b);
            }
            else
            {
                result = b.m_iarr == null ? FloorFuzzyComplexRealMatrices(a, b) : FloorFuzzyComplexComplexMatrices(a, b);
            }

            result.m_dim = resultDim;
            return result;
        }

        return vm(a, b);
    }

    /// <summary>
    /// Scalar-left, matrix-right tolerant floor: the kernels take the scalar as the left operand,
    /// and the result dimension starts from b's. A complex matrix uses one kernel, whether or not b
    /// has an imaginary part.
    /// </summary>
    internal static Lorrevex.MatVal vf(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if (a.HasPtrs)
        {
            return vq(a, b);
        }

        Lorrevex.MatVal result;
        Lorrevex.Dim scalarDim = b.m_dim;
        Lorrevex.Dim matrixDim = a.m_dim;
        Lorrevex.Dim resultDim = scalarDim;
        if (!System.Object.ReferenceEquals(scalarDim, matrixDim))
        {
            resultDim = Lorrevex.Dim.Eq(scalarDim, matrixDim);
        }

        if (a.m_iarr == null)
        {
            result = b.Data.ip == 0 ? FloorFuzzyRealScalarRealMatrix(a, ref b.Data) : FloorFuzzyComplexScalarRealMatrix(a, ref b.Data);
        }
        else
        {
            result = FloorFuzzyScalarComplexMatrix(a, ref b.Data);
        }

        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// Matrix-left, scalar-right tolerant floor; the result dimension starts from a's, and pointer
    /// matrices go to vt.
    /// </summary>
    internal static Lorrevex.MatVal vg(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if (a.HasPtrs)
        {
            return vt(a, b);
        }

        Lorrevex.MatVal result;
        Lorrevex.Dim scalarDim = b.m_dim;
        Lorrevex.Dim matrixDim = a.m_dim;
        Lorrevex.Dim resultDim = matrixDim;
        if (!System.Object.ReferenceEquals(matrixDim, scalarDim))
        {
            resultDim = Lorrevex.Dim.Eq(matrixDim, scalarDim);
        }

        if (a.m_iarr == null)
        {
            result = b.Data.ip == 0 ? FloorFuzzyRealMatrixRealScalar(a, ref b.Data) : FloorFuzzyRealMatrixComplexScalar(a, ref b.Data);
        }
        else
        {
            result = FloorFuzzyComplexMatrixScalar(a, ref b.Data);
        }

        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// Tolerant single-argument floor of a matrix, dispatched like ty: vw for pointer matrices, wo
    /// for real-only storage, and vx when an imaginary array exists.
    /// </summary>
    internal static Lorrevex.MatVal vh(Lorrevex.MatVal mx)
    {
        if (mx.HasPtrs)
        {
            return vw(mx);
        }

        Lorrevex.MatVal result;
        Lorrevex.Dim sourceDim = mx.m_dim;
        Lorrevex.Dim resultDim = sourceDim;
        if (!System.Object.ReferenceEquals(sourceDim, Lorrevex.Dim.identity))
        {
            resultDim = Lorrevex.Dim.Id(sourceDim, 1u);
        }

        if (mx.m_iarr == null)
        {
            result = wo(mx);
        }
        else
        {
            result = vx(mx);
        }

        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// Strict-capable two-matrix floor, structured like ve but with the Floor kernels and with vy
    /// as the pointer-matrix fallback.
    /// </summary>
    internal static Lorrevex.MatVal vi(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs)
        {
            Lorrevex.MatVal result;
            Lorrevex.Dim rightDim = b.m_dim;
            Lorrevex.Dim leftDim = a.m_dim;
            Lorrevex.Dim resultDim = leftDim;
            if (!System.Object.ReferenceEquals(leftDim, rightDim))
            {
                resultDim = Lorrevex.Dim.Eq(leftDim, rightDim);
            }

            if (a.m_iarr == null)
            {
                result = b.m_iarr == null ? FloorRealRealMatrices(a, b) : FloorRealComplexMatrices(a, b);
            }
            else
            {
                result = b.m_iarr == null ? FloorComplexRealMatrices(a, b) : FloorComplexComplexMatrices(a, b);
            }

            result.m_dim = resultDim;
            return result;
        }

        return vy(a, b);
    }

    /// <summary>
    /// Scalar-left counterpart of vf using the Floor kernels, with wc for pointer matrices.
    /// </summary>
    internal static Lorrevex.MatVal vj(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if (a.HasPtrs)
        {
            return wc(a, b);
        }

        Lorrevex.MatVal result;
        Lorrevex.Dim scalarDim = b.m_dim;
        Lorrevex.Dim matrixDim = a.m_dim;
        Lorrevex.Dim resultDim = scalarDim;
        if (!System.Object.ReferenceEquals(scalarDim, matrixDim))
        {
            resultDim = Lorrevex.Dim.Eq(scalarDim, matrixDim);
        }

        if (a.m_iarr == null)
        {
            result = b.Data.ip == 0 ? FloorRealScalarRealMatrix(a, ref b.Data) : FloorComplexScalarRealMatrix(a, ref b.Data);
        }
        else
        {
            result = FloorScalarComplexMatrix(a, ref b.Data);
        }

        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// Matrix-left counterpart of vg using the Floor kernels, with wf for pointer matrices.
    /// </summary>
    internal static Lorrevex.MatVal vk(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if (a.HasPtrs)
        {
            return wf(a, b);
        }

        Lorrevex.MatVal result;
        Lorrevex.Dim scalarDim = b.m_dim;
        Lorrevex.Dim matrixDim = a.m_dim;
        Lorrevex.Dim resultDim = matrixDim;
        if (!System.Object.ReferenceEquals(matrixDim, scalarDim))
        {
            resultDim = Lorrevex.Dim.Eq(matrixDim, scalarDim);
        }

        if (a.m_iarr == null)
        {
            result = b.Data.ip == 0 ? FloorRealMatrixRealScalar(a, ref b.Data) : FloorRealMatrixComplexScalar(a, ref b.Data);
        }
        else
        {
            result = FloorComplexMatrixScalar(a, ref b.Data);
        }

        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// Strict-capable single-argument floor of a matrix: wi for pointer matrices, wr for real-only
    /// storage, and wj when an imaginary array exists.
    /// </summary>
    internal static Lorrevex.MatVal vl(Lorrevex.MatVal mx)
    {
        if (mx.HasPtrs)
        {
            return wi(mx);
        }

        Lorrevex.MatVal result;
        Lorrevex.Dim sourceDim = mx.m_dim;
        Lorrevex.Dim resultDim = sourceDim;
        if (!System.Object.ReferenceEquals(sourceDim, Lorrevex.Dim.identity))
        {
            resultDim = Lorrevex.Dim.Id(sourceDim, 1u);
        }

        if (mx.m_iarr == null)
        {
            result = wr(mx);
        }
        else
        {
            result = wj(mx);
        }

        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// Combines two pointer matrices cell by cell over a's rows and columns, reading b at the same
    /// positions, so both are expected to share a's shape; uq checks this for single-column inputs.
    /// Number-number goes to ut, number-matrix to ur with operands swapped, matrix-number to us,
    /// and matrix-matrix to uq. All four are tolerant paths, so strict_comparisons is not consulted
    /// here.
    /// </summary>
    internal static Lorrevex.MatVal vm(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object right = b.GetAt(row, col);
                object left = a.GetAt(row, col);
                object value;
                if (left is Lorrevex.NumVal leftNumber)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        value = ut(leftNumber, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = ur(rightMatrix, leftNumber);
                    }
                    else
                    {
                        // An unsupported cell is reported through uk with argument indices; the
                        // result is returned as built so far.
                        uk(ul(2));
                        uk(ul(2));
                        uk(ul(1));
                        return result;
                    }
                }
                else if (left is Lorrevex.MatVal leftMatrix)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        value = us(leftMatrix, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = uq(leftMatrix, rightMatrix);
                    }
                    else
                    {
                        uk(ul(2));
                        uk(ul(1));
                        return result;
                    }
                }
                else
                {
                    uk(ul(1));
                    return result;
                }
                result.SetAt(row, col, value);
            }
        }

        return result;
    }
}
