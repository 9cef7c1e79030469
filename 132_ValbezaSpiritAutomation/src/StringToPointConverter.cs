/*
 * Parses a string into a WPF Point through its registered TypeConverter, e.g. "3,4" gives X=3,
 * Y=4.
 */
using System;
using System.Windows;

namespace Valbeza.SpiritAutomation
{
    class StringToPointConverter
    {
        public static Point Convert(String strPoint)
        {
            return (Point) System.ComponentModel.TypeDescriptor.GetConverter(typeof(Point)).ConvertFromString(strPoint);
        }
    }
}
