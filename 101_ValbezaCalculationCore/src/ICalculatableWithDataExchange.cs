namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Interface to communicate with DataExchangeModel
	/// </summary>
	public interface ICalculatableWithDataExchange
	{
		/// <summary>
		/// The model that this item uses for locking, committing and dispatching when it exchanges
		/// values with scripting.
		/// </summary>
		IDataExchangeModel DataExchangeModel { get; }

		/// <summary>
		/// Threading implementation to solve the conflict issue on ComponentCookie
		/// </summary>
		int? ComponentHandle { get; set; }

		/// <summary>
		/// Threading implementation to solve the conflict issue on ComponentCookie
		/// </summary>
		int ComponentCookieMultiThreaded { get; }

		/// <summary>
		/// Advances the multi-threaded cookie and returns the new value; isAutoCalc marks an
		/// automatic recalculation.
		/// </summary>
		int IncrementComponentCookieMultiThreaded(bool isAutoCalc = false);
	}
}
