/*
 * Supplies the ClearScript JavaScript engine for a slider input control. It loads the default
 * script and an internal class script from embedded resources the first time they are needed, then
 * defers to the base engine. Values travel both ways. UpdateScriptableClassValues pushes a
 * position into the script object's Position method. GetScriptClassProperties reads the script
 * object's getters back into the base property Hashtable, using the lowercase keys declared here.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.ClearScript;
using Microsoft.ClearScript.JavaScript;

namespace Valbeza.Controls.InputControls
{
    internal class InputSliderEngineJScript : InputControlEngineJScript
    {
        /// <summary>
        /// Object name used when the base class finds none in the user script.
        /// </summary>
        public const string DefaultUserScriptObjectName = "Slider";
        /// <summary>
        /// Keys under which GetScriptClassProperties stores script values. The position key is also
        /// read back in UpdateScriptableClassValues.
        /// </summary>
        public const string tickfrequency = "tickfrequency";
        public const string minrange = "minrange";
        public const string maxrange = "maxrange";
        public const string showminmax = "showminmax";
        public const string invert = "invert";
        public const string pagesize = "pagesize";
        public const string linesize = "linesize";
        public const string ticks = "ticks";
        public const string border = "border";
        public const string autoticks = "autoticks";
        public const string point = "point";
        public const string numTicks = "numticks";
        public const string orientation = "orientation";
        public const string position = "position";
        /// <summary>
        /// Appended to the script object name. Only the part before '(' is searched for, so with
        /// the default name the text looked for is "Slider_ValueChanged".
        /// </summary>
        public const string Event_Click = "_ValueChanged(Inputs, Outputs)\r\n";

        #region Default API methods

        /// <summary>
        /// Resource names resolved lazily by Script and AddInternalScripts through
        /// GetResourceScriptDecrypt.
        /// </summary>
        private const string scriptInternalClassResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableSlider.JsSliderScriptInternalClass.js";
        private const string defaultScriptResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableSlider.JsSliderDefaultScript.js";

        /******* Default Script Values *******/
        protected static string _defaultScript;
        #endregion Default API methods

        public override string GetUserScriptObjectName(string userScript, IScriptEngineParams engineParams = null)
        {
            return base.GetUserScriptObjectName(userScript, engineParams) ?? DefaultUserScriptObjectName;
        }

        public override string Script
        {
            get
            {
                // _defaultScript is static, so the resource is loaded once and shared by every
                // instance.
                if (_defaultScript == null)
                {
                    _defaultScript = GetResourceScriptDecrypt(defaultScriptResourceKey);
                }
                // A user script, when present, takes precedence over the default one.
                return _currentUserScript ?? _defaultScript;
            }
        }

        public override string AddInternalScripts(string script, string controlObjectName,object[] inputs, IScriptEngineParams engineParams = null)
        {
            // Loaded once and kept in the instance field before the base class builds the combined
            // script.
            if (_scriptInternalClass == null)
            {
                _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
            }
            return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
        }

        protected override void UpdateScriptableClassValues(ref object value, object scriptObjectProperties, IScriptEngineParams engineParams = null)
        {
            // Unless the change came from user interaction, a position held in the properties
            // Hashtable replaces the incoming value. For example, a stored 3.5 becomes the string
            // "3.5", which parses back to 3.5. Going through an invariant-culture string handles
            // any numeric type the table holds.
            if (!engineParams.IsInteractChanged)
            {
                Hashtable hash_table = scriptObjectProperties as Hashtable;
                if (hash_table != null && hash_table.ContainsKey(position))
                    value = Double.Parse(Convert.ToString(hash_table[position], System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
            }

            ((ScriptEngine)_scriptEngine).Script[ScriptClassObjectName].Position(value);
        }

		protected override void GetExistingEvents(string convertUserScript)
		{
			base.GetExistingEvents(convertUserScript);
            // With the default name, EventClick becomes "Slider_ValueChanged(Inputs, Outputs)"
            // followed by CRLF.
            EventClick = ScriptClassObjectName + Event_Click;
            // The match ignores parameters and line ending, so a handler written with different
            // argument names still counts. When no handler exists, EventClick is cleared.
            if (!convertUserScript.Contains(EventClick.Split('(')[0]))
            {
                EventClick = string.Empty;
            }
		}

		protected override object GetScriptClassProperties(object scriptObjectProperties = null)
		{
			// The script object is fetched before the base call and queried through dynamic
			// dispatch.
			dynamic scriptClassObject = ((ScriptEngine)_scriptEngine).Script[ScriptClassObjectName];
			object result = base.GetScriptClassProperties(scriptObjectProperties);
            Hashtable properties = result as Hashtable;
            if (properties != null)
			{
				/**********************************************************************************************
				 * UPDATE UserScript VARIABLE TO C# VARIABLE BEGIN
				 **********************************************************************************************/
                if (IsNumeric(scriptClassObject.TickFrequency()))
					properties[tickfrequency] = scriptClassObject.TickFrequency();
				// Each getter is called once to check its type and again to store the value. An
				// entry is overwritten only when the type matches, so otherwise the base value
				// stays. Orientation and Point must be int, while the flags below must be bool.
				if(scriptClassObject.Orientation() is int)
					properties[orientation] = scriptClassObject.Orientation();

	            if (IsNumeric(scriptClassObject.MinRange()))
		            properties[minrange] = scriptClassObject.MinRange();

                if (IsNumeric(scriptClassObject.MaxRange()))
					properties[maxrange] = scriptClassObject.MaxRange();

                if (IsNumeric(scriptClassObject.PageSize()))
					properties[pagesize] = scriptClassObject.PageSize();

                if (IsNumeric(scriptClassObject.LineSize()))
					properties[linesize] = scriptClassObject.LineSize();

	            if (scriptClassObject.ShowMinMax() is bool)
		            properties[showminmax] = scriptClassObject.ShowMinMax();
		        if (scriptClassObject.Invert() is bool)
		            properties[invert] = scriptClassObject.Invert();

	            if (scriptClassObject.Ticks() is bool)
		            properties[ticks] = scriptClassObject.Ticks();

	            if (scriptClassObject.Border() is bool)
		            properties[border] = scriptClassObject.Border();
		        if (scriptClassObject.AutoTicks() is bool)
		            properties[autoticks] = scriptClassObject.AutoTicks();

		        if (scriptClassObject.Point() is int)
		            properties[point] = scriptClassObject.Point();
		        // Position is stored here so a later UpdateScriptableClassValues call can read it
		        // back from the table.
		        if (IsNumeric(scriptClassObject.Position()))
		            properties[position] = scriptClassObject.Position();
				/**********************************************************************************************
				 * UPDATE UserScript VARIABLE TO C# VARIABLE END
				 **********************************************************************************************/

			}
			// The base result is returned even when it is not a Hashtable, in which case nothing
			// was added.
			return result;
		}
        /// <summary>
        /// constructor.
        /// </summary>
        public InputSliderEngineJScript()
        {
		}
	}
}
