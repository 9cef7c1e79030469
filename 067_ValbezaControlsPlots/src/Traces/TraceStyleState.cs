using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots.Traces
{
    /// <summary>
    /// The style a trace had before the density regime reduced it to points or a solid line, kept
    /// so that leaving the regime can restore it.
    /// </summary>
    public struct TraceStyleState
    {
        public TraceStyleState(TraceSymbol traceSymbol, LineStyle lineStyle, double lineWeight)
        {
            TraceSymbol = traceSymbol;
            LineStyle = lineStyle;
            LineWeight = lineWeight;
        }

        public TraceSymbol TraceSymbol { get; }
        public LineStyle LineStyle { get; }
        public double LineWeight { get; }
    }
}

namespace Valbeza.Controls.Plots.Traces
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// The corners of a star: outer points on a circle of the radius, inner ones at 0.4 of it,
    /// the first outer point straight up.
    /// </summary>
    internal static class StarPoints
    {
        private const double InnerRatio = 0.4;

        public static PointCollection generateStarPoints(int points, double radius, Point center)
        {
            var result = new PointCollection();
            for (var i = 0; i <= 2 * points; i++)
            {
                var r = i % 2 == 0 ? radius : radius * InnerRatio;
                var angle = Math.PI / 2 + i * Math.PI / points;
                result.Add(new Point(center.X + r * Math.Cos(angle), center.Y - r * Math.Sin(angle)));
            }
            return result;
        }
    }
}

namespace Valbeza.Controls.Plots
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// The line weight of a legend sample: a trace drawn as density shows a heavier line, so the
    /// sample stays visible.
    /// </summary>
    internal sealed class TraceLineWeightConverter : IMultiValueConverter
    {
        public static readonly TraceLineWeightConverter Instance = new TraceLineWeightConverter();

        private const double DensitySampleWeight = 3.0;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var weight = values.Length > 1 && values[1] is double w ? w : 1.0;
            return values.Length > 0 && values[0] != null ? Math.Max(weight, DensitySampleWeight) : weight;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
