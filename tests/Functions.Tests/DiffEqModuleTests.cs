using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Functions.Tests
{
    // numol as 111's function table calls it: through EfiDiffEQ (069), which binds the equation and
    // boundary functions the worksheet gives and joins the tables into one matrix.
    public class DiffEqModuleTests
    {
        public DiffEqModuleTests() { new RuntimeOptions().SyncToThread(); }

        static double R(object v) { return ((NumVal)v).Real; }

        [Fact]
        public void NumolSolvesTheHeatEquationFromTheWorksheetsFunctions()
        {
            // u_t = u_xx on [0, 1], u = 0 at both ends, u(x, 0) = sin(pi x): u(1/2, t) = exp(-pi^2 t).
            var pde = DelegateFunction.make(new F<object, object, object, object, object, object>((x, t, u, ux, uxx) => uxx), 5);
            var pinit = DelegateFunction.make(new F<object, object>(x => new NumVal(Math.Sin(Math.PI * R(x)))), 1);
            var bc = DelegateFunction.make(new F<object, object>(t =>
            {
                var m = new MatVal(1, 3);
                m.SetAt(0, 0, new NumVal(0.0));
                m.SetAt(0, 1, new NumVal(0.0));
                m.SetAt(0, 2, new StrVal("D"));
                return m;
            }), 1);
            var r = (MatVal)EfiDiffEQ.values.mc_numol_alt(new MatVal(new[] { 0.0, 1.0 }), new NumVal(21.0), new MatVal(new[] { 0.0, 0.1 }), new NumVal(3.0),
                new NumVal(1.0), new NumVal(0.0), pde, pinit, bc, null);
            Assert.Equal(21, r.Rows);
            Assert.Equal(Math.Exp(-Math.PI * Math.PI * 0.1), R(r.GetAt(10, 2)), 2);
        }
    }
}
