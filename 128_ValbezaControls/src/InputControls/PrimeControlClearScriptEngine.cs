using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.ClearScript;
using Microsoft.ClearScript.Windows;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// The engines that run a control's script in a ClearScript engine: JScript or VBScript. The
    /// engine is made on Apply and kept, with the script's globals, for the calculations that
    /// follow.
    /// </summary>
    public abstract class PrimeControlClearScriptEngine : InputControlScriptingEngine
    {
        /// <summary>
        /// The engine the script runs in (JScriptEngine or VBScriptEngine): Execute(code), and the
        /// script's globals through Script.
        /// </summary>
        protected dynamic _scriptEngine;

        /// <summary>
        /// The number of characters the line breaks of the internal scripts before the user's take,
        /// set by AddInternalScripts; the error messages count lines of the user's script alone.
        /// </summary>
        protected int _linesCountErrorCurrection;

        protected override void CreateScriptEngine(ScriptEngines scriptEngine)
        {
            Dispose();
            _scriptEngine = scriptEngine == ScriptEngines.VBScript ? (object)new VBScriptEngine() : new JScriptEngine();
        }

        protected override bool ExecuteScript(string script)
        {
            _scriptEngine.Execute(script);
            return true;
        }

        protected override bool ShouldEngineInit()
        {
            return _scriptEngine == null;
        }

        protected override void RunEvent(string eventName)
        {
            if (!string.IsNullOrEmpty(eventName))
            {
                _scriptEngine.Execute(eventName);
            }
        }

        /// <summary>
        /// The engines' event strings are whole calls ("TextBoxEvent_Exec(Inputs, Outputs);").
        /// </summary>
        protected override void RunEventWithInputsOutputs(string eventName)
        {
            RunEvent(eventName);
        }

        public override bool CanExecEvent(string eventCommand)
        {
            return _scriptEngine != null && !string.IsNullOrEmpty(_currentUserScript)
                && _currentUserScript.Contains(ScriptClassObjectName + "_" + eventCommand);
        }

        /// <summary>
        /// The properties of the control's object read back from the script (each engine reads
        /// its control's own).
        /// </summary>
        protected override object GetScriptClassProperties(object scriptObjectProperties = null)
        {
            return scriptObjectProperties as Hashtable ?? new Hashtable();
        }

        /// <summary>
        /// The engine's message, with the line numbers counted in the user's script.
        /// </summary>
        protected override string ParseScriptEngineException(Exception ex)
        {
            var message = (ex is ScriptEngineException ? ex : ex.InnerException ?? ex).Message;
            int internalLines = _linesCountErrorCurrection / Environment.NewLine.Length;
            return Regex.Replace(message, @":(\d+):(\d+)\)", match =>
                ":" + Math.Max(1, int.Parse(match.Groups[1].Value) - internalLines) + ":" + match.Groups[2].Value + ")");
        }

        public override void Dispose()
        {
            (_scriptEngine as IDisposable)?.Dispose();
            _scriptEngine = null;
        }
    }
}
