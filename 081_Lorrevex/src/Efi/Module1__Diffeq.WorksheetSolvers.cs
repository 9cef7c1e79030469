using System;
using Lorrevex;
using Mpl.Run;
using EfiDiffEqNative;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.OdeSolvers;
using MathNet.Numerics.RootFinding;

namespace Efi
{
    /// <summary>
    /// The worksheet ODE, boundary-value and PDE functions that the function table binds and no file
    /// holds. Each checks its arguments (positions as on the worksheet) and hands the work to
    /// Module1's solver half: the capitalised forms give npoints + 1 evenly spaced rows and take the
    /// tolerance first (the worksheet's TOL), the lower-case forms keep the adaptive steps (at most
    /// kmax rows, at least save apart) to the accuracy acc.
    /// </summary>
    public partial struct DiffEq
    {
        public static object rkfixed(object y, object x1, object x2, object npoints, Function D)
        {
            int n = Module1.CountArg(npoints, 4);
            return Module1.SolveOde(y, x1, x2, D, 5, null, 0, (f, j, y0, a, b) =>
            {
                Vector<double>[] steps = RungeKutta.FourthOrder(Vector<double>.Build.DenseOfArray(y0), a, b, n + 1,
                    (x, v) => Vector<double>.Build.DenseOfArray(f(x, v.ToArray())));
                double[,] table = new double[n + 1, y0.Length + 1];
                for (int k = 0; k <= n; k++)
                {
                    table[k, 0] = a + (b - a) * k / n;
                    for (int i = 0; i < y0.Length; i++) table[k, i + 1] = steps[k][i];
                }
                return table;
            });
        }

        public static object Rkadapt(double tol, object y, object x1, object x2, object npoints, Function D)
        {
            return Table(tol, y, x1, x2, npoints, D, null, Stepper.CashKarp);
        }

        public static object rkadapt(object y, object x1, object x2, object acc, Function D, object kmax, object save)
        {
            return Saved(y, x1, x2, acc, D, 5, null, kmax, save, 6, Stepper.CashKarp);
        }

        public static object Bulstoer(double tol, object y, object x1, object x2, object npoints, Function D)
        {
            return Table(tol, y, x1, x2, npoints, D, null, Stepper.BulirschStoer);
        }

        public static object bulstoer(object y, object x1, object x2, object acc, Function D, object kmax, object save)
        {
            return Saved(y, x1, x2, acc, D, 5, null, kmax, save, 6, Stepper.BulirschStoer);
        }

        public static object Stiffb(double tol, object y, object x1, object x2, object npoints, Function D, Function J)
        {
            return Table(tol, y, x1, x2, npoints, D, Module1.FunctionArg(J, 6), Stepper.Rosenbrock);
        }

        public static object stiffb(object y, object x1, object x2, object acc, Function D, Function J, object kmax, object save)
        {
            return Saved(y, x1, x2, acc, D, 5, Module1.FunctionArg(J, 6), kmax, save, 7, Stepper.Rosenbrock);
        }

        public static object Stiffr(double tol, object y, object x1, object x2, object npoints, Function D, Function J)
        {
            return Table(tol, y, x1, x2, npoints, D, Module1.FunctionArg(J, 6), Stepper.Rosenbrock);
        }

        public static object stiffr(object y, object x1, object x2, object acc, Function D, Function J, object kmax, object save)
        {
            return Saved(y, x1, x2, acc, D, 5, Module1.FunctionArg(J, 6), kmax, save, 7, Stepper.Rosenbrock);
        }

        public static object Radau(double tol, object y, object x1, object x2, object npoints, Function D)
        {
            return Module1.radau5J(y, x1, x2, npoints, D, null, null, new NumVal(tol));
        }

        public static object radau(object y, object x1, object x2, object acc, Function D, object kmax, object save)
        {
            return Saved(y, x1, x2, acc, D, 5, null, kmax, save, 6, Stepper.Rosenbrock);
        }

