/*
 * Lists application options by number; mcShowMessageBoxes, with value 0, is the only one.
 */
namespace MathcadConverter
{
    using System.Runtime.CompilerServices;

    public enum MCAppOption
    {
        mcShowMessageBoxes = 0
    }
}
