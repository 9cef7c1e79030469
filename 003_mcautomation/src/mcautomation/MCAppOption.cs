using System.Runtime.InteropServices;

namespace mcautomation;

/// <summary>
/// Sent to SetOption as a plain integer, so the values must match the type library's.
/// </summary>
public enum MCAppOption
{
	mcShowMessageBoxes = 0x0,
}
