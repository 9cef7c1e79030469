/*
 * Tests the design-of-experiments functions the way the worksheet reaches them: the constructor
 * wraps each Elveno.Sixsigma method in a Function, and each test calls it with NumVal, MatVal or
 * StrVal arguments, passing null for an omitted one. Results are matrices with a header row 0 of
 * strings, read back through Num and Str. The blocking and ANOVA tests chain the calls: fullfact
 * builds the design, block regroups it, and anova or the polyfit functions analyse responses.
 * Raised turns a thrown error into an AppException so that its message and argument position can
 * be checked.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Functions.Tests
{
    // The design-of-experiments functions (DOE: 014_DOE with 093's FractFact, Utils, Plots) as
    // 111's function table binds them under ZalveTo: Elveno.Sixsigma's methods wrapped by
    // DelegateFunction.make and called through Function.
    public class DoeTests
    {
        /// <summary>
        /// Shared by all tests; xUnit builds a new instance for each test, so the constructor runs
        /// again for every one.
        /// </summary>
        readonly Function fullfact, anova, polyfit, polyfitc, polyfitStat, block, fractfact;

        public DoeTests()
        {
            // Runs before any wrapper is built or called, on the thread the test itself runs on.
            new RuntimeOptions().SyncToThread();
            // In each F the first type argument is the result and the rest are the parameters; the
            // count passed to make equals the number of parameters (two here, matching
            // fullfact.Call(n, levels)).
            fullfact = DelegateFunction.make(new F<MatVal, object, object>(Elveno.Sixsigma.fullfact), 2);
            anova = DelegateFunction.make(new F<MatVal, object, object, object>(Elveno.Sixsigma.Anova), 3);
            polyfit = DelegateFunction.make(new F<Function, double, object, object, object>(Elveno.Sixsigma.Polyfit), 4);
            polyfitc = DelegateFunction.make(new F<MatVal, double, object, object, object, object>(Elveno.Sixsigma.Polyfitc), 5);
            polyfitStat = DelegateFunction.make(new F<MatVal, double, object, object, object, object>(Elveno.Sixsigma.PolyfitStat), 5);
            block = DelegateFunction.make(new F<MatVal, object, object>(Elveno.Sixsigma.Block), 2);
            fractfact = DelegateFunction.make(new F<MatVal, object, object>(Elveno.Sixsigma.fractfact), 2);
        }

        /// <summary>
        /// Fills a matrix row-major from a flat list: Rows(3, y) with 12 values gives 4 rows of 3,
        /// so y[0..2] is row 0.
        /// </summary>
        static MatVal Rows(int cols, params double[] v)
        {
            var m = new MatVal(v.Length / cols, cols);
            // The matrix and each element are marked with Dim.identity, the same marking the
            // elements carry.
            m.m_dim = Dim.identity;
            for (int k = 0; k < v.Length; k++) m.SetAt(k / cols, k % cols, new NumVal(v[k], 0.0, Dim.identity));
            return m;
        }

        static double Num(MatVal m, int i, int j) { return ((NumVal)m.GetAt(i, j)).Real; }
        /// <summary>
        /// IsString holds the cell's text, which is how header labels are read.
        /// </summary>
        static string Str(MatVal m, int i, int j) { return ((StrVal)m.GetAt(i, j)).IsString; }

        /// <summary>
        /// Record.Exception returns whatever the call threw; the tests read Message and the 1-based
        /// Argument from the converted exception.
        /// </summary>
        static AppException Raised(Action action) { return AppException.asAppException(Record.Exception(action)); }

        [Fact]
        public void FullfactListsEveryLevelCombinationInStandardOrder()
        {
            // Two factors at three levels give 9 runs plus the header row, hence 10 rows and the
            // columns Run, Block, A and B.
            var d = (MatVal)fullfact.Call(new NumVal(2), new NumVal(3));
            Assert.Equal(10, d.Rows);
            Assert.Equal(4, d.Cols);
            Assert.Equal(new[] { "Run", "Block", "A", "B" }, new[] { Str(d, 0, 0), Str(d, 0, 1), Str(d, 0, 2), Str(d, 0, 3) });
            // A changes fastest: runs 1-3 are A = 0, 1, 2 at B = 0, then B = 1 ...
            for (int r = 1; r <= 9; r++)
            {
                Assert.Equal(r, Num(d, r, 0));
                Assert.Equal(1, Num(d, r, 1));
                // Run r = 5 traces to A = 4 % 3 = 1 and B = 4 / 3 = 1.
                Assert.Equal((r - 1) % 3, Num(d, r, 2));
                Assert.Equal((r - 1) / 3, Num(d, r, 3));
            }
        }

        // A 2^2 design in two blocks (block = AB) with three replicates per run. The block sum of
        // squares is the textbook one: sum over blocks of B_k^2 / n_k - G^2 / N, with n_k the
        // observations in block k (2 runs x 3 replicates).
        [Fact]
        public void AnovaOfABlockedDesignSplitsTheTotalSumOfSquares()
        {
            // A null level argument gives a design of 4 runs here, which block splits into two
            // blocks.
            var d = (MatVal)block.Call(fullfact.Call(new NumVal(2), null), new NumVal(2));
            double[] y = { 10, 12, 11, 15, 14, 16, 20, 22, 21, 30, 29, 31 };
            // Each row of the 4 by 3 response matrix holds the three replicates of the design row
            // with the same index; with an interaction order of 1, the table lists A and B but no
            // interaction.
            var t = (MatVal)anova.Call(d, Rows(3, y), new NumVal(1));

            Assert.Equal(new[] { "A", "B", "Blocks", "Error", "Total" }, new[] { Str(t, 1, 0), Str(t, 2, 0), Str(t, 3, 0), Str(t, 4, 0), Str(t, 5, 0) });
            double G = 0, sst = 0, ssBlocks = 0;
            foreach (double v in y) G += v;
            foreach (double v in y) sst += (v - G / 12) * (v - G / 12);
            for (int b = 1; b <= 2; b++)
            {
                double B = 0;
                for (int r = 1; r <= 4; r++)
                    if (Num(d, r, 1) == b)
                        for (int k = 0; k < 3; k++) B += y[3 * (r - 1) + k];
                ssBlocks += B * B / 6;
            }
            ssBlocks -= G * G / 12;

            // G = 231; with d's rows 1–2 in one block and rows 3–4 in the other, the block totals
            // are 78 and 153, so 78²/6 + 153²/6 − 231²/12 = 1014 + 3901.5 − 4446.75 = 468.75.
            Assert.Equal(468.75, ssBlocks, 9);
            Assert.Equal(ssBlocks, Num(t, 3, 1), 9);
            Assert.Equal(sst, Num(t, 5, 1), 9);
            Assert.Equal(sst, Num(t, 1, 1) + Num(t, 2, 1) + Num(t, 3, 1) + Num(t, 4, 1), 9);
            // Degrees of freedom: 12 observations give a total of 11, and the error row gets the 8
            // left after A, B and Blocks.
            Assert.Equal(new double[] { 1, 1, 1, 8, 11 }, new[] { Num(t, 1, 2), Num(t, 2, 2), Num(t, 3, 2), Num(t, 4, 2), Num(t, 5, 2) });
            // F is the effect's mean square over the error mean square; P its upper tail.
            Assert.Equal(Num(t, 2, 3) / Num(t, 4, 3), Num(t, 2, 4), 9);
            Assert.InRange(Num(t, 2, 5), 0.0, 0.001);
        }

        // Blocking regroups the runs; each row keeps the number of the run whose levels it holds.
        [Fact]
        public void BlockKeepsEachRunsNumberWithItsLevels()
        {
            var f = (MatVal)fullfact.Call(new NumVal(2), null);
            var d = (MatVal)block.Call(f, new NumVal(2));
            for (int r = 1; r <= 4; r++)
            {
                // fullfact row r holds run r, so the run number in column 0 indexes f directly.
                int run = (int)Num(d, r, 0);
                Assert.Equal(Num(f, run, 2), Num(d, r, 2));
                Assert.Equal(Num(f, run, 3), Num(d, r, 3));
            }
        }

        [Fact]
        public void PolyfitReturnsTheFittedPolynomialAsAFunction()
        {
            // y = 2x^2 - 3x + 1 at x = 0..4
            var x = Rows(1, 0, 1, 2, 3, 4);
            var y = Rows(1, 1, 0, 3, 10, 21);
            // The data lie exactly on a quadratic, so the returned function reproduces it: 2·25 −
            // 15 + 1 = 36 and 2·2.25 − 4.5 + 1 = 1.
            var f = (Function)polyfit.Call(1e-7, x, y, new NumVal(2));
            Assert.Equal(1, f.Purity);
            Assert.Equal(36.0, ((NumVal)f.Call(new NumVal(5))).Real, 9);
            Assert.Equal(1.0, ((NumVal)f.Call(new NumVal(1.5))).Real, 9);
        }

        // polyfitc gives the coefficient table, polyfitstat the statistics, whose ANOVA table
        // splits the total sum of squares into the model's and the residual of those coefficients.
        [Fact]
        public void PolyfitStatisticsSplitTheSumOfSquares()
        {
            double[] xs = { 0, 1, 2, 3, 4, 5 }, ys = { 1.1, -0.1, 3.2, 9.9, 21.1, 35.9 };
            // Both calls take the same arguments; column 1 of the coefficient table holds each
            // coefficient.
            var c = (MatVal)polyfitc.Call(1e-7, Rows(1, xs), Rows(1, ys), new NumVal(2), null);
            var s = (MatVal)polyfitStat.Call(1e-7, Rows(1, xs), Rows(1, ys), new NumVal(2), null);
            Assert.Equal(new[] { "Intercept", "A", "AA" }, new[] { Str(c, 1, 0), Str(c, 2, 0), Str(c, 3, 0) });

            double mean = 0, sst = 0, sse = 0;
            foreach (double v in ys) mean += v / ys.Length;
            for (int i = 0; i < xs.Length; i++)
            {
                // This is the residual of the fitted quadratic at x_i, built from the coefficients
                // in column 1.
                double r = ys[i] - (Num(c, 1, 1) + Num(c, 2, 1) * xs[i] + Num(c, 3, 1) * xs[i] * xs[i]);
                sse += r * r;
                sst += (ys[i] - mean) * (ys[i] - mean);
            }
            // ANOVA rows: Regression, A, AA, Residual, Lack of Fit, Pure Error, Total.
            var t = (MatVal)s.GetAt(8, 1);
            Assert.Equal(new[] { "Regression", "Residual", "Total" }, new[] { Str(t, 1, 0), Str(t, 4, 0), Str(t, 7, 0) });
            Assert.Equal(sse, Num(t, 4, 1), 9);
            Assert.Equal(sst, Num(t, 7, 1), 9);
            Assert.Equal(sst - sse, Num(t, 1, 1), 9);
            // Row 2 of the statistics holds 1 − SSE/SST, the coefficient of determination.
            Assert.Equal(1 - sse / sst, Num(s, 2, 1), 9);
        }

        // The P of a coefficient is the two-sided one of its T, as its confidence interval is.
        [Fact]
        public void PolyfitcGivesTheTwoSidedPOfEachCoefficient()
        {
            double[] xs = { 0, 1, 2, 3, 4, 5 }, ys = { 1.0, 0.4, 1.9, 1.2, 2.6, 2.1 };
            var c = (MatVal)polyfitc.Call(1e-7, Rows(1, xs), Rows(1, ys), new NumVal(1), null);
            // Column 6 is the slope's T and column 7 its P; 6 points and 2 coefficients leave 4
            // degrees of freedom.
            Assert.Equal(2.2894828, Num(c, 2, 6), 6);
            Assert.Equal(0.0839049, Num(c, 2, 7), 6);
        }

        [Fact]
        public void FullfactChecksItsArguments()
        {
            Assert.Equal("must be positive integer", Raised(() => fullfact.Call(new NumVal(0), null)).Message);
            // Two factors but a level vector of three entries: the error points at argument 2.
            var e = Raised(() => fullfact.Call(new NumVal(2), Rows(1, 2, 2, 2)));
            Assert.Equal("wrong size vector", e.Message);
            Assert.Equal(2u, e.Argument);
            Assert.Equal("must be an integer or a vector", Raised(() => fullfact.Call(new NumVal(2), new StrVal("x"))).Message);
            Assert.Equal("invalid argument", Raised(() => fractfact.Call(new StrVal(""), null)).Message);
            // A generator string takes no second argument.
            Assert.Equal("argument not allowed", Raised(() => fractfact.Call(new StrVal("A B C=AB"), new NumVal(1))).Message);
        }

        [Fact]
        public void AnovaChecksTheResponseAndTheTerms()
        {
            var d = fullfact.Call(new NumVal(2), null);
            // d has 4 runs; one response per run is a single replicate, and 3 rows do not match 4
            // runs.
            Assert.Equal("at least 2 replicas are required to compute Anova", Raised(() => anova.Call(d, Rows(1, 1, 2, 3, 4), null)).Message);
            Assert.Equal("invalid matrix size", Raised(() => anova.Call(d, Rows(2, 1, 2, 3, 4, 5, 6), null)).Message);
            // Order 3 is refused for this two-factor design, and an empty string is refused in the
            // same slot.
            Assert.Equal("invalid interaction order", Raised(() => anova.Call(d, Rows(2, 1, 2, 3, 4, 5, 6, 7, 8), new NumVal(3))).Message);
            Assert.Equal("invalid argument", Raised(() => anova.Call(d, Rows(2, 1, 2, 3, 4, 5, 6, 7, 8), new StrVal(""))).Message);
            // A plain 2 by 2 number matrix lacks the layout fullfact produces.
            Assert.Equal("matrix format error", Raised(() => anova.Call(Rows(2, 1, 2, 3, 4), Rows(2, 1, 2, 3, 4), null)).Message);
        }

        [Fact]
        public void PolyfitChecksItsArguments()
        {
            var x = Rows(1, 0, 1, 2, 3);
            // x has 4 runs and y has 3; with matching runs, an empty-string or null degree is
            // still refused.
            Assert.Equal("must have same number of runs", Raised(() => polyfit.Call(1e-7, x, Rows(1, 1, 2, 3), new NumVal(1))).Message);
            Assert.Equal("invalid argument", Raised(() => polyfit.Call(1e-7, x, Rows(1, 1, 2, 3, 4), new StrVal(""))).Message);
            Assert.Equal("invalid argument", Raised(() => polyfit.Call(1e-7, x, Rows(1, 1, 2, 3, 4), null)).Message);
        }

        // MonteCarlo(G, n, vals, limits, dists): dists of another row count than vals is argument 5.
        [Fact]
        public void MonteCarloReportsTheFifthArgumentsRowsAsItsOwn()
        {
            // Called directly rather than through a wrapper: vals is 1 row, limits is 1 row and
            // dists is 2 rows, so dists is the argument reported.
            Function g = DelegateFunction.make(new F<object, object>(v => v), 1);
            var e = Raised(() => Elveno.Sixsigma.MonteCarlo(g, new NumVal(10, 0.0, Dim.identity), Rows(3, 1, 0, 1), Rows(2, -1, 1), Rows(1, 1, 2)));
            Assert.Equal("argument dimension mismatch", e.Message);
            Assert.Equal(5u, e.Argument);
        }
    }
}
