namespace Valbeza.Calculation.Core
{
	#region Related to interfaces on Calculation

	/// <summary>
	/// An interface to access basic informations and status of the calculation data item
	/// </summary>
	public interface ICalculatableInfo : System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Synchronization status between the data inside of worksheet and data in memory
		/// </summary>
		SynchronizationStatus SynchronizationStatus { get; }

		/// <summary>
		/// Calculating status of this data item by calculation engine
		/// </summary>
		CalculatingStatus CalculatingStatus { get; }

		/// <summary>
		/// Returns whether the calculation data item is committed.
		/// </summary>
		/// <remarks>
		/// We decide to commit when it is needed to store the latest result.
		/// </remarks>
		bool IsCommitted { get; }

		/// <summary>
		/// Status of this data item by calculatation engine
		/// </summary>
		EngineError Error { get; }

		/// <summary>
		/// Returns the number of errors associated with this data item.
		/// </summary>
		int ErrorCount { get; }

		/// <summary>
		/// Returns the code of the specific error associated with this data item.
		/// </summary>
		string ErrorCode { get; }

		/// <summary>
		/// Returns the description of the specific error associated with this data item.
		/// </summary>
		string ErrorText { get; }

		/// <summary>
		/// Returns the s-expression of the specific error associated with this data item.
		/// </summary>
		string ErrorSExpression { get; }
	}

	#endregion
}
