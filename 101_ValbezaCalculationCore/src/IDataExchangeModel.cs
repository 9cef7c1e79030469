using System;
using System.Linq;
using System.Windows.Threading;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Common for all DataExchangeModel, mainly required by the Scripting and Product
	/// </summary>
	public interface IDataExchangeModel
	{
		/// <summary>
		/// To use when current thread is entering into Scripting, prevent multiple thread sending request to Kernel at the same time
		/// </summary>
		bool Lock(bool wait);

		/// <summary>
		/// Unlock lock release from current thread
		/// </summary>
		void Unlock();

		/// <summary>
		/// Returns true when a value for this id has not changed and its update may be skipped. It
		/// must be safe to call from threads other than the dispatcher's.
		/// </summary>
		bool ShouldSkipUnchangedValueMultiThreaded(String id);

		/// <summary>
		/// Writes pending changes through the model. Pair it with the flags below, which tell
		/// callers when a commit is required.
		/// </summary>
		void Commit();

		/// <summary>
		/// True when the model needs at least one commit, even with no changes.
		/// </summary>
		bool ShouldCommitAtLeastOnce { get; }

		/// <summary>
		/// True when the model commits only after something has changed.
		/// </summary>
		bool ShouldCommitIfDirty { get; }

		/// <summary>
		/// Model dispatcher. Has about affinity to the Product's UI thread, but really it's not
		/// a good idea to refer to the Product at Core, so it's just a note for couplings.
		/// </summary>
		Dispatcher Dispatcher { get; }
	}
}
