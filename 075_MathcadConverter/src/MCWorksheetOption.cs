/*
 * Option keys for GetOption and SetOption on a worksheet; mcAutocalc, with value 0, is the only
 * one.
 */
namespace MathcadConverter
{
    using System.Runtime.CompilerServices;

    public enum MCWorksheetOption
    {
        mcAutocalc = 0
    }
}
