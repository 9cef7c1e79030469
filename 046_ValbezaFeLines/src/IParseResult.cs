/*
 * Parsed command and argument, an assert flag, and the matching ConsoleCommands value.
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
