/*
 * Declares the COM contract for an open worksheet as a chain of three interfaces, each extending
 * the one before. The base covers identity, saving, pausing calculation, and real and matrix
 * values by alias. The second adds open state, activation, closing and the title. The third adds
 * display strings, string and s-expression values, batch setting through a values setter, and a
 * calculation timeout. A collection hands out worksheets, and an options object is filled before
 * IMathcadPrimeApplication3.OpenEx uses it.
 */
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.Automation
{
    /// <summary>
    /// One open worksheet: its identity, saving, calculation and its inputs and outputs.
    /// </summary>
    [Guid("A17F8C1D-A683-488d-AE43-3B0860FB5B2F")]
    [ComVisible(true)]
    public interface IMathcadPrimeWorksheet
    {
        string Name { get; }

        string FullName { get; }

        bool IsReadOnly { get; }

        bool Modified { get; set; }

        void SetTitle(string titleArg);

        void Save();

        void SaveAs(string fileName);

        void Synchronize();

        void PauseCalculation();

        void ResumeCalculation();

        int SetRealValue(string aliasArg, double valueArg, string unitsArg);

        IMathcadPrimeInputs Inputs { get; }

        IMathcadPrimeOutputs Outputs { get; }

        IMathcadPrimeInputResult InputGetRealValue(string aliasArg);

        IMathcadPrimeOutputResult OutputGetRealValue(string aliasArg);

        /// <summary>
        /// Converts to the units the caller names, which is why its result type carries no Units
        /// member.
        /// </summary>
        IMathcadPrimeOutputResultAs OutputGetRealValueAs(string aliasArg, string unitsArg);

        /// <summary>
        /// Returns the matrix type that SetMatrixValue takes, so a caller can fill it with
        /// SetMatrixElement and pass it on.
        /// </summary>
        IMathcadPrimeMatrix CreateMatrix(int rowsArg, int columnsArg);

        int SetMatrixValue(string aliasArg, IMathcadPrimeMatrix valueArg, string unitsArg);

        IMathcadPrimeInputMatrixResult InputGetMatrixValue(string aliasArg);

        IMathcadPrimeOutputMatrixResult OutputGetMatrixValue(string aliasArg);

        IMathcadPrimeOutputMatrixResultAs OutputGetMatrixValueAs(string aliasArg, string unitsArg);
    }

    [Guid("A04DC5F4-5E16-4d82-AF5A-C8A4CA2EAF8C")]
    [ComVisible(true)]
    public interface IMathcadPrimeWorksheet2 : IMathcadPrimeWorksheet
    {
        bool IsOpen();

        void Activate();

        void Close(SaveOption saveOptionArg);

        string GetTitle();
    }

    [Guid("A27AD87C-6F4E-4B8A-8827-06A22ED16F35")]
    [ComVisible(true)]
    public interface IMathcadPrimeWorksheet3 : IMathcadPrimeWorksheet2
    {
        string WorksheetTabIcon { get; set; }

        string WorksheetTabName { get; set; }

        string WorksheetClosingPrompt { get; set; }

        string WorksheetDisplayedFilePath { get; set; }

        string WorksheetWorkingDirectory { get; set; }

        /// <summary>
        /// Returns object, matching the object that
        /// IMathcadPrimeWorksheetReadonlyOptions.SetOptionValue takes, so the caller casts to the
        /// type of the option it names.
        /// </summary>
        object GetWorksheetReadOnlyOptionValue(WorksheetReadonlyOptionNames optionNameArg);

        /// <summary>
        /// Lets a caller add several values and set them in one SetValues call instead of one Set
        /// call per alias.
        /// </summary>
        IMathcadPrimeValuesSetter CreateValuesSetter();

        int SetStringValue(string aliasArg, string valueArg);

        string InputGetStringValue(string aliasArg);

        string OutputGetStringValue(string aliasArg);

        int SetSExprValue(string aliasArg, string sexpressionArg);

        string InputGetSExprValue(string aliasArg);

        /// <summary>
        /// Read ResultType first: it tells whether RealResult, StringResult or MatrixResult holds
        /// the value.
        /// </summary>
        IMathcadPrimeGetValueResult InputGetValue(string aliasArg);

        IMathcadPrimeGetValueResult OutputGetValue(string aliasArg);

        int DefaultCalculationTimeout { get; set; }
    }

    [Guid("A2E041D6-4946-40ad-9AC9-56F0A2FFA3FF")]
    [ComVisible(true)]
    public interface IMathcadPrimeWorksheets
    {
        int Count { get; }

        /// <summary>
        /// Hands out the second version, so a caller needing IMathcadPrimeWorksheet3 members must
        /// cast the item.
        /// </summary>
        IMathcadPrimeWorksheet2 Item(int indexArg);
    }

    /// <summary>
    /// Options a client sets before OpenEx opens a worksheet with them.
    /// </summary>
    [Guid("A11258FF-2491-480C-9E3B-EBBF08AF1B72")]
    [ComVisible(true)]
    public interface IMathcadPrimeWorksheetReadonlyOptions
    {
        int SetOptionValue(WorksheetReadonlyOptionNames optionNameArg, object optionValueArg);
    }
}
