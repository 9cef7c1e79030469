using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Valbeza.Controls.Core;
using System.Windows.Media;

namespace Valbeza.Controls.Plots.View;

/// <summary>
/// In WPF können Converter als Instanz oder als statische Klasse bereitgestellt werden.
/// Valbeza.Controls.Plots.View.BackgroundTypeEToBackgroundConverter.Instance
/// </summary>
public class BackgroundTypeEToBackgroundConverter : IValueConverter
{
    /// <summary>
    /// Reference to the only instance in memory
    /// </summary>
    public static BackgroundTypeEToBackgroundConverter Instance = new BackgroundTypeEToBackgroundConverter();


    /// <summary>
    /// Konvertiert das BackgroundTypeE-Value in ein Brush-Objekt
    /// </summary>
    /// <param name="value"></param>
    /// <param name="targetType"></param>
    /// <param name="parameter"></param>
    /// <param name="culture"></param>
    /// <returns></returns>
    public object Convert(object value,
                          Type targetType,
                          object parameter,
                          CultureInfo culture)
    {
        // Any value that is not a BackgroundTypeE, including null, falls through to the paper
        // brush below, so a binding never receives null.
        if (value is BackgroundTypeE bte)
        {
            switch (bte)
            {
                // Paper and Gray create a new SolidColorBrush on every call, while White and
                // Transparent reuse the shared frozen brushes from Brushes.
                case BackgroundTypeE.Paper:
                    return new SolidColorBrush(BackgroundTypeColors.Paper);

                case BackgroundTypeE.White:
                    return Brushes.White;

                case BackgroundTypeE.Transparent:
                    return Brushes.Transparent;

                case BackgroundTypeE.Gray:
                    return new SolidColorBrush(BackgroundTypeColors.Gray);

                // Enum values added later without a case here render as paper rather than failing.
                default:
                    return new SolidColorBrush(BackgroundTypeColors.Paper);
            }
        }
        return new SolidColorBrush(BackgroundTypeColors.Paper);
    }

    /// <summary>
    /// Konvertiert ein Brush-Objekt in ein BackgroundTypeE-Value
    /// </summary>
    /// <param name="value"></param>
    /// <param name="targetType"></param>
    /// <param name="parameter"></param>
    /// <param name="culture"></param>
    /// <returns></returns>
    /// <exception cref="NotSupportedException"></exception>
    public object ConvertBack(object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
    {
        // The binding is one-way only; a TwoWay binding that writes back reaches this throw.
        throw new NotSupportedException();
    }
}
