using System;
using System.Collections.Generic;
using System.Linq;
using Lorrevex;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Optimization;

/// <summary>
/// The fitting half of Module1 that the decompiled files call and do not hold: its argument checks,
/// the interpolation of the coefficient vectors the fit functions return, and the fit kernels, which
/// hand on to MathNet.Numerics (least squares, Levenberg-Marquardt, polynomial roots).
/// A coefficient vector starts with three entries for interp: its kind (Spline* below), a parameter
/// of the kind, and 0 (the count of knots for a B-spline); the coefficients follow.
/// </summary>
internal unsafe partial class Module1
{
    internal const int SplineLinearEnds = 0, SplineParabolicEnds = 1, SplineCubicEnds = 2, SplineRegression = 3, SplineLoess = 4, SplineB = 5;

    /// <summary>A vector (one column), or false.</summary>
    internal static bool et(object v, ref ExternalFunctions.Error.ErrorState test, ref MatVal ret)
    {
        MatVal m = v as MatVal;
        if (m == null || m.Cols != 1)
        {
            return false;
        }
        ret = m;
        return true;
    }

    /// <summary>A real matrix whose elements may carry different units, or an error at param.</summary>
    internal static MatVal fa(object v, int param, string msg, ref ExternalFunctions.Error.ErrorState test)
    {
        MatVal m = null;
        if (!TryGetMixedRealMatrix(v, ref m))
        {
            RaiseError(msg, (ulong)param);
        }
        return m;
    }

    /// <summary>A real matrix, or an error at param.</summary>
    internal static MatVal fb(object v, uint param, string msg, ref ExternalFunctions.Error.ErrorState test)
    {
        MatVal m = null;
        if (!TryGetRealMatrix(v, ref m))
        {
            RaiseError(msg, param);
        }
        return m;
    }

    /// <summary>The values of a real vector argument.</summary>
    internal static double[] RealVector(object v, uint param)
    {
        MatVal m = null;
        if (!TryGetRealMatrix(v, ref m) || m.Cols != 1)
        {
            RaiseError("must be real vector", param);
        }
        return m.real_column(0);
    }

    /// <summary>The data vectors of a fit: real, of equal length, at least min points.</summary>
    internal static void DataVectors(object vx, object vy, int min, out double[] x, out double[] y)
    {
        x = RealVector(vx, 1);
        y = RealVector(vy, 2);
        if (x.Length != y.Length)
        {
            RaiseError("unequal vector dimensions", 2);
        }
        if (x.Length < min)
        {
            RaiseError("too few points", 1);
        }
    }

    internal static void Ascending(double[] x, uint param)
    {
        for (int i = 1; i < x.Length; i++)
        {
            if (x[i] <= x[i - 1])
            {
                RaiseError("must be ascending", param);
            }
        }
    }

    internal static MatVal Coefficients(int kind, double parameter, double count, IEnumerable<double> values)
    {
        return new MatVal(new[] { kind, parameter, count }.Concat(values).ToArray());
    }

    /// <summary>
    /// Second derivatives of the interpolating cubic spline through (x, y): zero at the ends
    /// (linear ends), equal to their neighbours (parabolic ends) or continuing the third derivative
    /// of the next interval (cubic ends). A tridiagonal solve.
    /// </summary>
    internal static double[] SplineSecondDerivatives(double[] x, double[] y, int ends)
    {
        int n = x.Length;
        double[] sub = new double[n], diag = new double[n], sup = new double[n], rhs = new double[n];
        for (int i = 1; i < n - 1; i++)
        {
            double h0 = x[i] - x[i - 1], h1 = x[i + 1] - x[i];
            sub[i] = h0;
            diag[i] = 2 * (h0 + h1);
            sup[i] = h1;
            rhs[i] = 6 * ((y[i + 1] - y[i]) / h1 - (y[i] - y[i - 1]) / h0);
        }
        diag[0] = diag[n - 1] = 1;
        int first = 0, last = n - 1;
        double[] m = new double[n];
        double e0 = 0, e1 = 0, f0 = 0, f1 = 0;
        if (ends == SplineCubicEnds && n > 3)
        {
            // Not-a-knot ends: h1 M0 = (h0 + h1) M1 - h0 M2, put into row 1 (and the mirror image
            // into row n - 2); the inner rows are solved and the end values follow.
            double h0 = x[1] - x[0], h1 = x[2] - x[1];
            e0 = (h0 + h1) / h1;
            e1 = -h0 / h1;
            diag[1] += sub[1] * e0;
            sup[1] += sub[1] * e1;
            double g0 = x[n - 1] - x[n - 2], g1 = x[n - 2] - x[n - 3];
            f0 = (g0 + g1) / g1;
            f1 = -g0 / g1;
            diag[n - 2] += sup[n - 2] * f0;
            sub[n - 2] += sup[n - 2] * f1;
            first = 1;
            last = n - 2;
        }
        else if (ends == SplineParabolicEnds)
        {
            sup[0] = -1;
            sub[n - 1] = -1;
        }
        for (int i = first + 1; i <= last; i++)
        {
            double w = sub[i] / diag[i - 1];
            diag[i] -= w * sup[i - 1];
            rhs[i] -= w * rhs[i - 1];
        }
        m[last] = rhs[last] / diag[last];
        for (int i = last - 1; i >= first; i--)
        {
            m[i] = (rhs[i] - sup[i] * m[i + 1]) / diag[i];
        }
        if (first == 1)
        {
            m[0] = e0 * m[1] + e1 * m[2];
            m[n - 1] = f0 * m[n - 2] + f1 * m[n - 3];
        }
        return m;
    }

