/*
 * Builds underscore-joined names from mixed values. Doubles are written with two decimals, "_" as
 * the decimal separator and "N" as the negative sign. Points become "pos" pairs and sizes become
 * "sz" pairs with "x" between the coordinates, and rects become a position followed by a size.
 * Example: Combine("Header", new Point(1.5, -2)) gives "Header_pos_1_50_x_N2_00".
 * StripDimensionsFromName removes such a trailing dimension part again.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using Valbeza;

namespace Valbeza.Controls.Worksheet
{
    public class NameBuilderHelper
    {
        private const string PosPrefix = "pos";
        private const string SizePrefix = "sz";
        private const string DoublePairDelimiter = "x";
        private const string DoubleEmpty = "empty";
        private const string DoubleNegativeSign = "N";

        private const char RegionNameSeparatorChar = '_';
        private static readonly string _regionNameSeparator = RegionNameSeparatorChar.ToString();

        /// <summary>
        /// Makes formatted numbers safe to embed in names: no "." or "-"; e.g. -3.456 formats as
        /// "N3_46".
        /// </summary>
        private static readonly NumberFormatInfo _numberFormatForRegionName = new NumberFormatInfo()
        {
            NumberDecimalDigits = 2,
            NumberDecimalSeparator = _regionNameSeparator,
            NegativeSign = DoubleNegativeSign
        };

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Logical grouping")]
        internal static string DoubleToString(double value)
        {
            // Values failing IsValid are written as "empty" rather than formatted.
            if (DebugTools.DevAssert(value.IsValid()).Passed)
            {
                return value.ToString("F2", _numberFormatForRegionName);
            }
            return DoubleEmpty;
        }

        private static string PositionToString(Point location)
        {
            return DoublePairToString(PosPrefix, location.X, location.Y);
        }

        private static string RectToString(Rect rect)
        {
            return Combine(
                PositionToString(rect.Location),
                SizeToString(rect.Size));
        }

        private static string SizeToString(Size size)
        {
            return DoublePairToString(SizePrefix, size.Width, size.Height);
        }

        /// <summary>
        /// The pair parts are already strings when passed to Combine, so they are joined unchanged:
        /// prefix, x, "x", y.
        /// </summary>
        private static string DoublePairToString(string prefix, double x, double y)
        {
            return Combine(
                prefix,
                DoubleToString(x),
                DoublePairDelimiter,
                DoubleToString(y));
        }

        /// <summary>
        /// Cuts at the first "pos" anywhere in the name and drops trailing underscores; e.g.
        /// "Header_Region_0_TextControl_pos_1_50_x_2_00" becomes "Header_Region_0_TextControl". A
        /// name without "pos" is returned as is.
        /// </summary>
        public static string StripDimensionsFromName(string name)
        {
            int result = name.IndexOf(PosPrefix);
            if (result < 0)
            {
                return name;
            }
            name = name.Substring(0, result);
            name = name.TrimEnd(RegionNameSeparatorChar);
            return name;
        }

        /// <summary>
        /// Rects, sizes, points and doubles are expanded through the helpers above; any other
        /// object is joined via ToString, with null giving an empty segment and ints using the
        /// current culture.
        /// </summary>
        public static string Combine(params object[] values)
        {
            var objectsToJoin = values.Select(obj =>
            {
                if (obj is Rect)
                {
                    return RectToString((Rect)obj);
                }

                if (obj is Size)
                {
                    return SizeToString((Size)obj);
                }

                if (obj is Point)
                {
                    return PositionToString((Point)obj);
                }

                if (obj is double)
                {
                    return DoubleToString((double)obj);
                }

                return obj;
            });

            return string.Join(_regionNameSeparator, objectsToJoin);
        }
    }
}
