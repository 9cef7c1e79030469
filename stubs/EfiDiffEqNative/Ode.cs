// Stand-in for the native half of the Efi.DiffEq library (its C++ solver kernels are not in the tree
// and no served package has them): adaptive ODE integration with an embedded Runge-Kutta (Cash-Karp),
// a Bulirsch-Stoer (modified midpoint with extrapolation) and a Rosenbrock stepper for stiff systems.
// Only what Efi.DiffEq's Module1 calls.
using System;
using System.Collections.Generic;

namespace EfiDiffEqNative
{
    /// <summary>The derivatives y' = f(x, y).</summary>
    public delegate double[] Derivs(double x, double[] y);

    /// <summary>n rows, n + 1 columns: column 0 holds df/dx, columns 1..n the Jacobian df/dy.</summary>
    public delegate double[,] Jacobian(double x, double[] y);

    public enum Stepper { CashKarp, BulirschStoer, Rosenbrock }

    public static class Ode
    {
        const int MaxSteps = 100000;
        const double Tiny = 1e-30;

        /// <summary>
        /// The solution at npoints + 1 evenly spaced x from x1 to x2, row k = (x, y1..yn), integrated
        /// adaptively between the points to the relative accuracy eps.
        /// </summary>
        public static double[,] Table(Derivs f, Jacobian jac, double[] y0, double x1, double x2, int npoints, double eps, Stepper stepper)
        {
            int n = y0.Length;
            double[,] table = new double[npoints + 1, n + 1];
            double[] y = (double[])y0.Clone();
            double h = (x2 - x1) / npoints;
            Store(table, 0, x1, y);
            for (int k = 1; k <= npoints; k++)
            {
                double a = x1 + (k - 1) * h, b = k == npoints ? x2 : x1 + k * h;
                Integrate(f, jac, y, a, b, eps, h, stepper, null);
                Store(table, k, b, y);
            }
            return table;
        }

        /// <summary>
        /// The steps of one adaptive run from x1 to x2: the start, then each step end at least save
        /// beyond the last kept one, at most kmax rows in all; the end point is always the last row.
        /// </summary>
        public static double[,] Saved(Derivs f, Jacobian jac, double[] y0, double x1, double x2, double eps, Stepper stepper, int kmax, double save)
        {
            var xs = new List<double> { x1 };
            var ys = new List<double[]> { (double[])y0.Clone() };
            double[] y = (double[])y0.Clone();
            Integrate(f, jac, y, x1, x2, eps, (x2 - x1) / 100, stepper, (x, v) =>
            {
                if (xs.Count < kmax - 1 && Math.Abs(x - xs[xs.Count - 1]) > Math.Abs(save) && x != x2)
                {
                    xs.Add(x);
                    ys.Add((double[])v.Clone());
                }
            });
            xs.Add(x2);
            ys.Add(y);
            double[,] table = new double[xs.Count, y0.Length + 1];
            for (int k = 0; k < xs.Count; k++) Store(table, k, xs[k], ys[k]);
            return table;
        }

        static void Store(double[,] table, int row, double x, double[] y)
        {
            table[row, 0] = x;
            for (int i = 0; i < y.Length; i++) table[row, i + 1] = y[i];
        }

        /// <summary>
        /// Advances y from x1 to x2 with step control (first try h1); observe sees each accepted step.
        /// </summary>
        public static void Integrate(Derivs f, Jacobian jac, double[] y, double x1, double x2, double eps, double h1, Stepper stepper, Action<double, double[]> observe)
        {
            if (x1 == x2) return;
            int n = y.Length;
            double x = x1, h = Math.Abs(h1) * Math.Sign(x2 - x1), hmin = Math.Abs(x2 - x1) * 1e-14;
            if (jac == null && stepper == Stepper.Rosenbrock) jac = (xx, yy) => NumericJacobian(f, xx, yy);
            double[] yscal = new double[n];
            for (int step = 0; step < MaxSteps; step++)
            {
                double[] dydx = f(x, y);
                for (int i = 0; i < n; i++) yscal[i] = Math.Abs(y[i]) + Math.Abs(dydx[i] * h) + Tiny;
                if ((x + h - x2) * (x + h - x1) > 0) h = x2 - x;
                double hnext;
                switch (stepper)
                {
                    case Stepper.CashKarp: hnext = CashKarpStep(f, y, dydx, ref x, h, eps, yscal); break;
                    case Stepper.BulirschStoer: hnext = BulirschStoerStep(f, y, dydx, ref x, h, eps, yscal); break;
                    default: hnext = RosenbrockStep(f, jac, y, dydx, ref x, h, eps, yscal); break;
                }
                observe?.Invoke(x, y);
                if ((x - x2) * (x2 - x1) >= 0) return;
                if (Math.Abs(hnext) <= hmin) throw new ArithmeticException("step size too small");
                h = hnext;
            }
            throw new ArithmeticException("too many steps");
        }

