namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// A result owner that provides an engine result for serialization.
	/// </summary>
	public interface IResultOwnerWithSerializableEngineResult : ICalculatableResultOwner, ICalculatable
	{
		/// <summary>
		/// The result to write when serializing. It may differ from EngineResult when the owner
		/// intercepts results.
		/// </summary>
		EngineResult EngineResultForSerialization { get; }
	}
}
