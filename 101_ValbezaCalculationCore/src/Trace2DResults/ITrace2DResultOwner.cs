namespace Valbeza.Calculation.Core.Trace2DResults
{
	/// <summary>
	/// Provides an ability to track a changes to user accessible trace preset.
	/// </summary>
	public interface ITrace2DResultOwner
	{
		/// <summary>
		/// Indicates that below has no trace type specified
		/// </summary>
		bool IsTypeDefault { get; }

		/// <summary>
		/// The preset type. It only applies when IsTypeDefault is false.
		/// </summary>
		TraceType Type { get; }
	}
}
