/*
 * Builds a results document: create it, add each test, then write.
 */
using Valbeza.TestFramework;

namespace Valbeza.FeLines
{
	public interface IResultsManager
	{
		void CreateResultsDoc(string title, string outputFileName, bool appendResult = false);

		void AddTestResults(ICustomerTest test);

		void WriteResults();
	}
}
