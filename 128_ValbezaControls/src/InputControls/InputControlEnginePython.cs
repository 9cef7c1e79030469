/*
 * Runs user Python scripts for input controls through Python.NET, sharing one Python runtime
 * across the whole process. On construction, and again before a scope is created if needed, it
 * finds a Python DLL from a configured directory or by detection, initializes the engine, and
 * records the result in a static flag that gates execution. Before a script runs, a Python prefix
 * is built that defines the script class, creates its instance, and sets Inputs and Outputs as
 * lists of dicts built from the C# input values. The script then executes in a fresh module scope,
 * event functions are called from that scope, and each Outputs Value is converted back to a
 * string, double or object matrix.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Python.Runtime;

namespace Valbeza.Controls.InputControls
{
  /// <summary>
  /// Apply and calculate calls take the Python GIL around the base logic, and Python errors are
  /// rewritten so that class names and line numbers refer to the user's script rather than the
  /// generated prefix.
  /// </summary>
  public abstract class InputControlEnginePython : InputControlScriptingEngine
  {
    #region Initialize

    /// <summary>
    /// Defaults placed in the generated prefix: Inputs starts as None, and Outputs starts as one
    /// entry with an empty string Value.
    /// </summary>
    private const string Default_Input_Init = @"Inputs = None" + "\r\n";
    private const string Default_Output_Init = @"Outputs = [{'Value': ''}]" + "\r\n";
    private const string CtrScriptClass = @"CtrScriptClass";
    protected const string Event_Click = @"_Click";
    protected const string Event_Start = @"Event_Start";
    protected const string Event_Stop = @"Event_Stop";
    protected const string Event_Exec = @"Event_Exec";
    protected string _scriptInternalClass;
    protected PyModule _scope;
    protected dynamic _pyObject;
    /// <summary>
    /// Number of pieces the generated prefix splits into on '\n'. It is subtracted from Python
    /// error line numbers so they count from the user's script.
    /// </summary>
    protected int _linesCountErrorCurrection;
    /// <summary>
    /// These are compared with the text of GetPythonType(), which selects how each output Value is
    /// converted.
    /// </summary>
    private const string StrPyType = "<class 'str'>";
    private const string ListPyType = "<class 'list'>";
    private const string NonePyType = "<class 'NoneType'>";
    /// <summary>
    /// Both statics are shared by every engine instance, as is Runtime.PythonDLL, so one instance's
    /// setup affects all others.
    /// </summary>
    public static bool IsPythonPathSet = false;
    private const string PythonRequiredMessageKey = "PythonRequiredMessage";
    public static String PythonDirectoryPath = String.Empty;

    protected InputControlEnginePython()
    {
      _engineType = Valbeza.EquationEditor.Tree.InputControlEngineTypes.Python;
      _scriptInternalOutputsInit = Default_Output_Init;
      _defaultScriptInternalInputsInit = Default_Input_Init;
      _scriptInternalInputsInit = _defaultScriptInternalInputsInit;

      InitializePythonEngine();
    }


    public bool IsPythonList(dynamic pyObj)
    {
      return PyList.IsListType(pyObj);
    }

    public bool IsPythonString(dynamic pyObj)
    {
      return PyString.IsStringType(pyObj);
    }

    public virtual bool IsPythonNumber(dynamic pyObj)
    {
      return PyNumber.IsNumberType(pyObj);
    }

    public virtual bool IsPythonBool(dynamic pyObj)
    {
      // Compares the type text instead of using a Python.NET check, so only exact Python bools
      // match.
      return ((pyObj.GetPythonType()).ToString() == "<class 'bool'>");
    }

    public virtual bool IsPythonInt(dynamic pyObj)
    {
      return PyInt.IsIntType(pyObj);
    }

    public int GetPyListRowCount(PyList pyList)
    {
      return pyList.Count(); // Return the number of rows
    }

    public int GetPyListColCount(PyList pyList)
    {
      // Check if the first row is a list
      if (!pyList.Any() || !IsPythonList(pyList.First()))
      {
        return 0;
      }
      // The column count comes from the first row only; later rows of other lengths are not
      // checked.
      return PyList.AsList(pyList.First()).Count();
    }

    private void InitializePythonEngine ()
    {
      try
      {
        // Three cases: no DLL chosen yet, so pick one from the configured directory or by
        // detection; an initialized engine whose DLL directory differs from the configured one, so
        // shut down and reload; otherwise keep the current DLL.
        if (Runtime.PythonDLL is null)
        {
          if (string.IsNullOrEmpty(PythonDirectoryPath))
          {
            // PythonDirectoryPath is not set (no custom path provided), so we use the detector
            var detectedPythonPath = PythonDetector.FindPythonPath();
            if (!string.IsNullOrEmpty(detectedPythonPath))
            {
              Runtime.PythonDLL = detectedPythonPath;
              PythonDirectoryPath = Path.GetDirectoryName(detectedPythonPath);
            }
          }
          else
          {
            // Custom Python path provided by the user, so we trust it
            SetPythonDllFromCustomPath();  
          }

          // Shut down if the python dll path does not match the current path settings
        }
        else if (PythonEngine.IsInitialized && PythonDirectoryPath != string.Empty && (Path.GetDirectoryName(Runtime.PythonDLL) != PythonDirectoryPath))
        {
          PythonEngine.Shutdown();
          SetPythonDllFromCustomPath();
        }

        // Without a DLL the engine is not initialized, and CanExecuteScript later reports the
        // resource message.
        if (Runtime.PythonDLL is null)
        {
          // No Python DLL has been set, meaning we don't have a valid Python path to work with
          IsPythonPathSet = false;
          return;
        }

        // Initialize the python dll
        PythonEngine.Initialize();
        IsPythonPathSet = PythonEngine.IsInitialized;
      }
      catch (Exception)
      {
        // Any failure during detection or initialization leaves the flag false instead of throwing
        // out of the constructor.
        IsPythonPathSet = false;
      }
    }

    public void SetPythonDllFromCustomPath ()
    {
      if (PythonDetector.IsValidPythonDirectory(PythonDirectoryPath))
      {
        // An invalid directory sets the DLL to null, which makes InitializePythonEngine stop
        // before Initialize.
        Runtime.PythonDLL = PythonDetector.FindPythonDllPath(PythonDirectoryPath);
      }
      else
      {
        Runtime.PythonDLL = null;
      }
    }

    public override string AddInternalScripts(string script, string scriptObjectClass, object[] inputs, IScriptEngineParams engineParams = null)
    {
      base.AddInternalScripts(script, scriptObjectClass, inputs, engineParams);
      // Example: a scriptObjectClass of "obj" gives the line "obj = CtrScriptClass();", which
      // creates the instance that ExecuteScript later fetches by ScriptClassObjectName.
      _scriptInternalInit = "{0} = " + CtrScriptClass + "();";
      string scriptInternal = _scriptInternalClass + "\r\n" + string.Format(_scriptInternalInit, scriptObjectClass) + "\r\n" + _scriptInternalOutputsInit + _scriptInternalInputsInit + _scriptInternalClassInit;
      _linesCountErrorCurrection = scriptInternal.Split('\n').Length;
      return scriptInternal + script;
    }

    protected override void RunEvent(string eventName)
    {
      if (!string.IsNullOrEmpty(eventName))
      {
        ((dynamic) _scope?.Get(eventName))();
      }
    }

    protected override void RunEventWithInputsOutputs(string eventName)
    {
      if (!string.IsNullOrEmpty(eventName))
      {
        ((dynamic) _scope.Get(eventName))(_scope.Get("Inputs"), _scope.Get("Outputs"));
      }
    }

    protected override void CreateScriptEngine(ScriptEngines scriptEngine)
    {
      if (!IsPythonPathSet)
      {
        // Retrying here picks up a PythonDirectoryPath that was set after the constructor ran.
        InitializePythonEngine();
      }

      if (IsPythonPathSet)
      {
        ((PyObject) _scope)?.Dispose();
        _scope = Py.CreateScope();
      }
    }

    protected override object ApplyTry(string convertUserScript)
    {
      // Python.NET needs the GIL held for every call into Python objects, so the whole base apply
      // runs inside it.
      using (Py.GIL())
      {
        return base.ApplyTry(convertUserScript);
      }
    }

    protected override void GetCalculatedValueTry(bool didWeJustApply, ref List<object> val,
      ref object value, ref object scriptClassProperties,
      object[] inputs,
      IScriptEngineParams engineParams = null)
    {
      using (Py.GIL())
      {
        base.GetCalculatedValueTry(didWeJustApply, ref val, ref value, ref scriptClassProperties, inputs, engineParams);
      }
    }

    protected override bool ExecuteScript(string script)
    {
      _scope.Exec(script);
      // Keeps the instance made by the prefix; while it stays null, ShouldEngineInit asks for
      // another init.
      _pyObject = _scope.Get(ScriptClassObjectName);
      return true;
    }

    public override bool ScriptInternalInputsInit(object[] inputs, int? currentInputSize, bool reset = false)
    {
      string oldScriptInternalInputsInit = _scriptInternalInputsInit;

      _scriptInternalInputsInit = _defaultScriptInternalInputsInit;
      // Without a reset, empty inputs keep the default "Inputs = None" and report true.
      if (reset == false && (currentInputSize == 0 || inputs == null || inputs.Length == 0))
      {
        return true;
      }

      currentInputSize = currentInputSize ?? inputs.Length;

      if (currentInputSize > 0)
      {

        // Scalars get Rows 0 and Cols 0; matrices get their real dimensions.
        string options = ",'Rows': {0}, 'Cols': {1},'IsComplex': False";
        string scriptInternalInputs = string.Empty;
        for (int i = 0; i < currentInputSize; i++)
        {
          if (scriptInternalInputs.Length > 0)
          {
            scriptInternalInputs += ",";
          }

          // At least one row and more than one column become a nested list of rows. Anything else
          // that is a matrix becomes a flat list.
          if (inputs[i] is object[,] parsedMatrix1 && parsedMatrix1.GetLength(0) >= 1 && parsedMatrix1.GetLength(1) > 1)
          {

            int num1 = parsedMatrix1.GetLength(1);
            int num2 = parsedMatrix1.GetLength(0);


            string matrixContent = string.Empty;
            // One buffer is reused for every row. Each pass overwrites all num1 slots before the
            // join.
            string[] elements = new string[num1];
            for (int num3 = 0; num3 < num2; num3++)
            {
              if (matrixContent.Length > 0)
              {
                matrixContent += ",";
              }
              for (int num4 = 0; num4 < num1; num4++)
              {
                object row = parsedMatrix1[num3, num4];
                if (row is string || row == null)
                {
                  row = InputControlEngineJScript.EscapeAndFormatString(row + string.Empty);
                }
                else if (row is double)
                {
                  row = ((double) row).ToString(CultureInfo.InvariantCulture);
                }

                elements[num4] = row.ToString();
              }
              // Example: a 2x2 matrix of doubles 1, 2, 3, 4 yields "[1,2],[3,4]" and then Rows 2,
              // Cols 2.
              matrixContent += "[" + string.Join(",", elements) + "]";                 
            }
            scriptInternalInputs += "{'Value': [" + matrixContent + "]" + string.Format(options, num2, num1) + "}";
          }
          else if (inputs[i] is object[,] parsedMatrix2)
          {
            int numberOfElements = Math.Max(parsedMatrix2.GetLength(0), parsedMatrix2.GetLength(1));
            string[] elements = new string[numberOfElements];
            int num1 = parsedMatrix2.GetLength(1);
            int num2 = parsedMatrix2.GetLength(0);
            string content = string.Empty;  // Ensure `content` is initialized

            for (int num3 = 0; num3 < num2; num3++)
            {
              for (int num4 = 0; num4 < num1; num4++)
              {
                object item = parsedMatrix2[num3, num4];
                if (item is string || item == null)
                {
                  item = InputControlEngineJScript.EscapeAndFormatString(item + string.Empty);
                }
                else if (item is double)
                {
                  item = ((double)item).ToString(CultureInfo.InvariantCulture);
                }

                // With at most one column, num4 stays 0, so the index is just the row. A 3x1
                // matrix a, b, c gives [a,b,c] with Rows 3, Cols 1.
                elements[num3 + num4] = item.ToString();
              }
            }

            content = string.Join(",", elements);

            scriptInternalInputs += "{'Value': [" + content + "]" + string.Format(options, num2, num1) + "}";
          }
          else // not vector matrix and ScriptVar and ScriptVarComplexVector 
          {
            if (inputs[i] is string || inputs[i] == null)
            {
              // Strings and null go through the shared escaping helper, so null becomes the
              // escaped form of an empty string.
              scriptInternalInputs += "{'Value': " + InputControlEngineJScript.EscapeAndFormatString(inputs[i] + string.Empty) + string.Format(options, 0, 0) + "}";
            }
            else if (inputs[i] is double)
            {
              scriptInternalInputs += "{'Value': " + ((double) inputs[i]).ToString(CultureInfo.InvariantCulture) + string.Format(options, 0, 0) + "}";
            }
            else
            {
              // Other types are written with their own ToString, so their text must already be
              // valid Python.
              scriptInternalInputs += "{'Value': " + inputs[i] + string.Format(options, 0, 0) + "}";
            }
          }
        }

        _scriptInternalInputsInit =  "Inputs = [" + scriptInternalInputs + "]" + "\r\n";
      }

      // True only when the generated Inputs line differs from the previous one, which tells the
      // caller the prefix changed.
      return _scriptInternalInputsInit != oldScriptInternalInputsInit;
    }

    public override string ScriptInternalInputOutputsInit(string inOut, int length)
    {
      // Example: ("Outputs", 2) gives "Outputs = [{'Value': ''},{'Value': ''}]" plus a line break.
      string strOutputs = string.Join(",", Enumerable.Repeat("{'Value': ''}", length));
      return inOut + " = [" + strOutputs + "]" + "\r\n";
    }

    protected override void GetExistingEvents(string convertUserScript)
    {
      // The constants contain no '(' so Split leaves the whole name. An event is kept only when
      // its name appears in the script text; otherwise it is emptied so RunEvent skips it.
      EventStart = this.ScriptClassObjectName + Event_Start;
      if (!convertUserScript.Contains(EventStart.Split('(')[0]))
      {
        EventStart = string.Empty;
      }

      EventStop = this.ScriptClassObjectName + Event_Stop;
      if (!convertUserScript.Contains(EventStop.Split('(')[0]))
      {
        EventStop = string.Empty;
      }

      EventExec = this.ScriptClassObjectName + Event_Exec;
      if (!convertUserScript.Contains(EventExec.Split('(')[0]))
      {
        EventExec = string.Empty;
      }
    }

    protected override bool CanExecuteScript(out string exception)
    {
      if (!IsPythonPathSet)
      {
        // The message text comes from the control resources under the key PythonRequiredMessage.
        exception = InputControlResources.Instance[PythonRequiredMessageKey] as string;
        return false;
      }

      exception = null;
      return true;
    }

    protected override bool ShouldEngineInit()
    {
      return _scope == null || _pyObject == null;
    }
    #endregion


    #region Events

    public override bool CanExecEvent(string eventCommand)
    {
      // This is a plain substring test on the script text, so the name only has to appear, not be
      // defined as a function.
      return !string.IsNullOrEmpty(Script) && Script.Contains(ScriptClassObjectName + "_" + eventCommand);
    }

    public override IList<object> RunEventStandalone(string eventCommand, out string exception)
    {
      List<object> val = new List<object>();

      exception = null;
      try
      {
        var eventStandAloneName = ScriptClassObjectName + "_" + eventCommand;
        RunEvent(eventStandAloneName);
        // Outputs are read after the event, so whatever the event wrote is returned. A failure in
        // either step comes back as a parsed message instead of an exception.
        ParseOutputCells(ref val);
      }
      catch (Exception ex)
      {
        exception = ParseScriptEngineException(ex);
      }
      return val;
    }
    #endregion

    #region Util

    /// <summary>
    /// Each list level fills one row and returns the next row index. For [[1,2],[3,4]], the inner
    /// lists fill rows 0 and 1 and return 2. The outer call then adds one more, and that value is
    /// not used.
    /// </summary>
    private int FillMatrix (dynamic pyObj, object[,] matrix, int rowIndex = 0)
    {
      if (IsPythonList(pyObj))
      {
        int colIndex = 0;
        foreach (PyObject item in pyObj)
        {
          if (IsPythonList(item))
          {
            // A nested list does not advance colIndex, so mixing numbers and lists at one level
            // puts values in different rows.
            rowIndex = FillMatrix(item, matrix, rowIndex);
          }
          else if (IsPythonNumber(item))
          {
            // Parses the Python text of the number with the invariant culture, so the result does
            // not depend on the locale's decimal separator.
            matrix[rowIndex, colIndex++] = ToDouble(item);
          }
          else if (IsPythonString(item))
          {
            // Items that are neither lists, numbers nor strings, such as None, are skipped without
            // using a column.
            matrix[rowIndex, colIndex++] = item.ToString();
          }
        }
        rowIndex++;
      }
      return rowIndex;
    }

    /// <summary>
    /// A Python bool gives 1 or 0; any other number is parsed with the invariant culture.
    /// </summary>
    private double ToDouble(dynamic item)
    {
      return IsPythonBool(item) ? (item.ToString() == "True" ? 1.0 : 0.0) : double.Parse(item.ToString(), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The column count is taken only from the first row. A first item that is not a list makes
    /// the whole list a single column, as a one-column input reaches the script as a flat list.
    /// </summary>
    private object[,] ConvertPythonListToMatrix(dynamic pyObj)
    {
      PyList pyList = PyList.AsList(pyObj);
      var rowSize = GetPyListRowCount(pyList);
      var colSize = GetPyListColCount(pyList);
      if (rowSize > 0 && !IsPythonList(pyList.First()))
      {
        // FillMatrix writes a flat list into a single row, so the values are filled as 1xN and
        // then copied into an Nx1 column. Example: [1,2,3] becomes a 3x1 matrix of 1.0, 2.0, 3.0.
        var row = new object[1, rowSize];
        FillMatrix(pyList, row);
        var column = new object[rowSize, 1];
        for (int i = 0; i < rowSize; i++)
        {
          column[i, 0] = row[0, i];
        }
        return column;
      }
      // An empty list gives rowSize 0 and colSize 0, which yields a 0x0 matrix.
      var matrix = new object[rowSize, colSize];
      FillMatrix(pyList, matrix);
      return matrix;
    }

    protected override string ParseScriptEngineException(Exception ex)
    {
      var pythonEx = ex as PythonException;

      if (pythonEx != null)
      {
        return ParsePythonScriptEngineException(pythonEx);
      }

      // Errors that do not come from Python keep their plain message.
      return ex.Message;
    }

    protected string ParsePythonScriptEngineException(PythonException ex)
    {
      var exMessage = ex.Message;

      // Replace the internal class name with the script object name
      if (exMessage.Contains(CtrScriptClass))
      {
        exMessage = exMessage.Replace(CtrScriptClass, ScriptClassObjectName);
      }
      // Replace lines
      var regex = "line (\\d+)";
      exMessage = Regex.Replace(exMessage, regex, match => $"line {Int32.Parse(match.Groups[1].Value) - _linesCountErrorCurrection + 1}");

      return exMessage;
    }

    protected override void ParseOutputCells(ref List<object> val)
    {
      dynamic outputs = _scope.Get("Outputs");
      // Results follow the order of Outputs, but None values add nothing, so later results move up
      // one index.
      foreach (var output in outputs)
      {
        // Get the Python type of the "Value" item within the current dictionary in the list
        string valueType = output["Value"].GetPythonType().ToString() as string;
        switch (valueType)
        {
          case StrPyType:
            val.Add(output["Value"].ToString());
            break;
          case ListPyType:
            val.Add(ConvertPythonListToMatrix(output["Value"]));
            break;
          case NonePyType:
            // None values are skipped
            break;
          default:
            val.Add(ToDouble(output["Value"]));
            break;
        }
      }
    }

    /// <summary>
    /// Neither the scope nor the shared Python engine is released here.
    /// </summary>
    public override void Dispose()
    {
      // Nothing to dispose
    }

    #endregion
  }
}
