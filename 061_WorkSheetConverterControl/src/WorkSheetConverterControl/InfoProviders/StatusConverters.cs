/*
 * Turns an item's ConverterStatus into display text for WPF bindings. The base converter gives a
 * short status word, and the derived one overrides GetText with a longer tool tip sentence while
 * reusing the same Convert. Any value that is not a ConverterStatus gives null, and converting
 * back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WorkSheetConverterControl.InfoProviders
{
    /// <summary>
    /// The status column's text for an item's ConverterStatus (resource StatusStringConverter of
    /// View/ResourceDictionary.xaml). None shows nothing.
    /// </summary>
    public class StatusStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed ConverterStatus matches the pattern; anything else, null included,
            // gives null, so the binding shows nothing.
            return value is ConverterStatus status ? GetText(status) : null;
        }

        protected virtual string GetText(ConverterStatus status)
        {
            switch (status)
            {
                case ConverterStatus.InProgress: return "Converting";
                case ConverterStatus.CompleteOK: return "Converted";
                case ConverterStatus.Error: return "Failed";
                case ConverterStatus.Queued: return "Queued";
                case ConverterStatus.NoLicense: return "No license";
                // None and any status not listed land here; an empty string leaves the cell blank.
                default: return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The tool tip of a row and of its status cell (resource StatusToolTipConverter); None has none.
    /// </summary>
    public class StatusToolTipConverter : StatusStringConverter
    {
        protected override string GetText(ConverterStatus status)
        {
            switch (status)
            {
                case ConverterStatus.InProgress: return "The worksheet is being converted.";
                case ConverterStatus.CompleteOK: return "The worksheet was converted.";
                case ConverterStatus.Error: return "The worksheet could not be converted. See the conversion log beside the destination file.";
                case ConverterStatus.Queued: return "The worksheet waits for its conversion.";
                case ConverterStatus.NoLicense: return "Converting needs a valid license.";
                // Null rather than the base's empty string, so WPF shows no tool tip at all
                // instead of an empty one.
                default: return null;
            }
        }
    }
}
