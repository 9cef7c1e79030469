/*
 * Checks the core element-wise functions, both as direct calls and through one-argument slots
 * called with Call_1, the way the function table binds them. A scalar gives a scalar and a vector
 * gives a vector of the same length. An empty vector stays an empty 0 by 1 vector, and a scalar
 * paired with a vector keeps its operand order. The tests also cover complex erfc far up the
 * imaginary axis, reading a complex number from text, and the errors for text or a matrix.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Numerics.Tests
{
    // Efi.Core (006, assembly talnelin) as 111's function table binds it: a one-argument slot is
    // DelegateFunction.make(new F<object, object>(Efi.Core.x), 1), called with Call_1.
    public class CoreTests
    {
        public CoreTests() { new RuntimeOptions().SyncToThread(); }

        static Function Slot(F<object, object> f) { return DelegateFunction.make(f, 1); }

        /// <summary>
        /// Reads the first column of a MatVal into doubles, casting each cell to NumVal.
        /// </summary>
        static double[] Reals(object v)
        {
            var m = (MatVal)v;
            var r = new double[m.Rows];
            for (int i = 0; i < r.Length; i++) r[i] = ((NumVal)m.GetAt(i, 0)).Real;
            return r;
        }

        static AppException Raised(Action action) { return AppException.asAppException(Record.Exception(action)); }

        [Fact]
        public void CoshSlotComputesAComplexScalarAndEachCellOfAVector()
        {
            var cosh = Slot(Efi.Core.cosh);
            // cosh(iπ) = cos π = -1, with zero imaginary part.
            var z = (NumVal)cosh.Call_1<object, object>(NumVal.NumDv(0.0, Math.PI));
            Assert.Equal(-1.0, z.Real, 12);
            Assert.Equal(0.0, z.Imag, 12);
            Assert.Equal(new[] { 1.0, Math.Cosh(2.0) }, Reals(cosh.Call_1<object, object>(new MatVal(new[] { 0.0, 2.0 }))));
        }

        [Fact]
        public void ArgumentsThatAreNotScalarsOrVectorsAreReported()
        {
            Assert.Equal("must be a scalar or a vector", Raised(() => Efi.Core.cosh("x")).Message);
            var e = Raised(() => Efi.Core.cosh(new MatVal(new double[] { 1, 2, 3, 4 }, null, 2, 2)));
            Assert.Equal("must be vector", e.Message);
            // For the function's only argument the reported position is 1.
            Assert.Equal(1u, e.Argument);
        }

        [Fact]
        public void ElementWiseFunctionsKeepTheOperandOrderOfAScalarAndAVector()
        {
            var v = new MatVal(new[] { 1.0, 2.0, 3.0 });
            // 2 - [1, 2, 3] = [1, 0, -1], and reversing the operands flips the signs.
            Assert.Equal(new[] { 1.0, 0.0, -1.0 }, Reals(Efi.Core.sub(new NumVal(2.0), v)));
            Assert.Equal(new[] { -1.0, 0.0, 1.0 }, Reals(Efi.Core.sub(v, new NumVal(2.0))));
            // Math.Atan2 takes y first, so matching Math.Atan2(1, 2) means the vector cell is y
            // and the scalar 2 is x.
            Assert.Equal(Math.Atan2(1.0, 2.0), Reals(Efi.Core.atan2(new NumVal(2.0), v))[0], 12);
        }

        [Fact]
        public void ElementWiseFunctionsOfAnEmptyVectorGiveAnEmptyVector()
        {
            // Zero rows and one column make an empty column vector.
            var empty = new MatVal(new double[0], null, 0, 1);
            foreach (var f in new F<object, object>[] { Efi.Core.cosh, Efi.Core.atan, Efi.Core.acosh })
            {
                var r = (MatVal)Slot(f).Call_1<object, object>(empty);
                Assert.Equal(0, r.Rows);
                Assert.Equal(1, r.Cols);
            }
        }

        [Fact]
        public void ComplexErfcFarUpTheImaginaryAxisMatchesItsAsymptoticSeries()
        {
            // erfc(0.5+7i) = -7.244141241089819e19 - 9.649107367735167e19i
            var z = (NumVal)Efi.Core.erfc(NumVal.NumDv(0.5, 7.0));
            // Dividing by 1e20 brings the values near 1, so the 12-decimal comparison covers their
            // leading digits.
            Assert.Equal(-0.7244141241089819, z.Real / 1e20, 12);
            Assert.Equal(-0.9649107367735167, z.Imag / 1e20, 12);
        }

        [Fact]
        public void Str2numReadsAComplexLiteralAndReportsText()
        {
            // Spaces around the literal are accepted.
            var z = (NumVal)Efi.Core.str2num(" 1.5-2i ");
            Assert.Equal(1.5, z.Real);
            Assert.Equal(-2.0, z.Imag);
            Assert.Equal("invalid argument", Raised(() => Efi.Core.str2num("abc")).Message);
            // Converting to a vector with str2vec and back with vec2str returns the original text.
            Assert.Equal("AB", Efi.Core.vec2str(Efi.Core.str2vec("AB")));
        }
    }
}
