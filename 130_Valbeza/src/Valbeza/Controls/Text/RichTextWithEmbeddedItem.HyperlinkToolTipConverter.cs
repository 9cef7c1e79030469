/*
 * Turns a Hyperlink into a ToolTip looked up as a resource from the link's position in the tree.
 * It sets the link as the tooltip's DataContext, so the tooltip's bindings read that link.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace Valbeza.Controls.Text
{
	public partial class RichTextWithEmbeddedItem
	{
		public class HyperlinkToolTipConverter : IValueConverter
		{
			public static HyperlinkToolTipConverter Instance = new HyperlinkToolTipConverter();

			/// <summary>
			/// The resource key is the string produced by nameof; resource dictionaries must use
			/// that same string.
			/// </summary>
			public const string HyperlinkTooltipKey = nameof(HyperlinkTooltipKey);

			#region implementation of IValueConverter

			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				var hyperlink = value as Hyperlink;
				ToolTip result = null;
				if (hyperlink != null)
				{
					result = hyperlink.TryFindResource(HyperlinkTooltipKey) as ToolTip;
				}
				// Input that is not a hyperlink, or a missing resource, reports an assertion and
				// returns null, so no tooltip is shown.
				if (DebugTools.AssertNotNull(result).Failed)
				{
					return null;
				}

				result.DataContext = hyperlink;
				return result;
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				throw new NotImplementedException();
			}

			#endregion
		}
	}
}
