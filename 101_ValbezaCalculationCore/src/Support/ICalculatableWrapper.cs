namespace Valbeza.Calculation.Core.Support
{
	/// <summary>
	/// To support AOP for ICalculatable.
	/// </summary>
	public interface ICalculatableWrapper : ICanContainSymbolicCalculation
	{
		/// <summary>
		/// The inner calculatable that this wrapper forwards to.
		/// </summary>
		ICalculatable WrappedCalculatable { get; }
	}
}
