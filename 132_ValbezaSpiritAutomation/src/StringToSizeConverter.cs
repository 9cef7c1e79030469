/*
 * Parses a string into a WPF Size through its TypeConverter, e.g. "10,20" gives Width=10,
 * Height=20.
 */
using System;
using System.Windows;

namespace Valbeza.SpiritAutomation
{
    class StringToSizeConverter
    {
        public static Size Convert(String strSize)
        {
            return (Size) System.ComponentModel.TypeDescriptor.GetConverter(typeof(Size)).ConvertFromString(strSize);
        }
    }
}
