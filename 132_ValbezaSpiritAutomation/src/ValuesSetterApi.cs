using JetBrains.Annotations;
using Spirit;
using Valbeza.Controls.Core.IORegions;

namespace Valbeza.SpiritAutomation
{
	/// <summary>
	/// A class that adds input/outputs to the values setter.
	/// </summary>
	public class ValuesSetterApi
	{
		private readonly IValuesSetter _setter;

		public ValuesSetterApi(IValuesSetter setter)
		{
			_setter = setter;
		}

		/// <summary>
		/// Adds the scalar value.
		/// </summary>
		/// <param name="alias">The alias.</param>
		/// <param name="value">The value.</param>
		/// <param name="units">The units.</param>	
		public void AddScalarValue(string alias, double value, string units)
		{
			_setter.AddScalarValue(alias, value, units);
		}

		/// <summary>
		/// Adds the matrix value.
		/// </summary>
		/// <param name="alias">The alias.</param>
		/// <param name="units">The units.</param>
		/// <param name="rows">The rows.</param>
		/// <param name="cols">The cols.</param>
		/// <param name="value">The value.</param>		
		public void AddMatrixValue(string alias, string units, int rows, int cols, params object[] value)
		{
			// When the value count does not equal rows times cols, an empty 0 by 0 matrix is
			// passed on instead of throwing.
			object[,] matrix = new object[0,0];

			if (value.Length == rows*cols)
			{
				matrix = new object[rows, cols];
				for (int c = 0; c < rows; c++)
				{
					for (int r = 0; r < cols; r++)
					{
						// Values are read in row-major order. With 2 rows and 3 columns, value[4]
						// goes to matrix[1, 1].
						matrix[c, r] = value[(c*cols) + r];
					}
				}
			}

			_setter.AddMatrixValue(alias, matrix, units);
		}

		/// <summary>
		/// Adds the string value.
		/// </summary>
		/// <param name="alias">The alias.</param>
		/// <param name="value">The value.</param>
		public void AddStringValue(string alias, string value)
		{
			_setter.AddStringValue(alias, value);
		}

		/// <summary>
		/// Adds the s expr value.
		/// </summary>
		/// <param name="alias">The alias.</param>
		/// <param name="sexpression">The sexpression.</param>
		public void AddSExprValue(string alias, string sexpression)
		{
			_setter.AddSExprValue(alias, sexpression);
		}

		/// <summary>
		/// Sets the values.
		/// </summary>
		/// <param name="seconds">The seconds.</param>
		/// <returns></returns>
		public AutomationSpiritSetValueResults SetValues(int seconds)
		{
			// The timeout in seconds is passed straight through, and the raw result is wrapped for
			// scripts.
			return new AutomationSpiritSetValueResults(_setter.SetValues(seconds));
		}
	}
}
