/*
 * Turns one line of input code into an IParseResult.
 */
namespace Valbeza.FeLines
{
	public interface ICommandParser
	{
		IParseResult Parse(string code);
	}
}
