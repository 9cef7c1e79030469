/*
 * Enumerations for the input control editors: error kinds with explicit numeric values, plus two
 * matching lists of the JScript, VBScript and Python languages and three text alignment options.
 */
namespace Valbeza.Controls.InputControls;

public enum InputControlEditorErrors
{
    ScriptObjectNameNotValid = 0,
    WorksheetNotSupported = 1,
    InputsMissing = 2,
    ObjectMissing = 3,
    OutputsSizeNotMatch = 4,
    InputsUBound = 5,
    VBScriptDeprecated = 6,
    PythonDetectionError = 7,
}

public enum ScriptEngines
{
    JScript,
    VBScript,
    Python
}

public enum InputControlScriptingLanguageTypes
{
    JScript,
    VBScript,
    Python
}

internal enum TextAlignmentOptions
{
    Left,
    Right,
    Center
}
