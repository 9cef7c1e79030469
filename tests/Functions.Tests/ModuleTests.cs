/*
 * Calls operators of TalneLin.values and EfiMatrix.values directly on NumVal, StrVal and MatVal
 * arguments: string concatenation, element-wise comparison, the polar constructor and range
 * vectors. Each test checks a result, then the AppException a wrong argument raises, by its
 * Message or its Argument index counted from 1.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Functions.Tests
{
    // The generated modules TalneLin (005, built into talnelin) and EfiMatrix (045): their own
    // operators over runtime values, as 111's function table and the compiled worksheet call them.
    public class ModuleTests
    {
        public ModuleTests() { new RuntimeOptions().SyncToThread(); }

        static NumVal N(double v) { return new NumVal(v); }
        static double R(object v) { return ((NumVal)v).Real; }
        static string Raised(Action action) { return AppException.asAppException(Record.Exception(action)).Message; }

        static MatVal Column(params double[] v)
        {
            var m = new MatVal(v.Length, 1);
            // SetLinear fills the n x 1 matrix from top to bottom.
            for (int k = 0; k < v.Length; k++) m.SetLinear(k, N(v[k]));
            return m;
        }

        [Fact]
        public void ConcatJoinsStringsAndNamesTheFirstThatIsNot()
        {
            Assert.Equal("abcd", ((StrVal)TalneLin.values.mc_concat(new object[] { new StrVal("ab"), new StrVal("cd") })).Field1);
            // The number is the second element, so Argument is 2.
            Assert.Equal(2u, AppException.asAppException(Record.Exception(() => TalneLin.values.mc_concat(new object[] { new StrVal("ab"), N(3) }))).Argument);
        }

        [Fact]
        public void ComparisonsGoElementByElementOverAMatrix()
        {
            // (1, 2, 3) >= 2 gives 0, 1, 1 as numbers, one per element.
            var r = (MatVal)TalneLin.values.op_geq(Column(1, 2, 3), N(2));
            Assert.Equal(new[] { 0.0, 1.0, 1.0 }, new[] { R(r.GetLinear(0)), R(r.GetLinear(1)), R(r.GetLinear(2)) });
            Assert.Equal("incomparable", Raised(() => TalneLin.values.op_lt(N(1), new StrVal("a"))));
        }

        [Fact]
        public void PolarMakesTheComplexNumber()
        {
            // 2(cos pi/2 + i sin pi/2) = 2i; the real part differs from 0 only by rounding.
            var z = (NumVal)EfiMatrix.values.op_polar(N(2), N(Math.PI / 2));
            Assert.Equal(0.0, z.Real, 12);
            Assert.Equal(2.0, z.Imag, 12);
            Assert.Equal("must be vector", Raised(() => EfiMatrix.values.op_polar(N(1), new MatVal(2, 2))));
        }

        [Fact]
        public void VecMakesTheVectorOfARange()
        {
            // Stepping from 1 by 3 - 1 = 2 up to 7 gives 1, 3, 5, 7: four entries, the last 7.
            var v = (MatVal)EfiMatrix.values.mc_vec_3(N(1), N(3), N(7));
            Assert.Equal(4, v.Rows);
            Assert.Equal(7.0, R(v.GetLinear(3)));
            // A second value equal to the first gives a step of 0, which is refused.
            Assert.Equal("illegal range", Raised(() => EfiMatrix.values.mc_vec_3(N(1), N(1), N(7))));
        }
    }
}
