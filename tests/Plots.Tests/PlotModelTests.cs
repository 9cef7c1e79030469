using System;
using System.Linq;
using System.Windows;
using Lorrevex;
using Mpl.Run;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Plots.Model;
using Valbeza.Controls.Plots.Presenter;
using Xunit;

namespace Plots.Tests
{
    // The model side of a 2-D plot of a function: the plot data the engine's plot module makes of
    // the range and result values (MiviDor.op_xy_plot2 over Efi.Plot's eval_xy_plot and
    // format_xy_plot), read by a trace (TraceModel through 101's Trace2DResultConverter), and the
    // axes scaled to the trace's data.
    public class PlotModelTests
    {
        public PlotModelTests() { new RuntimeOptions().SyncToThread(); }

        static MatVal Column(params double[] v)
        {
            var m = new MatVal(v.Length);
            m.m_dim = Dim.identity;
            for (int k = 0; k < v.Length; k++) m.SetAt(k, 0, new NumVal(v[k], 0.0, Dim.identity));
            return m;
        }

        // The engine result as the worksheet receives it: numbers, strings and matrices as result
        // nodes (the conversion 127's ValueToIResultNodeTransform makes of the engine's values).
        internal static IResultNode Node(object value)
        {
            var factory = SimpleResultNodeFactory.Default;
            switch (value)
            {
                case MatVal m:
                    var matrix = factory.CreateEagerMatrixResultNode(m.Rows, m.Cols);
                    for (int i = 0; i < m.Rows; i++)
                        for (int j = 0; j < m.Cols; j++)
                            matrix.SetElementAt(i, j, Node(m.GetAt(i, j)));
                    return matrix;
                case StrVal s:
                    return factory.CreateStringResultNode(s.IsString);
                case NumVal n:
                    return factory.CreateRealResultNode(n.Real);
                default:
                    return factory.CreateRealResultNode(Convert.ToDouble(value));
            }
        }

        static object PlotData(MatVal xs, MatVal ys)
        {
            return MiviDor.values.op_xy_plot2(1, xs, ys, new NumVal(1.0), new NumVal(1.0), new object[0], new object[0]);
        }

        static TraceModel Trace(AxisModel x, AxisModel y)
        {
            return new TraceModel(PlotType.XY, x, new EquationItem(null), y, new EquationItem(null));
        }

        [Fact]
        public void XyPlotOfAFunctionGivesTheTracePointsAndTheAxesTheirScale()
        {
            var x = new AxisModel(AxesType.X, PlotType.XY);
            var y = new AxisModel(AxesType.Y, PlotType.XY);
            var trace = Trace(x, y);
            ITraceModel analyzed = null;
            trace.AnalyzedDataChanged += t => analyzed = t;

            trace.SetResult(Node(PlotData(Column(0, 1, 2, 3), Column(0, 1, 4, 9))));

            Assert.Same(trace, analyzed);
            Assert.Null(trace.Error);
            Assert.Equal(new[] { new Point(0, 0), new Point(1, 1), new Point(2, 4), new Point(3, 9) }, trace.PlottingPoints);
            Assert.Equal(new Point(0, 0), trace.TopLeft);
            Assert.Equal(new Point(3, 9), trace.BottomRight);

            // The presenter's common range: the data bounds of the axis' traces.
            x.SetRange(trace.TopLeft.X, trace.BottomRight.X);
            y.SetRange(trace.TopLeft.Y, trace.BottomRight.Y);
            Assert.Equal((0.0, 3.0), (x.Start, x.End));
            Assert.Equal((0.0, 9.0), (y.Start, y.End));
            Assert.Equal(Enumerable.Range(0, 10).Select(i => (double)i), y.TickValues);
        }

        [Fact]
        public void TypedLimitsAndSecondTickOverrideTheData()
        {
            var y = new AxisModel(AxesType.Y, PlotType.XY);
            y.SetRange(0.3, 9.2);
            y.StartExpression.Value = -5;
            y.SecondTickExpression.Value = 0;
            Assert.Equal((-5.0, 10.0), (y.Start, y.End));
            Assert.Equal(new double[] { -5, 0, 5, 10 }, y.TickValues);

            y.StartExpression.Value = double.NaN;
            y.SecondTickExpression.Value = double.NaN;
            y.Scaling = AxisScaling.Logarithmic;
            Assert.Equal(new double[] { 0.1, 1, 10 }, y.TickValues);
        }

        // An axis writes its tick values in the decimal places of its number format (three while it
        // has none), which the number format bar sets; the axis and the format are WPF, their
        // formatter is not.
        [Fact]
        public void TickValuesAreWrittenInTheAxisDecimalPlaces()
        {
            Assert.Equal("3.142", TickmarkFormatter.Default.FormatReal(Math.PI));
            Assert.Equal("3.14159", TickmarkFormatter.Default.FormatReal(Math.PI, 5));
            Assert.Equal("3", TickmarkFormatter.Default.FormatReal(Math.PI, 0));
        }

        [Fact]
        public void LimitsThatCannotBeDrawnAreRefusedAndTheOldOnesStay()
        {
            var x = new AxisModel(AxesType.X, PlotType.XY);
            x.SetRange(0, 3);
            x.EndExpression.Value = -1;
            Assert.Equal(PlotErrorCodes.ErrorMinToBeSmallerThanMax, x.ErrorCode);
            Assert.Equal((0.0, 3.0), (x.Start, x.End));

            x.EndExpression.Value = 3;
            x.SecondTickExpression.Value = -1;
            Assert.Equal(PlotErrorCodes.ErrorSecondTickToBeGreaterThanMin, x.ErrorCode);
            x.SecondTickExpression.Value = 0.001;
            Assert.Equal(PlotErrorCodes.ErrorTooManyTickmarks, x.ErrorCode);

            x.SecondTickExpression.Value = double.NaN;
            x.StartExpression.Value = -2;
            x.Scaling = AxisScaling.Logarithmic;
            Assert.Equal(PlotErrorCodes.ErrorOneLimitMustBePositive, x.ErrorCode);
        }

        [Fact]
        public void AResultThatIsNoPlotDataOrThatThePlotRefusesBecomesTheTraceError()
        {
            var trace = Trace(new AxisModel(AxesType.X, PlotType.XY), new AxisModel(AxesType.Y, PlotType.XY));
            trace.SetResult(SimpleResultNodeFactory.Default.CreateRealResultNode(2));
            Assert.Equal(PlotErrorCodes.ResultIsNotAMatrix, trace.Error.ErrorCode);
            Assert.Empty(trace.PlottingPoints);

            trace.ValidateTraceVsPlotType += () => throw new PlotInvalidResultException(PlotErrorCodes.ShouldHaveOnlyOneLabelVector);
            trace.SetResult(Node(PlotData(Column(0, 1), Column(1, 2))));
            Assert.Equal(PlotErrorCodes.ShouldHaveOnlyOneLabelVector, trace.Error.ErrorCode);
            Assert.Empty(trace.PlottingPoints);
        }
    }
}
