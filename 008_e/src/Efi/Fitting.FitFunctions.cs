using System;
using System.Linq;
using System.Numerics;
using Lorrevex;
using Mpl.Run;

namespace Efi
{
    /// <summary>
    /// The worksheet curve-fitting functions that the function table binds and no file holds. vx
    /// and vy are the data (real vectors of equal length); the spline, regress and loess functions
    /// return the coefficient vector that interp reads (see Module1.Fitting). Functions with a
    /// leading double take the worksheet's tolerance (TOL) there.
    /// </summary>
    public partial struct Fitting
    {
        public static object lspline(object vx, object vy)
        {
            return Spline(vx, vy, Module1.SplineLinearEnds);
        }

        public static object pspline(object vx, object vy)
        {
            return Spline(vx, vy, Module1.SplineParabolicEnds);
        }

        public static object cspline(object vx, object vy)
        {
            return Spline(vx, vy, Module1.SplineCubicEnds);
        }

        static object Spline(object vx, object vy, int ends)
        {
            double[] x, y;
            Module1.DataVectors(vx, vy, ends == Module1.SplineCubicEnds ? 4 : 2, out x, out y);
            Module1.Ascending(x, 1);
            return Module1.Coefficients(ends, 0, 0, Module1.SplineSecondDerivatives(x, y, ends));
        }

        /// <summary>The interpolating B-spline of degree n (1 to 5) with the knots u (length of vx less n - 1).</summary>
        public static object bspline(object vx, object vy, object u, object n)
        {
            double[] x, y;
            Module1.DataVectors(vx, vy, 2, out x, out y);
            Module1.Ascending(x, 1);
            double[] knots = Module1.RealVector(u, 3);
            Module1.Ascending(knots, 3);
            int degree = Module1.CountArg(n, 4);
            if (degree > 5)
            {
                Module1.RaiseError("must be between 1 and 5", 4);
            }
            if (knots.Length != x.Length - degree + 1)
            {
                Module1.RaiseError("wrong number of knots", 3);
            }
            if (knots[0] > x[0] || knots[knots.Length - 1] < x[x.Length - 1])
            {
                Module1.RaiseError("knots must span the data", 3);
            }
            double[] clamped = Module1.ClampedKnots(knots, degree);
            var a = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseOfRowArrays(x.Select(t => Module1.BSplineBasis(clamped, degree, t)));
            double[] c = Module1.Kernel(() => a.LU().Solve(MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(y)).ToArray());
            return Module1.Coefficients(Module1.SplineB, degree, knots.Length, knots.Concat(c));
        }

        /// <summary>Polynomial regression of degree k, in one variable or in the columns of vx.</summary>
        public static object regress(object vx, object vy, object k)
        {
            double[,] x;
            double[] y;
            int degree = RegressionData(vx, vy, k, out x, out y);
            double[] c = Module1.PolynomialFit(x, y, Module1.PolynomialTerms(x.GetLength(1), degree));
            return Module1.Coefficients(Module1.SplineRegression, 3, degree, c);
        }

        /// <summary>regress's fit as a function of x (or of the vector of variables).</summary>
        public static object regress2(object vx, object vy, object k)
        {
            double[,] x;
            double[] y;
            int degree = RegressionData(vx, vy, k, out x, out y);
            int vars = x.GetLength(1);
            var terms = Module1.PolynomialTerms(vars, degree);
            double[] c = Module1.PolynomialFit(x, y, terms);
            if (vars == 1)
            {
                return PolynomialScalar.CreateScalarPolynomial(new MatVal(c), 1);
            }
            double[] layout = new double[terms.Count * (vars + 1)];
            for (int t = 0; t < terms.Count; t++)
            {
                layout[t] = c[t];
                for (int v = 0; v < vars; v++) layout[(v + 1) * terms.Count + t] = terms[t][v];
            }
            return Polynomial_N.poly_n(layout, 1, MatDim.make(MatVal.StripDimension((MatVal)vx)), Dim.identity);
        }

