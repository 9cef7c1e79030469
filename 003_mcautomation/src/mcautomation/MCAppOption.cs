using System.Runtime.InteropServices;

namespace mcautomation;

/// <summary>
/// Identified by the type-library GUID and name, so it stays type-equivalent with the embedded
/// interop type.
/// </summary>
[TypeIdentifier("DC6DF9DE-6CBF-4760-B610-BA84531A87C8", "mcautomation.MCAppOption")]
public enum MCAppOption
{
	mcShowMessageBoxes = 0x0,
}
