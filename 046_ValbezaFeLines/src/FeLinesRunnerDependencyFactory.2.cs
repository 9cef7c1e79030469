using System;
using System.Windows.Threading;
using System.IO;
using Valbeza.Controls.Mathcad;
using Valbeza.TestFramework;

namespace Valbeza.FeLines
{
	/// <summary>
	/// The default implementation of IFeLinesRunnerDependencyFactory.
	/// </summary>
	public class FeLinesRunnerDependencyFactory : IFeLinesRunnerDependencyFactory
	{
		/// <summary>
		/// The default implementation knows how to make a full ApplicationHost.
		/// </summary>
		/// <returns>A ApplicationHost.</returns>
		public IApplicationHost CreateApplicationHost()
		{
			return new ApplicationHost();
		}

		/// <summary>
		/// The default implementation knows how to make a full FeLinesExecutioner.
		/// </summary>
		/// <param name="clientDispatcherGetter">A function delegate for retrieving a reference
		/// to the dispatcher the ApplicationHost uses for UI operations.</param>
		/// <returns>A FeLinesExecutioner.</returns>
		public IFeLinesExecutioner CreateExecutioner(Func<Dispatcher> clientDispatcherGetter, IResponseHandler responseHandler)
		{
			return new FeLinesExecutioner(clientDispatcherGetter, responseHandler);
		}

		/// <summary>
		/// The default implementation returns a default FeLines object.
		/// </summary>
		/// <param name="appHost">A reference to the ApplicationHost.</param>
		/// <returns>A FeLines.</returns>
		public IFeLines CreateFeLines(IApplicationHost appHost)
		{
			return new FeLines(appHost);
		}

		/// <summary>
		/// The default implementation returns a default CustomerTest object.
		/// </summary>
		/// <returns>A ICustomerTest.</returns>
		public ICustomerTest CreateCustomerTest()
		{
			return new CustomerTest();
		}

		/// <summary>
		/// The default implementation returns a default ResultsManager object.
		/// </summary>
		/// <returns>A IResultsManager.</returns>
		public IResultsManager CreateResultsManager()
		{
			return new ResultsManager();
		}

		/// <summary>
		/// Creates the default command parser, using a sensible set of commands.
		/// </summary>
		/// <returns>A command parser.</returns>
		public ICommandParser CreateCommandParser()
		{
			// A shared default parser is returned rather than a new one for each call.
			return CommandParser.Default;
		}

		/// <summary>
		/// Gets the console input object.
		/// </summary>
		/// <returns>The TextReader used to read input files from the console.</returns>
		public TextReader GetInputReader()
		{
			// Interactive input comes from standard input.
			return Console.In;
		}
	}
}
