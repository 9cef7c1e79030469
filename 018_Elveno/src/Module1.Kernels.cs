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
/// kernels does. The names and their argument order follow the dispatchers that call them.
/// </summary>
internal partial class Module1
{
    internal delegate double Kernel2(double x, double p);
    internal delegate double Kernel3(double x, double p, double q);
    internal delegate double Kernel4(double x, double p, double q, double r);

    // Two-parameter distributions: density, distribution and inverse, in worksheet argument order.
    static double Dchisq(double x, double d) { return Domain(() => ChiSquared.PDF(d, x)); }
    static double Dexp(double x, double r) { return Domain(() => Exponential.PDF(r, x)); }
    static double Dgamma(double x, double s) { return Domain(() => Gamma.PDF(s, 1d, x)); }
    static double Dgeom(double k, double p) { return Count(k) < 0 || p <= 0d || p > 1d ? double.NaN : p * Math.Pow(1d - p, k); }
    static double Dpois(double k, double l) { return Count(k) < 0 ? double.NaN : Domain(() => Poisson.PMF(l, (int)k)); }
    static double Dt(double x, double d) { return Domain(() => StudentT.PDF(0d, 1d, d, x)); }
    static double Dweibull(double x, double s) { return Domain(() => Weibull.PDF(s, 1d, x)); }
    static double Pchisq(double x, double d) { return Domain(() => ChiSquared.CDF(d, x)); }
    static double Pexp(double x, double r) { return Domain(() => Exponential.CDF(r, x)); }
    static double Pgamma(double x, double s) { return Domain(() => Gamma.CDF(s, 1d, x)); }
    static double Pgeom(double k, double p) { return p <= 0d || p > 1d ? double.NaN : k < 0d ? 0d : 1d - Math.Pow(1d - p, Math.Floor(k) + 1d); }
    static double Ppois(double k, double l) { return Domain(() => Poisson.CDF(l, k)); }
    static double Pt(double x, double d) { return Domain(() => StudentT.CDF(0d, 1d, d, x)); }
    static double Pweibull(double x, double s) { return Domain(() => Weibull.CDF(s, 1d, x)); }
    static double Qchisq(double p, double d) { return Domain(() => ChiSquared.InvCDF(d, p)); }
    static double Qexp(double p, double r) { return Domain(() => Exponential.InvCDF(r, p)); }
    static double Qgamma(double p, double s) { return Domain(() => Gamma.InvCDF(s, 1d, p)); }
    static double Qgeom(double p, double q) { return q <= 0d || q > 1d ? double.NaN : Quantile(p, double.PositiveInfinity, k => Pgeom(k, q)); }
    static double Qpois(double p, double l) { return l <= 0d ? double.NaN : Quantile(p, double.PositiveInfinity, k => Ppois(k, l)); }
    static double Qt(double p, double d) { return Domain(() => StudentT.InvCDF(0d, 1d, d, p)); }
    static double Qweibull(double p, double s) { return p < 0d || p > 1d || s <= 0d ? double.NaN : Math.Pow(-Math.Log(1d - p), 1d / s); }

    // Three- and four-parameter distributions.
    static double Dbeta(double x, double a, double b) { return Domain(() => Beta.PDF(a, b, x)); }
    static double Dbinom(double k, double n, double p) { return Count(k) < 0 || Count(n) < 0 ? double.NaN : Domain(() => Binomial.PMF(p, (int)n, (int)k)); }
    static double Dcauchy(double x, double l, double s) { return Domain(() => Cauchy.PDF(l, s, x)); }
    static double DF(double x, double d1, double d2) { return Domain(() => FisherSnedecor.PDF(d1, d2, x)); }
    static double Dhypergeom(double m, double a, double b, double n) { return Count(m) < 0 || Count(a) < 0 || Count(b) < 0 || Count(n) < 0 ? double.NaN : Domain(() => Hypergeometric.PMF((int)(a + b), (int)a, (int)n, (int)m)); }
    static double Dlnorm(double x, double mu, double sigma) { return Domain(() => LogNormal.PDF(mu, sigma, x)); }
    static double Dlogis(double x, double l, double s) { return Domain(() => Logistic.PDF(l, s, x)); }
    static double Dnbinom(double k, double n, double p) { return Count(k) < 0 ? double.NaN : Domain(() => NegativeBinomial.PMF(n, p, (int)k)); }
    static double Dnorm(double x, double mu, double sigma) { return Domain(() => Normal.PDF(mu, sigma, x)); }
    static double Dunif(double x, double a, double b) { return Domain(() => ContinuousUniform.PDF(a, b, x)); }
    static double Pbeta(double x, double a, double b) { return Domain(() => Beta.CDF(a, b, x)); }
    static double Pbinom(double k, double n, double p) { return Count(n) < 0 ? double.NaN : Domain(() => Binomial.CDF(p, (int)n, k)); }
    static double Pcauchy(double x, double l, double s) { return Domain(() => Cauchy.CDF(l, s, x)); }
    static double PF(double x, double d1, double d2) { return Domain(() => FisherSnedecor.CDF(d1, d2, x)); }
    static double Phypergeom(double m, double a, double b, double n) { return Count(a) < 0 || Count(b) < 0 || Count(n) < 0 ? double.NaN : Domain(() => Hypergeometric.CDF((int)(a + b), (int)a, (int)n, m)); }
    static double Plnorm(double x, double mu, double sigma) { return Domain(() => LogNormal.CDF(mu, sigma, x)); }
    static double Plogis(double x, double l, double s) { return Domain(() => Logistic.CDF(l, s, x)); }
    static double Pnbinom(double k, double n, double p) { return Domain(() => NegativeBinomial.CDF(n, p, k)); }
    static double Pnorm(double x, double mu, double sigma) { return Domain(() => Normal.CDF(mu, sigma, x)); }
    static double Punif(double x, double a, double b) { return Domain(() => ContinuousUniform.CDF(a, b, x)); }
    static double Qbeta(double p, double a, double b) { return Domain(() => Beta.InvCDF(a, b, p)); }
    static double Qbinom(double p, double n, double q) { return Count(n) < 0 || q < 0d || q > 1d ? double.NaN : Quantile(p, n, k => Pbinom(k, n, q)); }
    static double Qcauchy(double p, double l, double s) { return Domain(() => Cauchy.InvCDF(l, s, p)); }
    static double QF(double p, double d1, double d2) { return Domain(() => FisherSnedecor.InvCDF(d1, d2, p)); }
    static double Qhypergeom(double p, double a, double b, double n) { return Count(a) < 0 || Count(b) < 0 || Count(n) < 0 || n > a + b ? double.NaN : Quantile(p, Math.Min(a, n), m => Phypergeom(m, a, b, n)); }
    static double Qlnorm(double p, double mu, double sigma) { return Domain(() => LogNormal.InvCDF(mu, sigma, p)); }
    static double Qlogis(double p, double l, double s) { return Domain(() => Logistic.InvCDF(l, s, p)); }
    static double Qnbinom(double p, double n, double q) { return n <= 0d || q <= 0d || q > 1d ? double.NaN : Quantile(p, double.PositiveInfinity, k => Pnbinom(k, n, q)); }
    static double Qnorm(double p, double mu, double sigma) { return Domain(() => Normal.InvCDF(mu, sigma, p)); }
    static double Qunif(double p, double a, double b) { return Domain(() => ContinuousUniform.InvCDF(a, b, p)); }

    /// <summary>The kernel's value, or NaN where the parameters are outside the distribution's range.</summary>
    static double Domain(Func<double> kernel)
    {
        try { return kernel(); }
        catch (ArgumentException) { return double.NaN; }
    }

