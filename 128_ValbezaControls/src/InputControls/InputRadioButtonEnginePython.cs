using System;
using System.Collections;
using System.Globalization;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Python RadioButton script engine
    /// </summary>
    internal class InputRadioButtonEnginePython : InputControlEnginePython
    {
        /// <summary>
        /// Default script object name
        /// </summary>
        public const string DefaultUserScriptObjectName = "RadioBtn";

        /// <summary>
        /// Default script
        /// </summary>
        protected static string _defaultScript;

        /// <summary>
        /// Field options
        /// </summary>
        public const string Event_Click = "_SelectionChange";
        /// <summary>
        /// These names are the dictionary keys under which layout and label side are passed to the
        /// control.
        /// </summary>
        public const string leftText = "leftText";
        public const string orientation = "orientation";

        /// <summary>
        /// Script resource key for default script
        /// </summary>
        private const string defaultScriptResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableRadioButton.PythonRadioButtonDefaultScript.py";

        /// <summary>
        /// Script resource key for internal engine script
        /// </summary>
        private const string scriptInternalClassResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableRadioButton.PythonRadioButtonScriptInternalClass.py";

        /// <summary>
        /// Get user python script object name
        /// </summary>
        /// <param name="userScript">User script</param>
        /// <returns></returns>
        public override string GetUserScriptObjectName(string userScript, IScriptEngineParams engineParams = null)
        {
            // Falls back to "RadioBtn" when the base finds no object name in the user script.
            return base.GetUserScriptObjectName(userScript, engineParams) ?? DefaultUserScriptObjectName;
        }

        /// <summary>
        /// Script that is being used for RadioBtn events
        /// </summary>
        public override string Script
        {
            get
            {
                // The default script is read from resources once and shared by all instances
                // through the static field.
                if (_defaultScript == null)
                {
                    _defaultScript = GetResourceScriptDecrypt(defaultScriptResourceKey);
                }

                // A user script, when set, always takes precedence over the default.
                return _currentUserScript ?? _defaultScript;
            }
        }


        /// <summary>
        /// Add internal scripts for engine
        /// </summary>
        /// <param name="script">Input script</param>
        /// <param name="controlObjectName">Control name</param>
        /// <param name="inputs">Inputs</param>
        /// <returns>Script with new internal script</returns>
        public override string AddInternalScripts(string script, string controlObjectName, object[] inputs, IScriptEngineParams engineParams = null)
        {
            // The internal helper class must be loaded before the base call, which uses it when
            // building the combined script.
            if (_scriptInternalClass == null)
            {
                _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
            }

            return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
        }

        /// <summary>
        /// Update script Radiobutton object with value passed if it's required
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="scriptControlObject">Script control object</param>
        protected override void UpdateScriptableClassValues(ref object value, object scriptControlObject, IScriptEngineParams engineParams = null)
        {
            Hashtable pythonDictionary = scriptControlObject as Hashtable;

            //Set current selection property
            if (pythonDictionary != null && !engineParams.IsInteractChanged && pythonDictionary.ContainsKey("CurSel") && IsPythonNumber(pythonDictionary["CurSel"]))
            {
                // The script's CurSel wins over the passed value unless the change came from user
                // interaction; it is parsed with the invariant culture, so "2" becomes 2.0
                // whatever the UI locale.
                value = double.Parse(pythonDictionary["CurSel"].ToString(), CultureInfo.InvariantCulture);
            }

            // The value must be a whole-number string here: a double such as 2.0 formats as "2"
            // and parses, but 2.5 or a null value throws.
            _pyObject.CurSel = int.Parse(value.ToString(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Get script class properties (this method is overridden by classes for engines)
        /// </summary>       
        /// <returns>Script object</returns>
        protected override object GetScriptClassProperties(object scriptObjectProperties = null)
        {
            dynamic pySelObj = _pyObject;

            // The base fills the common control properties first; the radio-specific keys below
            // are then added to or overwrite that dictionary.
            object controlScriptObject = base.GetScriptClassProperties(scriptObjectProperties);

            Hashtable pythonDictionary = controlScriptObject as Hashtable;

            if (pythonDictionary != null)
            {
                // Update internal properties
                // Orientation
                if (pySelObj.Orientation != null && IsPythonInt(pySelObj.Orientation))
                {
                    pythonDictionary[orientation] = pySelObj.Orientation;
                }

                if (pySelObj.CurSel != null && IsPythonInt(pySelObj.CurSel))
                {
                    pythonDictionary["CurSel"] = pySelObj.CurSel;
                }

                // LeftText
                if (pySelObj.LeftText != null && IsPythonBool(pySelObj.LeftText))
                {
                    pythonDictionary[leftText] = pySelObj.LeftText;
                }

                // Items are passed on as they stand, with no type check.
                if (pySelObj.items != null)
                {
                    pythonDictionary["items"] = pySelObj.items;
                }
            }

            return controlScriptObject;
        }


        /// <summary>
        /// Get existing events from script for the engine
        /// </summary>
        /// <param name="convertUserScript">User converted base script</param>
        protected override void GetExistingEvents(string convertUserScript)
        {
            base.GetExistingEvents(convertUserScript);

            //Update click
            EventClick = ScriptClassObjectName + Event_Click;

            // Only the part before any '(' is searched for, so a handler written with its argument
            // list still counts; if the script has no such handler, EventClick is left empty.
            if (!convertUserScript.Contains(EventClick.Split('(')[0]))
            {
                EventClick = string.Empty;
            }
        }
    }

}
