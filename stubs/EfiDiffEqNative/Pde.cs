// Stand-in for the native half of the Efi.DiffEq library (its C++ PDE kernels are not in the tree and
// no served package has them): successive over-relaxation, a multigrid Poisson solver and the method
// of lines for numol. Only what Efi.DiffEq's Module1 calls.
using System;

namespace EfiDiffEqNative
{
    /// <summary>The time derivatives of the PDE unknowns at one grid point.</summary>
    public delegate double[] PdeRhs(double x, double t, double[] u, double[] ux, double[] uxx);

    public static class Pde
    {
        /// <summary>
        /// Successive over-relaxation (red-black sweeps, Chebyshev acceleration with the spectral
        /// radius rjac) of a u[j+1,l] + b u[j-1,l] + c u[j,l+1] + d u[j,l-1] + e u[j,l] = f on the
        /// interior of u; the border of u holds the boundary values and stays as it is.
        /// </summary>
        public static void Relax(double[,] a, double[,] b, double[,] c, double[,] d, double[,] e, double[,] f, double[,] u, double rjac)
        {
            int rows = u.GetLength(0), cols = u.GetLength(1);
            double anormf = 0, omega = 1;
            for (int j = 1; j < rows - 1; j++)
                for (int l = 1; l < cols - 1; l++) anormf += Math.Abs(f[j, l]);
            for (int n = 1; n <= 1000; n++)
            {
                double anorm = 0;
                for (int pass = 0; pass < 2; pass++)
                {
                    for (int j = 1; j < rows - 1; j++)
                        for (int l = 1; l < cols - 1; l++)
                        {
                            if ((j + l) % 2 != pass) continue;
                            double resid = a[j, l] * u[j + 1, l] + b[j, l] * u[j - 1, l] + c[j, l] * u[j, l + 1] + d[j, l] * u[j, l - 1] + e[j, l] * u[j, l] - f[j, l];
                            anorm += Math.Abs(resid);
                            u[j, l] -= omega * resid / e[j, l];
                        }
                    omega = n == 1 && pass == 0 ? 1.0 / (1.0 - 0.5 * rjac * rjac) : 1.0 / (1.0 - 0.25 * rjac * rjac * omega);
                }
                if (anorm <= 1e-5 * anormf) return;
            }
            throw new ArithmeticException("too many iterations");
        }

        /// <summary>
        /// Solves u_xx + u_yy = rho on the unit square with u = 0 on the border, on the grid of rho
        /// (2^k + 1 points a side): full multigrid with ncycle V-cycles on each level.
        /// </summary>
        public static double[,] Multigrid(double[,] rho, int ncycle)
        {
            int n = rho.GetLength(0);
            if (n <= 3)
            {
                double[,] u0 = new double[n, n];
                if (n == 3) u0[1, 1] = -0.25 * 0.25 * rho[1, 1];
                return u0;
            }
            double[,] coarse = Multigrid(Restrict(rho), ncycle);
            double[,] u = new double[n, n];
            Prolong(coarse, u);
            for (int c = 0; c < ncycle; c++) VCycle(u, rho);
            return u;
        }

        static void VCycle(double[,] u, double[,] rhs)
        {
            int n = u.GetLength(0);
            double h = 1.0 / (n - 1);
            if (n <= 3)
            {
                if (n == 3) u[1, 1] = -0.25 * h * h * rhs[1, 1];
                return;
            }
            Smooth(u, rhs, 2);
            double[,] r = new double[n, n];
            for (int i = 1; i < n - 1; i++)
                for (int j = 1; j < n - 1; j++)
                    r[i, j] = rhs[i, j] - (u[i + 1, j] + u[i - 1, j] + u[i, j + 1] + u[i, j - 1] - 4 * u[i, j]) / (h * h);
            double[,] rc = Restrict(r);
            double[,] ec = new double[rc.GetLength(0), rc.GetLength(0)];
            VCycle(ec, rc);
            Prolong(ec, u);
            Smooth(u, rhs, 1);
        }

        static void Smooth(double[,] u, double[,] rhs, int sweeps)
        {
            int n = u.GetLength(0);
            double h2 = Math.Pow(1.0 / (n - 1), 2);
            for (int s = 0; s < sweeps; s++)
                for (int pass = 0; pass < 2; pass++)
                    for (int i = 1; i < n - 1; i++)
                        for (int j = 1; j < n - 1; j++)
                            if ((i + j) % 2 == pass)
                                u[i, j] = 0.25 * (u[i + 1, j] + u[i - 1, j] + u[i, j + 1] + u[i, j - 1] - h2 * rhs[i, j]);
        }

        /// <summary>Full weighting onto the grid of every second point.</summary>
        static double[,] Restrict(double[,] fine)
        {
            int nc = (fine.GetLength(0) + 1) / 2;
            double[,] c = new double[nc, nc];
            for (int i = 1; i < nc - 1; i++)
                for (int j = 1; j < nc - 1; j++)
                {
                    int fi = 2 * i, fj = 2 * j;
                    c[i, j] = 0.25 * fine[fi, fj]
                        + 0.125 * (fine[fi + 1, fj] + fine[fi - 1, fj] + fine[fi, fj + 1] + fine[fi, fj - 1])
                        + 0.0625 * (fine[fi + 1, fj + 1] + fine[fi + 1, fj - 1] + fine[fi - 1, fj + 1] + fine[fi - 1, fj - 1]);
                }
            return c;
        }

