using System;

namespace Valbeza.Controls.Text
{
    /// <summary>
    /// Where a walk through the text runs from the caret stops: at white space, at punctuation.
    /// </summary>
    [Flags]
    public enum TextFromRunsStops
    {
        None = 0,
        StopOnWhitespace = 1,
        StopOnPunctuation = 2,

        /// <summary>
        /// A word that may hold punctuation, such as an address typed in the text.
        /// </summary>
        FindWord = StopOnWhitespace,

        /// <summary>
        /// A word between white space or punctuation.
        /// </summary>
        WordBreaks = StopOnWhitespace | StopOnPunctuation,
        FindWordStrict = WordBreaks
    }
}
