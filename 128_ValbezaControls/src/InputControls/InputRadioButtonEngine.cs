using System.Collections.Generic;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls;

/// <summary>
/// input radio button input control's scripting engine factory.
/// </summary>
public class InputRadioButtonEngineFactory : IInputControlEngineFactory
{
  /// <summary>
  /// Create an input radio button controler scripting engine by the engine type.
  /// </summary>
  /// <param name="engineType">The engine type</param>
  /// <returns>Returns an instance of engine.</returns>
  public IInputControlEngine CreateEngine(InputControlEngineTypes engineType)
  {
    switch (engineType)
    {
      case InputControlEngineTypes.JSCRIPT:
        return new InputRadioButtonEngineJScript();
      case InputControlEngineTypes.VBSCRIPT:
        return new InputRadioButtonEngineVBScript();
      case InputControlEngineTypes.PYTHONSCRIPT:
        return new InputRadioButtonEnginePython();
      case InputControlEngineTypes.DEFAULTSCRIPT:
        return new InputRadioButtonEngineDefaultScript();
      // Unknown engine types fall back to the default script engine.
      default:
        return new InputRadioButtonEngineDefaultScript();
    }
  }
}

/// <summary>
/// input radio button default script scripting engine.
/// </summary>
internal class InputRadioButtonEngineDefaultScript : InputRadioButtonEngineJScript
{
  /// <summary>
  /// Items are separated by vertical tabs, the same separator the list model splits on.
  /// </summary>
  private const string defaultScriptValues = "One\vTwo\vThree";

  /// <summary>
  /// The constructor.
  /// </summary>
  public InputRadioButtonEngineDefaultScript()
  {
    this._engineType = InputControlEngineTypes.DEFAULTSCRIPT;
  }

  /// <summary>
  /// apply the default script, .
  /// the script is used by the ScriptEditor as an initial value.
  /// </summary>
  /// <param name="userScript">The input control script.</param>
  /// <param name="scriptObject">When the method returns, contains the defsult script.</param>
  /// <param name="exception">When the method returns, contains an exception </param>
  /// <param name="inputs">The values transferred from the MCAD.</param>
  /// <returns>Returns the true.</returns>
  public override bool Apply(string userScript, out object scriptObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null)
  {
    // No script is run. This always yields the fixed items with the first one selected.
    scriptObject = new System.Collections.Hashtable
    {
        ["items"] = defaultScriptValues,
        ["CurSel"] = 0
    };

    exception = null;

    return true;
  }

  /// <summary>Gets the calculated value and object properties</summary>
  /// <param name="script">The input control script.</param>
  /// <param name="value">The selected value index.</param>
  /// <param name="scriptObject">The script objects.</param>
  /// <param name="exception">The exception return by the script engine.</param>
  /// <param name="inputs">The parameters of the evaluator method.</param>
  /// <returns>IList of calculated values.</returns>
  public override IList<object> GetCalculatedValue(string script, ref object value, out object scriptObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null)
  {
    exception = null;
    scriptObject = null;
    // The result is the selected index plus one. For example, index 0 ("One") gives 1, and index 2
    // gives 3.
    return new List<object>() { double.Parse(value.ToString()) + 1 };
  }
}
