/*
 * One-way binding converter that turns a Uri into its address string through UrlUtils. It
 * substitutes an empty string whenever UrlUtils returns null, so the bound target never receives
 * null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Valbeza.IO;
using Valbeza.Wpf;

namespace Valbeza.Controls.Text
{
	public partial class RichTextWithEmbeddedItem
	{
		public class UriToAddressConverter : IValueConverter
		{
			public static UriToAddressConverter Instance = new UriToAddressConverter();

			#region implementation of IValueConverter

			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				return UrlUtils.GetStringAddressFromUri(value as Uri) ?? string.Empty;
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				throw new NotImplementedException();
			}

			#endregion
		}
	}
}
