/*
 * Calls the Bessel functions through one- and two-argument DelegateFunction slots, as the function
 * table binds them, and compares results with reference values to 12 decimals. A scalar gives a
 * number; a vector gives a vector computed cell by cell, recursing into nested vectors. For Jn
 * either argument may be the vector. The tests also check the scaled forms, Ai at 0, and the
 * errors for a matrix, text, a complex order and vectors of different lengths.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Numerics.Tests
{
    // 111's function table binds Elveno.Bessel under the name ValneBex (ValneBex.ZJ0, ValneBex.EZJn ...).
    using ValneBex = Elveno.Bessel;

    public class BesselTests
    {
        public BesselTests() { new RuntimeOptions().SyncToThread(); }

        /// <summary>
        /// The arity passed to make matches the delegate's argument count.
        /// </summary>
        static Function Slot(F<object, object> f) { return DelegateFunction.make(f, 1); }

        static Function Slot(F<object, object, object> f) { return DelegateFunction.make(f, 2); }

        static double Real(object v) { return ((NumVal)v).Real; }

        /// <summary>
        /// Record.Exception captures what the action throws, and asAppException converts it so its
        /// message can be compared.
        /// </summary>
        static string Raised(Action action) { return AppException.asAppException(Record.Exception(action)).Message; }

        [Fact]
        public void J0AndJnSlotsComputeBesselFunctionsOfScalarsAndVectors()
        {
            var j0 = Slot(ValneBex.ZJ0);
            Assert.Equal(0.765197686557967, Real(j0.Call(new NumVal(1.0))), 12);
            // 2.404825557695773 is the first zero of J0, so the cells are J0(0) = 1 and 0.
            var cells = (MatVal)j0.Call(new MatVal(new[] { 0.0, 2.404825557695773 }));
            Assert.Equal(1.0, Real(cells.GetAt(0, 0)), 12);
            Assert.Equal(0.0, Real(cells.GetAt(1, 0)), 12);
            // Jn(n, x): the order first. J2(3) = 0.486091260585891.
            var jn = Slot(ValneBex.ZJn);
            Assert.Equal(0.486091260585891, Real(jn.Call(new NumVal(2.0), new NumVal(3.0))), 12);
            // A vector of orders against a scalar x gives J0(3) and J2(3).
            var orders = (MatVal)jn.Call(new MatVal(new[] { 0.0, 2.0 }), new NumVal(3.0));
            Assert.Equal(-0.260051954901933, Real(orders.GetAt(0, 0)), 12);
            Assert.Equal(0.486091260585891, Real(orders.GetAt(1, 0)), 12);
            // A scalar order against a vector of x values; the second cell is J2(1).
            var args = (MatVal)jn.Call(new NumVal(2.0), new MatVal(new[] { 3.0, 1.0 }));
            Assert.Equal(0.114903484931901, Real(args.GetAt(1, 0)), 12);
        }

        [Fact]
        public void NestedVectorsAreTakenCellByCell()
        {
            // Orders [2; [0; 2]] at x = 3: each cell, and each cell of the inner vector.
            var nested = new MatVal(new object[] { new NumVal(2.0), new MatVal(new[] { 0.0, 2.0 }) });
            // The result keeps the nesting, so cell 1 is itself a vector.
            var cells = (MatVal)Slot(ValneBex.ZJn).Call(nested, new NumVal(3.0));
            Assert.Equal(0.486091260585891, Real(cells.GetAt(0, 0)), 12);
            var inner = (MatVal)cells.GetAt(1, 0);
            Assert.Equal(-0.260051954901933, Real(inner.GetAt(0, 0)), 12);
            Assert.Equal(0.486091260585891, Real(inner.GetAt(1, 0)), 12);
        }

        [Fact]
        public void ScaledFormsDivideOutTheExponentialGrowth()
        {
            // I0.sc(x) = exp(-|x|) I0(x); K1.sc(x) = exp(x) K1(x).
            Assert.Equal(Math.Exp(-2.0) * 2.279585302336067, Real(Slot(ValneBex.EZI0).Call(new NumVal(2.0))), 12);
            Assert.Equal(Math.Exp(1.0) * 0.601907230197235, Real(Slot(ValneBex.EZK1).Call(new NumVal(1.0))), 12);
            Assert.Equal(0.355028053887817, Real(Slot(ValneBex.ZAi).Call(new NumVal(0.0))), 12);
        }

        [Fact]
        public void ArgumentsOutsideTheFunctionsRulesAreRejected()
        {
            // This MatVal constructor takes data, null, rows and columns. A 2 by 2 matrix is not a
            // vector.
            Assert.Equal("must be vector", Raised(() => Slot(ValneBex.ZJ0).Call(new MatVal(new double[] { 1, 2, 3, 4 }, null, 2, 2))));
            Assert.Equal("must be a scalar or a vector", Raised(() => Slot(ValneBex.ZJ0).Call(new StrVal("x"))));
            Assert.Equal("must be a scalar or a vector", Raised(() => Slot(ValneBex.ZJn).Call(new NumVal(1.0), new StrVal("x"))));
            // NumVal(1.0, 1.0) has a nonzero imaginary part, so the order is refused.
            Assert.Equal("must be real", Raised(() => Slot(ValneBex.ZJn).Call(new NumVal(1.0, 1.0), new NumVal(1.0))));
            // Vectors of 2 and 3 cells can't be paired cell by cell.
            Assert.Equal("array size mismatch", Raised(() => Slot(ValneBex.ZJn).Call(new MatVal(new[] { 1.0, 2.0 }), new MatVal(new[] { 1.0, 2.0, 3.0 }))));
        }
    }
}
