/*
 * Checks the runtime helpers that translated worksheet expressions call: reading and writing
 * matrix elements with a worksheet origin, a symbolic element write, and handing a result to the
 * host as an automation value. It also checks how the wrapper factory turns automation values into
 * their wrapper kinds. The helpers take and return values boxed as object, so results are cast
 * back to NumVal, MatVal or the automation types before comparing.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Functions.Tests
{
    // McdTranslator (037): the runtime support that translated worksheet expressions call, as the
    // engine imports it by name.
    public class TranslatorTests
    {
        /// <summary>
        /// Each test gets a new instance, so a fresh RuntimeOptions is bound to the running thread
        /// before any McdTranslator call.
        /// </summary>
        public TranslatorTests() { new RuntimeOptions().SyncToThread(); }

        static NumVal N(double v) { return new NumVal(v); }
        static double R(object v) { return ((NumVal)v).Real; }

        static MatVal Square(double a, double b, double c, double d)
        {
            var m = new MatVal(2, 2);
            m.SetAt(0, 0, N(a)); m.SetAt(0, 1, N(b)); m.SetAt(1, 0, N(c)); m.SetAt(1, 1, N(d));
            return m;
        }

        [Fact]
        public void IndicesCountFromTheWorksheetOrigin()
        {
            var m = Square(1, 2, 3, 4);
            // The argument after the matrix is the origin, followed by row and column. With origin
            // 1, (2, 1) maps to zero-based (1, 0), which holds 3.
            Assert.Equal(3.0, R(McdTranslator.values.op_elem_2(m, N(1), N(2), N(1))));
            // With origin 0 the indices are used as given, and (0, 1) holds 2.
            Assert.Equal(2.0, R(McdTranslator.values.op_elem_2(m, N(0), N(0), N(1))));
            // Reading throws rather than growing the matrix: row 3 at origin 1 is zero-based row
            // 2, and the matrix has only two rows.
            Assert.Equal("index out of bounds", Assert.Throws<AppException>(() => McdTranslator.values.op_elem_2(m, N(1), N(3), N(1))).Message);
            // Writing does grow the matrix. The value comes first, then the matrix, the origin and
            // the indices. (3, 3) at origin 1 needs a 3 by 3 result, and 9 lands at zero-based (2,
            // 2).
            var set = (MatVal)McdTranslator.values.op_set_elem_2(N(9), m, N(1), N(3), N(3));
            Assert.Equal(3, set.Rows);
            Assert.Equal(9.0, R(set.GetAt(2, 2)));
        }

        [Fact]
        public void SymbolicElementSetStoresTheValue()
        {
            var s = new SolteBex.SMat(Square(1, 2, 3, 4));
            // Here the origin is 0 and the indices are the symbolic sym_1 and sym_0. So 7 replaces
            // the 3 at (1, 0) of the matrix held in the result's Field1.
            var r = (SolteBex.SMat)McdTranslator.values.sym_op_set_elem_2(N(7), s, N(0), McdTranslator.values.sym_1, McdTranslator.values.sym_0);
            Assert.Equal(7.0, R(((MatVal)r.Field1).GetAt(1, 0)));
        }

        [Fact]
        public void ResultGoesToTheHostAsAnAutomationValue()
        {
            // op_result converts the runtime number into the host's automation NumericValue,
            // keeping its real part.
            var r = (Mathcad.Automation.NumericValue)McdTranslator.values.op_result(N(12));
            Assert.Equal(12.0, r.Real);
        }

        [Fact]
        public void APureImaginaryResultKeepsItsValueInItsText()
        {
            // The number has real part 0 and imaginary part 2.5. Its text is just 2.5i, with no
            // real part written.
            var r = (Mathcad.Automation.NumericValue)McdTranslator.values.op_result(NumVal.NumDv(0.0, 2.5));
            Assert.Equal("2.5i", r.AsString);
        }
    }

    // 026's wrapper factory: COM clients see the wrapper kinds, the automation values stay inside.
    public class AutomationWrapperTests
    {
        public AutomationWrapperTests() { new RuntimeOptions().SyncToThread(); }

        [Fact]
        public void MatrixElementsGoInUnwrappedAndComeOutWrapped()
        {
            // The factory turns an automation matrix into its wrapper. SetElement takes a wrapper
            // number and GetElement returns a wrapper again, so 5 survives the round trip.
            var m = (Automation.Wrappers.MatrixValue)Automation.Wrappers.WrapperFactory.Instance.AutomationToWrapper(new Mathcad.Automation.MatrixValue(2, 1));
            m.SetElement(1, 0, new Automation.Wrappers.NumericValue { Real = 5 });
            Assert.Equal(5.0, ((Automation.Wrappers.NumericValue)m.GetElement(1, 0)).Real);
            // A null argument is not passed through; the factory throws InvalidCastException for
            // it.
            Assert.Throws<InvalidCastException>(() => Automation.Wrappers.WrapperFactory.Instance.AutomationToWrapper(null));
        }
    }
}
