using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Valbeza.Controls.Core
{
	[ValueConversion(typeof(WarningsTypesToShow), typeof(bool))]
	public class WarningTypesToBooleanConverter : IValueConverter
	{
		private WarningsTypesToShow _targetValue;

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The last converted value is kept so ConvertBack can toggle a single flag without
			// changing the others.
			_targetValue = (WarningsTypesToShow) value;
			// With no parameter nothing can be tested, so the check box shows unchecked.
			return parameter != null && _targetValue.HasFlag((WarningsTypesToShow) parameter);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null or non-bool value counts as unchecked and clears the flag.
			if (value as bool? ?? false)
			{
				_targetValue |= (WarningsTypesToShow) parameter;
			}
			else
			{
				_targetValue &= ~(WarningsTypesToShow) parameter;
			}

			return _targetValue;
		}
	}

	/// <summary>
	///    Extensions for WarningsTypesToShow
	/// </summary>
	public static class WarningsTypesToShowExtension
	{
		/// <summary>
		///    Determines if the active value of WarningsTypesToShow is "All"
		/// </summary>
		public static bool ShouldDisplayAllWarnings(this WarningsTypesToShow warningsToShow)
		{
			// This is true only when every flag is set, not when just some of them are.
			return warningsToShow == WarningsTypesToShow.All;
		}

		/// <summary>
		///    Determines if the active value of WarningsTypesToShow is not None
		/// </summary>
		public static bool IsAnyWarningActive(this WarningsTypesToShow warningsToShow)
		{
			return warningsToShow != WarningsTypesToShow.None;
		}
	}
}
