namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Synchronization status between the data inside of worksheet and data in memory
	/// </summary>
	public enum SynchronizationStatus
	{
		/// <summary>
		/// The gap in numbering keeps the values fixed. Do not renumber, since other code may
		/// compare the raw numbers.
		/// </summary>
		Pending = 0,
		Synchronized = 3
	}
}