        static int RegressionData(object vx, object vy, object k, out double[,] x, out double[] y)
        {
            MatVal mx = Module1.MatrixArg(vx, 1);
            y = Module1.RealVector(vy, 2);
            if (mx.Rows != y.Length)
            {
                Module1.RaiseError("unequal vector dimensions", 2);
            }
            int degree = Module1.CountArg(k, 3);
            x = Module1.ToArray(mx);
            return degree;
        }

        public static object loess(object vx, object vy, object span)
        {
            double[] x, y;
            Module1.DataVectors(vx, vy, 3, out x, out y);
            double s = Module1.RealArg(span, 3);
            if (s <= 0)
            {
                Module1.RaiseError("must be positive", 3);
            }
            return Module1.Coefficients(Module1.SplineLoess, s, 0, new double[0]);
        }

        public static object linterp(object vx, object vy, object x)
        {
            double[] xs, ys;
            Module1.DataVectors(vx, vy, 2, out xs, out ys);
            Module1.Ascending(xs, 1);
            return new NumVal(MathNet.Numerics.Interpolation.LinearSpline.InterpolateSorted(xs, ys).Interpolate(Module1.RealArg(x, 3)));
        }

        /// <summary>The least-squares line: intercept, then slope.</summary>
        public static object line(object vx, object vy)
        {
            double[] x, y;
            Module1.DataVectors(vx, vy, 2, out x, out y);
            var p = MathNet.Numerics.Fit.Line(x, y);
            return new MatVal(new[] { p.Item1, p.Item2 });
        }

        public static object slope(object vx, object vy)
        {
            return ((MatVal)line(vx, vy)).GetAt(1, 0);
        }

        public static object intercept(object vx, object vy)
        {
            return ((MatVal)line(vx, vy)).GetAt(0, 0);
        }

        /// <summary>The median-median line of the three thirds of the data (sorted by x): intercept, slope.</summary>
        public static object medfit(object vx, object vy)
        {
            double[] x, y;
            Module1.DataVectors(vx, vy, 3, out x, out y);
            int[] order = Enumerable.Range(0, x.Length).OrderBy(i => x[i]).ToArray();
            int third = x.Length / 3, rest = x.Length - 2 * third;
            int[][] groups = { order.Take(third).ToArray(), order.Skip(third).Take(rest).ToArray(), order.Skip(third + rest).ToArray() };
            double[] mx = groups.Select(g => Median(g.Select(i => x[i]))).ToArray();
            double[] my = groups.Select(g => Median(g.Select(i => y[i]))).ToArray();
            double b = (my[2] - my[0]) / (mx[2] - mx[0]);
            double a = (my.Sum() - b * mx.Sum()) / 3;
            return new MatVal(new[] { a, b });
        }

        static double Median(System.Collections.Generic.IEnumerable<double> values)
        {
            double[] v = values.OrderBy(t => t).ToArray();
            return v.Length % 2 == 1 ? v[v.Length / 2] : 0.5 * (v[v.Length / 2 - 1] + v[v.Length / 2]);
        }

        /// <summary>The least-squares coefficients of the functions F(x) returns (a vector of them).</summary>
        public static unsafe object linfit(object vx, object vy, Function F)
        {
            double[] x, y;
            Module1.DataVectors(vx, vy, 2, out x, out y);
            Module1.FunctionArg(F, 3);
            object first = F.Call(new NumVal(x[0]));
            int ma = first is MatVal m ? m.Rows * m.Cols : 1;
            svdfit_delegate basis = SvdFitFactory.make_delegate(F);
            double[,] a = new double[x.Length, ma];
            double[] row = new double[ma];
            fixed (double* p = row)
            {
                for (int i = 0; i < x.Length; i++)
                {
                    basis(x[i], p, ma);
                    for (int k = 0; k < ma; k++) a[i, k] = row[k];
                }
            }
            var design = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseOfArray(a);
            return new MatVal(design.Svd(true).Solve(MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(y)).ToArray());
        }

