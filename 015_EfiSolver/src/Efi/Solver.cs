// Efi.Solver: the solve-block solver that EfiSolver.values (Find, Minerr, Minimize, Maximize and
// solve) hands its problems to. No part of the tree holds it; it is written from those callers and
// from the solver's evaluator half in 016_d (ModelEvaluator, Module1.ValidateInitialGuess/
// ValidateObjValue/CheckSolverStatus): guesses are scalars or matrices of scalars, each constraint
// is called with the unknowns as its arguments and returns a scalar or a matrix whose elements
// must be 0 ('E'), at most 0 ('L') or at least 0 ('G'), complex guesses or constraint values split
// into real and imaginary parts, and failures raise the slv... errors. The numbers are worked by a
// Levenberg-Marquardt least-squares iteration (Find, Minerr) and by Math.NET's BFGS minimizer on an
// augmented Lagrangian (Minimize, Maximize).
using System;
using System.Collections.Generic;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Optimization;
using Lorrevex;
using Mpl.Run;

namespace Efi
{
    public struct Solver
    {
        /// <summary>
        /// Solves one solve block and returns { solution, merit }: the solution is the value of the
        /// single unknown, or an array of the unknowns' values in guess order; the merit is the
        /// objective's value (Minimize, Maximize) or the norm of the remaining constraint errors
        /// (Find, Minerr).
        /// algorithm, option1 and option2 (the algorithm chosen in the worksheet and its options),
        /// text, fn and data are handed on by the callers; this solver uses one method for every
        /// algorithm and does not read them.
        /// </summary>
        /// <param name="tol">TOL: the iteration stops when successive approximations differ by less.</param>
        /// <param name="ctol">CTOL: how far a constraint may miss and still count as met.</param>
        /// <param name="minerr">Nonzero for Minerr: the closest point is returned even when the
        /// constraints are not met.</param>
        /// <param name="objective">null, the objective function, or an array of one to three
        /// entries whose first is the objective.</param>
        /// <param name="progress">Called with the number of each outer iteration.</param>
        /// <param name="maximize">Nonzero to maximize the objective instead of minimizing it.</param>
        public static object Solve(int algorithm, double tol, double ctol, int minerr, object objective,
            int nguess, object guesses, int nconstraints, object constraints, object[] senses,
            string text, Function fn, Function progress, int maximize, object data,
            int option1, int option2)
        {
            object[] guess = ValidateInitialGuess(nguess, guesses);
            Function objf = null;
            if (objective != null)
            {
                object[] obj = ValidateObjValue(objective);
                objf = ((DimVal)obj[0]).asFunction("must be function", 0);
            }
            Function[] cons = new Function[nconstraints];
            Array cs = (Array)constraints;
            for (int i = 0; i < nconstraints; i++)
                cons[i] = ((DimVal)cs.GetValue(i)).asFunction("must be function", 0);

            Problem p = new Problem(guess, cons, senses);
            double[] x;
            double merit;
            if (objf == null)
            {
                if (progress != null) progress.Call_1<object, int>(0);
                x = p.LeastSquares(p.Start, tol, ctol);
                merit = p.ErrorNorm(x);
                if (minerr == 0 && !p.Feasible(x, ctol))
                    AppException.Raise("slvNoSoln", uint.MaxValue);
            }
            else
            {
                x = p.Minimize(objf, maximize != 0 ? -1.0 : 1.0, tol, ctol, progress);
                merit = p.Objective(objf, x);
            }
            object[] values = p.Unpack(x);
            object solution = values.Length == 1 ? values[0] : values;
            return new object[] { solution, new NumVal(merit) };
        }

        /// <summary>
        /// An array guess must have one entry per unknown; any other value is the single unknown.
        /// </summary>
        static object[] ValidateInitialGuess(int count, object value)
        {
            object[] values = value as object[];
            if (values == null)
                return new object[] { value };
            if (values.Length != count)
                AppException.Raise("slvBadIguess", uint.MaxValue);
            return values;
        }

        /// <summary>An array objective holds one to three entries; any other value is the objective.</summary>
        static object[] ValidateObjValue(object value)
        {
            object[] values = value as object[];
            if (values == null)
                return new object[] { value };
            if (values.Length < 1 || values.Length > 3)
                AppException.Raise("slvBadObjValue", uint.MaxValue);
            return values;
        }

        /// <summary>
        /// The unknowns packed into one vector of reals, and the constraints' outputs with their
        /// senses; complex mode gives each value a real and an imaginary slot.
        /// </summary>
        sealed class Problem
        {
            readonly object[] m_guess;
            readonly Function[] m_cons;
            readonly char[] m_senses;
            readonly bool m_complex;
            public readonly double[] Start;

