/*
 * Turns a set of bound lengths into a Thickness with one nonzero side, equal to ten minus their
 * sum. GridLength values add their Value whatever their unit type, doubles add directly and other
 * items are skipped. The parameter chooses which side gets the result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;
using Valbeza.Media3D;
using System.Windows.Controls.Primitives;
using System;
namespace Valbeza.Controls.Plots
{
    public class MultiGridLengthsToMargin : IMultiValueConverter
    {
        private const double ConstMargin = 10d;

        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or empty input gives an all-zero Thickness.
            if (values == null || values.Length == 0) {
                return new Thickness();
            }
            double totalMargin = 0; // 计算剩余空间
            foreach (var item in values)
            {
                // 累加 GridLength 与 double 类型的数值
                if (item is GridLength)
                {
                    var value = (GridLength)item;
                    // Only the numeric Value is used, so a star length of 2 adds 2.
                    totalMargin += value.Value;
                }
                else if (item is Double)
                {
                    var value1 = (Double)item;
                    totalMargin += value1;
                }

            }
            var constMargin = ConstMargin; // 固定值
            var type = (parameter ?? "").ToString().ToUpperInvariant(); // 统一成大写避免大小写差异
            // For example, items 30 and 15 with parameter "left" give Thickness(-35, 0, 0, 0). A
            // null or unrecognised parameter gives zero thickness.
            switch (type)
            {
                case "LEFT":
                    return new Thickness(constMargin-totalMargin, 0, 0, 0);
                case "RIGHT":
                    return new Thickness(0, 0, ConstMargin-totalMargin, 0);
                case "UP":
                    return new Thickness(0, ConstMargin-totalMargin, 0, 0);
                case "DOWN":
                    return new Thickness(0, 0, 0, ConstMargin-totalMargin);
                default:
                    return new Thickness();
            }
        }
        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion is one-way only.
            throw new System.NotSupportedException();
        }
    }
}
