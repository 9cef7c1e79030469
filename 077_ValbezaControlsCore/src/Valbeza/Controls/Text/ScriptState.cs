namespace Valbeza.Controls.Text
{
    /// <summary>
    /// An enum for tracking the "script state" of something.
    /// This is relevant for W&M Express.
    /// </summary>
    public enum ScriptState
    {
        /// <summary>
        /// Represents the typical mode, neither subscript nor superscript
        /// </summary>
        None,

        /// <summary>
        /// Represents the state where you are creating subscript expressions
        /// </summary>
        Subscript,

        /// <summary>
        /// Represents the state where you are creating superscript expressions
        /// </summary>
        Superscript
    }
}
