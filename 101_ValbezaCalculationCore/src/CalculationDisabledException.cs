using System;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// This exception is thrown by the engine's root calculatable
	/// when the application decides to ask the engine to wait for a result
	/// rather than wait for the result to be retrieved via the callback on the engine's root calculatable.
	/// This indicates that it would be dangerous to call SuspendCalculations or ResumeCalculations
	/// from now and so these methods will immediately throw a CalculationDisabledException.
	/// </summary>
	public class CalculationDisabledException : TimeoutException
	{
		public CalculationDisabledException(string message)
			: base(message)
		{
		}
	}
}