        /// <summary>a ln(x) + b by least squares: a, then b.</summary>
        public static object lnfit(object vx, object vy)
        {
            double[] x, y;
            Module1.DataVectors(vx, vy, 2, out x, out y);
            if (x.Any(t => t <= 0))
            {
                Module1.RaiseError("must be positive", 1);
            }
            var p = MathNet.Numerics.Fit.Line(x.Select(t => Math.Log(t)).ToArray(), y);
            return new MatVal(new[] { p.Item2, p.Item1 });
        }

        /// <summary>
        /// Levenberg-Marquardt fit of F's parameters from the guess vg: F(x, u) gives the model value
        /// followed by its derivatives by each parameter, or the value alone.
        /// </summary>
        public static object genfit(double tol, object vx, object vy, object vg, object F)
        {
            double[] x, y;
            Module1.DataVectors(vx, vy, 1, out x, out y);
            double[] guess = Module1.VectorArg(vg, 3);
            genfit_delegate model = MarquardtFitFactory.Delegate(F, vg);
            return new MatVal(Module1.MarquardtFit(tol, x, y, guess, model));
        }

        /// <summary>
        /// genfit for a model of the parameters as separate arguments, F(x, u0, u1, ...), or as one
        /// vector F(x, u); its derivatives are taken by differences.
        /// </summary>
        public static unsafe object genfit2(double tol, object vx, object vy, object vg, object F)
        {
            double[] x, y;
            Module1.DataVectors(vx, vy, 1, out x, out y);
            double[] guess = Module1.VectorArg(vg, 3);
            Function f = Module1.FunctionArg(F, 4);
            GenfitFuncWrap.Target = f;
            GenfitFuncWrap.Input = new NumVal();
            GenfitFuncWrap.VectorParams = new MatVal((double[])guess.Clone());
            try
            {
                return new MatVal(Module1.MarquardtFit(tol, x, y, guess, (t, a, value, dyda, na) =>
                {
                    GenfitFuncWrap.Input.Data.rp = t;
                    double[] p = GenfitFuncWrap.VectorParams.m_rarr;
                    for (int i = 0; i < na; i++) p[i] = a[i];
                    *value = Scalar(GenfitFuncWrap.invoke_vector_param());
                    for (int i = 0; i < na; i++)
                    {
                        double h = 1e-7 * Math.Max(1.0, Math.Abs(a[i]));
                        p[i] = a[i] + h;
                        dyda[i] = (Scalar(GenfitFuncWrap.invoke_vector_param()) - *value) / h;
                        p[i] = a[i];
                    }
                }));
            }
            finally
            {
                GenfitFuncWrap.Target = null;
                GenfitFuncWrap.Input = null;
                GenfitFuncWrap.VectorParams = null;
            }
        }

        /// <summary>
        /// Levenberg-Marquardt fit of a polynomial in the columns of A (one row a run) to the
        /// responses Y: each row of P is a term, its column 0 the starting coefficient and columns
        /// 1.. the powers of A's columns. The fitted coefficients, in P's row order.
        /// </summary>
        public static unsafe MatVal polylmfit(double tol, MatVal A, MatVal Y, MatVal P)
        {
            int runs = A.Rows, terms = P.Rows;
            double[,] basis = new double[runs, terms];
            double[] rows = new double[runs], y = new double[runs], guess = new double[terms];
            for (int i = 0; i < runs; i++)
            {
                rows[i] = i;
                y[i] = Y.get_real_mixed(i);
                for (int k = 0; k < terms; k++)
                {
                    double t = 1.0;
                    for (int j = 0; j < A.Cols; j++) t *= Math.Pow(A.get_real_mixed(i, j), P.get_real_mixed(k, j + 1));
                    basis[i, k] = t;
                }
            }
            for (int k = 0; k < terms; k++) guess[k] = P.get_real_mixed(k, 0);
            return new MatVal(Module1.MarquardtFit(tol, rows, y, guess, (r, a, value, dyda, na) =>
            {
                *value = 0.0;
                for (int k = 0; k < na; k++)
                {
                    dyda[k] = basis[(int)r, k];
                    *value += a[k] * dyda[k];
                }
            }));
        }

