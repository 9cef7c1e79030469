/*
 * Display styles for complex numbers: i or j suffix, or polar form.
 */
namespace Valbeza.SpiritAutomation
{
    public enum ComplexStyles
    {
        LowerISuffix = 0,
        LowerJSuffix = 1,
        PolarRadians = 2,
        PolarPiRadians = 3,
        PolarDegrees = 4,
    }
}
