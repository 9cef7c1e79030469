/*
 * Lists the aggregate's own Rl first, then each child's Rl in enumeration order, in a list sized
 * to fit exactly.
 */
using System.Collections.Generic;
using System.Linq;

namespace Valbeza.Calculation.Core
{
	public static class CalculatableAggregateExtensions
	{
		public static IList<string> GetAggregateRl(
			this ICalculatableAggregate aggregate)
		{
			var rlList = new List<string>(
				1 + aggregate.CalculatableChildren.Count());
			rlList.Add(aggregate.Rl);
			aggregate.CalculatableChildren.Each(calc => rlList.Add(calc.Rl));
			return rlList;
		}
	}
}
