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
		/// <summary>
		/// The engine could not bring the result up to date (a parse error).
		/// </summary>
		Unsynchronized = 1,
		/// <summary>
		/// The result is shown; the status that results saved without one are read with.
		/// </summary>
		RenderingDone = 2,
		Synchronized = 3,
		// The state of a calculatable the engine has not synchronized yet.
		Default = Pending,
		// The same: no synchronization yet (the chart component's name).
		None = Pending,
		// The include region's names: not yet synchronized (Dirty, SynchInProt), brought up to
		// date (Succeeded), not brought up to date (Failed).
		Dirty = Pending,
		SynchInProt = Pending,
		Succeeded = Synchronized,
		Failed = Unsynchronized
	}
}
