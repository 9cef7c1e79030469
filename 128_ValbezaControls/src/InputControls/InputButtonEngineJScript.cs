/*
 * JScript engine for the scriptable button, layered on the generic input-control JScript engine.
 * It loads its default script and internal helper class from embedded resources the first time
 * each is needed. It keeps the click handler only if the user script mentions it, and it adds the
 * script object's text to the properties read back. No displayed value is read back.
 */
using System.Collections;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.InputControls
{
  internal class InputButtonEngineJScript : InputControlEngineJScript
  {
    public const string DefaultUserScriptObjectName = "PushBtn";
    public const string text = "text";
    private const string defaultScriptResourceKey = @"Valbeza.Controls.InputControls.implementations.ScriptableButton.JsButtonDefaultScript.js";
    private const string scriptInternalClassResourceKey = @"Valbeza.Controls.InputControls.implementations.ScriptableButton.JsButtonScriptInternalClass.js";
    protected static string _defaultScript;

    /// <summary>
    /// The default script lives in a static field, so it is loaded once for the class rather than
    /// per instance; a user script, when set, takes precedence.
    /// </summary>
    public override string Script
    {
      get
      {
        if (_defaultScript == null)
        {
          _defaultScript = GetResourceScriptDecrypt(defaultScriptResourceKey);
        }

        return _currentUserScript ?? _defaultScript;
      }
    }

    public override string AddInternalScripts(string script, string controlObjectName, object[] inputs, IScriptEngineParams engineParams = null)
    {
      // Loaded only while still null, and always before the base call runs.
      if (_scriptInternalClass == null)
      {
        _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
      }

      return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
    }

    protected override void GetExistingEvents(string convertUserScript)
    {
      base.GetExistingEvents(convertUserScript);
      EventClick = ScriptClassObjectName + Event_Click;

      // The handler name is cut at its first parenthesis, so for a name like X_Click() the script
      // is searched for X_Click; if it is absent, EventClick becomes empty.
      if (!convertUserScript.Contains(EventClick.Split('(')[0]))
      {
        EventClick = string.Empty;
      }
    }

    protected override object GetScriptClassProperties(object scriptObjectProperties = null)
    {
      // The script-side object is read first; then, if the base properties form a Hashtable, their
      // text entry is replaced by Text() whenever that is not null.
      var dynamicObj = _scriptEngine.Script[ScriptClassObjectName];
      var returnObj = base.GetScriptClassProperties(scriptObjectProperties);

      if (returnObj is Hashtable)
      {
        if (dynamicObj.Text() != null)
        {
          ((Hashtable)returnObj)[text] = dynamicObj.Text();
        }
      }

      return returnObj;
    }

    protected override void UpdateScriptableClassValues(ref object value, object scriptControlObject, IScriptEngineParams engineParams = null)
    {
      //  no value to read as we are not displayed a value.
    }
  }
}