            public Problem(object[] guess, Function[] cons, object[] senses)
            {
                m_guess = guess;
                m_cons = cons;
                int nvars = 0;
                foreach (object g in guess)
                {
                    MatVal m = g as MatVal;
                    if (m != null ? !m.IsScalarMatrix : !(g is NumVal))
                        AppException.Raise("slvBadIguess", uint.MaxValue);
                    nvars += m != null ? m.Rows * m.Cols : 1;
                }
                if (nvars == 0)
                    AppException.Raise("slvNeedGuessValues", uint.MaxValue);

                List<NumVal> start = new List<NumVal>();
                foreach (object g in guess)
                    start.AddRange(Elements(g));
                object[] initial = new object[cons.Length];
                List<NumVal> outputs = new List<NumVal>();
                for (int i = 0; i < cons.Length; i++)
                {
                    initial[i] = Apply(cons[i], guess);
                    if (!(initial[i] is NumVal || initial[i] is MatVal))
                        AppException.Raise("illegal constraint result", uint.MaxValue);
                    outputs.AddRange(Elements(initial[i]));
                }
                m_complex = start.Exists(n => n.Imag != 0) || outputs.Exists(n => n.Imag != 0);
                Start = Pack(start);

                List<char> s = new List<char>();
                for (int i = 0; i < cons.Length; i++)
                {
                    string sense = senses[i] is DimVal ? ((DimVal)senses[i]).IsString : null;
                    if (sense != "E" && sense != "L" && sense != "G")
                        AppException.Raise("slvIllegalConstraint", uint.MaxValue);
                    int n = Elements(initial[i]).Count * (m_complex ? 2 : 1);
                    for (int j = 0; j < n; j++)
                        s.Add(sense[0]);
                }
                m_senses = s.ToArray();
            }

            static List<NumVal> Elements(object v)
            {
                List<NumVal> r = new List<NumVal>();
                MatVal m = v as MatVal;
                if (m == null)
                    r.Add((NumVal)v);
                else
                    for (int i = 0; i < m.Rows * m.Cols; i++)
                    {
                        NumVal e = m.GetLinear(i) as NumVal;
                        if (e == null)
                            AppException.Raise("illegal constraint result", uint.MaxValue);
                        r.Add(e);
                    }
                return r;
            }

            double[] Pack(List<NumVal> values)
            {
                double[] r = new double[values.Count * (m_complex ? 2 : 1)];
                for (int i = 0; i < values.Count; i++)
                {
                    if (m_complex) { r[2 * i] = values[i].Real; r[2 * i + 1] = values[i].Imag; }
                    else r[i] = values[i].Real;
                }
                return r;
            }

            /// <summary>The unknowns at x, each in the shape and unit of its guess.</summary>
            public object[] Unpack(double[] x)
            {
                object[] r = new object[m_guess.Length];
                int k = 0;
                for (int i = 0; i < m_guess.Length; i++)
                {
                    MatVal m = m_guess[i] as MatVal;
                    if (m == null)
                    {
                        r[i] = Number(x, ref k, ((NumVal)m_guess[i]).m_dim);
                        continue;
                    }
                    MatVal v = new MatVal(m.Rows, m.Cols, m_complex);
                    for (int j = 0; j < m.Rows * m.Cols; j++)
                        v.SetLinear(j, Number(x, ref k, ((NumVal)m.GetLinear(j)).m_dim));
                    r[i] = v;
                }
                return r;
            }

            NumVal Number(double[] x, ref int k, Dim d)
            {
                double re = x[k++];
                double im = m_complex ? x[k++] : 0.0;
                return new NumVal(re, im, d);
            }

            /// <summary>A one-argument function takes a single unknown as itself; more go as separate arguments.</summary>
            static object Apply(Function f, object[] args)
            {
                if (args.Length == 1)
                    return f.Call(args[0]);
                // A function of one argument (the trivial constraint) takes the unknowns as one tuple.
                return f.IsFunctionN(args.Length) == null && f.Purity == 1 ? f.Call((object)args) : f.Call(args);
            }

            /// <summary>The constraints' outputs at x, packed; null where a constraint cannot be evaluated.</summary>
            double[] Outputs(double[] x)
            {
                object[] args = Unpack(x);
                List<NumVal> outputs = new List<NumVal>();
                try
                {
                    foreach (Function c in m_cons)
                        outputs.AddRange(Elements(Apply(c, args)));
                }
                catch (Exception e)
                {
                    if (AppException.asAppException(e) is AbortRequestedException)
                        throw;
                    return null;
                }
                double[] r = Pack(outputs);
                return r.Length == m_senses.Length ? r : null;
            }

