/*
 * Tests Efi.Graphics.CreateMesh and CreateSpace, which sample a Function over parameter ranges.
 * Surface wraps a C# lambda over two reals as an arity-2 Function, and Args boxes plain numbers as
 * NumVal range arguments. The mesh result holds x, y and z matrices read by linear index. Errors
 * are checked by message, and for CreateSpace by argument position.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Numerics.Tests
{
    public class GraphicsTests
    {
        /// <summary>
        /// Each test runs on a fresh RuntimeOptions synced to its thread.
        /// </summary>
        public GraphicsTests() { new RuntimeOptions().SyncToThread(); }

        // A function of two variables as the table hands it on (111's values.HelpersAndMenuWrappers.cs: arity 1, no mapping).
        static Function Surface(Func<double, double, object> f) =>
            DelegateFunction.make(new F<object, object, object>((s, t) => f(((NumVal)s).Real, ((NumVal)t).Real)), 2);

        /// <summary>
        /// Each double becomes a NumVal boxed as object, the form CreateMesh takes its ranges in.
        /// </summary>
        static object[] Args(params double[] v) => Array.ConvertAll(v, d => (object)new NumVal(d));

        static string Raised(Action action) { return AppException.asAppException(Record.Exception(action)).Message; }

        [Fact]
        public void CreateMeshSamplesTheRangesIntoXYAndZ()
        {
            // Ranges s from 0 to 1 and t from 0 to 2 with 3 by 2 samples. s takes 0, 0.5, 1 down
            // the rows and t takes 0, 2 across the columns, so column 1 of z is 2s = 0, 1, 2.
            var mesh = (MatVal)Efi.Graphics.CreateMesh(1, Surface((s, t) => new NumVal(s * t)), null, Args(0, 1, 0, 2, 3, 2));
            MatVal x = (MatVal)mesh.GetLinear(0), y = (MatVal)mesh.GetLinear(1), z = (MatVal)mesh.GetLinear(2);
            Assert.Equal(new[] { 3, 2 }, new[] { z.Rows, z.Cols });
            Assert.Equal(new[] { 0.0, 0.5, 1.0 }, x.real_column(1));
            Assert.Equal(new[] { 2.0, 2.0, 2.0 }, y.real_column(1));
            Assert.Equal(new[] { 0.0, 1.0, 2.0 }, z.real_column(1));
        }

        [Fact]
        public void CountsIncompleteRangesAndOtherResultsAreRejected()
        {
            var f = Surface((s, t) => new NumVal(s));
            // A single count of 1, a range list cut off after three values, and a function
            // returning text with default ranges each give their own error.
            Assert.Equal("must be integer greater than 1", Raised(() => Efi.Graphics.CreateMesh(1, f, null, Args(1))));
            Assert.Contains("too_few_arguments", Raised(() => Efi.Graphics.CreateMesh(1, f, null, Args(0, 1, 0))));
            Assert.Equal("function must return a scalar or a 3 element real vector",
                Raised(() => Efi.Graphics.CreateMesh(1, Surface((s, t) => new StrVal("x")), null, null)));
        }

        // CreateSpace(F, s0, s1): a second bound in other units than the first is reported at its
        // own position, 3, as CreateMesh reports its bounds.
        [Fact]
        public void SpaceCurveBoundOfOtherUnitsIsReportedAtItsPosition()
        {
            // The identity curve cannot fail itself, so only the bounds decide the error.
            var curve = DelegateFunction.make(new F<object, object>(t => t), 1);
            var bounds = new object[] { new NumVal(1.0, 0.0, Dim.identity), new NumVal(2.0, 0.0, Dim.Parse("V{Length 60000}")) };
            Assert.Equal(3u, AppException.asAppException(Record.Exception(() => Efi.Graphics.CreateSpace(0, curve, null, bounds))).Argument);
        }
    }
}
