/*
 * Python scripting engine for the push button, built on the generic Python input engine. It loads
 * the default user script and the internal helper class from embedded resources on first use and
 * keeps them. It checks whether the user script defines a click handler, and it adds the script
 * object's Text to the property table it returns, which ButtonModel uses as the caption. Its
 * value-update hook does nothing, so no value is written back through that step.
 */
using System.Collections;

namespace Valbeza.Controls.InputControls
{
    internal class InputButtonEnginePython : InputControlEnginePython
    {
        #region Constants

        public const string DefaultUserScriptObjectName = "PushBtn";
        /// <summary>
        /// Key of the caption in the property table; ButtonModel looks up the same key.
        /// </summary>
        public const string text = "text";
        private const string defaultScriptResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableButton.PythonButtonDefaultScript.py";
        private const string scriptInternalClassResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableButton.PythonButtonScriptInternalClass.py";

        #endregion
        #region Fields

        /// <summary>
        /// Static, so the default script is loaded once and shared by every instance of this
        /// engine.
        /// </summary>
        protected static string _defaultScript;

        #endregion

        #region Event handling

        protected override void GetExistingEvents(string convertUserScript)
        {
            base.GetExistingEvents(convertUserScript);
            EventClick = ScriptClassObjectName + Event_Click;

            // Only the part before the first '(' is searched for in the user script; if it is
            // absent, EventClick becomes empty so no click handler is referenced.
            if (!convertUserScript.Contains(EventClick.Split('(')[0]))
            {
                EventClick = string.Empty;
            }
        }
        #endregion

        #region Methods

        protected override object GetScriptClassProperties(object scriptObjectProperties = null)
        {
            dynamic obj = _pyObject;
            var value = base.GetScriptClassProperties(scriptObjectProperties);

            if (value is Hashtable)
            {
                var hashtable = (Hashtable) value;

                // Text is copied only when the Python object has a non-null Text; otherwise the
                // table keeps what the base class put there.
                if (obj.Text != null)
                {
                    hashtable[text] = obj.Text;
                }
            }

            return value;
        }

        public override string AddInternalScripts(string script, string controlObjectName, object[] inputs,
            IScriptEngineParams engineParams = null)
        {
            // Loaded on the first call and reused for as long as the field stays set.
            if (_scriptInternalClass == null)
            {
                _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
            }

            return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
        }

        protected override void UpdateScriptableClassValues(ref object value, object scriptControlObject,
            IScriptEngineParams engineParams = null)
        {
        }

        #endregion

        #region Properties

        public override string Script
        {
            get
            {
                if (_defaultScript == null)
                {
                    _defaultScript = GetResourceScriptDecrypt(defaultScriptResourceKey);
                }
                // A user script, once set, takes precedence over the default script.
                return _currentUserScript ?? _defaultScript;
            }
        }
        #endregion
    }
}