        /// <summary>Adds the bilinear interpolation of the coarse grid to the fine one.</summary>
        static void Prolong(double[,] coarse, double[,] fine)
        {
            int n = fine.GetLength(0);
            for (int i = 1; i < n - 1; i++)
                for (int j = 1; j < n - 1; j++)
                {
                    int ci = i / 2, cj = j / 2;
                    double v;
                    if (i % 2 == 0 && j % 2 == 0) v = coarse[ci, cj];
                    else if (i % 2 == 0) v = 0.5 * (coarse[ci, cj] + coarse[ci, cj + 1]);
                    else if (j % 2 == 0) v = 0.5 * (coarse[ci, cj] + coarse[ci + 1, cj]);
                    else v = 0.25 * (coarse[ci, cj] + coarse[ci + 1, cj] + coarse[ci, cj + 1] + coarse[ci + 1, cj + 1]);
                    fine[i, j] += v;
                }
        }

        /// <summary>
        /// Method of lines: npde unknowns u_p(x, t) with u_t = f(x, t, u, u_x, u_xx), central
        /// differences on xpts points from xl to xr, adaptive time steps. codes[p, side] is 1 for no
        /// condition on that side (one-sided differences), 2 for a Dirichlet and 3 for a Neumann
        /// condition; dirichlet(t) and neumann(t) give the values of those rows in order (left side
        /// first). The result holds each unknown as an xpts by tpts table.
        /// </summary>
        public static double[][,] MethodOfLines(double xl, double xr, int xpts, double t0, double t1, int tpts, int npde,
            PdeRhs f, Func<double, double[]> init, int[,] codes,
            Action<double, double[], double[]> dirichlet, Action<double, double[], double[]> neumann)
        {
            double h = (xr - xl) / (xpts - 1);
            double[] state = new double[npde * xpts];
            for (int k = 0; k < xpts; k++)
            {
                double[] u0 = init(xl + k * h);
                for (int p = 0; p < npde; p++) state[p * xpts + k] = u0[p];
            }
            double[] dl = new double[npde], dr = new double[npde], nl = new double[npde], nr = new double[npde];
            Derivs rhs = (t, s) =>
            {
                dirichlet(t, dl, dr);
                neumann(t, nl, nr);
                double[] grid = (double[])s.Clone();
                Apply(grid, codes, npde, xpts, dl, dr, 2);
                double[] dsdt = new double[s.Length];
                double[] u = new double[npde], ux = new double[npde], uxx = new double[npde];
                for (int k = 0; k < xpts; k++)
                {
                    for (int p = 0; p < npde; p++)
                    {
                        int i = p * xpts + k;
                        double left, right;
                        if (k > 0) left = grid[i - 1];
                        else if (codes[p, 0] == 3) left = grid[i + 1] - 2 * h * Pick(codes, p, 0, 3, nl);
                        else left = 2 * grid[i] - grid[i + 1];
                        if (k < xpts - 1) right = grid[i + 1];
                        else if (codes[p, 1] == 3) right = grid[i - 1] + 2 * h * Pick(codes, p, 1, 3, nr);
                        else right = 2 * grid[i] - grid[i - 1];
                        u[p] = grid[i];
                        ux[p] = (right - left) / (2 * h);
                        uxx[p] = (right - 2 * grid[i] + left) / (h * h);
                    }
                    double[] ut = f(xl + k * h, t, u, ux, uxx);
                    for (int p = 0; p < npde; p++) dsdt[p * xpts + k] = ut[p];
                }
                for (int p = 0; p < npde; p++)
                {
                    if (codes[p, 0] == 2) dsdt[p * xpts] = 0;
                    if (codes[p, 1] == 2) dsdt[p * xpts + xpts - 1] = 0;
                }
                return dsdt;
            };
            double[][,] result = new double[npde][,];
            for (int p = 0; p < npde; p++) result[p] = new double[xpts, tpts];
            double dt = tpts > 1 ? (t1 - t0) / (tpts - 1) : 0;
            for (int c = 0; c < tpts; c++)
            {
                double t = t0 + c * dt;
                if (c > 0) Ode.Integrate(rhs, null, state, t - dt, t, 1e-6, dt / 10, Stepper.CashKarp, null);
                dirichlet(t, dl, dr);
                Apply(state, codes, npde, xpts, dl, dr, 2);
                for (int p = 0; p < npde; p++)
                    for (int k = 0; k < xpts; k++) result[p][k, c] = state[p * xpts + k];
            }
            return result;
        }

        /// <summary>Sets the boundary values of the rows whose condition on a side is a Dirichlet one.</summary>
        static void Apply(double[] grid, int[,] codes, int npde, int xpts, double[] left, double[] right, int code)
        {
            for (int p = 0; p < npde; p++)
            {
                if (codes[p, 0] == code) grid[p * xpts] = Pick(codes, p, 0, code, left);
                if (codes[p, 1] == code) grid[p * xpts + xpts - 1] = Pick(codes, p, 1, code, right);
            }
        }

        /// <summary>The value of row p in the list of the rows that have this code on this side.</summary>
        static double Pick(int[,] codes, int p, int side, int code, double[] values)
        {
            int index = 0;
            for (int q = 0; q < p; q++) if (codes[q, side] == code) index++;
            return values[index];
        }
    }
}