        /// <summary>
        /// Levenberg-Marquardt fit of the parameters P of F(x, P) to the runs A (x a row of A, as a
        /// vector) and the responses Y; the derivatives are taken by differences.
        /// </summary>
        public static unsafe MatVal multidfit(double tol, MatVal A, MatVal Y, MatVal P, Function F)
        {
            int runs = A.Rows;
            double[] rows = new double[runs], y = new double[runs], guess = new double[P.Rows * P.Cols];
            for (int i = 0; i < runs; i++)
            {
                rows[i] = i;
                y[i] = Y.get_real_mixed(i);
            }
            for (int k = 0; k < guess.Length; k++) guess[k] = P.get_real_mixed(k);
            MultiGenfitFuncWrap.Target = F;
            MultiGenfitFuncWrap.InputCount = A.Cols;
            MultiGenfitFuncWrap.Inputs = new MatVal(new double[A.Cols]);
            MultiGenfitFuncWrap.Parameters = new MatVal((double[])guess.Clone(), null, P.Rows, P.Cols);
            MultiGenfitFuncWrap.m_rarrx = MultiGenfitFuncWrap.Inputs.m_rarr;
            MultiGenfitFuncWrap.m_rarrp = MultiGenfitFuncWrap.Parameters.m_rarr;
            try
            {
                return new MatVal(Module1.MarquardtFit(tol, rows, y, guess, (r, a, value, dyda, na) =>
                {
                    double[] p = MultiGenfitFuncWrap.m_rarrp;
                    for (int j = 0; j < MultiGenfitFuncWrap.InputCount; j++) MultiGenfitFuncWrap.m_rarrx[j] = A.get_real_mixed((int)r, j);
                    for (int i = 0; i < na; i++) p[i] = a[i];
                    *value = Scalar(MultiGenfitFuncWrap.Target.Call(MultiGenfitFuncWrap.Inputs, MultiGenfitFuncWrap.Parameters));
                    for (int i = 0; i < na; i++)
                    {
                        double h = 1e-7 * Math.Max(1.0, Math.Abs(a[i]));
                        p[i] = a[i] + h;
                        dyda[i] = (Scalar(MultiGenfitFuncWrap.Target.Call(MultiGenfitFuncWrap.Inputs, MultiGenfitFuncWrap.Parameters)) - *value) / h;
                        p[i] = a[i];
                    }
                }));
            }
            finally
            {
                MultiGenfitFuncWrap.release();
            }
        }

        static double Scalar(object v)
        {
            NumVal n = v as NumVal;
            if (n == null || n.Data.ip != 0d)
            {
                Module1.RaiseError("function value mismatch", 4);
            }
            return n.Data.rp;
        }

        /// <summary>a e^(b x) + c; the guess is optional (then from a line through ln y).</summary>
        public static unsafe object expfit(double tol, object vx, object vy, object vg)
        {
            double[] x, y;
            Module1.DataVectors(vx, vy, 3, out x, out y);
            double[] guess;
            if (vg != null)
            {
                guess = Guess(vg);
            }
            else
            {
                var p = MathNet.Numerics.Fit.Line(x, y.Select(v => Math.Log(Math.Abs(v) + 1e-300)).ToArray());
                guess = new[] { Math.Sign(y[0]) * Math.Exp(p.Item1), p.Item2, 0.0 };
            }
            models.Fexpfit = models.Fexpfit ?? ((t, a, v, d, na) => { double e = Math.Exp(a[1] * t); *v = a[0] * e + a[2]; d[0] = e; d[1] = a[0] * t * e; d[2] = 1; });
            return new MatVal(Module1.MarquardtFit(tol, x, y, guess, models.Fexpfit));
        }

