/*
 * Provides a JScript engine for a radio-button input control, built on the shared input-control
 * engine. The default script and the internal script class are read from embedded resources on
 * first use and then kept, and a user script, when set, replaces the default. Selection state
 * flows both ways. GetScriptClassProperties copies the script object's orientation, current
 * selection, left-text flag and items into a Hashtable. UpdateScriptableClassValues can take
 * CurSel back into the control value and then pushes that value to the script's CurSel, while
 * GetExistingEvents clears EventClick when the user script has no selection-change handler.
 */
using Microsoft.ClearScript;
using System;
using System.Collections;
using System.Globalization;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Class
    /// A script engine for jscript files.
    /// </summary>
    internal class InputRadioButtonEngineJScript : InputControlEngineJScript
    {
        public const string DefaultUserScriptObjectName = "RadioBtn";
        private const string defaultScriptResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableRadioButton.JsRadioButtonDefaultScript.js";

        private const string scriptInternalClassResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableRadioButton.JsRadioButtonScriptInternalClass.js";

        /// <summary>
        /// Static, so the default script is loaded once and shared by every instance of this
        /// engine.
        /// </summary>
        protected static string _defaultScript;

        #region Events

        /// <summary>
        /// Appended to ScriptClassObjectName to form the handler signature; with an object name of
        /// RadioBtn this gives RadioBtn_SelectionChange(Inputs, Outputs).
        /// </summary>
        public const string Event_Click = "_SelectionChange(Inputs, Outputs)\r\n";

        #endregion

        #region ScriptClassProperties

        public const string leftText = "leftText";

        public const string orientation = "orientation";

        #endregion

        /// <summary>
        /// Falls back to RadioBtn only when the base lookup yields null.
        /// </summary>
        public override string GetUserScriptObjectName(string userScript, IScriptEngineParams engineParams = null)
        {
            // Information UserScriptObjectName
            return base.GetUserScriptObjectName(userScript, engineParams) ?? DefaultUserScriptObjectName;
        }

        public override string Script
        {
            get
            {
                // Lade Defaultscript wenn noch nicht vorhanden.
                if (_defaultScript == null)
                {
                    _defaultScript = GetResourceScriptDecrypt(defaultScriptResourceKey);
                }

                // Ermittle ggf. Default- oder User-Script
                return _currentUserScript ?? _defaultScript;
            }
        }

        public override string AddInternalScripts(string script, string controlObjectName, object[] inputs, IScriptEngineParams engineParams = null)
        {
            // Lade interne Scriptklasse wenn noch nicht vorhanden.
            if (_scriptInternalClass == null)
            {
                _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
            }

            return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
        }

        protected override void UpdateScriptableClassValues(ref object value, object scriptControlObject, IScriptEngineParams engineParams = null)
        {
            // Transport changes done by script function of radiobutton back to radiobutton control
            var props = scriptControlObject as Hashtable;
            // When IsInteractChanged is set, the script's CurSel is ignored, so the incoming value
            // is kept and written to the script below.
            if (props != null && !engineParams.IsInteractChanged)
            {
                if (props.ContainsKey("CurSel") && InputControlScriptingEngine.IsNumeric(props["CurSel"]))
                {
                    // Parsed with the invariant culture, so a script value of 2 becomes 2.0
                    // whatever the current locale.
                    value = double.Parse(props["CurSel"].ToString(), CultureInfo.InvariantCulture);
                }
            }

            // Runs in every case, so the script's selection always matches value after the
            // optional override above.
            _scriptEngine.Script[ScriptClassObjectName].CurSel(double.Parse(value.ToString(), CultureInfo.InvariantCulture));
        }

        protected override object GetScriptClassProperties(object scriptObjectProperties = null)
        {
            // Hole Script-Control-Eigenschaften
            var scriptControlObject = _scriptEngine.Script[ScriptClassObjectName];

            // Hole basic Script-Eigenschaften aus Basisklasse
            var dataObject = base.GetScriptClassProperties(scriptObjectProperties);

            var props = dataObject as Hashtable;

            // Add control specific properties to result hashtable
            if (props != null)
            {
                // Each property is copied only when it has the expected type or is present, so a
                // missing or mistyped script value leaves its key out of the result.
                if (scriptControlObject.Orientation() is int)
                    props[orientation] = scriptControlObject.Orientation();

                if (IsNumeric(scriptControlObject.CurSel()))
                    props["CurSel"] = scriptControlObject.CurSel();

                if (scriptControlObject.LeftText() is bool)
                    props[leftText] = scriptControlObject.LeftText();

                if (scriptControlObject.items() != null)
                    props["items"] = scriptControlObject.items();
            }

            return dataObject;
        }

        /// <summary>
        /// Function
        /// Get existing events
        /// </summary>
        protected override void GetExistingEvents(string convertUserScript)
        {
            // Only the name before the parenthesis is searched, so a handler with any parameter
            // list counts as present; if the name is not found, EventClick becomes empty.
            base.GetExistingEvents(convertUserScript);
            // Ermittle und Pruefe Skript auf definiertes Click-Event
            EventClick = ScriptClassObjectName + Event_Click;

            // Prüfe Skript ob Function für das Event bereits vorhanden
            if (!convertUserScript.Contains(EventClick.Split('(')[0]))
                EventClick = string.Empty;
        }
    }
}
