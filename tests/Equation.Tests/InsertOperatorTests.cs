using Valbeza.Controls;
using Xunit;

namespace Equation.Tests
{
    // An operator from a palette, or from an operator key on the empty worksheet, reaches the
    // equation as InsertOperator with the operator's descriptor name; the equation control hands
    // it to its edit model.
    public class InsertOperatorTests
    {
        [Fact]
        public void InsertedOperatorStartsAnEmptyEquationAndWrapsAsItsKeyDoes()
        {
            var empty = new EquationEditModel();
            Assert.True(empty.InsertOperator("ADDITION"));
            empty.Keypress("1");
            Assert.Equal("(+ @PLACEHOLDER 1)", empty.SExpression);

            var typed = new EquationEditModel();
            typed.Keypress("a*b");
            Assert.True(typed.InsertOperator("ADDITION"));
            typed.Keypress("c");
            Assert.Equal("(+ (* a b) c)", typed.SExpression);
        }
    }
}
