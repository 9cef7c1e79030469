/*
 * Runs tests; Program sets Culture and the unstable flag before Run.
 */
using System.Globalization;

namespace Valbeza.FeLines
{
	public interface IFeLinesRunner
	{
		void Run();
		
		CultureInfo Culture { set; }

		bool? AllAcceptanceTestsPassed { get; }

		bool ShouldSetUnstableOnAcceptanceFailure { set; get; }
	}
}
