using System.Collections;
using System.Collections.Generic;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Represent a unit that is applied to external values such as math number.
	/// </summary>
	public interface IUnitedValueResultNode : IResultNode, IVisitable<IResultNodeVisitor>
	{
		/// <summary>
		/// The unitless value, usually a real or complex node, that the units scale.
		/// </summary>
		IResultNode Value { get; set; }
		/// <summary>
		/// Adds one unit factor raised to powerNumerator/powerDenominator. For example, meters per
		/// second squared is ("m",1,1) plus ("s",-2,1).
		/// </summary>
		void AddUnit(string canonicalName, int powerNumerator, int powerDenominator);
		IList<Unit> Units { get; }
	}
}
