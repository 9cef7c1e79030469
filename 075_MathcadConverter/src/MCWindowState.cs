/*
 * Window states numbered 0 for mcMaximized, 1 for mcMinimized and 2 for mcNormal.
 */
namespace MathcadConverter
{
    using System.Runtime.CompilerServices;
    public enum MCWindowState
    {
        mcMaximized = 0,
        mcMinimized = 1,
        mcNormal = 2
    }
}
