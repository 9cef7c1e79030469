using System;
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.Automation
{
    /// <summary>
    /// What closing a worksheet or the application does with unsaved changes.
    /// </summary>
    [Guid("A0ECE3EF-0E9F-4f71-BB94-D3F082B8E0D0")]
    [ComVisible(true)]
    public enum SaveOption
    {
        PtcMathcadPrimeSaveChanges = 0,
        PtcMathcadPrimeDoNotSaveChanges = 1,
        PtcMathcadPrimePromptToSaveChanges = 2,
    }

    /// <summary>
    /// The events a client can subscribe to on the second event sink.
    /// </summary>
    [Guid("A180AE70-6351-44F2-B483-DE42FFCA297B")]
    [ComVisible(true)]
    public enum MathcadPrimeEvents
    {
        WorksheetSaved = 0,
        WorksheetClosed = 1,
        WorksheetModified = 2,
        WorksheetRenamed = 3,
        WorksheetStatesGenerated = 4,
        WorksheetStatesGenerating = 5,
        WorksheetRequestToUpdateInputs = 6,
        WorksheetInputsOutputsSelected = 7,
        OnExit = 8,
    }

    /// <summary>
    /// Which of the results of a value read holds the value.
    /// </summary>
    [Guid("AF5935B2-9625-4639-8E46-6B9127CEA00D")]
    [ComVisible(true)]
    public enum ValueResultTypes
    {
        None = 0,
        Real = 1,
        String = 2,
        Matrix = 3,
    }

    /// <summary>
    /// Worksheet operations, one bit each.
    /// </summary>
    [Flags]
    [Guid("A6F2972D-1063-4BA4-BCEF-8BE357759897")]
    [ComVisible(true)]
    public enum WorksheetOperations : uint
    {
        None = 0x00000000,
        Save = 0x00000001,
    }

    /// <summary>
    /// The read-only options of an opened worksheet.
    /// </summary>
    [Guid("A07B4F49-17EB-4908-AB8F-C78478154541")]
    [ComVisible(true)]
    public enum WorksheetReadonlyOptionNames
    {
        FileLocationHistoryDisabled = 0,
        OperationsWithEnabledStateGeneration = 1,
        RequestToUpdateInputsEnabled = 2,
        CaseInsensitiveAliasComparisonEnabled = 3,
    }
}
