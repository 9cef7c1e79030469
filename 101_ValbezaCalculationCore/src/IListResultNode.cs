using System.Collections;
using System.Collections.Generic;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Typed view of a trace vector. Null items in List are sent as NeutralValue, and
	/// IsMeaningfulValue filters them out of MeaningfulValuesCount.
	/// </summary>
	public interface IListResultNode<T> : IListResultNode
	{
		/// <summary>
		/// Point to backing vector.
		/// </summary>
		/// <remarks>
		/// Watch out that there coud be a mutation issue.
		/// Should returns readonly list.
		/// </remarks>
		IList<T> List { get; }
		/// <summary>
		/// This property specify the valule will be used to replace those items(null) in <see cref=" List"/> during pushing results to SC.
		/// </summary>
		/// <remarks>
		/// The value should be consistent with <see cref="ResultValueType"/>.
		/// Currently, all implementations of this property should return NaN.
		/// For example, length units vector should be NaN.
		/// </remarks>
		T NeutralValue { get; }

		/// <summary>
		/// Returns the item at the specified index.
		/// </summary>
		T this[int index] { get; }

		/// <summary>
		/// True when the value counts as data and not as a neutral placeholder.
		/// </summary>
		bool IsMeaningfulValue(T valueIndex);
	}

	/// <summary>
	/// This interface denotes Trace 2D column or range result node.
	/// It is for evaluation to binary serialization [GammaTrace]
	/// Which is containing a bunch of x or y coordinate groups as a vector.
	/// When it is returned in scripting, a rectangular selection will be returned which represents
	/// the list as rows.
	/// </summary>
	public interface IListResultNode
	{
		/// <summary>
		/// Total number of items, including neutral or null placeholders.
		/// </summary>
		int Count { get; }
		/// <summary>
		/// Number of items for which IsMeaningfulValue is true. It is never larger than Count.
		/// </summary>
		int MeaningfulValuesCount { get; }
	}
}
