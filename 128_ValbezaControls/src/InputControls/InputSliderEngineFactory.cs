/*
 * Maps a requested script engine type to a new slider script engine. SliderModel passes this
 * factory to its base constructor and calls CreateEngine again to read an engine's default script.
 */
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    public class InputSliderEngineFactory : IInputControlEngineFactory
    {
        #region Public Methods

        /// <summary>
        /// Builds a new engine on every call. Callers that compare engines by reference will never
        /// see the same instance twice.
        /// </summary>
        public IInputControlEngine CreateEngine(InputControlEngineTypes engineType)
        {
            IInputControlEngine engine;
            switch (engineType)
            {
                case InputControlEngineTypes.VbScript:
                    engine = new InputSliderEngineVBScript();
                    break;
                case InputControlEngineTypes.JavaScript:
                    engine = new InputSliderEngineJScript();
                    break;
                case InputControlEngineTypes.Python:
                    engine = new InputSliderEnginePython();
                    break;
                // EmptyScript and any unlisted value fall through to
                // InputScriptableEngineDefaultScript.
                default:
                    engine = new InputScriptableEngineDefaultScript();
                    break;
            }
            return engine;
        }
        #endregion
    }
}
