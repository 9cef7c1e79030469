namespace Spirit
{
	/// <summary>
	/// Specialized converter for converting the FontSize of a Style which can have the string of an empty string.
	/// </summary>
    public class StyleFontSizeToStringConverter : FontSizeToStringConverter
    {
		public override object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// An empty box means the font size is unset, so null is returned instead of a parsed
			// size.
			if((string)value == string.Empty)
		    {
				//we need to null the fontsize
				return null;	
		    }
			return base.ConvertBack(value, targetType, parameter, culture);
		}
	}
}
