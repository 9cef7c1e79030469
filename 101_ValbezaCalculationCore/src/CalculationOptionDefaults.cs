/*
 * Default values for calculation options: strict comparisons on, one worker thread, other flags
 * off. SymbolicResultMaximumSize is a static field, not a constant, so it can be reassigned.
 */
namespace Valbeza.Calculation.Core
{
	public static class CalculationOptionDefaults
	{
		public const bool StrictComparisions = true;
		public const bool StringsIndexedFromOrigin = false;
		public const bool StrictSingularityChecking = false;
		public const bool UnitsAndConstantsInSymbolics = false;
		public const int NumberOfWorkerThreads = 1;
		public const bool RestrictedMode = false;
		public const bool BinOctHexMode = false;

		public static int SymbolicResultMaximumSize = 600;
	}
}