    /// <summary>The spline through (x, y) with second derivatives m, at t (the end pieces extend outside).</summary>
    internal static double SplineAt(double[] x, double[] y, double[] m, double t)
    {
        int n = x.Length, k = 0;
        while (k < n - 2 && t > x[k + 1])
        {
            k++;
        }
        double h = x[k + 1] - x[k], a = (x[k + 1] - t) / h, b = 1 - a;
        return a * y[k] + b * y[k + 1] + ((a * a * a - a) * m[k] + (b * b * b - b) * m[k + 1]) * h * h / 6;
    }

    /// <summary>The exponents of the terms of a polynomial in vars variables of total degree at most k.</summary>
    internal static List<int[]> PolynomialTerms(int vars, int k)
    {
        var terms = new List<int[]>();
        Action<int[], int, int> add = null;
        add = (e, v, left) =>
        {
            if (v == vars)
            {
                terms.Add((int[])e.Clone());
                return;
            }
            for (int p = 0; p <= left; p++)
            {
                e[v] = p;
                add(e, v + 1, left - p);
            }
        };
        add(new int[vars], 0, k);
        return terms.OrderBy(t => t.Sum()).ToList();
    }

    /// <summary>Least-squares coefficients of the polynomial terms through the rows of x (a column each variable).</summary>
    internal static double[] PolynomialFit(double[,] x, double[] y, List<int[]> terms)
    {
        var a = Matrix<double>.Build.Dense(y.Length, terms.Count, (i, t) =>
        {
            double p = 1;
            for (int v = 0; v < terms[t].Length; v++) p *= Math.Pow(x[i, v], terms[t][v]);
            return p;
        });
        return a.QR().Solve(Vector<double>.Build.DenseOfArray(y)).ToArray();
    }

    /// <summary>Locally weighted quadratic regression at t over the span nearest points (tricube weights).</summary>
    internal static double LoessAt(double[] x, double[] y, double span, double t)
    {
        int q = Math.Max(3, Math.Min(x.Length, (int)Math.Ceiling(span * x.Length)));
        int[] near = Enumerable.Range(0, x.Length).OrderBy(i => Math.Abs(x[i] - t)).Take(q).ToArray();
        double d = near.Max(i => Math.Abs(x[i] - t)) * 1.000001 + 1e-300;
        var a = Matrix<double>.Build.Dense(q, 3);
        var b = Vector<double>.Build.Dense(q);
        for (int r = 0; r < q; r++)
        {
            int i = near[r];
            double u = Math.Abs(x[i] - t) / d, w = Math.Sqrt(Math.Pow(1 - u * u * u, 3));
            a[r, 0] = w;
            a[r, 1] = w * (x[i] - t);
            a[r, 2] = w * (x[i] - t) * (x[i] - t);
            b[r] = w * y[i];
        }
        return a.QR().Solve(b)[0];
    }

    /// <summary>The B-spline basis functions of the given degree on the knot vector, at t.</summary>
    internal static double[] BSplineBasis(double[] knots, int degree, double t)
    {
        int count = knots.Length - degree - 1;
        double[] b = new double[knots.Length - 1];
        double last = knots[knots.Length - 1];
        for (int i = 0; i < b.Length; i++)
        {
            b[i] = (t >= knots[i] && t < knots[i + 1]) || (t >= last && knots[i] < last && knots[i + 1] == last) ? 1 : 0;
        }
        for (int p = 1; p <= degree; p++)
        {
            for (int i = 0; i < b.Length - p; i++)
            {
                double left = knots[i + p] == knots[i] ? 0 : (t - knots[i]) / (knots[i + p] - knots[i]) * b[i];
                double right = knots[i + p + 1] == knots[i + 1] ? 0 : (knots[i + p + 1] - t) / (knots[i + p + 1] - knots[i + 1]) * b[i + 1];
                b[i] = left + right;
            }
        }
        return b.Take(count).ToArray();
    }

    /// <summary>The clamped knot vector: the first and last knots repeated degree more times.</summary>
    internal static double[] ClampedKnots(double[] u, int degree)
    {
        return Enumerable.Repeat(u[0], degree).Concat(u).Concat(Enumerable.Repeat(u[u.Length - 1], degree)).ToArray();
    }

