using System;
using Lorrevex;
using Mpl.Run;
using Xunit;
using Table = McdDynamicEfi.values;

namespace Numerics.Tests
{
    // 111's function table (assembly McdDynamicEfi) as the engine binds it: each mc_ slot is the
    // Function that McdRun.values.menufunc made in Update() from a DelegateFunction over a library.
    public class FunctionTableTests
    {
        public FunctionTableTests() { new RuntimeOptions().SyncToThread(); }

        static Function Slot(object slot) { return (Function)slot; }

        static double Real(object v) { return ((NumVal)v).Real; }

        static double Cell(object m, int i, int j) { return Real(((MatVal)m).GetAt(i, j)); }

        static string Raised(Action action) { return AppException.asAppException(Record.Exception(action)).Message; }

        [Fact]
        public void SlotsOfEachLibraryCompute()
        {
            Assert.Equal(0.765197686557967, Real(Slot(Table.mc_J0).Call(new NumVal(1.0))), 12);          // Elveno.Bessel (ValneBex)
            Assert.Equal(24.0, Real(Slot(Table.mc_Γ).Call(new NumVal(5.0))), 10);                        // Efi.Special (CyleZa), optional 2nd left out
            Assert.Equal(0.398942280401433, Real(Slot(Table.mc_dnorm).Call(new NumVal(0.0), new NumVal(0.0), new NumVal(1.0))), 12); // Efi.Statistics
            var line = Slot(Table.mc_line).Call(new MatVal(new[] { 0.0, 1, 2, 3 }), new MatVal(new[] { 4.0, 2, 0, -2 }));   // Efi.Fitting
            Assert.Equal(4.0, Cell(line, 0, 0), 10);
            Assert.Equal(-2.0, Cell(line, 1, 0), 10);
            Function decay = DelegateFunction.make(new F<object, object, object>((x, y) => new MatVal(new[] { -((MatVal)y).get_real(0) })), 2);
            var ode = Slot(Table.mc_rkfixed).Call(new MatVal(new[] { 1.0 }), new NumVal(0.0), new NumVal(1.0), new NumVal(10.0), decay); // Efi.DiffEq
            Assert.Equal(Math.Exp(-1.0), Cell(ode, 10, 1), 5);
            var haar = Slot(Table.mc_daublet).Call(new NumVal(2.0));                                      // Efi.Wavelets
            var w = Slot(Table.mc_dwt).Call(new MatVal(new[] { 1.0, 3, 5, 7 }), new NumVal(1.0), haar);
            Assert.Equal(Math.Sqrt(2.0) * 2, Math.Abs(Cell(w, 0, 0)), 10);
            var rref = Slot(Table.mc_rref).Call(new MatVal(new[] { 2.0, 1, 4, 3 }, null, 2, 2));          // Efi.Matrix
            Assert.Equal(1.0, Cell(rref, 0, 0), 12);
            Assert.Equal(0.0, Cell(rref, 0, 1), 12);
            Assert.Equal(210.0, Real(Slot(Table.mc_fv).Call(new NumVal(0.1), new NumVal(2.0), new NumVal(-100.0))), 10); // Efi.Finance (IxnoRen)
            var design = Slot(Table.mc_fullfact).Call(new NumVal(2.0));                                  // Elveno.Sixsigma (ZalveTo)
            Assert.Equal(5, ((MatVal)design).Rows);                                                       // header row, then 2^2 runs
            Assert.Equal(new[] { 2.0, 1, 1, -1 }, new[] { Cell(design, 2, 0), Cell(design, 2, 1), Cell(design, 2, 2), Cell(design, 2, 3) });
        }

        // An interpolant over a solution whose abscissa descends (x = 2, 1, 0): make_interp flips
        // the table to ascending order and evaluates inside [low, high].
        [Fact]
        public void ReversedInterpolantEvaluatesInsideItsBounds()
        {
            var data = new MatVal(new[] { 2.0, 1, 0, 4, 1, 0 }, null, 3, 2);
            var f = Slot(Table.make_interp(true, data, new NumVal(0.0), new NumVal(2.0), 1));
            Assert.Equal(1.0, Real(f.Call(new NumVal(1.0))), 10);
            Assert.Equal(4.0, Real(f.Call(new NumVal(2.0))), 10);
        }

        [Fact]
        public void PremiumSlotsAreRefusedInRestrictedModeAndLibraryErrorsComeThrough()
        {
            // menufunc wraps every slot bound without the free marker (J0) in Premium; fv is free.
            RuntimeOptions.s_restricted_mode = true;
            try
            {
                Assert.Equal("premium%_only", Raised(() => Slot(Table.mc_J0).Call(new NumVal(1.0))));
                Assert.Equal(210.0, Real(Slot(Table.mc_fv).Call(new NumVal(0.1), new NumVal(2.0), new NumVal(-100.0))), 10);
            }
            finally { RuntimeOptions.s_restricted_mode = false; }
            // Errors raised inside a library come through the slot's wrappers.
            Assert.Equal("must be positive integer", Raised(() => Slot(Table.mc_fullfact).Call(new NumVal(0.0))));
        }
    }
}
