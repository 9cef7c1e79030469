/*
 * Region kinds, as reported by a region's Type property.
 */
using System.Runtime.InteropServices;

namespace mcautomation;

public enum MCRegionType
{
	mcTextRegion = 0x0,
	mcMathRegion = 0x1,
	mcBitmapRegion = 0x2,
	mcMetafileRegion = 0x3,
	mcOLERegion = 0x4,
	mcIncludeRegion = 0x5
}
