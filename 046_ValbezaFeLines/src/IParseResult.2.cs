/*
 * One parsed input line: command, argument, assert flag, console command.
 */
namespace Valbeza.FeLines
{
	public interface IParseResult
	{
		string Command { get; set; }

		string Argument { get; set; }

		bool IsAssert { get; }

		ConsoleCommands GetConsoleCommand();
	}
}
