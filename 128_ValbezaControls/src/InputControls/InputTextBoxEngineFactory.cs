using System;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Maps a script language to its text box engine; any other value, including the empty-script
    /// type, gets the script-free default.
    /// </summary>
    public class InputTextBoxEngineFactory : IInputControlEngineFactory
    {
        #region Public Methods

        public IInputControlEngine CreateEngine(InputControlEngineTypes engineType)
        {
            IInputControlEngine engine;
            switch (engineType)
            {
                case InputControlEngineTypes.VbScript:
                    engine = new InputTextBoxEngineVBScript();
                    break;
                case InputControlEngineTypes.JavaScript:
                    engine = new InputTextBoxEngineJScript();
                    break;
                case InputControlEngineTypes.Python:
                    engine = new InputTextBoxEnginePython();
                    break;
                default:
                    engine = new InputTextBoxEngineDefaultScript();
                    break;
            }
            return engine;
        }
        #endregion
    }

    /// <summary>
    /// Simplest script engine for the input control, in case no script was supplied, the engine will ignore the script and leave the values unchanged
    /// </summary>
    class InputTextBoxEngineDefaultScript : InputTextBoxEngineJScript
    {
        #region C&Tor
        /// <summary>
        /// The type is reset after the JScript base constructor has run, so callers see this engine
        /// as the empty-script engine.
        /// </summary>
        public InputTextBoxEngineDefaultScript()
        {
            _engineType = InputControlEngineTypes.EmptyScript;
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// Method to run the script with the supplied inputs and parameters returning an out object containing the results
        /// </summary>
        /// <param name="userScript">Script to run</param>
        /// <param name="scriptObject">Out Object with the results of the run</param>
        /// <param name="exception">Out Object holding exceptions if needed</param>
        /// <param name="inputs">Array of objects to be supplied when running the script</param>
        /// <param name="engineParams">IScriptEngineParams object used to run the wanted context values</param>
        /// <returns>Flag indicating the succses of the script run</returns>
        public override bool Apply(string userScript, out object scriptObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null)
        {
            // The script is never run, so success is always reported with an empty string as the
            // result and no error.
            scriptObject = string.Empty;
            exception = null;
            return true;
        }

        /// <summary>
        /// Method to run the Get Calculated Value using the supplied script
        /// </summary>
        /// <param name="script">Script to run</param>
        /// <param name="value">value to be supplied when running the script</param>
        /// <param name="scriptObject">Out Object with the results of the run</param>
        /// <param name="exception">Out Object holding exceptions if needed</param>
        /// <param name="inputs">Array of objects to be supplied when running the script</param>
        /// <param name="engineParams">IScriptEngineParams object used to run the wanted context values</param>
        /// <returns>List holding the calculated value</returns>
        public override System.Collections.Generic.IList<object> GetCalculatedValue(string script, ref object value, out object scriptObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null)
        {
            // The incoming value is passed back unchanged as both the script object and the only
            // item in the list, for example 5 gives [5].
            exception = null;
            scriptObject = value;
            return new System.Collections.Generic.List<object>(new[] { scriptObject });
        }

        #endregion
    }
}
