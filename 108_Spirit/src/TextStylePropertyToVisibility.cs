/*
 * Shows an element only when the bound Style has its own setter whose property name equals the
 * converter parameter's text; otherwise it collapses the element.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.TextFormatting;

namespace Spirit
{
	/// <summary>
	/// Convert a style to visibility depending on whether it sets the given property
	/// </summary>
	public class TextStylePropertyToVisibility : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only the setters declared on this Style are searched, not those of its BasedOn
			// styles. The property is matched by name alone, whatever its owner type.
			if (value is Style { Setters: var setters } && setters.FirstOrDefault(prop => ((Setter)prop).Property.Name == parameter.ToString()) is not null)
			{
				return Visibility.Visible;
			}
			else
			{
				return Visibility.Collapsed;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