        // Cash-Karp embedded 4th/5th order Runge-Kutta step with error control.
        static readonly double[] ckA = { 0, 0.2, 0.3, 0.6, 1.0, 0.875 };
        static readonly double[][] ckB =
        {
            new double[0],
            new[] { 0.2 },
            new[] { 3.0 / 40, 9.0 / 40 },
            new[] { 0.3, -0.9, 1.2 },
            new[] { -11.0 / 54, 2.5, -70.0 / 27, 35.0 / 27 },
            new[] { 1631.0 / 55296, 175.0 / 512, 575.0 / 13824, 44275.0 / 110592, 253.0 / 4096 },
        };
        static readonly double[] ckC = { 37.0 / 378, 0, 250.0 / 621, 125.0 / 594, 0, 512.0 / 1771 };
        static readonly double[] ckDC = { 37.0 / 378 - 2825.0 / 27648, 0, 250.0 / 621 - 18575.0 / 48384, 125.0 / 594 - 13525.0 / 55296, -277.0 / 14336, 512.0 / 1771 - 0.25 };

        static double CashKarpStep(Derivs f, double[] y, double[] dydx, ref double x, double h, double eps, double[] yscal)
        {
            int n = y.Length;
            double[][] k = new double[6][];
            double[] yt = new double[n], yout = new double[n];
            while (true)
            {
                k[0] = dydx;
                for (int s = 1; s < 6; s++)
                {
                    for (int i = 0; i < n; i++)
                    {
                        double sum = 0;
                        for (int j = 0; j < s; j++) sum += ckB[s][j] * k[j][i];
                        yt[i] = y[i] + h * sum;
                    }
                    k[s] = f(x + ckA[s] * h, yt);
                }
                double errmax = 0;
                for (int i = 0; i < n; i++)
                {
                    double sum = 0, err = 0;
                    for (int s = 0; s < 6; s++) { sum += ckC[s] * k[s][i]; err += ckDC[s] * k[s][i]; }
                    yout[i] = y[i] + h * sum;
                    errmax = Math.Max(errmax, Math.Abs(h * err / yscal[i]));
                }
                errmax /= eps;
                if (errmax <= 1.0)
                {
                    x += h;
                    Array.Copy(yout, y, n);
                    return errmax > 1.89e-4 ? 0.9 * h * Math.Pow(errmax, -0.2) : 5.0 * h;
                }
                double htemp = 0.9 * h * Math.Pow(errmax, -0.25);
                h = h >= 0 ? Math.Max(htemp, 0.1 * h) : Math.Min(htemp, 0.1 * h);
                if (x + h == x) throw new ArithmeticException("step size underflow");
            }
        }

        // Bulirsch-Stoer step: modified midpoint over 2, 4, 6 ... substeps, extrapolated to zero
        // step size in h^2 (Neville); the step halves when the sequence does not converge.
        static readonly int[] bsSeq = { 2, 4, 6, 8, 10, 12, 14, 16 };

