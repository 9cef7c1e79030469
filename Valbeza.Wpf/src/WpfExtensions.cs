using System.Windows;
using System.Windows.Documents;

namespace Valbeza
{
    /// <summary>
    /// Comparisons and tests of WPF values, beside those of <see cref="DoubleExtensions"/>.
    /// </summary>
    public static class WpfExtensions
    {
        public static bool IsEqualTo(this Thickness thickness, Thickness other)
        {
            return thickness.Left.IsEqualTo(other.Left) && thickness.Top.IsEqualTo(other.Top)
                && thickness.Right.IsEqualTo(other.Right) && thickness.Bottom.IsEqualTo(other.Bottom);
        }

        /// <summary>
        /// True when each side differs by no more than the tolerance.
        /// </summary>
        public static bool IsEqualTo(this Thickness thickness, Thickness other, double tolerance)
        {
            return thickness.Left.IsEqualTo(other.Left, tolerance) && thickness.Top.IsEqualTo(other.Top, tolerance)
                && thickness.Right.IsEqualTo(other.Right, tolerance) && thickness.Bottom.IsEqualTo(other.Bottom, tolerance);
        }

        public static bool IsNotEmpty(this TextRange range)
        {
            return range != null && !range.IsEmpty;
        }

        public static bool IsNullOrEmpty(this TextRange range)
        {
            return range == null || range.IsEmpty;
        }
    }
}
