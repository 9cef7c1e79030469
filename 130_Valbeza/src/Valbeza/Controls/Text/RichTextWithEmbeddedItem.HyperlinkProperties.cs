/*
 * Registers LinkVisited, an attached bool property, with the standard Get and Set accessors, so
 * code and XAML can mark or read it on any DependencyObject.
 */
using System;
using System.Windows;
using Valbeza.Wpf;

namespace Valbeza.Controls.Text
{
	public partial class RichTextWithEmbeddedItem
	{
		public static class HyperlinkProperties
		{
			static readonly Type _typeOfThis = typeof(HyperlinkProperties);

			/// <summary>
			/// The metadata sets only a default of false, with no callback, so setting the value
			/// has no effect until something reads it.
			/// </summary>
			public static readonly DependencyProperty LinkVisitedProperty =
				DependencyProperty.RegisterAttached(
					"LinkVisited",
					typeof(bool),
					_typeOfThis,
					new FrameworkPropertyMetadata(false)
				);

			public static bool GetLinkVisited(DependencyObject dObj)
			{
				return (bool)dObj.GetValue(LinkVisitedProperty);
			}

			public static void SetLinkVisited(DependencyObject dObj, bool value)
			{
				dObj.SetValue(LinkVisitedProperty, value);
			}
		}
	}
}
