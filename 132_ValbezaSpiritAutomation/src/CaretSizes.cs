/*
 * Lists the caret sizes the equation editor reports: normal or subscript.
 */
namespace Valbeza.SpiritAutomation
{
    public enum CaretSizes
    {
        Normal = 0,
        Subscript = 1,
    }
}
