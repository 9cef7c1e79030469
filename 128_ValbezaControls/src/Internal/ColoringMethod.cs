/*
 * Ways to color a highlight: a solid or dashed border, or a fill.
 */
namespace Valbeza.Controls.Internal
{
    public enum ColoringMethod
    {
        BorderSolid,
        BorderDashed,
        Fill
    }
}
