/*
 * Contract for running script code and tracking whether timeouts have aborted execution.
 */
using System.Windows.Threading;

namespace Valbeza.FeLines
{
	public interface IFeLinesExecutioner
	{
		void IncludeFile(string filePath);

		void DefineGlobalVariable(string variableName, object value);

		bool IsCodeValid(string code);

		object ProcessCode(string code);

		object ProcessCode(string code, int currentLineNumber);

		void InitializeScriptScope();

		bool AbortedOnTimeoutsCount { get; }

		bool NoTimeout { get; set; }
	}
}
