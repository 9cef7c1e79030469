using Valbeza.Core;
using System;
using System.Collections;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Script engine handler for javascript input control functionality. 
    /// It uses the control events (ex: EventClick) and
    /// the script object properties (ex: text) to work with script objects and properties being used.
    /// </summary>
    internal class InputCheckBoxEngineJScript : InputControlEngineJScript
    {
        /// <summary>
        /// Default user script class object name.
        /// </summary>
        public const string DefaultUserScriptObjectName = "CheckBox";

        /// <summary>
        /// Resource key of the internal script class of the control.
        /// </summary>
        private const string scriptInternalClassResourceKey =
            "Valbeza.Controls.InputControls.implementations.ScriptableCheckBox.JsCheckBoxScriptInternalClass.js";

        /// <summary>
        /// Default script to initiate control.
        /// </summary>
        private const string defaultScriptResourceKey =
            "Valbeza.Controls.InputControls.implementations.ScriptableCheckBox.JsCheckBoxDefaultScript.js";

        /// <summary>
        /// Script class object template with control events.
        /// </summary>
        protected static string _defaultScript;

        #region Script Object properties
        
        public const string text = "text";

        public const string leftText = "leftText";

        public const string check = "check";

        #endregion

        #region Script engine methods

        /// <summary>
        /// Gets the script class object name from the user script.
        /// </summary>
        /// <returns>Component class object name.</returns>
        /// 
        /// <param name="userScript">Script with the methods that will be called.</param>
        public override string GetUserScriptObjectName(string userScript, IScriptEngineParams engineParams = null)
        {
            // Falls back to "CheckBox" when the user script names no object.
            return base.GetUserScriptObjectName(userScript, engineParams) ?? DefaultUserScriptObjectName;
        }

        /// <summary>
        /// Gets the default script for the control.
        /// </summary>
        public override string Script
        {
            get
            {
                if (_defaultScript == null)
                {
                    // The default script is loaded once and shared by all instances through the
                    // static field.
                    _defaultScript = GetResourceScriptDecrypt(defaultScriptResourceKey);
                }
                // A user script, when set, always takes precedence over the default one.
                return _currentUserScript ?? _defaultScript;
            }
        }

        /// <summary>
        /// Add internal scripts of control to script template.
        /// </summary>
        /// 
        /// <param name="script">Script class.</param>
        /// <param name="controlObjectName">Control object name.</param>
        /// <param name="inputs">Script inputs.</param>
        /// <returns>script with internal methods to be added.</returns>
        public override string AddInternalScripts(string script, string controlObjectName, object[] inputs, IScriptEngineParams engineParams = null)
        {
            if (_scriptInternalClass == null)
            {
                // The internal class is loaded before the base method combines it with the script.
                _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
            }
            return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
        }

        /// <summary>
        /// Update the control object with scriptable values from script object.
        /// </summary>
        /// 
        /// <param name="value">Value on current object</param>
        /// <param name="scriptControlObject">Control with scriptable values updated by script.</param>
        protected override void UpdateScriptableClassValues(ref object value, object scriptControlObject, IScriptEngineParams engineParams = null)
        {
            // The script's check value only replaces the current value when the change did not
            // come from user interaction, so a click is not overwritten by the script's stale
            // state. engineParams is dereferenced here, so it must not be null when a Hashtable is
            // passed.
            if (scriptControlObject is Hashtable checkOutput && !engineParams.IsInteractChanged)
            {
                if (checkOutput.ContainsKey(check))
                {
                    // The script may report the check state as a number in any form; parsing with
                    // the invariant culture keeps "1.0" from failing or misreading on locales that
                    // use a comma as decimal separator. A non-numeric value throws here.
                    value = double.Parse(checkOutput[check].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            // The script object is always told the resulting value, whether or not it was taken
            // from the script output.
            _scriptEngine.Script[ScriptClassObjectName].Check(value);
        }

        /// <summary>
        /// Sets the control events that the user script defines.
        /// </summary>
        /// <param name="convertUserScript">Script to be converted for the library being used.</param>
        protected override void GetExistingEvents(string convertUserScript)
        {
            base.GetExistingEvents(convertUserScript);

            EventClick = ScriptClassObjectName + Event_Click;
            // Only the handler name before the argument list is searched for, so the event is kept
            // when the user script defines the function with any parameters and cleared when it is
            // absent.
            if (!convertUserScript.Contains(EventClick.Split('(')[0]))
                EventClick = string.Empty;
        }

        /// <summary>
        /// Get the properties of the script object.
        /// </summary>
        /// <returns>Script object properties.</returns>
        protected override object GetScriptClassProperties(object scriptObjectProperties = null)
        {
            dynamic result = _scriptEngine.Script[ScriptClassObjectName];
            object scriptProperties = base.GetScriptClassProperties(scriptObjectProperties);
            if (scriptProperties is Hashtable properties)
            {
                if (result.Text() != null)
                {
                    properties[text] = result.Text();
                }
                // Only boolean results are copied; an undefined or other value leaves any existing
                // entry untouched.
                if (result.LeftText() is bool)
                {
                    properties[leftText] = result.LeftText();
                }
                if (result.Check() is bool)
                {
                    // The checked state is stored as 1 or 0 so it round-trips through the numeric
                    // parse used when values are read back.
                    properties[check] = result.Check() ? 1 : 0;
                }
            }
            return scriptProperties;
        }

        #endregion
    }
}