        /// <summary>The solve block's Radau: the tolerance first, then Radau's arguments.</summary>
        public static object radau5_SB(object tol, object init, object x1, object x2, object npoints, Function D, object J, object M)
        {
            return radau5(init, x1, x2, npoints, D, J, M, tol);
        }

        static object Table(double tol, object y, object x1, object x2, object npoints, Function D, Function J, Stepper stepper)
        {
            int n = Module1.CountArg(npoints, 4);
            return Module1.SolveOde(y, x1, x2, D, 5, J, 6, (f, j, y0, a, b) => Ode.Table(f, j, y0, a, b, n, tol, stepper));
        }

        static object Saved(object y, object x1, object x2, object acc, Function D, uint dpos, Function J, object kmax, object save, uint kpos, Stepper stepper)
        {
            double eps = Module1.RealArg(acc, 4);
            if (eps <= 0)
            {
                Module1.RaiseError("must be positive", 4);
            }
            int k = Module1.CountArg(kmax, kpos);
            double dx = Module1.RealArg(save, kpos + 1);
            return Module1.SolveOde(y, x1, x2, D, dpos, J, 6, (f, j, y0, a, b) => Ode.Saved(f, j, y0, a, b, eps, stepper, k, dx));
        }

        /// <summary>
        /// Solves a u[j+1,l] + b u[j-1,l] + c u[j,l+1] + d u[j,l-1] + e u[j,l] = f over the interior
        /// of u by over-relaxation (rjac: spectral radius of the Jacobi iteration); u's border holds
        /// the boundary values.
        /// </summary>
        public static object relax(object a, object b, object c, object d, object e, object f, object u, object rjac)
        {
            object[] args = { a, b, c, d, e, f, u };
            double[][,] m = new double[7][,];
            for (int i = 0; i < 7; i++)
            {
                MatVal mat = Module1.MatrixArg(args[i], (uint)(i + 1));
                if (i > 0 && (mat.Rows != m[0].GetLength(0) || mat.Cols != m[0].GetLength(1)))
                {
                    Module1.RaiseError("unequal matrix dimensions", (uint)(i + 1));
                }
                m[i] = Module1.ToArray(mat);
            }
            double r = Module1.RealArg(rjac, 8);
            if (r <= 0 || r >= 1)
            {
                Module1.RaiseError("must be between 0 and 1", 8);
            }
            Module1.Kernel(() => { Pde.Relax(m[0], m[1], m[2], m[3], m[4], m[5], m[6], r); return 0; });
            return Module1.ToMatVal(m[6]);
        }

        /// <summary>
        /// Poisson's equation u_xx + u_yy = M on the unit square, u = 0 on its border, M of
        /// 2^k + 1 rows and columns: ncycle V-cycles on each level of a full multigrid.
        /// </summary>
        public static object multigrid(object M, object ncycle)
        {
            MatVal m = Module1.MatrixArg(M, 1);
            int size = m.Rows;
            if (m.Cols != size || size < 3 || ((size - 1) & (size - 2)) != 0)
            {
                Module1.RaiseError("must be square", 1);
            }
            int cycles = Module1.CountArg(ncycle, 2);
            return Module1.ToMatVal(Pde.Multigrid(Module1.ToArray(m), cycles));
        }

        /// <summary>
        /// Shooting: the initial values v missing at x1 for which score(x2, y(x2)) is zero, where
        /// load(x1, v) gives y(x1) and D(x, y) the derivatives.
        /// </summary>
        public static object sbval(object v, object x1, object x2, Function D, Function load, Function score)
        {
            double[] guess = Module1.VectorArg(v, 1);
            double a = Module1.RealArg(x1, 2);
            double b = Module1.RealArg(x2, 3);
            Function f = Module1.FunctionArg(D, 4);
            Function ld = Module1.FunctionArg(load, 5);
            Function sc = Module1.FunctionArg(score, 6);
            double[] solution = Module1.Kernel(() => Broyden.FindRoot(w =>
            {
                double[] y = Shoot(f, ld, a, w, b);
                return Module1.ValueVector(sc.Call(new NumVal(b), new MatVal(y)), w.Length);
            }, guess, 1e-8, 100));
            return new MatVal(solution).ApplyDimension(MatDim.make(v as MatVal ?? MatVal.Singleton((NumVal)v)));
        }

