/*
 * Compares doubles, points, sizes and WPF rectangles within a tolerance, so layout values that
 * differ only by rounding noise count as equal. DoubleComparer holds a tolerance and orders two
 * numbers only after AreEqual says they differ. DoubleExtensions sends most checks through the
 * shared DefaultDoubleComparer, whose tolerance is 1e-6, while the overloads that take their own
 * tolerance compare directly. Rectangle and size checks settle empty values on emptiness alone,
 * and the containment and intersection tests in effect widen each edge by the tolerance.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Valbeza
{
    /// <summary>
    /// Compares layout and calculation numbers, taking two numbers closer than the tolerance as
    /// equal.
    /// </summary>
    public class DoubleComparer : IComparer<double>
    {
        public const double DefaultTolerance = 1e-6;

        /// <summary>
        /// Shared by every DoubleExtensions check that takes no tolerance of its own, so all of
        /// them agree on what counts as equal.
        /// </summary>
        public static readonly DoubleComparer DefaultDoubleComparer = new DoubleComparer(DefaultTolerance);

        public DoubleComparer(double tolerance)
        {
            Tolerance = tolerance;
        }

        public double Tolerance { get; }

        public int Compare(double x, double y)
        {
            // The tolerance band comes first: with x = 1.0 and y = 1.0000005 the gap of 5e-7 is
            // within 1e-6, so the result is 0 rather than -1.
            if (AreEqual(x, y))
            {
                return 0;
            }
            return x < y ? -1 : 1;
        }

        /// <summary>
        /// 0 when the two rectangles have the same place and size within the tolerance, else 1.
        /// </summary>
        public int Compare(Rect x, Rect y)
        {
            if (x.IsEmpty || y.IsEmpty)
            {
                // An empty Rect holds infinities instead of real coordinates, so two empties match
                // and an empty never matches a non-empty one.
                return x.IsEmpty == y.IsEmpty ? 0 : 1;
            }
            return Compare(x.X, y.X) == 0 && Compare(x.Y, y.Y) == 0
                && Compare(x.Width, y.Width) == 0 && Compare(x.Height, y.Height) == 0 ? 0 : 1;
        }

        public bool AreEqual(double x, double y)
        {
            // Equals comes first because it matches NaN with NaN and an infinity with the same
            // infinity. For those cases the subtraction gives NaN, which fails the tolerance test.
            if (x.Equals(y))
            {
                return true;
            }
            return Math.Abs(x - y) <= Tolerance;
        }
    }

    /// <summary>
    /// Comparisons of numbers, points and sizes within <see cref="DoubleComparer.DefaultDoubleComparer"/>'s tolerance.
    /// </summary>
    public static class DoubleExtensions
    {
        private static DoubleComparer Comparer => DoubleComparer.DefaultDoubleComparer;

        /// <summary>
        /// Neither NaN nor infinite.
        /// </summary>
        public static bool IsValid(this double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }

        public static bool IsEqualTo(this double value, double other)
        {
            return Comparer.Compare(value, other) == 0;
        }

        public static bool IsEqualTo(this double value, double other, double tolerance)
        {
            return value.Equals(other) || Math.Abs(value - other) <= tolerance;
        }

        public static bool AreSame(this double value, double other)
        {
            return value.IsEqualTo(other);
        }

        public static bool IsGreaterThan(this double value, double other)
        {
            return Comparer.Compare(value, other) > 0;
        }

        public static bool IsGreaterThanOrEqual(this double value, double other)
        {
            return Comparer.Compare(value, other) >= 0;
        }

        public static bool IsGreaterThanOrEqual(this double value, double other, double tolerance)
        {
            // Here the tolerance is the caller's own. With value 0.9999, other 1.0 and tolerance
            // 0.001, the result is true even though value is smaller.
            return value.IsEqualTo(other, tolerance) || value > other;
        }

        public static bool IsLessThan(this double value, double other)
        {
            return Comparer.Compare(value, other) < 0;
        }

        /// <summary>
        /// Less than <paramref name="other"/> by more than <paramref name="tolerance"/>.
        /// </summary>
        public static bool IsLessThan(this double value, double other, double tolerance)
        {
            // Value 1.0 with other 1.5 and tolerance 0.6 gives false: it is smaller, but lies
            // within the tolerance.
            return value < other && !value.IsEqualTo(other, tolerance);
        }

        public static double Ceiling(this double value)
        {
            return Math.Ceiling(value);
        }

        public static int IntCeiling(this double value)
        {
            return (int)Math.Ceiling(value);
        }

        public static bool IsLessThanOrEqual(this double value, double other)
        {
            return Comparer.Compare(value, other) <= 0;
        }

        /// <summary>
        /// True when the value lies between the two bounds, the bounds included unless
        /// <paramref name="inclusive"/> is false.
        /// </summary>
        public static bool IsBetween(this double value, double low, double high, bool inclusive = true)
        {
            // An inclusive test lets a value lie up to 1e-6 beyond either bound, while an
            // exclusive test needs it to be more than 1e-6 inside both.
            return inclusive
                ? value.IsGreaterThanOrEqual(low) && value.IsLessThanOrEqual(high)
                : value.IsGreaterThan(low) && value.IsLessThan(high);
        }

        public static double Floor(this double value)
        {
            return Math.Floor(value);
        }

        public static int IntRound(this double value)
        {
            // Math.Round without a mode rounds midpoints to the even neighbour, so 2.5 gives 2 and
            // 3.5 gives 4.
            return (int)Math.Round(value);
        }

        public static bool IsEqualTo(this Point point, Point other)
        {
            return point.X.IsEqualTo(other.X) && point.Y.IsEqualTo(other.Y);
        }

        public static bool IsEqualTo(this Rect rect, Rect other)
        {
            if (rect.IsEmpty || other.IsEmpty)
            {
                // Same empty-rectangle rule as DoubleComparer.Compare(Rect, Rect).
                return rect.IsEmpty == other.IsEmpty;
            }
            return rect.Location.IsEqualTo(other.Location) && rect.Size.IsEqualTo(other.Size);
        }

        public static bool IsEqualTo(this Size size, Size other)
        {
            if (size.IsEmpty || other.IsEmpty)
            {
                return size.IsEmpty == other.IsEmpty;
            }
            return size.Width.IsEqualTo(other.Width) && size.Height.IsEqualTo(other.Height);
        }

        public static bool IsNaN(this Point point)
        {
            return double.IsNaN(point.X) || double.IsNaN(point.Y);
        }

        public static double DistancePointToPoint(this Point point, Point other)
        {
            // Subtracting two points gives a vector, whose Length is the straight-line distance.
            return (point - other).Length;
        }

        public static bool ContainsAccountingForMeasurementError(this Rect rect, Point point)
        {
            // Because each bound goes through the tolerant comparisons, a point up to 1e-6 outside
            // an edge still counts as contained.
            return !rect.IsEmpty
                && point.X.IsGreaterThanOrEqual(rect.Left) && point.X.IsLessThanOrEqual(rect.Right)
                && point.Y.IsGreaterThanOrEqual(rect.Top) && point.Y.IsLessThanOrEqual(rect.Bottom);
        }

        public static bool IntersectsWithAccountingForMeasurementError(this Rect rect, Rect other)
        {
            // Touching edges count as intersecting, and so do gaps of up to 1e-6.
            return !rect.IsEmpty && !other.IsEmpty
                && rect.Left.IsLessThanOrEqual(other.Right) && other.Left.IsLessThanOrEqual(rect.Right)
                && rect.Top.IsLessThanOrEqual(other.Bottom) && other.Top.IsLessThanOrEqual(rect.Bottom);
        }

        /// <summary>
        /// True when the two rectangles overlap in an area wider and taller than the tolerance.
        /// </summary>
        public static bool IntersectsWithNonZeroArea(this Rect rect, Rect other)
        {
            // Rect.Intersect gives an empty rectangle when there is no overlap. Rectangles that
            // only share an edge give a zero-width or zero-height one, which the size checks then
            // reject.
            var intersection = Rect.Intersect(rect, other);
            return !intersection.IsEmpty
                && intersection.Width.IsGreaterThan(0) && intersection.Height.IsGreaterThan(0);
        }
    }
}