            /// <summary>
            /// The constraint errors at x: the value of an 'E' output, the part of an 'L' output
            /// above 0 and of a 'G' output below 0; null where a constraint cannot be evaluated.
            /// </summary>
            public double[] Errors(double[] x)
            {
                double[] r = Outputs(x);
                if (r == null)
                    return null;
                for (int i = 0; i < r.Length; i++)
                {
                    if (m_senses[i] == 'L') r[i] = Math.Max(r[i], 0.0);
                    else if (m_senses[i] == 'G') r[i] = Math.Min(r[i], 0.0);
                }
                return r;
            }

            public double ErrorNorm(double[] x)
            {
                double[] r = Errors(x);
                return r == null ? double.PositiveInfinity : Vector<double>.Build.DenseOfArray(r).L2Norm();
            }

            public bool Feasible(double[] x, double ctol)
            {
                double[] r = Errors(x);
                if (r == null) return false;
                foreach (double e in r)
                    if (!(Math.Abs(e) <= ctol)) return false;
                return true;
            }

            public double Objective(Function f, double[] x)
            {
                object v = Apply(f, Unpack(x));
                NumVal n = v as NumVal;
                if (n == null)
                    AppException.Raise("must be scalar", uint.MaxValue);
                return n.asReal("must be real", uint.MaxValue);
            }

            /// <summary>
            /// Levenberg-Marquardt on the constraint errors from x0, with a forward-difference
            /// Jacobian; stops when a step moves x by less than tol (relative) with the errors within
            /// ctol, the errors vanish or no step lowers them.
            /// </summary>
            public double[] LeastSquares(double[] x0, double tol, double ctol)
            {
                int n = x0.Length;
                Vector<double> x = Vector<double>.Build.DenseOfArray(x0);
                double[] r0 = Errors(x0);
                if (r0 == null)
                    r0 = ErrorsOrThrow(x0);
                Vector<double> r = Vector<double>.Build.DenseOfArray(r0);
                double cost = r.DotProduct(r);
                double mu = -1;
                for (int iter = 0; iter < 100 * (n + 1) && cost > 0; iter++)
                {
                    Matrix<double> J = Matrix<double>.Build.Dense(r.Count, n);
                    for (int j = 0; j < n; j++)
                    {
                        double h = 1.4901161193847656e-8 * Math.Max(1.0, Math.Abs(x[j]));
                        double[] xh = x.ToArray();
                        xh[j] += h;
                        double[] rh = Errors(xh);
                        if (rh == null) { xh[j] = x[j] - h; rh = Errors(xh); h = -h; }
                        if (rh == null) continue;
                        for (int i = 0; i < r.Count; i++)
                            J[i, j] = (rh[i] - r[i]) / h;
                    }
                    Matrix<double> JtJ = J.TransposeThisAndMultiply(J);
                    Vector<double> g = J.TransposeThisAndMultiply(r);
                    if (g.InfinityNorm() == 0)
                        break;
                    if (mu < 0)
                        mu = 1e-3 * Math.Max(1.0, JtJ.Diagonal().AbsoluteMaximum());
                    bool moved = false;
                    while (mu < 1e30)
                    {
                        Matrix<double> A = JtJ + Matrix<double>.Build.DenseIdentity(n) * mu;
                        Vector<double> step = A.Solve(-g);
                        Vector<double> xn = x + step;
                        double[] rn = Errors(xn.ToArray());
                        double costn = rn == null ? double.PositiveInfinity : Dot(rn);
                        if (costn < cost)
                        {
                            x = xn;
                            r = Vector<double>.Build.DenseOfArray(rn);
                            cost = costn;
                            mu = Math.Max(mu / 3, 1e-300);
                            moved = step.L2Norm() > tol * (x.L2Norm() + tol) || r.InfinityNorm() > ctol;
                            break;
                        }
                        mu *= 4;
                    }
                    if (!moved)
                        break;
                }
                return x.ToArray();
            }

            double[] ErrorsOrThrow(double[] x)
            {
                // Evaluated again outside the catch, so the constraint's own error reaches the user.
                object[] args = Unpack(x);
                foreach (Function c in m_cons)
                    Elements(Apply(c, args));
                AppException.Raise("illegal constraint result", uint.MaxValue);
                return null;
            }

