/*
 * Exponent display choices: multiply by a base to a power, or E notation.
 */
namespace Valbeza.SpiritAutomation
{
    public enum ExponentStyles
    {
        MultiplyByBaseToAPower = 0,
        ENotation = 1,
    }
}
