using System;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Mixed means the values have different kinds. NaNs means every value is NaN.
	/// </summary>
	public enum ResultValueType
	{
		Empty,
		Numeric,
		String,
		Mixed,
		NaNs,
		// Real numbers (with their complex parts), as the chart component names them.
		DoubleComplexComponents = Numeric
	}
}
