/*
 * Tests the differential-equation solvers of Efi.DiffEq through Function slots that
 * DelegateFunction.make builds with an arity matching each delegate's argument count. Each test
 * writes a right-hand side as a lambda over MatVal vectors, runs a solver through Call, and reads
 * single cells of the returned table with Cell to compare against a closed-form solution to a
 * given number of decimals. The error test compares only the message of the AppException that a
 * bad argument raises.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Numerics.Tests
{
    // Efi.DiffEq (081) as 111's table binds it: DelegateFunction.make(new F<...>(Efi.DiffEq.x), n).
    public class DiffEqTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts after SyncToThread on a
        /// fresh RuntimeOptions.
        /// </summary>
        public DiffEqTests() { new RuntimeOptions().SyncToThread(); }

        /// <summary>
        /// Casts to NumVal and returns its real part, so a non-NumVal result fails the test with a
        /// cast exception.
        /// </summary>
        static double Real(object v) { return ((NumVal)v).Real; }

        /// <summary>
        /// Reads row i, column j of a MatVal result and returns that cell's real part.
        /// </summary>
        static double Cell(object m, int i, int j) { return Real(((MatVal)m).GetAt(i, j)); }

        /// <summary>
        /// Record.Exception captures what the action throws, and the tests compare the message
        /// after asAppException.
        /// </summary>
        static string Raised(Action action) { return AppException.asAppException(Record.Exception(action)).Message; }

        // D(x, y) = -y, and for the oscillator D(x, y) = (y1, -y0).
        static Function Decay => DelegateFunction.make(new F<object, object, object>((x, y) => new MatVal(new[] { -((MatVal)y).get_real(0) })), 2);
        /// <summary>
        /// Both right-hand sides are expression-bodied properties, so each use builds a new arity-2
        /// Function. With y(0) = (0, 1), the oscillator gives y0 = sin x and y1 = cos x.
        /// </summary>
        static Function Oscillator => DelegateFunction.make(new F<object, object, object>((x, y) => new MatVal(new[] { ((MatVal)y).get_real(1), -((MatVal)y).get_real(0) })), 2);

        [Fact]
        public void RkfixedSlotSolvesDecayOnEvenlySpacedPoints()
        {
            // Arity 5 covers the initial vector, start, end, step count and right-hand side.
            var rkfixed = DelegateFunction.make(new F<object, object, object, object, object, Function>(Efi.DiffEq.rkfixed), 5);
            // Ten steps over [0, 1] give 11 rows, with x in column 0 and y in column 1. The step
            // is 0.1, so row 5 holds x = 0.5 and row 10 holds y(1), close to e^-1.
            var table = (MatVal)rkfixed.Call(new MatVal(new[] { 1.0 }), new NumVal(0.0), new NumVal(1.0), new NumVal(10.0), Decay);
            Assert.Equal(11, table.Rows);
            Assert.Equal(2, table.Cols);
            Assert.Equal(0.5, Cell(table, 5, 0), 12);
            Assert.Equal(Math.Exp(-1.0), Cell(table, 10, 1), 5);
        }

        [Fact]
        public void AdaptiveBulirschStoerAndStiffSolversMeetTheirTolerance()
        {
            // y0 starts at 0 and y1 at 1, so column 1 of each table follows sin x.
            var init = new MatVal(new[] { 0.0, 1.0 });
            // These three solvers take the tolerance as a plain double before the same five
            // arguments that rkfixed takes, hence arity 6.
            var rkadapt = DelegateFunction.make(new F<object, double, object, object, object, object, Function>(Efi.DiffEq.Rkadapt), 6);
            var bulstoer = DelegateFunction.make(new F<object, double, object, object, object, object, Function>(Efi.DiffEq.Bulstoer), 6);
            var radau = DelegateFunction.make(new F<object, double, object, object, object, object, Function>(Efi.DiffEq.Radau), 6);
            foreach (var solver in new[] { rkadapt, bulstoer, radau })
            {
                // Four intervals over [0, pi] give rows at x = 0, pi/4, pi/2, 3pi/4 and pi. Row 2
                // must hold sin(pi/2) = 1 and row 4 must hold sin(pi) = 0.
                var table = solver.Call(1e-8, init, new NumVal(0.0), new NumVal(Math.PI), new NumVal(4.0), Oscillator);
                Assert.Equal(1.0, Cell(table, 2, 1), 5);
                Assert.Equal(0.0, Cell(table, 4, 1), 5);
            }
            // A stiff system with its Jacobian J(x, y) = (df/dx | df/dy): y' = -1000 (y - cos x).
            var stiff = DelegateFunction.make(new F<object, object, object>((x, y) =>
                new MatVal(new[] { -1000 * (((MatVal)y).get_real(0) - Math.Cos(Real(x))) })), 2);
            // The Jacobian is a 1 by 2 row: df/dx = -1000 sin x and df/dy = -1000.
            var jac = DelegateFunction.make(new F<object, object, object>((x, y) =>
                new MatVal(new[] { -1000 * Math.Sin(Real(x)), -1000.0 }, null, 1, 2)), 2);
            // Stiffb takes the Jacobian as a seventh argument after the right-hand side.
            var stiffb = DelegateFunction.make(new F<object, double, object, object, object, object, Function, Function>(Efi.DiffEq.Stiffb), 7);
            // Two intervals on [0, 1] put x = 1 in row 2. Starting at cos 0 = 1, y tracks cos x
            // plus about sin(x)/1000, roughly 0.0008 at x = 1, which is inside two decimals.
            var end = stiffb.Call(1e-6, new MatVal(new[] { 1.0 }), new NumVal(0.0), new NumVal(1.0), new NumVal(2.0), stiff, jac);
            Assert.Equal(Math.Cos(1.0), Cell(end, 2, 1), 2);
        }

        [Fact]
        public void ShootingFindsTheMissingInitialSlope()
        {
            // y'' = -y, y(0) = 0, y'(0) = v; score: y(pi/2) - 1 = 0 gives v = 1.
            var load = DelegateFunction.make(new F<object, object, object>((x, v) => new MatVal(new[] { 0.0, ((MatVal)v).get_real(0) })), 2);
            // sbval must adjust the guessed slope until score is zero. The exact solution y = v
            // sin x reaches 1 at pi/2 only for v = 1.
            var score = DelegateFunction.make(new F<object, object, object>((x, y) => new NumVal(((MatVal)y).get_real(0) - 1)), 2);
            // Arity 6 covers the guess, both ends, the system, load and score.
            var sbval = DelegateFunction.make(new F<object, object, object, object, Function, Function, Function>(Efi.DiffEq.sbval), 6);
            var v = sbval.Call(new MatVal(new[] { 0.3 }), new NumVal(0.0), new NumVal(Math.PI / 2), Oscillator, load, score);
            // The result is the vector of found unknowns, so cell (0, 0) is the slope.
            Assert.Equal(1.0, Cell(v, 0, 0), 6);
        }

        [Fact]
        public void RelaxAndMultigridSolvePoissonOnTheGrid()
        {
            // u = x(1 - x) y(1 - y) on the unit square: u_xx + u_yy = -2 (y(1 - y) + x(1 - x)).
            int n = 17;
            // With 17 points, h = 1/16 and point i sits at x = i h.
            double h = 1.0 / (n - 1);
            // Fills element i + j n with f(i, j). The readprn test shows the data array is
            // column-major, so f(i, j) lands in row i, column j.
            Func<Func<int, int, double>, MatVal> grid = f => { var d = new double[n * n]; for (int j = 0; j < n; j++) for (int i = 0; i < n; i++) d[i + j * n] = f(i, j); return new MatVal(d, null, n, n); };
            // Row index i gives x = i h and column index j gives y = j h.
            var rho = grid((i, j) => -2 * (j * h * (1 - j * h) + i * h * (1 - i * h)));
            var multigrid = DelegateFunction.make(new F<object, object, object>(Efi.DiffEq.multigrid), 2);
            // The source grid is passed together with the number 2.
            var u = multigrid.Call(rho, new NumVal(2.0));
            // At the centre point (8, 8), x = y = 0.5, so u = 0.25 times 0.25 = 0.0625.
            Assert.Equal(0.0625, Cell(u, 8, 8), 3);
            var one = grid((i, j) => 1.0);
            var relax = DelegateFunction.make(new F<object, object, object, object, object, object, object, object, object>(Efi.DiffEq.relax), 8);
            // Four grids of 1 and a centre grid of -4 form the unscaled five-point stencil, so the
            // source is multiplied by h squared. The zero grid is the starting u, and cos(pi/n) is
            // passed last.
            var ur = relax.Call(one, one, one, one, grid((i, j) => -4.0), grid((i, j) => h * h * rho.get_real(i, j)), grid((i, j) => 0.0), new NumVal(Math.Cos(Math.PI / n)));
            // Both methods must agree at the centre to three decimals.
            Assert.Equal(Cell(u, 8, 8), Cell(ur, 8, 8), 3);
        }

        [Fact]
        public void NumolSolvesTheHeatEquationByTheMethodOfLines()
        {
            // u_t = u_xx on [0, 1], u = 0 at both ends, u(x, 0) = sin(pi x): u(1/2, t) = exp(-pi^2 t).
            var bc = new MatVal(1, 3);
            // The one boundary row holds the numbers 0 and 0 and the kind string "D" in column 2.
            bc.SetAt(0, 0, new NumVal(0.0));
            bc.SetAt(0, 1, new NumVal(0.0));
            bc.SetAt(0, 2, new StrVal("D"));
            var kinds = Efi.DiffEq.numol_help1(bc);
            // Returning uxx alone makes the equation u_t = u_xx.
            Function pde = DelegateFunction.make(new F<object, object, object, object, object, object, object>((x, t, u, ux, uxx, v) => uxx), 6);
            Function pinit = DelegateFunction.make(new F<object, object>(x => new NumVal(Math.Sin(Math.PI * Real(x)))), 1);
            // Both ends use the same function, which ignores t and w and returns numol_help2 for
            // row 0 of bc.
            Function dirichlet = DelegateFunction.make(new F<object, object, object>((t, w) => Efi.DiffEq.numol_help2(0, "D", bc)), 2);
            // An empty MatVal fills the two remaining boundary slots.
            Function none = DelegateFunction.make(new F<object, object, object>((t, w) => new MatVal()), 2);
            // 21 points on [0, 1] give a spacing of 0.05, so row 10 is x = 0.5 and row 0 is x = 0.
            // The assertions read column 2 as t = 0.1, where exp(-pi^2 0.1) is about 0.373.
            var tables = (object[])Efi.DiffEq.numol_alt(null, new MatVal(new[] { 0.0, 1.0 }), new NumVal(21.0), new MatVal(new[] { 0.0, 0.1 }), new NumVal(3.0),
                new NumVal(1.0), new NumVal(0.0), pde, pinit, kinds, dirichlet, dirichlet, none, none);
            Assert.Equal(Math.Exp(-Math.PI * Math.PI * 0.1), Cell(tables[0], 10, 2), 2);
            Assert.Equal(0.0, Cell(tables[0], 0, 2), 12);
        }

        [Fact]
        public void SolverArgumentsAreCheckedByPosition()
        {
            var rkfixed = DelegateFunction.make(new F<object, object, object, object, object, Function>(Efi.DiffEq.rkfixed), 5);
            var y = new MatVal(new[] { 1.0 });
            // A non-integer step count, a 2 by 2 initial value, and a two-element start whose
            // right-hand side returns one element each raise their own message.
            Assert.Equal("must be integer", Raised(() => rkfixed.Call(y, new NumVal(0.0), new NumVal(1.0), new NumVal(2.5), Decay)));
            Assert.Equal("must be real vector", Raised(() => rkfixed.Call(new MatVal(new double[] { 1, 2, 3, 4 }, null, 2, 2), new NumVal(0.0), new NumVal(1.0), new NumVal(2.0), Decay)));
            Assert.Equal("function value mismatch", Raised(() => rkfixed.Call(new MatVal(new[] { 1.0, 2.0 }), new NumVal(0.0), new NumVal(1.0), new NumVal(2.0), Decay)));
            var multigrid = DelegateFunction.make(new F<object, object, object>(Efi.DiffEq.multigrid), 2);
            Assert.Equal("must be square", Raised(() => multigrid.Call(new MatVal(new double[16], null, 4, 4), new NumVal(1.0))));
        }
    }
}
