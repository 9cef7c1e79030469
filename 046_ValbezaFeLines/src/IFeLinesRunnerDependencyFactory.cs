/*
 * Creates the runner's collaborators: the executioner takes a dispatcher getter and a response
 * handler, and FeLines is built from an application host, which must therefore exist first; input
 * comes from the returned TextReader.
 */
using System;
using System.IO;
using System.Windows.Threading;
using Valbeza.TestFramework;

namespace Valbeza.FeLines
{
    public interface IFeLinesRunnerDependencyFactory
    {
        IApplicationHost CreateApplicationHost();
        IFeLinesExecutioner CreateExecutioner(Func<Dispatcher> func, IResponseHandler responseHandler);
        IFeLines CreateFeLines(IApplicationHost appHost);
        ICustomerTest CreateCustomerTest();
        IResultsManager CreateResultsManager();
        ICommandParser CreateCommandParser();
        TextReader GetInputReader();
    }
}
