/*
 * Keeps the identity strings of the COM-visible proxy classes in one place: class GUIDs and
 * ProgIds that the classes name in their Guid and ProgId attributes, and GUIDs for enumerations.
 * The members are const because attribute arguments must be compile-time constants.
 */
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebook.Automation
{
    [ComVisible(false)]
    internal static class ComClassesGuides
    {
        #region Guids
        internal const string Worksheet = "BA023E93-E4A3-4538-993E-D65E777D2F3F";
        internal const string Inputs = "B29C19F3-DE75-4BA3-9761-F102DB83578C";
        internal const string InputResult = "BACE8A02-94B7-4124-9AFB-CCC622290EEB";
        internal const string Outputs = "B03F411B-E327-40D8-8D60-82097D4C3577";
        internal const string OutputResult = "BCA338D0-FC1D-4C82-8DC0-12E47C1EA5D1";
        internal const string OutputResultAs = "BF933C8F-1CD3-452E-B5F4-0F836194C64C";
        internal const string Matrix = "BA382C5C-3A78-45D8-9B43-E0EC1639790D";
        internal const string InputMatrixResult = "B91C0283-4D17-4248-9166-49F1201AC269";
        internal const string OutputMatrixResult = "B06A57BB-013E-4089-AEC4-ADBB98C05ECB";
        internal const string OutputMatrixResultAs = "B3BBF93C-8A3A-48E0-AECF-F7866C7C4A16";
        internal const string Worksheets = "BB5210EB-4E98-4061-B0F9-B9DBB1A8F180";
        internal const string Application = "B7ACC083-B2A1-4DEB-9856-78AFB28685DA";
        internal const string WorksheetReadonlyOptions = "B01E997B-EF51-43B6-AE43-F26D23A0D0AE";
        internal const string InputsOutputsStates = "B6BF512F-DA07-4AE8-973A-CFFBDDE9921F";
        internal const string ValuesSetter = "B6CB06F1-D59C-4440-BCC0-68D3CE566C65";
        internal const string SetValueResults = "B07C1562-267D-46D9-B73F-FF124526EB1C";
        internal const string InputsOutputsConflicts = "B7C6EE02-0390-46B1-89C2-B6DFF083066A";
        /// <summary>
        /// Every member here has a same-named partner in ComClassesProgIds, and the pair belongs to
        /// one proxy class.
        /// </summary>
        internal const string GetValueResult = "BA447591-3183-4648-8A28-B8042E417F4A";
        #endregion
    }

    [ComVisible(false)]
    internal static class ComClassesProgIds
    {
        #region ProgIds
        internal const string Worksheet = "MathcadPrime.EngNotebook.Worksheet.12";
        internal const string Inputs = "MathcadPrime.EngNotebook.Inputs.12";
        internal const string InputResult = "MathcadPrime.EngNotebook.InputResult.12";
        internal const string Outputs = "MathcadPrime.EngNotebook.Outputs.12";
        internal const string OutputResult = "MathcadPrime.EngNotebook.OutputResult.12";
        internal const string OutputResultAs = "MathcadPrime.EngNotebook.OutputResultAs.12";
        internal const string Matrix = "MathcadPrime.EngNotebook.Matrix.12";
        internal const string InputMatrixResult = "MathcadPrime.EngNotebook.InputMatrixResult.12";
        internal const string OutputMatrixResult = "MathcadPrime.EngNotebook.OutputMatrixResult.12";
        internal const string OutputMatrixResultAs = "MathcadPrime.EngNotebook.OutputMatrixResultAs.12";
        internal const string Worksheets = "MathcadPrime.EngNotebook.Worksheets.12";
        internal const string Application = "MathcadPrime.EngNotebook.Application.12";
        internal const string WorksheetReadonlyOptions = "MathcadPrime.EngNotebook.WorksheetReadonlyOptions.12";
        internal const string InputsOutputsStates = "MathcadPrime.EngNotebook.InputsOutputsStates.12";
        internal const string ValuesSetter = "MathcadPrime.EngNotebook.ValuesSetter.12";
        internal const string SetValueResults = "MathcadPrime.EngNotebook.SetValueResults.12";
        internal const string InputsOutputsConflicts = "MathcadPrime.EngNotebook.InputsOutputsConflicts.12";
        /// <summary>
        /// Keep these names in step with ComClassesGuides, since a class takes its Guid and ProgId
        /// from the members that carry its own name.
        /// </summary>
        internal const string GetValueResult = "MathcadPrime.EngNotebook.GetValueResult.12";
        #endregion
    }

    [ComVisible(false)]
    internal static class ComEnumerationsGuides
    {
        #region Enumerations
        internal const string SaveOption = "B8C871E5-5485-4C20-8EE1-58E6F5C38EFF";
        internal const string WorksheetReadonlyOptionNames = "B3203288-4750-4623-BEFF-C78349A80FB2";
        internal const string MathcadPrimeEvents = "BEEDD26D-26D6-4DBB-B143-4F3370079780";
        internal const string WorksheetOperations = "B62995B9-775D-44DA-AF58-BCF6291F552B";
        internal const string ValueResultTypes = "B55C828A-0BD7-4681-9F55-4F40A5F7875A";
        #endregion
    }
}
