/*
 * Chooses the list box scripting engine for a requested engine type and returns a new instance on
 * each call. VBScript, JavaScript and Python each map to their own engine, and every other value
 * falls through to the default-script engine.
 */
namespace Valbeza.Controls.InputControls
{
    using Valbeza.EquationEditor.Tree;

    /// <summary>
    /// Factory for the list box scripting engine
    /// </summary>
    public class InputListBoxEngineFactory : IInputControlEngineFactory
    {
        /// <summary>
        /// Creates the scripting engine.
        /// </summary>
        /// <param name="engineType">The engine type.</param>
        /// <returns>IInputControlScripting.</returns>
        public IInputControlEngine CreateEngine(InputControlEngineTypes engineType)
        {
            IInputControlEngine engine;
            switch (engineType)
            {
                case InputControlEngineTypes.VBScript:
                    engine = new InputListBoxEngineVBScript();
                    break;

                case InputControlEngineTypes.JavaScript:
                    engine = new InputListBoxEngineJScript();
                    break;

                case InputControlEngineTypes.Python:
                    engine = new InputListBoxEnginePython();
                    break;

                // Any unlisted value, including DefaultScript or an integer cast to the enum,
                // lands here, so the caller gets an engine rather than an exception.
                default:    // default script
                    // This engine ignores the user script and always returns a fixed items list.
                    engine = new InputListBoxEngineDefaultScript();
                    break;
            }

            return engine;
        }
    }
}
