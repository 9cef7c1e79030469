/*
 * Evaluates probability distributions for worksheet-style arguments, which may be numbers, column
 * vectors, matrices or matrices that hold nested values. Each kernel takes plain doubles. It calls
 * MathNet.Numerics and turns a rejected parameter into NaN through Domain, or it checks counts
 * itself through Count and searches a discrete quantile with Quantile. The entry routines choose
 * an argument form and read real parts through Re and At, which report complex input by its
 * argument position. They apply the kernel and wrap the results through Num or Cells, which report
 * infinities but return NaN as a value. Nested matrices are walked cell by cell by Nested and
 * Cell2, which call back into the same routines. Rng is shared state, and every draw by RandScalar
 * or RandVector advances it.
 */
using System;
using Lorrevex;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.Random;
using Mpl.Run;

/// <summary>
/// The parts of Module1 that the decompiled files call and do not hold: the distribution kernels of
/// the native half, the scalar routines that apply them, and the element-wise routines over column
/// vectors and matrices. The kernels hand on to MathNet.Numerics.Distributions. They take real
/// arguments; a parameter outside a distribution's range gives NaN, as a domain error of the C
/// kernels does. Their argument order follows the dispatchers that call them. An entry is named by
/// its kernel and its argument form: Scalars (numbers only), VectorScalar or ScalarVector (a column
/// vector's cells with a number, in parameter order), Vectors (two column vectors, cell by cell),
/// FirstMatrix to FourthMatrix (the one matrix argument of a three- or four-argument function);
/// Swapped when the kernel takes the two arguments in the other order, Checked when the vector's
/// one-column rule is tested first, and a trailing 2, 3 or 4 marks a second, third or fourth entry
/// that computes the same.
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// The kernel signatures, one per argument count. The private kernels below convert to these as
    /// method groups, and the walking routines pass cells and numbers to them in this positional
    /// order.
    /// </summary>
    internal delegate double Kernel2(double x, double p);
    internal delegate double Kernel3(double x, double p, double q);
    internal delegate double Kernel4(double x, double p, double q, double r);

    // Two-parameter distributions: density, distribution and inverse, in worksheet argument order.
    static double Dchisq(double x, double d) { return Domain(() => ChiSquared.PDF(d, x)); }
    /// <summary>
    /// Exponential density with rate r. MathNet takes the rate before the point, so the two are
    /// exchanged against the worksheet order. Example: Dexp(1, 2) = 2·e^-2 ≈ 0.2707.
    /// </summary>
    static double Dexp(double x, double r) { return Domain(() => Exponential.PDF(r, x)); }
    /// <summary>
    /// Gamma with shape s and a fixed rate of 1, so only the shape is a worksheet parameter.
    /// Example: Dgamma(1, 1) = e^-1 ≈ 0.3679.
    /// </summary>
    static double Dgamma(double x, double s) { return Domain(() => Gamma.PDF(s, 1d, x)); }
    /// <summary>
    /// Geometric probability p·(1 − p)^k, computed directly. Count rejects a fractional or negative
    /// k, and p must lie in (0, 1]. Example: k = 2 and p = 0.5 give 0.5 · 0.25 = 0.125, while k =
    /// 2.5 gives NaN.
    /// </summary>
    static double Dgeom(double k, double p) { return Count(k) < 0 || p <= 0d || p > 1d ? double.NaN : p * Math.Pow(1d - p, k); }
    /// <summary>
    /// Count guards the cast to int, so a fractional or negative k gives NaN before MathNet sees
    /// it. A bad mean l is left to Domain.
    /// </summary>
    static double Dpois(double k, double l) { return Count(k) < 0 ? double.NaN : Domain(() => Poisson.PMF(l, (int)k)); }
    /// <summary>
    /// Student's t with location 0 and scale 1, so the degrees of freedom d are the only free
    /// parameter.
    /// </summary>
    static double Dt(double x, double d) { return Domain(() => StudentT.PDF(0d, 1d, d, x)); }
    /// <summary>
    /// Weibull with shape s and the scale fixed at 1.
    /// </summary>
    static double Dweibull(double x, double s) { return Domain(() => Weibull.PDF(s, 1d, x)); }
    static double Pchisq(double x, double d) { return Domain(() => ChiSquared.CDF(d, x)); }
    static double Pexp(double x, double r) { return Domain(() => Exponential.CDF(r, x)); }
    static double Pgamma(double x, double s) { return Domain(() => Gamma.CDF(s, 1d, x)); }
    /// <summary>
    /// Geometric distribution function in closed form. The count is floored, so a fractional k
    /// counts the whole values up to it. Example: k = 2.7 and p = 0.5 give 1 − 0.5³ = 0.875. Any
    /// negative k gives 0 once p lies in (0, 1].
    /// </summary>
    static double Pgeom(double k, double p) { return p <= 0d || p > 1d ? double.NaN : k < 0d ? 0d : 1d - Math.Pow(1d - p, Math.Floor(k) + 1d); }
    /// <summary>
    /// Unlike Dpois, k is passed on as a double, so a fractional k is accepted and left to MathNet.
    /// </summary>
    static double Ppois(double k, double l) { return Domain(() => Poisson.CDF(l, k)); }
    static double Pt(double x, double d) { return Domain(() => StudentT.CDF(0d, 1d, d, x)); }
    static double Pweibull(double x, double s) { return Domain(() => Weibull.CDF(s, 1d, x)); }
    static double Qchisq(double p, double d) { return Domain(() => ChiSquared.InvCDF(d, p)); }
    static double Qexp(double p, double r) { return Domain(() => Exponential.InvCDF(r, p)); }
    static double Qgamma(double p, double s) { return Domain(() => Gamma.InvCDF(s, 1d, p)); }
    /// <summary>
    /// The geometric quantile has no upper bound, so the search stops only when Pgeom reaches p.
    /// Example: p = 0.75 and q = 0.5 try k = 0 (0.5) and stop at k = 1 (0.75). With p = 1 and q =
    /// 0.5 the search stops at k = 39, the first k where 0.5^(k+1) is at most 1e-12.
    /// </summary>
    static double Qgeom(double p, double q) { return q <= 0d || q > 1d ? double.NaN : Quantile(p, double.PositiveInfinity, k => Pgeom(k, q)); }
    /// <summary>
    /// The mean is checked here because Quantile cannot tell a NaN from the kernel apart from a
    /// real value. A comparison with NaN is false, so its loop would stop at once and return 0
    /// instead of NaN.
    /// </summary>
    static double Qpois(double p, double l) { return l <= 0d ? double.NaN : Quantile(p, double.PositiveInfinity, k => Ppois(k, l)); }
    static double Qt(double p, double d) { return Domain(() => StudentT.InvCDF(0d, 1d, d, p)); }
    /// <summary>
    /// Weibull quantile with scale 1 in closed form, (−ln(1 − p))^(1/s). Example: p = 0.5 and s = 2
    /// give √0.6931 ≈ 0.8326. p = 1 gives infinity, which Num or Cells then reports as a floating
    /// point error.
    /// </summary>
    static double Qweibull(double p, double s) { return p < 0d || p > 1d || s <= 0d ? double.NaN : Math.Pow(-Math.Log(1d - p), 1d / s); }

    // Three- and four-parameter distributions.
    static double Dbeta(double x, double a, double b) { return Domain(() => Beta.PDF(a, b, x)); }
    /// <summary>
    /// Binomial probability of k successes in n trials with success chance p. Both counts must be
    /// whole and nonnegative, so the int casts are exact, and MathNet takes p first. Example: k =
    /// 1, n = 2 and p = 0.5 give 0.5.
    /// </summary>
    static double Dbinom(double k, double n, double p) { return Count(k) < 0 || Count(n) < 0 ? double.NaN : Domain(() => Binomial.PMF(p, (int)n, (int)k)); }
    static double Dcauchy(double x, double l, double s) { return Domain(() => Cauchy.PDF(l, s, x)); }
    static double DF(double x, double d1, double d2) { return Domain(() => FisherSnedecor.PDF(d1, d2, x)); }
    /// <summary>
    /// Hypergeometric probability of drawing m marked items in n draws, from a marked and b
    /// unmarked items. MathNet's population is a + b, its success count is a and its draw count is
    /// n, and every argument must be a whole count. Example: m = 1, a = 2, b = 2, n = 2 give 4/6 ≈
    /// 0.667.
    /// </summary>
    static double Dhypergeom(double m, double a, double b, double n) { return Count(m) < 0 || Count(a) < 0 || Count(b) < 0 || Count(n) < 0 ? double.NaN : Domain(() => Hypergeometric.PMF((int)(a + b), (int)a, (int)n, (int)m)); }
    static double Dlnorm(double x, double mu, double sigma) { return Domain(() => LogNormal.PDF(mu, sigma, x)); }
    static double Dlogis(double x, double l, double s) { return Domain(() => Logistic.PDF(l, s, x)); }
    /// <summary>
    /// Only k is forced to be whole. n and p go to MathNet as they are, so a fractional n is
    /// allowed and any rejection comes through Domain.
    /// </summary>
    static double Dnbinom(double k, double n, double p) { return Count(k) < 0 ? double.NaN : Domain(() => NegativeBinomial.PMF(n, p, (int)k)); }
    static double Dnorm(double x, double mu, double sigma) { return Domain(() => Normal.PDF(mu, sigma, x)); }
    static double Dunif(double x, double a, double b) { return Domain(() => ContinuousUniform.PDF(a, b, x)); }
    static double Pbeta(double x, double a, double b) { return Domain(() => Beta.CDF(a, b, x)); }
    /// <summary>
    /// n is forced to be whole for the cast, while k stays a double for MathNet's distribution
    /// function.
    /// </summary>
    static double Pbinom(double k, double n, double p) { return Count(n) < 0 ? double.NaN : Domain(() => Binomial.CDF(p, (int)n, k)); }
    static double Pcauchy(double x, double l, double s) { return Domain(() => Cauchy.CDF(l, s, x)); }
    static double PF(double x, double d1, double d2) { return Domain(() => FisherSnedecor.CDF(d1, d2, x)); }
    /// <summary>
    /// m is not checked because MathNet's distribution function takes it as a double. The three
    /// counts that fix the population and the draws are checked.
    /// </summary>
    static double Phypergeom(double m, double a, double b, double n) { return Count(a) < 0 || Count(b) < 0 || Count(n) < 0 ? double.NaN : Domain(() => Hypergeometric.CDF((int)(a + b), (int)a, (int)n, m)); }
    static double Plnorm(double x, double mu, double sigma) { return Domain(() => LogNormal.CDF(mu, sigma, x)); }
    static double Plogis(double x, double l, double s) { return Domain(() => Logistic.CDF(l, s, x)); }
    /// <summary>
    /// Has no checks of its own, so an invalid n, p or k is left to Domain.
    /// </summary>
    static double Pnbinom(double k, double n, double p) { return Domain(() => NegativeBinomial.CDF(n, p, k)); }
    static double Pnorm(double x, double mu, double sigma) { return Domain(() => Normal.CDF(mu, sigma, x)); }
    static double Punif(double x, double a, double b) { return Domain(() => ContinuousUniform.CDF(a, b, x)); }
    static double Qbeta(double p, double a, double b) { return Domain(() => Beta.InvCDF(a, b, p)); }
    /// <summary>
    /// The search is bounded by n, so even p = 1 stops at n. Example: p = 0.5, n = 3 and q = 0.5
    /// give Pbinom values of 0.125 at 0 and 0.5 at 1, so the result is 1.
    /// </summary>
    static double Qbinom(double p, double n, double q) { return Count(n) < 0 || q < 0d || q > 1d ? double.NaN : Quantile(p, n, k => Pbinom(k, n, q)); }
    static double Qcauchy(double p, double l, double s) { return Domain(() => Cauchy.InvCDF(l, s, p)); }
    static double QF(double p, double d1, double d2) { return Domain(() => FisherSnedecor.InvCDF(d1, d2, p)); }
    /// <summary>
    /// The marked count can't exceed min(a, n), the smaller of the marked items and the draws, so
    /// that is the search bound. An n above a + b is rejected first. Example: a = 5, b = 3, n = 4
    /// search k from 0 to 4.
    /// </summary>
    static double Qhypergeom(double p, double a, double b, double n) { return Count(a) < 0 || Count(b) < 0 || Count(n) < 0 || n > a + b ? double.NaN : Quantile(p, Math.Min(a, n), m => Phypergeom(m, a, b, n)); }
    static double Qlnorm(double p, double mu, double sigma) { return Domain(() => LogNormal.InvCDF(mu, sigma, p)); }
    static double Qlogis(double p, double l, double s) { return Domain(() => Logistic.InvCDF(l, s, p)); }
    /// <summary>
    /// An unbounded search like Qgeom. n and q are checked first so that a NaN from Pnbinom can't
    /// stop the loop at 0.
    /// </summary>
    static double Qnbinom(double p, double n, double q) { return n <= 0d || q <= 0d || q > 1d ? double.NaN : Quantile(p, double.PositiveInfinity, k => Pnbinom(k, n, q)); }
    /// <summary>
    /// Normal quantile through MathNet. Example: p = 0.975 with mean 0 and sigma 1 gives about
    /// 1.96.
    /// </summary>
    static double Qnorm(double p, double mu, double sigma) { return Domain(() => Normal.InvCDF(mu, sigma, p)); }
    static double Qunif(double p, double a, double b) { return Domain(() => ContinuousUniform.InvCDF(a, b, p)); }

    /// <summary>The kernel's value, or NaN where the parameters are outside the distribution's range.</summary>
    static double Domain(Func<double> kernel)
    {
        // MathNet signals a parameter outside a distribution's range with an ArgumentException or
        // a subclass of it. That becomes NaN, so the walks below carry on over the remaining
        // cells. Any other exception passes on to the caller.
        try { return kernel(); }
        catch (ArgumentException) { return double.NaN; }
    }

    /// <summary>A whole nonnegative count as it is, anything else -1.</summary>
    static int Count(double k)
    {
        // The range test comes before the cast: NaN fails k >= 0, and values above int.MaxValue
        // would not cast exactly. Example: 3 gives 3, while 2.5 and −1 both give −1.
        return k >= 0d && k == Math.Floor(k) && k <= int.MaxValue ? (int)k : -1;
    }

    /// <summary>Smallest whole k (up to last) whose cumulative probability reaches p.</summary>
    static double Quantile(double p, double last, Func<double, double> cdf)
    {
        // The test is negated so that a NaN p, which fails both comparisons, also gives NaN.
        if (!(p >= 0d && p <= 1d)) return double.NaN;
        // A linear search from 0 upward. The target is lowered by a relative 1e-12, so a
        // distribution function that should equal p but lands a rounding step below it still stops
        // the search. For example, Pgeom(0, 0.5) = 0.5 ends the search for p = 0.5 at k = 0. p = 0
        // returns 0, and a NaN from cdf also stops the search at once.
        double k = 0d;
        while (k < last && cdf(k) < p * (1d - 1e-12)) k = k + 1d;
        return k;
    }

    // The random number source of rand and of the r* functions; Seed starts it again.
    internal static System.Random Rng = new MersenneTwister();

    /// <summary>
    /// One uniform draw from [0, 1) scaled by a's real part. Example: a = 10 gives a value in [0,
    /// 10), and a negative a gives a value between a and 0. A complex a is reported against
    /// argument 1.
    /// </summary>
    internal static NumVal RandScalar(NumVal a) { return Num(Rng.NextDouble() * Re(a, 1u)); }
    /// <summary>
    /// Draws one value per cell. Cells takes them in column order, down column 0 and then column 1,
    /// which fixes which draw lands in which cell.
    /// </summary>
    internal static MatVal RandVector(MatVal a) { return Cells(a, (i, j) => Rng.NextDouble() * At(a, i, j, 1u)); }

    /// <summary>
    /// Returns the real part of a number. A nonzero imaginary part is reported with the argument's
    /// 1-based position, so the message names the argument the user gave.
    /// </summary>
    static double Re(NumVal v, uint arg)
    {
        if (v.Data.ip != 0d) AppException.Raise("must be real", arg);
        return v.Data.rp;
    }

    /// <summary>
    /// Wraps a kernel result. Only infinities are reported; a NaN from a domain error is returned
    /// as a value.
    /// </summary>
    static NumVal Num(double r)
    {
        if (double.IsInfinity(r)) AppException.Raise("floating point error");
        return new NumVal(r);
    }

    static double At(MatVal m, int i, int j, uint arg)
    {
        // The matrix may be a view: its first element sits at m_offset and its columns are m_anr
        // apart, which can exceed the row count. Example: offset 2, m_anr 5 and cell (1, 2) give
        // element 2 + 1 + 10 = 13.
        int k = m.m_offset + i + j * m.Data.m_anr;
        // A null imaginary array means every cell is real. Otherwise the cell's own imaginary part
        // is tested against the given argument position.
        if (m.m_iarr != null && m.m_iarr[k] != 0d) AppException.Raise("must be real", arg);
        return m.m_rarr[k];
    }

    /// <summary>
    /// A matrix of a's shape, column by column, from f at each cell position. An infinite value is
    /// a floating point error.
    /// </summary>
    static MatVal Cells(MatVal a, Func<int, int, double> f)
    {
        // The result is a new dense array whose column stride is the row count, whatever offset or
        // stride a has. An empty a gives an empty result without calling f.
        int rows = a.Data.m_rows, cols = a.Data.m_cols;
        double[] re = new double[rows * cols];
        for (int j = 0; j < cols; j++)
            for (int i = 0; i < rows; i++)
            {
                // f is called once for each cell, column by column. RandVector depends on this
                // order for which draw fills which cell.
                double v = f(i, j);
                if (double.IsInfinity(v)) AppException.Raise("floating point error");
                // Column-major store. Example: in a 2-by-3 result, cell (1, 2) goes to element 1 +
                // 2·2 = 5.
                re[i + j * rows] = v;
            }
        // No imaginary array is passed, so every result cell is real.
        return new MatVal(re, null, rows, cols);
    }

    /// <summary>A matrix of a's shape whose cells are the results of f on each cell of a (nested values).</summary>
    static MatVal Nested(MatVal a, Func<int, int, object> f)
    {
        // Each result cell is whatever f returns for that position, a number or a matrix. The
        // result keeps a's shape but holds values, not a plain array of doubles.
        int rows = a.Data.m_rows, cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        for (int j = 0; j < cols; j++)
            for (int i = 0; i < rows; i++)
                result.SetAt(i, j, f(i, j));
        return result;
    }

    /// <summary>k of the two numbers, in worksheet order (b first when swapped). Both must be unitless.</summary>
    static NumVal Scalar2(Kernel2 k, NumVal a, NumVal b, bool swapped)
    {
        // The operands are exchanged first, so the kernel call, the real-part checks and the
        // argument numbers in messages all follow kernel order from here on. With swapped set, the
        // caller's b is reported as argument 1.
        if (swapped) { NumVal t = a; a = b; b = t; }
        // wl gets both operands' m_dim, the kernel's second operand first. Cells2 and Pairs2 keep
        // the same order.
        wl(b.m_dim, a.m_dim);
        // The result goes through Num, so an infinite density or quantile is reported rather than
        // returned. Example: Qweibull as kernel with 0.5 and 2 gives 0.8326.
        return Num(k(Re(a, 1u), Re(b, 2u)));
    }

    /// <summary>k of each cell of the vector a with the number b: k(cell, b), or k(b, cell) when swapped.</summary>
    static MatVal Cells2(Kernel2 k, MatVal a, NumVal b, bool swapped)
    {
        // Keeps the order used in Scalar2: the m_dim of the kernel's second operand is passed
        // first, so the pair is exchanged when the number leads.
        if (swapped) wl(a.m_dim, b.m_dim); else wl(b.m_dim, a.m_dim);
        // A nested a hands each cell to Cell2 with the same number and flag. Cell2 then picks the
        // routine that fits that cell's kind.
        if (a.HasPtrs) return Nested(a, (i, j) => Cell2(k, a.GetAt(i, j), b, swapped));
        // The number is read once, before the walk, and it is argument 1 when it is the kernel's
        // first operand. Nothing here checks that a has one column; the Checked entries do that,
        // so any shape is walked.
        double y = Re(b, swapped ? 1u : 2u);
        // Example with swapped set and Qt: b = 0.9 and a vector of degrees of freedom give Qt(0.9,
        // d) for each cell d.
        return Cells(a, (i, j) => swapped ? k(y, At(a, i, j, 2u)) : k(At(a, i, j, 1u), y));
    }

    /// <summary>
    /// k of the cells of the column vectors a and b at the same row: k(a, b), or k(b, a) when
    /// swapped. Both must be vectors of one length.
    /// </summary>
    static MatVal Pairs2(Kernel2 k, MatVal a, MatVal b, bool swapped)
    {
        // The vector and length rules are all tested before any cell is read. A length mismatch
        // belongs to no single argument, so it carries uint.MaxValue.
        if (a.Data.m_cols != 1) AppException.Raise("must be vector", 1u);
        if (b.Data.m_cols != 1) AppException.Raise("must be vector", 2u);
        if (a.Data.m_rows != b.Data.m_rows) AppException.Raise("array size mismatch", uint.MaxValue);
        if (swapped) wl(a.m_dim, b.m_dim); else wl(b.m_dim, a.m_dim);
        // In the nested path the operands are exchanged here and Cell2 is called unswapped, so the
        // exchange is applied only once. The result takes a's shape, which equals b's after the
        // checks.
        if (a.HasPtrs || b.HasPtrs) return Nested(a, (i, j) => swapped ? Cell2(k, b.GetAt(i, j), a.GetAt(i, j), false) : Cell2(k, a.GetAt(i, j), b.GetAt(i, j), false));
        // With swapped set, b's cell is the kernel's first operand and is reported as argument 1.
        // Example: a = [1; 2] and b = [3; 4] with Dexp unswapped give [Dexp(1, 3); Dexp(2, 4)].
        return Cells(a, (i, j) => swapped ? k(At(b, i, j, 1u), At(a, i, j, 2u)) : k(At(a, i, j, 1u), At(b, i, j, 2u)));
    }

    /// <summary>One cell of a nested matrix against the other operand (the cell first unless swapped).</summary>
    static object Cell2(Kernel2 k, object cell, object other, bool swapped)
    {
        // x and y are the kernel's first and second operands after the optional exchange.
        object x = swapped ? other : cell, y = swapped ? cell : other;
        NumVal nx = x as NumVal, ny = y as NumVal;
        MatVal mx = x as MatVal, my = y as MatVal;
        // Anything other than a number or a matrix in a nested cell is reported against the kernel
        // position it would fill.
        if (nx == null && mx == null) AppException.Raise("must be a scalar or a vector", 1u);
        if (ny == null && my == null) AppException.Raise("must be a scalar or a vector", 2u);
        // Four pairings follow. Two numbers give a number; every other pairing gives a matrix.
        if (nx != null && ny != null) return Scalar2(k, nx, ny, false);
        if (mx != null && ny != null) return Cells2(k, mx, ny, false);
        // The number comes first and the matrix second. The matrix must be Cells2's first
        // parameter, so the swapped flag restores the kernel order k(number, cell).
        if (nx != null) return Cells2(k, my, nx, true);
        // With two matrices, Pairs2 applies its one-column and equal-length rules to the nested
        // pair as well.
        return Pairs2(k, mx, my, false);
    }

    // Three and four arguments: at most one of them is a matrix (the dispatchers see to that).
    static NumVal Scalar3(Kernel3 k, NumVal a, NumVal b, NumVal c) { return Num(k(Re(a, 1u), Re(b, 2u), Re(c, 3u))); }
    /// <summary>
    /// The overloads are told apart by which position holds the matrix. The scalars are read once
    /// before the walk, and each argument keeps its own position number in messages.
    /// </summary>
    static MatVal Cells3(Kernel3 k, MatVal a, NumVal b, NumVal c) { double y = Re(b, 2u), z = Re(c, 3u); return Cells(a, (i, j) => k(At(a, i, j, 1u), y, z)); }
    static MatVal Cells3(Kernel3 k, NumVal a, MatVal b, NumVal c) { double x = Re(a, 1u), z = Re(c, 3u); return Cells(b, (i, j) => k(x, At(b, i, j, 2u), z)); }
    static MatVal Cells3(Kernel3 k, NumVal a, NumVal b, MatVal c) { double x = Re(a, 1u), y = Re(b, 2u); return Cells(c, (i, j) => k(x, y, At(c, i, j, 3u))); }
    /// <summary>
    /// Four-argument forms exist only for the matrix in first or fourth place, which matches the
    /// hypergeometric entries below.
    /// </summary>
    static NumVal Scalar4(Kernel4 k, NumVal a, NumVal b, NumVal c, NumVal d) { return Num(k(Re(a, 1u), Re(b, 2u), Re(c, 3u), Re(d, 4u))); }
    static MatVal Cells4(Kernel4 k, MatVal a, NumVal b, NumVal c, NumVal d) { double y = Re(b, 2u), z = Re(c, 3u), w = Re(d, 4u); return Cells(a, (i, j) => k(At(a, i, j, 1u), y, z, w)); }
    static MatVal Cells4(Kernel4 k, NumVal a, NumVal b, NumVal c, MatVal d) { double x = Re(a, 1u), y = Re(b, 2u), z = Re(c, 3u); return Cells(d, (i, j) => k(x, y, z, At(d, i, j, 4u))); }

    // Three- and four-argument functions: all scalars, then the matrix in first, second, third (or fourth) place.
    internal static NumVal DbetaScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Dbeta, a, b, c); }
    /// <summary>
    /// Example: a = [0.5; 0.25], b = 2 and c = 2 give Beta(2, 2) densities of 6·0.5·0.5 = 1.5 and
    /// 6·0.25·0.75 = 1.125.
    /// </summary>
    internal static MatVal DbetaFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Dbeta, a, b, c); }
    internal static MatVal DbetaSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Dbeta, a, b, c); }
    internal static MatVal DbetaThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Dbeta, a, b, c); }
    /// <summary>
    /// Binomial argument order is count, trials, probability. Example: DbinomScalars(1, 2, 0.5)
    /// gives 0.5.
    /// </summary>
    internal static NumVal DbinomScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Dbinom, a, b, c); }
    internal static MatVal DbinomFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Dbinom, a, b, c); }
    internal static MatVal DbinomSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Dbinom, a, b, c); }
    internal static MatVal DbinomThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Dbinom, a, b, c); }
    internal static NumVal DcauchyScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Dcauchy, a, b, c); }
    internal static MatVal DcauchyFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Dcauchy, a, b, c); }
    internal static MatVal DcauchySecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Dcauchy, a, b, c); }
    internal static MatVal DcauchyThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Dcauchy, a, b, c); }
    internal static NumVal DFScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(DF, a, b, c); }
    internal static MatVal DFFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(DF, a, b, c); }
    internal static MatVal DFSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(DF, a, b, c); }
    internal static MatVal DFThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(DF, a, b, c); }
    /// <summary>
    /// The hypergeometric entries take four arguments in kernel order: the marked count drawn, the
    /// marked items, the unmarked items and the draws.
    /// </summary>
    internal static NumVal DhypergeomScalars(NumVal a, NumVal b, NumVal c, NumVal d) { return Scalar4(Dhypergeom, a, b, c, d); }
    internal static MatVal DhypergeomFirstMatrix(MatVal a, NumVal b, NumVal c, NumVal d) { return Cells4(Dhypergeom, a, b, c, d); }
    /// <summary>
    /// Here the fourth argument is the matrix, so each cell is a separate draw count n while m, a
    /// and b stay fixed.
    /// </summary>
    internal static MatVal DhypergeomFourthMatrix(NumVal a, NumVal b, NumVal c, MatVal d) { return Cells4(Dhypergeom, a, b, c, d); }
    internal static NumVal DlnormScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Dlnorm, a, b, c); }
    internal static MatVal DlnormFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Dlnorm, a, b, c); }
    internal static MatVal DlnormSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Dlnorm, a, b, c); }
    internal static MatVal DlnormThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Dlnorm, a, b, c); }
    internal static NumVal DlogisScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Dlogis, a, b, c); }
    internal static MatVal DlogisFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Dlogis, a, b, c); }
    internal static MatVal DlogisSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Dlogis, a, b, c); }
    internal static MatVal DlogisThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Dlogis, a, b, c); }
    /// <summary>
    /// Negative binomial order is count k, then n, then probability p. Only k must be whole.
    /// </summary>
    internal static NumVal DnbinomScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Dnbinom, a, b, c); }
    internal static MatVal DnbinomFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Dnbinom, a, b, c); }
    internal static MatVal DnbinomSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Dnbinom, a, b, c); }
    internal static MatVal DnbinomThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Dnbinom, a, b, c); }
    internal static NumVal DnormScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Dnorm, a, b, c); }
    internal static MatVal DnormFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Dnorm, a, b, c); }
    internal static MatVal DnormSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Dnorm, a, b, c); }
    internal static MatVal DnormThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Dnorm, a, b, c); }
    internal static NumVal DunifScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Dunif, a, b, c); }
    internal static MatVal DunifFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Dunif, a, b, c); }
    internal static MatVal DunifSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Dunif, a, b, c); }
    internal static MatVal DunifThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Dunif, a, b, c); }
    internal static NumVal PbetaScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Pbeta, a, b, c); }
    internal static MatVal PbetaFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Pbeta, a, b, c); }
    internal static MatVal PbetaSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Pbeta, a, b, c); }
    internal static MatVal PbetaThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Pbeta, a, b, c); }
    internal static NumVal PbinomScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Pbinom, a, b, c); }
    internal static MatVal PbinomFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Pbinom, a, b, c); }
    internal static MatVal PbinomSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Pbinom, a, b, c); }
    internal static MatVal PbinomThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Pbinom, a, b, c); }
    internal static NumVal PcauchyScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Pcauchy, a, b, c); }
    internal static MatVal PcauchyFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Pcauchy, a, b, c); }
    internal static MatVal PcauchySecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Pcauchy, a, b, c); }
    internal static MatVal PcauchyThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Pcauchy, a, b, c); }
    internal static NumVal PFScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(PF, a, b, c); }
    internal static MatVal PFFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(PF, a, b, c); }
    internal static MatVal PFSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(PF, a, b, c); }
    internal static MatVal PFThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(PF, a, b, c); }
    internal static NumVal PhypergeomScalars(NumVal a, NumVal b, NumVal c, NumVal d) { return Scalar4(Phypergeom, a, b, c, d); }
    internal static MatVal PhypergeomFirstMatrix(MatVal a, NumVal b, NumVal c, NumVal d) { return Cells4(Phypergeom, a, b, c, d); }
    internal static MatVal PhypergeomFourthMatrix(NumVal a, NumVal b, NumVal c, MatVal d) { return Cells4(Phypergeom, a, b, c, d); }
    internal static NumVal PlnormScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Plnorm, a, b, c); }
    internal static MatVal PlnormFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Plnorm, a, b, c); }
    internal static MatVal PlnormSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Plnorm, a, b, c); }
    internal static MatVal PlnormThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Plnorm, a, b, c); }
    internal static NumVal PlogisScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Plogis, a, b, c); }
    internal static MatVal PlogisFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Plogis, a, b, c); }
    internal static MatVal PlogisSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Plogis, a, b, c); }
    internal static MatVal PlogisThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Plogis, a, b, c); }
    internal static NumVal PnbinomScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Pnbinom, a, b, c); }
    internal static MatVal PnbinomFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Pnbinom, a, b, c); }
    internal static MatVal PnbinomSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Pnbinom, a, b, c); }
    internal static MatVal PnbinomThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Pnbinom, a, b, c); }
    internal static NumVal PnormScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Pnorm, a, b, c); }
    internal static MatVal PnormFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Pnorm, a, b, c); }
    internal static MatVal PnormSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Pnorm, a, b, c); }
    internal static MatVal PnormThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Pnorm, a, b, c); }
    internal static NumVal PunifScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Punif, a, b, c); }
    internal static MatVal PunifFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Punif, a, b, c); }
    internal static MatVal PunifSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Punif, a, b, c); }
    internal static MatVal PunifThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Punif, a, b, c); }
    internal static NumVal QbetaScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Qbeta, a, b, c); }
    internal static MatVal QbetaFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Qbeta, a, b, c); }
    internal static MatVal QbetaSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Qbeta, a, b, c); }
    internal static MatVal QbetaThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Qbeta, a, b, c); }
    /// <summary>
    /// The quantile entries search once per cell, so each cell can cost up to n + 1 calls of
    /// Pbinom.
    /// </summary>
    internal static NumVal QbinomScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Qbinom, a, b, c); }
    internal static MatVal QbinomFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Qbinom, a, b, c); }
    internal static MatVal QbinomSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Qbinom, a, b, c); }
    internal static MatVal QbinomThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Qbinom, a, b, c); }
    internal static NumVal QcauchyScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Qcauchy, a, b, c); }
    internal static MatVal QcauchyFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Qcauchy, a, b, c); }
    internal static MatVal QcauchySecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Qcauchy, a, b, c); }
    internal static MatVal QcauchyThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Qcauchy, a, b, c); }
    internal static NumVal QFScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(QF, a, b, c); }
    internal static MatVal QFFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(QF, a, b, c); }
    internal static MatVal QFSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(QF, a, b, c); }
    internal static MatVal QFThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(QF, a, b, c); }
    /// <summary>
    /// Invalid counts, or draws above a + b, come back as NaN in the number, not as a reported
    /// error.
    /// </summary>
    internal static NumVal QhypergeomScalars(NumVal a, NumVal b, NumVal c, NumVal d) { return Scalar4(Qhypergeom, a, b, c, d); }
    internal static MatVal QhypergeomFirstMatrix(MatVal a, NumVal b, NumVal c, NumVal d) { return Cells4(Qhypergeom, a, b, c, d); }
    internal static MatVal QhypergeomFourthMatrix(NumVal a, NumVal b, NumVal c, MatVal d) { return Cells4(Qhypergeom, a, b, c, d); }
    internal static NumVal QlnormScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Qlnorm, a, b, c); }
    internal static MatVal QlnormFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Qlnorm, a, b, c); }
    internal static MatVal QlnormSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Qlnorm, a, b, c); }
    internal static MatVal QlnormThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Qlnorm, a, b, c); }
    internal static NumVal QlogisScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Qlogis, a, b, c); }
    internal static MatVal QlogisFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Qlogis, a, b, c); }
    internal static MatVal QlogisSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Qlogis, a, b, c); }
    internal static MatVal QlogisThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Qlogis, a, b, c); }
    internal static NumVal QnbinomScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Qnbinom, a, b, c); }
    internal static MatVal QnbinomFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Qnbinom, a, b, c); }
    internal static MatVal QnbinomSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Qnbinom, a, b, c); }
    internal static MatVal QnbinomThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Qnbinom, a, b, c); }
    internal static NumVal QnormScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Qnorm, a, b, c); }
    internal static MatVal QnormFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Qnorm, a, b, c); }
    internal static MatVal QnormSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Qnorm, a, b, c); }
    internal static MatVal QnormThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Qnorm, a, b, c); }
    internal static NumVal QunifScalars(NumVal a, NumVal b, NumVal c) { return Scalar3(Qunif, a, b, c); }
    internal static MatVal QunifFirstMatrix(MatVal a, NumVal b, NumVal c) { return Cells3(Qunif, a, b, c); }
    internal static MatVal QunifSecondMatrix(NumVal a, MatVal b, NumVal c) { return Cells3(Qunif, a, b, c); }
    internal static MatVal QunifThirdMatrix(NumVal a, NumVal b, MatVal c) { return Cells3(Qunif, a, b, c); }

    // Two-argument functions: the scalar routine, the walks of a column vector against a number (the
    // vector's cell first, or the number first when swapped) and of two vectors; a nested vector goes
    // to the family's cell-by-cell walk.
    internal static NumVal DchisqScalars(NumVal a, NumVal b) { return Scalar2(Dchisq, a, b, false); }
    /// <summary>
    /// A nested a goes to aaj instead of the walk. A plain a is walked with each cell as the
    /// chi-squared point and b as the degrees of freedom.
    /// </summary>
    internal static MatVal DchisqVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? aaj(a, b) : Cells2(Dchisq, a, b, false); }
    /// <summary>
    /// Swapped: b becomes the point and each cell of a is a degrees-of-freedom value, so one point
    /// is evaluated under several parameters.
    /// </summary>
    internal static MatVal DchisqVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? aam(a, b) : Cells2(Dchisq, a, b, true); }
    /// <summary>
    /// If either operand is nested, the pair goes to aap. Otherwise Pairs2 requires two column
    /// vectors of one length.
    /// </summary>
    internal static MatVal DchisqVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aap(a, b) : Pairs2(Dchisq, a, b, false); }
    internal static NumVal DexpScalars(NumVal a, NumVal b) { return Scalar2(Dexp, a, b, false); }
    internal static MatVal DexpVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? aat(a, b) : Cells2(Dexp, a, b, false); }
    internal static MatVal DexpVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? aaw(a, b) : Cells2(Dexp, a, b, true); }
    internal static MatVal DexpVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aaz(a, b) : Pairs2(Dexp, a, b, false); }
    internal static NumVal DgammaScalars(NumVal a, NumVal b) { return Scalar2(Dgamma, a, b, false); }
    internal static MatVal DgammaVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? abd(a, b) : Cells2(Dgamma, a, b, false); }
    internal static MatVal DgammaVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? abg(a, b) : Cells2(Dgamma, a, b, true); }
    internal static MatVal DgammaVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? abj(a, b) : Pairs2(Dgamma, a, b, false); }
    internal static NumVal DgeomScalars(NumVal a, NumVal b) { return Scalar2(Dgeom, a, b, false); }
    internal static MatVal DgeomVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? abn(a, b) : Cells2(Dgeom, a, b, false); }
    internal static MatVal DgeomVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? abq(a, b) : Cells2(Dgeom, a, b, true); }
    internal static MatVal DgeomVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? abt(a, b) : Pairs2(Dgeom, a, b, false); }
    internal static NumVal DpoisScalars(NumVal a, NumVal b) { return Scalar2(Dpois, a, b, false); }
    /// <summary>
    /// Swapped for Poisson: the number is the count k and each cell is a mean, so Dpois(k, cell) is
    /// taken for every cell.
    /// </summary>
    internal static MatVal DpoisVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? abx(a, b) : Cells2(Dpois, a, b, false); }
    internal static MatVal DpoisVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? aca(a, b) : Cells2(Dpois, a, b, true); }
    internal static MatVal DpoisVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? acd(a, b) : Pairs2(Dpois, a, b, false); }
    internal static NumVal DtScalars(NumVal a, NumVal b) { return Scalar2(Dt, a, b, false); }
    internal static MatVal DtVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? ach(a, b) : Cells2(Dt, a, b, false); }
    internal static MatVal DtVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? ack(a, b) : Cells2(Dt, a, b, true); }
    internal static MatVal DtVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? acn(a, b) : Pairs2(Dt, a, b, false); }
    internal static NumVal DweibullScalars(NumVal a, NumVal b) { return Scalar2(Dweibull, a, b, false); }
    internal static MatVal DweibullVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? acr(a, b) : Cells2(Dweibull, a, b, false); }
    internal static MatVal DweibullVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? acu(a, b) : Cells2(Dweibull, a, b, true); }
    internal static MatVal DweibullVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? acx(a, b) : Pairs2(Dweibull, a, b, false); }
    internal static NumVal PchisqScalars(NumVal a, NumVal b) { return Scalar2(Pchisq, a, b, false); }
    internal static MatVal PchisqVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? adb(a, b) : Cells2(Pchisq, a, b, false); }
    internal static MatVal PchisqVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? adf(a, b) : Cells2(Pchisq, a, b, true); }
    internal static MatVal PchisqVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? adi(a, b) : Pairs2(Pchisq, a, b, false); }
    internal static NumVal PexpScalars(NumVal a, NumVal b) { return Scalar2(Pexp, a, b, false); }
    internal static MatVal PexpVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? adm(a, b) : Cells2(Pexp, a, b, false); }
    internal static MatVal PexpVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? adp(a, b) : Cells2(Pexp, a, b, true); }
    internal static MatVal PexpVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? ads(a, b) : Pairs2(Pexp, a, b, false); }
    internal static NumVal PgammaScalars(NumVal a, NumVal b) { return Scalar2(Pgamma, a, b, false); }
    internal static MatVal PgammaVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? adw(a, b) : Cells2(Pgamma, a, b, false); }
    internal static MatVal PgammaVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? adz(a, b) : Cells2(Pgamma, a, b, true); }
    internal static MatVal PgammaVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aec(a, b) : Pairs2(Pgamma, a, b, false); }
    internal static NumVal PgeomScalars(NumVal a, NumVal b) { return Scalar2(Pgeom, a, b, false); }
    internal static MatVal PgeomVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? aeg(a, b) : Cells2(Pgeom, a, b, false); }
    internal static MatVal PgeomVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? aej(a, b) : Cells2(Pgeom, a, b, true); }
    internal static MatVal PgeomVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aem(a, b) : Pairs2(Pgeom, a, b, false); }
    internal static NumVal PpoisScalars(NumVal a, NumVal b) { return Scalar2(Ppois, a, b, false); }
    internal static MatVal PpoisVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? aeq(a, b) : Cells2(Ppois, a, b, false); }
    internal static MatVal PpoisVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? aet(a, b) : Cells2(Ppois, a, b, true); }
    internal static MatVal PpoisVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aew(a, b) : Pairs2(Ppois, a, b, false); }
    internal static NumVal PtScalars(NumVal a, NumVal b) { return Scalar2(Pt, a, b, false); }
    internal static MatVal PtVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? afa(a, b) : Cells2(Pt, a, b, false); }
    internal static MatVal PtVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? afd(a, b) : Cells2(Pt, a, b, true); }
    internal static MatVal PtVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? afg(a, b) : Pairs2(Pt, a, b, false); }
    internal static NumVal PweibullScalars(NumVal a, NumVal b) { return Scalar2(Pweibull, a, b, false); }
    internal static MatVal PweibullVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? afk(a, b) : Cells2(Pweibull, a, b, false); }
    internal static MatVal PweibullVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? afn(a, b) : Cells2(Pweibull, a, b, true); }
    internal static MatVal PweibullVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? afq(a, b) : Pairs2(Pweibull, a, b, false); }
    internal static NumVal QchisqScalars(NumVal a, NumVal b) { return Scalar2(Qchisq, a, b, false); }
    internal static MatVal QchisqVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? afu(a, b) : Cells2(Qchisq, a, b, false); }
    internal static MatVal QchisqVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? afx(a, b) : Cells2(Qchisq, a, b, true); }
    internal static MatVal QchisqVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aga(a, b) : Pairs2(Qchisq, a, b, false); }
    internal static NumVal QexpScalars(NumVal a, NumVal b) { return Scalar2(Qexp, a, b, false); }
    internal static MatVal QexpVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? age(a, b) : Cells2(Qexp, a, b, false); }
    internal static MatVal QexpVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? agh(a, b) : Cells2(Qexp, a, b, true); }
    internal static MatVal QexpVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? agk(a, b) : Pairs2(Qexp, a, b, false); }
    internal static NumVal QgammaScalars(NumVal a, NumVal b) { return Scalar2(Qgamma, a, b, false); }
    internal static MatVal QgammaVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? ago(a, b) : Cells2(Qgamma, a, b, false); }
    internal static MatVal QgammaVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? agr(a, b) : Cells2(Qgamma, a, b, true); }
    internal static MatVal QgammaVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? agu(a, b) : Pairs2(Qgamma, a, b, false); }
    internal static NumVal QgeomScalars(NumVal a, NumVal b) { return Scalar2(Qgeom, a, b, false); }
    internal static MatVal QgeomVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? agy(a, b) : Cells2(Qgeom, a, b, false); }
    internal static MatVal QgeomVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? ahb(a, b) : Cells2(Qgeom, a, b, true); }
    internal static MatVal QgeomVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? ahe(a, b) : Pairs2(Qgeom, a, b, false); }
    internal static NumVal QpoisScalars(NumVal a, NumVal b) { return Scalar2(Qpois, a, b, false); }
    internal static MatVal QpoisVectorScalar(MatVal a, NumVal b) { return a.HasPtrs ? ahi(a, b) : Cells2(Qpois, a, b, false); }
    internal static MatVal QpoisVectorScalarSwapped(MatVal a, NumVal b) { return a.HasPtrs ? ahl(a, b) : Cells2(Qpois, a, b, true); }
    internal static MatVal QpoisVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aho(a, b) : Pairs2(Qpois, a, b, false); }
    internal static NumVal QtScalars(NumVal a, NumVal b) { return Scalar2(Qt, a, b, false); }
    internal static MatVal QtVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? bax(a, b) : Pairs2(Qt, a, b, false); }
    internal static NumVal QweibullScalars(NumVal a, NumVal b) { return Scalar2(Qweibull, a, b, false); }
    internal static MatVal QweibullVectors(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? bbb(a, b) : Pairs2(Qweibull, a, b, false); }
    internal static MatVal DchisqVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? aaj(a, b) : Cells2(Dchisq, a, b, false); }
    internal static MatVal DchisqVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? aam(a, b) : Cells2(Dchisq, a, b, true); }
    internal static MatVal DexpVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? aat(a, b) : Cells2(Dexp, a, b, false); }
    internal static MatVal DexpVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? aaw(a, b) : Cells2(Dexp, a, b, true); }
    internal static MatVal DgammaVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? abd(a, b) : Cells2(Dgamma, a, b, false); }
    internal static MatVal DgammaVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? abg(a, b) : Cells2(Dgamma, a, b, true); }
    internal static MatVal DgeomVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? abn(a, b) : Cells2(Dgeom, a, b, false); }
    internal static MatVal DgeomVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? abq(a, b) : Cells2(Dgeom, a, b, true); }
    internal static MatVal DpoisVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? abx(a, b) : Cells2(Dpois, a, b, false); }
    internal static MatVal DpoisVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? aca(a, b) : Cells2(Dpois, a, b, true); }
    internal static MatVal DtVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? ach(a, b) : Cells2(Dt, a, b, false); }
    internal static MatVal DtVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? ack(a, b) : Cells2(Dt, a, b, true); }
    internal static MatVal DweibullVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? acr(a, b) : Cells2(Dweibull, a, b, false); }
    internal static MatVal DweibullVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? acu(a, b) : Cells2(Dweibull, a, b, true); }
    internal static MatVal PchisqVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? adb(a, b) : Cells2(Pchisq, a, b, false); }
    internal static MatVal PchisqVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? adf(a, b) : Cells2(Pchisq, a, b, true); }
    internal static MatVal PexpVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? adm(a, b) : Cells2(Pexp, a, b, false); }
    internal static MatVal PexpVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? adp(a, b) : Cells2(Pexp, a, b, true); }
    internal static MatVal PgammaVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? adw(a, b) : Cells2(Pgamma, a, b, false); }
    internal static MatVal PgammaVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? adz(a, b) : Cells2(Pgamma, a, b, true); }
    internal static MatVal PgeomVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? aeg(a, b) : Cells2(Pgeom, a, b, false); }
    internal static MatVal PgeomVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? aej(a, b) : Cells2(Pgeom, a, b, true); }
    internal static MatVal PpoisVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? aeq(a, b) : Cells2(Ppois, a, b, false); }
    internal static MatVal PpoisVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? aet(a, b) : Cells2(Ppois, a, b, true); }
    internal static MatVal PtVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? afa(a, b) : Cells2(Pt, a, b, false); }
    internal static MatVal PtVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? afd(a, b) : Cells2(Pt, a, b, true); }
    internal static MatVal PweibullVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? afk(a, b) : Cells2(Pweibull, a, b, false); }
    internal static MatVal PweibullVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? afn(a, b) : Cells2(Pweibull, a, b, true); }
    internal static MatVal QchisqVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? afu(a, b) : Cells2(Qchisq, a, b, false); }
    internal static MatVal QchisqVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? afx(a, b) : Cells2(Qchisq, a, b, true); }
    internal static MatVal QexpVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? age(a, b) : Cells2(Qexp, a, b, false); }
    internal static MatVal QexpVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? agh(a, b) : Cells2(Qexp, a, b, true); }
    internal static MatVal QgammaVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? ago(a, b) : Cells2(Qgamma, a, b, false); }
    internal static MatVal QgammaVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? agr(a, b) : Cells2(Qgamma, a, b, true); }
    internal static MatVal QgeomVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? agy(a, b) : Cells2(Qgeom, a, b, false); }
    internal static MatVal QgeomVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? ahb(a, b) : Cells2(Qgeom, a, b, true); }
    internal static MatVal QpoisVectorScalar2(MatVal a, NumVal b) { return a.HasPtrs ? ahi(a, b) : Cells2(Qpois, a, b, false); }
    internal static MatVal QpoisVectorScalarSwapped2(MatVal a, NumVal b) { return a.HasPtrs ? ahl(a, b) : Cells2(Qpois, a, b, true); }
    /// <summary>
    /// There is no HasPtrs test here: Cells2 itself sends a nested a through Nested and Cell2, cell
    /// by cell.
    /// </summary>
    internal static MatVal QtVectorScalar(MatVal a, NumVal b) { return Cells2(Qt, a, b, false); }
    internal static MatVal QtVectorScalarSwapped(MatVal a, NumVal b) { return Cells2(Qt, a, b, true); }
    internal static MatVal QweibullVectorScalar(MatVal a, NumVal b) { return Cells2(Qweibull, a, b, false); }
    internal static MatVal QweibullVectorScalarSwapped(MatVal a, NumVal b) { return Cells2(Qweibull, a, b, true); }
    /// <summary>
    /// The swapped scalar forms call the kernel with b first. Example: DchisqScalarsSwapped(1, 2)
    /// computes Dchisq(2, 1).
    /// </summary>
    internal static NumVal DchisqScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Dchisq, a, b, true); }
    /// <summary>
    /// A nested operand reaches Pairs2 directly, which walks it through Cell2 with the vectors
    /// exchanged.
    /// </summary>
    internal static MatVal DchisqVectorsSwapped(MatVal a, MatVal b) { return Pairs2(Dchisq, a, b, true); }
    internal static NumVal DexpScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Dexp, a, b, true); }
    internal static MatVal DexpVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? aat(a, b) : Cells2(Dexp, a, b, false); }
    /// <summary>
    /// The nested target for the swapped pair is apm, not the aaz that DexpVectors uses.
    /// </summary>
    internal static MatVal DexpVectorsSwapped(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? apm(a, b) : Pairs2(Dexp, a, b, true); }
    internal static NumVal DgammaScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Dgamma, a, b, true); }
    internal static MatVal DgammaVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? abd(a, b) : Cells2(Dgamma, a, b, false); }
    internal static MatVal DgammaVectorsSwapped(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? apt(a, b) : Pairs2(Dgamma, a, b, true); }
    internal static NumVal DgeomScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Dgeom, a, b, true); }
    internal static MatVal DgeomVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? abn(a, b) : Cells2(Dgeom, a, b, false); }
    internal static MatVal DgeomVectorsSwapped(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aqa(a, b) : Pairs2(Dgeom, a, b, true); }
    internal static NumVal DpoisScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Dpois, a, b, true); }
    internal static MatVal DpoisVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? abx(a, b) : Cells2(Dpois, a, b, false); }
    internal static MatVal DpoisVectorsSwapped(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aqh(a, b) : Pairs2(Dpois, a, b, true); }
    internal static NumVal DtScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Dt, a, b, true); }
    internal static MatVal DtVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? ach(a, b) : Cells2(Dt, a, b, false); }
    internal static MatVal DtVectorsSwapped(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aqo(a, b) : Pairs2(Dt, a, b, true); }
    internal static NumVal DweibullScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Dweibull, a, b, true); }
    internal static MatVal DweibullVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? acr(a, b) : Cells2(Dweibull, a, b, false); }
    internal static MatVal DweibullVectorsSwapped(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aqv(a, b) : Pairs2(Dweibull, a, b, true); }
    internal static NumVal PchisqScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Pchisq, a, b, true); }
    internal static MatVal PchisqVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? adb(a, b) : Cells2(Pchisq, a, b, false); }
    internal static MatVal PchisqVectorsSwapped(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? arc(a, b) : Pairs2(Pchisq, a, b, true); }
    internal static NumVal PexpScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Pexp, a, b, true); }
    internal static MatVal PexpVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? adm(a, b) : Cells2(Pexp, a, b, false); }
    internal static MatVal PexpVectorsSwapped(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? arj(a, b) : Pairs2(Pexp, a, b, true); }
    internal static NumVal PgammaScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Pgamma, a, b, true); }
    internal static MatVal PgammaVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? adw(a, b) : Cells2(Pgamma, a, b, false); }
    internal static MatVal PgammaVectorsSwapped(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? arq(a, b) : Pairs2(Pgamma, a, b, true); }
    internal static NumVal PgeomScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Pgeom, a, b, true); }
    internal static MatVal PgeomVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? aeg(a, b) : Cells2(Pgeom, a, b, false); }
    internal static MatVal PgeomVectorsSwapped(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? arx(a, b) : Pairs2(Pgeom, a, b, true); }
    internal static NumVal PpoisScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Ppois, a, b, true); }
    internal static MatVal PpoisVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? aeq(a, b) : Cells2(Ppois, a, b, false); }
    internal static MatVal PpoisVectorsSwapped(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? ase(a, b) : Pairs2(Ppois, a, b, true); }
    internal static NumVal PtScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Pt, a, b, true); }
    internal static MatVal PtVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? afa(a, b) : Cells2(Pt, a, b, false); }
    internal static MatVal PtVectorsSwapped(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? asl(a, b) : Pairs2(Pt, a, b, true); }
    internal static NumVal PweibullScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Pweibull, a, b, true); }
    internal static MatVal PweibullVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? afk(a, b) : Cells2(Pweibull, a, b, false); }
    internal static MatVal PweibullVectorsSwapped(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? ass(a, b) : Pairs2(Pweibull, a, b, true); }
    internal static NumVal QchisqScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Qchisq, a, b, true); }
    internal static MatVal QchisqVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? afu(a, b) : Cells2(Qchisq, a, b, false); }
    internal static MatVal QchisqVectorsSwapped(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? asz(a, b) : Pairs2(Qchisq, a, b, true); }
    internal static NumVal QexpScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Qexp, a, b, true); }
    internal static MatVal QexpVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? age(a, b) : Cells2(Qexp, a, b, false); }
    internal static MatVal QexpVectorsSwapped(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? atg(a, b) : Pairs2(Qexp, a, b, true); }
    internal static NumVal QgammaScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Qgamma, a, b, true); }
    internal static MatVal QgammaVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? ago(a, b) : Cells2(Qgamma, a, b, false); }
    internal static MatVal QgammaVectorsSwapped(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? atn(a, b) : Pairs2(Qgamma, a, b, true); }
    internal static NumVal QgeomScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Qgeom, a, b, true); }
    /// <summary>
    /// Pairs2 checks the one-column and length rules before the swapped walk.
    /// </summary>
    internal static MatVal QgeomVectorsSwapped(MatVal a, MatVal b) { return Pairs2(Qgeom, a, b, true); }
    internal static NumVal QpoisScalarsSwapped(NumVal a, NumVal b) { return Scalar2(Qpois, a, b, true); }
    internal static MatVal QpoisVectorsSwapped(MatVal a, MatVal b) { return Pairs2(Qpois, a, b, true); }
    internal static MatVal DchisqVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? aaj(a, b) : Cells2(Dchisq, a, b, false); }
    internal static MatVal DexpVectorScalar4(MatVal a, NumVal b) { return a.HasPtrs ? aat(a, b) : Cells2(Dexp, a, b, false); }
    internal static MatVal DgammaVectorScalar4(MatVal a, NumVal b) { return a.HasPtrs ? abd(a, b) : Cells2(Dgamma, a, b, false); }
    internal static MatVal DgeomVectorScalar4(MatVal a, NumVal b) { return a.HasPtrs ? abn(a, b) : Cells2(Dgeom, a, b, false); }
    internal static MatVal DpoisVectorScalar4(MatVal a, NumVal b) { return a.HasPtrs ? abx(a, b) : Cells2(Dpois, a, b, false); }
    internal static MatVal DtVectorScalar4(MatVal a, NumVal b) { return a.HasPtrs ? ach(a, b) : Cells2(Dt, a, b, false); }
    internal static MatVal DweibullVectorScalar4(MatVal a, NumVal b) { return a.HasPtrs ? acr(a, b) : Cells2(Dweibull, a, b, false); }
    internal static MatVal PchisqVectorScalar4(MatVal a, NumVal b) { return a.HasPtrs ? adb(a, b) : Cells2(Pchisq, a, b, false); }
    internal static MatVal PexpVectorScalar4(MatVal a, NumVal b) { return a.HasPtrs ? adm(a, b) : Cells2(Pexp, a, b, false); }
    internal static MatVal PgammaVectorScalar4(MatVal a, NumVal b) { return a.HasPtrs ? adw(a, b) : Cells2(Pgamma, a, b, false); }
    internal static MatVal PgeomVectorScalar4(MatVal a, NumVal b) { return a.HasPtrs ? aeg(a, b) : Cells2(Pgeom, a, b, false); }
    internal static MatVal PpoisVectorScalar4(MatVal a, NumVal b) { return a.HasPtrs ? aeq(a, b) : Cells2(Ppois, a, b, false); }
    internal static MatVal PtVectorScalar4(MatVal a, NumVal b) { return a.HasPtrs ? afa(a, b) : Cells2(Pt, a, b, false); }
    internal static MatVal PweibullVectorScalar4(MatVal a, NumVal b) { return a.HasPtrs ? afk(a, b) : Cells2(Pweibull, a, b, false); }
    internal static MatVal QchisqVectorScalar4(MatVal a, NumVal b) { return a.HasPtrs ? afu(a, b) : Cells2(Qchisq, a, b, false); }
    internal static MatVal QexpVectorScalar4(MatVal a, NumVal b) { return a.HasPtrs ? age(a, b) : Cells2(Qexp, a, b, false); }
    internal static MatVal QgammaVectorScalar4(MatVal a, NumVal b) { return a.HasPtrs ? ago(a, b) : Cells2(Qgamma, a, b, false); }
    internal static MatVal QgeomVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? agy(a, b) : Cells2(Qgeom, a, b, false); }
    internal static MatVal QpoisVectorScalar3(MatVal a, NumVal b) { return a.HasPtrs ? ahi(a, b) : Cells2(Qpois, a, b, false); }
    internal static MatVal QtVectorScalar2(MatVal a, NumVal b) { return Cells2(Qt, a, b, false); }
    internal static MatVal QweibullVectorScalar2(MatVal a, NumVal b) { return Cells2(Qweibull, a, b, false); }
    internal static NumVal DexpScalars2(NumVal a, NumVal b) { return Scalar2(Dexp, a, b, false); }
    internal static MatVal DexpVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aaz(a, b) : Pairs2(Dexp, a, b, false); }
    internal static NumVal DgammaScalars2(NumVal a, NumVal b) { return Scalar2(Dgamma, a, b, false); }
    internal static MatVal DgammaVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? abj(a, b) : Pairs2(Dgamma, a, b, false); }
    internal static NumVal DgeomScalars2(NumVal a, NumVal b) { return Scalar2(Dgeom, a, b, false); }
    internal static MatVal DgeomVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? abt(a, b) : Pairs2(Dgeom, a, b, false); }
    internal static NumVal DpoisScalars2(NumVal a, NumVal b) { return Scalar2(Dpois, a, b, false); }
    internal static MatVal DpoisVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? acd(a, b) : Pairs2(Dpois, a, b, false); }
    internal static NumVal DtScalars2(NumVal a, NumVal b) { return Scalar2(Dt, a, b, false); }
    internal static MatVal DtVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? acn(a, b) : Pairs2(Dt, a, b, false); }
    internal static NumVal DweibullScalars2(NumVal a, NumVal b) { return Scalar2(Dweibull, a, b, false); }
    internal static MatVal DweibullVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? acx(a, b) : Pairs2(Dweibull, a, b, false); }
    internal static NumVal PchisqScalars2(NumVal a, NumVal b) { return Scalar2(Pchisq, a, b, false); }
    internal static MatVal PchisqVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? adi(a, b) : Pairs2(Pchisq, a, b, false); }
    internal static NumVal PexpScalars2(NumVal a, NumVal b) { return Scalar2(Pexp, a, b, false); }
    internal static MatVal PexpVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? ads(a, b) : Pairs2(Pexp, a, b, false); }
    internal static NumVal PgammaScalars2(NumVal a, NumVal b) { return Scalar2(Pgamma, a, b, false); }
    internal static MatVal PgammaVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aec(a, b) : Pairs2(Pgamma, a, b, false); }
    internal static NumVal PgeomScalars2(NumVal a, NumVal b) { return Scalar2(Pgeom, a, b, false); }
    internal static MatVal PgeomVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aem(a, b) : Pairs2(Pgeom, a, b, false); }
    internal static NumVal PpoisScalars2(NumVal a, NumVal b) { return Scalar2(Ppois, a, b, false); }
    internal static MatVal PpoisVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aew(a, b) : Pairs2(Ppois, a, b, false); }
    internal static NumVal PtScalars2(NumVal a, NumVal b) { return Scalar2(Pt, a, b, false); }
    internal static MatVal PtVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? afg(a, b) : Pairs2(Pt, a, b, false); }
    internal static NumVal PweibullScalars2(NumVal a, NumVal b) { return Scalar2(Pweibull, a, b, false); }
    internal static MatVal PweibullVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? afq(a, b) : Pairs2(Pweibull, a, b, false); }
    internal static NumVal QchisqScalars2(NumVal a, NumVal b) { return Scalar2(Qchisq, a, b, false); }
    internal static MatVal QchisqVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aga(a, b) : Pairs2(Qchisq, a, b, false); }
    internal static NumVal QexpScalars2(NumVal a, NumVal b) { return Scalar2(Qexp, a, b, false); }
    internal static MatVal QexpVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? agk(a, b) : Pairs2(Qexp, a, b, false); }
    internal static NumVal QgammaScalars2(NumVal a, NumVal b) { return Scalar2(Qgamma, a, b, false); }
    internal static MatVal QgammaVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? agu(a, b) : Pairs2(Qgamma, a, b, false); }
    internal static NumVal QgeomScalars2(NumVal a, NumVal b) { return Scalar2(Qgeom, a, b, false); }
    internal static MatVal QgeomVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? ahe(a, b) : Pairs2(Qgeom, a, b, false); }
    internal static NumVal QpoisScalars2(NumVal a, NumVal b) { return Scalar2(Qpois, a, b, false); }
    internal static MatVal QpoisVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aho(a, b) : Pairs2(Qpois, a, b, false); }
    internal static NumVal QtScalars2(NumVal a, NumVal b) { return Scalar2(Qt, a, b, false); }
    internal static MatVal QtVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? bax(a, b) : Pairs2(Qt, a, b, false); }
    internal static NumVal QweibullScalars2(NumVal a, NumVal b) { return Scalar2(Qweibull, a, b, false); }
    internal static MatVal QweibullVectors2(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? bbb(a, b) : Pairs2(Qweibull, a, b, false); }

    // The scalar-with-vector entries of the last two-argument functions (as ke to lc).
    internal static MatVal PtScalarVectorChecked(NumVal a, MatVal b) {
        // The one-column rule is tested on the vector, which is reported as argument 2 because it
        // is the worksheet's second argument here.
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        // The vector moves to the first parameter of the swapped entry, which keeps the number as
        // the kernel's first operand. Example: a = 1.5 and b = [2; 5] give Pt(1.5, 2) and Pt(1.5,
        // 5).
        return PtVectorScalarSwapped2(b, a);
    }
    internal static MatVal PweibullVectorScalarChecked(MatVal a, NumVal b) {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1);
        }
        // With one column confirmed, each cell is a Weibull point x with shape b.
        return PweibullVectorScalar2(a, b);
    }
    internal static MatVal PweibullScalarVectorChecked(NumVal a, MatVal b) {
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        // Example: a = 0.5 and b = [1; 2] give Pweibull(0.5, 1) = 1 − e^-0.5 ≈ 0.3935 and
        // Pweibull(0.5, 2) = 1 − e^-0.25 ≈ 0.2212.
        return PweibullVectorScalarSwapped2(b, a);
    }
    internal static MatVal QchisqVectorScalarChecked(MatVal a, NumVal b) {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1);
        }
        // Each cell is a probability p, and b holds the degrees of freedom for Qchisq(p, b).
        return QchisqVectorScalar2(a, b);
    }
    internal static MatVal QchisqScalarVectorChecked(NumVal a, MatVal b) {
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        // a is the probability and each cell a degrees-of-freedom value.
        return QchisqVectorScalarSwapped2(b, a);
    }
    internal static MatVal QexpVectorScalarChecked(MatVal a, NumVal b) {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1);
        }
        // Each cell is a probability and b the rate. Example: a cell of 0.5 with rate 2 gives ln 2
        // / 2 ≈ 0.3466.
        return QexpVectorScalar2(a, b);
    }
    internal static MatVal QexpScalarVectorChecked(NumVal a, MatVal b) {
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        // The number is the probability and each cell is a rate, so one probability is inverted
        // under several rates.
        return QexpVectorScalarSwapped2(b, a);
    }
    internal static MatVal QgammaVectorScalarChecked(MatVal a, NumVal b) {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1);
        }
        // Each cell is a probability and b the gamma shape, with the rate fixed at 1.
        return QgammaVectorScalar2(a, b);
    }
    internal static MatVal QgammaScalarVectorChecked(NumVal a, MatVal b) {
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        // The number is the probability and each cell a gamma shape.
        return QgammaVectorScalarSwapped2(b, a);
    }
    internal static MatVal QgeomVectorScalarChecked(MatVal a, NumVal b) {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1);
        }
        // Each cell is a probability searched by Quantile, with the number b as the success
        // chance. A b outside (0, 1] gives NaN in every cell before any search.
        return QgeomVectorScalar2(a, b);
    }
    internal static MatVal QgeomScalarVectorChecked(NumVal a, MatVal b) {
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        // Example: a = 0.75 and b = [0.5; 1] give 1 and 0. With q = 1, Pgeom(0, 1) = 1 already
        // reaches 0.75.
        return QgeomVectorScalarSwapped2(b, a);
    }
    internal static MatVal QpoisVectorScalarChecked(MatVal a, NumVal b) {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1);
        }
        // Each cell is a probability and b the mean. A b of zero or less gives NaN in every cell.
        return QpoisVectorScalar2(a, b);
    }
    internal static MatVal QpoisScalarVectorChecked(NumVal a, MatVal b) {
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        // The number is the probability and each cell a mean, each with its own unbounded search.
        return QpoisVectorScalarSwapped2(b, a);
    }
    internal static MatVal QtVectorScalarChecked(MatVal a, NumVal b) {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1);
        }
        // This goes to QtVectorScalar, which has no numbered twin, and Cells2 handles a nested a
        // there itself.
        return QtVectorScalar(a, b);
    }
    internal static MatVal QtScalarVectorChecked(NumVal a, MatVal b) {
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        // Example: a = 0.5 gives 0 for any positive degrees of freedom, or a value within rounding
        // of 0, since that is the median of Student's t.
        return QtVectorScalarSwapped(b, a);
    }
    internal static MatVal QweibullVectorScalarChecked(MatVal a, NumVal b) {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1);
        }
        // Example: cells of 0.5 with shape 2 give ≈ 0.8326 each. A cell of 1 gives infinity, which
        // Cells reports as a floating point error.
        return QweibullVectorScalar(a, b);
    }
    internal static MatVal QweibullScalarVectorChecked(NumVal a, MatVal b) {
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        // The number is the probability and each cell a shape. Example: a = 0.5 and b = [1; 2]
        // give ln 2 ≈ 0.6931 and √(ln 2) ≈ 0.8326.
        return QweibullVectorScalarSwapped(b, a);
    }
}
