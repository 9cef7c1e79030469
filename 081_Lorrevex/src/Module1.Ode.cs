using System;
using Lorrevex;
using Mpl.Run;
using EfiDiffEqNative;

/// <summary>
/// The managed half of the ODE solvers that the decompiled files call and do not hold: the argument
/// checks and conversions around the native kernels, which hand on to MathNet.Numerics (fixed-step
/// Runge-Kutta, Broyden's root finder) or to the EfiDiffEqNative stand-in (adaptive steppers, PDE
/// kernels). Argument positions in errors are the worksheet's.
/// </summary>
internal unsafe partial class Module1
{
    /// <summary>A real scalar, or an error at param.</summary>
    internal static double RealArg(object v, uint param)
    {
        double r;
        if (!TryGetReal(v, null, &r))
        {
            RaiseError("must be real", param);
        }
        return r;
    }

    /// <summary>A positive integer, or an error at param.</summary>
    internal static int CountArg(object v, uint param)
    {
        double r = RealArg(v, param);
        if (CheckIntegerValue(r) != 0)
        {
            RaiseError("must be integer", param);
        }
        if (r < 1)
        {
            RaiseError("must be positive", param);
        }
        return (int)Math.Floor(r + 0.1);
    }

    internal static Function FunctionArg(object v, uint param)
    {
        Function f = v as Function;
        if (f == null)
        {
            RaiseError("must be function", param);
        }
        return f;
    }

    /// <summary>A real scalar as a one-element vector, or the column of a real vector.</summary>
    internal static double[] VectorArg(object v, uint param)
    {
        NumVal num = null;
        Efi.Error.w test = default;
        if (TryGetNumber(v, ref test, ref num) && num.Data.ip == 0d)
        {
            return new[] { num.Data.rp };
        }
        MatVal m = null;
        if (!TryGetRealMatrix(v, ref m) || m.Cols != 1)
        {
            RaiseError("must be real vector", param);
        }
        return m.real_column(0);
    }

    internal static MatVal MatrixArg(object v, uint param)
    {
        Efi.Error.ab test = default;
        return RequireRealMatrix(v, param, "must be real matrix", ref test);
    }

    internal static double[,] ToArray(MatVal m)
    {
        double[,] a = new double[m.Rows, m.Cols];
        for (int i = 0; i < m.Rows; i++)
            for (int j = 0; j < m.Cols; j++)
                a[i, j] = m.m_rarr[m.m_offset + i + j * m.Anr];
        return a;
    }

    internal static MatVal ToMatVal(double[,] a)
    {
        int rows = a.GetLength(0), cols = a.GetLength(1);
        double[] data = new double[rows * cols];
        for (int i = 0; i < rows; i++)
            for (int j = 0; j < cols; j++)
                data[i + j * rows] = a[i, j];
        return new MatVal(data, null, rows, cols);
    }

    /// <summary>The real column a worksheet function returned, of n values.</summary>
    internal static double[] ValueVector(object v, int n)
    {
        NumVal num = v as NumVal;
        if (num != null && n == 1 && num.Data.ip == 0d)
        {
            return new[] { num.Data.rp };
        }
        MatVal m = v as MatVal;
        if (m == null || !m.IsRealMatrix || m.Rows != n || m.Cols != 1)
        {
            RaiseError("function value mismatch", ulong.MaxValue);
        }
        return m.real_column(0);
    }

    /// <summary>The derivative function D(x, y) as the kernels call it (y a vector of n).</summary>
    internal static Derivs DerivsOf(Function f, int n, Dim xdim, Dim ydim)
    {
        DiffEqDelegate d = DiffEqFunc.Delegate_dim(f, n, xdim, ydim);
        return (x, y) =>
        {
            fixed (double* p = y)
            {
                return ValueVector(d(x, p), n);
            }
        };
    }

