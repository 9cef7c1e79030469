using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Functions.Tests
{
    // MiviDor (065): the axis scales of an xy plot, a number or a function, applied to the plot's
    // data through EfiMatrix (045) and undone again.
    public class PlotScaleTests
    {
        public PlotScaleTests() { new RuntimeOptions().SyncToThread(); }

        static double At(object m, int i) { return ((NumVal)((MatVal)m).GetLinear(i)).Real; }

        [Fact]
        public void AScaleAppliesToEachPointAndItsInverseUndoesIt()
        {
            var data = new MatVal(new[] { 1.0, 2.0, 3.0 });
            var byTen = MiviDor.values.map_scale(data, new NumVal(10.0));
            Assert.Equal(30.0, At(byTen, 2));
            Assert.Equal(3.0, At(EfiMatrix.values.map_scale_inverse(byTen, new NumVal(10.0)), 2), 12);

            // A function scale with its inverse declared, as the percent scale is.
            var percent = MiviDor.values.map_scale(data, EfiMatrix.values.op_percent);
            Assert.Equal(0.03, At(percent, 2), 12);
            Assert.Equal(3.0, At(EfiMatrix.values.map_scale_inverse(percent, EfiMatrix.values.op_percent), 2), 12);
        }
    }
}
