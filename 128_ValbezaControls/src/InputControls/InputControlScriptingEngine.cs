using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.Tree.Transform;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Runs the script of a scriptable input control. The script of the user defines handlers on
    /// an object of the control ("TextBoxEvent_Start", "TextBoxEvent_Exec", "PushBtn_Click"); the
    /// engine puts the control's internal class, the Inputs and Outputs and that object before it,
    /// runs it once on Apply (with the Start handler), and on each calculation writes the
    /// control's value into the object, runs the Exec handler (after the Click handler when the
    /// user acted on the control) and reads the Outputs and the object's properties back.
    /// </summary>
    public abstract class InputControlScriptingEngine : IInputControlScriptingEngine
    {
        /// <summary>
        /// Names the embedded resources of the engines' internal scripts start with.
        /// </summary>
        private const string ResourcePrefix = "Valbeza.Controls.InputControls.";

        protected InputControlEngineTypes _engineType;

        /// <summary>
        /// The script last applied; null until the user applies one, so the engines show their
        /// default script.
        /// </summary>
        protected string _currentUserScript;

        protected string _scriptInternalInit = string.Empty;
        protected string _scriptInternalInputsInit = string.Empty;
        protected string _defaultScriptInternalInputsInit = string.Empty;
        protected string _scriptInternalOutputsInit = string.Empty;
        protected string _scriptInternalClassInit = string.Empty;
        protected string _scriptDataValueClass;
        protected string _scriptWorkSheetClass;
        protected string _scriptFontClass;

        /// <summary>
        /// The inputs and parameters of the Apply in progress, for the template steps that do not
        /// take them.
        /// </summary>
        private object[] _applyInputs;
        private IScriptEngineParams _applyParams;

        protected string EventClick { get; set; } = string.Empty;
        protected string EventStart { get; set; } = string.Empty;
        protected string EventStop { get; set; } = string.Empty;
        protected string EventExec { get; set; } = string.Empty;

        public InputControlEngineTypes EngineType => _engineType;

        public abstract string Script { get; }

        public string ScriptClassObjectName { get; protected set; }

        public string ScriptInternalInputs => _scriptInternalInputsInit;

        #region Apply and calculate

        public virtual bool Apply(string userScript, out object scriptObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null)
        {
            scriptObject = null;
            if (!CanExecuteScript(out exception))
            {
                return false;
            }
            try
            {
                _currentUserScript = userScript;
                _applyInputs = inputs;
                _applyParams = engineParams;
                ScriptInternalInputsInit(inputs, inputs?.Length);
                ScriptClassObjectName = GetUserScriptObjectName(userScript, engineParams);
                var convertUserScript = ConvertUserScript(userScript ?? string.Empty);
                GetExistingEvents(convertUserScript);
                scriptObject = ApplyTry(convertUserScript);
                return true;
            }
            catch (Exception ex)
            {
                exception = ParseScriptEngineException(ex);
                return false;
            }
        }

        /// <summary>
        /// Makes a new engine, runs the whole script in it and its Start handler, and gives the
        /// properties of the script's object.
        /// </summary>
        protected virtual object ApplyTry(string convertUserScript)
        {
            CreateScriptEngine(ScriptEngineOf(_engineType));
            ExecuteScript(AddInternalScripts(convertUserScript, ScriptClassObjectName, _applyInputs, _applyParams));
            RunEventWithInputsOutputs(EventStart);
            return GetScriptClassProperties();
        }

        public virtual IList<object> GetCalculatedValue(string userScript, ref object value, out object scriptControlObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null)
        {
            var val = new List<object>();
            scriptControlObject = null;
            if (!CanExecuteScript(out exception))
            {
                return val;
            }
            try
            {
                // A new script, new inputs or no engine yet: the script is applied again first.
                bool inputsChanged = ScriptInternalInputsInit(inputs, inputs?.Length);
                bool didWeJustApply = false;
                if (ShouldEngineInit() || userScript != _currentUserScript || inputsChanged)
                {
                    if (!Apply(userScript, out scriptControlObject, out exception, inputs, engineParams))
                    {
                        return val;
                    }
                    didWeJustApply = true;
                }
                GetCalculatedValueTry(didWeJustApply, ref val, ref value, ref scriptControlObject, inputs, engineParams);
            }
            catch (Exception ex)
            {
                exception = ParseScriptEngineException(ex);
            }
            return val;
        }

        /// <summary>
        /// Writes the control's value into the script's object, runs the handlers and reads the
        /// Outputs and the object's properties back.
        /// </summary>
        protected virtual void GetCalculatedValueTry(bool didWeJustApply, ref List<object> val, ref object value, ref object scriptClassProperties,
            object[] inputs, IScriptEngineParams engineParams = null)
        {
            scriptClassProperties = GetScriptClassProperties(scriptClassProperties);
            UpdateScriptableClassValues(ref value, scriptClassProperties, engineParams ?? _applyParams);
            if (engineParams != null && engineParams.IsInteractChanged)
            {
                RunEventWithInputsOutputs(EventClick);
            }
            RunEventWithInputsOutputs(EventExec);
            ParseOutputCells(ref val);
            scriptClassProperties = GetScriptClassProperties(scriptClassProperties);
        }

        #endregion

        #region Steps the engines give

        protected abstract void CreateScriptEngine(ScriptEngines scriptEngine);

        protected abstract bool ExecuteScript(string script);

        protected abstract bool ShouldEngineInit();

        protected abstract void RunEvent(string eventName);

        protected abstract void RunEventWithInputsOutputs(string eventName);

        protected abstract void ParseOutputCells(ref List<object> val);

        protected abstract void GetExistingEvents(string convertUserScript);

        protected virtual bool CanExecuteScript(out string exception)
        {
            exception = null;
            return true;
        }

        protected virtual string ParseScriptEngineException(Exception ex)
        {
            return (ex.InnerException ?? ex).Message;
        }

        /// <summary>
        /// The properties of the script's object that the control shows (its text, colours,
        /// selection), by name; each engine adds its control's.
        /// </summary>
        protected virtual object GetScriptClassProperties(object scriptObjectProperties = null)
        {
            return new Hashtable();
        }

        /// <summary>
        /// Gives the script's object the control's value.
        /// </summary>
        protected virtual void UpdateScriptableClassValues(ref object value, object scriptControlObject, IScriptEngineParams engineParams = null)
        {
        }

        /// <summary>
        /// Puts the internal scripts before the user's; the engines put theirs, this sets the
        /// initialisation of the control's object they end with.
        /// </summary>
        public virtual string AddInternalScripts(string script, string controlObjectName, object[] inputs, IScriptEngineParams engineParams = null)
        {
            _scriptInternalClassInit = ScriptInternalClassInit(controlObjectName, engineParams) ?? string.Empty;
            return script;
        }

        /// <summary>
        /// Script run after the object of the control is made, to give it the control's data.
        /// </summary>
        public virtual string ScriptInternalClassInit(string controlObjectName, IScriptEngineParams engineParams = null)
        {
            return string.Empty;
        }

        public virtual string ConvertUserScript(string userScript)
        {
            return userScript;
        }

        /// <summary>
        /// The object the user's script defines its handlers on: "TextBox" for
        /// "function TextBoxEvent_Exec(...)"; null when the script names none.
        /// </summary>
        public virtual string GetUserScriptObjectName(string userScript, IScriptEngineParams engineParams = null)
        {
            var match = Regex.Match(ConvertUserScript(userScript ?? string.Empty), @"\b([A-Za-z_][A-Za-z0-9_]*?)Event_(Start|Exec|Stop)\b");
            return match.Success ? match.Groups[1].Value : null;
        }

        public abstract bool ScriptInternalInputsInit(object[] inputs, int? currentInputSize, bool reset = false);

        public abstract string ScriptInternalInputOutputsInit(string inOut, int length);

        public abstract bool CanExecEvent(string eventCommand);

        public abstract IList<object> RunEventStandalone(string eventCommand, out string exception);

        public abstract void Dispose();

        #endregion

        #region Helpers

        /// <summary>
        /// The text of an internal script of the engines: always null here (see below).
        /// </summary>
        public string GetResourceScriptDecrypt(string path)
        {
            // The engines' default scripts and internal classes are encrypted resources that the
            // tree does not hold; none is supplied, so there is no script to hand back.
            return null;
        }

        /// <summary>
        /// The labels of the identifiers in the input field's s-expression, which stand for the
        /// inputs until they are calculated.
        /// </summary>
        public string[] GetLabelsFromSExpresstion(string SExpresstion)
        {
            if (string.IsNullOrEmpty(SExpresstion))
            {
                return null;
            }
            var root = SExpressionToMathNodeTransform.Default.Transform(SExpresstion);
            var ids = (root.DescriptorName == DefaultDescriptorTable.Id ? new[] { root } : root.Descendants())
                .Where(node => node.DescriptorName == DefaultDescriptorTable.Id)
                .Select(node => node.Text)
                .ToArray();
            return ids.Length == 0 ? null : ids;
        }

        public static bool IsNumeric(object value)
        {
            switch (value)
            {
                case byte _:
                case short _:
                case int _:
                case long _:
                case float _:
                case double _:
                case decimal _:
                    return true;
                case string s:
                    return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
                default:
                    return false;
            }
        }

        private static ScriptEngines ScriptEngineOf(InputControlEngineTypes engineType)
        {
            switch (engineType)
            {
                case InputControlEngineTypes.VBScript:
                    return ScriptEngines.VBScript;
                case InputControlEngineTypes.Python:
                    return ScriptEngines.Python;
                default:
                    return ScriptEngines.JScript;
            }
        }

        #endregion
    }
}
