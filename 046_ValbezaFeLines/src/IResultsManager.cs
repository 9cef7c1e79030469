/*
 * Creates a results document, adds test results to it and writes them out.
 */
using Valbeza.TestFramework;

namespace Valbeza.FeLines
{
    public interface IResultsManager
    {
        void CreateResultsDoc(string title, string outputFileName);
        void AddTestResults(ICustomerTest test);
        void WriteResults();
    }
}