    /// <summary>
    /// The value at A_3 of the fit or spline that vs describes over the data (vx, vy): the spline
    /// kinds and loess take a scalar x, a regression in several variables a vector of them.
    /// </summary>
    internal static object interp(MatVal vs, MatVal vx, MatVal vy, object A_3)
    {
        double[] s = vs.real_column(0);
        if (s.Length < 3)
        {
            RaiseError("must be vector", 1);
        }
        int kind = (int)s[0];
        double[] coef = s.Skip(3).ToArray();
        if (kind == SplineRegression && vx.Cols > 1)
        {
            double[] point = RealVector(A_3, 4);
            if (point.Length != vx.Cols)
            {
                RaiseError("unequal vector dimensions", 4);
            }
            List<int[]> terms = PolynomialTerms(vx.Cols, (int)s[2]);
            double sum = 0;
            for (int t = 0; t < terms.Count; t++)
            {
                double p = coef[t];
                for (int v = 0; v < point.Length; v++) p *= Math.Pow(point[v], terms[t][v]);
                sum += p;
            }
            return new NumVal(sum);
        }
        double[] x = RealVector(vx, 2);
        double[] y = RealVector(vy, 3);
        if (x.Length != y.Length)
        {
            RaiseError("unequal vector dimensions", 3);
        }
        double at = RealArg(A_3, 4);
        switch (kind)
        {
            case SplineLinearEnds:
            case SplineParabolicEnds:
            case SplineCubicEnds:
                if (coef.Length != x.Length)
                {
                    RaiseError("unequal vector dimensions", 1);
                }
                return new NumVal(SplineAt(x, y, coef, at));
            case SplineRegression:
                {
                    double sum = 0;
                    for (int i = coef.Length - 1; i >= 0; i--) sum = sum * at + coef[i];
                    return new NumVal(sum);
                }
            case SplineLoess:
                return new NumVal(LoessAt(x, y, s[1], at));
            case SplineB:
                {
                    int degree = (int)s[1], knots = (int)s[2];
                    double[] basis = BSplineBasis(ClampedKnots(coef.Take(knots).ToArray(), degree), degree, at);
                    double sum = 0;
                    for (int i = 0; i < basis.Length; i++) sum += basis[i] * coef[knots + i];
                    return new NumVal(sum);
                }
        }
        RaiseError("must be vector", 1);
        return null;
    }

    /// <summary>
    /// Levenberg-Marquardt fit of the model to (x, y) from the guess, to the tolerance tol; the
    /// model gives its value and its derivatives by each parameter.
    /// </summary>
    internal static double[] MarquardtFit(double tol, double[] x, double[] y, double[] guess, Efi.genfit_delegate model)
    {
        int na = guess.Length;
        Func<Vector<double>, int, double[]> eval = (p, i) =>
        {
            double[] a = p.ToArray(), d = new double[na];
            double v;
            fixed (double* pa = a, pd = d)
            {
                model(x[i], pa, &v, pd, na);
            }
            double[] r = new double[na + 1];
            r[0] = v;
            d.CopyTo(r, 1);
            return r;
        };
        IObjectiveModel objective = ObjectiveFunction.NonlinearModel(
            (p, xs) => Vector<double>.Build.Dense(xs.Count, i => eval(p, i)[0]),
            (p, xs) => Matrix<double>.Build.Dense(xs.Count, na, (i, k) => eval(p, i)[k + 1]),
            Vector<double>.Build.DenseOfArray(x), Vector<double>.Build.DenseOfArray(y));
        double t = Math.Min(tol > 0 ? tol : 1e-3, 1e-3) * 1e-12;
        var result = new LevenbergMarquardtMinimizer(1e-3, 1e-15, t, t, 1000).FindMinimum(objective, Vector<double>.Build.DenseOfArray(guess));
        if (result.ReasonForExit == ExitCondition.ExceedIterations)
        {
            RaiseError("did not converge", ulong.MaxValue);
        }
        return result.MinimizingPoint.ToArray();
    }

    /// <summary>
    /// The complex root of f near *var by the secant method, to the relative tolerance dtol; the
    /// root is written to *var, which is returned.
    /// </summary>
    internal static Efi.aComplex* root_secant(Efi.EfiCallContext* cc, double dtol, Efi.delegate_cplx_to_cplx the_func, Efi.aComplex* var)
    {
        double* v = (double*)var;
        var z0 = new System.Numerics.Complex(v[0], v[1]);
        var z1 = z0 * (1 + 1e-4) + 1e-4;
        var f0 = the_func(z0);
        for (int i = 0; i < 200; i++)
        {
            var f1 = the_func(z1);
            if (f1 == f0)
            {
                break;
            }
            var z2 = z1 - f1 * (z1 - z0) / (f1 - f0);
            z0 = z1;
            f0 = f1;
            z1 = z2;
            if ((z1 - z0).Magnitude <= dtol * Math.Max(1.0, z1.Magnitude))
            {
                v[0] = z1.Real;
                v[1] = z1.Imaginary;
                return var;
            }
        }
        RaiseError("did not converge", ulong.MaxValue);
        return var;
    }
}