    /// <summary>A whole nonnegative count as it is, anything else -1.</summary>
    static int Count(double k)
    {
        return k >= 0d && k == Math.Floor(k) && k <= int.MaxValue ? (int)k : -1;
    }

    /// <summary>Smallest whole k (up to last) whose cumulative probability reaches p.</summary>
    static double Quantile(double p, double last, Func<double, double> cdf)
    {
        if (!(p >= 0d && p <= 1d)) return double.NaN;
        double k = 0d;
        while (k < last && cdf(k) < p * (1d - 1e-12)) k = k + 1d;
        return k;
    }

    // The random number source of rand and of the r* functions; Seed starts it again.
    internal static System.Random Rng = new MersenneTwister();

    internal static NumVal ts(NumVal a) { return Num(Rng.NextDouble() * Re(a, 1u)); }
    internal static MatVal we(MatVal a) { return Cells(a, (i, j) => Rng.NextDouble() * At(a, i, j, 1u)); }

    static double Re(NumVal v, uint arg)
    {
        if (v.Data.ip != 0d) AppException.Raise("must be real", arg);
        return v.Data.rp;
    }

    static NumVal Num(double r)
    {
        if (double.IsInfinity(r)) AppException.Raise("floating point error");
        return new NumVal(r);
    }

    static double At(MatVal m, int i, int j, uint arg)
    {
        int k = m.m_offset + i + j * m.Data.m_anr;
        if (m.m_iarr != null && m.m_iarr[k] != 0d) AppException.Raise("must be real", arg);
        return m.m_rarr[k];
    }

    /// <summary>
    /// A matrix of a's shape, column by column, from f at each cell position. An infinite value is
    /// a floating point error.
    /// </summary>
    static MatVal Cells(MatVal a, Func<int, int, double> f)
    {
        int rows = a.Data.m_rows, cols = a.Data.m_cols;
        double[] re = new double[rows * cols];
        for (int j = 0; j < cols; j++)
            for (int i = 0; i < rows; i++)
            {
                double v = f(i, j);
                if (double.IsInfinity(v)) AppException.Raise("floating point error");
                re[i + j * rows] = v;
            }
        return new MatVal(re, null, rows, cols);
    }

    /// <summary>A matrix of a's shape whose cells are the results of f on each cell of a (nested values).</summary>
    static MatVal Nested(MatVal a, Func<int, int, object> f)
    {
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
        if (swapped) { NumVal t = a; a = b; b = t; }
        wl(b.m_dim, a.m_dim);
        return Num(k(Re(a, 1u), Re(b, 2u)));
    }

    /// <summary>k of each cell of the vector a with the number b: k(cell, b), or k(b, cell) when swapped.</summary>
    static MatVal Cells2(Kernel2 k, MatVal a, NumVal b, bool swapped)
    {
        if (swapped) wl(a.m_dim, b.m_dim); else wl(b.m_dim, a.m_dim);
        if (a.HasPtrs) return Nested(a, (i, j) => Cell2(k, a.GetAt(i, j), b, swapped));
        double y = Re(b, swapped ? 1u : 2u);
        return Cells(a, (i, j) => swapped ? k(y, At(a, i, j, 2u)) : k(At(a, i, j, 1u), y));
    }

    /// <summary>
    /// k of the cells of the column vectors a and b at the same row: k(a, b), or k(b, a) when
    /// swapped. Both must be vectors of one length.
    /// </summary>
    static MatVal Pairs2(Kernel2 k, MatVal a, MatVal b, bool swapped)
    {
        if (a.Data.m_cols != 1) AppException.Raise("must be vector", 1u);
        if (b.Data.m_cols != 1) AppException.Raise("must be vector", 2u);
        if (a.Data.m_rows != b.Data.m_rows) AppException.Raise("array size mismatch", uint.MaxValue);
        if (swapped) wl(a.m_dim, b.m_dim); else wl(b.m_dim, a.m_dim);
        if (a.HasPtrs || b.HasPtrs) return Nested(a, (i, j) => swapped ? Cell2(k, b.GetAt(i, j), a.GetAt(i, j), false) : Cell2(k, a.GetAt(i, j), b.GetAt(i, j), false));
        return Cells(a, (i, j) => swapped ? k(At(b, i, j, 1u), At(a, i, j, 2u)) : k(At(a, i, j, 1u), At(b, i, j, 2u)));
    }

    /// <summary>One cell of a nested matrix against the other operand (the cell first unless swapped).</summary>
    static object Cell2(Kernel2 k, object cell, object other, bool swapped)
    {
        object x = swapped ? other : cell, y = swapped ? cell : other;
        NumVal nx = x as NumVal, ny = y as NumVal;
        MatVal mx = x as MatVal, my = y as MatVal;
        if (nx == null && mx == null) AppException.Raise("must be a scalar or a vector", 1u);
        if (ny == null && my == null) AppException.Raise("must be a scalar or a vector", 2u);
        if (nx != null && ny != null) return Scalar2(k, nx, ny, false);
        if (mx != null && ny != null) return Cells2(k, mx, ny, false);
        if (nx != null) return Cells2(k, my, nx, true);
        return Pairs2(k, mx, my, false);
    }

    // Three and four arguments: at most one of them is a matrix (the dispatchers see to that).
    static NumVal Scalar3(Kernel3 k, NumVal a, NumVal b, NumVal c) { return Num(k(Re(a, 1u), Re(b, 2u), Re(c, 3u))); }
    static MatVal Cells3(Kernel3 k, MatVal a, NumVal b, NumVal c) { double y = Re(b, 2u), z = Re(c, 3u); return Cells(a, (i, j) => k(At(a, i, j, 1u), y, z)); }
    static MatVal Cells3(Kernel3 k, NumVal a, MatVal b, NumVal c) { double x = Re(a, 1u), z = Re(c, 3u); return Cells(b, (i, j) => k(x, At(b, i, j, 2u), z)); }
    static MatVal Cells3(Kernel3 k, NumVal a, NumVal b, MatVal c) { double x = Re(a, 1u), y = Re(b, 2u); return Cells(c, (i, j) => k(x, y, At(c, i, j, 3u))); }
    static NumVal Scalar4(Kernel4 k, NumVal a, NumVal b, NumVal c, NumVal d) { return Num(k(Re(a, 1u), Re(b, 2u), Re(c, 3u), Re(d, 4u))); }
    static MatVal Cells4(Kernel4 k, MatVal a, NumVal b, NumVal c, NumVal d) { double y = Re(b, 2u), z = Re(c, 3u), w = Re(d, 4u); return Cells(a, (i, j) => k(At(a, i, j, 1u), y, z, w)); }
    static MatVal Cells4(Kernel4 k, NumVal a, NumVal b, NumVal c, MatVal d) { double x = Re(a, 1u), y = Re(b, 2u), z = Re(c, 3u); return Cells(d, (i, j) => k(x, y, z, At(d, i, j, 4u))); }

