/*
 * Tests the Efi.Finance functions under the alias IxnoRen, once through an arity-5
 * DelegateFunction slot called with the typed Call_5 and otherwise by direct call. Optional
 * arguments are passed as null. Results are checked against hand-computed annuity and compounding
 * figures. The error test checks both the message and the Argument position of the AppException.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Xunit;
using IxnoRen = Efi.Finance;

namespace Numerics.Tests
{
    // The finance functions (087, assembly Efi.Finance) as 111's function table binds them under
    // the name IxnoRen; a left-out optional argument arrives as null.
    public class FinanceTests
    {
        public FinanceTests() { new RuntimeOptions().SyncToThread(); }

        static double Real(object v) { return ((NumVal)v).Real; }

        static AppException Raised(Action action) { return AppException.asAppException(Record.Exception(action)); }

        [Fact]
        public void PvSlotDiscountsAnAnnuityWithTheOptionalArgumentsLeftOut()
        {
            // The slot fixes arity 5: rate, periods, payment and two optional arguments.
            var pv = (Function)DelegateFunction.make(new F<object, object, object, object, object, object>(IxnoRen.pv), 5);
            // 360 monthly payments of -1000 at 5 percent a year; the outgoing payment is negative
            // and the present value is positive.
            object r = pv.Call_5<object, object, object, object, object, object>(
                new NumVal(0.05 / 12), new NumVal(360.0), new NumVal(-1000.0), null, null);
            Assert.Equal(186281.62, Real(r), 2);
        }

        [Fact]
        public void CompoundingFormulasComputedHereAgreeWithTheAnnuityOnes()
        {
            var flows = new MatVal(new[] { 100.0, 100.0, 100.0 });
            // Three end-of-period payments of 100 at 10%: fvc and fv give the same future value.
            Assert.Equal(331.0, Real(IxnoRen.fvc(new NumVal(0.1), flows)), 9);
            // 100 at the ends of three periods grows to 121 + 110 + 100 = 331. fv returns the
            // opposite sign of the payment, so it gives -331.
            Assert.Equal(-331.0, Real(IxnoRen.fv(new NumVal(0.1), new NumVal(3.0), new NumVal(100.0), null, null)), 9);
            // 100 growing to 121 over 2 periods gives sqrt(1.21) - 1 = 0.1, and ln(1.21)/ln(1.1) =
            // 2 periods.
            Assert.Equal(0.1, Real(IxnoRen.crate(new NumVal(2.0), new NumVal(100.0), new NumVal(121.0))), 12);
            Assert.Equal(2.0, Real(IxnoRen.cnper(new NumVal(0.1), new NumVal(100.0), new NumVal(121.0))), 12);
            // Interest and principal over all periods add up to the payments made.
            object[] loan = { new NumVal(0.01), new NumVal(12.0), new NumVal(1000.0), new NumVal(1.0), new NumVal(12.0), null };
            // Periods 1 through 12 of a 12-period loan of 1000 at 1 percent, with the last
            // argument left out.
            double interest = Real(IxnoRen.cumint(loan[0], loan[1], loan[2], loan[3], loan[4], loan[5]));
            double principal = Real(IxnoRen.cumprn(loan[0], loan[1], loan[2], loan[3], loan[4], loan[5]));
            // All principal paid over the full term returns the 1000 borrowed, so the result
            // carries a negative sign.
            Assert.Equal(-1000.0, principal, 9);
            // Interest plus principal over all twelve periods equals twelve payments.
            Assert.Equal(12 * Real(IxnoRen.pmt(loan[0], loan[1], loan[2], null, null)), interest + principal, 9);
        }

        [Fact]
        public void ArgumentsAreCheckedAtTheirPosition()
        {
            // Argument is counted from 1, so the non-integer period count in second place reports
            // 2.
            var e = Raised(() => IxnoRen.pv(new NumVal(0.1), new NumVal(2.5), new NumVal(1.0), null, null));
            Assert.Equal("must be integer", e.Message);
            Assert.Equal(2u, e.Argument);
            // Zero periods fail a stricter check than non-integers.
            e = Raised(() => IxnoRen.pmt(new NumVal(0.1), new NumVal(0.0), new NumVal(1.0), null, null));
            Assert.Equal("must be positive integer", e.Message);
            // A rate built by NumVal.NumDv from two parts is refused at position 1.
            e = Raised(() => IxnoRen.npv(NumVal.NumDv(0.1, 1.0), new MatVal(new[] { 1.0 })));
            Assert.Equal("must be real", e.Message);
            Assert.Equal(1u, e.Argument);
            // A scalar where a cash-flow vector is expected is refused at position 1.
            e = Raised(() => IxnoRen.irr(new NumVal(1.0), null));
            Assert.Equal("must be real vector", e.Message);
            Assert.Equal(1u, e.Argument);
        }
    }
}
