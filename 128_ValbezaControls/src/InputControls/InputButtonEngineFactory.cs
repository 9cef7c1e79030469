/*
 * Builds a new button script engine on every call: VBScript, JScript and PythonNet each get their
 * own engine, and any other value, Default included, falls through to the fixed default engine.
 */
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
  public class InputButtonEngineFactory : IInputControlEngineFactory
  {
    public IInputControlEngine CreateEngine(InputControlEngineTypes engineType)
    {
      IInputControlEngine retObj;

      switch (engineType)
      {
        case (InputControlEngineTypes.VBScript):
          retObj = new InputButtonEngineVBScript();
          break;
        case (InputControlEngineTypes.JScript):
          retObj = new InputButtonEngineJScript();
          break;
        case (InputControlEngineTypes.PythonNet):
          retObj = new InputButtonEnginePython();
          break;
        default:
          retObj = new InputButtonEngineDefaultScript();
          break;
      }

      return retObj;
    }
  }
}
