/*
 * The reverse conversion always throws, so bindings through this converter must be one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Spirit
{
	public partial class TextStyleProperties : IValueConverter
	{
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
