/*
 * Lists page background kinds; None is an alias that shares Undefined's value.
 */
#region Using directives


#endregion

namespace Valbeza.Controls.Core;

public enum BackgroundTypeE
{
    Undefined,
    Paper,
    White,
    Transparent,
    Gray,
    None = Undefined
}
