using System.Collections.Generic;
using Valbeza.Controls.InputControls;
using Xunit;

namespace Controls.Tests
{
    // A JScript control's script run on its inputs, the outputs read back as the control keeps them.
    public class InputControlEngineJScriptTests
    {
        // The engines' internal classes are resources the build does not hold: an empty one here.
        class Engine : InputControlEngineJScript
        {
            public Engine()
            {
                _scriptInternalClass = "function ctrClass() {}";
            }

            public override string Script => null;
        }

        static IList<object> Run(object input, out string error)
        {
            object value = 0.0;
            return new Engine().GetCalculatedValue("function TextBoxEvent_Exec(Inputs, Outputs) { Outputs[0].Value = Inputs[0].Value; }",
                ref value, out _, out error, new[] { input });
        }

        [Fact]
        public void AColumnWithAnElementOfNoValueReachesTheScript()
        {
            // A complex element of a calculated matrix is converted to null.
            var outputs = Run(new object[,] { { 1.0 }, { null } }, out var error);

            Assert.Null(error);
            var column = Assert.IsType<object[,]>(Assert.Single(outputs));
            Assert.Equal(1, column[0, 0]);
            Assert.Equal(string.Empty, column[1, 0]);
        }

        [Fact]
        public void AStringWithALineBreakReachesTheScriptWhole()
        {
            var outputs = Run("first\r\nsecond", out var error);

            Assert.Null(error);
            Assert.Equal("first\r\nsecond", Assert.Single(outputs));
        }
    }
}