    /// <summary>J(x, y): n rows, column 0 the derivative by x, then the Jacobian.</summary>
    internal static Jacobian JacobianOf(Function f, int n, Dim xdim, Dim ydim)
    {
        if (f == null)
        {
            return null;
        }
        DiffEqDelegate d = DiffEqFunc.Delegate_dim(f, n, xdim, ydim);
        return (x, y) =>
        {
            object v;
            fixed (double* p = y)
            {
                v = d(x, p);
            }
            MatVal m = v as MatVal;
            if (m == null || !m.IsRealMatrix || m.Rows != n || m.Cols != n + 1)
            {
                RaiseError("function value mismatch", ulong.MaxValue);
            }
            return ToArray(m);
        };
    }

    /// <summary>
    /// The shared walk of the initial-value solvers: checks init (1), x1 (2), x2 (3), the
    /// derivative function (dpos) and the Jacobian function (jpos, when given); solve gets the
    /// derivatives, the Jacobian (or null), the initial values and the range, and returns the table
    /// (x, then y). The table gets the unit of x in its first column and the units of y after it.
    /// </summary>
    internal static MatVal SolveOde(object init, object x1, object x2, object D, uint dpos, object J, uint jpos,
        Func<Derivs, Jacobian, double[], double, double, double[,]> solve)
    {
        double[] y0 = VectorArg(init, 1);
        double a = RealArg(x1, 2);
        double b = RealArg(x2, 3);
        Function f = FunctionArg(D, dpos);
        Function jf = J == null ? null : FunctionArg(J, jpos);
        DiffEqBase dims = new DiffEqBase(f, jf, null, null, null, null);
        MatDim units = init is MatVal m ? dims.CheckDimensions((NumVal)x1, (NumVal)x2, m) : dims.CheckDimensions((NumVal)x1, (NumVal)x2, (NumVal)init);
        Dim xdim = ((DimVal)x1).m_dim;
        Dim ydim = init is MatVal mv ? (mv.UniformDimension ?? Dim.identity) : ((DimVal)init).m_dim;
        double[,] table = Kernel(() => solve(DerivsOf(f, y0.Length, xdim, ydim), JacobianOf(jf, y0.Length, xdim, ydim), y0, a, b));
        return ToMatVal(table).ApplyDimension(units);
    }

    /// <summary>Runs a kernel; its numerical failures become worksheet errors.</summary>
    internal static T Kernel<T>(Func<T> run)
    {
        try
        {
            return run();
        }
        catch (ArithmeticException e)
        {
            RaiseError(e.Message, ulong.MaxValue);
            return default(T);
        }
    }

    /// <summary>The tolerance of a solve: a scalar spec, else the default.</summary>
    internal static double Tolerance(object spec, double dflt)
    {
        NumVal num = spec as NumVal;
        return num != null && num.Data.rp > 0 ? num.Data.rp : dflt;
    }

    /// <summary>y' = M^-1 f when a mass matrix is given.</summary>
    internal static Derivs WithMass(Derivs f, MatVal mass)
    {
        if (mass == null)
        {
            return f;
        }
        Lu lu = Kernel(() => new Lu(ToArray(mass)));
        return (x, y) =>
        {
            double[] d = f(x, y);
            lu.Solve(d);
            return d;
        };
    }

    /// <summary>
    /// Radau IIA's place: a stiff solve of D (Jacobian J or differences), with an optional square
    /// mass matrix and a tolerance or band spec, at npoints + 1 points.
    /// </summary>
    internal static object radau5J(object uu, object A_0, object A_1, object A_2, Function derivs_func, Function jfunc, object jacobian, object derivs)
    {
        int n = CountArg(A_2, 4);
        MatVal mass = jacobian == null ? null : MatrixArg(jacobian, 7);
        if (mass != null && mass.Rows != mass.Cols)
        {
            RaiseError("must be square", 7);
        }
        double eps = Tolerance(derivs, 1e-5);
        return SolveOde(uu, A_0, A_1, derivs_func, 5, jfunc, 6,
            (f, j, y0, a, b) => Ode.Table(WithMass(f, mass), mass == null ? j : null, y0, a, b, n, eps, Stepper.Rosenbrock));
    }

