/*
 * Measures how much room a legend placeholder needs, adding its outer margins to a width or a
 * height.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valbeza.Controls.Plots
{
    internal static class ContentControlExtension
    {
        internal static double GetMinLegendPlaceholderWidth(
          this ContentControl legendPlaceholder)
        {
            double num = legendPlaceholder.ActualWidth;
            // With FrameworkElement content, the content's MinWidth plus horizontal padding
            // replaces the rendered width; e.g. MinWidth 80 and padding 4+4 gives 88 before
            // margins.
            if (legendPlaceholder.HasContent && legendPlaceholder.Content is FrameworkElement content)
                num = content.MinWidth + legendPlaceholder.Padding.Left + legendPlaceholder.Padding.Right;
            return num + legendPlaceholder.Margin.Left + legendPlaceholder.Margin.Right;
        }

        internal static double GetMinLegendPlaceholderHeight(
          this ContentControl legendPlaceholder)
        {
            // Height takes the rendered height as is, with no content minimum or padding.
            return legendPlaceholder.ActualHeight + legendPlaceholder.Margin.Top + legendPlaceholder.Margin.Bottom;
        }
    }
}