    // Three- and four-argument functions: all scalars, then the matrix in first, second, third (or fourth) place.
    internal static NumVal lu(NumVal a, NumVal b, NumVal c) { return Scalar3(Dbeta, a, b, c); }
    internal static MatVal lv(MatVal a, NumVal b, NumVal c) { return Cells3(Dbeta, a, b, c); }
    internal static MatVal lw(NumVal a, MatVal b, NumVal c) { return Cells3(Dbeta, a, b, c); }
    internal static MatVal lx(NumVal a, NumVal b, MatVal c) { return Cells3(Dbeta, a, b, c); }
    internal static NumVal ly(NumVal a, NumVal b, NumVal c) { return Scalar3(Dbinom, a, b, c); }
    internal static MatVal lz(MatVal a, NumVal b, NumVal c) { return Cells3(Dbinom, a, b, c); }
    internal static MatVal ma(NumVal a, MatVal b, NumVal c) { return Cells3(Dbinom, a, b, c); }
    internal static MatVal mb(NumVal a, NumVal b, MatVal c) { return Cells3(Dbinom, a, b, c); }
    internal static NumVal mc(NumVal a, NumVal b, NumVal c) { return Scalar3(Dcauchy, a, b, c); }
    internal static MatVal md(MatVal a, NumVal b, NumVal c) { return Cells3(Dcauchy, a, b, c); }
    internal static MatVal me(NumVal a, MatVal b, NumVal c) { return Cells3(Dcauchy, a, b, c); }
    internal static MatVal mf(NumVal a, NumVal b, MatVal c) { return Cells3(Dcauchy, a, b, c); }
    internal static NumVal mg(NumVal a, NumVal b, NumVal c) { return Scalar3(DF, a, b, c); }
    internal static MatVal mh(MatVal a, NumVal b, NumVal c) { return Cells3(DF, a, b, c); }
    internal static MatVal mi(NumVal a, MatVal b, NumVal c) { return Cells3(DF, a, b, c); }
    internal static MatVal mj(NumVal a, NumVal b, MatVal c) { return Cells3(DF, a, b, c); }
    internal static NumVal mk(NumVal a, NumVal b, NumVal c, NumVal d) { return Scalar4(Dhypergeom, a, b, c, d); }
    internal static MatVal ml(MatVal a, NumVal b, NumVal c, NumVal d) { return Cells4(Dhypergeom, a, b, c, d); }
    internal static MatVal mm(NumVal a, NumVal b, NumVal c, MatVal d) { return Cells4(Dhypergeom, a, b, c, d); }
    internal static NumVal mn(NumVal a, NumVal b, NumVal c) { return Scalar3(Dlnorm, a, b, c); }
    internal static MatVal mo(MatVal a, NumVal b, NumVal c) { return Cells3(Dlnorm, a, b, c); }
    internal static MatVal mp(NumVal a, MatVal b, NumVal c) { return Cells3(Dlnorm, a, b, c); }
    internal static MatVal mq(NumVal a, NumVal b, MatVal c) { return Cells3(Dlnorm, a, b, c); }
    internal static NumVal mr(NumVal a, NumVal b, NumVal c) { return Scalar3(Dlogis, a, b, c); }
    internal static MatVal ms(MatVal a, NumVal b, NumVal c) { return Cells3(Dlogis, a, b, c); }
    internal static MatVal mt(NumVal a, MatVal b, NumVal c) { return Cells3(Dlogis, a, b, c); }
    internal static MatVal mu(NumVal a, NumVal b, MatVal c) { return Cells3(Dlogis, a, b, c); }
    internal static NumVal mv(NumVal a, NumVal b, NumVal c) { return Scalar3(Dnbinom, a, b, c); }
    internal static MatVal mw(MatVal a, NumVal b, NumVal c) { return Cells3(Dnbinom, a, b, c); }
    internal static MatVal my(NumVal a, MatVal b, NumVal c) { return Cells3(Dnbinom, a, b, c); }
    internal static MatVal mz(NumVal a, NumVal b, MatVal c) { return Cells3(Dnbinom, a, b, c); }
    internal static NumVal na(NumVal a, NumVal b, NumVal c) { return Scalar3(Dnorm, a, b, c); }
    internal static MatVal nb(MatVal a, NumVal b, NumVal c) { return Cells3(Dnorm, a, b, c); }
    internal static MatVal nc(NumVal a, MatVal b, NumVal c) { return Cells3(Dnorm, a, b, c); }
    internal static MatVal nd(NumVal a, NumVal b, MatVal c) { return Cells3(Dnorm, a, b, c); }
    internal static NumVal ne(NumVal a, NumVal b, NumVal c) { return Scalar3(Dunif, a, b, c); }
    internal static MatVal nf(MatVal a, NumVal b, NumVal c) { return Cells3(Dunif, a, b, c); }
    internal static MatVal ng(NumVal a, MatVal b, NumVal c) { return Cells3(Dunif, a, b, c); }
    internal static MatVal nh(NumVal a, NumVal b, MatVal c) { return Cells3(Dunif, a, b, c); }
    internal static NumVal ni(NumVal a, NumVal b, NumVal c) { return Scalar3(Pbeta, a, b, c); }
    internal static MatVal nj(MatVal a, NumVal b, NumVal c) { return Cells3(Pbeta, a, b, c); }
    internal static MatVal nk(NumVal a, MatVal b, NumVal c) { return Cells3(Pbeta, a, b, c); }
    internal static MatVal nl(NumVal a, NumVal b, MatVal c) { return Cells3(Pbeta, a, b, c); }
    internal static NumVal nm(NumVal a, NumVal b, NumVal c) { return Scalar3(Pbinom, a, b, c); }
    internal static MatVal nn(MatVal a, NumVal b, NumVal c) { return Cells3(Pbinom, a, b, c); }
    internal static MatVal no(NumVal a, MatVal b, NumVal c) { return Cells3(Pbinom, a, b, c); }
    internal static MatVal np(NumVal a, NumVal b, MatVal c) { return Cells3(Pbinom, a, b, c); }
    internal static NumVal nq(NumVal a, NumVal b, NumVal c) { return Scalar3(Pcauchy, a, b, c); }
    internal static MatVal nr(MatVal a, NumVal b, NumVal c) { return Cells3(Pcauchy, a, b, c); }
    internal static MatVal ns(NumVal a, MatVal b, NumVal c) { return Cells3(Pcauchy, a, b, c); }
    internal static MatVal nt(NumVal a, NumVal b, MatVal c) { return Cells3(Pcauchy, a, b, c); }
    internal static NumVal nu(NumVal a, NumVal b, NumVal c) { return Scalar3(PF, a, b, c); }
    internal static MatVal nv(MatVal a, NumVal b, NumVal c) { return Cells3(PF, a, b, c); }
    internal static MatVal nw(NumVal a, MatVal b, NumVal c) { return Cells3(PF, a, b, c); }
    internal static MatVal nx(NumVal a, NumVal b, MatVal c) { return Cells3(PF, a, b, c); }
    internal static NumVal ny(NumVal a, NumVal b, NumVal c, NumVal d) { return Scalar4(Phypergeom, a, b, c, d); }
    internal static MatVal nz(MatVal a, NumVal b, NumVal c, NumVal d) { return Cells4(Phypergeom, a, b, c, d); }
    internal static MatVal oa(NumVal a, NumVal b, NumVal c, MatVal d) { return Cells4(Phypergeom, a, b, c, d); }
    internal static NumVal ob(NumVal a, NumVal b, NumVal c) { return Scalar3(Plnorm, a, b, c); }
    internal static MatVal oc(MatVal a, NumVal b, NumVal c) { return Cells3(Plnorm, a, b, c); }
    internal static MatVal od(NumVal a, MatVal b, NumVal c) { return Cells3(Plnorm, a, b, c); }
    internal static MatVal oe(NumVal a, NumVal b, MatVal c) { return Cells3(Plnorm, a, b, c); }
    internal static NumVal of(NumVal a, NumVal b, NumVal c) { return Scalar3(Plogis, a, b, c); }
    internal static MatVal og(MatVal a, NumVal b, NumVal c) { return Cells3(Plogis, a, b, c); }
    internal static MatVal oh(NumVal a, MatVal b, NumVal c) { return Cells3(Plogis, a, b, c); }
    internal static MatVal oi(NumVal a, NumVal b, MatVal c) { return Cells3(Plogis, a, b, c); }
    internal static NumVal oj(NumVal a, NumVal b, NumVal c) { return Scalar3(Pnbinom, a, b, c); }
    internal static MatVal ok(MatVal a, NumVal b, NumVal c) { return Cells3(Pnbinom, a, b, c); }
    internal static MatVal ol(NumVal a, MatVal b, NumVal c) { return Cells3(Pnbinom, a, b, c); }
    internal static MatVal om(NumVal a, NumVal b, MatVal c) { return Cells3(Pnbinom, a, b, c); }
    internal static NumVal oo(NumVal a, NumVal b, NumVal c) { return Scalar3(Pnorm, a, b, c); }
    internal static MatVal op(MatVal a, NumVal b, NumVal c) { return Cells3(Pnorm, a, b, c); }
    internal static MatVal oq(NumVal a, MatVal b, NumVal c) { return Cells3(Pnorm, a, b, c); }
    internal static MatVal os(NumVal a, NumVal b, MatVal c) { return Cells3(Pnorm, a, b, c); }
    internal static NumVal ot(NumVal a, NumVal b, NumVal c) { return Scalar3(Punif, a, b, c); }
    internal static MatVal ou(MatVal a, NumVal b, NumVal c) { return Cells3(Punif, a, b, c); }
    internal static MatVal ov(NumVal a, MatVal b, NumVal c) { return Cells3(Punif, a, b, c); }
    internal static MatVal ow(NumVal a, NumVal b, MatVal c) { return Cells3(Punif, a, b, c); }
    internal static NumVal ox(NumVal a, NumVal b, NumVal c) { return Scalar3(Qbeta, a, b, c); }
    internal static MatVal oy(MatVal a, NumVal b, NumVal c) { return Cells3(Qbeta, a, b, c); }
    internal static MatVal oz(NumVal a, MatVal b, NumVal c) { return Cells3(Qbeta, a, b, c); }
    internal static MatVal pa(NumVal a, NumVal b, MatVal c) { return Cells3(Qbeta, a, b, c); }
    internal static NumVal pb(NumVal a, NumVal b, NumVal c) { return Scalar3(Qbinom, a, b, c); }
    internal static MatVal pc(MatVal a, NumVal b, NumVal c) { return Cells3(Qbinom, a, b, c); }
    internal static MatVal pd(NumVal a, MatVal b, NumVal c) { return Cells3(Qbinom, a, b, c); }
    internal static MatVal pe(NumVal a, NumVal b, MatVal c) { return Cells3(Qbinom, a, b, c); }
    internal static NumVal pf(NumVal a, NumVal b, NumVal c) { return Scalar3(Qcauchy, a, b, c); }
    internal static MatVal pg(MatVal a, NumVal b, NumVal c) { return Cells3(Qcauchy, a, b, c); }
    internal static MatVal ph(NumVal a, MatVal b, NumVal c) { return Cells3(Qcauchy, a, b, c); }
    internal static MatVal pi(NumVal a, NumVal b, MatVal c) { return Cells3(Qcauchy, a, b, c); }
    internal static NumVal pj(NumVal a, NumVal b, NumVal c) { return Scalar3(QF, a, b, c); }
    internal static MatVal pk(MatVal a, NumVal b, NumVal c) { return Cells3(QF, a, b, c); }
    internal static MatVal pl(NumVal a, MatVal b, NumVal c) { return Cells3(QF, a, b, c); }
    internal static MatVal pm(NumVal a, NumVal b, MatVal c) { return Cells3(QF, a, b, c); }
    internal static NumVal pn(NumVal a, NumVal b, NumVal c, NumVal d) { return Scalar4(Qhypergeom, a, b, c, d); }
    internal static MatVal po(MatVal a, NumVal b, NumVal c, NumVal d) { return Cells4(Qhypergeom, a, b, c, d); }
    internal static MatVal pp(NumVal a, NumVal b, NumVal c, MatVal d) { return Cells4(Qhypergeom, a, b, c, d); }
    internal static NumVal pq(NumVal a, NumVal b, NumVal c) { return Scalar3(Qlnorm, a, b, c); }
    internal static MatVal pr(MatVal a, NumVal b, NumVal c) { return Cells3(Qlnorm, a, b, c); }
    internal static MatVal ps(NumVal a, MatVal b, NumVal c) { return Cells3(Qlnorm, a, b, c); }
    internal static MatVal pt(NumVal a, NumVal b, MatVal c) { return Cells3(Qlnorm, a, b, c); }
    internal static NumVal pu(NumVal a, NumVal b, NumVal c) { return Scalar3(Qlogis, a, b, c); }
    internal static MatVal pv(MatVal a, NumVal b, NumVal c) { return Cells3(Qlogis, a, b, c); }
    internal static MatVal pw(NumVal a, MatVal b, NumVal c) { return Cells3(Qlogis, a, b, c); }
    internal static MatVal px(NumVal a, NumVal b, MatVal c) { return Cells3(Qlogis, a, b, c); }
    internal static NumVal py(NumVal a, NumVal b, NumVal c) { return Scalar3(Qnbinom, a, b, c); }
    internal static MatVal pz(MatVal a, NumVal b, NumVal c) { return Cells3(Qnbinom, a, b, c); }
    internal static MatVal qa(NumVal a, MatVal b, NumVal c) { return Cells3(Qnbinom, a, b, c); }
    internal static MatVal qb(NumVal a, NumVal b, MatVal c) { return Cells3(Qnbinom, a, b, c); }
    internal static NumVal qc(NumVal a, NumVal b, NumVal c) { return Scalar3(Qnorm, a, b, c); }
    internal static MatVal qd(MatVal a, NumVal b, NumVal c) { return Cells3(Qnorm, a, b, c); }
    internal static MatVal qe(NumVal a, MatVal b, NumVal c) { return Cells3(Qnorm, a, b, c); }
    internal static MatVal qf(NumVal a, NumVal b, MatVal c) { return Cells3(Qnorm, a, b, c); }
    internal static NumVal qg(NumVal a, NumVal b, NumVal c) { return Scalar3(Qunif, a, b, c); }
    internal static MatVal qh(MatVal a, NumVal b, NumVal c) { return Cells3(Qunif, a, b, c); }
    internal static MatVal qi(NumVal a, MatVal b, NumVal c) { return Cells3(Qunif, a, b, c); }
    internal static MatVal qj(NumVal a, NumVal b, MatVal c) { return Cells3(Qunif, a, b, c); }

