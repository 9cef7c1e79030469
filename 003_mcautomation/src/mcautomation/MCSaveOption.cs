using System.Runtime.InteropServices;

namespace mcautomation;

/// <summary>
/// Unnumbered members take 0, 1, 2 in order; reordering changes what Close and Quit do.
/// </summary>
[TypeIdentifier("DC6DF9DE-6CBF-4760-B610-BA84531A87C8", "mcautomation.MCSaveOption")]
public enum MCSaveOption
{
	mcSaveChanges,
	mcPromptToSaveChanges,
	mcDiscardChanges
}
