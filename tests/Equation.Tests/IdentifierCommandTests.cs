/*
 * Drives EquationEditModel directly with typed keys, as the equation control does after a command.
 * The tests then read back its text, caret, label and s-expression. Each command returns whether
 * it applied, and on a number it returns false.
 */
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Xunit;

namespace Equation.Tests
{
    // ToggleSubscript (Ctrl+Minus, the ribbon's subscript toggle) and the id label commands
    // (SetIdLabel, UnsetIdLabel, Ctrl+Q ToggleIdLabel, Ctrl+U ToggleUnitIdLabel) reach the equation
    // control, which hands them to its edit model.
    public class IdentifierCommandTests
    {
        [Fact]
        public void ToggleSubscriptTypesIntoTheSubscriptAndLeavesIt()
        {
            var model = new EquationEditModel();
            model.Keypress("x");
            // The first toggle opens a subscript, shown after the dot. The second toggle puts the
            // caret back in the main part at position 1, after "x", so "y" is inserted before the
            // dot.
            Assert.True(model.ToggleSubscript());
            model.Keypress("max");
            Assert.Equal("x.max", model.Current.Text);

            Assert.True(model.ToggleSubscript());
            Assert.Equal(1, model.CaretPosition);
            model.Keypress("y");
            Assert.Equal("xy.max", model.Current.Text);

            // An empty subscript goes when the caret leaves it.
            var empty = new EquationEditModel();
            empty.Keypress("a");
            empty.ToggleSubscript();
            Assert.True(empty.ToggleSubscript());
            Assert.Equal("a", empty.Current.Text);

            var number = new EquationEditModel();
            number.Keypress("2");
            Assert.False(number.ToggleSubscript());
        }

        [Fact]
        public void LabelCommandsSetToggleAndUnsetTheIdentifiersLabel()
        {
            var model = new EquationEditModel();
            model.Keypress("m");
            Assert.True(model.SetIdLabel(IdLabels.Function));
            // A label set on an identifier appears in the s-expression as (@LABEL label name).
            Assert.Equal("(@LABEL FUNCTION m)", model.SExpression);

            // Toggling the label that is already set clears it, so a second Unit toggle leaves no
            // label.
            model.ToggleIdLabel(IdLabels.Unit);
            Assert.Equal("UNIT", model.Current.Label);
            model.ToggleIdLabel(IdLabels.Unit);
            Assert.Null(model.Current.Label);

            model.SetIdLabel(IdLabels.Variable);
            // Setting null removes whatever label is there, so only the bare name is left.
            model.SetIdLabel(null);
            Assert.Equal("m", model.SExpression);

            var number = new EquationEditModel();
            number.Keypress("2");
            Assert.False(number.SetIdLabel(IdLabels.Unit));
        }
    }
}
