/*
 * Signed direction for changing a highlighted node set: -1 decreases, +1 increases.
 */
namespace Valbeza.Controls.Internal
{
    public enum HighlightNodeSet
    {
        Decrease = -1,
        Increase = +1
    }
}
