using System.Linq;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// An interface to the calculatable object to hold its result.
	/// The holder does not have to implement policy of validating the result to send to engine,
	/// This is done in the result manager.
	/// </summary>
	public interface ICalculatableResultOwner : ICalculatable
	{
		/// <summary>
		/// Owner of EngineResult must keep its own EngineResult to restore the result to engine.
		/// </summary>
		/// <remarks>
		/// The setter implements identity check to the current result and calls the method Changed().
		/// If the result is changed, Changed() calls graph builder to IsChangedPartitions.
		/// 
		/// The implementation of the setter is ideally to implement the setter of CalculatableBase.
		/// Thus, a derived class overrides the setter to store the result, and call SetEngineResultBase() declared here.
		/// </remarks>
		EngineResult EngineResult { get; set; }

		/// <summary>
		/// Returns whether a calculation data item may return a result different from the one it receives from engine.
		/// </summary>
		/// <remarks>
		/// If this property is false, engine result is always kept by the calculation data item (ex. MathLive).
		/// </remarks>
		bool InterceptAndUpdateResult { get; }

		/// <summary>
		/// Either to use ICalculatable approach to restore result (ex. DefinedName) or via EngineResult (ex. MathLive)
		/// </summary>
		bool UseICalculatableToRestoreResult { get; }

		/// <summary>
		/// Restores the engine result from the calculatable data item.
		/// </summary>
		void RestoreResult();
	}
}
