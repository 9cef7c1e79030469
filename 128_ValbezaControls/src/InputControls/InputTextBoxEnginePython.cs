using System.Collections;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Python engine for the text box: loads its default script and internal class from embedded
    /// resources, gives the script object the box's text and reads the text back.
    /// </summary>
    internal class InputTextBoxEnginePython : InputControlEnginePython
    {
        public const string DefaultUserScriptObjectName = "TextBox";
        public const string text = "text";
        private const string defaultScriptResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableTextBox.PythonTextBoxDefaultScript.py";
        private const string scriptInternalClassResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableTextBox.PythonTextBoxScriptInternalClass.py";

        protected static string _defaultScript;

        public override string GetUserScriptObjectName(string userScript, IScriptEngineParams engineParams = null)
        {
            return base.GetUserScriptObjectName(userScript, engineParams) ?? DefaultUserScriptObjectName;
        }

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
            if (_scriptInternalClass == null)
            {
                _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
            }
            return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
        }

        /// <summary>
        /// On a recalculation the script object's text is the box's; after the user typed, the
        /// typed text goes to the script object.
        /// </summary>
        protected override void UpdateScriptableClassValues(ref object value, object scriptObjectProperties, IScriptEngineParams engineParams = null)
        {
            if (engineParams != null && !engineParams.IsInteractChanged && scriptObjectProperties is Hashtable properties && properties.ContainsKey(text))
            {
                value = properties[text];
            }
            _pyObject.Text = value?.ToString();
        }

        protected override object GetScriptClassProperties(object scriptObjectProperties = null)
        {
            dynamic obj = _pyObject;
            var value = base.GetScriptClassProperties(scriptObjectProperties);
            if (value is Hashtable hashtable)
            {
                if (obj.Text != null)
                {
                    hashtable[text] = obj.Text.ToString();
                }
            }
            return value;
        }
    }
}
