/*
 * Distinguishes two dragging modes, Margin and Custom, with Margin as the default value.
 */
namespace Valbeza.Controls.Core
{
    public enum DraggingMode
    {
        Margin,
        Custom
    }
}