        static double BulirschStoerStep(Derivs f, double[] y, double[] dydx, ref double x, double h, double eps, double[] yscal)
        {
            int n = y.Length;
            while (true)
            {
                double[][] tab = new double[bsSeq.Length][];
                double[] hh = new double[bsSeq.Length];
                for (int k = 0; k < bsSeq.Length; k++)
                {
                    tab[k] = ModifiedMidpoint(f, y, dydx, x, h, bsSeq[k]);
                    hh[k] = Math.Pow(h / bsSeq[k], 2);
                    for (int j = k - 1; j >= 0; j--)
                        for (int i = 0; i < n; i++)
                            tab[j][i] = tab[j + 1][i] + (tab[j + 1][i] - tab[j][i]) * hh[k] / (hh[j] - hh[k]);
                    if (k == 0) continue;
                    double errmax = 0;
                    for (int i = 0; i < n; i++) errmax = Math.Max(errmax, Math.Abs((tab[0][i] - tab[1][i]) / yscal[i]));
                    if (errmax / eps <= 1.0)
                    {
                        x += h;
                        Array.Copy(tab[0], y, n);
                        return k <= 3 ? 1.5 * h : (k >= 6 ? 0.7 * h : h);
                    }
                }
                h *= 0.5;
                if (x + h == x) throw new ArithmeticException("step size underflow");
            }
        }

        static double[] ModifiedMidpoint(Derivs f, double[] y, double[] dydx, double x, double htot, int nstep)
        {
            int n = y.Length;
            double h = htot / nstep;
            double[] ym = (double[])y.Clone(), yn = new double[n];
            for (int i = 0; i < n; i++) yn[i] = y[i] + h * dydx[i];
            double[] d = f(x + h, yn);
            for (int s = 1; s < nstep; s++)
            {
                for (int i = 0; i < n; i++) { double swap = ym[i] + 2 * h * d[i]; ym[i] = yn[i]; yn[i] = swap; }
                d = f(x + (s + 1) * h, yn);
            }
            double[] result = new double[n];
            for (int i = 0; i < n; i++) result[i] = 0.5 * (ym[i] + yn[i] + h * d[i]);
            return result;
        }

        // Fourth-order Rosenbrock step (Shampine's parameters) for stiff systems.
        const double GAM = 0.5, A21 = 2.0, A31 = 48.0 / 25, A32 = 6.0 / 25, C21 = -8.0, C31 = 372.0 / 25, C32 = 12.0 / 5,
            C41 = -112.0 / 125, C42 = -54.0 / 125, C43 = -2.0 / 5, B1 = 19.0 / 9, B2 = 0.5, B3 = 25.0 / 108, B4 = 125.0 / 108,
            E1 = 17.0 / 54, E2 = 7.0 / 36, E3 = 0.0, E4 = 125.0 / 108, C1X = 0.5, C2X = -1.5, C3X = 121.0 / 50, C4X = 29.0 / 250,
            A2X = 1.0, A3X = 3.0 / 5;

        static double RosenbrockStep(Derivs f, Jacobian jac, double[] y, double[] dydx0, ref double x, double h, double eps, double[] yscal)
        {
            int n = y.Length;
            double xsav = x;
            double[] ysav = (double[])y.Clone();
            double[,] j = jac(xsav, ysav);
            double[] g1 = new double[n], g2 = new double[n], g3 = new double[n], g4 = new double[n], err = new double[n];
            for (int attempt = 0; attempt < 40; attempt++)
            {
                double[,] a = new double[n, n];
                for (int r = 0; r < n; r++)
                {
                    for (int c = 0; c < n; c++) a[r, c] = -j[r, c + 1];
                    a[r, r] += 1.0 / (GAM * h);
                }
                var lu = new Lu(a);
                for (int i = 0; i < n; i++) g1[i] = dydx0[i] + h * C1X * j[i, 0];
                lu.Solve(g1);
                for (int i = 0; i < n; i++) y[i] = ysav[i] + A21 * g1[i];
                double[] d = f(xsav + A2X * h, y);
                for (int i = 0; i < n; i++) g2[i] = d[i] + h * C2X * j[i, 0] + C21 * g1[i] / h;
                lu.Solve(g2);
                for (int i = 0; i < n; i++) y[i] = ysav[i] + A31 * g1[i] + A32 * g2[i];
                d = f(xsav + A3X * h, y);
                for (int i = 0; i < n; i++) g3[i] = d[i] + h * C3X * j[i, 0] + (C31 * g1[i] + C32 * g2[i]) / h;
                lu.Solve(g3);
                for (int i = 0; i < n; i++) g4[i] = d[i] + h * C4X * j[i, 0] + (C41 * g1[i] + C42 * g2[i] + C43 * g3[i]) / h;
                lu.Solve(g4);
                double errmax = 0;
                for (int i = 0; i < n; i++)
                {
                    y[i] = ysav[i] + B1 * g1[i] + B2 * g2[i] + B3 * g3[i] + B4 * g4[i];
                    err[i] = E1 * g1[i] + E2 * g2[i] + E3 * g3[i] + E4 * g4[i];
                    errmax = Math.Max(errmax, Math.Abs(err[i] / yscal[i]));
                }
                errmax /= eps;
                if (errmax <= 1.0)
                {
                    x = xsav + h;
                    return errmax > 0.1296 ? 0.9 * h * Math.Pow(errmax, -0.25) : 1.5 * h;
                }
                double hnext = 0.9 * h * Math.Pow(errmax, -1.0 / 3);
                h = Math.Sign(h) * Math.Max(Math.Abs(hnext), 0.5 * Math.Abs(h));
            }
            throw new ArithmeticException("too many step size reductions");
        }