        /// <summary>a / (1 + b e^(-c x)).</summary>
        public static unsafe object lgsfit(double tol, object vx, object vy, object vg)
        {
            double[] x, y;
            Module1.DataVectors(vx, vy, 3, out x, out y);
            models.Flgsfit = models.Flgsfit ?? ((t, a, v, d, na) => { double e = Math.Exp(-a[2] * t), q = 1 + a[1] * e; *v = a[0] / q; d[0] = 1 / q; d[1] = -a[0] * e / (q * q); d[2] = a[0] * a[1] * t * e / (q * q); });
            return new MatVal(Module1.MarquardtFit(tol, x, y, Guess(vg), models.Flgsfit));
        }

        /// <summary>a ln(x + b) + c.</summary>
        public static unsafe object logfit(double tol, object vx, object vy, object vg)
        {
            double[] x, y;
            Module1.DataVectors(vx, vy, 3, out x, out y);
            models.Flogfit = models.Flogfit ?? ((t, a, v, d, na) => { double l = Math.Log(t + a[1]); *v = a[0] * l + a[2]; d[0] = l; d[1] = a[0] / (t + a[1]); d[2] = 1; });
            return new MatVal(Module1.MarquardtFit(tol, x, y, Guess(vg), models.Flogfit));
        }

        /// <summary>a x^b + c.</summary>
        public static unsafe object pwrfit(double tol, object vx, object vy, object vg)
        {
            double[] x, y;
            Module1.DataVectors(vx, vy, 3, out x, out y);
            models.PowerFit = models.PowerFit ?? ((t, a, v, d, na) => { double p = Math.Pow(t, a[1]); *v = a[0] * p + a[2]; d[0] = p; d[1] = a[0] * p * Math.Log(t); d[2] = 1; });
            return new MatVal(Module1.MarquardtFit(tol, x, y, Guess(vg), models.PowerFit));
        }

        /// <summary>a sin(x + b) + c.</summary>
        public static unsafe object sinfit(double tol, object vx, object vy, object vg)
        {
            double[] x, y;
            Module1.DataVectors(vx, vy, 4, out x, out y);
            models.Fsinfit = models.Fsinfit ?? ((t, a, v, d, na) => { double s = Math.Sin(t + a[1]); *v = a[0] * s + a[2]; d[0] = s; d[1] = a[0] * Math.Cos(t + a[1]); d[2] = 1; });
            return new MatVal(Module1.MarquardtFit(tol, x, y, Guess(vg), models.Fsinfit));
        }

        static double[] Guess(object vg)
        {
            double[] g = Module1.VectorArg(vg, 3);
            if (g.Length != 3)
            {
                Module1.RaiseError("number of guess values wrong", 3);
            }
            return g;
        }

        /// <summary>Gaussian kernel smoothing with bandwidth b (the kernel's quartiles at plus and minus b/4).</summary>
        public static object ksmooth(object vx, object vy, object b)
        {
            double[] x, y;
            Module1.DataVectors(vx, vy, 1, out x, out y);
            double bw = Module1.RealArg(b, 3);
            if (bw <= 0)
            {
                Module1.RaiseError("must be positive", 3);
            }
            double s = 0.37 * bw;
            return new MatVal(x.Select(t =>
            {
                double num = 0, den = 0;
                for (int i = 0; i < x.Length; i++)
                {
                    double w = Math.Exp(-(x[i] - t) * (x[i] - t) / (2 * s * s));
                    num += w * y[i];
                    den += w;
                }
                return num / den;
            }).ToArray());
        }