    // Two-argument functions: the scalar routine, the walks of a column vector against a number (the
    // vector's cell first, or the number first when swapped) and of two vectors; a nested vector goes
    // to the family's cell-by-cell walk.
    internal static NumVal qk(NumVal a, NumVal b) { return Scalar2(Dchisq, a, b, false); }
    internal static MatVal ql(MatVal a, NumVal b) { return a.HasPtrs ? aaj(a, b) : Cells2(Dchisq, a, b, false); }
    internal static MatVal qm(MatVal a, NumVal b) { return a.HasPtrs ? aam(a, b) : Cells2(Dchisq, a, b, true); }
    internal static MatVal qn(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aap(a, b) : Pairs2(Dchisq, a, b, false); }
    internal static NumVal qo(NumVal a, NumVal b) { return Scalar2(Dexp, a, b, false); }
    internal static MatVal qp(MatVal a, NumVal b) { return a.HasPtrs ? aat(a, b) : Cells2(Dexp, a, b, false); }
    internal static MatVal qq(MatVal a, NumVal b) { return a.HasPtrs ? aaw(a, b) : Cells2(Dexp, a, b, true); }
    internal static MatVal qr(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aaz(a, b) : Pairs2(Dexp, a, b, false); }
    internal static NumVal qs(NumVal a, NumVal b) { return Scalar2(Dgamma, a, b, false); }
    internal static MatVal qt(MatVal a, NumVal b) { return a.HasPtrs ? abd(a, b) : Cells2(Dgamma, a, b, false); }
    internal static MatVal qu(MatVal a, NumVal b) { return a.HasPtrs ? abg(a, b) : Cells2(Dgamma, a, b, true); }
    internal static MatVal qv(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? abj(a, b) : Pairs2(Dgamma, a, b, false); }
    internal static NumVal qw(NumVal a, NumVal b) { return Scalar2(Dgeom, a, b, false); }
    internal static MatVal qx(MatVal a, NumVal b) { return a.HasPtrs ? abn(a, b) : Cells2(Dgeom, a, b, false); }
    internal static MatVal qy(MatVal a, NumVal b) { return a.HasPtrs ? abq(a, b) : Cells2(Dgeom, a, b, true); }
    internal static MatVal qz(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? abt(a, b) : Pairs2(Dgeom, a, b, false); }
    internal static NumVal ra(NumVal a, NumVal b) { return Scalar2(Dpois, a, b, false); }
    internal static MatVal rb(MatVal a, NumVal b) { return a.HasPtrs ? abx(a, b) : Cells2(Dpois, a, b, false); }
    internal static MatVal rc(MatVal a, NumVal b) { return a.HasPtrs ? aca(a, b) : Cells2(Dpois, a, b, true); }
    internal static MatVal rd(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? acd(a, b) : Pairs2(Dpois, a, b, false); }
    internal static NumVal re(NumVal a, NumVal b) { return Scalar2(Dt, a, b, false); }
    internal static MatVal rf(MatVal a, NumVal b) { return a.HasPtrs ? ach(a, b) : Cells2(Dt, a, b, false); }
    internal static MatVal rg(MatVal a, NumVal b) { return a.HasPtrs ? ack(a, b) : Cells2(Dt, a, b, true); }
    internal static MatVal rh(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? acn(a, b) : Pairs2(Dt, a, b, false); }
    internal static NumVal ri(NumVal a, NumVal b) { return Scalar2(Dweibull, a, b, false); }
    internal static MatVal rj(MatVal a, NumVal b) { return a.HasPtrs ? acr(a, b) : Cells2(Dweibull, a, b, false); }
    internal static MatVal rk(MatVal a, NumVal b) { return a.HasPtrs ? acu(a, b) : Cells2(Dweibull, a, b, true); }
    internal static MatVal rl(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? acx(a, b) : Pairs2(Dweibull, a, b, false); }
    internal static NumVal rm(NumVal a, NumVal b) { return Scalar2(Pchisq, a, b, false); }
    internal static MatVal rn(MatVal a, NumVal b) { return a.HasPtrs ? adb(a, b) : Cells2(Pchisq, a, b, false); }
    internal static MatVal ro(MatVal a, NumVal b) { return a.HasPtrs ? adf(a, b) : Cells2(Pchisq, a, b, true); }
    internal static MatVal rq(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? adi(a, b) : Pairs2(Pchisq, a, b, false); }
    internal static NumVal rr(NumVal a, NumVal b) { return Scalar2(Pexp, a, b, false); }
    internal static MatVal rs(MatVal a, NumVal b) { return a.HasPtrs ? adm(a, b) : Cells2(Pexp, a, b, false); }
    internal static MatVal ru(MatVal a, NumVal b) { return a.HasPtrs ? adp(a, b) : Cells2(Pexp, a, b, true); }
    internal static MatVal rv(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? ads(a, b) : Pairs2(Pexp, a, b, false); }
    internal static NumVal rw(NumVal a, NumVal b) { return Scalar2(Pgamma, a, b, false); }
    internal static MatVal rx(MatVal a, NumVal b) { return a.HasPtrs ? adw(a, b) : Cells2(Pgamma, a, b, false); }
    internal static MatVal ry(MatVal a, NumVal b) { return a.HasPtrs ? adz(a, b) : Cells2(Pgamma, a, b, true); }
    internal static MatVal rz(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aec(a, b) : Pairs2(Pgamma, a, b, false); }
    internal static NumVal sa(NumVal a, NumVal b) { return Scalar2(Pgeom, a, b, false); }
    internal static MatVal sb(MatVal a, NumVal b) { return a.HasPtrs ? aeg(a, b) : Cells2(Pgeom, a, b, false); }
    internal static MatVal sc(MatVal a, NumVal b) { return a.HasPtrs ? aej(a, b) : Cells2(Pgeom, a, b, true); }
    internal static MatVal sd(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aem(a, b) : Pairs2(Pgeom, a, b, false); }
    internal static NumVal se(NumVal a, NumVal b) { return Scalar2(Ppois, a, b, false); }
    internal static MatVal sf(MatVal a, NumVal b) { return a.HasPtrs ? aeq(a, b) : Cells2(Ppois, a, b, false); }
    internal static MatVal sg(MatVal a, NumVal b) { return a.HasPtrs ? aet(a, b) : Cells2(Ppois, a, b, true); }
    internal static MatVal sh(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aew(a, b) : Pairs2(Ppois, a, b, false); }
    internal static NumVal si(NumVal a, NumVal b) { return Scalar2(Pt, a, b, false); }
    internal static MatVal sj(MatVal a, NumVal b) { return a.HasPtrs ? afa(a, b) : Cells2(Pt, a, b, false); }
    internal static MatVal sk(MatVal a, NumVal b) { return a.HasPtrs ? afd(a, b) : Cells2(Pt, a, b, true); }
    internal static MatVal sl(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? afg(a, b) : Pairs2(Pt, a, b, false); }
    internal static NumVal sm(NumVal a, NumVal b) { return Scalar2(Pweibull, a, b, false); }
    internal static MatVal sn(MatVal a, NumVal b) { return a.HasPtrs ? afk(a, b) : Cells2(Pweibull, a, b, false); }
    internal static MatVal so(MatVal a, NumVal b) { return a.HasPtrs ? afn(a, b) : Cells2(Pweibull, a, b, true); }
    internal static MatVal sp(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? afq(a, b) : Pairs2(Pweibull, a, b, false); }
    internal static NumVal sq(NumVal a, NumVal b) { return Scalar2(Qchisq, a, b, false); }
    internal static MatVal sr(MatVal a, NumVal b) { return a.HasPtrs ? afu(a, b) : Cells2(Qchisq, a, b, false); }
    internal static MatVal ss(MatVal a, NumVal b) { return a.HasPtrs ? afx(a, b) : Cells2(Qchisq, a, b, true); }
    internal static MatVal st(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aga(a, b) : Pairs2(Qchisq, a, b, false); }
    internal static NumVal su(NumVal a, NumVal b) { return Scalar2(Qexp, a, b, false); }
    internal static MatVal sv(MatVal a, NumVal b) { return a.HasPtrs ? age(a, b) : Cells2(Qexp, a, b, false); }
    internal static MatVal sw(MatVal a, NumVal b) { return a.HasPtrs ? agh(a, b) : Cells2(Qexp, a, b, true); }
    internal static MatVal sx(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? agk(a, b) : Pairs2(Qexp, a, b, false); }
    internal static NumVal sy(NumVal a, NumVal b) { return Scalar2(Qgamma, a, b, false); }
    internal static MatVal sz(MatVal a, NumVal b) { return a.HasPtrs ? ago(a, b) : Cells2(Qgamma, a, b, false); }
    internal static MatVal ta(MatVal a, NumVal b) { return a.HasPtrs ? agr(a, b) : Cells2(Qgamma, a, b, true); }
    internal static MatVal tb(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? agu(a, b) : Pairs2(Qgamma, a, b, false); }
    internal static NumVal tc(NumVal a, NumVal b) { return Scalar2(Qgeom, a, b, false); }
    internal static MatVal td(MatVal a, NumVal b) { return a.HasPtrs ? agy(a, b) : Cells2(Qgeom, a, b, false); }
    internal static MatVal te(MatVal a, NumVal b) { return a.HasPtrs ? ahb(a, b) : Cells2(Qgeom, a, b, true); }
    internal static MatVal tf(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? ahe(a, b) : Pairs2(Qgeom, a, b, false); }
    internal static NumVal tg(NumVal a, NumVal b) { return Scalar2(Qpois, a, b, false); }
    internal static MatVal th(MatVal a, NumVal b) { return a.HasPtrs ? ahi(a, b) : Cells2(Qpois, a, b, false); }
    internal static MatVal ti(MatVal a, NumVal b) { return a.HasPtrs ? ahl(a, b) : Cells2(Qpois, a, b, true); }
    internal static MatVal tj(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aho(a, b) : Pairs2(Qpois, a, b, false); }
    internal static NumVal tk(NumVal a, NumVal b) { return Scalar2(Qt, a, b, false); }
    internal static MatVal tn(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? bax(a, b) : Pairs2(Qt, a, b, false); }
    internal static NumVal to(NumVal a, NumVal b) { return Scalar2(Qweibull, a, b, false); }
    internal static MatVal tr(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? bbb(a, b) : Pairs2(Qweibull, a, b, false); }
    internal static MatVal tt(MatVal a, NumVal b) { return a.HasPtrs ? aaj(a, b) : Cells2(Dchisq, a, b, false); }
    internal static MatVal tu(MatVal a, NumVal b) { return a.HasPtrs ? aam(a, b) : Cells2(Dchisq, a, b, true); }
    internal static MatVal tw(MatVal a, NumVal b) { return a.HasPtrs ? aat(a, b) : Cells2(Dexp, a, b, false); }
    internal static MatVal tx(MatVal a, NumVal b) { return a.HasPtrs ? aaw(a, b) : Cells2(Dexp, a, b, true); }
    internal static MatVal tz(MatVal a, NumVal b) { return a.HasPtrs ? abd(a, b) : Cells2(Dgamma, a, b, false); }
    internal static MatVal ua(MatVal a, NumVal b) { return a.HasPtrs ? abg(a, b) : Cells2(Dgamma, a, b, true); }
    internal static MatVal uc(MatVal a, NumVal b) { return a.HasPtrs ? abn(a, b) : Cells2(Dgeom, a, b, false); }
    internal static MatVal ud(MatVal a, NumVal b) { return a.HasPtrs ? abq(a, b) : Cells2(Dgeom, a, b, true); }
    internal static MatVal uf(MatVal a, NumVal b) { return a.HasPtrs ? abx(a, b) : Cells2(Dpois, a, b, false); }
    internal static MatVal ug(MatVal a, NumVal b) { return a.HasPtrs ? aca(a, b) : Cells2(Dpois, a, b, true); }
    internal static MatVal ui(MatVal a, NumVal b) { return a.HasPtrs ? ach(a, b) : Cells2(Dt, a, b, false); }
    internal static MatVal uj(MatVal a, NumVal b) { return a.HasPtrs ? ack(a, b) : Cells2(Dt, a, b, true); }
    internal static MatVal ul(MatVal a, NumVal b) { return a.HasPtrs ? acr(a, b) : Cells2(Dweibull, a, b, false); }
    internal static MatVal um(MatVal a, NumVal b) { return a.HasPtrs ? acu(a, b) : Cells2(Dweibull, a, b, true); }
    internal static MatVal uo(MatVal a, NumVal b) { return a.HasPtrs ? adb(a, b) : Cells2(Pchisq, a, b, false); }
    internal static MatVal up(MatVal a, NumVal b) { return a.HasPtrs ? adf(a, b) : Cells2(Pchisq, a, b, true); }
    internal static MatVal ur(MatVal a, NumVal b) { return a.HasPtrs ? adm(a, b) : Cells2(Pexp, a, b, false); }
    internal static MatVal us(MatVal a, NumVal b) { return a.HasPtrs ? adp(a, b) : Cells2(Pexp, a, b, true); }
    internal static MatVal uu(MatVal a, NumVal b) { return a.HasPtrs ? adw(a, b) : Cells2(Pgamma, a, b, false); }
    internal static MatVal uv(MatVal a, NumVal b) { return a.HasPtrs ? adz(a, b) : Cells2(Pgamma, a, b, true); }
    internal static MatVal ux(MatVal a, NumVal b) { return a.HasPtrs ? aeg(a, b) : Cells2(Pgeom, a, b, false); }
    internal static MatVal uy(MatVal a, NumVal b) { return a.HasPtrs ? aej(a, b) : Cells2(Pgeom, a, b, true); }
    internal static MatVal va(MatVal a, NumVal b) { return a.HasPtrs ? aeq(a, b) : Cells2(Ppois, a, b, false); }
    internal static MatVal vb(MatVal a, NumVal b) { return a.HasPtrs ? aet(a, b) : Cells2(Ppois, a, b, true); }
    internal static MatVal vd(MatVal a, NumVal b) { return a.HasPtrs ? afa(a, b) : Cells2(Pt, a, b, false); }
    internal static MatVal ve(MatVal a, NumVal b) { return a.HasPtrs ? afd(a, b) : Cells2(Pt, a, b, true); }
    internal static MatVal vg(MatVal a, NumVal b) { return a.HasPtrs ? afk(a, b) : Cells2(Pweibull, a, b, false); }
    internal static MatVal vh(MatVal a, NumVal b) { return a.HasPtrs ? afn(a, b) : Cells2(Pweibull, a, b, true); }
    internal static MatVal vj(MatVal a, NumVal b) { return a.HasPtrs ? afu(a, b) : Cells2(Qchisq, a, b, false); }
    internal static MatVal vk(MatVal a, NumVal b) { return a.HasPtrs ? afx(a, b) : Cells2(Qchisq, a, b, true); }
    internal static MatVal vm(MatVal a, NumVal b) { return a.HasPtrs ? age(a, b) : Cells2(Qexp, a, b, false); }
    internal static MatVal vn(MatVal a, NumVal b) { return a.HasPtrs ? agh(a, b) : Cells2(Qexp, a, b, true); }
    internal static MatVal vp(MatVal a, NumVal b) { return a.HasPtrs ? ago(a, b) : Cells2(Qgamma, a, b, false); }
    internal static MatVal vq(MatVal a, NumVal b) { return a.HasPtrs ? agr(a, b) : Cells2(Qgamma, a, b, true); }
    internal static MatVal vs(MatVal a, NumVal b) { return a.HasPtrs ? agy(a, b) : Cells2(Qgeom, a, b, false); }
    internal static MatVal vt(MatVal a, NumVal b) { return a.HasPtrs ? ahb(a, b) : Cells2(Qgeom, a, b, true); }
    internal static MatVal vv(MatVal a, NumVal b) { return a.HasPtrs ? ahi(a, b) : Cells2(Qpois, a, b, false); }
    internal static MatVal vw(MatVal a, NumVal b) { return a.HasPtrs ? ahl(a, b) : Cells2(Qpois, a, b, true); }
    internal static MatVal vy(MatVal a, NumVal b) { return Cells2(Qt, a, b, false); }
    internal static MatVal vz(MatVal a, NumVal b) { return Cells2(Qt, a, b, true); }
    internal static MatVal wb(MatVal a, NumVal b) { return Cells2(Qweibull, a, b, false); }
    internal static MatVal wc(MatVal a, NumVal b) { return Cells2(Qweibull, a, b, true); }
    internal static NumVal ala(NumVal a, NumVal b) { return Scalar2(Dchisq, a, b, true); }
    internal static MatVal alc(MatVal a, MatVal b) { return Pairs2(Dchisq, a, b, true); }
    internal static NumVal ald(NumVal a, NumVal b) { return Scalar2(Dexp, a, b, true); }
    internal static MatVal ale(MatVal a, NumVal b) { return a.HasPtrs ? aat(a, b) : Cells2(Dexp, a, b, false); }
    internal static MatVal alf(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? apm(a, b) : Pairs2(Dexp, a, b, true); }
    internal static NumVal alg(NumVal a, NumVal b) { return Scalar2(Dgamma, a, b, true); }
    internal static MatVal alh(MatVal a, NumVal b) { return a.HasPtrs ? abd(a, b) : Cells2(Dgamma, a, b, false); }
    internal static MatVal ali(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? apt(a, b) : Pairs2(Dgamma, a, b, true); }
    internal static NumVal alj(NumVal a, NumVal b) { return Scalar2(Dgeom, a, b, true); }
    internal static MatVal alk(MatVal a, NumVal b) { return a.HasPtrs ? abn(a, b) : Cells2(Dgeom, a, b, false); }
    internal static MatVal all(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aqa(a, b) : Pairs2(Dgeom, a, b, true); }
    internal static NumVal alm(NumVal a, NumVal b) { return Scalar2(Dpois, a, b, true); }
    internal static MatVal aln(MatVal a, NumVal b) { return a.HasPtrs ? abx(a, b) : Cells2(Dpois, a, b, false); }
    internal static MatVal alo(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aqh(a, b) : Pairs2(Dpois, a, b, true); }
    internal static NumVal alp(NumVal a, NumVal b) { return Scalar2(Dt, a, b, true); }
    internal static MatVal alq(MatVal a, NumVal b) { return a.HasPtrs ? ach(a, b) : Cells2(Dt, a, b, false); }
    internal static MatVal alr(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aqo(a, b) : Pairs2(Dt, a, b, true); }
    internal static NumVal als(NumVal a, NumVal b) { return Scalar2(Dweibull, a, b, true); }
    internal static MatVal alt(MatVal a, NumVal b) { return a.HasPtrs ? acr(a, b) : Cells2(Dweibull, a, b, false); }
    internal static MatVal alu(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aqv(a, b) : Pairs2(Dweibull, a, b, true); }
    internal static NumVal alv(NumVal a, NumVal b) { return Scalar2(Pchisq, a, b, true); }
    internal static MatVal alw(MatVal a, NumVal b) { return a.HasPtrs ? adb(a, b) : Cells2(Pchisq, a, b, false); }
    internal static MatVal alx(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? arc(a, b) : Pairs2(Pchisq, a, b, true); }
    internal static NumVal aly(NumVal a, NumVal b) { return Scalar2(Pexp, a, b, true); }
    internal static MatVal alz(MatVal a, NumVal b) { return a.HasPtrs ? adm(a, b) : Cells2(Pexp, a, b, false); }
    internal static MatVal ama(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? arj(a, b) : Pairs2(Pexp, a, b, true); }
    internal static NumVal amb(NumVal a, NumVal b) { return Scalar2(Pgamma, a, b, true); }
    internal static MatVal amc(MatVal a, NumVal b) { return a.HasPtrs ? adw(a, b) : Cells2(Pgamma, a, b, false); }
    internal static MatVal amd(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? arq(a, b) : Pairs2(Pgamma, a, b, true); }
    internal static NumVal ame(NumVal a, NumVal b) { return Scalar2(Pgeom, a, b, true); }
    internal static MatVal amf(MatVal a, NumVal b) { return a.HasPtrs ? aeg(a, b) : Cells2(Pgeom, a, b, false); }
    internal static MatVal amg(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? arx(a, b) : Pairs2(Pgeom, a, b, true); }
    internal static NumVal amh(NumVal a, NumVal b) { return Scalar2(Ppois, a, b, true); }
    internal static MatVal ami(MatVal a, NumVal b) { return a.HasPtrs ? aeq(a, b) : Cells2(Ppois, a, b, false); }
    internal static MatVal amj(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? ase(a, b) : Pairs2(Ppois, a, b, true); }
    internal static NumVal amk(NumVal a, NumVal b) { return Scalar2(Pt, a, b, true); }
    internal static MatVal aml(MatVal a, NumVal b) { return a.HasPtrs ? afa(a, b) : Cells2(Pt, a, b, false); }
    internal static MatVal amm(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? asl(a, b) : Pairs2(Pt, a, b, true); }
    internal static NumVal amn(NumVal a, NumVal b) { return Scalar2(Pweibull, a, b, true); }
    internal static MatVal amo(MatVal a, NumVal b) { return a.HasPtrs ? afk(a, b) : Cells2(Pweibull, a, b, false); }
    internal static MatVal amp(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? ass(a, b) : Pairs2(Pweibull, a, b, true); }
    internal static NumVal amq(NumVal a, NumVal b) { return Scalar2(Qchisq, a, b, true); }
    internal static MatVal amr(MatVal a, NumVal b) { return a.HasPtrs ? afu(a, b) : Cells2(Qchisq, a, b, false); }
    internal static MatVal ams(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? asz(a, b) : Pairs2(Qchisq, a, b, true); }
    internal static NumVal amt(NumVal a, NumVal b) { return Scalar2(Qexp, a, b, true); }
    internal static MatVal amu(MatVal a, NumVal b) { return a.HasPtrs ? age(a, b) : Cells2(Qexp, a, b, false); }
    internal static MatVal amv(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? atg(a, b) : Pairs2(Qexp, a, b, true); }
    internal static NumVal amw(NumVal a, NumVal b) { return Scalar2(Qgamma, a, b, true); }
    internal static MatVal amx(MatVal a, NumVal b) { return a.HasPtrs ? ago(a, b) : Cells2(Qgamma, a, b, false); }
    internal static MatVal amy(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? atn(a, b) : Pairs2(Qgamma, a, b, true); }
    internal static NumVal amz(NumVal a, NumVal b) { return Scalar2(Qgeom, a, b, true); }
    internal static MatVal anb(MatVal a, MatVal b) { return Pairs2(Qgeom, a, b, true); }
    internal static NumVal anc(NumVal a, NumVal b) { return Scalar2(Qpois, a, b, true); }
    internal static MatVal anf(MatVal a, MatVal b) { return Pairs2(Qpois, a, b, true); }
    internal static MatVal anm(MatVal a, NumVal b) { return a.HasPtrs ? aaj(a, b) : Cells2(Dchisq, a, b, false); }
    internal static MatVal ano(MatVal a, NumVal b) { return a.HasPtrs ? aat(a, b) : Cells2(Dexp, a, b, false); }
    internal static MatVal anq(MatVal a, NumVal b) { return a.HasPtrs ? abd(a, b) : Cells2(Dgamma, a, b, false); }
    internal static MatVal ans(MatVal a, NumVal b) { return a.HasPtrs ? abn(a, b) : Cells2(Dgeom, a, b, false); }
    internal static MatVal anu(MatVal a, NumVal b) { return a.HasPtrs ? abx(a, b) : Cells2(Dpois, a, b, false); }
    internal static MatVal anw(MatVal a, NumVal b) { return a.HasPtrs ? ach(a, b) : Cells2(Dt, a, b, false); }
    internal static MatVal any(MatVal a, NumVal b) { return a.HasPtrs ? acr(a, b) : Cells2(Dweibull, a, b, false); }
    internal static MatVal aoa(MatVal a, NumVal b) { return a.HasPtrs ? adb(a, b) : Cells2(Pchisq, a, b, false); }
    internal static MatVal aoc(MatVal a, NumVal b) { return a.HasPtrs ? adm(a, b) : Cells2(Pexp, a, b, false); }
    internal static MatVal aoe(MatVal a, NumVal b) { return a.HasPtrs ? adw(a, b) : Cells2(Pgamma, a, b, false); }
    internal static MatVal aog(MatVal a, NumVal b) { return a.HasPtrs ? aeg(a, b) : Cells2(Pgeom, a, b, false); }
    internal static MatVal aoi(MatVal a, NumVal b) { return a.HasPtrs ? aeq(a, b) : Cells2(Ppois, a, b, false); }
    internal static MatVal aok(MatVal a, NumVal b) { return a.HasPtrs ? afa(a, b) : Cells2(Pt, a, b, false); }
    internal static MatVal aom(MatVal a, NumVal b) { return a.HasPtrs ? afk(a, b) : Cells2(Pweibull, a, b, false); }
    internal static MatVal aoo(MatVal a, NumVal b) { return a.HasPtrs ? afu(a, b) : Cells2(Qchisq, a, b, false); }
    internal static MatVal aoq(MatVal a, NumVal b) { return a.HasPtrs ? age(a, b) : Cells2(Qexp, a, b, false); }
    internal static MatVal aos(MatVal a, NumVal b) { return a.HasPtrs ? ago(a, b) : Cells2(Qgamma, a, b, false); }
    internal static MatVal aou(MatVal a, NumVal b) { return a.HasPtrs ? agy(a, b) : Cells2(Qgeom, a, b, false); }
    internal static MatVal aow(MatVal a, NumVal b) { return a.HasPtrs ? ahi(a, b) : Cells2(Qpois, a, b, false); }
    internal static MatVal aoy(MatVal a, NumVal b) { return Cells2(Qt, a, b, false); }
    internal static MatVal apa(MatVal a, NumVal b) { return Cells2(Qweibull, a, b, false); }
    internal static NumVal avq(NumVal a, NumVal b) { return Scalar2(Dexp, a, b, false); }
    internal static MatVal avr(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aaz(a, b) : Pairs2(Dexp, a, b, false); }
    internal static NumVal avs(NumVal a, NumVal b) { return Scalar2(Dgamma, a, b, false); }
    internal static MatVal avt(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? abj(a, b) : Pairs2(Dgamma, a, b, false); }
    internal static NumVal avu(NumVal a, NumVal b) { return Scalar2(Dgeom, a, b, false); }
    internal static MatVal avv(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? abt(a, b) : Pairs2(Dgeom, a, b, false); }
    internal static NumVal avw(NumVal a, NumVal b) { return Scalar2(Dpois, a, b, false); }
    internal static MatVal avx(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? acd(a, b) : Pairs2(Dpois, a, b, false); }
    internal static NumVal avy(NumVal a, NumVal b) { return Scalar2(Dt, a, b, false); }
    internal static MatVal avz(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? acn(a, b) : Pairs2(Dt, a, b, false); }
    internal static NumVal awa(NumVal a, NumVal b) { return Scalar2(Dweibull, a, b, false); }
    internal static MatVal awb(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? acx(a, b) : Pairs2(Dweibull, a, b, false); }
    internal static NumVal awc(NumVal a, NumVal b) { return Scalar2(Pchisq, a, b, false); }
    internal static MatVal awd(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? adi(a, b) : Pairs2(Pchisq, a, b, false); }
    internal static NumVal awe(NumVal a, NumVal b) { return Scalar2(Pexp, a, b, false); }
    internal static MatVal awf(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? ads(a, b) : Pairs2(Pexp, a, b, false); }
    internal static NumVal awg(NumVal a, NumVal b) { return Scalar2(Pgamma, a, b, false); }
    internal static MatVal awh(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aec(a, b) : Pairs2(Pgamma, a, b, false); }
    internal static NumVal awi(NumVal a, NumVal b) { return Scalar2(Pgeom, a, b, false); }
    internal static MatVal awj(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aem(a, b) : Pairs2(Pgeom, a, b, false); }
    internal static NumVal awk(NumVal a, NumVal b) { return Scalar2(Ppois, a, b, false); }
    internal static MatVal awl(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aew(a, b) : Pairs2(Ppois, a, b, false); }
    internal static NumVal awm(NumVal a, NumVal b) { return Scalar2(Pt, a, b, false); }
    internal static MatVal awn(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? afg(a, b) : Pairs2(Pt, a, b, false); }
    internal static NumVal awo(NumVal a, NumVal b) { return Scalar2(Pweibull, a, b, false); }
    internal static MatVal awp(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? afq(a, b) : Pairs2(Pweibull, a, b, false); }
    internal static NumVal awq(NumVal a, NumVal b) { return Scalar2(Qchisq, a, b, false); }
    internal static MatVal awr(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aga(a, b) : Pairs2(Qchisq, a, b, false); }
    internal static NumVal aws(NumVal a, NumVal b) { return Scalar2(Qexp, a, b, false); }
    internal static MatVal awt(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? agk(a, b) : Pairs2(Qexp, a, b, false); }
    internal static NumVal awu(NumVal a, NumVal b) { return Scalar2(Qgamma, a, b, false); }
    internal static MatVal awv(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? agu(a, b) : Pairs2(Qgamma, a, b, false); }
    internal static NumVal aww(NumVal a, NumVal b) { return Scalar2(Qgeom, a, b, false); }
    internal static MatVal awx(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? ahe(a, b) : Pairs2(Qgeom, a, b, false); }
    internal static NumVal awy(NumVal a, NumVal b) { return Scalar2(Qpois, a, b, false); }
    internal static MatVal awz(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aho(a, b) : Pairs2(Qpois, a, b, false); }
    internal static NumVal axa(NumVal a, NumVal b) { return Scalar2(Qt, a, b, false); }
    internal static MatVal axb(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? bax(a, b) : Pairs2(Qt, a, b, false); }
    internal static NumVal axc(NumVal a, NumVal b) { return Scalar2(Qweibull, a, b, false); }
    internal static MatVal axd(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? bbb(a, b) : Pairs2(Qweibull, a, b, false); }

