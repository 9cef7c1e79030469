/*
 * Chooses the check box engine for a scripting language. VBScript, JScript and Python each get
 * their own engine, and every other engine type, including SimpleScript, falls back to the
 * default-script engine, which runs no script. A new engine is created on every call, so callers
 * never share an engine instance.
 */
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    public class InputCheckBoxEngineFactory : IInputControlEngineFactory
    {
        #region Methods

        public IInputControlEngine CreateEngine(InputControlEngineTypes engineType)
        {
            IInputControlEngine engine;

            switch (engineType)
            {
                case (InputControlEngineTypes.VBScript):
                    {
                        engine = new InputCheckBoxEngineVBScript();
                        break;
                    }
                case (InputControlEngineTypes.JScript):
                    {
                        engine = new InputCheckBoxEngineJScript();
                        break;
                    }
                case (InputControlEngineTypes.Python):
                    {
                        engine = new InputCheckBoxEnginePython();
                        break;
                    }
                default:
                    {
                        engine = new InputCheckBoxEngineDefaultScript();
                        break;
                    }
            }

            return engine;
        }

        #endregion
    }
}
