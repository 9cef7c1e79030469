using System;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// To convert loaded IResultNode into another version considering some criteria.
	/// </summary>
	/// <remarks>
	/// Currently, it is used to convert a real node to an imaginary node.
	/// </remarks>
	public interface IResultConverter
	{
		/// <summary>
		/// Returns the node to use in place of resultNode. It may be the same instance when no
		/// conversion applies.
		/// </summary>
		IResultNode Convert(IResultNode resultNode);
	}
}
