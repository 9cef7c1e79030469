/*
 * Implicitly numbered 0 to 2, so reordering changes what COM receives.
 */
using System.Runtime.InteropServices;

namespace mcautomation;

public enum MCSaveOption
{
	mcSaveChanges,
	mcPromptToSaveChanges,
	mcDiscardChanges
}
