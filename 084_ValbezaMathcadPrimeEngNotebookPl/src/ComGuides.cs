/*
 * Supplies the string constants that the COM-visible wrapper classes use in their Guid and ProgId
 * attributes, plus GUIDs for enumerations. Class GUIDs and ProgIds sit in two parallel classes
 * whose members share names, so a wrapper such as Worksheet takes ComClassesGuides.Worksheet and
 * ComClassesProgIds.Worksheet as one matched pair. All three classes are internal, hold only
 * constants and are marked ComVisible(false), so they serve at compile time and do not appear to
 * COM clients.
 */
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebookPlus.Automation
{
  // GUIDs of classes.
  // Must complaint to GUIDs in .idl
  [ComVisible(false)]
  internal static class ComClassesGuides
  {
    /// <summary>
    /// The Guid attribute on the Worksheet class reads this value. Changing it changes the CLSID
    /// under which COM registration exposes that class, so clients bound to the old identifier
    /// would no longer find it.
    /// </summary>
    internal const string Worksheet = "C777C357-C39D-46F0-847E-A76378763A2F";
    internal const string Inputs = "C75F7108-FDAD-4E36-92E2-3AFA71FE6019";
    internal const string InputResult = "CDD76862-7335-46F5-8D74-E385722F5194";
    internal const string Outputs = "C6C1A3BD-DFC9-4831-9D62-7C1211618656";
    internal const string OutputResult = "CFDC5FEE-3B16-49CC-B977-389A196D4398";
    internal const string OutputResultAs = "C7CCB96D-6BF5-494D-B72E-E2627A422B67";
    internal const string Matrix = "C71490D6-B836-45F2-9914-29841F8614C1";
    internal const string InputMatrixResult = "CDCE6173-DB3B-4A54-B39F-7B421AB6D79D";
    internal const string OutputMatrixResult = "C5491750-33EE-4837-810A-A5E7F95402F8";
    internal const string OutputMatrixResultAs = "C19AD9DF-EF0E-48A8-9B39-F834E0646BC9";
    internal const string Worksheets = "C2C6D8A1-6714-4DF6-8999-DD269869FD39";
    internal const string Application = "CD723889-9B5D-4F8E-ADDA-7E25DFB86EBA";
    internal const string WorksheetReadonlyOptions = "C99A8E9E-D6D3-4C75-9C43-4AC8F6DBAEF7";
    internal const string InputsOutputsStates = "C7309180-A7A1-460D-A174-9B90E96FD110";
    internal const string ValuesSetter = "C72BA772-4B7A-4D69-B8E9-A39F311AAE9B";
    internal const string SetValueResults = "C98CB18C-090E-4930-9F97-5096801366B7";
    internal const string InputsOutputsConflicts = "C09EA2C8-4B74-4130-B0A8-15E5F481711D";
    internal const string GetValueResult = "C9C430B4-BDAF-448D-A8C9-0722FF8B552F";
  }

  /// <summary>
  /// Registration maps each ProgId here to the class that carries the same-named GUID above.
  /// Late-bound clients can then create that class by name, for example through
  /// Type.GetTypeFromProgID as ProxyComClassManager.CreateInstanceByProgId does.
  /// </summary>
  [ComVisible(false)]
  internal static class ComClassesProgIds
  {
    /// <summary>
    /// Every entry shares the same dotted prefix and differs only in the class-name segment. That
    /// segment must stay unique across members, because two classes registered under one ProgId
    /// would collide.
    /// </summary>
    internal const string Worksheet = "MathcadPrime.EngNotebookPlus.Worksheet.11";
    internal const string Inputs = "MathcadPrime.EngNotebookPlus.Inputs.11";
    internal const string InputResult = "MathcadPrime.EngNotebookPlus.InputResult.11";
    internal const string Outputs = "MathcadPrime.EngNotebookPlus.Outputs.11";
    internal const string OutputResult = "MathcadPrime.EngNotebookPlus.OutputResult.11";
    internal const string OutputResultAs = "MathcadPrime.EngNotebookPlus.OutputResultAs.11";
    internal const string Matrix = "MathcadPrime.EngNotebookPlus.Matrix.11";
    internal const string InputMatrixResult = "MathcadPrime.EngNotebookPlus.InputMatrixResult.11";
    internal const string OutputMatrixResult = "MathcadPrime.EngNotebookPlus.OutputMatrixResult.11";
    internal const string OutputMatrixResultAs = "MathcadPrime.EngNotebookPlus.OutputMatrixResultAs.11";
    internal const string Worksheets = "MathcadPrime.EngNotebookPlus.Worksheets.11";
    internal const string Application = "MathcadPrime.EngNotebookPlus.Application.11";
    internal const string WorksheetReadonlyOptions = "MathcadPrime.EngNotebookPlus.WorksheetReadonlyOptions.11";
    internal const string InputsOutputsStates = "MathcadPrime.EngNotebookPlus.InputsOutputsStates.11";
    internal const string ValuesSetter = "MathcadPrime.EngNotebookPlus.ValuesSetter.11";
    internal const string SetValueResults = "MathcadPrime.EngNotebookPlus.SetValueResults.11";
    internal const string InputsOutputsConflicts = "MathcadPrime.EngNotebookPlus.InputsOutputsConflicts.11";
    internal const string GetValueResult = "MathcadPrime.EngNotebookPlus.GetValueResult.11";
  }

  // GUIDs of enumerations.
  // Must complaint to GUIDs in .idl
  [ComVisible(false)]
  internal static class ComEnumerationsGuides
  {
    /// <summary>
    /// Enumerations such as SaveOption and WorksheetReadonlyOptionNames appear as parameter types
    /// in Worksheet. These GUIDs give those types fixed identifiers of their own, separate from the
    /// class GUIDs above.
    /// </summary>
    internal const string SaveOption = "C963F46D-09F1-41E6-AE06-1B38B0B1D840";
    internal const string WorksheetReadonlyOptionNames = "C9F4D091-4F7F-411F-AA6D-1D689222D5A0";
    internal const string MathcadPrimeEvents = "C16675BD-3A44-4941-90B3-AD91073D0CC6";
    internal const string WorksheetOperations = "CBDE2154-7A62-455E-B080-15188B495AA3";
    internal const string ValueResultTypes = "C7460360-0120-4241-B5F3-7DD250F5C49E";
  }
}
