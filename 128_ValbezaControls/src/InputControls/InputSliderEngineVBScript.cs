/*
 * Adapts the VBScript input control engine to a slider. The slider's default script and internal
 * class script are read once from embedded resources through GetResourceScriptDecrypt and cached.
 * The engine checks whether the user script defines a value-changed handler, writes the current
 * value into the script object's Position, and copies the slider settings from the script object
 * into the base property table. AddInternalScripts stores the slider class before it hands off to
 * the base.
 */
#region Using Directives

using System;
using System.Collections;

#endregion

namespace Valbeza.Controls.InputControls
{
    internal class InputSliderEngineVBScript : InputControlEngineVBScript
    {
        #region private constant fields

        private const string scriptInternalClassResourceKey =
            "Valbeza.Controls.InputControls.implementations.ScriptableSlider.VbSliderScriptInternalClass.vbs";

        private const string defaultScriptResourceKey =
            "Valbeza.Controls.InputControls.implementations.ScriptableSlider.VbSliderDefaultScript.vbs";

        #endregion

        #region public constant fields

        public const string Event_Click = "_ValueChanged()\r\n";

        #endregion

        #region static private fields

        /// <summary>
        /// Static, so every instance shares one copy. It is filled on the first read of Script.
        /// </summary>
        protected static string _defaultScript;

        #endregion

        #region overridden public methods

        public override string Script
        {
            get
            {
                if (_defaultScript == null)
                {
                    _defaultScript = GetResourceScriptDecrypt(defaultScriptResourceKey);
                }

                // A user script, when one is set, takes the place of the default. The default is
                // still loaded on the first read even then.
                return _currentUserScript ?? _defaultScript;
            }
        }

        public override string AddInternalScripts(string script, string controlObjectName, object[] inputs,
            IScriptEngineParams engineParams = null)
        {
            if (_scriptInternalClass == null)
            {
                // Loaded on the first call only, then kept for later calls.
                _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
            }

            return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
        }

        public override string GetUserScriptObjectName(string userScript, IScriptEngineParams engineParams = null)
        {
            // Uses "Slider" when the base finds no object name in the user script.
            return base.GetUserScriptObjectName(userScript, engineParams) ?? "Slider";
        }

        #endregion

        #region overridden protected methods

        protected override void GetExistingEvents(string convertUserScript)
        {
            base.GetExistingEvents(convertUserScript);
            // For an object named "Slider" this gives "Slider_ValueChanged()\r\n". The check below
            // searches only for the text before "(", "Slider_ValueChanged". If that text is
            // absent, EventClick is cleared so no handler is treated as present.
            EventClick = ScriptClassObjectName + Event_Click;
            if (!convertUserScript.Contains(EventClick.Split('(')[0]))
                EventClick = string.Empty;
        }


        protected override void UpdateScriptableClassValues(ref object value, object scriptObjectProperties,
            IScriptEngineParams engineParams = null)
        {
            // When the interaction flag is not set, a "position" entry in the hash replaces the
            // incoming value. It is parsed with the invariant culture, so "12.5" becomes 12.5
            // whatever the current locale.
            if (!engineParams.IsInteractChanged)
            {
                if (scriptObjectProperties is Hashtable hash && hash.ContainsKey("position"))
                    value = double.Parse(Convert.ToString(hash["position"], System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
            }

            // Runs on both paths, so the script object always gets the value chosen above.
            _scriptEngine.Script[ScriptClassObjectName].Position = value;
        }

        protected override object GetScriptClassProperties(object scriptObjectProperties = null)
        {
            var obj = _scriptEngine.Script[ScriptClassObjectName];
            var properties = base.GetScriptClassProperties(scriptObjectProperties);
            // Each setting is copied only when the script object holds a value of the expected
            // kind: numeric, bool, or short for point. Any other value leaves the base entry as it
            // was.
            if (properties is Hashtable hash)
            {
                if (IsNumeric(obj.tickfrequency))
                    hash["tickfrequency"] = obj.tickfrequency;
                if (IsNumeric(obj.orientation))
                    hash["orientation"] = obj.orientation;
                if (IsNumeric(obj.minrange))
                    hash["minrange"] = obj.minrange;
                if (IsNumeric(obj.maxrange))
                    hash["maxrange"] = obj.maxrange;
                if (IsNumeric(obj.pagesize))
                    hash["pagesize"] = obj.pagesize;
                if (IsNumeric(obj.linesize))
                    hash["linesize"] = obj.linesize;
                if (obj.ShowMinMax is bool)
                    hash["showminmax"] = obj.showminmax;
                if (obj.Invert is bool)
                    hash["invert"] = obj.invert;
                if (obj.ticks is bool)
                    hash["ticks"] = obj.ticks;
                if (obj.Border is bool)
                    hash["border"] = obj.Border;
                if (obj.autoticks is bool)
                    hash["autoticks"] = obj.autoticks;
                if (obj.point is short)
                    hash["point"] = obj.point;
                if (IsNumeric(obj.position))
                    hash["position"] = obj.position;
            }

            return properties;
        }

        #endregion
    }
}
