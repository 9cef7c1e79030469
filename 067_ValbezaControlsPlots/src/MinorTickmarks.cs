using System;
using System.Collections.Generic;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots
{
	/// <summary>
	/// The minor ticks of an axis between its limits: on a logarithmic axis the values 2 to 9
	/// times each power of ten; a linear axis has none.
	/// </summary>
	public class MinorTickmarks
	{
		public MinorTickmarks(AxisScaling scaling, double start, double end)
		{
			var values = new List<double>();
			if (scaling == AxisScaling.Logarithmic && start > 0 && end > start)
			{
				for (var exponent = (int)Math.Floor(Math.Log10(start)); exponent <= (int)Math.Ceiling(Math.Log10(end)); exponent++)
				{
					for (var factor = 2; factor <= 9; factor++)
					{
						var value = factor * Math.Pow(10, exponent);
						if (value > start && value < end)
							values.Add(value);
					}
				}
			}
			Values = values.ToArray();
		}

		public double[] Values { get; }
	}
}
