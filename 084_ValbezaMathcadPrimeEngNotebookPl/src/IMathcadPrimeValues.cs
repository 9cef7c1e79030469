using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebookPlus.Automation
{
  /// <summary>
  /// Aliases of the worksheet's designated inputs.
  /// </summary>
  [ComVisible(true)]
  public interface IMathcadPrimeInputs
  {
    int Count { get; }

    string GetAliasByIndex(int indexArg);
  }

  /// <summary>
  /// Aliases of the worksheet's designated outputs.
  /// </summary>
  [ComVisible(true)]
  public interface IMathcadPrimeOutputs
  {
    int Count { get; }

    string GetAliasByIndex(int indexArg);
  }

  [ComVisible(true)]
  public interface IMathcadPrimeInputResult
  {
    int ErrorCode { get; }

    double RealResult { get; }

    string Units { get; }
  }

  [ComVisible(true)]
  public interface IMathcadPrimeOutputResult
  {
    int ErrorCode { get; }

    double RealResult { get; }

    string Units { get; }
  }

  /// <summary>
  /// An output scalar given in the units the client asked for, so it carries no units of its own.
  /// </summary>
  [ComVisible(true)]
  public interface IMathcadPrimeOutputResultAs
  {
    int ErrorCode { get; }

    double RealResult { get; }
  }

  /// <summary>
  /// A matrix of reals. Get and set return 0 on success and -1 for an index out of range.
  /// </summary>
  [ComVisible(true)]
  public interface IMathcadPrimeMatrix
  {
    double this[int rowInd, int colInd] { get; }

    double Rows { get; }

    double Columns { get; }

    int SetMatrixElement(int rowIndexArg, int columnIndexArg, double valueArg);

    int GetMatrixElement(int rowIndexArg, int columnIndexArg, out double valueArg);

    double[][] Matrix { get; }
  }

  [ComVisible(true)]
  public interface IMathcadPrimeInputMatrixResult
  {
    int ErrorCode { get; }

    IMathcadPrimeMatrix MatrixResult { get; }

    string Units { get; }
  }

  [ComVisible(true)]
  public interface IMathcadPrimeOutputMatrixResult
  {
    int ErrorCode { get; }

    IMathcadPrimeMatrix MatrixResult { get; }

    string Units { get; }
  }

  [ComVisible(true)]
  public interface IMathcadPrimeOutputMatrixResultAs
  {
    int ErrorCode { get; }

    IMathcadPrimeMatrix MatrixResult { get; }
  }

  /// <summary>
  /// A value of any kind read by alias; ResultType tells which of the results holds it.
  /// </summary>
  [ComVisible(true)]
  public interface IMathcadPrimeGetValueResult
  {
    ValueResultTypes ResultType { get; }

    int ErrorCode { get; }

    string Units { get; }

    double RealResult { get; }

    string StringResult { get; }

    IMathcadPrimeMatrix MatrixResult { get; }
  }

  /// <summary>
  /// Collects input values and sets them all in one call.
  /// </summary>
  [ComVisible(true)]
  public interface IMathcadPrimeValuesSetter
  {
    void AddScalarValue(string aliasArg, double valueArg, string unitsArg);

    void AddMatrixValue(string aliasArg, object[,] valueArg, string unitsArg);

    void AddStringValue(string aliasArg, string valueArg);

    void AddSExprValue(string aliasArg, string sexpressionArg);

    IMathcadPrimeSetValueResults SetValues(int secondsArg);
  }

  /// <summary>
  /// The result code of each value a values setter set.
  /// </summary>
  [ComVisible(true)]
  public interface IMathcadPrimeSetValueResults
  {
    int Count { get; }

    int GetResultByIndex(int indexArg);

    int GetResultByAlias(string aliasArg);
  }

  /// <summary>
  /// Scalar inputs and outputs of a worksheet as they stand when its states are generated.
  /// </summary>
  [ComVisible(true)]
  public interface IMathcadPrimeInputsOutputsStates
  {
    int ScalarInputsCount { get; }

    int ScalarOutputsCount { get; }

    int GetInputScalarStateByIndex(int indexArg, out string aliasArg, out double valueArg, out string unitsArg);

    int GetOutputScalarStateByIndex(int indexArg, out string aliasArg, out double valueArg, out string unitsArg);

    int GetInputScalarStateByAlias(string aliasArg, out double valueArg, out string unitsArg);

    int GetOutputScalarStateByAlias(string aliasArg, out double valueArg, out string unitsArg);
  }

  /// <summary>
  /// Lets the client report warnings and errors about the generated states.
  /// </summary>
  [ComVisible(true)]
  public interface IMathcadPrimeInputsOutputsConflicts
  {
    void AddGeneralWarning(string warningArg);

    void AddGeneralError(string errorArg);

    void AddItemWarning(string aliasArg, string warningArg);

    void AddItemError(string aliasArg, string errorArg);
  }
}
