/*
 * Creates slider script engines by engine type, falling back to a default engine whose Apply and
 * calculation steps return at once without running any script.
 */
using System.Collections.Generic;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    public class InputSliderEngineFactory : IInputControlEngineFactory
    {
        public IInputControlEngine CreateEngine(InputControlEngineTypes engineType)
        {
            IInputControlEngine engine;

            // Any engine type other than VBScript, JScript or Python, including Default, gets the
            // pass-through engine rather than an error.
            switch (engineType)
            {
                case InputControlEngineTypes.VBScript:
                    engine = new InputSliderEngineVBScript();
                    break;
                case InputControlEngineTypes.JScript:
                    engine = new InputSliderEngineJScript();
                    break;
                case InputControlEngineTypes.Python:
                    engine = new InputSliderEnginePython();
                    break;
                default:
                    engine = new InputSliderEngineDefaultScript();
                    break;
            }

            return engine;
        }
    }

    /// <summary>
    /// Default InputSliderEngine class.
    /// </summary>
    internal class InputSliderEngineDefaultScript : InputSliderEngineJScript
    {
        /// <summary>
        /// Reuses the JScript engine's other members but records Default as its engine type.
        /// </summary>
        public InputSliderEngineDefaultScript()
        {
            _engineType = InputControlEngineTypes.Default;
        }

        /// <summary>
        /// Reports success without running userScript, so any script text is accepted and no script
        /// object or error text is produced.
        /// </summary>
        public override bool Apply(string userScript, out object scriptObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null)
        {
            scriptObject = null;
            exception = null;
            return true;
        }

        public override IList<object> GetCalculatedValue(string script, ref object value, out object scriptObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null)
        {
            exception = null;
            scriptObject = null;
            // Returns the incoming value unchanged as the only element; for example, a value of 5
            // yields the one-item list [5].
            return new List<object>(new object[] { value });
        }
    }
}