        /// <summary>
        /// Running medians of vy over n points (n odd), the worksheet's medsmooth(vy, n); the (n - 1)/2
        /// points at each end stay as they are.
        /// </summary>
        public static object medsmooth(object vy, object n)
        {
            double[] y = Module1.RealVector(vy, 1);
            int w = Module1.CountArg(n, 2);
            if (w % 2 == 0 || w > y.Length)
            {
                Module1.RaiseError("must be odd and at most the length of the vector", 2);
            }
            int half = w / 2;
            double[] r = (double[])y.Clone();
            for (int i = half; i < y.Length - half; i++) r[i] = Median(y.Skip(i - half).Take(w));
            return new MatVal(r);
        }

        /// <summary>
        /// Friedman's super smoother: local linear fits over the nearest 5%, 20% and 50% of the
        /// points; each point takes the span whose cross-validated residual (smoothed over 20%) is
        /// least, and the result is smoothed again over 5%. vx ascending.
        /// </summary>
        public static object supsmooth(object vx, object vy)
        {
            double[] x, y;
            Module1.DataVectors(vx, vy, 4, out x, out y);
            Module1.Ascending(x, 1);
            double[] spans = { 0.05, 0.2, 0.5 };
            double[][] fits = new double[3][], cv = new double[3][];
            for (int s = 0; s < 3; s++)
            {
                fits[s] = LocalLinear(x, y, spans[s], false);
                cv[s] = LocalLinear(x, LocalLinearResiduals(x, y, spans[s]), 0.2, false);
            }
            double[] chosen = new double[x.Length];
            for (int i = 0; i < x.Length; i++)
            {
                int best = 0;
                for (int s = 1; s < 3; s++) if (cv[s][i] < cv[best][i]) best = s;
                chosen[i] = fits[best][i];
            }
            return new MatVal(LocalLinear(x, chosen, 0.05, false));
        }

        static double[] LocalLinearResiduals(double[] x, double[] y, double span)
        {
            double[] loo = LocalLinear(x, y, span, true);
            return y.Select((v, i) => Math.Abs(v - loo[i])).ToArray();
        }

        /// <summary>The least-squares line through the span nearest points of each x, at that x (leaving the point out if asked).</summary>
        static double[] LocalLinear(double[] x, double[] y, double span, bool leaveOut)
        {
            int n = x.Length, k = Math.Max(3, (int)(span * n));
            double[] r = new double[n];
            for (int i = 0; i < n; i++)
            {
                int[] near = Enumerable.Range(0, n).Where(j => !(leaveOut && j == i)).OrderBy(j => Math.Abs(x[j] - x[i])).Take(k).ToArray();
                double mx = near.Average(j => x[j]), my = near.Average(j => y[j]);
                double sxx = near.Sum(j => (x[j] - mx) * (x[j] - mx)), sxy = near.Sum(j => (x[j] - mx) * (y[j] - my));
                r[i] = my + (sxx == 0 ? 0 : sxy / sxx * (x[i] - mx));
            }
            return r;
        }

        public static object polyroots_0(object v)
        {
            return Roots(v);
        }

        /// <summary>polyroots by the Laguerre method (the roots are the companion matrix's eigenvalues here too).</summary>
        public static object polyroots_1(object v)
        {
            return Roots(v);
        }

        /// <summary>polyroots by the companion matrix.</summary>
        public static object polyroots_2(object v)
        {
            return Roots(v);
        }

        /// <summary>The roots of v[0] + v[1] x + ... + v[n] x^n, sorted by real then imaginary part.</summary>
        static object Roots(object v)
        {
            double[] c = Module1.RealVector(v, 1);
            int n = c.Length;
            while (n > 0 && c[n - 1] == 0) n--;
            if (n < 2)
            {
                Module1.RaiseError("must have at least 2 nonzero coefficients", 1);
            }
            Complex[] roots = MathNet.Numerics.FindRoots.Polynomial(c.Take(n).ToArray()).OrderBy(z => z.Real).ThenBy(z => z.Imaginary).ToArray();
            double[] re = roots.Select(z => z.Real).ToArray(), im = roots.Select(z => z.Imaginary).ToArray();
            return new MatVal(re, im.Any(t => t != 0) ? im : null, re.Length, 1);
        }
    }
}
