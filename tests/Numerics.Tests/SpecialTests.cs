/*
 * Tests Efi.Special, reached as CyleZa through a namespace-level alias, with each function bound
 * as an arity-2 slot. null stands for a left-out second argument. A scalar gives a scalar, and a
 * vector in either place gives a column with one result per element. Invalid shapes and values are
 * checked by message.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Numerics.Tests
{
    // 111's function table binds Efi.Special under the name CyleZa (CyleZa.Gamma, CyleZa.Her ...);
    // the alias inside the namespace wins over the CyleZa module's own namespace.
    using CyleZa = Efi.Special;

    public class SpecialTests
    {
        public SpecialTests() { new RuntimeOptions().SyncToThread(); }

        /// <summary>
        /// Every function here takes an optional second argument, so one arity-2 helper serves them
        /// all.
        /// </summary>
        static Function Slot(F<object, object, object> f) { return DelegateFunction.make(f, 2); }

        static double Real(object v) { return ((NumVal)v).Real; }

        static string Raised(Action action) { return AppException.asAppException(Record.Exception(action)).Message; }

        [Fact]
        public void GammaSlotComputesGammaOfAScalarAndOfEachCellOfAVector()
        {
            var gamma = Slot(CyleZa.Gamma);
            // Gamma(5) = 4! = 24.
            Assert.Equal(24.0, Real(gamma.Call(new NumVal(5.0), null)), 9);
            // Each element is mapped on its own: Gamma(0.5) = sqrt(pi) and Gamma(4) = 3! = 6, kept
            // as a column.
            var cells = (MatVal)gamma.Call(new MatVal(new[] { 0.5, 4.0 }), null);
            Assert.Equal(Math.Sqrt(Math.PI), Real(cells.GetAt(0, 0)), 9);
            Assert.Equal(6.0, Real(cells.GetAt(1, 0)), 9);
        }

        [Fact]
        public void GammaOfAnEmptyVectorIsAnEmptyVector()
        {
            // An empty input must still come back as a 0 by 1 column.
            var empty = (MatVal)Slot(CyleZa.Gamma).Call(new MatVal(new double[0]), null);
            Assert.Equal(0, empty.Rows);
            Assert.Equal(1, empty.Cols);
        }

        [Fact]
        public void TwoArgumentFunctionsKeepTheWorksheetOrderForEachScalarMatrixPairing()
        {
            var her = Slot(CyleZa.Her);
            // H2(x) = 4x^2 - 2 with the order first, then the argument.
            var byX = (MatVal)her.Call(new NumVal(2.0), new MatVal(new[] { 0.0, 1.0, 2.0 }));
            Assert.Equal(new[] { -2.0, 2.0, 14.0 }, new[] { Real(byX.GetAt(0, 0)), Real(byX.GetAt(1, 0)), Real(byX.GetAt(2, 0)) });
            // With the order as the vector, x = 1 gives H0 = 1 and H3 = 8 - 12 = -4.
            var byOrder = (MatVal)her.Call(new MatVal(new[] { 0.0, 3.0 }), new NumVal(1.0));
            Assert.Equal(1.0, Real(byOrder.GetAt(0, 0)));
            Assert.Equal(-4.0, Real(byOrder.GetAt(1, 0)));
            // Upper incomplete gamma: Gamma(1, x) = exp(-x).
            Assert.Equal(Math.Exp(-2.0), Real(Slot(CyleZa.Gamma).Call(new NumVal(1.0), new NumVal(2.0))), 9);
        }

        [Fact]
        public void ArgumentsThatAreNotScalarsOrVectorsAreRejected()
        {
            var gamma = Slot(CyleZa.Gamma);
            // A 2 by 2 matrix, a string, Psi with a second argument, and a fractional Legendre
            // order each raise a distinct message.
            Assert.Equal("must be vector", Raised(() => gamma.Call(new MatVal(new double[] { 1, 2, 3, 4 }, null, 2, 2), null)));
            Assert.Equal("must be a scalar or a vector", Raised(() => gamma.Call(new StrVal("x"), null)));
            Assert.Equal("symbolic operator only", Raised(() => Slot(CyleZa.Psi).Call(new NumVal(1.0), new NumVal(1.0))));
            Assert.Equal("must be a nonnegative integer", Raised(() => Slot(CyleZa.Leg).Call(new NumVal(1.5), new NumVal(0.5))));
        }
    }
}
