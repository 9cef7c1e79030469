/*
 * Turns one input string into a parse result of command, argument and assert flag.
 */
namespace Valbeza.FeLines
{
    public interface ICommandParser
    {
        IParseResult Parse(string code);
    }
}
