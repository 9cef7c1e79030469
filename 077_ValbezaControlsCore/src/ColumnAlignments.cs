/*
 * Lists the ways a column's contents can be aligned, including alignment on the decimal point.
 */
namespace Valbeza.Controls.Core;

public enum ColumnAlignments
{
    CenterAlign,
    DecimalPointAlign,
    LeftAlign,
    Stretch,
    RightAlign
}
