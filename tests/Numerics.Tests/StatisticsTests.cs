/*
 * Tests Efi.Statistics through slots whose arity follows the delegate shape: 2 or 3 for
 * distribution functions and 1 for functions that take all values as one object array. Vector
 * results are read as the real parts of column 0, and Tolerance compares arrays to a set number of
 * decimals. The tests cover densities, distribution and quantile functions with a vector in one
 * place, descriptive statistics over mixed arguments, seeded random vectors and argument errors.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Numerics.Tests
{
    // 111's function table binds these as Efi.Statistics.* and Efi.StatisticsExports.*.
    public class StatisticsTests
    {
        public StatisticsTests() { new RuntimeOptions().SyncToThread(); }

        /// <summary>
        /// The overloads are picked by delegate type, so the same name yields arity 2, 3 or 1.
        /// </summary>
        static Function Slot(F<object, object, object> f) { return DelegateFunction.make(f, 2); }

        static Function Slot(F<object, object, object, object> f) { return DelegateFunction.make(f, 3); }

        /// <summary>
        /// The array form gets arity 1, so its caller wraps the argument list in one more object
        /// array.
        /// </summary>
        static Function Slot(F<object, object[]> f) { return DelegateFunction.make(f, 1); }

        static double Real(object v) { return ((NumVal)v).Real; }

        /// <summary>
        /// Reads column 0 of a MatVal row by row as real values; a scalar result fails the cast.
        /// </summary>
        static double[] Column(object v)
        {
            var m = (MatVal)v;
            var x = new double[m.Rows];
            for (int i = 0; i < x.Length; i++) x[i] = Real(m.GetAt(i, 0));
            return x;
        }

        static string Raised(Action action) { return AppException.asAppException(Record.Exception(action)).Message; }

        [Fact]
        public void PnormAndQnormSlotsComputeTheNormalDistributionAndItsInverse()
        {
            var pnorm = Slot(Efi.Statistics.Pnorm);
            // 1.96 on the standard normal gives about 0.975, and qnorm must invert it to within
            // nine decimals.
            Assert.Equal(0.975002104851780, Real(pnorm.Call(new NumVal(1.96), new NumVal(0.0), new NumVal(1.0))), 12);
            var qnorm = Slot(Efi.Statistics.Qnorm);
            Assert.Equal(1.959963984540054, Real(qnorm.Call(new NumVal(0.975), new NumVal(0.0), new NumVal(1.0))), 9);
            // The matrix may stand in any one place: here the means.
            Assert.Equal(new[] { 0.5, 0.158655253931457 }, Column(pnorm.Call(new NumVal(1.0), new MatVal(new[] { 1.0, 2.0 }), new NumVal(1.0))), new Tolerance(12));
        }

        [Fact]
        public void TwoArgumentFunctionsKeepTheWorksheetOrderForEachScalarVectorPairing()
        {
            // The first argument is x and the second is the degrees of freedom, whichever of them
            // is a vector.
            var dchisq = Slot(Efi.Statistics.Dchisq);
            // dchisq(x, 2) = exp(-x/2)/2 for a vector of x values; then x = 2 against a vector of degrees of
            // freedom (dchisq(2, 2) = dchisq(2, 4) = exp(-1)/2, while dchisq(4, 2) would be exp(-2)/2).
            Assert.Equal(new[] { 0.5 * Math.Exp(-0.5), 0.5 * Math.Exp(-1.0) }, Column(dchisq.Call(new MatVal(new[] { 1.0, 2.0 }), new NumVal(2.0))), new Tolerance(12));
            Assert.Equal(new[] { 0.5 * Math.Exp(-1.0), 0.5 * Math.Exp(-1.0) }, Column(dchisq.Call(new NumVal(2.0), new MatVal(new[] { 2.0, 4.0 }))), new Tolerance(12));
            // A discrete inverse is the least count whose probability reaches p: ppois(2, 3) < 0.6 <= ppois(3, 3).
            Assert.Equal(3.0, Real(Slot(Efi.Statistics.Qpois).Call(new NumVal(0.6), new NumVal(3.0))));
        }

        [Fact]
        public void DescriptiveStatisticsTakeEveryElementOfEveryArgument()
        {
            // The scalar 1 and the vector 2, 3, 6 flatten to 1, 2, 3, 6: mean 12/4 = 3 and median
            // (2 + 3)/2 = 2.5. The squared deviations sum to 14, so var divides by 4 (3.5) while
            // Stdev divides by 3.
            object[] data = { new NumVal(1.0), new MatVal(new[] { 2.0, 3.0, 6.0 }) };
            // The data array is wrapped once more so that the arity-1 slot gets it as its single
            // argument.
            Assert.Equal(3.0, Real(Slot(Efi.Statistics.mean).Call(new object[] { data })));
            Assert.Equal(2.5, Real(Slot(Efi.Statistics.median).Call(new object[] { data })));
            Assert.Equal(3.5, Real(Slot(Efi.Statistics.var).Call(new object[] { data })), 12);
            Assert.Equal(Math.Sqrt(14.0 / 3.0), Real(Slot(Efi.Statistics.Stdev).Call(new object[] { data })), 12);
        }

        // Real values beside a complex one deviate from the complex mean 2.5+1i in both parts.
        [Fact]
        public void KurtosisOfRealValuesBesideAComplexOneTakesTheMeansImaginaryPart()
        {
            // The same four values, split two ways over the arguments, must give the same complex
            // kurtosis.
            var kurt = Slot(Efi.Statistics.kurt);
            foreach (object[] data in new[] {
                new object[] { new NumVal(1.0), new NumVal(2.0), new NumVal(3.0), new NumVal(4.0, 4.0) },
                new object[] { new MatVal(new[] { 1.0, 2.0, 3.0 }), new NumVal(4.0, 4.0) } })
            {
                var k = (NumVal)kurt.Call(new object[] { data });
                Assert.Equal(-18.0415224913495, k.Data.rp, 9);
                Assert.Equal(-11.8339100346021, k.Data.ip, 9);
            }
        }

        [Fact]
        public void SeedRepeatsTheRandomVectors()
        {
            var rnorm = Slot(Efi.Statistics.rnorm);
            // Reseeding with 7 before each rnorm(3, 10, 1) call must reproduce the three draws
            // exactly.
            Efi.Statistics.Seed(new NumVal(7.0));
            double[] first = Column(rnorm.Call(new NumVal(3.0), new NumVal(10.0), new NumVal(1.0)));
            Efi.Statistics.Seed(new NumVal(7.0));
            Assert.Equal(first, Column(rnorm.Call(new NumVal(3.0), new NumVal(10.0), new NumVal(1.0))));
        }

        [Fact]
        public void ArgumentsOutsideTheFunctionsRulesAreRejected()
        {
            var pnorm = Slot(Efi.Statistics.Pnorm);
            var v = new MatVal(new[] { 1.0, 2.0 });
            // Vectors in two places at once are refused, as are a string, a complex x, a 2 by 2
            // matrix, vectors of lengths 2 and 3, and a string among mean's values.
            Assert.Equal("illegal context", Raised(() => pnorm.Call(v, v, new NumVal(1.0))));
            Assert.Equal("must be a scalar or a matrix", Raised(() => pnorm.Call(new NumVal(1.0), new StrVal("x"), new NumVal(1.0))));
            Assert.Equal("must be real", Raised(() => pnorm.Call(new NumVal(1.0, 1.0), new NumVal(0.0), new NumVal(1.0))));
            var dchisq = Slot(Efi.Statistics.Dchisq);
            Assert.Equal("must be vector", Raised(() => dchisq.Call(new MatVal(new double[] { 1, 2, 3, 4 }, null, 2, 2), new NumVal(2.0))));
            Assert.Equal("array size mismatch", Raised(() => dchisq.Call(v, new MatVal(new[] { 1.0, 2.0, 3.0 }))));
            Assert.Equal("must be a scalar or a matrix", Raised(() => Slot(Efi.Statistics.mean).Call(new object[] { new object[] { new StrVal("x") } })));
        }

        /// <summary>
        /// Two values count as equal when their difference rounds to zero at the given decimals: 12
        /// digits allows about 5e-13. GetHashCode returns 0 for all values, so Equals alone
        /// decides.
        /// </summary>
        class Tolerance : System.Collections.Generic.IEqualityComparer<double>
        {
            readonly int digits;
            public Tolerance(int digits) { this.digits = digits; }
            public bool Equals(double x, double y) { return Math.Round(x - y, digits) == 0; }
            public int GetHashCode(double x) { return 0; }
        }
    }
}
