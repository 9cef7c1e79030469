using System;
using System.Linq;

namespace Valbeza.FeLines
{
	public static class ArrayExtensions
	{
		/// <summary>
		/// The items in brackets, nested arrays likewise: [1, 2, [3, 4]]. A null item shows as nil.
		/// </summary>
		public static string ToStringFormatted(this Array array)
		{
			return "[" + string.Join(", ", array.Cast<object>().Select(item =>
				item is Array nested ? nested.ToStringFormatted() : item?.ToString() ?? "nil")) + "]";
		}
	}
}