        /// <summary>
        /// Shooting to a fitting point xf from both ends: the values v1 missing at x1 (returned) and
        /// v2 missing at x2 for which score(xf, y) from the left equals score(xf, y) from the right.
        /// </summary>
        public static object bvalfit(object v1, object v2, object x1, object x2, object xf, Function D, Function load1, Function load2, Function score)
        {
            double[] g1 = Module1.VectorArg(v1, 1);
            double[] g2 = Module1.VectorArg(v2, 2);
            double a = Module1.RealArg(x1, 3);
            double b = Module1.RealArg(x2, 4);
            double c = Module1.RealArg(xf, 5);
            Function f = Module1.FunctionArg(D, 6);
            Function l1 = Module1.FunctionArg(load1, 7);
            Function l2 = Module1.FunctionArg(load2, 8);
            Function sc = Module1.FunctionArg(score, 9);
            double[] guess = new double[g1.Length + g2.Length];
            g1.CopyTo(guess, 0);
            g2.CopyTo(guess, g1.Length);
            double[] solution = Module1.Kernel(() => Broyden.FindRoot(w =>
            {
                double[] left = Shoot(f, l1, a, Part(w, 0, g1.Length), c);
                double[] right = Shoot(f, l2, b, Part(w, g1.Length, g2.Length), c);
                double[] sl = Module1.ValueVector(sc.Call(new NumVal(c), new MatVal(left)), w.Length);
                double[] sr = Module1.ValueVector(sc.Call(new NumVal(c), new MatVal(right)), w.Length);
                for (int i = 0; i < sl.Length; i++) sl[i] -= sr[i];
                return sl;
            }, guess, 1e-8, 100));
            return new MatVal(Part(solution, 0, g1.Length));
        }

        /// <summary>
        /// numol with its optional last argument first: the spatial approximation code (0 to 3;
        /// central differences are what this build computes).
        /// </summary>
        public static object numol_alt(object approx, object x_endpoints, object xpts, object t_endpoints, object tpts, object num_pde, object num_pae,
            Function pde_func, Function pinit, MatVal bc_kinds, Function dirichlet_left, Function dirichlet_right, Function neumann_left, Function neumann_right)
        {
            if (approx != null)
            {
                Module1.translate_spatial_approx((ushort)Module1.RealArg(approx, 10));
            }
            return numol(x_endpoints, xpts, t_endpoints, tpts, num_pde, num_pae, pde_func, pinit, bc_kinds, dirichlet_left, dirichlet_right, neumann_left, neumann_right);
        }

        /// <summary>The operator form of numol: the indexing function and ORIGIN come first.</summary>
        public static object numol_cpp(Function index, int origin, object x_endpoints, object xpts, object t_endpoints, object tpts, object num_pde, object num_pae,
            Function pde_func, Function pinit, MatVal bc_kinds, Function dirichlet_left, Function dirichlet_right, Function neumann_left, Function neumann_right)
        {
            return numol(x_endpoints, xpts, t_endpoints, tpts, num_pde, num_pae, pde_func, pinit, bc_kinds, dirichlet_left, dirichlet_right, neumann_left, neumann_right);
        }

