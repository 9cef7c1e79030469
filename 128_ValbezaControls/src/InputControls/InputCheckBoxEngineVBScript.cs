/*
 * Adapts the VBScript input-control engine to a checkbox. Its default script and internal class
 * script are read from embedded resources the first time they are needed, then reused. User
 * scripts have their click handler names rewritten. The engine also records whether a click
 * handler exists. The check value is written into the script object, and Text, LeftText and Check
 * are read back into the base class's property hashtable.
 */
using Microsoft.ClearScript;
using System;
using System.Collections;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// holds the CheckBox control data controlled by the ScriptEngine
    /// </summary>
    internal class InputCheckBoxEngineVBScript : InputControlEngineVBScript
    {
        const string scriptInternalClassResourceKey = 
            "Valbeza.Controls.InputControls.implementations.ScriptableCheckBox.VbCheckBoxScriptInternalClass.vbs";

        const string defaultScriptResourceKey =
    "Valbeza.Controls.InputControls.implementations.ScriptableCheckBox.VbCheckBoxDefaultScript.vbs";

        /// <summary>
        /// Static, so one loaded copy of the default script is shared by every instance of this
        /// class.
        /// </summary>
        protected static string _defaultScript;

        public override string Script
        {
            get
            {
                if (_defaultScript == null)
                {
                    _defaultScript = GetResourceScriptDecrypt(defaultScriptResourceKey);
                }
                // A user script, when one is set, takes precedence over the default script.
                return _currentUserScript ?? _defaultScript;
            }
        }

        public override string AddInternalScripts(
            string script,
            string controlObjectName,
            object[] inputs,
            IScriptEngineParams engineParams = null)
        {
            if (_scriptInternalClass == null)
            {
                // Loaded only when nothing is stored yet, so the resource is read once before the
                // base class builds the script.
                _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
            }
            return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
        }

        protected override void UpdateScriptableClassValues(ref object value,
            object scriptControlObject, IScriptEngineParams engineParams = null)
        {
            //updates the value of the control defined in the script  
            if (scriptControlObject is Hashtable scriptObject && !engineParams.IsInteractChanged
                && scriptObject.ContainsKey("check"))
            {
                // A "check" entry from the script object overrides the incoming value unless the
                // interaction itself changed it. For example, "1" parses to 1.0. Invariant culture
                // keeps parsing independent of the machine's locale.
                value = double.Parse(scriptObject["check"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            }

            _scriptEngine.Script[ScriptClassObjectName].check = value;
        }

        public override string GetUserScriptObjectName(string userScript, IScriptEngineParams engineParams = null)
        {
            return base.GetUserScriptObjectName(userScript, engineParams) ?? "CheckBox";
        }

        public override string ConvertUserScript(string userScript)
        {
            // For example, "Event_Click(x)" becomes "_Click(x)".
            return base.ConvertUserScript(userScript).Replace(@"Event_Click(", @"_Click(");
        }

        protected override void GetExistingEvents(string convertUserScript)
        {
            base.GetExistingEvents(convertUserScript);

            EventClick = ScriptClassObjectName + Event_Click;
            // Only the name before "(" is searched for. When the script lacks it, EventClick is
            // cleared to mark that there is no click handler.
            if (!convertUserScript.Contains(EventClick.Split('(')[0]))
            {
                EventClick = string.Empty;
            }
        }

        protected override object GetScriptClassProperties(object scriptObjectProperties = null)
        {
            dynamic scriptClassProperties = _scriptEngine.Script[ScriptClassObjectName];

            var baseProperties = base.GetScriptClassProperties(scriptObjectProperties);
            var hashtable = baseProperties as Hashtable;

            if (hashtable != null)
            {
                if ((scriptClassProperties.Text is string) ||
                                  (scriptClassProperties.Text is DateTime) ||
                                  (scriptClassProperties.Text != Undefined.Value))
                {
                    hashtable["text"] = scriptClassProperties.Text;
                }

                if (scriptClassProperties.LeftText is bool)
                    hashtable["leftText"] = scriptClassProperties.LeftText;
                if (scriptClassProperties.Check is bool)
                    hashtable["check"] = (scriptClassProperties.Check ? 1 : 0);
            }
            return baseProperties;
        }
    }
}
