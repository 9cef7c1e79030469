using System;
using System.Linq;

namespace Valbeza.FeLines
{
	/// <summary>
	/// Splits a console line into its first word and the rest: "Load tests/area.rbct" gives the
	/// command Load and the argument "tests/area.rbct". A line whose first word is not the exact
	/// name of a <see cref="ConsoleCommands"/> value is Ruby code (Unknown).
	/// </summary>
	public class CommandParser : ICommandParser
	{
		public static readonly CommandParser Default = new CommandParser();

		public IParseResult Parse(string code)
		{
			if (code == null)
			{
				return null;
			}
			string line = code.Trim();
			int end = line.IndexOfAny(new[] { ' ', '\t' });
			return new ParseResult
			{
				Command = end < 0 ? line : line.Substring(0, end),
				Argument = end < 0 ? string.Empty : line.Substring(end + 1).Trim()
			};
		}

		private class ParseResult : IParseResult
		{
			public string Command { get; set; }

			public string Argument { get; set; }

			public bool IsAssert => Command.StartsWith("assert", StringComparison.OrdinalIgnoreCase);

			public ConsoleCommands GetConsoleCommand()
			{
				string name = Enum.GetNames(typeof(ConsoleCommands)).FirstOrDefault(command => command == Command);
				return name == null ? ConsoleCommands.Unknown : (ConsoleCommands)Enum.Parse(typeof(ConsoleCommands), name);
			}
		}
	}
}