        /// <summary>
        /// The method of lines: num_pde unknowns u(x, t) with u_t = pde_func(x, t, u, u_x, u_xx) on
        /// xpts points between the x endpoints, pinit(x) at the first time, the boundary kinds of
        /// numol_help1 and the boundary functions of each kind. One xpts by tpts table a unknown.
        /// </summary>
        static object numol(object x_endpoints, object xpts, object t_endpoints, object tpts, object num_pde, object num_pae,
            Function pde_func, Function pinit, MatVal bc_kinds, Function dl, Function dr, Function nl, Function nr)
        {
            MatVal xs = Module1.MatrixArg(x_endpoints, 1);
            if (xs.Rows * xs.Cols != 2)
            {
                Module1.RaiseError("must be a two-element vector", 1);
            }
            int nx = Module1.CountArg(xpts, 2);
            MatVal ts = Module1.MatrixArg(t_endpoints, 3);
            if (ts.Rows * ts.Cols != 2)
            {
                Module1.RaiseError("must be a two-element vector", 3);
            }
            int nt = Module1.CountArg(tpts, 4);
            int npde = Module1.CountArg(num_pde, 5);
            if (Module1.RealArg(num_pae, 6) != 0)
            {
                Module1.RaiseError("numol: algebraic equations are not solved in this build", 6);
            }
            Module1.FunctionArg(pde_func, 7);
            Module1.FunctionArg(pinit, 8);
            if (bc_kinds.Rows != npde)
            {
                Module1.RaiseError("invalid bc_func matrix", 9);
            }
            object left = xs.GetLinear(0), right = xs.GetLinear(1);
            object start = ts.GetLinear(0), end = ts.GetLinear(1);
            PdeDims dims = new PdeDims(left, right, start, end, pinit, null, npde, bc_kinds);
            int[,] kinds = new int[npde, 2];
            for (int p = 0; p < npde; p++)
                for (int side = 0; side < 2; side++)
                    kinds[p, side] = (int)(bc_kinds.m_rarr[bc_kinds.m_offset + p + side * bc_kinds.Anr] + 1e-10);
            bc_delegate dirichlet = eval_bc.dirichlet(dl, dr);
            bc_delegate neumann = eval_bc.neumann(nl, nr);
            NumVal xv = new NumVal(), tv = new NumVal();
            double[][,] tables = Module1.Kernel(() => Pde.MethodOfLines(((NumVal)left).Real, ((NumVal)right).Real, nx, ((NumVal)start).Real, ((NumVal)end).Real, nt, npde,
                (x, t, u, ux, uxx) =>
                {
                    xv.Data.rp = x;
                    tv.Data.rp = t;
                    return Module1.ValueVector(pde_func.Call(xv, tv, new MatVal(u), new MatVal(ux), new MatVal(uxx), null), npde);
                },
                x => Module1.ValueVector(pinit.Call(new NumVal(x)), npde),
                kinds, (t, l, r) => Boundary(dirichlet, t, l, r), (t, l, r) => Boundary(neumann, t, l, r)));
            object[] result = new object[npde];
            for (int p = 0; p < npde; p++)
            {
                MatVal table = Module1.ToMatVal(tables[p]);
                table.m_dim = dims.GetUDim().dim(p, 0);
                result[p] = table;
            }
            return result;
        }

        static unsafe void Boundary(bc_delegate bc, double t, double[] left, double[] right)
        {
            fixed (double* l = left, r = right)
            {
                bc(t, l, r);
            }
        }

        /// <summary>y at x2 from the initial vector load(x1, v), integrated adaptively.</summary>
        static double[] Shoot(Function D, Function load, double x1, double[] v, double x2)
        {
            double[] y = Module1.VectorArg(load.Call(new NumVal(x1), new MatVal((double[])v.Clone())), 5);
            Ode.Integrate(Module1.DerivsOf(D, y.Length, Dim.identity, Dim.identity), null, y, x1, x2, 1e-10, (x2 - x1) / 100, Stepper.CashKarp, null);
            return y;
        }

        static double[] Part(double[] a, int start, int length)
        {
            double[] r = new double[length];
            Array.Copy(a, start, r, 0, length);
            return r;
        }
    }
}
