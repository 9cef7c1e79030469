using System;
using System.Globalization;
using Valbeza.Wpf;

namespace Spirit
{
	/// <summary>
	/// This class convert a type with type information to type by its value.
	/// As Style value can be null and the original EnumMatchToBooleanConverter didn't treat this situation , We do the convert here to solve.
	/// </summary>
	public class EnumMatchToBooleanConverterWithNull : EnumMatchToBooleanConverter
	{
		public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The target is expected to be a nullable enum, so the underlying enum type is parsed
			// from the parameter.
			var finalTargetType = Nullable.GetUnderlyingType(targetType);
			if((bool)value)
		    {
				return Enum.Parse(finalTargetType, parameter.ToString());
			}
		    // Unchecking yields null, leaving the enum property unset rather than picking a value.
		    return null;
		}
	}
}
