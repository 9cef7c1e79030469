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

        // An operator no key types is built with its operands as placeholders, the operand at the
        // caret in its operand slot, the caret in its first placeholder.
        [Fact]
        public void InsertedOperatorWithoutAKeyWrapsTheOperandInItsSlot()
        {
            var root = new EquationEditModel();
            root.Keypress("4");
            Assert.True(root.InsertOperator("SQUARE_ROOT"));
            Assert.Equal("(op_sqrt (number 4))", root.Rl);

            var integral = new EquationEditModel();
            integral.Keypress("x^2");
            integral.ExpandScope();
            Assert.True(integral.InsertOperator("INTEGRAL"));
            Assert.Equal("(@INTEGRAL @PLACEHOLDER @PLACEHOLDER (^ x 2) @PLACEHOLDER)", integral.SExpression);
            integral.Keypress("0");
            integral.NavigateRight();
            integral.Keypress("1");
            integral.NavigateToEnd();
            integral.Keypress("x");
            Assert.Equal("(op_integral (number 0) (number 1) (op_power mc_x{VARIABLE} (number 2)) mc_x{VARIABLE})", integral.Rl);

            Assert.False(integral.InsertOperator("NO_SUCH_OPERATOR"));
        }

        // InsertMatrix (the ribbon's size, Ctrl+M) puts a matrix of placeholders at the caret; its
        // elements are typed row by row.
        [Fact]
        public void InsertedMatrixTakesItsElementsRowByRow()
        {
            var model = new EquationEditModel();
            Assert.True(model.InsertMatrix(2, 2));
            model.Keypress("1");
            for (char element = '2'; element <= '4'; element++)
            {
                model.NavigateRight();
                model.Keypress(element);
            }
            Assert.Equal("(@MATRIX 2 2 1 2 3 4)", model.SExpression);
            Assert.Equal("(op_matrix 2 2 (list (number 1) (number 3) (number 2) (number 4)))", model.Rl);
        }
    }
}