    /// <summary>
    /// The ODEPACK solvers: Adams for non-stiff systems (an embedded Runge-Kutta here), BDF and the
    /// automatic switch for stiff ones (a Rosenbrock method here). spec is the tolerance, or a band
    /// [ml, mu] (the Jacobian is taken full here).
    /// </summary>
    internal static object odepack(object uu, object A_0, object A_1, object A_2, Function A_3, Function jfunc, object spec, ODEPACK_ALGO algo)
    {
        int n = CountArg(A_2, 4);
        double eps = Tolerance(spec, 1e-5);
        Stepper stepper = algo == ODEPACK_ALGO.LSODE_ADAMS ? Stepper.CashKarp : Stepper.Rosenbrock;
        return SolveOde(uu, A_0, A_1, A_3, 5, jfunc, 6, (f, j, y0, a, b) => Ode.Table(f, j, y0, a, b, n, eps, stepper));
    }

    /// <summary>
    /// Linearly implicit systems A(x, y) y' = G(x, y): init (1), initial derivatives (2), x1, x2,
    /// npoints, G, A, the Jacobian of G (or null) and a tolerance.
    /// </summary>
    internal static object odepackmj(object A_0, object A_1, object A_2, object A_3, object A_4, Function A_5, Function A_6, Function A_7, object A_8)
    {
        int n = CountArg(A_4, 5);
        double[] y0 = VectorArg(A_0, 1);
        if (VectorArg(A_1, 2).Length != y0.Length)
        {
            RaiseError("unequal vector dimensions", 2);
        }
        Function g = FunctionArg(A_5, 6);
        Function am = FunctionArg(A_6, 7);
        double eps = Tolerance(A_8, 1e-5);
        int size = y0.Length;
        DiffEqDelegate ad = DiffEqFunc.Delegate(am, size);
        return SolveOde(A_0, A_2, A_3, g, 6, A_7, 8, (f, j, init, a, b) => Ode.Table((x, y) =>
        {
            object v;
            fixed (double* p = y)
            {
                v = ad(x, p);
            }
            MatVal m = v as MatVal;
            if (m == null || !m.IsRealMatrix || m.Rows != size || m.Cols != size)
            {
                RaiseError("function value mismatch", 7);
            }
            double[] d = f(x, y);
            new Lu(ToArray(m)).Solve(d);
            return d;
        }, null, init, a, b, n, eps, Stepper.Rosenbrock));
    }

    /// <summary>
    /// A linear system in state-space form, y' = A(t) y + B(t) u(t): A, B and u are functions of
    /// t; B and u go together. The solution at npoints + 1 points, to the tolerance uu.
    /// </summary>
    internal static object statespace(double uu, object A_0, object A_1, object A_2, object tt, Function dfdt_func, Function jacobian_func, Function cond_func, ODEPACK_ALGO algo)
    {
        int n = CountArg(tt, 4);
        int size = VectorArg(A_0, 1).Length;
        NumVal t = new NumVal();
        Func<Function, uint, int, int, double[,]> matrix = (fn, param, rows, cols) =>
        {
            MatVal m = fn.Call(t) as MatVal;
            if (m == null || !m.IsRealMatrix || m.Rows != rows || (cols >= 0 && m.Cols != cols))
            {
                RaiseError("function value mismatch", param);
            }
            return ToArray(m);
        };
        Function system = DelegateFunction.make(new F<object, object, object>((x, y) =>
        {
            t.Data.rp = ((NumVal)x).Data.rp;
            double[] state = ((MatVal)y).real_column(0);
            double[,] a = matrix(dfdt_func, 5, size, size);
            double[] d = new double[size];
            for (int i = 0; i < size; i++)
                for (int k = 0; k < size; k++)
                    d[i] += a[i, k] * state[k];
            if (jacobian_func != null)
            {
                double[,] b = matrix(jacobian_func, 6, size, -1);
                double[,] u = matrix(cond_func, 7, b.GetLength(1), 1);
                for (int i = 0; i < size; i++)
                    for (int k = 0; k < b.GetLength(1); k++)
                        d[i] += b[i, k] * u[k, 0];
            }
            return new MatVal(d);
        }), 2);
        Stepper stepper = algo == ODEPACK_ALGO.LSODE_ADAMS ? Stepper.CashKarp : Stepper.Rosenbrock;
        return SolveOde(A_0, A_1, A_2, system, 5, null, 0, (f, j, y0, a, b) => Ode.Table(f, null, y0, a, b, n, uu, stepper));
    }
}
