using Valbeza.Controls;
using Xunit;

namespace Equation.Tests
{
    // SwitchLineBreak (Ctrl+Shift+Enter, the math style bar's equation break) reaches the equation
    // control, which hands it to its edit model and draws the broken operator on two lines.
    public class LineBreakTests
    {
        [Fact]
        public void LineBreakSwitchesAtTheBinaryOperatorAtTheCaret()
        {
            var model = new EquationEditModel();
            model.Keypress("a:b+c*d");
            var sum = model.Root.Children[1];
            var product = sum.Children[1];

            Assert.True(model.SwitchLineBreak());
            Assert.True(product.HasLineBreak);
            Assert.True(model.SwitchLineBreak());
            Assert.False(product.HasLineBreak);

            model.ExpandScope();
            model.ExpandScope();
            Assert.True(model.SwitchLineBreak());
            Assert.True(sum.HasLineBreak);
            Assert.Equal("(:= a (+ b (* c d)))", model.SExpression);

            // A definition is not broken.
            model.ExpandScope();
            Assert.False(model.SwitchLineBreak());
        }
    }
}
