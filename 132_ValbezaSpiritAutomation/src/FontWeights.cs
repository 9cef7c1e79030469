/*
 * Font weights on a 0 to 9 scale. Alias pairs such as Normal and Regular share one value and so
 * compare equal.
 */
namespace Valbeza.SpiritAutomation
{
    public enum FontWeights
    {
        Thin = 0,
        ExtraLight = 1,
        UltraLight = 1,
        Light = 2,
        Normal = 3,
        Regular = 3,
        Medium = 4,
        DemiBold = 5,
        SemiBold = 5,
        Bold = 6,
        ExtraBold = 7,
        UltraBold = 7,
        Black = 8,
        Heavy = 8,
        ExtraBlack = 9,
        UltraBlack = 9,
    }
}
