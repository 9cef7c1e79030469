/*
 * Builds and runs the VBScript text for a scripted input control on a ClearScript engine. A
 * control's user script is normalised by ConvertUserScript, and GetExistingEvents records which
 * Start, Stop and Exec handlers it defines. Before the script runs, AddInternalScripts puts a
 * generated prelude in front of it: helper classes, the control object, the Outputs array and the
 * Inputs assignments that ScriptInternalInputsInit writes from host values. Once an event runs,
 * ParseOutputCells reads the script's Outputs array back into .NET scalars, vectors or matrices.
 * ConvertVbColorToColor turns VB packed colour integers into HTML hex strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    /// <summary>Supplies the VBScript flavour of the ClearScript based input control engine.</summary>
    public abstract class InputControlEngineVBScript : PrimeControlClearScriptEngine
    {

        #region Constants, Fields, Settings, Folders, Files, Paths
        //https://docs.microsoft.com/en-us/previous-versions/visualstudio/visual-basic-6/colorconstants
        public const int vbBlack = 0x0;
        /// <summary>
        /// VB packed colours hold red in the low byte and blue in the high byte (0xBBGGRR), so
        /// vbRed is 0xFF and vbBlue is 0xFF0000.
        /// </summary>
        public const int vbRed = 0xFF;
        public const int vbGreen = 0xFF00;
        public const int vbYellow = 0xFFFF;
        public const int vbBlue = 0xFF0000;
        public const int vbMagenta = 0xFF00FF;
        public const int vbCyan = 0xFFFF00;
        public const int vbWhite = 0xFFFFFF;

        public const string Event_Click = "_Click()\r\n";
        public const string Event_Start = "Event_Start\r\n";
        public const string Event_Stop = "Event_Stop()";
        public const string Event_Exec = "Event_Exec Inputs, Outputs\r\n";

        /// <summary>
        /// Default prelude values: a one-slot Inputs array and an Outputs array holding one
        /// DataValue.
        /// </summary>
        private const string Default_Input_Init = "Redim Inputs(0)\r\n";
        private const string Default_Output_Init = "Outputs = Array(New DataValue)\r\n";

        /// <summary>
        /// Resource keys for the VBScript helper class sources that are loaded and put into the
        /// prelude.
        /// </summary>
        private const string WorksheetScriptInternalClassResourceKey = "Valbeza.Controls.InputControls.Engine.VbWorksheetInternalClass.vbs";
        private const string FontScriptInternalClassResourceKey = "Valbeza.Controls.InputControls.Engine.VbFontClass.vbs";
        private const string DataValueScriptInternalClassResourceKey = "Valbeza.Controls.InputControls.Engine.VbDataValueClass.vbs";

        /// <summary>
        /// Put first in the prelude built by AddInternalScripts, ahead of the worksheet class; it
        /// is not assigned in this class.
        /// </summary>
        protected string _scriptInternalClass;

        #endregion Constants, Fields, Settings, Folders, Files, Paths

        /// <summary>
        /// Loads the DataValue and Font class scripts once, at construction, so every later
        /// AddInternalScripts call reuses the same text.
        /// </summary>
        public InputControlEngineVBScript()
        {
            _engineType = InputControlEngineTypes.VBScript;
            _defaultScriptInternalInputsInit = Default_Input_Init;
            _scriptInternalOutputsInit = Default_Output_Init;
            _scriptInternalInputsInit = _defaultScriptInternalInputsInit;

            _scriptDataValueClass = GetResourceScriptDecrypt(DataValueScriptInternalClassResourceKey);
            _scriptFontClass = GetResourceScriptDecrypt(FontScriptInternalClassResourceKey);
        }

        /// <summary>
        /// Each event name is the control object name plus a suffix, and it is kept only when the
        /// converted script contains a matching handler name; otherwise it becomes empty. Start is
        /// matched on the text before the carriage return and Exec on the text before the first
        /// space, while the Stop check searches for "Event_Stop" alone, without the object name.
        /// </summary>
        protected override void GetExistingEvents(string convertUserScript)
        {
            EventStart = ScriptClassObjectName + Event_Start;
            if (!convertUserScript.Contains(EventStart.Split('\r')[0])) //Start'
            {
                EventStart = string.Empty;
            }

            EventStop = ScriptClassObjectName + Event_Stop;
            if (!convertUserScript.Contains(Event_Stop.Split('(')[0])) //Stop'
            {
                EventStop = string.Empty;
            }

            EventExec = ScriptClassObjectName + Event_Exec;
            if (!convertUserScript.Contains(EventExec.Split(' ')[0])) //Exec'
            {
                EventExec = string.Empty;
            }
        }

        /// <summary>
        /// Rewrites ExecEx handlers to plain Exec by dropping the Env argument, and removes Option
        /// Explicit lines. The On and Off forms are replaced before the bare form, because removing
        /// "Option Explicit" first would leave a stray " On" or " Off" in the script.
        /// </summary>
        public override string ConvertUserScript(string userScript)
        {
            return userScript.Replace("_ExecEx(", "_Exec(").Replace(",Env)", ")").
                Replace("Option Explicit On", string.Empty).Replace("Option Explicit Off", string.Empty).
                Replace("Option Explicit", string.Empty);
        }

        /// <summary>
        /// Appends one entry to val for each element of the script's Outputs array. If an output
        /// has zero rows and zero columns it is a scalar, and an Undefined value becomes an empty
        /// string. A two-dimensional .NET array value overrides the reported size. One column gives
        /// a flat array, and any other shape gives a rows by cols matrix. Undefined cells become 0.
        /// </summary>
        protected override void ParseOutputCells(ref List<object> val)
        {
            dynamic outputs = _scriptEngine.Script.Outputs;
            foreach (dynamic output in outputs)
            {
                int cols = output.Cols;
                int rows = output.Rows;
                object values = output.Value;
                object outputValue;

                if (cols == 0 && rows == 0)
                {
                    outputValue = (values == Microsoft.ClearScript.Undefined.Value) ? string.Empty : values;
                    val.Add(outputValue);
                    continue;
                }

                if (values is object[,])
                {
                    rows = ((object[,])values).GetLength(0);
                    cols = ((object[,])values).GetLength(1);
                }

                if (cols == 1 && rows > 0)
                {
                    // Reads rows + 1 elements by single index, so an output reporting 3 rows
                    // yields a four-element array.
                    outputValue = new object[rows + 1];
                    for (int c = 0; c < rows + 1; c++)
                    {
                        values = output.Value(c);
                        ((object[])outputValue)[c] = (values == Microsoft.ClearScript.Undefined.Value) ? 0 : values;
                    }
                    val.Add(outputValue);
                    continue;
                }

                outputValue = new object[rows, cols];
                for (int r = 0; r < rows; r++)
                {
                    for (int c = 0; c < cols; c++)
                    {
                        values = output.Value(r, c);
                        ((object[,])outputValue)[r, c] = (values == Microsoft.ClearScript.Undefined.Value) ? 0 : values;
                    }
                }
                val.Add(outputValue);
            }
        }

        /// <summary>
        /// Calls the handler named object name, underscore, then the event; for example, a control
        /// named Ctl and the event "Click" runs "Ctl_Click()". Any failure is turned into the
        /// exception string. Outputs parsed before a failure are kept, and the list is empty if no
        /// engine exists.
        /// </summary>
        public override IList<object> RunEventStandalone(string eventCommand, out string exception)
        {
            List<object> outputs = new List<object>();

            try
            {
                if (_scriptEngine != null)
                {
                    _scriptEngine.Execute(ScriptClassObjectName + "_" + eventCommand + "()");
                    ParseOutputCells(ref outputs);
                }
                exception = null;
            }
            catch (Exception ex)
            {
                exception = ParseScriptEngineException(ex);
            }
            return outputs;
        }

        //https://docs.microsoft.com/en-us/previous-versions/visualstudio/visual-basic-6/setting-and-returning-colors

        /// <summary>
        /// Converts the Windows RGB packed long (VbColors) to HTML Hex in the form #RRGGBB
        /// </summary>
        /// <param name="VBAcolor">Windows packed RGB long equivelent</param>
        /// <returns>string  in the form #RRGGBB)</returns>
        public static string ConvertVbColorToColor(int VBAcolor)
        {
            if (VBAcolor == vbRed)
            {
                return "#ff0000";
            }
            else if (VBAcolor == vbBlack)
            {
                return "#000000";
            }
            else if (VBAcolor == vbGreen)
            {
                return "#00FF00";
            }
            else if (VBAcolor == vbYellow)
            {
                return "#FFFF00";
            }
            else if (VBAcolor == vbBlue)
            {
                return "#0000FF";
            }
            else if (VBAcolor == vbMagenta)
            {
                return "#FF00FF";
            }
            else if (VBAcolor == vbCyan)
            {
                return "#00FFFF";
            }
            else if (VBAcolor == vbWhite)
            {
                return "#FFFFFF";
            }
            else
            {
                return "#" + (VBAcolor & 0xFF).ToString("X2") + ((VBAcolor >> 8) & 0xFF).ToString("X2") + ((VBAcolor >> 16) & 0xFF).ToString("X2");
            }
        }

        /// <summary>
        /// Output order: internal class, worksheet class, the formatted init with {0} replaced by
        /// the control object name, the Inputs assignments, then the class init, followed by the
        /// user script. The base result is discarded; only its side effects are relied on.
        /// </summary>
        public override string AddInternalScripts(string script, string controlObjectName, object[] inputs, IScriptEngineParams engineParams = null)
        {
            base.AddInternalScripts(script, controlObjectName, inputs, engineParams);

            // {0} is filled with controlObjectName by string.Format below. It declares the control
            // object, sets it to a new ctrScriptClass and attaches a new FontClass.
            _scriptInternalInit = _scriptDataValueClass + "\r\n" + _scriptFontClass + "\r\nDim {0}" +
                "\r\nDim Inputs, Outputs\r\n" + _scriptInternalOutputsInit +
                "Set {0}= New ctrScriptClass\r\nSet {0}.Font = new FontClass\r\n";

            string init = _scriptInternalClass + "\r\n" + _scriptWorkSheetClass + "\r\n" +
                string.Format(_scriptInternalInit, controlObjectName) + _scriptInternalInputsInit + _scriptInternalClassInit;

            // Holds the number of characters taken by Environment.NewLine sequences in the
            // prelude: the prelude's length minus its length once they are removed.
            _linesCountErrorCurrection = init.Length - init.Replace(Environment.NewLine, string.Empty).Length;

            return init + script + "\r\n";
        }

        /// <summary>
        /// Rebuilds the Inputs prelude from host values and returns whether the text changed, so
        /// callers can tell when the script must be rebuilt. It resets to the default first, so
        /// reset, a zero size or empty inputs always leave "Redim Inputs(0)" and return true. A
        /// null size means inputs.Length. Null input elements get no assignment.
        /// </summary>
        public override bool ScriptInternalInputsInit(object[] inputs, int? currentInputSize, bool reset = false)
        {
            string prevInputInit = _scriptInternalInputsInit;
            _scriptInternalInputsInit = _defaultScriptInternalInputsInit;
            if (reset || currentInputSize == 0 || inputs == null || inputs.Length == 0)
            {
                return true;
            }

            currentInputSize = currentInputSize ?? inputs.Length;
            if (currentInputSize > 0)
            {
                _scriptInternalInputsInit = ScriptInternalInputOutputsInit("Inputs", (int)currentInputSize);
                for (int n = 0; n < currentInputSize; n++)
                {
                    if (inputs[n] != null)
                    {
                        // A matrix with at least one row and more than one column is sized with
                        // SetValueSize rows,cols and then filled cell by cell through Value(r,c).
                        if (inputs[n] is object[,] && ((object[,])inputs[n]).GetLength(0) >= 1 && ((object[,])inputs[n]).GetLength(1) > 1)
                        {
                            int cols = ((object[,])inputs[n]).GetLength(1);
                            int rows = ((object[,])inputs[n]).GetLength(0);
                            int outputRows = cols;
                            int outputCols = rows;
                            _scriptInternalInputsInit += "Inputs(" + n + ").SetValueSize " + outputCols + "," + outputRows + "\r\n"; 
                            for (int r = 0; r < rows; r++)
                            {
                                for (int c = 0; c < cols; c++)
                                {
                                    object value = ((object[,])inputs[n])[r, c];
                                    if (value is string || value == null)
                                    {
                                        // Strings become VBScript literals: double quotes turn
                                        // into single quotes, and CR and LF are spliced in as
                                        // concatenations. For example, a"b, a line feed, then c
                                        // becomes "a'b" & vbLf & "c".
                                        value = "\"" + (value + string.Empty).Replace("\"", "'").Replace("\r", "\" & vbCr & \"").Replace("\n", "\" & vbLf & \"") + "\"";
                                    }
                                    else if (value is double)
                                    {
                                        // InvariantCulture keeps the decimal point, so 1.5 is
                                        // written as 1.5 whatever the host culture.
                                        value = ((double)value).ToString(CultureInfo.InvariantCulture);
                                    }
                                    _scriptInternalInputsInit += "Inputs(" + n + ").Value(" + r + "," + c + ")=" + value + "\r\n";
                                }
                            }
                        }
                        else if (inputs[n] is object[,])
                        {
                            int cols = ((object[,])inputs[n]).GetLength(1);
                            int rows = ((object[,])inputs[n]).GetLength(0);
                            string[] ParametersValues = new string[cols * rows];
                            for (int r = 0; r < rows; r++)
                            {
                                for (int c = 0; c < cols; c++)
                                {
                                    object value = ((object[,])inputs[n])[r, c];
                                    if (value is string || value == null)
                                    {
                                        value = "\"" + (value + string.Empty).Replace("\"", "'").Replace("\r", "\" & vbCr & \"").Replace("\n", "\" & vbLf & \"") + "\"";
                                    }
                                    else if (value is double)
                                    {
                                        value = ((double)value).ToString(CultureInfo.InvariantCulture);
                                    }
                                    ParametersValues[r + c] = value.ToString();
                                }
                            }
                            _scriptInternalInputsInit += "Inputs(" + n + ").Value = Array(" + string.Join(",", ParametersValues) + ")\r\n";
                        }
                        else if (inputs[n] is string || inputs[n] == null)
                        {
                            _scriptInternalInputsInit += "Inputs(" + n + ").Value = \"" + (inputs[n]?.ToString() + string.Empty).Replace("\"", "'").Replace("\r", "\" & vbCr & \"").Replace("\n", "\" & vbLf & \"") + "\"\r\n";
                        }
                        else if (inputs[n] is double)
                        {
                            _scriptInternalInputsInit += "Inputs(" + n + ").Value = " + ((double)inputs[n]).ToString(CultureInfo.InvariantCulture) + "\r\n";
                        }
                        else
                        {
                            // Non-string, non-double values are written with their default
                            // ToString text.
                            _scriptInternalInputsInit += "Inputs(" + n + ").Value = " + inputs[n] + "\r\n";
                        }
                    }
                }
            }
            return _scriptInternalInputsInit != prevInputInit;
        }

        /// <summary>
        /// Builds an Array of length DataValue instances. For example, ("Inputs", 3) gives "Inputs
        /// = Array(New DataValue,New DataValue,New DataValue)". A length of 0 or 1 still yields one
        /// element.
        /// </summary>
        public override string ScriptInternalInputOutputsInit(string inOut, int length)
        {
            string val = "New DataValue";
            for (int n = 1; n < length; n++)
            {
                val += ",New DataValue";
            }
            return inOut + " = Array(" + val + ")\r\n";
        }
    }
}
