/*
 * Connects a checkbox control to a Python script object run through ClearScript. Script loads a
 * default script from an embedded resource once and returns it unless a user script is set.
 * AddInternalScripts loads the internal class script before the base class builds the combined
 * script. GetScriptClassProperties copies Text, LeftText and Check from the Python object into a
 * Hashtable, while UpdateScriptableClassValues writes the check state back into the Python object
 * as a boolean.
 */
using Microsoft.ClearScript;
using System;
using System.Collections;
using System.Linq;

namespace Valbeza.Controls.InputControls
{
    internal class InputCheckBoxEnginePython : InputControlEnginePython
    {
        #region Const

        public const string DefaultUserScriptObjectName = "CheckBox";

        #endregion
        #region Property
        public const string text = "text";
        public const string leftText = "leftText";
        public const string check = "check";

        private const string defaultScriptResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableCheckBox.PythonCheckBoxDefaultScript.py";
        private const string scriptInternalClassResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableCheckBox.PythonCheckBoxScriptInternalClass.py";

        protected static string _defaultScript;
        /// <summary>
        /// 스크립트 코드
        /// </summary>
        public override string Script
        {
            get
            {
                if (_defaultScript == null)
                {
                    // The cache is static, so every instance shares the script loaded on the first
                    // read.
                    _defaultScript = GetResourceScriptDecrypt(defaultScriptResourceKey);
                }
                return _currentUserScript ?? _defaultScript;
            }
        }
        #endregion
        #region Function

        public override string AddInternalScripts(string script, string controlObjectName, object[] inputs, IScriptEngineParams engineParams = null)
        {
            if (_scriptInternalClass == null)
            {
                // Loaded only once, so the base call always has the internal class text to insert.
                _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
            }
            return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
        }

        protected override void GetExistingEvents(string convertUserScript)
        {
            base.GetExistingEvents(convertUserScript);
            EventClick = ScriptClassObjectName + Event_Click;
            // Only the part before '(' is searched, so a handler written with any arguments still
            // counts; otherwise the click event is cleared.
            if (!convertUserScript.Contains(EventClick.Split('(')[0]))
            {
                EventClick = string.Empty;
            }
           
        }

        protected override object GetScriptClassProperties(object scriptObjectProperties = null)
        {
            dynamic pyobj = _pyObject;
            var result = base.GetScriptClassProperties(scriptObjectProperties);
            var scriptObject = result as Hashtable;
            if (scriptObject != null)
            {
                // Text is copied if it is a string, a DateTime, or any value other than
                // Undefined.Value.
                if (pyobj.Text != null && (pyobj.Text is string || pyobj.Text is DateTime || pyobj.Text != Undefined.Value))
                {
                    scriptObject[text] = pyobj.Text;
                }
                if (pyobj.LeftText != null && IsPythonBool(pyobj.LeftText))
                {
                    scriptObject[leftText] = pyobj.LeftText;
                }
                if (pyobj.Check != null && IsPythonBool(pyobj.Check))
                {
                    // Stored as 1 or 0 so that UpdateScriptableClassValues can parse it back as a
                    // double.
                    scriptObject[check] = pyobj.Check ? 1 : 0;
                }
            }
            return result;
        }

        protected override void UpdateScriptableClassValues(ref object value, object scriptControlObject, IScriptEngineParams engineParams = null)
        {
            if (scriptControlObject is Hashtable scriptObject && (!engineParams.IsInteractChanged) && scriptObject.ContainsKey(check))
            {
                // Invariant culture makes "1" parse to 1.0 the same way under any system locale.
                value = double.Parse(scriptObject[check].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            }
            // The value must hold a double: 1.0 sets Check to true, while 0.0 or any other number
            // sets it to false.
            _pyObject.Check = ((double)value).Equals(1d);
        }

        #endregion
    }
}
