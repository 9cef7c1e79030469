/*
 * Supplies the concrete collaborators a runner needs behind the IFeLinesRunnerDependencyFactory
 * interface: the application host, executioner, engine, test, results manager, command parser and
 * input reader. Another implementation of the interface can substitute any of them.
 */
using System;
using System.IO;
using Valbeza.TestFramework;
using System.Windows.Threading;

namespace Valbeza.FeLines
{
    public class FeLinesRunnerDependencyFactory : IFeLinesRunnerDependencyFactory
    {
        public IApplicationHost CreateApplicationHost()
        {
            return new ApplicationHost();
        }

        public IFeLinesExecutioner CreateExecutioner(Func<Dispatcher> clientDispatcherGetter, IResponseHandler responseHandler)
        {
            return new FeLinesExecutioner(clientDispatcherGetter, responseHandler);
        }

        public IFeLines CreateFeLines(IApplicationHost appHost)
        {
            return new FeLines(appHost);
        }

        public ICustomerTest CreateCustomerTest()
        {
            return new CustomerTest();
        }

        public IResultsManager CreateResultsManager()
        {
            return new ResultsManager();
        }

        public ICommandParser CreateCommandParser()
        {
            // Returns the shared CommandParser.Default, not a new parser per call.
            return CommandParser.Default;
        }

        public TextReader GetInputReader()
        {
            // Console.In is the process's standard input, so redirected stdin feeds the runner
            // just as typed input does.
            return Console.In;
        }
    }
}
