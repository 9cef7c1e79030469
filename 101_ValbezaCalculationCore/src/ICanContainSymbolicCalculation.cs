namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Marker interface denoting the implementation contain symbolic calculation
	/// </summary>
	public interface ICanContainSymbolicCalculation
	{
		/// <summary>
		/// True when this item holds at least one symbolic evaluation.
		/// </summary>
		bool ContainsSymbolicEvaluation { get; }
	}
}