    // The scalar-with-vector entries of the last two-argument functions (as ke to lc).
    internal static MatVal ld(NumVal a, MatVal b) {
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        return ve(b, a);
    }
    internal static MatVal le(MatVal a, NumVal b) {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1);
        }
        return vg(a, b);
    }
    internal static MatVal lf(NumVal a, MatVal b) {
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        return vh(b, a);
    }
    internal static MatVal lg(MatVal a, NumVal b) {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1);
        }
        return vj(a, b);
    }
    internal static MatVal lh(NumVal a, MatVal b) {
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        return vk(b, a);
    }
    internal static MatVal li(MatVal a, NumVal b) {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1);
        }
        return vm(a, b);
    }
    internal static MatVal lj(NumVal a, MatVal b) {
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        return vn(b, a);
    }
    internal static MatVal lk(MatVal a, NumVal b) {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1);
        }
        return vp(a, b);
    }
    internal static MatVal ll(NumVal a, MatVal b) {
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        return vq(b, a);
    }
    internal static MatVal lm(MatVal a, NumVal b) {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1);
        }
        return vs(a, b);
    }
    internal static MatVal ln(NumVal a, MatVal b) {
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        return vt(b, a);
    }
    internal static MatVal lo(MatVal a, NumVal b) {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1);
        }
        return vv(a, b);
    }
    internal static MatVal lp(NumVal a, MatVal b) {
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        return vw(b, a);
    }
    internal static MatVal lq(MatVal a, NumVal b) {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1);
        }
        return vy(a, b);
    }
    internal static MatVal lr(NumVal a, MatVal b) {
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        return vz(b, a);
    }
    internal static MatVal ls(MatVal a, NumVal b) {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1);
        }
        return wb(a, b);
    }
    internal static MatVal lt(NumVal a, MatVal b) {
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2);
        }
        return wc(b, a);
    }
}
