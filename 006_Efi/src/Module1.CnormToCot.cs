/*
 * Applies cnorm, complex conjugate, cos, cosh and cot element by element to scalar (NumVal) and
 * matrix (MatVal) values, and pairs the cells of two nested matrices for the Ceil and CeilFuzzy
 * helpers. Each function has a kernel on one num_val (the mc* methods), a Scalar wrapper that sets
 * the result dim and rejects infinite results, and a Matrix entry point. The Matrix entry point
 * sends matrices whose cells hold objects (HasPtrs) to a Nested walker and flat matrices to a Real
 * or Complex loop over the column-major storage. Nested walkers call the Scalar, Vector or Matrix
 * entry point for each cell, so nesting is handled by recursion. Failures are reported through
 * RaiseNativeError with a message and code, or through Mpl.Run.AppException.Raise for infinite
 * results.
 */
using System;

internal partial class Module1
{
    /// <summary>
    /// Reports an error by passing bp a pinned, null-terminated byte copy of the message together
    /// with the caller's code. Every message in this class is a fixed ASCII literal, so narrowing
    /// each char to one byte keeps the text readable.
    /// </summary>
    private static unsafe void RaiseNativeError(string message, ulong code)
    {
        // The extra element keeps its default zero and ends the string.
        sbyte[] text = new sbyte[message.Length + 1];
        for (int index = 0; index < message.Length; index++)
        {
            // In the default unchecked context this cast keeps only the low byte of each char, so
            // a non-ASCII character would arrive changed.
            text[index] = (sbyte)message[index];
        }
        // fixed pins the array so the garbage collector cannot move it while bp holds the pointer.
        fixed (sbyte* pointer = text)
        {
            bp(pointer, code);
        }
    }

