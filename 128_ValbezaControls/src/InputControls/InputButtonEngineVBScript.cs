/*
 * VBScript engine for the scriptable button, mirroring the JScript button engine on the generic
 * VBScript input-control engine. The default script and internal class are loaded from embedded
 * resources only on first need. The click handler is dropped when the user script never names it.
 * The script object's Text is merged into the returned properties, and no displayed value is ever
 * read back.
 */
using Valbeza.EquationEditor.Tree;
using System.Collections;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.InputControls
{
  internal class InputButtonEngineVBScript : InputControlEngineVBScript
  {
    private const string defaultScriptResourceKey = @"Valbeza.Controls.InputControls.implementations.ScriptableButton.VbButtonDefaultScript.vbs";
    /// <summary>
    /// Unlike the const default-script key, this is a protected instance field, so a subclass can
    /// point it at another resource before AddInternalScripts first loads it.
    /// </summary>
    protected string scriptInternalClassResourceKey = @"Valbeza.Controls.InputControls.implementations.ScriptableButton.VbButtonScriptInternalClass.vbs";
    protected static string _defaultScript;

    public override string Script
    {
      get
      {
        // This static cache is separate from the JScript engine's own _defaultScript, so each
        // language keeps its own default script.
        if (_defaultScript == null)
        {
          _defaultScript = GetResourceScriptDecrypt(defaultScriptResourceKey);
        }

        return _currentUserScript ?? _defaultScript;
      }
    }

    public override string AddInternalScripts(string script, string controlObjectName, object[] inputs, IScriptEngineParams engineParams = null)
    {
      if (_scriptInternalClass == null)
      {
        // Filled only once, while still null, and before the base call.
        _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
      }

      return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
    }

    protected override void UpdateScriptableClassValues(ref object value, object scriptControlObject, IScriptEngineParams engineParams = null)
    {
      //  no value to read as we are not displayed a value.
    }

    protected override void GetExistingEvents(string convertUserScript)
    {
      base.GetExistingEvents(convertUserScript);
      EventClick = ScriptClassObjectName + Event_Click;

      // Checks only the handler name before its first parenthesis; if the script lacks it,
      // EventClick is cleared.
      if (!convertUserScript.Contains(EventClick.Split('(')[0]))
      {
        EventClick = string.Empty;
      }
    }

    protected override object GetScriptClassProperties(object scriptObjectProperties = null)
    {
      var dynamicObj = _scriptEngine.Script[ScriptClassObjectName];
      var returnObj = base.GetScriptClassProperties(scriptObjectProperties);

      if (returnObj is Hashtable)
      {
        // In effect, any Text other than ClearScript's Undefined is copied, so a null Text also
        // overwrites the text entry.
        if (dynamicObj.Text is string || dynamicObj.Text is System.DateTime || dynamicObj.Text != Microsoft.ClearScript.Undefined.Value)
        {
          ((Hashtable)returnObj)["text"] = dynamicObj.Text;
        }
      }

      return returnObj;
    }
  }
}
