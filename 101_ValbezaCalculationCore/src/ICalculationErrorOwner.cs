namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// To qualify an object as a holder of <see cref="EngineError"/>.
	/// </summary>
	public interface ICalculationErrorOwner
	{
		/// <summary>
		/// Returns whether the object contains the error.
		/// </summary>
		bool ContainsError(EngineError error);

		/// <summary>
		/// Shows the given error on this object. Whether the error must first satisfy ContainsError
		/// is left to each implementation.
		/// </summary>
		void ShowError(EngineError error);

		/// <summary>
		/// <para>
		/// Returns the <see cref="EngineError"/> associated with the object currently.
		/// </para>
		/// <para>
		/// If the current error is harmless, it may return null.
		/// </para>
		/// </summary>
		/// <remarks>
		/// An object (ex. Worksheet) that implements this interface should implement error dependency model between multiple <see cref="EngineError"/>,
		/// and thus return the representative error of the object.
		/// </remarks>
		EngineError CurrentError { get; }
	}
}
