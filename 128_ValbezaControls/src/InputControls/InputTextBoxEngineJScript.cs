/*
 * Runs a scriptable text box on a JScript engine. The default user script and the internal class
 * script are each loaded once through GetResourceScriptDecrypt by resource key; the internal class
 * is loaded before the base class assembles the scripts. UpdateScriptableClassValues pushes the
 * current value into the script object's Text. GetScriptClassProperties reads the text box state
 * back from that object into the base Hashtable of properties.
 */
using System.Collections;
using System.Windows;
using Microsoft.CSharp.RuntimeBinder;

namespace Valbeza.Controls.InputControls
{
    internal class InputTextBoxEngineJScript : InputControlEngineJScript
    {
        #region Constants

        /// <summary>
        /// Keys of the properties Hashtable shared by UpdateScriptableClassValues and
        /// GetScriptClassProperties.
        /// </summary>
        public const string text = "text";
        public const string backColor = "backColor";
        public const string foreColor = "foreColor";
        public const string fontSize = "fontSize";
        public const string readOnly = "readOnly";
        public const string textAlignment = "textAlignment";
        public const string acceptsReturn = "acceptsReturn";
        public const string DefaultUserScriptObjectName = "TextBox";

        private const string scriptInternalClassResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableTextBox.JsTextBoxScriptInternalClass.js";
        private const string defaultScriptResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableTextBox.JsTextBoxDefaultScript.js";
        #endregion

        #region Private fields

        /// <summary>
        /// Static, so it is loaded on first access and then shared by every instance of this
        /// engine.
        /// </summary>
        protected static string _defaultScript;
        #endregion

        #region Public properties

        public override string GetUserScriptObjectName(string userScript, IScriptEngineParams engineParams = null)
        {
            // Falls back to "TextBox" only when the base class finds no object name in the user
            // script.
            return base.GetUserScriptObjectName(userScript, engineParams) ?? DefaultUserScriptObjectName;
        }

        public override string Script
        {
            get
            {
                if (_defaultScript == null)
                {
                    //init only once - when first time accessing.
                    _defaultScript = GetResourceScriptDecrypt(defaultScriptResourceKey);
                }

                return _currentUserScript ?? _defaultScript;//_currentUserScript covers DefaultValue ("") to align with other engines.
            }
        }

        /// <summary>
        /// Add class script and rename all object names occurrences by replacing those to comply rules
        /// </summary>
        /// <returns>scripts with added inputs </returns>
        public override string AddInternalScripts(string script, string controlObjectName, object[] inputs, IScriptEngineParams engineParams = null)
        {
            // Must be loaded before the base call, which adds this class script to the user
            // script.
            if (_scriptInternalClass == null)
            {
                //init only once - when first time accessing.
                _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
            }

            return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
        }
        #endregion

        /// <summary>
        /// Initiate class properties
        /// </summary>
        protected override void UpdateScriptableClassValues(ref object value, object scriptObjectProperties, IScriptEngineParams engineParams = null)
        {
            // A stored "text" entry replaces the incoming value unless the interaction changed, so
            // saved text is restored instead of the default.
            if (!engineParams.IsInteractChanged && scriptObjectProperties is Hashtable textBoxObject && textBoxObject.ContainsKey(text))
            {
                value = textBoxObject[text];
            }

            _scriptEngine.Script[ScriptClassObjectName].Text(value);
        }

        /// <summary>
        /// Get properties from TextBoxScriptableClass
        /// </summary>
        protected override object GetScriptClassProperties(object scriptObjectProperties = null)
        {
            var scriptTextBoxObj = _scriptEngine.Script[ScriptClassObjectName];

            // The base Hashtable is the starting point; each key below is overwritten only when
            // the script returns a value of the expected type, and any other value keeps the base
            // entry.
            var properties = base.GetScriptClassProperties(scriptObjectProperties);

            if (properties is Hashtable textBoxPropertiesHash)
            {
                if (scriptTextBoxObj.Text() != null)
                {
                    textBoxPropertiesHash[text] = scriptTextBoxObj.Text();
                }

                // Script colors come back as int and are converted with ConvertJsColorToColor; a
                // non-int result leaves backColor untouched.
                if (scriptTextBoxObj.BackColor() is int)
                {
                    textBoxPropertiesHash[backColor] = ConvertJsColorToColor(scriptTextBoxObj.BackColor());
                }

                if (scriptTextBoxObj.ForeColor() is int)
                {
                    textBoxPropertiesHash[foreColor] = ConvertJsColorToColor(scriptTextBoxObj.ForeColor());
                }

                // Stored as a bool under textAlignment, not as an alignment value.
                if (scriptTextBoxObj.RightAlignedText() is bool)
                {
                    textBoxPropertiesHash[textAlignment] = scriptTextBoxObj.RightAlignedText();
                }

                // Multiline in the script maps to the acceptsReturn key.
                if (scriptTextBoxObj.Multiline() is bool)
                {
                    textBoxPropertiesHash[acceptsReturn] = scriptTextBoxObj.Multiline();
                }

                if (scriptTextBoxObj.ReadOnly() is bool)
                {
                    textBoxPropertiesHash[readOnly] = scriptTextBoxObj.ReadOnly();
                }

                if (IsNumeric(scriptTextBoxObj.FontSize()))
                {
                    textBoxPropertiesHash[fontSize] = scriptTextBoxObj.FontSize();
                }

                // Checked after FontSize(), so Font.Size wins when both are numeric: FontSize() 12
                // and Font.Size 14 store 14.
                if (IsNumeric(scriptTextBoxObj.Font.Size))
                {
                    textBoxPropertiesHash[fontSize] = scriptTextBoxObj.Font.Size;
                }
            }
            // A result that is not a Hashtable is returned unchanged.
            return properties;
        }
    }
}
