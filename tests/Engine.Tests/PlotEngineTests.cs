using System;
using System.Collections;
using System.IO;
using System.Linq;
using Engine.Command;
using Lorrevex;
using Mathcad.Automation;
using Xunit;

namespace Engine.Tests
{
    // Plots, input/output values and spreadsheets as the worksheet writes their RL, through the
    // engine as the console tools join it: the plot data of 2-D traces (067's TraceModel:
    // (xyplot2 x y xscale yscale xmin xmax points-1)) and of 3-D plots (067's PlotModel3D), an
    // identifier's value (068's ScaledEvaluation), a spreadsheet's component (048's
    // ExcelComponentModel) with its input and output fragments as its children.
    public class PlotEngineTests : IDisposable
    {
        readonly CommandKernel m_kernel = new CommandKernel();

        public void Dispose()
        {
            m_kernel.Unload();
        }

        // The value of each request, in order (a definition has none).
        object[] Values(params string[] rls)
        {
            m_kernel.Initialize();
            VirtualDocument doc = m_kernel.CurrentDocument;
            foreach (string rl in rls)
                doc.StartRequest(rl, InputModeName.RL, EditingModeName.Insert);
            return Enumerable.Range(0, rls.Length).Select(i =>
            {
                IDictionary d = doc.GetValue(i);
                Assert.False(d.Contains("%errors"));
                return ValueFactory.FromAutomation(d["%result"]);
            }).ToArray();
        }

        static double[] Reals(object m)
        {
            MatVal v = (MatVal)m;
            return Enumerable.Range(0, v.Rows * v.Cols).Select(k => ((NumVal)v.GetLinear(k)).Real).ToArray();
        }

        // x undefined: a quick plot of sin over the default range, -10..10, in 5 points.
        [Fact]
        public void QuickPlotTraceGetsItsPointsFromThePlotModule()
        {
            MatVal r = (MatVal)Values("(eval (numeric (xyplot2 x (sin x) (number 1) (number 1) (number NaN) (number NaN) 4)))")[0];

            Assert.Equal(new[] { -10.0, -5, 0, 5, 10 }, Reals(r.GetLinear(0)));
            Assert.Equal(new[] { -10.0, -5, 0, 5, 10 }.Select(Math.Sin), Reals(r.GetLinear(1)));
            Assert.Equal("parametric", ((StrVal)r.GetLinear(6)).m_string);
        }

        // A range variable is plotted over its own range; the typed limits are for a quick plot.
        [Fact]
        public void RangeVariableTraceIsPlottedOverItsRange()
        {
            MatVal r = (MatVal)Values("(define x (op_range2 (number 0) (number 3)))",
                "(eval (numeric (xyplot2 x (op_power x (number 2)) (number 1) (number 1) (number 0) (number 1) 499)))")[1];

            Assert.Equal(new[] { 0.0, 1, 2, 3 }, Reals(r.GetLinear(0)));
            Assert.Equal(new[] { 0.0, 1, 4, 9 }, Reals(r.GetLinear(1)));
            Assert.Equal("range", ((StrVal)r.GetLinear(6)).m_string);
        }

        // x and y undefined: a surface over -10..10 in both, on the 3 x 3 grid the plot asks for.
        [Fact]
        public void ThreeDPlotOfAnExpressionIsASurfaceOverItsTwoVariables()
        {
            MatVal r = (MatVal)Values("(eval (numeric (plot3d (op_mult x y) (number 1) (list) (list (number 3) (number 3)) (list))))")[0];

            Assert.Equal(2.0, ((NumVal)r.GetLinear(0)).Real);
            Assert.Equal(new[] { 100.0, 0, -100, 0, 0, 0, -100, 0, 100 }, Reals(((MatVal)r.GetLinear(1)).GetLinear(2)));
        }

        [Fact]
        public void IdentifierValueAndItsInverseScale()
        {
            object[] v = Values("(define x (number 3))", "(eval (numeric (x)))", "(eval (numeric (op_scale_inverse x (number 2))))");

            Assert.Equal(3.0, ((NumVal)v[1]).Real);
            Assert.Equal(1.5, ((NumVal)v[2]).Real);
        }

        // mcengtest's storage component, registered with the engine under the spreadsheet's id: the
        // input fragment gives it A1, the output fragment reads A1 back into y.
        [Fact]
        public void SpreadsheetComponentTakesItsInputsAndGivesItsOutputs()
        {
            CommandKernel.WriteOverview = false;
            string script = Path.Combine(Path.GetTempPath(), "PlotEngineTests." + Guid.NewGuid().ToString("N") + ".test");
            File.WriteAllText(script,
                "mode display String\n" +
                "register-component DummyComponent1 7\n" +
                "insert (define (op_matrix 1 1 (list y)) (named-component:0x00000001 mc_excel{VARIABLE} 7 %@ (op_matrix 1 1 (list y))))\n" +
                "go 0\n" +
                "add-child (fragment (define (subscript mc_excel{VARIABLE} (string \"A1\")) (op_add (number 1) (number 2))))\n" +
                "go 0\n" +
                "add-after (fragment (define y (subscript mc_excel{VARIABLE} (string \"A1\"))))\n" +
                "go up\n" +
                "go end\n" +
                "insert (op_mult y (number 2))\n" +
                "wait all\n" +
                "assert value 1 = 6\n" +
                "assert component-value A1 in 7 = 3\n");
            TextWriter old = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try { Engine.Test.ScriptDriver.Main(new[] { script }); }
            finally { Console.SetOut(old); File.Delete(script); }

            Assert.Contains("Assertions: 2 of 2 (100%) succeeded.", output.ToString());
        }
    }
}