            static double Dot(double[] v)
            {
                double s = 0;
                foreach (double e in v) s += e * e;
                return s;
            }

            /// <summary>
            /// Minimizes sign * f(x) under the constraints by the method of multipliers: BFGS on the
            /// augmented Lagrangian, then a multiplier update, until the constraints are met to
            /// ctol and x settles; the penalty weight grows tenfold while the errors do not shrink.
            /// </summary>
            public double[] Minimize(Function f, double sign, double tol, double ctol, Function progress)
            {
                double[] x = (double[])Start.Clone();
                Objective(f, x);
                if (Errors(x) == null)
                    ErrorsOrThrow(x);
                double[] lambda = new double[m_senses.Length];
                double weight = 10.0, violation = double.PositiveInfinity;
                for (int outer = 0; outer < 100; outer++)
                {
                    if (progress != null) progress.Call_1<object, int>(outer);
                    double w = weight;
                    Vector<double> best = Vector<double>.Build.DenseOfArray(x);
                    double bestValue = Lagrangian(f, sign, lambda, w, x);
                    Func<Vector<double>, double> F = v =>
                    {
                        double value = Lagrangian(f, sign, lambda, w, v.ToArray());
                        if (value < bestValue) { bestValue = value; best = v.Clone(); }
                        return value;
                    };
                    Func<Vector<double>, Vector<double>> grad = v =>
                    {
                        Vector<double> gr = Vector<double>.Build.Dense(v.Count);
                        for (int j = 0; j < v.Count; j++)
                        {
                            double h = 6.0554544523933395e-6 * Math.Max(1.0, Math.Abs(v[j]));
                            Vector<double> a = v.Clone(), b = v.Clone();
                            a[j] += h; b[j] -= h;
                            gr[j] = (F(a) - F(b)) / (2 * h);
                        }
                        return gr;
                    };
                    try
                    {
                        new BfgsMinimizer(1e-12, tol, 1e-15, 1000)
                            .FindMinimum(ObjectiveFunction.Gradient(F, grad), best.Clone());
                    }
                    catch (OptimizationException)
                    {
                        // No further progress from here: the best point evaluated so far stands.
                    }
                    if (bestValue < -1e300)
                        AppException.Raise("slvObjUnbounded", uint.MaxValue);
                    double[] xn = best.ToArray();
                    double moved = (best - Vector<double>.Build.DenseOfArray(x)).InfinityNorm();
                    x = xn;
                    double[] c = Outputs(x);
                    double[] e = Errors(x);
                    double v2 = Vector<double>.Build.DenseOfArray(e).InfinityNorm();
                    if (v2 <= ctol && moved <= tol * (1 + best.InfinityNorm()))
                        return x;
                    for (int i = 0; i < c.Length; i++)
                        lambda[i] = m_senses[i] == 'E' ? lambda[i] + w * c[i]
                            : Math.Max(0.0, lambda[i] + w * (m_senses[i] == 'L' ? c[i] : -c[i]));
                    if (v2 > violation / 4)
                        weight = Math.Min(weight * 10, 1e12);
                    violation = Math.Min(violation, v2);
                }
                if (!Feasible(x, ctol))
                    AppException.Raise("slvNoSoln", uint.MaxValue);
                return x;
            }

            /// <summary>
            /// sign * f(x) plus, for each output c, lambda c + w/2 c^2 when it must be 0, and
            /// (max(0, lambda + w s)^2 - lambda^2) / 2w when s (c for 'L', -c for 'G') must be at
            /// most 0; infinite where f or a constraint cannot be evaluated.
            /// </summary>
            double Lagrangian(Function f, double sign, double[] lambda, double w, double[] x)
            {
                double[] c = Outputs(x);
                if (c == null)
                    return double.PositiveInfinity;
                double value;
                try
                {
                    value = sign * Objective(f, x);
                }
                catch (Exception e)
                {
                    if (AppException.asAppException(e) is AbortRequestedException)
                        throw;
                    return double.PositiveInfinity;
                }
                if (double.IsNaN(value))
                    return double.PositiveInfinity;
                for (int i = 0; i < c.Length; i++)
                {
                    if (m_senses[i] == 'E')
                        value += lambda[i] * c[i] + w / 2 * c[i] * c[i];
                    else
                    {
                        double t = Math.Max(0.0, lambda[i] + w * (m_senses[i] == 'L' ? c[i] : -c[i]));
                        value += (t * t - lambda[i] * lambda[i]) / (2 * w);
                    }
                }
                return value;
            }
        }
    }
}
