/*
 * Swaps a bound FontFamily for a displayable one. When either of the two math families named below
 * is not installed, a pack-URI family pointing at a copy embedded in Valbeza.Controls.Core is
 * returned. Every other family passes through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Valbeza;
using Valbeza.Controls.Core;

namespace Spirit
{
	public class FlowDocumentFamilyConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if(value == null)
		    {
				return null;
		    }
			// Only the Source name is compared exactly, so any other spelling or a list of names
			// is returned as is.
			var sourceString = ((FontFamily)value).Source;
			if (sourceString == null)
			{
				DebugTools.FailAssertion("Unexpected: source of FontFamily is null");
				return null;
			}

			// When the font is not installed, the copy embedded in Valbeza.Controls.Core is used so
			// text still renders.
			if (sourceString.Equals("Mathcad UniMath Prime") && !Fonts.SystemFontFamilies.Contains(new FontFamily("Mathcad UniMath Prime")))
			{
				return new FontFamily(new Uri("pack://application:,,,"), "Valbeza.Controls.Core;component/Fonts/#" + "Mathcad UniMath Prime");
			}

			// the font displayed in mcp file should follow the users' operating environments
			if (sourceString.Equals("Mathcad UniMath") && !Fonts.SystemFontFamilies.Contains(new FontFamily("Mathcad UniMath")))
			{
				// If LocalizedFontNameConverter.IsUniMathFontExist() returns false, the embedded
				// copy of the same family is used; otherwise the embedded Prime family stands in
				// for it.
				if (sourceString.Equals("Mathcad UniMath") && !LocalizedFontNameConverter.IsUniMathFontExist())
				{
					return new FontFamily(new Uri("pack://application:,,,"), "Valbeza.Controls.Core;component/Fonts/#" + "Mathcad UniMath");
				}
				return new FontFamily(new Uri("pack://application:,,,"), "Valbeza.Controls.Core;component/Fonts/#" + "Mathcad UniMath Prime");
			}

			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null or empty value gives null, so the binding source is cleared; anything else
			// goes back unchanged.
			if(value == null || value.ToString() == string.Empty)
		    {
				return null;
		    }
			return value;
		}
	}
}
