/*
 * Declares TestCodeParser, a public class that has no members.
 */
namespace Valbeza.FeLines
{
	public class TestCodeParser
	{
	}
}
