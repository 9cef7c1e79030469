/*
 * Applies scalar numeric routines across matrices. Each kernel binds one routine to one of five
 * loop shapes (Each, Pairs, PairsSwapped, ScalarFirst, ScalarLast), and each shape reads operand
 * cells through Cell and builds a new dense, column-major result through Fill, which raises on any
 * infinite part. Matrices whose cells hold numbers or further matrices go through Cells instead:
 * each cell goes back into the family's scalar or vector form, and the walk stops at the first
 * cell of any other kind. The Ceil, Floor and Trunc wrappers read
 * RuntimeOptions.strict_comparisons on every element, so changing the option takes effect on the
 * next element computed. The mod, sin, sinc and sinh families wrap the kernels with a one-column
 * check, a nested-cell path and the copying of the operands' m_dim onto the result.
 */
using System;
using Lorrevex;
using Mpl.Run;

/// <summary>
/// The members of Module1 that the decompiled files call and that none of them holds: the flat
/// element-wise kernels (one loop per real/complex pairing, applying the scalar routine mcX of the
/// function), the nested-cell walks, the index and error helpers of a few families, the sin, sinc
/// and sinh families, and the scalar routines of the native half (mcmod, mcsin, mcsinh, mcsinc, the
/// complex erf/erfc forms, the real cot, atan2). Each kernel names its routine and the operand order
/// of the dispatcher that calls it: a scalar-first dispatcher (the scalar was the left argument)
/// computes op(s, a[i]), a swapped one op(b[i], a[i]).
/// Kernel names: the function, the operand kinds the dispatcher picks the kernel for (Real: no
/// imaginary array, or a zero imaginary part; a complex matrix takes either scalar), then the form:
/// OpXYMatrices computes op(a[i], b[i]) for a of kind X and b of kind Y, OpXScalarYMatrix
/// op(s, a[i]) and OpXMatrixYScalar op(a[i], s). Swapped marks the copies that serve the swapped
/// family of dispatchers (its pairwise kernels compute op(b[i], a[i]); add keeps op(a[i], b[i]),
/// the same sum), SwappedInner the copies that the nested walks of that family reach.
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// Shape of a one-operand routine: it writes its answer into r and reads a. Every caller below
    /// passes a local copy of the cell, so a routine that writes to a cannot change the source
    /// matrix.
    /// </summary>
    internal delegate void Op1(ref num_val r, ref num_val a);
    /// <summary>
    /// Shape of a two-operand routine: the first operand after r is the left argument. The loop
    /// shapes below choose which value goes first, and that choice is the only difference between a
    /// kernel and its Swapped copy.
    /// </summary>
    internal delegate void Op2(ref num_val r, ref num_val a, ref num_val b);

    /// <summary>
    /// Reads the complex value at row i, column j, where m_offset is the first element and m_anr is
    /// the distance between columns; for example, offset 0 and m_anr 3 put (1, 2) at k = 1 + 2 * 3
    /// = 7.
    /// </summary>
    static num_val Cell(MatVal m, int i, int j)
    {
        int k = m.m_offset + i + j * m.Data.m_anr;
        // A matrix with no imaginary array reads as purely real here, so one loop serves real and
        // complex operands alike; this is why the Real and Complex kernels of a family can share a
        // body.
        return new num_val(m.m_rarr[k], m.m_iarr == null ? 0d : m.m_iarr[k]);
    }

    /// <summary>
    /// A dense matrix of a's shape from f at each cell, column by column. An infinite part is a
    /// floating point error; the imaginary array is made only when a result needs it.
    /// </summary>
    static MatVal Fill(MatVal a, Func<int, int, num_val> f)
    {
        // The result always takes a's shape. For the two-matrix shapes, b is indexed with the same
        // (i, j) and no shape check is made here, so callers must pass a b with at least a's rows
        // and columns.
        int rows = a.Data.m_rows, cols = a.Data.m_cols;
        double[] re = new double[rows * cols];
        // The imaginary array is allocated only when the first nonzero imaginary part appears.
        // Cells written before that had zero imaginary parts, and the new array already holds
        // zeros for them, so nothing is lost; an all-real result keeps im null.
        double[] im = null;
        for (int j = 0; j < cols; j++)
            for (int i = 0; i < rows; i++)
            {
                num_val r = f(i, j);
                // Only an infinite part is rejected: a NaN part, such as one produced by dividing
                // zero by zero, passes this check and is stored.
                if (double.IsInfinity(r.rp) || double.IsInfinity(r.ip))
                    AppException.Raise("floating point error");
                // The result is packed with a column stride of rows and no offset, so it never
                // inherits the source's m_offset or m_anr even when Cell read through them.
                re[i + j * rows] = r.rp;
                if (r.ip != 0d)
                {
                    if (im == null) im = new double[rows * cols];
                    im[i + j * rows] = r.ip;
                }
            }
        // The result carries no m_dim; callers that need the operands' unit, such as the mod and
        // unary vector forms, set it after this returns.
        return new MatVal(re, im, rows, cols);
    }

    /// <summary>
    /// Unary shape: r[i] = op(a[i]).
    /// </summary>
    static MatVal Each(MatVal a, Op1 op) => Fill(a, (i, j) => { num_val x = Cell(a, i, j), r = default; op(ref r, ref x); return r; });
    /// <summary>
    /// Pairwise shape: r[i] = op(a[i], b[i]), with the shape taken from a.
    /// </summary>
    static MatVal Pairs(MatVal a, MatVal b, Op2 op) => Fill(a, (i, j) => { num_val x = Cell(a, i, j), y = Cell(b, i, j), r = default; op(ref r, ref x, ref y); return r; });
    /// <summary>
    /// Reversed pairwise shape: the cell of b becomes the left operand, so r[i] = op(b[i], a[i]),
    /// while the shape is still taken from a; with a = [5] and b = [2], op receives (2, 5).
    /// </summary>
    static MatVal PairsSwapped(MatVal a, MatVal b, Op2 op) => Fill(a, (i, j) => { num_val x = Cell(a, i, j), y = Cell(b, i, j), r = default; op(ref r, ref y, ref x); return r; });
    /// <summary>
    /// The scalar is captured once and handed by reference to the routine for every cell, as the
    /// left operand. The routine must leave s unchanged so that later cells see the same scalar.
    /// </summary>
    static MatVal ScalarFirst(MatVal a, num_val s, Op2 op) => Fill(a, (i, j) => { num_val x = Cell(a, i, j), r = default; op(ref r, ref s, ref x); return r; });
    /// <summary>
    /// The same as ScalarFirst with the scalar as the right operand: r[i] = op(a[i], s).
    /// </summary>
    static MatVal ScalarLast(MatVal a, num_val s, Op2 op) => Fill(a, (i, j) => { num_val x = Cell(a, i, j), r = default; op(ref r, ref x, ref s); return r; });

    /// <summary>
    /// Walks a matrix of cells column by column: a number goes to scalar, a matrix to vector, and
    /// anything else is reported, returning the cells done so far.
    /// </summary>
    static MatVal Cells(MatVal x, Func<NumVal, object> scalar, Func<MatVal, object> vector, Action error)
    {
        // The result is a cell matrix of x's shape, filled in the same column-by-column order as
        // Fill.
        int rows = x.Data.m_rows, cols = x.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
            for (int row = 0; row < rows; row++)
            {
                // A cell is either a number, a matrix or something else. Only the first two kinds
                // have a form to go back into.
                object element = x.GetAt(row, col);
                object value;
                // The vector callback is usually the family's own vector form, so a cell holding a
                // matrix repeats the whole check-and-walk on that inner matrix.
                if (element is NumVal number) value = scalar(number);
                else if (element is MatVal matrix) value = vector(matrix);
                else { error(); return result; }
                result.SetAt(row, col, value);
            }
        return result;
    }

    /// <summary>Cells against one scalar; a cell of any other kind is reported as argument index(1).</summary>
    static MatVal CellsWithScalar(MatVal a, NumVal s, Func<NumVal, NumVal, object> number, Func<MatVal, NumVal, object> vector, Action<ulong> error, Func<ulong, ulong> index)
    {
        // The error callback gets index(1), not 1, so each family chooses the position it reports
        // for the matrix operand. SwappedModOperand turns 1 into 2 when the matrix was the right
        // argument.
        return Cells(a, e => number(e, s), m => vector(m, s), () => error(index(1uL)));
    }

    /// <summary>
    /// The option is read on every element rather than once per call, so strict and fuzzy
    /// comparison share one kernel body. FloorOpt and TruncOpt below follow the same pattern.
    /// </summary>
    static void CeilOpt(ref num_val r, ref num_val a, ref num_val b) { if (RuntimeOptions.strict_comparisons) mcCeilStrict(ref r, ref a, ref b); else mcCeilFuzzy(ref r, ref a, ref b); }
    /// <summary>
    /// The one-operand counterpart of CeilOpt, used by the unary Ceil kernels.
    /// </summary>
    static void CeilUnaryOpt(ref num_val r, ref num_val a) { if (RuntimeOptions.strict_comparisons) mcceilStrict(ref r, ref a); else mcceilFuzzy(ref r, ref a); }
    static void FloorOpt(ref num_val r, ref num_val a, ref num_val b) { if (RuntimeOptions.strict_comparisons) mcFloorStrict(ref r, ref a, ref b); else mcFloorFuzzy(ref r, ref a, ref b); }
    static void TruncOpt(ref num_val r, ref num_val a, ref num_val b) { if (RuntimeOptions.strict_comparisons) mcTruncStrict(ref r, ref a, ref b); else mcTruncFuzzy(ref r, ref a, ref b); }

    // add
    internal static MatVal AddComplexScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcadd);
    /// <summary>
    /// The add kernels differ only in whether the scalar goes first or last. Even the Swapped
    /// pairwise copies use Pairs, so every add kernel computes op(a[i], b[i]) or puts the scalar on
    /// the side its name gives.
    /// </summary>
    internal static MatVal AddScalarComplexMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcadd);
    internal static MatVal AddRealScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcadd);
    internal static MatVal AddRealMatrixComplexScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcadd);
    internal static MatVal AddComplexMatrixScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcadd);
    internal static MatVal AddRealMatrixRealScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcadd);
    internal static MatVal AddRealMatrixComplexScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcadd);
    internal static MatVal AddComplexMatrixScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcadd);
    /// <summary>
    /// With the imaginary array read as zero by Cell, these four pairings run the same loop and
    /// differ only in the name a dispatcher picks.
    /// </summary>
    internal static MatVal AddRealComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal AddComplexRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal AddComplexComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal AddRealRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal AddRealComplexMatricesSwapped(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal AddComplexRealMatricesSwapped(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal AddComplexComplexMatricesSwapped(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal AddRealRealMatricesSwapped(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal AddRealComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal AddComplexRealMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal AddComplexComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcadd);

    // angle
    internal static double RealAtan2(double y, double x) => Math.Atan2(y, x);
    /// <summary>
    /// Each angle kernel passes its operands to mcangle in the order of its loop shape; the
    /// SwappedInner copies keep op(a[i], b[i]).
    /// </summary>
    internal static MatVal AngleRealRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcangle);
    internal static MatVal AngleRealComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcangle);
    internal static MatVal AngleComplexRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcangle);
    internal static MatVal AngleComplexComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcangle);
    internal static MatVal AngleRealComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcangle);
    internal static MatVal AngleComplexRealMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcangle);
    internal static MatVal AngleComplexComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcangle);
    /// <summary>
    /// The Swapped pairwise angle kernels reverse the operands: AngleRealRealMatricesSwapped(a,
    /// b)[i] is mcangle(b[i], a[i]).
    /// </summary>
    internal static MatVal AngleRealRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcangle);
    internal static MatVal AngleRealComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcangle);
    internal static MatVal AngleComplexRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcangle);
    internal static MatVal AngleComplexComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcangle);
    /// <summary>
    /// The scalar-first angle kernels put the scalar as mcangle's first operand; the matrix-scalar
    /// kernels below put it second.
    /// </summary>
    internal static MatVal AngleRealScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcangle);
    internal static MatVal AngleComplexScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcangle);
    internal static MatVal AngleScalarComplexMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcangle);
    internal static MatVal AngleRealMatrixRealScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcangle);
    internal static MatVal AngleRealMatrixComplexScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcangle);
    internal static MatVal AngleComplexMatrixScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcangle);
    /// <summary>
    /// Although named Swapped, these scalar kernels use ScalarLast like the unswapped matrix-scalar
    /// forms, so the scalar stays the second operand.
    /// </summary>
    internal static MatVal AngleRealMatrixComplexScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcangle);
    internal static MatVal AngleComplexMatrixScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcangle);

    // atan2
    internal static MatVal Atan2RealRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcatan2);
    /// <summary>
    /// The atan2 kernels follow the same layout as angle: plain and SwappedInner copies use Pairs,
    /// and the Swapped copies use PairsSwapped.
    /// </summary>
    internal static MatVal Atan2RealComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcatan2);
    internal static MatVal Atan2ComplexRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcatan2);
    internal static MatVal Atan2ComplexComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcatan2);
    internal static MatVal Atan2RealComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcatan2);
    internal static MatVal Atan2ComplexRealMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcatan2);
    internal static MatVal Atan2ComplexComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcatan2);
    /// <summary>
    /// Reversed order: with a = [1] and b = [0], mcatan2 receives (0, 1), not (1, 0).
    /// </summary>
    internal static MatVal Atan2RealRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcatan2);
    internal static MatVal Atan2RealComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcatan2);
    internal static MatVal Atan2ComplexRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcatan2);
    internal static MatVal Atan2ComplexComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcatan2);
    /// <summary>
    /// The scalar is mcatan2's first operand here and its second in the matrix-scalar kernels.
    /// </summary>
    internal static MatVal Atan2RealScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcatan2);
    internal static MatVal Atan2ComplexScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcatan2);
    internal static MatVal Atan2ScalarComplexMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcatan2);
    internal static MatVal Atan2RealMatrixRealScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcatan2);
    internal static MatVal Atan2RealMatrixComplexScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcatan2);
    internal static MatVal Atan2ComplexMatrixScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcatan2);
    internal static MatVal Atan2RealMatrixComplexScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcatan2);
    internal static MatVal Atan2ComplexMatrixScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcatan2);

    // CeilFuzzy and Ceil, with the unary forms and their nested walks
    internal static MatVal CeilFuzzyRealRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcCeilFuzzy);
    /// <summary>
    /// CeilFuzzy always uses the fuzzy routine whatever the runtime option says; the Ceil kernels
    /// further down go through CeilOpt instead.
    /// </summary>
    internal static MatVal CeilFuzzyRealComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcCeilFuzzy);
    internal static MatVal CeilFuzzyComplexRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcCeilFuzzy);
    internal static MatVal CeilFuzzyComplexComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcCeilFuzzy);
    internal static MatVal CeilFuzzyRealScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcCeilFuzzy);
    internal static MatVal CeilFuzzyComplexScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcCeilFuzzy);
    internal static MatVal CeilFuzzyScalarComplexMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcCeilFuzzy);
    internal static MatVal CeilFuzzyRealMatrixRealScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcCeilFuzzy);
    internal static MatVal CeilFuzzyRealMatrixComplexScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcCeilFuzzy);
    internal static MatVal CeilFuzzyComplexMatrixScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcCeilFuzzy);
    /// <summary>
    /// The real and complex unary forms share one body because Cell supplies a zero imaginary part
    /// when there is no imaginary array.
    /// </summary>
    internal static MatVal CeilFuzzyUnaryRealMatrix(MatVal x) => Each(x, mcceilFuzzy);
    internal static MatVal CeilFuzzyUnaryComplexMatrix(MatVal x) => Each(x, mcceilFuzzy);
    /// <summary>
    /// Ceil follows the option on each element, so one call can see only one setting, but two calls
    /// around an option change can differ.
    /// </summary>
    internal static MatVal CeilRealRealMatrices(MatVal a, MatVal b) => Pairs(a, b, CeilOpt);
    internal static MatVal CeilRealComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, CeilOpt);
    internal static MatVal CeilComplexRealMatrices(MatVal a, MatVal b) => Pairs(a, b, CeilOpt);
    internal static MatVal CeilComplexComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, CeilOpt);
    internal static MatVal CeilRealScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, CeilOpt);
    internal static MatVal CeilComplexScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, CeilOpt);
    internal static MatVal CeilScalarComplexMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, CeilOpt);
    internal static MatVal CeilRealMatrixRealScalar(MatVal a, ref num_val b) => ScalarLast(a, b, CeilOpt);
    internal static MatVal CeilRealMatrixComplexScalar(MatVal a, ref num_val b) => ScalarLast(a, b, CeilOpt);
    internal static MatVal CeilComplexMatrixScalar(MatVal a, ref num_val b) => ScalarLast(a, b, CeilOpt);
    internal static MatVal CeilUnaryRealMatrix(MatVal x) => Each(x, CeilUnaryOpt);
    internal static MatVal CeilUnaryComplexMatrix(MatVal x) => Each(x, CeilUnaryOpt);
    /// <summary>
    /// Nested unary walk: number cells go to CeilFuzzyUnaryScalar, matrix cells to
    /// CeilFuzzyUnaryVector, and any other cell to the family's error callback.
    /// </summary>
    internal static MatVal CeilFuzzyUnaryNestedMatrix(MatVal x) => Cells(x, CeilFuzzyUnaryScalar, CeilFuzzyUnaryVector, CeilFuzzyNotScalarOrVectorFirst);
    internal static MatVal CeilUnaryNestedMatrix(MatVal x) => Cells(x, CeilUnaryScalar, CeilUnaryVector, CeilNotScalarOrVectorFirst);
    /// <summary>
    /// The lambda puts the scalar first when calling CeilScalarScalar, and matrix cells go to
    /// CeilScalarVector; errors report the position from CeilSwappedArgumentIndex.
    /// </summary>
    internal static MatVal CeilNestedScalarMatrix(MatVal a, NumVal b) => CellsWithScalar(a, b, (e, s) => CeilScalarScalar(s, e), CeilScalarVector, CeilNotScalarOrVector, CeilSwappedArgumentIndex);
    /// <summary>
    /// Matrix on the left: cells keep their position as the first argument, and errors report
    /// through CeilArgumentIndex.
    /// </summary>
    internal static MatVal CeilNestedMatrixScalar(MatVal a, NumVal b) => CellsWithScalar(a, b, CeilScalarScalar, CeilVectorScalar, CeilNotScalarOrVector, CeilArgumentIndex);
    /// <summary>
    /// The swapped forms only reverse their arguments before calling the ordinary form.
    /// </summary>
    internal static NumVal CeilFuzzyScalarScalarSwapped(NumVal a, NumVal b) => CeilFuzzyScalarScalar(b, a);
    internal static MatVal CeilFuzzyVectorVectorSwapped(MatVal a, MatVal b) => CeilFuzzyVectorVector(b, a);

    // delta
    internal static MatVal DeltaRealRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcdelta);
    /// <summary>
    /// The delta kernels repeat the angle layout: Pairs for the plain and SwappedInner copies,
    /// PairsSwapped for the Swapped pairwise copies.
    /// </summary>
    internal static MatVal DeltaRealComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcdelta);
    internal static MatVal DeltaComplexRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcdelta);
    internal static MatVal DeltaComplexComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcdelta);
    internal static MatVal DeltaRealComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcdelta);
    internal static MatVal DeltaComplexRealMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcdelta);
    internal static MatVal DeltaComplexComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcdelta);
    /// <summary>
    /// Reversed: DeltaRealRealMatricesSwapped(a, b)[i] is mcdelta(b[i], a[i]).
    /// </summary>
    internal static MatVal DeltaRealRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcdelta);
    internal static MatVal DeltaRealComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcdelta);
    internal static MatVal DeltaComplexRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcdelta);
    internal static MatVal DeltaComplexComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcdelta);
    /// <summary>
    /// Scalar as mcdelta's left operand; the matrix-scalar kernels below put it on the right,
    /// including the two named Swapped.
    /// </summary>
    internal static MatVal DeltaRealScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcdelta);
    internal static MatVal DeltaComplexScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcdelta);
    internal static MatVal DeltaScalarComplexMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcdelta);
    internal static MatVal DeltaRealMatrixRealScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcdelta);
    internal static MatVal DeltaRealMatrixComplexScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcdelta);
    internal static MatVal DeltaComplexMatrixScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcdelta);
    internal static MatVal DeltaRealMatrixComplexScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcdelta);
    internal static MatVal DeltaComplexMatrixScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcdelta);

    // erf, erfc, cot: the complex forms combine the value with the offset mcerfc hands back
    internal static unsafe void mcerfc(ref num_val r, ref num_val a)
    {
        // The three-operand overload writes a second real term into unit through the pointer;
        // adding it to the real part gives the one-operand result.
        double unit;
        // unit is a stack local, so its address stays valid for the whole call.
        mcerfc(ref r, &unit, ref a);
        r.rp += unit;
    }

    internal static unsafe void mcerf(ref num_val r, ref num_val a)
    {
        // A purely real argument takes the real-only overload, and the imaginary part is cleared
        // so that no stale value from r survives.
        if (a.ip == 0d)
        {
            r.rp = mcerf(a.rp);
            r.ip = 0d;
            return;
        }
        double unit;
        // Complex argument: the same two-part result as in mcerfc above, then turned into its
        // complement.
        mcerfc(ref r, &unit, ref a);
        // Together with the next line this computes 1 minus (r + unit) with the imaginary part
        // negated, which is exactly 1 minus what the one-operand mcerfc returns for the same
        // argument.
        r.rp = 1d - unit - r.rp;
        r.ip = -r.ip;
    }

    internal static bool IsInteger(double x) => uj(x) == 0;

    /// <summary>
    /// Computed as a reciprocal: at x = 0, Math.Tan gives 0 and the result is positive infinity; at
    /// x = π/4 the result is about 1.
    /// </summary>
    internal static double mccot(double x) => 1d / Math.Tan(x);

    // FloorFuzzy and Floor (the swapped forms in Module1.FloorMatrixForms, the paired forms in Module1.FloorHeavisideLog)
    internal static MatVal FloorFuzzyRealRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcFloorFuzzy);
    /// <summary>
    /// FloorFuzzy always uses the fuzzy routine; Floor below chooses through FloorOpt on each
    /// element.
    /// </summary>
    internal static MatVal FloorFuzzyRealComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcFloorFuzzy);
    internal static MatVal FloorFuzzyComplexRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcFloorFuzzy);
    internal static MatVal FloorFuzzyComplexComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcFloorFuzzy);
    /// <summary>
    /// The SwappedInner copies keep op(a[i], b[i]); only the Swapped pairwise copies reverse the
    /// operands.
    /// </summary>
    internal static MatVal FloorFuzzyRealComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcFloorFuzzy);
    internal static MatVal FloorFuzzyComplexRealMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcFloorFuzzy);
    internal static MatVal FloorFuzzyComplexComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcFloorFuzzy);
    internal static MatVal FloorFuzzyRealRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcFloorFuzzy);
    internal static MatVal FloorFuzzyRealComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcFloorFuzzy);
    internal static MatVal FloorFuzzyComplexRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcFloorFuzzy);
    internal static MatVal FloorFuzzyComplexComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcFloorFuzzy);
    internal static MatVal FloorFuzzyRealScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcFloorFuzzy);
    internal static MatVal FloorFuzzyComplexScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcFloorFuzzy);
    internal static MatVal FloorFuzzyScalarComplexMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcFloorFuzzy);
    internal static MatVal FloorFuzzyRealMatrixRealScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcFloorFuzzy);
    internal static MatVal FloorFuzzyRealMatrixComplexScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcFloorFuzzy);
    internal static MatVal FloorFuzzyComplexMatrixScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcFloorFuzzy);
    /// <summary>
    /// Named Swapped but using ScalarLast, so the scalar stays mcFloorFuzzy's second operand.
    /// </summary>
    internal static MatVal FloorFuzzyRealMatrixComplexScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcFloorFuzzy);
    internal static MatVal FloorFuzzyComplexMatrixScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcFloorFuzzy);
    /// <summary>
    /// The same layout as FloorFuzzy, with strict or fuzzy comparison chosen per element by the
    /// runtime option.
    /// </summary>
    internal static MatVal FloorRealRealMatrices(MatVal a, MatVal b) => Pairs(a, b, FloorOpt);
    internal static MatVal FloorRealComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, FloorOpt);
    internal static MatVal FloorComplexRealMatrices(MatVal a, MatVal b) => Pairs(a, b, FloorOpt);
    internal static MatVal FloorComplexComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, FloorOpt);
    internal static MatVal FloorRealComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, FloorOpt);
    internal static MatVal FloorComplexRealMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, FloorOpt);
    internal static MatVal FloorComplexComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, FloorOpt);
    /// <summary>
    /// Reversed operands: the cell of b is the left argument of the chosen routine.
    /// </summary>
    internal static MatVal FloorRealRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, FloorOpt);
    internal static MatVal FloorRealComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, FloorOpt);
    internal static MatVal FloorComplexRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, FloorOpt);
    internal static MatVal FloorComplexComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, FloorOpt);
    internal static MatVal FloorRealScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, FloorOpt);
    internal static MatVal FloorComplexScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, FloorOpt);
    internal static MatVal FloorScalarComplexMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, FloorOpt);
    internal static MatVal FloorRealMatrixRealScalar(MatVal a, ref num_val b) => ScalarLast(a, b, FloorOpt);
    internal static MatVal FloorRealMatrixComplexScalar(MatVal a, ref num_val b) => ScalarLast(a, b, FloorOpt);
    internal static MatVal FloorComplexMatrixScalar(MatVal a, ref num_val b) => ScalarLast(a, b, FloorOpt);
    internal static MatVal FloorRealMatrixComplexScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, FloorOpt);
    internal static MatVal FloorComplexMatrixScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, FloorOpt);

    // logb (value first, base second), log, log0
    internal static MatVal LogbRealRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mclogb);
    /// <summary>
    /// These four pairings share one body; with the value first, a[i] is the value and b[i] the
    /// base.
    /// </summary>
    internal static MatVal LogbRealComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mclogb);
    internal static MatVal LogbComplexRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mclogb);
    internal static MatVal LogbComplexComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mclogb);
    /// <summary>
    /// Scalar-first: the scalar is the value and each matrix cell is a base.
    /// </summary>
    internal static MatVal LogbRealScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mclogb);
    internal static MatVal LogbComplexScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mclogb);
    internal static MatVal LogbScalarComplexMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mclogb);
    /// <summary>
    /// Matrix-scalar: each cell is a value and the scalar is the base.
    /// </summary>
    internal static MatVal LogbRealMatrixRealScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mclogb);
    internal static MatVal LogbRealMatrixComplexScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mclogb);
    internal static MatVal LogbComplexMatrixScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mclogb);
    /// <summary>
    /// A one-operand walk over each cell; no unit handling or shape check is done here.
    /// </summary>
    internal static MatVal LogRealMatrix(MatVal x) => Each(x, mclog);
    internal static MatVal Log0RealMatrix(MatVal x) => Each(x, mclog0);
    internal static MatVal Log0ComplexMatrix(MatVal x) => Each(x, mclog0);
    /// <summary>
    /// Both swapped forms reverse their arguments, so the base given second in the call becomes the
    /// value.
    /// </summary>
    internal static NumVal LogbScalarsSwapped(NumVal a, NumVal b) => LogbScalars(b, a);
    internal static MatVal LogbVectorsSwapped(MatVal a, MatVal b) => LogbVectors(b, a);

    // mod: the head of the family (index, scalar-first and matrix-scalar entries) and its kernels
    internal static void mcmod(ref num_val r, ref num_val a, ref num_val b)
    {
        // A complex operand is refused before any arithmetic: the left one reports position 1 and
        // the right one position 2, each through bp.
        if (a.ip != 0d) bp("must be real", 1uL);
        if (b.ip != 0d) bp("must be real", 2uL);
        // C# double remainder keeps the sign of the dividend: 7 % 3 = 1, -7 % 3 = -1, 7 % -3 = 1,
        // and 5.5 % 2 = 1.5. A zero divisor gives NaN, which passes Fill's infinity check.
        r.rp = a.rp % b.rp;
        r.ip = 0d;
    }

    internal static ulong ModOperand(ulong i) => i;
    internal static ulong NestedModOperand(ulong i) => i;
    /// <summary>
    /// Maps an argument position to the one reported when the operands were swapped: 1 becomes 2
    /// and 2 becomes 1.
    /// </summary>
    internal static ulong SwappedModOperand(ulong i) => 3uL - i;

    /// <summary>mod(b, a[i]): the scalar was the left argument, so a reports as argument 2.</summary>
    internal static MatVal ModScalarVector(MatVal a, NumVal b)
    {
        // The matrix was the right argument, so a shape error reports SwappedModOperand(1) = 2. A
        // matrix with zero columns is refused as well, since only exactly one column passes.
        if (a.Data.m_cols != 1) bp("must be vector", SwappedModOperand(1uL));
        // Nested cells go back into ModScalars with the scalar moved to the left, and matrix cells
        // go back into this method; errors report positions through SwappedModOperand.
        if (a.HasPtrs)
            return CellsWithScalar(a, b, (e, s) => ModScalars(s, e), ModScalarVector, ReportModOperand, SwappedModOperand);
        // When both operands share one m_dim object it is reused unchanged; otherwise the result's
        // unit comes from Dim.Eq with the scalar's unit first, matching its place as the left
        // argument.
        Dim dim = ReferenceEquals(b.m_dim, a.m_dim) ? b.m_dim : Dim.Eq(b.m_dim, a.m_dim);
        // b.Data is the scalar's complex value; ScalarFirst makes it the left operand, so each
        // cell is mod(b, a[i]).
        MatVal result = ScalarFirst(a, b.Data, mcmod);
        // Set after the kernel because Fill builds its result without a unit.
        result.m_dim = dim;
        return result;
    }

    /// <summary>mod(a[i], b).</summary>
    internal static MatVal ModVectorScalar(MatVal a, NumVal b)
    {
        // The matrix is the left argument here, so the position reported is ModOperand(1) = 1.
        if (a.Data.m_cols != 1) bp("must be vector", ModOperand(1uL));
        if (a.HasPtrs)
            return ModNestedByScalar(a, b);
        // The same unit rule as ModScalarVector, with the matrix's unit first.
        Dim dim = ReferenceEquals(a.m_dim, b.m_dim) ? a.m_dim : Dim.Eq(a.m_dim, b.m_dim);
        MatVal result = ScalarLast(a, b.Data, mcmod);
        result.m_dim = dim;
        return result;
    }

    /// <summary>
    /// The nested walk of the family reaches the vector-scalar form through this alias, with the
    /// same checks and order.
    /// </summary>
    internal static MatVal ModVectorScalarInner(MatVal a, NumVal b) => ModVectorScalar(a, b);
    internal static NumVal ModScalarsSwapped(NumVal a, NumVal b) => ModScalars(b, a);
    internal static MatVal ModVectorsSwapped(MatVal a, MatVal b) => ModVectors(b, a);
    internal static MatVal ModRealRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcmod);
    internal static MatVal ModRealComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcmod);
    internal static MatVal ModComplexRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcmod);
    internal static MatVal ModComplexComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcmod);

    // mult
    internal static MatVal MultiplyRealScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcmult);
    /// <summary>
    /// The scalar is mcmult's left operand here and its right operand in the matrix-scalar kernels
    /// below.
    /// </summary>
    internal static MatVal MultiplyComplexScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcmult);
    internal static MatVal MultiplyScalarComplexMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcmult);
    internal static MatVal MultiplyRealMatrixRealScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcmult);
    internal static MatVal MultiplyRealMatrixComplexScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcmult);
    internal static MatVal MultiplyComplexMatrixScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcmult);
    internal static MatVal MultiplyRealMatrixComplexScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcmult);
    internal static MatVal MultiplyComplexMatrixScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcmult);
    /// <summary>
    /// The plain and SwappedInner copies keep op(a[i], b[i]), and the Swapped copies below reverse
    /// it to op(b[i], a[i]).
    /// </summary>
    internal static MatVal MultiplyRealRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcmult);
    internal static MatVal MultiplyRealComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcmult);
    internal static MatVal MultiplyComplexRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcmult);
    internal static MatVal MultiplyComplexComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcmult);
    internal static MatVal MultiplyRealComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcmult);
    internal static MatVal MultiplyComplexRealMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcmult);
    internal static MatVal MultiplyComplexComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcmult);
    internal static MatVal MultiplyRealRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcmult);
    internal static MatVal MultiplyRealComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcmult);
    internal static MatVal MultiplyComplexRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcmult);
    internal static MatVal MultiplyComplexComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcmult);

    // Round (mcRound) and round (mcround)
    internal static MatVal RoundToMultipleRealRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcRound);
    /// <summary>
    /// RoundToMultiple uses mcRound and RoundToPlaces uses mcround: two distinct routines whose
    /// names differ only in case, each with the full set of loop shapes.
    /// </summary>
    internal static MatVal RoundToMultipleRealComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcRound);
    internal static MatVal RoundToMultipleComplexRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcRound);
    internal static MatVal RoundToMultipleComplexComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcRound);
    internal static MatVal RoundToMultipleRealComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcRound);
    internal static MatVal RoundToMultipleComplexRealMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcRound);
    internal static MatVal RoundToMultipleComplexComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcRound);
    /// <summary>
    /// Reversed operands: the cell of b is mcRound's first argument.
    /// </summary>
    internal static MatVal RoundToMultipleRealRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcRound);
    internal static MatVal RoundToMultipleRealComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcRound);
    internal static MatVal RoundToMultipleComplexRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcRound);
    internal static MatVal RoundToMultipleComplexComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcRound);
    internal static MatVal RoundToMultipleRealScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcRound);
    internal static MatVal RoundToMultipleComplexScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcRound);
    internal static MatVal RoundToMultipleScalarComplexMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcRound);
    internal static MatVal RoundToMultipleRealMatrixRealScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcRound);
    internal static MatVal RoundToMultipleRealMatrixComplexScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcRound);
    internal static MatVal RoundToMultipleComplexMatrixScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcRound);
    /// <summary>
    /// Named Swapped but still ScalarLast, so the scalar stays the second operand.
    /// </summary>
    internal static MatVal RoundToMultipleComplexMatrixScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcRound);
    internal static MatVal RoundToMultipleRealMatrixComplexScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcRound);
    /// <summary>
    /// The same layout as RoundToMultiple, applying mcround.
    /// </summary>
    internal static MatVal RoundToPlacesRealRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcround);
    internal static MatVal RoundToPlacesRealComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcround);
    internal static MatVal RoundToPlacesComplexRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcround);
    internal static MatVal RoundToPlacesComplexComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcround);
    internal static MatVal RoundToPlacesRealComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcround);
    internal static MatVal RoundToPlacesComplexRealMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcround);
    internal static MatVal RoundToPlacesComplexComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcround);
    internal static MatVal RoundToPlacesRealRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcround);
    internal static MatVal RoundToPlacesRealComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcround);
    internal static MatVal RoundToPlacesComplexRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcround);
    internal static MatVal RoundToPlacesComplexComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcround);
    /// <summary>
    /// The scalar-first forms put the scalar as mcround's first operand.
    /// </summary>
    internal static MatVal RoundToPlacesScalarComplexMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcround);
    internal static MatVal RoundToPlacesRealScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcround);
    internal static MatVal RoundToPlacesComplexScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcround);
    internal static MatVal RoundToPlacesComplexMatrixScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcround);
    internal static MatVal RoundToPlacesRealMatrixRealScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcround);
    internal static MatVal RoundToPlacesRealMatrixComplexScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcround);
    internal static MatVal RoundToPlacesComplexMatrixScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcround);
    internal static MatVal RoundToPlacesRealMatrixComplexScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcround);

    // signum
    internal static MatVal SignumComplexComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcsignum);
    /// <summary>
    /// The signum kernels have no Swapped copies; the scalar forms choose the side by ScalarFirst
    /// or ScalarLast.
    /// </summary>
    internal static MatVal SignumComplexRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcsignum);
    internal static MatVal SignumRealComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcsignum);
    internal static MatVal SignumRealRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcsignum);
    internal static MatVal SignumRealScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcsignum);
    internal static MatVal SignumComplexScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcsignum);
    internal static MatVal SignumScalarComplexMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcsignum);
    internal static MatVal SignumRealMatrixRealScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcsignum);
    internal static MatVal SignumRealMatrixComplexScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcsignum);
    internal static MatVal SignumComplexMatrixScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcsignum);
    /// <summary>
    /// Scalar-first nested walk: the lambda puts the scalar first in akc, matrix cells go to aka,
    /// and error positions come from akd.
    /// </summary>
    internal static MatVal SignumNestedScalarMatrix(MatVal a, NumVal b) => CellsWithScalar(a, b, (e, s) => akc(s, e), aka, ajx, akd);
    /// <summary>
    /// Matrix-first nested walk: akc and akb receive the cell first, and error positions come from
    /// ajy.
    /// </summary>
    internal static MatVal SignumNestedMatrixScalar(MatVal a, NumVal b) => CellsWithScalar(a, b, akc, akb, ajx, ajy);

    // sin, sinc, sinh
    internal static void mcsin(ref num_val r, ref num_val a)
    {
        // Uses sin(x + iy) = sin x cosh y + i cos x sinh y. Only a real part beyond ±1e12 is
        // refused, reported with position ulong.MaxValue; exactly 1e12 passes. A large imaginary
        // part can overflow cosh or sinh to infinity, which the caller's infinity check rejects.
        if (a.rp > 1e12 || a.rp < -1e12) RaiseNativeError("significance lost", ulong.MaxValue);
        // Example: a = π/2 + 0i gives r = 1 · 1 + i · (about 0) · 0, so r is 1 + 0i.
        r.rp = Math.Sin(a.rp) * Math.Cosh(a.ip);
        r.ip = Math.Cos(a.rp) * Math.Sinh(a.ip);
    }

    internal static void mcsinh(ref num_val r, ref num_val a)
    {
        // Uses sinh(x + iy) = sinh x cos y + i cosh x sin y; here the imaginary part carries the
        // periodic terms, so it is the part limited to ±1e12.
        if (a.ip > 1e12 || a.ip < -1e12) RaiseNativeError("significance lost", ulong.MaxValue);
        // Example: a = 0 + i π/2 gives r = 0 · (about 0) + i · 1 · 1, so r is about 0 + 1i.
        r.rp = Math.Sinh(a.rp) * Math.Cos(a.ip);
        r.ip = Math.Cosh(a.rp) * Math.Sin(a.ip);
    }

    /// <summary>sin(z)/z, with sinc(0) = 1.</summary>
    internal static void mcsinc(ref num_val r, ref num_val a)
    {
        // Only an exact zero in both parts takes this branch; a tiny nonzero argument goes through
        // the division.
        if (a.rp == 0d && a.ip == 0d)
        {
            r = new num_val(1d);
            return;
        }
        // s starts zeroed; mcsin fills it and can raise for a real part beyond ±1e12, so sinc has
        // the same limit.
        num_val s = default;
        mcsin(ref s, ref a);
        mcdiv(ref r, ref s, ref a);
    }

    /// <summary>The scalar form of a dimensionless unary function: the unit must be none.</summary>
    static NumVal UnaryScalar(NumVal a, Op1 op)
    {
        // The result starts as a new scalar and gets its unit before the routine runs.
        NumVal result = new NumVal();
        // A scalar whose unit is the shared identity object keeps it; any other unit goes through
        // Dim.Id with argument position 1.
        result.m_dim = ReferenceEquals(a.m_dim, Dim.identity) ? a.m_dim : Dim.Id(a.m_dim, 1u);
        // The routine writes straight into the result's value, reading the argument's value by
        // reference.
        op(ref result.Data, ref a.Data);
        // As in Fill, only an infinite part raises; NaN passes.
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip))
            AppException.Raise("floating point error");
        return result;
    }

    /// <summary>The vector form: one column, cells walked when nested, else element by element.</summary>
    static MatVal UnaryVector(MatVal mx, Op1 op, Func<NumVal, object> scalar, Func<MatVal, object> vector, Action error)
    {
        // Anything but exactly one column is refused with position 1, including a matrix with zero
        // columns.
        if (mx.Data.m_cols != 1) RaiseNativeError("must be vector", 1uL);
        // A nested matrix skips the unit step: each cell goes back into the scalar or vector
        // callback, which apply their own unit handling.
        if (mx.HasPtrs) return Cells(mx, scalar, vector, error);
        // The same unit rule as UnaryScalar, applied to the whole vector.
        Dim dim = ReferenceEquals(mx.m_dim, Dim.identity) ? mx.m_dim : Dim.Id(mx.m_dim, 1u);
        // Each builds the result element by element, raising on any infinite part.
        MatVal result = Each(mx, op);
        result.m_dim = dim;
        return result;
    }

    internal static void SinNotScalarOrVector() => RaiseNativeError("must be a scalar or a vector", 1uL);
    /// <summary>
    /// SinVector passes itself as the vector callback, so a matrix cell inside a nested vector is
    /// checked for one column and walked again.
    /// </summary>
    internal static MatVal SinVector(MatVal mx) => UnaryVector(mx, mcsin, SinScalar, SinVector, SinNotScalarOrVector);
    internal static NumVal SinScalar(NumVal a) => UnaryScalar(a, mcsin);
    internal static void SincNotScalarOrVector() => RaiseNativeError("must be a scalar or a vector", 1uL);
    /// <summary>
    /// The same structure for sinc, so a nested cell holding a vector comes back into SincVector.
    /// </summary>
    internal static MatVal SincVector(MatVal mx) => UnaryVector(mx, mcsinc, SincScalar, SincVector, SincNotScalarOrVector);
    internal static NumVal SincScalar(NumVal a) => UnaryScalar(a, mcsinc);
    internal static void SinhNotScalarOrVector() => RaiseNativeError("must be a scalar or a vector", 1uL);
    /// <summary>
    /// The same structure for sinh; only the routine and the callbacks differ.
    /// </summary>
    internal static MatVal SinhVector(MatVal mx) => UnaryVector(mx, mcsinh, SinhScalar, SinhVector, SinhNotScalarOrVector);
    internal static NumVal SinhScalar(NumVal a) => UnaryScalar(a, mcsinh);

    // sleep
    internal static void SleepNotScalarOrVector() => bp("must be a scalar or a vector", 1uL);

    // sub
    internal static MatVal SubtractRealRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcsub);
    internal static MatVal SubtractRealComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcsub);
    internal static MatVal SubtractComplexRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcsub);
    internal static MatVal SubtractComplexComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcsub);
    internal static MatVal SubtractRealComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcsub);
    internal static MatVal SubtractComplexRealMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcsub);
    internal static MatVal SubtractComplexComplexMatricesSwappedInner(MatVal a, MatVal b) => Pairs(a, b, mcsub);
    /// <summary>
    /// Subtraction is where the order shows: SubtractRealRealMatricesSwapped with a = [5] and b =
    /// [2] calls mcsub(2, 5), while SubtractRealRealMatrices calls mcsub(5, 2).
    /// </summary>
    internal static MatVal SubtractRealRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcsub);
    internal static MatVal SubtractRealComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcsub);
    internal static MatVal SubtractComplexRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcsub);
    internal static MatVal SubtractComplexComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcsub);
    /// <summary>
    /// Scalar-first: each cell is mcsub(s, a[i]), the scalar minus the cell.
    /// </summary>
    internal static MatVal SubtractRealScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcsub);
    internal static MatVal SubtractComplexScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcsub);
    internal static MatVal SubtractScalarComplexMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcsub);
    internal static MatVal SubtractRealMatrixRealScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcsub);
    internal static MatVal SubtractRealMatrixComplexScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcsub);
    internal static MatVal SubtractComplexMatrixScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcsub);
    /// <summary>
    /// Despite the name, the scalar stays the right operand: mcsub(a[i], s).
    /// </summary>
    internal static MatVal SubtractRealMatrixComplexScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcsub);
    internal static MatVal SubtractComplexMatrixScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcsub);

    // TruncFuzzy and Trunc
    internal static MatVal TruncFuzzyRealRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcTruncFuzzy);
    /// <summary>
    /// TruncFuzzy has no SwappedInner copies; its Swapped pairwise copies reverse the operands
    /// through PairsSwapped.
    /// </summary>
    internal static MatVal TruncFuzzyRealComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcTruncFuzzy);
    internal static MatVal TruncFuzzyComplexRealMatrices(MatVal a, MatVal b) => Pairs(a, b, mcTruncFuzzy);
    internal static MatVal TruncFuzzyComplexComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, mcTruncFuzzy);
    internal static MatVal TruncFuzzyRealRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcTruncFuzzy);
    internal static MatVal TruncFuzzyRealComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcTruncFuzzy);
    internal static MatVal TruncFuzzyComplexRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcTruncFuzzy);
    internal static MatVal TruncFuzzyComplexComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, mcTruncFuzzy);
    internal static MatVal TruncFuzzyRealScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcTruncFuzzy);
    internal static MatVal TruncFuzzyComplexScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcTruncFuzzy);
    internal static MatVal TruncFuzzyScalarComplexMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, mcTruncFuzzy);
    internal static MatVal TruncFuzzyRealMatrixRealScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcTruncFuzzy);
    internal static MatVal TruncFuzzyRealMatrixComplexScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcTruncFuzzy);
    internal static MatVal TruncFuzzyComplexMatrixScalar(MatVal a, ref num_val b) => ScalarLast(a, b, mcTruncFuzzy);
    internal static MatVal TruncFuzzyRealMatrixComplexScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcTruncFuzzy);
    internal static MatVal TruncFuzzyComplexMatrixScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, mcTruncFuzzy);
    /// <summary>
    /// Trunc picks the strict or fuzzy routine per element through TruncOpt, with the same set of
    /// loop shapes as TruncFuzzy.
    /// </summary>
    internal static MatVal TruncRealRealMatrices(MatVal a, MatVal b) => Pairs(a, b, TruncOpt);
    internal static MatVal TruncRealComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, TruncOpt);
    internal static MatVal TruncComplexRealMatrices(MatVal a, MatVal b) => Pairs(a, b, TruncOpt);
    internal static MatVal TruncComplexComplexMatrices(MatVal a, MatVal b) => Pairs(a, b, TruncOpt);
    internal static MatVal TruncRealRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, TruncOpt);
    internal static MatVal TruncRealComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, TruncOpt);
    internal static MatVal TruncComplexRealMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, TruncOpt);
    internal static MatVal TruncComplexComplexMatricesSwapped(MatVal a, MatVal b) => PairsSwapped(a, b, TruncOpt);
    internal static MatVal TruncRealScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, TruncOpt);
    internal static MatVal TruncComplexScalarRealMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, TruncOpt);
    internal static MatVal TruncScalarComplexMatrix(MatVal a, ref num_val b) => ScalarFirst(a, b, TruncOpt);
    internal static MatVal TruncRealMatrixRealScalar(MatVal a, ref num_val b) => ScalarLast(a, b, TruncOpt);
    internal static MatVal TruncRealMatrixComplexScalar(MatVal a, ref num_val b) => ScalarLast(a, b, TruncOpt);
    internal static MatVal TruncComplexMatrixScalar(MatVal a, ref num_val b) => ScalarLast(a, b, TruncOpt);
    internal static MatVal TruncRealMatrixComplexScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, TruncOpt);
    internal static MatVal TruncComplexMatrixScalarSwapped(MatVal a, ref num_val b) => ScalarLast(a, b, TruncOpt);
    /// <summary>
    /// ate and atc hand their two operands to arz and asc in reverse order.
    /// </summary>
    internal static NumVal ate(NumVal a, NumVal b) => arz(b, a);
    internal static NumVal atc(NumVal a, NumVal b) => asc(b, a);
    /// <summary>
    /// Unlike ate and atc, atf keeps the operand order when calling aqe.
    /// </summary>
    internal static MatVal atf(MatVal a, MatVal b) => aqe(a, b);
}

/// <summary>nthroot as a two-argument function that MatVal.vectorize applies cell by cell.</summary>
internal static class NthManaged
{
    /// <summary>
    /// Built once when the class is first used and shared by all callers; the 2 matches the two
    /// parameters of the wrapped delegate.
    /// </summary>
    internal static readonly Function NthFunction = DelegateFunction.make(new F<object, object, object>(Efi.Core.nthroot), 2);
}

/// <summary>rootn as a two-argument function that MatVal.vectorize applies cell by cell.</summary>
internal static class RootNManaged
{
    /// <summary>
    /// Built the same way as NthFunction, wrapping Efi.Core.rootn instead.
    /// </summary>
    internal static readonly Function RootNFunction = DelegateFunction.make(new F<object, object, object>(Efi.Core.rootn), 2);
}
