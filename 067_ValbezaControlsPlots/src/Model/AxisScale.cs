using System;
using System.Collections.Generic;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots.Model
{
	/// <summary>
	/// The arithmetic of an axis: limits chosen from the data when the user gives none, and the
	/// tick values between the limits. Errors come back as PlotErrorCodes.
	/// </summary>
	internal static class AxisScale
	{
		/// <summary>
		/// More ticks than this are refused (PlotErrorCodes.ErrorTooManyTickmarks).
		/// </summary>
		public const int MaxTickMarks = 100;

		/// <summary>
		/// The limits an axis without data shows.
		/// </summary>
		public const double EmptyStart = -10, EmptyEnd = 10;

		/// <summary>
		/// Rounds the data range out to whole steps of 1, 2, 2.5 or 5 times a power of ten, the
		/// step giving about tickMarks - 1 intervals: 0.3..9.2 with 11 tick marks gives 0..10. A
		/// logarithmic axis goes out to whole decades (3..420 gives 1..1000). A single value is
		/// widened by one step on each side.
		/// </summary>
		public static void AutoLimits(double min, double max, AxisScaling scaling, int tickMarks, out double start, out double end, out double step)
		{
			if (scaling == AxisScaling.Logarithmic)
			{
				start = Math.Pow(10, Math.Floor(Math.Log10(min)));
				end = Math.Pow(10, Math.Ceiling(Math.Log10(max)));
				if (start >= end)
					end = start * 10;
				step = double.NaN;
				return;
			}

			if (max <= min)
			{
				var widen = min == 0 ? 1 : NiceStep(Math.Abs(min) / 10);
				min -= widen;
				max += widen;
			}

			step = NiceStep((max - min) / Math.Max(1, tickMarks - 1));
			start = Math.Floor(min / step) * step;
			end = Math.Ceiling(max / step) * step;
		}

		private static double NiceStep(double rawStep)
		{
			var magnitude = Math.Pow(10, Math.Floor(Math.Log10(rawStep)));
			var normalized = rawStep / magnitude;
			double nice = normalized <= 1 ? 1 : normalized <= 2 ? 2 : normalized <= 2.5 ? 2.5 : normalized <= 5 ? 5 : 10;
			return nice * magnitude;
		}

		/// <summary>
		/// Checks the limits: null when they can be drawn, else the error code.
		/// </summary>
		public static string CheckLimits(double start, double end, AxisScaling scaling)
		{
			if (scaling == AxisScaling.Logarithmic && (start <= 0 || end <= 0))
				return PlotErrorCodes.ErrorOneLimitMustBePositive;
			if (start >= end)
				return PlotErrorCodes.ErrorMinToBeSmallerThanMax;
			return null;
		}

		/// <summary>
		/// The tick values from start to end. A second tick sets the step (start 0, second tick 2,
		/// end 10 gives 0, 2, ..., 10), so do limits taken from the data (0..9 gives 0, 1, ..., 9);
		/// else the range is cut into tickMarks - 1 equal intervals, or into decades on a
		/// logarithmic axis.
		/// </summary>
		public static IList<double> TickValues(double start, double end, double secondTick, AxisScaling scaling, int tickMarks, out string errorCode)
		{
			errorCode = null;
			var values = new List<double>();
			if (scaling == AxisScaling.Logarithmic)
			{
				var decades = (int)Math.Round(Math.Log10(end / start));
				for (var i = 0; i <= Math.Max(1, decades); i++)
					values.Add(start * Math.Pow(10, i));
				return values;
			}

			if (!double.IsNaN(secondTick))
			{
				var step = secondTick - start;
				if (step <= 0)
				{
					errorCode = PlotErrorCodes.ErrorSecondTickToBeGreaterThanMin;
					return values;
				}

				var count = (int)Math.Floor((end - start) / step + 1e-9) + 1;
				if (count > MaxTickMarks)
				{
					errorCode = PlotErrorCodes.ErrorTooManyTickmarks;
					return values;
				}

				for (var i = 0; i < count; i++)
					values.Add(start + i * step);
				return values;
			}

			var intervals = Math.Max(1, tickMarks - 1);
			for (var i = 0; i <= intervals; i++)
				values.Add(start + i * (end - start) / intervals);
			return values;
		}
	}
}
