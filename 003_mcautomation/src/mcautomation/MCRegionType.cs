using System.Runtime.InteropServices;

namespace mcautomation;

/// <summary>
/// Values come back from Region Type as integers; keep the numbering.
/// </summary>
[TypeIdentifier("DC6DF9DE-6CBF-4760-B610-BA84531A87C8", "mcautomation.MCRegionType")]
public enum MCRegionType
{
	mcTextRegion = 0x0,
	mcMathRegion = 0x1,
	mcBitmapRegion = 0x2,
	mcMetafileRegion = 0x3,
	mcOLERegion = 0x4,
	mcIncludeRegion = 0x5
}
