/*
 * COM-visible contracts for driving open worksheets. IMathcadPrimeWorksheet covers a worksheet's
 * identity, saving, calculation control, and typed reads and writes by alias.
 * IMathcadPrimeWorksheet2 extends it, and IMathcadPrimeWorksheet3 extends that, adding lifecycle,
 * tab, string and expression access. IMathcadPrimeWorksheets enumerates the open worksheets, and
 * IMathcadPrimeWorksheetReadonlyOptions holds options set before opening. Values go in through the
 * Set methods and come back through the result objects that the Input and Output getters return.
 */
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebook.Automation
{
    /// <summary>
    /// One open worksheet: its identity, saving, calculation and its inputs and outputs.
    /// </summary>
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

        /// <summary>
        /// A real value is written by alias together with a units string, and the outcome comes
        /// back as an int rather than a result object. The matrix, string and expression setters
        /// below follow the same shape.
        /// </summary>
        int SetRealValue(string aliasArg, double valueArg, string unitsArg);

        IMathcadPrimeInputs Inputs { get; }

        IMathcadPrimeOutputs Outputs { get; }

        IMathcadPrimeInputResult InputGetRealValue(string aliasArg);

        IMathcadPrimeOutputResult OutputGetRealValue(string aliasArg);

        IMathcadPrimeOutputResultAs OutputGetRealValueAs(string aliasArg, string unitsArg);

        /// <summary>
        /// A matrix is built here at a given size and filled before SetMatrixValue passes it in, so
        /// a matrix write starts with CreateMatrix.
        /// </summary>
        IMathcadPrimeMatrix CreateMatrix(int rowsArg, int columnsArg);

        int SetMatrixValue(string aliasArg, IMathcadPrimeMatrix valueArg, string unitsArg);

        IMathcadPrimeInputMatrixResult InputGetMatrixValue(string aliasArg);

        IMathcadPrimeOutputMatrixResult OutputGetMatrixValue(string aliasArg);

        IMathcadPrimeOutputMatrixResultAs OutputGetMatrixValueAs(string aliasArg, string unitsArg);
    }

    [ComVisible(true)]
    public interface IMathcadPrimeWorksheet2 : IMathcadPrimeWorksheet
    {
        bool IsOpen();

        void Activate();

        void Close(SaveOption saveOptionArg);

        string GetTitle();
    }

    [ComVisible(true)]
    public interface IMathcadPrimeWorksheet3 : IMathcadPrimeWorksheet2
    {
        string WorksheetTabIcon { get; set; }

        string WorksheetTabName { get; set; }

        string WorksheetClosingPrompt { get; set; }

        string WorksheetDisplayedFilePath { get; set; }

        string WorksheetWorkingDirectory { get; set; }

        /// <summary>
        /// The option value comes back as object, so its type depends on the option name asked for.
        /// </summary>
        object GetWorksheetReadOnlyOptionValue(WorksheetReadonlyOptionNames optionNameArg);

        IMathcadPrimeValuesSetter CreateValuesSetter();

        int SetStringValue(string aliasArg, string valueArg);

        string InputGetStringValue(string aliasArg);

        string OutputGetStringValue(string aliasArg);

        int SetSExprValue(string aliasArg, string sexpressionArg);

        string InputGetSExprValue(string aliasArg);

        IMathcadPrimeGetValueResult InputGetValue(string aliasArg);

        IMathcadPrimeGetValueResult OutputGetValue(string aliasArg);

        int DefaultCalculationTimeout { get; set; }

        void SaveAndPush(SaveOption saveOptionArg);
    }

    [ComVisible(true)]
    public interface IMathcadPrimeWorksheets
    {
        int Count { get; }

        /// <summary>
        /// Returns the second-level interface, so callers get IsOpen, Activate and Close without
        /// casting.
        /// </summary>
        IMathcadPrimeWorksheet2 Item(int indexArg);
    }

    /// <summary>
    /// Options a client sets before OpenEx opens a worksheet with them.
    /// </summary>
    [ComVisible(true)]
    public interface IMathcadPrimeWorksheetReadonlyOptions
    {
        int SetOptionValue(WorksheetReadonlyOptionNames optionNameArg, object optionValueArg);
    }
}
