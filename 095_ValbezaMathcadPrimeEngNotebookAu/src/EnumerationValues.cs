/*
 * Defines three COM-visible enums with fixed GUIDs: kinds of value result, a combinable set of
 * worksheet operations, and numbered read-only worksheet option names.
 */
namespace Valbeza.MathcadPrime.EngNotebook.Automation;

using Guid = System.Runtime.InteropServices.GuidAttribute;
using ComVisible = System.Runtime.InteropServices.ComVisibleAttribute;

[Guid("B55C828A-0BD7-4681-9F55-4F40A5F7875A")]
[ComVisible(true)]
public enum ValueResultTypes {
    None = 0x00,
    Real = 0x01,
    String = 0x02,
    Matrix = 0x03,
}
/// <summary>
/// As flags, members combine bitwise; None, zero, means no operation is set.
/// </summary>
[System.Flags, Guid("B62995B9-775D-44DA-AF58-BCF6291F552B")]
[ComVisible(true)]
public enum WorksheetOperations : uint {
    None = 0x00000000,
    Save = 0x00000001,
}
[Guid("B3203288-4750-4623-BEFF-C78349A80FB2")]
[ComVisible(true)]
public enum WorksheetReadonlyOptionNames {
    /// <summary>
    /// Later members number implicitly as 1, 2 and 3, so reordering them changes their values.
    /// </summary>
    FileLocationHistoryDisabled = 0,
    OperationsWithEnabledStateGeneration,
    RequestToUpdateInputsEnabled,
    CaseInsensitiveAliasComparisonEnabled,
}
