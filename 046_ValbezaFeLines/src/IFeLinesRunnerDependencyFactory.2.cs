/*
 * Creates the runner's collaborators: host, executioner bound to a dispatcher getter and response
 * handler, FeLines, test, results manager, parser and input reader.
 */
using System.IO;
using Valbeza.Services;
using Valbeza.TestFramework;

namespace Valbeza.FeLines
{
	public interface IFeLinesRunnerDependencyFactory
	{
		IApplicationHost CreateApplicationHost();

		IFeLinesExecutioner CreateExecutioner(System.Func<System.Windows.Threading.Dispatcher> func,
			IResponseHandler responseHandler);

		IFeLines CreateFeLines(IApplicationHost appHost);

		ICustomerTest CreateCustomerTest();

		IResultsManager CreateResultsManager();

		ICommandParser CreateCommandParser();

		TextReader GetInputReader();
	}
}
