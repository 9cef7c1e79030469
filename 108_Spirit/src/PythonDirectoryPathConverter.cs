/*
 * Binding converter for the Python directory path. When the bound value and the saved setting are
 * both empty but the Python input engine knows a directory, it stores that directory in Settings
 * and shows it. Otherwise the value passes through unchanged, as it also does in ConvertBack.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Valbeza;
using Valbeza.Controls.InputControls;
using Spirit.Properties;

namespace Spirit
{
    public class PythonDirectoryPathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.ToString().IsNullOrEmpty() && Settings.Default.PythonDirectoryPath.IsNullOrEmpty() &&
                InputControlEnginePython.PythonDirectoryPath.IsNotEmpty())
            {
                Settings.Default.PythonDirectoryPath = InputControlEnginePython.PythonDirectoryPath;
                return InputControlEnginePython.PythonDirectoryPath;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
