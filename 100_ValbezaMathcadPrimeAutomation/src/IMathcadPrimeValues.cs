using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.Automation
{
    /// <summary>
    /// Aliases of the worksheet's designated inputs.
    /// </summary>
    [Guid("A317A530-6337-4309-8F1C-C155488EFE96")]
    [ComVisible(true)]
    public interface IMathcadPrimeInputs
    {
        int Count { get; }

        string GetAliasByIndex(int indexArg);
    }

    /// <summary>
    /// Aliases of the worksheet's designated outputs.
    /// </summary>
    [Guid("A354B202-81A1-4ec9-A920-1876641ACF26")]
    [ComVisible(true)]
    public interface IMathcadPrimeOutputs
    {
        int Count { get; }

        string GetAliasByIndex(int indexArg);
    }

    [Guid("A31F2589-4FAD-4ca4-AB33-49672071CF29")]
    [ComVisible(true)]
    public interface IMathcadPrimeInputResult
    {
        int ErrorCode { get; }

        double RealResult { get; }

        string Units { get; }
    }

    [Guid("A3740C2B-8863-420b-8AFC-086488EE7DBF")]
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
    [Guid("A3D8B0C9-9468-4650-804F-BF6D08297DE4")]
    [ComVisible(true)]
    public interface IMathcadPrimeOutputResultAs
    {
        int ErrorCode { get; }

        double RealResult { get; }
    }

    /// <summary>
    /// A matrix of reals. Get and set return 0 on success and -1 for an index out of range.
    /// </summary>
    [Guid("A17D73E0-B985-470f-ABA9-D2298799A950")]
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

    [Guid("A318D148-5D1D-4dfe-A0DE-A4AE28A4F3C2")]
    [ComVisible(true)]
    public interface IMathcadPrimeInputMatrixResult
    {
        int ErrorCode { get; }

        IMathcadPrimeMatrix MatrixResult { get; }

        string Units { get; }
    }

    [Guid("A3C56254-B233-48cd-86F7-5D8CE19A7097")]
    [ComVisible(true)]
    public interface IMathcadPrimeOutputMatrixResult
    {
        int ErrorCode { get; }

        IMathcadPrimeMatrix MatrixResult { get; }

        string Units { get; }
    }

    [Guid("A3E6D703-E828-4ebf-BE27-8AE915CC97C7")]
    [ComVisible(true)]
    public interface IMathcadPrimeOutputMatrixResultAs
    {
        int ErrorCode { get; }

        IMathcadPrimeMatrix MatrixResult { get; }
    }

    /// <summary>
    /// A value of any kind read by alias; ResultType tells which of the results holds it.
    /// </summary>
    [Guid("A6EB629A-AE39-4902-AFA8-76E1EFE632B6")]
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
    [Guid("A9E81270-B96E-4AD0-9037-9D4BFD11CCC1")]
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
    [Guid("AB5A25C9-8DFA-4F90-8C9F-FC297F3EDDB2")]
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
    [Guid("A72DE956-7106-4921-BFE0-90FCBE0DCA5B")]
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
    [Guid("AB9C0902-3570-4697-89B4-F3887C6E978F")]
    [ComVisible(true)]
    public interface IMathcadPrimeInputsOutputsConflicts
    {
        void AddGeneralWarning(string warningArg);

        void AddGeneralError(string errorArg);

        void AddItemWarning(string aliasArg, string warningArg);

        void AddItemError(string aliasArg, string errorArg);
    }
}
