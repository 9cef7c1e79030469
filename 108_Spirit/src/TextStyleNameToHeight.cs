/*
 * Gives a control height of 24 for the style name "(none)" and 52 for any other name, including
 * null. Only one-way binding is supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.TextFormatting;

namespace Spirit
{
	/// <summary>
	/// Convert text style name to control height
	/// </summary>
	public class TextStyleNameToHeight : IValueConverter
	{
		const int ControlHeightStyleIsNone = 24;
		const int ControlHeightStyleIsNotNone = 52;
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A non-string value makes this cast throw InvalidCastException.
			if ((string)value == "(none)")
		    {
				return ControlHeightStyleIsNone;
			}
			return ControlHeightStyleIsNotNone;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
