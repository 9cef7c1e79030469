using System.Linq;
using Lorrevex;
using Mpl.Run;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Plots.Plot3D.Model;
using Xunit;

namespace Plots.Tests
{
    // The model side of a 3-D plot of a function: the plot data the engine's plot3d makes of
    // f(x, y) (Efi.Plot over Plot3D's explicit surface and Elveno's mesh), read into the surface
    // a 3-D trace draws (SurfaceData3D: the grid and its two triangles per cell).
    public class Plot3DModelTests
    {
        public Plot3DModelTests() { new RuntimeOptions().SyncToThread(); }

        [Fact]
        public void SurfacePlotOfAFunctionGivesTheGridMeshAndLimits()
        {
            var f = DelegateFunction.make(new F<object, object, object>((x, y) =>
                new NumVal(((NumVal)x).Real + 2 * ((NumVal)y).Real)), 2);
            var grid = new MatVal(2);
            grid.SetAt(0, 0, new NumVal(3.0, 0.0, Dim.identity));
            grid.SetAt(1, 0, new NumVal(4.0, 0.0, Dim.identity));

            var data = Efi.Plot.plot3d_(1, f, null, null, grid, null);
            var surface = SurfaceData3D.FromResult(PlotModelTests.Node(data));

            Assert.NotNull(surface);
            Assert.Equal(SurfaceData3D.ExplicitSurface, surface.Kind);
            Assert.Equal(TraceType3D.Surface, surface.DefaultTraceType);
            Assert.Equal(12, surface.Rows * surface.Columns);
            // Two triangles per cell of the 3 x 4 grid, every vertex on z = x + 2y.
            Assert.Equal((surface.Rows - 1) * (surface.Columns - 1) * 6, surface.TriangleIndices.Length);
            for (var k = 0; k < surface.Positions.Length; k += 3)
                Assert.Equal(surface.Positions[k] + 2 * surface.Positions[k + 1], surface.Positions[k + 2], 9);
            // Default x and y limits -10..10; z spans -30..30.
            Assert.Equal(new[] { -10.0, 10.0, -10.0, 10.0, -30.0, 30.0 }, surface.Limits.Select(v => System.Math.Round(v, 9)));
        }
    }
}
