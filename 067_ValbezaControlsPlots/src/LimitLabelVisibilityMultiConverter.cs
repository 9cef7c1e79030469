/*
 * Decides whether an axis label is shown, returning Visible or Collapsed from a multi-binding. The
 * base rule reads opacity, mouse-over and a label flag. The derived converter also needs linear
 * scaling and enough tick marks. Each converter is used through its static Instance, since the
 * constructors are not public.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using JetBrains.Annotations;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots
{
	internal class LimitLabelVisibilityMultiConverter : IMultiValueConverter
	{
		[NotNull]public static readonly LimitLabelVisibilityMultiConverter Instance = new LimitLabelVisibilityMultiConverter();

		public const double OpacityVisible = 1.0;

		protected LimitLabelVisibilityMultiConverter()
		{
		}

		public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
		{
			return Convert( values ) ? Visibility.Visible : Visibility.Collapsed;
		}

		public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
		{
			throw new NotSupportedException();
		}

		protected virtual bool Convert( object[] values )
		{
			// The binding must supply values in this order as double, bool, bool; any other type
			// at these indices makes the cast throw.
			double opacity = (double)values[0];
			bool isMouseOver = (bool)values[1];
			bool labelVisible = (bool)values[2];

			// Visible only when opacity is not exactly 1.0, the mouse is not over the element and
			// the flag is set; e.g. opacity 0.4, not hovered, flag true gives Visible, while
			// opacity 1.0 gives Collapsed.
			return opacity != OpacityVisible && !isMouseOver && labelVisible;
		}
	}

	internal class SecondTicktLabelVisibilityMultiConverter : LimitLabelVisibilityMultiConverter
	{
		/// <summary>
		/// Hides the base Instance, so referring to this type yields the derived rule.
		/// </summary>
		[NotNull]public new static readonly SecondTicktLabelVisibilityMultiConverter Instance = new SecondTicktLabelVisibilityMultiConverter();

		private SecondTicktLabelVisibilityMultiConverter()
		{
		}

		protected override bool Convert( object[] values )
		{
			// Indices 3 and 4 must carry an AxisScaling and an int, after the three base values.
			AxisScaling scaling = (AxisScaling)values[3];
			int tickMarks = (int)values[4];

			// Adds to the base rule that scaling is linear and there are more than two tick marks;
			// with exactly 2 ticks the label stays collapsed.
			return base.Convert( values ) && scaling == AxisScaling.Linear && tickMarks > 2;
		}
	}
}
