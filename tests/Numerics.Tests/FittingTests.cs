/*
 * Tests the curve-fitting functions, partly through DelegateFunction wrappers with the same
 * result-then-parameters typing and partly by calling Efi.Fitting directly. The helpers wrap
 * doubles in vectors, read element i of column 0 as a real, and turn thrown errors into their
 * message text. Xs is the shared set of sample points from 0 to 3 in steps of 0.5.
 */
using System;
using System.Linq;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Numerics.Tests
{
    // Efi.Fitting (008, built with 081) as 111's table binds it.
    public class FittingTests
    {
        public FittingTests() { new RuntimeOptions().SyncToThread(); }

        static double Real(object v) { return ((NumVal)v).Real; }

        /// <summary>
        /// Reads row i of column 0; the fit results are read as column vectors.
        /// </summary>
        static double Cell(object m, int i) { return Real(((MatVal)m).GetAt(i, 0)); }

        static string Raised(Action action) { return AppException.asAppException(Record.Exception(action)).Message; }

        static MatVal Vec(params double[] v) { return new MatVal(v); }

        static readonly double[] Xs = { 0, 0.5, 1, 1.5, 2, 2.5, 3 };

        [Fact]
        public void GenfitSlotFitsAModelWithItsDerivatives()
        {
            // F(x, u) = (u0 e^(u1 x), e^(u1 x), u0 x e^(u1 x)) on data of 2 e^(x/2).
            Function model = DelegateFunction.make(new F<object, object, object>((x, u) =>
            {
                // Returns the model's value followed by its partial derivatives with respect to u0
                // and u1, the three rows genfit reads.
                double t = Real(x), a = ((MatVal)u).get_real(0), b = ((MatVal)u).get_real(1), e = Math.Exp(b * t);
                return Vec(a * e, e, a * t * e);
            }), 2);
            var genfit = DelegateFunction.make(new F<object, double, object, object, object, object>(Efi.Fitting.genfit), 5);
            // Starting from the guess (1, 1), the fit recovers u = (2, 0.5) from data of 2e^(x/2).
            var u = genfit.Call(1e-3, Vec(Xs), Vec(Xs.Select(x => 2 * Math.Exp(x / 2)).ToArray()), Vec(1, 1), model);
            Assert.Equal(2.0, Cell(u, 0), 6);
            Assert.Equal(0.5, Cell(u, 1), 6);
            // The built-in models need no function: a x^b + c.
            var pwrfit = DelegateFunction.make(new F<object, double, object, object, object>(Efi.Fitting.pwrfit), 4);
            // The data start at x = 0.5 and are 3x² + 1, so a, b and c round to 3, 2 and 1.
            var p = pwrfit.Call(1e-3, Vec(Xs.Skip(1).ToArray()), Vec(Xs.Skip(1).Select(x => 3 * x * x + 1).ToArray()), Vec(1, 1, 0));
            Assert.Equal(new[] { 3.0, 2.0, 1.0 }, new[] { Cell(p, 0), Cell(p, 1), Cell(p, 2) }.Select(v => Math.Round(v, 6)));
        }

        [Fact]
        public void SplinesAndRegressionInterpolateThroughInterp()
        {
            var interp = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Fitting.interp), 4);
            var vx = Vec(Xs);
            var cubic = Vec(Xs.Select(x => x * x * x).ToArray());
            // The cubic-ended spline reproduces a cubic; the linear-ended one is exact at the knots.
            var cs = Efi.Fitting.cspline(vx, cubic);
            // 1.25 is not a knot, yet the cubic-ended spline gives 1.953125 exactly.
            Assert.Equal(1.25 * 1.25 * 1.25, Real(interp.Call(cs, vx, cubic, new NumVal(1.25))), 9);
            var ls = Efi.Fitting.lspline(vx, cubic);
            Assert.Equal(8.0, Real(interp.Call(ls, vx, cubic, new NumVal(2.0))), 9);
            var rs = Efi.Fitting.regress(vx, cubic, new NumVal(3.0));
            // A degree-3 regression of an exact cubic reproduces it outside the data range: (−2)³
            // = −8.
            Assert.Equal(-8.0, Real(interp.Call(rs, vx, cubic, new NumVal(-2.0))), 9);
            var line = Efi.Fitting.line(vx, Vec(Xs.Select(x => 4 - 2 * x).ToArray()));
            // The result holds the intercept first and then the slope.
            Assert.Equal(4.0, Cell(line, 0), 12);
            Assert.Equal(-2.0, Cell(line, 1), 12);
        }

        [Fact]
        public void PolyrootsReturnsComplexRootsInOrder()
        {
            // x^2 + 1 and (x - 1)(x - 2).
            var roots = (MatVal)Efi.Fitting.polyroots_0(Vec(1, 0, 1));
            Assert.Equal(-1.0, ((NumVal)roots.GetAt(0, 0)).Data.ip, 9);
            Assert.Equal(1.0, ((NumVal)roots.GetAt(1, 0)).Data.ip, 9);
            // Coefficients are in ascending order: 2 − 3x + x² has roots 1 and 2, returned in that
            // order.
            var real = Efi.Fitting.polyroots_2(Vec(2, -3, 1));
            Assert.Equal(1.0, Cell(real, 0), 9);
            Assert.Equal(2.0, Cell(real, 1), 9);
        }

        [Fact]
        public void FitArgumentsAreChecked()
        {
            Assert.Equal("unequal vector dimensions", Raised(() => Efi.Fitting.lspline(Vec(0, 1, 2), Vec(0, 1))));
            Assert.Equal("must be ascending", Raised(() => Efi.Fitting.lspline(Vec(0, 2, 1), Vec(0, 1, 2))));
            Assert.Equal("number of guess values wrong", Raised(() => Efi.Fitting.sinfit(1e-3, Vec(Xs), Vec(Xs), Vec(1, 2))));
            Assert.Equal("must be function", Raised(() => Efi.Fitting.genfit(1e-3, Vec(Xs), Vec(Xs), Vec(1.0), new NumVal(1.0))));
        }

        [Fact]
        public void ScalarPolynomialRejectsAComplexArgument()
        {
            // 1 + 2x + 3x^2: a real scalar or a one-row vector is evaluated, a complex number is refused.
            var poly = PolynomialScalar.CreateScalarPolynomial(Vec(1, 2, 3));
            // A one-row vector holding 2 evaluates to 1 + 4 + 12 = 17.
            Assert.Equal(17.0, Real(poly.Call(Vec(2.0))), 12);
            Assert.Equal("must be real vector or scalar", Raised(() => poly.Call(new NumVal(2.0, 1.0))));
        }
    }
}
