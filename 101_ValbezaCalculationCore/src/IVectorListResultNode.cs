/*
 * Declares a result node that aggregates list nodes as vectors, and an enum that tells whether
 * those vectors run as columns or as rows.
 */
using System.Collections;
using System.Collections.Generic;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Aggregated list of IListResultNode
	/// </summary>
	public interface IVectorListResultNode : IResultNode, IVisitable<IResultNodeVisitor>
	{
		IList<IListResultNode> Vectors { get; }
		ResultValueType CommonValuesType { get; }
		/// <summary>
		/// Value type of one vector by index, beside CommonValuesType for the whole list.
		/// </summary>
		ResultValueType GetVectorValuesType(int index);
		int Count { get; }
		int ElementsCount { get; }
		int SingleVectorLength { get; }
		VectorsType VectorsType { get; }
		IListResultNode this[int index] { get; }
	}

	public enum VectorsType
	{
		Columns,
		Rows
	}
}
