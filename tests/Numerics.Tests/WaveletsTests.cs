/*
 * Tests Efi.Wavelets dwt, idwt, daublet and get_detail, each bound as a slot with the arity of its
 * delegate. daublet must give the Daubechies coefficients, and a two-level transform followed by
 * idwt must return the data. Data length, filter length, odd orders and an extra kernel argument
 * are checked by message.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Numerics.Tests
{
    public class WaveletsTests
    {
        public WaveletsTests() { new RuntimeOptions().SyncToThread(); }

        // The slots as 111's function table binds them (values.LibraryBindings.cs: dwt183, idwt160, daublet198, get_detail171).
        static Function dwt => DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Wavelets.dwt), 5);
        /// <summary>
        /// Like dwt above, these are properties, so each use builds a new Function.
        /// </summary>
        static Function idwt => DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Wavelets.idwt), 5);
        static Function daublet => DelegateFunction.make(new F<object, object>(Efi.Wavelets.daublet), 1);
        static Function get_detail => DelegateFunction.make(new F<object, object, object>(Efi.Wavelets.get_detail), 2);

        static double[] Column(object v) { return ((MatVal)v).real_column(0); }

        static string Raised(Action action) { return AppException.asAppException(Record.Exception(action)).Message; }

        [Fact]
        public void DaubechiesTransformToTwoLevelsGoesBackToTheData()
        {
            double[] h = Column(daublet.Call(new NumVal(4.0)));
            // D4 coefficients in closed form: (1 ± sqrt 3)/(4 sqrt 2) and (3 ± sqrt 3)/(4 sqrt 2).
            double r3 = Math.Sqrt(3), s = 4 * Math.Sqrt(2);
            Assert.Equal(new[] { (1 + r3) / s, (3 + r3) / s, (3 - r3) / s, (1 - r3) / s }, h, new Tol(1e-12));
            var data = new MatVal(new[] { 1.0, 2, 3, 4, 5, 6, 7, 8 });
            // Eight samples allow two levels because 8 is a multiple of 2^2 = 4; the last two
            // arguments are left out.
            object w = dwt.Call(data, new NumVal(2.0), new MatVal(h), null, null);
            // D4 has two vanishing moments: a linear signal has no detail away from the wrap-around.
            Assert.Equal(0.0, Column(get_detail.Call(w, new NumVal(1.0)))[0], 12);
            // Inverting with the same filter and level count must give the data back within 1e-12.
            Assert.Equal(Column(data), Column(idwt.Call(w, new NumVal(2.0), new MatVal(h), null, null)), new Tol(1e-12));
        }

        [Fact]
        public void LevelsFilterLengthsAndMissingKernelsAreReported()
        {
            // Six samples allow one level but not two, since 6 is not a multiple of 4.
            var data = new MatVal(new[] { 1.0, 2, 3, 4, 5, 6 });
            var haar = daublet.Call(new NumVal(2.0));
            Assert.Equal("vector length must be a multiple of 2^level", Raised(() => dwt.Call(data, new NumVal(2.0), haar, null, null)));
            Assert.Equal("must have an even number of elements", Raised(() => dwt.Call(data, new NumVal(1.0), new MatVal(new[] { 1.0, 2, 3 }), null, null)));
            Assert.Equal("must be even", Raised(() => daublet.Call(new NumVal(3.0))));
            // Passing a second kernel in place of null is refused.
            Assert.Equal("not implemented", Raised(() => dwt.Call(data, new NumVal(1.0), haar, haar, null)));
        }

        class Tol : System.Collections.Generic.IEqualityComparer<double>
        {
            readonly double eps;
            public Tol(double eps) { this.eps = eps; }
            /// <summary>
            /// Absolute difference below the eps given to the constructor.
            /// </summary>
            public bool Equals(double a, double b) { return Math.Abs(a - b) < eps; }
            public int GetHashCode(double a) { return 0; }
        }
    }
}
