namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Layout of the math being edited (since numbers/equations can appear in smaller fonts)
    /// </summary>
    public enum MathLayout
    {
        /// <summary>
        /// Ordered from outermost level to the most deeply nested.
        /// </summary>
        Display,
        Script,
        ScriptScript
    }
}
