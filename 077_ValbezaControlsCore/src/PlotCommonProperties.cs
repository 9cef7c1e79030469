using System.Windows;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// The display switches that all plots share (<see cref="IPlotRegionCommonProperties"/>):
    /// attached properties that the plots and the group-edit collection add as owners, and that
    /// the worksheet holds for its plots. All three default to shown.
    /// </summary>
    public static class PlotCommonProperties
    {
        public static readonly DependencyProperty ShowAxisExpressionsProperty = DependencyProperty.RegisterAttached(
            "ShowAxisExpressions", typeof(bool), typeof(PlotCommonProperties), new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty ShowTicksProperty = DependencyProperty.RegisterAttached(
            "ShowTicks", typeof(bool), typeof(PlotCommonProperties), new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty ShowNumbersProperty = DependencyProperty.RegisterAttached(
            "ShowNumbers", typeof(bool), typeof(PlotCommonProperties), new FrameworkPropertyMetadata(true));

        public static bool GetShowAxisExpressions(DependencyObject element) => (bool)element.GetValue(ShowAxisExpressionsProperty);

        public static void SetShowAxisExpressions(DependencyObject element, bool value) => element.SetValue(ShowAxisExpressionsProperty, value);

        public static bool GetShowTicks(DependencyObject element) => (bool)element.GetValue(ShowTicksProperty);

        public static void SetShowTicks(DependencyObject element, bool value) => element.SetValue(ShowTicksProperty, value);

        public static bool GetShowNumbers(DependencyObject element) => (bool)element.GetValue(ShowNumbersProperty);

        public static void SetShowNumbers(DependencyObject element, bool value) => element.SetValue(ShowNumbersProperty, value);
    }
}
