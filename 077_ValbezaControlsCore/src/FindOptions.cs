#region Using directives

using System;

#endregion

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Bit flags, so options combine with bitwise OR; None is zero, meaning no option set.
    /// </summary>
    [Flags]
    public enum FindOptions
    {
        None = 0,
        FindInMath = 1,
        FindInText = 2,
        MatchCase = 4,
        WholeWordOnly = 8,
        HighlightAll = 16,
        // The search goes on from the other end of the text when it reaches one end.
        WrapAround = 32,
        // The include region's name for FindInMath: its path stands in the worksheet as math.
        IncludeProEquation = FindInMath
    }
}
