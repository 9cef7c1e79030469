using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Valbeza.Wpf
{
    /// <summary>
    /// Reads a XAML number list ("0,0,816,1056" or "1 2 3") into numbers and writes numbers back
    /// as a comma-separated list, in the invariant culture.
    /// </summary>
    public class StringToDoubleCollectionConverter
    {
        public static StringToDoubleCollectionConverter Instance { get; } = new StringToDoubleCollectionConverter();

        private static readonly char[] Separators = { ',', ' ', '\t', '\r', '\n' };

        public IEnumerable<double> Convert(string value)
        {
            return (value ?? "").Split(Separators, StringSplitOptions.RemoveEmptyEntries)
                .Select(item => double.Parse(item, NumberStyles.Float, CultureInfo.InvariantCulture))
                .ToList();
        }

        public string ConvertBack(IEnumerable<double> values)
        {
            return string.Join(",", values.Select(item => item.ToString("R", CultureInfo.InvariantCulture)));
        }
    }

    /// <summary>
    /// Comparisons of coordinates that tolerate rounding.
    /// </summary>
    public static class PointExtension
    {
        /// <summary>
        /// Compares number lists element by element; numbers closer than 1e-6 count as equal, and a
        /// shorter list that agrees with the start of a longer one comes first.
        /// </summary>
        public static IComparer<IEnumerable<double>> Epsilon { get; } = new EpsilonComparer(1e-6);

        private sealed class EpsilonComparer : IComparer<IEnumerable<double>>
        {
            private readonly double _epsilon;

            public EpsilonComparer(double epsilon)
            {
                _epsilon = epsilon;
            }

            public int Compare(IEnumerable<double> x, IEnumerable<double> y)
            {
                using (var left = x.GetEnumerator())
                using (var right = y.GetEnumerator())
                {
                    while (true)
                    {
                        bool hasLeft = left.MoveNext(), hasRight = right.MoveNext();
                        if (!hasLeft || !hasRight)
                            return hasLeft == hasRight ? 0 : hasLeft ? 1 : -1;
                        if (Math.Abs(left.Current - right.Current) > _epsilon)
                            return left.Current.CompareTo(right.Current);
                    }
                }
            }
        }
    }
}
