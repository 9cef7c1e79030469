using System.Runtime.CompilerServices;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Enumeration of text decorations.
    /// </summary>
    public enum TextDecorations
    {
        /// <summary>
        /// Underline text.
        /// </summary>
        Underline,

        /// <summary>
        /// Strikethrough text.
        /// </summary>
        Strikethrough,

        /// <summary>
        /// Baseline text.
        /// </summary>
        Baseline,

        /// <summary>
        /// Overline text.
        /// </summary>
        Overline,

        /// <summary>
        /// No text decoration.
        /// </summary>
        Empty
    }
}
