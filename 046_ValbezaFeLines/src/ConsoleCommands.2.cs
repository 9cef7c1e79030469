/*
 * Console commands that a parsed input line can map to; Unknown is the default value.
 */
namespace Valbeza.FeLines
{
    public enum ConsoleCommands
	{
		Unknown,
		Quit,
		Exit,
		Save,
		Load,
		Debug,
		Reset,
		AbortTest,
		ListConstants,
		WaitOnFirstFailure
	}
}
