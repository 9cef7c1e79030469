/*
 * Provides a JScript engine base class that assembles a script from embedded class text, generated
 * `Inputs`/`Outputs` declarations and the user script. It also runs that script's event functions
 * and converts the `Outputs` cells back into .NET values. `ScriptInternalInputsInit` serializes
 * the inputs into a JavaScript array literal. `AddInternalScripts` then places that literal, the
 * outputs literal and the class texts ahead of the user script, recording how many newline
 * characters precede it. After execution, `RunEventStandalone` calls the named event, and
 * `ParseOutputCells` turns each output cell into a string, a scalar or a two-dimensional object
 * array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Valbeza.EquationEditor.Tree;
using Microsoft.ClearScript;
using Valbeza.EquationEditor;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Base abstract class for JScript input control engines.
    /// </summary>
    public abstract class InputControlEngineJScript : PrimeControlClearScriptEngine
    {
        /// <summary>
        /// Resource key whose text `GetResourceScriptDecrypt` loads into `_scriptDataValueClass`
        /// once per constructed engine.
        /// </summary>
        private const string DataValueScriptInternalClassResourceKey = "Valbeza.Controls.InputControls.Engine.JsDataValueClass.js";

        /// <summary>
        /// Inputs declaration used whenever no input values are given or a reset is requested.
        /// </summary>
        private const string Default_Input_Init = "var Inputs = null;\r\n";

        /// <summary>
        /// Default outputs declaration with a single cell holding an empty string.
        /// </summary>
        private const string Default_Output_Init = "var Outputs = [{Value:\"\"}];\r\n";

        /// <summary>
        /// "_Click(Inputs, Outputs)"
        /// </summary>
        public const string Event_Click = "_Click(Inputs, Outputs)\r\n";

        /// <summary>
        /// "Event_Start(Inputs, Outputs);"
        /// </summary>
        public const string Event_Start = "Event_Start(Inputs, Outputs);\r\n";
        
        /// <summary>
        /// "Event_Stop(Inputs, Outputs);"
        /// </summary>
        public const string Event_Stop = @"Event_Stop(Inputs, Outputs);";

        /// <summary>
        /// "Event_Exec(Inputs, Outputs);"
        /// </summary>
        public const string Event_Exec = "Event_Exec(Inputs, Outputs);\r\n";

        /// <summary>
        /// script class that has to be loaded once per engine (to speed up the script engineering )
        /// </summary>
        protected string _scriptInternalClass;

        /// <summary>
        /// Base constructor with type specified.
        /// </summary>
        protected InputControlEngineJScript()
        {
            _engineType = InputControlEngineTypes.JScript;
            _scriptInternalOutputsInit = Default_Output_Init;
            _defaultScriptInternalInputsInit = Default_Input_Init;
            _scriptInternalInputsInit = _defaultScriptInternalInputsInit;
            // The resource text is read when the engine is constructed, so every engine instance
            // carries its own copy.
            _scriptDataValueClass = GetResourceScriptDecrypt(DataValueScriptInternalClassResourceKey);
        }

        /// <inheritdoc />
        public override string ConvertUserScript(string userScript)
        {
            // User scripts write event handlers as `Event::Name`; replacing the separator gives a
            // valid JavaScript identifier that matches the `Event_*` call strings.
            return userScript.Replace("Event::", "Event_");
        }

        /// <inheritdoc />
        protected override void GetExistingEvents(string convertUserScript)
        {
            // Only the text before the first '(' is searched for, so with an object name X this
            // checks whether `XEvent_Start` appears in the converted script; if it is absent the
            // event call is cleared so it is not invoked.
            EventStart = ScriptClassObjectName + Event_Start;
            if (!convertUserScript.Contains(EventStart.Split('(')[0]))
            {
                EventStart = string.Empty;
            }
            EventStop = ScriptClassObjectName + Event_Stop;
            if (!convertUserScript.Contains(EventStop.Split('(')[0]))
            {
                EventStop = string.Empty;
            }
            EventExec = ScriptClassObjectName + Event_Exec;
            if (!convertUserScript.Contains(EventExec.Split('(')[0]))
            {
                EventExec = string.Empty;
            }
        }

        /// <inheritdoc />
        public override IList<object> RunEventStandalone(string eventCommand, out string exception)
        {
            // With no engine the method returns an empty list and a null exception text rather
            // than failing.
            var val = new List<object>();
            try
            {
                if (null != _scriptEngine)
                {
                    // Builds a call such as `X_Click(Inputs, Outputs)` for the command `Click`,
                    // then reads the outputs that the call may have changed.
                    _scriptEngine.Execute(ScriptClassObjectName + "_" + eventCommand + "(Inputs, Outputs)");
                    ParseOutputCells(ref val);
                }
                exception = null;
            }
            catch (Exception ex)
            {
                // Script errors are not rethrown; they are converted to text through the out
                // parameter, and whatever was gathered in `val` before the failure is still
                // returned.
                exception = ParseScriptEngineException(ex);
            }
            return val;
        }

        /// <summary>
        /// Converts MS language code to HTML color code.
        /// </summary>
        /// <param name="VBAcolor">Color code HEX representation.</param>
        /// <returns>Color code HTML representation.</returns>
        public static string ConvertJsColorToColor(int VBAcolor)
        {
            // The integer's hex digits are written as-is with no byte reordering, so 255 gives
            // "#0000FF".
            return "#" + VBAcolor.ToString("X6");
        }

        /// <inheritdoc />
        protected override void ParseOutputCells(ref List<object> val)
        {
            // Each cell's `Value` is unwrapped twice (`cell.Value.Value`), and each resulting
            // value produces exactly one entry in `val`, in cell order.
            foreach (dynamic cell in (IEnumerable)_scriptEngine.Script.Outputs)
            {
                object oVal = cell.Value.Value;
                if (oVal is string)
                {
                    val.Add(oVal);
                    continue;
                }
                // A non-string enumerable is treated as a sequence of key/value pairs (rows); each
                // row value is either itself a sequence of pairs (columns) or a single value
                // wrapped as a one-element row.
                var oList = oVal as IEnumerable;
                if (oList != null)
                {
                    var out1 = new List<object>();
                    foreach (var kvParent in oList)
                    {
                        var oValInside = ((KeyValuePair<string, object>)kvParent).Value;
                        if (!(oValInside is string))
                        {
                            var oListInside = oValInside as IEnumerable;
                            if (oListInside != null)
                            {
                                var out2 = new List<object>();
                                foreach (var kvChild in oListInside)
                                {
                                    var newKVchild = (KeyValuePair<string, dynamic>)kvChild;
                                    var childVal = newKVchild.Value;
                                    out2.Add(childVal);
                                }
                                out1.Add(out2.ToArray());
                                continue;
                            }
                        }
                        out1.Add(new[] { oValInside });
                    }
                    // The column count comes from the first row, or 1 when there are no rows or
                    // the first row is empty. Shorter rows are padded with 0 and longer rows are
                    // cut, so rows [1,2] and [3] become {{1,2},{3,0}}.
                    var arr = new object[out1.Count, out1.Count != 0 && ((object[])out1[0]).Length != 0 ? ((object[])out1[0]).Length : 1];
                    for (int i = 0; i < arr.GetLength(0); i++)
                    {
                        for (int j = 0; j < arr.GetLength(1); j++)
                        {
                            if (j < ((object[])out1[i]).Length)
                            {
                                arr[i, j] = ((object[])out1[i])[j];
                            }
                            else
                            {
                                arr[i, j] = 0;
                            }
                        }
                    }

                    val.Add(arr);
                    continue;
                }

                // An undefined script value is reported as 0; any other scalar is passed through
                // unchanged.
                val.Add(oVal == Undefined.Value ? 0 : oVal);
            }
        }

        /// <inheritdoc />
        public override string AddInternalScripts(string script, string controlObjectName, object[] inputs, IScriptEngineParams engineParams = null)
        {
            // The base result is discarded; only the side effects of the base call are kept before
            // the control-object template is set.
            base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
            _scriptInternalInit = "var {0}= new ctrClass();\r\n";
            var completeScript = _scriptInternalClass + "\r\n" +
                                 _scriptWorkSheetClass + "\r\n" +
                                 _scriptDataValueClass + "\r\n" +
                                 string.Format(_scriptInternalInit, controlObjectName) +
                                 _scriptInternalOutputsInit +
                                 _scriptInternalInputsInit +
                                 _scriptInternalClassInit;
            // This counts the characters removed with `Environment.NewLine`, which is the
            // occurrence count times that separator's length, for the prefix placed before the
            // user script.
            _linesCountErrorCurrection = completeScript.Length - completeScript.Replace(Environment.NewLine, string.Empty).Length;
            return completeScript + script + "\r\n";
        }

        /// <inheritdoc />
        public override bool ScriptInternalInputsInit(object[] inputs, int? currentInputSize, bool reset = false)
        {
            var old = _scriptInternalInputsInit;
            // The field is reset to the default first, so an early return leaves `Inputs` declared
            // as null.
            _scriptInternalInputsInit = _defaultScriptInternalInputsInit;
            // A reset, a size of zero, or null or empty inputs returns true even when the previous
            // text was already the default.
            if (reset || currentInputSize == 0 || inputs == null || inputs.Length == 0)
            {
                return true;
            }

            // A null size means all inputs are used. A size above `inputs.Length` makes
            // `inputs[i]` throw, so callers must keep it within range.
            currentInputSize = currentInputSize ?? inputs.Length;
            if (currentInputSize > 0)
            {
                var initString = ",Rows: {0}, Cols: {1},IsComplex: false";
                var cellsInitStr = string.Empty;
                for (int i = 0; i < currentInputSize; i++)
                {
                    if (cellsInitStr.Length > 0)
                    {
                        cellsInitStr += ",";
                    }
                    // Arrays with at least one row and more than one column become nested JSON
                    // rows. For example, {{1.5,"a"},{2.0,null}} gives `{Value:
                    // [[1.5,"a"],[2,""]],Rows: 2, Cols: 2,IsComplex: false}`.
                    if (inputs[i] is object[,] { } i1 && i1.GetLength(0) >= 1 && i1.GetLength(1) > 1)
                    {
                        var cols = i1.GetLength(1);
                        var rows = i1.GetLength(0);
                        var fullRowsStr = string.Empty;
                        for (int j = 0; j < rows; j++)
                        {
                            if (fullRowsStr.Length > 0)
                            {
                                fullRowsStr += ",";
                            }

                            var rowElementValues = new string[cols];
                            for (var k = 0; k < cols; k++)
                            {
                                var element = i1[j, k];
                                // Strings and nulls become quoted literals, with null giving "".
                                // Doubles use the invariant culture so the decimal separator is
                                // always a dot.
                                if (element is string || element == null) element = EscapeAndFormatString(element + string.Empty);
                                else if (element is double d) element = d.ToString(CultureInfo.InvariantCulture);
                                rowElementValues[k] = element.ToString();
                            }

                            fullRowsStr += "[" + String.Join(",", rowElementValues) + "]"; // add the json formatted row
                        }
                        cellsInitStr += "{Value: [" + fullRowsStr + "]" +
                                        string.Format(initString, rows, cols) + "}";
                        continue;
                    }
                    // All remaining 2-D arrays have one column or no rows. The index j + k
                    // flattens a single row or column into one list, so {{4.0},{5.0}} gives
                    // `[4,5]` with Rows 2 and Cols 1.
                    if (inputs[i] is object[,] { } arr)
                    {
                        //unidimensional -> convert to multi dimensional
                        var strArr = new string[Math.Max(arr.GetLength(0), arr.GetLength(1))];
                        var cols = arr.GetLength(1);
                        var rows = arr.GetLength(0);
                        for (int j = 0; j < rows; j++)
                        {
                            for (int k = 0; k < cols; k++)
                            {
                                var element = arr[j, k];
                                if (element is string || element == null) element = EscapeAndFormatString(element + string.Empty);
                                else if (element is double d) element = d.ToString(CultureInfo.InvariantCulture);
                                strArr[j + k] = element.ToString();
                            }
                        }

                        cellsInitStr += "{Value: [" + String.Join(",", strArr.Cast<string>()) + "]" +
                                        string.Format(initString, rows, cols) + "}";
                        continue;
                    }
                    // Scalars are emitted with Rows and Cols set to 0, which marks them as
                    // non-matrix cells.
                    switch (inputs[i])
                    {
                        case string _:
                        case null:
                            cellsInitStr += "{Value:" + EscapeAndFormatString(inputs[i] + string.Empty) +
                                            string.Format(initString, 0, 0) + "}";
                            continue;
                        case double d:
                            cellsInitStr += "{Value: " + d.ToString(CultureInfo.InvariantCulture) +
                                            string.Format(initString, 0, 0) + "}";
                            continue;
                        default:
                            // Other types are inserted using their default string conversion under
                            // the current culture.
                            cellsInitStr += "{Value: " + inputs[i] + string.Format(initString, 0, 0) + "}";
                            break;
                    }
                }
                _scriptInternalInputsInit = "var Inputs = [" + cellsInitStr + "];\r\n";
            }
            // Returns true only when the generated inputs text differs from the one held before
            // the call.
            return _scriptInternalInputsInit != old;
        }

        /// <summary>
        /// Function for escape string with backslash
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string EscapeAndFormatString(string input)
        {
            // Backslashes are doubled and line breaks escaped, but double quotes are replaced by
            // single quotes rather than escaped. For example, a"b\c becomes "a'b\\c".
            return "\"" + input.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\"", "'") + "\"";
        }

        /// <inheritdoc />
        public override string ScriptInternalInputOutputsInit(string inOut, int length)
        {
            // One empty-string cell is always produced, so a length of 0 or 1 yields a single
            // cell, and a length of 3 yields three `{Value:""}` cells.
            string cellsInitStr = "{Value:\"\"}";
            for (int i = 1; i < length; i++)
            {
                cellsInitStr += ",{Value:\"\"}";
            }

            // The caller-supplied name is used as the assignment target, for example `Outputs =
            // [...];`, without a `var` keyword.
            return inOut + " = [" + cellsInitStr + "];\r\n";
        }
    }
}
