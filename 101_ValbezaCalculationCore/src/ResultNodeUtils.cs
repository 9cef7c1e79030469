namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Reads plain numbers out of result nodes.
	/// </summary>
	public static class ResultNodeUtils
	{
		/// <summary>
		/// The number a plot can use: a real node's value, also inside a united value (its units are
		/// read separately); NaN for any other node.
		/// </summary>
		public static double ParsePlottableValue(IResultNode node)
		{
			switch (node)
			{
				case IRealResultNode real:
					return real.Value;
				case IUnitedValueResultNode unitedValue:
					return ParsePlottableValue(unitedValue.Value);
				default:
					return double.NaN;
			}
		}
	}
}
