/*
 * Connects a radio-button input control to a VBScript engine run through ClearScript. It lazily
 * loads two embedded script resources, a default user script and an internal class, and caches
 * them in fields. Selection values move both ways: UpdateScriptableClassValues writes a numeric
 * CurSel into the script object, and GetScriptClassProperties reads CurSel, orientation, leftText
 * and items back into a Hashtable. GetExistingEvents keeps the selection-change handler name only
 * when the user script defines it.
 */
using System;
using System.Collections;
using System.Linq;
using System.Globalization;
using System.Xaml;
using Microsoft.ClearScript;


namespace Valbeza.Controls.InputControls
{
    internal class InputRadioButtonEngineVBScript : InputControlEngineVBScript
    {
        private string _scriptItemsAsString;
        private const string scriptInternalClassResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableRadioButton.VbRadioButtonScriptInternalClass.vbs";
        private const string defaultScriptResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableRadioButton.VbRadioButtonDefaultScript.vbs";

        public override string Script
        {
            get
            {
                if (_defaultScript == null)
                {
                    _defaultScript = GetResourceScriptDecrypt(defaultScriptResourceKey);
                }

                // A user-supplied script takes priority; the default is returned only when
                // _currentUserScript is null.
                return _currentUserScript ?? _defaultScript;
            }
        }

        public const string Event_Click = "_SelectionChange()\r\n";

        /// <summary>
        /// Static, so the default script is loaded once and shared by every instance of this
        /// engine.
        /// </summary>
        protected static string _defaultScript;

        public override string AddInternalScripts(string script, string controlObjectName, object[] inputs, IScriptEngineParams engineParams = null)
        {
            // Loaded on first use and set before the base call runs.
            if (_scriptInternalClass == null)
            {
                _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
            }

            return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
        }

        public override string GetUserScriptObjectName(string userScript, IScriptEngineParams engineParams = null)
        {
            // Falls back to the name "RadioBtn" when the base finds no object name.
            return base.GetUserScriptObjectName(userScript, engineParams) ?? "RadioBtn";
        }

        protected override void UpdateScriptableClassValues(ref object value, object scriptControlObject, IScriptEngineParams engineParams = null)
        {
            var hashtableScriptObject = scriptControlObject as Hashtable;

            // A numeric CurSel from the properties table overrides the incoming value, but only
            // when the interaction flag is false; e.g. CurSel "2" becomes 2.0 through
            // invariant-culture parsing.
            if ((hashtableScriptObject != null) && !engineParams.IsInteractChanged && hashtableScriptObject.ContainsKey("CurSel") && IsNumeric(hashtableScriptObject["CurSel"]))
            {
                value = double.Parse(hashtableScriptObject["CurSel"].ToString(), CultureInfo.InvariantCulture);
            }

            ((ScriptEngine)_scriptEngine).Script[ScriptClassObjectName].CurSel = double.Parse(value.ToString(), CultureInfo.InvariantCulture);
        }

        protected override void GetExistingEvents(string convertUserScript)
        {
            base.GetExistingEvents(convertUserScript);
            EventClick = ScriptClassObjectName + Event_Click;
            // For an object named RadioBtn, this searches for "RadioBtn_SelectionChange"; if the
            // user script lacks that text, EventClick is cleared.
            if (!convertUserScript.Contains(EventClick.Split('(')[0]))
            {
                EventClick = string.Empty;
            }
        }

        protected override object GetScriptClassProperties(object scriptObjectProperties = null)
        {
            var scriptControlInstance = ((ScriptEngine)_scriptEngine).Script[ScriptClassObjectName];
            var hashtable = base.GetScriptClassProperties(scriptObjectProperties);
            var hashtableScriptObject = hashtable as Hashtable;
            if (hashtableScriptObject != null)
            {
                // Each property is copied only when the script value has the expected type, so
                // unset or mistyped script fields leave the table entry as the base set it.
                if (scriptControlInstance.Orientation is short)
                {
                    hashtableScriptObject["orientation"] = scriptControlInstance.Orientation;
                }
                if (IsNumeric(scriptControlInstance.CurSel))
                {
                    hashtableScriptObject["CurSel"] = scriptControlInstance.CurSel;
                }

                if (scriptControlInstance.LeftText is bool)
                {
                    hashtableScriptObject["leftText"] = scriptControlInstance.LeftText;
                }

                //special treatment - current IScriptable interface doesn't support arrays.
                //Work around - hashtableScriptObject["items"] holds a semi-colon seperated list instead of an array
                hashtableScriptObject["items"] = string.Empty;
                // Items stays empty unless the script holds a string.
                if (scriptControlInstance.items is string)
                {
                    hashtableScriptObject["items"] = scriptControlInstance.items;
                }
            }

            return hashtable;
        }
    }
}
