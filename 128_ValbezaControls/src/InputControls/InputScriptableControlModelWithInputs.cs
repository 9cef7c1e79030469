/*
 * Extends the scriptable model with a list of input values pushed in from outside and a list of
 * calculated results, and exchanges both with the calculation layer. The constructor captures the
 * current thread's dispatcher and builds the engine. It then either runs the engine's default
 * script or rebuilds the result from the stored RL string. SetValue and PushResult feed inputs
 * through HandleInputFieldResultChanged, and GetValue runs the script when State calls for it and
 * then marks the state Done. For serialization, values travel as a two-row node with inputs in row
 * 0 and results in row 1, and equation edits resize inputs and output through the s-expression
 * size parser.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using Valbeza.Services;
using Valbeza.Controls.Core;
using Valbeza.Calculation.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.FunctionalitiesLimitation;


namespace Valbeza.Controls.InputControls
{
    public class InputScriptableControlModelWithInputs : InputScriptableControlModel, IInputScriptableControlModelWithInputs
    {
        #region ---[ Fields ]---

        #region ---[ Properties ]---

        /// <summary>
        /// The dispatcher of the thread that constructed the model.
        /// </summary>
        public Dispatcher Dispatcher
        {
            get { return _dispatcher; }
        }

        /// <summary>
        /// Hides the inherited Data with a cast to the with-inputs interface; every member in this
        /// class reads through it.
        /// </summary>
        [XmlIgnore]
        public IInputScriptableControlDataWithInputs Data
        {
            get
            {
                return _data as IInputScriptableControlDataWithInputs;
            }
        }
        #endregion

        #region ---[ private ]---
        private string _lazyMatrixSimpleResultNodeXml = null;
        #endregion

        #region ---[ Const ]---
        /// <summary>
        /// GetFieldSizeFormSExpression expects this tag at the start of the trimmed input-field
        /// s-expression.
        /// </summary>
        public const string SexpressionTagInputs = "(@ScriptableControl ";
        #endregion

        #region ---[ Protected ]--
        protected readonly Dispatcher _dispatcher;
        #endregion

        #endregion

        #region ---[ constructor ]---
        public InputScriptableControlModelWithInputs(IInputControlEngineFactory factory, IInputControlDataCalculatedValue data)
                                                                         : base(factory, data)
        {
            // 1. Intialize per current thread-dispatcher
            _dispatcher = Dispatcher.CurrentDispatcher;

            // 2. Get rid of the old engine (if any), and replace it according to the loaded engine type
            CreateEngine(Data.EngineType);

            // 3. In case that current input engine type is fresh new (Data.Script is null) run its own default script
            if (Data.Script == null)
            {
                // The engine's default script runs against the stored inputs, and its outcome is
                // discarded.
                Apply(scriptableEngine.Script, out var v, out var e, Data.InputsResultValue);
            }
            else
            {
                // 4.1 Convert Prime RL data to relevant syntax that will be render later (the data...it depands on current input engine implementation)
                // if we have result from prime engine after load
                if (Data.RL != null && Data.SelectedCalculatedValue == null)
                {
                    // The value is filled only when nothing has been calculated yet, by passing
                    // the stored RL string through the parser and the output-size mapping.
                    Data.SelectedCalculatedValue = MapResultToOutputSize(ParsePrimeEngineResult(Data.RL), Data.OutputFieldSize);
                }
            }
        }
        #endregion

        #region ---[ Methods ]---

        ~InputScriptableControlModelWithInputs()
        {
            Dispose();
        }

        public string InputFieldSExpression
        {
            get
            {
                return Data.InputFieldSExpression;
            }
            set
            {
                Data.InputFieldSExpression = value;
            }
        }

        public int? InputFieldSize
        {
            get
            {
                return Data.InputFieldSize;
            }
            set
            {
                Data.InputFieldSize = value;
            }
        }


        // We remove the left,right parentheses and make the last two parentheses to only one.
        private string GetInputFieldSExpression(string sExpression)
        {
            // Stepping back two characters includes the "(" and "@" before the keyword. A missing
            // keyword gives -1 - 2 = -3, so the method returns null.
            var partialIndex = sExpression.IndexOf("ScriptableControl") - 2; // "(" and "@"
            if (partialIndex < 0)
            {
                return null;
            }
            // The next "(" marks the end of the header. Everything before it is kept and a single
            // ")" is appended, so "(@ScriptableControl 0103 (a))" becomes "(@ScriptableControl
            // 0103 )".
            var firstParent = sExpression.IndexOf('(', partialIndex + 1);
            if (firstParent < 0)
            {
                return null;
            }

            sExpression = sExpression.Substring(partialIndex, firstParent - partialIndex) + ")";

            // Even a well-formed header yields null when the data reports no inputs.
            if (Data.IsInputsExists)
            {
                return sExpression;
            }

            return null;

        }

        /// <summary>
        /// Loads the pushed values, then lets the engine initialize its inputs, telling it through
        /// the last argument whether inputs are absent. SetValue uses the engine's return value as
        /// IsNewInputResults.
        /// </summary>
        protected virtual bool HandleInputFieldResultChanged(object args)
        {
            InputsInit(args);

            return scriptableEngine.ScriptInternalInputsInit(Data.InputsResultValue, Data.InputFieldSize, !Data.IsInputsExists);
        }

        /// <summary>
        /// A 2-D array contributes only its first row, so a 2×3 array gives three values. Anything
        /// else, including null, becomes a one-element array.
        /// </summary>
        protected void InputsInit(object args)
        {
            var placeHolderValue = new object[1];

            if (args is object[,] objValues)
            {
                placeHolderValue = new object[objValues.GetLength(1)];
                for (var i = 0; i < placeHolderValue.Length; i++)
                {
                    placeHolderValue[i] = objValues[0, i];
                }
            }
            else
            {
                placeHolderValue[0] = args;
            }

            Data.InputsResultValue = placeHolderValue;
        }

        public void HandleSExpressionChanged(IEquationControl eq)
        {
            // The trimmed header is stored first because HandleInputFieldSExpressionChanged reads
            // the stored property rather than its arguments.
            InputFieldSExpression = GetInputFieldSExpression(eq.EquationSExpression);
            HandleInputFieldSExpressionChanged(InputFieldSExpression, SexpressionTagInputs);

            // The output size comes from the full equation s-expression and the matrix tag, so a
            // non-matrix equation gives Size(0, 0).
            OutputFieldSize = GetFieldSizeFormSExpression(eq.EquationSExpression, SexpressionTagMatrix);
        }


        /// <summary>
        /// Sizes the input values according to the input field s-expression.
        /// </summary>
        public void HandleInputFieldSExpressionChanged(string inputFieldSExpression, string sexpressionTagInputs)
        {
            // Width is the input count, so header digits "0103" give three inputs.
            var dimension = GetFieldSizeFormSExpression(InputFieldSExpression, SexpressionTagInputs);

            var result = new object[(int) dimension.Width];
            
            Data.InputFieldSize = result.Length;
            if (Data.InputsResultValue != null || result.Length != 0)
            {
                if (Data.InputsResultValue == null && result.Length != 0)
                {
                    Data.InputsResultValue = result;
                    return;
                }

                var currentValue = Data.InputsResultValue;
                // When the array grows or keeps its length, existing values are copied to the
                // front and the rest stay null; for example, two values go into a three-slot
                // array.
                if (result.Length >= currentValue.Length)
                {
                    Array.Copy(currentValue, result, currentValue.Length);
                    Data.InputsResultValue = result;
                    return;
                }

                // When the array shrinks, the longer existing array is kept and only
                // IsNewInputResults is raised.
                if (result.Length < currentValue.Length)
                {
                    Data.IsNewInputResults = true;
                }
            }
        }

        public virtual void HandelValueIndexChangedAndCommit(object valueIndex)
        {
            HandelValueIndexChanged(valueIndex);
            HandelCommit();
        }

        public virtual void HandelValueIndexChanged(object valueIndex)
        {
            // valueIndex must box a double, or the cast throws. The notification uses the name
            // SelectedIndex and fires only when the index actually changes.
            if (Data.SelectedValueIndex != (double)valueIndex)
            {
                Data.SelectedValueIndex = (double)valueIndex;
                OnPropertyChanged("SelectedIndex");
            }
        }

        public virtual void HandelCommit()
        {
            IsDirty = true;
            // The commit request goes to subscribers of CommitNeeded; Commit itself does nothing
            // in this class.
            CommitNeeded?.Invoke();
        }


        /// <summary>
        /// Converts a result string into a double, a string or an object[,] matrix, examining only
        /// the first top-level token. Unrecognized forms give 0.0, or an empty string for an
        /// unmatched string form.
        /// </summary>
        protected object ParsePrimeEngineResult(string resultValue)
        {
            // Every "(list" opener is removed before tokenizing.
            resultValue = resultValue.Replace("(list", "");

            MatchCollection m;
            Match mResult;
            Group gResult;


            // Matches either one balanced parenthesized group, using .NET balancing groups named
            // open and close, or a run of characters that are neither whitespace nor parentheses.
            var resultRx = new Regex(@"(?<resultId>(?(\()(?:\((?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))(?#endof-resultId))", RegexOptions.IgnoreCase);

            m = resultRx.Matches(resultValue);
            if (m.Count == 0)
            {
                return 0.0;
            }

            mResult = m[0];
            if (mResult.Groups.Count == 0)
            {
                return 0.0;
            }

            gResult = mResult.Groups[0];

            if (gResult.Value.StartsWith("(number"))
            {
                // Takes the numeric text before ":0x" and eight hex digits. Parsing uses the
                // invariant culture, so "." is the decimal point on every locale.
                var numberRx = new Regex(@"number (?<value>[0-9E\-\.\+]+):0x[0-9a-fA-F]{8}", RegexOptions.IgnoreCase);
                m = numberRx.Matches(gResult.Value);

                if (m.Count == 0)
                {
                    return 0.0;
                }

                if (double.TryParse(m[0].Groups["value"].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double dValue) == false)
                {
                    return 0.0;
                }

                return dValue;
            }

            if (gResult.Value.StartsWith("(string"))
            {
                // The greedy value group runs from the first quote to the last quote that is
                // followed by ":0x" and eight hex digits.
                var stringRx = new Regex(@"string ""(?<value>[\S\s]*)"":0x[0-9a-fA-F]{8}", RegexOptions.IgnoreCase);
                m = stringRx.Matches(gResult.Value);

                if (m.Count == 0)
                {
                    return string.Empty;
                }

                return m[0].Groups["value"].ToString();
            }

            if (gResult.Value.StartsWith("(op_matrix"))
            {
                // get matrix size
                var matrixRx = new Regex(@"\((.*?)\)", RegexOptions.IgnoreCase);
                // The lazy pattern ends each match at the first ")". Match 0 carries the row
                // count, match 1 the column count, and later matches the elements.
                m = matrixRx.Matches(gResult.Value);
                if (m.Count < 2)
                {
                    return 0.0;
                }

                var rowsRx = new Regex(@"\(unboxed (.*?)\)", RegexOptions.IgnoreCase);
                var rowsMatch = rowsRx.Matches(m[0].Value);
                if (rowsMatch.Count == 0 || rowsMatch[0].Groups.Count < 2)
                {
                    return 0.0;
                }
                // int.Parse throws if the unboxed text is not an integer.
                var rows = int.Parse(rowsMatch[0].Groups[1].Value);

                var columnsRx = new Regex(@"\(unboxed (.*?)\)", RegexOptions.IgnoreCase);
                var columnsMatch = columnsRx.Matches(m[1].Value);
                if (columnsMatch.Count == 0 || columnsMatch[0].Groups.Count < 2)
                {
                    return 0.0;
                }
                var columns = int.Parse(columnsMatch[0].Groups[1].Value);

                // put the s-expression values into a matrix
                var parsedResults = new object[rows, columns];
                for (var c = 0; c < columns; c++)
                {
                    for (var r = 0; r < rows; r++)
                    {
                        // Elements follow the two size matches in column-major order. With 2 rows,
                        // element [1, 0] is match 0*2+1+2 = 3; elements without a match stay null.
                        var index = c * rows + r + 2; 
                        if (m.Count > index)
                        {
                            // Each element is parsed recursively, so numbers and strings inside
                            // the matrix become values.
                            parsedResults[r, c] = ParsePrimeEngineResult(m[index].Value);
                        }
                    }
                }

                return parsedResults;
            }

            // the prime engine send unecessary rl and this format "56.06796,100.1705(subscript:0:matrix:1:(list (list (unboxed 1) (unboxed 1)) (op_matrix ui_result1{*}:0x11CF5120)))"
            if (gResult.Value.StartsWith("(subscript:") && gResult.Value.Contains("ui_result1{*}:"))
            {
                // remove the extra content from the right so it will be similar to other input controls result
                var marker = Regex.Match(gResult.Value, @"\(unboxed [^)]*\) \(unboxed [^)]*\)", RegexOptions.IgnoreCase);
                if (!marker.Success)
                {
                    return 0.0;
                }
                // Skips the marker and the one character after it, then parses the rest as an
                // ordinary result.
                var normalized = gResult.Value.Substring(marker.Index + marker.Length + 1);
                return ParsePrimeEngineResult(normalized);
            }

            // Any other form falls back to 0.0.
            return 0.0;
        }

        /// <summary>
        /// show value according to input control dimension
        /// </summary>
        protected IList<object> MapResultToOutputSize(object result, Size outputSize)
        {
            // If input control type is a simple response
            if (outputSize.Height <= 1 && outputSize.Width == 0)
            {
                // A height of at most 1 with zero width is a single result, wrapped in a one-item
                // list.
                return new List<object> { result };
            }
            var matrix = result as object[,];
            // A matrix whose row count equals the output height yields its first column, so a 3×2
            // matrix with height 3 gives three items.
            if (matrix != null && matrix.GetLength(0) == outputSize.Height)
            {
                var results = new List<object>(matrix.GetLength(0));
                for (int r = 0; r < matrix.GetLength(0); r++)
                {
                    results.Add(matrix[r, 0]);
                }
                return results;
            }

            // Any other shape gives null; PushResult then falls back to a one-item list.
            return null;
        }

        public bool Lock(bool wait)
        {
            // The lock is always granted, and Unlock has no effect.
            return true;
        }
        public void Unlock()
        {
        }

        public bool ShouldSkipUnchangedValueMultiThreaded(string id)
        {
            return true;
        }

        #endregion

        #region ---[ Implementation of IDataExchangeScriptingModel ]---
        public event Action CommitNeeded;

        public void Commit()
        {
        }

        public bool ShouldCommitAtLeastOnce
        {
            get
            {
                return false;
            }
        }

        private bool IsRunScriptNeeded(bool isRunScript)
        {
            // True only when a run is requested and no automatic calculation is in progress.
            if ((State != CalculatableState.AutoInProgress) && isRunScript)
            {
                return true;
            }

            return false;
        }

        public IResultNode EngineResultForSerialization
        {
            get
            {
                // Inputs go into row 0 and the calculated values, as an array, into row 1 of a 2×1
                // node. PushResult unpacks the same layout.
                var result = new EagerMatrixSimpleResultNode(2, 1);
                result[0, 0] = ResultConverter.ConvertToIResultNode(Data.InputsResultValue, true);
                result[1, 0] = ResultConverter.ConvertToIResultNode(
                    Data.HasCalculatedValue ? ((IList<object>)Data.SelectedCalculatedValue).ToArray() : null);
                return result;
            }
        }

        public void PushResult(IResultNode resultNode, bool isRunScript = false)
        {
            object valueFromResultNode = null;

            if (resultNode is EagerMatrixSimpleResultNode node)
            {
                // Input (we have the case with Prime).
                if (node.Rows == 1)
                {
                    valueFromResultNode = ResultConverter.ConvertFromIResultNode(node);
                }
                // Input, ScriptResult
                else
                {
                    valueFromResultNode = ResultConverter.ConvertFromIResultNode(node[0, 0]);
                    // One output was saved as itself, several as a column with one row each.
                    var calculatedValue = ResultConverter.ConvertFromIResultNode(node[1, 0]);
                    // Multi-row outputs are mapped to a list. Single outputs, and shapes the
                    // mapping rejects, become a one-item list.
                    Data.SelectedCalculatedValue = (Data.OutputFieldSize.Height > 1 ? MapResultToOutputSize(calculatedValue, Data.OutputFieldSize) : null)
                                                   ?? new List<object>() { calculatedValue };
                }
                
            }

            else if (resultNode is EmptySimpleResultNode && Data.RL != null)
            {
                // An empty node falls back to the stored RL string when there is one.
                Data.SelectedCalculatedValue = MapResultToOutputSize(ParsePrimeEngineResult(Data.RL), Data.OutputFieldSize);
            }

            // For the case when valueFromResultNode is not null it means that the data is from input and we have to update
            // the inputs and the selected value
            if (valueFromResultNode != null)
            {
                // Inputs update only when a value was converted; a null conversion leaves them
                // unchanged.
                HandleInputFieldResultChanged(valueFromResultNode);
            }

            // For the case when the data is from script (RunScript)
            if (isRunScript)
            {
                // The script runs before the commit request so subscribers see the new value.
                RunScript();
                HandelCommit();
            }
        }

        public void SetState(CalculatableState newState, bool isAutoCalc = false)
        {
            // While AutoInProgress, only calls with isAutoCalc false may change the state. In any
            // other state, it changes only when the new state differs.
            if (State == CalculatableState.AutoInProgress)
            {
                if (isAutoCalc == false)
                {
                    State = newState;
                }
            }
            else if (State != newState)
            {
                State = newState;
            }
        }

        public void SetValue(string id, object inputs, bool isAutoCalc)
        {
            // id is not used. The engine's answer from input initialization decides whether a
            // recalculation is needed.
            Data.IsNewInputResults = HandleInputFieldResultChanged(inputs);

            if (Data.IsNewInputResults)
            {
                SetState(CalculatableState.NeedsCalculation, isAutoCalc);
            }
        }

        public object GetValue(string id, bool isRunScriptingOnRecalculate, bool isAutoCalc)
        {
            // A pending calculation always runs a plain script. Otherwise, a recalculation run
            // happens only when requested and no automatic calculation is in progress.
            if (State == CalculatableState.NeedsCalculation)
            {
                RunScript();
            }
            else if (IsRunScriptNeeded(isRunScriptingOnRecalculate))
            {
                RunScript(true);
            }

            // No auto flag is passed, so Done replaces even AutoInProgress.
            SetState(CalculatableState.Done);

            // Returns null when nothing has been calculated.
            return Data.HasCalculatedValue ? (IList<object>)Data.SelectedCalculatedValue : null;
        }

        public bool IsBlockRunningScript { get; set; }

        protected virtual void RunScript(bool isRecalculate = false)
        {
            // Starts from the current selected index, which the engine may change by reference.
            object value = Data.SelectedValueIndex;

            RunScriptInternal(ref value, isRecalculate);
        }

        protected void RunScriptInternal(ref object value, bool isRecalculate = false)
        {
            // The whole run is skipped when the model is disabled, functionality-limited or
            // blocked, leaving the previous value in place.
            if (IsEnabled && IsFunctionalityEnabled && !IsBlockRunningScript)
            {
                // Apply the engine specific action then handle the calaulated value from engin specifications
                _data.SelectedCalculatedValue = scriptableEngine.GetCalculatedValue(Script, ref value, out var scriptObject, out var error, Data.InputsResultValue, new ScriptEngineParams(Data) { IsRecalculate = isRecalculate });
                // The order is: the hook, then the error (null clears it), then the possibly moved
                // index is stored and announced.
                HandlePostInputFieldResultChanged(ref value, scriptObject, error, isRecalculate);
                HandlePostError(error);
                HandelValueIndexChanged(value);
            }
        }
        #endregion

        public bool ShouldCommitIfDirty
        {
            get
            {
                return true;
            }
        }
    }
}
