namespace Valbeza.EquationEditor.Tree
{
    /// <summary>
    /// The script engine an input control runs its script with. The input controls name each
    /// engine in more than one spelling; the spellings of one engine are one value.
    /// </summary>
    public enum InputControlEngineTypes
    {
        /// <summary>
        /// The control's built-in script, used when the control has no script of its own.
        /// </summary>
        DefaultScript = 0,
        Default = DefaultScript,
        DEFAULTSCRIPT = DefaultScript,
        EmptyScript = DefaultScript,
        SimpleScript = DefaultScript,

        VBScript = 1,
        VbScript = VBScript,
        VBSCRIPT = VBScript,

        JScript = 2,
        JavaScript = JScript,
        JSCRIPT = JScript,

        Python = 3,
        PythonNet = Python,
        PYTHONSCRIPT = Python
    }
}
