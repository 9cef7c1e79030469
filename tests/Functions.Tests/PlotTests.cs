using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Functions.Tests
{
    // Plot data (Efi.Plot, 082_Efi) as the plot module 065_MiviDor and 111's function table call
    // it: eval_xy_plot then format_xy_plot for an xy plot, maketrace and cplot for the traces of a
    // plot region, ReduceData through its table slot.
    public class PlotTests
    {
        public PlotTests() { new RuntimeOptions().SyncToThread(); }

        static MatVal Column(params double[] v)
        {
            var m = new MatVal(v.Length);
            m.m_dim = Dim.identity;
            for (int k = 0; k < v.Length; k++) m.SetAt(k, 0, new NumVal(v[k], 0.0, Dim.identity));
            return m;
        }

        static double Num(object m, int i) { return ((NumVal)((MatVal)m).GetLinear(i)).Real; }
        static object At(object m, int i) { return ((MatVal)m).GetLinear(i); }

        static string Raised(Action action) { return AppException.asAppException(Record.Exception(action)).Message; }

        // All four limits of an axis automatic, autoscaled (AxisOptions bits 0-4).
        const int Auto = 31;
        static readonly object[] NoLimits = new object[4];

        // A vector trace (065_MiviDor's vector_trace: maketrace with 0) whose lambdas return xs
        // and ys whatever their argument.
        static object VectorTrace(MatVal xs, MatVal ys)
        {
            var maketrace = DelegateFunction.make(new F<object, int, object, Function, Function, int, int>(Efi.Plot.maketrace), 6);
            Function fx = DelegateFunction.make(new F<object, object>(a => xs), 1);
            Function fy = DelegateFunction.make(new F<object, object>(a => ys), 1);
            return maketrace.Call(0, new NumVal(0), fx, fy, 1, 2);
        }

        [Fact]
        public void XyPlotDataCarriesThePointsAndTheirBounds()
        {
            var xs = Column(0, 1, 2, 3);
            var ys = Column(1, 0, 4, 9);
            var v = (MatVal)Efi.Plot.eval_xy_plot(1, xs, ys, new object[0], new object[0]);
            Assert.Equal("vector", ((StrVal)v.GetLinear(0)).IsString);

            var p = Efi.Plot.format_xy_plot((DimVal)v.GetLinear(0), (DimVal)v.GetLinear(1), (DimVal)v.GetLinear(2));
            Assert.Equal(9, ((MatVal)p).Rows);
            Assert.Equal(new double[] { 1, 0, 4, 9 }, new[] { Num(At(p, 1), 0), Num(At(p, 1), 1), Num(At(p, 1), 2), Num(At(p, 1), 3) });
            Assert.Equal(new double[] { 0, 3, 0, 9 }, new[] { Num(p, 2), Num(p, 3), Num(p, 5), Num(p, 6) });
            Assert.Equal("vector", ((StrVal)At(p, 8)).IsString);
        }

        [Fact]
        public void CplotGivesEachTraceItsPointsAndEachAxisItsStatistics()
        {
            var trace = VectorTrace(Column(1, 2, 3), Column(10, 40, 20));
            var r = Efi.Plot.cplot(0, 0, Auto, Auto, Auto, new[] { 0 }, new int[0], new[] { trace }, new object[0], NoLimits, NoLimits, NoLimits);

            // Points flattened as x0, y0, x1, y1 ...; the column ends with a curve break.
            var points = At(At(At(r, 3), 0), 3);
            Assert.Equal(new double[] { 1, 10, 2, 40, 3, 20 }, new[] { Num(points, 0), Num(points, 1), Num(points, 2), Num(points, 3), Num(points, 4), Num(points, 5) });
            Assert.Equal(-2e307, Num(points, 6));
            // Statistics: [labels, lower limit, upper limit, marker 1, marker 2, min, max, ...].
            var x = At(r, 0);
            var y = At(r, 1);
            Assert.Equal(new double[] { 1, 3 }, new[] { Num(x, 5), Num(x, 6) });
            Assert.Equal(new double[] { 10, 40 }, new[] { Num(y, 5), Num(y, 6) });
        }

        [Fact]
        public void ReduceDataDropsPointsNearerThanThePercentage()
        {
            var slot = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Plot.ReduceData), 4);
            var r = slot.Call(Column(0, 0.1, 5, 5.2, 10), Column(0, 0.1, 5, 5.2, 10), new NumVal(5), null);
            var x = At(r, 0);
            Assert.Equal(3, ((MatVal)x).Rows);
            Assert.Equal(new double[] { 0, 5, 10 }, new[] { Num(x, 0), Num(x, 1), Num(x, 2) });
        }

        // A pole is cut (a NaN pair inserted) where the sign flips and probes on both sides
        // confirm it; probes that are all undefined on one side prove nothing, so nothing is cut.
        [Fact]
        public void MassageDataCutsOnlyAPoleBothSidesConfirm()
        {
            double[] x = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
            Func<double, double> pole = t => -1 / (t - 4.5);
            Func<Func<double, double>, int> inserted = f =>
            {
                MatVal xs = Column(x), ys = Column(Array.ConvertAll(x, t => pole(t)));
                new Efi.Plot2D().massageData(0, ref ys, ref xs, DelegateFunction.make(new F<object, object>(t => new NumVal(f(((NumVal)t).Real))), 1));
                return ys.Rows - x.Length;
            };
            Assert.Equal(1, inserted(pole));
            Assert.Equal(0, inserted(t => t > 4 && t < 4.01 ? throw new ArithmeticException() : pole(t)));
        }

        // Create data (x, y and z grids) whose first x sample lies left of the clipping limit.
        [Fact]
        public void ContourDataKeepsTheGridLeftByTheClippingLimits()
        {
            Func<Func<int, int, double>, MatVal> grid = f =>
            {
                var g = new MatVal(new double[9], null, 3, 3);
                g.m_dim = Dim.identity;
                for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) g.SetAt(i, j, new NumVal(f(i, j), 0.0, Dim.identity));
                return g;
            };
            var data = new MatVal(3);
            data.SetAt(0, 0, grid((i, j) => i));
            data.SetAt(1, 0, grid((i, j) => j));
            data.SetAt(2, 0, grid((i, j) => i + j));
            var contours = new Efi.ContourMain(data, 0, Column(1.5, double.NaN, double.NaN, double.NaN), null).getContours(Column(2.5));
            Assert.NotNull(contours);
        }

        [Fact]
        public void PlotDataChecksItsInput()
        {
            var nested = Column(1, 2);
            nested.SetAt(0, 0, Column(1));
            Assert.Equal("may not be nested", Raised(() => Efi.Plot.format_xy_plot(new StrVal("vector"), nested, Column(1, 2))));
            var undefined = VectorTrace(Column(1, 2), Column(double.NaN, double.NaN));
            Assert.Equal("NoPointsToPlot", Raised(() => Efi.Plot.cplot(0, 0, Auto, Auto, Auto, new[] { 0 }, new int[0], new[] { undefined }, new object[0], NoLimits, NoLimits, NoLimits)));
            Assert.Equal("vectors must have the same length", Raised(() => Efi.Plot.ReduceData(Column(1, 2), Column(1), new NumVal(5), null)));
        }
    }
}