        /// <summary>Forward differences for df/dx and df/dy where no Jacobian function is given.</summary>
        public static double[,] NumericJacobian(Derivs f, double x, double[] y)
        {
            int n = y.Length;
            double[] f0 = f(x, y);
            double[,] j = new double[n, n + 1];
            double dx = 1e-7 * Math.Max(1.0, Math.Abs(x));
            double[] fx = f(x + dx, y);
            for (int i = 0; i < n; i++) j[i, 0] = (fx[i] - f0[i]) / dx;
            for (int c = 0; c < n; c++)
            {
                double[] yp = (double[])y.Clone();
                double dy = 1e-7 * Math.Max(1.0, Math.Abs(y[c]));
                yp[c] += dy;
                double[] fc = f(x, yp);
                for (int i = 0; i < n; i++) j[i, c + 1] = (fc[i] - f0[i]) / dy;
            }
            return j;
        }
    }

    /// <summary>LU decomposition with partial pivoting of a square matrix, solving in place.</summary>
    public sealed class Lu
    {
        readonly double[,] m_a;
        readonly int[] m_perm;

        public Lu(double[,] a)
        {
            int n = a.GetLength(0);
            m_a = (double[,])a.Clone();
            m_perm = new int[n];
            for (int i = 0; i < n; i++) m_perm[i] = i;
            for (int k = 0; k < n; k++)
            {
                int p = k;
                for (int i = k + 1; i < n; i++) if (Math.Abs(m_a[i, k]) > Math.Abs(m_a[p, k])) p = i;
                if (m_a[p, k] == 0) throw new ArithmeticException("singular matrix");
                if (p != k)
                {
                    for (int c = 0; c < n; c++) { double t = m_a[k, c]; m_a[k, c] = m_a[p, c]; m_a[p, c] = t; }
                    int tp = m_perm[k]; m_perm[k] = m_perm[p]; m_perm[p] = tp;
                }
                for (int i = k + 1; i < n; i++)
                {
                    m_a[i, k] /= m_a[k, k];
                    for (int c = k + 1; c < n; c++) m_a[i, c] -= m_a[i, k] * m_a[k, c];
                }
            }
        }

        public void Solve(double[] b)
        {
            int n = b.Length;
            double[] x = new double[n];
            for (int i = 0; i < n; i++)
            {
                double s = b[m_perm[i]];
                for (int c = 0; c < i; c++) s -= m_a[i, c] * x[c];
                x[i] = s;
            }
            for (int i = n - 1; i >= 0; i--)
            {
                double s = x[i];
                for (int c = i + 1; c < n; c++) s -= m_a[i, c] * x[c];
                x[i] = s / m_a[i, i];
            }
            Array.Copy(x, b, n);
        }
    }
}
