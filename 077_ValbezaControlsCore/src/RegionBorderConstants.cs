/*
 * Holds the shared sizes, brushes, dash patterns and resource keys for region borders, draggers,
 * headers, alignment points and the busy clock. The static brushes and the dash array are frozen
 * once, when the class is first used.
 */
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    public static class RegionBorderConstants
    {
        public const string InactiveMoveDraggerVisibilityKey = "InactiveMoveDraggerVisibility";

        public const string InactiveHeaderBorderVisibilityKey = "InactiveHeaderBorderVisibility";

        public const Visibility InactiveElementVisibility = Visibility.Collapsed; // We don't want a drag handle to appear when the region is not active..

        public const Visibility HiddenBusyStateElementsVisibility = Visibility.Hidden;

        public static readonly Brush BorderBrush = new SolidColorBrush(Color.FromArgb(255, 78, 126, 155));

        private const double ResizeDraggerTransparentZoneWidth = 7.5;

        public const double DraggerMarginWidth = 10.0;

        public const double ActiveDraggerBorderLineThickness = 0.5;

        public const double SelectedDraggerBorderLineThickness = 0.75;

        public static readonly Thickness ResizeDraggerTransparentZoneThickness = new(ResizeDraggerTransparentZoneWidth);

        public const double ResizeDraggerEdgeWidth = 5.0;

        public const double ActiveRegionBackgroundOpacity = 0.7;

        public const double SelectedRegionForegroundOpacity = 0.4;

        private const double BorderLineDashSmallLength = 2.0;

        private const double BorderLineDashLargeLength = 4.0;

        /// <summary>
        /// The pattern is a dash of 8 and then a gap of 4, in multiples of the stroke thickness, so
        /// one repeat is 12 long.
        /// </summary>
        public static readonly DoubleCollection BorderLineStrokeDashArray = new()
        {
            BorderLineDashSmallLength * 4,
            BorderLineDashLargeLength
        };

        /// <summary>
        /// Equals minus one repeat, -(8 + 4) = -12. A dash offset moved from 0 to this value shifts
        /// the pattern by exactly one repeat and ends where it started.
        /// </summary>
        public const double MarchingAntsStrokeDashEndOffset = -(BorderLineDashSmallLength * 4 + BorderLineDashLargeLength);

        public const double BorderStrokeThickness = 0.5;

        public const double BorderCornerRadiusLength = 1.0;

        public static readonly CornerRadius BorderCornerRadius = new(BorderCornerRadiusLength);

        /// <summary>
        /// Negative margins of 10 on every side let the draggers reach 10 units past the element
        /// they surround.
        /// </summary>
        public static readonly Thickness DraggersMarginThickness = new(-DraggerMarginWidth);

        public const double BusyClockRadius = 14.0;

        /// <summary>
        /// At 720, BusyClock has grown its wedge over the first 360 and drawn it shrinking over the
        /// second.
        /// </summary>
        public const double BusyClockEndAngle = 2 * 360.0;  // Two full rotations until timeout

        /// <summary>
        /// Right and bottom margins of -7, half the 14 radius, let the clock extend past the
        /// bottom-right corner.
        /// </summary>
        public static readonly Thickness BusyClockMarginThickness = new(0, 0, -BusyClockRadius / 2.0, -BusyClockRadius / 2.0);

        public static readonly Brush BusyClockFillColor = Brushes.Orange;

        public static readonly Brush SelectedDraggerBackground = Brushes.LightCyan;

        public static readonly Brush SelectedBackgroundBrush = Brushes.DodgerBlue;  // NOSONAR (Brushes.DodgerBlue on purpose -> this color is used before presets & colors from prime are initialized)

        public const double HeaderFontSize = 6;

        public const double AlignmentPointBigCircleRadius = 10.0;

        public const double AlignmentPointSmallCircleRadius = 5.0;

        public static readonly Thickness AlignmentPointMarginThickness = new(-AlignmentPointSmallCircleRadius);

        /// <summary>
        /// Static field initializers run before this body, so every object frozen here already
        /// exists. Freezing makes them unchangeable and usable from any thread.
        /// </summary>
        static RegionBorderConstants()
        {
            BorderLineStrokeDashArray.Freeze();
            BusyClockFillColor.Freeze();
            SelectedDraggerBackground.Freeze();
            SelectedBackgroundBrush.Freeze();
            BorderBrush.Freeze();
        }
    }
}
