/*
 * Extends the base print view so that, once the view element loads, bitmap effects are cleared
 * from it and from every descendant in its visual tree.
 */
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
	public class FrameworkElementXamlHelper : DefaultPageElementXamlHelper
	{
		public override System.Windows.UIElement GetPrintView(System.Windows.UIElement element)
		{
			System.Windows.UIElement printView = base.GetPrintView(element);
			// Only a FrameworkElement gets the Loaded handler; any other print view is returned
			// unchanged.
			if (printView is FrameworkElement frameworkElement)
			{
				frameworkElement.Loaded += delegate (object sender, RoutedEventArgs e)
				{
					ClearBitmapEffects(sender as DependencyObject);
				};
			}

			return printView;
		}

		private static void ClearBitmapEffects(DependencyObject visual)
		{
			// ClearValue removes only the locally set value, so an effect that comes from a style
			// can still apply.
			visual.ClearValue(UIElement.BitmapEffectProperty);
			int childrenCount = VisualTreeHelper.GetChildrenCount(visual);
			for (int i = 0; i < childrenCount; i++)
			{
				ClearBitmapEffects(VisualTreeHelper.GetChild(visual, i));
			}
		}
	}
}
