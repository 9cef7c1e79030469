/*
 * Calls the runtime modules' values objects directly with engine values (NumVal, StrVal, MatVal,
 * Cons lists) and checks either the value returned or the message of what is raised. xUnit makes a
 * new instance for each test, so the constructor syncs fresh default options to the thread before
 * every test. The unit-system test syncs a second set of options partway through. The
 * restricted-mode test sets a static flag and clears it in a finally block so that later tests run
 * unrestricted.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Runtime.Tests
{
    // The runtime (092) as generated engine modules call it: McdRun, MplPrelude, MplMacro and the
    // None unit system modules.
    public class RuntimeJobTests
    {
        // An engine thread takes its options (unit system, comparisons) through SyncToThread.
        public RuntimeJobTests() { new RuntimeOptions().SyncToThread(); }

        /// <summary>
        /// Conses from the last item backwards so the first argument ends up at the head: List(1,
        /// 2) is Cons(1, Cons(2, null)), and no items gives null.
        /// </summary>
        static Cons List(params object[] items)
        {
            Cons list = null;
            for (int i = items.Length - 1; i >= 0; i--) list = new Cons(items[i], list);
            return list;
        }

        /// <summary>
        /// Fails the test when the action does not throw. Otherwise it converts the exception with
        /// AppException.asAppException so that Message and Argument can be asserted.
        /// </summary>
        static AppException Raised(Action action)
        {
            var e = Record.Exception(action);
            Assert.NotNull(e);
            return AppException.asAppException(e);
        }

        [Fact]
        public void NoneUnitSystemIsBuiltThroughMcdRunAndGivesUnitsToValues()
        {
            var none = ((UnitSystemGroup)McdStaticUnitSystemNone.values.system).findMember(0);
            Assert.Equal("none", none.Name);
            Assert.Equal("M,L,T,Q,K,C,S,D", string.Join(",", Array.ConvertAll(none.Basis, u => u.Symbol)));

            // The value is made before the options change, but Format runs after the none system
            // is synced to the thread, which is the system whose symbol the assertion expects.
            var length = (NumVal)McdUnitSystemNone.values.op_L(new NumVal(3.0));
            new RuntimeOptions { m_unit_system = none }.SyncToThread();
            Assert.Equal("3L", length.Format("g", true, false));
        }

        [Fact]
        public void RmatShapesAPreludeListIntoAMatrixOrRaises()
        {
            // Six items over 2 rows give 3 columns, and the last item lands at (1, 2).
            var m = (MatVal)McdRun.values.rmat(2, List(1.0, 2.0, 3.0, 4.0, 5.0, 6.0));
            Assert.Equal(2, m.Rows);
            Assert.Equal(3, m.Cols);
            Assert.Equal(6.0, ((NumVal)m.GetAt(1, 2)).Real);

            // Six items cannot fill 4 rows evenly, so rmat raises instead of padding.
            Assert.Equal("bad matrix list length", Raised(() => McdRun.values.rmat(4, List(1.0, 2.0, 3.0, 4.0, 5.0, 6.0))).Message);
        }

        [Fact]
        public void ComparisonsOrderNumbersAndStringsButNotANumberAgainstAString()
        {
            // Comparisons return numbers, 1.0 for true and 0.0 for false, not booleans.
            Assert.Equal(1.0, ((NumVal)McdRun.values.geq(new StrVal("b"), new StrVal("a"))).Real);
            Assert.Equal(0.0, ((NumVal)McdRun.values.lt(new NumVal(2.0), new NumVal(1.0))).Real);
            Assert.Equal("incomparable", Raised(() => McdRun.values.lt(new NumVal(1.0), new StrVal("a"))).Message);
        }

        [Fact]
        public void VectorizedCheckRaisesForABadElementAgainstItsArgument()
        {
            var checkedValues = (MatVal)McdRun.values.check_non_negative_v(2, McdRun.values.rmat(2, List(1.0, 2.0)));
            Assert.Equal(2.0, ((NumVal)checkedValues.GetAt(1, 0)).Real);

            // The element at index 1 is negative, yet the reported Argument is 2, the same number
            // passed first to check_non_negative_v.
            var e = Raised(() => McdRun.values.check_non_negative_v(2, McdRun.values.rmat(2, List(1.0, -1.0))));
            Assert.Equal("must be non-negative", e.Message);
            Assert.Equal(2u, e.Argument);
        }

        [Fact]
        public void PremiumFunctionIsRefusedInRestrictedMode()
        {
            var square = DelegateFunction.make(new F<object, object>(x => new NumVal(((NumVal)x).Real * ((NumVal)x).Real)), 1);
            // The wrapped function computes normally until the restricted flag is set, so both
            // outcomes come from the same object.
            var premium = (Function)McdRun.values.userfunc(null, null, McdRun.StdArgs.singleton, square);
            Assert.Equal(9.0, ((NumVal)premium.Call_1<object, object>(new NumVal(3.0))).Real);

            // The flag is static and so outlives this test; the finally block resets it even when
            // the assertion fails.
            RuntimeOptions.s_restricted_mode = true;
            try
            {
                Assert.Equal("premium%_only", Raised(() => premium.Call_1<object, object>(new NumVal(3.0))).Message);
            }
            finally { RuntimeOptions.s_restricted_mode = false; }
        }

        [Fact]
        public void AWholeNumberBeyondTheIntRangeIsNotAnInteger()
        {
            // Both values are whole, but 3e9 already exceeds int.MaxValue (2147483647), so asInt
            // refuses it with the same message it uses for fractions.
            Assert.Equal("must be integer", Raised(() => new NumVal(3e9).asInt()).Message);
            Assert.Equal("must be integer", Raised(() => new NumVal(1e10).asInt()).Message);
        }

        [Fact]
        public void PackingASubmatrixStartsAtItsFirstColumn()
        {
            var m = new MatVal(new[] { 1.0, 2.0, 3.0, 4.0, 5.0, 6.0 }, null, 2, 3);
            // With two rows, the expected values skip exactly one row-count (two) of the six,
            // which fits a block starting at column 1 when values run column by column.
            Assert.Equal(new[] { 3.0, 4.0, 5.0, 6.0 }, m.PackReal(0, 2, 1, 3));
        }

        [Fact]
        public void ARangeWithEqualEndsHoldsItsStart()
        {
            // Start and end are both 1.0, so the range holds one element rather than none,
            // whatever the 1.5 between them.
            var r = RngVal.Range(1.0, 1.5, 1.0, Dim.identity);
            Assert.Equal(1, r.Isize);
            Assert.Equal(1.0, r.get(0));
        }

        [Fact]
        public void BackquoteTemplateExpandsToListConstruction()
        {
            var template = MplMacro.values.slist(List(MplMacro.values.sym("f"), new Cm(MplMacro.values.sym("x"))));
            Assert.Equal("(f ,x)", template.ToString());
            // Expansion quotes the plain symbol f and leaves the comma-marked x to be evaluated.
            Assert.Equal("(slist (List 'f x))", MplMacro.values.bq_expand(template).ToString());
        }
    }
}
