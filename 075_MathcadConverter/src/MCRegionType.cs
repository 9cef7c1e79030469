/*
 * Numbers region kinds from 0 for mcTextRegion to 5 for mcIncludeRegion, set explicitly so that
 * reordering the members does not change their values.
 */
namespace MathcadConverter
{
    using System.Runtime.CompilerServices;

    public enum MCRegionType
    {
        mcTextRegion = 0,
        mcMathRegion = 1,
        mcBitmapRegion = 2,
        mcMetafileRegion = 3,
        mcOLERegion = 4,
        mcIncludeRegion = 5
    }
}