    /// <summary>
    /// Builds a new nested matrix the size of a, filling it column by column from the cells of a
    /// and b at the same (row, col). The shape comes from a alone, so b must have at least as many
    /// rows and columns. Each pair of cells goes to one of four CeilFuzzy helpers, chosen by
    /// whether each side is a NumVal or a MatVal. Any other cell type is reported by argument
    /// index, and the walk stops.
    /// </summary>
    internal static Lorrevex.MatVal NestedBinaryA(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int col = 0;
        // This test, and the rows test below, make the post-tested loops act like ordinary for
        // loops. Without them an empty a would still read cell (0,0).
        if ((0 < cols))
        {
            while (true)
            {
                int row = 0;
                if ((0 < rows))
                {
                    do
                    {
                        object right = b.GetAt(row, col);
                        object left = a.GetAt(row, col);
                        object value;
                        if (left is Lorrevex.NumVal leftNumber)
                        {
                            if (right is Lorrevex.NumVal rightNumber)
                            {
                                value = CeilFuzzyScalarScalar(leftNumber, rightNumber);
                            }
                            else if (right is Lorrevex.MatVal rightMatrix)
                            {
                                // The helper takes the matrix first, so the cell order is swapped
                                // here. For example, a cell 3 in a and a cell [1;2] in b become
                                // CeilFuzzyScalarVector([1;2], 3).
                                value = CeilFuzzyScalarVector(rightMatrix, leftNumber);
                            }
                            else
                            {
                                // The report names the argument that is not a scalar or a matrix.
                                // The return below only runs if the reports come back, and it
                                // leaves every later cell of result unset.
                                CeilFuzzyNotScalarOrVector(CeilFuzzyArgumentIndex(2UL));
                                CeilFuzzyNotScalarOrVector(CeilFuzzyArgumentIndex(2UL));
                                CeilFuzzyNotScalarOrVector(CeilFuzzyArgumentIndex(1UL));
                                return result;
                            }
                        }
                        else if (left is Lorrevex.MatVal leftMatrix)
                        {
                            if (right is Lorrevex.NumVal otherNumber)
                            {
                                value = CeilFuzzyVectorScalar(leftMatrix, otherNumber);
                            }
                            else if (right is Lorrevex.MatVal otherMatrix)
                            {
                                value = CeilFuzzyVectorVector(leftMatrix, otherMatrix);
                            }
                            else
                            {
                                CeilFuzzyNotScalarOrVector(CeilFuzzyArgumentIndex(2UL));
                                CeilFuzzyNotScalarOrVector(CeilFuzzyArgumentIndex(1UL));
                                return result;
                            }
                        }
                        else
                        {
                            CeilFuzzyNotScalarOrVector(CeilFuzzyArgumentIndex(1UL));
                            return result;
                        }
                        // Writes to the same (row, col) that was read, so the result keeps the
                        // layout of a.
                        result.SetAt(row, col, value);
                        row = row + 1;
                    }
                    while ((row < rows));
                }
                // The column advances only after every row of the current column is done, which
                // gives column-major order.
                col = col + 1;
                if ((col >= cols))
                {
                    break;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Same walk, shape rule and early stop as NestedBinaryA, but the pairs go to the Ceil helpers
    /// instead of the CeilFuzzy ones.
    /// </summary>
    internal static Lorrevex.MatVal NestedBinaryB(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int col = 0;
        if ((0 < cols))
        {
            while (true)
            {
                int row = 0;
                if ((0 < rows))
                {
                    do
                    {
                        object right = b.GetAt(row, col);
                        object left = a.GetAt(row, col);
                        object value;
                        if (left is Lorrevex.NumVal leftNumber)
                        {
                            if (right is Lorrevex.NumVal rightNumber)
                            {
                                value = CeilScalarScalar(leftNumber, rightNumber);
                            }
                            else if (right is Lorrevex.MatVal rightMatrix)
                            {
                                // As in NestedBinaryA, the matrix cell is passed before the scalar
                                // cell.
                                value = CeilScalarVector(rightMatrix, leftNumber);
                            }
                            else
                            {
                                // Reports the bad argument index. If reporting returns, the cells
                                // filled so far are handed back and the rest stay unset.
                                CeilNotScalarOrVector(CeilArgumentIndex(2UL));
                                CeilNotScalarOrVector(CeilArgumentIndex(2UL));
                                CeilNotScalarOrVector(CeilArgumentIndex(1UL));
                                return result;
                            }
                        }
                        else if (left is Lorrevex.MatVal leftMatrix)
                        {
                            if (right is Lorrevex.NumVal otherNumber)
                            {
                                value = CeilVectorScalar(leftMatrix, otherNumber);
                            }
                            else if (right is Lorrevex.MatVal otherMatrix)
                            {
                                value = CeilVectorVector(leftMatrix, otherMatrix);
                            }
                            else
                            {
                                CeilNotScalarOrVector(CeilArgumentIndex(2UL));
                                CeilNotScalarOrVector(CeilArgumentIndex(1UL));
                                return result;
                            }
                        }
                        else
                        {
                            CeilNotScalarOrVector(CeilArgumentIndex(1UL));
                            return result;
                        }
                        result.SetAt(row, col, value);
                        row = row + 1;
                    }
                    while ((row < rows));
                }
                col = col + 1;
                if ((col >= cols))
                {
                    break;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Scalar kernel for cnorm: writes 0.5·mcerf(x·0.7071067811865476) + 0.5 into res, where
    /// 0.7071067811865476 is 1/√2. For example, x = 2 passes about 1.4142 to mcerf. A non-zero
    /// imaginary part is reported as "must be real". If that report returns, the real part is still
    /// used, and the imaginary part of the result is set to 0 in every case.
    /// </summary>
    internal static void mccnorm(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
    {
        if ((a.ip != 0))
        {
            RaiseNativeError("must be real", 1UL);
        }
        res.rp = (mcerf((a.rp * 0.7071067811865476)) * 0.5 + 0.5);
        res.ip = 0;
    }
    internal static void CnormShapeError()
    {
        RaiseNativeError("must be a scalar or a vector", 1UL);
    }
    /// <summary>
    /// A matrix found inside a nested cell must be one column. A wider one is reported, and if
    /// reporting returns it still goes on to CnormMatrix.
    /// </summary>
    internal static Lorrevex.MatVal CnormVector(Lorrevex.MatVal mx)
    {
        if ((mx.Data.m_cols != 1))
        {
            RaiseNativeError("must be vector", 1UL);
        }
        return CnormMatrix(mx);
    }
    /// <summary>
    /// Wraps mccnorm for one NumVal. The kernel writes straight into result.Data through ref, so no
    /// intermediate copy is needed, and an infinite part raises "floating point error".
    /// </summary>
    internal static Lorrevex.NumVal CnormScalar(Lorrevex.NumVal a)
    {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim dim = a.m_dim;
        // This compares object identity: a Dim equal to identity but held in another instance
        // still goes through Dim.Id.
        if (ReferenceEquals(dim, Lorrevex.Dim.identity))
        {
            result.m_dim = dim;
        }
        else
        {
            result.m_dim = Lorrevex.Dim.Id(dim, 1u);
        }
        mccnorm(ref result.Data, ref a.Data);
        // ref readonly reads the struct in place instead of copying it.
        ref readonly Lorrevex.num_val value = ref result.Data;
        if ((double.IsInfinity(value.rp) || double.IsInfinity(value.ip)))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Matrices with object cells go to CnormNested, whose result keeps whatever dim the MatVal
    /// constructor gave it. Flat matrices go to the real loop or the complex loop, depending on
    /// whether imaginary storage exists. Those loops build a new MatVal, so the dim computed here
    /// is assigned afterwards.
    /// </summary>
    internal static Lorrevex.MatVal CnormMatrix(Lorrevex.MatVal mx)
    {
        if ((mx.HasPtrs))
        {
            return CnormNested(mx);
        }
        Lorrevex.MatVal result;
        Lorrevex.Dim dim = mx.m_dim;
        Lorrevex.Dim resultDim;
        if (ReferenceEquals(dim, Lorrevex.Dim.identity))
        {
            resultDim = dim;
        }
        else
        {
            resultDim = Lorrevex.Dim.Id(dim, 1u);
        }
        // A null imaginary array marks a purely real matrix, which needs only the cheaper real
        // loop.
        if ((mx.m_iarr == null))
        {
            result = CnormReal(mx);
        }
        else
        {
            result = CnormComplex(mx);
        }
        result.m_dim = resultDim;
        return result;
    }
    /// <summary>
    /// Visits the cells column by column. A NumVal goes to CnormScalar and a MatVal to CnormVector,
    /// which then runs CnormMatrix and can reach this method again for deeper nesting. Any other
    /// cell is reported through CnormShapeError and ends the walk.
    /// </summary>
    internal static Lorrevex.MatVal CnormNested(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int col = 0;
        if ((0 < cols))
        {
            while (true)
            {
                int row = 0;
                if ((0 < rows))
                {
                    do
                    {
                        object cell = x.GetAt(row, col);
                        object value;
                        if (cell is Lorrevex.NumVal number)
                        {
                            value = CnormScalar(number);
                        }
                        else if (cell is Lorrevex.MatVal matrix)
                        {
                            value = CnormVector(matrix);
                        }
                        else
                        {
                            CnormShapeError();
                            return result;
                        }
                        result.SetAt(row, col, value);
                        row = row + 1;
                    }
                    while ((row < rows));
                }
                col = col + 1;
                if ((col >= cols))
                {
                    break;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Reads the strided source storage column by column and writes a dense rows×cols result.
    /// Column c starts at m_offset + c·m_anr, so m_anr is the step between columns and may exceed
    /// rows. For example, with rows 2, cols 3, m_anr 5 and offset 1, positions 1, 2, 6, 7, 11 and
    /// 12 fill result indices 0 to 5.
    /// </summary>
    internal static Lorrevex.MatVal CnormComplex(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        // count is 0 when either dimension is 0. The loop is then skipped and the result has empty
        // real storage.
        int count = x.Data.m_cols * rows;
        double[] imaginary = null;
        double[] real = new double[count];
        // The loop reads before it tests, so it must not start on an empty matrix.
        if ((count != 0))
        {
            double[] sourceReal = x.m_rarr;
            double[] sourceImaginary = x.m_iarr;
            int index = 0;
            // columnEnd is the result index at which the current column ends.
            int columnEnd = rows;
            int position = x.m_offset;
            Lorrevex.num_val input = default(Lorrevex.num_val);
            Lorrevex.num_val output = default(Lorrevex.num_val);
            while (true)
            {
                input.rp = sourceReal[position];
                input.ip = sourceImaginary[position];
                position = position + 1;
                // mccnorm sets the imaginary part to 0 in its only path, so the imaginary array is
                // never allocated here and the result is built with null imaginary storage.
                mccnorm(ref output, ref input);
                if ((double.IsInfinity(output.rp) || double.IsInfinity(output.ip)))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                real[index] = output.rp;
                double imaginaryPart = output.ip;
                // The imaginary array is created at the first non-zero imaginary output, and
                // earlier entries keep their default 0. If no such output appears, null goes to
                // the constructor.
                if ((imaginaryPart != 0))
                {
                    if ((imaginary == null))
                    {
                        imaginary = new double[count];
                    }
                    imaginary[index] = imaginaryPart;
                }
                index = index + 1;
                // At a column boundary the loop stops once every element is written. Otherwise the
                // next column's end is set and the padding between columns is skipped.
                if ((index >= columnEnd))
                {
                    if ((index >= count))
                    {
                        break;
                    }
                    columnEnd = columnEnd + rows;
                    // This skips the m_anr - rows unused slots. In the example above, position 3
                    // becomes 6.
                    position = position + (x.Data.m_anr - rows);
                }
            }
        }
        return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
    }
    /// <summary>
    /// Uses the same strided walk as CnormComplex, but reads only real storage and repeats the
    /// mccnorm formula inline. The two must be kept in step.
    /// </summary>
    internal static Lorrevex.MatVal CnormReal(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] values = new double[count];
        if ((count != 0))
        {
            double[] source = x.m_rarr;
            int index = 0;
            int columnEnd = rows;
            int position = x.m_offset;
            while (true)
            {
                double input = source[position];
                position = position + 1;
                // Same expression as mccnorm, without the imaginary-part check, because real input
                // has no imaginary part.
                double value = (mcerf((input * 0.7071067811865476)) * 0.5 + 0.5);
                if ((double.IsInfinity(value)))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                values[index] = value;
                index = index + 1;
                if ((index >= columnEnd))
                {
                    if ((index >= count))
                    {
                        break;
                    }
                    columnEnd = columnEnd + rows;
                    position = position + (x.Data.m_anr - rows);
                }
            }
        }
        return new Lorrevex.MatVal(values, null, rows, x.Data.m_cols);
    }
    /// <summary>
    /// Copies the real part and negates the imaginary part. Negating 0 gives -0.0, which still
    /// compares equal to 0.
    /// </summary>
    internal static void mcconjugate(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
    {
        res.rp = a.rp;
        res.ip = -a.ip;
    }
    /// <summary>
    /// This message says "matrix", not "vector", because conjugation accepts nested cells of any
    /// shape.
    /// </summary>
    internal static void ConjugateShapeError()
    {
        RaiseNativeError("must be a scalar or a matrix", 1UL);
    }
    /// <summary>
    /// Unlike the other functions, conjugation has no single-column rule and no Dim.Id step: a flat
    /// result gets the input's dim object itself. Object-celled matrices go to ConjugateNested.
    /// </summary>
    internal static Lorrevex.MatVal ConjugateMatrix(Lorrevex.MatVal mx)
    {
        if ((mx.HasPtrs))
        {
            return ConjugateNested(mx);
        }
        Lorrevex.MatVal result;
        Lorrevex.Dim dim = mx.m_dim;
        if ((mx.m_iarr == null))
        {
            result = ConjugateReal(mx);
        }
        else
        {
            result = ConjugateComplex(mx);
        }
        result.m_dim = dim;
        return result;
    }
    /// <summary>
    /// The result shares the input's dim by reference. Only an infinite input part can make the
    /// infinity check fire, since negation keeps magnitude.
    /// </summary>
    internal static Lorrevex.NumVal ConjugateScalar(Lorrevex.NumVal a)
    {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        result.m_dim = a.m_dim;
        mcconjugate(ref result.Data, ref a.Data);
        ref readonly Lorrevex.num_val value = ref result.Data;
        if ((double.IsInfinity(value.rp) || double.IsInfinity(value.ip)))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// A MatVal cell goes straight to ConjugateMatrix, so nested cells of any shape are accepted
    /// and conjugated recursively.
    /// </summary>
    internal static Lorrevex.MatVal ConjugateNested(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int col = 0;
        if ((0 < cols))
        {
            while (true)
            {
                int row = 0;
                if ((0 < rows))
                {
                    do
                    {
                        object cell = x.GetAt(row, col);
                        object value;
                        if (cell is Lorrevex.NumVal number)
                        {
                            value = ConjugateScalar(number);
                        }
                        else if (cell is Lorrevex.MatVal matrix)
                        {
                            value = ConjugateMatrix(matrix);
                        }
                        else
                        {
                            ConjugateShapeError();
                            return result;
                        }
                        result.SetAt(row, col, value);
                        row = row + 1;
                    }
                    while ((row < rows));
                }
                col = col + 1;
                if ((col >= cols))
                {
                    break;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Uses the same strided walk as CnormComplex. Because -0.0 != 0 is false, input whose
    /// imaginary parts are all zero gives a result with null imaginary storage.
    /// </summary>
    internal static Lorrevex.MatVal ConjugateComplex(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] imaginary = null;
        double[] real = new double[count];
        if ((count != 0))
        {
            double[] sourceReal = x.m_rarr;
            double[] sourceImaginary = x.m_iarr;
            int index = 0;
            int columnEnd = rows;
            int position = x.m_offset;
            Lorrevex.num_val input = default(Lorrevex.num_val);
            Lorrevex.num_val output = default(Lorrevex.num_val);
            while (true)
            {
                input.rp = sourceReal[position];
                input.ip = sourceImaginary[position];
                position = position + 1;
                mcconjugate(ref output, ref input);
                if ((double.IsInfinity(output.rp) || double.IsInfinity(output.ip)))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                real[index] = output.rp;
                double imaginaryPart = output.ip;
                // This test decides whether the imaginary array gets allocated. Zero and
                // negative-zero parts both skip it.
                if ((imaginaryPart != 0))
                {
                    if ((imaginary == null))
                    {
                        imaginary = new double[count];
                    }
                    imaginary[index] = imaginaryPart;
                }
                index = index + 1;
                if ((index >= columnEnd))
                {
                    if ((index >= count))
                    {
                        break;
                    }
                    columnEnd = columnEnd + rows;
                    position = position + (x.Data.m_anr - rows);
                }
            }
        }
        return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
    }
    /// <summary>
    /// The conjugate of a real value is the value itself, so this only compacts strided storage
    /// into a dense array. An infinite input still raises "floating point error".
    /// </summary>
    internal static Lorrevex.MatVal ConjugateReal(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] values = new double[count];
        if ((count != 0))
        {
            double[] source = x.m_rarr;
            int index = 0;
            int columnEnd = rows;
            int position = x.m_offset;
            while (true)
            {
                double value = source[position];
                position = position + 1;
                if ((double.IsInfinity(value)))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                values[index] = value;
                index = index + 1;
                if ((index >= columnEnd))
                {
                    if ((index >= count))
                    {
                        break;
                    }
                    columnEnd = columnEnd + rows;
                    position = position + (x.Data.m_anr - rows);
                }
            }
        }
        return new Lorrevex.MatVal(values, null, rows, x.Data.m_cols);
    }
    /// <summary>
    /// Complex cosine using cos(x+iy) = cos x·cosh y − i·sin x·sinh y. A real part beyond ±1e12 is
    /// reported as "significance lost". A NaN real part passes that test, because comparisons with
    /// NaN are false.
    /// </summary>
    internal static void mccos(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
    {
        double imaginary = a.ip;
        double real = a.rp;
        if ((real > 1000000000000) || (real < -1000000000000))
        {
            RaiseNativeError("significance lost", 18446744073709551615UL);
        }
        if ((imaginary != 0))
        {
            // When x is 0, sin x is 0 and cos x is 1, so only cosh y is left. For example, 0+1i
            // gives cosh(1)+0i.
            if ((real != 0))
            {
                res.rp = (Math.Cos(real) * cosh(imaginary));
                res.ip = (-Math.Sin(real) * sinh(imaginary));
            }
            else
            {
                res.rp = cosh(imaginary);
                res.ip = 0;
            }
        }
        else
        {
            res.rp = Math.Cos(real);
            res.ip = 0;
        }
    }
    /// <summary>
    /// Real-only cosine with the same ±1e12 bound, used by CosReal.
    /// </summary>
    internal static double mccos(double y)
    {
        if ((Math.Abs(y) > 1000000000000))
        {
            RaiseNativeError("significance lost", 18446744073709551615UL);
        }
        return Math.Cos(y);
    }
    internal static void CosShapeError()
    {
        RaiseNativeError("must be a scalar or a vector", 1UL);
    }
    /// <summary>
    /// Single-column rule for matrices inside nested cells, as in CnormVector.
    /// </summary>
    internal static Lorrevex.MatVal CosVector(Lorrevex.MatVal mx)
    {
        if ((mx.Data.m_cols != 1))
        {
            RaiseNativeError("must be vector", 1UL);
        }
        return CosMatrix(mx);
    }
    /// <summary>
    /// Same dim handling and infinity check as CnormScalar, around mccos.
    /// </summary>
    internal static Lorrevex.NumVal CosScalar(Lorrevex.NumVal a)
    {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim dim = a.m_dim;
        if (ReferenceEquals(dim, Lorrevex.Dim.identity))
        {
            result.m_dim = dim;
        }
        else
        {
            result.m_dim = Lorrevex.Dim.Id(dim, 1u);
        }
        mccos(ref result.Data, ref a.Data);
        ref readonly Lorrevex.num_val value = ref result.Data;
        if ((double.IsInfinity(value.rp) || double.IsInfinity(value.ip)))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Same routing as CnormMatrix: nested, real or complex, with the dim assigned after the loop.
    /// </summary>
    internal static Lorrevex.MatVal CosMatrix(Lorrevex.MatVal mx)
    {
        if ((mx.HasPtrs))
        {
            return CosNested(mx);
        }
        Lorrevex.MatVal result;
        Lorrevex.Dim dim = mx.m_dim;
        Lorrevex.Dim resultDim;
        if (ReferenceEquals(dim, Lorrevex.Dim.identity))
        {
            resultDim = dim;
        }
        else
        {
            resultDim = Lorrevex.Dim.Id(dim, 1u);
        }
        if ((mx.m_iarr == null))
        {
            result = CosReal(mx);
        }
        else
        {
            result = CosComplex(mx);
        }
        result.m_dim = resultDim;
        return result;
    }
    /// <summary>
    /// Same cell walk as CnormNested. Matrix cells pass through CosVector, so each must be one
    /// column.
    /// </summary>
    internal static Lorrevex.MatVal CosNested(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int col = 0;
        if ((0 < cols))
        {
            while (true)
            {
                int row = 0;
                if ((0 < rows))
                {
                    do
                    {
                        object cell = x.GetAt(row, col);
                        object value;
                        if (cell is Lorrevex.NumVal number)
                        {
                            value = CosScalar(number);
                        }
                        else if (cell is Lorrevex.MatVal matrix)
                        {
                            value = CosVector(matrix);
                        }
                        else
                        {
                            CosShapeError();
                            return result;
                        }
                        result.SetAt(row, col, value);
                        row = row + 1;
                    }
                    while ((row < rows));
                }
                col = col + 1;
                if ((col >= cols))
                {
                    break;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Same strided walk as CnormComplex. Only inputs with a non-zero imaginary part can produce
    /// non-zero imaginary outputs.
    /// </summary>
    internal static Lorrevex.MatVal CosComplex(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] imaginary = null;
        double[] real = new double[count];
        if ((count != 0))
        {
            double[] sourceReal = x.m_rarr;
            double[] sourceImaginary = x.m_iarr;
            int index = 0;
            int columnEnd = rows;
            int position = x.m_offset;
            Lorrevex.num_val input = default(Lorrevex.num_val);
            Lorrevex.num_val output = default(Lorrevex.num_val);
            while (true)
            {
                input.rp = sourceReal[position];
                input.ip = sourceImaginary[position];
                position = position + 1;
                mccos(ref output, ref input);
                if ((double.IsInfinity(output.rp) || double.IsInfinity(output.ip)))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                real[index] = output.rp;
                double imaginaryPart = output.ip;
                if ((imaginaryPart != 0))
                {
                    if ((imaginary == null))
                    {
                        imaginary = new double[count];
                    }
                    imaginary[index] = imaginaryPart;
                }
                index = index + 1;
                if ((index >= columnEnd))
                {
                    if ((index >= count))
                    {
                        break;
                    }
                    columnEnd = columnEnd + rows;
                    position = position + (x.Data.m_anr - rows);
                }
            }
        }
        return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
    }
    /// <summary>
    /// Uses the same strided walk with the one-argument mccos, so the ±1e12 check applies to each
    /// element.
    /// </summary>
    internal static Lorrevex.MatVal CosReal(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] values = new double[count];
        if ((count != 0))
        {
            double[] source = x.m_rarr;
            int index = 0;
            int columnEnd = rows;
            int position = x.m_offset;
            while (true)
            {
                double input = source[position];
                position = position + 1;
                double value = mccos(input);
                if ((double.IsInfinity(value)))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                values[index] = value;
                index = index + 1;
                if ((index >= columnEnd))
                {
                    if ((index >= count))
                    {
                        break;
                    }
                    columnEnd = columnEnd + rows;
                    position = position + (x.Data.m_anr - rows);
                }
            }
        }
        return new Lorrevex.MatVal(values, null, rows, x.Data.m_cols);
    }
    /// <summary>
    /// Complex hyperbolic cosine. A real part beyond ±710.47 is reported as "overflow" before any
    /// computing. The general case uses cosh(x+iy) = cos y·cosh x + i·sin y·sinh x. The closing
    /// check reports "overflow" again if either part of the result came out infinite.
    /// </summary>
    internal static void mccosh(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
    {
        double real = a.rp;
        if ((Math.Abs(real) > 710.47))
        {
            RaiseNativeError("overflow", 18446744073709551615UL);
        }
        double imaginary = a.ip;
        // Purely real input needs only cosh of the real part.
        if ((imaginary == 0))
        {
            res.rp = cosh(real);
            res.ip = 0;
        }
        else
        {
            // When x is 0, sinh x is 0 and cosh x is 1, so the result is cos y. For example, 0+πi
            // gives −1+0i.
            if ((real == 0))
            {
                res.ip = 0;
                res.rp = Math.Cos(a.ip);
            }
            else
            {
                res.rp = (Math.Cos(imaginary) * cosh(real));
                res.ip = (Math.Sin(a.ip) * sinh(a.rp));
            }
        }
        if (((((double.IsNegativeInfinity(res.rp)) || (double.IsPositiveInfinity(res.rp))) || (double.IsNegativeInfinity(res.ip))) || (double.IsPositiveInfinity(res.ip))))
        {
            RaiseNativeError("overflow", 18446744073709551615UL);
        }
    }
    /// <summary>
    /// Real-only form with no input bound: it relies only on the infinite-result test. The return 0
    /// is reached only if the report returns.
    /// </summary>
    internal static double mccosh(double y)
    {
        double value = cosh(y);
        if (!double.IsNegativeInfinity(value) && !double.IsPositiveInfinity(value))
        {
            return value;
        }
        RaiseNativeError("overflow", 18446744073709551615UL);
        return 0;
    }
    internal static void CoshShapeError()
    {
        RaiseNativeError("must be a scalar or a vector", 1UL);
    }
    internal static Lorrevex.MatVal CoshVector(Lorrevex.MatVal mx)
    {
        if ((mx.Data.m_cols != 1))
        {
            RaiseNativeError("must be vector", 1UL);
        }
        return CoshMatrix(mx);
    }
    /// <summary>
    /// mccosh already reports infinite parts as "overflow", so the "floating point error" check
    /// here only acts if that report returns.
    /// </summary>
    internal static Lorrevex.NumVal CoshScalar(Lorrevex.NumVal a)
    {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim dim = a.m_dim;
        if (ReferenceEquals(dim, Lorrevex.Dim.identity))
        {
            result.m_dim = dim;
        }
        else
        {
            result.m_dim = Lorrevex.Dim.Id(dim, 1u);
        }
        mccosh(ref result.Data, ref a.Data);
        ref readonly Lorrevex.num_val value = ref result.Data;
        if ((double.IsInfinity(value.rp) || double.IsInfinity(value.ip)))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Same routing as CnormMatrix, with mccosh as the element kernel.
    /// </summary>
    internal static Lorrevex.MatVal CoshMatrix(Lorrevex.MatVal mx)
    {
        if ((mx.HasPtrs))
        {
            return CoshNested(mx);
        }
        Lorrevex.MatVal result;
        Lorrevex.Dim dim = mx.m_dim;
        Lorrevex.Dim resultDim;
        if (ReferenceEquals(dim, Lorrevex.Dim.identity))
        {
            resultDim = dim;
        }
        else
        {
            resultDim = Lorrevex.Dim.Id(dim, 1u);
        }
        if ((mx.m_iarr == null))
        {
            result = CoshReal(mx);
        }
        else
        {
            result = CoshComplex(mx);
        }
        result.m_dim = resultDim;
        return result;
    }
    /// <summary>
    /// Same cell walk as CnormNested. Matrix cells go through CoshVector and must be one column.
    /// </summary>
    internal static Lorrevex.MatVal CoshNested(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int col = 0;
        if ((0 < cols))
        {
            while (true)
            {
                int row = 0;
                if ((0 < rows))
                {
                    do
                    {
                        object cell = x.GetAt(row, col);
                        object value;
                        if (cell is Lorrevex.NumVal number)
                        {
                            value = CoshScalar(number);
                        }
                        else if (cell is Lorrevex.MatVal matrix)
                        {
                            value = CoshVector(matrix);
                        }
                        else
                        {
                            CoshShapeError();
                            return result;
                        }
                        result.SetAt(row, col, value);
                        row = row + 1;
                    }
                    while ((row < rows));
                }
                col = col + 1;
                if ((col >= cols))
                {
                    break;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Same strided walk as CnormComplex, each element passing the ±710.47 input bound inside
    /// mccosh.
    /// </summary>
    internal static Lorrevex.MatVal CoshComplex(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] imaginary = null;
        double[] real = new double[count];
        if ((count != 0))
        {
            double[] sourceReal = x.m_rarr;
            double[] sourceImaginary = x.m_iarr;
            int index = 0;
            int columnEnd = rows;
            int position = x.m_offset;
            Lorrevex.num_val input = default(Lorrevex.num_val);
            Lorrevex.num_val output = default(Lorrevex.num_val);
            while (true)
            {
                input.rp = sourceReal[position];
                input.ip = sourceImaginary[position];
                position = position + 1;
                mccosh(ref output, ref input);
                if ((double.IsInfinity(output.rp) || double.IsInfinity(output.ip)))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                real[index] = output.rp;
                double imaginaryPart = output.ip;
                if ((imaginaryPart != 0))
                {
                    if ((imaginary == null))
                    {
                        imaginary = new double[count];
                    }
                    imaginary[index] = imaginaryPart;
                }
                index = index + 1;
                if ((index >= columnEnd))
                {
                    if ((index >= count))
                    {
                        break;
                    }
                    columnEnd = columnEnd + rows;
                    position = position + (x.Data.m_anr - rows);
                }
            }
        }
        return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
    }
    /// <summary>
    /// Uses mccosh(double), so real elements are bounded only by the infinite-result test, not by
    /// 710.47.
    /// </summary>
    internal static Lorrevex.MatVal CoshReal(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] values = new double[count];
        if ((count != 0))
        {
            double[] source = x.m_rarr;
            int index = 0;
            int columnEnd = rows;
            int position = x.m_offset;
            while (true)
            {
                double input = source[position];
                position = position + 1;
                double value = mccosh(input);
                if ((double.IsInfinity(value)))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                values[index] = value;
                index = index + 1;
                if ((index >= columnEnd))
                {
                    if ((index >= count))
                    {
                        break;
                    }
                    columnEnd = columnEnd + rows;
                    position = position + (x.Data.m_anr - rows);
                }
            }
        }
        return new Lorrevex.MatVal(values, null, rows, x.Data.m_cols);
    }
    /// <summary>
    /// Complex cotangent using cot(x+iy) = (sin 2x − i·sinh 2y)/(cosh 2y − cos 2x). A real part
    /// beyond ±1e12 is reported as "significance lost". Purely real input goes to the one-argument
    /// mccot. When the denominator is small, it is rebuilt from a series to avoid losing digits to
    /// cancellation.
    /// </summary>
    internal static void mccot(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
    {
        double real = a.rp;
        if ((Math.Abs(real) > 1000000000000))
        {
            RaiseNativeError("significance lost", 18446744073709551615UL);
        }
        double imaginary = a.ip;
        if ((imaginary == 0))
        {
            res.rp = mccot(real);
            res.ip = 0;
        }
        else
        {
            // The numerator uses the unreduced 2x and 2y. Only the denominator is rebuilt below.
            double doubledImaginary = (imaginary * 2);
            double doubledReal = (real * 2);
            double denominator = (cosh(doubledImaginary) - Math.Cos(doubledReal));
            double sine = Math.Sin(doubledReal);
            double negativeSinh = -sinh(doubledImaginary);
            bool seriesVanished = false;
            // Below 0.25, cosh 2y and cos 2x are both close to 1, so subtracting them directly
            // loses significant digits.
            if ((Math.Abs(denominator) < 0.25))
            {
                // The nearest whole multiple of π to x, with halves rounded away from zero. For
                // example, x = 3.2 gives 1.0186…, so multiple is 1.
                double quotient = (real / 3.141592653589793);
                double multiple;
                if ((quotient >= 0))
                {
                    multiple = Math.Truncate(quotient + 0.5);
                }
                else
                {
                    multiple = Math.Truncate(quotient - 0.5);
                }
                double imaginarySquare = (imaginary * 4 * imaginary);
                double imaginaryPower = imaginarySquare;
                double multipleValue = multiple;
                // Subtracts multiple·π in three pieces whose sum is π, then doubles the result, so
                // v = 2(x − nπ). Because cos 2x has period π in x, cos 2x = cos v. For x = 3.2
                // this gives v ≈ 0.1168.
                double reduced = ((((real - multipleValue * 3.141592651605606) - multipleValue * 1.9841871479187034E-09) - multipleValue * 1.1442377452219664E-17) * 2);
                // reduced now holds −v², the factor that turns each v^(2k) term into the next one
                // with the sign flipped.
                reduced = (-reduced * reduced);
                int order = 2;
                double realPower = -reduced;
                double factorial = 2;
                // First series term (k = 1) of cosh u − cos v = Σ (u^(2k) − (−1)^k·v^(2k))/(2k)!
                // with u = 2y. For x = 3.2 and y = 0.01 it is (0.01364 + 0.0004)/2 ≈ 0.00702.
                double sum = ((realPower + imaginarySquare) * 0.5 + 0);
                // The first term is 0 only when both v and y are 0, which is a pole of cot. That
                // case is flagged instead of looping on a zero sum.
                if ((sum == 0))
                {
                    seriesVanished = true;
                }
                else
                {
                    // Each pass raises both powers by one step, grows factorial to (2k)! using
                    // (order−1)·order, and adds the next term. The loop ends when adding a term no
                    // longer changes sum. denominator is then equal to sum.
                    do
                    {
                        denominator = sum;
                        order = order + 2;
                        factorial = ((order - 1) * order * factorial);
                        imaginaryPower = (imaginarySquare * imaginaryPower);
                        realPower = (realPower * reduced);
                        sum = ((realPower + imaginaryPower) / factorial + sum);
                    }
                    while ((sum != denominator));
                }
            }
            // A pole found by the series, or an exact zero from the direct formula, is reported as
            // "overflow".
            if (seriesVanished || (denominator == 0))
            {
                RaiseNativeError("overflow", 18446744073709551615UL);
            }
            res.rp = (sine / denominator);
            res.ip = (negativeSinh / denominator);
        }
    }
    /// <summary>
    /// Used by CotNested for cells that are neither NumVal nor MatVal.
    /// </summary>
    internal static void CotShapeError()
    {
        RaiseNativeError("must be a scalar or a vector", 1UL);
    }
    internal static Lorrevex.MatVal CotVector(Lorrevex.MatVal mx)
    {
        if ((mx.Data.m_cols != 1))
        {
            RaiseNativeError("must be vector", 1UL);
        }
        return CotMatrix(mx);
    }
    /// <summary>
    /// Same dim handling and infinity check as CnormScalar, around mccot.
    /// </summary>
    internal static Lorrevex.NumVal CotScalar(Lorrevex.NumVal a)
    {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim dim = a.m_dim;
        if (ReferenceEquals(dim, Lorrevex.Dim.identity))
        {
            result.m_dim = dim;
        }
        else
        {
            result.m_dim = Lorrevex.Dim.Id(dim, 1u);
        }
        mccot(ref result.Data, ref a.Data);
        ref readonly Lorrevex.num_val value = ref result.Data;
        if ((double.IsInfinity(value.rp) || double.IsInfinity(value.ip)))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Same routing as CnormMatrix, with mccot as the element kernel.
    /// </summary>
    internal static Lorrevex.MatVal CotMatrix(Lorrevex.MatVal mx)
    {
        if ((mx.HasPtrs))
        {
            return CotNested(mx);
        }
        Lorrevex.MatVal result;
        Lorrevex.Dim dim = mx.m_dim;
        Lorrevex.Dim resultDim;
        if (ReferenceEquals(dim, Lorrevex.Dim.identity))
        {
            resultDim = dim;
        }
        else
        {
            resultDim = Lorrevex.Dim.Id(dim, 1u);
        }
        if ((mx.m_iarr == null))
        {
            result = CotReal(mx);
        }
        else
        {
            result = CotComplex(mx);
        }
        result.m_dim = resultDim;
        return result;
    }
    /// <summary>
    /// Same cell walk as CnormNested. Matrix cells go through CotVector and must be one column.
    /// </summary>
    internal static Lorrevex.MatVal CotNested(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int col = 0;
        if ((0 < cols))
        {
            while (true)
            {
                int row = 0;
                if ((0 < rows))
                {
                    do
                    {
                        object cell = x.GetAt(row, col);
                        object value;
                        if (cell is Lorrevex.NumVal number)
                        {
                            value = CotScalar(number);
                        }
                        else if (cell is Lorrevex.MatVal matrix)
                        {
                            value = CotVector(matrix);
                        }
                        else
                        {
                            CotShapeError();
                            return result;
                        }
                        result.SetAt(row, col, value);
                        row = row + 1;
                    }
                    while ((row < rows));
                }
                col = col + 1;
                if ((col >= cols))
                {
                    break;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Same strided walk as CnormComplex. Elements with imaginary part 0 follow the real branch of
    /// mccot, so they produce imaginary 0.
    /// </summary>
    internal static Lorrevex.MatVal CotComplex(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] imaginary = null;
        double[] real = new double[count];
        if ((count != 0))
        {
            double[] sourceReal = x.m_rarr;
            double[] sourceImaginary = x.m_iarr;
            int index = 0;
            int columnEnd = rows;
            int position = x.m_offset;
            Lorrevex.num_val input = default(Lorrevex.num_val);
            Lorrevex.num_val output = default(Lorrevex.num_val);
            while (true)
            {
                input.rp = sourceReal[position];
                input.ip = sourceImaginary[position];
                position = position + 1;
                mccot(ref output, ref input);
                if ((double.IsInfinity(output.rp) || double.IsInfinity(output.ip)))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                real[index] = output.rp;
                double imaginaryPart = output.ip;
                if ((imaginaryPart != 0))
                {
                    if ((imaginary == null))
                    {
                        imaginary = new double[count];
                    }
                    imaginary[index] = imaginaryPart;
                }
                index = index + 1;
                if ((index >= columnEnd))
                {
                    if ((index >= count))
                    {
                        break;
                    }
                    columnEnd = columnEnd + rows;
                    position = position + (x.Data.m_anr - rows);
                }
            }
        }
        return new Lorrevex.MatVal(real, imaginary, rows, x.Data.m_cols);
    }
    /// <summary>
    /// Same strided walk, calling the one-argument mccot that the complex kernel also uses when the
    /// imaginary part is zero.
    /// </summary>
    internal static Lorrevex.MatVal CotReal(Lorrevex.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] values = new double[count];
        if ((count != 0))
        {
            double[] source = x.m_rarr;
            int index = 0;
            int columnEnd = rows;
            int position = x.m_offset;
            while (true)
            {
                double input = source[position];
                position = position + 1;
                double value = mccot(input);
                if ((double.IsInfinity(value)))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                values[index] = value;
                index = index + 1;
                if ((index >= columnEnd))
                {
                    if ((index >= count))
                    {
                        break;
                    }
                    columnEnd = columnEnd + rows;
                    position = position + (x.Data.m_anr - rows);
                }
            }
        }
        return new Lorrevex.MatVal(values, null, rows, x.Data.m_cols);
    }
}
