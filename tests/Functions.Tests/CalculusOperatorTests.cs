/*
 * Runs EfiCalculus's operators on a cube function wrapped by DelegateFunction.make: op_deriv_2 and
 * op_integral_0 must return numbers, and op_limit must raise rather than evaluate.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Functions.Tests
{
    // The calculus operators of EfiCalculus (057) as the compiled worksheet calls them, handing
    // on to Efi.Calculus.
    public class CalculusOperatorTests
    {
        public CalculusOperatorTests() { new RuntimeOptions().SyncToThread(); }

        [Fact]
        public void OperatorsDifferentiateAndIntegrateAndLimitsStaySymbolic()
        {
            var cube = DelegateFunction.make(new F<object, object>(x => new NumVal(Math.Pow(((NumVal)x).Real, 3))), 1);
            // x^3 has second derivative 6x, which is 18 at x = 3.
            Assert.Equal(18.0, ((NumVal)EfiCalculus.values.op_deriv_2(cube, new NumVal(3.0))).Real, 6);
            // The integral of x^3 over [0, 1] is 1/4.
            Assert.Equal(0.25, ((NumVal)EfiCalculus.values.op_integral_0(new NumVal(1e-10), cube, new NumVal(0.0), new NumVal(1.0))).Real, 9);
            var e = AppException.asAppException(Record.Exception(() => EfiCalculus.values.op_limit(cube, new NumVal(0.0))));
            Assert.Equal("limit symbolic operator only", e.Message);
        }
    }
}
