/*
 * Evaluates special functions for the worksheet layer, one value at a time and cell by cell over
 * matrices. Scalar kernels read their inputs through Real and Order, which raise on a nonzero ip
 * or an order that is not a nonnegative integer. They pass those inputs to MathNet.Numerics
 * SpecialFunctions or to EfiSpecialNative.Kernels and write the result into their first ref
 * argument. Matrix routines wrap a kernel in Walk, which reads cells through At and builds a new
 * MatVal of the first matrix's shape. Map pairs each cell with a scalar or with the cell at the
 * same position of a second matrix, and Nested sends each pair of cells through an Efi.Special
 * function; the routines here keep no state of their own, so they can be called in any order.
 */
using System;
using MathNet.Numerics;

/// <summary>
/// The parts of Module1 that the decompiled files call and do not hold: the scalar kernels of the
/// native half (each computes one special-function value into its first argument) and the
/// element-wise walks over matrices that apply them. The kernels hand on to MathNet.Numerics, or to
/// the EfiSpecialNative stand-in where that package has no such function. They take real arguments.
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// Shape of the two-input kernels, so that Map can take any of them: r receives the result and
    /// the next two arguments are the first and second worksheet inputs. Map decides which input is
    /// the cell and which the scalar. Gamma, LogGamma and Digamma take one input and so do not fit
    /// this delegate.
    /// </summary>
    internal delegate void Kernel2(ref Lorrevex.num_val r, ref Lorrevex.num_val x, ref Lorrevex.num_val y);

    // Scalar kernels: r = f(arguments in worksheet order).
    internal static void KelvinBei(ref Lorrevex.num_val r, ref Lorrevex.num_val n, ref Lorrevex.num_val x) { r = new Lorrevex.num_val(SpecialFunctions.KelvinBei(Real(ref n), Real(ref x))); }
    /// <summary>
    /// Order comes first and x second, as in KelvinBei above; both go through Real, so a fractional
    /// order such as 0.5 is accepted here, unlike in the polynomial kernels, which use Order.
    /// </summary>
    internal static void KelvinBer(ref Lorrevex.num_val r, ref Lorrevex.num_val n, ref Lorrevex.num_val x) { r = new Lorrevex.num_val(SpecialFunctions.KelvinBer(Real(ref n), Real(ref x))); }
    /// <summary>
    /// Inputs go to the Gauss hypergeometric kernel in worksheet order a, b, c, x. Real checks them
    /// left to right, so the first input with a nonzero ip is the one that raises.
    /// </summary>
    internal static void Hypergeometric2F1(ref Lorrevex.num_val r, ref Lorrevex.num_val a, ref Lorrevex.num_val b, ref Lorrevex.num_val c, ref Lorrevex.num_val x) { r = new Lorrevex.num_val(EfiSpecialNative.Kernels.Hypergeometric2F1(Real(ref a), Real(ref b), Real(ref c), Real(ref x))); }
    /// <summary>
    /// Gamma, LogGamma and Digamma take a single input; none of the matrix routines in this class
    /// calls them.
    /// </summary>
    internal static void Gamma(ref Lorrevex.num_val r, ref Lorrevex.num_val x) { r = new Lorrevex.num_val(SpecialFunctions.Gamma(Real(ref x))); }
    /// <summary>
    /// a comes first and x second, passed to GammaUpperIncomplete in that same order.
    /// </summary>
    internal static void UpperIncompleteGamma(ref Lorrevex.num_val r, ref Lorrevex.num_val a, ref Lorrevex.num_val x) { r = new Lorrevex.num_val(SpecialFunctions.GammaUpperIncomplete(Real(ref a), Real(ref x))); }
    /// <summary>
    /// The degree goes through Order, so 2.0 is taken as 2 while 2.5, -1 or a nonzero ip raise; x
    /// may be any real value.
    /// </summary>
    internal static void HermitePolynomial(ref Lorrevex.num_val r, ref Lorrevex.num_val n, ref Lorrevex.num_val x) { r = new Lorrevex.num_val(EfiSpecialNative.Kernels.Hermite(Order(ref n), Real(ref x))); }
    /// <summary>
    /// The first worksheet input, named a here, becomes the point x of MathNet's BetaRegularized(a,
    /// b, x), and the next two inputs become its shape parameters. For example, inputs (0.3, 2, 5)
    /// give the regularized beta at 0.3 with shapes 2 and 5.
    /// </summary>
    internal static void RegularizedIncompleteBeta(ref Lorrevex.num_val r, ref Lorrevex.num_val a, ref Lorrevex.num_val x, ref Lorrevex.num_val y) { r = new Lorrevex.num_val(SpecialFunctions.BetaRegularized(Real(ref x), Real(ref y), Real(ref a))); }
    /// <summary>
    /// a first and x second, in the same order as GammaLowerRegularized takes them.
    /// </summary>
    internal static void RegularizedLowerIncompleteGamma(ref Lorrevex.num_val r, ref Lorrevex.num_val a, ref Lorrevex.num_val x) { r = new Lorrevex.num_val(SpecialFunctions.GammaLowerRegularized(Real(ref a), Real(ref x))); }
    /// <summary>
    /// The degree n goes through Order; the two parameters a and b and the point x go through Real,
    /// in that order.
    /// </summary>
    internal static void JacobiPolynomial(ref Lorrevex.num_val r, ref Lorrevex.num_val n, ref Lorrevex.num_val a, ref Lorrevex.num_val b, ref Lorrevex.num_val x) { r = new Lorrevex.num_val(EfiSpecialNative.Kernels.Jacobi(Order(ref n), Real(ref a), Real(ref b), Real(ref x))); }
    internal static void LaguerrePolynomial(ref Lorrevex.num_val r, ref Lorrevex.num_val n, ref Lorrevex.num_val x) { r = new Lorrevex.num_val(EfiSpecialNative.Kernels.Laguerre(Order(ref n), Real(ref x))); }
    /// <summary>
    /// Laguerre above and Legendre here share one pattern: an integer degree through Order, then a
    /// real point.
    /// </summary>
    internal static void LegendrePolynomial(ref Lorrevex.num_val r, ref Lorrevex.num_val n, ref Lorrevex.num_val x) { r = new Lorrevex.num_val(EfiSpecialNative.Kernels.Legendre(Order(ref n), Real(ref x))); }
    internal static void LogGamma(ref Lorrevex.num_val r, ref Lorrevex.num_val x) { r = new Lorrevex.num_val(SpecialFunctions.GammaLn(Real(ref x))); }
    internal static void Hypergeometric1F1(ref Lorrevex.num_val r, ref Lorrevex.num_val a, ref Lorrevex.num_val b, ref Lorrevex.num_val x) { r = new Lorrevex.num_val(EfiSpecialNative.Kernels.Hypergeometric1F1(Real(ref a), Real(ref b), Real(ref x))); }
    /// <summary>
    /// The boolean picks the kind: false here for the first kind, true on the next line for the
    /// second.
    /// </summary>
    internal static void ChebyshevFirstKind(ref Lorrevex.num_val r, ref Lorrevex.num_val n, ref Lorrevex.num_val x) { r = new Lorrevex.num_val(EfiSpecialNative.Kernels.Chebyshev(Order(ref n), Real(ref x), false)); }
    internal static void ChebyshevSecondKind(ref Lorrevex.num_val r, ref Lorrevex.num_val n, ref Lorrevex.num_val x) { r = new Lorrevex.num_val(EfiSpecialNative.Kernels.Chebyshev(Order(ref n), Real(ref x), true)); }
    internal static void Digamma(ref Lorrevex.num_val r, ref Lorrevex.num_val x) { r = new Lorrevex.num_val(SpecialFunctions.DiGamma(Real(ref x))); }

    /// <summary>
    /// Returns rp only when ip is exactly 0d. The comparison is exact, so any nonzero ip raises,
    /// however small it is.
    /// </summary>
    static double Real(ref Lorrevex.num_val x)
    {
        if (x.ip != 0d) Mpl.Run.AppException.Raise("must be real");
        return x.rp;
    }

    /// <summary>
    /// Checks the value through Real first, then requires a whole, nonnegative number. For example,
    /// 3.0 returns 3, while -1 and 2.5 raise.
    /// </summary>
    static int Order(ref Lorrevex.num_val n)
    {
        double v = Real(ref n);
        // A NaN raises here too, because NaN never equals Math.Floor(NaN).
        if (v < 0d || v != Math.Floor(v)) Mpl.Run.AppException.Raise("must be a nonnegative integer");
        return (int)v;
    }

    /// <summary>
    /// Reads cell (i, j) from column-major storage: column j starts j * m_anr elements after
    /// m_offset. For example, with m_offset 0 and m_anr 4, cell (1, 2) is element 9.
    /// </summary>
    static Lorrevex.num_val At(Lorrevex.MatVal m, int i, int j)
    {
        int k = m.m_offset + i + j * m.Data.m_anr;
        // When m_iarr is null, the cell reads with ip 0, so such a matrix passes Real everywhere.
        return new Lorrevex.num_val(m.m_rarr[k], m.m_iarr == null ? 0d : m.m_iarr[k]);
    }

    /// <summary>
    /// Builds a matrix of a's shape, column by column, from f applied to each cell position. An
    /// infinite part is a floating point error; the imaginary array is made only when needed.
    /// </summary>
    static Lorrevex.MatVal Walk(Lorrevex.MatVal a, Func<int, int, Lorrevex.num_val> f)
    {
        // Only a's shape sets the output size; f decides which other values each cell reads.
        int rows = a.Data.m_rows, cols = a.Data.m_cols;
        // Output is column-major with stride rows: cell (i, j) goes to i + j * rows, so with 3
        // rows cell (1, 2) lands at 7. Columns form the outer loop to match this layout.
        double[] re = new double[rows * cols];
        double[] im = null;
        for (int j = 0; j < cols; j++)
            for (int i = 0; i < rows; i++)
            {
                Lorrevex.num_val v = f(i, j);
                // Only infinities raise. A NaN from a kernel is stored as it is.
                if (double.IsInfinity(v.rp) || double.IsInfinity(v.ip)) Mpl.Run.AppException.Raise("floating point error");
                re[i + j * rows] = v.rp;
                // The second array is created at the first cell with a nonzero ip. Cells before it
                // keep the default 0 there, and if no cell has a nonzero ip, null is passed to the
                // MatVal constructor.
                if (v.ip != 0d)
                {
                    if (im == null) im = new double[rows * cols];
                    im[i + j * rows] = v.ip;
                }
            }
        return new Lorrevex.MatVal(re, im, rows, cols);
    }

    /// <summary>Kernel of each cell of a with the scalar s: k(cell, s), or k(s, cell) when swapped.</summary>
    static Lorrevex.MatVal Map(Lorrevex.MatVal a, Lorrevex.num_val s, Kernel2 k, bool swapped)
    {
        // Unswapped calls k(r, cell, s), so the cell is the first worksheet input; swapped calls
        // k(r, s, cell), so the scalar is.
        return Walk(a, (i, j) =>
        {
            // Fresh locals for each cell give the kernel its ref targets, and r starts at default
            // for every call.
            Lorrevex.num_val x = At(a, i, j), y = s, r = default(Lorrevex.num_val);
            if (swapped) k(ref r, ref y, ref x); else k(ref r, ref x, ref y);
            return r;
        });
    }

    /// <summary>Kernel of the cells of a and b at the same position: k(a, b), or k(b, a) when swapped.</summary>
    static Lorrevex.MatVal Map(Lorrevex.MatVal a, Lorrevex.MatVal b, Kernel2 k, bool swapped)
    {
        // b is read through At at a's positions, over a's rows and columns. The size of the result
        // comes from a alone.
        return Walk(a, (i, j) =>
        {
            Lorrevex.num_val x = At(a, i, j), y = At(b, i, j), r = default(Lorrevex.num_val);
            if (swapped) k(ref r, ref y, ref x); else k(ref r, ref x, ref y);
            return r;
        });
    }

    /// <summary>Nested matrices: each pair of cells goes through the worksheet function again.</summary>
    static Lorrevex.MatVal Nested(Lorrevex.MatVal a, Lorrevex.MatVal b, Func<object, object, object> f)
    {
        // The result is filled through SetAt in column-major order with whatever f returns for the
        // two cells from GetAt. Cells go to f as objects, so Real, Order and Walk's infinity check
        // do not run here.
        int rows = a.Data.m_rows, cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int j = 0; j < cols; j++)
            for (int i = 0; i < rows; i++)
                result.SetAt(i, j, f(a.GetAt(i, j), b.GetAt(i, j)));
        return result;
    }

    // Three- and four-argument functions with one column-vector argument: the kernel runs for each
    // of its cells, with the scalars in their worksheet positions.
    internal static Lorrevex.MatVal gw(Lorrevex.MatVal a, ref Lorrevex.num_val z1, ref Lorrevex.num_val z2, ref Lorrevex.num_val z3) { var p = z1; var q = z2; var s = z3; return Walk(a, (i, j) => { var x = At(a, i, j); var r = default(Lorrevex.num_val); Hypergeometric2F1(ref r, ref x, ref p, ref q, ref s); return r; }); }
    /// <summary>
    /// The column's cells supply x, the last input of the 2F1 kernel, while z1, z2 and z3 are a, b
    /// and c; in gw just above, the cells are a. The ref scalars are copied into p, q and s because
    /// a lambda cannot capture a ref parameter.
    /// </summary>
    internal static Lorrevex.MatVal gx(ref Lorrevex.num_val z1, ref Lorrevex.num_val z2, ref Lorrevex.num_val z3, Lorrevex.MatVal a) { var p = z1; var q = z2; var s = z3; return Walk(a, (i, j) => { var x = At(a, i, j); var r = default(Lorrevex.num_val); Hypergeometric2F1(ref r, ref p, ref q, ref s, ref x); return r; }); }
    /// <summary>
    /// The cells are the first input of RegularizedIncompleteBeta and so become the point of
    /// BetaRegularized; z1 and z2 become its shape parameters.
    /// </summary>
    internal static Lorrevex.MatVal gy(Lorrevex.MatVal a, ref Lorrevex.num_val z1, ref Lorrevex.num_val z2) { var p = z1; var q = z2; return Walk(a, (i, j) => { var x = At(a, i, j); var r = default(Lorrevex.num_val); RegularizedIncompleteBeta(ref r, ref x, ref p, ref q); return r; }); }
    /// <summary>
    /// The cells are the middle input, and so the first shape parameter of BetaRegularized; z1 is
    /// the point and z2 the second shape.
    /// </summary>
    internal static Lorrevex.MatVal gz(ref Lorrevex.num_val z1, Lorrevex.MatVal a, ref Lorrevex.num_val z2) { var p = z1; var q = z2; return Walk(a, (i, j) => { var x = At(a, i, j); var r = default(Lorrevex.num_val); RegularizedIncompleteBeta(ref r, ref p, ref x, ref q); return r; }); }
    /// <summary>
    /// The cells are the last input, and so the second shape parameter; z1 is the point and z2 the
    /// first shape.
    /// </summary>
    internal static Lorrevex.MatVal ha(ref Lorrevex.num_val z1, ref Lorrevex.num_val z2, Lorrevex.MatVal a) { var p = z1; var q = z2; return Walk(a, (i, j) => { var x = At(a, i, j); var r = default(Lorrevex.num_val); RegularizedIncompleteBeta(ref r, ref p, ref q, ref x); return r; }); }
    /// <summary>
    /// The cells are the Jacobi degree, so every cell must pass Order, and the walk raises at the
    /// first cell that does not; z1, z2 and z3 are a, b and x.
    /// </summary>
    internal static Lorrevex.MatVal hb(Lorrevex.MatVal a, ref Lorrevex.num_val z1, ref Lorrevex.num_val z2, ref Lorrevex.num_val z3) { var p = z1; var q = z2; var s = z3; return Walk(a, (i, j) => { var x = At(a, i, j); var r = default(Lorrevex.num_val); JacobiPolynomial(ref r, ref x, ref p, ref q, ref s); return r; }); }
    /// <summary>
    /// Here the cells are the point x, and the three scalars are the degree, a and b.
    /// </summary>
    internal static Lorrevex.MatVal hc(ref Lorrevex.num_val z1, ref Lorrevex.num_val z2, ref Lorrevex.num_val z3, Lorrevex.MatVal a) { var p = z1; var q = z2; var s = z3; return Walk(a, (i, j) => { var x = At(a, i, j); var r = default(Lorrevex.num_val); JacobiPolynomial(ref r, ref p, ref q, ref s, ref x); return r; }); }
    /// <summary>
    /// The cells are the 1F1 input a; z1 and z2 are b and x.
    /// </summary>
    internal static Lorrevex.MatVal hd(Lorrevex.MatVal a, ref Lorrevex.num_val z1, ref Lorrevex.num_val z2) { var p = z1; var q = z2; return Walk(a, (i, j) => { var x = At(a, i, j); var r = default(Lorrevex.num_val); Hypergeometric1F1(ref r, ref x, ref p, ref q); return r; }); }
    /// <summary>
    /// The cells are b, between the scalar a and the scalar x.
    /// </summary>
    internal static Lorrevex.MatVal he(ref Lorrevex.num_val z1, Lorrevex.MatVal a, ref Lorrevex.num_val z2) { var p = z1; var q = z2; return Walk(a, (i, j) => { var x = At(a, i, j); var r = default(Lorrevex.num_val); Hypergeometric1F1(ref r, ref p, ref x, ref q); return r; }); }
    /// <summary>
    /// The cells are x, the last input, after the scalars a and b.
    /// </summary>
    internal static Lorrevex.MatVal hf(ref Lorrevex.num_val z1, ref Lorrevex.num_val z2, Lorrevex.MatVal a) { var p = z1; var q = z2; return Walk(a, (i, j) => { var x = At(a, i, j); var r = default(Lorrevex.num_val); Hypergeometric1F1(ref r, ref p, ref q, ref x); return r; }); }

    // Two-argument element-wise routines (real and complex variants of one walk each).
    internal static Lorrevex.MatVal hh(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, KelvinBei, false); }
    /// <summary>
    /// Unswapped scalar form: each cell is the first input (the order) and b the second. For
    /// example, a cell of 2 with b = 0.5 gives KelvinBei(2, 0.5).
    /// </summary>
    internal static Lorrevex.MatVal hi(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, KelvinBei, false); }
    /// <summary>
    /// Swapped scalar form: b is the order and each cell the point. For example, b = 2 with a cell
    /// of 0.5 gives KelvinBei(2, 0.5).
    /// </summary>
    internal static Lorrevex.MatVal hk(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, KelvinBei, true); }
    internal static Lorrevex.MatVal hl(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, KelvinBei, true); }
    /// <summary>
    /// Matrix pair form: a's cell is the first input and b's cell at the same position the second.
    /// </summary>
    internal static Lorrevex.MatVal hn(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBei, false); }
    internal static Lorrevex.MatVal ho(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBei, false); }
    internal static Lorrevex.MatVal hp(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBei, false); }
    /// <summary>
    /// The KelvinBer routines follow the same layout as the KelvinBei ones above: unswapped and
    /// swapped scalar forms, then the matrix pair form.
    /// </summary>
    internal static Lorrevex.MatVal hr(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, KelvinBer, false); }
    internal static Lorrevex.MatVal hs(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, KelvinBer, false); }
    internal static Lorrevex.MatVal hu(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, KelvinBer, true); }
    internal static Lorrevex.MatVal hv(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, KelvinBer, true); }
    internal static Lorrevex.MatVal hx(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBer, false); }
    internal static Lorrevex.MatVal hy(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBer, false); }
    internal static Lorrevex.MatVal hz(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBer, false); }
    /// <summary>
    /// Unswapped: each cell is a and the scalar is x, so a cell of 2 with b = 1 computes
    /// GammaUpperIncomplete(2, 1).
    /// </summary>
    internal static Lorrevex.MatVal id(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, UpperIncompleteGamma, false); }
    internal static Lorrevex.MatVal ie(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, UpperIncompleteGamma, false); }
    /// <summary>
    /// Swapped: the scalar is a and each cell is x.
    /// </summary>
    internal static Lorrevex.MatVal ih(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, UpperIncompleteGamma, true); }
    internal static Lorrevex.MatVal ii(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, UpperIncompleteGamma, true); }
    internal static Lorrevex.MatVal ik(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, UpperIncompleteGamma, false); }
    internal static Lorrevex.MatVal il(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, UpperIncompleteGamma, false); }
    internal static Lorrevex.MatVal im(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, UpperIncompleteGamma, false); }
    /// <summary>
    /// Unswapped: each cell is the Hermite degree, so every cell must be a nonnegative integer. For
    /// example, a cell of 3 with b = 0.5 gives the degree-3 value at 0.5.
    /// </summary>
    internal static Lorrevex.MatVal iq(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, HermitePolynomial, false); }
    internal static Lorrevex.MatVal ir(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, HermitePolynomial, false); }
    /// <summary>
    /// Swapped: the scalar is the degree. It still goes through Order on every cell's call, so a
    /// bad degree raises at the first cell.
    /// </summary>
    internal static Lorrevex.MatVal iu(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, HermitePolynomial, true); }
    internal static Lorrevex.MatVal iv(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, HermitePolynomial, true); }
    internal static Lorrevex.MatVal ix(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, HermitePolynomial, false); }
    internal static Lorrevex.MatVal iy(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, HermitePolynomial, false); }
    internal static Lorrevex.MatVal iz(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, HermitePolynomial, false); }
    /// <summary>
    /// Unswapped: each cell is a and the scalar is x for the regularized lower gamma; the swapped
    /// forms follow.
    /// </summary>
    internal static Lorrevex.MatVal jb(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, RegularizedLowerIncompleteGamma, false); }
    internal static Lorrevex.MatVal jc(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, RegularizedLowerIncompleteGamma, false); }
    internal static Lorrevex.MatVal je(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, RegularizedLowerIncompleteGamma, true); }
    internal static Lorrevex.MatVal jf(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, RegularizedLowerIncompleteGamma, true); }
    internal static Lorrevex.MatVal jh(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, RegularizedLowerIncompleteGamma, false); }
    internal static Lorrevex.MatVal ji(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, RegularizedLowerIncompleteGamma, false); }
    internal static Lorrevex.MatVal jj(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, RegularizedLowerIncompleteGamma, false); }
    /// <summary>
    /// Laguerre: unswapped, each cell is the degree, checked by Order; swapped, the scalar is.
    /// </summary>
    internal static Lorrevex.MatVal jl(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, LaguerrePolynomial, false); }
    internal static Lorrevex.MatVal jm(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, LaguerrePolynomial, false); }
    internal static Lorrevex.MatVal jo(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, LaguerrePolynomial, true); }
    internal static Lorrevex.MatVal jp(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, LaguerrePolynomial, true); }
    internal static Lorrevex.MatVal jr(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LaguerrePolynomial, false); }
    internal static Lorrevex.MatVal js(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LaguerrePolynomial, false); }
    internal static Lorrevex.MatVal jt(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LaguerrePolynomial, false); }
    /// <summary>
    /// Legendre, with the same split of degree and point as Laguerre above.
    /// </summary>
    internal static Lorrevex.MatVal jv(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, LegendrePolynomial, false); }
    internal static Lorrevex.MatVal jw(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, LegendrePolynomial, false); }
    internal static Lorrevex.MatVal jy(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, LegendrePolynomial, true); }
    internal static Lorrevex.MatVal jz(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, LegendrePolynomial, true); }
    internal static Lorrevex.MatVal kb(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LegendrePolynomial, false); }
    internal static Lorrevex.MatVal kc(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LegendrePolynomial, false); }
    internal static Lorrevex.MatVal kd(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LegendrePolynomial, false); }
    /// <summary>
    /// Chebyshev of the first kind: unswapped, the cells are degrees; swapped, the scalar is the
    /// degree and the cells are points.
    /// </summary>
    internal static Lorrevex.MatVal kj(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, ChebyshevFirstKind, false); }
    internal static Lorrevex.MatVal kk(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, ChebyshevFirstKind, false); }
    internal static Lorrevex.MatVal km(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, ChebyshevFirstKind, true); }
    internal static Lorrevex.MatVal kn(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, ChebyshevFirstKind, true); }
    internal static Lorrevex.MatVal kp(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevFirstKind, false); }
    internal static Lorrevex.MatVal kq(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevFirstKind, false); }
    internal static Lorrevex.MatVal kr(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevFirstKind, false); }
    /// <summary>
    /// Chebyshev of the second kind, with the same argument layout as the first-kind routines
    /// above.
    /// </summary>
    internal static Lorrevex.MatVal kt(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, ChebyshevSecondKind, false); }
    internal static Lorrevex.MatVal ku(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, ChebyshevSecondKind, false); }
    internal static Lorrevex.MatVal kw(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, ChebyshevSecondKind, true); }
    internal static Lorrevex.MatVal kx(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, ChebyshevSecondKind, true); }
    internal static Lorrevex.MatVal kz(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevSecondKind, false); }
    internal static Lorrevex.MatVal la(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevSecondKind, false); }
    internal static Lorrevex.MatVal lb(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevSecondKind, false); }
    /// <summary>
    /// Another run over the nine two-input kernels, with matrix pair and unswapped scalar forms
    /// alternating; each cell is again the first input.
    /// </summary>
    internal static Lorrevex.MatVal lc(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBei, false); }
    internal static Lorrevex.MatVal ld(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, KelvinBei, false); }
    internal static Lorrevex.MatVal le(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBer, false); }
    internal static Lorrevex.MatVal lf(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, KelvinBer, false); }
    internal static Lorrevex.MatVal lh(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, UpperIncompleteGamma, false); }
    internal static Lorrevex.MatVal li(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, UpperIncompleteGamma, false); }
    internal static Lorrevex.MatVal lj(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, HermitePolynomial, false); }
    internal static Lorrevex.MatVal lk(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, HermitePolynomial, false); }
    internal static Lorrevex.MatVal ll(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, RegularizedLowerIncompleteGamma, false); }
    internal static Lorrevex.MatVal lm(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, RegularizedLowerIncompleteGamma, false); }
    internal static Lorrevex.MatVal ln(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LaguerrePolynomial, false); }
    internal static Lorrevex.MatVal lo(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, LaguerrePolynomial, false); }
    internal static Lorrevex.MatVal lp(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LegendrePolynomial, false); }
    internal static Lorrevex.MatVal lq(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, LegendrePolynomial, false); }
    internal static Lorrevex.MatVal lt(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevFirstKind, false); }
    internal static Lorrevex.MatVal lu(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, ChebyshevFirstKind, false); }
    internal static Lorrevex.MatVal lv(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevSecondKind, false); }
    internal static Lorrevex.MatVal lw(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, ChebyshevSecondKind, false); }
    /// <summary>
    /// Swapped scalar forms for all nine kernels in turn: the scalar is the first input, so for the
    /// polynomials it is the degree, and each cell is the point.
    /// </summary>
    internal static Lorrevex.MatVal lx(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, KelvinBei, true); }
    internal static Lorrevex.MatVal ly(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, KelvinBer, true); }
    internal static Lorrevex.MatVal lz(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, UpperIncompleteGamma, true); }
    internal static Lorrevex.MatVal ma(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, HermitePolynomial, true); }
    internal static Lorrevex.MatVal mb(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, RegularizedLowerIncompleteGamma, true); }
    internal static Lorrevex.MatVal mc(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, LaguerrePolynomial, true); }
    internal static Lorrevex.MatVal md(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, LegendrePolynomial, true); }
    internal static Lorrevex.MatVal me(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, ChebyshevFirstKind, true); }
    internal static Lorrevex.MatVal mf(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, ChebyshevSecondKind, true); }
    /// <summary>
    /// A further run of the unswapped scalar and swapped matrix pair forms for each kernel, in the
    /// same kernel order as before.
    /// </summary>
    internal static Lorrevex.MatVal ob(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, KelvinBei, false); }
    internal static Lorrevex.MatVal oc(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, KelvinBei, false); }
    /// <summary>
    /// Swapped matrix pair form: b's cell is the first input and a's cell the second, while a still
    /// sets the shape.
    /// </summary>
    internal static Lorrevex.MatVal oe(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBei, true); }
    internal static Lorrevex.MatVal of(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBei, true); }
    internal static Lorrevex.MatVal og(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBei, true); }
    internal static Lorrevex.MatVal oi(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, KelvinBer, false); }
    internal static Lorrevex.MatVal oj(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, KelvinBer, false); }
    internal static Lorrevex.MatVal ol(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBer, true); }
    internal static Lorrevex.MatVal om(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBer, true); }
    internal static Lorrevex.MatVal oo(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBer, true); }
    internal static Lorrevex.MatVal oq(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, UpperIncompleteGamma, false); }
    internal static Lorrevex.MatVal os(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, UpperIncompleteGamma, false); }
    internal static Lorrevex.MatVal ou(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, UpperIncompleteGamma, true); }
    internal static Lorrevex.MatVal ov(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, UpperIncompleteGamma, true); }
    internal static Lorrevex.MatVal ow(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, UpperIncompleteGamma, true); }
    internal static Lorrevex.MatVal oy(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, HermitePolynomial, false); }
    internal static Lorrevex.MatVal oz(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, HermitePolynomial, false); }
    /// <summary>
    /// Swapped matrix pair form for Hermite: b's cells are the degrees, so each must pass Order,
    /// and a's cells are the points.
    /// </summary>
    internal static Lorrevex.MatVal pb(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, HermitePolynomial, true); }
    internal static Lorrevex.MatVal pc(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, HermitePolynomial, true); }
    internal static Lorrevex.MatVal pd(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, HermitePolynomial, true); }
    internal static Lorrevex.MatVal pf(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, RegularizedLowerIncompleteGamma, false); }
    internal static Lorrevex.MatVal pg(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, RegularizedLowerIncompleteGamma, false); }
    /// <summary>
    /// Swapped matrix pair form: b's cells are a and a's cells are x for the regularized lower
    /// gamma.
    /// </summary>
    internal static Lorrevex.MatVal pi(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, RegularizedLowerIncompleteGamma, true); }
    internal static Lorrevex.MatVal pj(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, RegularizedLowerIncompleteGamma, true); }
    internal static Lorrevex.MatVal pk(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, RegularizedLowerIncompleteGamma, true); }
    internal static Lorrevex.MatVal pm(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, LaguerrePolynomial, false); }
    internal static Lorrevex.MatVal pn(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, LaguerrePolynomial, false); }
    /// <summary>
    /// Swapped matrix pair form for Laguerre: b's cells give the degrees.
    /// </summary>
    internal static Lorrevex.MatVal pp(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LaguerrePolynomial, true); }
    internal static Lorrevex.MatVal pq(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LaguerrePolynomial, true); }
    internal static Lorrevex.MatVal pr(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LaguerrePolynomial, true); }
    internal static Lorrevex.MatVal pt(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, LegendrePolynomial, false); }
    internal static Lorrevex.MatVal pu(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, LegendrePolynomial, false); }
    /// <summary>
    /// Swapped matrix pair form for Legendre: b's cells give the degrees.
    /// </summary>
    internal static Lorrevex.MatVal pw(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LegendrePolynomial, true); }
    internal static Lorrevex.MatVal px(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LegendrePolynomial, true); }
    internal static Lorrevex.MatVal py(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LegendrePolynomial, true); }
    internal static Lorrevex.MatVal qa(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, ChebyshevFirstKind, false); }
    internal static Lorrevex.MatVal qb(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, ChebyshevFirstKind, false); }
    /// <summary>
    /// Swapped matrix pair form for the first kind: b's cells are degrees and a's cells are points.
    /// </summary>
    internal static Lorrevex.MatVal qd(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevFirstKind, true); }
    internal static Lorrevex.MatVal qe(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevFirstKind, true); }
    internal static Lorrevex.MatVal qf(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevFirstKind, true); }
    internal static Lorrevex.MatVal qh(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, ChebyshevSecondKind, false); }
    internal static Lorrevex.MatVal qi(Lorrevex.MatVal a, ref Lorrevex.num_val b) { return Map(a, b, ChebyshevSecondKind, false); }
    internal static Lorrevex.MatVal qk(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevSecondKind, true); }
    internal static Lorrevex.MatVal ql(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevSecondKind, true); }
    internal static Lorrevex.MatVal qm(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevSecondKind, true); }
    /// <summary>
    /// One swapped matrix pair routine for each of the nine kernels in turn: b's cell is the first
    /// input.
    /// </summary>
    internal static Lorrevex.MatVal qn(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBei, true); }
    internal static Lorrevex.MatVal qo(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBer, true); }
    internal static Lorrevex.MatVal qp(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, UpperIncompleteGamma, true); }
    internal static Lorrevex.MatVal qq(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, HermitePolynomial, true); }
    internal static Lorrevex.MatVal qr(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, RegularizedLowerIncompleteGamma, true); }
    internal static Lorrevex.MatVal qs(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LaguerrePolynomial, true); }
    internal static Lorrevex.MatVal qt(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LegendrePolynomial, true); }
    internal static Lorrevex.MatVal qu(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevFirstKind, true); }
    internal static Lorrevex.MatVal qv(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevSecondKind, true); }
    /// <summary>
    /// Unswapped matrix pair forms again, in groups of three per kernel; in four places a Nested
    /// routine takes the first slot of a group.
    /// </summary>
    internal static Lorrevex.MatVal rz(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBei, false); }
    internal static Lorrevex.MatVal sa(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBei, false); }
    internal static Lorrevex.MatVal sb(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBei, false); }
    internal static Lorrevex.MatVal sd(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBer, false); }
    internal static Lorrevex.MatVal se(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBer, false); }
    internal static Lorrevex.MatVal sf(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, KelvinBer, false); }
    internal static Lorrevex.MatVal sh(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, UpperIncompleteGamma, false); }
    internal static Lorrevex.MatVal si(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, UpperIncompleteGamma, false); }
    internal static Lorrevex.MatVal sj(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, UpperIncompleteGamma, false); }
    internal static Lorrevex.MatVal sl(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, HermitePolynomial, false); }
    internal static Lorrevex.MatVal sm(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, HermitePolynomial, false); }
    internal static Lorrevex.MatVal sn(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, HermitePolynomial, false); }
    internal static Lorrevex.MatVal sp(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, RegularizedLowerIncompleteGamma, false); }
    internal static Lorrevex.MatVal sq(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, RegularizedLowerIncompleteGamma, false); }
    internal static Lorrevex.MatVal sr(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, RegularizedLowerIncompleteGamma, false); }
    /// <summary>
    /// Hands each pair of cells, as GetAt returns them, to Efi.Special.Lag instead of the Laguerre
    /// kernel. A cell may be any object that Lag accepts, and no infinity check is applied to what
    /// it returns.
    /// </summary>
    internal static Lorrevex.MatVal ss(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Nested(a, b, Efi.Special.Lag); }
    /// <summary>
    /// Kernel form for Laguerre: a's cells are the degrees and b's cells the points.
    /// </summary>
    internal static Lorrevex.MatVal st(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LaguerrePolynomial, false); }
    internal static Lorrevex.MatVal su(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LaguerrePolynomial, false); }
    internal static Lorrevex.MatVal sv(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LaguerrePolynomial, false); }
    /// <summary>
    /// Pairs of cells go to Efi.Special.Leg as objects, with no infinity check.
    /// </summary>
    internal static Lorrevex.MatVal sw(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Nested(a, b, Efi.Special.Leg); }
    /// <summary>
    /// Kernel form for Legendre: a's cells are the degrees and b's cells the points.
    /// </summary>
    internal static Lorrevex.MatVal sx(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LegendrePolynomial, false); }
    internal static Lorrevex.MatVal sy(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LegendrePolynomial, false); }
    internal static Lorrevex.MatVal sz(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, LegendrePolynomial, false); }
    /// <summary>
    /// Pairs of cells go to Efi.Special.Tcheb as objects, with no infinity check.
    /// </summary>
    internal static Lorrevex.MatVal ta(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Nested(a, b, Efi.Special.Tcheb); }
    /// <summary>
    /// Kernel form for the first kind: a's cells are the degrees and b's cells the points.
    /// </summary>
    internal static Lorrevex.MatVal tb(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevFirstKind, false); }
    internal static Lorrevex.MatVal tc(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevFirstKind, false); }
    internal static Lorrevex.MatVal td(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevFirstKind, false); }
    /// <summary>
    /// Pairs of cells go to Efi.Special.Ucheb as objects, with no infinity check.
    /// </summary>
    internal static Lorrevex.MatVal te(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Nested(a, b, Efi.Special.Ucheb); }
    /// <summary>
    /// Kernel form for the second kind: a's cells are the degrees and b's cells the points; an
    /// infinite value raises a floating point error in Walk.
    /// </summary>
    internal static Lorrevex.MatVal tf(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevSecondKind, false); }
    internal static Lorrevex.MatVal tg(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevSecondKind, false); }
    /// <summary>
    /// Same call as the two lines above; a sets the size and b is read at a's positions.
    /// </summary>
    internal static Lorrevex.MatVal th(Lorrevex.MatVal a, Lorrevex.MatVal b) { return Map(a, b, ChebyshevSecondKind, false); }
}
